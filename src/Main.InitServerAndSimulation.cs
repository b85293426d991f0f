using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Security.Cryptography;

using System.Xml.Serialization;

using System.Security.Cryptography.X509Certificates;

public partial class Main : MonoBehaviour
{    
    // Creates a server instance
    void InitServer()
    {
        // Both URLs default to the base server. Branches that do not assign a chat URL keep chat
        // on the base server, and the notice URL stays empty.
        ServerInitValues initValues = new ServerInitValues();
        string tempServerURL = Util.DecodeString(TELRILIO_BASE_URL);
        string tempWWServerURL = Util.DecodeString(TELRILIO_BASE_URL);

        string appName = TELRILIO_GAME_NAME_CALLALIO;
        string wwIp = "snc/v1/worldwar/hitme";
        // appEnv is set only by the live notice switch. Other branches get a notice URL of just
        // "/".
        string appEnv = string.Empty;

        switch (buildVersion.Branch)
        {
            case BuildVersion.BuildBranch.Dev:
                DBG.Log("Executing client from DEV branch", DBG.LogSeverity.INFO, DBG.Category.System);

                // Each branch group adds its own offset to the dev save version. The add
                // accumulates, so running this twice shifts it again.
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 10000;
                break;
            case BuildVersion.BuildBranch.QA:
            case BuildVersion.BuildBranch.WorldWar:
            case BuildVersion.BuildBranch.ThreeOne:
            case BuildVersion.BuildBranch.ThreeFive:
            case BuildVersion.BuildBranch.ThreeFiveAsia:
            case BuildVersion.BuildBranch.ThreeFiveAsiaADK:
            case BuildVersion.BuildBranch.Event_MakingFriends:
            case BuildVersion.BuildBranch.Event_BigLoot:
            case BuildVersion.BuildBranch.ThreeFiveUnityFive:
            {
                DBG.Log("Executing client from QA branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_WW_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 20000;
            }
                break;
            case BuildVersion.BuildBranch.QAADK:
            case BuildVersion.BuildBranch.QA2:
            case BuildVersion.BuildBranch.QA2ADK:
            case BuildVersion.BuildBranch.One0One:
            case BuildVersion.BuildBranch.OneOne:
            case BuildVersion.BuildBranch.OneTwo:
            case BuildVersion.BuildBranch.OneThree:
            {
                DBG.Log("Executing client from QA branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_QA_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 20000;
            }
                break;
            case BuildVersion.BuildBranch.QAPROD:
                DBG.Log("Executing client from Automation branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_QA_PROD_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 30000;
                break;
            case BuildVersion.BuildBranch.Automation:
                DBG.Log("Executing client from Automation branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_QA2_URL);
                tempWWServerURL = Util.DecodeString(TELRILIO_QA2_CHAT_URL);
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 30000;
                break;
            case BuildVersion.BuildBranch.LiveADK:
            case BuildVersion.BuildBranch.Live:
            case BuildVersion.BuildBranch.LiveAsia:
            case BuildVersion.BuildBranch.LiveADKAsia:
            {
                DBG.Log("Executing client from LIVE branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_LIVE_SERVER);
                // The package config can override the decoded live server. Values not listed keep
                // the decoded URL.
                switch(PackageConfig.instance.serverType)
                {
                    case PackageConfig.ServerLinkUrl.TEST:
                        tempServerURL = "http://10.80.2.122:8080";
                        break;
                    case PackageConfig.ServerLinkUrl.ZHOUZHUKONG:
                        tempServerURL = "http://10.80.2.119:8080";
                        break;
                    case PackageConfig.ServerLinkUrl.GUOWEI:
                        tempServerURL = "http://10.80.2.105:8080";
                        break;
                    case PackageConfig.ServerLinkUrl.OUTER_NET_TAIWAN_TEST:
                        tempServerURL = "http://203.0.113.10:8081";
                        break;
                    case PackageConfig.ServerLinkUrl.GUOWEITEST:
                        tempServerURL = "http://10.80.5.63:8011";
                        break;
                    case PackageConfig.ServerLinkUrl.TAIWAN:
                        tempServerURL = "http://tw.game-server.example";
                        break;
                    case PackageConfig.ServerLinkUrl.OUTER_NET_MAIN_TEST:
                        tempServerURL = "http://203.0.113.10:8084";
                        break;
                    case PackageConfig.ServerLinkUrl.CHINA_IOS:
                        tempServerURL = "http://ios.game-server.example";
                        break;
                    case PackageConfig.ServerLinkUrl.ARAB_IOS:
                        tempServerURL = "http://me.game-server.example";
                        break;
                }
                switch(PackageConfig.instance.noticeServerType)
                {
                    case PackageConfig.NoticeServerLinkUrl.OUTER_NET_MAIN_TEST:
                        appEnv = "http://203.0.113.10:8084";
                        break;
                    case PackageConfig.NoticeServerLinkUrl.OUTER_NET_TAIWAN_TEST:
                        appEnv = "http://203.0.113.10:8082";
                        break;
                    case PackageConfig.NoticeServerLinkUrl.TAIWAN:
                        appEnv = "http://tw.game-notice.example";
                        break;
                    case PackageConfig.NoticeServerLinkUrl.GUOWEI:
                        appEnv = "http://10.80.2.105:8080";
                        break;
                    case PackageConfig.NoticeServerLinkUrl.CHINA_IOS:
                        appEnv = "http://ios.game-notice.example";
                        break;
                    case PackageConfig.NoticeServerLinkUrl.ARAB_IOS:
                        appEnv = "http://me.game-notice.example";
                        break;
                }
                // Live builds always use the live chat URL, whatever server override was picked.
                tempWWServerURL = Util.DecodeString(TELRILIO_LIVE_CHAT_URL);
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 30000;
            }
                break;
            case BuildVersion.BuildBranch.Stage:
                DBG.Log("Executing client from STAGE branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_STAGE_URL);
                tempWWServerURL = Util.DecodeString(TELRILIO_LIVE_CHAT_URL);
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 30000;
                break;
            case BuildVersion.BuildBranch.ThirtyThirty:
                DBG.Log("Executing client from 3030 branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_3030BASE_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 40001;
                break;
            case BuildVersion.BuildBranch.FFBETA:
                DBG.Log("Executing client from FFBETA Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_3030BASE_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.VTrinh:
                DBG.Log("Executing client from DevI branch", DBG.LogSeverity.INFO, DBG.Category.System);
                break;
            case BuildVersion.BuildBranch.Internal:
                DBG.Log("Executing client from Internal Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_QA_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 20000;
                break;
            case BuildVersion.BuildBranch.FFHOTFIX:
            {
                DBG.Log("Executing client from FFHOTFIX Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_3030BASE_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 70000;
            }
                break;
            case BuildVersion.BuildBranch.TagDev:
                DBG.Log("Executing client from TagDev Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_TAG_URL);
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.TagNewDev:
                DBG.Log("Executing client from TagNewDev Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_TAG_NEW_URL);
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.AndyDev:
                DBG.Log("Executing client from DevA Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_ANDY_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 20000;
                break;
            case BuildVersion.BuildBranch.ScottDev:
                DBG.Log("Executing client from DevB Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_SCOTT_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.VinhDev:
                DBG.Log("Executing client from DevC Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_VINH_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.TELRILIO:
                DBG.Log("Executing client from TELRILIO master branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_ERIC_SERVER);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 10000;
                break;
            case BuildVersion.BuildBranch.QA1:
            case BuildVersion.BuildBranch.QA1ADK:
            case BuildVersion.BuildBranch.OneFour:
            case BuildVersion.BuildBranch.OneFive:
            case BuildVersion.BuildBranch.TwoZero:
            case BuildVersion.BuildBranch.TwoTwo:
            case BuildVersion.BuildBranch.TwoFive:
            case BuildVersion.BuildBranch.TwoEight:
            case BuildVersion.BuildBranch.KorBuild:
            case BuildVersion.BuildBranch.KoreaNation:
            case BuildVersion.BuildBranch.MultibaseLayout:
            {
                DBG.Log("Executing client from QA1 branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_QA_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 25000;
            }
                break;
            case BuildVersion.BuildBranch.SteveDev:
                DBG.Log("Executing client from DevD Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_STEVE_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.DamonDev:
                DBG.Log("Executing client from DevE Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_DAMON_URL);
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.ZackDev:
                DBG.Log("Executing client from DevF Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_ZACK_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.WallaceDev:
                DBG.Log("Executing client from DevG Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_WALLACE_URL);
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.JudahDev:
                DBG.Log("Executing client from DevH Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = Util.DecodeString(TELRILIO_JUDAH_URL);
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 50000;
                break;
            case BuildVersion.BuildBranch.OneFiveAsia:
                DBG.Log("Executing client from OneFiveAsia Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = NX_DEV_ASIA_URL;
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 25000;
                break;
            case BuildVersion.BuildBranch.TwoTwoAsia:
            case BuildVersion.BuildBranch.TwoTwoAsiaADK:
            case BuildVersion.BuildBranch.TwoFiveAsia:
            case BuildVersion.BuildBranch.TwoFiveAsiaADK:
                DBG.Log("Executing client from TwoTwoAsia Pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = ASIA_QA_URL;
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 25000;
                break;
            case BuildVersion.BuildBranch.WorldWarAsia:
            case BuildVersion.BuildBranch.WorldWarAsiaADK:
            case BuildVersion.BuildBranch.ThreeOneAsia:
            case BuildVersion.BuildBranch.ThreeOneAsiaADK:
                DBG.Log("Executing client from QA branch", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = ASIA_WW_URL;
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 20000;
                break;
            case BuildVersion.BuildBranch.EventSys:
                DBG.Log("Executing client using EventSys pool", DBG.LogSeverity.INFO, DBG.Category.System);
                tempServerURL = TELRILIO_EVENTSYS_URL;
                tempWWServerURL = tempServerURL;
                SaveDataUtil.NEW_DEV_SAVE_VERSION += 25000;
                break;
        }

        DBG.Log("Using TELRILIO login", DBG.LogSeverity.INFO);

        qstart = System.DateTime.Now;
        m_server = new ServerNXMREST();

        initValues.apiVersion   = 2;
        // Every URL gets a trailing slash, so the paths appended later must not start with one.
        initValues.baseURL      = tempServerURL      + "/";
        initValues.chatURL      = tempWWServerURL      + "/";
        initValues.noticeURL    = appEnv           + "/";
        initValues.appURLPrefix = appName        + "/";
        // The world-war URL is built from the game server, not the chat server.
        initValues.wwURL        = tempServerURL + "/" + wwIp;
        // Non-ship builds always report app version "1".
        if (GlobalVars.isShipBuild)
        {
            initValues.appVersion   = buildVersion.VersionMajor.ToString();
            // Adding an int to a string concatenates, so major version 3 becomes "310000", not
            // 10003.
            initValues.appVersion = initValues.appVersion + 10000;
        }
        else
        {
            initValues.appVersion   = "1";
        }
        initValues.configVersion = "2";
        initValues.buildHash     = TELRILIO_BUILD_HASH;
        initValues.s3URL        = Util.DecodeString(S3_CONFIG_URL);
        initValues.isToolServer = false;
        initValues.auth_func = SNCPostAuthFunc_threaded;
        
        m_server.Init(initValues);

        // The content check runs only after the server is initialised.
        contentCheck();
    }

    void InitVersioningSystem(Action OnComplete)
    {
        if (Util.IsMobileDevice())
        {            
            DBG.Log("Attempting load major version from s3", DBG.LogSeverity.INFO);
            // The branch name forms the CDN path, and 5 is passed as the limit for the download.
            Response versionTXT = CALLALIOTransferUtility.Download("configs/" + buildVersion.Branch + "/buildVersion.txt", CALLALIOTransferUtility.Server.CDN, 5);
            if (versionTXT.Exception == null)
            {
                DBG.Log("Loaded major version from s3", DBG.LogSeverity.INFO);
                int majorS3Version = 0;
                // An unparsable or empty body leaves the S3 version at 0, so the client is never
                // treated as outdated.
                int.TryParse(versionTXT.Body, out majorS3Version);
                
                DBG.Log("Local version = " + buildVersion.VersionMajor + " S3 version = " + majorS3Version, DBG.LogSeverity.INFO, DBG.Category.System);

                // Only a strictly newer remote major version blocks startup with the update
                // screen.
                if (buildVersion.VersionMajor < majorS3Version)
                {
                    Analytics.GetEvent<ErrorEvent>().Error("client_outdated", "InitVersioningSystem", buildVersion.VersionMajor.ToString());
                    ShowAppUpdateScreen();
                }
                else
                    OnComplete();
            }
            else
            {
                // On a download failure the client is not treated as outdated, and startup goes on.
                DBG.Log("Failed to load major version from s3 \n" + versionTXT.Exception, DBG.LogSeverity.INFO);
                OnComplete();
            }
        }
        else
            OnComplete();
    }
    
#if KEPT_OUT
    IEnumerator InitWinControllerPrefabs()
    {
        // This loads every WinController found under the UI resources path in one call.
        WinController[] all_windows = Resources.LoadAll<WinController>("UI");
        
        yield return All_Win_Controllers = all_windows;
    }

    // Initializes the WinMgr, the top level class that handles all UI windows.
    IEnumerator InitWinMgr()
    {
        GameObject mgrObj = new GameObject("UI_WindowMgr");
        mgrObj.layer = GameLayers.UI;
        Util.Parent(mgrObj, uiRoot);

        yield return winMgr = mgrObj.AddComponent<WinMgr>();

        // The UI root survives scene loads, so the window manager outlives the loading scene.
        GameObject.DontDestroyOnLoad(uiRoot);
    }
#endif

    void InitSplashSprite()
    {
        // Repeat calls reuse the existing splash sprite.
        if (m_splashSprite != null)
            return;

        GameObject prefab = (GameObject)Resources.Load("SplashSprite");

        // In sparse memory mode the splash textures are not loaded at all, so both stay null.
        if (GlobalVars.SparseMemoryMode)
        {
            hardSplash = null;
            softSplash = null;
        }
        else
        {
            softSplash = Resources.Load("UI/Source/splashScreens/NM_Logo") as Texture2D;
            hardSplash = Resources.Load("UI/Source/splashScreens/LANRATRA_Logo") as Texture2D;
        }

        m_splashSprite = (GameObject)GameObject.Instantiate(prefab);
        Util.Parent(m_splashSprite, uiRoot);

        m_splashTween = m_splashSprite.GetComponent<TweenAlpha>();
        m_splashTexture = m_splashSprite.GetComponent<UITexture>();
    }

    private void InitTextureUnloadManager()
    {
        int minCapMB = 40;
        // PVRTC textures use 4 bits per pixel and other formats are counted at 8, so every MB
        // figure below scales by bpp/8.
        int bpp = ScalabilityMgr.GetDeviceCompression() != ScalabilityMgr.CompressionType.PVRTC ? 8 : 4;
        // This is the floor for the texture cap. HD at 8 bpp gives 160 MB and non-HD gives 40 MB.
        // PVRTC halves both, to 80 and 20.
        int textureMemMinQuality = (ScalabilityMgr.GetAssetQuality() == AssetQuality.HD ? minCapMB * 4 : minCapMB * 1) * bpp / 8;
        int ramMB = SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize;

        // Linearly interpolate the budget based on device RAM (including Gfx):
        // [1024MB device] -> 560
        // [2048MB device] -> 900
        int lowRamMB = 1024;
        int lowBudgetMB = 560;
        int highRamMB = 2048;
        int highBudgetMB = 900;
        // The factor is not clamped, so RAM outside 1024..2048 extrapolates. 1536 MB gives 0.5 and
        // a 730 MB budget, 3072 MB gives 2.0 and 1240 MB, and 512 MB gives -0.5 and 390 MB.
        float ramFactor = (float)(ramMB - lowRamMB) / (float)(highRamMB - lowRamMB);
        int budgetMB = lowBudgetMB + (int)((highBudgetMB - lowBudgetMB) * ramFactor);

        int reservedMB = 275;
        int textureMemTopQuality = 140 * bpp / 8;
        // With bpp 8, a 1536 MB device gets 730 - 275 - 140 = 315 MB. Small or negative results
        // are caught by the floor below.
        int maxCapMB = budgetMB - reservedMB - textureMemTopQuality;

        // The cap never drops below the minimum-quality need, even when the RAM budget is
        // exhausted.
        int allocatedMB = System.Math.Max(maxCapMB, textureMemMinQuality);
        // The cap is passed in bytes. For example, 315 MB becomes 315 * 1024 * 1024.
        TextureUnloadManager.getInstance().EnableWithCap(allocatedMB * 1024L * 1024);
    }

#if KEPT_OUT
    IEnumerator InitSimulation()
    {
        var goList = new List<TransformVariables>(MapLoader.entityPostionList);
        
        int goListIndex = 0;
    // Insert the TransphormVariables into the worldtree.
    foreach (TransformVariables tv in goList)
    {
        // Because of the short-circuit, only successful inserts advance the counter. The coroutine
        // yields once per 500 inserted entities, so a large map does not stall one frame.
        if (NWT.Insert(tv, TreeType.ent) && (++goListIndex % 500) == 0)
        {
            yield return null;
        }
    }

	    yield return 0;

	    // The cumulative time of the execution of iterations of the main 'for' loop below.
	    long totalElapsedMilliseconds = 0;

	    // The point at which the primary long blocking execution section (the main 'for' loop below) ended.
	    var lastFrameTimePoint = DateTime.Now;

	    // Create the GameObjects (EntityControllers) from the TransformVariables.
	    for (var i = 0; i < goList.Count; i++)
	    {
            // Time is measured only while this loop runs. The timestamp is reset after each yield,
            // so frames spent suspended are not counted toward the heartbeat budget.
            totalElapsedMilliseconds += (long)DateTime.Now.Subtract(lastFrameTimePoint).TotalMilliseconds;

    	    // Once the accumulated work passes the heartbeat threshold, the counter resets and the
    	    // loop gives up the frame.
    	    if (totalElapsedMilliseconds >= MainConstants.Global.S4U_LONG_PERFORMANCE_HEART_BEAT_FREQ_IN_MILLIS)
	        {
                totalElapsedMilliseconds = 0;

                yield return 0;
    	    }

    		lastFrameTimePoint = DateTime.Now;

    	    TransformVariables tv = goList[i];

            bool stayInWorld = false;

            // Don't load non-persistent items in Home_Defense.
            // The easter egg base loads all entities on the world.
            if ((tv.player_id.type != PlayerType.USER) || isHomeDefenseMode || GlobalVars.base_type == GlobalVars.BASE_TYPE.FF_EASTER_EGG)
            {
                EntityController ec = EntityController.Create(tv, false, false, false, "(Populated by Main.InitSimulation)");

                if (ec != null)
                {
                    sim.AddEntity(ec);
                    ec.transform.parent = entityRoot.transform;
                    AttackSite.AddBuilding(player.id, ec);
                    stayInWorld = true;
                }
            }


            // Entities that were not created are taken out of the world tree, so the tree holds
            // only what the simulation has.
            if (!stayInWorld)
    	    {
                DBG.Log("Tried to remove " + tv.id);
    		    NWT.Remove(tv, TreeType.ent);
    	    }
    	}

	    if (Features.PLAYER_COLLISION_TEST)
	    {
    	    foreach (AI ai in sim.Collection<AI>())
    	    {
                StartCoroutine(ai.AddColliderWorkaround());
    	    }
	    }

	    // These flags are set before barracks and garages are built, so code that checks them can
	    // run while the rest of startup is still pending.
	    initSimulationComplete = true;
	    isSimRunning = true;
	    yield return 0;

	    // Must be called after object has been spawned / added to simulation
	    //Build AttackControllers for each BarrackAttackSite referenced in the map
	    foreach (EntityController entity in TroopTypeConfigMgr.GetAllTroopsParentOfType(EntityType.BARRACK))
    	{
            TroopTypeConfig troopTypeConfig = TroopTypeConfigMgr.GetTroopTypeConfig(entity.troopType);
            BarrackConfig barracksConfig = troopTypeConfig.troopConfig.barrackConfig;
            // Barracks without a barrack config get no spawned levels and no attack controller.
            if (barracksConfig == null)
                continue;


            int maxBarrackLevelAllowed = troopTypeConfig.maxLevel;
            int currBarrackLevel = 0;
            // This spawns levels upward from 1 until the barrack has a child or a spawn fails. An
            // existing child's level is kept as the current level.
            for (int lvl = 1; lvl <= maxBarrackLevelAllowed; lvl++)
            {
                if (entity.transform.childCount > 0)
                {
                    // is built already?
                    EntityController ec = entity.transform.GetChild(0).GetComponent<EntityController>();
                    if (ec != null)
                        currBarrackLevel = ec.troopType.level;
                    break;
                }

                // No level built yet, try next higher level
                TroopType newType = TroopType.GetTroopType(entity.troopType.category, lvl);
                EntityController newEnt = EpicenterSpawner.GetInstance().Spawn(newType, entity.transform.position, false);
                if (newEnt == null)
                    break;

                // A spawned level is persisted, attached to its parent, registered as a building
                // and added to the simulation, in that order.
                InsertEntity(newEnt);
                entity.Build(newEnt);
                AttackSite.AddBuilding(player.id, newEnt);
                sim.AddEntity(newEnt);
                currBarrackLevel = lvl;
            }

            BarrackLayoutManager layoutMgr = entity.gameObject.GetComponent<BarrackLayoutManager>();
            // The attack controller is gated on the parent's currLevel. The site is built with the
            // level found or spawned above.
            if (entity.troopType.currLevel > 0)
            {
                BarrackAttackSite newSite = new BarrackAttackSite((EntityController)entity, currBarrackLevel);
                AIController newController = new AIController();
                newController.Init(newSite, attackLayoutMgr, layoutMgr, entity.troopType.currLevel);
                sim.AddController(newController);
            }
        }

	    // for each garage, init the controller list
	    foreach (EntityController entity in TroopTypeConfigMgr.GetAllTroopsParentOfType(EntityType.GARRISON))
    	{
            TroopTypeConfig troopTypeConfig = TroopTypeConfigMgr.GetTroopTypeConfig(entity.troopType);

        	if(troopTypeConfig.troopConfig.garrisonConfig==null) {
                //Exception is when you are using TroopGarage as a SpellSpawner
                if (entity.transform.childCount <= 0||troopTypeConfig.troopConfig.spellConfig==null||troopTypeConfig.troopConfig.spellConfig.spawnTroopType.category != TroopTypeCategory.BATTLE_CHOPPER)
                {
			        DBG.Log ("Why do you have diffrenct fortified base types");
                    continue;
                }
            }

            int maxCurrentLevelAllowed = troopTypeConfig.maxLevel;


            bool reachedMaxLevelForCurrentMapAllowed = false;
            if (entity.transform.childCount > 0)
            {
                basePoints += troopTypeConfig.pointsTotal;
                // Any equal site is dropped before the new one is added, so re-running for a built
                // garage does not add a second entry.
                angGarageSiteList.Remove(new AttackGarageSite(entity));
                AttackGarageSite site = new AttackGarageSite(entity);
                angGarageSiteList.Add(site);
                SetupTroopGarageController(entity);

                // A garage already at its config's max level skips the spawning and troop loading
                // below.
                if (troopTypeConfig.maxLevel == entity.troopType.level)
                {
                    reachedMaxLevelForCurrentMapAllowed = true;
                }
            }

            if (!reachedMaxLevelForCurrentMapAllowed)
            {
                // Spawning stops at the first existing child, or at the config's max level,
                // whichever comes first.
                for (int lvl = 1; lvl <= GlobalVars.BASE_TYPE_MAX_COMPONENT_LEVELS; lvl++)
                {
                    if (entity.transform.childCount > 0)
                    {
                        break;
                    }

                    // No level built yet, try next higher level
                    TroopType newType = TroopType.GetTroopType(entity.troopType.category, lvl);
                    EntityController newEnt = EpicenterSpawner.GetInstance().Spawn(newType, entity.transform.position, false);

                    if (newEnt != null)
                    {

                        basePoints += TroopTypeConfigMgr.GetTroopTypeConfig(newType).pointsTotal;
                        InsertEntity(newEnt);
                        entity.Build(newEnt);
                        AttackSite.AddBuilding(player.id, newEnt);

                        sim.AddEntity(newEnt);
                    }


                    // At the max level, a spawned garage always ends up with a garage controller.
                    // Hero camps reuse their own garrison controller.
                    if (lvl == maxCurrentLevelAllowed)
                    {
                        if (newEnt != null)
                        {
                            impossiblePickGarage2list.TryAdd(entity);
                            if (newEnt.garageController == null)
                            {
                                if (newEnt.herocamp) {
                                    newEnt.garageController = ((HeroCamp)newEnt).garrisonController;
                                }else{
                                    newEnt.garageController = newEnt.gameObject.AddComponent<GarrageController>();
                                }
                            }
                            newEnt.garageController.InitLandingPadManager();
                        }
                        break;
                    }
                }


                angGarageSiteList.Remove(new AttackGarageSite(entity));
                AttackGarageSite site = new AttackGarageSite(entity);
                angGarageSiteList.Add(site);

                // Each sub type's count is zeroed first, then set to the start-load amount, so
                // earlier counts do not carry over.
                Dictionary<int, TroopType> subTypes = TroopType.GetTankSubTypes(entity.troopType.level);
                foreach (KeyValuePair<int, TroopType> subType in subTypes)
                {
                    ArmyBehindWalls.SetArmyCount(subType.Value, 0);
                    ArmyBehindWalls.SetArmyCount(subType.Value, GetComponent<UpdateVisibleBase>().startLoadArmyNum);
                    DBG.Log("Garage controller object: " + entity.gameObject.name);
                    DBG.Log("Loading initial troop quantity for troop: " + subType.Value);
                    DBG.Log("Troops to load in: " + ArmyBehindWalls.GetArmyCount(subType.Value));
                }
            }

            //If we're changing history state we haven't got the player_id from the server, so make one up
            PlayerID garagePlayerId;
            if (player.id != null)
            {
                garagePlayerId = player.id;
            }
            else
            {
                garagePlayerId = new PlayerID(-1, 20);
            }

            // Start pop earlier, pop time will be decreased every second according
            // to the amount in cure army buffer
    
            if (troopTypeConfig.troopConfig.garrisonConfig == null)
                continue;
            int curePopInterval = troopTypeConfig.troopConfig.garrisonConfig.popIntervalInMinute;

            if (garagePlayerId == player.id)
            {
                curePopInterval -= (int)living_curearmy_buffers;
                // The pop interval is kept at a minimum of 2 minutes for the local player's garages
                // after the cure-army buffer is subtracted.
                if (curePopInterval < 2)
                {
                    DBG.Assert(curePopInterval < 2, "Garage pop interval is less then 2 min");
                    curePopInterval = 2;
                }
            }

            GaragePopController garagePopController = new GaragePopController(garagePlayerId, curePopInterval, GetComponent<UpdateVisibleBase>().startLoadArmyNum);
		    if(garagePlayerId == PlayerID.INVALID) {
				if((int)entity.troopType.category == 48) 
					garagePlayerId = PlayerID.GetByPmId(8888888).Copy();
				if((int)entity.troopType.category == 49) 
					garagePlayerId = PlayerID.GetByPmId(9999999).Copy();
			}

            // Garages owned by the local player are initialised with player.id. All others use the
            // resolved garage owner.
            if (garagePlayerId == player.id)
            {
                entity.garageController.Init(garagePopController, player.id);
            }
            else
            {
                entity.garageController.Init(garagePopController, garagePlayerId);
            }

            sim.AddController(garagePopController);
    }
        
	    yield return 0;

        //Load great walls into world.        
        GreatWallsTest.Load(this);

        EntityController repairBayGameObject = null;
        // The repair bay spawns at the first base center only.
        EntityController[] epicCenters = FindTroopType(TroopTypeCategory.BASE_CENTER, 0);
        if(epicCenters.Length > 0){
            repairBayGameObject = EpicenterSpawner.GetInstance().Spawn(
                                                TroopType.GetTroopType(TroopTypeCategory.SPELL_EXPLODING, 1), epicCenters[0].transform.position, false);
        }

        // With no base center, or a failed spawn, the coroutine ends here. The boss site, the
        // second startup stage and the completion flags are then never reached.
        if (repairBayGameObject == null)
            yield break;


		// Boss site setup must come before the repair bay setup that reads it.
		InitBossSite(); //Do it before repair bay init because repair bay calculations depend on it.

		eligibleRespawnSpawnersForRepairBay.Clear();

        // Yielding here splits the startup transition screen across frames.
        yield return null;//split start-up transition screen

        if (SplitAndRunOnSurface)
        {
            FullyCompleteStartup2();
        }
        else
        {
            System.Action task = FullyCompleteStartup2Task;
            DCoro.Begin(task);
            
            // Waits until the background task sets complete2 to 1. Then 2 marks the handoff as
            // finished on both paths.
            while (complete2 != 1)
            {
                yield return 0;
            }
        }

        complete2 = 2;

        if (MainConstants.Global.IS_MAIN_CLOUD_DISABLED || PackageConfig.skipCloudTiles)
        {
            MapLoader.loadCloudController = false;
        }

        if (MainConstants.Global.IS_MAIN_TUTORIAL_CAMERA_AND_SELECTION_MODE_DISABLED || !tutorialController.IsTutoring())
        {
            tutorialController.EnableCameraAndSelectionMode(false);
        }

        complete1 = true;
        DBG.Log("EpicCenters state 11State");

        //the last command, always give instructions of what to do
        MapLoader.CommandScriptsOnMapLoadComplete();
    }
#endif

    public void InsertEntitiesOfPlayer(PlayerID id, IEnumerable<EntityController> gos)
    {
        // Nothing is saved unless persistence is allowed. An empty batch still reaches the server
        // call.
        if (ShouldPersist(false))
        {
            foreach (EntityController ec in gos)
            {
                // A defender-tagged entity throws and aborts the whole batch before anything is
                // sent.
                if (Tag.HasTag(ec, TagEnum.defender))
                {
                    throw new Exception("Tried to save gameObject that has a defender tag!");
                }

                // Multi-layout entities have their layouts marked invalid. All others are synced
                // before saving.
                if (ec.IsValidMultiLayout())
                    ec.SetInvalidLayouts();
                else
                    ec.SyncLayouts();

                ec.isobody.MarkPositionSafeForPersistence();

                // Entities with a non-positive model id are logged as severe but are still sent.
                if (ec.pm.id.id <= 0)
                {
                    DBG.Log("PM server id invalid, invalidId=" + ec.pm.id.id.ToString() + " goName=" + ec.name + " goUniqueId=" + ec.uniqueId + " ", DBG.LogSeverity.SEVERE);
                }
            }

            m_server.InsertGameObjectsOfPlayer(id, gos, OnInsertEntitiesOfPlayerComplete);
        }
    }

    public void InsertEntity(EntityController go)
    {
        // Same checks as the batch insert, for a single entity.
        if (ShouldPersist(false))
        {
            if (Tag.HasTag(go, TagEnum.defender))
            {
                throw new Exception("Tried to save gameObject that has a defender tag!");
            }

            if (go.IsValidMultiLayout())
                go.SetInvalidLayouts();
            else
                go.SyncLayouts();

            go.isobody.MarkPositionSafeForPersistence();
            m_server.InsertGameObject(go, OnInsertEntityComplete);
        }
    }

    void InsertNewPlayerState(Action callback)
    {
        // The status query is reset before the blobs are sent.
        PlayerStatusQuery.Reset(player.id);
        m_server.InsertPlayerBlobs(player.id, () => { callback(); });
    }

    void InstantiateUIWin(ref GameObject window)
    {
        string n = window.name;

        // The template is deactivated before cloning, so the clone starts inactive. The original
        // name is restored because cloning adds a suffix.
        window.SetActive(false);
        window = GameObject.Instantiate(window) as GameObject;

        Util.Parent(window, WinMgr.GetInstance().UIRoot);
        window.name = n;
    }

#if KEPT_OUT
    // ANIMATION FOR SPELL NAME
    IEnumerator showSpellNameByGeneral(EntityController gen, TagEnum spell)
    {
        if (gen == null)
            yield break;

        string spellName = SpellMgr.instance.GetDisplayName(spell);
        GameObject generalHead = gen.gameObject;
        TroopType troopType = gen.troopType;

        GameObject tacticText = (GameObject)Instantiate((GameObject)Resources.Load("battle/TacticText"));
        tacticText.transform.parent = generalHead.transform;

        PlayerCombatTextController.TextType type = PlayerCombatTextController.TextType.TEXT;
        PlayerCombatTextController.SetupColoredText(tacticText, type, EntityController.GetTroopTypeSide(troopType));

        TextMesh troopNameComponent = tacticText.GetComponentInChildren<TextMesh>();
        troopNameComponent.text = spellName;

        const float animateToLeftOffset = 0.2f;
        // Offsets the text 0.2 units to the right of the general's local position.
        tacticText.transform.position = generalHead.transform.localPosition + new Vector3(animateToLeftOffset, 0.0f, 0.0f);

        const float animateOnDashInTime = 0.25f;
        tacticText.transform.localScale = Vector3.zero;
        // The pop-in overshoots to 1.5x over half the time, then settles to 1x over the second
        // half.
        InitTween(tacticText, TweenType.SCALE, new Vector3(0f, 0f, 0f), new Vector3(1.5f, 1.5f, 1.5f), animateOnDashInTime/2f, "easeOutBack");
        InitTween(tacticText, TweenType.SCALE, new Vector3(1.5f, 1.5f, 1.5f), new Vector3(1f, 1f, 1f), animateOnDashInTime / 2f, "easeOutBack", animateOnDashInTime/2f);

        const float slideOutTime = 1.0f;
        // The fade starts 0.5 s in and runs for 1 s. The object is destroyed at 1.5 s, when the
        // fade ends.
        InitTween(tacticText, TweenType.ALPHA, new Vector3(1f, 1f, 1f), new Vector3(.0f, .0f, .0f), slideOutTime, "easeOutCubic", .5f);

        yield return new WaitForSeconds(1.5f);

        GameObject.Destroy(tacticText);
    }
#endif
    
    public void InternalCastQueuedSpellNow(SpellMgr.CastSpellConfig spellConfig)
    {
        // The position is rounded to one decimal before casting and recording, so 3.14 becomes 3.1
        // for both the cast and the replay command.
        spellConfig.posX = (float)Math.Round((double)spellConfig.posX, 1);
        spellConfig.posY = (float)Math.Round((double)spellConfig.posY, 1);

        // z set to 0 to avoid hidden by window sprite 
        Vector3 clickwp = new Vector3(spellConfig.posX, spellConfig.posY, 0);

        // A blocked rail returns with no message, save or replay record.
        if (!RailsMgr.Instance.CanTriggerSpell())
        {
            return;
        }

        bool spellCasted = SpellMgr.instance.CastSpell(spellConfig.spellFromGeneral, spellConfig.attacker, spellConfig.spellToCast, clickwp, spellConfig.ignoreCooldown, spellConfig.ignoreSpellPoint, spellConfig.passive);
        // A successful cast spends spell points and, if no battle is raging or finishing, starts
        // one.
        if (spellCasted)
        {
            battleMgr.battleSpellMgr.UseSpellPoint(SpellMgr.instance.GetSpellPoint(spellConfig.spellToCast));

            AudioMgr.Play(spellConfig.spellToCast, AudioClipAction.Place);


            if (!GetInstance().battleMgr.IsBattleRaging() && !GetInstance().battleMgr.IsFinishingBattle())
            {
                GetInstance().battleMgr.SignalBattleStart();
            }

            GetInstance().battleMgr.SetPlayerStartAttack();

            if (spellConfig.spellFromGeneral != TagEnum.NONE)
            {
                EntityController gen = GetInstance().battleMgr.GetActiveTroopType(spellConfig.spellFromGeneral, spellConfig.attacker);
                StartCoroutine(ShowSpellName(gen, spellConfig.spellToCast));
            }

            if (spellConfig.spellFromGeneral != TagEnum.NONE)
                GetInstance().battleMgr.castPassiveSpell(spellConfig.spellFromGeneral,spellConfig.spellToCast,clickwp,spellConfig.attacker);
        }
        else if (!SpellMgr.instance.SpellPointEnough(spellConfig.spellToCast))
        {
            GlobalMessage.Add(String.Format(GetInstance().miscMessagesMgr.GetWithLoc("input_out_of_spellPoint"), UIMarkup.errorColor, SpellMgr.instance.GetDisplayName(spellConfig.spellToCast)));
        }
        else if (SpellMgr.instance.OnCooldown(spellConfig.spellToCast) && (m_currentPlayState != GamePlayState.Replay))
        {
            GlobalMessage.Add(String.Format(GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown")));
        }
        else if (!SpellMgr.instance.checkSpellHeroPosition(spellConfig.spellFromGeneral, new Vector3(spellConfig.posX, spellConfig.posY, 0), spellConfig.spellToCast))
        {
            //cast spell fail with tip here
            GlobalMessage.Add(String.Format(GetInstance().miscMessagesMgr.GetWithLoc("spell_cast_outof_general_radius"), UIMarkup.errorColor, SpellMgr.instance.GetDisplayName(spellConfig.spellToCast)));
        }
        else
        {
            //Default failed mesg
            GlobalMessage.Add(String.Format(GetInstance().miscMessagesMgr.GetWithLoc("tactic_cast_failed")));
        }

        // Replays never consume spells, save, or record commands, so playing back does not
        // re-record itself.
        if (m_currentPlayState != GamePlayState.Replay)
        {
            if (spellCasted)
            {
                // Hero spells are not removed after casting.
                if (!SpellMgr.instance.isHeroSpell(spellConfig.spellToCast))
                {
                    SpellMgr.instance.RemoveSpell(spellConfig.spellToCast);
                }
            
                GetInstance().SavePlayerModelImmediate();
            }

            if (m_replay != null)
            {
                // Both successful and failed casts are recorded in the replay at the current fixed
                // update count.
                m_replay.data.AddCommand(new SpellCastReplayCommand(spellConfig), m_fixedUpdateCount);
            }
        }
    }

    private void InternalSaveDataCallback(ServerTransportData data)
    {
        if (!data.Success)
        {
            DBG.Log("Failed to save blob", DBG.LogSeverity.WARN, DBG.Category.Server);
        }
    }

    public bool IsAtPeacefulHome()
    {
        return (m_currentPlayState == GamePlayState.Home);
    }

    public bool IsVaildWorldWarLayout()
    {
        // A war layout counts as valid only when every multi-layout entity accepts it and at least
        // one critical entity is placed on it.
        if(!IsWarLayoutValid(Main.GetInstance().pm.GetActiveWarBaseLayout()) || IsWarLayoutEmpty(Main.GetInstance().pm.GetActiveWarBaseLayout())) {
            return false;
        }
        return true;
    }

    public bool IsWarLayoutEmpty(int layout)
    {
        foreach (EntityController ec in GetInstance().GetObjectsInSimulation())
        {
            if (ec.IsValidMultiLayout() && !ec.IsNonCritical() && ec.IsWarLayoutValid(layout))
            {
                return false;
            }
        }
        return true;
    }

    private bool IsWarLayoutValid(int layout)
    {
        foreach (EntityController ec in GetInstance().GetObjectsInSimulation())
        {
            if (ec.IsValidMultiLayout() && !ec.IsWarLayoutValid(layout))
            {
                return false;
            }
        }
        return true;
    }

    public bool IsAttackHistoryDirty()
    {
        return m_attackHistoryDirty;
    }

    public bool IsAttackingRealPerson()
    {
        return m_currentBattleConfig != null && !GetInstance().IsInReplay() && m_currentBattleConfig.isAttackingRealPerson;
    }

    public bool IsCampaignMap()
    {
        return m_currentPlayState == GamePlayState.Attack_Single_Player;
    }

    public bool IsInAddToSimulationQueue(TagEnum tag)
    {
        foreach (EntityController ec in m_entitiesToAddQueue)
        {
            if (ec.HasTag(tag))
            {
                return true;
            }
        }
        return false;
    }


    public bool IsInAttackState()
    {
        return m_currentPlayState == GamePlayState.Attack_Multi_Player || m_currentPlayState == GamePlayState.Attack_Single_Player;
    }

    public bool IsInHomeDefense()
    {
        return (m_currentBattleConfig != null && m_currentBattleConfig.gameState == GamePlayState.Home_Defense);
    }

    public bool IsInMultiplayerPlayerAttack()
    {
        return GetCurrentPlayState() == GamePlayState.Attack_Multi_Player;
    }

    public bool IsInRealMultiplayerPlayerAttack()
    {
        return GetCurrentPlayState() == GamePlayState.Attack_Multi_Player && m_currentBattleConfig.isAttackingRealPerson;
    }

    public bool IsInReplay()
    {
        return GetCurrentPlayState() == GamePlayState.Replay;
    }

    public bool IsInSinglePlayerAttack()
    {
        return GetCurrentPlayState() == GamePlayState.Attack_Single_Player;
    }

    public bool IsLoggedIn()
    {
        return m_isPlayerLoaded;
    }

    public bool IsSimulationRunning()
    {
        // Both the simulation init and the world population must be finished.
        return initSimulationComplete && GlobalVars.isWorldFinishedPopulating;
    }

	/// <summary>
	/// Determines whether this instance is time cheating.
	/// </summary>
	/// <returns><c>True</c> if this instance is time cheating; otherwise, <c>false</c>.</returns>
    public bool IsTimeCheating()
    {
        // Detection counts only while time cheat protection is on.
        return TimeCheatProtection && timeCheatingDetected;
    }
}
