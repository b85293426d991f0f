// Stands in for NGUI's UIWrapContent: keeps a scroll view's children in a line that wraps round as the panel moves, reporting each item's place in the list.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public bool cullContent = true;
    /// <summary>Range of list indices the items may take; equal bounds leave the list unbounded.</summary>
    public int minIndex;
    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected UIScrollView mScroll;
    protected bool mHorizontal;
    protected bool mFirstTime = true;
    protected List<Transform> mChildren = new List<Transform>();

    private Vector2 mLastClipOffset;

    protected virtual void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        mFirstTime = false;
    }

    private void LateUpdate()
    {
        // This stub polls the clip offset every frame to notice scrolling, whereas NGUI's
        // UIWrapContent hooks the panel's onClipMove callback in Start.
        if (mPanel != null && mPanel.clipOffset != mLastClipOffset)
        {
            mLastClipOffset = mPanel.clipOffset;
            WrapContent();
        }
    }

    protected bool CacheScrollView()
    {
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        if (mScroll == null)
        {
            return false;
        }
        mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
        return true;
    }

    /// <summary>Takes the active children in sibling order and lines them up.</summary>
    public virtual void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView())
        {
            return;
        }
        mChildren.Clear();
        // The children stay in sibling order here. NGUI's UIWrapContent sorts them by x or y
        // position before resetting, so the result can differ when siblings are not already in
        // position order.
        for (int i = 0; i < mTrans.childCount; ++i)
        {
            Transform t = mTrans.GetChild(i);
            if (t.gameObject.activeInHierarchy)
            {
                mChildren.Add(t);
            }
        }
        ResetChildPositions();
    }

    protected virtual void ResetChildPositions()
    {
        for (int i = 0; i < mChildren.Count; ++i)
        {
            mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(mChildren[i], i);
        }
    }

    /// <summary>An item more than half the line's span from the panel's centre jumps to the other end, if its new list index is in range.</summary>
    public virtual void WrapContent()
    {
        if (mPanel == null || mChildren.Count == 0)
        {
            return;
        }
        float extents = itemSize * mChildren.Count * 0.5f;
        Vector3[] corners = mPanel.worldCorners;
        Vector3 min = mTrans.InverseTransformPoint(corners[0]);
        Vector3 max = mTrans.InverseTransformPoint(corners[2]);
        Vector3 centre = Vector3.Lerp(min, max, 0.5f);
        bool allWithinRange = true;
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            Vector3 pos = t.localPosition;
            float distance = mHorizontal ? pos.x - centre.x : pos.y - centre.y;
            float shift = distance < -extents ? extents * 2f : distance > extents ? -extents * 2f : 0f;
            if (shift != 0f)
            {
                if (mHorizontal) pos.x += shift;
                else pos.y += shift;
                int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
                if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                {
                    t.localPosition = pos;
                    UpdateItem(t, i);
                }
                else
                {
                    allWithinRange = false;
                }
            }
            else if (mFirstTime)
            {
                UpdateItem(t, i);
            }
            if (cullContent)
            {
                float d = mHorizontal ? t.localPosition.x : t.localPosition.y;
                bool visible = mHorizontal ? d > min.x - itemSize && d < max.x + itemSize : d > min.y - itemSize && d < max.y + itemSize;
                if (!UICamera.IsPressed(t.gameObject))
                {
                    NGUITools.SetActive(t.gameObject, visible, false);
                }
            }
        }
        mScroll.restrictWithinPanel = !allWithinRange;
        mScroll.InvalidateBounds();
    }

    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem != null)
        {
            float pos = mScroll.movement == UIScrollView.Movement.Vertical ? item.localPosition.y : item.localPosition.x;
            onInitializeItem(item.gameObject, index, Mathf.RoundToInt(pos / itemSize));
        }
    }
}
