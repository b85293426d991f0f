using UnityEngine;
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Reflection;
using System.Linq;
using Object = UnityEngine.Object;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Xml.Linq;
using System.Net.Sockets;
using System.Diagnostics;
using BgAnalysis;

public partial class Main : MonoBehaviour
{
    /// <summary>
    /// Leaves a battle, replay or visit and rebuilds the home base. During a soft reset it does
    /// nothing and OnComplete is never called. A streaming replay hands control back through
    /// m_OnReplayComplete instead of OnComplete.
    /// </summary>
    public void GoHomeFromBattle(Action OnComplete)
    {
        // Battle coroutines are stopped first so none of them keep acting on the world that is
        // about to be reset.
        battleCoroutines.StopAllCoroutines();
        
        if (!GlobalVars.isInSoftReset)
        {
            if (GetInstance().IsInReplay())
            {
                // Resources spent while watching a replay are not the player's own, so consumption
                // history is bypassed for it.
                m_byPassBattleConsumptionHistory = true;
            }

            if (!GetInstance().IsInReplay() && !GetInstance().IsVisiting())
            {
                // Only a real attack counts as returning from battle. Replays and visits leave the
                // flag untouched.
                GlobalVars.returningFromBattle = true;
            }
            // Until the first-time tutorial is marked finished, the fight track keeps playing,
            // even at home.
            AudioMgr.Stream(GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0
                            ? TagEnum.sfxBgmHome
                            : TagEnum.sfxBgmFight);

            //Show loading bar to remove the hiccupy timing of interlace transition
            WinMgr.GetInstance().RegisterLoadingBar(5.0f);
            WinMgr.GetInstance().SetLoadingWinActive(true);

            GlobalVars.isInBattleCompletion = false;
            
            // Queued persistence is flushed before any branch below resets the world.
            FlushPersistenceQueues();
            
            inputHandler.OnEndAttack();
            
            // The no-troop zone overlay is optional in the scene and is hidden only when present.
            if (GameObject.Find("NoTroopZoneRender") != null)
            {
                GameObject.Find("NoTroopZoneRender").SetActive(false);
            }
            
            // Check if this is a battle replay.
            if (GlobalVars.isInStreamingReplayMode)
            {
                // Return to the battle results UI
                if (m_OnReplayComplete != null)
                {
                    // A streaming replay does not rebuild the home world here; the results UI
                    // decides what happens next.
                    m_OnReplayComplete();
                }
            }
            else if (m_currentPlayState == GamePlayState.Replay || IsVisiting())
            {
                // Taken before the play state switches to Home and the world is reset, so the
                // alliance tutorial check at the end still knows this was a visit.
                bool isVisiting = IsVisiting();
                
                //Introduce Simpsons style asset loading
                WinMgr.GetInstance().PrepareUIForDefaultPlay();
                WinMgr.GetInstance().StartLoadingBarStep("go_home_from_visit", 2.5f);
                
                // The home tileset follows the player's own nation, not the nation of the base
                // that was visited or replayed.
                ChangeTileset(GetNationTerrain(pm.GetNation()));

                //read this first since all the model data is used from input parameters for the new world
                m_currentPlayState = GamePlayState.Home;
                // Citizens, world, non-persistent stats, nation bonuses and spells are all cleared
                // before RestoreHomeObjects runs, so nothing from the other base carries over.
                citizenManager.Reset();
                ResetWorld();
                pm.ResetNonPersistentStats();
                pm.LoadNonPersistentNationBonuses();
                SpellMgr.instance.Reset(pm);
                GlobalVars.useWorldWarLayout = false;

                WinMgr.GetInstance().FinishLoadingBarStep("go_home_from_visit");
                WinMgr.GetInstance().StartLoadingBarStep("populate_world_from_visit", 2.5f);
               
                // The restored objects repopulate the home world before completion is forwarded.
                RestoreHomeObjects((objects) => {
                    InitializeNewWorld(pm, objects, () => {
                        WinMgr.GetInstance().FinishLoadingBarStep("populate_world_from_visit");
                        GetInstance().worldWarMgr.GoHomeFromWar();
                        if (OnComplete != null)
                        {
                            OnComplete();
                        }
                    });
                });
                
                if (isVisiting)
                {
                    // Runs right after the restore is started, without waiting for OnComplete.
                    RailsMgr.Instance.TryAllianceFTUE();
                }
            }
            else
            {
                // Retrain flags for army and spells are set before GoBackHome rebuilds the base.
                GetInstance().troopMgr.SetRetrainArmy();
                GetInstance().troopMgr.SetRetrainSpells();

                //Introduce Simpsons style asset loading.
                WinMgr.GetInstance().StartLoadingBarStep("go_home_from_battle", 5f);

                GoBackHome(() =>
                {
                    if (OnComplete != null)
                    {
                        OnComplete();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Returns false while no replay object exists, rather than throwing.
    /// </summary>
    public bool HasReplayAttackStarted()
    {
        if (m_replay == null)
        {
            return false;
        }

        return m_replay.HasAttackStarted();
    }

    //This function is used to increment the number of resources used to buy out a resource purchase request
    public void IncrementPaidResourceTotal(TagEnum resourceKey, int resourceGemCost, int amountRequested)
    {
        // Only gems the player actually paid for count, and they are capped at the gem cost of
        // this buyout. For example, 30 paid gems against a 50 gem cost give a cap of 30. If those
        // 30 convert to 3000 gold and 5000 was requested, 3000 is recorded as paid.
        int resourceCap = Math.Min(pm.GetTotalStat(TagEnum.PAID_JP_GEMS), resourceGemCost);
        int amountForPayment = Math.Min(BuyoutCalculator.ConvertGemsToBaselineCostResources(resourceKey, resourceCap), amountRequested);
		
        // Zero or negative amounts record nothing.
        if (amountForPayment > 0)
        {
            // Only gold, food and oil have paid counters; any other key is ignored.
            if (resourceKey == TagEnum.GOLD)
            {
                pm.SimAdd(TagEnum.PAID_GOLD, amountForPayment);
                BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.PAID_GOLD, amountForPayment, GETRESON.NONE);
            }
            
            if (resourceKey == TagEnum.FOOD)
            {
                pm.SimAdd(TagEnum.PAID_FOOD, amountForPayment);
                BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.PAID_FOOD, amountForPayment, GETRESON.NONE);
            }
            
            if (resourceKey == TagEnum.OIL)
            {
                pm.SimAdd(TagEnum.PAID_OIL, amountForPayment);
                BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.PAID_OIL, amountForPayment, GETRESON.NONE);
            }
        }
    }

#if KEPT_OUT
    private IEnumerator InitAssets()
    {
        // The manifest is read only when config downloads are active and the device is allowed to
        // use asset bundles.
        if (GlobalVars.isAutomatedBuild || !disableXMLConfigDownload)
        {
            if(ScalabilityMgr.downLoadAssetBundle)
                AssetBundleMgr.LoadManifestFromDisk();
        }
        yield break;
    }
#endif

   
    [DebuggerHiddenAttribute]
    private IEnumerator InitAutoLoginDetect()
    {
        // Runs only when an app update is required or when a required config or asset bundle
        // version has been set.
        if (GlobalVars.isInRequiresAppUpdate || GlobalVars.requiredConfigFileVersion != 0 || GlobalVars.requiredAssetBundlesMajorVersion != 0)
        {
            // Seeds the updated copy from the bundled file the first time, then waits a frame.
            if (!System.IO.File.Exists(GetFileUpdatedPath(IOUtil.FILE_NAME_AUTO_LOGIN_DETECT)))
            {
                System.IO.File.Copy(GetInitFileURL(IOUtil.FILE_NAME_AUTO_LOGIN_DETECT), GetFileUpdatedPath(IOUtil.FILE_NAME_AUTO_LOGIN_DETECT));
                yield return 0;
            }

            // Every known entry is cleared first, so an entry missing from the file ends at
            // version 0 with an empty md5.
            foreach (var v in IOUtil.dicAutoLoginDetect)
            {
                v.Value.version = 0;
                v.Value.md5 = String.Empty;
            }

            XElement rootNode = IOUtil.ReadXMLFile(IOUtil.FILE_NAME_AUTO_LOGIN_DETECT);
            var resNodes = rootNode.Elements("item");
            foreach (var node in resNodes)
            {
                // Only names already in dicAutoLoginDetect are updated; other items are skipped. A
                // missing name or version attribute, or a non-numeric version, throws here.
                var key = node.Attribute("name").Value;
                if (IOUtil.dicAutoLoginDetect.ContainsKey(key))
                {
                    var t = IOUtil.dicAutoLoginDetect[key];
                    t.version = Int32.Parse(node.Attribute("version").Value);
                    t.md5 = node.Value;
                }
            }

            // The merged table is saved only after all items are read.
            IOUtil.SaveLocalAutoLoginDetect();
        }
    }
  

    [DebuggerHiddenAttribute]
    private IEnumerator InitChat()
    {
        // Waits for configs, then for a player name, then a further 2 seconds. It keeps waiting
        // for as long as either one is unset.
        if (GlobalVars.isAutomatedBuild || !disableCloudChat)
        {
            while (m_configLoaded == false)
            {
                yield return new WaitForSeconds(0.2f);
            }
            while (playerName == null)
            {
                yield return null;
            }
            yield return new WaitForSeconds(2.0f);
        }
    }


    private void InitConfigs(bool download, Dictionary<string, object> data = null)
    {
        using (var profiler = new PrintProfileScope("InitConfigs"))
        {
            DBG.Log("tick:"+DateTime.Now.ToString()+ " Step5.1_6 InitConfigs", DBG.LogSeverity.WARN);
            StatisticsEnterRate("2");
            m_configsHaveBeenInitOnce = true;
            WinMgr.GetInstance().StartLoadingBarStep("InitConfigs", 1.5f);
            BXmlDocument xmlDoc = null;

            if (GlobalVars.isAutomatedBuild || !disableXMLConfigDownload)
            {
                if (PackageConfig.instance.readFromLocal == false)
                {
                    // data must contain "config_id". Its integer value names both the cached file
                    // and the remote gzip file: 1234 gives 1234.bxml locally and
                    // configs/<branch>/1234.bxml.gz remotely.
                    string fileName = data["config_id"] + ".bxml";
                    string configFilePath = IOUtil.GetLocalFilePath(fileName, "Configs");

                    //if need redown
                    if (download || !File.Exists(configFilePath))
                    {
                        // Reached when a download is forced or when no cached copy exists.
                        DBG.Log("local xml be changed", DBG.LogSeverity.WARN);
                        UnityEngine.Debug.Log("local xml be changed");
                        byte[] bytes = null;
                        string bxmlFileAndPath = "configs/" + buildVersion.AssetBundlesBranch + "/" + (int)data["config_id"] + ".bxml.gz";
                        float beginTime = Time.realtimeSinceStartup;
                        Response response = null;
                        using (var xmlLoadTimeProfiler = new PrintProfileScope("DownloadConfig"))
                        {
                            response = CALLALIOTransferUtility.Download(bxmlFileAndPath, CALLALIOTransferUtility.Server.LT);
                            DBG.Log("Ana config download time:" + (Time.realtimeSinceStartup - beginTime), DBG.LogSeverity.WARN);
                        }


                        // On success the file is written to disk and then parsed back from that
                        // file, so the cache and the loaded document match.
                        if (response.Exception == null)
                        {
                            using (var memoryAllocProfiler = new PrintProfileScope("DecompressConfig"))
                            {
                                // For local debug server, the downloaded xml file is not in gzip format.
                                bytes = Util.DecompressGZIP(response.Data);
                                string dir = System.IO.Path.GetDirectoryName(configFilePath);
                                if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
                                {
                                    System.IO.Directory.CreateDirectory(dir);
                                }
                                File.WriteAllBytes(configFilePath, bytes);
                                var fs = new FileStream(configFilePath, FileMode.OpenOrCreate, FileAccess.Read);
                                try
                                {
                                    xmlDoc = new BXmlDocument();
                                    xmlDoc.Load(fs);
                                }
                                finally
                                {
                                    ((IDisposable)fs).Dispose();
                                }

                                // The config version is recorded only after a successful download
                                // or a project-local read, never on the cached path.
                                dataVersion.Version = (int)data["config_id"];

                                bytes = null;
                            }
                        }
                        else
                        {
                            // On failure xmlDoc stays null, so nothing below runs and
                            // m_configLoaded stays false. Retrying goes through SoftReset.
                            DBG.Log("Failed to load xml config from s3 \n" + response.Exception, DBG.LogSeverity.INFO);
                            WinMgr.GetInstance().ShowConfirmPopup(
                                GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"),
                                GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid,
                                new Action(GetInstance().SoftReset),
                                GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"),
                                null);
                            GlobalVars.inPersistenceError = true;
                            Analytics.GetEvent<ErrorEvent>().Error("xml_config_download_error", "InitConfigs", string.Empty);
                            // Logging failures are caught so they cannot replace the original
                            // error.
                            try
                            {
                                Util.ForceSplunkLog("Error download xml config: " + response.Exception.ToString());
                            }
                            catch (Exception ex)
                            {
                                UnityEngine.Debug.LogException(ex);
                            }
                        }
                    }
                    else
                    {
                        // On a cache hit the file is parsed as is, with no checksum check.
                        DBG.Log("Loading config file from cache", DBG.LogSeverity.INFO);
                        using (var pr1 = new PrintProfileScope( "ConfigLoad"))
                        {

                            using (var pr2 = new PrintProfileScope( "ConfigLoadBXml"))
                            {
                                var fs = new FileStream(configFilePath, FileMode.OpenOrCreate, FileAccess.Read);
                                try
                                {
                                    xmlDoc = new BXmlDocument();
                                    xmlDoc.Load(fs);
                                }
                                finally
                                {
                                    ((IDisposable)fs).Dispose();
                                }
                                
                            }
                        }
                    }
                }
                else
                {
                    using (var pr2 = new PrintProfileScope("ConfigLoadBXml"))
                    {
                        var filename = string.Empty;

                        // Project-local reads come from the project output tree, keyed by channel,
                        // version and config id.
                        filename = IOUtil.ProjectOutPath + string.Format("dominations/{0}/{1}/configs/LiveADK/{2}", PackageConfig.instance.gameChannel, GlobalVars.version, ((int)data["config_id"] + ".bxml"));
                        filename = filename.Replace('/', Path.DirectorySeparatorChar);
                        using (var pr3 = new PrintProfileScope("ConfigLoadBXml"))
                        {
                            var fs = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Read);
                            try
                            {
                                xmlDoc = new BXmlDocument();
                                xmlDoc.Load(fs);
                            }
                            finally
                            {
                                ((IDisposable)fs).Dispose();
                            }
                        }
                    }
                    dataVersion.Version = (int)data["config_id"];
                }
            }
            else
            {
                using (var pr = new PrintProfileScope( "ConfigAssembleToBXml"))
                {
                }
            }

            // Configs count as loaded only when a document was actually read.
            if (xmlDoc != null)
            {
                using (new PrintProfileScope("ConfigParse"))
                {
                    gameConfig = new GameConfig();
                    GlobalVars.Init(xmlDoc.Root.FindChild("globalVars"));

                    var initTime = Time.realtimeSinceStartup;
                    GameConfig.Initialize(gameConfig, xmlDoc);
                    DBG.Log("Ana read config:" + (Time.realtimeSinceStartup - initTime), DBG.LogSeverity.WARN);
                }

                bool autoLogin = IOUtil.ReadBoolFromLocalProfileRoot("auto_login", false);
                // IAPs are registered only on mobile devices or when the local profile sets
                // auto_login.
                if (Util.IsMobileDevice() || autoLogin)
                {
                    var iaps = xmlDoc.Root.FindChild("IAPS").FindChildren("IAP");
                    foreach (var t in iaps)
                    {
                        // Each IAP is added inside its own try, so one bad entry does not stop the
                        // rest.
                        var itemInit = new PurchaseItemInit();
                        try
                        {
                            var chargeId = Util.XmlString(t, "chargeId", string.Empty);
                            itemInit.chargeId = chargeId;          
                            stringBuilder.Append("*** Adding IAP ").Append(chargeId).AppendLine();
                            m_purchaseMgr.AddPurchasableItem(itemInit);
                        }
                        catch (Exception exc)
                        {
                            var debugLog = "Exception adding IAP: " + t.Attributes.ToString() + " " + exc.ToString();
                            stringBuilder.AppendLine(debugLog);
                            DBG.Log(debugLog, DBG.LogSeverity.ERROR, DBG.Category.IAP);
                        }
                    }
                }
                RememberReportingSetting();

                //Mark when configs have been init
                WinMgr.GetInstance().FinishLoadingBarStep("InitConfigs");

                m_configLoaded = true;
                initConfigsComplete = true;
                // Drops the parsed document so it can be collected once the config is built.
                xmlDoc = null;
            }
        }
    }

    /// <summary>
    /// This is the place to start up code that is supposed to run only once per app launch.
    /// You will be tempted to init things here that rely on the result of data processed from
    /// the server. Those things should be run in a seperate soft reset routine. This may have
    /// functional implications when testing sign-in - don't worry it is supposed to be the case.
    /// Was TestDataInit.
    /// </summary>
    private void InitCore()
    {
        // Keeps the screen from dimming while the game runs.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        // Set before any other step, because later steps call GetInstance.
        m_instance = this;
        buildVersion = (BuildVersion)FindObjectOfType(typeof(BuildVersion));
        buildVersion.Init();
        
        dataVersion = DataVersion.GetInstance();
        dataVersion.Init();

        // A new major build version wipes cached configs, localization and asset bundles, so files
        // from the older build are not reused. A minor change alone keeps them.
        if (dataVersion.VersionMajor != buildVersion.VersionMajor)
        {
            dataVersion.VersionMajor = buildVersion.VersionMajor;
            dataVersion.VersionMinor = buildVersion.VersionMinor;

            if (Directory.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + "Configs"))
                Directory.Delete(Application.persistentDataPath + Path.DirectorySeparatorChar + "Configs", true);
            if (Directory.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + "Loc"))
                Directory.Delete(Application.persistentDataPath + Path.DirectorySeparatorChar + "Loc", true);
            if (Directory.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + "AssetBundles"))
                Directory.Delete(Application.persistentDataPath + Path.DirectorySeparatorChar + "AssetBundles", true);
        }

        BlobDesc.StaticInit(SaveDataUtil.NEW_DEV_SAVE_VERSION);

        Tag.StaticInit();

        // Registered early so that exceptions during the rest of startup are also caught.
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

        MainThreadQueue.Initialize();

        Util.InitPRNG();

        m_entitiesByUniqueId = new Dictionary<int, EntityController>();
        m_entitiesToRemove = new List<EntityController>();
        miscMessagesMgr = new MiscMessageMgr();
        flavorText = new FlavorTextMgr();
        m_entitiesInSimulation = new HashSet<EntityController>();
        m_inputArbitrator = new GameInputArbitrator();
        m_inputArbitrator.Init();
        InputFilter.Init();

        m_onSoftResetCallbackList = new List<EntityController>();
        gameObject.AddComponent<RailsMgr>();

        m_configsHaveBeenInitOnce = false;
        m_md5 = MD5.Create();
        fuzzedServerTime = FuzzedLong.Create(ref mainCoefficients, -1L);
        // These debug flags are forced off on every launch, whatever the scene set.
        PackageConfig.instance.printInfomationLog = false;
        PackageConfig.instance.readFromLocal = false;
        LtDebugObject.Instance.useDebugDeviceID = false;
        LtDebugObject.Instance.PrintSpellLog = false;
        LtDebugObject.Instance.showInfo = false;
        EquipmentSystem.EquipmentManger.CreateInstance();

        //装备模块 - 用户物品信息同步
        KnapsackGoodsDataManager.CreateKnapsackGoodsDataManagerObj();
    }

    /// <summary>
    /// Returns the local path of the given json file, downloading it again
    /// when the cached copy fails verification.
    /// </summary>
    public string FileJsonPath(string itemPath)
    {
        if (PackageConfig.instance.readFromLocal == false)
        {
            var url = "Json/" + itemPath + ".txt";
            // The md5 entry is looked up by the last path segment, while the local file keeps the
            // full path. For example, "pve/map01" is checked as "map01.txt".
            string fileName = itemPath.Substring(itemPath.LastIndexOf("/") + 1) + ".txt";
            string filePath = IOUtil.GetLocalFilePath(itemPath + ".txt", "Json");
            bool verifyResult = Util.VerifyFile(fileName, filePath, "md5");
            if (!verifyResult)
            {
                DBG.Log("local activeity be changed", DBG.LogSeverity.WARN);
                UnityEngine.Debug.Log("local activeity be changed");
                string dir = System.IO.Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
                {
                    System.IO.Directory.CreateDirectory(dir);
                }

                // If the download fails, the path is still returned, and the file there may be
                // stale or absent.
                Response response = CALLALIOTransferUtility.Download(url, CALLALIOTransferUtility.Server.LT);
                if (response.Exception == null)
                {
                    UTF8Encoding utf8WithoutBom = new UTF8Encoding(false);
                    File.WriteAllText(filePath, response.Body, utf8WithoutBom);
                }
            }

            return filePath;
        }
        else
        {
            var filename = IOUtil.ProjectOutPath + string.Format("dominations/" + PackageConfig.instance.gameChannel + "/" + GlobalVars.version + "/Json/{0}.txt", itemPath);
            UnityEngine.Debug.Log(filename);
            return filename;
        }
    }

    #region File Utilities

    public string LoadPveFileByName(string mapName)
    {
        if (PackageConfig.instance.readFromLocal == false)
        {
            var url = "Json/" + mapName + ".txt";
            string fileName = mapName.Substring(mapName.LastIndexOf("/") + 1) + ".txt";
            string filePath = IOUtil.GetLocalFilePath(mapName + ".txt", "Json");
            // Uses the same verify-then-download rule as FileJsonPath.
            if (!Util.VerifyFile(fileName, filePath, "md5"))
            {
                string dir = System.IO.Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(dir) && !System.IO.Directory.Exists(dir))
                {
                    System.IO.Directory.CreateDirectory(dir);
                }

                Response response = CALLALIOTransferUtility.Download(url, CALLALIOTransferUtility.Server.LT);
                if (response.Exception == null)
                {
                    UTF8Encoding utf8WithoutBom = new UTF8Encoding(false);
                    File.WriteAllText(filePath, response.Body, utf8WithoutBom);
                }
            }

            // Throws if the file is absent, for example after a failed download with no earlier
            // copy.
            string result = File.ReadAllText(filePath);
            return result;
        }
        else
        {
            var filename = IOUtil.ProjectOutPath + string.Format("dominations/" + PackageConfig.instance.gameChannel + "/" + GlobalVars.version + "/Json/{0}.txt", mapName);
            string result = File.ReadAllText(filename);
            return result;
        }
    }

    #endregion File Utilities

    /// <summary>
    /// This functions initializes the debug system and flags.
    /// </summary>
    private void InitDebug()
    {        
        MemoryMgr.StaticInit();
        DBG.StaticInit();
        DBG.RegisterCallback();

        // These are structs filled field by field, so any field added to DebugLogSettings must be
        // set here before use.
        DBG.DebugLogSettings infoLogSettings;
        infoLogSettings.ShouldLogToFile = true;
        infoLogSettings.ShouldLogToOutput = true;
        infoLogSettings.ShouldLogToServer = false;

        DBG.DebugLogSettings warningLogSettings;
        warningLogSettings.ShouldLogToFile = true;
        warningLogSettings.ShouldLogToOutput = true;
        warningLogSettings.ShouldLogToServer = false;

        DBG.DebugLogSettings errorLogSettings;
        errorLogSettings.ShouldLogToFile = true;
        errorLogSettings.ShouldLogToOutput = true;
        errorLogSettings.ShouldLogToServer = false;

        // The same three settings are copied to each category, so all five log to file and output
        // and none log to the server.
        DBG.AddLogSetting(DBG.Category.Main, infoLogSettings, warningLogSettings, errorLogSettings);
        DBG.AddLogSetting(DBG.Category.Temp, infoLogSettings, warningLogSettings, errorLogSettings);
        DBG.AddLogSetting(DBG.Category.System, infoLogSettings, warningLogSettings, errorLogSettings);
        DBG.AddLogSetting(DBG.Category.Localization, infoLogSettings, warningLogSettings, errorLogSettings);
        DBG.AddLogSetting(DBG.Category.Omniata, infoLogSettings, warningLogSettings, errorLogSettings);

        // The profile must exist before the log preferences below are read from it. Missing keys
        // default to "NORMAL".
        IOUtil.CreateOrLoadLocalProfile("default"); 
        IOUtil.CreateLogFile("LocalInfoLog");

        string showInfoLogsPref = IOUtil.ReadValueFromLocalProfileRoot("showInfoLogsPref", "NORMAL"); 
        string showWarningLogsPref = IOUtil.ReadValueFromLocalProfileRoot("showWarningLogsPref", "NORMAL"); 
        string showErrorLogsPref = IOUtil.ReadValueFromLocalProfileRoot("showErrorLogsPref", "NORMAL"); 
        
        DBG.SetShowInfo(showInfoLogsPref);
        DBG.SetShowWarn(showWarningLogsPref); 
        DBG.SetShowError(showErrorLogsPref);
        
        // The file logger is attached last, once the log file exists.
        DBG.SetFileLogger(new LoggerFunction(IOUtil.WriteToLogFile)); 
    }
    
    /// <summary>
    /// This functions initializes the ui systems.
    /// </summary>
    private void InitEarlyUI()
    {
        // Requires a scene object named "WinMgr" that carries a WinMgr component; otherwise this
        // throws.
        WinMgr.SetInstance(GameObject.Find("WinMgr").GetComponent<WinMgr>());
        WinMgr.GetInstance().UIRoot = uiRoot;
    }

    /// <summary>
    /// This functions makes sure the ExtraMapDataController on the map is up-to-date.
    /// ExtraMapDataController is just tilesetter.
    /// </summary>
    public void InitExtraMapDataController()
    {
        // Exactly one tilesetter is kept as it is. If there are none, one is created. If there are
        // two or more, all are deleted and a fresh one is made.
        List<EntityController> tilesetterList = tagQuery.Get(TagEnum.tilesetter);
        // The loop iterates a copy, so it stays valid if removal changes the list tagQuery
        // returned.
        List<EntityController> tilesetterListToCheck = new List<EntityController>(tilesetterList);
        EntityController tilesetterToSetup = null;
        bool doSetup = false;

        if (tilesetterList.Count >= 2)
        {
            DBG.Log("More than one extra map data object detected, deleting all and remaking", DBG.LogSeverity.SEVERE);
            foreach (EntityController tileFind in tilesetterListToCheck)
            {
                GetInstance().RemoveFromSimulation(tileFind);
                GetInstance().DeleteGameObject(tileFind);
                doSetup = true;
            }
        }
        else if (tilesetterList.Count == 0)
        {
            doSetup = true;
        }

        if (doSetup)
        {
            //create the tileset controller
            tilesetterToSetup = GameObjectFactory.CreateEntityByConfig(TagEnum.tilesetter, GetInstance().pm);
            // The position is marked safe for persistence before the entity joins the simulation.
            tilesetterToSetup.isobody.MarkPositionSafeForPersistence();
            tilesetterToSetup.SetTileset("default");
            GetInstance().AddToSimulation(tilesetterToSetup);
            GetInstance().InsertEntity(tilesetterToSetup);
        }
    }

    /// <summary>
    /// Rebuilds the world from worldPM and worldObjects. Returns without calling OnComplete when an
    /// app update is required, or when under attack without forceLogin.
    /// </summary>
    public void InitializeNewWorld(PlayerModel worldPM, ICollection<EntityController> worldObjects, Action OnComplete)
    {
        var t = DateTime.Now;
        DBG.Log("tick:"+t.ToString()+" Step9_10 Start InitializeNewWorld", DBG.LogSeverity.WARN);
        GetInstance().StatisticsEnterRate("6");
        
        // Reloading the world implies a soft reset. Don't do anything if there's a hard reset.
        if (GlobalVars.isInRequiresAppUpdate)
        {
            return;
        }

        if (GlobalVars.isUnderAttack && !GetInstance().forceLogin)
        {
            return;
        }

        // We've gotten the list of new objects, all we need to do is mark them for addition, and give them a new gameID
        if (GlobalVars.allowInitNewWorldMemoryCorrection)
        {
            MemoryCorrectionCheck();
        }
        GlobalVars.isInWorldInitialization = true;
        
        // In an attack or replay, the defender's model is the one reset; otherwise the player's
        // own model is reset.
        if(IsInAttackState() || IsInReplay())
        {
            battleMgr.GetDefenderModel().ResetNonPersistentStats();
            battleMgr.GetDefenderModel().LoadNonPersistentNationBonuses();
        }
        else
        {
            pm.ResetNonPersistentStats();
            pm.LoadNonPersistentNationBonuses();
        }

        //Update time offset before any serivces start initializing. This includes initializing based on mission state.
        timeOffset = worldPM.GetTimeWarpTime();
        noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Hide();

        // add entities to pool
        if (m_entitiesToAddQueue.Count > 0)
        {
            // The count is taken once, so exactly the entities queued at entry are moved to the
            // pool.
            for (int i = 0, count = m_entitiesToAddQueue.Count; i < count; ++i)
            {
                var entity = m_entitiesToAddQueue.Dequeue();
                GameObjectFactory.AddToEntityPool(entity.entityId, entity);
            }
            m_entitiesToAddQueue.Clear();
        }

        // Combat tests skip the flush.
        if (!GlobalVars.isDoingCombatTest)
        {
            FlushPersistenceQueues();
        }

        // Game speed is restored to normal before the new world starts.
        Time.timeScale = 1f;
        //READ THIS FIRST SINCE ALL THE MODEL DATA IS USED FROM INPUT PARAMETERS FOR THE NEW WORLD
        
        GetInstance().ResetWorld();
       

        GetInstance().citizenManager.Reset();
        
        // When a guided step has no camera_position tag, the camera moves to the first town hall,
        // or to the origin if there is none.
        if (RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.CurrentStep() != null && !RailsMgr.Instance.CurrentStep().HasTags(TagEnum.camera_position))
        {
            List<EntityController> loc2 = GetInstance().tagQuery.Get(TagEnum.town_hall);
            if (loc2.Count > 0)
            {
                Util.LookAt(loc2[0]);
				CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;
            }
            else
            {
                Camera.main.transform.position = Vector3.zero;
            }
        }

        // Marked unfinished before objects are added; AddToSimulation and the queue below populate
        // the world.
        GlobalVars.isWorldFinishedPopulating = false;
        AddToSimulation(worldObjects);

        //Invalidate the cached animations to facilitate faster lookups
        if (tk2DSpriteAnimMgr != null)
        {
            tk2DSpriteAnimMgr.InvalidateCache();
        }

        m_fixedUpdateCount = 0;
        
        //if the state is in attack, create the new replay data
        if(IsInAttackState())
        {
            // A new replay is recorded for every attack. It holds both ids, the initial objects,
            // both model snapshots, both bags and the server's starting seed.
            m_replay = new Replay();
            m_replay.attacker = player.GetPlayerStatusModel().playerId;
            m_replay.defender = m_currentBattleConfig.playerId;
            m_replay.data.SetInitialWorldObjects(worldObjects);
            m_replay.data.SetAttackerModelSnapshot(GetInstance().pm.GetReplaySaveData());
            m_replay.data.SetDefenderModelSnapshot(worldPM.GetSaveData(true, battleMgr.IsWorldWar()));
                        
            //获得攻击方背包records列表
            Dictionary<string, object> myKnapsackRecords = new Dictionary<string, object>();
            // Bag entries are keyed by their index as a string, "0", "1" and so on, in list order.
            for (int i = 0; i < KnapsackGoodsDataManager.Instance.bagData.Count; i++)
            {
                object knapsackRecord = KnapsackGoodsDataManager.Instance.bagData[i].GetReplayData();
                myKnapsackRecords.Add(i.ToString(), knapsackRecord);
            }
            //获得防守方背包records列表
            Dictionary<string, object> othsersKnapsackRecords = new Dictionary<string, object>();
            for (int i = 0; i < KnapsackGoodsDataManager.Instance.otherBagData.Count; i++)
            {
                object knapsackRecord = KnapsackGoodsDataManager.Instance.otherBagData[i].GetReplayData();
                othsersKnapsackRecords.Add(i.ToString(), knapsackRecord);
            }
            m_replay.data.SetAttackerKnapsackSnapshot(myKnapsackRecords);
            m_replay.data.SetDefenderKnapsackSnapshot(othsersKnapsackRecords);
      
            //TEMP:Starting Conditions sent by server
            m_replay.data.SetStartingRandomSeed(m_currentBattleConfig.startingRandomSeed);
            m_replay.timeCreated = getTime();
            m_replay.CreateUniqueId();
        }

        Singleton<AccountManager>.Instance.RefreshVipLevelInfo();

        // Everything in this callback runs only after the queued models have been added.
        ProcessAddToSimulationQueue((model) =>
        {
            // The login-keep and reset flags are cleared only here, once the world is populated.
            isInLoginKeep = false;
            GlobalVars.isInSoftReset = false;
            isInHardReset = false;
            m_OnGetSolution = null;
            m_OnReplayComplete = null;

            if (RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.CurrentStep().HasTags(TagEnum.dialog) == false)
            {
                RailsMgr.Instance.StartStep(RailsMgr.Instance.CurrentStep());
            }

            //Update default UI after all relevant models have been added to the simulation
            if(player.GetPlayerStatusModel().playerId.id == player.id.id)
            {
                // The default-play UI is prepared only when the status model belongs to the local
                // player, not while viewing another base.
                WinMgr.GetInstance().PrepareUIForDefaultPlay();
            }
        
            //Mark new world initialized
            GlobalVars.isInWorldInitialization = false;
            Hashtable returnParams = Hash.Create();
            CoreMessageLoop.FireWelcomeBackMessage(returnParams);

            // Any response to right click mouse closes any control panel that is open, including most bars.
            if (!RecoverCachedData(false))
            {
                // Active input is stopped only when no cached data was recovered.
                Util.StopActiveInput(true); // This means active user clicks have not been propagated onto the map yet
            }

            new InitializeNewWorld_c__AnonStoreyD4 { parent = this, worldPM = worldPM, OnComplete = OnComplete ?? delegate { } }.m__17E(model);
        }, worldPM, true);
    }

    private void InitializeReportingSetting()
    {
    }

    private void InitLeagueRankings()
    {
        GetInstance().GetServer().GetLeagueRankingData(__Hotfix_GetRankingDataSuccessCB);
    }

#if KEPT_OUT
    /// <summary>
    /// Picks a language and loads its localization bxml. On the non-local path with download turned
    /// off, nothing is loaded and no error is raised.
    /// </summary>
    private IEnumerator InitLocalization(string filename, bool resetForConfig)
    {
        WinMgr.GetInstance().StartLoadingBarStep(AchievementTag.TAG_INIT_LOCALIZATION);
        bool download = true; //the previous localization file need update
        string language;
        // Google Play builds always follow the game language. Other builds prefer the last saved
        // language and fall back to the game language when none is stored.
        if (PackageConfig.instance.gameChannel == "googleplay")
        {
            language = GetGameLanguage();
        }
        else
        {
            language = IOUtil.ReadValueFromLocalProfile(IOUtil.KEY_LAST_LANGE);
            if (language == string.Empty)
            {
                language = GetGameLanguage();
            }
        }
        string fileMd5 = string.Empty;
        bool loadSucceed = false;
        Response response = null;

        yield return new WaitForEndOfFrame();

        if (!PackageConfig.instance.readFromLocal)
        {
            var url = bxmlUrl + language + bxmlSuffix;
            string filePath = IOUtil.GetLocalFilePath(language + bxmlSuffix, IOUtil.LOC_DIRECTORY);

            string fileData = GetLocFileData(language);

            // The loc entry has the form "name,version,md5". Fewer than three fields throws, and a
            // non-numeric version leaves 0.
            string[] results = fileData.Split(',');
            int parsedLocFileVersion = 0;
            this.versionName = results[0];
            int.TryParse(results[1], out parsedLocFileVersion);
            fileMd5 = results[2];

            // Kinda hackey way to check if we shouldn't be allowed to download new loc information.
            // All it does is check if the xml has been downloaded.
            if (disableXMLConfigDownload)
            {
                download = false;
            }

            if (download)
            {
                // filename is the md5 list key that is checked against the file on disk.
                if (!Util.VerifyFile(filename, filePath, "md5")) //if the locFile md5 not the same as local
                {
                    var bytes = new byte[0];

                    float beginTime = Time.realtimeSinceStartup;
                    using (var xmlLoadTimeProfiler = new PrintProfileScope("DownloadLanguage"))
                    {
                        DBG.Log("Init.DownloadLocalization() with " + url, DBG.LogSeverity.VERBOSE, DBG.Category.Localization);
                        response = CALLALIOTransferUtility.Download(url, CALLALIOTransferUtility.Server.LT);
                        DBG.Log("Ana language download time:" + (Time.realtimeSinceStartup - beginTime), DBG.LogSeverity.WARN);
                    }

                    if (response.Exception == null)
                    {
                        // The frame waits spread decompressing and parsing over several frames.
                        yield return new WaitForEndOfFrame();
                        using (var memoryAllocProfiler = new PrintProfileScope( "DecompressLanguages"))
                        {
                            // If the local language bxml doesn't exist, or the MD5 value doesn't match the one specified in the txt file, update.
                            bytes = Util.DecompressGZIP(response.Data);
                            string dir = Path.GetDirectoryName(filePath);
                            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                            {
                                Directory.CreateDirectory(dir);
                            }
                            File.WriteAllBytes(filePath, bytes);
                            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                            yield return new WaitForEndOfFrame();
                            m_language = new BXmlDocument();
                            yield return new WaitForEndOfFrame();
                            ((BXmlDocument)m_language).Load(fs, GetGameLanguage());
                            yield return new WaitForEndOfFrame();
                            // LangVersion changes only after a fresh download.
                            dataVersion.LangVersion = parsedLocFileVersion;
                            loadSucceed = true;
                            ((BXmlDocument)m_language).FindChild(GLOBAL_LOC_MGR_TREE_ID).AddChild(((BXmlDocument)m_language).FindChild(configLocMgrTreeId));
                        }
                    }
                }
                else //local loc file be prefect
                {
                    using (var memoryAllocProfiler = new PrintProfileScope( "ConfigLoadBXml"))
                    {
                        FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                        yield return new WaitForEndOfFrame();
                        m_language = new BXmlDocument();
                        yield return new WaitForEndOfFrame();
                        ((BXmlDocument)m_language).Load(fs, GetGameLanguage());
                        yield return new WaitForEndOfFrame();
                        loadSucceed = true;
                        ((BXmlDocument)m_language).FindChild(GLOBAL_LOC_MGR_TREE_ID).AddChild(((BXmlDocument)m_language).FindChild(configLocMgrTreeId));
                    }
                }
            }
        }
        else
        {
            using (var memoryAllocProfiler = new PrintProfileScope( "ConfigLoadBXml"))
            {
                FileStream fs;
                string filePath;
                byte[] bytes;
                // Project-local builds may still pull localization from the web, always in the
                // game language.
                if (isUseWebDownLoc)
                {
                    string language1 = GetGameLanguage();
                    
                    var url = bxmlUrl + language1 + bxmlSuffix;
                    using (var memoryAllocProfiler1 = new PrintProfileScope("DownloadLanguage"))
                    {
                        response = CALLALIOTransferUtility.Download(url, CALLALIOTransferUtility.Server.LT);
                    }
                    bytes = Util.DecompressGZIP(response.Data);

                    filePath = IOUtil.GetLocalFilePath(language1 + bxmlSuffix, IOUtil.LOC_DIRECTORY);
                    string dir = Path.GetDirectoryName(filePath);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    File.WriteAllBytes(filePath, bytes);
                    fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    yield return new WaitForEndOfFrame();
                    m_language = new BXmlDocument();
                    yield return new WaitForEndOfFrame();
                    ((BXmlDocument)m_language).Load(fs, GetGameLanguage());
                    yield return new WaitForEndOfFrame();
                    dataVersion.LangVersion = 1;
                    loadSucceed = true;
                }
                else
                {
                    filePath = IOUtil.ProjectOutPath + string.Format("dominations/" + PackageConfig.instance.gameChannel + "/" + GlobalVars.version + "/Loc/" + GetGameLanguage() + bxmlSuffix);
                    fs = new FileStream(filePath, FileMode.Open, FileAccess.Read); 
                    m_language = new BXmlDocument();
                    ((BXmlDocument)m_language).Load(fs, GetGameLanguage());
                    dataVersion.LangVersion = 1;
                }
                loadSucceed = true;
                ((BXmlDocument)m_language).FindChild(GLOBAL_LOC_MGR_TREE_ID).AddChild(((BXmlDocument)m_language).FindChild(configLocMgrTreeId));
            }
        }
        // An error is reported only when a download ran and failed.
        if (loadSucceed)
        {
            Analytics.GetEvent<ServerEvent>().Info("loc_download", "Init Localization");
        }
        else if (response != null && response.Exception != null)
        {
            DBG.Log("Init.InitLocalization() Failed to load language bxml from s3 \n" + response.Exception, DBG.LogSeverity.INFO);
            PromptRetryConsistencyError(response.Exception);
            GlobalVars.inPersistenceError = true;
            try
            {
                Util.ForceSplunkLog("Error download language bxml:" + response.Exception.ToString());
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        WinMgr.GetInstance().FinishLoadingBarStep(AchievementTag.TAG_INIT_LOCALIZATION);
    }
#endif


    [DebuggerHiddenAttribute]
    private IEnumerator InitOtherGameSystemsOnApplicationStart()
    {
        InitPurchasing();

        // Set up local profile and retrieve/save mac address.
        IOUtil.SaveLocalMacAddress();

        // Download or load the xml config
        InitConfigs(true, null);

        yield return new WaitForEndOfFrame();

        // This must be last as it causes localization refreshes
        yield return StartCoroutine(InitLocalization(DataVersion.GetInstance().LanguageKey, true));

        //Now that the initial configs are loaded it's time to load the AB manifest
        yield return WinMgr.GetInstance().StartCoroutine(InitAssets());
        WinMgr.GetInstance().StopCoroutine("InitAssets");
    }

    [DebuggerHiddenAttribute]
    private IEnumerator InitOtherGameSystemsOnSoftReset()
    {
        float time = Time.realtimeSinceStartup;
        InitPlayer();
        yield return new WaitForEndOfFrame();

        //The stuff unders shouldn't need the xml data
        yield return StartCoroutine(InitChat());

        InitLeagueRankings();
    }

    private void InitPathing()
    {
        // Pooling is set up only on devices that are low on neither memory nor CPU, and the pool
        // is sized to the per-frame pathing request limit.
        if(ScalabilityMgr.IsLowMem() == false && ScalabilityMgr.IsLowCPU() == false)
        {
            //Only init pooling when not low memory and not lowcpu, this way its not necesseccary to treat it as a special case
            FloodSearcher.InitPool(GlobalVars.MAX_PATHING_REQUESTS_PER_FRAME);
        }    
    }
    
    private void InitPlayer()
    {
        // During login-keep, the existing player and models are kept.
        if (!isInLoginKeep)
        {
            player = new Player();
            player.id = new PlayerID();
            player.id.id = userId;

            //Set the player status model and the pm, so that these things aren't necessarily coming from the server
            pm = new PlayerModel();
            psm = new PlayerStatusModel();
            psm.rating = GlobalVars.PLAYER_STARTING_TROPHIES; // set this to whatever the default is based off the XML, but this will make us start at the right place forever.
            player.SetPlayerStatusModel(psm);
        }
    }

    [DebuggerHiddenAttribute]
    private IEnumerator InitPurchasing()
    {
        yield break;
    }

    private void InitScalabilitySystem()
    {
        // Must run before the queries below. Both adjustments can apply on the same device.
        ScalabilityMgr.Init(GlobalVars.ApplicationMinSystemMemory, GlobalVars.ApplicationMinGPUMemory);
        
        if (ScalabilityMgr.IsLowFillRate())
        {
            AdjustForLowFillRate();
        }

        if (ScalabilityMgr.IsLowMem())
        {
            AdjustForLowMemory();
        }
        
        // Texture unloading is set up after the low-memory adjustment.
        InitTextureUnloadManager();
    }
}
