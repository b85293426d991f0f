/*
 * Tracks the troops one building entity holds, as a list of per-type counts, and turns those
 * counts into spawned units, info-bar rows and save data. AddTroop and RemoveTroop adjust the
 * counts. LoadObject rebuilds the list from saved dictionaries and then applies the last battle's
 * losses through ProcessBattleHistory. OnNewWorldWakeup, only at home or while visiting, spawns
 * units either all at once snapped into formation or, after a battle, from a spawn point walking
 * back one at a time in a coroutine run on the entity. m_firstAirType is shared by the spawn
 * methods and CanSpawnTroop and is cleared before each spawn pass.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;
using XLua;

/// <summary>
/// Holds an icon, a title and a content string that the constructor sets together.
/// </summary>
public struct TroopDescInfo
{
    public string icon;
    public string tittle;
    public string content;

    public TroopDescInfo(string icon, string tittle, string content)
    {
        this.icon = icon;
        this.tittle = tittle;
        this.content = content;
    }
};

[Serializable]
public class TroopContainerHelper : IHelper
{
	/// <summary>
	/// Owning entity; supplies tags, stats, the player model and coroutines, and receives the
	/// spawned units.
	/// </summary>
	EntityController ec;
	[SerializeField]
	private List<TroopData> m_troops;
	/// <summary>
	/// First entry CanSpawnTroop saw in an air barracks during the current spawn pass; both spawn
	/// methods reset it to null first.
	/// </summary>
	private TroopData m_firstAirType;
	public static int counter = 0;

    /// <summary>
    /// XLua hotfix hooks: when one is assigned, its method passes this instance and the arguments
    /// to it and returns without running its own body; the constructor calls its hook after its
    /// body instead.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_AddTroop;
    private static XLua.__Gen_Hotfix_Delegate26 __Hitfix0_CanSpawnTroop;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillInfoBarDataList;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillNextLevelDataList;
    private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetTroopCapacity;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetTroopCount;
    private static XLua.__Gen_Hotfix_Delegate109 __Hitfix1_GetTroopCount;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetTroopPopulation;
    private static XLua.__Gen_Hotfix_Delegate93 __Hitfix0_HasTroop;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsAtTroopCapacity;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoadObject;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnNewWorldWakeup;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnRemovedFromSimulation;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ProcessBattleHistory;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RemoveAllTroops;
    private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_RemoveTroop;
    private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_RemoveTroopType;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SpawnReturningTroops;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SpawnTroops;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_TrueTypeCount;
    private static XLua.__Gen_Hotfix_Delegate218 __Hitfix0_WalkBackOneAtATime;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_SnapTroopToFormation;
	
	public TroopContainerHelper(EntityController troopCamp)
	{
		ec = troopCamp;
		
		m_troops = new List<TroopData>();

        // Runs after ec and m_troops are set, so the hook sees a ready instance.
        if (_c__Hitfix0_ctor != null) { _c__Hitfix0_ctor(this, troopCamp); } ;
    }
	
	/// <summary>
	/// Increments the matching entry or appends a new one with count 1, which keeps one entry per
	/// type; a general also becomes the entity's active general.
	/// </summary>
	public void AddTroop(TagEnum type)
	{

        if (__Hitfix0_AddTroop != null) { __Hitfix0_AddTroop(this, type); return ; } ;
        if (TroopConfig.Get(type).type == TagEnum.general) 
        {
            ec.SetActiveGeneral(type);
        }
		foreach (TroopData trp in m_troops)
		{
			if (trp.Type.Equals(type))
			{
				trp.Count++;
				return;
			}
		}
		TroopData t = new TroopData();
		t.Type = type;
		t.Count = 1;
		m_troops.Add(t);
	}
	
	/// <summary>
	/// Rejects null or empty entries and event buildings. In an air barracks the first entry
	/// checked is remembered, and later checks refuse that entry once two or more types have
	/// nonzero counts. Example: A with 2 and B with 1; A's first unit is allowed and recorded, A's
	/// second is refused because TrueTypeCount is 2, and B's unit is allowed.
	/// </summary>
	bool CanSpawnTroop(TroopData type)
	{
        if (__Hitfix0_CanSpawnTroop != null) { return __Hitfix0_CanSpawnTroop(this, type); } ;
        if (type == null || type.Count <= 0)
        {
            return false;
        }

        if (ec.IsEventBuilding())
        {
            return false;
        }

		if (ec.HasTag(TagEnum.air_barracks))
		{
			if (m_firstAirType != null)
			{
				if (TrueTypeCount() >= 2 && type == m_firstAirType)
				{
					return false;
				}
			}
			else
			{
				m_firstAirType = type;
			}
			
		}
		return true;
	}

	/// <summary>
	/// Appends rows for the building's info bar: capacity against population, then nation and
	/// peace-treaty attack bonuses. Mercenary camps and castles get no rows.
	/// </summary>
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
        if (__Hitfix0_FillInfoBarDataList != null) { __Hitfix0_FillInfoBarDataList(this, infoBarDataList); return ; } ;
        if (Tag.HasTag(ec, TagEnum.mercenary_camp) || Tag.HasTag(ec, TagEnum.castle))
		    return;

		// Troop Capacity --------------------------------
		string troopCapSubtitle = string.Empty;
		if (ec.HasTag(TagEnum.troop_camp_air))
		{
			troopCapSubtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("air_total_capacity");
		}
		else
		{					
			troopCapSubtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("troops_total_capacity");
		}
		
		InfoBarData data;
		data = new InfoBarData();

		// An unbuilt air barracks has no live capacity, so the max comes from its level 1 upgrade:
		// the non-persistent max delta whose tag equals the cap stat. If several match, the last
		// one wins; if none match, max stays 0 and no row is added.
		if (ec.HasTag(TagEnum.air_barracks) && !ec.IsConstructed())
		{
			int airTroops = 0;
			EntityConfig cfg = EntityConfig.Get(TagEnum.air_barracks);
			UpgradeConfig upgradeConfig = null;
			cfg.upgradeHelperConfig.TryGetUpgradeConfigLevel(1, out upgradeConfig);
			if (upgradeConfig != null)
			{
				foreach (DeltaConfig dc in upgradeConfig.nonPersistentMaxPlayerDeltas)
				{
					TagEnum tag = dc.tag;
					if (tag == ec.CapStat())
					{
						airTroops = dc.GetAmount();
					}
				}
			}
			data.max = airTroops;
		}
		else
		{
			data.max = Main.GetInstance().troopMgr.GetTroopCapacityNoWarning(ec.CapStat());
		}

        // The title reads e.g. "12 / 20" for a population of 12 and a capacity of 20.
        if (data.max > 0)
        {
            data.current = Main.GetInstance().troopMgr.GetTotalTroopPopulation(ec.CapStat());
            data.spriteId = "icon_troops_total_capacity";
            data.subtitle = troopCapSubtitle;
            data.title = string.Format("{0} / {1}", data.current, data.max);
            infoBarDataList.Add(data);
        }

		if (ec.pm.GetNation() == TagEnum.ROME)
		{
			// Only Roman barracks and oil barracks show BONUS_TROOP_PERCENT, inserted into a
			// localized format string.
			if (ec.entityId == TagEnum.barracks||ec.entityId == TagEnum.oil_barracks)
			{
				int bonus = ec.pm.GetTotalStat(TagEnum.BONUS_TROOP_PERCENT);
                InfoBarData troopBonusData = new InfoBarData();
				troopBonusData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_title");
                troopBonusData.title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_rome"), bonus);
                troopBonusData.spriteId = "icon_action_chest";

                infoBarDataList.Add(troopBonusData);
			}
		}
		if (ec.pm.GetNation() == TagEnum.GERMANY)
		{
			int victoryBonusEarnedCount = ec.pm.GetTotalStat(TagEnum.STAT_GERMAN_VICTORY_BONUS_EARNED);
			int bonusGermanPercentage = ec.pm.GetTotalStat(TagEnum.STAT_GERMAN_VICTORY_ATTACK_BONUS);
			// Shown only once a victory bonus has been earned; the percentage is wrapped in bonus
			// color markup, e.g. "+10%".
			if (victoryBonusEarnedCount > 0)
            {
                InfoBarData germanWarBonus = new InfoBarData();
                germanWarBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_german_attack_bonus");
                germanWarBonus.title = UIMarkup.bonusColor + "+" + bonusGermanPercentage + "%" + UIMarkup.endMarkup;
                germanWarBonus.spriteId = "icon_action_dps";
                infoBarDataList.Add(germanWarBonus);  
            }
		}
		// Applies to any nation while the stat is positive.
		if (ec.pm.GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS) > 0)
		{
			int stolenWarBonus = ec.pm.GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS);
			InfoBarData stolenWarBonusData = new InfoBarData();
			stolenWarBonusData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_broken_peace_treaty_attack_bonus");
			stolenWarBonusData.title = UIMarkup.bonusColor + "+" + stolenWarBonus + "%" + UIMarkup.endMarkup;
			stolenWarBonusData.spriteId = "icon_action_dps";
			
			infoBarDataList.Add(stolenWarBonusData);
		}
	}

	/// <summary>
	/// Appends one capacity row that compares the current, next and max level amounts of AIR_TROOPS
	/// for air troop camps, or of TROOPS otherwise; its title is the current total capacity from
	/// the troop manager.
	/// </summary>
	public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
	{
        if (__Hitfix0_FillNextLevelDataList != null) { __Hitfix0_FillNextLevelDataList(this, infoBarDataList); return ; } ;
        if (Tag.HasTag(ec, TagEnum.mercenary_camp) || Tag.HasTag(ec, TagEnum.castle))
			return;

		int capacityCurrent = 0;
		int capacityAmount = 0;
		int capacityMax = 0;
		int maxTroops = Main.GetInstance().troopMgr.GetTroopCapacity(ec.CapStat());
		
		string troopInfo = string.Empty;
		if (ec.HasTag(TagEnum.troop_camp_air))
		{
			capacityCurrent = ec.GetCurrentLevelAmount(TagEnum.AIR_TROOPS);
			capacityAmount = ec.GetNextLevelAmount(TagEnum.AIR_TROOPS);
			capacityMax = ec.GetMaxLevelAmount(TagEnum.AIR_TROOPS);
			troopInfo = Main.GetInstance().miscMessagesMgr.GetWithLoc("air_capacity");
		}
		else
		{
			capacityCurrent = ec.GetCurrentLevelAmount(TagEnum.TROOPS);
			capacityAmount = ec.GetNextLevelAmount(TagEnum.TROOPS);
			capacityMax = ec.GetMaxLevelAmount(TagEnum.TROOPS);
			troopInfo = Main.GetInstance().miscMessagesMgr.GetWithLoc("troops_capacity");
		}
		
		InfoBarData capacity;
		capacity = new InfoBarData();
		capacity.subtitle = troopInfo;
		capacity.current = capacityCurrent;
		capacity.max = capacityMax;
		capacity.spriteId = "icon_troops_capacity";
		capacity.title = maxTroops.ToString();
		
		// changedAmount is set only when the next level adds capacity, so a building at max level
		// leaves it unset.
		if (capacityAmount > 0)
		{
			capacity.changedAmount = capacityAmount.ToString();
		}
		infoBarDataList.Add(capacity);
	}

	/// <summary>
	/// Builds an array with one dictionary per entry in list order, including entries whose count
	/// is zero.
	/// </summary>
	public object GetSaveObject()
	{
        if (__Hitfix0_GetSaveObject != null) { return __Hitfix0_GetSaveObject(this); } ;

        var troops = new Dictionary<string, string>[m_troops.Count];
		int i = 0;
		foreach(TroopData td in m_troops)
		{
			troops[i++] = td.GetSaveObject() as Dictionary<string, string>;
		}
		return troops;
	}

	public int GetTroopCapacity()
	{
        if (__Hitfix0_GetTroopCapacity != null) { return __Hitfix0_GetTroopCapacity(this); } ;
        // Read from the entity's max stats and compared against the unit count, not the
        // population, in IsAtTroopCapacity.
        return ec.GetMaxStats().Get(TagEnum.CONTAINED_TROOPS);
	}

	public int GetTroopCount()
	{
        if (__Hitfix0_GetTroopCount != null) { return __Hitfix0_GetTroopCount(this); } ;

        int total = 0;
		foreach (TroopData troop in m_troops)
		{
			total += troop.Count;
		}
		return total;
	}

	/// <summary>
	/// Uses the first matching entry and returns 0 when there is none.
	/// </summary>
	public int GetTroopCount(TagEnum type)
	{
        if (__Hitfix1_GetTroopCount != null) { return __Hitfix1_GetTroopCount(this, type); } ;
        TroopData troopData = null;
		foreach (TroopData t in m_troops)
		{
			if (t.Type.Equals(type))
			{
				troopData = t;
				break;
			}
		}
		return (troopData == null ? 0 : troopData.Count);
	}
	
	public int GetTroopPopulation()
	{
        if (__Hitfix0_GetTroopPopulation != null) { return __Hitfix0_GetTroopPopulation(this); } ;
        int total = 0;
		foreach (TroopData troop in m_troops)
		{
			// Weights each count by its type's queue cost at its upgrade level; e.g. 3 units
			// costing 5 and 2 costing 1 give 17.
			total += TroopConfig.GetQueueCost(troop.Type, TroopConfig.GetUpgradeLevel(troop.Type)) * troop.Count;
		}
		return total;
	}

	public bool HasTroop(TagEnum type)
	{
        if (__Hitfix0_HasTroop != null) { return __Hitfix0_HasTroop(this, type); } ;
        foreach (TroopData troop in m_troops)
		{
			// Entries kept at zero after removals do not count as held.
			if (troop.Type.Equals(type) && troop.Count > 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsAtTroopCapacity()
	{
        if (__Hitfix0_IsAtTroopCapacity != null) { return __Hitfix0_IsAtTroopCapacity(this); } ;
        return (GetTroopCount() >= GetTroopCapacity());
	}

	public void LoadObject(object array)
	{
        if (__Hitfix0_LoadObject != null) { __Hitfix0_LoadObject(this, array); return ; } ;

        // The list is replaced only when the input is an array of Dictionary<string, object>;
        // otherwise the current troops stay.
        var troops = array as Dictionary<string, object>[];
		if (troops != null)
		{
			m_troops = new List<TroopData>();
			foreach (var troop in troops)
			{
				TroopData newTroopData = new TroopData();
				newTroopData.LoadObject(troop);

				// NULL types are logged and skipped; invalid types and non-positive counts are
				// dropped without a log.
				if (newTroopData.Type == TagEnum.NULL)
				{
					DBG.Log("player has NULL troop in camp model: " + ec.pm.id.id, DBG.LogSeverity.WARN);
					continue;
				}

				if (TroopConfig.ValidateType(newTroopData.Type) && newTroopData.Count > 0)
				{
					m_troops.Add(newTroopData);
				}
			}
			
			// Runs after loading, so the last battle's losses are taken off the saved counts.
			ProcessBattleHistory();
		}
	}

	public void OnNewWorldWakeup()
	{
        if (__Hitfix0_OnNewWorldWakeup != null) { __Hitfix0_OnNewWorldWakeup(this); return ; } ;
        if (Main.GetInstance().IsAtPeacefulHome() || Main.GetInstance().IsVisiting()) //Don't do this at war
		{
			// At SD quality, troops returning from battle are spawned like a normal wakeup.
			if (GlobalVars.returningFromBattle && ScalabilityMgr.GetAssetQuality() != AssetQuality.SD)
			{
				SpawnReturningTroops();
			}
			else
			{
				SpawnTroops();
			}
		}
	}

	public void OnRemovedFromSimulation()
	{
        if (__Hitfix0_OnRemovedFromSimulation != null) { __Hitfix0_OnRemovedFromSimulation(this); return ; } ;
        // Also stops the entity's coroutines, which ends a walk-back still in progress.
        Reset();
	}

	/// <summary>
	/// A mercenary camp whose mercs were consumed is emptied. Otherwise, each consumed record with
	/// troops left first has any defensive-bonus survivors subtracted and cleared. The rest is
	/// removed from this container, and the reduced record is written back with SetTroopsConsumed.
	/// The survivor total goes to the surviving_troops lifetime quest stat.
	/// </summary>
	void ProcessBattleHistory()
	{
        if (__Hitfix0_ProcessBattleHistory != null) { __Hitfix0_ProcessBattleHistory(this); return ; } ;
        if (ec.GetTagComponent().HasTag(TagEnum.mercenary_camp) && ec.pm.battleConsumptionHistory.mercsConsumed)
		{
			RemoveAllTroops();
		}
		else
		{
			int survivorsCount = 0;
			foreach(TroopModel model in ec.pm.battleConsumptionHistory.GetTroopsConsumed())
			{
				if (model.numTroops > 0)
				{
					TagEnum troopType = model.troopType;
					if (troopType != TagEnum.NULL)
					{
						if (ec.pm.battleConsumptionHistory.defensiveBonus &&
							ec.pm.battleConsumptionHistory.GetSurvivors().ContainsKey(troopType))
						{
							int survivors = ec.pm.battleConsumptionHistory.GetSurvivors()[troopType];
							survivorsCount += survivors;
							model.numTroops -= survivors;
							ec.pm.battleConsumptionHistory.ClearSurvivorsByType(troopType);
						}

						// A general is removed at most once per record. With the defensive bonus
						// it is removed only below 100 health, taken from its own health first and
						// then the shared health; e.g. own 100 and shared 40 start a cooldown at
						// 40. Without the bonus the cooldown starts at 0.
						if (TroopConfig.Get(troopType).type == TagEnum.general)
						{
							if (GetTroopCount(troopType) > 0 && model.numTroops > 0)
							{
								if (ec.pm.battleConsumptionHistory.defensiveBonus)
								{
									int health = 100;
									if (ec.pm.battleConsumptionHistory.GetGeneralHealthPercent(troopType) < 100)
									{
										health = ec.pm.battleConsumptionHistory.GetGeneralHealthPercent(troopType);
									}
									else if (ec.pm.battleConsumptionHistory.generalHealthPercent < 100)
									{
										health = ec.pm.battleConsumptionHistory.generalHealthPercent;
									}

									if (health < 100)
									{
										ec.pm.GetHero().StartGeneralCooldown(troopType, health);
										RemoveTroop(troopType);
										model.numTroops--;
									}
								}
								else
								{
									ec.pm.GetHero().StartGeneralCooldown(troopType, 0);
									RemoveTroop(troopType);
									model.numTroops--;
								}
							}
						}
						else
						{
							// Ordinary troops go one at a time until none are held or the record
							// is used up; e.g. 5 held and 7 lost removes 5 and leaves 2 in the
							// record.
							while (GetTroopCount(troopType) > 0 && model.numTroops > 0)
							{
								RemoveTroop(troopType);
								model.numTroops--;
							}
						}
						ec.pm.battleConsumptionHistory.SetTroopsConsumed(model);
					}
				}
			}
			Main.GetInstance().pm.UpdateLifetimeQuestStat(TagEnum.surviving_troops, survivorsCount);
		}
	}

	public void RemoveAllTroops()
	{
        if (__Hitfix0_RemoveAllTroops != null) { __Hitfix0_RemoveAllTroops(this); return ; } ;
        m_troops.Clear();
	}
	
	public void RemoveTroop(TagEnum type)
	{
        if (__Hitfix0_RemoveTroop != null) { __Hitfix0_RemoveTroop(this, type); return ; } ;
        // Entries are not deleted, so a type can remain at count 0; an entry already at zero logs
        // a severe message instead of going negative.
        foreach (TroopData troop in m_troops)
		{
			if (troop.Type.Equals(type))
			{
				if (troop.Count > 0)
				{
					troop.Count--;
				}
				else
				{
					DBG.Log(string.Format("Trying to remove nonexistent troop of type: {0}", troop.Type), DBG.LogSeverity.SEVERE);
				}
			}
		}
	}

	public void RemoveTroopType(TagEnum type)
	{
        if (__Hitfix0_RemoveTroopType != null) { __Hitfix0_RemoveTroopType(this, type); return ; } ;
        // Collects the entries first, because removing from m_troops inside its own foreach would
        // throw.
        List<TroopData> deleteUs = new List<TroopData>();
		foreach (TroopData troop in m_troops)
		{
			if (troop.Type.Equals(type))
			{
				deleteUs.Add(troop);
			}
		}
		foreach (TroopData deadTroop in deleteUs)
		{
			m_troops.Remove(deadTroop);
		}
	}
	
	public void Reset()
	{
        if (__Hitfix0_Reset != null) { __Hitfix0_Reset(this); return ; } ;
        if (m_troops != null)
        {
            m_troops.Clear();
        }
        // Stops every coroutine on the owning entity, not only ones started here.
        ec.StopAllCoroutines();
	}
	
	void SpawnReturningTroops()
	{
        // Units appear at the emissary spawn point; air units snap into formation at once, while
        // ground units are hidden and walked back by a coroutine.
        if (__Hitfix0_SpawnReturningTroops != null) { __Hitfix0_SpawnReturningTroops(this); return ; } ;
        List<EntityController> normalTroops = new List<EntityController>();
		List<EntityController> airtroops = new List<EntityController>();
		
		ec.RemoveAllTroopFromSimulation();
		m_firstAirType = null;
		EntityController spawnPoint = null;
		
		spawnPoint = Main.GetInstance().tagQuery.GetOne(TagEnum.emissary_spawn_point);
		
		// The loop runs over a snapshot, so changes to m_troops during spawning do not affect it.
		List<TroopData> copyList = new List<TroopData>();
		foreach (TroopData data in m_troops)
		{
			copyList.Add (data);
		}

		foreach (TroopData troop in copyList)
		{
			for (int i = 0; i < troop.Count; i++)
			{
				// Checked per unit, so an air barracks can refuse only some units of an entry; a
				// null result from AddTroopToSimulation skips that unit.
				if (CanSpawnTroop(troop))
				{
					EntityController t = Util.AddTroopToSimulation(ec, troop.Type, TroopCampHelper.MethodToFormation.NULL, false, spawnPoint);
					if (t != null)
					{

						if (t.IsAirUnit())
						{
							ec.AddTroopToCamp(t, false);
							airtroops.Add(t);
						}
						else
						{
							ec.AddTroopToCamp(t, false);
							normalTroops.Add(t);
							t.display.Hide();
						}
					}
					
				}
			}
		}
		
		airtroops.ForEach(SnapTroopToFormation);
		ec.StartCoroutine(WalkBackOneAtATime(normalTroops));
	}
	
	void SpawnTroops()
	{
        if (__Hitfix0_SpawnTroops != null) { __Hitfix0_SpawnTroops(this); return ; } ;
        // All units are added first and then snapped into formation in a second pass.
        ec.RemoveAllTroopFromSimulation();
		m_firstAirType = null;
		List<EntityController> troops = new List<EntityController>();
		foreach (TroopData troop in m_troops)
		{
			for (int i = 0; i < troop.Count; i++)
			{
				if (CanSpawnTroop(troop))
				{
					EntityController guy = Util.AddTroopToSimulation(ec, troop.Type, TroopCampHelper.MethodToFormation.NULL, false);
                    if (guy != null)
					{
						ec.AddTroopToCamp(guy);
						troops.Add (guy);
					}
				}
			}
		}
		foreach (EntityController guy in troops)
		{
			ec.MoveTroopToFormation(guy, TroopCampHelper.MethodToFormation.SNAP);
		}
	}
	
	/// <summary>
	/// Counts the entries with a nonzero count, i.e. the distinct types actually held.
	/// </summary>
	int TrueTypeCount()
	{
        if (__Hitfix0_TrueTypeCount != null) { return __Hitfix0_TrueTypeCount(this); } ;
        int type = 0;
		foreach (TroopData data in m_troops)
		{
			if (data.Count != 0)
				type ++;
		}
		return type;
	}
	
	IEnumerator WalkBackOneAtATime(List<EntityController> troops)
	{
        // The hook check sits in this non-iterator wrapper, because a method that uses yield
        // cannot return another enumerator.
        if (__Hitfix0_WalkBackOneAtATime != null) { return __Hitfix0_WalkBackOneAtATime(this, troops); } ;
        return WalkBackOneAtATimeRoutine(troops);
    }

	/// <summary>
	/// Waits three frames, pauses all ground units, and waits one more frame. It then releases them
	/// one per half second, each moving to its formation slot and shown. Map editor mode ends the
	/// loop and leaves the remaining units paused and hidden.
	/// </summary>
	IEnumerator WalkBackOneAtATimeRoutine(List<EntityController> troops)
	{
        yield return 0;
		yield return 0;
		yield return 0;
		foreach (EntityController troop in troops)
		{
			troop.Pause(true);
		}
		
		yield return 0;

        foreach (EntityController troop in troops)
        {
            if (GlobalVars.inMapEditorMode)
            {
                break;
            }

            ec.MoveTroopToFormation(troop, TroopCampHelper.MethodToFormation.MOVE);

            if (!GlobalVars.inMapEditorMode)
            {
                troop.display.Show();
            }

            troop.Pause(false);

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Passed to ForEach so that air units land in formation at once.
    /// </summary>
    private void SnapTroopToFormation(EntityController troop)
    {
        if (__Hitfix0_SnapTroopToFormation != null) { __Hitfix0_SnapTroopToFormation(this, troop); return ; } ;
        ec.MoveTroopToFormation(troop, TroopCampHelper.MethodToFormation.SNAP);
    }
}
