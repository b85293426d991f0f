/*
 * Runs the NGUI heads-up display for the home base and its other play modes. Init wires each HUD
 * button to a window or action and must finish before Update does any work. The PrepareUIFor*
 * methods each start with Reset, which hides most widgets and caches the gold, food and oil
 * containers, and then turn back on what that mode needs. Resource totals arrive through the
 * SetMax* and SetTarget* setters, which only store values and raise dirty flags; Update later
 * eases the shown numbers toward those targets and refreshes shield, badge and deal-timer widgets
 * each frame. Every method first checks a static XLua delegate field and, when it is set, calls
 * that delegate instead of its own body.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HudWinController : MonoBehaviour
{
	public UILabel debugTextLabel;
	
	/// <summary>
	/// Init calls laypWin.Init only when it is neither initialized nor initializing.
	/// PrepareUIForDefaultPlay shows it only once STAT_FTUE_INITIAL_FINISHED is above zero.
	/// </summary>
	public LAYPWinController laypWin;
	
	// Left.
	public GameObject marketButton;
	public GameObject marketButtonBackground;
	
	public GameObject attackButton;
	public GameObject attackButtonBackground;
	
	/// <summary>
	/// Hidden by Reset; UpdateButtons shows it from age FRIENDS upward and hides it below that age.
	/// </summary>
	public GameObject shieldWin;
	public GameObject shieldButton;
	public GameObject settingsButton;
	public GameObject editorButton;
	public GameObject messagesButton;
	public GameObject combatLogButton;
	public GameObject leaderboardButton;
	public GameObject mailButton;
	public GameObject addCrownsButton;
	public GameObject addCitizensButton;
	public GameObject playerButton;
	public GameObject worldWarButton;
	
	// World War player's alliance clan crest
	private UISprite worldWarSprite;
	
	public UILabel worldWarButtonLabel;
    /// <summary>
    /// UpdateWorldWarNotifPanel drives it. Reset hides it.
    /// </summary>
    public GameObject worldWarNotifPanel;
	public UILabel worldWarNotifLabel;

    // Right.		
	public UILabel maxGoldAmount;
	/// <summary>
	/// Reset treats the parent GameObject of each cur*Amount label as that resource's container.
	/// These labels must therefore stay direct children of their containers.
	/// </summary>
	public UILabel curGoldAmount;
	/// <summary>
	/// Update sets each progress bar to the eased current value divided by its max, and only when
	/// that max is above zero. For example, 600 gold of a 2,000 cap gives 0.3.
	/// </summary>
	public UISlider goldProgressBar;
	
	public UILabel maxFoodAmount;
	public UILabel curFoodAmount;
	public UISlider foodProgressBar;
	
	public UILabel maxOilAmount;
	public UILabel curOilAmount;
	public UISlider oilProgressBar;
	
	public UILabel curGemAmount;
	
	public UISprite leagueSprite;
	public UILabel curTrophiesAmount;
	
	/// <summary>
	/// Init and PrepareUIForMapEditor call actionWin.Init. Reset calls actionWin.Reset and then
	/// hides it.
	/// </summary>
	public ActionWinController actionWin;
	
	public GameObject buildersWin;
	/// <summary>
	/// Opened by tapping buildersWin and hidden again by ClearDetailWins.
	/// </summary>
	public DetailsWinController builderDetails;
	public UILabel buildersAmount;

	public GameObject xpWin;
	public UILabel xpAmount;
	public UILabel levelAmount;
	public UISlider xpProgressBar;
	
	/// <summary>
	/// Its UIAnchor container switches between foodAnchorPoint and oilAnchorPoint, depending on
	/// whether oil is shown.
	/// </summary>
	public GameObject crownsWin;
	/// <summary>
	/// Opened by tapping playerButton. Hidden by Reset and ClearDetailWins.
	/// </summary>
	public DetailsWinController playerDetails;

	public UILabel oilHelpLabel;
	public UILabel foodHelpLabel;
	public UILabel goldHelpLabel;
	public UILabel crownsHelpLabel;
	public UILabel citizensHelpLabel;
	
	/// <summary>
	/// The shown value starts at 1 while targetFood starts at 0. The two differ, so Update keeps
	/// redrawing until a target arrives or the eased value reaches it. The same holds for gold and
	/// oil below.
	/// </summary>
	private float currentFood = 1f;
	private float targetFood;
	private int maxFood;
	
	private float currentGold = 1f;
	private float targetGold;
	private int maxGold;
	
	private float currentOil = 1f;
	private float targetOil;
	private int maxOil;
	
	/// <summary>
	/// Update uses this as the per-second speed of Mathf.Lerp. At 60 fps, t is about 10 × 0.0167 ≈
	/// 0.167, so a gap from 0 to 1,200 shrinks by about 200 on the first frame. Mathf.Lerp clamps t
	/// to 1, so any frame of 0.1 s or longer jumps straight to the target.
	/// </summary>
	private float interpolationValue = 10;

	/// <summary>
	/// These flags start true, so the first active Update draws every counter even when target and
	/// current already match. The setters raise them again only when a value actually changes.
	/// </summary>
	private bool m_goldDirty = true;
	private bool m_foodDirty = true;
	private bool m_oilDirty = true;

	/// <summary>
	/// Update subtracts Main.getUnwarpedTime() from this, so both values must be on the same time
	/// base, in seconds.
	/// </summary>
	private double m_shieldEndTime;
	
	/// <summary>
	/// Set true as the last step of Init. Update does nothing while it is false.
	/// </summary>
	private bool m_initialized = false;
	
	/// <summary>
	/// The reference width-to-height ratio that SetScreenFix scales against.
	/// </summary>
	private const float rate = 1.7777778f ;

    public GameObject anchorTopLeft;
    public GameObject anchorTopRight;
    public GameObject anchorBottomLeft;
    public GameObject anchorBottomRight;
    public GameObject anchorBottom;

    /// <summary>
    /// Update and UpdateButtons toggle these badge panels. Init finds the label and sprite inside
    /// marketNotifPanel and attackNotifPanel by child name.
    /// </summary>
    public GameObject marketNotifPanel;
    public GameObject leaderboardNotifPanel;
    public GameObject attackNotifPanel;
    public GameObject battleNotifPanel;
	public GameObject inventoryButton;
    /// <summary>
    /// The bag badge. UpdateButtons sets it from BagEntranceNotifSprite(), and the two-argument
    /// overload forces it on.
    /// </summary>
    public GameObject notifSprite;
    public GameObject inventoryWin;

	public GameObject specialDealButton;
	public GameObject specialNotify;
	public UILabel specialDealTimer;
	public UISprite specialDealIcon;
	/// <summary>
	/// Zero means no timed deal, which is the case for the starter pack and after Reset or
	/// StopSpecialDeal. StartSpecialDeal sets it from the activity id, and Update finds the deal
	/// again by comparing activityId with this number's string form.
	/// </summary>
	public int m_specialDealID = 0;
	
	public UILabel usernameLabel;
	public UILabel nationLabel;
	
  	public UILabel placementInstructionLabel;
	
	public UILabel shieldLabel;
	public UILabel battleLabel;
	public UILabel storeLabel;

    /// <summary>
    /// The two positions that crownsWin's UIAnchor follows, chosen by ActivateNonOilHUD and
    /// ActivateOilHUD.
    /// </summary>
    public GameObject foodAnchorPoint;
    public GameObject oilAnchorPoint;

	public GameObject blackMarketBtn;
	public GameObject facebookHome;

	/// <summary>
	/// Public, but Init overwrites it with the "notifLabel" child of marketNotifPanel.
	/// </summary>
	public UILabel marketNotifLabel;
	public UILabel m_loginLab;
	public UILabel m_blackMarket;
	public UILabel m_activityLab;
	
	private UILabel attackNotifLabel;
	private UISprite attackNotifSprite;
	
    /// <summary>
    /// Assigned only in Reset, so they stay null until the first Reset. ActivateOilHUD checks
    /// oilContainer for null; the other users do not.
    /// </summary>
    private GameObject goldContainer;
    private GameObject foodContainer;
    private GameObject oilContainer;
	
	public Animation tradeItemAnimation;
	public Animation tradeItemChestAnimation;
	
	/// <summary>
	/// Init sets this true. Tapping the world war button on planning day clears it. Nothing else
	/// sets it back, so the planning badge stays hidden until Init runs again.
	/// </summary>
	private bool m_showPlanningNotif;
	
	/// <summary>
	/// Holds the clan id the crest was last drawn for. -2 forces the next Update to reload the
	/// crest, unless GetClanId2 itself returns -2.
	/// </summary>
	private int m_cachedAlliance;

	/// <summary>
	/// A value of 0 is read as "not yet captured", so UpdateSettingsButtonPosition reads the
	/// button's y again while this stays 0.
	/// </summary>
	private float m_settingsButtonInitialY;

	/// <summary>
	/// Fetched from inventoryWin on the first UpdateInventoryWin call that finds the window active.
	/// </summary>
	private InventoryWinController m_iwc;

	private bool m_activityClick = false;

	private bool m_isShowSpecial = true;

    /// <summary>
    /// Static XLua hook fields, one per method. When a hook is non-null, its method calls it with
    /// this and its own arguments and skips its body. The two BagEntranceNotifSprite overloads use
    /// separate hooks.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ActivateNonOilHUD;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ActivateOilHUD;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ClearDetailWins;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CloseInventoryWin;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HidePlacementLabel;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideSpecialDealButton;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SetScreenFix;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Init;
    private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_SetMailView;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RestCliskStatus;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DoAttack;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnHomeTap;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PrepareUIForCTWAttack;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PrepareUIForDefaultPlay;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PrepareUIForMapEditor;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PrepareUIForPVPAttack;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PrepareUIForReplay;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PrepareUIForVisit;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SetAllianceDirty;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetMaxFood;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetMaxGold;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetMaxOil;
    private static XLua.__Gen_Hotfix_Delegate169 __Hitfix0_SetShieldEndTime;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetTargetFood;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetTargetGold;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_SetTargetOil;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ShowBarracks;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ShowPlacementLabel;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ShowSpecialDealButton;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Start;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_StartSpecialDeal;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StopSpecialDeal;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateButtons;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UnlockSpecial;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateInventoryWin;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateSettingsButtonPosition;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateWorldWarNotifPanel;
    private static XLua.__Gen_Hotfix_Delegate1054 __Hitfix0_BagEntranceNotifSprite;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix1_BagEntranceNotifSprite;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnDestroy;

    /// <summary>
    /// Unity creates MonoBehaviours itself. This constructor only forwards to its hook when one is
    /// set.
    /// </summary>
    public HudWinController()
    {
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor(this);
        }
    }

    /// <summary>
    /// Hides the oil container and anchors crownsWin to foodAnchorPoint instead of oilAnchorPoint.
    /// oilContainer must already have been cached by Reset.
    /// </summary>
    public void ActivateNonOilHUD()
    {
        if (__Hitfix0_ActivateNonOilHUD != null) {
            __Hitfix0_ActivateNonOilHUD(this);
        }
        else {
            oilContainer.SetActive(false);
            UIAnchor anchor = crownsWin.GetComponent<UIAnchor>();
            if (anchor.container != foodAnchorPoint) {
                anchor.container = foodAnchorPoint;
            }
        }
    }

    /// <summary>
    /// The reverse of ActivateNonOilHUD. It does nothing at all while oilContainer is still null,
    /// before the first Reset.
    /// </summary>
    public void ActivateOilHUD()
    {
        if (__Hitfix0_ActivateOilHUD != null) {
            __Hitfix0_ActivateOilHUD(this);
        }
        else {
            if (oilContainer != null) {
                oilContainer.SetActive(true);
                UIAnchor anchor = crownsWin.GetComponent<UIAnchor>();
                if (anchor.container != oilAnchorPoint) {
                    anchor.container = oilAnchorPoint;
                }
                // The quest update gets called before fixups have been done which throws missing model errors
                if (WinMgr.GetInstance().questWin.gameObject.activeSelf) {
                    WinMgr.GetInstance().questWin.UpdateUI();
                }
            }
        }
    }

    /// <summary>
    /// Hides both detail popups opened from the player and builders buttons.
    /// </summary>
    public void ClearDetailWins()
    {
        if (__Hitfix0_ClearDetailWins != null) {
            __Hitfix0_ClearDetailWins(this);
        }
        else {
            playerDetails.gameObject.SetActive(false);
            builderDetails.gameObject.SetActive(false);
        }
    }

    public void CloseInventoryWin()
    {
        if (__Hitfix0_CloseInventoryWin != null) {
            __Hitfix0_CloseInventoryWin(this);
        }
        else {
            inventoryWin.SetActive(false);
        }
    }

    public void HidePlacementLabel()
    {
        if (__Hitfix0_HidePlacementLabel != null) {
            __Hitfix0_HidePlacementLabel(this);
        }
        else {
        }
    }

    /// <summary>
    /// Hides the deal button and also stops its timer label, so Update stops counting down.
    /// </summary>
    public void HideSpecialDealButton()
    {
        if (__Hitfix0_HideSpecialDealButton != null) {
            __Hitfix0_HideSpecialDealButton(this);
        }
        else {
            specialDealButton.SetActive(false);
            specialDealTimer.enabled = false;
        }
    }

    /// <summary>
    /// Scales the "ResourceBtn" child of anchorTopLeft and xpWin by the same factor. A ratio at or
    /// below rate gives aspect/rate: 1024×768 is 1.333 / 1.778 = 0.75. A wider ratio gives
    /// rate/aspect: 2340×1080 is 1.778 / 2.167 ≈ 0.82. Either way the factor is at most 1, and
    /// exactly 1 at rate. Without a "ResourceBtn" child, xpWin is not scaled either.
    /// </summary>
    private void SetScreenFix()
    {
        if (__Hitfix0_SetScreenFix != null) {
            __Hitfix0_SetScreenFix(this);
        }
        else {
            Transform tran = anchorTopLeft.transform.FindChild("ResourceBtn");
            if (tran != null) {
                if ((float)Screen.width / (float)Screen.height <= HudWinController.rate) {
                    float scale = ((float)Screen.width / (float)Screen.height) / HudWinController.rate;
                    tran.transform.localScale = new Vector3(scale, scale, 1);
                    xpWin.transform.localScale = new Vector3(scale, scale, 1);
                }
                else {
                    // The literal here has the same value as rate, so both branches scale against
                    // the same ratio.
                    float scale = 1.0f / (((float)Screen.width / (float)Screen.height) / 1.7777778f);
                    tran.transform.localScale = new Vector3(scale, scale, 1);
                    xpWin.transform.localScale = new Vector3(scale, scale, 1);
                }
            }
        }
    }

    /// <summary>
    /// Adds every click handler and the BoundAccountEvents subscription with +=. Each further call
    /// would add another copy, so call it once per instance. It also reads the screen size only
    /// once, through SetScreenFix.
    /// </summary>
    public void Init()
    {
        if (__Hitfix0_Init != null) {
            __Hitfix0_Init(this);
        }
        else {
            // Skipped when laypWin is already initialized or still initializing, so its Init runs
            // at most once from here.
            if (!laypWin.IsInitialized && !laypWin.IsInitializing) {
                laypWin.Init();
            }
            SetScreenFix();
            // Fills the fixed HUD captions with localized text by message key.
            battleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_battle");
            storeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_store");
            foodHelpLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_food_help");
            goldHelpLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_gold_help");
            oilHelpLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_oil_help");
            crownsHelpLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_crowns_help");
            worldWarButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_button");
            m_loginLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_login");
            m_blackMarket.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("blackMarket");
            m_activityLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("activity");
            // These child names must exist. If any is missing, FindChild returns null,
            // GetComponent throws, and Init stops before m_initialized is set, leaving Update
            // idle.
            marketNotifLabel = marketNotifPanel.transform.FindChild("notifLabel").GetComponent<UILabel>();
            attackNotifLabel = attackNotifPanel.transform.FindChild("notifLabel").GetComponent<UILabel>();
            attackNotifSprite = attackNotifPanel.transform.FindChild("notifSprite").GetComponent<UISprite>();
            worldWarSprite = worldWarButton.transform.FindChild("Icon").GetComponent<UISprite>();
            m_showPlanningNotif = true;
            // The player button opens playerDetails tagged XPWin. The builders handler below does
            // the same with builderDetails and BuildersWin.
            UIEventListener.Get(playerButton).onClick += (tapped) =>
            {
                playerDetails.gameObject.SetActive(true);
                playerDetails.SetLabelTag(TagEnum.XPWin);
            };
            // Opens the market unless RailsMgr is enabled and NoStore() is true. The current store
            // tab string is parsed into MarketTabType; Enum.Parse throws when that string is not a
            // member name.
            UIEventListener.Get(marketButton).onClick += (target) =>
          {
              using(new PrintProfileScope("MarketWinController")) {
                  DBG.AddEventHistory("hud_market_click");
                  if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.NoStore() != true) {

                      WinMgr.GetInstance().marketWin.GetMarketItemsList((Main.MarketTabType)System.Enum.Parse(typeof(Main.MarketTabType), Main.GetInstance().pm.GetCurrentStoreTab()));
                      WinMgr.GetInstance().marketWin.Refresh();
                      Main.GetInstance().GameInput.OnOpenWindow();
                      WinMgr.GetInstance().ShowMarket();
                  }
              }
          };
            // All attack logic lives in DoAttack, so other callers share the same checks.
            UIEventListener.Get(attackButton.gameObject).onClick += (target) =>
          {
              DoAttack();
          };
            UIEventListener.Get(settingsButton.gameObject).onClick += (target) =>
          {
              using(new PrintProfileScope("SettingsWinController")) {
                  DBG.AddEventHistory("hud_settings_click");
                  WinMgr.GetInstance().ShowSettingsWin();
              }
          };
            // Allowed when RailsMgr is off or NoInbox() is not true.
            UIEventListener.Get(combatLogButton.gameObject).onClick += (tapped) =>
          {
              using(new PrintProfileScope("AttackHistoryWinController")) {
                  DBG.AddEventHistory("hud_combatlog_click");
                  if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.NoInbox() != true) {
                      WinMgr.GetInstance().ToggleAttackHistoryWin();
                  }
              }
          };
            // This gate differs from the others: while RailsMgr is enabled, the leaderboard opens
            // only on its leaderboard step. Opening it clears the league change, so Update hides
            // leaderboardNotifPanel on the next frame.
            UIEventListener.Get(leaderboardButton.gameObject).onClick += (tapped) =>
          {
              using(new PrintProfileScope("LeaderboardWinController")) {
                  DBG.AddEventHistory("hud_leaderboard_click");
                  if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.IsLeaderboardStep() == true) {
                      WinMgr.GetInstance().ShowLeaderboard();
                      LeagueMgr.instance.ClearLeagueChange();
                  }
              }
          };
            // Records a "plus" funnel entry in analytics before opening the crowns purchase
            // window.
            UIEventListener.Get(addCrownsButton).onClick += (tapped) =>
          {
              using(new PrintProfileScope("add Crowns")) {
                  DBG.AddEventHistory("hud_addcrowns_click");
                  Analytics.GetEvent<PaymentEvent>(null).EnterFunnel("plus", "click_plus", string.Empty);
                  Main.GetInstance().GameInput.OnOpenWindow();
                  WinMgr.GetInstance().ShowPurchaseCrowns(MarketItemCategory.crowns, true);
              }
          };
            // Opens the market on a category named by the enum member's string. The shield handler
            // below does the same for the treaty tab.
            UIEventListener.Get(addCitizensButton).onClick += (tapped) =>
          {
              using(new PrintProfileScope("add Citizens")) {
                  DBG.AddEventHistory("hud_addcits_click");
                  Main.GetInstance().GameInput.OnOpenWindow();
                  WinMgr.GetInstance().ShowMarketCategory(Main.MarketTabType.economy.ToString());
              }
          };
            UIEventListener.Get(shieldButton).onClick += (tapped) =>
          {
              using(new PrintProfileScope("ShieldButton")) {
                  DBG.AddEventHistory("hud_shield_click");
                  Main.GetInstance().GameInput.OnOpenWindow();
                  WinMgr.GetInstance().ShowMarketCategory(Main.MarketTabType.treaty.ToString());
              }
          };
            // Allowed when RailsMgr is off or NoMapEditor() is not true. Other UIs are closed
            // before map editor mode starts.
            UIEventListener.Get(editorButton).onClick += (tapped) =>
          {
              using(new PrintProfileScope("MapEditorWinController")) {
                  DBG.AddEventHistory("hud_editor_click");
                  if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.NoMapEditor() != true) {
                      Main.GetInstance().GameInput.OnOpenWindow();
                      WinMgr.GetInstance().CloseUIs();
                      WinMgr.GetInstance().mapEditorWin.StartMapEditorMode();
                  }
              }
          };
            // While ftue_bag_stat is below 1, the tap starts the "bag_ftue" rails step, adds 1 to
            // that stat and saves player state, so the step runs once. The bag window is created
            // on every tap.
            UIEventListener.Get(inventoryButton).onClick += (target) =>
          {
              using(new PrintProfileScope("CellsControl")) {
                  if (Main.GetInstance().pm.GetTotalStat(TagEnum.ftue_bag_stat) < 1) {
                      RailsMgr.Instance.Go("bag_ftue", true);
                      Main.GetInstance().pm.SimAdd(TagEnum.ftue_bag_stat, 1);
                      Main.GetInstance().SavePlayerState();
                  }
                  WinMgr.GetInstance().CreateBagWin();
              }
          };
            // Clears the deal badge, then opens the activity window with the current
            // m_specialDealID and flags SpecialDealMgr to refresh its deals.
            UIEventListener.Get(specialDealButton.gameObject).onClick += (target) =>
          {
              using(new PrintProfileScope("ActivityWinController")) {
                  specialNotify.SetActive(false);
                  DBG.AddEventHistory("hud_specialDealButton_click");
                  List<ActivityConfig> activityConfigList = Main.gameConfig.activityConfig;
                  WinMgr.GetInstance().ShowSavingAnimation();
                  WinMgr.GetInstance().ShowActivityWin(activityConfigList, m_specialDealID);
                  SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
                  if (m_specialDealID < 1) {
                      return;
                  }
              }
          };
            UIEventListener.Get(buildersWin).onClick += (tapped) =>
          {
              builderDetails.gameObject.SetActive(true);
              builderDetails.SetLabelTag(TagEnum.BuildersWin);
          };
            // Starts the world war data load with an empty callback and shows the window right
            // away, without waiting for the load to finish. On planning day the tap clears the
            // planning badge.
            UIEventListener.Get(worldWarButton).onClick += (target) =>
          {
              using(new PrintProfileScope("WorldWarWinController")) {
                  Main.GetInstance().worldWarMgr.ButtonLoadData(() =>
                {
                }
              );
                  Main.GetInstance().GameInput.OnOpenWindow();
                  WinMgr.GetInstance().ShowWorldWar();
                  if (Main.GetInstance().worldWarMgr.GetState() == WorldWarState.PLANNING_DAY) {
                      m_showPlanningNotif = false;
                      UpdateWorldWarNotifPanel();
                  }
              }
          };
            InputFilter.Whitelist(mailButton.collider);
            UIEventListener.Get(mailButton).onClick += (target) =>
          {
              using(new PrintProfileScope("LoginButton")) {
                  WinMgr.GetInstance().ShowLoginByEmailWin();
              }
          };
            UIEventListener.Get(blackMarketBtn).onClick += (obj) =>
          {
              using(new PrintProfileScope("BlackMarketWinController")) {
                  WinMgr.GetInstance().ShowBlackMarketWin(Main.gameConfig.blackMarketConfigs);
              }
          };
            UIEventListener.Get(facebookHome).onClick += (obj) =>
          {
              SingletonMono<SDK>.Instance.openFacebookURL();
          };
            // Lets account-binding changes show or hide the mail button. OnDestroy removes this
            // handler.
            Main.GetInstance().BoundAccountEvents += SetMailView;
            actionWin.Init();
            // Set last, so Update stays idle if any step above throws.
            m_initialized = true;
        }
    }

    /// <summary>
    /// Shows the mail button when the event passes false and hides it when it passes true.
    /// </summary>
    private void SetMailView(bool isshow)
    {
        if (__Hitfix0_SetMailView != null) {
            __Hitfix0_SetMailView(this, isshow);
        }
        else {
            mailButton.SetActive(!isshow);
        }
    }

    private void RestCliskStatus()
    {
        if (__Hitfix0_RestCliskStatus != null) {
            __Hitfix0_RestCliskStatus(this);
        }
        else {
            m_activityClick = false;
        }
    }

    /// <summary>
    /// Does nothing while RailsMgr is enabled and NoBattle() is true. Otherwise there are three
    /// outcomes: no troops gives an error message; a first small army gives a one-time warning
    /// popup; any other case starts the attack flow, after an optional hero cooldown prompt.
    /// </summary>
    public void DoAttack()
    {
        if (__Hitfix0_DoAttack != null) {
            __Hitfix0_DoAttack(this);
        }
        else {
            DBG.AddEventHistory("hud_attack_click");
            if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.NoBattle() != true) {
                if (Main.GetInstance().troopMgr.HasTroops() == false) {
                    GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("global_build_troops"));
                }
                else if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_PUNY_ARMY) < 1 &&
                    Main.GetInstance().troopMgr.GetTotalTroopPopulation(TagEnum.TROOPS) < 5) {
                    Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_PUNY_ARMY, 1);
                    BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_PUNY_ARMY, 1);
                    string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_puny");
                    string body = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_puny_body");
                    string trainButtonText = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_train");
                    string attackButtonText = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_attack");
                    WinMgr.GetInstance().SetOkCancelPopupCloseButton(true);
                    WinMgr.GetInstance().ShowGenericPopup(title, body, ShowBarracks, trainButtonText, WinMgr.GetInstance().combatSelectWin.Show, attackButtonText);
                }
                else {
                    // The try/finally disposes the profile scope even when one of the calls
                    // throws.
                    System.Action DoAttackAction = () =>
                   {
                       PrintProfileScope printProfileScope = new PrintProfileScope("CombatSelectWinController");
                       try {
                           Analytics.Platform.BattleFunnelPvpEvent("battle", -1, false);
                           Analytics.Platform.BattleFunnelPveEvent("battle", string.Empty);
                           WinMgr.GetInstance().combatSelectWin.Show();
                           RailsMgr.Instance.CheckBattleWinFtueConditions();
                           Main.GetInstance().troopMgr.GatherTroops();
                           Main.GetInstance().troopMgr.AddGeneralTroop();
                       }
                       finally {
                           printProfileScope.Dispose();
                       }
                   };
                    // When any hero is cooling down, the player is offered a gem cost to end all
                    // of those cooldowns. That cost comes from Util.GetCooldownCost over the list
                    // fetched again here.
                    if (Main.GetInstance().troopMgr.GetCoolDownHero(false, true).Count > 0) {
                        List<TagEnum> coolDownHero = Main.GetInstance().troopMgr.GetCoolDownHero(false, true);
                        int numUnCoolDown = Util.GetCooldownCost(coolDownHero);
                        string summary = string.Empty;
                        string freetext = string.Concat(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_recover_tip"),
                            string.Concat(numUnCoolDown, UIMarkup.GetResourceTextIcon(TagEnum.GEMS))), summary);
                        // Both callbacks given to the popup end in DoAttackAction. Only the first
                        // one finishes the listed cooldowns, takes gems and saves before
                        // attacking.
                        WinMgr.GetInstance().ShowOkPopUpWithNoEnghoughResources(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_hint"), freetext, TagEnum.GEMS, numUnCoolDown,
                            () =>
                        {
                            for (int i = 0; i < coolDownHero.Count; i++) {
                                Main.GetInstance().pm.GetHero().FinishGeneralCooldown(coolDownHero[i]);
                            }
                            int cost = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
                            // cost here holds the player's current gem total, and the charge is
                            // capped at it. A cooldown price of 30 with 20 gems subtracts and logs
                            // 20.
                            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, numUnCoolDown <= cost ? numUnCoolDown : cost, TagEnum.generalCooldown);
                            Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, numUnCoolDown <= cost ? numUnCoolDown : cost);
                            Main.GetInstance().SavePlayerModel();
                            DoAttackAction();
                        }
                        , DoAttackAction);
                    }
                    else {
                        DoAttackAction();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Closes the inventory window if it is open.
    /// </summary>
    public void OnHomeTap()
    {
        if (__Hitfix0_OnHomeTap != null) {
            __Hitfix0_OnHomeTap(this);
        }
        else {
            if (inventoryWin.activeSelf) {
                inventoryWin.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The CTW, PVP, replay and visit modes share one layout: everything Reset hides stays hidden
    /// except the settings button.
    /// </summary>
    public void PrepareUIForCTWAttack()
    {
        if (__Hitfix0_PrepareUIForCTWAttack != null) {
            __Hitfix0_PrepareUIForCTWAttack(this);
        }
        else {
            Reset();
            settingsButton.SetActive(true);
        }
    }

    /// <summary>
    /// Reset must come first, because it caches the resource containers used just below. Oil is
    /// switched off and then turned back on by ActivateOilHUD when Util.ShouldShowOil() is true.
    /// </summary>
    public void PrepareUIForDefaultPlay()
    {
        if (__Hitfix0_PrepareUIForDefaultPlay != null) {
            __Hitfix0_PrepareUIForDefaultPlay(this);
        }
        else {
            Reset();
            goldContainer.SetActive(true);
            foodContainer.SetActive(true);
            oilContainer.SetActive(false);
            anchorBottomLeft.SetActive(true);
            anchorBottomRight.SetActive(true);
            buildersWin.SetActive(true);
            xpWin.SetActive(true);
            crownsWin.SetActive(true);
            combatLogButton.SetActive(false);
            if (Util.ShouldShowOil()) {
                ActivateOilHUD();
            }
            else {
                ActivateNonOilHUD();
            }
            // The main buttons appear only after STAT_FTUE_INITIAL_FINISHED is above zero. The
            // leaderboard and world war buttons also need age ALLIANCE, and world war must also be
            // enabled in GlobalVars.
            if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0) {
                int age = Main.GetInstance().pm.GetAge();
                laypWin.gameObject.SetActive(true);
                laypWin.UpdateUI();
                inventoryButton.SetActive(true);
                settingsButton.SetActive(true);
                if (age >= (int)Main.AGE.ALLIANCE) {
                    leaderboardButton.SetActive(true);
                    worldWarButton.SetActive(GlobalVars.worldWarEnabled);
                }
                messagesButton.SetActive(true);
                marketButton.SetActive(true);
                attackButton.SetActive(true);
            }
            // Runs after Reset hid the world war badge. UpdateButtons comes last and applies its
            // own age thresholds, which can override the button choices made above.
            UpdateWorldWarNotifPanel();
            UpdateButtons();
        }
    }

    /// <summary>
    /// After Reset, actionWin is shown again and re-initialized for the editor.
    /// </summary>
    public void PrepareUIForMapEditor()
    {
        if (__Hitfix0_PrepareUIForMapEditor != null) {
            __Hitfix0_PrepareUIForMapEditor(this);
        }
        else {
            Reset();
            actionWin.gameObject.SetActive(true);
            actionWin.Init();
            settingsButton.SetActive(true);
        }
    }

    public void PrepareUIForPVPAttack()
    {
        if (__Hitfix0_PrepareUIForPVPAttack != null) {
            __Hitfix0_PrepareUIForPVPAttack(this);
        }
        else {
            Reset();
            settingsButton.SetActive(true);
        }
    }

    public void PrepareUIForReplay()
    {
        if (__Hitfix0_PrepareUIForReplay != null) {
            __Hitfix0_PrepareUIForReplay(this);
        }
        else {
            Reset();
            settingsButton.SetActive(true);
        }
    }

    public void PrepareUIForVisit()
    {
        if (__Hitfix0_PrepareUIForVisit != null) {
            __Hitfix0_PrepareUIForVisit(this);
        }
        else {
            Reset();
            settingsButton.SetActive(true);
        }
    }

    /// <summary>
    /// Re-activates the HUD object when it is inactive, then hides every mode-specific widget. The
    /// resource containers are re-read from their labels' parents on each call. The crest is marked
    /// stale, and the special deal id and SpecialDealMgr deal state are cleared. The special deal
    /// button itself is not hidden here.
    /// </summary>
    public void Reset()
    {
        if (__Hitfix0_Reset != null) {
            __Hitfix0_Reset(this);
        }
        else {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }
            actionWin.Reset();
            shieldWin.SetActive(false);
            settingsButton.SetActive(false);
            editorButton.SetActive(false);
            messagesButton.SetActive(false);
            combatLogButton.SetActive(false);
            inventoryButton.SetActive(false);
            leaderboardButton.SetActive(false);
            mailButton.SetActive(false);
            laypWin.gameObject.SetActive(false);
            actionWin.gameObject.SetActive(false);
            buildersWin.SetActive(false);
            xpWin.SetActive(false);
            crownsWin.SetActive(false);
            anchorBottomLeft.SetActive(false);
            anchorBottomRight.SetActive(false);
            goldContainer = curGoldAmount.transform.parent.gameObject;
            foodContainer = curFoodAmount.transform.parent.gameObject;
            oilContainer = curOilAmount.transform.parent.gameObject;
            goldContainer.SetActive(false);
            foodContainer.SetActive(false);
            oilContainer.SetActive(false);
            playerDetails.gameObject.SetActive(false);
            worldWarButton.SetActive(false);
            worldWarNotifPanel.SetActive(false);
            blackMarketBtn.SetActive(false);
            facebookHome.SetActive(false);
            m_cachedAlliance = -2;
            m_specialDealID = 0;
            SpecialDealMgr.instance.ResetDeal(true);
        }
    }

    /// <summary>
    /// Makes the next Update reload the world war crest, using the same -2 value as Reset.
    /// </summary>
    public void SetAllianceDirty()
    {
        if (__Hitfix0_SetAllianceDirty != null) {
            __Hitfix0_SetAllianceDirty(this);
        }
        else {
            m_cachedAlliance = -2;
        }
    }

    /// <summary>
    /// The max setters only store a new value and mark it dirty. Passing the current value changes
    /// nothing.
    /// </summary>
    public void SetMaxFood(int max)
    {
        if (__Hitfix0_SetMaxFood != null) {
            __Hitfix0_SetMaxFood(this, max);
        }
        else {
            if (maxFood != max) {
                maxFood = max;
                m_foodDirty = true;
            }
        }
    }

    public void SetMaxGold(int max)
    {
        if (__Hitfix0_SetMaxGold != null) {
            __Hitfix0_SetMaxGold(this, max);
        }
        else {
            if (maxGold != max) {
                maxGold = max;
                m_goldDirty = true;
            }
        }
    }

    public void SetMaxOil(int max)
    {
        if (__Hitfix0_SetMaxOil != null) {
            __Hitfix0_SetMaxOil(this, max);
        }
        else {
            if (maxOil != max) {
                maxOil = max;
                m_oilDirty = true;
            }
        }
    }

    /// <summary>
    /// Only stores the end time; Update turns it into the shield label each frame.
    /// </summary>
    public void SetShieldEndTime(double shieldEndTime)
    {
        if (__Hitfix0_SetShieldEndTime != null) {
            __Hitfix0_SetShieldEndTime(this, shieldEndTime);
        }
        else {
            m_shieldEndTime = shieldEndTime;
        }
    }

    /// <summary>
    /// The target setters also raise the dirty flag only on change. Update redraws anyway while the
    /// eased value differs from the target. Targets are held as float, so integers above 16,777,216
    /// are stored rounded to the nearest float.
    /// </summary>
    public void SetTargetFood(int target)
    {
        if (__Hitfix0_SetTargetFood != null) {
            __Hitfix0_SetTargetFood(this, target);
        }
        else {
            if (targetFood != target) {
                targetFood = target;
                m_foodDirty = true;
            }
        }
    }

    public void SetTargetGold(int target)
    {
        if (__Hitfix0_SetTargetGold != null) {
            __Hitfix0_SetTargetGold(this, target);
        }
        else {
            if (targetGold != target) {
                targetGold = target;
                m_goldDirty = true;
            }
        }
    }

    public void SetTargetOil(int target)
    {
        if (__Hitfix0_SetTargetOil != null) {
            __Hitfix0_SetTargetOil(this, target);
        }
        else {
            if (targetOil != target) {
                targetOil = target;
                m_oilDirty = true;
            }
        }
    }

    /// <summary>
    /// Opens troop training for the first entity tagged barracks, so at least one barracks must
    /// exist.
    /// </summary>
    public void ShowBarracks()
    {
        if (__Hitfix0_ShowBarracks != null) {
            __Hitfix0_ShowBarracks(this);
        }
        else {
            EntityController barrackController = Main.GetInstance().tagQuery.Get(TagEnum.barracks)[0];
            WinMgr.GetInstance().ShowTrainTroops(barrackController, false);
        }
    }

    public void ShowPlacementLabel()
    {
        if (__Hitfix0_ShowPlacementLabel != null) {
            __Hitfix0_ShowPlacementLabel(this);
        }
        else {
        }
    }

    /// <summary>
    /// Shows the deal button in its starter-pack form: id 0, timer off and the starter pack icon.
    /// </summary>
    public void ShowSpecialDealButton()
    {
        if (__Hitfix0_ShowSpecialDealButton != null) {
            __Hitfix0_ShowSpecialDealButton(this);
        }
        else {
            m_specialDealID = 0;
            specialDealButton.SetActive(true);
            specialDealTimer.enabled = false;
            specialDealIcon.SetUISpriteNameUsingXmlId("special_deal_starterPackIcon", false);
        }
    }

    private void Start()
    {
        if (__Hitfix0_Start != null) {
            __Hitfix0_Start(this);
        }
        else {
        }
    }

    /// <summary>
    /// int.Parse throws a FormatException when activityId is not numeric. Turning the timer on
    /// makes Update count down to the activity's end.
    /// </summary>
    public void StartSpecialDeal(ActivityConfig act)
    {
        if (__Hitfix0_StartSpecialDeal != null) {
            __Hitfix0_StartSpecialDeal(this, act);
        }
        else {
            m_specialDealID = int.Parse(act.activityId);
            specialDealButton.SetActive(true);
            if (specialDealTimer != null) {
                specialDealTimer.enabled = true;
            }
            specialDealIcon.SetUISpriteNameUsingXmlId(act.hudIcon, false);
        }
    }

    /// <summary>
    /// Clears the deal id and hides both the button and its timer.
    /// </summary>
    public void StopSpecialDeal()
    {
        if (__Hitfix0_StopSpecialDeal != null) {
            __Hitfix0_StopSpecialDeal(this);
        }
        else {
            m_specialDealID = 0;
            specialDealButton.SetActive(false);
            specialDealTimer.enabled = false;
        }
    }

    /// <summary>
    /// Does nothing before Init finishes, without a player model, or away from peaceful home. Each
    /// resource block runs while its flag is set or its eased value still differs from the target.
    /// The block moves the value one Lerp step, writes the rounded number with delimiters, and
    /// updates the bar when the max is above zero.
    /// </summary>
    private void Update()
    {
        if (__Hitfix0_Update != null) {
            __Hitfix0_Update(this);
        }
        else {
            if (m_initialized && Main.GetInstance().pm != null && Main.GetInstance().IsAtPeacefulHome()) {
                if (m_goldDirty || targetGold != currentGold) {
                    float newCurrent = Mathf.Lerp(currentGold, targetGold, interpolationValue * Time.deltaTime);
                    currentGold = newCurrent;
                    int newCurrentAsInt = Mathf.RoundToInt(newCurrent);
                    curGoldAmount.text = NumericFormatter.ToDelimitedString(newCurrentAsInt);
                    if (maxGold > 0) {
                        goldProgressBar.value = (float)newCurrent / (float)maxGold;
                    }
                    m_goldDirty = false;
                }
                if (m_foodDirty || targetFood != currentFood) {
                    float newCurrent = Mathf.Lerp(currentFood, targetFood, interpolationValue * Time.deltaTime);
                    currentFood = newCurrent;
                    int newCurrentAsInt = Mathf.RoundToInt(newCurrent);
                    curFoodAmount.text = NumericFormatter.ToDelimitedString(newCurrentAsInt);
                    if (maxFood > 0) {
                        foodProgressBar.value = (float)newCurrent / (float)maxFood;
                    }
                    m_foodDirty = false;
                }
                if (m_oilDirty || targetOil != currentOil) {
                    float newCurrent = Mathf.Lerp(currentOil, targetOil, interpolationValue * Time.deltaTime);
                    currentOil = newCurrent;
                    int newCurrentAsInt = Mathf.RoundToInt(newCurrent);
                    curOilAmount.text = NumericFormatter.ToDelimitedString(newCurrentAsInt);
                    if (maxOil > 0) {
                        oilProgressBar.value = (float)newCurrent / (float)maxOil;
                    }
                    m_oilDirty = false;
                }
                // A positive remaining time shows a countdown behind one colour tag. Otherwise the
                // localized "hud_treaty_none" text shows behind another.
                double diff = m_shieldEndTime - Main.getUnwarpedTime();
                if (diff > 0f) {
                    shieldLabel.text = "[83ff97]" + UIMarkup.GetTimeString(diff);
                }
                else {
                    shieldLabel.text = "[ff5d3d]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_treaty_none");
                }
                PlayerModel pm = Main.GetInstance().pm;
                Player player = Main.GetInstance().player;
                if (LeagueMgr.instance.GetLeagueChange()) {
                    if (!leaderboardNotifPanel.activeSelf) {
                        leaderboardNotifPanel.SetActive(true);
                    }
                    marketNotifLabel.text = "1";
                }
                else {
                    leaderboardNotifPanel.SetActive(false);
                }
                // Shown only while there are unseen battle notifications, a CTW event is active
                // and the player meets its age requirement. It is hidden once none are unseen.
                // With unseen notifications but no active event, it keeps its current state.
                if (GlobalVars.CTW_EVENTS_ENABLED && battleNotifPanel != null) {
                    if (Main.GetInstance().pm.GetUnseenBattleNotifs() > 0) {
                        if (GlobalVars.CTW_EVENT_ACTIVE &&
                        Main.GetInstance().campaignMgr.GetCTWEventMgr().DoesPlayerMeetAgeRequirement(Main.GetInstance().pm) &&
                        !battleNotifPanel.activeSelf) {
                            battleNotifPanel.SetActive(true);
                        }
                    }
                    else {
                        battleNotifPanel.SetActive(false);
                    }
                }
                // Unseen defense histories and unseen mail share one "!" badge. For example, 2
                // histories plus 1 mail shows it, and 0 plus 0 hides it.
                int numUnseenDefense = Main.GetInstance().pm.GetUnseenDefenseHistories() + player.unseenMailCount;
                if (numUnseenDefense > 0) {
                    if (!attackNotifPanel.activeSelf) {
                        attackNotifPanel.SetActive(true);
                    }
                    attackNotifLabel.text = "!";
                    if (player.containImportMail) {
                        attackNotifSprite.spriteName = "notifBackground";
                    }
                    else {
                        attackNotifSprite.spriteName = "notifBackground";
                    }
                }
                else {
                    attackNotifPanel.SetActive(false);
                }
                // The one-time "defense_log" rails step waits for several conditions: the world
                // has finished populating, RailsMgr is off, there is an unseen defense history,
                // and a town hall exists that is not selecting a nation. Raising
                // STAT_FTUE_DEFENSE_LOG and saving keeps it from firing again.
                if (GlobalVars.isWorldFinishedPopulating && !RailsMgr.Instance.IsEnabled() &&
                        Main.GetInstance().pm.GetUnseenDefenseHistories() > 0 &&
                        Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_DEFENSE_LOG) < 1) {
                    EntityController townHall = Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);
                    if (townHall != null && !townHall.IsSelectingNation()) {
                        RailsMgr.Instance.Go("defense_log", true);
                        Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_DEFENSE_LOG, 1);
                        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_DEFENSE_LOG, 1);
                        Main.GetInstance().SavePlayerModel();
                    }
                }
                // Finds the deal by m_specialDealID's string form and counts down to its
                // endDateTime from epochStart plus Main.getTime() plus 28800 seconds. Once the
                // deal is missing or not in its running window (isTimeAct, isStart and not isEnd),
                // the timer is switched off until StartSpecialDeal turns it on again.
                if (specialDealTimer != null && specialDealTimer.enabled) {
                    List<ActivityConfig> actList = SpecialDealMgr.instance.ActivityData;
                    bool specialExists = actList.Exists(x => x.activityId == m_specialDealID.ToString());
                    if (specialExists) {
                        ActivityConfig act = actList.Find(x => x.activityId == m_specialDealID.ToString());
                        System.TimeSpan remainingTime = act.endDateTime - Main.epochStart.AddSeconds(Main.getTime() + 28800);
                        if (act.isTimeAct && act.isStart && !act.isEnd) {
                            specialDealTimer.text = UIMarkup.GetTimeString(remainingTime.TotalSeconds);
                        }
                        else {
                            specialDealTimer.enabled = false;
                        }
                    }
                    else {
                        specialDealTimer.enabled = false;
                    }
                }
                // Reloads the crest only when the clan id changes, or after Reset or
                // SetAllianceDirty set the cache to -2.
                if (m_cachedAlliance != Main.GetInstance().pm.GetClanId2()) {
                    m_cachedAlliance = Main.GetInstance().pm.GetClanId2();
                    worldWarSprite.SetUISpriteNameUsingXmlId(Main.GetInstance().pm.GetAllianceCrestSprite(), false);
                }
            }
        }
    }

    /// <summary>
    /// Compares the player's age with fixed thresholds: FRIENDS for the shield, leaderboard and
    /// editor; ALLIANCE for world war; ELDER for the combat log. Each widget is toggled only when
    /// its state disagrees with its threshold.
    /// </summary>
    public void UpdateButtons()
    {
        if (__Hitfix0_UpdateButtons != null) {
            __Hitfix0_UpdateButtons(this);
        }
        else {
            int age = Main.GetInstance().pm.GetAge();
            if (age < (int)Main.AGE.FRIENDS &&
            shieldWin.activeSelf) {
                shieldWin.SetActive(false);
            }
            else if (age >= (int)Main.AGE.FRIENDS &&
            !shieldWin.activeSelf) {
                shieldWin.SetActive(true);
            }
            if (age < (int)Main.AGE.FRIENDS &&
            leaderboardButton.activeSelf) {
                leaderboardButton.SetActive(false);
            }
            else if (age >= (int)Main.AGE.FRIENDS &&
            !leaderboardButton.activeSelf) {
                leaderboardButton.SetActive(true);
            }
            if (age < (int)Main.AGE.ALLIANCE &&
            worldWarButton.activeSelf) {
                worldWarButton.SetActive(false);
            }
            else if (age >= (int)Main.AGE.ALLIANCE &&
            !worldWarButton.activeSelf) {
                worldWarButton.SetActive(GlobalVars.worldWarEnabled);
            }
            if (age < (int)Main.AGE.ELDER &&
            combatLogButton.activeSelf) {
                combatLogButton.SetActive(false);
            }
            else if (age >= (int)Main.AGE.ELDER &&
            !combatLogButton.activeSelf) {
                combatLogButton.SetActive(true);
            }
            if (age < (int)Main.AGE.FRIENDS &&
            editorButton.activeSelf) {
                editorButton.SetActive(false);
            }
            else if (age >= (int)Main.AGE.FRIENDS &&
            !editorButton.activeSelf) {
                editorButton.SetActive(true);
            }
            else if (age >= (int)Main.AGE.FRIENDS && !Main.GetInstance().IsLoggedIn()) {
                editorButton.SetActive(true);
            }
            // Without a timed deal (id below 1) the timer label stays off.
            if (specialDealTimer != null && m_specialDealID < 1) {
                specialDealTimer.enabled = false;
            }
            // Must run after anything that changes specialDealButton, because the Kindle layout
            // depends on it.
            UpdateSettingsButtonPosition();
            // Depends on the leaderboard state set just above. The mail button shows only while
            // the leaderboard is hidden and the account is not bound.
            if (!leaderboardButton.activeSelf && !Main.GetInstance().IsBoundAccount) {
                mailButton.SetActive(true);
            }
            else {
                mailButton.SetActive(false);
            }
            // From age FRIENDS upward, deals and the black market are refreshed. The deal badge
            // shows while Main.m_activityNotify has any entries.
            if (age >= (int)Main.AGE.FRIENDS) {
                SpecialDealMgr.instance.RefreshSpecialDeals();
                SpecialDealMgr.instance.RefreshBlackMarket();
                facebookHome.SetActive(PackageConfig.instance.openFaceBook);
                specialNotify.gameObject.SetActive(Main.GetInstance().m_activityNotify.Count == 0 ? false : true);
            }
            // The market badge shows marketWin's notification total, for example "3", and only
            // while the player model reports an active tab notification.
            if (Main.GetInstance().pm.AnyTabNotificationActive() && WinMgr.GetInstance().marketWin.GetNotifPanelTotal() > 0) {
                if (!WinMgr.GetInstance().hudWin.marketNotifPanel.activeSelf) {
                    WinMgr.GetInstance().hudWin.marketNotifPanel.SetActive(true);
                }
                WinMgr.GetInstance().hudWin.marketNotifLabel.text = WinMgr.GetInstance().marketWin.GetNotifPanelTotal().ToString();
            }
            else {
                WinMgr.GetInstance().hudWin.marketNotifPanel.SetActive(false);
            }
            notifSprite.SetActive(BagEntranceNotifSprite());
        }
    }

    private void UnlockSpecial()
    {
        if (__Hitfix0_UnlockSpecial != null) {
            __Hitfix0_UnlockSpecial(this);
        }
        else {
            m_isShowSpecial = true;
        }
    }

    /// <summary>
    /// Refreshes the inventory window's contents only while it is open. The controller is fetched
    /// once and reused.
    /// </summary>
    public void UpdateInventoryWin()
    {
        if (__Hitfix0_UpdateInventoryWin != null) {
            __Hitfix0_UpdateInventoryWin(this);
        }
        else {
            if (inventoryWin.activeSelf) {
                if (m_iwc == null) {
                    m_iwc = inventoryWin.GetComponent<InventoryWinController>();
                }
                m_iwc.UpdateUI();
            }
        }
    }

    /// <summary>
    /// Acts only on Kindle devices. The settings button's starting y is captured once; the button
    /// then sits at that y while the deal button shows, and at that y plus 182 while it is hidden.
    /// </summary>
    public void UpdateSettingsButtonPosition()
    {
        if (__Hitfix0_UpdateSettingsButtonPosition != null) {
            __Hitfix0_UpdateSettingsButtonPosition(this);
        }
        else {
            if (ScalabilityMgr.IsKindle()) {
                if (m_settingsButtonInitialY == 0.0f) {
                    m_settingsButtonInitialY = settingsButton.transform.localPosition.y;
                }
                if (specialDealButton.activeSelf) {
                    Vector3 localPosition = settingsButton.transform.localPosition;
                    localPosition.y = m_settingsButtonInitialY;
                    settingsButton.transform.localPosition = localPosition;
                }
                else {
                    Vector3 localPosition = settingsButton.transform.localPosition;
                    localPosition.y = m_settingsButtonInitialY + 182.0f;
                    settingsButton.transform.localPosition = localPosition;
                }
            }
        }
    }

    /// <summary>
    /// On planning day the badge shows "!" until the player taps the world war button. On battle
    /// day it shows attacks left: a PlayerAttackCount of 3 with 1 used shows "2". It is hidden for
    /// observers, during the grace period, or when no attacks remain. In any other state it is
    /// hidden.
    /// </summary>
    public void UpdateWorldWarNotifPanel()
    {
        if (__Hitfix0_UpdateWorldWarNotifPanel != null) {
            __Hitfix0_UpdateWorldWarNotifPanel(this);
        }
        else {
            WorldWarMgr mgr = Main.GetInstance().worldWarMgr;
            if (mgr.GetState() == WorldWarState.PLANNING_DAY) {
                if (m_showPlanningNotif) {
                    worldWarNotifPanel.SetActive(true);
                    worldWarNotifLabel.text = "!";
                }
                else {
                    worldWarNotifPanel.SetActive(false);
                }
            }
            else if (mgr.GetState() == WorldWarState.BATTLE_DAY) {
                int attacksLeft = mgr.GetConfig().PlayerAttackCount - mgr.GetAttackCount();
                if (!mgr.IsObserver() && attacksLeft > 0 && !mgr.InGracePeriod()) {
                    worldWarNotifPanel.SetActive(true);
                    worldWarNotifLabel.text = attacksLeft.ToString();
                }
                else {
                    worldWarNotifPanel.SetActive(false);
                }
            }
            else {
                worldWarNotifPanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Without a hook it ignores both arguments and simply turns the bag badge on.
    /// </summary>
    public void BagEntranceNotifSprite(BagState state, ItemBase bag)
    {
        if (__Hitfix0_BagEntranceNotifSprite != null) {
            __Hitfix0_BagEntranceNotifSprite(this, state, bag);
        }
        else {
            notifSprite.SetActive(true);
        }
    }

    /// <summary>
    /// True when any bag entry has notifyState 1. UpdateButtons uses this to set the bag badge.
    /// </summary>
    public bool BagEntranceNotifSprite()
    {
        if (__Hitfix1_BagEntranceNotifSprite != null) {
            return __Hitfix1_BagEntranceNotifSprite(this);
        }
        else {
            return KnapsackGoodsDataManager.Instance.bagData.Exists(x => x.notifyState == 1);
        }
    }

    /// <summary>
    /// Removes the SetMailView handler that Init added to BoundAccountEvents.
    /// </summary>
    public void OnDestroy()
    {
        if (__Hitfix0_OnDestroy != null) {
            __Hitfix0_OnDestroy(this);
        }
        else {
            Main.GetInstance().BoundAccountEvents -= SetMailView;
        }
    }
}
