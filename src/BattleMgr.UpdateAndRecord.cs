using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using Debug = UnityEngine.Debug;
using UnityEngine;

public partial class BattleMgr
{

	#region Update Functions
	private void OnBattleFixedUpdate()
	{
		if( !Main.GetInstance().IsVisiting() )
		{
			// Update the player search timer
			if( isSearching && !GlobalVars.inFindingNextMatch )
			{
				TimeSpan timeSpan = ( DateTime.Now - battleStartTime );
				int time = GlobalVars.MAX_SEARCH_TIME - ( int )timeSpan.TotalSeconds;
				WinMgr.GetInstance().battleWin.SetTimerLabelText( UIMarkup.GetTimeString( time ) );

				if( time <= 0 )
				{
					// Start the battle if the player search timer has run out
					SignalBattleStart();
				}
			}

			// determine if the current battle is in progress and needs updating
			bool needUpdate = IsBattleRaging() && !m_shouldGoToBattleVictoryScreen;

			if( needUpdate )
			{
				List< EntityController > troops = Main.GetInstance().tagQuery.Get( TagEnum.player_troop );
				// Still have troops to deploy, play audio cues
				if( m_isBattleRaging && troops.Count > 0 )
				{
					// Exactly 10 or fewer troops on the field matches no band, so whichever battle
					// track was last started keeps playing; nothing here stops it.
					if( troops.Count > 10 && troops.Count < 20 )
					{
						AudioMgr.Play( TagEnum.small_battle );
						AudioMgr.Stop( TagEnum.medium_battle );
						AudioMgr.Stop( TagEnum.large_battle );
					}
					if( troops.Count >= 20 && troops.Count < 40 )
					{
						AudioMgr.Play( TagEnum.medium_battle );
						AudioMgr.Stop( TagEnum.small_battle );
						AudioMgr.Stop( TagEnum.large_battle );
					}
					if( troops.Count >= 40 )
					{
						AudioMgr.Play( TagEnum.large_battle );
						AudioMgr.Stop( TagEnum.small_battle );
						AudioMgr.Stop( TagEnum.medium_battle );
					}
				}
				else if( !m_isBattleRaging )
				{
					AudioMgr.Stop( TagEnum.small_battle );
					AudioMgr.Stop( TagEnum.medium_battle );
					AudioMgr.Stop( TagEnum.large_battle );
				}

				// determine if the battle is over
				// battle end criteria: (check for all conditions every fixed update frame)
				//      1. If we get the first victory star (smashing the HQ), set m_shouldGoToBattleVictoryScreen to true
				//      2. If there are no units left in the field and no units to deploy (throw tag manager queries), do the same as 1.
				//      3. check if battle time status and if the time is up, call the battle end function to end the battle

				if( Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Home_Defense )
				{
					// The full-damage star ends the battle only once no defender is alive and the
					// result window is not already up, so reaching 100% alone does not skip the
					// fight with remaining defenders.
					if( m_victoryMessages.Contains( TagEnum.victory_100 ) && !LivingDefender() && !WinMgr.GetInstance().battleWin.battleResultWin.activeSelf )
					{
						m_shouldGoToBattleVictoryScreen = true;
						m_isBattleRaging = false;
					}

					// The guard flag keeps this from queuing a new delayed check every fixed frame
					// while the field is empty; without it a check would be scheduled each tick.
					if( !Main.GetInstance().troopMgr.HasTroops() && !SpellMgr.instance.HasSpells && !HasDonatedTroops() && troops.Count == 0 && !m_checkingForAllTroopsExhausted )
					{
						m_checkingForAllTroopsExhausted = true;
						// The 0.25 second delay gives a just-deployed troop time to show up in the
						// tag query before the battle is declared over for lack of troops.
						Util.WaitSecondsDeterministic( 0.25f, delegate ()
						{
							m_checkingForAllTroopsExhausted = false;

							// re-test battle conditions in case they changed since last frame
							if( m_isBattleRaging )
							{
								// The query is rerun because the list captured earlier reflects
								// the frame the delay was scheduled in, not the frame it fires in.
								troops = Main.GetInstance().tagQuery.Get( TagEnum.player_troop );
								if( troops.Count == 0 )
								{
									m_shouldGoToBattleVictoryScreen = true;
									m_isBattleRaging = false;
								}
							}
						} );
					}
				}

				// Check the battle timer value for proper timer functionality
				// Make sure not to do this on the first frame to prevent problems with the queue
				if( Main.GetInstance().pm.GetAge() > 1 && !m_shouldGoToBattleVictoryScreen )
				{
					// at start of battle, do not start this until next fixed update
					//  because big pauses between the instanitate and the first fixedupdate
					//  can result in timerBattle getting very large values
					double timeRemaining = GetBattleDuration() + m_battleActiveStart - Main.getUnwarpedTime();
					// The clamp keeps the displayed timer at zero after the time is up; it also
					// makes the exact comparison with zero below reachable.
					timeRemaining = Mathf.Max( 0.0f, ( float )timeRemaining );

					WinMgr.GetInstance().battleWin.SetTimeRemainingText( UIMarkup.GetTimeString( timeRemaining ) );

					// Spell points only regenerate after the first frames have passed, the same
					// guard that holds back the battle timer.
					battleSpellMgr.Update( Time.deltaTime );
					WinMgr.GetInstance().battleWin.SetSpellPointText( battleSpellMgr.SpellPoint );

					// if the battle soft time limit has been hit stop the battle
					if( timeRemaining == 0 && !WinMgr.GetInstance().battleWin.battleResultWin.activeSelf )
					{
						m_shouldGoToBattleVictoryScreen = true;
						m_isBattleRaging = false;
					}

					if( GlobalVars.BattleTimePersistenceError && m_isBattleRaging && !GlobalVars.inPersistenceError )
					{
						// Example: with a 180 second battle the error only fires once more than
						// 190 unwarped seconds have passed since m_battleActiveStart.
						if( Main.getUnwarpedTime() - m_battleActiveStart > GetBattleDuration() + 10 ) // give it 10 secs leeway
						{
							WinMgr.GetInstance().ShowConfirmPopup(
								Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_connection_title" ),
								Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_connection_body" ) + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc( "settings_win_player_id" ) + Main.GetInstance().pid,
								Main.GetInstance().SoftReset,
								Main.GetInstance().miscMessagesMgr.GetWithLoc( "action_try_again" )
							);
							// Setting this flag stops both checks here from raising the popup
							// again on later frames.
							GlobalVars.inPersistenceError = true;
							Analytics.GetEvent< ErrorEvent >().Error( "battle_time_error", "OnBattleFixedUpdate", "battle timer exceeded max battle duration" );
						}

						// A time scale other than 1 is only allowed in the listed test, accelerate
						// or special attack modes; anything else is flagged as a persistence
						// error.
						if( Time.timeScale != 1 && !GlobalVars.inPersistenceError && !GlobalVars.isInRobertAttackMode && !GlobalVars.isDoingCombatTest && !GlobalVars.isBattleAccelerate )
						{
							WinMgr.GetInstance().ShowConfirmPopup(
								Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_connection_title" ),
								Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_connection_body" ) + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc( "settings_win_player_id" ) + Main.GetInstance().pid,
								Main.GetInstance().SoftReset,
								Main.GetInstance().miscMessagesMgr.GetWithLoc( "action_try_again" )
							);
							GlobalVars.inPersistenceError = true;
							Analytics.GetEvent< ErrorEvent >().Error( "battle_time_error", "OnBattleFixedUpdate", "time scale is not 1 during battle" );
						}
					}
				}
				else if( Main.GetInstance().pm.GetAge() <= 1 && !m_shouldGoToBattleVictoryScreen )
				{
					// During the first frames the spell points are shown but not yet updated, so
					// the label is filled before regeneration starts.
					WinMgr.GetInstance().battleWin.SetSpellPointText( battleSpellMgr.SpellPoint );
				}

				// Track the total battle time actively tracked.
				if( GlobalVars.gameLogicSwitchOn )
				{
					m_battleTimer += Time.fixedDeltaTime;
				}
			}

			// This checks for the victory condition and calls the finish routine to manage the victory timing and FX display
			if( m_shouldGoToBattleVictoryScreen && !m_finishingBattle )
			{
				// This runs only once per battle because m_finishingBattle is set below; clearing
				// that flag early would queue the salute and finish calls twice.
				m_includesPostBattleDuration = true;

				// The first action to do is to deactivate all the troops
				TroopsIdle();

				// set up the calls to the post-battle actions
				Util.WaitSeconds( WinMgr.GetInstance().battleWin, GlobalVars.TIME_UNTIL_TROOPS_SALUTE, TroopsSaluteOrIdle );
				// FinishBattle is tied to the battle window, so the post-battle wait depends on
				// that window staying alive.
				Util.WaitSeconds( WinMgr.GetInstance().battleWin, GlobalVars.POST_BATTLE_DURATION, FinishBattle );
				m_finishingBattle = true;

				GlobalVars.isInBattleCompletion = true;
			}

			if( IsBattleRaging() && playerAttack && !Main.GetInstance().IsInReplay() && !IsWorldWar() )
			{
				ConfigureHiddenShield();
			}
		}
	}

	public void OnCollectibleLooted( TagEnum collectible )
	{
		if( m_lootedCollectibles.ContainsKey( collectible ) )
		{
			// Counts go through FuzzedInt with the shared battleCoefficients, so every read and
			// write of these totals must pass the same coefficients.
			m_lootedCollectibles[ collectible ].Add( ref battleCoefficients, 1 );
		}
		else
		{
			m_lootedCollectibles[ collectible ] = FuzzedInt.Create( ref battleCoefficients , 1 );
		}
	}

	public void OnCollectibleLootedOnce( TagEnum collectible , int amount )
	{
		if( m_lootedCollectibles.ContainsKey( collectible ) )
		{
			m_lootedCollectibles[ collectible ].Add( ref battleCoefficients, amount );
		}
		else
		{
			m_lootedCollectibles[ collectible ] = FuzzedInt.Create( ref battleCoefficients, amount );
		}
	}

	public void OnDonatedTroopsDeployed()
	{
		m_hasDroppedDonatedTroops = true;
	}
	#endregion

	#region Replay

	// Called in FixedUpdate() when the replay is initiated
	// Provides the battle time/timer displays and handles exiting the battle screen and displaying the 
	//  replay results screen
	private void OnReplayFixedUpdate()
	{
		if( m_endReplayFlag && !WinMgr.GetInstance().replayResultWin.gameObject.activeSelf )
		{
			WinMgr.GetInstance().replayHud.Hide();
			if( GlobalVars.isInStreamingReplayMode )
			{
				// just get out
				Main.GetInstance().GoHomeFromBattle();
				return;
			}
			else
			{
				// standard
				WinMgr.GetInstance().replayResultWin.Show( m_battleConfig );
			}
		}
		else
		{
			WinMgr.GetInstance().replayHud.OnFixedUpdate();
			if( IsBattleRaging() )
			{
				m_battleTimer += Time.fixedDeltaTime;
			}
			else // Still Searching for the battle to start
			{
				m_battleCountdownTimer += Time.fixedDeltaTime;

				// Start the battle if the player search timer has run out
				int searchTime = GlobalVars.MAX_SEARCH_TIME - ( int )m_battleCountdownTimer;
				if( searchTime <= 0 )
				{
					SignalBattleStart();
				}
				// The display is clamped at zero; the start check above uses MAX_SEARCH_TIME while
				// the label uses m_replaySearchDuration, so the two can differ.
				int time = Math.Max( ( int )( m_replaySearchDuration - m_battleCountdownTimer ), 0 );
				WinMgr.GetInstance().replayHud.SetTimeRemainingText( UIMarkup.GetTimeString( time ) );
			}
		}
	}

	#endregion

	#region Spell Related

	// called when a spell of any kind is placed by the player
	public void OnSpellDeployed( TagEnum spell , int spellLevel )
	{
		if( SpellMgr.instance.isHeroSpell( spell ) )
		{
			// Hero spells leave no entry in m_spellsUsed or m_spellsUsedLevels.
			return;  // hero spells are not tracked
		}

		if( m_spellsUsed.ContainsKey( spell ) )
		{
			m_spellsUsed[ spell ].Add( ref battleCoefficients, 1 );
		}
		else
		{
			m_spellsUsed[ spell ] = FuzzedInt.Create( ref battleCoefficients, 1 );
			// The level is stored only on the first use of a spell, so later casts at another
			// level do not change the recorded level.
			m_spellsUsedLevels[ spell ] = FuzzedInt.Create( ref battleCoefficients, spellLevel );
		}
	}
	#endregion

	#region Unit (Troop, Donated Troop, Building Summon), Defender Related
	// This is the one spot where a unit/troop is put on the battlefield that should be counted in 
	public void OnTroopDeployed( EntityController troop , bool isDonated = false, TagEnum summoningEntity = TagEnum.NULL )
	{
		// Deploying a troop is itself a battle start signal, ending the search phase early, except
		// in home defense.
		if( !Main.GetInstance().battleMgr.IsBattleRaging() && !Main.GetInstance().IsInHomeDefense() )
		{
			Main.GetInstance().battleMgr.SignalBattleStart();
		}

		m_deployedTroops.Add( troop );

		if( !isDonated && summoningEntity == TagEnum.NULL)
		{
			if( troop.entityId == TagEnum.fighter )
			{
				// The per-type counters stop at the tray maximum, so they never exceed it even if
				// more of that type are deployed.
				if( m_num_deployed_fighters < GetMaxNumTroopsInTray( TagEnum.fighter ) )
				{
					m_num_deployed_fighters++;
					int new_count = GetNumTroopsInTray( TagEnum.fighter );
					// m_min_tray_count starts at int.MaxValue after Reset, so the first deployment
					// always records the real tray count.
					m_min_tray_count_fighters = Math.Min( m_min_tray_count_fighters, new_count );
				}
			}
			else if( troop.entityId == TagEnum.bomber )
			{
				if( m_num_deployed_bombers < GetMaxNumTroopsInTray( TagEnum.bomber ) )
				{
					m_num_deployed_bombers++;
					int new_count = GetNumTroopsInTray( TagEnum.bomber );
					m_min_tray_count_bombers = Math.Min( m_min_tray_count_bombers, new_count );
				}
			}

			// Only plain player troops enter m_activeTroopList; donated and summoned troops are
			// tracked elsewhere and never reach the death or return counts.
			m_activeTroopList.Add(troop);
		}
		else if( isDonated )
		{
			m_donatedTroopList.Add( troop );    // donated troops are not to be analytics in any way, not even count, so we save them to a separate list for cleanup later
		}
		else if( summoningEntity != TagEnum.NULL )
		{
			// this is a summoned troop, so keep it in a separate list per summoning entity
			if( !m_summonedTroopLists.ContainsKey( summoningEntity ) ||
				m_summonedTroopLists[ summoningEntity ] == null )
			{
				m_summonedTroopLists[ summoningEntity ] = new List< EntityController >();
			}
			m_summonedTroopLists[ summoningEntity ].Add( troop );
		}

		// deployedCount is used by the troop trays to show stock status
		if( troop.CanSurvive() || Main.GetInstance().IsInReplay() )
		{
			if( m_deployedCount.ContainsKey( troop.entityId ) )
			{
				m_deployedCount[ troop.entityId ].Add( ref battleCoefficients , 1 );
			}
			else
			{
				m_deployedCount[ troop.entityId ] = FuzzedInt.Create( ref battleCoefficients, 1 );
			}

			// look for the abuse case
			if( !Main.GetInstance().IsInReplay() &&
				GlobalVars.OnTroopDeployedPersistenceError &&
				m_deployedCount[ troop.entityId ].Get( ref battleCoefficients ) > GetMaxNumTroopsInTray( troop.entityId ) )
			{
				if (GlobalVars.TroopPersistenceError)
				{
					WinMgr.GetInstance().ShowConfirmPopup(
					Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"),
					Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid,
					Main.GetInstance().SoftReset,
					Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again")
					);
				}
				GlobalVars.inPersistenceError = true;
				Analytics.GetEvent< ErrorEvent >().Error( "troop_cap_error", "OnTroopDeployed", "deployed too many troops error" );
			}
		}
	}

	// when a troop has its health bar go to 0 and it is going to be placed into it's corresponding tray
	public void OnUnitReturnsToTray( EntityController troop )
	{
		if( m_activeTroopList.Contains( troop ) )
		{
			m_activeTroopList.Remove( troop );

			if( !Main.GetInstance().IsInReplay() )
			{
				// In replays the deployed count is not reduced here, matching that replay
				// deployments are always counted above.
				m_deployedCount[ troop.entityId ].Remove( ref battleCoefficients , 1 );
			}

			if( troop.entityId == TagEnum.fighter )
			{
				m_num_deployed_fighters--;
			}
			else if( troop.entityId == TagEnum.bomber )
			{
				m_num_deployed_bombers--;
			}

			//Analytics collection Troop dealt.
			float totalDmg = troop.GetTroopHelper().GetTotalDamageDealt();
			if( m_troopsTotalDamage.ContainsKey( troop.entityId ) )
			{
				m_troopsTotalDamage[ troop.entityId ] += totalDmg;
			}
			else
			{
				m_troopsTotalDamage.Add( troop.entityId , totalDmg );
			}
		}

		// Stores damage taken, max health minus current health; example: a 300 HP troop returning
		// at 120 HP records 180.
		FuzzedInt health = FuzzedInt.Create( ref battleCoefficients, ( int )troop.GetMaxHealth() - ( int )troop.GetHealth() );
		if( m_unitHealth.ContainsKey( troop.entityId ) )
		{
			m_unitHealth[ troop.entityId ].Add( health );
			// Each list is kept sorted by sortDamageLowToHigh after every insert, so readers can
			// rely on the order.
			m_unitHealth[ troop.entityId ].Sort( sortDamageLowToHigh );
		}
		else
		{
			List< FuzzedInt > damageList = new List< FuzzedInt >() { health };
			m_unitHealth.Add( troop.entityId , damageList );
		}

		FinishUnitReturnsToTray( troop.entityId ); 
	}

	public void OnVictoryAnimFinishedCallback()
	{
		m_victoryAnimCount++;
	}

	// called when a unit that counts for the BattleMgr in any way eventually dies (armageddon call or actual full death)
	public void RecordDeath( EntityController ec )
	{
		// do a bunch of tests to make sure this is what we want to do
		if ( ec == null )
		{
			DBG.Log( "ec == null in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
			return;
		}

		Tag tagComp = ec.GetTagComponent();

		if ( tagComp == null )
		{
			DBG.Log( "tag comp null: " + ec.entityId , DBG.LogSeverity.ERROR );
			return;
		}

		// Only buildings and shipments are counted; other deaths return before touching damage or
		// stars.
		if ( !tagComp.HasTag( TagEnum.building ) && !tagComp.HasTag( TagEnum.shipment ) )
		{
			return;          // we only care about buildings for the sake of the battleMgr
		}

		if ( !m_isBattleRaging )
		{
			return;
		}

		// ok, we have something worthwhile to do now
		if( tagComp.HasTag( TagEnum.town_hall ) )
		{
			m_isTownHallDestroyed = true;
		}

		if( tagComp.HasTag( TagEnum.defensive_building ) && GetBattleState() == Main.GamePlayState.Attack_Multi_Player )
		{
			QuestMgr.AddLifetimeStat( TagEnum.event_defensive_buildings_destroyed , 1 );
		}

		if( ec.entityId == TagEnum.defender_tower_elite )
		{
			QuestMgr.AddLifetimeStat( TagEnum.bunkers_destroyed , 1 );
		}

		m_damageDone += ec.GetMaxHealth();
		// Example: 4500 damage out of 6000 starting HP gives 75, earning the 50 and 75 stars.
		// m_startingHP must be set above zero before deaths are recorded.
		m_damagePercent = ( int )( m_damageDone / m_startingHP * 100 );

		// The star count is rebuilt from scratch on each recorded death, so every star below is
		// worked out again each time.
		m_victoryCount = 0;
		if( m_damagePercent >= 50 )
		{
			m_victoryCount++;
			AudioMgr.Play( TagEnum.battle_star_earned );

			if( !m_victoryMessages.Contains( TagEnum.victory_50 ) )
			{
				m_victoryMessages.Add( TagEnum.victory_50 );
			}
		}

		if( m_damagePercent >= 75 )
		{
			m_victoryCount++;
			AudioMgr.Play( TagEnum.battle_star_earned );

			if( !m_victoryMessages.Contains( TagEnum.victory_75 ) )
			{
				m_victoryMessages.Add( TagEnum.victory_75 );
			}
		}

		if( m_damagePercent >= 100 )
		{
			m_victoryCount++;
			AudioMgr.Play( TagEnum.battle_star_earned );

			if( !m_victoryMessages.Contains( TagEnum.victory_100 ) )
			{
				m_victoryMessages.Add( TagEnum.victory_100 );
			}

			// Show the looted trade goods
			foreach( KeyValuePair<TagEnum, int> iter in Main.GetInstance().pm.battleConsumptionHistory.GetTradeGoodsLooted() )
			{
				ec.AddBubbleText( "+" + iter.Value.ToString() + UIMarkup.GetResourceTextIcon( iter.Key ) );
			}
		}

		if ( m_civicBuildings == null )
		{
			DBG.Log( "m_civicBuildings is null in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
		}

		// With no civic buildings at all, the civic star is given straight away by the else branch
		// below.
		if ( m_civicBuildings != null && m_civicBuildings.Count > 0)
		{
			bool isCivicsDead = true;

			foreach ( EntityController civicBuilding in m_civicBuildings )
			{
				if( civicBuilding == null )
				{
					DBG.Log( "Found null civic building in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
					continue;
				}

				// a constructed civic building still standing blocks the civic star
				if ( !civicBuilding.IsDead() && civicBuilding.IsConstructed())
				{
					isCivicsDead = false;
					break;
				}
			}
			if ( isCivicsDead )
			{
				m_victoryCount++;
				AudioMgr.Play( TagEnum.battle_star_earned );
				if ( !m_victoryMessages.Contains( TagEnum.victory_civic ) )
				{
					m_victoryMessages.Add( TagEnum.victory_civic );
				}
			}
		}
		else
		{
			m_victoryCount++;
			AudioMgr.Play( TagEnum.battle_star_earned );

			if( !m_victoryMessages.Contains( TagEnum.victory_civic ) )
			{
				m_victoryMessages.Add( TagEnum.victory_civic );
			}
		}

		if( m_victoryCount > 0 )
		{
			// This handles the case when the player is in the replay viewer.
			if( !Main.GetInstance().IsInReplay() )
			{
				WinMgr.GetInstance().battleWin.SetEndBattleButtonGreen( true );		// Set the surrender button to green, as it is no longer "Surrender", but rather "Exit and Collect BP".
			}

			// Bonus for destroying everything by the threshold time
			if( GetBattleTimer() < GlobalVars.QUICK_VICTORY_TIME )
			{
				m_clockCheck = true;
			}

			if( m_clockCheck )
			{
				m_victoryCount++;
				AudioMgr.Play( TagEnum.battle_star_earned );

				if( !m_victoryMessages.Contains( TagEnum.victory_clock ) )
				{
					m_victoryMessages.Add( TagEnum.victory_clock );
				}
			}

			// If the victory timer wasn't already recorded, then record it now -- don't overwrite, otherwise the victory time would keep getting pushed forth
			if( m_victoryTime < 0 )
			{
				m_victoryTime = m_battleTimer;
			}
		}

		if( playerAttack && !Main.GetInstance().IsInReplay() && !IsWorldWar() )
		{
			ConfigureShield();
		}

		// Food Buildings
		// this is part of the middle star loot bonus (that is foodBonus, goldBonus, oilBonus).
		m_foodBonus = false;
		if ( m_foodBuildings == null )
		{
			DBG.Log( "m_foodBuildings is null in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
		}

		// Campaign maps never give the food, gold or oil bonuses.
		if ( m_foodBuildings == null || m_foodBuildings.Count <= 0 || Main.GetInstance().IsCampaignMap())
		{
			// nothing to do
		}
		else
		{
			bool isAllFoodDead = true;
			foreach ( EntityController food in m_foodBuildings )
			{
				if( food == null )
				{
					DBG.Log( "Found null food building in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
					continue;
				}

				if ( !food.IsDead() )
				{
					isAllFoodDead = false;
					break;
				}
			}
			if ( isAllFoodDead )
			{
				m_foodBonus = true;
			}
		}

		// Gold Buildings 
		// this is part of the middle star loot bonus (that is foodBonus, goldBonus, oilBonus).
		m_goldBonus = false;
		if( m_goldBuildings == null )
		{
			DBG.Log( "m_goldBuildings is null in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
		}

		if(m_goldBuildings != null && m_goldBuildings.Count > 0 && !Main.GetInstance().IsCampaignMap() )
		{
			bool isAllGoldDead = true;
			foreach( EntityController gold in m_goldBuildings )
			{
				if( gold == null )
				{
					DBG.Log( "Found null gold building in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
					continue;
				}
			
				if( !gold.IsDead() )
				{
					isAllGoldDead = false;
					break;
				}
			}
			if ( isAllGoldDead )
			{
				m_goldBonus = true;
			}
		}

		// Oil Buildings 
		// this is part of the middle star loot bonus (that is foodBonus, goldBonus, oilBonus).
		m_oilBonus = false;
		if( m_oilBuildings == null )
		{
			DBG.Log( "m_oilBuildings is null in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
		}

		if(m_oilBuildings != null && m_oilBuildings.Count > 0 && !Main.GetInstance().IsCampaignMap() )
		{
			bool isAllOilDead = true;
			foreach( EntityController oil in m_oilBuildings )
			{
				if( oil == null )
				{
					DBG.Log( "Found null oil building in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
					continue;
				}

				if( !oil.IsDead() )
				{
					isAllOilDead = false;
					break;
				}
			}
			if ( isAllOilDead )
			{
				m_oilBonus = true;
			}
		}

		// Defensive Buildings
		m_defensiveBonus = false;
		if( m_defensiveBuildings == null )
		{
			DBG.Log( "m_defensiveBuildings is null in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
		}

		if( m_defensiveBuildings == null || m_defensiveBuildings.Count <= 0 )
		{
			// nothing to do
		}
		else
		{
			bool isAllDefenseDead = true;
			foreach( EntityController defense in m_defensiveBuildings )
			{
				if( defense == null )
				{
					DBG.Log( "Found null defensive building in battleMgr.RecordDeath()" , DBG.LogSeverity.ERROR );
					continue;
				}

				if( !defense.IsDead() )
				{
					isAllDefenseDead = false;
					break;
				}
			}
			if( isAllDefenseDead )
			{
				m_defensiveBonus = true;
			}
		}
	}

	// stats recorded regarding death counts while defending
	public void RecordDefenderCreation()
	{
		m_defendersCreated++;
	}

	// stats recorded regarding death counts while defending
	public void RecordDefenderDeath( EntityController defender )
	{
		m_defendersKilled++;

		if( defender.GetTagComponent().HasTag( TagEnum.donated_troop ) )
		{
			// let the town hall know that one of its donated troops died
			EntityController townHall = Util.GetCurrentWorldTownHall();
			if( townHall != null)
			{
				townHall.OnDonatedTroopDeath( defender );
			}
		}

		// count defender kills against the player in multiplayer attacks only
		if( GetBattleState() == Main.GamePlayState.Attack_Multi_Player )
		{
			if( defender.HasTag( TagEnum.defender_heavytank ) )
			{
				QuestMgr.AddLifetimeStat( TagEnum.heavy_tanks_destroyed , 1 );
			} 
			QuestMgr.AddLifetimeStat( TagEnum.kill_defender , 1 );
		}
	}

	public void RecordGeneralDefenseActivation( EntityController general )
	{
		m_generalActivation.Add( general );
	}
	#endregion

	#region Unit (Troop, Donated Troop, Building Summon) Related

	// checker function for a variety of other functions (sort of a query)
	public bool eneityContainInTroop( EntityController troop )
	{
		return ( m_activeTroopList.Contains( troop ) );
	}

	public void RecordTroopDeath( EntityController troop )
	{
		// m_troopsKilled adds up cost, not a head count: the queue cost plus the mercenary cost
		// for the troop's level.
		m_troopsKilled += TroopConfig.GetQueueCost( troop.entityId , troop.GetLevel() );
		m_troopsKilled += TroopConfig.GetMercenaryCost( troop.entityId , troop.GetLevel() );

		// if the troop has been deployed onto the field
		if( m_activeTroopList.Contains( troop ) )
		{
			m_activeTroopList.Remove( troop );

			if( m_deadTroops.ContainsKey( troop.entityId ) )
			{
				m_deadTroops[ troop.entityId ].Add( ref battleCoefficients, 1 );
			}
			else
			{
				m_deadTroops[ troop.entityId ] = FuzzedInt.Create( ref battleCoefficients, 1 );
			}
			
			//Analytics collection Troop dealt.
			float totalDmg = troop.GetTroopHelper().GetTotalDamageDealt();
			if( m_troopsTotalDamage.ContainsKey(troop.entityId) )
			{
				m_troopsTotalDamage[troop.entityId] += totalDmg;
			}
			else
			{
				m_troopsTotalDamage.Add(troop.entityId, totalDmg);
			}
		}
		else if( m_donatedTroopList.Contains( troop ) )
		{
			// Donated troops are not counted in any way, so let's remove them from the analytics list and move on

			m_donatedTroopList.Remove( troop );
		}
		else
		{
			// Summoned troops are kept in their own lists, so let's look there and remove it too 
			foreach( var troopList in m_summonedTroopLists.Values )
			{
				if( troopList.Contains( troop ) )
				{
					troopList.Remove( troop );
				}
			}
		}
	}
	#endregion

	public void Reset()
	{
		m_defenderPlayerModelReady = false;
        m_startingHP = 0;
        m_isBattleRaging = false;
        m_includesPostBattleDuration = false;
        m_isTownHallDestroyed = false;
        m_victoryCount = 0;
		m_victoryAnimCount = 0;
        m_damageDone = 0.0f;
        m_defendersCreated = 0;
        m_defendersKilled = 0;
        m_troopsKilled = 0;
        m_playerStartedAttack = false;
        m_initialResourceContainers = null;

        // Reset restarts the search clock, so the search countdown runs from the moment of reset.
        battleStartTime = DateTime.Now;

        m_deployedTroops.Clear();
        m_activeTroopList.Clear();
        m_donatedTroopList.Clear();
        m_summonedTroopLists.Clear();
		m_troopsTotalDamage.Clear();

        m_startingTradeGoods.Clear();
		m_lootedCollectibles.Clear();
        m_availableTradeGoods.Clear();

        m_battleState = Main.GamePlayState.Attack_Single_Player;
        
        m_victoryLifetimeStat = TagEnum.none;
        m_battleTimer = 0;
        m_battleCountdownTimer = 0;

		m_spellsUsed.Clear();
		m_spellsUsedLevels.Clear();
		m_spellsBrought.Clear();

        m_clockCheck = false;
        m_victoryMessages.Clear();
        m_survivors.Clear();
        m_foodBonus = false;
        m_goldBonus = false;
        m_oilBonus = false;
        m_defensiveBonus = false;
        m_davidVsGoliath = false;
        m_victoryTime = -1;

        m_battle_id = string.Empty;

        m_shouldGoToBattleVictoryScreen = false;
        m_checkingForAllTroopsExhausted = false;
        m_endReplayFlag = false;
		m_shieldEvent = TagEnum.none;
		m_deadTroops.Clear();
		m_deployedCount.Clear();
		m_hasDroppedDonatedTroops = false;
		m_finishingBattle = false;

		m_forestDefendersLevel = 1;
		m_highestGarrisonDefenderLevel = 1;
		m_boostStorageRefund = 0;
        m_startingRating = 0;

		m_unitHealth.Clear();
		m_num_deployed_fighters = 0;
		m_num_deployed_bombers = 0;
		// The minimum tray counts start at int.MaxValue so that Math.Min on the first deployment
		// takes the real value.
		m_min_tray_count_fighters = int.MaxValue;
		m_min_tray_count_bombers = int.MaxValue;

		m_replay_attack_history_data = null;
		m_generalActivation.Clear();
	}

	public void ResetBattleStartTime()
	{
		battleStartTime = DateTime.Now; 
	}

	// saves the resources earned in a campaign battle
	public void SaveCampaignData()
	{
		Dictionary< TagEnum , int > resources = new Dictionary< TagEnum , int >( TagEnumComparer.Instance );
		resources.Add( TagEnum.GOLD , GetResource( TagEnum.GOLD ) );
		resources.Add( TagEnum.FOOD , GetResource( TagEnum.FOOD ) );
		resources.Add( TagEnum.OIL , GetResource( TagEnum.OIL ) );
		// Stars are saved as a resource entry next to gold, food, oil and every configured collectible.
		resources.Add( TagEnum.STARS , m_victoryCount );

		foreach( CollectibleConfig collectible in Main.gameConfig.collectibles )
		{
			// Dictionary.Add throws if a collectible tag matches GOLD, FOOD, STARS or another
			// collectible tag.
			resources.Add( collectible.tag , GetResource( collectible.tag ) );
		}

		Main.GetInstance().campaignMgr.SaveResources( resources );
		Main.GetInstance().SaveCampaignData();
	}

	public void SetBattleConfig( BattleConfig bc )
	{
		m_battleConfig = bc;
	}

	public void SetMapName( string name )
	{
		m_name = name;
	}

	public void SetPlayerStartAttack()
	{
		m_playerStartedAttack = true;

		if( !Main.GetInstance().IsInReplay() )
		{
			Main.GetInstance().pm.battleConsumptionHistory.returningFromBattle = true;
		}

	}

	private void SetupForestDefendersLevel()
	{
		foreach( EntityController ec in Main.GetInstance().tagQuery.Get( TagEnum.defender_tower_cavalry ) )
		{
			int lev = ec.GetStats().Get( TagEnum.defender_cavalry_level );
			// Keeps the highest cavalry level among the towers; it never drops below the starting
			// value of 1 set by Reset.
			if( lev > m_forestDefendersLevel )
			{
				m_forestDefendersLevel = lev;
			}
		}
	}
}
