// Stands in for NGUI's UIRect: the alpha shared by widgets and panels, and a plain anchor that fits a rect to a target object.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    private Transform mAnchorTarget;

    public abstract float alpha { get; set; }

    /// <summary>Own alpha times the final alpha of the nearest rect above.</summary>
    public float finalAlpha
    {
        get
        {
            Transform parent = transform.parent;
            UIRect above = parent != null ? NGUITools.FindInParents<UIRect>(parent.gameObject) : null;
            return above != null ? alpha * above.finalAlpha : alpha;
        }
    }

    /// <summary>Bottom-left, top-left, top-right and bottom-right corners of a local rect in world space.</summary>
    protected Vector3[] WorldCorners(float x0, float y0, float width, float height)
    {
        Transform t = transform;
        return new Vector3[]
        {
            t.TransformPoint(x0, y0, 0f),
            t.TransformPoint(x0, y0 + height, 0f),
            t.TransformPoint(x0 + width, y0 + height, 0f),
            t.TransformPoint(x0 + width, y0, 0f),
        };
    }

    public void SetAnchor(GameObject go)
    {
        SetAnchor(go != null ? go.transform : null);
    }

    public void SetAnchor(Transform t)
    {
        mAnchorTarget = t;
    }

    /// <summary>Drops the anchor when its target is gone.</summary>
    public void ResetAnchors()
    {
        if (mAnchorTarget == null)
        {
            mAnchorTarget = null;
        }
    }

    public void ResetAnchorsNow()
    {
        ResetAnchors();
        UpdateAnchors();
    }

    public void UpdateAnchors()
    {
        if (mAnchorTarget != null)
        {
            OnAnchor(mAnchorTarget);
        }
    }

    protected virtual void OnAnchor(Transform target)
    {
    }

    public void Update()
    {
        UpdateAnchors();
    }
}
