using BgAnalysis;
using JsonFx.Json;
using Notification;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Main : MonoBehaviour
{
    public bool IsVisiting()
    {
        return(GetCurrentPlayState() == Main.GamePlayState.Visit);
    }
    public bool IsWatchingSinglePlayerReplay()
    {
        // A defender id of -1 marks a replay with no real opponent.
        return IsInReplay() && m_currentBattleConfig != null && m_currentBattleConfig.defenderModel.id.id == -1;
    }

    public void JoinRandomClan(Player player)
    {
    }

    private void LateUpdate()
    {
        if (m_cameraInputHandler != null)
        {
            m_cameraInputHandler.LateUpdate(Time.deltaTime);
        }
        if (m_wwCameraInputHandler != null)
        {
            m_wwCameraInputHandler.LateUpdate(Time.deltaTime);
        }
        if (m_inputArbitrator != null)
        {
            m_inputArbitrator.ExecuteKeyboardCommand();
        }
    }

    public void SendAllianceGateData()
    {
        EntityController controller = GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);
        if (controller != null)
        {
            // The cap is the gate's current-level DONATE amount plus the player's extra cap.
            // Nothing is sent when there is no alliance gate.
            int donationCap = controller.GetCurrentLevelAmount(TagEnum.DONATE) + controller.pm.GetExtraDonationCap();
            GetServer().AllianceGateTroopsNums(donationCap, delegate (bool success) {

            });
        }
    }

    public void LoadAttackAndDefenseHistory(Action OnComplete)
    {
        this.m_filteredAttackHistory.Clear();
        this.m_filteredDefenseHistory.Clear();
        GetServer().LoadFullAttackHistory(GetInstance().player.id, new LoadAttackAndDefenseHistory_c__AnonStoreyC7 { parent = this, OnComplete = OnComplete }.m__15B);
        // The dirty flag clears as soon as the request is made, not when the history arrives.
        this.m_attackHistoryDirty = false;
    }

    public void LoadEntireGameStateByFile(string fileName)
    {
        // This flag is set only by the shorter overloads. Callers of the three-argument form must
        // set it themselves if they need it.
        GlobalVars.isLoadingFromFile = true;
        this.LoadEntireGameStateByFile(fileName, false, delegate {
        });
    }

    public void LoadEntireGameStateByFile(string fileName, bool reassignAllUniqueIds)
    {
        GlobalVars.isLoadingFromFile = true;
        this.LoadEntireGameStateByFile(fileName, reassignAllUniqueIds, delegate {
        });
    }

    /// <summary>
    /// The achievements, QuestMgr, campaign and entities keys are required, while player and spells
    /// are optional. The file must hold a JSON object, otherwise the cast gives null.
    /// </summary>
    public void LoadEntireGameStateByFile(string fileName, bool reassignAllUniqueIds, Action OnComplete)
    {
        Dictionary<string, object> gameStateData = JsonReader.Deserialize<object>(Util.loadFromFile(fileName)) as Dictionary<string, object>;
        if (gameStateData.ContainsKey("player"))
        {
            this.pm.LoadData(gameStateData["player"]);
        }
        AchievementMgr.instance.LoadObject(gameStateData["achievements"]);
        // Quests are reset before loading, so state from the previous world does not merge into
        // the new one.
        QuestMgr.instance.Reset();
        QuestMgr.instance.LoadData(gameStateData["QuestMgr"]);

        GetInstance().campaignMgr.LoadObject(gameStateData["campaign"]);
        if (gameStateData.ContainsKey("spells"))
        {
            SpellMgr.instance.LoadObject(gameStateData["spells"]);
        }
        this.DeserializeEntityJSONObjects(this.pm, gameStateData["entities"] as object[], new LoadEntireGameStateByFile_c__AnonStoreyCC { parent = this, OnComplete = OnComplete, reassignAllUniqueIds = reassignAllUniqueIds }.m__162);
    }

    /// <summary>
    /// Only the player and entities are loaded here. Achievements, quests, campaign and spells keep
    /// their current state, and both keys must be present.
    /// </summary>
    public void LoadJustWorldByFile(PlayerModel pm, string mapName)
    {
        Dictionary<string, object> dict = JsonReader.Deserialize<object>(Util.loadFromFile(mapName)) as Dictionary<string, object>;
        pm.LoadData(dict["player"]);
        this.DeserializeEntityJSONObjects(pm, dict["entities"] as object[], delegate (List<EntityController> ec) {
        });
    }


    private void LoadLocalProfile()
    {
        bool generateProfile = IOUtil.ReadBoolFromLocalProfileRoot("auto_login", false);

        // Mobile devices, or the auto_login flag, load the last used profile and turn off the dev
        // map. Other platforms keep the current profile and load the dev map.
        if (Util.IsMobileDevice() || generateProfile)
        {
            IOUtil.CreateOrLoadLocalProfile(IOUtil.ReadValueFromLocalProfile("last_profile", Player.NO_PLAYER_NAME));
            SetLanguage();
            loadDevStartingMap = false;
        }
        else
        {
            SetLanguage();
            loadDevStartingMap = true;
        }
    }


#if KEPT_OUT
    private IEnumerator LoadPlayer(int id, bool newUser, Dictionary<string, object> data)
    {
        // A negative id skips player construction, but OnLoadPlayer still runs. When there is no
        // data, a blank player is built for the id, and the pid is set only when data is present.
        if (id >= 0)
        {
            if (data == null)
            {
                Main.mInstance.player = Player.ConstructOther(id, "", true, "");
            }
            else
            {
                Main.mInstance.player = Player.ConstructFromDictionary(id, data);
                Phantom.SetPid(Main.mInstance.player.id.id);                
            }
            if (p_ftue == null)
            {
                p_ftue = new FtueController();
            }            
        }
        instance.OnLoadPlayer();
        yield return null;
    }
#endif

    private void LoadUserId()
    {
        // With the dev starting map, the user id is always -1.
        if (!loadDevStartingMap)
        {
            int maxvalue = GetShaderMaxValue();

            // A value stored under the plain server key is copied into the second store using the
            // shader max value. The id is then always read from that second store, with -1 when it
            // is absent.
            if (IOUtil.HasIntValueInLocalProfile(m_server.GetServerName()))
            {
                int _userId = IOUtil.ReadIntValueFromLocalProfile(m_server.GetServerName(), -1);
                IOUtil.WriteIntValueToLocalProfile2(m_server.GetServerName(), maxvalue, _userId);
            }
            int newUserId = -1;
            newUserId = IOUtil.ReadIntValueFromLocalProfile2(m_server.GetServerName(), maxvalue, -1);
            userId = newUserId;
        }
        else
        {
            userId = -1;
        }
    }

    public void LoginAndKeepWorld()
    {
        // This is the same as a new-player login except for the keep flag, which the reload flow
        // reads to decide whether to keep the world.
        isInLoginKeep = true;
        IOUtil.CreateOrLoadLocalProfile("default");
        userId = -1;
        loadDevStartingMap = false;
        ForceReload();
    }

    public void LoginAsNewPlayer(bool shouldEnterFTUE = true)
    {
        IOUtil.CreateOrLoadLocalProfile("default");
        userId = -1;
        loadDevStartingMap = false;
        ForceReload();
    }

    public void LoginAtSpecificAge(int specificAge, string nationName)
    {
        IOUtil.CreateOrLoadLocalProfile("default");
        userId = -1;
        loadDevStartingMap = false;
        ForceReload();
        // The age and nation are stored after the reload call, so the reload flow must read them
        // later rather than during ForceReload.
        m_specificAge = specificAge;
        m_specificNation = nationName;
    }

    /// <summary>
    /// Calls from outside the terminal go through a soft reset and report the uid event. Terminal
    /// calls do a full reload.
    /// </summary>
    public void LoginByID(int id, bool notFromTerminal)
    {
        userId = id;
        loadDevStartingMap = false;

        if (notFromTerminal)
        {
            Analytics.Platform.UidAssignedEvent();

            SoftReset();
        }
        else
        {
            ForceReload();
        }
    }

    private void MemoryCorrectionCheck()
    {
        if (GlobalVars.allowMemoryCorrection && (GetInstance().pm != null && !GetInstance().pm.IsInFTUE()))
        {
            // The app quits only if a low-memory warning came within the configured window.
            // Players still in the first-time flow never trigger it.
            float timeSince = (float)(getUnwarpedTime() - GlobalVars.lastLowMemWarningTime);
            if (timeSince < GlobalVars.timeSinceLowMemMemoryCorrection)
            {
                DBG.Log("memory_correction", DBG.LogSeverity.WARN);
                Application.Quit();
                bool[] bInvalidAddressingmode = new bool[1];
                bInvalidAddressingmode[2] = true;
            }
        }
    }


#if KEPT_OUT
    private IEnumerator MemoryUsageTrackingTick()
    {
        while (true)
        {
            // The wait is zero unless the device is in the perf-awake state, so in other states
            // this loop runs every frame.
            float waitTime = 0;
            if (GlobalVars.deviceState == GlobalVars.DEVICE_STATE_PERF_AWAKE)
            {
                waitTime = 0.5f;
            }

            yield return new WaitForSeconds(waitTime);
            // Memory checks run only while the world is initializing and checking is allowed. The
            // correction check additionally needs the game to be in progress.
            if (GlobalVars.allowMemoryCheck && GlobalVars.isInWorldInitialization)
            {
                MemoryCheck();

                if (GlobalVars.isInGame)
                {
                    MemoryCorrectionCheck();
                }

                // This condition is true when the device is idle or is not waking up. The cleanup
                // counter advances only then.
                if (!(GlobalVars.deviceState != GlobalVars.DEVICE_STATE_IDLE ? GlobalVars.isWakingUp : false))
                {
                    GlobalVars.lowMemMode_CleanupState++;
                    // When the counter reaches 15 while the loading window is up in game, it goes
                    // back to 1. This keeps it counting through a long loading screen.
                    if (GlobalVars.isInGame && WinMgr.GetInstance() != null && GlobalVars.lowMemMode_CleanupState == 15 && WinMgr.GetInstance().IsLoadingWinActive())
                    {
                        GlobalVars.lowMemMode_CleanupState = 1;
                    }

                    // At step 3, with a connection, scaled images are released and a collection
                    // runs. The counter then keeps climbing, and any value above 3 resets it to 0,
                    // so the cleanup repeats about every fourth pass.
                    if (GlobalVars.connectionState != GlobalVars.ConnType.None && GlobalVars.lowMemMode_CleanupState == 3)
                    {
                        yield return StartCoroutine(ImageSetter.ReleaseScaledImagesAsynch());
                        GeneralGCProcessing();
                        continue;
                    }
                    else if (GlobalVars.lowMemMode_CleanupState > 3)
                    {
                        GlobalVars.lowMemMode_CleanupState = 0;
                    }
                }
            }
        }
    }
#endif

    private IEnumerator MiscTick()
    {
        while (true)
        {
            // This is zero outside the perf-awake state, as in the memory loop, so the update then
            // runs each frame.
            float waitTime = 0;
            if (GlobalVars.deviceState == GlobalVars.DEVICE_STATE_PERF_AWAKE)
            {
                waitTime = 5;
            }
            yield return new WaitForSeconds(waitTime);

            // The flag keeps GlobalVars.Update from running again while a call is still in
            // progress.
            if (isInGlobalvarsUpdateCoroutine == false)
            {
                isInGlobalvarsUpdateCoroutine = true;
                GlobalVars.Update();
                isInGlobalvarsUpdateCoroutine = false;
            }
        }
    }

    public static void NativeGC()
    {
        System.GC.Collect();
    }


    public void OnApplicationPause(bool isPause)
    {
        if (initSimulationComplete)
        {
            // A pause during world setup is not handled here. A resume during that window only
            // sets a flag, so the resume logic runs later once setup is done.
            if (GlobalVars.isInWorldInitialization || !GlobalVars.isWorldFinishedPopulating)
            {
                if (!isPause)
                {
                    m_triggerApplicationResumeLogic = true;
                }
            }
            else
            {
                Debug.Log("OnApplicationPause --- APP PAUSE response_time= " + Util.Clamp(GetInstance().GetServer().GetLastResponseTimeMilliseconds(), Z_TOP_SPLAT_LAYER));

                // The pause steps run in order: log, record the pause start, save editor state,
                // schedule notifications, flush analytics, stop the simulation and window
                // coroutines, block input, then flush persistence, the simulation queue and the
                // server batch.
                if (isPause)
                {
                    DBG.Log("APP PAUSE" + "\" response_time=\"" + Util.Clamp(GetInstance().GetServer().GetLastResponseTimeMilliseconds(), Z_TOP_SPLAT_LAYER), DBG.LogSeverity.WARN, DBG.Category.Server);
                    DBG.ProcessSplunkBatch(true);

                    m_pauseStartTime = GetLocalTime();

                    DoMapEditorOnSleepRoutine();

                    // Local notifications are scheduled only for a running simulation and a player
                    // with a non-empty name.
                    if (IsSimulationRunning() && !string.IsNullOrEmpty(player.id.name))
                    {
                        NotificationManager.instance.ScheduleLocalNotifications();
                        NotificationManager.instance.PushLocalNotifications();
                    }

                    Analytics.Platform.Flush();

                    StopEverything();

                    WinMgr.GetInstance().CancelAllCoroutineInit();

                    if (!RailsMgr.Instance.IsEnabled())
                    {
                        GetInstance().GameInput.OnOpenWindow();
                    }

                    FlushPersistenceQueues();

                    ProcessAddToSimulationQueue(delegate (PlayerModel pm) {
                    }, GetInstance().pm, false);

                    //send batches into server
                    m_server.FlushBatch(ServerNXMREST.BatchType.NONE);

                    // This blocks the main thread for about 250 ms in total (50 × 5 ms), which
                    // gives the flushed batches time to leave before the app is suspended.
                    for (int i = 0; i < 50; i++)
                    {
                        System.Threading.Thread.Sleep(5);
                    }
                }
                else
                {
                    OnApplicationResume();
                }
            }
        }
    }

 
    public void SendGlobalDataLog()
    {
        LocalStatistics localStatistics = GlobalVars.localStatisticser;

        // The gem count is zero-padded to 10 digits, so 42 becomes "0000000042".
        string gemsGetStr = "gemsGet:" + localStatistics.gemsGet.ToString("0000000000");
         
        // This uses the device's local time in its default format, so the text differs by locale.
        string result = "tick:" + System.DateTime.Now.ToString() + "Statistics";
        List<object> strArray = new List<object>();

        //log all statistics data
        strArray.AddRange(new string[] {
                        gemsGetStr
        });
        for (int i = 0; i < strArray.Count; i++)
        {
            result += " " + strArray[i];
        }
        result += "\n" + IOUtil.GetHistroy();
        DBG.Log(result, DBG.LogSeverity.WARN);
        DBG.ProcessSplunkBatch(false);
        GlobalVars.localStatisticser.SaveData();
        int PlayerLevel = GetInstance().pm.GetLevel();
        int PlayerAge = GetInstance().pm.GetAge();
        string Uid = GetInstance().player.id.name;
        string Nation = GetInstance().pm.GetNation().ToString();
        int Xp = GetInstance().pm.GetTotalStat(TagEnum.XP);

        BgAnalysis.BackgroundAnalysis.StatisticsAttributeChange(
            PlayerLevel
            , PlayerAge
            , Uid
            , Nation
            , Xp);
    }

    /// <summary>
    /// Logs and queued analysis are flushed before the log file closes, and the server connection
    /// closes last. On Android, notifications are scheduled at quit as well as on pause.
    /// </summary>
    private void OnApplicationQuit()
    {
        DBG.Log("tick:" + System.DateTime.Now.ToString() + " Step Quit game", DBG.LogSeverity.WARN);
        DBG.ProcessSplunkBatch(true);

        BackgroundAnalysis.ProcessUpdatePlayerResourcesQueue();

        IOUtil.CloseLogFile();

        DoMapEditorOnCloseRoutine();

        AssetBundleDownloader.OnApplicationQuit();
        
        Analytics.Platform.Flush();
        if (m_inputArbitrator != null)
        {
            m_inputArbitrator.EnableCameraDampening();
        }
        CoreClose();

        m_server.Close();

        if (Application.platform == RuntimePlatform.Android)
        {
            if (IsSimulationRunning() && !string.IsNullOrEmpty(player.id.name))
            {
                NotificationManager.instance.ScheduleLocalNotifications();
                NotificationManager.instance.PushLocalNotifications();
            }
        }

    }

    private void OnApplicationResume()
    {
        Debug.Log("OnApplicationResume --- APP PAUSE response_time" + System.DateTime.Now);

        DBG.Log("APP AWAKE", DBG.LogSeverity.WARN, DBG.Category.Server);
        GlobalVars.isWakingUp = true;

        GlobalVars.lastInputTime = GetLocalTime();

        // A zero start time means no pause was recorded before this resume. Using the current time
        // makes the measured pause length zero instead of the whole clock value.
        if (m_pauseStartTime == 0)
        {
            m_pauseStartTime = GetLocalTime();
        }

        WinMgr.GetInstance().questWin.AllowClose();

        if (m_purchaseMgr != null && initPurchasingComplete == true)
        {
            m_purchaseMgr.OnApplicationResume();
        }

        // Without a pending soft reset, the resume only restores notifications, chat and input.
        // The time checks in the other branch are skipped entirely.
        if (SoftResetOnResume == false)
        {
            GlobalVars.isWakingUp = false;
            NotificationManager.instance.InvalidateLocalNotifications();
            NotificationLocalManager.instance.CleanNotification();
            RestartChat();

            GetInstance().GameInput.EnableInput();
        }
        else
        {
            GlobalVars.isReconnected = true;

            // The pause length is taken as an absolute difference, so a device clock that moved
            // backwards during the pause still counts toward the reset threshold.
            bool pauseThresholdExceeded = Math.Abs(GetLocalTime() - m_pauseStartTime) > GlobalVars.PauseTimeForReset;
            bool clientBehindForError = GetServer().GetSyncDelta() > GlobalVars.TIME_BEHIND_FOR_ERROR;

            // Either a long pause or a client clock that drifted too far from the server forces a
            // soft reset. The cheating flag is raised only when no soft reset is already in
            // progress, so a reset that is already running is not reported again.
            if (pauseThresholdExceeded || clientBehindForError)
            {
                if (!GlobalVars.isInSoftReset)
                {
                    timeCheatingDetected = true;
                }
                SoftReset();
            }
            else
            {
                // Inside the allowed pause window, a soft reset still happens if the game asks for
                // one immediately or the player looks idle or away.
                if (GlobalVars.SoftResetImmediately || GlobalVars.isPossiblyIdle || GlobalVars.isPossiblyAFK)
                {
                    SoftReset();
                }
                else
                {
                    GlobalVars.isWakingUp = false;
                    NotificationManager.instance.InvalidateLocalNotifications();
                    NotificationLocalManager.instance.CleanNotification();
                    RestartChat();

                    GetInstance().GameInput.EnableInput();

                    // The heartbeats restart only when both the player and its status model exist.
                    // World war also needs the feature on and its config outside debug mode.
                    if (player != null && psm != null)
                    {
                        player.StartPlayerStatusModelHeartbeat(psm);

                        if (GlobalVars.worldWarEnabled && !worldWarMgr.GetConfig().debugMode)
                        {
                            worldWarMgr.StartWorldWarHeartbeat();
                        }
                    }

                    // The loading windows are taken down only when the world has finished
                    // populating and no match search is running. Otherwise the loading flow still
                    // owns them.
                    if (!GlobalVars.inFindingNextMatch && GlobalVars.isWorldFinishedPopulating)
                    {
                        if (WinMgr.GetInstance().IsLoadingWinActive())
                        {
                            WinMgr.GetInstance().SetLoadingWinActive(false);
                        }
                        if (WinMgr.GetInstance().loadinGlobeWin.gameObject.activeSelf)
                        {
                            WinMgr.GetInstance().loadinGlobeWin.EnterWorld(() =>
                            {
                            });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every error case offers a retry that soft resets, and shows the player id for support. Error
    /// values outside these cases get no popup but are still logged and marked as a persistence
    /// error.
    /// </summary>
    private void OnAssetBundlesFailed(AssetBundleDownloader.Error error, Exception exception)
    {
        GlobalVars.isInAssetBundleFailure = true;
        // This is a connectivity check whose result is not used here.
        Util.HasInternetConnection(delegate (string name, bool iconnection)
        {
        }, false);
        switch (error)
        {
            case AssetBundleDownloader.Error.FAILED_TO_DOWNLOAD_REMOTE_XML:
            case AssetBundleDownloader.Error.FAILED_TO_PARSE_REMOTE_XML:
            case AssetBundleDownloader.Error.ASSET_BUNDLES_ARE_UNAVAILABLE:
                WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_maintenance_title"), miscMessagesMgr.GetWithLoc("error_asset_bundle_maintenance") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid, SoftReset, miscMessagesMgr.GetWithLoc("action_try_again"), null);
                break;
            case AssetBundleDownloader.Error.FAILED_TO_DOWNLOAD_ASSET_BUNDLE:
            case AssetBundleDownloader.Error.MALFORMED_INDEX_FILE:
                WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_asset_bundle_title"), miscMessagesMgr.GetWithLoc("error_asset_bundle_download_failed") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid, SoftReset, miscMessagesMgr.GetWithLoc("action_try_again"), null);
                Debug.LogError(exception.Message);
                break;
            case AssetBundleDownloader.Error.FAILED_TO_NUKE_ASSET_BUNDLES:
                WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_asset_bundle_title"), miscMessagesMgr.GetWithLoc("error_asset_bundle_disk_error") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid, SoftReset, miscMessagesMgr.GetWithLoc("action_try_again"), null);
                break;
            case AssetBundleDownloader.Error.OUT_OF_DISK_SPACE:
                WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_asset_bundle_title"), miscMessagesMgr.GetWithLoc("error_asset_bundle_out_of_disk_space") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid, SoftReset, miscMessagesMgr.GetWithLoc("action_try_again"), null);
                break;
            case AssetBundleDownloader.Error.UNKNOWN:
                WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_asset_bundle_title"), miscMessagesMgr.GetWithLoc("error_asset_bundle_unknown_error") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid, SoftReset, miscMessagesMgr.GetWithLoc("action_try_again"), null);
                break;
        }
        GlobalVars.inPersistenceError = true;
        DBG.Log("Asset Bundles: " + error + "\n\n" + exception, DBG.LogSeverity.ERROR);
        Analytics.GetEvent<ErrorEvent>(null).Error("asset_bundles_failed_to_sync", "OnAssetBundlesFailed", error.ToString());
    }

    private void OnAssetBundlesSuccess()
    {
        // The dependencies are retried here only when bundles were not preloaded at install.
        if (!GlobalVars.Install_ShouldPreloadBundles)
        {
            WinMgr.GetInstance().RetryLoadingDependencies();
        }
    }


    /// <summary>
    /// Each harvest restarts the cooldown, so saves are batched until harvesting stops for the
    /// cooldown period.
    /// </summary>
    public void OnHarvestSave(EntityController ec)
    {
        m_onHarvestSaveObjects.Add(ec);
        m_lastHarvestTime = GlobalVars.ON_HARVEST_SAVE_COOLDOWN;
    }

    private void OnPurchasingInitFailure()
    {
        Debug.Log("----------OnPurchasingInitFailure");
    }

    private void OnPurchasingInitSuccess()
    {
        Debug.Log("----------OnPurchasingInitSuccess");
    }


    static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
    {
        // The trace falls back to Unity's current stack when the exception carries none.
        System.Exception e = (System.Exception)args.ExceptionObject;
        var stack = e.StackTrace;
        if (string.IsNullOrEmpty(stack))
        {
            stack = StackTraceUtility.ExtractStackTrace();
        }
        Analytics.GetEvent<ErrorEvent>(null).Error("crash", e.TargetSite.ToString(), e.GetType().Name);
        var message = "Exception: " + e.ToString();
        DBG.Log(message, DBG.LogSeverity.SEVERE);

        Console.WriteLine(message);
        Console.WriteLine(stack);
        Util.OnUnhandledException(message);
    }

    public void ParticleAttackTap(Vector3 location, float radius = 1f)
    {
        ParticleEffectsMgr.instance.Play(TagEnum.attackTap, location, (int)(radius), -1, null);
    }

    public void ParticleDestruction(Vector3 location, float radius)
    {
        ParticleEffectsMgr.instance.Play(TagEnum.destruction, location, (int)(radius), -1, null);
    }

    public void ParticleGroundExplosion(Vector3 location, float radius)
    {
        ParticleEffectsMgr.instance.Play(TagEnum.groundExplosion, location, (int)(radius), -1, null);
    }

    public void ParticleLightwell(Vector3 location, float radius)
    {
        ParticleEffectsMgr.instance.Play(TagEnum.heal, location, (int)(radius), -1, null);
    }

    /// <summary>
    /// This plays the heal effect, the same one used by ParticleLightwell.
    /// </summary>
    public void ParticleVirus(Vector3 location, float radius)
    {
        ParticleEffectsMgr.instance.Play(TagEnum.heal, location, (int)(radius), -1, null);
    }

    public void PauseCameraDampening(float seconds)
    {
        StartCoroutine(PauseCameraDampeningInternal(seconds));
    }

    private IEnumerator PauseCameraDampeningInternal(float seconds)
    {
        m_inputArbitrator.DisableCameraDampening();

        // The pause is split into 30 steps per second of input. For example, 2 seconds gives 60
        // waits of about 0.067 s each. Inputs under 1/30 s round to zero steps, so dampening is
        // re-enabled at once.
        int ticksToWait = (int)(30 * seconds);

        while (ticksToWait > 0)
        {
            ticksToWait -= 1;
            yield return new WaitForSeconds((float)(seconds / 30.0));
        }

        m_inputArbitrator.EnableCameraDampening();
        yield return null;
    }


    /// <summary>
    /// The jingle plays only when the sound setting is on, which is the default when it is unset.
    /// The audio source is created once and reused.
    /// </summary>
    private void PlayElreVelJingle()
    {
        if (IOUtil.ReadBoolFromLocalProfileRoot("sound", true))
        {
            if (jingleAudioSource == null)
            {
                jingleAudioSource = gameObject.AddComponent<AudioSource>();
            }

            if (elreVelJingle != null)
            {
                jingleAudioSource.clip = elreVelJingle;
                jingleAudioSource.Play();
            }
        }
    }

    private void PlayDominationsJingle()
    {
        if (IOUtil.ReadBoolFromLocalProfileRoot("sound", true))
        {
            if (jingleAudioSource == null)
            {
                jingleAudioSource = gameObject.AddComponent<AudioSource>();
            }

            if (dominationsJingle != null)
            {
                jingleAudioSource.clip = dominationsJingle;
                jingleAudioSource.Play();
            }
        }
    }

    public void PlaySplashFromHard()
    {
        PlayElreVelJingle();

        splashTexture.mainTexture = hardSplash;
        splashTexture.enabled = true;
        splashTween.ResetToBeginning();
        splashTween.enabled = true;

        // The loading windows are shown only when the world is not yet populated.
        if (!GlobalVars.isWorldFinishedPopulating)
        {
            WinMgr.GetInstance().loadinGlobeWin.OnHardReset();
            WinMgr.GetInstance().SetLoadingWinActiveGameStart(true);
            WinMgr.GetInstance().SetLoadingGlobeWinActive(true);
        }
    }

    public void PlaySplashFromSoft()
    {
        InitSplashSprite();
        // This marks the splash as coming from a soft reset and shows the blackout.
        m_softReset = true;
        blackout.SetActive(true);
        splashTexture.mainTexture = softSplash;
        splashTexture.enabled = true;
        splashTween.ResetToBeginning();
        splashTween.enabled = true;
    }

    private void PrepareNewPlayer()
    {
        Analytics.Platform.UidAssignedEvent();

        bool skipFtue = false;
        var mapname = "startingmap";
        DBG.Log("Logging in as new player", DBG.LogSeverity.INFO);
        WinMgr.GetInstance().StartLoadingBarStep("new_player", 5.0f);
        // The callback runs when the fresh reset returns. The knapsack init below does not wait
        // for it.
        PlayerStatusQuery.FreshReset(this.player.id, delegate (PlayerStatusModel psm) {
            this.psm = psm;

            // The value set here is overwritten at once by the server-reported flag inside the
            // callback.
            newPlayer = true;

            newPlayer = psm.data.newPlayer;

            new PrepareNewPlayer_c__AnonStoreyCE { parent = this, mapname = mapname, skipFtue = skipFtue }.m__164(psm);
        });
        KnapsackGoodsDataManager.Instance.Init();
    }

    private void PreparePlayerAtSpecificAge(int specificAge, string nationName)
    {
        PlayerStatusQuery.Reset(this.player.id);
        RailsMgr.Instance.persistenceEnabledThisStep = true;
        // God mode is switched off before the reset so the new player does not inherit it.
        if (godMode == true)
        {
            ToggleGodMode();
        }

        newPlayer = true;
        pm.PlayerModelReset();
        // The AGE attribute holds the requested age plus one. For example, age 3 is stored as "4".
        pm.attribs.attribs["AGE"] = ((int)(specificAge + 1)).ToString();

        Action setupTutorial = delegate {
            SimController.Instance.Init(this.player.id.id, true);

            pm.SetNation(Tag.GetTagFromString(nationName), true);
            WinMgr.GetInstance().CloseUIs();
            BackgroundAnalysis.updatePlayerAttribute(PlayerAttributeAnalysis.DO_RESOURCES_DATA_NATION, pm.GetNation().ToString());
            new PrepareNewPlayer_c__AnonStoreyCE { parent = this }.m__18E();

        };

        // Ages 1 to 7 load a matching dev map with ids reassigned, and the tutorial setup runs
        // after it. Only age 1 uses the stone campaign, and ages 2 to 7 all use bronze. Any other
        // value loads the starting map without reassigning ids and without running the setup.
        switch (specificAge)
        {
            case 1:
                LoadEntireGameStateByFile("devStoneAgeMap", true, setupTutorial);
                // The nation is also set right after the load call, as well as inside
                // setupTutorial.
                pm.SetNation(Tag.GetTagFromString(nationName), true);
                SetCampaign("stone");
                break;
            case 2:
                LoadEntireGameStateByFile("devBronzeAgeMap", true, setupTutorial);
                pm.SetNation(Tag.GetTagFromString(nationName), true);
                SetCampaign("bronze");
                break;
            case 3:
                LoadEntireGameStateByFile("devIronAgeMap", true, setupTutorial);
                pm.SetNation(Tag.GetTagFromString(nationName), true);
                SetCampaign("bronze");
                break;
            case 4:
                LoadEntireGameStateByFile("devClassicalAgeMap", true, setupTutorial);
                pm.SetNation(Tag.GetTagFromString(nationName), true);
                SetCampaign("bronze");
                break;
            case 5:
                LoadEntireGameStateByFile("devMedievalAgeMap", true, setupTutorial);
                pm.SetNation(Tag.GetTagFromString(nationName), true);
                SetCampaign("bronze");
                break;
            case 6:
                LoadEntireGameStateByFile("devGunpowderAgeMap", true, setupTutorial);
                pm.SetNation(Tag.GetTagFromString(nationName), true);
                SetCampaign("bronze");
                break;
            case 7:
                LoadEntireGameStateByFile("devEnlightenmentAgeMap", true, setupTutorial);
                pm.SetNation(Tag.GetTagFromString(nationName), true);
                SetCampaign("bronze");
                break;
            default:
                LoadEntireGameStateByFile("startingmap");
                break;
        }
    }
}
