using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Random = UnityEngine.Random;

public partial class Main : MonoBehaviour
{
	#region Flash Initialize Callbacks

	private void SingleLoginCallback(int status, Dictionary<string, object> data)
	{
		WinMgr.GetInstance().FinishLoadingBarStep("login");
	    if (Analytics.IsInProgress<LoadStepEvent>())
	        Analytics.GetEvent<LoadStepEvent>().PassStep(LoadStepEvent.LoadingStep.LOGIN);

		if (status == 200)
		{
            LtDebugObject.Instance.InitInfoServer();

            GlobalVars.buyState.Clear();

            if(data != null && data.ContainsKey("activity")) 
            {
				var Activity = (Dictionary<string, object>)data["activity"];
                if(Activity != null)
                {
                    foreach (var kv in Activity)
                    {
                        DBG.Log("服务器登录下发礼包状态" + kv.Key + Convert.ToString(kv.Value), DBG.LogSeverity.WARN);
                        GetInstance().SetBuyGoodsState(kv.Key, (int)kv.Value);
                    }
                }
            }
			if (data != null && data.ContainsKey("evo"))
			{
				var evolutionStage = (string)data["evo"];
				if (((string)data["evo"]).Equals("cocoon") && data.ContainsKey("hbr"))
				{
					var banExpirationTimeMillis = Double.Parse(data["hbr"].ToString());
					var banKey = "ban_reason_suspicious_activity";
					
					Util.RaisePopup_TempBan(banKey, banExpirationTimeMillis);
					return;
				}
				else if (evolutionStage.Equals("moth"))
				{
					var banKey = "ban_reason_suspicious_activity";
					
					Util.RaisePopup_PermaBan(banKey);
					return;
				}
			}

           if (data != null && data.ContainsKey("pendingattack") && (bool)data["pendingattack"])
            {
                GlobalVars.isUnderAttack = true;
            }

            var newUser = false;

			var idfaGetted = false;

			// so, my understanding here is that the server is the authority for who's account this is really
			// we're basically getting the device ID, then sending a query with which user that device was the last user for: either an existing account or a new account
			// if the server determines this is an existing account that the client doesn't know about... preserve over existing state and set the local copy
			if(data != null && data.ContainsKey("userId"))
			{
                userId = (int) data["userId"];
				if(data.ContainsKey("recovered_from_device_id"))
				{
                    
				}

				// this userId hasn't been saved for this client (persistent across device ID shakeups, etc)
				if(string.IsNullOrEmpty(GlobalVars.localStatisticser.ID) || (Int32.Parse(GlobalVars.localStatisticser.ID) != userId))
				{
					// only trust the server state if its a new userId for us (might be an identity donation (move account from one device to another))
					// far more likely to see existing local state now...
					GlobalVars.localStatisticser.ID = userId.ToString();
					GlobalVars.localStatisticser.Clear();
				    GlobalVars.localStatisticser.SaveData();
				    PlayerPrefs.SetFloat("totlePlayTime",0);
				    PlayerPrefs.SetInt("totleFrequency", 0);
				}
            }

            if (GlobalVars.EnterGameTime == 0)
            {
                DBG.Log("tick:" + DateTime.Now + " Step0_5 First into game ", DBG.LogSeverity.WARN);
                StatisticsEnterRate("1");
            }            
            DBG.Log("tick:" + DateTime.Now + " Step5_5.1 SINGLE LOGIN OK ", DBG.LogSeverity.WARN);
            if (!GlobalVars.SparseMemoryMode)
            {
                WinMgr.GetInstance().loadinGlobeWin.versionLabel.text = pid;

                WinMgr.GetInstance().loadinGlobeWin.versionLabel.gameObject.SetActive(true);
            }

			if (data != null && data.ContainsKey("new_user"))
			{
				newUser = (bool) data["new_user"];
			}
			GlobalVars.newUser = newUser;
			if (data != null && !data.ContainsKey("config_id"))
			{
				data.Add("config_id", null);
			}
            bool downloadConfig = false;
			if (data != null && data.ContainsKey("config_id") && data["config_id"] != null)
			{
				var configId = (int)data["config_id"];
				GlobalVars.version = configId;				
                InitializeFileHash();
                if (dataVersion.Version != configId)
                    downloadConfig = true;
                else
                {
                    var fileName = data["config_id"] + ".bxml";
                    var file = IOUtil.GetLocalFilePath(fileName, "Configs");
                    downloadConfig = !Util.VerifyFile(fileName, file, "md5");
                }
			}

			if (downloadConfig)
			{
				InitConfigs(true, data);

				// Special case. We must reset this in that case only.
				if (m_isRestarting) idfaGetted = true;
			}
            else if (!m_configsHaveBeenInitOnce)
            {
                InitConfigs(false, data);
            }
			else
			{
				initConfigsComplete = true;
			}

			string localizationName = null;
			if (data != null && data.ContainsKey("loc_filename"))
			{
				localizationName = (string)data["loc_filename"];
			}
	        
			if (data != null && data.ContainsKey("time"))
			{				 
				serverTimeAtLogin = long.Parse(data["time"].ToString());
				localTimeAtLogin = GetLocalTimeMiliseconds();
				timeCheatingDetected = false;
                if (data.ContainsKey("timeSinceLastSyncMillis"))
                {
                    // on the death of the android app, timeSinceLastSync will go from low to high with no action from the user, which is silly... if that happens, stomp the time, otherwise, trust it
                    if ((GlobalVars.firstConnectedLoginTime == 0) || (Int64.Parse(data["timeSinceLastSyncMillis"].ToString()) > GlobalVars.AFK_TIME_MILLIS))
                    {
                        GlobalVars.firstConnectedLoginTime = serverTimeAtLogin;
                    }
                }
                else
                {
                    // this is android, we don't expect the server to send over anything for this
                    GlobalVars.firstConnectedLoginTime = serverTimeAtLogin;
                }
			}
			else
			{
				GlobalVars.firstConnectedLoginTime = (long)GetLocalTimeMiliseconds();
				
			}

			if(data != null && data.ContainsKey("boundAccount") && !PackageConfig.instance.openSDK)
			{
				IsBoundAccount = Convert.ToBoolean(data["boundAccount"]);
			}

            if (data != null && data.ContainsKey("government"))
            {
                GlobalVars.government = data["government"].ToString().ToLower() == "true" ? true : false;
            }

			if(data != null && data.ContainsKey("mailAcount") && !PackageConfig.instance.openSDK)
			{
				CurrentAccount = Convert.ToString(data["mailAcount"]);

			}

            if (data != null && data.ContainsKey("consumRebateData"))
            {
                m_activityNotify.Clear();
                var consumActivity = data["consumRebateData"] as Dictionary<string, object>;
                var consumerActivity = new ConsumerActivity(consumActivity);
                var fieldInfos = typeof(COST_TYPE).GetFields(System.Reflection.BindingFlags.Static
                                                             | System.Reflection.BindingFlags.Public);
                foreach (var info in fieldInfos)
                {
                    var cost = (COST_TYPE) System.Enum.Parse(typeof (COST_TYPE), info.Name);;
                    var target = gameConfig.activityConfig.Exists(x => x.costType == cost);
                    if (!target || cost == COST_TYPE.NULL)
                        continue;
                    var tatgertNum = consumerActivity.TargetNums(cost);
                    var activityConfig = gameConfig.activityConfig.Find(x => x.costType == cost);
                    var rewardIndex = new List<int>();
                    for (int i = 0; i < activityConfig.content.Count; i++)
                    {
                        if(tatgertNum - activityConfig.content[i].targetNum >=0)
                            rewardIndex.Add(activityConfig.content[i].targetNum);
                    }
                    var getRewardlist = new List<ConsumerStatus>();
                    if (consumerActivity.consumerStatusDic.ContainsKey(activityConfig.costType))
                    {
                        getRewardlist = consumerActivity.consumerStatusDic[activityConfig.costType];
                    }
                    if (rewardIndex.Count > getRewardlist.Count)
                    {
                        m_activityNotify.Add(activityConfig.costType,true);
                    }
                }
            }

            InitLeagueRankings();
            initCoroutines.StartCoroutine(InitLocalization(localizationName, idfaGetted));
            InitPlayer();

            DBG.Log("tick:" + DateTime.Now + " Step6_7 start load assetbundle ", DBG.LogSeverity.WARN);
            StatisticsEnterRate("3");
            AssetBundleDownloader.Initialize();
            initCoroutines.StartCoroutine(InitAssets());
			//Only load player on restart AFTER localization and assets finish
			if (data != null) initCoroutines.StartCoroutine(LoadPlayer(userId, newUser, data));
			m_isRestarting = false;
			GlobalVars.isResetting = false;

		    if (Analytics.IsInProgress<LoadStepEvent>())
		        Analytics.GetEvent<LoadStepEvent>().PassStep(LoadStepEvent.LoadingStep.UPDATE);

            StopCoroutine("FlushPlayerAttribute");
            StartCoroutine("FlushPlayerAttribute");
            initChatComplete = false;
            initCoroutines.StartCoroutine(StartOtherStuffAfterLogin());

            Notification.NotificationManager.instance.PushRemoteToken();
            AdjustManager.TrackEvent("ADJUST_LOGIN_EVENT_TOKEN");

            Debug.LogError("User Login Success==========> "+GetInstance().pm.id.id +"\t"+ AdjustManager.GetAdId());

        }
		else if (status == 310)
		{
		    Analytics.GetEvent<ErrorEvent>().Error(
                "client_outdated", 
                "SingleLoginCallback", 
                buildVersion.VersionMajor.ToString());

		    ShowAppUpdateScreen();
		}
		else if (status == 403)
		{
			//User has been banned.
			DBG.Log("Player has be banned");
			WinMgr.GetInstance().ShowOkClosePopup(miscMessagesMgr.GetWithLoc("error_player_banned_tittle"), string.Format(miscMessagesMgr.GetWithLoc("error_player_banned_body"), GlobalVars.ServicerQQ), () => Util.OpenQQChat(), GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), () => this.ContinueAuthorizingWithServer());
		}
		else if (status == 406)
		{
			//User has logged on with another device
			WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_two_devices_title"), miscMessagesMgr.GetWithLoc("error_two_devices_body") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid, () => SoftReset(), miscMessagesMgr.GetWithLoc("action_try_again"));

			GlobalVars.inPersistenceError = true;
		    Util.ForceSplunkLog("Another device logged into this account");
        }
        else if (status == 501)
        {
            Analytics.GetEvent<ErrorEvent>().Error(
                "server_exception",
                "SingleLoginCallback",
                buildVersion.VersionMajor.ToString());
        }
		else if (status == 503)
		{
			WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_maintenance_title"), miscMessagesMgr.GetWithLoc("error_maintenance_body") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid , () => SoftReset(), miscMessagesMgr.GetWithLoc("action_try_again"));
		}
	}

    private string SNCPostAuthFunc_threaded(string URLtoUse, ServerTransportData data, byte[] postData)
    {
        if (!data.SendsSNCServerAuthData)
            return URLtoUse;

        string toReturn;
        
        int userid = data.SNCAuthPlayerId;
        long playerModelTimeStampField = DateTime.UtcNow.Ticks;
        long clientSeed = playerModelTimeStampField ^ (int)userid;
        int salt = (int) playerModelTimeStampField;
        int gemsAmount = data.SNCAuthPlayerModel.GetTotalStat(TagEnum.GEMS) ^ salt;

        SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);

        string md5Input = string.Format("{0}:{1}:{2}", gemsAmount, userid, salt);
        byte[] inBytes = Encoding.UTF8.GetBytes(md5Input);
        byte[] md5hashInput = m_md5.ComputeHash(inBytes);
        byte[] md5hashBody = m_md5.ComputeHash(postData);
        int aLeftHalf = (((sbyte)md5hashInput[0]) + ((sbyte)md5hashBody[0]) << 24) + (((sbyte)md5hashInput[1]) + ((sbyte)md5hashBody[1]) << 16) + (((sbyte)md5hashInput[2]) + ((sbyte)md5hashBody[2]) << 8) +
                          (((sbyte)md5hashInput[3]) + ((sbyte)md5hashBody[3]));
        int magicByte = 0; 
        int a = (aLeftHalf & 0xFFFE) | magicByte;
        int bodySum = 0;
        foreach (byte c in md5hashBody)
        {
            sbyte s = (sbyte)c;
            bodySum += s;
        }
        bodySum = bodySum ^ salt;  // Sync's up with server

        int fStartIndex = URLtoUse.IndexOf("//");
        var fEndIndex = URLtoUse.IndexOf("/", fStartIndex + 2);
        string fString = URLtoUse;
        if (URLtoUse.Contains("?"))
        {
            int fFinishIndex = URLtoUse.IndexOf("?");
            fString = URLtoUse.Substring(fEndIndex,fFinishIndex-fEndIndex);
        }
        else
        {
            fString = URLtoUse.Substring(fEndIndex);
        }

        byte[] urlASCIIBytes = Encoding.UTF8.GetBytes(fString);
        byte[] urlMD5Hash = m_md5.ComputeHash(urlASCIIBytes);
        int urlSum = 0;
        foreach (byte b in urlMD5Hash)
        {
            sbyte s = (sbyte)b;
            urlSum += s;
        }
        urlSum = urlSum ^ salt;  // Sync's up with server, 
        int bClientSum = (int)(((bodySum & 0xFFFF0000) | (urlSum & 0x0000FFFF)));
        int cClientSum = (int)(((urlSum & 0xFFFF0000) | (bodySum & 0x0000FFFF)));
        
        string authURLAppend = string.Format("a={0}&b={1}&c={2}&d={3}&e={4}", clientSeed, gemsAmount, a, bClientSum, cClientSum);

        if (URLtoUse.Contains("?"))
        {
            toReturn = string.Format("{0}&{1}", URLtoUse, authURLAppend);
        }
        else
        {
            toReturn = string.Format("{0}?{1}", URLtoUse, authURLAppend);
        }

        SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);

        return toReturn;
    }

    #endregion

    public void SoftReset()
    {
        SoftReset(false);
    }

    public void SoftAccountData()
    {
    }

	public void SoftReset(bool languageChange)
	{
		GlobalVars.isPossiblyIdle = false;
		GlobalVars.lastInputTime = GetLocalTime();
        GlobalVars.EventSystemHash = "0";
		if (languageChange)
			WinMgr.GetInstance().FreeLoadingGlobalWin();

        WinMgr.GetInstance().OnSoftReset();
        DBG.OnSoftReset();
		BgAnalysis.BackgroundAnalysis.OnSoftReset();
        // Try to ping the server to see if we are back online
        Util.HasInternetConnection(delegate(string data, bool none)
        {
            if (m_runFromLocalConfig && m_dataFromServer != null && m_dataFromServer.ContainsKey("config_id"))
            {
                if (QuestMgr.instance != null)
                {
                    QuestMgr.instance.StopUpdates();
                    QuestMgr.instance = null;
                }
            }
            SoftResetHelper();
        }, false);

        GlobalVars.isWaitingForAttackToComplete = false;
	}

	private void SoftResetHelper()
	{
        // We need this for defense mode.
        // IsPv(P)Attack not flagged since defense mode goes back to ResetUI() (WinMgr instance is only
        // reset back to main in the PopupInventoryWin's (IsPpvAttack) OnClose() code)
        
		if (WinMgr.GetInstance() != null)
		{
			WinMgr.GetInstance().FinishLoadingBarStep("awake_save_replay");
            WinMgr.GetInstance().HideAfkWin();
		}

        foreach (EntityController entityController in m_onSoftResetCallbackList)
        {
            entityController.OnSoftReset();
        }
        m_onSoftResetCallbackList.Clear();

		ResetUI();
	    StopEverything();
        battleCoroutines.StopAllCoroutines();

		// Want to stop these here, initchat will restart the update
        Util.StopInternetConnectionCheck();

        Analytics.EndAllEvents();
        Analytics.GetEvent<LoginEvent>().LoginType("soft_reset");

	    if (RailsMgr.Instance != null)
	        RailsMgr.Instance.Reset();
        
        GetInstance().GameInput.EnableInput();

        m_restartFlag = true;
		m_isRestarting = false;
		GlobalVars.isResetting = true;
		GlobalVars.isWakingUp = false;
		GlobalVars.isPossiblyIdle = false;
		GlobalVars.isPossiblyAFK = false;
		GlobalVars.hasShownNetworkErrorPopup = false;
        GlobalVars.EventSystemHash = "0";

        if (QuestMgr.instance != null)
        {
            QuestMgr.instance.StartUpdates();
        }

        m_lastLeagueSpriteName = string.Empty;

        if (GlobalVars.allowResetHelperMemoryCorrection)
            MemoryCorrectionCheck();
	}

    public void SqueezeBase()
    {
        List<EntityController> objects = new List<EntityController>();

        // We need to save and create a new buildingList in case spots are placed during the foreach loop
		foreach (EntityController buildingSpot in tagQuery.Get(TagEnum.building))
		{
            objects.Add(buildingSpot);
            GetInstance().m_world.RemoveObjectBuilding(buildingSpot); // Remove object so that spot isn't aligned to this object
		}

        // Sort objectList based on Radius of object
        objects.Sort((x, y) => x.transform.localScale.sqrMagnitude.CompareTo(y.transform.localScale.sqrMagnitude));

        foreach (EntityController buildingSpot in objects)
        {
            buildingSpot.ForcedUpdateDisplay();
            Vector3 spotPosition;

			// Center position at zero
            // Doesn't work as well at TH8-11 (if you disable city alignment), but tries to not be stupid as the layout checker
            Util.FindCanPlaceSpot(buildingSpot, out spotPosition, Vector3.zero);

            buildingSpot.SetPosition(spotPosition);
            GetInstance().m_world.StartObjectBuilding(buildingSpot);
        }
        DBG.Log("Base Squeezed. Was FTUE Completed: " + (GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0), DBG.LogSeverity.WARN);
    }

	private void StartAndroidBetaCheck(System.Action onComplete)
	{
		StartCoroutine(DoStartBetaUpdateCheck(onComplete));
	}

    public void StartCoroutine(Coroutine coroutine)
    {
        base.StartCoroutine(WaitForCoroutine(coroutine));
    }

    private IEnumerator WaitForCoroutine(Coroutine coroutine)
    {
        yield return coroutine;
    }

	public void StartDeferSavePlayerState()
	{
		DBG.Assert(!m_doDeferSavePlayerState);
		m_doDeferSavePlayerState = true;
		m_deferSavePlayerStateCount = 0;
	}

    public void StartFakeMultiplayerAttack(string mapName)
    {
        godMode = true;
        GlobalVars.isDoingCombatTest = true;
        m_currentBattleConfig = new BattleConfig();
        m_currentBattleConfig.gatherHomeTroops = false;
        m_currentBattleConfig.saveReplay = true;
        m_currentBattleConfig.timedDecision = true;
        m_currentBattleConfig.localMapLoadId = mapName;
        m_currentBattleConfig.attackerModel = pm;
        m_currentBattleConfig.gameState = GamePlayState.Attack_Multi_Player;
        m_currentBattleConfig.playerId = new PlayerID();
        m_currentBattleConfig.playerId.name = pm.id.name;
        m_currentBattleConfig.playerId.id = pm.id.id;
        m_currentBattleConfig.isFakeMultiplayerAttack = true;
        
        battleMgr.Start(m_currentBattleConfig, null, null);
    }

    #region Startup

    // Starts the game.
	private void StartInit()
	{
		Application.runInBackground = runInBackground;
	    using (new PrintProfileScope("InitDebug"))    InitDebug();
	    using (new PrintProfileScope("InitCore"))     InitCore();
	    using (new PrintProfileScope("LoadLocalProfile"))     LoadLocalProfile();

		GlobalVars.EnterGameTime = 0;

		totleFrequency = PlayerPrefs.GetInt("totleFrequency");
		PlayerPrefs.SetInt("totleFrequency", totleFrequency += 1);
		string localStatisticserString = PlayerPrefs.GetString("localStatisticser");
		Dictionary<string, object> localStatisticserData = null;
		object localStatisticserJson = JsonFx.Json.JsonReader.Deserialize(localStatisticserString);
		if (localStatisticserJson != null) localStatisticserData = localStatisticserJson as Dictionary<string, object>;
        using (new PrintProfileScope("localStatisticser init"))
        {
            GlobalVars.localStatisticser = new LocalStatistics();
            GlobalVars.localStatisticser.Init(localStatisticserData);
        }

        using (new PrintProfileScope("InitializeReportingSetting")) InitializeReportingSetting();
	    using (new PrintProfileScope("InitScalabilitySystem"))      InitScalabilitySystem();
	    using (new PrintProfileScope("InitServer")) InitServer();		//Must be at some point before InitChat / InitLocalization because they need all the PlatformInterface stuff to work
        using (new PrintProfileScope("InitPathing")) InitPathing();

        if (GlobalVars.isShipBuild)
        {
            m_uniqueDeviceId = (!SystemInfo.deviceModel.Contains("Amazon") ? "AND" : "KIN") + PlatformInterface.Instance.GetDeviceID();
        }
        else
        {
            m_uniqueDeviceId = PlatformInterface.Instance.GetDeviceID();
        }
        
        LoadUserId();
		    
	    using (new PrintProfileScope("InitEarlyUI"))      InitEarlyUI();

        using (new PrintProfileScope("PlaySplashFromHard"))
        {
            
        }
        
		currentPingCount = 0;
		PingSystemNotice();
	}

    private void PingSystemNotice()
	{
		currentPingCount++;
        PrintProfiler.BeginSample("PingSystemNotice");
#if KEPT_OUT
        System.Action<string, bool> onSuccess = delegate(string data, bool none)
        {
            StartRepeatInitGame();
        };
#endif
        Util.HasInternetConnection(PingSystemNotice, true);
	}

	private void ShowFail()
	{
		WinMgr.GetInstance().ShowConfirmPopup(GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"), GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + GetInstance().pid, () => PingSystemNotice(), GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"));
	}

	public void StartRepeatInitGame()
	{
		StartRepeatInit(false);
	}

    // Used for PvP-related attacks where ratings change
    public void StartPlayerAttack(PlayerID playerId, int[] rating_deltas = null, PlayerStatusModel psm = null, bool isRevenge = false, int loss_rating_delta = 0, string timestamp = "")
	{
        if (!GlobalVars.inStartPlayerAttack)
		{
			GlobalVars.inStartPlayerAttack = true;

			FlushPersistenceQueues();

			m_currentBattleConfig = new BattleConfig();
            m_currentBattleConfig.startingRandomSeed = (int) getTime();
            m_currentBattleConfig.isAttackingRealPerson = true;
			m_currentBattleConfig.gatherHomeTroops = true;
			m_currentBattleConfig.saveReplay = true;
			m_currentBattleConfig.timedDecision = true;
			m_currentBattleConfig.playerId = playerId;
			m_currentBattleConfig.attackerModel = pm;
			m_currentBattleConfig.gameState = GamePlayState.Attack_Multi_Player;
            m_currentBattleConfig.rating_deltas = rating_deltas;
            m_currentBattleConfig.loss_rating_delta = loss_rating_delta;
            m_currentBattleConfig.isRevenge = isRevenge;
            m_currentBattleConfig.timestamp = timestamp;

            battleMgr.Start(m_currentBattleConfig, psm, null);
		}
    }

    #region Utility for Attacks
    public void StartPlayerVisit(PlayerID playerId, bool isWorldWar = false)
    {
		GetInstance().GameInput.OnOpenWindow();
        if (!GlobalVars.inStartPlayerAttack)
        {
            if (!isWorldWar) { WinMgr.GetInstance().RegisterLoadingBar((int)LoadMgr.LoadMgrType.BATTLE_VILLAGE_OTHER_PARAM); }
            GlobalVars.inStartPlayerAttack = true;

            FlushPersistenceQueues();

            m_currentBattleConfig = new BattleConfig();
            m_currentBattleConfig.isVisiting = true;
            m_currentBattleConfig.isAttackingRealPerson = false;
            m_currentBattleConfig.gatherHomeTroops = false;
            m_currentBattleConfig.saveReplay = false;
            m_currentBattleConfig.timedDecision = false;
            m_currentBattleConfig.playerId = playerId;
            m_currentBattleConfig.attackerModel = pm;
            m_currentBattleConfig.isVisiting = true;
            m_currentBattleConfig.isWorldWar = isWorldWar;
            m_currentBattleConfig.gameState = GamePlayState.Visit;
            GlobalVars.useWorldWarLayout = isWorldWar;

            battleMgr.Start(m_currentBattleConfig, null, null);
        }
    }

    public void StartPredefinedMapAttack(string mapName)
    {
        m_currentBattleConfig = new BattleConfig();
        m_currentBattleConfig.gatherHomeTroops = true;
        m_currentBattleConfig.saveReplay = true;
        m_currentBattleConfig.timedDecision = false;
        m_currentBattleConfig.localMapLoadId = mapName;
        m_currentBattleConfig.attackerModel = pm;
        m_currentBattleConfig.gameState = GamePlayState.Attack_Single_Player;
        m_currentBattleConfig.playerId = new PlayerID();
        m_currentBattleConfig.playerId.name = pm.id.name;
        m_currentBattleConfig.playerId.id = pm.id.id;
        m_currentBattleConfig.isSinglePlayerAttack = true;
        
        battleMgr.Start(m_currentBattleConfig, null, null);
    }

    public void StartPredefinedSingleplayMapAttack_PredefinedTroops(string mapName, bool isCTWEvent = false, string ftue = "")
    {
        m_currentBattleConfig = new BattleConfig();
        m_currentBattleConfig.gatherHomeTroops = false;
        m_currentBattleConfig.saveReplay = false;				//Should be true, but since it's only used for the local map we might as well save space / time
        m_currentBattleConfig.timedDecision = false;
        m_currentBattleConfig.localMapLoadId = mapName;
        m_currentBattleConfig.attackerModel = pm;
        m_currentBattleConfig.gameState = GamePlayState.Attack_Single_Player;
        m_currentBattleConfig.playerId = new PlayerID();
        m_currentBattleConfig.playerId.name = pm.id.name;
        m_currentBattleConfig.playerId.id = pm.id.id;
        m_currentBattleConfig.isSinglePlayerAttack = true;
        m_currentBattleConfig.isCTWEvent = isCTWEvent;
        m_currentBattleConfig.ftue = ftue;

        battleMgr.Start(m_currentBattleConfig, null, null);
    }
    #endregion

    private void StartRepeatInit()
	{
		StartRepeatInit(true);
	}

	private void StartRepeatInit(bool withSplash)
	{
        

		GlobalVars.inPersistenceError = false;
		if (withSplash)
		{
		}
		string j_str = string.Empty;
        PreConfigLocMgr.instance.TryGetValue("asset_config_downloader_Downloading", out j_str);
        WinMgr.GetInstance().loadingWin.SetTooltip(j_str);
        PrintProfiler.BeginSample("StartRepeatInit-HasInternetConnection");
		Util.HasInternetConnection(StartRepeatInit, false);
#if KEPT_OUT
		Util.HasInternetConnection(delegate(string data, bool none)
		{
            if (m_runFromLocalConfig && m_dataFromServer != null && m_dataFromServer.ContainsKey("config_id"))
            {
                if(QuestMgr.instance != null)
                {
                    QuestMgr.instance.StopUpdates();
                    QuestMgr.instance = null;
                }

                // Delegate for Internet Connection
                StartSingleLogin(null);
            }
            else
            {
                // Skip Internet Connection Ping
                SingleLoginCallback(200, m_loginFromLocalConfig);
            }
		}, false);
#endif
	}

	public void StartReplay(Replay replay, System.Action OnReplayComplete = null)
	{
		StartReplay(replay, null, OnReplayComplete);
	}

	public void StartReplay(Replay replay, AttackHistoryData ahd, System.Action OnReplayComplete = null, bool isWorldWar = false)
	{
		m_replay = replay;
        m_OnReplayComplete = OnReplayComplete;
		m_currentBattleConfig = new BattleConfig();
		m_currentBattleConfig.gatherHomeTroops = false;
		m_currentBattleConfig.saveReplay = false;
        m_currentBattleConfig.replay = replay;
        m_currentBattleConfig.isReplay = true;
		m_currentBattleConfig.timedDecision = false;
		m_currentBattleConfig.gameState = GamePlayState.Replay;
        m_currentBattleConfig.attackerModel = replay.data.attackerModel;
        m_currentBattleConfig.defenderModel = replay.data.defenderModel;
        m_currentBattleConfig.isWorldWar = isWorldWar;
        GlobalVars.useWorldWarLayout = isWorldWar;
        Debug.Log("Replay url: " + replay.m_replayUrl.ToString());
	    
        if(GlobalVars.WriteToSplunk)
            Util.ForceSplunkLog("replay="+replay.m_replayUrl.ToString(), false);

		battleMgr.Start(m_currentBattleConfig, null, ahd);
	}


    // Sequence (stat/unstat) lifecycle and tracking
    public void StartSequence(ISequence sequence)
    {
        m_currentSequence = sequence;
        sequence.Start();
    }

    public void StartTrackingLoadTime(string eventType, bool isPvpBattle, bool useSequence)
    {
currentLoadTimeStat = eventType;
currentLoadTimeStart = GetUnwarpedTimeMilliseconds();
trackingPvpLoadTime = isPvpBattle;
        if (useSequence)
        {
            currentLoadSequence = currentLoadSequence >= 0
                ? currentLoadSequence + 1
                : 1;
        }
        else
        {
            currentLoadSequence = -1;
        }
    }

    #endregion
}
