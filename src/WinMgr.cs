/*
 * Declares the state of the WinMgr Unity component. It holds a static slot for one WinMgr,
 * Inspector-assigned UI root, fonts and buttons, and three lists: registered controllers,
 * registered windows, and opened windows each paired with an Action delegate. Most other fields
 * hold one reference per window, typed either as a specific controller component or as a bare
 * GameObject. A set of boolean flags and a list of string and int pairs complete the shared state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class WinMgr : MonoBehaviour
{
    /// <summary>
    /// Static, so one value is shared by every WinMgr component in the scene; it is null until
    /// something assigns it.
    /// </summary>
    private static WinMgr m_instance;

    /// <summary>
    /// Public fields of Unity-serializable types like this GameObject and the Font below are saved
    /// with the scene and can be set in the Inspector.
    /// </summary>
    public GameObject UIRoot;
    public Font ttFont;
    public UIFont iconFont;

    /// <summary>
    /// Created with the object, so this list and the next are empty rather than null before
    /// anything is added.
    /// </summary>
    private List<MonoBehaviour> m_registeredControllers = new List<MonoBehaviour>();
    private List<GameObject> m_registeredWindows = new List<GameObject>();
    /// <summary>
    /// Each entry is a KeyValuePair struct joining a window object to a delegate. A List is used
    /// rather than a Dictionary, so the same window may appear more than once and entries keep
    /// their insertion order.
    /// </summary>
    private List<KeyValuePair<GameObject, Action>> m_openedWindows = new List<KeyValuePair<GameObject, Action>>();

    /// <summary>
    /// Starts false; nothing in these declarations sets it.
    /// </summary>
    private bool revolutionWindowActive = false;

    private bool m_inWorldWar = false;

    /// <summary>
    /// The field type name is used exactly as declared.
    /// </summary>
    private ExchangeCodrExtra m_cdkeyWin;

    private AchievementWinController m_achievementWin;
    private HerosWinController m_herosWin;
    // 背包
    private GameObject m_bagWin;

    /// <summary>
    /// Public like UIRoot, so these button objects are set in the Inspector rather than created
    /// here.
    /// </summary>
    public GameObject addCitizenButton;
    public GameObject addGemButton;

    private AllianceWinController m_allianceWin;
    private ProfileWinController m_profileWin;
    private SpecialDealWinController m_specialDealWin;
    private LeagueBonusWinController m_leagueBonusWin;
    private WonderReplaceWinController m_wonderReplaceWin;
    private RetrainArmyWinController m_retrainArmyWin;
    private LoadingGlobeWinController m_loadingGlobeWin;
    private AttackHistoryWinController m_attackHistoryWin;
    private AttackHistoryLoginWinController m_attackHistoryLoginWin;
    private ChatWinController m_chatWin;
    private FriendChatWinController m_friendChatWin;
    private ChatSettingWinController m_chatSettingWin;
    private SettingsWinController m_settingsWin;
    private LinkDeviceWinController m_linkDeviceWin;
    private AccountSyncWinController m_accountSyncWin;
    /// <summary>
    /// These three battle windows are held as plain GameObjects, so any component on them has to be
    /// looked up rather than reached through a typed field.
    /// </summary>
    private GameObject m_battleLaunchWin;
    private GameObject m_battleReplayWin;
    private GameObject m_battleResultWin;
    private BattleWinController m_battleWin;
    private ReplayHudController m_replayHud;
    private ReplayResultWinController m_replayResultWin;
    private CombatSelectWinController m_combatSelectWin;
    private CollectionsWinController m_collectionsWin;
    private MercWinController m_mercWin;//守军界面
    private CombatTestWinController m_combatTestWin;
    /// <summary>
    /// Has no initializer, so it takes the C# default of false, the same starting value as the
    /// explicitly initialized flags.
    /// </summary>
    private bool m_hasInitCombatTest;
    private CombatTestArmyConfigWinController m_combatTestArmyConfigWin;
    private CombatTestDeployTroopWinController m_combatTestDeployTroopWin;
    private UnitTestWinController m_unitTestWin;
    private GameObject m_creditsWin;
    private GameObject m_loginByEmail;
    private GameObject m_systemNotice;
    private GameObject m_activityWin;
    private GameObject m_blackMarketWin;
    private GameObject m_equmentWin;//装备制作界面
    private GameObject m_debugMessageWin;
    private GameObject m_debugTooltip;
    private DonateTroopsWinController m_donateTroopsWin;

    /// <summary>
    /// These three tutorial window objects are public, unlike the private window fields around
    /// them, so they can be assigned in the Inspector.
    /// </summary>
    public GameObject m_ftueHandWin;
    public GameObject m_ftueHandWinOnePoint;
    public GameObject m_ftueDeployHeroWin;

    private GameObject m_globalMessageWin;
    private GameObject m_ageUpWin;
    private HudWinController m_hudWin;
    private InfoWinController m_infoWin;
    private PlayerInfoWinController m_playerInfoWin;
    private InfoWinTradeItemController m_infoWinTradeItem;
    private LoadingWinController m_loadingWin;
    private LoadingSnakeController m_loadingSnakeWin;
    private LoadingWifiWinController m_loadWifiWin;
    private LibraryTreeWinController m_libraryWin;
    private LAYPWinController m_laypWin;
    private LeaderboardWinController m_leaderboardWin;
    /// <summary>
    /// Three separate map objects, one for each numeric suffix in their names.
    /// </summary>
    private GameObject m_worldWarMap24;
    private GameObject m_worldWarMap50;
    private GameObject m_worldWarMap100;
    private WorldWarWinController m_worldWarWin;
    /// <summary>
    /// The only public world-war reference; the other world-war controllers here are private.
    /// </summary>
    public WorldWarHudController m_worldWarHud;
    private WorldWarReportController m_worldWarReport;
    private WorldWarPostScreenController m_worldWarPostScreen;
    private WorldWarDonateTroopsWinController m_worldWarDonateTroopsWin;
    private WorldWarInfoController m_worldWarInfo;
    private BattlePrepWinController m_battlePrep;
    private WorldWarPlansWinController m_worldWarPlansWin;
    private WorldWarChooseParticipantsWinController m_worldWarChooseParticipants;
    private LevelUpWinController m_levelUpWin;
    private MarketWinController m_marketWin;
    private CrownPurchaseWinController m_purchaseCrownWin;
    private ResourcePurchaseWinController m_resourcePurchaseWin;
    private NationSelectWinController m_nationSelectWin;
    private NationInfoWinController m_nationInfoWin;
    private ClanInfoWinController m_clanInfoWin;
    /// <summary>
    /// Several popup fields share the PopupWinController type, so each popup variant keeps its own
    /// instance of the same component class.
    /// </summary>
    private PopupWinController m_okPurchaseWin;
    private PopupWinController m_okCancelWin;
    private PopupWinController m_okCloseWin;
    private PopupWinController m_confirmWin;
    private PopupWinController m_banWin;
    private ComingSoonAgeWinController m_comingSoonAgeWin;
    private PopupWinController m_nativeWin;
    private PopupWinController m_inputWin;
    private PopupWinController m_afkWin;
    private QuestWinController m_questWin;
    private ReplaysWinController m_replaysWin;
    private ResearchWinController m_researchWin;
    private ResearchCompleteWinController m_researchCompleteWin;
    private EventCompleteWinController m_eventCompleteWin;
    private GameObject m_customerSupportWin;
    private GameObject m_terminalWin;
    private EventWinController m_eventWin;
    private TollCollectorWinController m_tollCollectorWin;
    private TrainGeneralWinController m_trainGeneralWin;
    private TrainNavWinController m_trainNavWin;
    private TrainTroopsWinController m_trainTroopsWin;
    private TrainSpellsWinController m_trainSpellsWin;
    private UpgradeWinController m_upgradeWin;
    private UseWinController m_useWin;
    /// <summary>
    /// Six fields share TalkingHeadsController, one per layout variant named here.
    /// </summary>
    private TalkingHeadsController m_talkingHeadsWin;
    private TalkingHeadsController m_talkingHeadsFlipWin;
    private TalkingHeadsController m_genghisTalkingHeadsWin;
    private TalkingHeadsController m_genghisTalkingHeadsFlipWin;
    private TalkingHeadsController m_talkingHeadsHelmetWin;
    private TalkingHeadsController m_talkingHeadsHelmetFlipWin;
    private WorldEditorWinController m_worldEditorWin;
    private RandomLevelBuilder m_randomLevelBuilderWin;
    private GameObject m_wonderSelectWin;
    private MapEditorWinController m_mapEditorWin;
    private PickNameWinController m_pickNameWin;
    private VaultWinController m_vaultWin;
    private UIPrefabFactory m_uiPrefabs;
    private DeployTroopsWinController m_deployTroopsWinController;
    private SelectedTroopWinController m_selectedTroopsWinController;
    private RobotSelectionController m_RobotSelectionWin;
    private ObjectViewWinController m_objectViewWin;

    /// <summary>
    /// This flag and the six that follow all start false.
    /// </summary>
    private bool m_showAddButtons = false;

    private bool isChatShown = false;
    private bool isFriendChatShown = false;
    private bool isMarketShown = false;
    private bool isBlackMarketShow = false;
    private bool isActivityShow = false;
    private bool isSettingsShown = false;

    /// <summary>
    /// Unlike the lists above, this one has no initializer and stays null until it is assigned.
    /// Each element pairs a string with an int.
    /// </summary>
    private List<System.Collections.Generic.KeyValuePair<string, int>> m_tradeGoodMessageQueue;
    private bool m_tradeGoodMessagePlaying = false;

    /// <summary>
    /// Starts false and is separate from isMarketShown, so the two may differ.
    /// </summary>
    private bool m_hasMarketWinBeenOpened = false;
}
