using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public partial class BattleMgr
{
	/// <summary>
	/// Ends a battle: plays the result sound, stops the rails, records the ending resources and
	/// troop use, updates quest stats, defences and the defender's base, saves, and then shows the
	/// result window. Ending resources are read before the replay recording is closed, so the
	/// result screen and the campaign report use the same totals.
	/// </summary>
	public void GotoBattleResultScreen()
	{
		if (m_victoryCount > 0)
		{
			AudioMgr.Stream(TagEnum.battle_victory);
		}
		else
		{
			AudioMgr.Stream(TagEnum.battle_defeat);
		}
		RailsMgr.Instance.OnFinishBattle();
		RailsMgr.Instance.OnFinishBattleStartRail();
		RailsMgr.Instance.OnFinishBattleEndRail();
		m_attackTime = Main.getUnwarpedTime();
		m_endingGold = GetResource(TagEnum.GOLD);
		m_endingFood = GetResource(TagEnum.FOOD);
		m_endingOil = GetResource(TagEnum.OIL);
		m_isBattleRaging = false;
		Main.GetInstance().EndReplayRecording(m_includesPostBattleDuration);
		Dictionary<TagEnum, int> endingResources = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
		endingResources.Add(TagEnum.GOLD, m_endingGold);
		endingResources.Add(TagEnum.FOOD, m_endingFood);
		endingResources.Add(TagEnum.OIL, m_endingOil);
		endingResources.Add(TagEnum.STARS, m_victoryCount);
		foreach (CollectibleConfig collectible in Main.gameConfig.collectibles)
		{
			endingResources.Add(collectible.tag, GetResource(collectible.tag));
		}
		if (m_davidVsGoliath && m_victoryCount > 0)
		{
			QuestMgr.AddLifetimeStat(TagEnum.david_vs_goliath_wins, 1);
		}
		Dictionary<TagEnum, int> deadAirUnits = new Dictionary<TagEnum, int>();
		foreach (KeyValuePair<TagEnum, FuzzedInt> deadTroop in m_deadTroops)
		{
			if (deadTroop.Key == TagEnum.fighter || deadTroop.Key == TagEnum.bomber)
			{
				deadAirUnits[deadTroop.Key] = deadTroop.Value.Get(ref battleCoefficients);
			}
		}
		Dictionary<TagEnum, int> activeAirUnits = new Dictionary<TagEnum, int>();
		// The lowest tray count starts at int.MaxValue in Init. If it was never lowered, the
		// subtraction here goes hugely negative, so no active fighters are recorded.
		int maxFightersInTray = GetMaxNumTroopsInTray(TagEnum.fighter);
		int deadFighters = 0;
		if (deadAirUnits.ContainsKey(TagEnum.fighter))
		{
			deadFighters = deadAirUnits[TagEnum.fighter];
		}
		// Fighters still in the air are the tray maximum, minus the lowest tray count seen, minus
		// the fighters that died. With a max of 10, a min tray count of 4 and 2 dead, 4 remain.
		// Only positive results are stored.
		int activeFighters = maxFightersInTray - m_min_tray_count_fighters - deadFighters;
		if (activeFighters > 0)
		{
			activeAirUnits[TagEnum.fighter] = activeFighters;
		}
		List<Equipment> fighterEquipment = null;
		int fighterStage = 0;
		Main.GetInstance().pm.GetHero().GetStageAndEquipment(TagEnum.fighter, ref fighterStage, ref fighterEquipment);
		// The consumed count is the max minus the lowest tray count, so fighters that died and
		// fighters that survived are both counted as spent.
		TroopModel fighterModel = new TroopModel(TagEnum.fighter, Main.GetInstance().pm.GetTroopLevel(TagEnum.fighter), Main.GetInstance().pm.GetNation(), maxFightersInTray - m_min_tray_count_fighters, fighterStage, fighterEquipment, 0);
		Main.GetInstance().pm.battleConsumptionHistory.SetTroopsConsumed(fighterModel);
		Main.GetInstance().troopMgr.SetSpentTroop(TagEnum.fighter, maxFightersInTray - m_min_tray_count_fighters);
		int maxBombersInTray = GetMaxNumTroopsInTray(TagEnum.bomber);
		int deadBombers = 0;
		if (deadAirUnits.ContainsKey(TagEnum.bomber))
		{
			deadBombers = deadAirUnits[TagEnum.bomber];
		}
		int activeBombers = maxBombersInTray - m_min_tray_count_bombers - deadBombers;
		if (activeBombers > 0)
		{
			activeAirUnits[TagEnum.bomber] = activeBombers;
		}
		List<Equipment> bomberEquipment = null;
		int bomberStage = 0;
		Main.GetInstance().pm.GetHero().GetStageAndEquipment(TagEnum.bomber, ref bomberStage, ref bomberEquipment);
		TroopModel bomberModel = new TroopModel(TagEnum.bomber, Main.GetInstance().pm.GetTroopLevel(TagEnum.bomber), Main.GetInstance().pm.GetNation(), maxBombersInTray - m_min_tray_count_bombers, bomberStage, bomberEquipment, 0);
		Main.GetInstance().pm.battleConsumptionHistory.SetTroopsConsumed(bomberModel);
		Main.GetInstance().troopMgr.SetSpentTroop(TagEnum.bomber, maxBombersInTray - m_min_tray_count_bombers);
		m_survivors.Clear();
		foreach (EntityController troop in m_activeTroopList)
		{
			// Only ground troops that can survive are counted, and only when the defensive bonus
			// applies. Air units are added separately from the tray counts below.
			if (GetDefensiveBonus() && troop.CanSurvive() && !troop.IsAirUnit())
			{
				TagEnum entityId = troop.entityId;
				if (m_survivors.ContainsKey(entityId))
				{
					m_survivors[entityId].Add(ref battleCoefficients, 1);
				}
				else
				{
					m_survivors[entityId] = FuzzedInt.Create(ref battleCoefficients, 1);
				}
			}
			float totalDamageDealt = troop.GetTroopHelper().GetTotalDamageDealt();
			if (m_troopsTotalDamage.ContainsKey(troop.entityId))
			{
				m_troopsTotalDamage[troop.entityId] += totalDamageDealt;
			}
			else
			{
				m_troopsTotalDamage.Add(troop.entityId, totalDamageDealt);
			}
		}
		if (GetDefensiveBonus())
		{
			// Replaces, rather than adds to, any survivor count for fighters and bombers with the
			// air units still active.
			foreach (TagEnum key in activeAirUnits.Keys)
			{
				if (m_survivors.ContainsKey(key))
				{
					m_survivors[key].Set(ref battleCoefficients, activeAirUnits[key]);
				}
				else
				{
					m_survivors.Add(key, FuzzedInt.Create(ref battleCoefficients, activeAirUnits[key]));
				}
			}
		}
		if (!IsWorldWar())
		{
			if (m_generalActivation.Count > 0)
			{
				IList<EntityController> castles = Main.GetInstance().tagQuery.Get(TagEnum.castle);
				// Generals are only re-cooled down when a castle exists. The first castle returned
				// is the one used.
				if (castles.Count > 0)
				{
					foreach (EntityController general in m_generalActivation)
					{
						float health = Mathf.Max(0f, general.GetHealth());
						// The max health is cast to int before the division. Health below zero is
						// clamped to 0, so the percent stays at 0 or above.
						float maxHealth = (int)general.GetMaxHealth();
						int remainingHealthPercent = (int)(health / maxHealth * 100f);
						castles[0].DeactivateAndRecooldownGeneral(general.entityId, remainingHealthPercent);
					}
				}
			}
			// Blessings and power plants lose a defence use only when the damage passes the
			// threshold.
			if (GetDamagePercent() > GlobalVars.blessingDamageThreshold && !IsWorldWar())
			{
				foreach (EntityController blessing in Main.GetInstance().tagQuery.Get(TagEnum.defense_blessing))
				{
					if (blessing.GetBoostType() == TagEnum.boost_storage_refund)
					{
						m_boostStorageRefund += blessing.GetBoostAmount(TagEnum.boost_storage_refund, TagEnum.NULL);
					}
					blessing.UpdateDefenseUses();
				}
				foreach (EntityController powerPlant in Main.GetInstance().tagQuery.Get(TagEnum.power_plant))
				{
					powerPlant.UpdateDefenseUses();
				}
			}
			int lootRefund = Main.GetInstance().battleMgr.GetDefenderModel().GetTotalStat(TagEnum.LOOT_REFUND);
			if (lootRefund > 0)
			{
				m_boostStorageRefund += lootRefund;
			}
			int koreanLootRefund = Main.GetInstance().battleMgr.GetDefenderModel().GetTotalStat(TagEnum.KOREAN_LOOT_REFUND);
			if (koreanLootRefund > 0)
			{
				m_boostStorageRefund += koreanLootRefund;
			}
			foreach (EntityController lootContainer in Main.GetInstance().tagQuery.Get(TagEnum.road_loot_container))
			{
				lootContainer.ProcessLootTaken();
			}
			// A defender id of -1 marks a base that is never saved back.
			if (!IsWorldWar() && GetDefenderModel() != null && GetDefenderModel().id.id != -1)
			{
				Main.GetInstance().SavePlayerModel(GetDefenderModel());
			}
		}
		else
		{
			QuestMgr.AddLifetimeStat(TagEnum.world_war_stars_earned, m_victoryCount);
		}
		int stealingBonus = Main.GetInstance().pm.GetTotalStat(TagEnum.STEALING_BONUS);
		int goldLooted = Main.GetInstance().pm.GetResourceLooted(TagEnum.GOLD);
		int foodLooted = Main.GetInstance().pm.GetResourceLooted(TagEnum.FOOD);
		// Strips the STEALING_BONUS share back out of the gold and food looted. For example, a
		// bonus of 25 with 1000 looted gives 1000 - (int)(1000 * 100 / 125) = 200.
		int stolenByBonus = goldLooted + foodLooted - (int)((float)(goldLooted + foodLooted) * (100f / (float)(stealingBonus + 100)));
		QuestMgr.AddLifetimeStat(TagEnum.event_foodGold_stolen, stolenByBonus);
		if (Main.GetInstance().pm.GetNation() == TagEnum.ENGLAND)
		{
			int nationPowerBonusAmount = NationConfig.GetNationPowerBonusAmount(TagEnum.ENGLAND, TagEnum.STEALING_BONUS);
			// For ENGLAND the nation's own stealing bonus is subtracted, so the raiding boost stat
			// below counts only the bonus from other sources.
			stealingBonus -= nationPowerBonusAmount;
		}
		if (stealingBonus > 0)
		{
			int raidingBoost = 0;
			int bonusBase = 100 + stealingBonus;
			int oilLooted = Main.GetInstance().pm.GetResourceLooted(TagEnum.OIL);
			// Same split as above but over gold, food and oil, with the base taken as 100 + the
			// remaining bonus. With a bonus of 50 and 1500 looted, the boost is 1500 - 1000 = 500.
			raidingBoost = goldLooted + foodLooted + oilLooted - (int)((float)((goldLooted + foodLooted + oilLooted) * 100) / (float)bonusBase);
			QuestMgr.AddLifetimeStat(TagEnum.raiding_resources_boost_collected, raidingBoost);
		}
		m_bonusCollectibleList = new List<KeyValuePair<TagEnum, FuzzedInt>>();
		// Bonus collectibles are rolled only for multiplayer attacks that earn more than 2 stars.
		if (GetBattleState() == Main.GamePlayState.Attack_Multi_Player && m_victoryCount > 2)
		{
			List<KeyValuePair<TagEnum, int>> bonusRolls = Collectible.CombatRollList(m_victoryCount, true);
			for (int k = 0; k < bonusRolls.Count; k++)
			{
				m_bonusCollectibleList.Add(new KeyValuePair<TagEnum, FuzzedInt>(bonusRolls[k].Key, FuzzedInt.Create(ref battleCoefficients, bonusRolls[k].Value)));
			}
		}
		// The player model is saved only after the consumption history is filled, so the saved
		// model includes this battle's troop use.
		Main.GetInstance().pm.battleConsumptionHistory.defenderAge = GetDefenderModel().GetAge();
		Main.GetInstance().pm.battleConsumptionHistory.UpdateActiveAirUnits(activeAirUnits);
		Main.GetInstance().pm.battleConsumptionHistory.UpdateDeadAirUnits(deadAirUnits);
		Main.GetInstance().pm.battleConsumptionHistory.UpdateSurvivors(GetSurvivors());
		Main.GetInstance().SavePlayerModel();
		if (m_battleConfig.isSinglePlayerAttack)
		{
			Main.GetInstance().campaignMgr.EndAttack(m_victoryCount > 0, endingResources);
		}
		if (IsWorldWar())
		{
			Main.GetInstance().worldWarMgr.ReportAttack(m_victoryCount, GetDefenderModel());
		}
		if (m_battleConfig.isCTWEvent)
		{
			Debug.LogError("  resources: " + endingResources.Count);
			Main.GetInstance().campaignMgr.GetCTWEventMgr().EndAttack(endingResources);
			RailsMgr.Instance.OnPlayerWentHome();
		}
		WinMgr.GetInstance().HideBattleWin();
		// Persistence queues are flushed before the replay is saved. When logged in, the result
		// window opens only after the replay save calls back.
		Main.GetInstance().FlushPersistenceQueues();
		if (Main.GetInstance().IsLoggedIn())
		{
			Main.GetInstance().SaveReplay(delegate
			{
				ShowBattleResultWin();
			});
		}
		else
		{
			ShowBattleResultWin();
		}
		CreateStatEvent();
	}

	private void ShowBattleResultWin()
	{
		WinMgr.GetInstance().SetActiveAnimated(WinMgr.GetInstance().battleWin.battleResultWin.gameObject, true, null);
	}

	public bool HasBattleConfig()
	{
		return m_battleConfig != null;
	}

	public bool HasDonatedTroops()
	{
		EntityController oneEntity = Main.GetInstance().tagQuery.GetOne(TagEnum.donated_troops_marker);
		// True if the marker entity still holds donated troops, or if the attacker has donated
		// troops that have not been dropped yet.
		return (oneEntity != null && oneEntity.HasDonatedTroops()) || (GetAttackerModel().HasDonatedTroops2() && !m_hasDroppedDonatedTroops);
	}

	public void Init()
	{
		m_deployedTroops = new List<EntityController>();
		m_activeTroopList = new List<EntityController>();
		m_donatedTroopList = new List<EntityController>();
		m_summonedTroopLists = new Dictionary<TagEnum, List<EntityController>>(TagEnumComparer.Instance);
		m_troopsTotalDamage = new Dictionary<TagEnum, float>();
		m_startingTradeGoods = new Dictionary<TagEnum, FuzzedInt>();
		m_lootedCollectibles = new Dictionary<TagEnum, FuzzedInt>(TagEnumComparer.Instance);
		m_availableTradeGoods = new List<TagEnum>();
		m_spellsBrought = new Dictionary<TagEnum, FuzzedInt>();
		m_spellsUsed = new Dictionary<TagEnum, FuzzedInt>();
		m_spellsUsedLevels = new Dictionary<TagEnum, FuzzedInt>();
		m_victoryMessages = new List<TagEnum>();
		m_survivors = new Dictionary<TagEnum, FuzzedInt>();
		m_deadTroops = new Dictionary<TagEnum, FuzzedInt>();
		m_deployedCount = new Dictionary<TagEnum, FuzzedInt>();
		m_forestDefendersLevel = 1;
		m_highestGarrisonDefenderLevel = 1;
		m_generalActivation = new List<EntityController>();
		m_unitHealth = new Dictionary<TagEnum, List<FuzzedInt>>();
		m_num_deployed_fighters = 0;
		m_num_deployed_bombers = 0;
		// int.MaxValue is the starting minimum so that the first tray count recorded becomes the
		// minimum.
		m_min_tray_count_fighters = int.MaxValue;
		m_min_tray_count_bombers = int.MaxValue;
		m_replay_attack_history_data = null;
		battleSpellMgr = new BattleSpellPointMgr();
	}

	public bool IsBattleRaging()
	{
		return m_isBattleRaging;
	}

	public bool IsFinishingBattle()
	{
		return m_finishingBattle;
	}

	public bool IsWorldWar()
	{
		return m_battleConfig.isWorldWar;
	}

	public void KillAllDeployedTroops()
	{
		foreach (EntityController troop in Main.GetInstance().tagQuery.Get(TagEnum.player_troop))
		{
			troop.KillTroop();
		}
	}

	private bool LivingDefender()
	{
		return m_defendersKilled < m_defendersCreated;
	}

	private void LoadFile()
	{
		PlayerModel playerModel = new PlayerModel();
		// The campaign id is the part of the map id before the first underscore. It picks both the
		// folder and the loot table.
		string text = m_battleConfig.localMapLoadId.Split('_')[0];
		string folderName = CampaignFolderConfig.GetFolderName(text);
		string filename = "PveCampaign/" + folderName + "/" + m_battleConfig.localMapLoadId;
		string json = Util.loadFromFile(filename);
		Dictionary<string, object> dictionary = JsonReader.Deserialize<Dictionary<string, object>>(json);
		object obj = dictionary["entities"];
		object obj2 = dictionary["player"];
		if (dictionary.ContainsKey("experience"))
		{
			m_experience = Convert.ToInt32(dictionary["experience"]);
		}
		else
		{
			m_experience = 0;
		}
		if (GlobalVars.isDoingCombatTest)
		{
			isMaxStars = false;
		}
		else
		{
			string currentMapID = Main.GetInstance().campaignMgr.GetCurrentMapID();
			int resourceForCampaign = Main.GetInstance().campaignMgr.GetResourceForCampaign(currentMapID, TagEnum.STARS);
			// The map counts as fully starred at 5 or more stars. In a combat test it never does.
			isMaxStars = resourceForCampaign >= 5;
		}
		if (obj != null && obj2 != null && dictionary.ContainsKey("a") && dictionary.ContainsKey("b") && dictionary.ContainsKey("c") && dictionary.ContainsKey("d"))
		{
			string text2 = (string)dictionary["a"];
			int num = (int)dictionary["b"];
			string text3 = (string)dictionary["c"];
			int num2 = (int)dictionary["d"];
			// In a ship build the battle is abandoned and the player sent home when either hash
			// check fails. When the hash keys are missing, a ship build always goes home.
			if ((!Util.CheckHashForFile(obj.ToString(), text2, num) || !Util.CheckHashForFile(obj2.ToString(), text3, num2)) && GlobalVars.isShipBuild)
			{
				WinMgr.GetInstance().FinishLoadingBarStep("battle_load_file");
				Main.GetInstance().GoHomeFromBattle();
				return;
			}
		}
		else if (GlobalVars.isShipBuild)
		{
			WinMgr.GetInstance().FinishLoadingBarStep("battle_load_file");
			Main.GetInstance().GoHomeFromBattle();
			return;
		}
		// This is null if the entities are not an array of dictionaries.
		Dictionary<string, object>[] entitiesArray = obj as Dictionary<string, object>[];
		playerModel.LoadData(obj2);
		PveLootConfig pveLootConfig = PveLootConfig.GetPveLootConfig(text);
		KnapsackGoodsDataManager.Instance.otherBagData.Clear();
		if (pveLootConfig != null)
		{
			for (int i = 0; i < pveLootConfig.m_LootItem[text].Count; i++)
			{
				if (pveLootConfig.m_LootItem[text][i].id.Equals(m_battleConfig.localMapLoadId))
				{
					for (int j = 0; j < pveLootConfig.m_LootItem[text][i].lootDataList.Count; j++)
					{
						if (pveLootConfig.m_LootItem[text][i].lootDataList[j] != null)
						{
							// The last argument is true when the map's player id differs from the
							// local player's.
							KnapsackAPI.Instance.AddOrSubMaterialBagGoods(pveLootConfig.m_LootItem[text][i].lootDataList[j].key, pveLootConfig.m_LootItem[text][i].lootDataList[j].amount, Main.GetInstance().pm.id.id != playerModel.id.id);
						}
					}
					// Only the first loot entry that matches the map id is applied.
					break;
				}
			}
		}
		m_battleConfig.entitiesArray = entitiesArray;
		m_battleConfig.defenderModel = playerModel;
		m_battleConfig.defenderModel.id.name = m_battleConfig.localMapLoadId;
		playerAttack = false;
		m_playerBeingAttackedStatusModel = m_battleConfig.defenderStatusModel;
		m_playerBeingAttackedModel = m_battleConfig.defenderModel;
		m_age = m_battleConfig.defenderModel.GetAge();
		m_nation = m_battleConfig.defenderModel.GetNation();
		_SharedStartBattleCode(delegate
		{
			WinMgr.GetInstance().FinishLoadingBarStep("battle_load_file");
			if (GlobalVars.isDoingCombatTest)
			{
				Main.GetInstance().battleMgr.ActiveEntitiesInSinglePlayerAttack();
			}
		});
	}

	private void ActiveEntitiesInSinglePlayerAttack()
	{
		foreach (EntityController entity in Main.GetInstance().GetObjectsInSimulation())
		{
			if (entity.HasTag(TagEnum.defender))
			{
				entity.SetAttackMode(true);
			}
		}
	}

	private void LoadPlayer(PlayerStatusModel psm)
	{
		if (psm != null)
		{
			_LoadPlayer(psm);
			return;
		}
		PlayerStatusQuery.GetPlayerStatusData(m_battleConfig.playerId, delegate(PlayerStatusModel reloadedPSM)
		{
			_LoadPlayer(reloadedPSM);
		});
		Main.GetInstance().GetServer().FlushBatch(ServerNXMREST.BatchType.NONE);
	}

	private void LoadReplay()
	{
		m_endReplayFlag = false;
		// Battle state is reset before the replay flag and the loading UI are set up.
		Reset();
		GlobalVars.isInReplayInitialization = true;
		WinMgr.GetInstance().HideMarketAndCancelPurchases();
		Main.GetInstance().SetCurrentPlayState(Main.GamePlayState.Replay);
		WinMgr.GetInstance().RegisterLoadingBar(5f);
		if (m_battleConfig.isWorldWar)
		{
			WinMgr.GetInstance().SetLoadingWinActive(active: true);
		}
		else
		{
			WinMgr.GetInstance().SetLoadingWinActiveGameStart(active: true);
			WinMgr.GetInstance().SetLoadingGlobeWinActive(active: true);
			WinMgr.GetInstance().loadinGlobeWin.LeaveWorld(delegate
			{
				// The play state is set again after the globe leave animation, since it runs
				// asynchronously.
				Main.GetInstance().SetCurrentPlayState(Main.GamePlayState.Replay);
			});
		}
		WinMgr.GetInstance().StartLoadingBarStep("play_replay", 5f);
		m_battleConfig.replay.InitializeForPlayback(delegate
		{
#if KEPT_OUT
			Main.GetInstance().campaignMgr.LoadNextMedalConfig();
#endif
			WinMgr.GetInstance().FinishLoadingBarStep("play_replay");
			m_battleConfig.startingRandomSeed = m_battleConfig.replay.data.GetStartingRandomSeed();
			_SharedStartBattleCode(delegate
			{
#if KEPT_OUT
				WinMgr.GetInstance().ShowTutorialContinueButton(!m_battleConfig.replay.isReplayFullVideo);
				WinMgr.GetInstance().HideGlobeButton();
				Main.GetInstance().campaignMgr.StartRailsOrSkipScreens(Main.GetInstance().campaignMgr.GetFirstRails());
#endif
				m_battleConfig.replay.StartPlayback();
				m_firstReplayCommandTime = m_battleConfig.replay.GetFirstCommandTimeInSeconds();
				m_lastReplayCommandTime = m_battleConfig.replay.GetLastCommandTimeInSeconds();
				m_replaySearchDuration = m_firstReplayCommandTime;
				GlobalVars.isInReplayInitialization = false;
#if KEPT_OUT
				Main.GetInstance().loadingScreen = false;
				StoryMapNodeMgr.Instance.UpdateCurrentLocation(m_battleConfig.replay.GetCampaignID(), m_battleConfig.replay.isReplayFullVideo);
				WinMgr.GetInstance().firstBlueHoodRushed = false;
				WinMgr.GetInstance().HideLoadingWinImmedately();
				WinMgr.GetInstance().ShowGameStartUI();
#endif
				WinMgr.GetInstance().SetLoadingWinActiveGameStart(active: false);
				WinMgr.GetInstance().SetLoadingGlobeWinActive(active: false);
#if KEPT_OUT
				Main.GetInstance().campaignMgr.DetermineContinueLabel();
				WinMgr.GetInstance().SetContinueLabel(Main.GetInstance().campaignMgr.continueLabel);
				Main.GetInstance().campaignMgr.missLibraryDynamicReplayPlayerText = 0;
				PartExploitResult partExploitResult = new PartExploitResult();
				Main.GetInstance().campaignMgr.exploitResult = partExploitResult;
#endif
			});
		});
	}

	private void LoadWorldWarBase(PlayerID targetID)
	{
		// The base is not loaded during a reset or soft reset. The snapshot callback also checks
		// for a reset again on its own.
		if (!GlobalVars.isResetting && !GlobalVars.isInSoftReset)
		{
			m_battleConfig.defenderModel = new PlayerModel();
			PlayerID playerBeingAttackedId = new PlayerID();
			playerBeingAttackedId = targetID;
			WinMgr.GetInstance().StartLoadingBarStep("battle_load_blob", 2f);
			Main.GetInstance().GetServer().GetWorldWarSnapshot(playerBeingAttackedId, delegate(Dictionary<string, object> snapshotData)
			{
				// A null snapshot sends the player home. Missing blob keys are only logged, and
				// the loading bar step is left open.
				if (snapshotData == null)
				{
					WinMgr.GetInstance().FinishLoadingBarStep("battle_load_blob");
					Main.GetInstance().GoHomeFromBattle();
				}
				else
				{
					if (GlobalVars.isResetting)
					{
						DBG.Log("RESETTING DURING BLOB LOAD", DBG.LogSeverity.SEVERE);
					}
					else if (!snapshotData.ContainsKey("model_blob_snapshot"))
					{
						DBG.Log("Empty snapshot player blob data", DBG.LogSeverity.SEVERE);
					}
					else if (!snapshotData.ContainsKey("objects_blob_snapshot"))
					{
						DBG.Log("Empty snapshot world blob data", DBG.LogSeverity.SEVERE);
					}
					else
					{
						Dictionary<string, object> model_data = snapshotData["model_blob_snapshot"] as Dictionary<string, object>;
						Dictionary<string, object> worldData = new Dictionary<string, object>();
						worldData.Add("data", snapshotData["objects_blob_snapshot"] as Dictionary<string, object>);
						m_battleConfig.defenderModel.LoadData(model_data);
						// Unlike the model and objects blobs, the knapsack blob is not checked for
						// before it is read.
						Dictionary<string, object> blob = snapshotData["knapsack_blob_snapshot"] as Dictionary<string, object>;
						KnapsackGoodsDataManager.Instance.ReadObject(blob, targetID.id != Main.GetInstance().pm.id.id);
						m_battleConfig.defenderModel.id.id = playerBeingAttackedId.id;
						if (!m_battleConfig.isVisiting)
						{
							WorldWarDotData badGuyDot = Main.GetInstance().worldWarMgr.GetBadGuyDot(playerBeingAttackedId.id);
							// Donated defenders come from the world-war dot only when attacking,
							// not when visiting.
							m_battleConfig.defenderModel.WorldWarSetDonatedDefenders(badGuyDot.currentDonatedTroops);
						}
						m_defenderPlayerModelReady = true;
						m_battleConfig.worldObjectData = worldData;
						playerAttack = true;
						m_playerBeingAttackedStatusModel = m_battleConfig.defenderStatusModel;
						m_playerBeingAttackedModel = m_battleConfig.defenderModel;
						m_name = m_playerBeingAttackedModel.GetPlayerID().name;
						m_mapId = m_playerBeingAttackedModel.GetPlayerID().id.ToString();
						m_age = m_battleConfig.defenderModel.GetAge();
						m_nation = m_battleConfig.defenderModel.GetNation();
						WinMgr.GetInstance().FinishLoadingBarStep("battle_load_blob");
						WinMgr.GetInstance().StartLoadingBarStep("battle_load_objects", 2f);
						// Object loading continues in a coroutine after the defender model is
						// flagged as ready.
						Main.GetInstance().StartCoroutine(defenderPlayerModelReady());
					}
				}
			});
			Main.GetInstance().GetServer().FlushBatch(ServerNXMREST.BatchType.NONE);
		}
	}

	public void MarkBattleEnd()
	{
		GlobalVars.isInRobertAttackMode = false;
		Time.timeScale = 1f;
		if (m_battleConfig != null && m_battleConfig.isAttackingRealPerson && !IsWorldWar())
		{
			PlayerStatusModel playerBeingAttackedStatusModel = GetPlayerBeingAttackedStatusModel();
			// Moves the defender's attack time back by ATTACK_WAIT_TIME, so the defender is free
			// to be attacked again.
			playerBeingAttackedStatusModel.currentAttackerTime = Main.getUnwarpedTime() - Main.ATTACK_WAIT_TIME;
			PlayerStatusQuery.Update(playerBeingAttackedStatusModel, false, true);
		}
	}
}
