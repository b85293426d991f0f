using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Analytics;
using BgAnalysis;


public partial class BattleMgr
{
    public void castPassiveSpell(TagEnum general, bool deploy, bool attacker, Vector3 pos)
    {
		// Passive spells are cast only in a live battle; replays get these casts from the
		// recording, so casting here would double them.
		if(GlobalVars.isInBattle && Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Replay)
	    {
			var passiveDic = attacker ? passiveDestroyInfo_attacker : passiveDestroyInfo_defender;
			// Redeploying a general clears its old kill counters, so counts from an earlier
			// deployment never carry over.
			if(deploy && passiveDic.ContainsKey(general))
		    	passiveDic.Remove(general);

			List<TagEnum> spells = getGeneralPassiveSpellTag(general, attacker);
			for (int i = 0; i < spells.Count; i++)
		    {
				SpellConfig conf = SpellConfig.Get(spells[i]);
				if(deploy && conf != null && conf.passiveConfig != null && conf.passiveConfig.type == TagEnum.general_passive_destroy){
					if(!passiveDic.ContainsKey(general))
						passiveDic.Add(general, new Dictionary<SpellConfig, int>());
					// Dictionary.Add throws on a duplicate key, so this depends on the list
					// holding each spell config at most once per general; the clear above keeps a
					// redeploy from adding a second entry.
					passiveDic[general].Add(conf, 0);
				}

		    	if(conf != null && conf.passiveConfig != null)
		    	{
		    		if (  deploy && conf.passiveConfig.type == TagEnum.general_passive_deploy      ) {
		    			// The deterministic wait is used so delayed casts fire on the same tick in
		    			// the battle and in its replay.
		    			Util.WaitSecondsDeterministic((float)conf.passiveConfig.delay, () =>
		    			                              {
					    		Main.GetInstance().QueueSpellCast(conf.name, pos, null, true, attacker, general, true, true);
					    	});
		    		}

		    		// Death passives fire on a call with deploy false; deploy passives fire only
		    		// when deploy is true, so one call never triggers both kinds.
		    		if (  !deploy && conf.passiveConfig.type == TagEnum.general_passive_dead   ) {
		    			Util.WaitSecondsDeterministic((float)conf.passiveConfig.delay, () =>
		    			                              {
					    		Main.GetInstance().QueueSpellCast(conf.name, pos, null, true, attacker, general, true, true);
					    	});
		    		}

		    	}
		    }
    	}

    }
    public void castPassiveSpell(EntityController destoryEntity, bool attacker)
    {
		if(GlobalVars.isInBattle && Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Replay)
	    {
			var passiveDic = attacker ? passiveDestroyInfo_attacker : passiveDestroyInfo_defender;

	    	// Mutates counts through the inner dictionary while enumerating a snapshot of it;
	    	// assigning to an existing key changes its value only, so keys stay the same, and
	    	// the snapshot keeps the set from breaking the enumeration.
	    	foreach (var pair in passiveDic)
	    	{
	    		foreach (var spellPair in pair.Value.ToList())
	    		{
	    			SpellConfig conf = spellPair.Key;
	    			if(destoryEntity.HasTags(conf.passiveConfig.destroyTags)){
	    				pair.Value[spellPair.Key] ++;
	    			}

	    			// Each kill with matching tags adds one; reaching destroyNum casts once and
	    			// keeps the excess. Example: destroyNum 3, count 4 after a kill, so it casts
	    			// and leaves 1.
	    			if(pair.Value[spellPair.Key] >= conf.passiveConfig.destroyNum){
	    				pair.Value[spellPair.Key] -= conf.passiveConfig.destroyNum;
	    				Util.WaitSecondsDeterministic((float)conf.passiveConfig.delay, () =>
			                                          {	
							    			// The cast position is read when the delay elapses,
							    			// not at the kill, so it follows where that general's
							    			// troop is by then.
							    			Main.GetInstance().QueueSpellCast(conf.name, GetActiveTroopType(pair.Key, attacker).isobody.position, null, true, attacker, pair.Key, true, true);
							    	});
	    			}

	    		}
	    	}
	    }
    }

    public void _LoadPlayer(PlayerStatusModel playerStatusModel)
    {
        if (!GlobalVars.isResetting && !GlobalVars.isInSoftReset)
        {
	        if (playerStatusModel == null)
	        {
	            // must be a sandbox of some sort...

	        	GlobalVars.inStartPlayerAttack = false;
	        	GlobalVars.isWorldFinishedPopulating = false;
	        	GlobalVars.inFindingNextMatch = false;
	        	WinMgr.GetInstance().SetLoadingWinActive(false);
	            
	            DBG.Log("Player status model null: " + m_battleConfig.playerId.id, DBG.LogSeverity.SEVERE);
	        }
	        else
	        {

	            // Marks the defender as under attack by this player on the server before their
	            // data loads.
	            if (m_battleConfig.isAttackingRealPerson)
	            {
	                playerStatusModel.attackerId = Main.GetInstance().player.id;
	                playerStatusModel.currentAttackerTime = Main.getUnwarpedTime();
	                playerStatusModel.isActuallyUnderAttack = false;

	                PlayerStatusQuery.Update(playerStatusModel, false, false);
	            }

	            m_battleConfig.defenderStatusModel = playerStatusModel;

	            m_battleConfig.defenderModel = new PlayerModel();

	            var playerId = new PlayerID();
	            playerId = playerStatusModel.playerId;

	            WinMgr.GetInstance().StartLoadingBarStep("battle_load_blob", 2f);	// load blob step.
				bool playerBlobLoadFinish = false;
				bool KnapsackBlobLoadFinish = false;

	            // The blob and knapsack loads finish in any order; each callback marks its own
	            // flag and tries to close the loading step, and only the second to finish sees
	            // both flags true.
	            Main.GetInstance().GetServer().GetPlayerBlob(playerId, Player.PlayerBlobType.Model, (Dictionary<string, object> modelData) =>
	            {
					if(modelData == null)
					{
						playerBlobLoadFinish = true;
						Main.GetInstance().GoHomeFromBattle();
						// On a null blob the flag is still set so the shared loading step can
						// close; the return home happens first.
						RemoveRegistLoadingBar(playerBlobLoadFinish && KnapsackBlobLoadFinish);
						DBG.Log("Empty player blob data", DBG.LogSeverity.ERROR);
					}
					else{
		                if(GlobalVars.isResetting)
		                {
		                	DBG.Log("RESETTING DURING BLOB LOAD", DBG.LogSeverity.SEVERE);
		                }
		                else
		                {
		                    m_battleConfig.defenderModel.LoadData(modelData);
		                    m_battleConfig.defenderModel.id.id = playerStatusModel.playerId.id;

							playerBlobLoadFinish = true;
				            m_defenderPlayerModelReady = true;

							RemoveRegistLoadingBar(playerBlobLoadFinish && KnapsackBlobLoadFinish);
				        }
					}
	            });

				Main.GetInstance().GetServer().GetKnapsackBlob(playerId, Player.PlayerBlobType.Knapsack, (Dictionary<string, object> knapsackData) =>
				{
					if(knapsackData == null)
					{
						KnapsackBlobLoadFinish = true;
						RemoveRegistLoadingBar(playerBlobLoadFinish && KnapsackBlobLoadFinish);
						Main.GetInstance().GoHomeFromBattle();
						DBG.Log("Empty knapsack blob data", DBG.LogSeverity.ERROR);
					}
					else{
						if(GlobalVars.isResetting)
						{
							DBG.Log("RESETTING DURING BLOB LOAD", DBG.LogSeverity.SEVERE);
						}
						else
						{
	                    	// The second argument is true when the loaded knapsack belongs to
	                    	// someone other than the local player.
	                    	KnapsackGoodsDataManager.Instance.ReadObject(knapsackData, playerId.id != Main.GetInstance().pm.id.id);
							KnapsackBlobLoadFinish = true;
							RemoveRegistLoadingBar(playerBlobLoadFinish && KnapsackBlobLoadFinish);
		                }
					}
				});

	            WinMgr.GetInstance().StartLoadingBarStep("battle_load_objects", 2f);
	            // This load runs alongside the two blob loads. If it completes before the model
	            // blob, m_defenderPlayerModelReady is still false and only a corrupt-blob error is
	            // logged.
	            Main.GetInstance().GetServer().GetPlayerGameObjectsFromPersistence( playerId, m_battleConfig.defenderModel, (Dictionary<string, object> worldObjectData) =>
	            {
	                if(!GlobalVars.isResetting)
	                {

	                    m_battleConfig.worldObjectData = worldObjectData;

	                    playerAttack = true;
	                    m_playerBeingAttackedStatusModel = m_battleConfig.defenderStatusModel;
	                    m_playerBeingAttackedModel = m_battleConfig.defenderModel;

	                    m_name = m_playerBeingAttackedStatusModel.playerId.name;
	                    m_mapId = m_playerBeingAttackedStatusModel.playerId.id + "";
	                    m_age = m_battleConfig.defenderModel.GetAge();
	                    m_nation = m_battleConfig.defenderModel.GetNation();

	                    if (!m_defenderPlayerModelReady)
	                    {
	                        DBG.Log("Possible corrupt blob: " + m_battleConfig.defenderModel.id.id, DBG.LogSeverity.ERROR);
	                    }
	                    else
	                    {
	                        Main.GetInstance().StartCoroutine(defenderPlayerModelReady());
	                    }
	                }

	            });

	            // The three requests above are queued in a batch; they are sent by this flush, so
	            // the callbacks cannot run before it.
	            Main.GetInstance().GetServer().FlushBatch(ServerNXMREST.BatchType.NONE);
	        }
        }
    }

	void RemoveRegistLoadingBar(bool finish)
	{
		if(finish)
		{
			WinMgr.GetInstance().FinishLoadingBarStep(  "battle_load_blob"  );
		}
	}

	void _SharedStartBattleCode(Action OnComplete)
    {
        // Seeds the global random source first so everything random in battle setup can be
        // reproduced from startingRandomSeed.
        Util.SetGlobalRandomSeedForBattle(m_battleConfig.startingRandomSeed);

        // Resources, player state and home troops are collected only when leaving the peaceful
        // home, before the world is reset and replaced.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            if (!m_battleConfig.isVisiting)
            {
                m_battleConfig.attackerModel.GatherHomeResourcesForBattle();
            }

            Main.GetInstance().SavePlayerState();

            Main.GetInstance().inputHandler.OnStartAttack();

            if (m_battleConfig.gatherHomeTroops)
            {
                Main.GetInstance().troopMgr.GatherTroops();
            }

            if (m_battleConfig.isAttackingRealPerson)
            {
                WinMgr.GetInstance().PrepareUIForPVPAttack();
            }
            else if (m_battleConfig.isVisiting)
            {
                WinMgr.GetInstance().PrepareUIForVisiting();
            }
            else
            {
                WinMgr.GetInstance().PrepareUIForCTWAttack();
            }
        }

        Main.GetInstance().battleMgr.Reset();

		Main.GetInstance().SetCurrentPlayState(m_battleConfig.gameState);

        Main.GetInstance().ResetWorld();

        // Entities come from a prebuilt array when one is present, the replay's own in a replay, or
        // from JSON otherwise; the used source is cleared so a later start cannot reuse it.
        if (m_battleConfig.entitiesArray != null)
        {
            m_battleConfig.defenderWorldObjects = Util.GetEntitiesFromEntityArray(m_battleConfig.entitiesArray, m_battleConfig.defenderModel);
            m_battleConfig.entitiesArray = null;
        }
        else if (m_battleConfig.isReplay)
        {
            m_battleConfig.defenderWorldObjects = new List<EntityController>(m_battleConfig.replay.data.GetWorldObjects());
        }
        else
        {
            m_battleConfig.defenderWorldObjects = Util.GetEntitiesFromJSONData(m_battleConfig.worldObjectData, m_battleConfig.defenderModel);
            m_battleConfig.worldObjectData = null;
        }

        // creating the world is the last thing after the entities are reloaded!
        if (m_battleConfig.gatherHomeTroops)
        {
            Main.GetInstance().InitializeNewWorld(m_battleConfig.defenderModel, m_battleConfig.defenderWorldObjects, () =>
                                                  {
                Main.GetInstance().troopMgr.TroopsHintOnUseSprite(m_battleConfig.attackerModel);
                Main.GetInstance().battleMgr.GatherStartingStats();
                RailsMgr.Instance.OnPlayerAttacked();

                if(IsWorldWar()){ 
					isSearching = true;
					SetPlayerStartAttack();
				}

                OnComplete();
            });
        }
        else
        {
            Main.GetInstance().InitializeNewWorld(m_battleConfig.defenderModel, m_battleConfig.defenderWorldObjects, () =>
                                {
                // Visits skip starting stats and the rails attack hook, since no attack takes
                // place.
                if (!m_battleConfig.isVisiting)
                {
                    Main.GetInstance().battleMgr.GatherStartingStats();
                    RailsMgr.Instance.OnPlayerAttacked();
                }
                OnComplete();
            });

        }
    }

    public void AddSpellDamage(TagEnum key, float amount)
    {
        if (m_troopsTotalDamage.ContainsKey(key))
        {
            m_troopsTotalDamage[key] = m_troopsTotalDamage[key] + amount;
        }
        else
        {
            m_troopsTotalDamage.Add(key, amount);
        }
    }

    public void ClearSurvivorsByType(TagEnum type)
    {
        m_survivors.Remove(type);
    }

    void ConfigureHiddenShield()
    {
       
    }

    void ConfigureShield()
    {
        double newShieldTime = 0;

        // Shield tiers rank major over medium over minor. A tier is granted only when it is higher
        // than the current m_shieldEvent, so a second call in the same battle cannot stack or
        // lower the shield.
        if (m_victoryMessages.Contains(TagEnum.victory_100) && m_shieldEvent != TagEnum.treaty_battle_major)
        {
            newShieldTime = GetTreatyLength(TagEnum.treaty_battle_major, GetDefenderModel(), true);
            m_shieldEvent = TagEnum.treaty_battle_major;
        }
        else if (m_victoryMessages.Contains(TagEnum.victory_50) && 
            m_shieldEvent != TagEnum.treaty_battle_major && m_shieldEvent != TagEnum.treaty_battle_medium)
        {
            newShieldTime = GetTreatyLength(TagEnum.treaty_battle_medium, GetDefenderModel(), true);
            m_shieldEvent = TagEnum.treaty_battle_medium;
        }
        else if (m_victoryMessages.Contains(TagEnum.victory_civic))
        {
            // Civic victory adds a minor shield only when there is no battle shield yet or only a
            // loot treaty.
            if (m_shieldEvent == TagEnum.none ||
                m_shieldEvent == TagEnum.treaty_loot)
            {
                newShieldTime = GetTreatyLength(TagEnum.treaty_battle_minor, GetDefenderModel(), true);
                m_shieldEvent = TagEnum.treaty_battle_minor;
            }
        }


        if (newShieldTime > 0)
        {
            // The shield end is an absolute time: now plus the treaty length.
            UpdatePlayerStatusModelShields(Main.getUnwarpedTime() + newShieldTime);
            Platform.ShieldEvent("on", "defense", newShieldTime, GetDefenderModel());
        }
    }

    public void CreateStatEvent()
    {
        double log_time = Main.GetUnwarpedTimeMilliseconds();

        if (GetBattleState() == Main.GamePlayState.Attack_Single_Player)
        {
            Platform.PVEBattleEvent(log_time);
            Platform.BattleStatsEvent(log_time, false);
            Platform.DefenderBattleStatsEvent(log_time);
        }
        else if (GetBattleState() == Main.GamePlayState.Attack_Multi_Player)
        {
			// World-war battles log no defender stats event.
			if ( IsWorldWar() )
			{
                Platform.PVPBattleEvent(log_time, true);
                Platform.BattleStatsEvent(log_time, true);
			}
			else
			{
	            Platform.PVPBattleEvent(log_time, false);
	            Platform.BattleStatsEvent(log_time, false);
            	Platform.DefenderBattleStatsEvent(log_time);
            }
        }
    }

#if KEPT_OUT
    private IEnumerator defenderPlayerModelReady(){
        yield return null;
    }
#endif

    private void DeselectAllBuildings()
    {
        List<EntityController> building = Main.GetInstance().tagQuery.Get(TagEnum.building);
        foreach (EntityController buildingEntity in building)
        {
            if (buildingEntity.display != null)
            {
                buildingEntity.display.SetSelectMode(false);
            }
        }
    }

	public bool DidPlayerStartAttack() {
		return m_playerStartedAttack;
	}

    public bool DidTownHallGetDestroyed()
    {
        return m_isTownHallDestroyed;
    }

    public void EndReplay()
    {
        GlobalVars.isInBattleCompletion = true;
        GlobalVars.isInBattle = false;
		passiveDestroyInfo_attacker.Clear();
		passiveDestroyInfo_defender.Clear();
        m_endReplayFlag = true;
    }

    public void FillInReplaySummary(ReplaySummary summary)
    {
        summary.attackerName = Main.GetInstance().player.id.name;
        if (playerAttack)
        {
            summary.defenderName = GetDefenderModel().GetPlayerID().name;
        }
        else
        {
            summary.defenderName = "NPC";
        }
        summary.percentDamage = m_damagePercent;

        // Positive deltas mean resources lost between the start and the end snapshots.
        summary.goldAmount = m_startingGold - m_endingGold;
        summary.elixirAmount = m_startingFood - m_endingFood;
        summary.darkElixirAmount = m_startingOil - m_endingOil;

        summary.trophiesAmount = 9999;
    }

    public void FinishBattle()
    {
        FinishBattle(false);
    }

    public void FinishBattle(bool finishImmediate)
    {
        // Runs only once per victory-screen request unless forced; the flag is cleared at the end
        // so repeated calls do nothing.
        if (m_shouldGoToBattleVictoryScreen || finishImmediate)
        {
            if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Multi_Player)
            {
				if ( IsWorldWar() )
				{
					if ( m_victoryCount > 0 )
					{
						// The German victory bonus stat is kept at 0 or 1: a win raises it to 1
						// only if it is below 1, and a loss after the player started the attack
						// lowers it only if it is above 0.
						if ( Main.GetInstance().pm.GetNation () == TagEnum.GERMANY && 
							 Main.GetInstance().pm.GetTotalStat ( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED ) < 1 )
						{
							Main.GetInstance().pm.SimAdd( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED, 1 );
							BackgroundAnalysis.StatisticsResourcesAdd( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED, 
																	   1, 
																	   GETRESON.NONE );
						}
					}
					else
					{
						if ( m_playerStartedAttack && 
							 Main.GetInstance().pm.GetNation () == TagEnum.GERMANY && 
							 Main.GetInstance().pm.GetTotalStat ( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED ) > 0 )
						{
							Main.GetInstance().pm.SimSubtract( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED, 1 );
							BackgroundAnalysis.StatisticsResourcesSub( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED, 
																	   1, 
																	   TagEnum.none );
						}
					}

					// Any peace-treaty cancel bonus is spent by the first multiplayer battle. The
					// subtraction runs first, so the analytics call reads the total after it.
					if ( Main.GetInstance().pm.GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS) > 0 )
					{
						Main.GetInstance().pm.SimSubtract( TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS, 
							Main.GetInstance().pm.GetTotalStat ( TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS ) );

						BackgroundAnalysis.StatisticsResourcesSub(  TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS, 
																	Main.GetInstance().pm.GetTotalStat ( TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS ),
																	TagEnum.none);
					}
				}
				else
				{
	                MarkBattleEnd();
	                if (m_victoryCount > 0)
	                {
	                    // Rating rises by the win points. On a loss it falls, but never below
	                    // PLAYER_STARTING_TROPHIES. Example: 1010 rating minus 30 gives 980, so it
	                    // is clamped to the floor when that floor is higher.
	                    Main.GetInstance().psm.rating += GetRatingPointsWin();

	                    if (LeagueMgr.instance.IsInLeague())
	                    {
	                        foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in LeagueConfig.Get(Main.GetInstance().pm.GetLeague().id).GetDivision(Main.GetInstance().pm.GetLeague().division).battleRewards)
	                        {
	                            // Oil rewards are skipped while oil is hidden.
	                            if (kvp.Key != TagEnum.OIL || Util.ShouldShowOil())
	                            {
	                                int rewardWithBonus = Util.GetLeagueBattleRewardWithBonus(kvp, false);
	                                Main.GetInstance().pm.battleConsumptionHistory.UpdateLeagueBattleRewards(kvp.Key, rewardWithBonus);
	                            }
	                        }
	                    }

	                    if ( Main.GetInstance().pm.GetNation () == TagEnum.GERMANY && 
						     Main.GetInstance().pm.GetTotalStat ( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED ) < 1 )
	                    {
	                        Main.GetInstance().pm.SimAdd( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED, 1 );
	                        BackgroundAnalysis.StatisticsResourcesAdd( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED, 
																	   1, 
																	   GETRESON.NONE );
	                    }                        
	                }
	                else
	                {
	                    double newRating = Main.GetInstance().psm.rating - GetRatingPointsLose();
	                    Main.GetInstance().psm.rating = Math.Max(GlobalVars.PLAYER_STARTING_TROPHIES, newRating);

						if ( m_playerStartedAttack && 
						     Main.GetInstance().pm.GetNation () == TagEnum.GERMANY && 
						     Main.GetInstance().pm.GetTotalStat ( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED ) > 0 )
	                    {
	                        Main.GetInstance().pm.SimSubtract( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED, 1 );
	                        BackgroundAnalysis.StatisticsResourcesSub( TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED, 
																	   1, 
																	   TagEnum.none );
	                    }
	                }

					if ( Main.GetInstance().pm.GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS) > 0 )
					{
						Main.GetInstance().pm.SimSubtract( TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS, 
							Main.GetInstance().pm.GetTotalStat ( TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS ) );

						BackgroundAnalysis.StatisticsResourcesSub(  TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS, 
																	Main.GetInstance().pm.GetTotalStat ( TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS ),
																	TagEnum.none);
					}

	                // This is the defender's attack history being generated, and, since the defender has not seen it,
	                // it should increment the unseen attack histories
	                Main.GetInstance().pm.IncrementUnseenAttackHistories();
	            }
            }

            // Leaving battle state and clearing the passive counters comes before the result
            // screen, so no delayed passive keeps counting kills after the fight.
            GlobalVars.isInBattle = false;
			passiveDestroyInfo_attacker.Clear();
			passiveDestroyInfo_defender.Clear();

            Main.GetInstance().pm.battleConsumptionHistory.foodLooted = Main.GetInstance().pm.GetResourceLooted(TagEnum.FOOD);
            Main.GetInstance().pm.battleConsumptionHistory.goldLooted = Main.GetInstance().pm.GetResourceLooted(TagEnum.GOLD);
            Main.GetInstance().pm.battleConsumptionHistory.oilLooted = Main.GetInstance().pm.GetResourceLooted(TagEnum.OIL);
            Main.GetInstance().pm.battleConsumptionHistory.defensiveBonus = GetDefensiveBonus();
            Main.GetInstance().pm.battleConsumptionHistory.foodBonus = GetFoodBonus();
            Main.GetInstance().pm.battleConsumptionHistory.goldBonus = GetGoldBonus();
            Main.GetInstance().pm.battleConsumptionHistory.oilBonus = GetOilBonus();

            List<EntityController> generalEntity = GetActiveGeneral();
            for(int generalIndex = 0; generalIndex < generalEntity.Count; generalIndex++)
            {
                generalEntity[generalIndex].UnSelectGeneral();
            }
            GotoBattleResultScreen();
            m_shouldGoToBattleVictoryScreen = false;
        }
    }

    void FinishUnitReturnsToTray(TagEnum troopType)
    {
        Main.GetInstance().troopMgr.ReturnUnitToActiveStatus(troopType);
        WinMgr.GetInstance().GetDeployTroopsWinController().UpdateAllTroopUI();
        WinMgr.GetInstance().GetDeployTroopsWinController().FlashUnitSlot(troopType);
    }

    public void FixedUpdate()
    {
        if (!Main.GetInstance().IsAtPeacefulHome())
        {
            if (Main.GetInstance().IsInReplay())
            {
                // Replay updates wait until replay initialization has finished.
                if (!GlobalVars.isInReplayInitialization)
                {
                    OnReplayFixedUpdate();
                }
            }
            else
            {
                OnBattleFixedUpdate();
            }
        }
    }
}
