/*
 * Routes entity events and queries from the EntityController to whichever optional helper
 * components it holds, with each helper field checked for null before use. Queries such as level
 * checks, citizen counts and wonder stages return false or 0 when the relevant helper is absent.
 * OnPreAddedToSimulation sets building health from the stats, OnAddedToSimulation adds to the
 * per-type count, sets InSimulation and notifies helpers, and OnRemovedFromSimulation reverses the
 * count and the flag. OnMoveStart, OnMoving and OnMoveComplete bracket a drag, clearing and then
 * restoring InSimulation. OnCompletePurchase applies a bought resource, collectible or deal, or
 * else places the entity, starts its upgrade or wonder construction, and finishes placement
 * through OnMoveComplete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class EntityController : MonoBehaviour
{
	/**
	* @brief Loads a partial snapshot of this entity from a map object
	* @param Json object holding the entity's component data
	*/
	public void LoadPersistenceData(object jsonEntity)
	{
		// A null snapshot returns at once and leaves the entity unchanged.
		if(jsonEntity == null)
			return;
		
		Dictionary<string, object> json = jsonEntity as Dictionary<string, object>;
		// Expects a "components" array of dictionaries, each holding a "componentType" string and
		// a "data" payload for that component.
		Dictionary<string,object>[] componentData = json["components"] as Dictionary<string, object>[];
		foreach(Dictionary<string, object> component in componentData)
		{
			// Only IsoBody and EntityController entries are loaded; any other component type is
			// skipped without error.
			switch((string)component["componentType"])
			{
			case "IsoBody":
				isobody.LoadObject(component["data"]);
				break;
			case "EntityController":
				LoadObject( component["data"]);
				break;
			}
		}
	}
	
	public void LoadStatsHelper(object obj)
	{
		// Stats are loaded only from a non-empty dictionary; any other value leaves m_stats
		// holding its current values.
		if(obj is Dictionary<string, object>  && (obj as Dictionary<string, object>).Count > 0)
			m_stats.LoadObject(obj);
	}
	
	public void LoadUpgradeHelper( object  obj)
	{
		// Upgrade data is applied only when the dictionary has entries and this entity has an
		// upgrade helper.
		if ((obj as Dictionary<string, object>).Count > 0 && m_upgrade!=null)
			m_upgrade.LoadObject( obj );
	}
	
	public bool MaxLevelCheck(string recipeName)
	{
		// Entities without a trade helper answer false, so the recipe check fails instead of
		// throwing; the two checks below follow the same rule.
		if(m_trade == null)
			return false;
		else
			return m_trade.MaxLevelCheck(recipeName);;
	}
	
	public bool MercenaryCapCheck(string recipeName)
	{
		if(m_trade == null)
			return false;
		else
			return m_trade.MercenaryCapCheck(recipeName);
	}
	
	public bool MinLevelCheck(string recipeName)
	{
		if(m_trade == null)
			return false;
		else
			return m_trade.MinLevelCheck(recipeName);
	}
	
	public void MovePurchase( EntityController other)
	{
		if(null != m_multidrop)
		{
			m_multidrop.MovePurchase( other);
		}
	}
	
	public bool Moves()
	{
		// Any positive isobody speed marks the entity as mobile, so a zero-speed entity returns
		// false; OnRemovedFromSimulation uses the same speed test to decide whether to clear a
		// world tile.
		return isobody.speed > 0;
	}
	
	public void MoveSelection(Vector3 start, Vector3 end)
	{
		if(m_expandSelection != null)
			m_expandSelection.MoveSelection( start, end);
	}
	
	public void MoveSelectionBack()
	{
		if(m_expandSelection != null)
			m_expandSelection.MoveSelectionBack();
	}
	
	public void MoveTroopToFormation( EntityController troop, TroopCampHelper.MethodToFormation methodToFormation)
	{
		if(null != m_troopCamp)
		{
			m_troopCamp.MoveTroopToFormation( troop, methodToFormation);
		}
	}
	
	public int NumCitizens()
	{
		// Entities that are not citizen homes report 0 citizens.
		if(null != m_citizenHome)
		{
			return m_citizenHome.NumCitizens();
		}
		return 0;
	}
	
	public int NumCitizensConsumed()
	{
		// The first helper found in this order decides the result, so an entity with both an
		// upgrade and a wonder helper reports the upgrade's count; with none of them the result is
		// 0.
		if (null != m_upgrade)
			return m_upgrade.NumCitizensConsumed();
		
		if (null != m_debris)
			return m_debris.NumCitizensConsumed();

		if (null != m_expansion)
			return m_expansion.NumCitizensConsumed();

		if (null != m_goldMine)
			return m_goldMine.NumCitizensConsumed();
				
		if (null != m_goodyHut)
			return m_goodyHut.NumCitizensConsumed();
				
		if (null != m_goodyCamp)
			return m_goodyCamp.NumCitizensConsumed();
				
		if (null != m_huntable)
		{
			return m_huntable.NumCitizensConsumed();
		}
		
		if(null != m_wonder)
		{
			return m_wonder.NumCitizensConsumed();
		}
		
		if(null != m_gatherable)
		{
			return m_gatherable.NumCitizensConsumed();
		}
		
		return 0;
	}
	
	public int NumParticlesTracked( TagEnum particleName)
	{
		int numOfParticle = 0;
		// Counts every matching entry in the tracking list, so duplicates add up: a list of [a, b,
		// a] queried for a gives 2, and an empty list gives 0.
		for(int i = 0; i < m_particleEffectsTracking.Count; i++)
		{
			if( m_particleEffectsTracking[i] == particleName)
			{
				numOfParticle += 1;
			}
		}
		return numOfParticle;
	}
	
	public int NumStages()
	{
		// Non-wonders report 0 stages, and NumStagesComplete below does the same.
		if(m_wonder != null)
			return m_wonder.NumStages();
		else
			return 0;
	}
	
	public int NumStagesComplete()
	{
		if(m_wonder != null)
			return m_wonder.NumStagesComplete();
		else
			return 0;
	}
	
	public void OnAddedToSimulation()
	{
		// debugC takes the value of count before it is incremented, so when count is 5 this entity
		// gets 5 and count becomes 6.
		debugC = count; count++;
		
		// Pairs with RemoveCountByType in OnRemovedFromSimulation, so the per-type tally follows
		// each add and remove.
		AddCountByType( entityId);
		
		InSimulation = true;
		
		// isobody, m_tag and display are called with no null check and must be set; every helper
		// after them is optional and null-checked.
		isobody.OnAddedToSimulation();
		m_tag.OnAddedToSimulation();
		display.OnAddedToSimulation();
		
		if(null != m_upgrade)
		{
			m_upgrade.OnAddedToSimulation();
		}
		if(null != m_decoration)
		{
			m_decoration.OnAddedToSimulation();
		}
		if(null != m_fauna)
		{
			m_fauna.OnAddedToSimulation();
		}
		if(null != m_gate)
		{
			m_gate.OnAddedToSimulation();
		}
		if(null != m_wall)
		{
			m_wall.OnAddedToSimulation();
		}
		if(null != m_ageDisplay)
		{
			m_ageDisplay.OnAddedToSimulation();
		}
		if(null != m_wonder)
		{
			m_wonder.OnAddedToSimulation();
		}
		if(null != m_defenderFactory)
		{
			m_defenderFactory.OnAddedToSimulation();
		}
		if(null != m_building)
		{
			m_building.OnAddedToSimulation();
		}
		if(null != m_allianceGate)
		{
			m_allianceGate.OnAddedToSimulation();
		}
		if(null != m_road)
		{
			m_road.OnAddedToSimulation();
		}
		if(null != m_debris)
		{
			m_debris.OnAddedToSimulation();
		}
		if(null != m_garrisonedDefender)
		{
			m_garrisonedDefender.OnAddedToSimulation();
		}
		if(null != m_goldMine)
		{
			m_goldMine.OnAddedToSimulation();
		}
		if(null != m_goodyHut)
		{
			m_goodyHut.OnAddedToSimulation();
		}
		if(null != m_goodyCamp)
		{
			m_goodyCamp.OnAddedToSimulation();
		}
		if(null != m_huntable)
		{
			m_huntable.OnAddedToSimulation();
		}
		if(null != m_troop)
		{
			m_troop.OnAddedToSimulation();
		}
		if(null != m_gatherable)
		{
			m_gatherable.OnAddedToSimulation();
		}
		if(null != m_citizenHome)
		{
			m_citizenHome.OnAddedToSimulation();
		}
		if(null != m_replaceOnBuilt)
		{
			m_replaceOnBuilt.OnAddedToSimulation();
		}
		if(null != m_healthBar)
		{
			m_healthBar.OnAddedToSimulation();
		}
		if(null != m_ammoBar)
		{
			m_ammoBar.OnAddedToSimulation();
		}
		if(null != m_tollCollector)
		{
			m_tollCollector.OnAddedToSimulation();
		}
		if(null != m_rotatingShooter)
		{
			m_rotatingShooter.OnAddedToSimulation();
		}
		if(null != m_trap)
		{
			m_trap.OnAddedToSimulation();
		}
		if(null != m_freeMercenaries)
		{
			m_freeMercenaries.OnAddedToSimulation();
		}
		if(null != m_slow)
		{
			m_slow.OnAddedToSimulation();
		}
		if(null != m_cannon)
		{
			m_cannon.OnAddedToSimulation();
		}
		if(null != m_doDamageAoE)
		{
			m_doDamageAoE.OnAddedToSimulation();
		}
		if(null != m_boost)
		{
			m_boost.OnAddedToSimulation();
		}
		if(null != m_caravanLoot)
		{
			m_caravanLoot.OnAddedToSimulation();
		}
		if(null != m_troopCamp)
		{
			m_troopCamp.OnAddedToSimulation();
		}
		if(null != m_donatedTroopsMarker)
		{
			m_donatedTroopsMarker.OnAddedToSimulation();
		}
		if(null != m_mercenaryArmyMarker)
		{
			m_mercenaryArmyMarker.OnAddedToSimulation();
		}
		if(null != m_terraCottaArmyMarker)
		{
			m_terraCottaArmyMarker.OnAddedToSimulation();
		}
		if(null != m_summonArmyMarker)
		{
			m_summonArmyMarker.OnAddedToSimulation();
		}
		if(null != m_general)
		{
			m_general.OnAddedToSimulation();
		}
		if(null != m_spellMarker)
		{
			m_spellMarker.OnAddedToSimulation();
		}
		if(null != m_donatedDefenders)
		{
			m_donatedDefenders.OnAddedToSimulation();
		}
		if(null != m_heal)
		{
			m_heal.OnAddedToSimulation();
		}	
		if(null != m_leagueBoat)
		{
			m_leagueBoat.OnAddedToSimulation();
		}
		if(null != m_leagueDock)
		{
			m_leagueDock.OnAddedToSimulation();
		}	
		if(null != m_hiddenObject)
		{
			m_hiddenObject.OnAddedToSimulation();
		}		
		if(null != m_mongolGeneral)
		{
			m_mongolGeneral.OnAddedToSimulation();
		}				
		if(null != m_troopZone)
		{
			m_troopZone.OnAddedToSimulation();
		}	
		if(null != m_emissary)
		{
			m_emissary.OnAddedToSimulation();
		}			
		if(null != m_eventGeneralBuilding)
		{
			m_eventGeneralBuilding.OnAddedToSimulation();
		}
		if(null != m_eventPresentWorkshop)
		{
			m_eventPresentWorkshop.OnAddedToSimulation();
		}	
		if(null != m_eventSpellFactory)
		{
			m_eventSpellFactory.OnAddedToSimulation();
		}	
		if(null != m_activation)
		{
			m_activation.OnAddedToSimulation();
		}
		// Gold mines added while the game is in attack state get the market glow particle.
		if(entityId == TagEnum.gold_mine && Main.GetInstance().IsInAttackState())
		{
			PlayParticle(TagEnum.market_glow);
		}

		// Must be at the end because it depends on the building's level then!
		if (null != m_expansionDisplay) {
			m_expansionDisplay.OnAddedToSimulation();
		}
	}
	
	public void OnAttackModeInit()
	{
		// Only sets the flag; nothing in these methods clears it.
		attackMode = true;
	}
	
	public void OnCompletePurchase(bool fromStash = false, int numPreviouslyAdded = 0, bool savePlayerState = true, int numCoalesced = 0, bool specialDeal = false)
	{
		// Exactly one branch runs: a purchased resource, collectible or special deal is handed
		// over, and only the final branch places the entity into the simulation.
		if(m_purchasedResource != null)
		{
			//We're purchasing a static resource
			//This claims the resource and updates your inventory
			m_purchasedResource.GiveResource();
		}
		else if(m_purchasedCollectible != null)
		{
			m_purchasedCollectible.GiveCollectible();
		}
		else if (m_specialDeal != null)
		{
			m_specialDeal.OnCompletePurchase();
		}
		else
		{
			// Stash placements do not count toward the lifetime purchase stat; the stat tag is
			// built from the object name, so "farm" gives "purchase_farm".
			if(!fromStash)
				QuestMgr.AddLifetimeStat(Tag.GetTagFromString("purchase_"+name), 1);
			
			// Health is filled before AddToSimulation so the entity enters the simulation at full
			// health.
			FillHealth();
			
			Main.GetInstance().AddToSimulation(this);
			if(entityId == TagEnum.town_hall)
			{
				Main.GetInstance().GetServer().PlayerAgeAverageTime();
			}
			
			ReleaseGroupChildren();

			bool wonderUpgradeComplete = false;//if we're purchasing a wonder and we purchased it with the right number of builders, it's already 100% constructed.
			
			if(m_upgrade != null)
			{
				bool bPurchased;
				
				// want to automatically start a New Road Upgrade for all road tiles
				// in the case of a drag click build
				bPurchased = false;
				
				// An entity that has a road upgrade helper passes bPurchased as true into
				// StartUpgrade.
				if(null != m_roadUpgrade)
				{
					bPurchased = true;
				}
				
				/* Check for Rebate *** must be before start upgrade*/
				if (m_wall != null && IsRebateAvailable())
				{				
					// The last argument is true only for a non-stash purchase that is the last of
					// a coalesced batch: with numCoalesced 4, numPreviouslyAdded 3 gives 3 >= 3
					// and true, while 2 gives false.
					GiveRebate_Upgrade_SingleAndExpandedSelection(false, numPreviouslyAdded, ( !fromStash && numPreviouslyAdded >= (numCoalesced - 1) ));
				}
					
				// An upgrade time of 0.1 or less sets wonderUpgradeComplete, which makes the
				// wonder step below finish construction instead of starting it.
				if( GetUpgradeTime() <= 0.1f) // if the build/upgade is basically instant, then it just gets fixed right away on purchase
				{
					wonderUpgradeComplete = true;
				}
				
				// When the buffer manager reports a resource buff for this entity type, a
				// localized success message is posted with the buff's percent string appended.
				if(Singleton<BufferHelpManger>.Instance.isNeed(entityId, BufferType.resource))
				{
					string resourcebuffStr = Singleton<BufferHelpManger>.Instance.GetBufferPercentStr(entityId, BufferType.resource);
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buff_resource_success") + resourcebuffStr);
				}
	            
				// The second argument is false only for a road whose level is above 0; every
				// non-road, and any road at level 0, passes true.
				m_upgrade.StartUpgrade( fromStash,
					!m_tag.HasTag(TagEnum.road) || (0 == GetLevel()),
					numPreviouslyAdded, bPurchased, false,
					savePlayerState,
					false,
					numCoalesced,
					specialDeal );

				// Roads refresh their non-persistent stats after the upgrade starts, then, if a
				// rebate is available, mark the upgrade as road upgrading and give the rebate
				// using the same last-of-batch flag as above.
				if(m_road != null)
				{
					UpdateNonPersistentStats(true);
					if(IsRebateAvailable())
					{
						m_upgrade.isRoadUpgrading = true;
						GiveRebate_Upgrade_SingleAndExpandedSelection(false, numPreviouslyAdded, ( !fromStash && numPreviouslyAdded >= (numCoalesced - 1) ));
					}
				}
			}
			if(m_wonder != null)
			{
				if(wonderUpgradeComplete)
				{
					m_wonder.ReadyToFinishConstruction();
				}
				else
				{
					m_wonder.StartConstruction();
				}
			}
			if(m_toll != null)
			{
				m_toll.SetCreationTime();
			}
			if(m_multidrop != null)
			{
				m_multidrop.OnCompletePurchase( fromStash);
			}
			if(m_draggablePurchase != null)
			{
				m_draggablePurchase.OnCompletePurchase( fromStash);
			}
			if(m_boost != null)
			{
				m_boost.TryToApplyBoost();
			}
			// Placement is completed as a move completion with the road circuit hidden, messages
			// and sound on, and the caller's save flag passed through.
			OnMoveComplete(true, savePlayerState, true, true, TroopCampHelper.MethodToFormation.MOVE);
			display.SetMoveMode(false);
			display.OnMoveComplete();

			// show rails to all non-upgraded the first time you can purchase it. (single purchases only, so once you have one you can add more and not worry about it.)
			if (!RailsMgr.Instance.IsEnabled() )
			{
				// Each rails tutorial here starts only when rails are not already enabled and the
				// tag query finds none of that type; the quest window is closed if it is open so
				// it does not cover the tutorial.
				if( m_tag.HasTag( TagEnum.wonder) && Main.GetInstance().tagQuery.Get( TagEnum.wonder ).Count < 1 )
				{
					Unselect( false );
					RailsMgr.Instance.Go("wonderbase", true);
					if( WinMgr.GetInstance().questWin.gameObject.activeSelf == true )
						WinMgr.GetInstance().ToggleQuestWin();
				}
				
				if ( m_tag.HasTag( TagEnum.food_storage ) && Main.GetInstance().tagQuery.Get( TagEnum.food_storage ).Count < 1)
				{
					RailsMgr.Instance.Go("finish_for_free_granary_1", true);
					if( WinMgr.GetInstance().questWin.gameObject.activeSelf == true )
						WinMgr.GetInstance().ToggleQuestWin();
				}
				
				if ( m_tag.HasTag( TagEnum.market ) && Main.GetInstance().tagQuery.Get( TagEnum.market ).Count < 1)			
				{
					RailsMgr.Instance.Go("finish_for_free_market_1", true);
					if( WinMgr.GetInstance().questWin.gameObject.activeSelf == true )
						WinMgr.GetInstance().ToggleQuestWin();
				}
			}
		}
		
		// Items with no upgrade helper but with ramping costs are paid for here, with the level
		// taken as the count of existing entities of this type; with 2 existing, the cost for
		// level 3 is logged in analytics and then subtracted.
		if (m_upgrade == null && MarketItemConfig.HasRampingCosts(entityId))
		{
			int itemLevel = Main.GetInstance().tagQuery.Get(entityId).Count;
			// change ramping cost because it's instant purchase now
			DeltaConfig costItem = MarketItemConfig.GetRampingCost(entityId, itemLevel + 1);
			int moneyCount = pm.GetTotalStat(costItem.tag);
			int maxStat = pm.GetTotalMaxStat(costItem.tag);
			MarketItemConfig mic = MarketItemConfig.GetByName(entityId);
			// The analytics category is empty when the item has no market config.
			string cate = (mic == null ? string.Empty : mic.category);
			Analytics.Platform.SpendEvent("start", "building", cate, costItem.tag, costItem.GetAmount(), Tag.GetStringFromTag(entityId), GetLevel(), 1, moneyCount, maxStat, null);

			Main.GetInstance().pm.SimSubtract(costItem.tag, costItem.GetAmount());			
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(costItem.tag, costItem.GetAmount(), BgAnalysis.ChangeReason.BUY_BUILD);
		}
		
		// This check sits outside the purchase branches, so it runs for every path, stash
		// placements included, once the house count is exactly 6.
		if(Main.GetInstance().pm.GetAge() >= 9 && m_tag.HasTag(TagEnum.house) && Main.GetInstance().tagQuery.Get(TagEnum.house).Count == 6)
		{
			// Give the resources if the 6th house is built
			pm.SimAdd( TagEnum.STAT_STARTER_PACK_PURCHASED, 23);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd( TagEnum.STAT_STARTER_PACK_PURCHASED, 23, BgAnalysis.GETRESON.NONE);
		}
		
		// Rails is told of each purchase, whichever branch ran above.
		RailsMgr.Instance.OnPurchase(entityId, 1);
		// fruit tree has an instant 1 count even though its more of a plot of land, so we need a way to track that we placed it.
		if(entityId == TagEnum.fruit_tree)
		{
			QuestMgr.AddLifetimeStat( TagEnum.place_fruit_tree, 1);
		}

		// Every purchase flags the special deals for a refresh.
		SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
	}
	
	public void OnDeath()
	{
		StopParticle(TagEnum.NULL);
		
		// Building, troop and gate-control helpers receive OnDeath while the others receive
		// OnKilled; display is null-checked here, unlike in the other lifecycle methods.
		if(null != m_building)
			m_building.OnDeath();
		
		if(null != m_troop)
			m_troop.OnDeath();
		
		if(null != m_gateControlHelper)
			m_gateControlHelper.OnDeath();
		
		if(null != m_ammoBar)
			m_ammoBar.OnKilled();

		if(display != null)
			display.OnDeath();
		
		if(null != m_wall)
			m_wall.OnKilled();
		
		if(null != m_gate)
			m_gate.OnKilled();
		
		if(null != m_fauna)
			m_fauna.OnKilled();
		
		if(null != m_healthBar)
			m_healthBar.OnKilled();
		
		if(null != m_garrisonedDefender)
			m_garrisonedDefender.OnKilled();
		
		if(null != m_rotatingShooter)
			m_rotatingShooter.OnKilled();
		
		if(null != m_powerPlant)
			m_powerPlant.OnKilled();
		
		if(null != m_partisan)
			m_partisan.OnKilled();
	}
	
	public void OnDefenderDeath( EntityController defender)
	{
		// Defender deaths are forwarded only when this entity has a defender factory, and donated
		// troop deaths only when it has a town hall.
		if(null != m_defenderFactory)
			m_defenderFactory.OnDefenderDeath( defender);
	}
	
	public void OnDonatedTroopDeath( EntityController ec)
	{
		if(null != m_townHall)
		{
			m_townHall.OnDonatedTroopDeath( ec);
		}
	}
	
	public void OnEnterJobState()
	{
		if (null != m_huntable)
			m_huntable.OnEnterJobState();
	}
	
	public void OnInstantUpgrade()
	{
		if(m_nationSelecter != null)
		{
			m_nationSelecter.OnInstantUpgrade();
		}
	}
	
	public void OnMoveComplete(bool hideRoadCircuit = true, bool saveEntity = true, bool showMessages = true, bool playSFX = true, TroopCampHelper.MethodToFormation methodToFormation = TroopCampHelper.MethodToFormation.MOVE)
	{
		// The placement sound always uses the building tag, whatever the entity type.
		if(playSFX)
			AudioMgr.Play(TagEnum.building, AudioClipAction.Place);
		// Restores the flag that OnMoveStart cleared.
		InSimulation = true;
		ActionWinController.GetInstance().SetOnMove(false);
		
		// The overlay is shown again only if OnMoveStart hid it, and the flag is cleared so it is
		// shown once per move.
		if(m_reenableOverlay)
		{
			m_reenableOverlay = false;
			m_overlay.ShowForMovement();
		}
		
		isobody.OnMoveComplete();
		display.OnMoveComplete();
		if(m_multidrop != null)
		{
			m_multidrop.OnMoveComplete();
		}
		if(null != m_road)
		{
			m_road.OnMoveComplete( hideRoadCircuit, saveEntity, showMessages);
		}
		if(null != m_wall)
		{
			m_wall.OnMoveComplete( saveEntity);
		}
		if(null != m_gate)
		{
			m_gate.OnMoveComplete( saveEntity);
		}
		if(null != m_group)
		{
			m_group.OnMoveComplete();
		}
		// The generic building helper runs only for entities that are not roads, walls or gates,
		// since those have their own handlers; OnMoveStart applies the same rule.
		if(null != m_building && null == m_road && null == m_wall && null == m_gate)
		{
			m_building.OnMoveComplete( saveEntity, showMessages);
		}
		if(null != m_garrisonedDefender)
		{
			m_garrisonedDefender.OnMoveComplete();
		}
		if(null != m_eventGeneralBuilding)
		{
			m_eventGeneralBuilding.OnMoveComplete();
		}
		if(null != m_troopCamp)
		{
			m_troopCamp.OnMoveComplete( methodToFormation);
		}
		if(null != m_expandSelection)
		{
			m_expandSelection.OnMoveComplete( saveEntity);
		}
		if(null != m_caravan)
		{
			m_caravan.OnMoveComplete();
		}
		if(null != m_gatherable)
		{
			m_gatherable.OnMoveComplete( saveEntity);
		}
		if(null != m_goodyHut)
		{
			m_goodyHut.OnMoveComplete( saveEntity);
		}
		if(null != m_goldMine)
		{
			m_goldMine.OnMoveComplete( saveEntity);
		}
		if(null != m_boost)
		{
			m_boost.OnMoveComplete( saveEntity);
		}
		if(null != m_wonder)
		{
			m_wonder.OnMoveComplete( saveEntity);
		}
		
		// Pop up overlay for FTUE after player builds their 1st building
		if(HasTag(TagEnum.building) || HasTag(TagEnum.wall) || HasTag(TagEnum.gate_base))
		{
			// The map editor tutorial needs the scheduled flag, no league dock and age 3 or more;
			// clearing the flag makes it fire once, and it starts only when no rail is already
			// running.
			if(null == m_leagueDock && m_scheduleMapEditorFTUE && (Main.GetInstance().pm.GetAge() >= 3))	// dock doesn't count
			{
				m_scheduleMapEditorFTUE = false;
				if(!(RailsMgr.Instance.RailId != null))
					RailsMgr.Instance.Go("map_editor", true);
			}
		}
	}
	
	public void OnMoveStart(bool showRoadCircuit = true)
	{
		// The entity is out of the simulation while it is being dragged, until OnMoveComplete sets
		// the flag again.
		InSimulation = false;
		ActionWinController.GetInstance().SetOnMove(true);

		// Records whether the overlay was visible so that OnMoveComplete shows it again only in
		// that case.
		if( m_overlay.gameObject.activeSelf == true)
		{
			m_reenableOverlay = true;
			m_overlay.HideForMovement();
		}
		if(null != m_expandSelection)
		{
			m_expandSelection.OnMoveStart();
		}
		if(null != m_draggablePurchase)
		{
			m_draggablePurchase.OnMoveStart();
		}
		if(null != m_road)
		{
			m_road.OnMoveStart( showRoadCircuit);
		}
		if(null != m_wall)
		{
			m_wall.OnMoveStart();
		}
		if(null != m_gate)
		{
			m_gate.OnMoveStart();
		}
		if(null != m_building && null == m_road && null == m_wall && null == m_gate)
		{
			m_building.OnMoveStart();
		}
		if(null != m_gatherable)
		{
			m_gatherable.OnMoveStart();
		}
		if(null != m_group)
		{
			m_group.OnMoveStart();
		}
		if(null != m_garrisonedDefender)
		{
			m_garrisonedDefender.OnMoveStart();
		}
		if(null != m_eventGeneralBuilding)
		{
			m_eventGeneralBuilding.OnMoveStart();
		}
		if(null != m_troopCamp)
		{
			m_troopCamp.OnMoveStart();
		}
	}
	
	public void OnMoving(Vector3 endPosition)
	{
		display.OnMoving(endPosition);
		if(null != m_expandSelection)
		{
			m_expandSelection.OnMoving(endPosition);
		}
		if(null != m_draggablePurchase)
		{
			m_draggablePurchase.OnMoving(endPosition);
		}
		// Draggable placement receives positions only while it reports that it is enabled.
		if(null != m_draggablePlacement && m_draggablePlacement.IsEnabled())
		{
			m_draggablePlacement.OnMoving(endPosition);
		}
		if(null != m_testHelper)
		{
			m_testHelper.OnMoving(endPosition);
		}
		if(null != m_group)
		{
			m_group.OnMoving();
		}
	}
	
	public void OnNewWorldWakeup( PlayerModel pm)
	{
		if(null != m_townHall)
		{
			m_townHall.OnNewWorldWakeup();
		}
		if(null != m_expansionDisplay)
		{
			// Only the expansion display is given the player model; the other helpers wake with no
			// arguments.
			m_expansionDisplay.OnNewWorldWakeup( pm);
		}
		if(null != m_expansion)
		{
			m_expansion.OnNewWorldWakeup();
		}
		if(null != m_debris)
		{
			m_debris.OnNewWorldWakeup();
		}
		if(null != m_gatherable)
		{
			m_gatherable.OnNewWorldWakeup();
		}
		if(null != m_goldMine)
		{
			m_goldMine.OnNewWorldWakeup();
		}
		if(null != m_goodyCamp)
		{
			m_goodyCamp.OnNewWorldWakeup();
		}
		if(null != m_goodyHut)
		{
			m_goodyHut.OnNewWorldWakeup();
		}
		if(null != m_huntable)
		{
			m_huntable.OnNewWorldWakeup();
		}
		if (null != m_upgrade)
		{
			m_upgrade.OnNewWorldWakeup();
		}
		if (null != m_wonder)
		{
			m_wonder.OnNewWorldWakeup();
		}
		if(null != m_caravan)
		{
			m_caravan.OnNewWorldWakeup();
		}
		if(null != m_library)
		{
			m_library.OnNewWorldWakeup();
		}
		if(null != m_troopContainer)
		{
			m_troopContainer.OnNewWorldWakeup();
		}
		if(null != m_gate)
		{
			m_gate.OnNewWorldWakeup();
		}
		if(null != m_trap)
		{
			m_trap.OnNewWorldWakeup();
		}
		if(null != m_eventSpellFactory)
		{
			m_eventSpellFactory.OnNewWorldWakeup();
		}
	}
	
	public void OnObjectTap(EntityController ec)
	{
	}
	
	public void OnPreAddedToSimulation()
	{
		// Upgrade, cannon and area-damage helpers are prepared first, and then building health is
		// set from the current HEALTH stat, so loaded stats decide the starting health.
		if (null != m_upgrade)
		{
			m_upgrade.OnPreAddedToSimulation();
		}
		if(null != m_cannon)
		{
			m_cannon.OnPreAddedToSimulation();
		}
		if(null != m_doDamageAoE)
		{
			m_doDamageAoE.OnPreAddedToSimulation();
		}
		if(null != m_building)
		{
			m_building.SetHealth( m_stats.Get( TagEnum.HEALTH));
		}
	}
	
	public void OnRemovedFromSimulation()
	{
		RemoveCountByType( entityId);
		
		// Moving units are also removed from the world grid at the tile found from their current
		// position.
		if(isobody.speed > 0)
		{
			World w = Main.GetInstance().GetWorld();
			Vector3 pos = isobody.position;
			int tileX = w.GamePosToWorldPosX(pos);
			int tileY = w.GamePosToWorldPosY(pos);
			w.RemoveUnit(tileX, tileY, this);
		}
		
		InSimulation = false;
		
		isobody.OnRemovedFromSimulation();
		m_tag.OnRemovedFromSimulation();
		
		// A selected entity is deselected so input does not keep holding an entity that has left
		// the simulation.
		if(Main.GetInstance().GameInput.isSelected(this))
		{
			Main.GetInstance().GameInput.DoUnselect(false);
		}
		
		// The selection circle has no cached field in these methods, so it is found through
		// GetComponent and notified only when present.
		if(GetComponent<SelectedUnitCircle>() != null)
		{
			GetComponent<SelectedUnitCircle>().OnRemovedFromSimulation();
		}

		if(null != m_building)
		{
			m_building.OnRemovedFromSimulation();
		}
		if(null != m_troopContainer)
		{
			m_troopContainer.OnRemovedFromSimulation();
		}
		if(null != m_troop)
		{
			m_troop.OnRemovedFromSimulation();
		}
		if(null != m_group)
		{
			m_group.OnRemovedFromSimulation();
		}
		if(null != m_healthBar)
		{
			m_healthBar.OnRemovedFromSimulation();
		}
		if(null != m_ammoBar)
		{
			m_ammoBar.OnRemovedFromSimulation();
		}
		if(null != m_citizenHome)
		{
			m_citizenHome.OnRemovedFromSimulation();
		}
		if(null != m_garrisonedDefender)
		{
			m_garrisonedDefender.OnRemovedFromSimulation();
		}
		if(null != m_spellResearch)
		{
			m_spellResearch.OnRemovedFromSimulation();
		}
		if(null != m_gatherable)
		{
			m_gatherable.OnRemovedFromSimulation();
		}
		if(null != m_terraCottaCamp)
		{
			m_terraCottaCamp.OnRemovedFromSimulation();
		}
		if(null != m_spellMarker)
		{
			m_spellMarker.OnRemovedFromSimulation();
		}
		if(null != m_road)
		{
			m_road.OnRemovedFromSimulation();
		}
		if(null != m_freeMercenaries)
		{
			m_freeMercenaries.OnRemovedFromSimulation();
		}
		if(null != m_trap)
		{
			m_trap.OnRemovedFromSimulation();
		}
		if(null != m_slow)
		{
			m_slow.OnRemovedFromSimulation();
		}
		
		if(null != m_wonder)
		{
			m_wonder.OnRemovedFromSimulation();
		}
				
		if(m_eventBuilding != null)
		{
			m_eventBuilding.OnRemovedFromSimulation();
		}
		
		if(null != m_eventGeneralBuilding)
		{
			m_eventGeneralBuilding.OnRemovedFromSimulation();
		}
	}	
}
