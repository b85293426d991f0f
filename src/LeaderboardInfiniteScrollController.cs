/*
 * Drives a recycled-slot leaderboard list on an NGUI scroll view, binding a window of data rows to
 * a fixed set of slot objects instead of one object per row. Each *ListInit method stores one data
 * list, picks the matching Activate* binder as m_ActivateChild and starts a coroutine that builds
 * the first window. When the scroll view nears a bound it calls LoadItemsIntoList, which moves
 * slots from one end of the grid to the other, rebinds them and shifts the container and clip
 * offset. Slots are ordered by their rank count through SortRank, which Start installs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class LeaderboardInfiniteScrollController : MonoBehaviour
{
  private List<LeaderboardWinController.LeaderboardData> m_TopPlayersList;
  private List<LeaderboardWinController.LeaderboardData> m_LeagueList;
  private List<SocialFriend> m_TopFriendsList;
  private List<Clan2> m_TopClanList;
  /// <summary>
  /// Holds slots parked by ClearSlots so the next initial fill reuses them instead of instantiating
  /// the prefab.
  /// </summary>
  private Stack<GameObject> m_cachedPool;
  /// <summary>
  /// Holds slots that RemoveChildren took off one end of the grid, waiting to be rebound by
  /// LoadItemsIntoList.
  /// </summary>
  private Stack<Transform> m_slotPool;
  /// <summary>
  /// m_TopIndex and m_BottomIndex are the inclusive data indexes currently bound to grid slots.
  /// </summary>
  private int m_TopIndex;
  private int m_BottomIndex;
  /// <summary>
  /// Caps how many slots one LoadItemsIntoList call moves.
  /// </summary>
  private int m_BufferSize;
  private int m_DataCount;
  private LeaderboardInfiniteScrollController.ActivateChildDel m_ActivateChild;
  private Action m_OnComplete;
  /// <summary>
  /// Kept so ClearSlots can stop a fill that is still running.
  /// </summary>
  private Coroutine m_ActivateChildren;
  public GameObject slotPrefab;
  public UIGrid slotContainer;
  public UIPanel panel;
  public UIGrid grid;
  public GameObject myselfSlot;
  private LeaderboardSlotController slotCache;

  public LeaderboardInfiniteScrollController()
  {
    this.m_cachedPool = new Stack<GameObject>();
    this.m_slotPool = new Stack<Transform>();
  }

  /// <summary>
  /// Binds data indexes startIndex up to startIndex + listSize - 1, skipping any outside
  /// 0..m_DataCount-1, and shows all the slots together only after the loop, followed by
  /// m_OnComplete.
  /// </summary>
  private IEnumerator ActivateChildrenHelper(int startIndex, int listSize)
  {
    List<GameObject> activatedSlots = new List<GameObject>();
    int createdCount = 0;
    for (int index = startIndex; index < startIndex + listSize; ++index)
    {
      if (index <= this.m_DataCount - 1 && index >= 0)
      {
        bool isCreate;
        GameObject slot = this.GetOrCreateFromCachePool(out isCreate);
        LeaderboardSlotController slotController = slot.GetComponent<LeaderboardSlotController>();
        if (isCreate)
          slotController.Init();
        this.m_ActivateChild(index, slotController);
        activatedSlots.Add(slot);
        if (isCreate)
        {
          ++createdCount;
          NGUITools.AddExistingChild(this.gameObject, slot);
        }
        // Yields a frame whenever createdCount is even, which includes every index while slots are
        // reused and createdCount stays at zero.
        if (createdCount % 2 == 0)
          yield return null;
      }
    }
    for (int index = 0; index < activatedSlots.Count; ++index)
      NGUITools.SetActive(activatedSlots[index], true);
    activatedSlots.Clear();
    if (this.m_OnComplete != null)
      this.m_OnComplete();
  }

  private void ActivateLeague(int index, LeaderboardSlotController slotController)
  {
    slotController.LoadData(this.m_LeagueList[index]);
    slotController.name = this.m_LeagueList[index].id.name;
    slotController.count = index + 1;
    // count is 1-based and drives SortRank, so the grid orders recycled slots by rank.
    slotController.countLabel.text = index + 1 + ".";
  }

  private void ActivateTopAlliances(int index, LeaderboardSlotController slotController)
  {
    slotController.UpdateAlliance(this.m_TopClanList[index]);
    slotController.name = this.m_TopClanList[index].clanName;
    slotController.count = index + 1;
    slotController.countLabel.text = index + 1 + ".";
  }

  private void ActivateTopFriend(int index, LeaderboardSlotController slotController)
  {
    slotController.LoadData(this.m_TopFriendsList[index]);
    slotController.name = this.m_TopFriendsList[index].userId.ToString();
    slotController.count = index + 1;
    slotController.countLabel.text = index + 1 + ".";
  }

  private void ActivateTopPlayer(int index, LeaderboardSlotController slotController)
  {
    slotController.LoadData(this.m_TopPlayersList[index]);
    slotController.name = this.m_TopPlayersList[index].id.name;
    slotController.count = index + 1;
    slotController.countLabel.text = index + 1 + ".";
  }

  /// <summary>
  /// Example: with 30 entries, startIndex 10 and listSize 25, listSize is cut to 20 and
  /// m_BottomIndex becomes 29.
  /// </summary>
  public void LeaguesListInit(List<LeaderboardWinController.LeaderboardData> inData, int startIndex, int listSize, int bufferSize, Action OnComplete = null)
  {
    // An empty list leaves all previous state untouched.
    if (inData.Count <= 0)
      return;
    if (startIndex < 0 || startIndex > inData.Count)
    {
      DBG.Log("Start index out of range", DBG.LogSeverity.ERROR);
      startIndex = 0;
    }
    if (listSize + startIndex > inData.Count)
      listSize = inData.Count - startIndex;
    this.m_TopIndex = startIndex;
    this.m_BottomIndex = startIndex + listSize - 1;
    this.m_BufferSize = bufferSize;
    this.m_DataCount = inData.Count;
    this.m_LeagueList = inData;
    this.m_ActivateChild = new LeaderboardInfiniteScrollController.ActivateChildDel(this.ActivateLeague);
    this.m_OnComplete = OnComplete;
    this.m_ActivateChildren = this.StartCoroutine(this.ActivateChildrenHelper(startIndex, listSize));
    // Panel is read from the scroll view because LoadItemsIntoList and
    // GetInfiniteScrollbarPosition use it.
    this.panel = this.slotContainer.GetComponent<UIScrollView>().panel;
  }

  /// <summary>
  /// Recycles up to m_BufferSize slots toward the end being scrolled to: toward the top it takes
  /// slots from the bottom of the grid, otherwise from the top.
  /// </summary>
  public void LoadItemsIntoList(bool scrollToTop)
  {
    int recycledCount;
    int direction = 1;
    if (scrollToTop)
    {
      // Example: m_TopIndex 5 and buffer 20 give recycledCount 5, binding indexes 0..4.
      recycledCount = this.m_BufferSize > this.m_TopIndex ? this.m_TopIndex : this.m_BufferSize;
      // The slots must go into m_slotPool before the Pop calls below. Each in-range index pops one
      // of the recycledCount slots pushed here.
      this.RemoveChildren(scrollToTop, recycledCount);
      for (int index = this.m_TopIndex - recycledCount; index < this.m_TopIndex; ++index)
      {
        if (index <= this.m_DataCount - 1 && index >= 0)
        {
          LeaderboardSlotController slotController = this.m_slotPool.Pop().GetComponent<LeaderboardSlotController>();
          this.m_ActivateChild(index, slotController);
        }
      }
      this.m_TopIndex -= recycledCount;
      this.m_BottomIndex -= recycledCount;
      direction = -1;
    }
    else
    {
      int listSize = this.m_DataCount - (this.m_BottomIndex + 1);
      // Example: 100 entries, m_BottomIndex 49, buffer 20 leave 50 rows below, so 20 slots get
      // indexes 50..69 and both indexes rise by 20.
      recycledCount = this.m_BufferSize > listSize ? listSize : this.m_BufferSize;
      this.RemoveChildren(scrollToTop, recycledCount);
      for (int index = this.m_BottomIndex + 1; index <= this.m_BottomIndex + recycledCount; ++index)
      {
        if (index <= this.m_DataCount - 1 && index >= 0)
        {
          LeaderboardSlotController slotController = this.m_slotPool.Pop().GetComponent<LeaderboardSlotController>();
          this.m_ActivateChild(index, slotController);
        }
      }
      this.m_TopIndex += recycledCount;
      this.m_BottomIndex += recycledCount;
    }
    // Reposition sorts by rank, so the rebound slots move to their new end.
    this.slotContainer.Reposition();
    // The container and the clip offset move by opposite amounts so the visible rows stay in
    // place. Example: cellHeight 100, 3 slots moved toward the top gives shift.y -300, raising
    // localPosition.y by 300 and lowering clipOffset.y by 300.
    Vector3 shift = new Vector3(0.0f, this.slotContainer.cellHeight * (float) recycledCount * (float) direction, 0.0f);
    this.transform.localPosition -= shift;
    Vector2 clipOffset = this.panel.clipOffset;
    clipOffset.y += shift.y;
    this.panel.clipOffset = clipOffset;
  }

  /// <summary>
  /// Reports to the scroll view which row is first visible and how many rows are not visible, for
  /// sizing its scrollbar.
  /// </summary>
  private void GetInfiniteScrollbarPosition(out int listSize, out int listPosition)
  {
    List<Transform> transformList = new List<Transform>();
    if ((UnityEngine.Object) this.slotContainer != (UnityEngine.Object) null)
    {
      foreach (Transform child in this.slotContainer.GetChildList())
      {
        // Each child is expected to have a ComboContent/RankLabel label, and visibility is judged
        // by that label alone.
        UILabel rankLabel = child.Find("ComboContent/RankLabel").GetComponent<UILabel>();
        if (this.panel.IsVisible(rankLabel))
          transformList.Add(child);
      }
    }
    if (transformList.Count > 0)
      listPosition = transformList[0].GetComponent<LeaderboardSlotController>().count - 1;
    else
      listPosition = 0;
    listSize = this.m_DataCount - transformList.Count;
  }

  /// <summary>
  /// removeFromBottom takes the last bufferIncrement children, otherwise the first ones. Example:
  /// 30 children and an increment of 5 from the bottom reset and push children 25..29.
  /// </summary>
  private void RemoveChildren(bool removeFromBottom, int bufferIncrement)
  {
    int firstIndex;
    int lastIndex;
    if (removeFromBottom)
    {
      firstIndex = this.grid.transform.childCount - bufferIncrement;
      lastIndex = this.grid.transform.childCount - 1;
    }
    else
    {
      firstIndex = 0;
      lastIndex = bufferIncrement - 1;
    }
    for (int index = firstIndex; index <= lastIndex; ++index)
    {
      this.grid.transform.GetChild(index).GetComponent<LeaderboardSlotController>().Reset();
      // Slots stay children of the grid and are only reset, so they are reused in place after
      // rebinding.
      this.m_slotPool.Push(this.grid.transform.GetChild(index));
    }
  }

  public static int SortRank(Transform a, Transform b)
  {
    return a.GetComponent<LeaderboardSlotController>().count.CompareTo(b.GetComponent<LeaderboardSlotController>().count);
  }

  private void Start()
  {
    // Hooks this component into the scroll view's bound and scrollbar events, and makes the grid
    // sort by rank count.
    this.slotContainer.GetComponent<UIScrollView>().CloseToBoundsEvent += new UIScrollView.CloseToBounds(this.LoadItemsIntoList);
    this.slotContainer.GetComponent<UIScrollView>().GetInfiniteScrollbarPositionEvent += new UIScrollView.GetInfiniteScrollbarPosition(this.GetInfiniteScrollbarPosition);
    this.slotContainer.onCustomSort = new BetterList<Transform>.CompareFunc(LeaderboardInfiniteScrollController.SortRank);
    this.slotContainer.sorting = UIGrid.Sorting.Custom;
  }

  private GameObject GetOrCreateFromCachePool(out bool isCreate)
  {
    GameObject slot = (GameObject) null;
    isCreate = false;
    // The Unity null check below also catches a pooled object that has been destroyed, which then
    // falls through to instantiation.
    if (this.m_cachedPool.Count > 0)
      slot = this.m_cachedPool.Pop();
    if ((UnityEngine.Object) slot == (UnityEngine.Object) null)
    {
      isCreate = true;
      slot = UnityEngine.Object.Instantiate((UnityEngine.Object) this.slotPrefab) as GameObject;
    }
    return slot;
  }

  /// <summary>
  /// Stops any running fill, then deactivates every child and pushes it onto m_cachedPool for the
  /// next *ListInit.
  /// </summary>
  public void ClearSlots()
  {
    if (this.m_ActivateChildren != null)
      this.StopCoroutine(this.m_ActivateChildren);
    this.m_cachedPool.Clear();
    for (int index = 0; index < this.transform.childCount; ++index)
    {
      NGUITools.SetActive(this.transform.GetChild(index).gameObject, false);
      this.m_cachedPool.Push(this.transform.GetChild(index).gameObject);
    }
  }

  public void TopAllianceListInit(List<Clan2> inData, int startIndex, int listSize, int bufferSize, Action onComplete = null)
  {
    if (inData.Count <= 0)
      return;
    if (startIndex < 0 || startIndex > inData.Count)
    {
      DBG.Log("Start index out of range", DBG.LogSeverity.ERROR);
      startIndex = 0;
    }
    if (listSize + startIndex > inData.Count)
      listSize = inData.Count - startIndex;
    this.m_TopIndex = startIndex;
    this.m_BottomIndex = startIndex + listSize - 1;
    this.m_BufferSize = bufferSize;
    this.m_DataCount = inData.Count;
    this.m_TopClanList = inData;
    this.m_ActivateChild = new LeaderboardInfiniteScrollController.ActivateChildDel(this.ActivateTopAlliances);
    this.m_OnComplete = onComplete;
    this.m_ActivateChildren = this.StartCoroutine(this.ActivateChildrenHelper(startIndex, listSize));
    this.panel = this.slotContainer.GetComponent<UIScrollView>().panel;
  }

  public void TopFriendsListInit(List<SocialFriend> inData, int startIndex, int listSize, int bufferSize)
  {
    if (inData.Count <= 0)
      return;
    if (startIndex < 0 || startIndex > inData.Count)
    {
      DBG.Log("Start index out of range", DBG.LogSeverity.ERROR);
      startIndex = 0;
    }
    if (listSize + startIndex > inData.Count)
      listSize = inData.Count - startIndex;
    this.m_TopIndex = startIndex;
    this.m_BottomIndex = startIndex + listSize - 1;
    this.m_BufferSize = bufferSize;
    this.m_DataCount = inData.Count;
    this.m_TopFriendsList = inData;
    this.m_ActivateChild = new LeaderboardInfiniteScrollController.ActivateChildDel(this.ActivateTopFriend);
    this.m_ActivateChildren = this.StartCoroutine(this.ActivateChildrenHelper(startIndex, listSize));
    this.panel = this.slotContainer.GetComponent<UIScrollView>().panel;
  }

  public void TopPlayerListInit(List<LeaderboardWinController.LeaderboardData> inData, int startIndex, int listSize, int bufferSize, Action onComplete = null)
  {
    if (inData.Count <= 0)
      return;
    if (startIndex < 0 || startIndex > inData.Count)
    {
      DBG.Log("Start index out of range", DBG.LogSeverity.ERROR);
      startIndex = 0;
    }
    if (listSize + startIndex > inData.Count)
      listSize = inData.Count - startIndex;
    this.m_TopIndex = startIndex;
    this.m_BottomIndex = startIndex + listSize - 1;
    this.m_BufferSize = bufferSize;
    this.m_DataCount = inData.Count;
    this.m_TopPlayersList = inData;
    this.m_OnComplete = onComplete;
    this.m_ActivateChild = new LeaderboardInfiniteScrollController.ActivateChildDel(this.ActivateTopPlayer);
    this.m_ActivateChildren = this.StartCoroutine(this.ActivateChildrenHelper(startIndex, listSize));
    this.panel = this.slotContainer.GetComponent<UIScrollView>().panel;
  }

  /// <summary>
  /// Fills the single shared slot from GetOneSlot with the player's own row and parents it under
  /// myselfSlot.
  /// </summary>
  public void MySelfPlayerInit(LeaderboardWinController.LeaderboardData inData, int rank)
  {
    LeaderboardSlotController oneSlot = this.GetOneSlot();
    oneSlot.LoadData(inData);
    oneSlot.name = inData.id.name;
    oneSlot.count = rank;
    oneSlot.countLabel.text = rank + ".";
    NGUITools.SetActive(oneSlot.gameObject, true);
    NGUITools.AddExistingChild(this.myselfSlot, oneSlot.gameObject);
  }

  public void MySelfPlayerAllianceInit(Clan2 inData, int rank)
  {
    LeaderboardSlotController oneSlot = this.GetOneSlot();
    oneSlot.Init();
    oneSlot.UpdateAlliance(inData);
    oneSlot.name = inData.clanName;
    oneSlot.count = rank;
    oneSlot.countLabel.text = rank + ".";
    NGUITools.SetActive(oneSlot.gameObject, true);
    NGUITools.AddExistingChild(this.myselfSlot, oneSlot.gameObject);
  }

  /// <summary>
  /// Lazily creates one slot that both MySelf methods share, so calling either one again overwrites
  /// the same slot.
  /// </summary>
  private LeaderboardSlotController GetOneSlot()
  {
    if ((UnityEngine.Object) this.slotCache == (UnityEngine.Object) null)
    {
      GameObject slotObject = UnityEngine.Object.Instantiate((UnityEngine.Object) this.slotPrefab) as GameObject;
      LeaderboardSlotController slotController = slotObject.GetComponent<LeaderboardSlotController>();
      this.slotCache = slotController;
      return slotController;
    }
    return this.slotCache;
  }

  public void HideSlotCache()
  {
    if (!((UnityEngine.Object) this.slotCache != (UnityEngine.Object) null))
      return;
    NGUITools.SetActive(this.slotCache.gameObject, false);
  }

  /// <summary>
  /// Binds one data index to one slot; each *ListInit points it at the binder for its own list.
  /// </summary>
  private delegate void ActivateChildDel(int index, LeaderboardSlotController slotController);
}
