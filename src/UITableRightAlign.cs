using UnityEngine;

/// <summary>
/// A table that ends at its right edge: after the children are laid out they are moved left, so
/// the table grows leftwards from its anchor.
/// </summary>
public class UITableRightAlign : UITable
{
    public bool repositionNow;

    private void LateUpdate()
    {
        if (!repositionNow)
        {
            return;
        }
        repositionNow = false;
        Reposition(false);
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, false);
        foreach (Transform child in children)
        {
            child.localPosition -= new Vector3(b.max.x, 0f, 0f);
        }
    }
}
