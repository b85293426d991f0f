/*
 * Answers questions about an entity by finding which of its optional component fields is set and
 * passing the call to the first match in a fixed order. When no matching component is present,
 * each getter falls back to a neutral value: 0, 1, 100, null, an empty collection, string.Empty or
 * TagEnum.NULL. The order of branches decides which component answers for an entity that carries
 * several, so reordering a chain changes results. Getters that read display, m_stats, m_maxStats,
 * m_selectedInfo, m_powerPlant, pm or c directly need those assigned before they are called.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class EntityController : MonoBehaviour
{
	/// <summary>
	/// Production queues count only while the entity is not upgrading, and research counts only
	/// while IsResearching is true, so an upgrading troop factory falls through to the upgrade
	/// timer. For example, a troop factory with m_upgrade set, no m_eventBuilding and no research
	/// or spell components returns m_upgrade.GetJobTimeLeft() during its upgrade.
	/// </summary>
	public double GetJobTimeLeft()
	{
		if ( m_troopFactory != null && !IsUpgrading() )
		{
			return m_troopFactory.GetRemainingTimeInQueuesTilCapacity();
		}	
		else if ( m_armory != null && IsResearching() )
		{
			return m_armory.GetResearchTimeLeft();
		}
		else if ( m_spellResearch != null && IsResearching() )
		{
			return m_spellResearch.GetResearchTimeLeft();
		}
		else if ( m_spellFactory != null && !IsUpgrading() )
		{
			return m_spellFactory.GetRemainingTimeInQueuesTilCapacity();
		}
		else if ( m_library != null && !IsUpgrading() )
		{
			return m_library.GetResearchTimeLeft();
		}
        else if (m_eventSpellFactory != null)
        {
            return m_eventSpellFactory.GetRegenTimeLeft();
        }
		else if ( m_upgrade != null && m_eventBuilding == null )
		{
			return m_upgrade.GetJobTimeLeft();
		}
		else if ( m_debris != null )
		{
			return m_debris.GetJobTimeLeft();
		}
		else if ( m_expansion != null )
		{
			return m_expansion.GetJobTimeLeft();
		}
		else if ( m_goldMine != null )
		{
			return m_goldMine.GetJobTimeLeft();
		}
		else if ( m_goodyHut != null )
		{
			return m_goodyHut.GetJobTimeLeft();
		}
		else if ( m_goodyCamp != null )
		{
			return m_goodyCamp.GetJobTimeLeft();
		}
		else if ( m_huntable != null )
		{
			return m_huntable.GetJobTimeLeft();
		}
		else if ( m_wonder != null )
		{
			return m_wonder.GetJobTimeLeft();
		}
		else if ( m_gatherable != null )
		{
			return m_gatherable.GetJobTimeLeft();
		}
		else if ( m_citizen != null && m_citizen.Target != null )
		{
			return m_citizen.Target.GetJobTimeLeft();
		}

		// Zero, widened to double, means no timed job was found.
		return 0.0f;
	}

	/// <summary>
	/// Gives the full duration to set against GetJobTimeLeft. The branch order differs from that
	/// method, so for an idle troop factory with m_upgrade set, this returns the upgrade time while
	/// the time-left figure comes from the queue. The rampingOffset argument reaches only the
	/// expansion branch.
	/// </summary>
	public double GetJobTimeTotal( int rampingOffset = 0 )
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetUpgradeTime();
		}
		else if ( m_expansion != null )
		{
			return m_expansion.GetRampingTime( rampingOffset );
		}
		else if ( m_goldMine != null )
		{
			return m_goldMine.GetCollectTime();
		}
		else if ( m_goodyHut != null )
		{
			return m_goodyHut.GetCollectTime();
		}
		else if ( m_goodyCamp != null )
		{
			return m_goodyCamp.GetCollectTime();
		}
		else if ( m_huntable != null )
		{
			return m_huntable.GetTotalHuntTime();
		}
		else if ( m_wonder != null )
		{
			return m_wonder.GetWorkTime();
		}

		// The fallback is 1 rather than 0, so a ratio of GetJobTimeLeft (0 by default) to this
		// value comes out as 0 and does not divide by zero.
		return 1f;
	}

	/// <summary>
	/// Uses nearly the same order as GetJobTimeTotal, with debris and gatherables added, and
	/// returns an empty string when no job component exists.
	/// </summary>
	public string GetJobType()
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetJobType();
		}
		else if ( m_debris != null )
		{
			return m_debris.GetJobType();
		}
		else if ( m_expansion != null )
		{
			return m_expansion.GetJobType();
		}
		else if ( m_goldMine != null )
		{
			return m_goldMine.GetJobType();
		}
		else if ( m_goodyHut != null )
		{
			return m_goodyHut.GetJobType();
		}
		else if ( m_goodyCamp != null )
		{
			return m_goodyCamp.GetJobType();
		}
		else if ( m_huntable != null )
		{
			return m_huntable.GetJobType();
		}
		else if ( m_wonder != null )
		{
			return m_wonder.GetJobType();
		}
		else if ( m_gatherable != null )
		{
			return m_gatherable.GetJobType();
		}

		return string.Empty;
	}

	public TagEnum GetLastDisplayStateAction()
	{
		return display.GetLastAction();
	}

	public double GetLastSpeedupRequestTime()
	{
		if ( m_tend != null )
		{
			return m_tend.GetLastSpeedupRequestTime();
		}
		
		return 0;
	}
	
	public int GetLevel()
	{
		// Tower troops take priority over every component, and citizens report their age as their
		// level.
		if ( IsTowerTroop() )
		{
			return m_towerTroopLevel;
		}
		else if ( m_citizen != null )
		{
			return GetAge();
		}
		else if ( m_upgrade != null )
		{
			// A caravan still at upgrade level 0 is shown as level 1.
			if ( m_caravan != null && m_upgrade.level == 0 )
			{
				return 1;
			}
			
			int level = m_upgrade.level;
			// A road whose stored level is above its maximum is clamped to GetMaxLevel. As a side
			// effect, Util.WaitSeconds is asked to hide the action window after 10. This is queued
			// again on every such read, not once.
			if ( entityId == TagEnum.road && level > GetMaxLevel() )
			{
				Util.WaitSeconds( 10, () =>
				{
					ActionWinController.GetInstance().HideActionWin();
				} );
	
				return GetMaxLevel();
			}

			return level;
		}
		else if ( m_troop != null )
		{
			// Mercenaries report level 1 whatever their troop level is.
			if ( IsMercenary() )
			{
				return 1;
			}
			
			return m_troop.level;
		}
		else if ( m_emissary != null || m_emissaryGuard != null )
		{
			// Emissaries and their guards have two levels: age 1 or 2 gives 1, and age 3 or more
			// gives 2.
			if ( GetAge() <= 2 )
			{
				return 1;
			}
			else
			{
				return 2;
			}
		}
		else if ( m_leagueBoat != null )
		{
			// League ids are zero-based here, so league id 0 gives level 1 and id 4 gives level 5.
			return Main.GetInstance().pm.GetLeague().id + 1;
		}

		return 0;
	}

	public int GetStage()
	{
		if ( m_troop != null )
		{
			return m_troop.stage;
		}
		
		return 0;
	}

	/// <summary>
	/// Returns null, not an empty list, for entities without a troop, so callers must check for
	/// null.
	/// </summary>
	public List<Equipment> GetEquipMents()
	{
		if ( m_troop != null )
		{
			return m_troop.Equipments;
		}
		
		return null;
	}

	public List<KeyValuePair<TagEnum, int>> GetLevelCapIncreases( int level )
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetLevelCapIncreases( level );
		}
		
		// Gives a new empty list each call, so callers can iterate without a null check.
		return new List<KeyValuePair<TagEnum, int>>();
	}
	
	public List<EntityController> GetLowestEntitiesInSelection()
	{
		if ( m_expandSelection != null )
		{
			return m_expandSelection.GetLowestEntitiesInSelection();
		}
		// Returns null, unlike the level getter below, which falls back to 0.
		return null;
	}

	public int GetLowestLevelInSelection()
	{
		if ( m_expandSelection != null )
		{
			return m_expandSelection.GetLowestLevelInSelection();
		}
		return 0;
	}

	/// <summary>
	/// Buildings are checked before troops, then huntables, goody huts and caravan loot; 0 means
	/// the entity has no health.
	/// </summary>
	public float GetMaxHealth()
	{
		if ( m_building != null )
		{
			return m_building.GetMaxHealth();
		}
		else if ( m_troop != null )
		{
			return m_troop.GetMaxHealth();
		}
		else if ( m_huntable != null )
		{
			return m_huntable.GetMaxHealth();
		}
		else if ( m_goodyHut != null )
		{
			return m_goodyHut.GetMaxHealth();
		}
		else if( m_caravanLoot != null )
		{
			return m_caravanLoot.GetMaxHealth();
		}
		return 0;
	}

	public int GetMaxLevel()
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetMaxLevel();
		}
		// Returns 0 when there is no upgrade component, while GetMaxUpgradeLevel returns 100 in
		// the same case.
		return 0;	
	}

	public int GetMaxLevelAmount( TagEnum attribName )
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetMaxLevelAmount( attribName );
		}
		return 0;
	}

	public int GetMaxResource( TagEnum type )
	{
		return m_maxStats.Get( type );
	}
	
	public StatsHelper2 GetMaxStats()
	{
		return m_maxStats;
	}

	public int GetMaxUpgradeLevel()
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetMaxUpgradeLevel();
		}
		// Entities that cannot upgrade report a cap of 100 instead of 0.
		return 100;
	}

	public int GetMercenaryCap()
	{
		return pm.GetTotalStat( TagEnum.MERCENARIES );
	}

	public TagEnum GetMercenaryName( string recipeName )
	{
		if ( m_trade != null )
		{
			return m_trade.GetMercenaryName( recipeName );
		}
		
		return TagEnum.NULL;
	}

	public RecipeConfig GetMercenaryRecipe( TagEnum key )
	{
		if ( m_trade != null )
		{
			return m_trade.GetMercenaryRecipe( key );
		}
		
		return null;
	}

	/// <summary>
	/// Trade recipes are preferred over shipments, and null comes back when the entity has neither.
	/// </summary>
	public List<KeyValuePair<TagEnum,int>> GetMissingComponents( string recipe )
	{
		if ( m_trade != null )
		{
			return m_trade.GetMissingComponents( recipe );
		}
		else if( m_shipment != null )
		{
			return m_shipment.GetMissingComponents( recipe );
		}

		return null;
	}

	public TagEnum GetNation()
	{
		// While the override flag is set, the stored override nation wins over the owner's nation.
		if ( m_isNationOverriden )
		{
			return m_nationOverride;
		}

		return pm.GetNation();
	}

	public List<KeyValuePair<TagEnum, int>> GetNewTroops( int level )
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetNewTroops( level );
		}
		
		return new List<KeyValuePair<TagEnum, int>>();
	}
	
	public Vector3 GetNextAnchorPositionForDraggable()
	{
		if ( m_draggablePurchase != null )
		{
			return m_draggablePurchase.GetNextAnchorPosition();
		}
		
		return Vector3.zero;
	}

	public double GetNextClearTime()
	{
		if ( m_expansion != null )
		{
			return m_expansion.GetNextClearTime();
		}
		
		return 0;
	}

	public int GetNextLevelAmount( TagEnum attribName )
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetNextLevelAmount( attribName );
		}
		return 0;
	}

	public int GetAllLevelAmount( TagEnum attribName, int level )
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetAllLevelAmount( attribName, level );
		}
		return 0;
	}

	public List<InfoBarData> GetNextLevelDataList()
	{
		return m_selectedInfo.GetNextLevelDataList();
	}

	public int GetNumExpansionsBeingCleared()
	{
		if ( m_expansion != null )
		{
			return m_expansion.GetNumExpansionsBeingCleared();
		}
		return 0;
	}

	public int GetNumRequiredCitizens()
	{
		return c.GetNumRequiredCitizens();
	}

	public int GetNumTends()
	{
		if ( m_tend != null )
		{
			return m_tend.GetNumTends();
		}
		return 0;
	}

	public int GetOilAvailable()
	{
		return GetResourceAvailable( TagEnum.OIL );
	}

	/// <summary>
	/// Reads the same m_stats value as GetOilAvailable and does not go through any container
	/// component.
	/// </summary>
	public int GetOilAvailableInContainer()
	{
		return GetOilAvailable();
	}

	public int GetOilAvailableInGenerator()
	{
		// A harvester counts as an oil source when its resource type is either OIL or oil_mine;
		// any other type gives 0.
		if ( m_harvest != null && (m_harvest.GetHarvestResourceType() == TagEnum.OIL || m_harvest.GetHarvestResourceType() == TagEnum.oil_mine) )
		{
			return m_harvest.GetHarvestResourceAvailable();
		}
		return 0;
	}

	public int GetOilCapacity()
	{
		if ( m_vault != null )
		{
			return m_vault.GetOilCapacity();
		}
		
		return 0;
	}
	
	public LocalNotification GetOilWellCapNotification()
	{
		// Returns a notification only when the harvester reports it has one; otherwise null.
		if ( m_harvest != null && m_harvest.HasLocalNotification() ) 
		{
			return m_harvest.GetOilWellCapNotification();
		} 
		
		return null;
	}

	public Overlay GetOverlayComponent()
	{
		return m_overlay;
	}

	public PlayerID GetOwnerPlayerId()
	{
		return pm.id;
	}
	
	public int GetPercentFull( TagEnum type )
	{
		// Multiplying by 100L makes the arithmetic long, so 100 times a large stat cannot overflow
		// int before the division. Integer division truncates: 250 of 1000 gives 25, and 999 of
		// 1000 gives 99. The maximum must be nonzero, because long division by zero throws.
		return (int)( 100L * m_stats.Get( type ) / GetMaxResource( type ) );
	}

	public int GetPotentialOilCapacity()
	{
		if ( m_vault != null )
		{
			return m_vault.GetPotentialOilCapacity();
		}
		
		return 0;
	}

	public int GetPowerPlantBaseEffect( TagEnum key, TagEnum effect = default(TagEnum) )
	{
		// m_powerPlant is used without a null check, so this holds only for power plants. The
		// effect argument defaults to TagEnum's zero value.
		return m_powerPlant.GetBaseAmount( key, effect );
	}
	
	public int GetPowerPlantBoostedEffect( TagEnum key, TagEnum effect = default(TagEnum) )
	{
		return m_powerPlant.GetBoostedAmount( key, effect );
	}

	public TagEnum GetPreferredTarget()
	{
		if ( m_troop != null )
		{
			return m_troop.GetPreferredTarget();
		}
		
		return TagEnum.NULL;
	}

	public HashSet<Vector3> GetPreviouslyPurchasedThisUpdate()
	{
		if ( m_draggablePurchase != null )
		{
			return m_draggablePurchase.GetPreviouslyPurchasedThisUpdate();
		}
		
		// Gives a new empty set when the entity is not a draggable purchase.
		return new HashSet<Vector3>();
	}
		
	public List<KeyValuePair<TagEnum, int>> GetQuantityIncreases( int level )
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetQuantityIncreases( level );
		}

		return new List<KeyValuePair<TagEnum, int>>();
	}

	public int GetQueueCapacity()
	{
		// Troop factories are checked before spell factories in each queue getter here, so an
		// entity with both reports its troop queue.
		if ( m_troopFactory != null )
		{
			return m_troopFactory.GetQueueCapacity();
		}
		else if ( m_spellFactory != null )
		{
			return m_spellFactory.GetQueueCapacity();
		}
		
		return 0;
	}

	public int GetQueuedMercenaryCount()
	{
		if ( m_trade != null )
		{
			return m_trade.GetQueuedMercenaryCount();
		}
		
		return 0;	
	}

	public double GetQueueTime()
	{
		if ( m_troopFactory != null )
		{
			return m_troopFactory.QueueTime;
		}
		else if ( m_spellFactory != null )
		{
			return m_spellFactory.QueueTime;
		}
		
		return 0;
	}

	public float GetQuickMarchBonus()
	{
		if ( m_troop != null )
		{
			return m_troop.GetQuickMarchBonus();
		}
		
		return 0;
	}
	
	public int GetRampingCostAmount()
	{
		if ( m_expansion != null )
		{
			return m_expansion.GetRampingCostAmount();
		}
		return 0;
	}

	public TagEnum GetRampingCostType()
	{
		if ( m_expansion != null )
		{
			return m_expansion.GetRampingCostType();
		}
		return TagEnum.NULL;
	}

	public float GetRange()
	{
		// The first set component supplies the range. Troops come late in the chain and use their
		// attackRadius field, so a troop that also carries an AoE, general or heal component
		// reports that component's range. Returns 0 when nothing has a range.
		if ( m_doDamageAoE != null )
		{
			return m_doDamageAoE.GetRange();
		}
		else if ( m_defenderFactory != null )
		{
			return m_defenderFactory.GetRange();
		}
		else if ( m_general != null )
		{
			return m_general.GetRange();
		}
		else if ( m_cannon != null )
		{
			return m_cannon.GetRange();
		}
		else if ( m_boost != null )
		{
			return m_boost.GetRange();
		}
		else if ( m_trap != null )
		{
			return m_trap.GetRange();
		}
		else if ( m_slow != null )
		{
			return m_slow.GetRange();
		}
		else if ( m_wonder != null )
		{
			return m_wonder.GetRange();
		}
		else if ( m_spellMarker != null )
		{
			return m_spellMarker.GetRange();
		}
		else if ( m_donatedDefenders != null )
		{
			return m_donatedDefenders.GetRange();
		}
		else if ( m_heal != null )
		{
			return m_heal.GetRange();
		}
		else if ( m_mongolGeneral != null )
		{
			return m_mongolGeneral.GetRange();
		}
		else if ( m_powerPlant != null )
		{
			return m_powerPlant.GetRange();
		}
		else if ( m_troop != null )
		{
			return m_troop.attackRadius;
		}
		else if ( m_eventGeneralBuilding != null )
		{
			return m_eventGeneralBuilding.GetRange();
		}

		return 0.0f;
	}

	public int GetRearmCost()
	{
		if ( m_trap != null )
		{
			return m_trap.GetRearmCost();
		}

		return 0;
	}
	
	public TagEnum GetRearmKey()
	{
		if ( m_trap != null )
		{
			return m_trap.GetRearmKey();
		}
		
		return TagEnum.NULL;
	}

	public RecipeConfig GetRecipe( string name )
	{
		if ( m_trade != null )
		{
			return m_trade.GetRecipe( name );
		}
		
		return null;
	}

	public int GetRecipeCrownCost( string recipeName )
	{
		if ( m_trade != null )
		{
			return m_trade.GetRecipeCrownCost( recipeName );
		}
		
		return 0;
	}

	public string GetRecipeDisplayName( string recipeName )
	{
		if ( m_trade != null )
		{
			return m_trade.GetRecipeDisplayName( recipeName );
		}
		else if( m_shipment != null )
		{
			return m_shipment.GetRecipeDisplayName( recipeName );
		}
		
		return string.Empty;
	}

	public TagEnum GetRecipeOutput( string recipeName )
	{
		if ( m_trade != null )
		{
			return m_trade.GetRecipeOutput( recipeName );
		}
		
		return TagEnum.NULL;
	}

	public List<RecipeConfig> GetRecipes()
	{
		if ( m_trade != null )
		{
			return m_trade.GetRecipes();
		}
		
		return null;
	}

	public List<string> GetRecipeUnlocks( int level )
	{
		if ( m_trade != null )
		{
			return m_trade.GetRecipeUnlocks( level );
		}
		
		return new List<string>();
	}

	/// <summary>
	/// With no upgrade, expansion or wonder, the result is a default pair with TagEnum's zero key
	/// and amount 0.
	/// </summary>
	public KeyValuePair<TagEnum, int> GetRefund()
	{
		if ( m_upgrade != null )
		{
			return m_upgrade.GetRefund();
		}
		else if ( m_expansion != null )
		{
			return m_expansion.GetRefund();
		}
		else if ( m_wonder != null )
		{
			return m_wonder.GetRefund();
		}
		
		return new KeyValuePair<TagEnum,int>();
	}

	public double GetRemainingTimeInQueue()
	{
		if ( m_troopFactory != null )
		{
			return m_troopFactory.RemainingTimeInQueue;
		}
		else if ( m_spellFactory != null )
		{
			return m_spellFactory.RemainingTimeInQueue;
		}
		
		return 0;
	}

	public double GetRemainingTimeInQueues()
	{
		if ( m_troopFactory != null )
		{
			return m_troopFactory.GetRemainingTimeInQueues();
		}
		else if ( m_spellFactory != null )
		{
			return m_spellFactory.GetRemainingTimeInQueues();
		}
		
		return 0;
	}

	public double GetRemainingTimeInQueuesTilCapacity()
	{
		if ( m_troopFactory != null )
		{
			return m_troopFactory.GetRemainingTimeInQueuesTilCapacity();
		}
		else if ( m_spellFactory != null )
		{
			return m_spellFactory.GetRemainingTimeInQueuesTilCapacity();
		}
		
		return 0;
	}

	public int GetResearchBuyThroughCost()
	{
		if ( m_spellResearch != null )
		{
			return m_spellResearch.GetResearchBuyThroughCost();
		}
		
		return 0;
	}

	public double GetResearchTime()
	{
		if ( m_armory != null )
		{
			return m_armory.GetResearchTime();
		}
		else if ( m_spellResearch != null )
		{
			return m_spellResearch.GetResearchTime();
		}
		
		return 0;
	}
	
	/// <summary>
	/// Checks the armory, then the library, then spell research. This differs from GetJobTimeLeft,
	/// where spell research comes before the library and has no IsResearching condition.
	/// </summary>
	public float GetResearchTimeLeft()
	{
		if ( m_armory != null )
		{
			return m_armory.GetResearchTimeLeft();
		}
		else if ( m_library != null )
		{
			return m_library.GetResearchTimeLeft();
		}
		else if ( m_spellResearch != null )
		{
			return m_spellResearch.GetResearchTimeLeft();
		}
		
		return 0;
	}

	public int GetResourceAmount()
	{
		return c.GetResourceAmount();
	}

	public int GetResourceAvailable( TagEnum type )
	{
		// Reads the current stat directly. A type never stored reads as whatever m_stats.Get gives
		// for it.
		return m_stats.Get( type );
	}

	public List<TagEnum> GetResourceTypes()
	{
		if ( m_resourceContainer != null )
		{
			return m_resourceContainer.GetResourceTypes();
		}
		
		return new List<TagEnum>();
	}

	/// <summary>
	/// Covers five reward sources, but GetRewardType covers only gold mines and goody huts, so a
	/// huntable, gatherable or goody camp reports an amount with type NULL.
	/// </summary>
	public int GetRewardAmount()
	{
		if ( m_goldMine != null )
		{
			return m_goldMine.GetRewardAmount();
		}
		else if ( m_goodyHut != null )
		{
			return m_goodyHut.GetRewardAmount();
		}
		else if ( m_huntable != null )
		{
			return m_huntable.GetRewardAmount();
		}
		else if ( m_gatherable != null )
		{
			return m_gatherable.GetRewardAmount();
		}
		else if ( m_goodyCamp != null )
		{
			return m_goodyCamp.GetRewardAmount();
		}
		
		return 0;
	}

	public TagEnum GetRewardType()
	{
		if ( m_goldMine != null )
		{
			return m_goldMine.GetRewardType();
		}
		else if ( m_goodyHut != null )
		{
			return m_goodyHut.GetRewardType();
		}
		
		return TagEnum.NULL;
	}

	public float GetRoadBuffModePlaybackPosition()
	{
		// Returns 0 for anything that is not a gatherable.
		if ( m_gatherable != null )
		{
			return m_gatherable.GetRoadBuffModePlaybackPosition();
		}
		
		return 0f;
	}
}
