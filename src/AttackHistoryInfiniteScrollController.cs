/*
 * Shows a scrollable attack or defense history with a fixed pool of reusable slot objects, so only
 * a window of rows is alive at once. DefenseHistoryInit stores the data, builds the pool and fills
 * the first window. After that, the scroll view's CloseToBoundsEvent calls LoadItemsIntoList. It
 * frees rows at one end through RemoveChildren and refills the other end through
 * ActivateAttackHistorySlot. The grid then reorders its children by attack time, newest first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackHistoryInfiniteScrollController : MonoBehaviour
{
    public GameObject attackHistoryWinController;
    public GameObject attackHistorySlotPrefab;
    public GameObject attackHistorySlotContainer;
    public UIScrollView scrollView;
    public UIPanel panel;
    public UIGrid grid;
    private List<AttackHistoryData> m_historyData = new List<AttackHistoryData>();
    /// <summary>
    /// Holds inactive slot objects; ActivateAttackHistorySlot pops from it and RemoveChildren
    /// pushes hidden rows back.
    /// </summary>
    private Stack<GameObject> m_slotPool = new Stack<GameObject>();
    /// <summary>
    /// m_TopIndex and m_BottomIndex bound the shown window inclusively in m_historyData, and every
    /// load shifts both by the same step, so their gap stays listSize - 1.
    /// </summary>
    private int m_TopIndex;
    private int m_BottomIndex;
    private int m_BufferSize;
    private int m_listSize;
    private int m_maxListSize;
    private bool m_defenseOrAttack;

    /// <summary>
    /// Fills one pooled slot from the record at index, setting defense or attack mode first, and
    /// shows it.
    /// </summary>
    private void ActivateAttackHistorySlot(int index)
    {
        // World war records return before a slot is taken, so they show no row but still count
        // inside the index window.
        if (m_historyData[index].isWorldWar) return;

        // An empty pool is logged as an error and then grown by one child, so activation still
        // goes ahead.
        if (m_slotPool.Count == 0)
        {
            DBG.Log("Cannot activate attack history slot, chat window slot pool is empty. Adding a new one.", DBG.LogSeverity.ERROR);
            GameObject newChild = NGUITools.AddChild(this.attackHistorySlotContainer, this.attackHistorySlotPrefab);
            m_slotPool.Push(newChild);
        }

        GameObject poolSlot = m_slotPool.Pop();
        AttackHistorySlotController attackSlot = poolSlot.GetComponent<AttackHistorySlotController>();
        if (m_defenseOrAttack)
        {
            (attackSlot as AttackHistorySlotController).defense = true;
            (attackSlot as AttackHistorySlotController).attack = false;
        }
        else
        {
            (attackSlot as AttackHistorySlotController).defense = false;
            (attackSlot as AttackHistorySlotController).attack = true;
        }

        poolSlot.name = "Slot " + m_historyData[index].uniqueId;
        (attackSlot as AttackHistorySlotController).init(m_historyData[index]); //Init based on SlotController
        (attackSlot as AttackHistorySlotController).ActivateClaim(m_historyData[index]); 
        NGUITools.SetActive(poolSlot.gameObject, true);
    }
	
	/// <summary>
	/// Must run before any scrolling, because LoadItemsIntoList depends on the indices, buffer size
	/// and pool set here.
	/// </summary>
	public void DefenseHistoryInit(List<AttackHistoryData> inData, int startIndex, int listSize, int bufferSize, bool defense)
	{	
		if (inData.Count == 0) 
		{
			return;
		}
		
		// A start index equal to inData.Count passes this check; the first batch then activates
		// nothing because of the bounds test below.
		if(startIndex < 0 || startIndex > inData.Count)
		{
			DBG.Log("Start index out of range", DBG.LogSeverity.ERROR);
			startIndex = 0;
		}
		
		m_defenseOrAttack = defense;
		m_TopIndex = startIndex; 
		// The bottom index ignores how much data there is: with start 0, listSize 20 and 12
		// records it is 19, so a later downward load computes 12 - 20 = -8 and returns.
		m_BottomIndex = (startIndex + listSize - 1);		
		m_BufferSize = bufferSize; 
		m_historyData = inData;
		m_maxListSize = listSize;
		
		// All the items in inData might not have been
		// activated in the first batch of activations
		// since we might not have enough data to fit into the
		// listSize requested therefore these two sizes
		// sometimes differ.
		if(inData.Count < listSize)
		{
			m_listSize = inData.Count;
		}
		else
		{
			m_listSize = listSize;
		}
		
		// Clear the pool out
		for (int c = attackHistorySlotContainer.transform.childCount - 1; c >= 0; c--)
		{
			GameObject child = attackHistorySlotContainer.transform.GetChild(c).gameObject;
			// Only the prefab object itself is spared, so a template living under the container
			// survives the clear.
			if (child != attackHistorySlotPrefab)
			{
				NGUITools.Destroy(child);
			}
		}
        m_slotPool.Clear();
		
		// Fill the pool up to the list size
		for(var i = m_slotPool.Count; i < m_maxListSize; i++)
		{
			var newChild = NGUITools.AddChild(this.attackHistorySlotContainer, this.attackHistorySlotPrefab);
			NGUITools.SetActive(newChild, false);
			m_slotPool.Push(newChild);
		}
		
		// Activate the first batch
		for(var i = startIndex; i < (startIndex + m_listSize); i++)
		{
			if(i < inData.Count)
			{
				ActivateAttackHistorySlot(i);
			}
		}
		grid.repositionNow = true;
    }
	
    public void LoadItemsIntoList(bool scrollToTop)
    {
        int bufferIncrement;
        int dir = 1;

        if (scrollToTop)
        {
            // The step is capped by how many rows lie above the window: with buffer 5 and top
            // index 3, it loads indices 0 to 2 and the top index becomes 0.
            bufferIncrement = m_BufferSize <= m_TopIndex ? m_BufferSize : m_TopIndex;
            if (bufferIncrement <= 0)
            {
                return;
            }
            // Loading earlier rows frees the same number of rows from the other end, keeping the
            // active count fixed.
            RemoveChildren(scrollToTop, bufferIncrement);

            for (int i = m_TopIndex - bufferIncrement; i < m_TopIndex; i++)
            {
                if (i <= m_historyData.Count - 1 && i >= 0)
                {
                    ActivateAttackHistorySlot(i);
                }
            }
            m_TopIndex -= bufferIncrement;
            m_BottomIndex -= bufferIncrement;
            dir = -1;
        }
        else
        {
            // With 50 records, bottom index 44 and buffer 10, only 5 rows remain, so indices 45 to
            // 49 are loaded.
            int maxBufferIncrement = m_historyData.Count - (m_BottomIndex + 1);
            bufferIncrement = m_BufferSize <= maxBufferIncrement ? m_BufferSize : maxBufferIncrement;
            if (bufferIncrement <= 0)
            {
                return;
            }
            RemoveChildren(scrollToTop, bufferIncrement);
            for (int i = m_BottomIndex + 1; i <= (m_BottomIndex + bufferIncrement); i++)
            {
                if (i <= m_historyData.Count - 1 && i >= 0)
                {
                    ActivateAttackHistorySlot(i);
                }
            }
            m_TopIndex += bufferIncrement;
            m_BottomIndex += bufferIncrement;
        }

        grid.Reposition();
        // Moves this object and the panel clip offset by equal, opposite amounts of one cell
        // height per loaded row, with the sign set by dir. For example, cell height 100 and 3 rows
        // upward raise localPosition.y by 300 and lower clipOffset.y by 300.
        Vector3 localTransformCorrection = new Vector3(0, grid.cellHeight * bufferIncrement * dir, 0);
        transform.localPosition -= localTransformCorrection;
        Vector2 clipOffset = panel.clipOffset;
        clipOffset.y += localTransformCorrection.y;
        panel.clipOffset = clipOffset;

    }

    /// <summary>
    /// removeFromBottom takes the last bufferIncrement active children; otherwise it takes the first
    /// ones. Each is hidden and goes back on the pool stack.
    /// </summary>
    private void RemoveChildren(bool removeFromBottom, int bufferIncrement)
    {
        var activeChildren = new List<Transform>();
        foreach (Transform child in grid.transform)
        {
            if (child.gameObject.activeSelf) activeChildren.Add(child);
        }
        int start, end;
        if (removeFromBottom)
        {
            start = activeChildren.Count - bufferIncrement;
            end = activeChildren.Count - 1;
        }
        else
        {
            start = 0;
            end = bufferIncrement - 1;
        }

        for (int i = start; i <= end; i++)
        {
            if (i < 0 || i >= activeChildren.Count) continue;
            var slot = activeChildren[i].gameObject;
            NGUITools.SetActive(slot, false);
            m_slotPool.Push(slot);
        }
    }

    /// <summary>
    /// Compares b against a, so later attack times sort first.
    /// </summary>
    public static int SortAttackTime(Transform a, Transform b)
    {
        return b.GetComponent<AttackHistorySlotController>().GetAttackTime().CompareTo(a.GetComponent<AttackHistorySlotController>().GetAttackTime());
    }

    void Start()
    {
        // Hooks loading to the scroll edge and switches the grid to custom sorting before the
        // first reposition.
        grid.GetComponent<UIScrollView>().CloseToBoundsEvent += LoadItemsIntoList;
        grid.onCustomSort = SortAttackTime;
        grid.sorting = UIGrid.Sorting.Custom;
        grid.Reposition();
    }
}
