// Stands in for NGUI's UIScrollView (with this game's infinite-list events): drags and momentum move the panel's content, which springs back inside the clip region.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    /// <summary>How many more items the list can load toward the top (or start); none lets the view spring back.</summary>
    public delegate int ItemsAvailableToLoad(bool scrollToTop);

    /// <summary>Raised while the content moves within one view of its edge, toward the top (or start) or the bottom (or end).</summary>
    public delegate void CloseToBounds(bool scrollToTop);

    /// <summary>Asks the list for its scrollable size and the position shown, to set the scroll bars.</summary>
    public delegate void GetInfiniteScrollbarPosition(out int listSize, out int listPosition);

    public event ItemsAvailableToLoad ItemsAvailableToLoadEvent;
    public event CloseToBounds CloseToBoundsEvent;
    public event GetInfiniteScrollbarPosition GetInfiniteScrollbarPositionEvent;

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public bool restrictWithinPanel = true;
    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;
    /// <summary>Set by a list once it has loaded items for the current drag; cleared when a drag starts or the movement stops.</summary>
    public bool itemsLoaded;

    private UIPanel mPanel;
    private Vector3 mMomentum;
    private bool mDragging;
    private Bounds mBounds;
    private bool mCalculatedBounds;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public Vector3 currentMomentum
    {
        get { return mMomentum; }
    }

    public bool isDragging
    {
        get { return mDragging; }
    }

    /// <summary>Bounds of the content in local space, kept until InvalidateBounds.</summary>
    private Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, false);
                mCalculatedBounds = true;
            }
            return mBounds;
        }
    }

    private bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    private bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    public void InvalidateBounds()
    {
        mCalculatedBounds = false;
    }

    /// <summary>Moves the content; the clip offset moves back so the clip region stays where it is.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
        }
        UpdateScrollbars(false);
    }

    /// <summary>Brings the content's top-left edge to the clip region's top-left edge, on the axes it moves along.</summary>
    public void ResetPosition()
    {
        InvalidateBounds();
        mMomentum = Vector3.zero;
        Bounds b = bounds;
        if (panel == null || b.size == Vector3.zero)
        {
            return;
        }
        Vector4 cr = panel.finalClipRegion;
        Vector3 offset = Vector3.zero;
        if (canMoveHorizontally)
        {
            offset.x = cr.x - cr.z * 0.5f - b.min.x;
        }
        if (canMoveVertically)
        {
            offset.y = cr.y + cr.w * 0.5f - b.max.y;
        }
        MoveRelative(offset);
    }

    public void UpdateScrollbars()
    {
        UpdateScrollbars(true);
    }

    /// <summary>Scroll bar values from where the content sits in the clip region, or from the list's own position when it reports one.</summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
        if (panel == null || (horizontalScrollBar == null && verticalScrollBar == null))
        {
            return;
        }
        if (recalculateBounds)
        {
            InvalidateBounds();
        }
        Bounds b = bounds;
        Vector4 cr = panel.finalClipRegion;
        if (horizontalScrollBar != null)
        {
            SetBar(horizontalScrollBar, cr.x - cr.z * 0.5f - b.min.x, b.size.x, cr.z);
        }
        if (verticalScrollBar != null)
        {
            SetBar(verticalScrollBar, b.max.y - (cr.y + cr.w * 0.5f), b.size.y, cr.w);
        }
        if (GetInfiniteScrollbarPositionEvent != null)
        {
            int listSize;
            int listPosition;
            GetInfiniteScrollbarPositionEvent(out listSize, out listPosition);
            UIScrollBar bar = verticalScrollBar != null ? verticalScrollBar : horizontalScrollBar;
            bar.value = listSize > 0 ? (float)listPosition / listSize : 0f;
        }
    }

    private static void SetBar(UIScrollBar bar, float scrolled, float contentSize, float viewSize)
    {
        bar.barSize = contentSize > 0f ? Mathf.Clamp01(viewSize / contentSize) : 1f;
        bar.value = contentSize > viewSize ? scrolled / (contentSize - viewSize) : 0f;
    }

    /// <summary>A touch on the content pressed or released it (sent by UIDragScrollView).</summary>
    internal void Press(bool pressed)
    {
        if (!enabled)
        {
            return;
        }
        if (pressed)
        {
            mDragging = true;
            mMomentum = Vector3.zero;
            itemsLoaded = false;
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null)
            {
                sp.enabled = false;
            }
        }
        else
        {
            mDragging = false;
            if (mMomentum.sqrMagnitude < 0.0001f)
            {
                RestrictWithinBounds();
            }
        }
    }

    /// <summary>A touch dragged the content by delta (sent by UIDragScrollView).</summary>
    internal void Drag(Vector2 delta)
    {
        if (!enabled || !mDragging)
        {
            return;
        }
        Vector3 offset;
        if (movement == Movement.Horizontal)
        {
            offset = new Vector3(delta.x, 0f, 0f);
        }
        else if (movement == Movement.Vertical)
        {
            offset = new Vector3(0f, delta.y, 0f);
        }
        else if (movement == Movement.Unrestricted)
        {
            offset = new Vector3(delta.x, delta.y, 0f);
        }
        else
        {
            offset = new Vector3(delta.x * customMovement.x, delta.y * customMovement.y, 0f);
        }
        mMomentum = Vector3.Lerp(mMomentum, offset, 0.5f);
        MoveRelative(offset);
        NotifyCloseToBounds(offset);
    }

    private void LateUpdate()
    {
        if (mDragging || mMomentum == Vector3.zero)
        {
            return;
        }
        MoveRelative(mMomentum);
        NotifyCloseToBounds(mMomentum);
        mMomentum *= Mathf.Max(0f, 1f - 9f * Time.deltaTime);
        if (mMomentum.sqrMagnitude < 0.0001f)
        {
            mMomentum = Vector3.zero;
            itemsLoaded = false;
            RestrictWithinBounds();
        }
    }

    private void NotifyCloseToBounds(Vector3 moved)
    {
        if (CloseToBoundsEvent == null || panel == null)
        {
            return;
        }
        Bounds b = bounds;
        Vector4 cr = panel.finalClipRegion;
        if (moved.y < 0f && b.max.y - (cr.y + cr.w * 0.5f) < cr.w) CloseToBoundsEvent(true);
        else if (moved.y > 0f && cr.y - cr.w * 0.5f - b.min.y < cr.w) CloseToBoundsEvent(false);
        if (moved.x > 0f && cr.x - cr.z * 0.5f - b.min.x < cr.z) CloseToBoundsEvent(true);
        else if (moved.x < 0f && b.max.x - (cr.x + cr.z * 0.5f) < cr.z) CloseToBoundsEvent(false);
    }

    /// <summary>Springs the content back inside the clip region, unless the list has more items to load that way.</summary>
    private void RestrictWithinBounds()
    {
        if (!restrictWithinPanel || panel == null)
        {
            return;
        }
        Bounds b = bounds;
        Vector3 offset = panel.CalculateConstrainOffset(b.min, b.max);
        if (!canMoveHorizontally)
        {
            offset.x = 0f;
        }
        if (!canMoveVertically)
        {
            offset.y = 0f;
        }
        if (offset.sqrMagnitude < 0.0001f)
        {
            return;
        }
        if (ItemsAvailableToLoadEvent != null && ItemsAvailableToLoadEvent(offset.y > 0f || offset.x < 0f) > 0)
        {
            return;
        }
        mMomentum = Vector3.zero;
        SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
    }
}
