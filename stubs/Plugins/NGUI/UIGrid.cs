// Stands in for NGUI's UIGrid: Reposition lays the children out in cells, sorted as asked, line by line up to maxPerLine.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public BetterList<Transform>.CompareFunc onCustomSort;

    private bool mReposition;
    private HashSet<Transform> mRemoved = new HashSet<Transform>();

    /// <summary>Lays the children out on the next update.</summary>
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    /// <summary>The children laid out, in layout order: active ones (all with hideInactive off), less those removed.</summary>
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if ((!hideInactive || t.gameObject.activeSelf) && !mRemoved.Contains(t))
            {
                list.Add(t);
            }
        }
        if (sorting == Sorting.Alphabetic)
        {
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
        else if (sorting == Sorting.Custom && onCustomSort != null)
        {
            list.Sort((a, b) => onCustomSort(a, b));
        }
        return list;
    }

    /// <summary>The index-th child in layout order, or null.</summary>
    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    /// <summary>Leaves the index-th child of the transform out of the layout; it stays parented.</summary>
    public void RemoveChild(int index)
    {
        if (index >= 0 && index < transform.childCount)
        {
            mRemoved.Add(transform.GetChild(index));
        }
    }

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (mReposition)
        {
            Reposition();
        }
    }

    /// <summary>Places child i in cell (i % maxPerLine, i / maxPerLine), rows going down, then shifts the whole block to the pivot.</summary>
    public void Reposition()
    {
        mReposition = false;
        mRemoved.RemoveWhere(t => t == null || t.parent != transform);
        List<Transform> list = GetChildList();
        int lines = 0;
        int cells = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            if (arrangement == Arrangement.Vertical)
            {
                int swap = x;
                x = y;
                y = swap;
            }
            cells = Mathf.Max(cells, x);
            lines = Mathf.Max(lines, y);
            list[i].localPosition = new Vector3(cellWidth * x, -cellHeight * y, list[i].localPosition.z);
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            int p = (int)pivot;
            float dx = -(p % 3) * 0.5f * cellWidth * cells;
            float dy = (p / 3) * 0.5f * cellHeight * lines;
            foreach (Transform t in list)
            {
                t.localPosition += new Vector3(dx, dy, 0f);
            }
        }
    }

    /// <summary>Moves the grid inside its panel's clip region and refreshes the panel's scroll view.</summary>
    public void ConstrainWithinPanel()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel != null)
        {
            panel.ConstrainTargetToBounds(transform, true);
            UIScrollView sv = panel.GetComponent<UIScrollView>();
            if (sv != null)
            {
                sv.UpdateScrollbars(true);
            }
        }
    }
}
