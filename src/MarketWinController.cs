/*
 * Drives the in-game market window: it builds one tab per configured market tab, fills a
 * drag-scroll grid with the purchasable items of the selected tab, and keeps resource counters and
 * tab notification badges current. Selecting a tab stores its key in the player model, rebuilds
 * the item list through a visibility filter and an availability check, and asks the base drag
 * class to refresh its slots. Buildable amounts are counted from world entities through fuzzed
 * integers that share one set of coefficients. `Init` must run before the slot, tab and counter
 * methods do anything, because they are gated on the initialized flag or rely on the purchaser and
 * tab dictionaries it creates. With no town hall in the world, opening the window shows only the
 * town hall slot.
 */
using UnityEngine;
using System.Collections.Generic;
public class MarketWinController : BaseDragMove<MarketItemConfig>
{
    public enum CardType
    {
        MONTHCARD,      
        WEEKCARD,
        YEARCARD,
        FOREVERCARD
    }
    /// <summary>
    /// Category and purchase-type keys, matched against `config.category`, `purchaseType`, tab keys
    /// and the saved store tab string.
    /// </summary>
    public const string ARMY            = "army";
    public const string DEFENSES        = "defenses";
    public const string ECONOMY         = "economy";
    public const string WONDERS         = "wonders";
    public const string TREASURE        = "treasure";
    public const string CITIZENS        = "citizens";
    public const string DUMMY           = "dummy";
    public const string CROWNS          = "crowns";
    public const string EXPERIENCEBOOK  = "experience_book";
    public const string TREATY          = "treaty";
    public const string RESOURCES       = "resources";
    public const string RESOURCE_PACKAGE = "resource_package";

    /// <summary>
    /// marketSlotContainer的父节点容器，NGUI组件
    /// </summary>
    public GameObject marketSlotContainer;
    /// <summary>
    /// 市场具体item的预设，在其下面创建具体的item
    /// </summary>
    public GameObject marketSlot;
    public GameObject dragWin;
    public GameObject closeButton;
    public UILabel goldLabel;
    public UILabel foodLabel;
    public UILabel oilLabel;
    public UILabel gemLabel;
    public UILabel citizenLabel;
    public UISprite gemIcon;
    public Transform foodChild;
    public Transform oilChild;
    public GameObject oilContainer;
    public GameObject m_townhallSlot;
    public UIScrollView tabsScrollView;
    public UIGrid tabsGrid;
    public GameObject tabsSlot;
    public GameObject categoriesWin;
    public MarketTabSlot preClickTab;
    /// <summary>
    /// Never added to in this class, so `RefreshImages` and `ResetFlippedCards` act only on what
    /// other code puts here.
    /// </summary>
    protected List<MarketSlotController> m_slotControllers = new List<MarketSlotController>();
    /// <summary>
    /// Notification badge objects and their count labels, keyed by market tab key and filled once
    /// per tab in `InitTab`; `UpdateNotifPanels` indexes the labels directly, so every category it
    /// counts needs a tab with that key.
    /// </summary>
    private Dictionary<string, GameObject> m_notifPanels = new Dictionary<string, GameObject>();
    private Dictionary<string, UILabel> m_notifLabels = new Dictionary<string, UILabel>();
    /// <summary>
    /// Key of the tab currently shown; emptied at the end of `_Init` and restored from the saved
    /// store tab in `OnEnable`, and `CloseEventCheck` reads it before it changes.
    /// </summary>
    private string m_category;
    /// <summary>
    /// Coefficients for the fuzzed cost value; the same struct must be passed when a fuzzed value
    /// is created, changed and read, or the stored value decodes wrongly.
    /// </summary>
    private static FuzzingCoefficients costAmountCoefficients = new FuzzingCoefficients(){random = 123456789, xor1 = 3155538902, xor2 = 3201729444};  

    
    /// <summary>
    /// Coefficients for every fuzzed building count built in `GetNumberOnWorld` and read back in
    /// `SortItem`, `GetNumAvailableToBuild` and `FliterMarketItem`.
    /// </summary>
    private static  FuzzingCoefficients countCoefficients = new FuzzingCoefficients() {random = 123456789, xor1 = 3155538902, xor2 = 3201729444};

    private FuzzedInt m_costAmount = FuzzedInt.Create(ref costAmountCoefficients, 0);
    
    /// <summary>
    /// Decides whether an already visible item is currently purchasable; `GetMarketItemsList` puts
    /// true items ahead of false ones. Treaties always pass, an item whose max stat resolves to 0
    /// always fails, and items paid in cash skip the world-count limit and depend only on the
    /// platform purchase state.
    /// </summary>
    private bool SortItem(MarketItemConfig inputItem)
    {
        int countModifier = 0;
        MarketItemConfig config = inputItem;
        EntityConfig config2 = EntityConfig.Get(config.tag);
        int totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(config.tag);
        // Treaties have no build limit, so they return before any counting.
        if (MarketItemConfig.GetByName(config.tag).purchaseType == TREATY)
        {
            return true;
        }
        if (config.tag == TagEnum.mercenary_camp)
        {
            // For the mercenary camp, event elephant stables are subtracted from the world count,
            // so they do not use up camp slots.
            countModifier = Main.GetInstance().tagQuery.Get(TagEnum.event_elephant_stable).Count;
        }
        FuzzedInt numberOnWorld_new = this.GetNumberOnWorld(config.tag, 0, countModifier);
        if (config.tag == TagEnum.town_hall)
        {
            // The town hall is capped at one whatever the player model's max stat says.
            totalMaxStat = 1;
        }
        if ((config.tag == TagEnum.house) && ((Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) > 0) && (Main.GetInstance().pm.GetAge() < 9)))
        {
            // An extra house slot is granted after the starter pack is bought, but only below age
            // 9; e.g. max 5 becomes 6.
            totalMaxStat++;
        }
        if ((config2.GetCostType() == TagEnum.CASH) || (config2.GetCostType() == TagEnum.GEMS))
        {
            if (((config2 != null) && (config2.purchasedResourceHelperConfig != null)) && GlobalVars.purchasingUnavailable)
            {
                // Cash or gem items that carry a purchased-resource helper are blocked entirely
                // while purchasing is unavailable.
                totalMaxStat = 0;
            }
        }
        if (totalMaxStat != 0)
        {
            // An unmet building requirement makes the item unavailable even when slots remain.
            if (!MarketItemConfig.GetMarketItemByName(config.tag).IsBuildingRequirementMet())
            {
                return false;
            }
            bool flag = false;
            if (EntityConfig.Get(config.tag).GetCostType() == TagEnum.CASH)
            {
                // Only products recorded in `buyState` are checked against the store; a cash item
                // missing from it counts as buyable.
                if (GlobalVars.buyState.ContainsKey(config.tag.ToString()))
                {
                    TagEnum productId = (TagEnum) System.Enum.Parse(typeof(TagEnum), config.tag.ToString());
                    flag = !Main.GetInstance().PurchaseCanBuy(productId);
                }
                return !flag;
            }
            else if (!(numberOnWorld_new.Get(ref countCoefficients) < totalMaxStat))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the live list instance that `GetMarketItemsList` rebuilds, so callers see its
    /// contents change with each tab switch.
    /// </summary>
    public List<MarketItemConfig> GetMarketItemConfigList()
    {
        return m_marketItemConfigs;
    }

    public List<MarketSlotController> GetMarketSloList()
    {
        return m_slotControllers;
    }

    /// <summary>
    /// Counts entities tagged `type` in the world, adds `modifier`, subtracts `gateModifier`, and
    /// for houses also adds starter houses, all inside a fuzzed integer. Example: 20 walls and 4
    /// gate bases, passed as the gate modifier, give 16.
    /// </summary>
    private FuzzedInt GetNumberOnWorld(TagEnum type, int modifier, int gateModifier)
    {
        FuzzedInt count_new = FuzzedInt.Create(ref countCoefficients, 0);


        for (int i = 0; i < Main.GetInstance().tagQuery.Get(type).Count; i++)
        {
            count_new.Add(ref countCoefficients, 1);
        }
        count_new.Add(ref countCoefficients, modifier);
        count_new.Remove(ref countCoefficients, gateModifier);

        if (type == TagEnum.house)
        {
            for (int i = 0; i < Main.GetInstance().tagQuery.Get(TagEnum.starter_house).Count; i++)
            {
                count_new.Add(ref countCoefficients, 1);
            }
        }
        return count_new;
    }

    /// <summary>
    /// Gets the number available to build.
    /// </summary>
    /// <returns>The number available to build.</returns>
    /// <param name="m_type">M type.</param>
    /// <param name="category">Category.</param>
    public int GetNumAvailableToBuild(TagEnum m_type, string category)
    {
        int gateModifier = 0;
        if (m_type == TagEnum.wall)
        {
            // Gate bases are subtracted from the wall count, so gates built from walls free up
            // wall slots.
            gateModifier = Main.GetInstance().tagQuery.Get(TagEnum.gate_base).Count;
        }
        int builtCount = this.GetNumberOnWorld(m_type, 0, gateModifier).Get(ref countCoefficients);
        int totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(m_type);
        int ageRequirement = Util.GetAgeRequirement(m_type, 0, true);
        // The wonder-built stat name is assembled from the age requirement, e.g. requirement 4
        // reads `AGE_4_WONDER_BUILT`.
        if ((category == WONDERS) && ((builtCount > 0) || (Main.GetInstance().pm.GetTotalStat(Tag.GetTagFromString("AGE_" + ageRequirement + "_WONDER_BUILT")) > 0)))
        {
            return 0;
        }
        return (totalMaxStat - builtCount);
    }

    /// <summary>
    /// Fliters the market item.
    /// </summary>
    /// <returns><c>true</c>, if market item was fliter, <c>false</c> otherwise.</returns>
    /// <param name="config">Config.</param>
    private bool FliterMarketItem(MarketItemConfig config)
    {
        int m_age = Main.GetInstance().pm.GetAge();
        if (config.purchaseType == TREATY && m_age < 3)
        {
            return false;
        }
        if (config.tag == TagEnum.purchased_crowns_starter)
        {
            if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) > 0 || Main.GetInstance().pm.GetAge() >= 9)
            {
                return false;
            }
        }
        // A `maxShowAge` of 0 means no upper age limit.
        if (config.maxShowAge != 0 && config.maxShowAge < Main.GetInstance().pm.GetAge())
        {
            return false;
        }
        if (config.tag.ToString().StartsWith("test_market_", System.StringComparison.CurrentCultureIgnoreCase) && !GlobalVars.isShowTestMarket)
        {
            return false;
        }
        if (config.tag == TagEnum.tech_diamond_mine && Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_DIAMONDMINE_AMOUNT_BONUS_VALUE) == 0)
        {
            return false;
        }
        if (config.tag == TagEnum.GoldMine_tech && Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_GOLDMINE_AMOUNT_BONUS_VALUE) == 0)
        {
            return false;
        }
        if (config.category == WONDERS)
        {
            int ageRequirement = Util.GetAgeRequirement(config.tag, 0, false);
            FuzzedInt builtCount = this.GetNumberOnWorld(config.tag, 0, 0);
            int totalMaxStat = Main.GetInstance().pm.GetTotalMaxStat(config.tag);
            // A single-copy wonder with a negative age requirement disappears once built; other
            // wonders are hidden by the age-built stat check below.
            if (builtCount.Get(ref countCoefficients) == totalMaxStat && totalMaxStat == 1 && ageRequirement < 0)
            {
                return false;
            }
            if (Main.GetInstance().pm.GetTotalStat(Tag.GetTagFromString("AGE_" + ageRequirement + "_WONDER_BUILT")) >= 1)
            {
                return false;
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// Rebuilds the shared item list for one tab and returns it: config items of that category (the
    /// treasure tab also takes resource packages) that pass `FliterMarketItem`, ordered with
    /// purchasable items first and unavailable ones after. Within each group the config order is
    /// kept. Example: configs A(buyable), B(not), C(buyable) give A, C, B.
    /// </summary>
    public List<MarketItemConfig> GetMarketItemsList(Main.MarketTabType mainTabType)
    {
        // The selected tab type is also stored globally on `Main`.
        Main.GetInstance().m_tabType = mainTabType;
        this.SetSelectedSprite(true);
        this.m_marketItemConfigs.Clear();
        Main.MarketTabType resource_package = Main.MarketTabType.None;
        if (mainTabType == Main.MarketTabType.treasure)
        {
            resource_package = Main.MarketTabType.resource_package;
        }
        foreach (MarketItemConfig config in Main.gameConfig.marketItems)
        {
            if ((config.category == mainTabType.ToString()) || ((resource_package != Main.MarketTabType.None) && (config.category == resource_package.ToString())))
            {
                if (this.FliterMarketItem(config))
                {
                    this.m_marketItemConfigs.Add(config);
                }
            }
        }
        this.listEnable.Clear();
        this.listUnEnable.Clear();
        for (int i = 0; i < this.m_marketItemConfigs.Count; i++)
        {
            if (SortItem(this.m_marketItemConfigs[i]))
            {
                this.listEnable.Add(this.m_marketItemConfigs[i]);
            }
            else
            {
                // Unavailable non-treaty items whose style config sets `hideSelf` are dropped
                // rather than listed as disabled.
                if (this.m_marketItemConfigs[i].purchaseType != TREATY)
                {
                    EntityConfig entityConfig = EntityConfig.Get(this.m_marketItemConfigs[i].tag);
                    UIStyleHelperConfig uiStyleHelperConfig = entityConfig.uiStyleHelperConfig;
                    if ((uiStyleHelperConfig != null) && uiStyleHelperConfig.hideSelf)
                    {
                        continue;
                    }
                }
                this.listUnEnable.Add(this.m_marketItemConfigs[i]);
            }
        }
        // The list is refilled in place so every holder of the same instance, including the drag
        // base given it in `InitData`, sees the new order.
        this.m_marketItemConfigs.Clear();
        this.m_marketItemConfigs.AddRange(this.listEnable);
        this.m_marketItemConfigs.AddRange(this.listUnEnable);
        return this.m_marketItemConfigs;
    }

    /// <summary>
    /// Creates one tab slot per configured market tab under the tab grid, records its badge objects
    /// by key, and routes clicks to `RegistTabsClickEvent`. The grid is repositioned afterwards so
    /// the new children are laid out.
    /// </summary>
    private void InitTab()
    {
        for (int i = 0; i < Main.gameConfig.marketTabs.Count; i++)
        {
            GameObject tabObject = NGUITools.AddChild(this.tabsGrid.gameObject, this.tabsSlot);
            tabObject.GetComponent<MarketTabSlot>().Init(Main.gameConfig.marketTabs[i]);
            MarketTabSlot slotControler = tabObject.GetComponent<MarketTabSlot>();
            this.m_notifPanels[Main.gameConfig.marketTabs[i].key] = slotControler.notifyPanel;
            this.m_notifLabels[Main.gameConfig.marketTabs[i].key] = slotControler.notifyLabel;
            UIEventListener.Get(tabObject).onClick = RegistTabsClickEvent;
            NGUITools.SetActive(tabObject, true);
            marketTabSlots.Add(slotControler);
        }
        this.tabsScrollView.ResetPosition();
        this.tabsGrid.Reposition();
        this.tabsGrid.repositionNow = true;
    }

    private ItemPurchaser m_itemPurchaser;
    private bool m_isInitialized = false;
    private bool m_isInitializing = false;
    private List<MarketItemConfig> m_marketItemConfigs = new List<MarketItemConfig>();
    private List<MarketItemConfig> listEnable = new List<MarketItemConfig>();
    private List<MarketItemConfig> listUnEnable = new List<MarketItemConfig>();
    private List<MarketTabSlot> marketTabSlots = new List<MarketTabSlot>();

    /// <summary>
    /// One-time setup: hides the slot template, creates the purchaser used by every slot, builds
    /// the tabs and loads the item list for the saved tab before `MyInit` runs. `Enum.Parse` throws
    /// when the saved tab string is not a `MarketTabType` name.
    /// </summary>
    private void _Init()
    {
        NGUITools.SetActive(marketSlot, false);
        this.m_itemPurchaser = new ItemPurchaser();
        this.InitTab();
        if (Main.MarketTabType.None == (Main.MarketTabType)System.Enum.Parse(typeof(Main.MarketTabType), Main.GetInstance().pm.GetCurrentStoreTab()))
        {
            this.GetMarketItemsList(Main.MarketTabType.army);
        }
        else
        {
            this.GetMarketItemsList((Main.MarketTabType) System.Enum.Parse(typeof(Main.MarketTabType), Main.GetInstance().pm.GetCurrentStoreTab()));
        }
        MyInit();
        foreach (SpecialDealConfig config in Main.gameConfig.specialDeals)
        {
            int storeId = EntityConfig.Get(config.packageKey).specialDealHelperConfig.GetStoreId();
        }
        // The window blocks input to whatever lies beneath it.
        WinMgr.BlockInput(this.gameObject);
        UIEventListener listener = UIEventListener.Get(closeButton);
        // Combining delegates keeps any handler already on the close button and appends this one,
        // which hides slots, closes the market, sends the close analytics step and saves the
        // player state.
        listener.onClick = (UIEventListener.VoidDelegate)System.Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go) {
            DBG.AddEventHistory("market_win_close_click");
            this.ShowSlots(false);
            WinMgr.GetInstance().HideMarket();
            this.CloseEventCheck(null);
            Main.GetInstance().SavePlayerState();
        }));
        this.m_category = string.Empty;
        m_isInitialized = true;
    }

    /// <summary>
    /// Handles a tab click: a click on the current tab does nothing. Otherwise the close check runs
    /// first, while `m_category` still holds the old tab, then the new tab is stored, its badge
    /// cleared, the badges recounted and the list rebuilt and refreshed.
    /// </summary>
    private void RegistTabsClickEvent(GameObject obj)
    {
        string key = obj.GetComponent<MarketTabSlot>().key;
        if (Main.GetInstance().pm.GetCurrentStoreTab().Equals(key))
        {
            return;
        }
        this.CloseEventCheck(key);
        this.SetCategory(key);
        TagEnum stat = this.ConvertUIStringToStatString(this.m_category);
        Main.GetInstance().pm.DisableStoreNotification(stat);
        this.UpdateNotifPanels();
        this.GetMarketItemsList((Main.MarketTabType) System.Enum.Parse(typeof(Main.MarketTabType), key));
        this.Refresh();
    }

    public void CancelInitializing()
    {
        DBG.Log("CancelInitializing: Set Market m_isInitializing is false");
        this.m_isInitializing = false;
    }

    /// <summary>
    /// Sends the `close_packages` payment step when the current tab is crowns or treasure and the
    /// destination differs; a null destination stands for closing the window.
    /// </summary>
    private void CloseEventCheck(string destination = null)
    {
        if (m_category != destination && (m_category == CROWNS || m_category == TREASURE))
        {
            Analytics.GetEvent<PaymentEvent>().Step("close_packages");
        }
    }
    /// <summary>
    /// Maps a tab key to its notification stat; keys other than the five main tabs, such as crowns
    /// or resource packages, and null all map to `TagEnum.NULL`.
    /// </summary>
    public TagEnum ConvertUIStringToStatString(string key)
    {
        if (key != null)
        {
            if (!(key == ARMY))
            {
                if (key == DEFENSES)
                {
                    return TagEnum.STAT_UI_TAB_DEFENSES;
                }
                if (key == ECONOMY)
                {
                    return TagEnum.STAT_UI_TAB_ECONOMY;
                }
                if (key == WONDERS)
                {
                    return TagEnum.STAT_UI_TAB_WONDERS;
                }
                if (key == TREASURE)
                {
                    return TagEnum.STAT_UI_TAB_TREASURE;
                }
            }
            else
            {
                return TagEnum.STAT_UI_TAB_ARMY;
            }
        }
        return TagEnum.NULL;
    }

    /// <summary>
    /// Once initialized, refreshes the resource and citizen labels every fixed step. The oil
    /// container and the gem icon anchor are switched only when the oil visibility changes, so the
    /// anchor is not reset each step.
    /// </summary>
    public void FixedUpdate()
    {
        if (m_isInitialized)
        {
            PlayerModel pm = Main.GetInstance().pm;
            goldLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GOLD));
            foodLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.FOOD));
            if (!Util.ShouldShowOil())
            {
                if (oilContainer.activeSelf)
                {
                    oilContainer.SetActive(false);
                    // With oil hidden, the gem icon is anchored to the food child to close the
                    // gap.
                    this.gemIcon.SetAnchor(this.foodChild);
                }
            }
            else
            {
                if (!oilContainer.activeSelf)
                {
                    oilContainer.SetActive(true);
                    this.gemIcon.SetAnchor(this.oilChild);
                }
                oilLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.OIL));
            }
            gemLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GEMS));
            citizenLabel.text = Main.GetInstance().citizenManager.GetNumCitizensAvailable() + "/" + Main.GetInstance().citizenManager.GetTotalCitizens();
        }
    }

    /// <summary>
    /// Gets the notif panel total.
    /// </summary>
    /// <returns>The notif panel total.</returns>
    public int GetNotifPanelTotal()
    {
        int total = 0;
        PlayerModel pm = Main.GetInstance().pm;
        for (int i = 0; i < Main.gameConfig.marketItems.Count; i++)
        {
            TagEnum stat = this.ConvertUIStringToStatString(Main.gameConfig.marketItems[i].category);
            MarketItemConfig itemConfig = Main.gameConfig.marketItems[i];
            string category = itemConfig.category;
            if (((pm.ShouldShowStoreNotification(stat) && category != TREASURE) && category != CITIZENS) && category != CROWNS
                && category != TREATY && category != EXPERIENCEBOOK)
            {
                total += (GetNumAvailableToBuild(itemConfig.tag, category) <= 0) ? 0 : 1;
            }
        }
        return total;
    }

    /// <summary>
    /// Marks initialization as in progress before running setup; the flag stays set until
    /// `CancelInitializing` clears it.
    /// </summary>
    public void Init()
    {
        this.m_isInitializing = true;
        this._Init();
    }

    public bool IsInitialized()
    {
        return this.m_isInitialized;
    }

    public bool IsInitializing()
    {
        return this.m_isInitializing;
    }

    private void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }

    /// <summary>
    /// Registers the window with the window manager using the same close action as the close
    /// button. After init it shows only the town hall slot when none exists in the world, and
    /// otherwise restores the saved tab and shows the grid.
    /// </summary>
    public void OnEnable()
    {
        WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, delegate {
            DBG.AddEventHistory("market_win_close_click");
            this.ShowSlots(false);
            WinMgr.GetInstance().HideMarket();
            this.CloseEventCheck(null);
            Main.GetInstance().SavePlayerState();
        });
        if (m_isInitialized)
        {
            if (Main.GetInstance().tagQuery.Get(TagEnum.town_hall).Count < 1)
            {
                this.ShowTownhall();
            }
            else
            {
                if (string.IsNullOrEmpty(m_category))
                {
                    // `m_category` is empty after `_Init`, so the first open takes the saved store
                    // tab.
                    m_category = Main.GetInstance().pm.GetCurrentStoreTab();
                }
                this.ShowSlots(true);

                if (m_category == TREASURE)
                {
                    Analytics.GetEvent<PaymentEvent>().EnterFunnel("market", "view_treasure_tab");
                }
            }
        }
    }

    public void RefreshImages()
    {
        foreach (MarketSlotController controller in m_slotControllers)
        {
            controller.RefreshImage();
        }
    }
    /// <summary>
    /// Refreshs the slots.
    /// </summary>
    public void RefreshSlots()
    {
        MarketSlotController controllerItem = null;
        for (int i = 0; i < m_ItemList.Count; i++)  
        {  
            controllerItem = m_ItemList[i].GetComponent<MarketSlotController>();  
            if (controllerItem != null && controllerItem.GetEntityType() != TagEnum.NULL)  
            {  
                controllerItem.UpdateUI();  
            }            
        }

        if( m_townhallSlot.activeSelf)
        {
            m_townhallSlot.GetComponent<MarketSlotController>().UpdateUI();
        }
    }
    public void ResetFlippedCards()   
    {  
        foreach (MarketSlotController controler in m_slotControllers)  
        {  
            controler.ResetFlipCard();  
        }  
    }  
    /// <summary>
    /// Sends the treasure funnel event only on entering treasure from another tab, then persists
    /// the tab and saves the player model at once.
    /// </summary>
    public void SetCategory(string category)
    {
        if (category == TREASURE && m_category != TREASURE)
        {
            Analytics.GetEvent<PaymentEvent>().EnterFunnel("market", "view_treasure_tab");
        }

        this.m_category = category;
        Main.GetInstance().pm.SetStoreTab(category);
        Main.GetInstance().SavePlayerModelImmediate();
    }
    /// <summary>
    /// `true` locks scrolling by disabling the scroll view.
    /// </summary>
    public void SetScrollLock(bool onoff)
    {
        this.dragWin.GetComponent<UIScrollView>().enabled = !onoff;
    }

    /// <summary>
    /// Sets the selected sprite.
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    /// <remarks>current select tab button sprite</remarks>
    public void SetSelectedSprite(bool show)
    {
        for (int i = 0; i < marketTabSlots.Count; i++)
        {
            marketTabSlots[i].UpdateUI(ref preClickTab, false);
        }
    }

    /// <summary>
    /// Shows the slots.
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    public void ShowSlots(bool show)
    {
        if (m_isInitialized)
        {
            MarketSlotController controllerItem = null;
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                controllerItem = m_ItemList[i].GetComponent<MarketSlotController>();
                if (Main.GetInstance().pm.GetCurrentStoreTab() == TREATY)
                {
                    GetMarketItemsList(Main.MarketTabType.treaty);
                    this.Refresh();
                }
                else if (controllerItem != null && controllerItem.marketItemConfig != null)
                {
                    controllerItem.gameObject.SetActive(true);
                }
            }
            marketSlotContainer.SetActive(show);
            categoriesWin.SetActive(true);
            m_townhallSlot.SetActive(false);
            this.SetSelectedSprite(show);
            PlayerModel playerModel = Main.GetInstance().pm;
            if (show)
            {
                TagEnum stat = this.ConvertUIStringToStatString(this.m_category);
                // Showing a tab clears its own notification before the badges are recounted.
                playerModel.DisableStoreNotification(stat);
            }
            UpdateNotifPanels();
            ResetFlippedCards();
        }
    }
    /// <summary>
    /// Town hall mode: hides the tabs and item grid, unlocks scrolling and initializes the
    /// dedicated slot for the town hall in the `initial` category.
    /// </summary>
    public void ShowTownhall()
    {
        categoriesWin.SetActive(false);
        SetScrollLock(false);
        marketSlotContainer.SetActive(false);
        m_townhallSlot.name = "town_hall";
        m_townhallSlot.GetComponent<MarketSlotController>().init(itemPurchaser, "town_hall", "initial", 0, null, true, null);
        m_townhallSlot.SetActive(true);
        m_townhallSlot.GetComponent<MarketSlotController>().UpdateUI();
    }

    /// <summary>
    /// Updates the notif panels.
    /// </summary>
    public void UpdateNotifPanels()
    {
        Dictionary<string, int> numItemsByCategory = new Dictionary<string, int>();
        numItemsByCategory[ARMY]        = 0;
        numItemsByCategory[DEFENSES]    = 0;
        numItemsByCategory[ECONOMY]     = 0;
        numItemsByCategory[WONDERS]     = 0;
        numItemsByCategory[TREASURE]    = 0;
        numItemsByCategory[RESOURCE_PACKAGE] = 0;

        //treasury include resource 
        for (int i = 0; i < Main.gameConfig.marketItems.Count; ++i)
        {
            MarketItemConfig itemConfig = Main.gameConfig.marketItems[i];
            string category = itemConfig.category;
            // Categories outside the seeded keys are also dropped by the `ContainsKey` test, so
            // this only counts army, defenses, economy, wonders and resource packages.
            if (category != TREASURE 
                && category != DUMMY 
                && category != CITIZENS 
                && category != CROWNS 
                && category != TREATY 
                && category != RESOURCES 
                && category != EXPERIENCEBOOK
                && numItemsByCategory.ContainsKey(category))
            {
                // Each item with at least one left adds 1; e.g. two buildable economy items give
                // an economy count of 2.
                numItemsByCategory[category] += (GetNumAvailableToBuild(itemConfig.tag, category) <= 0) ? 0 : 1;
            }
        }
        numItemsByCategory[TREASURE] = numItemsByCategory[TREASURE] + numItemsByCategory[RESOURCE_PACKAGE];

        PlayerModel playerModel = Main.GetInstance().pm;
        foreach (string key in numItemsByCategory.Keys)
        {
            // Resource packages have no tab of their own, so their count is only shown through the
            // treasure badge.
            if (numItemsByCategory[key] > 0 && key != RESOURCE_PACKAGE)
            {
                m_notifLabels[key].text = numItemsByCategory[key].ToString();
            }
            else
            {
                TagEnum stat = this.ConvertUIStringToStatString(key);
                if (playerModel.ShouldShowStoreNotification(stat))
                {
                    playerModel.DisableStoreNotification(stat);
                }
            }
        }

        foreach (string key in m_notifPanels.Keys)
        {
            TagEnum stat = this.ConvertUIStringToStatString(key);
            m_notifPanels[key].SetActive(playerModel.ShouldShowStoreNotification(stat));
        }
    }

    #region Virtual Function
    public override void CreateFinishCallback()
    {
        base.CreateFinishCallback();
    }

    /// <summary>
    /// Supplies the base class with the item list of the saved tab, falling back to army for
    /// `None`; assigning through `ref` makes the base hold the same list instance this class
    /// rebuilds.
    /// </summary>
    public override void InitData(ref List<MarketItemConfig> itemList)
    {
        base.InitData(ref itemList);
        Main.MarketTabType tabType = (Main.MarketTabType)System.Enum.Parse(typeof(Main.MarketTabType), Main.GetInstance().pm.GetCurrentStoreTab());
        if (tabType == Main.MarketTabType.None)
        {
            tabType = Main.MarketTabType.army;
        }
        itemList = this.GetMarketItemsList(tabType);
    }

    /// <summary>
    /// The base prefab is replaced with the market slot template, which `_Init` hides so it serves
    /// only as a source for clones.
    /// </summary>
    public override void InitPrefab(ref GameObject _slotPrefab)
    {
        base.InitPrefab(ref _slotPrefab);
        _slotPrefab = this.marketSlot;
    }

    /// <summary>
    /// `realIndex` indexes the current item list, so it must stay below that list's count after
    /// each rebuild.
    /// </summary>
    public override void InitDetail(GameObject obj, int realIndex)
    {
        base.InitDetail(obj, realIndex);
        obj.GetComponent<MarketSlotController>().init(m_itemPurchaser, GetMarketItemConfigList()[realIndex].tag.ToString(),
            GetMarketItemConfigList()[realIndex].category, GetMarketItemConfigList()[realIndex].maxShowAge, GetMarketItemConfigList()[realIndex], false, null);
    }

    /// <summary>
    /// Slot objects are named after their entity type.
    /// </summary>
    public override string UpdateName(GameObject obj)
    {
        return obj.GetComponent<MarketSlotController>().GetEntityType().ToString();
    }

    /// <summary>
    /// A reused slot is unflipped and re-enabled before its UI is redrawn, so state from its
    /// previous item does not carry over.
    /// </summary>
    public override void UpdateUI(GameObject obj, int realIndex)
    {
        base.UpdateUI(obj, realIndex);
        obj.GetComponent<MarketSlotController>().m_isFlipped = false;
        obj.GetComponent<MarketSlotController>().SetIsEnabled(true);
        obj.GetComponent<MarketSlotController>().UpdateUI();
    }

    public override void RefreshFinishCallback()
    {
        base.RefreshFinishCallback();
    }

    public override void FlipCard(GameObject obj)
    {
        base.FlipCard(obj);
        obj.GetComponent<MarketSlotController>()._FlipCard();
    }

    public override void ClickEvent(GameObject obj, int index)
    {
        base.ClickEvent(obj, index);
    }

    public override void Reset(GameObject obj)
    {
        base.Reset(obj);
        obj.GetComponent<MarketSlotController>().Reset();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Null until `_Init` creates it, and `ShowTownhall` passes it to the town hall slot.
    /// </summary>
    public ItemPurchaser itemPurchaser
    {
        get { return m_itemPurchaser; }
    }
    #endregion
}
