/*
 * Snaps a vertical ScrollRect among seven evenly spaced normalized positions. While no drag is
 * active, each frame lerps toward the current page, and a drag that ends more than a quarter page
 * from its start moves one page that way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private ScrollRect scrollRect;
    private int cur_index;
    private float start_pos;
    private bool isDraged;
    // 拖动结束后的目标位置在Update里进行逼近插值
    List<float> pageArr = new List<float>();
    /// <summary>
    /// Equals the last page value, 1, so nothing moves at start.
    /// </summary>
    float targetPagePos = 1;
    // Start is called before the first frame update
    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
        int count = 6;
        pageArr.Add(0);
        // A float counter avoids integer division; pages are 0, 1/6, ..., 1.
        for (float i = 1; i <= count; i++)
        {
            pageArr.Add(i / count);
        }
        // Begins on the top page, since normalized 1 is the top.
        cur_index = pageArr.Count - 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDraged)
        {
            // Closes 10% of the gap per frame, so the speed depends on frame rate and the target
            // is only approached.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, targetPagePos, 0.1f);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDraged = true;
        start_pos = scrollRect.verticalNormalizedPosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float end_pos = scrollRect.verticalNormalizedPosition;
        // Threshold is a quarter page: (1/6)/4 ≈ 0.042.
        float width = (pageArr[1] - pageArr[0]) / 4;
        float offset = end_pos - start_pos;
        if (offset > width)
        {
            cur_index++;
            // Clamped so repeated drags past either end stay on the first or last page.
            if (cur_index >= pageArr.Count)
            {
                cur_index = pageArr.Count - 1;
            }
        }
        if (offset < -width)
        {
            cur_index--;
            if (cur_index < 0)
            {
                cur_index = 0;
            }
        }
        targetPagePos = pageArr[cur_index];
        isDraged = false;
    }
}
