/*
 * Tracks which content child sits nearest the centerTransform marker, scales or fades every child
 * by its distance from that marker, and computes the targetPosition that ScrollRectCenter eases
 * content toward. Drag events refresh the nearest index and set isDrag; ending a drag recomputes
 * the target from the centered child and clears the flag. Index changes go out through
 * onCenterItem, which InitComponent wires to the IScrollRect component on this object; each
 * InitComponent call adds that handler again.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRectCenter))]
public class ScrollRectCenterProxy : MonoBehaviour, IEndDragHandler, IDragHandler
{
    /// <summary>
    /// Chooses the effect UpdateItem applies; Both applies scale and alpha together.
    /// </summary>
    public enum ImpactTYpe
    {
        Scale,
        Alpha,
        Both
    }
    public delegate void OnCenterItem(int index);
    public OnCenterItem onCenterItem;
    public RectTransform centerTransform;
    public ImpactTYpe impactTYpe = ImpactTYpe.Both;
    public float impactScaleRang = 2;
    public float impactAlphaRang = 2;

    /// <summary>
    /// Starts at 0; a change to it is what triggers onCenterItem.
    /// </summary>
    private int indexCenter;
    private ScrollRect scrollRect
    {
        get
        {
            return GetComponent<ScrollRect>();
        }
    }

    private LayoutGroup layoutGroup
    {
        get
        {
            return scrollRect.content.GetComponent<LayoutGroup>();
        }
    }

    private IScrollRect centerHandler
    {
        get
        {
            // Finds whichever component on this object implements IScrollRect.
            return scrollRect.GetComponent<IScrollRect>();
        }
    }
    /// <summary>
    /// Set by OnDrag and cleared by OnEndDrag; ScrollRectCenter skips its easing while it is true.
    /// </summary>
    public bool isDrag;

    private void Start()
    {
        // Forces elastic movement whatever the inspector setting.
        scrollRect.movementType = ScrollRect.MovementType.Elastic;
    }

    /// <summary>
    /// Content offset on the scroll axis that ScrollRectCenter eases toward; it stays 0 until
    /// OnUpdateContentPosition runs.
    /// </summary>
    public float targetPosition;

    public void InitComponent()
    {
        onCenterItem += centerHandler.OnCenter;
        StartCoroutine(RefreshScrollview());      
    }

    protected IEnumerator RefreshScrollview()
    {
        // Waits until the end of the frame so children are laid out before distances are measured.
        yield return new WaitForEndOfFrame();    
        OnUpdatePositionHor();
        OnUpdatePositionVer();
    }

    /// <summary>
    /// Both axis entry points do the same work; UpdateItem picks the axis itself.
    /// </summary>
    public void OnUpdatePositionVer()
    {
        OnUpdateItem();
    }

    public void OnUpdatePositionHor()
    {
        OnUpdateItem();
    }

    void OnUpdateItem()
    {
        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            UpdateItem(scrollRect.content.GetChild(i));
        }
    }
    /// <summary>
    /// Distance is measured on the scroll axis: world x for horizontal lists, else world y.
    /// </summary>
    void UpdateItem(Transform item)
    {
        float dis = scrollRect.horizontal ? Mathf.Abs(item.position.x - centerTransform.position.x) : Mathf.Abs(item.position.y - centerTransform.position.y);
        // Clamping makes the factor reach 0 at the range: with a range of 400, dis 100 gives scale
        // 0.75, and dis 500 gives scale 0.
        float disToScale = Mathf.Clamp(dis, 0, RatioScaleRange);
        float disToAlpha = Mathf.Clamp(dis, 0, RatioAlphaRange);
        if (impactTYpe == ImpactTYpe.Alpha)
        {
            GetCanvasGroup(item).alpha = 1f - disToAlpha / RatioAlphaRange;
        }
        else if (impactTYpe == ImpactTYpe.Scale)
        {
            item.localScale = Vector3.one * (1f - disToScale / RatioScaleRange);
        }
        else
        {
            item.localScale = Vector3.one * (1f - disToScale / RatioScaleRange);
            GetCanvasGroup(item).alpha = 1f - disToAlpha / RatioAlphaRange;
        }

    }

    CanvasGroup GetCanvasGroup(Transform trans)
    {
        CanvasGroup cg = trans.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            // Adds a CanvasGroup on first use so alpha can be set on items that lack one.
            cg = trans.gameObject.AddComponent<CanvasGroup>();
        }
        return cg;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The index is refreshed first because the target is taken from that child; clearing
        // isDrag last lets ScrollRectCenter start easing.
        OnUpdateItemCenter();
        OnUpdateContentPosition();
        isDrag = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        OnUpdateItemCenter();
        isDrag = true;
    }
    void OnUpdateContentPosition()
    {
        // An index past the last child makes GetChild throw, so SetUpdateItemCenter needs a valid
        // index.
        Vector3 itemPos = scrollRect.content.GetChild(indexCenter).position;
        RectTransform recttransform = scrollRect.content.GetChild(indexCenter).GetComponent<RectTransform>();
        // Horizontal is checked first here. Target = content position minus item position, minus
        // the item's size times pivot, minus the layout padding.
        if (scrollRect.horizontal)
        {
            targetPosition = scrollRect.content.position.x -
                itemPos.x -
                recttransform.sizeDelta.x * recttransform.pivot.x -
                layoutGroup.padding.left;
        }
        else if (scrollRect.vertical)
        {
            targetPosition = scrollRect.content.position.y -
                itemPos.y -
                recttransform.sizeDelta.y * recttransform.pivot.y -
                layoutGroup.padding.top;
        }
    }



    int FindNearestItemIndex()
    {
        if (centerTransform == null)
        {
            // Only logs; execution continues to the distance reads below.
            Debug.LogError("centerTransform Can not NUll");
        }
        // A linear scan where the strict comparison keeps the lower index on ties. Content needs
        // at least one child for GetChild(0).
        int minIndex = 0;
        if (scrollRect.horizontal)
        {
            float minDis = Mathf.Abs(centerTransform.transform.position.x - scrollRect.content.GetChild(0).transform.position.x);
            for (int i = 0; i < scrollRect.content.childCount; i++)
            {
                float dis = Mathf.Abs(centerTransform.transform.position.x - scrollRect.content.GetChild(i).transform.position.x);
                if (dis < minDis)
                {
                    minIndex = i;
                    minDis = dis;
                }
            }
        }
        if (scrollRect.vertical)
        {
            float minDis = Mathf.Abs(centerTransform.transform.position.y - scrollRect.content.GetChild(0).transform.position.y);
            for (int i = 0; i < scrollRect.content.childCount; i++)
            {
                float dis = Mathf.Abs(centerTransform.transform.position.y - scrollRect.content.GetChild(i).transform.position.y);
                if (dis < minDis)
                {
                    minIndex = i;
                    minDis = dis;
                }
            }
        }
        return minIndex;
    }

    private float RatioScaleRange
    {
        get
        {
            if (scrollRect.vertical)
            {
                // Average child extent times the multiplier: content 1000 high with 5 children and
                // impactScaleRang 2 gives a range of 400.
                return scrollRect.content.GetComponent<RectTransform>().sizeDelta.y / scrollRect.content.childCount * impactScaleRang;

            }
            else
            {
                return scrollRect.content.GetComponent<RectTransform>().sizeDelta.x / scrollRect.content.childCount * impactScaleRang;

            }
        }
    }
    private float RatioAlphaRange
    {
        get
        {
            if (scrollRect.vertical)
            {
                return scrollRect.content.GetComponent<RectTransform>().sizeDelta.y / scrollRect.content.childCount * impactAlphaRang;

            }
            else
            {
                return scrollRect.content.GetComponent<RectTransform>().sizeDelta.x / scrollRect.content.childCount * impactAlphaRang;

            }
        }
    }


    void OnUpdateItemCenter()
    {
        // Notifies only when the nearest index differs from the stored one.
        if (indexCenter != FindNearestItemIndex())
        {
            indexCenter = FindNearestItemIndex();
            if (onCenterItem != null)
            {
                onCenterItem(indexCenter);
            }
        }
    }

    public void SetUpdateItemCenter(int index)
    {
        StartCoroutine(OnSetItemCenter(index));
    }
    /// <summary>
    /// Waits a frame end, notifies if the index changed, and always recomputes the target so the
    /// content eases to that item.
    /// </summary>
    IEnumerator OnSetItemCenter(int index)
    {
        yield return new WaitForEndOfFrame();
        if (indexCenter != index)
        {
            indexCenter = index;
            if (onCenterItem != null)
            {
                onCenterItem(indexCenter);
            }
        }
       
        OnUpdateContentPosition();
    }
}
