/*
 * Sets up the game's central component and runs its startup, simulation entry and asset-loading
 * steps. The instance and static constructors fill in defaults before Awake runs. Awake then names
 * the main thread, checks free disk space and either starts initialisation or shows a quit alert.
 * Entities reach the simulation through a queue. While asset bundles download, BundleSyncTick
 * keeps the loading screens and the progress text in step with the downloader. Experiment XML
 * patches, from server data or local files, are merged into a source XmlDocument through
 * ABPatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using UnityEngine;

public partial class Main : MonoBehaviour
{
    /// <summary>
    /// Instance defaults for a fresh component: experiments on, background running on, soft reset
    /// on resume, time-cheat protection on, and userId at -1 and currentLoadSequence at -1, which
    /// the code compares against elsewhere.
    /// </summary>
    public Main()
    {
        m_type = LayoutType.random;
        positionRateX = 0.3f;
        positionRateY = 0.3f;
        testQuality = AssetQuality.HD;
        COR_NUM = 10;
        AssetBundleSource = AssetSource.Latest;
        currentLoadSequence = -1;
        EnableExperiments = true;
        m_entitiesToAddQueue = new Queue<EntityController>();
        m_experimentId = string.Empty;
        m_filteredAttackHistory = new List<AttackHistoryData>();
        m_filteredDefenseHistory = new List<AttackHistoryData>();
        m_lastLeagueSpriteName = string.Empty;
        notificationId = string.Empty;
        TELRILIO_BUILD_HASH = "1";
        PostFTUEAssetsRequired = true;
        runInBackground = true;
        SoftResetOnResume = true;
        heroExperienceDic = new Dictionary<TagEnum, int>();
        TimeCheatProtection = true;
        userId = -1;
        m_activityNotify = new Dictionary<COST_TYPE, bool>();
        m_firstLoaded = true;
    }

    /// <summary>
    /// Static defaults shared by every instance: timing values, layer names, shared empty
    /// collections, lock objects and byte-array endpoint tables.
    /// </summary>
    static Main()
    {
        ACTIVE_HEARTBEAT_TIME = 30d;
        APP_STORE = string.Empty;
        ATTACK_WAIT_TIME = 180d;
        CFG_HASH = string.Empty;
        COLLISION_LAYER_BUILDINGS = "collision_layer_buildings";
        COLLISION_LAYER_GROUND = "collision_layer_ground";
        COLLISION_LAYER_IGNORE_RAYCAST = "Ignore Raycast";
        COLLISION_LAYER_NO_TROOPS_ZONE = "collision_layer_no_troops_zone";
        COLLISION_LAYER_PLAY_AREA = "collision_layer_play_area";
        COLLISION_LAYER_SPAWN_AREA = "collision_layer_spawn_area";
        COLLISION_LAYER_UNITS = "collision_layer_units";
        COLLISION_UI_PREFABS = "UIPrefabs";
        countPerType = new Dictionary<TagEnum, int>();
        DOWNLOADED_FILES_SUBDIR = "downloadedfiles";
        EmptyControllerList = new List<EntityController>();
        // A UTC epoch anchor, so Unix-second timestamps can be turned into DateTime values without
        // local time-zone shifts.
        epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        forceLevelZeroToOneOnSave = false;
        godMode = false;
        // Dedicated lock objects, so persistence-error handling and time updates can each be
        // serialised on their own monitor.
        inPersistenceErrorLock = new object();
        m_needsMeshRebuild = false;
        m_onHarvestSaveObjects = new List<EntityController>();
        // C# runs static field initialisers before this body, so FAKE_RANDOM, XOR1 and XOR2
        // already hold their values when they are copied in here.
        mainCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
        maxConversions = new HashSet<string>();
        PENDING_ATTACK_WAIT_TIME = 300d;
        PROFILE_DEVICE_STRING = "device";
        SAVE_COOLDOWN = 6d;
        SHORT_ATTACK_WAIT_TIME = 45d;
        stringBuilder = new StringBuilder();
        ticksPerType = new Dictionary<TagEnum, int>();
        tickSW = new CALLALIOStopWatch();
        TimeLock = new object();
        timeOffset = 0d;
        WORLD_WAR_HEARTBEAT_TIME = 20d;
        maxPingCount = 5;
        MAIL_HISTORY = "history_account";
        MAIL_CURRENT = "current_account";
        fileHashConfig = new Dictionary<string, FileHash>();
        // Endpoints are kept as byte arrays rather than string literals, and the arrays differ in
        // length from entry to entry.
        S3_CONFIG_URL = new byte[] { 173, 177, 177, 181, 182, 255, 234, 234, 182, 160, 166, 183, 160, 177, 171, 160, 178, 166, 170, 232, 162, 160, 171, 160, 183, 164, 169, 235, 182, 246, 235, 164, 168, 164, 191, 170, 171, 164, 178, 182, 235, 166, 170, 168 };
        TELRILIO_BASE_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 253, 242, 235, 252, 245, 235, 247, 244, 243 };
        TELRILIO_3030BASE_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 247, 245, 244, 235, 247, 241, 242, 235, 241, 0 };
        TELRILIO_QA_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 253, 242, 235, 247, 244, 235, 244, 242, 243 };
        TELRILIO_QA2_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 164, 176, 177, 170, 235, 182, 171, 166, 182, 160, 183, 179, 160, 183, 235, 166, 170, 168, 0, 0, 0 };
        TELRILIO_QA_PROD_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 247, 245, 240, 235, 253, 243, 235, 244, 245, 252 };
        TELRILIO_STAGE_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 243, 246, 235, 253, 235, 244, 245, 247, 0 };
        TELRILIO_TAG_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 253, 242, 235, 244, 242, 252, 235, 247, 247, 252, 0, 0, 0 };
        TELRILIO_TAG_NEW_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 247, 235, 253, 252, 235, 243, 243, 235, 244, 240, 244, 0 };
        TELRILIO_ANDY_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 253, 242, 235, 244, 246, 253, 235, 244, 245, 253, 0, 0, 0 };
        TELRILIO_SCOTT_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 247, 235, 253, 252, 235, 244, 245, 252, 235, 240, 0, 0 };
        TELRILIO_VINH_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 247, 235, 253, 253, 235, 244, 242, 247, 235, 247, 241, 242 };
        TELRILIO_ERIC_SERVER = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 253, 242, 235, 247, 245, 253, 235, 247, 246, 243, 0, 0, 0 };
        TELRILIO_LIVE_SERVER = new byte[] { 173, 177, 177, 181, 255, 234, 234, 181, 183, 170, 161, 247, 235, 161, 170, 168, 172, 171, 164, 177, 172, 170, 171, 182, 162, 164, 168, 160, 235, 166, 170, 168 };
        TELRILIO_STEVE_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 247, 235, 253, 252, 235, 241, 252, 235, 244, 245, 246, 0 };
        TELRILIO_DAMON_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 241, 253, 235, 240, 241, 235, 244, 246, 241 };
        TELRILIO_JUDAH_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 247, 235, 253, 253, 235, 247, 244, 247, 235, 244, 241, 242 };
        TELRILIO_WW_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 241, 253, 235, 247, 244, 240, 235, 244, 243, 244, 0, 0, 0 };
        TELRILIO_ZACK_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 247, 235, 253, 252, 235, 253, 241, 235, 247, 247, 241, 0 };
        TELRILIO_WALLACE_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 247, 235, 253, 252, 235, 252, 253, 235, 244, 241, 247, 0 };
        TELRILIO_LIVE_CHAT_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 181, 183, 170, 161, 247, 166, 173, 164, 177, 235, 161, 170, 168, 172, 171, 164, 177, 172, 170, 171, 182, 162, 164, 168, 160, 235, 166, 170, 168 };
        TELRILIO_QA2_CHAT_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 164, 176, 177, 170, 166, 173, 164, 177, 235, 182, 171, 166, 182, 160, 183, 179, 160, 183, 235, 166, 170, 168, 0, 0, 0 };
        WW_BASE_URL = new byte[] { 178, 170, 183, 169, 161, 178, 164, 183, 234, 179, 244, 234, 173, 172, 177, 168, 160, 0, 0, 0 };
        WW_DEV_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 253, 242, 235, 252, 245, 235, 247, 244, 243, 255, 253, 245, 253, 245, 234, 178, 170, 183, 169, 161, 178, 164, 183, 234, 179, 244, 234, 173, 172, 177, 168, 160, 0 };
        WW_QA_URL = new byte[] { 173, 177, 177, 181, 255, 234, 234, 240, 241, 235, 244, 241, 253, 235, 247, 244, 240, 235, 244, 243, 244, 255, 253, 245, 253, 245, 234, 178, 170, 183, 169, 161, 178, 164, 183, 234, 179, 244, 234, 173, 172, 177, 168, 160 };
    }

    /// <summary>
    /// The five GC.Collect calls are made in a row. OnGarbageCollected is then handed to
    /// MainThreadQueue instead of being called directly, so it runs wherever that queue is drained.
    /// </summary>
    private static void _GCINternal()
    {
        for (int i = 0; i < 5; i++)
        {
            GC.Collect();
        }
        MainThreadQueue.Enqueue(new Action(OnGarbageCollected));
    }

    public void AddReplayCommand(IReplayCommand cmd)
    {
        // The command is stamped with the current fixed-update count, so a replay can re-issue it
        // on the same simulation step. m_replay must already exist.
        m_replay.data.AddCommand(cmd, m_fixedUpdateCount);
    }

    public void AddToSimulation(EntityController go)
    {
        // During a world-war battle away from home, entities flagged non-critical are skipped. In
        // every other case the entity goes on to the position check.
        if (GetInstance().IsAtPeacefulHome() || !battleMgr.IsWorldWar() || !go.IsNonCritical())
        {
            // An entity with an invalid position is accepted only if it is the town hall, and its
            // position is reset first, so the town hall is never dropped.
            if (go.IsPositionValid() || go.HasTag(TagEnum.town_hall))
            {
                if (!go.IsPositionValid() && go.HasTag(TagEnum.town_hall))
                {
                    go.ResetPosition();
                }
                // Entities are queued here rather than added at once; the queue is drained
                // elsewhere.
                m_entitiesToAddQueue.Enqueue(go);
                // Path blockers that arrive while the world is still populating refresh only the
                // pathing graph inside their own bounds, right away.
                if (!GlobalVars.isWorldFinishedPopulating && Tag.HasTag(go, TagEnum.path_blocker))
                {
                    UpdatePathingGraphs(go.isobody.GetBounds());
                }
            }
        }
    }

    /// <summary>
    /// Applies the same filtering as the single-entity overload to each element, synchronously and
    /// in iteration order.
    /// </summary>
    public void AddToSimulation(ICollection<EntityController> ecs)
    {
        foreach (EntityController ec in ecs)
        {
            AddToSimulation(ec);
        }
    }

    public void AddToSimulation(List<EntityController> ecs, Action OnComplete)
    {
        // The work runs as a coroutine, and OnComplete is passed to it, so the call returns before
        // the entities are added.
        StartCoroutine(_AddToSimulation(ecs, OnComplete));
    }

    public void AddToSoftResetCallbackList(EntityController ec)
    {
        m_onSoftResetCallbackList.Add(ec);
    }

    /// <summary>
    /// Optimises only when the first material on Terrain_Foreground is the grass background.
    /// Unity's renderer.materials returns instantiated copies, which is why the name carries the "
    /// (Instance)" suffix. Any other layout just logs a warning.
    /// </summary>
    private void AdjustForLowFillRate()
    {
        bool optimized = false;
        GameObject foreground = GameObject.Find("Terrain_Foreground");
        if (foreground != null)
        {
            MeshRenderer meshRenderer = foreground.GetComponent<MeshRenderer>();
            if (meshRenderer != null && meshRenderer.materials.Length >= 1)
            {
                Material material = meshRenderer.materials[0];
                if (material.name == "Grass_Background (Instance)")
                {
                    material.renderQueue = GlobalVars.RENDERQUEUE_LOW_FILL_GRASS_BACKGROUND;
                    optimized = true;
                }
            }
        }
        if (!optimized)
        {
            DBG.Log("AdjustForLowFillRate: Failed to optimize grass due to content change to Terrain_Foreground", DBG.LogSeverity.WARN);
        }
    }

    private void AdjustForLowMemory()
    {
    }

    /// <summary>
    /// Returns true at once on platforms other than Android. On Android it returns false while the
    /// check waits for input or the server, so a caller must call it again to get true.
    /// </summary>
    private bool AndroidWhiteListCheck()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The checker is created on first use, and its first key request passes false.
            if (AndroidWhitelist.checker == null)
            {
                AndroidWhitelist.InitWhitelistCheck();
                AndroidWhitelist.checker.GetKey(false);
            }
            if (AndroidWhitelist.checker.IsWhiteListCheckWaitingOnInput() || AndroidWhitelist.checker.IsWaitingForServer())
            {
                return false;
            }
            // When the check does not pass, the checker is re-created and the key is requested
            // again with true, and the call reports false.
            if (!AndroidWhitelist.checker.CheckIfWhitelisted())
            {
                AndroidWhitelist.InitWhitelistCheck();
                AndroidWhitelist.checker.GetKey(true);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The "experiments" entry must be a JSON array of objects. Each object carries
    /// experiment_data, an XML patch, plus experiment_id and experiment_variant, which are unboxed
    /// as int.
    /// </summary>
    private void ApplyExperiments(Dictionary<string, object> retdata, XmlDocument source)
    {
        try
        {
            if (retdata != null && EnableExperiments && retdata.ContainsKey("experiments"))
            {
                string experimentsJson = retdata["experiments"] as string;
                if (experimentsJson != null && experimentsJson != string.Empty)
                {
                    foreach (Dictionary<string, object> experiment in JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(experimentsJson))
                    {
                        string experimentData = experiment["experiment_data"] as string;
                        // These unboxing casts sit outside the inner try. A missing key or a value
                        // that is not a boxed int reaches the outer catch and stops every
                        // remaining experiment, not just this one.
                        int experimentId = (int)experiment["experiment_id"];
                        int experimentVariant = (int)experiment["experiment_variant"];
                        try
                        {
                            XmlDocument patch = new XmlDocument();
                            // Setting XmlResolver to null keeps LoadXml from fetching external
                            // entities or DTDs named in the patch text.
                            patch.XmlResolver = null;
                            patch.LoadXml(experimentData);
                            ABPatcher.Apply(patch, source);
                            // The variant is reported to analytics only after its patch applied
                            // without throwing. A failing patch is logged and the loop moves on.
                            Analytics.GetEvent<ExperimentEvent>(null).Variant(experimentId, experimentVariant);
                        }
                        catch (Exception ex)
                        {
                            DBG.Log("Error applying experiment " + experimentId + ": " + ex.Message, DBG.LogSeverity.WARN);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DBG.Log(ex.Message, DBG.LogSeverity.ERROR);
        }
    }

    /// <summary>
    /// m_experimentId holds ids separated by semicolons. For example, "12;40" loads
    /// dataPath/Editor/Experiments/12.xml and then 40.xml, in that order, each patched into source.
    /// A missing file is skipped, but a malformed file throws to the caller.
    /// </summary>
    private void ApplyLocalXmlPatch(XmlDocument source)
    {
        if (!string.IsNullOrEmpty(m_experimentId))
        {
            string[] experimentIds = m_experimentId.Split(new char[] { ';' });
            if (experimentIds != null)
            {
                foreach (string experimentId in experimentIds)
                {
                    string path = string.Concat(new object[]
                    {
                        Application.dataPath, Path.DirectorySeparatorChar, "Editor", Path.DirectorySeparatorChar,
                        "Experiments", Path.DirectorySeparatorChar, experimentId, ".xml"
                    });
                    if (File.Exists(path))
                    {
                        XmlDocument patch = new XmlDocument();
                        patch.XmlResolver = null;
                        patch.Load(path);
                        ABPatcher.Apply(patch, source);
                    }
                }
            }
        }
    }

    private void Awake()
    {
        using (new PrintProfileScope("Main.Awake"))
        {
            // These process-wide settings are applied before anything else loads, and the screen
            // is kept awake through long loads.
            SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // A thread's Name can be set only once, so an existing name is kept and just recorded.
            // MAIN_THREAD_NAME then always matches the thread that ran Awake.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                MAIN_THREAD_NAME = Thread.CurrentThread.Name = "MAIN_THREAD";
            }
            else
            {
                MAIN_THREAD_NAME = Thread.CurrentThread.Name;
            }
            using (new PrintProfileScope("LoadStepAwake"))
            {
                Analytics.GetEvent<LoadStepEvent>(null).Awake();
            }
            // When free disk space is below the threshold, StartInit is never called. The alert's
            // Done button quits the app. BattleCoroutines is still attached on both paths.
            if (MemoryMgr.GetFreeDiskMB() < GlobalVars.OUT_OF_DISK_SPACE_THRESHOLD_MB)
            {
                Util.ForceSplunkLog("out_of_disk_space", false);
                Debug.LogError("Not enough disk space, Please free disk space on your device");
                NativeServices.ShowNativeAlert("Not enough disk space", "Please free disk space on your device", "Done", new Action(Quit), true);
            }
            else
            {
                StartInit();
            }
            battleCoroutines = gameObject.AddComponent<BattleCoroutines>();
        }
    }

    /// <summary>
    /// Hashes the decimal text of the file length at Application.dataPath with MD5. For example, a
    /// length of 12345 hashes the UTF-8 bytes of "12345". The lowercase hex result is wrapped as
    /// {"andStat":{"ha":hex}} and stored in integrityValue as UTF-8 bytes.
    /// </summary>
    public void BuildIntegrityCheck()
    {
        string json = string.Empty;
        try
        {
            // When dataPath names a directory instead of a file, FileInfo.Length throws. The empty
            // catch then leaves json empty, so integrityValue becomes an empty array.
            FileInfo dataInfo = new FileInfo(Application.dataPath);
            string length = dataInfo.Length.ToString();
            byte[] lengthBytes = Encoding.UTF8.GetBytes(length);
            byte[] hash = MD5.Create().ComputeHash(lengthBytes);
            StringBuilder hex = new StringBuilder();
            foreach (byte b in hash)
            {
                hex.Append(b.ToString("x2"));
            }
            Dictionary<string, object> stat = new Dictionary<string, object>();
            stat.Add("ha", hex.ToString());
            Dictionary<string, Dictionary<string, object>> payload = new Dictionary<string, Dictionary<string, object>>();
            payload.Add("andStat", stat);
            json = JsonFx.Json.JsonWriter.Serialize(payload);
        }
        catch (Exception)
        {
        }
        if (json == null)
        {
            json = string.Empty;
        }
        integrityValue = Encoding.UTF8.GetBytes(json);
    }

    /// <summary>
    /// Runs every tick. While downloads are pending it drives the loading UI. Once they stop, the
    /// else branch runs a single time, because initAssetsComplete is set to true there.
    /// </summary>
    private void BundleSyncTick()
    {
        if (ShouldPauseForBundleDownload())
        {
            // When the total size is to be shown, only the confirm popup appears: confirm calls
            // OnBundleUpdateConfirmed and cancel quits. "{0:F}" prints the size with two decimals,
            // so 12.5 shows as "12.50".
            if (AssetBundleDownloader.tipTotalDownloadSize)
            {
                WinMgr.GetInstance().ShowOkCancelPopup(
                    miscMessagesMgr.GetWithLoc("app_update_title"),
                    string.Format(miscMessagesMgr.GetWithLoc("version_update"), AssetBundleDownloader.Overall, string.Format("{0:F}", AssetBundleDownloader.downloadSize)),
                    new Action(OnBundleUpdateConfirmed),
                    new Action(QuitApplication));
                return;
            }
            m_assetBundleDownloadingBufferTimeLeft = GlobalVars.TIME_BEHIND_FOR_ERROR;
            m_inAssetBundleDownloadingBufferTime = true;
            GlobalVars.lastInputTime = GetLocalTime();
            // Clearing the flag re-arms the one-time completion branch below for when the pause
            // ends.
            initAssetsComplete = false;
            if (AssetBundleDownloader.StarterAssetsComplete && !GlobalVars.Install_ShouldPreloadBundles)
            {
                WinMgr.GetInstance().SetLoadingWinActive(true);
            }
            else
            {
                WinMgr.GetInstance().SetLoadingWinActiveGameStart(true);
                WinMgr.GetInstance().SetLoadingGlobeWinActive(true);
            }
            int overall = AssetBundleDownloader.Overall;
            // The shown step is one-based and capped at the total. With Progress 2 and Overall 5
            // the label reads "(3/5)" and the bar is at 0.6. With Progress 5 it stays at "(5/5)".
            int progress = Mathf.Clamp(AssetBundleDownloader.Progress + 1, 0, overall);
            // The label and bar are skipped when Overall is 0, which also avoids a division by
            // zero, and during the verifying state.
            if (overall > 0 && AssetBundleDownloader.Status != AssetBundleDownloader.State.Verifying)
            {
                WinMgr.GetInstance().loadingWin.tipLabel.text = string.Format("{0} ({1}/{2})",
                    miscMessagesMgr.GetWithLoc("asset_bundle_downloader_" + AssetBundleDownloader.Status.ToString()), progress, overall);
                WinMgr.GetInstance().ShowSecondaryLoadingBar((float)progress / (float)overall);
            }
        }
        else if (!initAssetsComplete)
        {
            // The loading windows are hidden only when the world has finished populating. Even
            // when they are not hidden, the profiler sample still ends and initAssetsComplete is
            // still set.
            if (GlobalVars.isWorldFinishedPopulating)
            {
                WinMgr winMgr = WinMgr.GetInstance();
                winMgr.SetLoadingWinActive(false);
                winMgr.SetLoadingGlobeWinActive(false);
            }
            PrintProfiler.EndSample("InitAssets");
            initAssetsComplete = true;
        }
    }

    private void DownLoadUnVerfityAssetbundle()
    {
        if (AssetBundleDownloader.DownLoadLine != null)
        {
            AssetBundleDownloader.DownLoadLine.Invoke();
        }
    }

    /// <summary>
    /// Only at the peaceful home: each persistent entity is serialised with its owner's player id
    /// added, and the whole list replaces homeObjectCache. Anywhere else the earlier cache is left
    /// as it was.
    /// </summary>
    public void CacheHomeObjects()
    {
        if (IsAtPeacefulHome())
        {
            List<string> cache = new List<string>();
            foreach (EntityController ec in GetPersistentObjectsFromList(m_entitiesInSimulation))
            {
                Dictionary<string, object> data = Util.GameObjectToDictionary(ec);
                data["ownerPlayerId"] = ec.GetOwnerPlayerId().id;
                cache.Add(JsonFx.Json.JsonWriter.Serialize(data));
            }
            homeObjectCache = cache;
        }
    }

    /// <summary>
    /// Keyed by uniqueId text, and without the owner id. Dictionary.Add throws if two entities
    /// share a uniqueId. Returns null when not at home.
    /// </summary>
    public Dictionary<string, object> GetCacheHomeObjects()
    {
        if (IsAtPeacefulHome())
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (EntityController ec in GetPersistentObjectsFromList(m_entitiesInSimulation))
            {
                Dictionary<string, object> data = Util.GameObjectToDictionary(ec);
                result.Add(ec.uniqueId.ToString(), JsonFx.Json.JsonWriter.Serialize(data));
            }
            return result;
        }
        return null;
    }

    public void ChangeTileset(string tilesetName)
    {
        // Every tileset is deactivated first, so at most the requested one ends up active.
        for (int i = 0; i < tilesets.transform.childCount; i++)
        {
            tilesets.transform.GetChild(i).gameObject.SetActive(false);
        }
        if (tilesets.transform.FindChild(tilesetName) != null)
        {
            tilesets.transform.FindChild(tilesetName).gameObject.SetActive(true);
        }
        else if (tilesetName != "default")
        {
            // Naming the clone after the tileset lets the next call find it with FindChild instead
            // of loading the prefab again; Instantiate would otherwise append "(Clone)".
            GameObject tileset = UnityEngine.Object.Instantiate(Resources.Load(tilesetName) as GameObject) as GameObject;
            tileset.name = tilesetName;
            Util.Parent(tileset, tilesets);
            tileset.SetActive(true);
        }
        else
        {
            // This branch is reached only when "default" is requested but no child of that name
            // exists.
            DBG.Log("Invalid tileset: " + tilesetName, DBG.LogSeverity.ERROR);
        }
    }

    public string GetNationTerrain(TagEnum nation)
    {
        // The first terrain asset listed for the nation given; without a set nation or a Terrain
        // entry the result is "default".
        if (nation != default(TagEnum) && nation != TagEnum.DEFAULT && NationConfig.Get(nation).assetConfigs.ContainsKey("Terrain"))
        {
            List<DisplayAssetConfig> terrainConfigs = NationConfig.Get(nation).assetConfigs["Terrain"];
            return terrainConfigs[0].assetName;
        }
        return "default";
    }

    public void CheatResetLibrary()
    {
        // Only the first library found by the tag query is reset. Nothing happens when there is
        // none.
        List<EntityController> libraries = tagQuery.Get(TagEnum.library);
        if (libraries.Count > 0)
        {
            libraries[0].ResetLibraryResearch();
        }
    }
}
