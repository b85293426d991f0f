// Stands in for NGUI's UIDragDropItem: the first drag of a press starts dragging the item (or a clone of it), drags move it, and the release drops it on the hovered object.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag;

    private bool mDragging;
    private bool mIsClone;
    private UIDragDropItem mClone;

    private void OnDrag(Vector2 delta)
    {
        if (!enabled)
        {
            return;
        }
        if (mClone != null)
        {
            mClone.OnDrag(delta);
            return;
        }
        if (!mDragging)
        {
            mDragging = true;
            if (cloneOnDrag)
            {
                mClone = GetCloneItem();
                mClone.mIsClone = true;
                mClone.mDragging = true;
                UICamera.currentTouch.dragged = mClone.gameObject;
                mClone.OnDragDropStart();
                mClone.OnDragDropMove(delta);
                return;
            }
            UICamera.currentTouch.dragged = gameObject;
            OnDragDropStart();
        }
        OnDragDropMove(delta);
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed || !mDragging)
        {
            return;
        }
        mDragging = false;
        UIDragDropItem item = mClone != null ? mClone : this;
        mClone = null;
        item.mDragging = false;
        item.OnDragDropRelease(UICamera.hoveredObject);
    }

    /// <summary>
    /// Empty here, whereas NGUI's version turns off the item's collider and its drag scroll view
    /// while the item is dragged.
    /// </summary>
    protected virtual void OnDragDropStart()
    {
    }

    protected virtual void OnDragDropMove(Vector3 delta)
    {
        transform.localPosition += delta;
    }

    /// <summary>A clone goes away once dropped.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        // Only clones are handled here, whereas NGUI also reparents a dropped item to the
        // surface's drag-drop container.
        if (mIsClone)
        {
            NGUITools.Destroy(gameObject);
        }
    }

    protected virtual UIDragDropItem GetCloneItem()
    {
        GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
        clone.transform.localPosition = transform.localPosition;
        return clone.GetComponent<UIDragDropItem>();
    }
}
