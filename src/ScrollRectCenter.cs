/*
 * A ScrollRect that eases its content toward the targetPosition held by the sibling
 * ScrollRectCenterProxy, on the vertical axis if vertical is set, else the horizontal one. While
 * content is more than 1 unit off target, each LateUpdate has the proxy rescale or refade the
 * items, then smooths content toward the target unless the proxy reports a drag.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRectCenterProxy))]
public class ScrollRectCenter : ScrollRect
{


    /// <summary>
    /// Puts content at its local origin on startup; base Awake is not called.
    /// </summary>
    protected override void Awake()
    {
        content.localPosition = Vector3.zero;
    }

    public ScrollRectCenterProxy scrollRectCenterProxy { get { return GetComponent<ScrollRectCenterProxy>(); } }

    /// <summary>
    /// Carries SmoothDamp's velocity from frame to frame, so it must persist between LateUpdate
    /// calls.
    /// </summary>
    private Vector3 currentVelocity = Vector3.zero;

    private void Update()
    {
        for (int i = 0; i < content.transform.childCount; i++)
        {
            // Scene-view debug lines from the center marker to each child.
            Debug.DrawLine(scrollRectCenterProxy.centerTransform.position, content.transform.GetChild(i).position, Color.green);
        }
    }

    /// <summary>
    /// base LateUpdate is not called, so ScrollRect's own per-frame work in that method does not
    /// run.
    /// </summary>
    protected override void LateUpdate()
    {
        if (!content)
            return;

        // Vertical is tested first when both axes are set. Within 1 unit of the target the method
        // returns, so item updates and smoothing both stop.
        if (vertical)
        {
            if (Mathf.Abs(content.localPosition.y - scrollRectCenterProxy.targetPosition) > 1)
            {
                OnUpdatePositionVer();
            }
            else
            {
                return;
            }
        }
        else if (horizontal)
        {
            if (Mathf.Abs(content.localPosition.x - scrollRectCenterProxy.targetPosition) > 1)
            {
                OnUpdatePositionHor();
            }
            else
            {
                return;
            }
        }
        if (!scrollRectCenterProxy.isDrag)
        {            
            if (vertical)
            {
                Vector3 targetVver = new Vector3(content.localPosition.x, scrollRectCenterProxy.targetPosition, content.localPosition.z);
                // Only the scroll axis moves toward the target. Unscaled time keeps the 0.05 s
                // ease running when timeScale is 0.
                content.localPosition = Vector3.SmoothDamp(content.localPosition, targetVver, ref currentVelocity, 0.05f, Mathf.Infinity, Time.unscaledDeltaTime);
            }
            else if (horizontal)
            {
                Vector3 targetVhor = new Vector3(scrollRectCenterProxy.targetPosition, content.localPosition.y, content.localPosition.z);
                content.localPosition = Vector3.SmoothDamp(content.localPosition, targetVhor, ref currentVelocity, 0.05f, Mathf.Infinity, Time.unscaledDeltaTime);
            }
        }
    }

    void OnUpdatePositionHor()
    {
        scrollRectCenterProxy.OnUpdatePositionHor();
    }

    void OnUpdatePositionVer()
    {
        scrollRectCenterProxy.OnUpdatePositionVer();
    }


}
