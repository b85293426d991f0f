/*
 * Answers per-entity queries for a game object assembled from optional helper components. Every
 * getter first checks its matching __Hitfix0_ delegate field; when that field is set, the getter
 * returns the delegate's result and skips all other logic. Otherwise the getter walks a fixed
 * priority list of m_* component fields and forwards to the first non-null one. If none is
 * present, it returns a neutral default such as 0, 0.0, null, TagEnum.NULL or an empty string. A
 * few getters read isobody, c or m_selectedInfo without a null check, and some derive values:
 * health clamping, ramping road cost, job-site bounds and the debug tooltip.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class EntityController : MonoBehaviour
{
	/// <summary>
	/// The isobody fallback has no null check, so isobody must be assigned whenever the
	/// __Hitfix0_GetAttackBounds delegate is unset.
	/// </summary>
	public Bounds GetAttackBounds()
	{
		return ((__Hitfix0_GetAttackBounds == null) ? isobody.GetAttackBounds() : __Hitfix0_GetAttackBounds.Invoke(this));
	}

	/// <summary>
	/// The target argument reaches only the override delegate. The m_troop fallback ignores it,
	/// unlike GetCommandoAttackRadius, which forwards the target. Non-troop entities report a
	/// radius of 0.
	/// </summary>
	public float GetAttackRadius(EntityController target = null)
	{
		if (__Hitfix0_GetAttackRadius != null)
		{
			return __Hitfix0_GetAttackRadius.Invoke(this, target);
		}
		if (!(m_troop == null))
		{
			return m_troop.GetAttackRadius();
		}
		return 0f;
	}

	/// <summary>
	/// The priority order is harvest, then resource container, then caravan loot. Inside the
	/// harvest branch, m_caravan wins when it is also present. An entity with m_caravan but no
	/// m_harvest never reaches the caravan and returns 0 unless a later component matches.
	/// </summary>
	public int GetAvailableBattleResources(TagEnum type)
	{
		if (__Hitfix0_GetAvailableBattleResources != null)
		{
			return __Hitfix0_GetAvailableBattleResources.Invoke(this, type);
		}
		if (m_harvest != null)
		{
			if (m_caravan != null)
			{
				return m_caravan.GetAvailableBattleResources(type);
			}
			return m_harvest.GetAvailableBattleResources(type);
		}
		if (m_resourceContainer != null)
		{
			return m_resourceContainer.GetAvailableBattleResources(type);
		}
		if (m_caravanLoot != null)
		{
			return m_caravanLoot.GetAvailableBattleResources(type);
		}
		return 0;
	}

	/// <summary>
	/// Road loot is queried separately from building loot, so an entity without m_roadLoot reports
	/// 0 here even if GetAvailableBattleResources finds stock.
	/// </summary>
	public int GetAvailableBattleRoadResources(TagEnum type)
	{
		if (__Hitfix0_GetAvailableBattleRoadResources != null)
		{
			return __Hitfix0_GetAvailableBattleRoadResources.Invoke(this, type);
		}
		if (m_roadLoot != null)
		{
			return m_roadLoot.GetAvailableBattleResources(type);
		}
		return 0;
	}

	public float GetBaseResearchTime()
	{
		if (__Hitfix0_GetBaseResearchTime != null)
		{
			return __Hitfix0_GetBaseResearchTime.Invoke(this);
		}
		if (m_library != null)
		{
			// The library's value is cast to float, so callers always receive a float regardless
			// of the library's return type.
			return (float)m_library.GetBaseResearchTime();
		}
		return 0f;
	}

	public int GetBattleFill()
	{
		if (__Hitfix0_GetBattleFill != null)
		{
			return __Hitfix0_GetBattleFill.Invoke(this);
		}
		if (m_activation != null)
		{
			return m_activation.GetBattleFill();
		}
		return 0;
	}

	/// <summary>
	/// The effect argument is passed only to the override delegate. The boost component takes
	/// precedence over the wonder when both exist, and both are queried by key alone.
	/// </summary>
	public int GetBoostAmount(TagEnum key, TagEnum effect = TagEnum.NULL)
	{
		if (__Hitfix0_GetBoostAmount != null)
		{
			return __Hitfix0_GetBoostAmount.Invoke(this, key, effect);
		}
		if (m_boost != null)
		{
			return m_boost.GetBoostAmount(key);
		}
		if (m_wonder != null)
		{
			return m_wonder.GetBoostAmount(key);
		}
		return 0;
	}

	public double GetBoostTimeRemaining()
	{
		if (__Hitfix0_GetBoostTimeRemaining != null)
		{
			return __Hitfix0_GetBoostTimeRemaining.Invoke(this);
		}
		if (m_boost != null)
		{
			return m_boost.GetBoostTimeRemaining();
		}
		return 0.0;
	}

	public TagEnum GetBoostType()
	{
		if (__Hitfix0_GetBoostType != null)
		{
			return __Hitfix0_GetBoostType.Invoke(this);
		}
		if (m_boost != null)
		{
			return m_boost.GetBoostType();
		}
		return TagEnum.NULL;
	}

	public Bounds GetBounds()
	{
		// Same pattern as GetAttackBounds, so isobody must be non-null on the fallback path.
		return ((__Hitfix0_GetBounds == null) ? isobody.GetBounds() : __Hitfix0_GetBounds.Invoke(this));
	}

	public TagEnum GetBuildingType()
	{
		if (__Hitfix0_GetBuildingType != null)
		{
			return __Hitfix0_GetBuildingType.Invoke(this);
		}
		if (m_purchasedResource != null)
		{
			return m_purchasedResource.GetBuildingType();
		}
		return TagEnum.NULL;
	}

	public float GetBuildTime()
	{
		// The config object c is dereferenced directly, so it must be assigned before this is
		// called.
		return (__Hitfix0_GetBuildTime == null) ? c.GetBuildTime() : __Hitfix0_GetBuildTime.Invoke(this);
	}

	/// <summary>
	/// Order matters here. An armory counts only while it is researching; an idle armory falls
	/// through to library, troop factory and spell factory.
	/// </summary>
	public int GetBuyThroughCost()
	{
		if (__Hitfix0_GetBuyThroughCost != null)
		{
			return __Hitfix0_GetBuyThroughCost.Invoke(this);
		}
		if (m_armory != null && m_armory.IsResearching())
		{
			return m_armory.GetBuyThroughCost();
		}
		if (m_library != null)
		{
			return m_library.GetBuyThroughCost();
		}
		if (m_troopFactory != null)
		{
			return m_troopFactory.GetBuyThroughCost();
		}
		if (m_spellFactory != null)
		{
			return m_spellFactory.GetBuyThroughCost();
		}
		// Gatherables and event spell factories have no cost of their own and are priced through
		// GetJobBuyThroughCost. That method converts remaining job time to gems, except for a
		// non-upgrading troop factory.
		if (m_gatherable != null)
		{
			return GetJobBuyThroughCost();
		}
		if (m_eventSpellFactory != null)
		{
			return GetJobBuyThroughCost();
		}
		return 0;
	}

	public EntityController GetCitizenHome()
	{
		if (__Hitfix0_GetCitizenHome != null)
		{
			return __Hitfix0_GetCitizenHome.Invoke(this);
		}
		if (m_citizen != null)
		{
			return m_citizen.home;
		}
		return null;
	}

	public LocalNotification GetCitizenLocalNotification()
	{
		if (__Hitfix0_GetCitizenLocalNotification != null)
		{
			return __Hitfix0_GetCitizenLocalNotification.Invoke(this);
		}
		// A notification is returned only when the citizen reports one pending. Otherwise the
		// result is null, so callers must null-check.
		if (m_citizen != null && m_citizen.HasLocalNotification())
		{
			return m_citizen.GetLocalNotification();
		}
		return null;
	}

	public List<EntityController> GetCitizens()
	{
		if (__Hitfix0_GetCitizens != null)
		{
			return __Hitfix0_GetCitizens.Invoke(this);
		}
		if (m_citizenHome != null)
		{
			return m_citizenHome.GetCitizens();
		}
		return null;
	}

	/// <summary>
	/// The result is kept within [0, GetMaxHealth()]. For example, a raw health of -5 becomes 0,
	/// and 120 with a max of 100 becomes 100.
	/// </summary>
	public float GetClampedHealth()
	{
		if (__Hitfix0_GetClampedHealth != null)
		{
			return __Hitfix0_GetClampedHealth.Invoke(this);
		}
		float value = GetHealth();
		if (value < 0f)
		{
			value = 0f;
		}
		// The max is compared as a float and assigned back through implicit conversion.
		// GetMaxHealth runs twice when clamping applies.
		if (value > (float)GetMaxHealth())
		{
			value = GetMaxHealth();
		}
		return value;
	}

	public LocalNotification GetClearingLocalNotification()
	{
		if (__Hitfix0_GetClearingLocalNotification != null)
		{
			return __Hitfix0_GetClearingLocalNotification.Invoke(this);
		}
		// An expansion with a pending notification shadows any debris notification on the same
		// entity.
		if (m_expansion != null && m_expansion.HasLocalNotification())
		{
			return m_expansion.GetLocalNotification();
		}
		if (m_debris != null && m_debris.HasLocalNotification())
		{
			return m_debris.GetLocalNotification();
		}
		return null;
	}

	/// <summary>
	/// Gold mine beats goody hut, which beats goody camp. The same order appears in
	/// GetCooldownTime.
	/// </summary>
	public float GetCollectTime()
	{
		if (__Hitfix0_GetCollectTime != null)
		{
			return __Hitfix0_GetCollectTime.Invoke(this);
		}
		if (m_goldMine != null)
		{
			return m_goldMine.GetCollectTime();
		}
		if (m_goodyHut != null)
		{
			return m_goodyHut.GetCollectTime();
		}
		if (m_goodyCamp != null)
		{
			return m_goodyCamp.GetCollectTime();
		}
		return 0f;
	}

	public float GetCommandoAttackRadius(EntityController target = null)
	{
		if (__Hitfix0_GetCommandoAttackRadius != null)
		{
			return __Hitfix0_GetCommandoAttackRadius.Invoke(this, target);
		}
		if (!(m_troop == null))
		{
			return m_troop.GetCommandoAttackRadius(target);
		}
		return 0f;
	}

	public int GetContributionAmount()
	{
		if (__Hitfix0_GetContributionAmount != null)
		{
			return __Hitfix0_GetContributionAmount.Invoke(this);
		}
		if (m_wonder != null)
		{
			return m_wonder.GetContributionAmount();
		}
		return 0;
	}

	public TagEnum GetContributionType()
	{
		if (__Hitfix0_GetContributionType != null)
		{
			return __Hitfix0_GetContributionType.Invoke(this);
		}
		if (m_wonder != null)
		{
			return m_wonder.GetContributionType();
		}
		return TagEnum.NULL;
	}

	public float GetCooldownTime()
	{
		if (__Hitfix0_GetCooldownTime != null)
		{
			return __Hitfix0_GetCooldownTime.Invoke(this);
		}
		if (m_goldMine != null)
		{
			return m_goldMine.GetCooldownTime();
		}
		if (m_goodyHut != null)
		{
			return m_goodyHut.GetCooldownTime();
		}
		if (m_goodyCamp != null)
		{
			return m_goodyCamp.GetCooldownTime();
		}
		return 0f;
	}

	/// <summary>
	/// Unlike GetCooldownTime, goody camps are not consulted here, so a camp alone reports 0.0.
	/// </summary>
	public double GetCooldownTimeLeft()
	{
		if (__Hitfix0_GetCooldownTimeLeft != null)
		{
			return __Hitfix0_GetCooldownTimeLeft.Invoke(this);
		}
		if (m_goldMine != null)
		{
			return m_goldMine.GetCooldownTimeLeft();
		}
		if (m_goodyHut != null)
		{
			return m_goodyHut.GetCooldownTimeLeft();
		}
		return 0.0;
	}

	/// <summary>
	/// Order decides price. Any entity with m_expansion costs 0 whatever else it has. Citizen homes
	/// use their own cost only when they are not also a town hall, so town halls fall through to
	/// later checks. The market config on c is the final fallback.
	/// </summary>
	public int GetCostAmount()
	{
		if (__Hitfix0_GetCostAmount != null)
		{
			return __Hitfix0_GetCostAmount.Invoke(this);
		}
		if (m_expansion != null)
		{
			return 0;
		}
		if (m_debris != null)
		{
			return m_debris.GetCostAmount();
		}
		if (m_citizenHome != null && m_townHall == null)
		{
			return m_citizenHome.GetCostAmount();
		}
		if (m_gatherable != null)
		{
			return m_gatherable.GetCostAmount();
		}
		// GetTagComponent() is dereferenced directly and must return a component.
		if (GetTagComponent().HasTag(TagEnum.road))
		{
			// Road cost ramps with the number of roads already registered in tagQuery. For
			// example, with 10 roads the price is the ramping cost at step 11, the next road to
			// place.
			int count = Main.GetInstance().tagQuery.Get(TagEnum.road).Count;
			return MarketItemConfig.GetRampingCost(TagEnum.road, count + 1).GetAmount();
		}
		if (m_purchasedResource != null)
		{
			return m_purchasedResource.GetCostAmount();
		}
		if (m_purchasedCollectible != null)
		{
			return m_purchasedCollectible.GetCostAmount();
		}
		return c.marketDataHelperConfig.GetCostAmount();
	}

	public TagEnum GetCostType()
	{
		return (__Hitfix0_GetCostType == null) ? c.GetCostType() : __Hitfix0_GetCostType.Invoke(this);
	}

	/// <summary>
	/// This is static and shared across all entities. The override delegate takes only the type.
	/// Without an override, the count is read from countByType through Get with countCoefficients
	/// passed by reference. A null dictionary or an absent type yields 0.
	/// </summary>
	public static int GetCountByType(TagEnum type)
	{
		if (__Hitfix0_GetCountByType != null)
		{
			return __Hitfix0_GetCountByType.Invoke(type);
		}
		if (countByType != null && countByType.ContainsKey(type))
		{
			return countByType[type].Get(ref countCoefficients);
		}
		return 0;
	}

	public EntityController GetCreatingFactory()
	{
		return (__Hitfix0_GetCreatingFactory == null) ? m_creatingFactory : __Hitfix0_GetCreatingFactory.Invoke(this);
	}

	/// <summary>
	/// Entities without an upgrade component report 0 for every attribute.
	/// </summary>
	public int GetCurrentLevelAmount(TagEnum attribName)
	{
		if (__Hitfix0_GetCurrentLevelAmount != null)
		{
			return __Hitfix0_GetCurrentLevelAmount.Invoke(this, attribName);
		}
		if (m_upgrade != null)
		{
			return m_upgrade.GetCurrentLevelAmount(attribName);
		}
		return 0;
	}

	public string GetCurrentSpeedUpRequest()
	{
		if (__Hitfix0_GetCurrentSpeedUpRequest != null)
		{
			return __Hitfix0_GetCurrentSpeedUpRequest.Invoke(this);
		}
		if (m_tend != null)
		{
			return m_tend.GetCurrentSpeedUpRequest();
		}
		return null;
	}

	public EntityController GetCurrentTarget()
	{
		if (__Hitfix0_GetCurrentTarget != null)
		{
			return __Hitfix0_GetCurrentTarget.Invoke(this);
		}
		if (m_troop != null)
		{
			return m_troop.GetCurrentTarget();
		}
		return null;
	}

	public float GetDamageDoneToTarget(EntityController target)
	{
		if (__Hitfix0_GetDamageDoneToTarget != null)
		{
			return __Hitfix0_GetDamageDoneToTarget.Invoke(this, target);
		}
		if (m_troop != null)
		{
			return m_troop.GetDamageDoneToTarget(target);
		}
		return 0f;
	}

	public int GetDamageReduction()
	{
		if (__Hitfix0_GetDamageReduction != null)
		{
			return __Hitfix0_GetDamageReduction.Invoke(this);
		}
		if (m_trap != null)
		{
			return m_trap.GetDamageReduction();
		}
		return 0;
	}

	/// <summary>
	/// Builds a multi-line text of name, position, level, tags and health as current / max. A
	/// wall-type line is added only for walls. The road-connection count is added for roads or
	/// buildings and, being last, has no trailing newline.
	/// </summary>
	public string GetDebugTooltip()
	{
		if (__Hitfix0_GetDebugTooltip != null)
		{
			return __Hitfix0_GetDebugTooltip.Invoke(this);
		}
		StringBuilder stringBuilder = new StringBuilder(string.Format("Name : {0}\n", base.name));
		stringBuilder.Append(string.Format("Position : {0}\n", isobody.position));
		stringBuilder.Append(string.Format("Level : {0}\n", GetLevel()));
		stringBuilder.Append(string.Format("Tags : {0}\n", m_tag.ToString()));
		stringBuilder.Append(string.Format("Health: {0} / {1}\n", GetHealth().ToString(), GetMaxHealth().ToString()));
		if (m_wall != null)
		{
			stringBuilder.Append("Type : " + GetWallType() + "\n");
		}
		if (m_road != null || m_building != null)
		{
			stringBuilder.Append("Connected by road: " + Util.GetNumberOfBuildingsConnectedByRoad(this));
		}
		return stringBuilder.ToString();
	}

	public DefenderFactoryHelper GetDefenderFactoryHelper()
	{
		return (__Hitfix0_GetDefenderFactoryHelper == null) ? m_defenderFactory : __Hitfix0_GetDefenderFactoryHelper.Invoke(this);
	}

	public double GetDepositTime()
	{
		if (__Hitfix0_GetDepositTime != null)
		{
			return __Hitfix0_GetDepositTime.Invoke(this);
		}
		if (m_vault != null)
		{
			return m_vault.GetDepositTime();
		}
		return 0.0;
	}

	public string GetDescription()
	{
		return (__Hitfix0_GetDescription == null) ? c.GetDescription(this) : __Hitfix0_GetDescription.Invoke(this);
	}

	public string GetDisplayName()
	{
		return (__Hitfix0_GetDisplayName == null) ? c.GetDisplayName(this) : __Hitfix0_GetDisplayName.Invoke(this);
	}

	public string GetDisplayNamePlural()
	{
		return (__Hitfix0_GetDisplayNamePlural == null) ? c.GetDisplayNamePlural() : __Hitfix0_GetDisplayNamePlural.Invoke(this);
	}

	/// <summary>
	/// There are three outcomes. With no upgrade component the result is an empty string. With an
	/// upgrade but InSimulation false, it is "level_1". In simulation it is the upgrade's prefix,
	/// or "level_1" when that prefix is null or empty.
	/// </summary>
	public string GetDisplayPrefix()
	{
		if (__Hitfix0_GetDisplayPrefix != null)
		{
			return __Hitfix0_GetDisplayPrefix.Invoke(this);
		}
		string result = string.Empty;
		if (m_upgrade == null)
		{
			return result;
		}
		if (!InSimulation)
		{
			return "level_1";
		}
		string displayPrefix = m_upgrade.GetDisplayPrefix();
		return string.IsNullOrEmpty(displayPrefix) ? "level_1" : displayPrefix;
	}

	/// <summary>
	/// Town hall is checked before alliance gate. The donated-defenders branch only tests
	/// m_donatedDefenders for presence and takes its list from pm.GetDonatedTroops2().
	/// </summary>
	public List<TroopModel> GetDonatedTroops()
	{
		if (__Hitfix0_GetDonatedTroops != null)
		{
			return __Hitfix0_GetDonatedTroops.Invoke(this);
		}
		if (m_townHall != null)
		{
			return m_townHall.GetDonatedTroops();
		}
		if (m_allianceGate != null)
		{
			return m_allianceGate.GetDonatedTroops();
		}
		if (m_donatedDefenders != null)
		{
			return pm.GetDonatedTroops2();
		}
		return null;
	}

	public double GetDuration()
	{
		if (__Hitfix0_GetDuration != null)
		{
			return __Hitfix0_GetDuration.Invoke(this);
		}
		if (m_eventBuilding != null)
		{
			return m_eventBuilding.GetDuration();
		}
		return 0.0;
	}

	public int GetEnqueuedSpellCount()
	{
		if (__Hitfix0_GetEnqueuedSpellCount != null)
		{
			return __Hitfix0_GetEnqueuedSpellCount.Invoke(this);
		}
		if (m_spellFactory != null)
		{
			return m_spellFactory.GetEnqueuedSpellCount();
		}
		return 0;
	}

	public int GetEnqueuedTroopPopulation()
	{
		if (__Hitfix0_GetEnqueuedTroopPopulation != null)
		{
			return __Hitfix0_GetEnqueuedTroopPopulation.Invoke(this);
		}
		if (m_troopFactory != null)
		{
			return m_troopFactory.GetEnqueuedTroopPopulation();
		}
		return 0;
	}

	public List<EntityController> GetEntitiesInSelection()
	{
		if (__Hitfix0_GetEntitiesInSelection != null)
		{
			return __Hitfix0_GetEntitiesInSelection.Invoke(this);
		}
		if (m_expandSelection != null)
		{
			return m_expandSelection.GetEntitiesInSelection();
		}
		return null;
	}

	public Color GetEntityColor()
	{
		if (__Hitfix0_GetEntityColor != null)
		{
			return __Hitfix0_GetEntityColor.Invoke(this);
		}
		if (m_entityColor != null)
		{
			return m_entityColor.GetEntityColor();
		}
		// default(Color) is all-zero, meaning transparent black, for entities without a colour
		// component.
		return default(Color);
	}

	public int GetEventExtraDonationCap()
	{
		if (__Hitfix0_GetEventExtraDonationCap != null)
		{
			return __Hitfix0_GetEventExtraDonationCap.Invoke(this);
		}
		if (m_eventDonateBuilding != null)
		{
			return m_eventDonateBuilding.GetAmount();
		}
		return 0;
	}

	public HashSet<EntityController> GetExpandedSelection()
	{
		if (__Hitfix0_GetExpandedSelection != null)
		{
			return __Hitfix0_GetExpandedSelection.Invoke(this);
		}
		if (m_expandSelection != null)
		{
			return m_expandSelection.GetAllSelected();
		}
		return null;
	}

	/// <summary>
	/// collectionName is looked up through the assetConfigs indexer with no existence check. Null
	/// is returned only when c has no display collection config.
	/// </summary>
	public List<DisplayAssetConfig> GetExpansionAssetConfigs(string collectionName)
	{
		if (__Hitfix0_GetExpansionAssetConfigs != null)
		{
			return __Hitfix0_GetExpansionAssetConfigs.Invoke(this, collectionName);
		}
		if (c.displayCollectionHelperConfig != null)
		{
			return c.displayCollectionHelperConfig.assetConfigs[collectionName];
		}
		return null;
	}

	public List<ExpansionDisplayHelper.ExpansionDisplayLayer> GetExpansionDisplayLayers()
	{
		if (__Hitfix0_GetExpansionDisplayLayers != null)
		{
			return __Hitfix0_GetExpansionDisplayLayers.Invoke(this);
		}
		if (m_expansionDisplay != null)
		{
			return m_expansionDisplay.layers;
		}
		return null;
	}

	/// <summary>
	/// For gold mines the exploration count is the mine's maximum uses; goody huts report their own
	/// count.
	/// </summary>
	public int GetExplorations()
	{
		if (__Hitfix0_GetExplorations != null)
		{
			return __Hitfix0_GetExplorations.Invoke(this);
		}
		if (m_goldMine != null)
		{
			return m_goldMine.GetMaxUses();
		}
		if (m_goodyHut != null)
		{
			return m_goodyHut.GetExplorations();
		}
		return 0;
	}

	public List<TagEnum> GetFactoryTypes()
	{
		if (__Hitfix0_GetFactoryTypes != null)
		{
			return __Hitfix0_GetFactoryTypes.Invoke(this);
		}
		if (m_armory != null)
		{
			return m_armory.GetFactoryTypes();
		}
		return null;
	}

	public LocalNotification GetFarmCapNotification()
	{
		if (__Hitfix0_GetFarmCapNotification != null)
		{
			return __Hitfix0_GetFarmCapNotification.Invoke(this);
		}
		if (m_harvest != null && m_harvest.HasLocalNotification())
		{
			return m_harvest.GetFarmCapNotification();
		}
		return null;
	}

	public LocalNotification GetLibraryNotification()
	{
		if (__Hitfix0_GetLibraryNotification != null)
		{
			return __Hitfix0_GetLibraryNotification.Invoke(this);
		}
		if (m_library != null)
		{
			return m_library.GetLocalNotification();
		}
		return null;
	}

	public LocalNotification GetArmoryNotification()
	{
		if (__Hitfix0_GetArmoryNotification != null)
		{
			return __Hitfix0_GetArmoryNotification.Invoke(this);
		}
		if (m_armory != null)
		{
			return m_armory.GetLocalNotification();
		}
		return null;
	}

	public int GetFillLevel()
	{
		if (__Hitfix0_GetFillLevel != null)
		{
			return __Hitfix0_GetFillLevel.Invoke(this);
		}
		if (m_activation != null)
		{
			return m_activation.GetFillLevel();
		}
		return 0;
	}

	public int GetFillPercent()
	{
		if (__Hitfix0_GetFillPercent != null)
		{
			return __Hitfix0_GetFillPercent.Invoke(this);
		}
		if (m_harvest != null)
		{
			return m_harvest.GetFillPercent();
		}
		return 0;
	}

	/// <summary>
	/// The test helper overrides every movement type. Otherwise troop, citizen, fauna and caravan
	/// are tried in that order. Entities with none of these report a cost of 0 for every node.
	/// </summary>
	public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
	{
		if (__Hitfix0_GetFloodSearchGridCost != null)
		{
			return __Hitfix0_GetFloodSearchGridCost.Invoke(this, node, isDiagonal);
		}
		if (m_testHelper != null)
		{
			return m_testHelper.GetFloodSearchGridCost(node, isDiagonal);
		}
		if (m_troop != null)
		{
			return m_troop.GetFloodSearchGridCost(node, isDiagonal);
		}
		if (m_citizen != null)
		{
			return m_citizen.GetFloodSearchGridCost(node, isDiagonal);
		}
		if (m_fauna != null)
		{
			return m_fauna.GetFloodSearchGridCost(node, isDiagonal);
		}
		if (m_caravan != null)
		{
			return m_caravan.GetFloodSearchGridCost(node, isDiagonal);
		}
		return 0;
	}

	public int GetFoodAvailable()
	{
		if (__Hitfix0_GetFoodAvailable != null)
		{
			return __Hitfix0_GetFoodAvailable.Invoke(this);
		}
		// GetFoodAvailableInContainer routes through this method, so overriding either delegate
		// changes container results.
		return GetResourceAvailable(TagEnum.FOOD);
	}

	public int GetFoodAvailableInContainer()
	{
		if (__Hitfix0_GetFoodAvailableInContainer != null)
		{
			return __Hitfix0_GetFoodAvailableInContainer.Invoke(this);
		}
		return GetFoodAvailable();
	}

	public int GetFoodAvailableInGenerator()
	{
		if (__Hitfix0_GetFoodAvailableInGenerator != null)
		{
			return __Hitfix0_GetFoodAvailableInGenerator.Invoke(this);
		}
		// Both FOOD and food_mine harvest types count as food. Any other harvester, or no
		// harvester, yields 0. The oil and gold variants use the same shape with their own tag
		// pairs.
		if (m_harvest == null || (m_harvest.GetHarvestResourceType() != TagEnum.FOOD && m_harvest.GetHarvestResourceType() != TagEnum.food_mine))
		{
			return 0;
		}
		return m_harvest.GetHarvestResourceAvailable();
	}

	public int GetFoodGoldCapacity()
	{
		if (__Hitfix0_GetFoodGoldCapacity != null)
		{
			return __Hitfix0_GetFoodGoldCapacity.Invoke(this);
		}
		if (m_vault != null)
		{
			return m_vault.GetFoodGoldCapacity();
		}
		return 0;
	}

	public int GetFootprintSize()
	{
		// Only the x extent of isobody.box is used, truncated toward zero. For example, a box x of
		// 2.9 gives a footprint of 2.
		return (__Hitfix0_GetFootprintSize == null) ? ((int)isobody.box.x) : __Hitfix0_GetFootprintSize.Invoke(this);
	}

	public TagEnum GetGender()
	{
		if (__Hitfix0_GetGender != null)
		{
			return __Hitfix0_GetGender.Invoke(this);
		}
		if (m_citizen != null)
		{
			return m_citizen.GetGender();
		}
		// Entities without a citizen component default to TagEnum.Male rather than NULL.
		return TagEnum.Male;
	}

	public double GetGeneralCooldown(TagEnum general)
	{
		if (__Hitfix0_GetGeneralCooldown != null)
		{
			return __Hitfix0_GetGeneralCooldown.Invoke(this, general);
		}
		if (m_general != null)
		{
			return m_general.GetGeneralCooldown(general);
		}
		return 0.0;
	}

	public double GetGeneralMaxCooldown(TagEnum general)
	{
		if (__Hitfix0_GetGeneralMaxCooldown != null)
		{
			return __Hitfix0_GetGeneralMaxCooldown.Invoke(this, general);
		}
		if (m_general != null)
		{
			return m_general.GetGeneralMaxCooldown(general);
		}
		return 0.0;
	}

	public List<TagEnum> GetGeneralTypes()
	{
		if (__Hitfix0_GetGeneralTypes != null)
		{
			return __Hitfix0_GetGeneralTypes.Invoke(this);
		}
		if (m_armory != null)
		{
			return m_armory.GetGeneralTypes();
		}
		return null;
	}

	/// <summary>
	/// This returns float while GetGeneratorGoldCap returns int, although both read
	/// GetMaxResourceAmount.
	/// </summary>
	public float GetGeneratorFoodCap()
	{
		if (__Hitfix0_GetGeneratorFoodCap != null)
		{
			return __Hitfix0_GetGeneratorFoodCap.Invoke(this);
		}
		if (m_harvest == null || (m_harvest.GetHarvestResourceType() != TagEnum.FOOD && m_harvest.GetHarvestResourceType() != TagEnum.food_mine))
		{
			return 0f;
		}
		return m_harvest.GetMaxResourceAmount();
	}

	public int GetGeneratorGoldCap()
	{
		if (__Hitfix0_GetGeneratorGoldCap != null)
		{
			return __Hitfix0_GetGeneratorGoldCap.Invoke(this);
		}
		// Gold caps cover both GOLD and caravan harvest types.
		if (m_harvest == null || (m_harvest.GetHarvestResourceType() != TagEnum.GOLD && m_harvest.GetHarvestResourceType() != TagEnum.caravan))
		{
			return 0;
		}
		return m_harvest.GetMaxResourceAmount();
	}

	public float GetGeneratorOilCap()
	{
		if (__Hitfix0_GetGeneratorOilCap != null)
		{
			return __Hitfix0_GetGeneratorOilCap.Invoke(this);
		}
		if (m_harvest == null || (m_harvest.GetHarvestResourceType() != TagEnum.OIL && m_harvest.GetHarvestResourceType() != TagEnum.oil_mine))
		{
			return 0f;
		}
		return m_harvest.GetMaxResourceAmount();
	}

	public int GetGoldAvailable()
	{
		if (__Hitfix0_GetGoldAvailable != null)
		{
			return __Hitfix0_GetGoldAvailable.Invoke(this);
		}
		return GetResourceAvailable(TagEnum.GOLD);
	}

	public int GetGoldAvailableInContainer()
	{
		if (__Hitfix0_GetGoldAvailableInContainer != null)
		{
			return __Hitfix0_GetGoldAvailableInContainer.Invoke(this);
		}
		return GetGoldAvailable();
	}

	public int GetGoldAvailableInGenerator()
	{
		if (__Hitfix0_GetGoldAvailableInGenerator != null)
		{
			return __Hitfix0_GetGoldAvailableInGenerator.Invoke(this);
		}
		if (m_harvest == null || (m_harvest.GetHarvestResourceType() != TagEnum.GOLD && m_harvest.GetHarvestResourceType() != TagEnum.caravan))
		{
			return 0;
		}
		return m_harvest.GetHarvestResourceAvailable();
	}

	public LocalNotification GetGoldCapNotification()
	{
		if (__Hitfix0_GetGoldCapNotification != null)
		{
			return __Hitfix0_GetGoldCapNotification.Invoke(this);
		}
		if (m_harvest != null && m_harvest.HasLocalNotification())
		{
			return m_harvest.GetGoldCapNotification();
		}
		return null;
	}

	public GroupChild GetGroupChild()
	{
		return (__Hitfix0_GetGroupChild == null) ? m_groupChild : __Hitfix0_GetGroupChild.Invoke(this);
	}

	public List<EntityController> GetGroupObjects()
	{
		if (__Hitfix0_GetGroupObjects != null)
		{
			return __Hitfix0_GetGroupObjects.Invoke(this);
		}
		if (m_group != null)
		{
			return m_group.GetGroupObjects();
		}
		// Returns a new empty list, not null, when there is no group, unlike GetGroupPositions,
		// which returns null.
		return new List<EntityController>();
	}

	public Dictionary<EntityController, Vector3> GetGroupPositions()
	{
		if (__Hitfix0_GetGroupPositions != null)
		{
			return __Hitfix0_GetGroupPositions.Invoke(this);
		}
		if (m_group != null)
		{
			return m_group.GetGroupPositions();
		}
		return null;
	}

	public TagEnum GetHarvestResourceType()
	{
		if (__Hitfix0_GetHarvestResourceType != null)
		{
			return __Hitfix0_GetHarvestResourceType.Invoke(this);
		}
		if (m_harvest != null)
		{
			return m_harvest.GetHarvestResourceType();
		}
		if (m_tollCollector != null)
		{
			return m_tollCollector.GetHarvestResourceType();
		}
		if (m_wonder != null)
		{
			return m_wonder.GetHarvestResourceType();
		}
		return TagEnum.NULL;
	}

	public double GetHarvestTimeLeft()
	{
		if (__Hitfix0_GetHarvestTimeLeft != null)
		{
			return __Hitfix0_GetHarvestTimeLeft.Invoke(this);
		}
		if (m_huntable != null)
		{
			return m_huntable.GetHarvestTimeLeft();
		}
		return 0.0;
	}

	/// <summary>
	/// Priority is building, troop, huntable, goody hut, then caravan loot. The first present
	/// component supplies the health read by GetClampedHealth and GetDebugTooltip.
	/// </summary>
	public float GetHealth()
	{
		if (__Hitfix0_GetHealth != null)
		{
			return __Hitfix0_GetHealth.Invoke(this);
		}
		if (m_building != null)
		{
			return m_building.GetHealth();
		}
		if (m_troop != null)
		{
			return m_troop.GetHealth();
		}
		if (m_huntable != null)
		{
			return m_huntable.GetHealth();
		}
		if (m_goodyHut != null)
		{
			return m_goodyHut.GetHealth();
		}
		if (m_caravanLoot != null)
		{
			return m_caravanLoot.GetHealth();
		}
		return 0f;
	}

	public List<InfoBarData> GetInfoBarDataList()
	{
		// m_selectedInfo is dereferenced without a null check on the fallback path.
		return (__Hitfix0_GetInfoBarDataList == null) ? m_selectedInfo.GetInfoBarDataList() : __Hitfix0_GetInfoBarDataList.Invoke(this);
	}

	public int GetInitialBattleResourcesAvailable(TagEnum type)
	{
		if (__Hitfix0_GetInitialBattleResourcesAvailable != null)
		{
			return __Hitfix0_GetInitialBattleResourcesAvailable.Invoke(this, type);
		}
		// Unlike GetAvailableBattleResources, the harvest branch here never defers to m_caravan.
		if (m_harvest != null)
		{
			return m_harvest.GetInitialBattleResourcesAvailable(type);
		}
		if (m_resourceContainer != null)
		{
			return m_resourceContainer.GetInitialBattleResourcesAvailable(type);
		}
		if (m_caravanLoot != null)
		{
			return m_caravanLoot.GetInitialBattleResourcesAvailable(type);
		}
		return 0;
	}

	public int GetInitialBattleRoadResourcesAvailable(TagEnum type)
	{
		if (__Hitfix0_GetInitialBattleRoadResourcesAvailable != null)
		{
			return __Hitfix0_GetInitialBattleRoadResourcesAvailable.Invoke(this, type);
		}
		if (m_roadLoot != null)
		{
			return m_roadLoot.GetInitialBattleResourcesAvailable(type);
		}
		return 0;
	}

	public string GetItemBeingResearchedDisplayName()
	{
		if (__Hitfix0_GetItemBeingResearchedDisplayName != null)
		{
			return __Hitfix0_GetItemBeingResearchedDisplayName.Invoke(this);
		}
		if (m_armory != null)
		{
			return m_armory.GetItemBeingResearchedDisplayName();
		}
		return string.Empty;
	}

	/// <summary>
	/// A troop factory that is not upgrading prices its own queue. Every other case converts
	/// GetJobTimeLeft() to gems through BuyoutCalculator, with the FreeUnderFive() flag.
	/// </summary>
	public int GetJobBuyThroughCost()
	{
		if (__Hitfix0_GetJobBuyThroughCost != null)
		{
			return __Hitfix0_GetJobBuyThroughCost.Invoke(this);
		}
		if (m_troopFactory != null && !IsUpgrading())
		{
			return m_troopFactory.GetBuyThroughCost();
		}
		return BuyoutCalculator.ConvertTimeToGems(GetJobTimeLeft(), FreeUnderFive());
	}

	public Bounds GetJobSite()
	{
		if (__Hitfix0_GetJobSite != null)
		{
			return __Hitfix0_GetJobSite.Invoke(this);
		}
		// The first non-null component in the chain supplies the bounds. With none, the default
		// zero-size bounds at the origin are kept.
		Bounds result = default(Bounds);
		if (m_upgrade != null)
		{
			result = m_upgrade.GetJobSite();
		}
		else if (m_debris != null)
		{
			result = m_debris.GetJobSite();
		}
		else if (m_expansion != null)
		{
			result = m_expansion.GetJobSite();
		}
		else if (m_goldMine != null)
		{
			result = m_goldMine.GetJobSite();
		}
		else if (m_goodyHut != null)
		{
			result = m_goodyHut.GetJobSite();
		}
		else if (m_goodyCamp != null)
		{
			result = m_goodyCamp.GetJobSite();
		}
		else if (m_huntable != null)
		{
			result = m_huntable.GetJobSite();
		}
		else if (m_wonder != null)
		{
			result = m_wonder.GetJobSite();
		}
		else if (m_gatherable != null)
		{
			result = m_gatherable.GetJobSite();
		}
		// Expand(0.5f) grows the size by 0.5 on every axis, keeping the center. For example, a
		// size of (2, 0, 2) becomes (2.5, 0.5, 2.5), and the empty default becomes 0.5 on each
		// axis.
		result.Expand(0.5f);
		return result;
	}

	public double GetJobStartTime()
	{
		if (__Hitfix0_GetJobStartTime != null)
		{
			return __Hitfix0_GetJobStartTime.Invoke(this);
		}
		// Only expansions report a job start time; all other entities return 0.0.
		if (m_expansion != null)
		{
			return m_expansion.GetJobStartTime();
		}
		return 0.0;
	}
}
