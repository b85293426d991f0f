/*
 * Drives the activity window: a scrollable tab list of activity cells, plus one lazily loaded
 * detail view per activity type. Init filters and priority-sorts the configs and picks the tab to
 * open, then LoadGameObject builds one cell per config. SetSelectStatus highlights a tab, and
 * ShowView loads or reveals the matching view while hiding the others. m_listActivity and
 * m_activityCell stay index-aligned, and each cell is named by its activityId, the key used by
 * every selection and removal lookup. Closing hides all views and restores the scroll position
 * captured in Awake; disabling refreshes special deals and unregisters from WinMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using XLua;

public class ActivityWinController : MonoBehaviour
{
    private const int NUM_MAX = 6;
    public GameObject m_closeBtn;
    public GameObject m_parent;
    public GameObject m_continer;
    private GameObject m_newsWin;
    private GameObject m_specialWin;
    private GameObject m_consumerWin;
    private GameObject m_buildingWin;
    private GameObject m_bufferWin;
    private ActivityNewsWin m_activityNewsWin;
    private ActivitySpecialDeal m_activitySpecialDealWin;
    private ActivityBuildingWin m_activityBuildingWin;
    private ActivityConsumerWin m_activityConsumerWin;
    private ActivityBufferWin m_activityBufferWin;
    public UIGrid m_grid;
    public GameObject m_scrollview;
    public GameObject m_cell;
    /// <summary>
    /// Cell components in the same order as m_listActivity, so index i of one matches index i of
    /// the other; DestorySingleItem rebuilds it from the grid's children.
    /// </summary>
    private ActivityCell[] m_activityCell;
    private int m_count;
    private List<ActivityConfig> m_listActivity = new List<ActivityConfig>();
    private Calll_Back_Void m_callBack;
    private Calll_Back_Void m_callBack_Rest;

    /// <summary>
    /// Activity id of the highlighted tab; SetSelectStatus skips work when asked for the same id
    /// again.
    /// </summary>
    private string m_oldName = string.Empty;
    /// <summary>
    /// Together with scrollview_x, this holds the scroll view's starting clip offset and x position
    /// from Awake, which RestScrollview and RestGrid restore so the list reopens at its start.
    /// </summary>
    private float clip_offest_x;
    private int m_index;
    private float scrollview_x;
    /// <summary>
    /// Activity id to select once the cells are built, chosen by SetServerIdName.
    /// </summary>
    private string m_serverIdName;
    private float m_cellHeight;

    /// <summary>
    /// Set by the first Init call only; GetInstance returns null until then.
    /// </summary>
    private static ActivityWinController m_instance = null;

    public static ActivityWinController GetInstance()
    {
        return m_instance;
    }

    [LuaHotfix(-1)]
    private void Awake()
    {
        UIEventListener.Get(this.m_closeBtn).onClick = new UIEventListener.VoidDelegate(this.OnClose);
        this.clip_offest_x = this.m_scrollview.GetComponent<UIPanel>().clipOffset.x;
        this.scrollview_x = this.m_scrollview.transform.localPosition.x;
        this.m_cellHeight = this.m_grid.cellHeight;
        this.RegisterWhiteList();
    }

    [LuaHotfix(-1)]
    private void RegisterWhiteList()
    {
        InputFilter.Whitelist(this.m_closeBtn.collider);
    }

    [LuaHotfix(-1)]
    private void OnEnable()
    {
        // Lets WinMgr close this window through the same path as the close button; OnDisable
        // removes the registration.
        WinMgr.GetInstance().AddOpenedWindowWithAction(base.gameObject, delegate
        {
            this.OnClose(this.m_closeBtn);
        });
    }

    [LuaHotfix(-1)]
    public void Init(List<ActivityConfig> list, int specialDealID, Calll_Back_Void callBack = null)
    {
        NGUITools.SetActive(m_cell,false);
        // An empty filtered list returns early and leaves the previous cells, selection and
        // callback untouched.
        this.m_listActivity = ActivityConfig.PassCondition(list);
        if (this.m_listActivity.Count == 0)
        {
            return;
        }
        // Cleared so SetSelectStatus does not skip the first tab when it matches the selection
        // from an earlier opening.
        this.m_oldName = string.Empty;
        // Run from OnDisable, so special deals refresh whenever the window goes away.
        this.m_callBack_Rest = new Calll_Back_Void(SpecialDealMgr.instance.RefreshSpecialDeals);
        if (m_instance == null)
        {
            ActivityWinController.m_instance = this;
            // The pool is primed once, sized to the first list; later Init calls skip this.
            UIPoolMgr.InitPoor(this.m_cell, this.m_listActivity.Count);
        }
        this.m_activityCell = new ActivityCell[this.m_listActivity.Count];
        DBG.Log("specialDealID=" + specialDealID);
        // Sorting must come before SetServerIdName, whose fallback takes the first news or
        // consumer activity in priority order.
        this.m_listActivity.Sort(new ActivityCompare());
        this.SetServerIdName(this.m_listActivity, specialDealID);
        DBG.Log(this.m_serverIdName);
        this.m_callBack = callBack;
        this.LoadGameObject();
    }

    /// <summary>
    /// Chooses the tab to open: the activity whose id equals specialDealID as text, otherwise the
    /// first ACTIVITY_NEWS or ACTIVITY_CONSUMER entry; if neither exists, m_serverIdName keeps its
    /// earlier value. Example: specialDealID 7 with ids "3" and "7" selects "7".
    /// </summary>
    [LuaHotfix(-1)]
    private void SetServerIdName(List<ActivityConfig> m_new_list, int specialDealID)
    {
        if (m_new_list.Exists((ActivityConfig x) => x.activityId == specialDealID.ToString()))
        {
            this.m_serverIdName = specialDealID.ToString();
        }
        else
        {
            foreach (ActivityConfig c in m_new_list)
            {
                if (c.type == ACTIVTY_TYPE.ACTIVITY_NEWS || c.type == ACTIVTY_TYPE.ACTIVITY_CONSUMER)
                {
                    this.m_serverIdName = c.activityId;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rewrites existing cells in list order without creating objects; m_activityCell must hold at
    /// least list.Count cells.
    /// </summary>
    [LuaHotfix(-1)]
    private void RestActivityAll(List<ActivityConfig> list)
    {
        int i = 0;
        foreach (ActivityConfig current in list)
        {
            GameObject gameObject = this.m_activityCell[i].gameObject;
            gameObject.name = current.activityId;
            ActivityCell component = gameObject.GetComponent<ActivityCell>();
            component.SetMessage(current);
            i++;
        }
    }

    /// <summary>
    /// Re-inits each cell's timer from the config at the same index, relying on both collections
    /// staying aligned.
    /// </summary>
    [LuaHotfix(-1)]
    private void RestTabTime()
    {
        for (int i = 0; i < this.m_activityCell.Length; i++)
        {
            this.m_activityCell[i].InitTime(this.m_listActivity[i]);
        }
    }

    /// <summary>
    /// Replaces the grid's children with one pooled cell per activity in sorted order. It then
    /// selects m_serverIdName with its view shown, runs the Init callback and hides the saving
    /// animation.
    /// </summary>
    [LuaHotfix(-1)]
    private void LoadGameObject()
    {
        this.m_index = 0;
        UIPoolMgr.DestroyChildren(this.m_grid.gameObject,this.m_cell);
        foreach (ActivityConfig config in this.m_listActivity)
        {
            GameObject o = UIPoolMgr.InstantiateObject(this.m_grid.transform,m_cell);
            // The object name is the key that SetSelectStatus and DestorySingleItem match on.
            o.name = config.activityId;
            ActivityCell component = o.GetComponent<ActivityCell>();
            component.SetMessage(config);
            this.m_activityCell[this.m_index] = component;
            this.m_index++;
        }
        this.m_grid.Reposition();
        this.m_grid.repositionNow = true;
        this.SetSelectStatus(this.m_serverIdName, false);
        if (this.m_callBack != null)
        {
            this.m_callBack();
        }
        WinMgr.GetInstance().HideSavingAnimation();
    }

    [LuaHotfix(-1)]
    private void DestoryItems()
    {
        if (this.m_grid.transform.childCount == 0)
        {
            return;
        }
        this.m_activityCell = null;
        this.m_listActivity.Clear();
        for (int i = 0; i < this.m_grid.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(this.m_grid.transform.GetChild(i).gameObject);
            this.m_grid.RemoveChild(i);
        }
        this.m_grid.Reposition();
        this.m_grid.repositionNow = true;
    }

    /// <summary>
    /// Removes one tab by activity id, resets special deals and moves the selection to a
    /// neighbouring tab.
    /// </summary>
    [LuaHotfix(-1)]
    public void DestorySingleItem(string name)
    {
        ActivityConfig item = this.m_listActivity.Find((ActivityConfig x) => x.activityId == name);
        this.m_listActivity.Remove(item);
        int num = 0;
        for (int i = 0; i < this.m_activityCell.Length; i++)
        {
            if (this.m_activityCell[i].name == name)
            {
                num = i;
                this.m_grid.RemoveChild(i);
                // DestroyImmediate removes the object before GetComponentsInChildren rebuilds the
                // cell array below, whereas Destroy would wait until the end of the frame.
                DestroyImmediate(this.m_grid.transform.FindChild(name).gameObject);
                break;
            }
        }
        SpecialDealMgr.instance.ResetDeal(false);
        SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
        // m_activityCell still has its old length here, so 1 means the only tab was just removed
        // and the window is hidden.
        if (m_activityCell.Length == 1)
        {
            WinMgr.GetInstance().HideActivityWin();
        }
        // Selects the tab now at the removed index, or the previous one when the last tab was
        // removed. Example: with 3 tabs, removing index 2 gives num 1, while removing index 0
        // gives num 0, now the former second tab. If no cell matched, num stays 0.
        num = (((num + 1) != this.m_activityCell.Length) ? num : (num - 1));
        this.m_grid.Reposition();
        this.m_grid.repositionNow = true;
        this.m_activityCell = null;
        this.m_activityCell = this.m_grid.transform.GetComponentsInChildren<ActivityCell>();
        if(m_listActivity.Count == 0)
        {
            return ;
        }
        // The clamp keeps num within the rebuilt cell count.
        this.SetSelectStatus(this.m_listActivity[Mathf.Clamp(num, 0, this.m_activityCell.Length - 1)].activityId, false);
    }

    [LuaHotfix(-1)]
    public void OnClose(GameObject go)
    {
        // NONE matches no view type, so every loaded view is hidden.
        this.InitGameObjectVisiable(ACTIVTY_TYPE.NONE);
        this.RestScrollview();
        WinMgr.GetInstance().HideActivityWin();
    }

    [LuaHotfix(-1)]
    private void OnDisable()
    {
        if (this.m_callBack_Rest != null)
        {
            this.m_callBack_Rest();
        }
        WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
    }

    /// <summary>
    /// Highlights the tab named name and shows every other tab in its normal style, then shows that
    /// tab's view unless isLoadView is true. Repeating the last selected name returns at once, so
    /// its view is not re-initialised.
    /// </summary>
    [LuaHotfix(-1)]
    public void SetSelectStatus(string name, bool isLoadView = false)
    {
        if (this.m_oldName == name)
        {
            return;
        }
        this.m_oldName = name;
        for (int i = 0; i < this.m_activityCell.Length; i++)
        {
            ActivityCell c = this.m_activityCell[i];
            c.m_tabHight.SetActive(c.name == name);
            c.m_tabNormal.SetActive(c.name != name);
            c.m_title.SetUILableStatus(c.name == name);
        }
        if (!isLoadView)
        {
            this.ShowView(name);
        }
    }

    /// <summary>
    /// Instantiates the named prefab into the field passed by ref, parents it under m_parent and
    /// anchors it to m_continer; later calls return at once because the field is already set.
    /// </summary>
    [LuaHotfix(-1)]
    private void LoadTemplate(ref GameObject target, string name)
    {
        if (target != null)
        {
            return;
        }
        target = WinMgr.GetInstance().GetOneFromPrefab(name, false, false);
        Util.Parent(target, this.m_parent);
        target.SetActive(true);
        UIAnchor component = target.GetComponent<UIAnchor>();
        component.container = m_continer;
        // The anchor ends enabled with runOnlyOnce set, so it positions the view against the new
        // container once.
        component.runOnlyOnce = false;
        component.enabled = true;
        component.runOnlyOnce = true;
    }

    /// <summary>
    /// Activates only the view whose type matches and hides the rest; views not yet loaded are
    /// skipped, and ACTIVITY_SOLDIERS, ACTIVITY_TECHNOLOG or NONE hide them all.
    /// </summary>
    [LuaHotfix(-1)]
    private void InitGameObjectVisiable(ACTIVTY_TYPE type)
    {
        if (this.m_specialWin != null)
        {
            this.m_specialWin.SetActive((type == ACTIVTY_TYPE.ACTIVITY_GIFT));
        }
        if (this.m_newsWin != null)
        {
            this.m_newsWin.SetActive(type == ACTIVTY_TYPE.ACTIVITY_NEWS);
        }
        if (this.m_consumerWin != null)
        {
            this.m_consumerWin.SetActive(type == ACTIVTY_TYPE.ACTIVITY_CONSUMER);
        }
        if (this.m_buildingWin != null)
        {
            this.m_buildingWin.SetActive(type == ACTIVTY_TYPE.ACTIVITY_BUILDING);
        }
        if (m_bufferWin != null)
        {
            m_bufferWin.SetActive(type == ACTIVTY_TYPE.ACTIVITY_BUFFER);
        }
    }

    /// <summary>
    /// Hides the other views first, then loads the type's prefab if needed, caches its component
    /// and passes it the config. An unknown id returns silently, and ACTIVITY_SOLDIERS or
    /// ACTIVITY_TECHNOLOG reach the error log.
    /// </summary>
    [LuaHotfix(-1)]
    private void ShowView(string name)
    {
        if (!this.m_listActivity.Exists((ActivityConfig x) => x.activityId == name))
        {
            return;
        }
        ActivityConfig act = this.m_listActivity.Find((ActivityConfig x) => x.activityId == name);
        this.InitGameObjectVisiable(act.type);
        switch (act.type)
        {
            case ACTIVTY_TYPE.ACTIVITY_GIFT:
                this.LoadTemplate(ref this.m_specialWin, "GiftDealWin");
                if (this.m_activitySpecialDealWin == null)
                {
                    this.m_activitySpecialDealWin = this.m_specialWin.GetComponent<ActivitySpecialDeal>();
                }
                this.m_activitySpecialDealWin.ShowSpecialDeal(act);
                return;

            case ACTIVTY_TYPE.ACTIVITY_NEWS:
                this.LoadTemplate(ref this.m_newsWin, "NewsWin");
                if (this.m_activityNewsWin == null)
                {
                    this.m_activityNewsWin = this.m_newsWin.GetComponent<ActivityNewsWin>();
                }
                this.m_activityNewsWin.Init(act);
                return;

            case ACTIVTY_TYPE.ACTIVITY_CONSUMER:
                this.LoadTemplate(ref this.m_consumerWin, "ConsumerRebateWin");
                if (this.m_activityConsumerWin == null)
                {
                    this.m_activityConsumerWin = this.m_consumerWin.GetComponent<ActivityConsumerWin>();
                }
                this.m_activityConsumerWin.Init(act);
                return;

            case ACTIVTY_TYPE.ACTIVITY_BUILDING:
                this.LoadTemplate(ref this.m_buildingWin, "BuildingWin");
                if (this.m_activityBuildingWin == null)
                {
                    this.m_activityBuildingWin = this.m_buildingWin.GetComponent<ActivityBuildingWin>();
                }
                this.m_activityBuildingWin.Init(act);
                return;

            case ACTIVTY_TYPE.ACTIVITY_BUFFER:
                this.LoadTemplate(ref this.m_bufferWin, "BufferWin");
                if (this.m_activityBufferWin == null)
                {
                    this.m_activityBufferWin = m_bufferWin.GetComponent<ActivityBufferWin>();
                }
                this.m_activityBufferWin.Init(act);
                return;
        }
        UnityEngine.Debug.LogError("@error type not exits");
    }

    [LuaHotfix(-1)]
    public DateTime CurrentServerTime
    {
        get
        {
            // Adds Main.getTime() as seconds to Main.epochStart plus 28800 seconds (8 hours); a
            // time of 0 yields epochStart plus 8 hours.
            return Main.epochStart.AddSeconds((double) Main.getTime() + 28800.0);
        }
    }

    [LuaHotfix(-1)]
    private void SetScrollViewEnable(bool enable)
    {
        this.m_scrollview.GetComponent<UIScrollView>().enabled = enable;
    }

    /// <summary>
    /// Fully resets the list: re-runs the scroll view's anchor once, restores the clip offset and x
    /// position from Awake with y at 0, repositions the grid and resets the scroll view.
    /// </summary>
    [LuaHotfix(-1)]
    private void RestGrid()
    {
        this.m_scrollview.GetComponent<UIAnchor>().runOnlyOnce = true;
        this.m_scrollview.GetComponent<UIAnchor>().enabled = true;
        this.m_scrollview.GetComponent<UIPanel>().clipOffset = new Vector2(this.clip_offest_x, 0f);
        this.m_scrollview.transform.localPosition = new Vector2(this.scrollview_x, 0f);
        this.m_grid.Reposition();
        this.m_grid.repositionNow = true;
        this.m_scrollview.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Lighter reset used on close that restores only the clip offset and position from Awake, with
    /// y set to 0.
    /// </summary>
    [LuaHotfix(-1)]
    private void RestScrollview()
    {
        this.m_scrollview.GetComponent<UIPanel>().clipOffset = new Vector2(this.clip_offest_x, 0f);
        this.m_scrollview.transform.localPosition = new Vector2(this.scrollview_x, 0f);
    }
}
