// Stands in for NGUI's UIPanel: keeps alpha, depth and the clip region (base region plus offset) that scroll views move; nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
    private float mAlpha = 1f;
    private int mDepth;
    private Vector2 mClipOffset;
    private Vector4 mClipRange;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    /// <summary>Centre (x, y) and size (z, w) of the clip region; a zero size means no clipping.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    private bool hasClipping
    {
        get { return mClipRange.z > 0f && mClipRange.w > 0f; }
    }

    /// <summary>Clip size, or the screen's size for a panel that does not clip.</summary>
    public float width
    {
        get { return hasClipping ? mClipRange.z : Screen.width; }
    }

    public float height
    {
        get { return hasClipping ? mClipRange.w : Screen.height; }
    }

    /// <summary>The clip region moved by the clip offset, in the panel's local space.</summary>
    internal Vector4 finalClipRegion
    {
        get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, width, height); }
    }

    /// <summary>Bottom-left, top-left, top-right and bottom-right corners of the final clip region in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            return WorldCorners(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f, cr.z, cr.w);
        }
    }

    public Vector2 GetViewSize()
    {
        return new Vector2(width, height);
    }

    /// <summary>Whether the widget is visible and, for a clipping panel, overlaps the clip region.</summary>
    public bool IsVisible(UIWidget w)
    {
        if (w == null || !w.isVisible)
        {
            return false;
        }
        if (!hasClipping)
        {
            return true;
        }
        Vector4 cr = finalClipRegion;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        Vector3[] corners = w.worldCorners;
        for (int i = 0; i < corners.Length; ++i)
        {
            Vector3 v = transform.InverseTransformPoint(corners[i]);
            min = i == 0 ? v : Vector3.Min(min, v);
            max = i == 0 ? v : Vector3.Max(max, v);
        }
        return max.x >= cr.x - cr.z * 0.5f && min.x <= cr.x + cr.z * 0.5f && max.y >= cr.y - cr.w * 0.5f && min.y <= cr.y + cr.w * 0.5f;
    }

    /// <summary>How far content with the given local bounds must move to sit within the clip region.</summary>
    internal Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float x = NGUIMath.ConstrainOffset(min.x, max.x, cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f);
        float y = NGUIMath.ConstrainOffset(min.y, max.y, cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f);
        return new Vector3(x, y, 0f);
    }

    /// <summary>Moves the target so that its widgets sit within the clip region; false when it already does.</summary>
    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, target, false);
        Vector3 offset = CalculateConstrainOffset(b.min, b.max);
        if (offset.sqrMagnitude < 0.0001f)
        {
            return false;
        }
        target.position += transform.TransformVector(offset);
        return true;
    }
}
