/*
 * Extends an NGUI drag-and-drop item so that start and end events are raised and the item snaps
 * back to its start position on release. When the object itself is dragged, it is given a UIPanel
 * at depth 50 so it draws above its neighbours. On release, that panel's earlier depth is
 * restored, or the added panel is removed. When cloneOnDrag is set, GetCloneItem builds the
 * dragged copy, scales it by moveScale and gives it the same event handlers.
 */
using UnityEngine;
using System;

public class HeroDragItemController : UIDragDropItem
{
    public Action OnDragStartEvent;
    public Action<GameObject> OnDragEndEvent;
    public float moveScale = 1;
    /// <summary>
    /// World position at drag start, restored on release whatever surface the item was dropped on.
    /// </summary>
    Vector3 startPos;

    /// <summary>
    /// Records whether a panel existed before the drag, so release either restores panelDepth or
    /// removes the panel added here.
    /// </summary>
    bool hasPanel;
    int panelDepth;

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        if (OnDragStartEvent != null)
            OnDragStartEvent();

        startPos = this.transform.position;

        if (!cloneOnDrag)
        {
            UIPanel panel = GetComponent<UIPanel>();

            if (panel != null)
            {
                hasPanel = true;
                panelDepth = panel.depth;
            }
            else
            {
                hasPanel = false;
                panel = this.gameObject.AddComponent<UIPanel>();
            }
            panel.depth = 50;

            //刷新depth
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }
    }

    protected override void OnDragDropMove(Vector3 delta)
    {
        base.OnDragDropMove(delta);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);

        // Handlers get the surface that the base release received.
        if (OnDragEndEvent != null)
            OnDragEndEvent(surface);

        this.transform.position = startPos;

        if (!cloneOnDrag)
        {
            if (hasPanel)
            {
                GetComponent<UIPanel>().depth = panelDepth;
            }
            else
            {
                // Removes the panel added in OnDragDropStart so the item returns to drawing under
                // its parent panel.
                UnityEngine.Object.DestroyImmediate(GetComponent<UIPanel>());
            }
        }
    }

    protected override UIDragDropItem GetCloneItem()
    {
        // The copy starts as a sibling of this item under the same parent.
        GameObject item = NGUITools.AddChild(this.transform.parent.gameObject, this.gameObject);
        if (item.GetComponent<UIPanel>() == null)
        {
            UIPanel panel = item.AddComponent<UIPanel>();
            panel.depth = 50;
            // Walks five parents up from this item, so the item must sit at least that deep in the
            // hierarchy.
            panel.transform.parent = this.transform.parent.parent.parent.parent.parent;
            panel.gameObject.SetActive(false);
            panel.gameObject.SetActive(true);
        }
        item.transform.position = this.transform.position;
        item.transform.localRotation = this.transform.localRotation;   
        // The copy's size is the original's times moveScale; e.g. 1.5 draws the dragged copy half
        // again as large, while the default 1 keeps the size.
        item.transform.localScale = this.transform.localScale * moveScale;
        UIButtonColor buttonColor = item.GetComponent<UIButtonColor>();
        if (buttonColor != null)
        {
            // Reads UIButtonColor from this item too, so the original must have one whenever the
            // copy does.
            buttonColor.defaultColor = GetComponent<UIButtonColor>().defaultColor;
        }
        // Makes NGUI treat the copy, not the original, as the object being dragged by the current
        // touch.
        UICamera.currentTouch.dragged = item;
        HeroDragItemController newItem = item.GetComponent<HeroDragItemController>();
        // The copy raises the same start and end events as the original.
        newItem.OnDragEndEvent = OnDragEndEvent;
        newItem.OnDragStartEvent = OnDragStartEvent;
        
        return newItem;
    }
}
