using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a long vertical list through a few reused cells: each cell sits at the row of the element
/// it shows, and when the list scrolls near an end the cells move on to the rows now in view.
/// OnGridElementActivated fills a cell for an element number.
/// </summary>
public class InfiniteScrollingGridHelper
{
    public Action<int, GameObject> OnGridElementActivated;
    public int totalNumberCells;

    private UIScrollView m_scrollView;
    private List<GameObject> m_cells = new List<GameObject>();
    private float m_cellHeight;
    private int m_firstElement;

    public void Init(GameObject grid, GameObject cellPrefab, int numberOfCells, float cellHeight, int totalCells)
    {
        if (m_scrollView != null)
        {
            m_scrollView.CloseToBoundsEvent -= OnCloseToBounds;
            m_scrollView.ItemsAvailableToLoadEvent -= ItemsAvailableToLoad;
        }
        m_cellHeight = cellHeight;
        totalNumberCells = totalCells;
        m_firstElement = 0;
        foreach (GameObject cell in m_cells)
        {
            if (cell != null)
            {
                NGUITools.Destroy(cell);
            }
        }
        m_cells.Clear();
        for (int i = 0; i < numberOfCells; i++)
        {
            m_cells.Add(NGUITools.AddChild(grid, cellPrefab));
        }
        m_scrollView = NGUITools.FindInParents<UIScrollView>(grid);
        if (m_scrollView != null)
        {
            m_scrollView.CloseToBoundsEvent += OnCloseToBounds;
            m_scrollView.ItemsAvailableToLoadEvent += ItemsAvailableToLoad;
        }
        ForceUpdateAllVisibleCells();
    }

    /// <summary>
    /// Refills every cell from its element; cells past the last element are hidden.
    /// </summary>
    public void ForceUpdateAllVisibleCells()
    {
        for (int i = 0; i < m_cells.Count; i++)
        {
            GameObject cell = m_cells[i];
            int element = m_firstElement + i;
            Vector3 pos = cell.transform.localPosition;
            cell.transform.localPosition = new Vector3(pos.x, -element * m_cellHeight, pos.z);
            if (element < totalNumberCells)
            {
                cell.SetActive(true);
                if (OnGridElementActivated != null)
                {
                    OnGridElementActivated(element, cell);
                }
            }
            else
            {
                cell.SetActive(false);
            }
        }
        if (m_scrollView != null)
        {
            m_scrollView.InvalidateBounds();
        }
    }

    public void ResetScrollView()
    {
        m_firstElement = 0;
        ForceUpdateAllVisibleCells();
        if (m_scrollView != null)
        {
            m_scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Scrolls so that the element is the top row.
    /// </summary>
    public void GoToElement(int element)
    {
        if (element < 0)
        {
            return;
        }
        m_firstElement = Mathf.Clamp(element, 0, MaxFirstElement());
        ForceUpdateAllVisibleCells();
        if (m_scrollView != null)
        {
            m_scrollView.ResetPosition();
            m_scrollView.MoveRelative(new Vector3(0f, element * m_cellHeight, 0f));
        }
    }

    private int MaxFirstElement()
    {
        return Mathf.Max(0, totalNumberCells - m_cells.Count);
    }

    /// <summary>
    /// The row at the top of the view, from how far the content has moved up.
    /// </summary>
    private int TopVisibleElement()
    {
        float scrolled = -m_scrollView.panel.clipOffset.y;
        return Mathf.FloorToInt(scrolled / m_cellHeight);
    }

    private void OnCloseToBounds(bool scrollToTop)
    {
        // One row above the view stays filled, so the cells cover it from just before the top.
        int first = Mathf.Clamp(TopVisibleElement() - 1, 0, MaxFirstElement());
        if (first != m_firstElement)
        {
            m_firstElement = first;
            ForceUpdateAllVisibleCells();
        }
    }

    private int ItemsAvailableToLoad(bool scrollToTop)
    {
        return scrollToTop ? m_firstElement : MaxFirstElement() - m_firstElement;
    }
}
