// Stands in for NGUI's UIWidget: a rect with colour, alpha, depth, size and pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    public delegate bool HitCheck(Vector3 worldPos);

    public HitCheck hitCheck;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public bool autoResizeBoxCollider;

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
    }

    /// <summary>Depth among all widgets: the panel's depth first, then the widget's.</summary>
    internal int raycastDepth
    {
        get
        {
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            return (panel != null ? panel.depth * 1000 : 0) + mDepth;
        }
    }

    /// <summary>Where the pivot sits in the rect: (0,0) bottom-left to (1,1) top-right.</summary>
    internal Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    /// <summary>Bottom-left, top-left, top-right and bottom-right corners in world space.</summary>
    internal Vector3[] worldCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            return WorldCorners(-po.x * mWidth, -po.y * mHeight, mWidth, mHeight);
        }
    }

    /// <summary>Sets the size; a kept aspect ratio derives the other side from the one it is based on.</summary>
    public void SetDimensions(int w, int h)
    {
        if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
        {
            h = Mathf.RoundToInt(w / aspectRatio);
        }
        else if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
        {
            w = Mathf.RoundToInt(h * aspectRatio);
        }
        if (w == mWidth && h == mHeight)
        {
            return;
        }
        mWidth = w;
        mHeight = h;
        OnDimensionsChanged();
    }

    protected virtual void OnDimensionsChanged()
    {
        if (autoResizeBoxCollider)
        {
            ResizeCollider();
        }
    }

    /// <summary>Fits the BoxCollider of the object to the widget's rect.</summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
        {
            return;
        }
        Vector2 po = pivotOffset;
        box.center = new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, box.center.z);
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    /// <summary>Whole-unit position and unit scale; subclasses also take their native size.</summary>
    public virtual void MakePixelPerfect()
    {
        Transform t = transform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
        t.localScale = Vector3.one;
    }

    /// <summary>Takes the size and centre of the target's widgets.</summary>
    protected override void OnAnchor(Transform target)
    {
        Transform parent = transform.parent;
        if (parent == null)
        {
            return;
        }
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(parent, target, true);
        SetDimensions(Mathf.RoundToInt(b.size.x), Mathf.RoundToInt(b.size.y));
        Vector2 po = pivotOffset;
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(b.center.x - (0.5f - po.x) * mWidth, b.center.y - (0.5f - po.y) * mHeight, pos.z);
    }
}
