/*
 * Keeps the game's settings as public static fields and numeric lookup tables, both filled from
 * one config section by Init. For each child, Init maps the config key through s_fieldNames and
 * looks for a writable public static field of that name by reflection. If it finds one, it stores
 * the text as converted by ReadValue; otherwise the key becomes a SortedList table in s_tables
 * under its original name. The accessor methods read those tables through Lookup, a step lookup
 * that returns the entry at the greatest key not above the argument. Fields the config never names
 * keep their initialisers, and the run-time flags are read and written directly by the rest of the
 * game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's tunables and run-time flags. Init fills the tunables from the config's globalVars
/// section; the flags are set and read by the game while it runs.
/// </summary>
public static class GlobalVars
{
    /// <summary>
    /// Because it is const, Init can't set it: a config child with this key is stored as a table
    /// instead.
    /// </summary>
    public const int DEVICE_STATE_PERF_AWAKE = 2;

    // World and layout
    public static int WorldWidth = Main.PATHFINDING_GRID_SIZE;
    /// <summary>
    /// Both sides default to the pathfinding grid size, so the world is square unless the config
    /// overrides one of them.
    /// </summary>
    public static int WorldHeight = Main.PATHFINDING_GRID_SIZE;
    /// <summary>
    /// Also the fallback of GetMaximumAllowedAge, read at call time, so a config value here changes
    /// that fallback too.
    /// </summary>
    public static int NUM_AGES = 10;
    public static int numLayouts = 1;
    public static int numWorldWarLayouts = 1;
    /// <summary>
    /// Fields like this one with no initialiser hold their type's default (0, false or null) until
    /// the config or the game sets them; Init never resets a field the config leaves out.
    /// </summary>
    public static int currentLayout;
    public static int currentWorldWarLayout;
    public static bool useWorldWarLayout;
    public static int BASE_MOVE_COST;
    public static int InitSpeed = 10;
    public static int initCounter;
    public static int MAX_PATHING_REQUESTS_PER_FRAME;
    public static int maxHouse;
    public static int emissaryCounter;

    // Camera and input
    public static float CAMERA_DEFAULT_ZOOM;
    public static float CAMERA_HARD_CLOSE_ZOOM;
    public static float CAMERA_HARD_FAR_ZOOM;
    public static float CAMERA_SOFT_CLOSE_ZOOM;
    public static float CAMERA_SOFT_FAR_ZOOM;
    public static float CAMERA_MAX_PAN_X;
    public static float CAMERA_MAX_PAN_Y;
    public static float CAMERA_ZOOM_ADVANCE_SPEED;
    public static float CAMERA_ZOOM_RETREAT_SPEED;
    public static float IMMUTABLE_CAMERA_DAMPENING_FACTOR;
    public static float MUTABLE_CAMERA_DAMPENING_FACTOR;
    public static float WW_CAMERA_LOD_START;
    public static float WW_CAMERA_LOD_FINISH;
    public static float WW_CAMERA_MAX_PAN_X;
    public static float WW_CAMERA_MAX_PAN_Y;
    public static float WW_CAMERA_MAX_ZOOM_IN;
    public static float WW_CAMERA_MAX_ZOOM_OUT;
    public static float TouchPadding;
    public static float TouchCornerRadius;
    public static double DOUBLE_TAP_TIME;
    public static bool inputEnabled;
    public static double lastInputTime;
    public static double IDLE_TIMEOUT;
    public static float IDLE_CHECK_HEARTBEAT_SECONDS;
    public static bool IsIdleTimerEnabled;
    public static bool ForceDisableIdle;
    public static bool isPossiblyIdle;
    public static bool isPossiblyAFK;
    public static long AFK_TIME_MILLIS;
    public static bool SoftResetImmediately;
    public static int PauseTimeForReset;

    // Troop camps
    public static Vector3 TROOP_CAMP_OFFSET;
    public static float TROOP_CAMP_COLUMN_CUSHION;
    public static float TROOP_CAMP_ROW_CUSHION;
    /// <summary>
    /// The config key TROOP_CAMP_COLUMNS_PER_ROW lands here through s_fieldNames, and the value is
    /// 3 when the config omits it; the air and oil barracks fields below map the same way.
    /// </summary>
    public static int TROOP_CAMP_MAX_COLUMNS_PER_ROW = 3;
    public static Vector3 AIR_BARRACKS_OFFSET;
    public static float AIR_BARRACKS_COLUMN_CUSHION;
    public static float AIR_BARRACKS_ROW_CUSHION;
    public static int AIR_BARRACKS_MAX_COLUMNS_PER_ROW = 3;
    public static Vector3 OIL_BARRACKS_OFFSET;
    public static float OIL_BARRACKS_COLUMN_CUSHION;
    public static float OIL_BARRACKS_ROW_CUSHION;
    public static int OIL_BARRACKS_MAX_COLUMNS_PER_ROW = 3;

    // Colours
    public static Color GoodGuyColor = new Color(0f, 0f, 1f, 1f);
    public static Color BadGuyColor = new Color(1f, 0f, 0f, 1f);
    /// <summary>
    /// Unlike its neighbours it has no initialiser, so until the config sets it the colour is all
    /// zeros, alpha included.
    /// </summary>
    public static Color NeutralColor;
    public static Color WorldWarGoodGuyColor = new Color(0f, 0f, 1f, 1f);
    public static Color WorldWarBadGuyColor = new Color(1f, 0f, 0f, 1f);
    public static Color WorldWarNeutralColor = new Color(1f, 1f, 1f, 1f);
    public static Color WorldWarPlayerColor = new Color(0f, 1f, 0f, 1f);

    // Battle
    public static int BATTLE_DURATION;
    public static float POST_BATTLE_DURATION;
    public static float TIME_UNTIL_TROOPS_SALUTE;
    public static float QUICK_VICTORY_TIME;
    /// <summary>
    /// Set from the config key SEARCH_TIME, renamed through s_fieldNames.
    /// </summary>
    public static int MAX_SEARCH_TIME;
    /// <summary>
    /// Both are plain settings that the config can override independently; by default the index is
    /// one below the star count.
    /// </summary>
    public static int MAX_VICTORY_STARS = 5;
    public static int MAX_STAR_INDEX = 4;
    public static float MAX_SPEEDUP_SCALE;
    public static float ATTACK_RANGE_PADDING = 1f;
    public static float RANGE_SCAN_COEFFICIENT = 1f;
    public static float TROOP_OVERKILL_COEFFICIENT;
    public static float TROOP_SPREAD;
    public static float ARROW_MOVE_SPEED;
    public static int blessingDamageThreshold;
    public static int PLAYER_STARTING_TROPHIES;
    public static int matchmakingLowerStep;
    public static int matchmakingUpperStep;
    public static bool matchmakingUnavailable;
    public static TagEnum nextMatchCostKey;
    public static float RESOURCE_GENERATOR_LOOT_PROTECTION;
    public static float trade_good_loot_protection;
    public static bool STOREHOUSE_ENABLED;
    public static bool FIGHT_SPEEDUP_ENABLED;
    public static bool isFightFastEnabled;
    public static bool EnableReplayPause;
    public static bool combatDebug;
    public static bool artVideoMode;
    public static bool ENABLE_TARGET_SELECTOR_NULL_CHECK_FAIL;
    /// <summary>
    /// Tag lists like this one are read from comma-separated text; blank items are dropped and each
    /// name goes through Tag.GetTagFromString.
    /// </summary>
    public static List<TagEnum> extraBonus = new List<TagEnum>();
    public static List<TagEnum> troopAttackBlessingBuffs = new List<TagEnum>();
    public static int peaceTreatyCancelBonusMax;
    public static bool inFindingNextMatch;
    public static bool inStartPlayerAttack;
    public static bool noOpponentFound;
    public static bool isInBattle;
    public static bool isInBattleCompletion;
    public static bool isBattleAccelerate;
    public static bool isDoingCombatTest;
    public static bool isInRobertAttackMode;
    public static bool isUnderAttack;
    public static bool isWaitingForAttackToComplete;
    public static bool returningFromBattle;
    public static bool jalrerexPlayer;
    public static int jalrerexPlayerID;
    /// <summary>
    /// One of the few flags that starts true; a config value other than 1 or true in any case turns
    /// it off.
    /// </summary>
    public static bool gameLogicSwitchOn = true;

    // Replays
    public static bool isInReplayInitialization;
    public static bool isInReplayPausedState;
    public static bool isInReplayTestMode;
    public static bool isInStreamingReplayMode;

    // Troops, generals and heroes
    public static int MercArmyBlockSize = 10;
    /// <summary>
    /// Set from the config key TROOP_DONATIONS.
    /// </summary>
    public static int MAX_TROOP_DONATIONS;
    public static List<TagEnum> DonatableTroops = new List<TagEnum>();
    public static List<TagEnum> DonatableTroopsWW = new List<TagEnum>();
    public static int troopRequestCooldown;
    public static double FTUETrainTime;
    public static bool EnableRetrainWin;
    public static bool TrainNavSlide;
    public static bool GeneralsRequireTraining;
    public static double generalCooldownOffense;
    public static double generalCooldownDefense;
    public static List<TagEnum> generalTypes = new List<TagEnum>();
    public static List<TagEnum> availableHeros = new List<TagEnum>();
    public static List<TagEnum> availableExperenceBooks = new List<TagEnum>();
    public static List<TagEnum> deployAttackBuild = new List<TagEnum>();
    public static List<TagEnum> deployDefenceBuild = new List<TagEnum>();

    // Economy and buildings
    public static int STARTING_GEMS;
    public static int SHIPMENT_RANDOMNESS;
    public static double FREE_TIME;
    public static double FREE_CANCEL_BUFFER;
    public static double ReminderTime;
    public static int RoadNetworkBonus;
    public static int RoadNetworkHealthBonus;
    public static TagEnum TrapRearmCostKey;
    public static double WONDER_BONUS_PROCESS_TIME;
    public static TagEnum WONDER_REPLACE_COST_TYPE;
    public static double EVENT_BONUS_PROCESS_TIME;
    public static double EVENT_GENERAL_COLLECT_PROCESS_TIME;
    public static double EVENT_PRESENTS_COLLECT_PROCESS_TIME;
    public static int NATION_CHANGE_AGE;
    public static int NATION_CHANGE_CITIZENS_USED;
    public static TagEnum NATION_CHANGE_COST_TYPE;
    public static float harvest_icon_storage_threshold;
    public static float harvest_icon_time_threshold;
    public static float harvest_icon_min_cap_threshold;
    public static float ON_HARVEST_SAVE_COOLDOWN;
    public static float FTUEHuntTime;
    public static float FtueAnimalsHunterTime;
    public static float FtueFruitGatherTime;
    public static float FtueGoldMineGatherTime;
    public static bool isPurchasingBuilding;
    public static bool isToggleDeleteOn;
    public static bool ResourcePurchaseActive;
    public static bool purchasingUnavailable;
    public static bool isShowTestMarket;
    public static Dictionary<string, int> buyState = new Dictionary<string, int>();
    public static float resorcePercent;
    public static int activityId;
    public static bool timeWarpMode;
    public static bool validate_building_counts;
    public static bool repair_building_counts;
    public static bool ValidatePersistentXP;
    public static bool recover_broken_ftue;
    public static List<TagEnum> player_info_army = new List<TagEnum>();
    public static List<TagEnum> player_info_defense = new List<TagEnum>();
    public static List<TagEnum> player_info_economy = new List<TagEnum>();
    public static double summonCoolTime;
    public static string summonCurrentState;
    public static string summonNextState = "";

    // Quests, events and leagues
    public static double EasyTimedQuestCooldown;
    public static double MediumTimedQuestCooldown;
    public static double HardTimedQuestCooldown;
    public static bool timedQuestsOnly;
    public static bool EventSystemEnabled;
    /// <summary>
    /// Read as text, so a config value replaces the initial "0" unchanged.
    /// </summary>
    public static string EventSystemHash = "0";
    public static string EventDetailHash = "0";
    public static int EventTierUpdate;
    public static bool BlessingEventActive;
    public static bool CTW_EVENTS_ENABLED;
    public static bool CTW_EVENT_ACTIVE;
    public static int CTW_EVENT_ID;
    public static bool LEAGUES_ENABLED;
    public static bool LeagueDebug;
    public static double LeagueBoatSpawnTime;
    /// <summary>
    /// Vector3 settings are read as x,y,z; missing parts are 0 and a fourth part is parsed but
    /// dropped, so 4,2 gives (4, 2, 0).
    /// </summary>
    public static Vector3 LeagueBoatStartingLoc;
    public static Vector3 LeagueBoatTargetLoc;
    public static Vector3 LeagueBoatEndingLoc;
    public static Vector3 LeagueDockLoc;
    public static float LeagueBoatZLayer;
    public static int LeagueNumRewards;

    // Alliance and chat
    public static int AllianceMemberCap;
    public static int SuggestedAllianceMemberCutoff;
    public static double AllianceSpeedUpPercentage;
    public static int CreateAllianceCost;
    public static int MaxRatingReq;
    public static int createdAlliance;
    public static float CHAT_HEARTBEAT;
    public static int OldestChatMessageCheck;
    public static bool UnlockLanguages;
    public static bool UnlockAsianLanguages;
    /// <summary>
    /// Built from the child's config entries, one key-value pair each, with the child's value
    /// attribute unused; it stays null until Init meets this key.
    /// </summary>
    public static Dictionary<string, string> FontReplacements;

    // World war
    public static bool worldWarEnabled;
    public static bool worldWarMode;
    public static bool worldWarPlansEnabled;
    public static bool worldWarReplaysEnabled;
    public static bool ForceWorldWarReplay;

    // Player, account and support
    public static int PICKNAME_COST;
    public static double PICKNAME_COOLDOWN;
    public static double DeviceLinkCodeLife;
    /// <summary>
    /// Set from the config key GameName.
    /// </summary>
    public static string Gamename;
    public static string CSEmail;
    public static string FeedbackEmail;
    public static int FAQCount;
    public static int FAQDeviceCount;
    public static string ServicerQQ;
    public static string url_app_android;
    public static string url_app_ios;
    public static bool cdkUI;
    public static bool hint;
    public static bool government;
    public static bool newUser;
    public static int version;
    public static string loginUrl;
    public static long firstConnectedLoginTime;
    public static double maxWaitSdkCallBackTime;
    public static int EnterGameTime;
    public static LocalStatistics localStatisticser;
    public static double OFFLINE_TIMEOUT;
    public static bool ENABLE_GAME_REVIEW_RATING_PROMPT;
    public static bool ENABLE_GAME_REVIEW_RATING_RE_PROMPT;

    // Game state
    public static bool isSceneReady;
    public static bool isLoadingPlayer;
    public static bool isLoadingFromFile;
    public static bool isInWorldInitialization;
    public static bool isWorldFinishedPopulating;
    public static bool isResetting;
    public static bool isInSoftReset;
    public static bool isWakingUp;
    public static bool isReconnected;
    public static bool isInRequiresAppUpdate;
    public static bool isInAssetBundleFailure;
    public static bool inMapEditorMode;
    public static bool inUnitTestMode;
    public static bool openWindows;
    public static bool hasShownNetworkErrorPopup;
    public static bool IsMessageInQueue;
    public static bool forceLowMemoryModeOnSoftReset;
    public static int requiredConfigFileVersion;
    public static int requiredAssetBundlesMajorVersion;
    public static int deviceState;
    public static string MAP_EDIT_KEY = "map_edit";

    // Persistence checks
    public static bool inPersistenceError;
    public static string lastPersistenceErrorJsonString;
    public static bool BattleTimePersistenceError;
    public static bool OnTroopDeployedPersistenceError;
    public static bool TroopPersistenceError;
    public static bool TrayPersistenceError;
    public static bool BlessingAmountPersistenceError;
    public static int BlessingAmountPersistenceErrorThreshold;
    public static bool TechBlessingAmountPersistenceError;
    public static int TechBlessingAmountPersistenceErrorThreshold;
    public static bool TechDamagePersistenceError;
    public static int TechDamagePersistenceErrorThreshold;

    // Build, logging and analytics
    public static bool isShipBuild;
    public static bool isAutomatedBuild;
    public static bool showBuildInfo;
    /// <summary>
    /// Parsed by enum name, ignoring case; an unknown name makes Enum.Parse throw.
    /// </summary>
    public static DBG.LogSeverity LOG_CHANNEL_STARTUP;
    public static bool WriteToSplunk;
    public static bool SPLUNK_RETRY_LOGS;
    public static bool sendLogInstantly;
    public static bool FRUIT_TREE_VERTEX_BREAK;
    /// <summary>
    /// The four analytics addresses start as empty strings rather than null.
    /// </summary>
    public static string DEV_ANALYTICS_URL = string.Empty;
    public static string QA_ANALYTICS_URL = string.Empty;
    public static string FFBETA_ANALYTICS_URL = string.Empty;
    public static string LIVE_ANALYTICS_URL = string.Empty;

    // Network
    public static float DEFAULT_SERVER_CONNECT_TIMEOUT_TIME = 10f;
    /// <summary>
    /// Timeouts with initialisers keep these defaults unless the config names them.
    /// </summary>
    public static float MINOR_REQUEST_TIMEOUT_TIME = 15f;
    public static float STANDARD_REQUEST_TIMEOUT_TIME = 30f;
    public static float LARGE_REQUEST_TIMEOUT_TIME = 60f;
    public static int MINOR_REQUEST_RETRIES;
    public static float REQUEST_RETRY_TIME;
    public static int ServerTimeoutTimeSeconds;
    public static int ServerReturnValidationTimeoutMinutes;
    public static float TIME_BEHIND_FOR_NOTICE;
    public static float TIME_BEHIND_FOR_ERROR;
    public static float TIME_BEHIND_FOR_BATTLE_ERROR;
    public static double AVG_LATENCY_COEFFICIENT;
    public static bool Network_CompressOnLowCPU;
    public static int Network_MinPOSTDataCompressionSize;
    public static int Network_MaxPOSTDataCompressionSize;
    public static int Network_LowCPUMinPOSTDataCompressionSize;
    public static int Network_LowCPUMaxPOSTDataCompressionSize;

    // Asset bundles and loading
    public static string ASSET_BUNDLE_INDEX_HASH_IPHONE;
    public static string ASSET_BUNDLE_INDEX_HASH_ANDROID_ETC;
    public static string ASSET_BUNDLE_INDEX_HASH_ANDROID_PVRTC;
    public static string ASSET_BUNDLE_INDEX_HASH_ANDROID_ATC;
    public static string ASSET_BUNDLE_INDEX_HASH_ANDROID_DXT;
    public static string ASSET_BUNDLE_INDEX_HASH_WEBPLAYER;
    /// <summary>
    /// Read as comma-separated names, each trimmed, with empty items skipped.
    /// </summary>
    public static List<string> StarterAssetBundles = new List<string>();
    public static string StarterAssetBundlesFileRealName;
    public static bool Install_ShouldPreloadBundles;
    public static bool Install_ShouldSDPreloadBundles;
    public static int MaxBundleDownloadThreadsSD;
    public static int MaxBundleDownloadThreadsHD;
    public static bool DepressUser;
    public static bool depressUserGlobal;
    public static string PARTICLES_FILE_PATH;
    public static double LOADING_WIN_TIMEOUT_TIME_SECONDS;
    public static bool ALLOW_SOFT_RESET_ON_LOADING_WIN_TIMEOUT;

    // Memory and performance
    public static int ApplicationTargetFramerate;
    public static int ApplicationMinSystemMemory;
    public static int ApplicationMinGPUMemory;
    public static int AnimMgrMaxCachedFrames = 800;
    /// <summary>
    /// Set from the config key AUDIO_CONCURRENT_CLIPS; the SD variant below has no renaming and
    /// uses its own name.
    /// </summary>
    public static int AUDIO_MAX_CONCURRENT_CLIPS;
    public static int AUDIO_MAX_CONCURRENT_CLIPS_SD;
    public static int AUDIO_STACKING_THRESHOLD_MS;
    public static int RENDERQUEUE_LOW_FILL_GRASS_BACKGROUND;
    public static int GCLIBTHRESHOLD;
    public static int GCLIBTHRESHOLDSUPER;
    public static bool DisableGCForAllLoadScreens;
    public static bool DisableGCForAssets;
    public static bool DisableGCForFtueBattleLoadScreen;
    public static bool DisableGCForLowMemory;
    public static bool SparseMemoryMode;
    public static int SparseMemoryThreshold_Android_SD;
    public static int SparseMemoryThreshold_Android_HD;
    public static int OUT_OF_DISK_SPACE_THRESHOLD_MB;
    public static long SYSTEM_NEEDROOM;
    public static int MINS_BETWEEN_MEM_WARNINGS;
    public static double lastLowMemWarningTime;
    public static double lastLowMemoryCleanupTime;
    public static float timeSinceLowMemMemoryCorrection;
    public static bool allowMemoryCorrection;
    public static bool allowInitNewWorldMemoryCorrection;
    public static bool allowResetHelperMemoryCorrection;
    public static bool allowSingleLoginMemoryCorrection;

    /// <summary>
    /// Config keys whose field is spelled differently.
    /// </summary>
    static readonly Dictionary<string, string> s_fieldNames = new Dictionary<string, string>
    {
        { "GameName", "Gamename" },
        { "SEARCH_TIME", "MAX_SEARCH_TIME" },
        { "TROOP_DONATIONS", "MAX_TROOP_DONATIONS" },
        { "AUDIO_CONCURRENT_CLIPS", "AUDIO_MAX_CONCURRENT_CLIPS" },
        { "TROOP_CAMP_COLUMNS_PER_ROW", "TROOP_CAMP_MAX_COLUMNS_PER_ROW" },
        { "AIR_BARRACKS_COLUMNS_PER_ROW", "AIR_BARRACKS_MAX_COLUMNS_PER_ROW" },
        { "OIL_BARRACKS_COLUMNS_PER_ROW", "OIL_BARRACKS_MAX_COLUMNS_PER_ROW" }
    };

    /// <summary>
    /// The tables behind the methods below, by config key: an amount per age, per age difference
    /// or per count, or a single amount under key 0.
    /// </summary>
    static readonly Dictionary<string, SortedList<int, double>> s_tables = new Dictionary<string, SortedList<int, double>>();

    /// <summary>
    /// Each child of the section carries the key in "attrib" (a field name, or the table name a
    /// method reads) and its value in "value"; lists are comma-separated, and tables and string
    /// maps are "config" children with "key" and "value". Keys that are absent keep their value.
    /// </summary>
    public static void Init(BXmlNode node)
    {
        // Children are handled in order, so a key that appears twice ends with the later child's
        // value, whether it is a field or a table.
        foreach (BXmlNode child in node.Children)
        {
            BXmlAttribute attrib = child.FindAttribute("attrib");
            // A child without an attrib attribute carries no key and is ignored.
            if (!attrib.IsValid)
            {
                continue;
            }
            string name;
            if (!s_fieldNames.TryGetValue(attrib.Value, out name))
            {
                // Keys without an entry in s_fieldNames are taken as field names unchanged.
                name = attrib.Value;
            }
            // Only public static fields match, so the private s_fieldNames and s_tables can't be
            // replaced from the config.
            FieldInfo field = typeof(GlobalVars).GetField(name, BindingFlags.Public | BindingFlags.Static);
            BXmlAttribute value = child.FindAttribute("value");
            // Constants are left out because reflection can't assign them. A missing value
            // attribute hands ReadValue an empty string: a string field becomes empty and a bool
            // becomes false. A number field makes Convert.ChangeType throw, which stops Init
            // before the remaining children.
            if (field != null && !field.IsLiteral)
            {
                field.SetValue(null, ReadValue(field.FieldType, child, value.IsValid ? value.Value : string.Empty));
                // A matched field never also yields a table.
                continue;
            }
            // Anything that doesn't match a writable field, including a misspelt key, becomes a
            // table, which is used only if an accessor asks for that exact key.
            SortedList<int, double> table = new SortedList<int, double>();
            if (value.IsValid)
            {
                // The value attribute becomes entry 0, where single-value accessors such as
                // GetMaximumAllowedAge look; it is parsed with the invariant culture, so 0.5 reads
                // the same under every device locale.
                table[0] = double.Parse(value.Value, CultureInfo.InvariantCulture);
            }
            foreach (BXmlNode entry in child.FindChildren("config"))
            {
                // Entries come after entry 0, so a config entry with key 0 overrides the value
                // attribute, and a repeated key keeps its last value. Keys are parsed with
                // int.Parse under the current culture, values with the invariant one.
                table[int.Parse(entry.FindAttribute("key").Value)] = double.Parse(entry.FindAttribute("value").Value, CultureInfo.InvariantCulture);
            }
            // Stored under the raw attrib text, not the s_fieldNames rename, and it replaces any
            // earlier table with that key rather than merging with it.
            s_tables[attrib.Value] = table;
        }
    }

    /// <summary>
    /// Turns one setting's text into the type of the field it will be stored in, trying the special
    /// types first and leaving any other type to Convert.ChangeType.
    /// </summary>
    static object ReadValue(Type type, BXmlNode node, string text)
    {
        if (type == typeof(string))
        {
            return text;
        }
        if (type == typeof(bool))
        {
            // Only 1 or true in any case counts as true; 0, yes and empty text all give false.
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
        if (type == typeof(TagEnum))
        {
            // Tested ahead of the general enum branch, so tag names go through
            // Tag.GetTagFromString rather than Enum.Parse.
            return Tag.GetTagFromString(text);
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        if (type == typeof(Vector3) || type == typeof(Color))
        {
            float[] f = new float[4];
            // Four slots, with alpha preset to 1 and the rest 0, so 1,0.5,0 becomes Color(1, 0.5,
            // 0, 1); parts beyond the fourth are ignored. Empty text splits into one empty part,
            // which float.Parse rejects.
            f[3] = 1f;
            string[] parts = text.Split(',');
            for (int i = 0; i < parts.Length && i < 4; i++)
            {
                f[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(f[0], f[1], f[2]);
            }
            return new Color(f[0], f[1], f[2], f[3]);
        }
        // Both list types share the splitting below and differ only in the final conversion.
        if (type == typeof(List<TagEnum>) || type == typeof(List<string>))
        {
            List<string> items = new List<string>();
            foreach (string part in text.Split(','))
            {
                // Items are trimmed and blank ones skipped, so " a, ,b" gives a and b, and empty
                // text gives an empty list.
                if (part.Trim().Length > 0)
                {
                    items.Add(part.Trim());
                }
            }
            if (type == typeof(List<string>))
            {
                return items;
            }
            return items.ConvertAll(Tag.GetTagFromString);
        }
        if (type == typeof(Dictionary<string, string>))
        {
            // The map comes from the node's config children rather than from the text; a repeated
            // key keeps its last value.
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (BXmlNode entry in node.FindChildren("config"))
            {
                map[entry.FindAttribute("key").Value] = entry.FindAttribute("value").Value;
            }
            return map;
        }
        // Remaining types, such as int, long, float and double, go through Convert.ChangeType with
        // the invariant culture, so 0.25 parses the same everywhere; text that doesn't fit the
        // type throws.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The entry for the greatest key at or below the given one, so the last entry of a table
    /// covers everything above it; fallback when the table is missing or starts above the key.
    /// </summary>
    static double Lookup(string table, int key, double fallback)
    {
        SortedList<int, double> entries;
        if (!s_tables.TryGetValue(table, out entries))
        {
            return fallback;
        }
        // Starting from the fallback covers keys below the first entry, because they leave the
        // loop without ever assigning.
        double result = fallback;
        foreach (KeyValuePair<int, double> entry in entries)
        {
            // SortedList enumerates keys in ascending order, so the first larger key ends the
            // search. Example with entries {1: 100, 5: 300}: key 0 returns the fallback, key 3
            // returns 100, and keys 5 and 9 return 300.
            if (entry.Key > key)
            {
                break;
            }
            result = entry.Value;
        }
        return result;
    }

    /// <summary>
    /// These per-age accessors cast the stored double, which truncates toward zero (12.7 becomes
    /// 12), and they return 0 when the table is missing or starts above the age.
    /// </summary>
    public static int AgeLevelReqs(int age) { return (int)Lookup("ageLevelReqs", age, 0); }
    public static int HouseHealth(int age) { return (int)Lookup("houseHealth", age, 0); }
    public static int EstateHouseHealth(int age) { return (int)Lookup("estateHouseHealth", age, 0); }
    public static int huntingDamage(int age) { return (int)Lookup("huntingDamage", age, 0); }
    public static int nextMatchCostAmount(int age) { return (int)Lookup("nextMatchCostAmount", age, 0); }
    public static int victoryFoodBonus(int age) { return (int)Lookup("victoryFoodBonus", age, 0); }
    public static int victoryGoldBonus(int age) { return (int)Lookup("victoryGoldBonus", age, 0); }
    public static int victoryOilBonus(int age) { return (int)Lookup("victoryOilBonus", age, 0); }
    public static int resourceCapThatCanBeStolen(int age) { return (int)Lookup("resourceCapThatCanBeStolen", age, 0); }
    /// <summary>
    /// Float accessors such as this one keep fractions like 0.25, unlike the int accessors above.
    /// </summary>
    public static float townhallProtectionByLevel(int age) { return (float)Lookup("townhallProtectionByLevel", age, 0); }
    public static float townhallProtectionByLevelWarLootContainer(int age) { return (float)Lookup("townhallProtectionByLevelWarLootContainer", age, 0); }
    /// <summary>
    /// Keyed by age difference; a difference below the smallest key, such as -2 when the keys start
    /// at 0, yields 0.
    /// </summary>
    public static float townhallDeltaCoefficient(int ageDelta) { return (float)Lookup("townhallDeltaCoefficient", ageDelta, 0); }
    public static int GetOilCapThatCanBeStolen(int age) { return (int)Lookup("oilCapThatCanBeStolen", age, 0); }
    public static float GetOilTownhallProtectionByLevel(int age) { return (float)Lookup("oilTownhallProtectionByLevel", age, 0); }
    public static float GetOilTownhallDeltaCoefficient(int ageDelta) { return (float)Lookup("oilTownhallDeltaCoefficient", ageDelta, 0); }
    public static int GetWonderReplaceCostAmount(int age) { return (int)Lookup("WONDER_REPLACE_COST_AMOUNT", age, 0); }
    public static int GetWonderReplaceCitizens(int age) { return (int)Lookup("WONDER_REPLACE_CITIZENS", age, 0); }
    /// <summary>
    /// Returns the stored double without a cast, unlike its neighbours, so fractional values
    /// survive.
    /// </summary>
    public static double GetWonderReplaceTime(int age) { return Lookup("WONDER_REPLACE_TIME", age, 0); }
    /// <summary>
    /// Keyed by the change count passed in; counts past the last key keep that key's cost.
    /// </summary>
    public static int GetNationChangeCostAmount(int changeCount) { return (int)Lookup("NATION_CHANGE_COST_AMOUNT", changeCount, 0); }
    /// <summary>
    /// Keyed by troops killed; counts between two keys take the reward of the lower key.
    /// </summary>
    public static int GetDefenseReward(int troopsKilled) { return (int)Lookup("defenseRewards", troopsKilled, 0); }
    /// <summary>
    /// Reads entry 0, which normally holds the value attribute; with no table, the fallback is
    /// NUM_AGES as it stands when called.
    /// </summary>
    public static int GetMaximumAllowedAge() { return (int)Lookup("MAXIMUM_ALLOWED_AGE", 0, NUM_AGES); }
    /// <summary>
    /// The accessors from here to AllowMapEditor read at key 0, so entries with larger keys are
    /// never seen.
    /// </summary>
    public static int GetTroopQueueOverflowAmount() { return (int)Lookup("TROOP_QUEUE_OVERFLOW_AMOUNT", 0, 0); }
    /// <summary>
    /// Falls back to 1 when the table is absent; a configured fraction such as 0.5 still casts to
    /// 0.
    /// </summary>
    public static int GeneralCooldownCostDivisor() { return (int)Lookup("GeneralCooldownCostDivisor", 0, 1); }
    public static int GetDefenderTechTankThreshold() { return (int)Lookup("DefenderTechTankThreshold", 0, 0); }
    public static int GetDefenderTechTankReduction() { return (int)Lookup("DefenderTechTankReduction", 0, 0); }
    public static int GetDefenderBlessingTankThreshold() { return (int)Lookup("DefenderBlessingTankThreshold", 0, 0); }
    public static int GetDefenderBlessingTankReduction() { return (int)Lookup("DefenderBlessingTankReduction", 0, 0); }
    /// <summary>
    /// The comparison happens on the double with no cast, so a value such as 0.4 counts as enabled.
    /// </summary>
    public static bool AllowMapEditor() { return Lookup("AllowMapEditor", 0, 0) != 0; }

    /// <summary>
    /// Total XP by player level; without a levelXpReqs table only level 1, at 0 XP.
    /// </summary>
    public static Dictionary<int, int> GetLevelXpReqs()
    {
        // A new dictionary is built on each call, so callers may change it without touching the
        // stored table.
        Dictionary<int, int> reqs = new Dictionary<int, int>();
        SortedList<int, double> entries;
        // Read straight from the stored table rather than through Lookup, so every configured
        // level appears.
        if (s_tables.TryGetValue("levelXpReqs", out entries))
        {
            foreach (KeyValuePair<int, double> entry in entries)
            {
                // Levels are the table keys; a value attribute on the levelXpReqs child shows up
                // here as level 0.
                reqs[entry.Key] = (int)entry.Value;
            }
        }
        if (reqs.Count == 0)
        {
            // Also reached when the table exists but holds no entries.
            reqs[1] = 0;
        }
        return reqs;
    }

    public static void Update()
    {
    }
}
