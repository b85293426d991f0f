using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// InfiniteScrollController gets infinite scroll working on a list of items where
/// positions are static.
/// replaces items that are not visible with
/// those that would appear if the user scrolled
/// </summary>
[RequireComponent(typeof(UIScrollView))]
public class InboxInfiniteScrollController : MonoBehaviour
{
    public AttackHistoryWinController attackHistoryWinController;
    //references to other classes
    //gameobject prefab of the slot used for infinite scrolling.
    public GameObject inboxSlotPrefab;
    //gameobject container used to parent the slot prefabs.
    public GameObject inboxSlotContainer;
    // slot pool.
    private Stack<Transform> m_slotPool = new Stack<Transform>();
    //variables needed ot keep track of chat messages and positioning.
    private List<Dictionary<string, object>> m_mailbox = new List<Dictionary<string, object>>();
    private int m_messagesTopIndex, m_messagesBottomIndex;
    private int m_BufferSize;
    private int m_maxSlotCount;
    private int m_currentSlotCount;
    //both scrollview and panel are defined in the editor. Used for setting the movement constraints on the list.
    public UIScrollView scrollView;
    public UIPanel panel;
    public UITable table;


    /// <summary>
    /// starting position of the chat message container.
    /// </summary>
    private Vector3 originPosition;

    /// <summary>
    /// activate child using item of mail box
    /// </summary>
    private void ActivateChild(Dictionary<string, object> mail)
    {
        // The pool grows on demand when it runs dry instead of failing; the new slot is created
        // under the same container.
        if (m_slotPool.Count == 0)
        {
            Debug.LogError("Cannot activate chat message, chat window slot pool is empty. Adding a new one.");
            var slot = NGUITools.AddChild(inboxSlotContainer, inboxSlotPrefab);
            m_slotPool.Push(slot.transform);
        }
        Transform child = m_slotPool.Pop();
        InboxSlotController slotController = child.GetComponent<InboxSlotController>();
        NGUITools.SetActive(child.gameObject, true);
        slotController.UpdateId();
        slotController.Init(mail);
    }

    /// <summary>
    /// deactivate child and give it to pool
    /// </summary>
    private void DeactivateChild(Transform child)
    {
        // Handlers are cleared on recycling so a reused slot cannot fire callbacks bound to the
        // mail it showed before.
        m_slotPool.Push(child);
        NGUITools.SetActive(child.gameObject, false);
        DestoryBtnEvents(child);
    }

    private void DestoryBtnEvents(Transform child)
    {
        var slotController = child.GetComponent<InboxSlotController>();
        UIEventListener.Get(slotController.linkButton).onClick = null;
        UIEventListener.Get(slotController.denyButton).onClick = null;
        UIEventListener.Get(slotController.acceptButton).onClick = null;
    }

    /// <summary>
    /// activate multiple chil at once
    /// </summary>
    private void ActivateChildren(int startIndex, int bufferIncrement)
    {
        for (int i = startIndex; i < startIndex + bufferIncrement; i++)
        {
            // Indices before the start or past the end of the mailbox are skipped, so a batch near
            // either end fills fewer slots.
            if (i <= m_mailbox.Count - 1 && i >= 0)
            {
                ActivateChild(m_mailbox[i]);
            }
        }
    }

    /// <summary>
    /// deactivate multiple, by removing first or last
    /// </summary>
    private void DeactivateChildren(bool removeFromBottom, int bufferIncrement)
    {
        int firstIndex;
        int lastIndex;
        if (removeFromBottom)
        {
            // The last bufferIncrement children of the table, counted from its end.
            firstIndex = table.transform.childCount - bufferIncrement;
            lastIndex = table.transform.childCount;
        }
        else
        {
            firstIndex = 0;
            lastIndex = bufferIncrement;
        }
        for (int i = firstIndex; i < lastIndex; i++)
        {
            DeactivateChild(table.transform.GetChild(i));
        }
    }

    public void GetInfiniteScrollbarPosition(out int listSize, out int listPosition)
    {
        var visibleSlots = new List<Transform>();
        if (table != null)
        {
            foreach (Transform child in table.children)
            {
                UILabel label = child.Find("NameLabel").GetComponent<UILabel>();
                if (panel.IsVisible(label))
                {
                    visibleSlots.Add(child);
                }
            }
        }

        if (visibleSlots.Count > 0)
        {
            var position = 0;
            listPosition = position;
        }
        else
        {
            listPosition = 0;
        }
        // Reports the entries that are not on screen as the scrollable size.
        listSize = m_mailbox.Count - visibleSlots.Count;
    }

    public void InboxListInit(List<Dictionary<string, object>> inData, int startIndex, int listSize, int bufferSize)
    {
        if (inData.Count != 0)
        {
            //must start at index 0 or above all the way to inData.Count;
            if (startIndex < 0 || startIndex > inData.Count) { DBG.Log("Start index out of range", DBG.LogSeverity.WARN); startIndex = 0; }
            //subscribe to events fired from the UIScrollView.
            scrollView.CloseToBoundsEvent += LoadItemsIntoList;
            scrollView.ItemsAvailableToLoadEvent += ItemsAvailableToLoad;
            scrollView.GetInfiniteScrollbarPositionEvent += GetInfiniteScrollbarPosition;

            //position first slot in chatBoardContainer.
            m_messagesTopIndex = startIndex;
            // Bottom starts one above top so that each slot activated below moves it onto the last
            // loaded index; with nothing loaded, bottom is top minus one.
            m_messagesBottomIndex = m_messagesTopIndex - 1;

            //buf the size
            m_BufferSize = bufferSize;

            //most messages we can display at one time.
            m_maxSlotCount = listSize;
            //if number of chatMessages is less than what can be displayed, use the number of
            //messages as our slot count. We want to add buffer later so that we have more than one window of chat to hold.
            //this can be thought of as the savings count.
            if (inData.Count < m_maxSlotCount)
            {
                // Fewer entries than the slot count means only that many slots are filled.
                m_currentSlotCount = inData.Count;
            }
            else
            {
                m_currentSlotCount = m_maxSlotCount;
            }

            // Slots already in the pool from an earlier init are reused; only the shortfall up to
            // the slot count is created.
            if (m_slotPool.Count < m_maxSlotCount)
            {
                for (int i = m_slotPool.Count; i < m_maxSlotCount; i++)
                {
                    GameObject sComp = (GameObject)NGUITools.AddChild(inboxSlotContainer, inboxSlotPrefab);
                    NGUITools.SetActive(sComp, false);
                    m_slotPool.Push(sComp.transform);
                }
            }

            m_mailbox = inData;

            // Bounded by the mailbox count as well, because startIndex may sit near the end and
            // leave fewer entries than slots.
            for (int i = startIndex; i < startIndex + m_currentSlotCount && i < m_mailbox.Count; i++)
            {
                ActivateChild(m_mailbox[i]);
                // Only counts slots actually filled, so the bottom index matches the last entry
                // shown.
                m_messagesBottomIndex++;  //used for tracking which messages are present in the current list
            }
            OnEnable();
        }
    }

    System.Collections.IEnumerator Preload()
    {
        yield return new WaitForSeconds(0.01f);
        scrollView.ResetPosition();
    }



    /// <summary>
    /// returns the amount of slots it's possible to load at a given time.
    /// </summary>
    /// <param name="scrollToTop"></param>
    /// <returns></returns>
    public int ItemsAvailableToLoad(bool scrollToTop)
    {
        if (scrollToTop)
        {
            // Entries above the loaded window, capped at the buffer. With top 3 and buffer 5, this
            // returns 3.
            return (m_BufferSize <= m_messagesTopIndex) ? m_BufferSize : m_messagesTopIndex;
        }
        else
        {
            // Entries left below the loaded window, capped at the buffer. With 50 entries, bottom
            // 39 and buffer 5, this returns min(5, 10) = 5; with bottom 47 it returns 2.
            return (m_BufferSize <= m_mailbox.Count - (m_messagesBottomIndex + 1)) ? m_BufferSize : m_mailbox.Count - (m_messagesBottomIndex + 1);
        }
    }

    /// <summary>
    /// main function for creating infinite scrolling effect
    /// </summary>
    public void LoadItemsIntoList(bool scrollToTop)
    {
        // Loading only happens while the list is moving, and is skipped while itemsLoaded is set;
        // this method sets it after each batch, so one batch runs per set of the flag.
        if (scrollView.currentMomentum != Vector3.zero && !scrollView.itemsLoaded)
        {
            Transform extremeChild;
            int itemsAvailable;
            if (scrollToTop)
            {
                itemsAvailable = ItemsAvailableToLoad(scrollToTop);
                // Nothing left above the window, so the list is left unchanged.
                if (itemsAvailable <= 0) { return; } //base case
                // Keep the child at the edge being kept before the table repositions, so its shift
                // can be measured afterwards and cancelled out.
                extremeChild = table.transform.GetChild(0);
                // Scrolling toward the top drops slots from the bottom, because removeFromBottom
                // takes the same value as scrollToTop.
                DeactivateChildren(scrollToTop, itemsAvailable);
                ActivateChildren(m_messagesTopIndex - itemsAvailable, itemsAvailable);
                //reset message top/bottom indexs.
                m_messagesTopIndex -= itemsAvailable;
                m_messagesBottomIndex -= itemsAvailable;
            }
            else
            {
                itemsAvailable = ItemsAvailableToLoad(scrollToTop);
                // Nothing left below the window, so the list is left unchanged.
                if (itemsAvailable <= 0) { return; } //base case
                extremeChild = table.transform.GetChild(table.transform.childCount - 1);
                DeactivateChildren(scrollToTop, itemsAvailable);
                ActivateChildren(m_messagesBottomIndex + 1, itemsAvailable);
                m_messagesTopIndex += itemsAvailable;
                m_messagesBottomIndex += itemsAvailable;
            }

            //reposition the list with the new messages
            Vector3 startPos = extremeChild.localPosition;
            bool animated = false;
            table.Reposition(animated);

            //move to compensate for new messages
            Vector3 diff = extremeChild.localPosition - startPos;
            Vector3 pos = gameObject.transform.localPosition;
            pos.y -= diff.y;
            gameObject.transform.localPosition = pos;
            panel.clipOffset = (Vector2)((Vector3)panel.clipOffset + new Vector3(0, diff.y, 0));
            scrollView.itemsLoaded = true;
        }
    }

    public void ClearSlot()
    {
        m_slotPool.Clear();
    }


    public void OnEnable()
    {
        // Resetting the scroll view can move the container, so its world position is saved and put
        // back afterwards.
        originPosition = inboxSlotContainer.transform.position;
        table.Reposition(true);
        scrollView.ResetPosition();
        scrollView.UpdateScrollbars();
        inboxSlotContainer.transform.position = originPosition;
    }

}
