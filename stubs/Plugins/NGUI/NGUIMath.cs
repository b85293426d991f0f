// Stands in for NGUI's NGUIMath: the bounds of the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
    {
        return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
    }

    /// <summary>Bounds of every widget under content, in the local space of relativeTo; zero-sized at the origin when there is none.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        bool found = false;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !w.enabled)
            {
                continue;
            }
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 v = relativeTo.InverseTransformPoint(corner);
                min = found ? Vector3.Min(min, v) : v;
                max = found ? Vector3.Max(max, v) : v;
                found = true;
            }
        }
        Bounds b = new Bounds(min, Vector3.zero);
        b.Encapsulate(max);
        return b;
    }

    /// <summary>How far content [cMin, cMax] must move to stay inside [aMin, aMax], or, when larger, to keep the area covered.</summary>
    internal static float ConstrainOffset(float cMin, float cMax, float aMin, float aMax)
    {
        if (cMax - cMin > aMax - aMin)
        {
            if (cMin > aMin) return aMin - cMin;
            if (cMax < aMax) return aMax - cMax;
        }
        else
        {
            if (cMin < aMin) return aMin - cMin;
            if (cMax > aMax) return aMax - cMax;
        }
        return 0f;
    }
}
