/*
 * Shows a horizontally scrolling shop window of market items, either crowns or experience books,
 * using a pool of five slot cells that are recycled as the panel is dragged. Init must run first:
 * _Init sorts the game's market item configs into per-category lists, drops a starter crowns item
 * under certain conditions, creates the five cells and hooks the close button and a scroll view
 * event. InitData then picks a category's list and the purchase callback, and UpdateUI lays out
 * the first cells and resets scroll state. Each frame, Update moves the cell that has scrolled off
 * one end to the other end and loads the next or previous item into it, then RefreshScrollBar
 * syncs the scroll bar with the panel offset. Every method except the constructor first checks a
 * matching static XLua delegate and, when one is set, hands the call over and returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrownPurchaseWinController : MonoBehaviour
{
    private const int slotNum = 5;
    public GameObject marketSlotContainer;
    public GameObject marketSlot;
    public UIScrollView dragWin;
    public GameObject closeButton;
    public GameObject jpPurchasingPanel;
    public GameObject jpCommercialTransaction;
    public GameObject jpSettlementFunds;
    public UILabel jpCommercialLabel;
    public UILabel jpSettlementLabel;
    public GameObject krRefundPanel;
    public GameObject krRefundButton;
    public UILabel krFinePrintLabel;
    public UILabel krRefundLabel;
    public UILabel titleLabel;
    public GameObject scrollViewLeftPoint;
    public GameObject scrollViewRightPoint;
    public UIScrollBar scrollBar;
    private bool m_isInitialized;
    private bool m_isInitializing;
    private ItemPurchaser m_itemPurchaser;
    /// <summary>
    /// Items of the category chosen in InitData. It is the same list object held in _m_config, not
    /// a copy, and it drives layout, recycling and scroll sizing.
    /// </summary>
    private List<MarketItemConfig> m_config;
    /// <summary>
    /// Market items grouped by category, filled in _Init. A category has an entry only if at least
    /// one item of it was found.
    /// </summary>
    private Dictionary<MarketItemCategory, List<MarketItemConfig>> _m_config;
    /// <summary>
    /// Pooled slot cells in creation order. The list order stays fixed while the cells themselves
    /// move.
    /// </summary>
    private List<GameObject> marketSlotCells;
    /// <summary>
    /// Indices into marketSlotCells of the cells holding the lowest and highest item order. They
    /// move around the pool as a ring with rightIndex one step before leftIndex modulo 5, e.g. left
    /// 0 right 4, then left 1 right 0.
    /// </summary>
    private int leftIndex;
    private int rightIndex;
    /// <summary>
    /// Panel x at the last recycle or layout. Update compares against it to tell the drag
    /// direction.
    /// </summary>
    private float coordinate;
    /// <summary>
    /// Panel x right after UpdateUI. Scroll distance is measured from here.
    /// </summary>
    private float initCoordinate;
    private Action BuySuccessCallBack;

    public CrownPurchaseWinController()
    {
        this.m_config = new List<MarketItemConfig>();
        this._m_config = new Dictionary<MarketItemCategory, List<MarketItemConfig>>();
        this.marketSlotCells = new List<GameObject>();
        // Starts rightIndex at the last of the five cells, so leftIndex 0 and rightIndex 4 span
        // the pool.
        this.rightIndex = 4;
        // Runs after the field setup above, so a set delegate sees the lists already created.
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
            return;
        }
    }

    private void _Init()
    {
        if (__Hitfix0__Init != null)
        {
            __Hitfix0__Init(this);
            return;
        }
        this.scrollBar.value = 0f;
        // Sized from panel width divided by cell width, times the current item count. UpdateUI
        // later sets barSize again with its own formula.
        this.scrollBar.barSize = (this.dragWin.gameObject.GetComponent<UIPanel>().width / this.marketSlotContainer.GetComponent<UIGrid>().cellWidth) * this.m_config.Count;
        this.coordinate = this.dragWin.gameObject.transform.localPosition.x;
        this.m_itemPurchaser = new ItemPurchaser();
        foreach (MarketItemConfig marketItem in Main.gameConfig.marketItems)
        {
            // Crown items go into the crowns list unless isActiveCell excludes them. The continue
            // skips the book check.
            if (marketItem.category == MarketItemCategory.crowns.ToString())
            {
                if (this.isActiveCell(marketItem))
                {
                    continue;
                }
                if (this._m_config.ContainsKey(MarketItemCategory.crowns))
                {
                    this._m_config[MarketItemCategory.crowns].Add(marketItem);
                    continue;
                }
                // The first item of a category creates that category's list.
                List<MarketItemConfig> crownItems = new List<MarketItemConfig>();
                this._m_config.Add(MarketItemCategory.crowns, crownItems);
                this._m_config[MarketItemCategory.crowns].Add(marketItem);
                continue;
            }
            // Experience books are stored without the starter check. Items of any other category
            // are not stored at all.
            if (marketItem.category == MarketItemCategory.experience_book.ToString())
            {
                if (this._m_config.ContainsKey(MarketItemCategory.experience_book))
                {
                    this._m_config[MarketItemCategory.experience_book].Add(marketItem);
                }
                else
                {
                    List<MarketItemConfig> bookItems = new List<MarketItemConfig>();
                    this._m_config.Add(MarketItemCategory.experience_book, bookItems);
                    this._m_config[MarketItemCategory.experience_book].Add(marketItem);
                }
            }
        }
        // Creates the five pooled cells, and a click on each cell's info button flips its card. go
        // is declared inside the loop, so each click handler captures its own cell.
        for (int i = 0; i < 5; i++)
        {
            GameObject go = NGUITools.AddChild(this.marketSlotContainer, this.marketSlot);
            this.marketSlotCells.Add(go);
            InputHandler handler = go.GetComponent<MarketSlotController>().infoButton.gameObject.AddComponent("InputHandler") as InputHandler;
            handler.OnClickEventCallback += delegate {
                DBG.AddEventHistory("flip_card_click:" + this.titleLabel.text);
                go.GetComponent<MarketSlotController>().FlipCard();
            };
        }
        foreach (SpecialDealConfig cfg in Main.gameConfig.specialDeals)
        {
            EntityConfig config = EntityConfig.Get(cfg.packageKey);
            config.specialDealHelperConfig.GetStoreId();
        }
        // The close handler is static, so it acts through the window manager rather than on this
        // instance.
        UIEventListener.Get(this.closeButton).onClick += new UIEventListener.VoidDelegate(OnCloseButtonClick);
        this.jpPurchasingPanel.SetActive(false);
        this.krRefundPanel.SetActive(false);
        // UpdateUI does no work until this flag is true.
        this.m_isInitialized = true;
        // Lets the scroll view ask ItemsAvailableToLoad whether the current offset lies inside the
        // content.
        this.dragWin.ItemsAvailableToLoadEvent += new UIScrollView.ItemsAvailableToLoad(this.ItemsAvailableToLoad);
    }
    
    /// <summary>
    /// Selects the item list and stores the buy callback that initMarketSlot gives to every slot.
    /// Call it after Init: a category with no entry in _m_config makes the dictionary indexer throw
    /// KeyNotFoundException. MarketItemCategory.none keeps the previous list but still replaces the
    /// callback.
    /// </summary>
    public void InitData(MarketItemCategory category, Action BuySuccessCallback)
    {
        if (__Hitfix0_InitData != null)
        {
            __Hitfix0_InitData(this, category, BuySuccessCallback);
            return;
        }
        if (category != MarketItemCategory.none)
        {
            this.m_config = this._m_config[category];
        }
        this.BuySuccessCallBack = BuySuccessCallback;
        return;
    }

    private void Update()
    {
        if (__Hitfix0_Update != null)
        {
            __Hitfix0_Update(this);
            return;
        }
        // Recycling is needed only when there are more items than the five cells. With five or
        // fewer, every item has its own cell.
        if (this.m_config.Count > this.marketSlotCells.Count)
        {
            // Forward case: the leftmost cell's world x is at or right of the left marker, the
            // panel has moved left since the last recycle, and an item exists after the one in the
            // rightmost cell.
            if ((this.marketSlotCells[this.leftIndex].transform.position.x >= this.scrollViewLeftPoint.transform.position.x) && (this.dragWin.transform.localPosition.x < this.coordinate) && ((this.marketSlotCells[this.rightIndex].GetComponent<MarketSlotController>().order + 1) < this.m_config.Count))
            {
                // Moves the leftmost cell five cell widths right, just past the rightmost cell.
                // With cellWidth 200, a cell at x 0 goes to 1000 and receives the rightmost order
                // plus one.
                this.marketSlotCells[this.leftIndex].transform.localPosition = new Vector3(this.marketSlotCells[this.leftIndex].transform.localPosition.x + (this.marketSlotContainer.GetComponent<UIGrid>().cellWidth * 5f), this.marketSlotCells[this.leftIndex].transform.localPosition.y, this.marketSlotCells[this.leftIndex].transform.localPosition.z);
                this.initMarketSlot(this.m_config[this.marketSlotCells[this.rightIndex].GetComponent<MarketSlotController>().order + 1], this.marketSlotCells[this.leftIndex], this.marketSlotCells[this.rightIndex].GetComponent<MarketSlotController>().order + 1);
                this.marketSlotCells[this.leftIndex].GetComponent<MarketSlotController>().ResetFlipCard();
                this.marketSlotCells[this.leftIndex].GetComponent<MarketSlotController>().UpdateUI();
                // The next recycle needs the panel to move further from this new x.
                this.coordinate = this.dragWin.gameObject.transform.localPosition.x;
                // Advances both ring indices with wraparound: left 4 right 3 becomes left 0 right
                // 4, and left 0 right 4 becomes left 1 right 0.
                if ((this.leftIndex + 1) >= 5)
                {
                    this.leftIndex = 0;
                    this.rightIndex++;
                }
                else if ((this.rightIndex + 1) >= 5)
                {
                    this.leftIndex++;
                    this.rightIndex = 0;
                }
                else
                {
                    this.leftIndex++;
                    this.rightIndex++;
                }
            }
            else if ((this.marketSlotCells[this.rightIndex].transform.position.x <= this.scrollViewRightPoint.transform.position.x) && (this.dragWin.transform.localPosition.x > this.coordinate) && ((this.marketSlotCells[this.leftIndex].GetComponent<MarketSlotController>().order - 1) >= 0))
            {
                // Backward case, mirroring the forward one: the rightmost cell's world x is at or
                // left of the right marker, the panel has moved right, and an earlier item exists.
                // The rightmost cell then moves five widths left and receives the leftmost order
                // minus one.
                this.marketSlotCells[this.rightIndex].transform.localPosition = new Vector3(this.marketSlotCells[this.rightIndex].transform.localPosition.x - (this.marketSlotContainer.GetComponent<UIGrid>().cellWidth * 5f), this.marketSlotCells[this.rightIndex].transform.localPosition.y, this.marketSlotCells[this.rightIndex].transform.localPosition.z);
                this.initMarketSlot(this.m_config[this.marketSlotCells[this.leftIndex].GetComponent<MarketSlotController>().order - 1], this.marketSlotCells[this.rightIndex], this.marketSlotCells[this.leftIndex].GetComponent<MarketSlotController>().order - 1);
                this.marketSlotCells[this.rightIndex].GetComponent<MarketSlotController>().ResetFlipCard();
                this.marketSlotCells[this.rightIndex].GetComponent<MarketSlotController>().UpdateUI();
                this.coordinate = this.dragWin.gameObject.transform.localPosition.x;
                // Steps both indices back with wraparound: left 0 right 4 becomes left 4 right 3,
                // and left 1 right 0 becomes left 0 right 4.
                if (this.leftIndex <= 0)
                {
                    this.leftIndex = 4;
                    this.rightIndex--;
                }
                else if (this.rightIndex <= 0)
                {
                    this.leftIndex--;
                    this.rightIndex = 4;
                }
                else
                {
                    this.leftIndex--;
                    this.rightIndex--;
                }
            }
        }
        // The scroll bar refresh runs every frame, including when there are five or fewer items.
        this.RefreshScrollBar();
    }

    /// <summary>
    /// Loads one item into a cell: enables it, and inits its controller with the shared purchaser,
    /// the item tag and category, and the stored buy callback. It then records the item's order and
    /// config. order is the item's index in m_config, which Update reads to pick the neighbouring
    /// items.
    /// </summary>
    private GameObject initMarketSlot(MarketItemConfig config, GameObject go, int order)
    {
        if (__Hitfix0_initMarketSlot != null)
        {
            return __Hitfix0_initMarketSlot(this, config, go, order);
        }
        go.GetComponent<MarketSlotController>().SetIsEnabled(true);
        go.GetComponent<MarketSlotController>().init(this.itemPurchaser, config.tag.ToString(), config.category, 0, null, false, this.BuySuccessCallBack);
        go.GetComponent<MarketSlotController>().order = order;
        go.GetComponent<MarketSlotController>().marketItemConfig = config;
        return go;
    }

    /// <summary>
    /// Returns true only for the starter crowns item, when the player model shows a starter-pack
    /// purchase stat above 0 or an age of 9 or more. Other tags always yield false, and _Init drops
    /// items for which this returns true.
    /// </summary>
    private bool isActiveCell(MarketItemConfig m_config)
    {
        if (__Hitfix0_isActiveCell != null)
        {
            return __Hitfix0_isActiveCell(this, m_config);
        }
        bool flag = (m_config.tag == TagEnum.purchased_crowns_starter) && ((Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) > 0) || (Main.GetInstance().pm.GetAge() >= 9));
        return flag;
    }

    /// <summary>
    /// Only clears the initializing flag. It does not undo anything _Init set up.
    /// </summary>
    public void CancelInitializing()
    {
        if (__Hitfix0_CancelInitializing != null)
        {
            __Hitfix0_CancelInitializing(this);
            return;
        }
        this.m_isInitializing = false;
        return;
    }

    /// <summary>
    /// Sets the initializing flag, which stays true until CancelInitializing, then runs setup
    /// synchronously. Each call to _Init creates five more cells and adds the items to the category
    /// lists again.
    /// </summary>
    public void Init()
    {
        if (__Hitfix0_Init != null)
        {
            __Hitfix0_Init(this);
            return;
        }
        this.m_isInitializing = true;
        this._Init();
        return;
    }

    public bool IsInitialized()
    {
        if (__Hitfix0_IsInitialized != null)
        {
            return __Hitfix0_IsInitialized(this);
        }
        return this.m_isInitialized;
    }

    public bool IsInitializing()
    {
        if (__Hitfix0_IsInitializing != null)
        {
            return __Hitfix0_IsInitializing(this);
        }
        return this.m_isInitializing;
    }

    /// <summary>
    /// Unregisters the window from WinMgr whenever the object is deactivated.
    /// </summary>
    private void OnDisable()
    {
        if (__Hitfix0_OnDisable != null)
        {
            __Hitfix0_OnDisable(this);
            return;
        }
        WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
        return;
    }

    /// <summary>
    /// Registers the window with WinMgr along with OnWindowCloseAction, which WinMgr can call to
    /// close it.
    /// </summary>
    private void OnEnable()
    {
        if (__Hitfix0_OnEnable != null)
        {
            __Hitfix0_OnEnable(this);
            return;
        }
        WinMgr.GetInstance().AddOpenedWindowWithAction(base.gameObject, new Action(OnWindowCloseAction));
        return;
    }

    /// <summary>
    /// Rebuilds the layout from scratch for the current m_config. It does nothing before Init has
    /// finished.
    /// </summary>
    public void UpdateUI()
    {
        if (__Hitfix0_UpdateUI != null)
        {
            __Hitfix0_UpdateUI(this);
            return;
        }
        if (this.m_isInitialized)
        {
            if (this.m_config.Count > 0)
            {
                // The title comes from the first item's category. Other categories leave the title
                // unchanged.
                if (this.m_config[0].category == MarketItemCategory.crowns.ToString())
                {
                    this.titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_crowns_win_title");
                }
                else if (this.m_config[0].category == MarketItemCategory.experience_book.ToString())
                {
                    this.titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("purchase_experience_book_win_title");
                }
            }
            // Fills up to five cells with items 0 to n-1 at x = cellWidth * i, e.g. 0, 200 and 400
            // for cellWidth 200.
            for (int i = 0; (i < this.marketSlotCells.Count) && (i < this.m_config.Count); i++)
            {
                this.marketSlotCells[i].transform.localPosition = new Vector3(this.marketSlotContainer.GetComponent<UIGrid>().cellWidth * i, this.marketSlotCells[i].transform.localPosition.y, this.marketSlotCells[i].transform.localPosition.z);
                this.initMarketSlot(this.m_config[i], this.marketSlotCells[i], i);
                this.marketSlotCells[i].name = this.m_config[i].tag.ToString();
                this.marketSlotCells[i].SetActive(true);
                MarketSlotController slotController = this.marketSlotCells[i].GetComponent<MarketSlotController>();
                slotController.ResetFlipCard();
                slotController.UpdateUI();
            }
            // Hides cells beyond the item count, e.g. cells 3 and 4 when there are three items.
            for (int j = this.m_config.Count; j < this.marketSlotCells.Count; j++)
            {
                this.marketSlotCells[j].gameObject.SetActive(false);
            }
            this.marketSlotContainer.GetComponent<UIGrid>().Reposition();
            this.dragWin.ResetPosition();
            // Resets the ring indices and both reference positions to match the fresh layout, so
            // recycling and scroll distance start from zero.
            this.leftIndex = 0;
            this.rightIndex = 4;
            this.coordinate = this.dragWin.gameObject.transform.localPosition.x;
            this.initCoordinate = this.dragWin.gameObject.transform.localPosition.x;
            this.scrollBar.value = 0f;
            // Bar size is the visible fraction: a panel width of 800 over 8 items of 200 gives
            // 0.5.
            this.scrollBar.barSize = this.dragWin.gameObject.GetComponent<UIPanel>().width / (this.marketSlotContainer.GetComponent<UIGrid>().cellWidth * this.m_config.Count);
        }
    }

    /// <summary>
    /// Maps scroll distance from initCoordinate onto a value over the scrollable range. With width
    /// 800 and 8 cells of 200 the range is 800, so 400 scrolled gives 0.5.
    /// </summary>
    private void RefreshScrollBar()
    {
        if (__Hitfix0_RefreshScrollBar != null)
        {
            __Hitfix0_RefreshScrollBar(this);
            return;
        }
        float width = this.dragWin.gameObject.GetComponent<UIPanel>().width;
        float scrolled = this.initCoordinate - this.dragWin.gameObject.transform.localPosition.x;
        float contentWidth = this.marketSlotContainer.GetComponent<UIGrid>().cellWidth * this.m_config.Count;
        this.scrollBar.value = scrolled / (contentWidth - width);
        // Past either end, the bar shrinks by the overscroll fraction: 900 scrolled in that
        // example gives (1 - 100/800) * 0.5 = 0.4375. Inside the range, barSize is left as it is.
        if (this.scrollBar.value >= 1f)
        {
            this.scrollBar.barSize = (1f - ((scrolled - (contentWidth - width)) / width)) * (width / contentWidth);
        }
        else if (this.scrollBar.value <= 0f)
        {
            this.scrollBar.barSize = (1f - (-scrolled / width)) * (width / contentWidth);
        }
    }

    /// <summary>
    /// Tells the scroll view whether the offset lies inside the content. It returns -1 when
    /// scrolled is at or before the start or beyond the scrollable range, and 1 otherwise.
    /// </summary>
    private int ItemsAvailableToLoad(bool scrollToTop)
    {
        if (__Hitfix0_ItemsAvailableToLoad != null)
        {
            return __Hitfix0_ItemsAvailableToLoad(this, scrollToTop);
        }
        float width = this.dragWin.gameObject.GetComponent<UIPanel>().width;
        float scrolled = this.initCoordinate - this.dragWin.gameObject.transform.localPosition.x;
        float contentWidth = this.marketSlotContainer.GetComponent<UIGrid>().cellWidth * this.m_config.Count;
        if ((scrolled <= 0f) || (scrolled > (contentWidth - width)))
        {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Purchaser created in _Init and handed to every slot. It is null before Init.
    /// </summary>
    public ItemPurchaser itemPurchaser
    {
        get
        {
            if (__Hitfix0_get_itemPurchaser != null)
            {
                return __Hitfix0_get_itemPurchaser(this);
            }
            return this.m_itemPurchaser;
        }
    }

    /// <summary>
    /// Close-button path: hides the window and saves the player model.
    /// </summary>
    private static void OnCloseButtonClick(GameObject go)
    {
        if (__Hitfix0_OnCloseButtonClick != null)
        {
            __Hitfix0_OnCloseButtonClick(go);
            return;
        }
        DBG.AddEventHistory("purchase_crowns_win_close_click");
        WinMgr.GetInstance().HidePurchaseCrowns();
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Close path used by WinMgr: hides the window without saving the player model.
    /// </summary>
    private static void OnWindowCloseAction()
    {
        if (__Hitfix0_OnWindowCloseAction != null)
        {
            __Hitfix0_OnWindowCloseAction();
            return;
        }
        DBG.AddEventHistory("crown_purchase_window_close");
        WinMgr.GetInstance().HidePurchaseCrowns();
    }

    /// <summary>
    /// Static XLua delegate slots, one per method. Each method forwards to its slot when that slot
    /// is set.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0__Init;
    private static XLua.__Gen_Hotfix_Delegate1358 __Hitfix0_InitData;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;
    private static XLua.__Gen_Hotfix_Delegate1359 __Hitfix0_initMarketSlot;
    private static XLua.__Gen_Hotfix_Delegate26 __Hitfix0_isActiveCell;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CancelInitializing;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Init;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsInitialized;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsInitializing;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnDisable;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnEnable;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RefreshScrollBar;
    private static XLua.__Gen_Hotfix_Delegate914 __Hitfix0_ItemsAvailableToLoad;
    private static XLua.__Gen_Hotfix_Delegate1360 __Hitfix0_get_itemPurchaser;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnCloseButtonClick;
    private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnWindowCloseAction;
}
