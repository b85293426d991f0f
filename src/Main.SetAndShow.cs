/*
 * Holds the game-flow operations of the main controller. One group saves the replay, league
 * results and world after a battle, and decides whether entities run fixed updates and whether
 * state is persisted, from m_currentPlayState, the battle config and GlobalVars flags. Another
 * sets up the game systems after loading and shows the app-update, maintenance and
 * unauthorized-device dialogs. The preload path reads server parameters and checks the Lua
 * version; other methods download the file-hash list and the language file and perform the single
 * login. A per-item purchase counter in GlobalVars.buyState is kept by the Add/Clear/Set methods
 * and read by PurchaseCanBuy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using System.Diagnostics;
public partial class Main : MonoBehaviour
{
	#region public methods
	/// <summary>
	/// OnComplete runs at once when no replay is saved; otherwise it runs only from the server
	/// callback, after the response's league, rating and hero data have been applied.
	/// </summary>
	public void SaveReplay(Action OnComplete)
	{
		// Nothing is saved during the first-time tutorial or while watching a replay or visiting,
		// so these states go straight to OnComplete.
		if(battleMgr != null && !pm.IsInFTUE() && m_currentPlayState != GamePlayState.Replay && m_currentPlayState != GamePlayState.Visit)
		{
			bool playerStartedAttack = battleMgr.DidPlayerStartAttack();
			if(IsLoggedIn()
			   && m_currentBattleConfig != null
			   && m_currentBattleConfig.saveReplay
			   && playerStartedAttack
			   && m_currentBattleConfig.isAttackingRealPerson
			   )
			{
				
				// The attack record is tagged with the replay's id and the data version before it
				// is sent with the replay itself.
				AttackHistoryData ahd = GetInstance().battleMgr.GetAttackHistoryData();
				ahd.replayId = m_replay.GetUniqueId();
				ahd.gameDataVersion = GetDataVersion();
				m_attackHistoryDirty = true;
				// Clearing saveReplay before the request means a second call for the same battle
				// config skips the insert and just calls OnComplete.
				m_currentBattleConfig.saveReplay = false;
				m_server.InsertAttackHistory(player.id, ahd, m_replay, delegate(Dictionary<string, object> data)
				                             {
					DBG.Log ("Attack history save complete");
					if(!GlobalVars.LeagueDebug)
					{
						//联赛相关代码
						if(data != null)
						{
							// The -1 defaults stay when any one of the three league keys is
							// missing, so a player with a known league then differs and
							// JoinLeagueOld is called with -1 for id, division and season.
							int leagueId = -1;
							int leagueDivision = -1;
							int leagueSeason = -1;
							if(data.ContainsKey("leagueId") && data.ContainsKey("leagueDivision") && data.ContainsKey("leagueSeason"))
							{
								// These are unboxing casts, so the response must carry boxed ints
								// under these keys; a value of any other type throws here.
								leagueId = (int)data["leagueId"];
								leagueDivision = (int)data["leagueDivision"];
								leagueSeason = (int)data["leagueSeason"];
							}
							// The old league is rejoined only when the id or division changed; a
							// different season alone does not trigger it.
							if(pm.GetLeague().oldId != leagueId || pm.GetLeague().oldDivision != leagueDivision)
							{
								LeagueMgr.instance.JoinLeagueOld(leagueId, leagueDivision, leagueSeason, true);
							}
							if(data.ContainsKey("leagueIdDivision"))
							{
								LeagueMgr.instance.ParseLeagueIdDivision( (string) data["leagueIdDivision"] );
							}
							if(data.ContainsKey("leagueIdDivision"))
							{
								LeagueMgr.instance.ParseLeagueIdDivision( (string)data["leagueIdDivision"] );
							}
							if(data.ContainsKey("rating"))
							{
								int rating = (int)data["rating"];
								if(psm != null)
								{
									psm.rating = rating;
								}
							}
							if(data.ContainsKey("hero_ids"))
							{
								Dictionary<string, object> map = data["hero_ids"] as Dictionary<string, object>;
								// The hero experience table is rebuilt from scratch: each key is
								// turned into a tag and each value is parsed from its string form.
								heroExperienceDic.Clear();
								foreach(string k in map.Keys)
								{
									TagEnum e = Tag.GetTagFromString(k);
									heroExperienceDic.Add(e, int.Parse(map[k].ToString()));
								}
							}
						}
					}
					OnComplete();
				});
			}
			else
			{
				OnComplete();
			}
		}
		else
		{
			OnComplete();
		}
	}
	
	/// <summary>
	/// Each entity's initialOwnerId is stamped from its own player model before the list is
	/// filtered to persistent objects and stored under the player's id.
	/// </summary>
	public void SaveWorld()
	{
		if(ShouldPersist())
		{
			foreach(EntityController ec in m_entitiesInSimulation)
			{
				ec.initialOwnerId = ec.pm.id.id;
			}
			InsertEntitiesOfPlayer( player.id, GetPersistentObjectsFromList(m_entitiesInSimulation));
		}
	}
	
	public void SchedulePlayerLevelUpRewards()
	{
		m_scheduledPlayerLevelUpRewards = true;
	}

	private void SendLoginStats()
	{
		Analytics.GetEvent<LoginEvent>().Login();
	}
	private void SendNewPlayerStats()
	{
		int gems = this.pm.GetTotalStat(TagEnum.GEMS);
		Analytics.Platform.EarnEvent("init", "resource", string.Empty, TagEnum.GEMS, gems, gems, 0, 0, string.Empty, 0, 0, 1, gems, 0);
		Analytics.Platform.UserEvent(TagEnum.change_language);
	}
	
	private void ServerMaintenanceButtonCancel()
	{
		ServerMaintenanceButtonClicked(null);
	}
	
	/// <summary>
	/// The maintenance, reset, world-initialization and player-loading flags are cleared before
	/// SoftReset, so the reset starts from a known state; both popup buttons come through here.
	/// </summary>
	private void ServerMaintenanceButtonClicked(string buttonString)
	{
		isMaintenanceViewDisplayed = false;
		GlobalVars.isInSoftReset = false;
		GlobalVars.isInWorldInitialization = false;
		GlobalVars.isLoadingPlayer = false;
		SoftReset();
	}

	public void SetBattleConfig(BattleConfig bc)
	{
		m_currentBattleConfig = bc;
	}

	/// <summary>
	/// Era names map to campaign numbers: "dawn" and "stone" reset the campaigns, "bronze" gives 2,
	/// "iron" 3 and "classical" 4, the three later eras also give 3, and any other name leaves the
	/// campaigns unchanged.
	/// </summary>
	public void SetCampaign(string campaignName)
	{
		switch (campaignName)
		{
			case "dawn":
			case "stone":
				campaignMgr.ResetCampaigns();
				break;
			case "bronze":
				campaignMgr.SetCampaign(2);
				break;
			case "iron":
				campaignMgr.SetCampaign(3);
				break;
			case "classical":
				campaignMgr.SetCampaign(4);
				break;
			case "medieval":
			case "gunpowder":
			case "enlightenment":
				campaignMgr.SetCampaign(3);
				break;
			default:
				break;
		}
	}
	
	public void SetCurrentPlayState(GamePlayState state)
	{
		m_currentPlayState = state;
	}

	private void SetLanguage()
	{
		string sysLan = LocMgr.instance.GetDeviceLanguage();
		string inGameLan = IOUtil.ReadValueFromLocalProfile("language", sysLan);
		LocMgr.instance.SetLanguage(inGameLan);
		PreConfigLocMgr.instance.Load(inGameLan);
	}
	
	public static void SetLibGCThreshold(int threshold)
	{
	}
	
	public static void SetLoadingScreenRetryText()
	{
		// When the fake loading bar's callback fires, a soft reset is run, while the tooltip shows
		// the localized retrying message.
		WinMgr.GetInstance().ShowFakeLoadingBar(120f, 
			() => 
			{
				GetInstance().SoftReset();
			});
		WinMgr.GetInstance().loadingWin.SetTooltip(GetInstance().miscMessagesMgr.GetWithLoc("error_retrying_server"));
	}
	
	/// <summary>
	/// The disabledCullingMask flag makes this act only on a real change. Example: mask M; disable
	/// saves M and sets 0; a second disable is skipped, so M is not overwritten with 0; enable
	/// restores M.
	/// </summary>
	public void SetMainCameraRender(bool enable)
	{
		Camera cam = Camera.main;
		if (cam != null)
		{
			if ((enable && disabledCullingMask) ||
				(!enable && !disabledCullingMask))
			{
			    if (!enable)
			    {
			        previousCullingMask = cam.cullingMask;
			        disabledCullingMask = true;
			        cam.cullingMask = 0;
			    }
			    else
			    {
			        cam.cullingMask = previousCullingMask;
			        disabledCullingMask = false;
			    }
			}
		}
	}
	
	/// <summary>
	/// Away from a peaceful home the update screen is not shown at once; the request is recorded in
	/// m_needToForceUpdate instead.
	/// </summary>
	public void SetNeedsUpdate()
	{
		if (IsAtPeacefulHome())
		{
			ShowAppUpdateScreen();
		}
		else
		{
			m_needToForceUpdate = true;
		}
	}
	
	public void SetReplayStartTime(double time)
	{
		// Stores how long ago the replay began, in unwarped time: at time 500 with a start of 480
		// this is 20.
		m_timeSinceReplay = getUnwarpedTime() - time;
	}
	
	public void SetTimeOffset(double time)
	{
		timeOffset = time;
	}
	
	/// <summary>
	/// stuffNeedsHomeReady is false while the systems below are set up and becomes true only at the
	/// end, after every Init and Reset has run in this order.
	/// </summary>
	private void SharedInitOtherGameSystems()
	{
		stuffNeedsHomeReady = false;
		battleMgr.Init();
		healthBarMgr.Init();
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		WinMgr.GetInstance().LoadToolTip();
		if (Util.IsReallyMobileDevice())
		{
			GlobalVars.FIGHT_SPEEDUP_ENABLED = false;
		}
		m_currentPlayState = GamePlayState.Home;
		m_fixedUpdateCount = 0;
		// Screen.height / 2 is integer division, so one world unit is one pixel: a 1080-pixel
		// screen gives a size of 540.
		Camera.main.orthographicSize = Screen.height / 2;
		uiCamera.GetComponent<Camera>().orthographicSize = 1;
		SpriteConversionMgr.StaticInit();
		AchievementMgr.instance.Init(gameConfig.achievements);
		SpellMgr.instance.Init(pm);
		QuestMgr.instance.Init(gameConfig.quests);
		TimedQuestMgr.instance.Init(gameConfig.timedQuests);
		
		MerchantMgr.instance = this.gameObject.GetComponent<MerchantMgr>();
		
		PlayerStatusQuery.SetServer(m_server);
		// During a login keep the world is not reinitialized, so the existing m_world and its size
		// are reused.
		if (!isInLoginKeep)
		{
			m_world.Init(GlobalVars.WorldWidth, GlobalVars.WorldHeight);
			m_world.m_showDebug = gridDebug;
			Util.SetWorld(m_world);
		}
		// The offset is the world's centre, e.g. a 100 by 80 world gives (50, 40, 0).
		worldOffset = new Vector3(m_world.Width / 2f,m_world.Height / 2f,0);
		m_cameraInputHandler = m_inputArbitrator.GetCameraHelper();
		m_wwCameraInputHandler = m_inputArbitrator.GetWWCameraHelper();
		troopMgr.Init();
		campaignMgr.Reset();
		worldWarMgr.Init();
		battleMgr.Reset();
		UpdateDelegate.Start();
		AudioMgr.Initialize();
		stuffNeedsHomeReady = true;
		m_initOtherGameSystemsOnSoftResetRunnning = false;
		GlobalVars.hasShownNetworkErrorPopup = false;
	}
	
	private bool ShouldFixedUpdateEntities()
	{
		// Entities update only after the world has finished populating and while none of the
		// blocking flags hold; being under attack blocks updates unless forceLogin is set.
		if(GlobalVars.isWorldFinishedPopulating)
		{
			bool dontUpdate = GlobalVars.isInBattleCompletion || 
				GlobalVars.inPersistenceError || 
				GlobalVars.isInRequiresAppUpdate || 
				GlobalVars.inMapEditorMode || 
				GlobalVars.isLoadingPlayer || 
				(GlobalVars.isUnderAttack && !GetInstance().forceLogin) || 
				GlobalVars.isResetting ||
				GetInstance().IsTimeCheating();
			return !dontUpdate;
		}
		
		return false;
	}
	
	public bool ShouldPauseForBundleDownload()
	{
		// Once the bundle download is complete there is no pause. Without preloading, play pauses
		// until the starter assets are done and then continues unless post-tutorial assets are
		// required; with preloading every state other than complete pauses.
		if(AssetBundleDownloader.Status == AssetBundleDownloader.State.Complete)
		{
			return false;
		}
		if(!GlobalVars.Install_ShouldPreloadBundles)
		{
			if(!AssetBundleDownloader.StarterAssetsComplete)
			{
				return true;
			}
			else if(!PostFTUEAssetsRequired)
			{
				return false;
			}
		}
		return true;
	}
	
	private bool ShouldPersist(bool fromPlayerModel = false)
	{
		// A login keep returns true before any other check, including the replay check at the end.
		if(isInLoginKeep)
		{
			return true;
		}
		
		bool shouldPersist = false;
		if(IsLoggedIn())
		{
			if( GlobalVars.inMapEditorMode ||
			   m_currentPlayState == GamePlayState.Replay ||
			   m_currentPlayState == GamePlayState.Visit ||
			   GlobalVars.isDoingCombatTest || 
			   godMode )
			{
				shouldPersist = false;
			}
			else if(IsInAttackState())
			{
				if(GetInstance().battleMgr.IsWorldWar() && (!fromPlayerModel))
				{
					shouldPersist = false;
				}
				else if(fromPlayerModel || IsAttackingRealPerson())
				{
					shouldPersist = true;
				}
			}
			else
			{
				shouldPersist = true;
			}
		}
		else
		{
			shouldPersist = false;
		}
		// Being in a replay overrides every earlier decision except the login keep and logs an
		// error.
		if(GetInstance().IsInReplay())
		{
			DBG.Log("Trying to persist something during a replay", DBG.LogSeverity.ERROR);
			shouldPersist = false;
		}
		
		return shouldPersist;
	}
	
	public void AddToSpellInventory(List<TagEnum> spells,EntityConfig cf)
	{
		foreach(TagEnum spell in spells)
		{
			SpellMgr.instance.AddToSpellInventory(spell);
		}
		GlobalMessage.Add(string.Format(GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_spell_arrive"), cf.GetDisplayName()));
	}
	
	/// <summary>
	/// 修建建筑物
	/// </summary>
	/// <param name="entityId">Entity identifier.</param>
	public void BuildBuildingByEntityId(TagEnum entityId, int exchangeGemCount, TagEnum costType = TagEnum.GEMS)
	{
		// The NULL and resource tags are ignored without a message.
		if (entityId == TagEnum.NULL || entityId == TagEnum.resource)
		{
			return;
		}
		
		Vector3 position;
		// This entity serves only to test placement and read its tags; it is destroyed at the end,
		// while AddBuildings creates its own entity.
		EntityController newEntity = GameObjectFactory.CreateEntityByConfig(entityId, GetInstance().pm);
		
		if (!Util.FindCanPlaceSpot(newEntity, out position, Util.GetCameraIsoPosition()))
		{
			GlobalMessage.Add(GetInstance().miscMessagesMgr.GetWithLoc("no_extra_space"));
		}
		else
		{
			//计算出最大上限数量
			int maxCount = GetInstance().pm.GetTotalMaxStat(entityId);
			EntityConfig config = EntityConfig.Get(entityId);
			
			// At the cap, a time-limited building gives only a message; any other building is
			// turned into a credit of exchangeGemCount of costType, with a message and a
			// statistics entry.
			if (EntityController.GetCountByType(entityId) >= maxCount)
			{
				if(newEntity.HasTag(TagEnum.timelimit))
				{
					GlobalMessage.Add(GetInstance().miscMessagesMgr.GetWithLoc("have_bless_moon"));
				}
				else
				{	
					GlobalMessage.Add(string.Format(GetInstance().miscMessagesMgr.GetWithLoc("get_sucess_house_change_gems"), exchangeGemCount.ToString(), UIMarkup.GetResourceTextIcon(TagEnum.GEMS)));
					GetInstance().pm.SimAdd(costType, exchangeGemCount);
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GEMS, exchangeGemCount, BgAnalysis.GETRESON.SY_MALLBUY);
				}
			}
			else
			{
				AddBuildings(entityId);
			}
		}
		UnityEngine.Object.Destroy(newEntity.gameObject);
	}
	
	
	private void AddBuildings(TagEnum building)
	{
		if(building != TagEnum.NULL)
		{
			Vector3 position;
			EntityController newEntity = GameObjectFactory.CreateEntityByConfig(building, GetInstance().pm);
			// The spot search's result is not checked here, so callers must already have confirmed
			// a free spot, as BuildBuildingByEntityId does.
			Util.FindCanPlaceSpot(newEntity, out position, Util.GetCameraIsoPosition());
			newEntity.ForcePosition( position );
			GetInstance().InsertEntity(newEntity);
			newEntity.OnCompletePurchase(false, 0);
			DBG.Log("领取建筑物成功: " + GetInstance().player.id.id.ToString() + building.ToString(), DBG.LogSeverity.WARN);
			GlobalMessage.Add(string.Format(GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_building"), newEntity.GetDisplayName()));
		}
	}
	

	public bool ShouldQueuePersist()
	{
		// Persist is queued only when logged in and in an attack state, and never during a combat
		// test or in god mode.
		if(IsLoggedIn())
		{
			if(GlobalVars.isDoingCombatTest || godMode)
			{
				return false;
			}

			if(IsInAttackState() )
			{
				return true;
			}
		}
		return false;
	}
	
	public void ShowAppUpdateScreen()
	{
		// After StopEverything the isInRequiresAppUpdate flag also stops entity fixed updates;
		// Android gets its store link and every other platform the iOS link.
		StopEverything();
		GlobalVars.isInRequiresAppUpdate = true;
		DBG.Log("Force app update", DBG.LogSeverity.INFO);
		string message;
		if (Application.platform == RuntimePlatform.Android)
		{
			message = GlobalVars.url_app_android;
		}
		else
		{
			
			message = GlobalVars.url_app_ios;
		}
		NativeServices.ShowNativeLinkDialog(miscMessagesMgr.GetWithLoc("app_update_title"),miscMessagesMgr.GetWithLoc("app_update_body"),  miscMessagesMgr.GetWithLoc("app_update_action"),message);
	}
	
	public void ShowMainCameraRender()
	{
		SetMainCameraRender(true);
	}
	
	public void ShowServerMaintenanceScreen(string message)
	{
		// The flag keeps a second popup from stacking; it is cleared again by
		// ServerMaintenanceButtonClicked.
		if (!isMaintenanceViewDisplayed)
		{
			isMaintenanceViewDisplayed = true;
			string title = miscMessagesMgr.GetWithLoc("error_maintenance_title");
			// Each text falls back to a built-in English string when its localization is null or
			// empty; the body uses the passed message first.
			if (title == null || title.Length == 0)
			{
				title = "Server Maintenance";
			}
			string body = message;
			if (body == null || body.Length == 0)
			{
				body = miscMessagesMgr.GetWithLoc("error_maintenance_body");
				if (body == null || body.Length <= 0)
				{
					body = "Server maintenance underway, please try again later.";
				}
			}
			string action = miscMessagesMgr.GetWithLoc("action_try_again");
			if (action == null || action.Length == 0)
			{
				action = "Try Again";
			}
			WinMgr.GetInstance().ShowOkClosePopup(title, body, () => 
			{
				ServerMaintenanceButtonClicked("ok");
			}, miscMessagesMgr.GetWithLoc("popup_ok"), ()=>
			{
				ServerMaintenanceButtonCancel();
			});
		}
	}
	private void ShowTerminal()
	{
		// On a real mobile device the terminal is the on-screen keyboard; elsewhere the terminal
		// helper opens.
		if (Util.IsReallyMobileDevice())
		{
			GetInstance().inputHandler.ShowKeyboard();
		}
		else
		{
			GetInstance().terminalHelper.OpenTerminal();
		}
	}
	
	public void ShowUnauthorizedDeviceScreen()
	{
		StopEverything();
		// Sets the same app-update flag, so the game halts as it does for a forced update, and the
		// dialog's link comes from localization.
		GlobalVars.isInRequiresAppUpdate = true;
		DBG.Log("Unauthorized device", DBG.LogSeverity.INFO);
		NativeServices.ShowNativeLinkDialog(miscMessagesMgr.GetWithLoc("error_unauthorized_devices_title"),miscMessagesMgr.GetWithLoc("error_unauthorized_devices_body"),  miscMessagesMgr.GetWithLoc("error_unauthorized_devices_action"), miscMessagesMgr.GetWithLoc("url_unauthorized_device"));
	}

	#endregion
	
	#region private or protected methods

	public ServerInitValues SetBaseAndWwUrl(ServerInitValues siv, string str)
	{
		// For example "host" gives the base "host/" and the world-war endpoint
		// "host/callalio/v1/worldwar/hitme".
		siv.baseURL = str + '/';
		siv.wwURL = str + "/callalio/v1/worldwar/hitme";
		return siv;
	}

	//预加载流程
	private void PreLoad()//动态请求服务器参数，加载原始 Lua
	{
		// The SDK channel id is stored before the connection check, which is given PreLoad itself
		// as its callback.
		PackageConfig.instance.gameChannel = SingletonMono<SDK>.Instance.getChannelID();
		
		PrintProfiler.BeginSample("PreLoad");
		Util.HasInternetConnection(PreLoad, false);
	}

	//首次预加载成功流程
	private void PreLoadSuccess(Dictionary<string, object> data)
	{
		// LUA_VERSION is required: it is parsed into GlobalVars.version and its string is later
		// passed to CheckLua, which continues with StartCheckRemoteFile.
		print("Check Lua Version : " + (string)data["LUA_VERSION"]);
		GlobalVars.version = int.Parse(data["LUA_VERSION"] as string);
		if (data != null && data.ContainsKey("maxHouse"))
		{
			// The house limit defaults to 7 when the key is missing.
			GlobalVars.maxHouse = int.Parse(data["maxHouse"].ToString());
		}
		else
		{
			DBG.Log("登录获取房屋数量上限失败, 设置为默认数量: 7", DBG.LogSeverity.WARN);
			GlobalVars.maxHouse = 7;
		}
        // hint and cdkUI are true only when their values read "true" in any letter case; both keys
        // are required.
        GlobalVars.hint = data["hint"].ToString().ToLower() == "true" ? true : false;
        GlobalVars.cdkUI = data["cdkUI"].ToString().ToLower() == "true" ? true : false;
		// A missing resorcePercent gives 0, a missing servicer value an empty string and a missing
		// res_http an empty asset server.
		GlobalVars.resorcePercent = data.ContainsKey("resorcePercent") ? (float)Convert.ToSingle(data["resorcePercent"]) : 0f;
		GlobalVars.url_app_ios = data["url_app_ios"].ToString();

        object obj;
        data.TryGetValue("servicerQQorWX", out obj);
        GlobalVars.ServicerQQ = obj == null?string.Empty: obj.ToString();

		object ress;
		data.TryGetValue("res_http", out ress);
		CALLALIOTransferUtility.assetServer = ress != null ? (string)ress : string.Empty;
		// The log server address is replaced only when clogurl is present and not empty.
		if(data!=null && data.ContainsKey("clogurl"))
		{

			object clogurl;
			data.TryGetValue("clogurl", out clogurl);
			if(clogurl!=null && !String.IsNullOrEmpty((string)clogurl))
			{
				m_server.m_dataTransfer.logServerString=(string)clogurl;
			}
		}
		
		LuaManager.Instance.CheckLua((string)data["LUA_VERSION"], StartCheckRemoteFile);
	}

	private void InitializeFileHash()
	{
		using (new PrintProfileScope("FileHash"))
		{
			System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
			xDoc.XmlResolver = null;
			// The downloaded text is written to cache.xml with UTF-8 without a byte-order mark,
			// read back, loaded and then deleted.
			Response downloadResult = CALLALIOTransferUtility.Download("FilesHash.xml", CALLALIOTransferUtility.Server.LT);

			if(downloadResult.Exception == null)
			{
				System.Text.UTF8Encoding encode = new System.Text.UTF8Encoding(false);
				File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + "cache.xml", downloadResult.Body, encode);
				string cacheXml = File.ReadAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + "cache.xml");
				xDoc.LoadXml(cacheXml);
				File.Delete(Application.persistentDataPath + Path.DirectorySeparatorChar + "cache.xml");
			}

            if (xDoc != null)
            {
                System.Xml.XmlNodeList xNodes = xDoc.SelectNodes("root/record");
                foreach (System.Xml.XmlNode xNode in xNodes)
                {
                    string fileName = xNode.Attributes["filename"].Value.ToString();
                    string md5 = xNode.Attributes["md5"].Value.ToString();
                    string sha1 = xNode.Attributes["sha1"].Value.ToString();
                    FileHash fileHash = new FileHash();
                    fileHash.md5String = md5;
                    fileHash.sha1String = sha1;
                    // The first record for a file name wins; later records with the same name are
                    // skipped.
                    if (!fileHashConfig.ContainsKey(fileName))
                    {
                        fileHashConfig.Add(fileName, fileHash);
                    }
                }
            }
		}
	}

	private bool DownLoadLanguageFile()
	{
		using (new PrintProfileScope("zh-cn"))
		{
			string path = Application.persistentDataPath + "/Loc/" + LocMgr.instance.Language + ".csv";
            
			bool verifyResult = false;
            string localPath = LocMgr.instance.Language + ".csv";
            // verifyResult is true when the local csv fails the md5 check, and only then is the
            // gzipped file downloaded.
            verifyResult = !Util.VerifyFile(localPath, path, "md5");

			if(verifyResult)
			{
				float begin = Time.realtimeSinceStartup;
                Response downloadResult = CALLALIOTransferUtility.Download("Loc/" + LocMgr.instance.Language + ".csv.gz", CALLALIOTransferUtility.Server.LT);
                UnityEngine.Debug.Log("DownLoad LanuageFile:" + (Time.realtimeSinceStartup - begin));
                DBG.Log("Ana DownLoad LanuageFile:" + (Time.realtimeSinceStartup - begin), DBG.LogSeverity.WARN);
				if(downloadResult.Exception == null)
				{
					string directory = Path.GetDirectoryName(path);
					if(!String.IsNullOrEmpty(directory) && !Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}
                    // The gzip is written beside the csv, decompressed into the csv path and then
                    // deleted.
                    File.WriteAllBytes(path + ".gz", downloadResult.Data);
                    byte[] after = Util.DecompressGZIP(File.ReadAllBytes(path + ".gz"));
                    File.WriteAllBytes(path, after);
                    File.Delete(path + ".gz");
				}
				else
				{
					return false;
				}
			}
				// True means the local file passed the check or was replaced; false only when a
				// needed download failed.
				return true;
		}
	}
	private void PreLoadFail(Dictionary<string, object> data)
	{
		// The message joins the connection error, a newline, the player-id label and userId; the
		// retry button runs PreLoad again.
		object[] var = new object[] { miscMessagesMgr.GetWithLoc("error_connection_body"),"\n",miscMessagesMgr.GetWithLoc("settings_win_player_id"),userId };
		WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("error_connection_title"), string.Concat(var), PreLoad, miscMessagesMgr.GetWithLoc("action_try_again"), null);
	}

	private void SingleLogin()
	{
		using (new PrintProfileScope("SingleLogin"))
		{
			// The login sends an empty user name and a zero user id.
			string authUserNameOrEmpty = string.Empty;
			long authUserIDOrZero = 0L;

			if (GlobalVars.allowSingleLoginMemoryCorrection)
			{
				//Initialize cheat control at this point
				//Detecting memory cheat trainers
				MemoryCorrectionCheck();
			}
			WinMgr.GetInstance().StartLoadingBarStep("login", 1f);
			PrintProfiler.BeginSample("WaitForLoginResponse");

			//Actually make the login
			Singleton<AccountManager>.Instance.SingleLogin(()=>
			{
				// The server login runs only from the account manager's callback and sends build,
				// asset-bundle, platform, compression, quality, language and locale-version data;
				// the reply goes to SingleLoginCallback.
				GetServer().SingleLogin(userId, m_uniqueDeviceId, 
				                        this.buildVersion.VersionMajor, this.buildVersion.VersionMinor, authUserNameOrEmpty, authUserIDOrZero,
				                        S3_BUCKET, this.buildVersion.AssetBundlesBranch, 
				                        Extensions.ToBuildTargetString(Application.platform),
				                        ScalabilityMgr.GetDeviceCompression().ToString(),
				                        ScalabilityMgr.GetAssetQuality().ToString(), string.Empty, LocMgr.instance.Language, LocMgr.instance.GetLocVersion(),
					Analytics.Platform.GetAPIKey(), SingleLoginCallback);
			});
		}
	}
	
	public void RobotLogin(string deviceID)
	{
		// The debug device id is set before SingleLogin, so this login uses the given id.
		LtDebugObject.Instance.useDebugDeviceID = true;
		LtDebugObject.Instance.deviceID = deviceID;
		
		SingleLogin();
	}

    public void ResetBuyGoodState(Dictionary<string, object> callBackData, Action callBack)
    {
        if (callBackData != null)
        {
            // Each key of the callback data counts as one more purchase of that item; callBack
            // runs only when data is present.
            foreach (KeyValuePair<string, object> entry in callBackData)
            {
                GetInstance().AddBuyGoodState(entry.Key);
            }
            callBack();
        }
        else
        {
            GlobalMessage.Add(GetInstance().miscMessagesMgr.GetWithLoc("cant_find_transaction"));
        }
    }


    /// <summary>
    /// 保存购买商品状态
    /// </summary>
    /// <param name="name">商品Id</param>
    public void AddBuyGoodState(string name)
    {
        // The count starts at 1 for a new item and otherwise grows by one: 2 becomes 3.
        int state = 0;
        if (GlobalVars.buyState.ContainsKey(name))
        {
            state = GlobalVars.buyState[name] + 1;
        }
        else
        {
            state = 1;
        }

        SetBuyGoodsState(name, state);
    }

    /// <summary>
    /// 保存购买商品状态
    /// </summary>
    /// <param name="name">商品Id</param>
    public void ClearBuyGoodState(string name)
    {
        if (GlobalVars.buyState.ContainsKey(name))
        {
            // A count of 1 or less is removed instead of being stored as 0: 3 becomes 2, and 1
            // removes the entry.
            if (GlobalVars.buyState[name] - 1 <= 0)
            {
                GlobalVars.buyState.Remove(name);
            }
            else
            {
                SetBuyGoodsState(name, GlobalVars.buyState[name] - 1);
            }
        }
    }

    /// <summary>
    /// 保存购买商品状态
    /// </summary>
    /// <param name="name">商品Id</param>
    /// <param name="state">状态</param>
    public void SetBuyGoodsState(string name, int state)
    {
        DBG.Log("保存购买商品状态  商品Id: " + name + "  状态: " + state, DBG.LogSeverity.WARN);
        if (GlobalVars.buyState.ContainsKey(name))
        {
            GlobalVars.buyState[name] = state;
        }
        else
        {
            GlobalVars.buyState.Add(name, state);
        }
    }


    /// <summary>
    /// 资源商店能否购买判断
    /// </summary>
    /// <param name="package"></param>
    /// <returns></returns>
    public bool PurchaseCanBuy(TagEnum package)
    {
        // Buying is refused only when the package has a non-zero limit and the stored count, keyed
        // by the tag's string, has reached it: with limit 3 a count of 3 is refused and 2 is
        // allowed. A missing config or count allows buying.
        if (gameConfig.entities.ContainsKey(package) && gameConfig.entities[package].purchasedResourceHelperConfig != null)
        {
            if (gameConfig.entities[package].purchasedResourceHelperConfig.Limit != 0)//0表示不限购
            {
                if (!GlobalVars.buyState.ContainsKey(package.ToString()))
                {
                    return true;
                }
                else if(GlobalVars.buyState[package.ToString()] >= gameConfig.entities[package].purchasedResourceHelperConfig.Limit)
                {
                    return false;
                }
            }
        }
        return true;
    }
	#endregion
}
