using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System.IO;

public partial class Main : MonoBehaviour
{
	private void PreparePlayerWithExistingWorld()
	{
		GlobalVars.isLoadingPlayer = false;
		m_server.DeleteAllPlayerObjects(player.id, delegate
		{
			InsertNewPlayerState(delegate
			{
				Debug.LogWarning("PreparePlayerWithExistingWorld -- Got past DeleteAllPlayerObjects!");
			});
		});
	}

	private void PreparePlayerWorld(Dictionary<string, object> data, bool newUser)
	{
		if (m_needToForceUpdate)
		{
			ShowAppUpdateScreen();
			return;
		}
		if (!GlobalVars.isInRequiresAppUpdate)
		{
			KnapsackGoodsDataManager.Instance.ReadObject(GetBatchedBlobObject(data, Player.PlayerBlobType.Knapsack), false);
			object modelData = GetBatchedBlobObject(data, Player.PlayerBlobType.Model);
			if (modelData == null)
			{
				Debug.Log("PrepareNewPlayer");
				PrepareNewPlayer();
				InitLoadUI(ref m_firstLoaded);
			}
			else
			{
				WinMgr.GetInstance().StartLoadingBarStep("existing_player", 5f);
				pm.LoadData(modelData);
				object statusData = GetBatchedBlobObject(data, Player.PlayerBlobType.PlayerStatusModel);
				PlayerStatusModel playerStatusModel = new PlayerStatusModel();
				playerStatusModel.playerId = player.id;
				playerStatusModel.FromSerializable(statusData as Dictionary<string, object>);
				psm = playerStatusModel;
				player.SetPlayerStatusModel(playerStatusModel);
				if (!forceLogin && GlobalVars.isUnderAttack)
				{
					double elapsed = getUnwarpedTime() - playerStatusModel.currentAttackerTime;
					double waitTimeToUse = ((!playerStatusModel.isActuallyUnderAttack) ? SHORT_ATTACK_WAIT_TIME : ATTACK_WAIT_TIME);
					if (elapsed <= waitTimeToUse)
					{
						GlobalVars.isWaitingForAttackToComplete = true;
						string titleKey = string.Empty;
						string body = ((!playerStatusModel.isActuallyUnderAttack) ? "popup_battle_maybe_under_attack_timer" : "popup_battle_under_attack");
						titleKey = ((!playerStatusModel.isActuallyUnderAttack) ? "popup_battle_maybe_under_attack_title" : "popup_battle_under_attack_title");
						string title = miscMessagesMgr.GetWithLoc(titleKey);
						WinMgr.GetInstance().ShowConfirmPopupWithUpdate(title, delegate(PopupWinController controller)
						{
							double remaining = waitTimeToUse - (getUnwarpedTime() - playerStatusModel.currentAttackerTime);
							if (remaining > 0.0)
							{
								controller.SetPopupBodyLabel(string.Format(miscMessagesMgr.GetWithLoc(body), UIMarkup.GetTimeString(remaining)));
							}
							else
							{
								controller.DoAndHide();
							}
						}, SoftReset, miscMessagesMgr.GetWithLoc("action_try_again"));
						StopEverything();
						GlobalVars.isInSoftReset = false;
						GlobalVars.isInWorldInitialization = false;
						GlobalVars.isLoadingPlayer = false;
					}
					else
					{
						WinMgr.GetInstance().ShowConfirmPopup(miscMessagesMgr.GetWithLoc("popup_battle_maybe_under_attack_title"), miscMessagesMgr.GetWithLoc("popup_battle_maybe_under_attack"), SoftReset, miscMessagesMgr.GetWithLoc("action_try_again"));
						StopEverything();
						GlobalVars.isInSoftReset = false;
						GlobalVars.isInWorldInitialization = false;
						GlobalVars.isLoadingPlayer = false;
					}
				}
				else
				{
					player.StartPlayerStatusModelHeartbeat(psm);
					if (GlobalVars.worldWarEnabled && !worldWarMgr.GetConfig().debugMode)
					{
						worldWarMgr.StartWorldWarHeartbeat();
					}
					FTUEOnGoHome();
					AchievementMgr.instance.LoadObject(GetBatchedBlobObject(data, Player.PlayerBlobType.Achievement));
					QuestMgr.instance.LoadData(GetBatchedBlobObject(data, Player.PlayerBlobType.Quest));
					campaignMgr.LoadObject(GetBatchedBlobObject(data, Player.PlayerBlobType.Campaign));
					SpellMgr.instance.LoadObject(GetBatchedBlobObject(data, Player.PlayerBlobType.Spell));
					Dictionary<string, object> objects = GetBatchedBlobObject(data, "objects") as Dictionary<string, object>;
					List<EntityController> list = new List<EntityController>();
					foreach (KeyValuePair<string, object> item in objects)
					{
						Dictionary<string, object> objectData = null;
						if (item.Value is Dictionary<string, object>)
						{
							objectData = item.Value as Dictionary<string, object>;
						}
						else
						{
							objectData = (JsonReader.Deserialize(item.Value as string) as Dictionary<string, object>);
						}
						TagEnum tagFromString = Tag.GetTagFromString((string)objectData["entityId"]);
						if (tagFromString != 0)
						{
							EntityController entity = GameObjectFactory.CreateEntityByConfig(tagFromString, pm, objectData);
							list.Add(entity);
						}
						else
						{
							DBG.Log("Null object in blob detected", DBG.LogSeverity.WARN);
						}
					}
					if (list.Count == 0)
					{
						DBG.Log("Player has 0 world objects", DBG.LogSeverity.WARN);
					}
					InitializeNewWorld(pm, list, delegate
					{
						Notification.NotificationManager.instance.InvalidateLocalNotifications();
						RailsMgr.Instance.LoadObject();
						WinMgr.GetInstance().FinishLoadingBarStep("existing_player");
						SendLoginStats();
						WinMgr.GetInstance().PrepareUIForInitialLogin();
						if (pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0)
						{
							NativeServices.RegisterLocalNotifications();
							if (IOUtil.ReadIntValueFromLocalProfile("push_notif", 0) == 0)
							{
								NativeServices.RegisterRemoteNotifications();
								IOUtil.WriteIntValueToLocalProfile("push_notif", 1);
							}
							EnsureIndustrialBlessing();
							DoCommandPostFtue();
						}
						DoMapEditResumeCheck();
						SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
						SendAllianceGateData();
					});
					m_server.FlushBatch(ServerNXMREST.BatchType.NONE);
					InitLoadUI(ref m_firstLoaded);
				}
			}
		}
	}

	void InitLoadUI(ref bool isLoad)
	{
		if (isLoad)
		{
			isLoad = false;
			WinMgr.GetInstance().uiPrefabs.gameObject.SetActive(false);
		}
	}

	public void ProcessAddToSimulationQueue(System.Action<PlayerModel> OnComplete, PlayerModel pm, bool timeslice = true)
	{
		StartCoroutine(_ProcessAddToSimulationQueue(OnComplete, timeslice, pm));
	}

	public void ProcessAddToSimulationQueueNow()
	{
		while (m_entitiesToAddQueue.Count > 0)
		{
			ProcessElementFromEntityQueue();
		}
	}

	private void ProcessElementFromEntityQueue()
	{
		EntityController entityController = m_entitiesToAddQueue.Dequeue();
		using (new PrintProfileScope(string.Format("go:{0}", entityController.entityId)))
		{
			if ((m_currentPlayState != GamePlayState.Attack_Multi_Player && m_currentPlayState != GamePlayState.Attack_Single_Player && m_currentPlayState != GamePlayState.Home_Defense && !IsInReplay()) || !Tag.HasTag(entityController, TagEnum.merchant))
			{
				m_entitiesByUniqueId[entityController.uniqueId] = entityController;
				m_entitiesInSimulation.Add(entityController);
				m_world.StartObjectBuilding(entityController);
				m_world.CompleteObjectBuilding(entityController);
				entityController.gameObject.SetActive(true);
				if (entityController != null && entityController.IsCitizenHome() && entityController.NumCitizens() == 0)
				{
					citizenManager.AddCitizens(entityController.GetCitizens());
				}
				entityController.OnAddedToSimulation();
				if (m_currentPlayState == GamePlayState.Attack_Multi_Player || m_currentPlayState == GamePlayState.Attack_Single_Player || m_currentPlayState == GamePlayState.Replay)
				{
					entityController.OnAttackModeInit();
				}
			}
		}
	}

	private void ProcessOnHarvestSave()
	{
		foreach (EntityController item in m_onHarvestSaveObjects)
		{
			UpdateEntity(item);
		}
		SavePlayerState();
		m_onHarvestSaveObjects.Clear();
	}

	private void QueueEntityUpdate(EntityController go)
	{
		m_updateEntityQueue.Add(go);
	}

	public void QueueSpellCast(TagEnum spell, Vector3 isoPosToUse, EntityController ec, bool ignoreCooldown, bool attacker, TagEnum spellFromGeneral, bool ignoreSpellPoint, bool passive = false)
	{
		if (!m_hasQueuedSpellCast)
		{
			m_hasQueuedSpellCast = true;
			SpellMgr.CastSpellConfig queuedSpellToCast = new SpellMgr.CastSpellConfig
			{
				spellToCast = spell,
				posX = isoPosToUse.x,
				posY = isoPosToUse.y,
				attacker = attacker,
				spellFromGeneral = spellFromGeneral,
				ignoreCooldown = ignoreCooldown,
				ignoreSpellPoint = ignoreSpellPoint,
				passive = passive,
			};
			m_queuedSpellToCast = queuedSpellToCast;
		}
	}

	public void QueueTroopRequest(TroopRequest tr)
	{
		m_troopRequests.Add(tr);
	}

	private void RefreshAllDisplays()
	{
		List<EntityController> list = new List<EntityController>();
		foreach (EntityController item in m_entitiesInSimulation)
		{
			if (item.entityId == TagEnum.forest_template)
			{
				list.Add(item);
			}
			else
			{
				item.InvalidateCachedArtset();
				item.UpdateDisplay();
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			list[i].UpdateDisplay();
		}
	}

	public void RefreshNationSpecificDisplays()
	{
		Debug.Log(">>>>>>>>>>>>>>>> refresh entity display");
		m_needsNationDisplayRefresh = true;
	}

	public void ReInitConfigs()
	{
		InitConfigs(false);
		WinMgr.GetInstance().Init();
	}

	void RememberReportingSetting()
	{
		if (SplunkConfigSetting != GlobalVars.WriteToSplunk)
		{
			IOUtil.WriteValueToLocalProfile("useSplunk", GlobalVars.WriteToSplunk.ToString());
			SplunkConfigSetting = GlobalVars.WriteToSplunk;
		}
	}

	public void RemoveFromSimulation(EntityController go)
	{
		RemoveFromSimulation(go, true);
	}

	public void RemoveFromSimulation(EntityController go, bool repool, bool delete = true)
	{
		TroopSpreader.FreeTarget(go);
		if (!go.gameObject.activeSelf)
		{
			return;
		}
		if (go.gameObject.activeInHierarchy && go.gameObject.activeSelf && go.isobody.IsPositionValid())
		{
			m_world.RemoveObjectBuilding(go);
		}
		go.OnRemovedFromSimulation();
		if (delete)
		{
			m_entitiesToRemove.Add(go);
		}
		if (repool)
		{
			GameObjectFactory.AddToEntityPool(go.entityId, go);
		}
		updateHud(GetInstance().pm);
	}

#if KEPT_OUT
	IEnumerator RepeatInit()
	{
		while (true)
		{
			yield return null;
		}
	}
#endif

	IEnumerator trueRepeatInit()
	{
		int maxPerFrame = 10;
		int counter2 = 0;
		while (counter2 < 5)
		{
			DBG.Log("Main counter2=" + counter2, GlobalVars.LOG_CHANNEL_STARTUP);
			int counter = 0;
			while (counter++ < maxPerFrame)
			{
				switch (counter2++)
				{
				case 0:
					DBG.Log("Repeat Init 1", GlobalVars.LOG_CHANNEL_STARTUP);
					continue;
				case 1:
					InitSoundsSFX();
					DBG.Log("Main after snd set=" + counter2, GlobalVars.LOG_CHANNEL_STARTUP);
					continue;
				case 2:
					InitSoundsSpeech();
					DBG.Log("Main after speech", GlobalVars.LOG_CHANNEL_STARTUP);
					continue;
				case 3:
				{
					bool restoreLocal = false;
					InitConfigs(restoreLocal);
					DBG.Log("Main after configs", GlobalVars.LOG_CHANNEL_STARTUP);
					continue;
				}
				case 4:
					DBG.Log("Repeat Init 2", GlobalVars.LOG_CHANNEL_STARTUP);
					continue;
				}
				break;
			}
			yield return null;
		}
		DBG.Log("Main after init part1", GlobalVars.LOG_CHANNEL_STARTUP);
		while (counter2 < 5)
		{
			yield return null;
		}
		DBG.Log("Repeat Init 3", GlobalVars.LOG_CHANNEL_STARTUP);
		DBG.Log("Main after init part2", GlobalVars.LOG_CHANNEL_STARTUP);
		Buildings.settings = SettingsMgr.GetSettings("Buildings");
		TroopSpreader.settings = SettingsMgr.GetSettings("TroopSpreaderSettings");
		GameObjectFactory.ReCacheEntityPrefabs();
		AudioStreamModel.Initialize();
		Scalability.SimProfile.Restore();
		PlayerPrefs.Save();
		DBG.Log("Main end of repeatInit counter2=" + counter2, GlobalVars.LOG_CHANNEL_STARTUP);
		initConfigsComplete = true;
		counter2 = 0;
	}

	void ReplaceTextures(GameObject obj, Texture tex)
	{
		MeshRenderer component = obj.GetComponent<MeshRenderer>();
		if (component != null)
		{
			for (int i = 0; i < component.materials.Length; i++)
			{
				component.materials[i].mainTexture = tex;
			}
		}
		for (int j = 0; j < obj.transform.childCount; j++)
		{
			ReplaceTextures(obj.transform.GetChild(j).gameObject, tex);
		}
	}

	public void RequestDelayedNavGridUpdate(Bounds bounds)
	{
		m_delayedNavGridUpdates.Add(bounds);
	}

	public void RerateApp()
	{
		if (GlobalVars.ENABLE_GAME_REVIEW_RATING_RE_PROMPT && GetInstance().pm.GetTotalStat(TagEnum.STAT_GAME_RATING_DONT_SHOW) < 1 && GetInstance().pm.GetTotalStat(TagEnum.STAT_GAME_RATING_VERSION) < buildVersion.VersionMajor)
		{
			GetInstance().pm.DebugSetResource(TagEnum.STAT_GAME_RATING_VERSION, GetInstance().buildVersion.VersionMajor);
			GetInstance().SavePlayerModel();
			GameReviewRatingMgr.instance.ShowGameReviewRatingPrompt();
		}
	}

	public void ResetCampaigns()
	{
		campaignMgr.ResetCampaigns();
	}

	public void ResetEverything()
	{
		if (initSimulationComplete && !isInLoginKeep)
		{
			ChangeTileset(GetNationTerrain(pm.GetNation()));
			gemModifier = 0;
			initChatComplete = false;
			GlobalVars.inPersistenceError = false;
			m_inputArbitrator.ResetEverything();
			forceLogin = false;
			campaignMgr.ResetCampaigns();
			Util.SetGlobalRandomSeed(0);
			QuestMgr.instance.Reset();
			pm.PlayerModelReset();
			troopMgr.Reset();
			ResetWorld();
			citizenManager.Reset();
			battleMgr.Reset();
			SpellMgr.instance.Reset(pm);
			worldWarMgr.Reset();
			RailsMgr.Instance.Reset();
			SpecialDealMgr.instance.ResetDeal();
			m_onSoftResetCallbackList = new List<EntityController>();
		}
	}

	public void ResetForChanges()
	{
		if (campaignMgr != null)
		{
			campaignMgr.Reset();
		}
		WinMgr.GetInstance().Reset();
		Holoville.HOTween.HOTween.Kill();
		WinMgr.GetInstance().DestroyAll();
		if (!isInLoginKeep)
		{
			Util.FlushAllPools();
			if (m_entitiesInSimulation != null)
			{
				foreach (EntityController item in m_entitiesInSimulation)
				{
					if (item != null)
					{
						item.gameObject.SetActive(false);
						Object.Destroy(item.gameObject);
					}
				}
				m_entitiesInSimulation.Clear();
			}
		}
		EntityController.ResetCountByType();
		InitCoroutines coroutines = initCoroutines;
		stuffNeedsHomeReady = false;
		if (m_initOtherGameSystemsOnSoftReset != null)
		{
			coroutines.StopCoroutine(m_initOtherGameSystemsOnSoftReset);
		}
		coroutines.StartCoroutine(m_initOtherGameSystemsOnSoftReset = DoInitOtherGameSystemsOnSoftReset());
		if (controllerPrefabsReady && !m_initWinControllerPrefabsRunning)
		{
			controllerPrefabsReady = false;
			coroutines.StartCoroutine(DoInitWinControllerPrefabs());
		}
		if (initWinMgrComplete && !m_initWinMgrRunning)
		{
			initWinMgrComplete = false;
			coroutines.StartCoroutine(initWinMgr());
		}
	}

	public void ResetLeagueSprite()
	{
		m_lastLeagueSpriteName = string.Empty;
	}

	public void ResetScreenTimeout()
	{
		if (Screen.sleepTimeout != -2)
		{
			StartCoroutine(DoResetScreenTimeout());
		}
	}

	private void ResetSoftResetBools()
	{
		GlobalVars.isUnderAttack = false;
		GlobalVars.inPersistenceError = false;
		GlobalVars.isWorldFinishedPopulating = false;
		GlobalVars.isInBattleCompletion = false;
		GlobalVars.isInWorldInitialization = false;
		GlobalVars.isLoadingPlayer = false;
		GlobalVars.isInReplayInitialization = false;
		GlobalVars.useWorldWarLayout = false;
		initConfigsComplete = false;
		initAssetsComplete = false;
		initLocComplete = false;
		PostFTUEAssetsRequired = true;
		m_isPlayerLoaded = false;
	}

	public void ResetTimeWarp()
	{
		pm.ResetWarpTime();
	}

	void ResetUI()
	{
		DoMapEditorOnCloseRoutine();
		WinMgr.GetInstance().CloseUIs();
		WinMgr.GetInstance().HideSavingAnimation();
		inputHandler.DoUnselect(false);
	}

	public void ResetWorld()
	{
		FloodSearchManager.Reset();
		EntityController.count = 0;
		EntityController.ResetCountByType();
		GlobalVars.emissaryCounter = 0;
		GlobalVars.isWorldFinishedPopulating = false;
		Util.ResetDebugReferenceTracker();
		AttackLimiter.Reset();
		noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Reset();
		if (m_entitiesInSimulation != null)
		{
			foreach (EntityController item in m_entitiesInSimulation)
			{
				RemoveFromSimulation(item, true, false);
			}
			m_entitiesInSimulation.Clear();
		}
		m_world.Reset();
		aoeManager.Reset();
		SpellMgr.instance.ResetCooldownTimers();
		TextureUnloadManager.getInstance().OnResetWorld();
		m_entitiesByUniqueId.Clear();
		tagQuery = new TagQuery();
		m_troopRequests.Clear();
		m_onHarvestSaveObjects.Clear();
		m_fixedUpdateCount = 0;
		ParticleEffectsMgr.instance.ClearAllParticleSystems();
	}

	public void RestartChat()
	{
		initChatComplete = false;
		if (WinMgr.GetInstance().IsChatOpen())
		{
			WinMgr.GetInstance().HideChatWin();
		}
	}

#if KEPT_OUT
	IEnumerator RestartDetectionTick()
	{
		yield return new WaitForSeconds(timeBeforeSoftReset);
		if (GlobalVars.resetTime)
		{
			DBG.Log("Starting detection restart.");
			SoftReset();
		}
		else
		{
			restartsWithoutTime++;
			if (restartsWithoutTime > 6)
			{
				SoftReset();
			}
			StartCoroutine(RestartDetectionTick());
		}
	}
#endif

	public void ReDepressAssetBundle()
	{
		if (PlatformInterface.Instance.GetAvailableStorage() > GlobalVars.SYSTEM_NEEDROOM)
		{
			Directory.Delete(AssetBundleDownloader.LOCAL_ASSET_BUNDLE_PATH, true);
			GetInstance().SoftReset();
		}
		else
		{
			WinMgr.GetInstance().ShowConfirmPopup(GetInstance().miscMessagesMgr.GetWithLoc("scalability_title"), GetInstance().miscMessagesMgr.GetWithLoc("popup_Assetbundle_NoEnoughRoom"), delegate
			{
			}, GetInstance().miscMessagesMgr.GetWithLoc("popup_yes"), delegate
			{
				MonoBehaviour.print("Player Confirm to reSetup AssetBundle,And reSoftReset.");
			});
		}
	}

	public void RestoreHomeObjects(System.Action<List<EntityController>> onComplete)
	{
		List<EntityController> list = new List<EntityController>();
		if (homeObjectCache != null)
		{
			foreach (string item in homeObjectCache)
			{
				Dictionary<string, object> dictionary = JsonReader.Deserialize(item) as Dictionary<string, object>;
				TagEnum tagFromString = Tag.GetTagFromString((string)dictionary["entityId"]);
				int ownerPlayerId = (int)dictionary["ownerPlayerId"];
				if (ownerPlayerId != pm.id.id)
				{
					DBG.Log("Found foreign object in the home object cache!", DBG.LogSeverity.ERROR);
					Analytics.GetEvent<ErrorEvent>().Error("invalid_home_object_cache", "found_foreign_object", (string)dictionary["entityId"]);
					list.Clear();
					break;
				}
				EntityController entity = GameObjectFactory.CreateEntityByConfig(tagFromString, pm, dictionary);
				list.Add(entity);
			}
		}
		if (list.Count > 0)
		{
			onComplete(list);
			return;
		}
		DBG.Log("The home object cache was invalid! Loading from server instead.", DBG.LogSeverity.WARN);
		Analytics.GetEvent<ErrorEvent>().Error("invalid_home_object_cache", "cache_empty", string.Empty);
		m_server.GetPlayerGameObjectsFromPersistence(pm.id, pm, delegate(Dictionary<string, object> worldData)
		{
			onComplete(Util.GetEntitiesFromJSONData(worldData, pm));
		});
	}

	public void SaveCampaignData()
	{
		if (ShouldPersist(true))
		{
			m_saveCampaignDataFlag = true;
		}
	}

	public void SaveEverything()
	{
		dirty = true;
	}

	public void SavePlayerModel()
	{
		if (ShouldPersist(true))
		{
			m_savePlayerModelFlag = true;
		}
	}

	public void SavePlayerModel(PlayerModel model)
	{
		DBG.Log("Persisting specific player model: " + model.GetPlayerID().id);
		m_server.UpdatePlayerBlob(model.GetPlayerID(), Player.PlayerBlobType.Model, model.GetSaveData(), () => { });
		pm.ClearCloudChunk();
	}

	public void StatisticsEnterRate(string step)
	{
		int stepRecord = PlayerPrefs.GetInt("stepRecord");
		if (GlobalVars.EnterGameTime < 1 && stepRecord != 7)
		{
			GetServer().SendStep(PlatformInterface.Instance.GetDeviceID(), step);
			PlayerPrefs.SetInt("stepRecord", int.Parse(step));
		}
	}

	public void SavePlayerModelData()
	{
		DBG.Log("Persisting player model");
		m_server.UpdatePlayerBlob(player.id, Player.PlayerBlobType.Model, pm.GetSaveData(), () => { });
	}

	public void SavePlayerModelImmediate()
	{
		DBG.Log("Persisting player model");
		m_server.UpdatePlayerBlob(player.id, Player.PlayerBlobType.Model, pm.GetSaveData(), () => { });
		pm.ClearCloudChunk();
	}

	public void SaveBagData(bool isDefender = false)
	{
		if (isDefender)
		{
			if (GetInstance().IsAttackingRealPerson() && !GetInstance().battleMgr.IsWorldWar() && !GetInstance().IsInReplay())
			{
				m_server.UpdatePlayerBlob(GetInstance().battleMgr.GetDefenderModel().GetPlayerID(), Player.PlayerBlobType.Knapsack, KnapsackGoodsDataManager.Instance.GetSaveObject(isDefender), () => { });
			}
		}
		else
		{
			m_server.UpdatePlayerBlob(player.id, Player.PlayerBlobType.Knapsack, KnapsackGoodsDataManager.Instance.GetSaveObject(isDefender), () => { });
		}
	}

	public void SavePlayerQuest()
	{
		DBG.Log("Persisting player SavePlayerQuest");
		m_server.UpdatePlayerBlob(player.id, Player.PlayerBlobType.Quest, QuestMgr.instance.GetSaveData(), () => { });
	}

	public void SavePlayerModelImmediate_Defender()
	{
		DBG.Log("Persisting player model - defender");
		if (!(battleMgr != null))
		{
			return;
		}
		PlayerModel defenderModel = battleMgr.GetDefenderModel();
		if (defenderModel != null)
		{
			m_server.UpdatePlayerBlob(defenderModel.id, Player.PlayerBlobType.Model, defenderModel.GetSaveData(), () => { });
		}
	}

	public void SavePlayerState()
	{
		if (!ShouldPersist(false))
		{
			return;
		}
		if (!GlobalVars.isWorldFinishedPopulating)
		{
			DBG.Log("Trying to save player state while world not ready", DBG.LogSeverity.SEVERE);
			return;
		}
		if (GlobalVars.isResetting)
		{
			DBG.Log("Trying to save player state while resetting", DBG.LogSeverity.SEVERE);
			return;
		}
		if (m_doDeferSavePlayerState)
		{
			m_deferSavePlayerStateCount++;
			return;
		}
		if (!IsAtPeacefulHome())
		{
			DBG.Log("Trying to save playerstate while not at home");
			return;
		}
		if (!pm.HasBeenLoaded())
		{
			DBG.Log("Trying to save playerstate while not loaded");
			return;
		}
		IOUtil.WriteValueToLocalProfile("starting_map", pm.id.name);
		m_server.UpdatePlayerBlobs(player.id, () => { });
		List<EntityController> list = new List<EntityController>();
		IList<EntityController> storages = tagQuery.Get(TagEnum.storage);
		IList<EntityController> troopCamps = tagQuery.Get(TagEnum.troop_camp);
		list.AddRange(storages);
		list.AddRange(troopCamps);
		if (list.Count > 0)
		{
			UpdateEntitiesOfPlayer(list[0].pm.GetPlayerID(), list);
		}
	}
}
