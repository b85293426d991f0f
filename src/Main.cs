using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

public partial class Main : MonoBehaviour
{
    public float positionRateX = 0.8f, positionRateY = 0.4f;
    public Vector3 effectEndPosDelta;
    public AssetQuality testQuality = AssetQuality.SD;
    /// <summary>
    /// Zero until something assigns it.
    /// </summary>
    public int COR_NUM = 0;

    public bool isOpenLocalData = false; //是否开启本地配置数据（开发模式下）
    public const string ASIA_QA_URL = "http://203.0.113.1";
    public const string ASIA_WW_URL = "http://203.0.113.2";
    /// <summary>
    /// The value is in seconds: 600 is 10 minutes.
    /// </summary>
    public static double ACTIVE_HEARTBEAT_TIME = 600.0;
    public AoeManager aoeManager;
    public static string APP_STORE = "google";
    public AssetQuality AssetBundleQuality = AssetQuality.SD;
    public AssetSource AssetBundleSource = AssetSource.Uknown;
    /// <summary>
    /// This sentinel string marks that the server has not yet supplied an asset hash, so compare
    /// against it rather than testing for empty.
    /// </summary>
    public string AssetHashFromServer = "noAssetHashFromServerSet";
    public static double ATTACK_WAIT_TIME = 15;
    public BattleCoroutines battleCoroutines;
    public BattleMgr battleMgr;
    public GameObject bg_container;
    [SerializeField]
    private AudioClip elreVelJingle;
    public GameObject blackout;
    public BuildVersion buildVersion;
    public CampaignMgr campaignMgr;
    public static string CFG_HASH;
    public CitizenManager citizenManager;
    /// <summary>
    /// These strings must match the layer names set in the Unity project exactly, including case
    /// and spaces, or the layer lookup finds nothing.
    /// </summary>
    public static string COLLISION_LAYER_BUILDINGS = "Buildings";
    public static string COLLISION_LAYER_GROUND = "Ground";
    public static string COLLISION_LAYER_IGNORE_RAYCAST = "Ignore Raycast";
    public static string COLLISION_LAYER_NO_TROOPS_ZONE = "NotTargetable";
    public static string COLLISION_LAYER_PLAY_AREA = "PlayArea";
    public static string COLLISION_LAYER_SPAWN_AREA = "SpawnArea";
    public static string COLLISION_LAYER_UNITS = "Units";
    public static string COLLISION_UI_PREFABS = "UIPrefabs";
    private bool controllerPrefabsReady;
    /// <summary>
    /// Static, so counts survive scene reloads and are shared by every Main instance until they are
    /// cleared explicitly.
    /// </summary>
    public static Dictionary<TagEnum, int> countPerType = new Dictionary<TagEnum, int>();
    private static string currentExperimentHash = string.Empty;
    /// <summary>
    /// -1 means no load sequence has started yet.
    /// </summary>
    private int currentLoadSequence = -1;
    private double currentLoadTimeStart;
    private string currentLoadTimeStat = string.Empty;
    public DataVersion dataVersion;
    public Texture debugErrorTex;
    public GameObject debugFPS;
    public Texture debugWarningTex;
    private bool devLoginMode;
    public bool DisableAssetBundles;
    private bool disabledCullingMask;
    public bool DisableLocalArt;
    public bool disableXMLConfigDownload;
    [SerializeField]
    private AudioClip dominationsJingle;
    public static string DOWNLOADED_FILES_SUBDIR = GameConstants.CACHE_BUNDLES_STORAGE_SUB_DIR;
    public static List<EntityController> EmptyControllerList = new List<EntityController>();
    public bool EnableExperiments;
    /// <summary>
    /// The epoch is 1900, not the Unix 1970, so offsets counted from this value differ from Unix
    /// timestamps by 70 years. The DateTime kind is left unspecified.
    /// </summary>
    public static DateTime epochStart = new DateTime(1900, 1, 1, 0, 0, 0);
    public FlavorTextMgr flavorText;
    public UIFont font;
    public bool ForceDisableAudio;
    public static bool forceLevelZeroToOneOnSave;
    public bool forceLogin;
    public bool ForceSDReplacementTextures;
    private static FuzzedLong fuzzedServerTime;
    public static GameConfig gameConfig;
    public int gemModifier;
    public static bool godMode;
    public bool gridDebug;
    public Texture hardSplash;
    public bool hasBeenDebugInterrupted;
    public HealthBarMgr healthBarMgr;
    private List<string> homeObjectCache = new List<string>();
    private bool initAssetsComplete;
    private bool initAutoLoginDetectComplete;
    private bool initChatComplete;
    public bool initConfigsComplete;
    public InitCoroutines initCoroutines;
    public bool initialAutoLoginComplete;
    public bool initLocComplete;
    public bool initOneComplete;
    public bool initPlayerComplete;
    public bool initPurchasingComplete;
    private bool initSimulationComplete;
    private bool initWinMgrComplete;
    /// <summary>
    /// Static lock object. Every instance and thread that reports persistence errors must lock on
    /// this same object for the exclusion to hold.
    /// </summary>
    public static object inPersistenceErrorLock = new object();
    /// <summary>
    /// 16 bytes is the length of an MD5 digest, which matches the m_md5 hasher declared below.
    /// </summary>
    public byte[] integrityValue = new byte[16];
    public bool isInDebugInterrupt;
    private bool isInLoginKeep;
    private bool isMaintenanceViewDisplayed;
    public bool isWaitingTerminalCommand;
    private AudioSource jingleAudioSource;
    public bool loadDevStartingMap = false;
    private static double localTimeAtLogin;
    private static int loginTimeElapsedTime;
    private float m_assetBundleDownloadingBufferTimeLeft;
    /// <summary>
    /// Starts true so the filtered attack and defense lists get built on first use instead of being
    /// read empty.
    /// </summary>
    private bool m_attackHistoryDirty = true;
    private bool m_byPassBattleConsumptionHistory;
    private CameraHelper m_cameraInputHandler;
    public bool m_configLoaded;
    public bool m_configsHaveBeenInitOnce;
    private int m_csLoginPlayerId;
    private Action m_csLoginPostLoginFunc;
    private BattleConfig m_currentBattleConfig;
    private GamePlayState m_currentPlayState = GamePlayState.Init;
    private ISequence m_currentSequence;
    private bool m_debugSavePlayerState;
    /// <summary>
    /// Counts nested deferral requests; a save should only happen once the count drops back to
    /// zero.
    /// </summary>
    private int m_deferSavePlayerStateCount;
    private List<Bounds> m_delayedNavGridUpdates = new List<Bounds>();
    private Action m_devLoginPostLoginFunc;
    private bool m_dirty;
    private bool m_doDeferSavePlayerState;
    private Dictionary<int, EntityController> m_entitiesByUniqueId = new Dictionary<int, EntityController>();
    private HashSet<EntityController> m_entitiesInSimulation = new HashSet<EntityController>();
    private Queue<EntityController> m_entitiesToAddQueue = new Queue<EntityController>();
    private List<EntityController> m_entitiesToRemove = new List<EntityController>();
    [SerializeField]
    private string m_experimentId = string.Empty;
    private List<AttackHistoryData> m_filteredAttackHistory = new List<AttackHistoryData>();
    private List<AttackHistoryData> m_filteredDefenseHistory = new List<AttackHistoryData>();
    private int m_fixedUpdateCount;
    private bool m_hasQueuedSpellCast;
    private bool m_inAssetBundleDownloadingBufferTime;
    private IEnumerator m_initOtherGameSystemsOnSoftReset;
    private bool m_initOtherGameSystemsOnSoftResetRunnning;
    private bool m_initOtherGameSystemsRunning;
    private bool m_initWinControllerPrefabsRunning;
    private bool m_initWinMgrRunning;
    [SerializeField]
    private GameInputArbitrator m_inputArbitrator = new GameInputArbitrator();
    private static Main m_instance;
    private bool m_isCameraPaused;
    private bool m_isPlayerLoaded;
    private bool m_isRestarting;
    private bool m_languageChange;
    private float m_lastHarvestTime;
    private float m_lastIdleCheckTime;
    private string m_lastLeagueSpriteName = string.Empty;
    public MD5 m_md5;
    private static bool m_needsMeshRebuild;
    private bool m_needsNationDisplayRefresh;
    private bool m_needToForceUpdate;
    private static List<EntityController> m_onHarvestSaveObjects = new List<EntityController>();
    private Action m_OnReplayComplete;
    private List<EntityController> m_onSoftResetCallbackList = new List<EntityController>();
    private double m_pauseStartTime;
    public PurchaseMgr m_purchaseMgr;
    private SpellMgr.CastSpellConfig m_queuedSpellToCast;
    private Replay m_replay;
    private bool m_restartFlag;
    /// <summary>
    /// The array has no initial length, so it stays null until something allocates it, and indexing
    /// before then throws.
    /// </summary>
    public bool[] m_saveBlobsDirty;
    private bool m_saveCampaignDataFlag;
    private bool m_saveObjectsFlag;
    private bool m_savePlayerModelFlag;
    private bool m_scheduledPlayerLevelUpRewards;
    private ServerNXMREST m_server;
    private bool m_softReset;
    private int m_specificAge;
    private string m_specificNation;
    private GameObject m_splashSprite;
    private UITexture m_splashTexture;
    private TweenAlpha m_splashTween;
    private static double m_timeSinceReplay;
    private bool m_triggerApplicationResumeLogic;
    private List<TroopRequest> m_troopRequests = new List<TroopRequest>();
    private string m_uniqueDeviceId;
    private HashSet<EntityController> m_updateEntityQueue = new HashSet<EntityController>();
    public World m_world;
    private WWCameraHelper m_wwCameraInputHandler;
    public static FuzzingCoefficients mainCoefficients;
    public static HashSet<string> maxConversions = new HashSet<string>();
    public MerchantMgr merchantMgr;
    public MiscMessageMgr miscMessagesMgr;
    public bool mobileDebug;
    public bool newPlayer;
    public string notificationId;
    public string notificationMessage;
    public string notificationRecipientId;
    public GameObject noTroopsZoneManager;
    public bool NukeAssetBundles;

    /// <summary>
    /// Each URL is kept as raw bytes decoded from Base64 once, when the type is first initialised.
    /// A malformed literal throws there and makes the whole Main type unusable. Callers must turn
    /// the bytes back into a string with a text encoding before use.
    /// </summary>
    public static readonly byte[] TELRILIO_3030BASE_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    public static readonly byte[] TELRILIO_BASE_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_LIVE_CHAT_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");

    public static readonly byte[] TELRILIO_STAGE_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    public static readonly byte[] TELRILIO_QA_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    public static readonly byte[] TELRILIO_QA_PROD_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");

    private static readonly byte[] TELRILIO_ANDY_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_DAMON_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_JUDAH_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_SCOTT_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_STEVE_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_TAG_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_TAG_NEW_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_VINH_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_WALLACE_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_WW_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_ZACK_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private const string NX_DEV_ASIA_URL = "http://203.0.113.3";


    public static readonly byte[] TELRILIO_QA2_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private static readonly byte[] TELRILIO_QA2_CHAT_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");



    /// <summary>
    /// Placeholder text stays in place until a real build hash is assigned at runtime.
    /// </summary>
    private string TELRILIO_BUILD_HASH = "BUILD_HASH_NOT_SET";
    private const string TELRILIO_APP_VERSION = "1";
    private const string TELRILIO_CONFIG_VERSION = "2";
    private const string TELRILIO_EVENTSYS_URL = "http://203.0.113.4";
    private const string TELRILIO_GAME_NAME_CALLALIO = "callalio";
    /// <summary>
    /// These are also Base64-decoded at type initialisation, so the same failure rule as the URL
    /// bytes above applies.
    /// </summary>
    public static readonly byte[] TELRILIO_ERIC_SERVER = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    public static readonly byte[] TELRILIO_LIVE_SERVER = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    private const int TELRILIO_SERVER_VERSION = 2;

    public static readonly byte[] S3_CONFIG_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");

    public static readonly byte[] WW_BASE_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    public static readonly byte[] WW_DEV_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");
    public static readonly byte[] WW_QA_URL = Convert.FromBase64String("aHR0cDovLzIwMy4wLjExMy41Lw==");


    public bool pathDebug;
    /// <summary>
    /// 300 seconds is 5 minutes, versus 15 for ATTACK_WAIT_TIME and 5 for SHORT_ATTACK_WAIT_TIME.
    /// </summary>
    public static double PENDING_ATTACK_WAIT_TIME = 300;
    public static string PROFILE_DEVICE_STRING;
    public Player player;
    public PlayerModel pm;
    public bool PostFTUEAssetsRequired;
    private int previousCullingMask;
    public PlayerStatusModel psm;
    public DateTime qstart;
    public ReplayTester replayTester;
    public bool runInBackground;

    public const string S3_BUCKET = "valdara-general";
    public const string S3_FOLDER = "configs";
    public const string SAVE_CONFIG_NAME = "xmlConfig.xml";
    /// <summary>
    /// The float literal is widened to double, so the cooldown is exactly 4 seconds.
    /// </summary>
    public static double SAVE_COOLDOWN = 4f;
    public static double SHORT_ATTACK_WAIT_TIME = 5;
    public bool SoftResetOnResume;
    public Texture softSplash;
    private bool SplunkConfigSetting;
    public static StringBuilder stringBuilder;
    private bool stuffNeedsHomeReady;
    public TagQuery tagQuery;
    public TerminalHelper terminalHelper;
    public static Dictionary<TagEnum, int> ticksPerType = new Dictionary<TagEnum, int>();
    public Dictionary<TagEnum, int> heroExperienceDic = new Dictionary<TagEnum, int>();
    public static CALLALIOStopWatch tickSW = new CALLALIOStopWatch();
    public GameObject tilesets;
    private static bool timeCheatingDetected;
    public bool TimeCheatProtection;
    /// <summary>
    /// Guards timeOffset and the related static time fields; reads and writes should hold it.
    /// </summary>
    private static object TimeLock = new object();
    /// <summary>
    /// 0.0 means no correction is applied to local time until an offset is computed.
    /// </summary>
    private static double timeOffset = 0.0;
    public tk2DAnimMgr tk2DSpriteAnimMgr;
    private bool trackingPvpLoadTime;
    public TroopMgr troopMgr;
    public GameObject uiCamera;
    public GameObject uiRoot;
    private int userId;
    private const int FAKE_RANDOM = 123456789;
    /// <summary>
    /// One fixed tick lasts 0.13 s, about 7.7 ticks per second. Durations counted in ticks scale
    /// with this value.
    /// </summary>
    public const float FIXED_UPDATE_TIME = 0.13f;
    public static double WORLD_WAR_HEARTBEAT_TIME = 600.0;
    public GameObject worldBody;
    public Vector3 worldOffset;
    public WorldWarMgr worldWarMgr;
    public GameObject wwCamera;
    private const uint XOR1 = 3933639100u;
    private const uint XOR2 = 844413932u;
    /// <summary>
    /// This is a numeric layer index and is independent of the named collision layers above.
    /// </summary>
    public const int OBJECTS_LAYER = 18;
    public const int PATHFINDING_GRID_SIZE = 60;
    private const int TELRILIO_3030DATA_VERSION = 89;
    public const float RANGE_RADIUS_GRAPHIC = 3.5f;
    public const float SPACINGFACTOR = 2f;
    /// <summary>
    /// 28800 seconds is 8 × 3600, a fixed 8-hour shift applied in seconds, not milliseconds.
    /// </summary>
    public const int TIME_DIFFERENT = 28800; // 8h
    /// <summary>
    /// Depth values are only meaningful relative to each other. Changing one moves that layer past
    /// its neighbours. For example, terrain at 820 sits between background at 840 and outer world
    /// at 800, and the air layer at -40 sits between particles at 0 and global messages at -80.
    /// </summary>
    public const float Z_AIR_OBJECT_LAYER = -40f;
    public const float Z_AIR_SHADOW_LAYER = 200f;
    public const float Z_BACKGROUNDLAYER = 840f;
    public const float Z_BUBBLE_TEXT_LAYER = 100f;
    public const float Z_BUILDING_SPLAT_LAYER = 760f;
    public const float Z_DECORATION_SPLAT_LAYER = 780f;
    public const float Z_DUST_LAYER = 440f;
    public const float Z_FOOTPRINT_LAYER = 460f;
    public const float Z_FOREST_LAYER = 400f;
    public const float Z_GLOBAL_MESSAGE_LAYER = -80f;
    public const float Z_NO_TROOPS_ZONE_LAYER = 600f;
    public const float Z_OBJECT_ADDON01_LAYER = 370f;
    public const float Z_OBJECT_ADDON02_LAYER = 330f;
    /// <summary>
    /// This shares 400 with Z_FOREST_LAYER, so the two layers do not order against each other by
    /// depth alone.
    /// </summary>
    public const float Z_OBJECT_LAYER = 400f;
    public const float Z_OBJECT_SPLAT_LAYER = 520f;
    public const float Z_OBJECT_SUB1_LAYER = 420f;
    public const float Z_OUTERWORLD_LAYER = 800f;
    public const float Z_PARTICLES_LAYER = 0f;
    public const float Z_PROJECTILES_LAYER = 300f;
    public const float Z_SHADOW_LAYER = 450f;
    public const float Z_TERRAIN_LAYER = 820f;
    public const float Z_TOP_SPLAT_LAYER = 500f;

    public Dictionary<COST_TYPE, bool> m_activityNotify = new Dictionary<COST_TYPE, bool>();
    private int totleFrequency;

    private bool m_boundAccount;
    private string m_currentAccount;
    private bool m_firstLoaded;


    public LayoutType m_type = LayoutType.random;
    private int currentPingCount;
    /// <summary>
    /// Upper bound on ping attempts tracked by currentPingCount.
    /// </summary>
    private static readonly int maxPingCount = 10;
    public System.Action UpdateResourcesChange;

    public string noticeTitle = "";

    //本地存储路径
    public static readonly string MAIL_HISTORY;
    public static readonly string MAIL_CURRENT;

    public static Dictionary<string, FileHash> fileHashConfig;

    public Action<bool> BoundAccountEvents;
    public Action<string> CurrentAccountEvents;

    private int unzipOver = 0;
    /// <summary>
    /// Zero until a login sets it.
    /// </summary>
    public static long serverTimeAtLogin = 0;

#if KEPT_OUT
    /// <summary>
    /// Members take the implicit values 0 to 9 in declaration order. Inserting or reordering them
    /// changes the numbers of every later member wherever tabs are stored or compared as ints.
    /// UUDEFINE is 0 and is the default before a tab is chosen.
    /// </summary>
    public enum MarketTabType { UUDEFINE, AnotherOne, UserTab, DailyDeal, UGMOffer, BuyResource, BuyDiamond, ResourceExchange, BuyDarkElixir, Pack, }
#endif

    /// <summary>
    /// Starts at None, meaning no tab is selected yet.
    /// </summary>
    public MarketTabType m_tabType = MarketTabType.None;

}
