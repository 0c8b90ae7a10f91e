/*
 * Scrolls two stacked background images upward without end. Start picks the sprites for the
 * current map group and places the second image one screen below the first. Update then moves both
 * each frame, sending whichever image passes the top back below the other.
 */
using DG.Tweening;
using System.Collections.Generic;
using UICore;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;

public class backgrond_roll : MonoBehaviour
{
    public Transform background_1;
    public Transform background_2;
    private int moveSpeed = 40;
    public bool is_move;
    public float screenHeight = 1920;
    void Start()
    {
        GameTool.ClearMemory();
        // Only a map group with exactly two files replaces the sprites and hides the left and
        // right children. Any other count keeps the images as set in the scene.
        List<template_map_file> list_file = Singleton<DataController>.Instance.list_map_file.FindAll(q => q.map_group_id == Player.template_map_instance.map_group_id);
        if (list_file.Count == 2)
        {
            GameTool.FindTheChild(background_1.gameObject, "left").gameObject.SetActive(false);
            GameTool.FindTheChild(background_1.gameObject, "right").gameObject.SetActive(false);
            GameTool.FindTheChild(background_2.gameObject, "left").gameObject.SetActive(false);
            GameTool.FindTheChild(background_2.gameObject, "right").gameObject.SetActive(false);
            background_1.GetComponent<Image>().overrideSprite = UIManager.GetInstance().GetSprite(list_file[0].map_file_name);
            background_2.GetComponent<Image>().overrideSprite = UIManager.GetInstance().GetSprite(list_file[1].map_file_name);
        }

        // The wrap distance follows the real screen height, but the images are only stretched when
        // that height is above 1920.
        screenHeight = Screen.height;
        if (Screen.height > 1920)
        {
            RectTransform rect1 = background_1.GetComponent<RectTransform>();
            rect1.sizeDelta = new Vector2(rect1.sizeDelta.x, screenHeight);
            RectTransform rect2 = background_2.GetComponent<RectTransform>();
            rect2.sizeDelta = new Vector2(rect2.sizeDelta.x, screenHeight);
        }
        Vector3 worldPos = background_2.transform.localPosition;
        worldPos.y = -screenHeight;
        background_2.transform.localPosition = worldPos;
        is_move = true;
    }

    void Update()
    {
        if (is_move)
        {
            Vector3 worldPos1 = background_1.transform.localPosition;
            Vector3 worldPos2 = background_2.transform.localPosition;
            // Movement is 40 units per frame, so the scroll speed depends on the frame rate.
            worldPos1.y = worldPos1.y + moveSpeed;
            worldPos2.y = worldPos2.y + moveSpeed;
            background_1.transform.localPosition = worldPos1;
            background_2.transform.localPosition = worldPos2;


            // Example with a height of 1920: starting at 0 and -1920, after 48 frames the first
            // image reaches 1920 and jumps to -1920, while the second snaps to 0. This keeps the
            // pair exactly one screen apart.
            if (worldPos1.y >= screenHeight)
            {
                worldPos1.y = -screenHeight;
                worldPos2.y = 0;
            }
            if (worldPos2.y >= screenHeight)
            {
                worldPos2.y = -screenHeight;
                worldPos1.y = 0;
            }

            background_1.transform.localPosition = worldPos1;
            background_2.transform.localPosition = worldPos2;
        }
    }
}
