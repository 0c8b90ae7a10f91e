/*
 * Receives center-index notices from ScrollRectCenterProxy, logs and stores them, and at start
 * asks for child 4 to be centered; an IMGUI button repeats that request.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRectCenter))]
[RequireComponent(typeof(ScrollRectCenterProxy))]
public class ScrollRectController : MonoBehaviour, IScrollRect
{
    private int index;
    public void OnCenter(int index)
    {
        // 当前中心值
        // 一般用于 切换当前中心Item的动画     
        Debug.Log("当前中心位置 Index:" + index);
        this.index = index;
    }

    private void Start()
    {
        // Runs first so OnCenter is subscribed before the requested index is reported.
        GetComponent<ScrollRectCenterProxy>().InitComponent();
        // Index 4 is the fifth child, so content needs at least five children.
        GetComponent<ScrollRectCenterProxy>().SetUpdateItemCenter(4);
    }

    private void OnGUI()
    {
        if(GUILayout.Button("BUtton"))
        {
            GetComponent<ScrollRectCenterProxy>().SetUpdateItemCenter(4);

        }
    }

    private void Update()
    {
 
    }


}
