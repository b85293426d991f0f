// Stands in for NGUI's UITable (with this game's infinite-list sorting): Reposition stacks the children by their widget bounds, in rows of up to `columns`.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
        /// <summary>Custom sorting that also puts the transforms in that sibling order, so child indices follow the list.</summary>
        SortingForInfinte,
    }

    public int columns;
    public Vector2 padding = Vector2.zero;
    public Sorting sorting = Sorting.None;
    public bool keepWithinPanel;
    public BetterList<Transform>.CompareFunc onCustomSort;

    /// <summary>The active children, in sorted order.</summary>
    public List<Transform> children
    {
        get
        {
            Transform myTrans = transform;
            List<Transform> list = new List<Transform>();
            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t = myTrans.GetChild(i);
                if (t.gameObject.activeSelf)
                {
                    list.Add(t);
                }
            }
            if (sorting == Sorting.Alphabetic)
            {
                // Names are compared ordinally here, while NGUI's own name sort uses
                // string.Compare, which is culture-aware, so names that differ in case or accents
                // can come out in a different order.
                list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            }
            else if (sorting == Sorting.Horizontal)
            {
                list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
            }
            else if (sorting == Sorting.Vertical)
            {
                list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
            }
            else if ((sorting == Sorting.Custom || sorting == Sorting.SortingForInfinte) && onCustomSort != null)
            {
                list.Sort((a, b) => onCustomSort(a, b));
            }
            return list;
        }
    }

    private void Start()
    {
        Reposition(false);
    }

    /// <summary>Lays the children out at once; there is no animation here, so animate changes nothing.</summary>
    public void Reposition(bool animate)
    {
        List<Transform> list = children;
        if (sorting == Sorting.SortingForInfinte)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                list[i].SetSiblingIndex(i);
            }
        }
        int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
        Bounds[] bounds = new Bounds[list.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[(list.Count + cols - 1) / cols];
        for (int i = 0; i < list.Count; ++i)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i], false);
            b.min = Vector3.Scale(b.min, list[i].localScale);
            b.max = Vector3.Scale(b.max, list[i].localScale);
            bounds[i] = b;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
        }
        float x = 0f;
        float y = 0f;
        for (int i = 0; i < list.Count; ++i)
        {
            int col = i % cols;
            Bounds b = bounds[i];
            Vector3 pos = list[i].localPosition;
            pos.x = x + padding.x - b.min.x;
            pos.y = y - padding.y - b.max.y;
            list[i].localPosition = pos;
            x += colWidth[col] + padding.x * 2f;
            if (col == cols - 1)
            {
                x = 0f;
                y -= rowHeight[i / cols] + padding.y * 2f;
            }
        }
        if (keepWithinPanel)
        {
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (panel != null)
            {
                panel.ConstrainTargetToBounds(transform, true);
            }
        }
    }
}
