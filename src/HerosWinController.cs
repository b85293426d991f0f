/*
 * Drives a hero management window. Init takes the player's heroes and equipment, wires the tab
 * buttons, initializes each child window with this controller, builds a scroll list of hero head
 * slots plus one trailing placeholder slot, and selects a starting hero. A tab click goes through
 * SetCurrentState, which records the tab in static state and moves the selection marker and label
 * colors, and then through UpdateUI, which shows and refreshes that tab's child windows. Each
 * frame, Update recomputes per-hero cooldown display data into a shared static dictionary.
 * CheckCost and StorageCheck let child windows gate resource-spending actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BgAnalysis;

/// <summary>
/// Screen the use can see all his heroes level
/// </summary>
public class HerosWinController : MonoBehaviour {
    /// <summary>
    /// Tabs of the window. NONE has no button and no branch in UpdateUI, so with it UpdateUI only
    /// rewrites the tab labels.
    /// </summary>
    public enum HeroTab
    {
        NONE,
        LEVELUP,
        STAGEUP,
        EQUITP,
        SPELL,
        DEPLOY
    }

    public GameObject root;

    public GameObject btnLevelUp;
    public UILabel levelTip;
    public GameObject btnStageUp;
    public UILabel stageTip;
    public GameObject btnEquip;
    public UILabel equipTip;
    public GameObject btnSpell;
    public UILabel spellTip;
    public GameObject btnDeploy;
    public HerosDeployWin deployWin;
    public UILabel deployTip;
    public GameObject btnClose;

    public GameObject ChildPageRootLeft;
    public GameObject ChildPageRootRight;


    public HeroHeadSlot heroBgSlot;
    public UIScrollView heroListScroll;
    public UIGrid heroListGrid;


    public HeroUnLockWin unLockWin;
    public HeroShowWin heroShow;
    public HeroEquipmentsWin heroEquipMentWin;
    public HeroLevelUpWin LevelUpWin;
    public HeroStageUpWin stageUpWin;
    public HeroSpellWin spellWin;

    public GameObject heroBeSelectedSp;
    public GameObject beSelectTipIcon;

    /// <summary>
    /// Static, so the active tab is shared by every instance and can be read without one, as
    /// HeroCanDrag does.
    /// </summary>
    public static HeroTab currentTab;
    /// <summary>
    /// Set by SetCurrentState only when EQUITP is entered from another tab, so it keeps the tab
    /// that was active before equipment and is not overwritten by repeated equip entries.
    /// </summary>
    public static HeroTab lastTabBeforeEquip;
    /// <summary>
    /// Cooldown display data keyed by hero name; a null value means no cooldown is shown.
    /// InitHeroCoolDownShow adds keys, and UpdateCoolDown rewrites the values every frame.
    /// </summary>
    public static Dictionary<TagEnum, CoolDownShow> heroCoolDownShow = new Dictionary<TagEnum, CoolDownShow>();
    List<HeroData> heroLst;
    HeroData currentHero;

    [HideInInspector]
    public EntityController ec;

    /// <summary>
    /// Set through SetCurrentSlot, including from the delayed callback in UpdateScrollView, so it
    /// can lag one wait behind a change of CurrentHero.
    /// </summary>
    HeroHeadSlot currentSelectSlot;

    /// <summary>
    /// Info bar located in PackageTile
    /// </summary>
    public InfoBarController infoSlot;

    /// <summary>
    /// One-shot callback. UpdateUI assigns LevelUpWin.OnLevelUp only on the level-up tab with an
    /// unlocked hero, then invokes it and clears it in the same call.
    /// </summary>
    public Action<bool> SecondLevelWin;

    /// <summary>
    /// Filled in Awake from stageTip's current color, so the inactive label color is whatever the
    /// scene gives that label.
    /// </summary>
    private Color32 tabLabelUnEnableColor;
    private Color32 tabLabelEnableColor = new Color32(150, 76, 26, 211);
    private Action CloseCall;

    /// <summary>
    /// List of heroes.
    /// </summary>
    private List<HeroHeadSlot> heroSlots;

    private List<Equipment> equipments;

    /// <summary>
    /// Tab to button map for the selection marker. EQUITP has no entry, so entering that tab leaves
    /// the marker on the previous button.
    /// </summary>
    private Dictionary<HeroTab, GameObject> btnMap = new Dictionary<HeroTab, GameObject>();

    public Action LevelUpEffect;

    private static TagEnum optionId = TagEnum.NULL;

    /// <summary>
    /// The instance property reads and writes this static field, so setting it through any instance
    /// changes it for all of them. The static properties below wrap their fields the same way.
    /// </summary>
    public static bool backFromOtherWin = false;
    public bool BackFromOtherWin { get { return backFromOtherWin; } set { backFromOtherWin = value; } }

    public static TagEnum OptionId { get { return optionId; } set { optionId = value; } }

    private static int eqDefineId = -1;
    public static int EqDefineId { get { return eqDefineId; } set { eqDefineId = value; } }

    private static TagEnum heroLastTime = TagEnum.NULL;
    public static TagEnum HeroLastTime { get { return heroLastTime; } set { heroLastTime = value; } }

    /// <summary>
    /// Awake runs once per component, so each Add in btnMap happens only once. A second Add with
    /// the same key would throw.
    /// </summary>
    void Awake() {
        tabLabelUnEnableColor = (Color32)stageTip.color;

        btnMap.Add(HeroTab.LEVELUP, btnLevelUp);
        btnMap.Add(HeroTab.STAGEUP, btnStageUp);
        btnMap.Add(HeroTab.SPELL, btnSpell);
        btnMap.Add(HeroTab.DEPLOY, btnDeploy);
    }

    /// <summary>
    /// Hero slots may be dragged only while the deploy tab is active.
    /// </summary>
    public static bool HeroCanDrag
    {
        get
        {
            return currentTab == HeroTab.DEPLOY;
        }
    }


    /// <summary>
    /// Registers with WinMgr so that a close through the window manager takes the same path as the
    /// close button.
    /// </summary>
    void OnEnable() {
        WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, ()=> { this.OnClose(btnClose); });
    }

    void OnDisable() {
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }

    /// <summary>
    /// Init must run in this order. The child windows are initialized before the slots are built.
    /// Reset picks a hero before HideAllUI reads CurrentHero. A startHero overrides Reset's pick
    /// last.
    /// </summary>
    public void Init(EntityController entity, List<Equipment> equipments, List<HeroData> _heros, HeroTab table,
                         TagEnum startHero = TagEnum.NULL, Action CloseCallBack = null) {
        this.ec = entity;
        this.equipments = equipments;
        List<HeroData> _heroLst = _heros;

        RegisterButton();

        currentHero = null;
        currentSelectSlot = null;
        heroSlots = new List<HeroHeadSlot>();

        heroLst = new List<HeroData>();
        if (_heroLst != null) {
            heroLst = _heroLst;
        }

        currentTab = table;
        CloseCall = CloseCallBack;
        this.unLockWin.Init(this);
        // Sorts the caller's list in place, ascending by each tag's integer value. The comparer
        // returns 1, -1 or 0, like an integer CompareTo.
        equipments.Sort( (x,y) => { return (int)x.tag > (int)y.tag ? 1 : ( (int)x.tag < (int)y.tag ? -1 : 0 ); });
        heroShow.Init(this, equipments);
        heroEquipMentWin.Init(this, equipments);
        LevelUpWin.Init(this);
        stageUpWin.Init(this);
        spellWin.Init(this);
        deployWin.Init(this);

        InitHerosScrollView();
        // Reset needs the heroSlots built just above, and it sets the CurrentHero that HideAllUI
        // reads on the LEVELUP tab.
        Reset();
        HideAllUI();

        InitHeroCoolDownShow();

        // A startHero that is not in the list makes Find return null, and that null replaces
        // Reset's pick.
        if (startHero != TagEnum.NULL)
        {
            CurrentHero = heroLst.Find(x => x.HeroName == startHero);
        }
    }

    public void ShowLevelUpEffect()
    {
        heroShow.LevelUpEffect();
    }

    /// <summary>
    /// Adds a null entry for each hero name not yet present. Entries already there are kept,
    /// because the dictionary is static and outlives this window.
    /// </summary>
    private void InitHeroCoolDownShow()
    {
        List<HeroData> heroes = Main.GetInstance().pm.GetHero().GetHerosLst();

        for (int i = 0; i < heroes.Count; i++)
        {
            if(!heroCoolDownShow.ContainsKey(heroes[i].HeroName))
            {
                heroCoolDownShow.Add(heroes[i].HeroName, null);
            }
        }
    }

    /// <summary>
    /// Assigning onClick replaces the previous handler, so calling Init again does not stack
    /// handlers.
    /// </summary>
    private void RegisterButton() {
        UIEventListener.Get(btnLevelUp).onClick = OnLevelUp;
        UIEventListener.Get(btnStageUp).onClick = OnStageUp;
        UIEventListener.Get(btnEquip).onClick = OnEquip;
        UIEventListener.Get(btnSpell).onClick = OnSpell;
        UIEventListener.Get(btnDeploy).onClick = OnDeploy;
        UIEventListener.Get(btnClose).onClick = OnClose;
    }

    public void Open() {
        UpdateUI();
    }

    public void SetCloseBtnActive(bool active)
    {
        btnClose.gameObject.SetActive(active);
    }

    /// <summary>
    /// 更新当前选中父类窗口里的所有子类界面
    /// </summary>
    /// <param name="updateScroll">If set to <c>true</c> update scroll.</param>
    public void UpdateUI(bool updateScroll = false, bool isLevelUp = false) {
        SetCloseBtnActive(true);
        if (currentTab == HeroTab.LEVELUP) {
            HideAllUI(false);
            heroShow.gameObject.SetActive(true);   
            // A locked hero gets the unlock window instead of the level-up window. HideAllUI
            // leaves unLockWin active in exactly this case.
            if (!CurrentHero.IsHeroLock)
            {
                LevelUpWin.gameObject.SetActive(true);
                
                LevelUpWin.UpdateUI(isLevelUp);
                this.SecondLevelWin = this.LevelUpWin.OnLevelUp;
            }
            else {
                LevelUpWin.gameObject.SetActive(false);
                unLockWin.gameObject.SetActive(true);

                unLockWin.UpdateUI();
            }
           
            heroShow.UpdateUI();
        }
        else if (currentTab == HeroTab.STAGEUP) {
            HideAllUI(false);
            heroShow.gameObject.SetActive(true);
            stageUpWin.gameObject.SetActive(true);

            stageUpWin.UpdateUI();
            heroShow.UpdateUI();
        }
        else if (currentTab == HeroTab.EQUITP) {
            HideAllUI(false);
            heroShow.gameObject.SetActive(true);
            heroEquipMentWin.gameObject.SetActive(true);

            heroEquipMentWin.UpdateUI();
            heroShow.UpdateUI();
            
        }
        else if (currentTab == HeroTab.SPELL) {
            HideAllUI(false);
            heroShow.gameObject.SetActive(true);
            spellWin.gameObject.SetActive(true);

            spellWin.UpdateUI();
            heroShow.UpdateUI();
        }
        else if (currentTab == HeroTab.DEPLOY)
        {
            // Skipped while deployWin is already active, so repeated UpdateUI calls on this tab
            // don't refresh it again. This tab also hides heroShow.
            if (!deployWin.gameObject.activeSelf)
            {
                HideAllUI(false);
                heroShow.gameObject.SetActive(false);

                deployWin.UpdateUI();
            }
        }

        string levelTxt;
        string stageUpTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_stageup");
        string equipTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip");
        string spellTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_spell");
        string deployTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_deploy");

        // The first tab label reads unlock or upgrade, depending on whether the current hero is
        // locked.
        if (CurrentHero.IsHeroLock)
        {
            levelTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("unlock");
        }
        else
        {
            levelTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_upgrade");
        }

        stageTip.text = stageUpTxt;
        equipTip.text = equipTxt;
        spellTip.text = spellTxt;
        levelTip.text = levelTxt;
        deployTip.text = deployTxt;

        base.gameObject.SetActive(true);

        // Runs after the window is active and the labels are set. Clearing it means the next
        // UpdateUI calls it only if a branch assigns it again.
        if (SecondLevelWin != null)
        {
            SecondLevelWin(isLevelUp);
            SecondLevelWin = null;
        }

        // 只在需要的时候更新滚动面板， 比如说 等级 突破 升级的时候
        if (updateScroll)
        {
            UpdateScrollView();
        }
    }

    /// <summary>
    /// 升级界面
    /// </summary>
    void OnLevelUp(GameObject obj) {
        // Clicking the tab that is already active does nothing. Otherwise the state changes before
        // UpdateUI, so the new tab is rendered. The other tab handlers follow the same pattern.
        if (currentTab != HeroTab.LEVELUP) {

            SetCurrentState(HeroTab.LEVELUP, obj);

            UpdateUI();
        }
    }

    /// <summary>
    /// 突破界面
    /// </summary>
    void OnStageUp(GameObject obj) {
        if (currentTab != HeroTab.STAGEUP) {

            SetCurrentState(HeroTab.STAGEUP, obj);

            UpdateUI();
        }
    }
    public void CancelInitializing()
    {

    }
    /// <summary>
    /// Unlike OnEquip, this switches and refreshes even when EQUITP is already active, and it uses
    /// btnEquip as the source button.
    /// </summary>
    public void OnEquipmentClick()
    {
        SetCurrentState(HeroTab.EQUITP, this.btnEquip);

        UpdateUI();
    }

    public EquipIconSlot GetCurrentSelectSlot() {
        return heroShow.GetCurrentSelectSlot();
    }

    /// <summary>
    /// 装备界面
    /// </summary>
    public void OnEquip(GameObject obj) {

        if (currentTab != HeroTab.EQUITP) {

            SetCurrentState(HeroTab.EQUITP, obj);
            UpdateUI();
        }
    }

    void OnDeploy(GameObject obj)
    {
        if (currentTab != HeroTab.DEPLOY)
        {
            SetCurrentState(HeroTab.DEPLOY, obj);
            UpdateUI();
        }
    }

    /// <summary>
    /// 魔法， 技能
    /// </summary>
    void OnSpell(GameObject obj) {
        if (currentTab != HeroTab.SPELL) {
            SetCurrentState(HeroTab.SPELL, obj);
            UpdateUI();
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void OnClose(GameObject obj) {        
        // Saves the heroes with an empty callback, then deactivates the window, which makes
        // OnDisable unregister it. Only after that does the caller's close callback run.
        Main.GetInstance().pm.GetHero().SaveHeros(() => { });
        this.gameObject.SetActive(false);
        if (CloseCall != null)
        {
            CloseCall();
        }
    }

    /// <summary>
    /// Picks the first unlocked hero, or the first hero when all are locked. The tab and marker are
    /// set directly rather than through SetCurrentState, so lastTabBeforeEquip is left unchanged.
    /// </summary>
    private void Reset() {
        currentTab = HeroTab.LEVELUP;

        HeroData first = heroLst.Find(x=>!x.IsHeroLock);
        CurrentHero = first == null ? heroLst[0] : first;
        unLockWin.Reset();
        heroShow.Reset();
        heroEquipMentWin.Reset();
        LevelUpWin.Reset();
        stageUpWin.Reset();
        spellWin.Reset();
        deployWin.Reset();

        // Sorts the slots and, after a short wait, places the selection sprite on CurrentHero's
        // slot.
        UpdateScrollView();
        beSelectTipIcon.transform.parent = btnLevelUp.transform;
        beSelectTipIcon.transform.localPosition = Vector3.zero;

        TabLabelChangeColor(HeroTab.LEVELUP);
    }

    public List<HeroData> GetHeroList() {
        return heroLst;
    }

    /// <summary>
    /// Records the tab, moves the marker to the tab's button when btnMap has one, and recolors the
    /// labels. It does not refresh any child window, so callers follow it with UpdateUI.
    /// </summary>
    public void SetCurrentState(HeroTab _currentTab, GameObject obj) {
        if(_currentTab == HeroTab.EQUITP && currentTab != HeroTab.EQUITP)
        {
            lastTabBeforeEquip = currentTab;
        }

        currentTab = _currentTab;
        if (btnMap.ContainsKey(_currentTab)) {
            beSelectTipIcon.transform.parent = btnMap[_currentTab].transform;
            beSelectTipIcon.transform.localPosition = Vector3.zero;
        }

        TabLabelChangeColor(_currentTab);
    }

    public List<Equipment> GetEquipments() {
        return equipments;
    }

    /// <summary>
    /// Runs DoAction at once when the player's total of resourceKey covers needAmount. Otherwise it
    /// offers the shortfall for purchase. Most resources go to WinMgr's resource buy popup, which
    /// runs DoAction from its confirm callback. The book kinds get an OK popup priced in gems.
    /// </summary>
    public void CheckCost(int needAmount, TagEnum resourceKey, Action DoAction) {
        if (needAmount <= Main.GetInstance().pm.GetTotalStat(resourceKey)) {
            DoAction();
        }
        else {
            // Decided by a substring of the enum name, so any tag whose name contains either text
            // takes the gem-priced popup branch.
            bool hasCost = !resourceKey.ToString().Contains("warBook") && !resourceKey.ToString().Contains("experience_book");
            if(hasCost)
            {
                int heldAmount = Main.GetInstance().pm.GetTotalStat(resourceKey);
                int needMoreResourceAmount = needAmount - heldAmount;
                int numGems = BuyoutCalculator.ConvertResourcesToGems(needMoreResourceAmount, resourceKey);
                WinMgr.GetInstance().ShowResourceBuyPopup(needMoreResourceAmount, resourceKey, "building", string.Empty, 0, () => { DoAction(); });
            }
            else
            {
                int needMoreNum = needAmount - Main.GetInstance().pm.GetTotalStat(resourceKey);
                // Gem price is crown value times shortfall. For example, need 500 and hold 200
                // gives a shortfall of 300; with a crown value of 2, that costs 600 gems.
                int numGems = (Collectible.GetCrownValue(resourceKey) * needMoreNum);

                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_resource_more");
                string content = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_resource_buy"),
                    NumericFormatter.ToDelimitedString(needMoreNum),
                    UIMarkup.GetResourceTextIcon(resourceKey));
                string price = NumericFormatter.ToDelimitedString(numGems) + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);

                WinMgr.GetInstance().ShowOkClosePopup(title, content,
                    () => {
                        // The gem balance is checked when OK is pressed, not when the popup opens.
                        // DoAction runs before the gems are subtracted, and then the spend and the
                        // item gain are recorded.
                        if (Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS) >= numGems) {
                            DoAction();
                            Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, numGems);
                            // The change reason depends only on whether the tag name contains
                            // warBook.
                            BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, numGems, resourceKey.ToString().Contains("warBook") ? ChangeReason.LIBRARY_CITY : ChangeReason.ACADEMY_CITY);
                            BackgroundAnalysis.StatisticsItemsAdd(resourceKey, needMoreNum, ChangeReason.CROWN_BUY);


                        }
                        else
                        {
                            WinMgr.GetInstance().NotEnoughCrowns();
                        }
                    }, price);
            }
        }
    }

    /// <summary>
    /// Posts a message and returns false while the current hero is locked, so callers can stop
    /// early.
    /// </summary>
    public bool CheckHeroUnLock()
    {
        if (CurrentHero.IsHeroLock)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_please_unlock"));
            return false;
        }
        return true;
    }

    public void SetCurrentSlot(HeroHeadSlot _slot) {
        currentSelectSlot = _slot;
    }

    public HeroHeadSlot GetCurrentSlot() {
        return currentSelectSlot;
    }

    /// <summary>
    /// Passes when the player's capacity for resourceKey is at least needAmount, and gems always
    /// pass. Otherwise it posts a message naming the resource plus a hint, then returns false. For
    /// gold, the hint depends on whether a market exists and whether the first market is upgrading.
    /// Food and all other resources each get a fixed hint.
    /// </summary>
    public bool StorageCheck(int needAmount, TagEnum resourceKey) {
        if (Main.GetInstance().pm.GetMaxResourceQuantity(resourceKey) >= needAmount) {
            return true;
        }
        else {
            if (resourceKey == TagEnum.GEMS) {
                return true;
            }
            string message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_cant_hold"),
                UIMarkup.GetResourceTextIcon(resourceKey)) + "\n";

            if (resourceKey == TagEnum.GOLD) {
                var market = Main.GetInstance().tagQuery.Get(TagEnum.market);
                if (market.Count < 1)
                {
                    message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_buy_market");
                }
                else if (market[0].IsUpgrading())
                {
                    message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_speedup_market");
                }
                else
                {
                    message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_market");
                }
            }
            else if (resourceKey == TagEnum.FOOD) {
                message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_mill");
            }
            else {
                message += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_refinery");
            }
            GlobalMessage.Add(message);
            return false;
        }
    }

    public void SetHeroUnLock(TagEnum hero)
    {
        Main.GetInstance().pm.GetHero().SetHeroUnLock(hero);
    }

    /// <summary>
    /// Hands the current hero object to the hero manager.
    /// </summary>
    public void UpdateHero() {
        PlayerModel pm = Main.GetInstance().pm;
        pm.GetHero().UpdateHero(CurrentHero);
    }

    // 初始化英雄滚动界面
    private void InitHerosScrollView() {

        while (heroListGrid.transform.childCount > 0) {
            DestroyImmediate(heroListGrid.GetChild(0).gameObject);
        }
        heroSlots.Clear();

        for (var i = 0; i < heroLst.Count; i++) {

            GameObject slotObj = NGUITools.AddChild(heroListGrid.gameObject, heroBgSlot.gameObject);
            HeroHeadSlot slot = slotObj.GetComponent<HeroHeadSlot>();

            // Each slot object is named after its hero's tag.
            slotObj.name = heroLst[i].HeroName.ToString();

            slot.Init(heroLst[i], this);
            // Starting a drag triggers the slot's own click handler, so dragging also selects the
            // hero. The end of the drag is handed to deployWin.
            slot.RegisterStartDragEvent(slot.OnClickPublic);
            // 注册客户端去服务器请求的方法
            slot.RegisterFinshDragEvent(this.deployWin.OnDragEndEvent);

            slot.UpdateUI();
            slotObj.SetActive(true);

            heroSlots.Add(slot);

            // Only the first real slot's icon gets this fixed object name.
            if (i == 0)
            {
                slot.iconReal.gameObject.name = "FTUE_RealName";
            }
        }

        GameObject comingSoonObj = NGUITools.AddChild(heroListGrid.gameObject, heroBgSlot.gameObject);
        HeroHeadSlot comingSoonSlot = comingSoonObj.GetComponent<HeroHeadSlot>();
        // isFake makes UpdateAllHeroHead skip this placeholder. Its throwaway data copies the
        // first hero's name, but SelectSlotByTagEnum still reaches the real slot first because the
        // placeholder is added last.
        comingSoonSlot.isFake = true;

        HeroData heroData = new HeroData();
        heroData.HeroName = heroLst[0].HeroName;
        heroData.Xp = 100;

        comingSoonSlot.Init(heroData, this);
        comingSoonSlot.UpdateUI();
        comingSoonSlot.ApplyStyle(false, true);
        comingSoonSlot.heroNameLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_comingsoon");
        comingSoonSlot.iconReal.SetUISpriteNameUsingXmlId("general_comingsoon");

        // With its collider disabled, the placeholder icon no longer receives clicks.
        BoxCollider boxCollider = comingSoonSlot.iconReal.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            boxCollider.enabled = false;
        }

        comingSoonObj.SetActive(true);
        heroSlots.Add(comingSoonSlot);

        // Lays out the grid again and resets the scroll position after all slots are added.
        heroListGrid.Reposition();
        heroListScroll.ResetPosition();
    }

    /// <summary>
    /// Simulates a click on the first slot whose data has this hero name. If no slot matches,
    /// nothing happens.
    /// </summary>
    public void SelectSlotByTagEnum(TagEnum _hero)
    {
        for (int i = 0; i < heroSlots.Count; i++)
        {
            if (heroSlots[i].GetData().HeroName == _hero)
            {
                heroSlots[i].OnClickMe(heroSlots[i].gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// 选择选中效果的位置
    /// </summary>
    /// <param name="pos">Position.</param>
    public void SetBeSelectedSpPos(Vector3 pos) {
        heroBeSelectedSp.transform.position = pos;
        heroBeSelectedSp.SetActive(false);
        heroBeSelectedSp.SetActive(true);
    }

    /// <summary>
    /// Deactivates every child window that doesn't belong to currentTab. unLockWin stays only on
    /// LEVELUP with a locked hero. Because || short-circuits, CurrentHero is read only when the tab
    /// is LEVELUP.
    /// </summary>
    void HideAllUI(bool hideHeroShow = true) {
        if (currentTab != HeroTab.LEVELUP || (currentTab == HeroTab.LEVELUP && !CurrentHero.IsHeroLock))
        {
            unLockWin.gameObject.SetActive(false);
        }
        if (hideHeroShow)
        {
            heroShow.HideUI();
        }
        if ((currentTab != HeroTab.EQUITP))
        {
            heroEquipMentWin.gameObject.SetActive(false);
        }
        if ((currentTab != HeroTab.LEVELUP))
        {
            LevelUpWin.gameObject.SetActive(false);
        }
        if ((currentTab != HeroTab.STAGEUP))
        {
            stageUpWin.gameObject.SetActive(false);
        }
        if ((currentTab != HeroTab.SPELL))
        {
            spellWin.gameObject.SetActive(false);
        }
        if ((currentTab != HeroTab.DEPLOY))
        {
            deployWin.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This fuction is to get some problem from unity reporting
    ///  
    /// 原因是由： 
    /// 如果不主动调用UpdateScrollView()， 当UpdateUI选择别的英雄的时候将没有更新reset那个英雄
    /// 调用了UpdateScrollView()， reset那个英雄之后的Uigrid排序有问题
    /// 这样操， 如果出了问题， 那就是compile后如果等级满了的英雄点击开始出问题
    /// </summary>
    void UpdateScrollView() {

        UpdateAllHeroHead();
        heroListGrid.onCustomSort = SortUnLock;
        heroListGrid.sorting = UIGrid.Sorting.Custom;

        heroListScroll.GetComponent<UIPanel>().ResetAnchorsNow();
        heroListGrid.Reposition();
        heroListScroll.ResetPosition();

        // Parks the sprite at a fixed far point. It stays there until the delayed callback moves
        // it, or for good if no slot matches CurrentHero.
        SetBeSelectedSpPos(new Vector3(3000, 3000, 0));

        // it's weird, i have to do all this just to
        // set the current slot
        Util.WaitSeconds(Time.deltaTime,
            ()=> {
                for (int i = 0; i < heroSlots.Count; ++i)
                {
                    if (this.CurrentHero == heroSlots[i].GetData())
                    {
                        this.SetBeSelectedSpPos(heroSlots[i].transform.position);
                        this.SetCurrentSlot(heroSlots[i]);
                    }
                }
            }
        );
    }

    public GameObject GetEquipmentSelectedSp() {
        return heroShow.GetSp();
    }

    public Transform GetEquipmentCurrentSlot() {
        return heroShow.GetSlot();
    }

    public Equipment GetEquipmentSelected() {
        return heroShow.GetEqSelect();
    }

    public void UpdateAllHeroHead() {
        for (int i = 0; i < heroSlots.Count; i++) {
            if (!heroSlots[i].isFake)
            {
                heroSlots[i].UpdateUI();
            }

        }
    }

    /// <summary>
    /// Includes the placeholder slot, since this loop does not check isFake.
    /// </summary>
    public void EnableHeroDrag(bool _enable) {
        for (int i = 0; i < heroSlots.Count; i++) {
            heroSlots[i].dragController.enabled = _enable;
        }
    }

    /// <summary>
    /// Maps locked to 1 and unlocked to 0 and subtracts. If a is unlocked and b is locked, the
    /// result is 0 - 1 = -1 and a comes first. Equal states return 0.
    /// </summary>
    public int SortUnLock(Transform a, Transform b) {
        int slotA = a.GetComponent<HeroHeadSlot>().GetData().IsHeroLock ? 1 : 0;
        int slotB = b.GetComponent<HeroHeadSlot>().GetData().IsHeroLock ? 1 : 0;
        return slotA - slotB;
    }

    public HeroData CurrentHero { get {return currentHero;} set {currentHero = value;} }

    /// <summary>
    /// The active tab's label gets the fixed enable color; all others get the color read in Awake.
    /// </summary>
    void TabLabelChangeColor(HeroTab tab)
    {
        levelTip.color = tab == HeroTab.LEVELUP ? tabLabelEnableColor : tabLabelUnEnableColor;
        stageTip.color = tab == HeroTab.STAGEUP ? tabLabelEnableColor : tabLabelUnEnableColor;
        equipTip.color = tab == HeroTab.EQUITP ? tabLabelEnableColor : tabLabelUnEnableColor;
        spellTip.color = tab == HeroTab.SPELL ? tabLabelEnableColor : tabLabelUnEnableColor;
        deployTip.color = tab == HeroTab.DEPLOY ? tabLabelEnableColor : tabLabelUnEnableColor;
    }

    /// <summary>
    /// The max cooldown is shortened by the respawn bonus stat, taken as a percentage. For example,
    /// max 600 with a bonus of 25 gives 450. With a recorded value of 1000, the hero stays on
    /// cooldown until unwarped time reaches 1450.
    /// </summary>
    public static bool IsOnCooldown(TagEnum _hero)
    {
        HeroMgr hero = Main.GetInstance().pm.GetHero();
        double cd = hero.GetGeneralMaxCooldown(_hero) * (100 - hero.m_pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
        return Main.getUnwarpedTime() < hero.GetGeneralCooldown(_hero) + cd;
    }

    /// <summary>
    /// Stores a fresh CoolDownShow for the hero, using the same cooldown length as IsOnCooldown.
    /// For example, cd 450 with 150 seconds left gives percent 1 - 150/450 ≈ 0.667.
    /// </summary>
    public void GetCoolDownPercent(TagEnum _hero)
    {
        double timeLeft = 0;
        double totalTime = 0;
        string level = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_level") + " " + TroopConfig.GetUpgradeLevel(_hero);

        HeroMgr hero = Main.GetInstance().pm.GetHero();
        double cd = hero.GetGeneralMaxCooldown(_hero) * (100 - hero.m_pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
        timeLeft = hero.GetGeneralCooldown(_hero) + cd - Main.getUnwarpedTime();
        totalTime = cd;

        CoolDownShow cds = new CoolDownShow()
        {
           timeLeft = UIMarkup.GetTimeString(timeLeft),
           percent = 1 - (float)(timeLeft / totalTime),
        };
        heroCoolDownShow[_hero] = cds;
    }

    /// <summary>
    /// Locked heroes and heroes off cooldown get null. The others get freshly computed display
    /// data.
    /// </summary>
    public void UpdateCoolDown()
    {
        List<HeroData> heroes = Main.GetInstance().pm.GetHero().GetHerosLst();

        for (int i = 0; i < heroes.Count; i++)
        {
            if (!heroes[i].IsHeroLock && IsOnCooldown(heroes[i].HeroName))
            {
                GetCoolDownPercent(heroes[i].HeroName);
            }
            else
            {
                heroCoolDownShow[heroes[i].HeroName] = null;
            }
        }
    }

    /// <summary>
    /// Display data for one hero's cooldown: the remaining time as a formatted string and the
    /// elapsed fraction.
    /// </summary>
    public class CoolDownShow
    {
        public string timeLeft;
        public float percent;
    }

    /// <summary>
    /// Runs every frame while the component is enabled, so the static cooldown dictionary is
    /// rewritten each frame.
    /// </summary>
    void Update()
    {
        UpdateCoolDown();
    }
}
