/*
 * Read-only accessors for the battle state held by the other parts of BattleMgr. Counters stored
 * as FuzzedInt are turned into plain ints through Get(ref battleCoefficients), and each collection
 * getter copies them into a fresh dictionary or list. Some getters compute their result instead of
 * reading a field. Combat value and resource totals come from the entities Main's tagQuery returns
 * when called. Rating and treaty results combine m_battleConfig, the defender's PlayerModel and
 * the player's own stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleMgr {
	public int GetDamagePercent()
	{
		return m_damagePercent;
	}

	/// <summary>
	/// Builds a new dictionary of decoded counts on every call, so callers can change the result
	/// without touching m_deadTroops.
	/// </summary>
	public Dictionary<TagEnum, int> GetDeadTroops()
	{
		Dictionary<TagEnum, int> dead = new Dictionary<TagEnum, int>();
		foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in m_deadTroops)
		{
			dead.Add(kvp.Key, kvp.Value.Get(ref battleCoefficients));
		}

		return dead;
	}

	/// <summary>
	/// Sums an integer combat value over every tagged building, the units soldier towers spawn, and
	/// at most six walls. Each term is truncated to int before it is added.
	/// </summary>
	public int GetDefenderCombatValue()
	{
		//make a trace through the defense to find trial buildings/ walls
		List<EntityController> trialBuildings = Main.GetInstance().tagQuery.Get(TagEnum.building);
		List<EntityController> trialWalls = Main.GetInstance().tagQuery.Get(TagEnum.wall);

		int cv = 0;
		foreach (EntityController building in trialBuildings)
		{
			float dmg = building.GetStats().Get(TagEnum.DAMAGE);
			// A building with no damage gets speed 1, so its attack speed is never read and its
			// damage term is just 0.
			float spd = dmg <= 0f ? 1f : building.GetStats().Get(TagEnum.ATTACK_SPEED);
			float hp = building.GetMaxHealth();

			// For example, damage 10, attack speed 2 and max health 500 give 22*10/2 + 500 = 610.
			float spam = (22f * dmg) / spd + hp;

			cv += (int)(spam);

			//see if the defense spawns units
			if (building.HasTag(TagEnum.defender_tower_soldier))
			{
				DefenderFactoryHelper defenderFactory = building.GetDefenderFactoryHelper();
				EntityController defender = defenderFactory.GetSpawnedDefender();

				//Get values for this defender
				TroopHelper troopHelper = defender.GetTroopHelper();
				dmg = troopHelper.damage;
				spd = troopHelper.attackSpeed;
				hp = defender.GetMaxHealth();
				int maximumCount = defenderFactory.MaxDefenders();

				// The spawned defender's value is scaled by the factory's maximum count. For
				// example, damage 5, speed 1 and health 100 give 210, and a maximum of 3 adds 630.
				spam = (22f * dmg)/spd + hp;
				float count = maximumCount;

				cv += (int)((spam * count));
			}
		}


		//Count up defensive walls but let's just assume 6 walls in a battle
		int limiter = 6;
		foreach (EntityController wall in trialWalls)
		{
			// Only the first six walls in tagQuery order add their max health; any further walls
			// are ignored.
			if (limiter <= 0)
			{	//reached the 6 count, break out of count and return
				return cv;
			}
			
			float hp = wall.GetMaxHealth();

			cv += (int)((hp));

			limiter--;
		}

		return cv;
	}
	
	public PlayerModel GetDefenderModel()
	{
		if (m_battleConfig == null)
		{
			return null;
		}

		return m_battleConfig.defenderModel;
	}
	
	public int GetDefendersKilled()
	{
		return m_defendersKilled;
	}
	
	public bool GetDefensiveBonus()
	{
		return m_defensiveBonus;
	}

	/// <summary>
	/// counterVal is 1-based, so 1 returns the first deployed troop. A value of 0 or one above the
	/// count makes the List indexer throw.
	/// </summary>
	public EntityController GetDeployedTroopByCount(int counterVal)
	{
		return m_deployedTroops[counterVal-1];
	}

	public int GetDeployedTroopCount()
	{
		return m_deployedTroops.Count;
	}

	public List<EntityController> GetDeployedTroops()
	{
		// Returns the stored list itself, not a copy, so changes made through it alter the
		// battle's deployed troops.
		return m_deployedTroops;
	}

	public int GetEndingFood()
	{
		return m_endingFood;
	}
	
	public int GetEndingGold()
	{
		return m_endingGold;
	}
	
	public int GetEndingOil()
	{
		return m_endingOil;
	}
	
	public bool GetFoodBonus()
	{
		return m_foodBonus;
	}
	
	public int GetFoodCap()
	{
		return m_foodCap;
	}

	public int GetForestDefendersLevel()
	{
		return m_forestDefendersLevel;
	}
	
	public Main.GamePlayState GetGameState()
	{
		// Reads m_battleConfig without the null check GetDefenderModel makes, so a config must be
		// set before this is called.
		return m_battleConfig.gameState;
	}
	
	public bool GetGoldBonus()
	{
		return m_goldBonus;
	}
	
	public int GetGoldCap()
	{
		return m_goldCap;
	}

	public int GetHighestGarrisonDefenderLevel()
	{
		return m_highestGarrisonDefenderLevel;
	}

	public Dictionary<TagEnum, int> GetLootedCollectibles()
	{
		Dictionary<TagEnum, int> looted = new Dictionary<TagEnum, int>();
		foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in m_lootedCollectibles)
		{
			looted.Add(kvp.Key, kvp.Value.Get(ref battleCoefficients));
		}

		return looted;
	}
	
	public int GetLossRatingDelta()
	{
		return m_battleConfig.loss_rating_delta;
	}
	
	public string GetMapId()
	{
		return m_mapId;
	}
	
	public int GetMaxNumTroopsInTray(TagEnum tag)
	{
		return Main.GetInstance().troopMgr.GetMaxNumTroopsInTray(tag);
	}
	
	public int GetMaxRatingPointsWin()
	{
		// Reads the rating_deltas entry at the max-star index, which is the win reward for the
		// best result.
		return m_battleConfig.rating_deltas[GlobalVars.MAX_STAR_INDEX];
	}
	
	public int GetMaxResource(TagEnum key)
	{
		List<EntityController> storage;
		int resource = 0;
		// Only FOOD, GOLD and OIL map to a storage tag; any other key returns 0 without querying.
		if (key == TagEnum.FOOD)
			storage = Main.GetInstance().tagQuery.Get(TagEnum.food_store);
		else if (key == TagEnum.GOLD)
			storage = Main.GetInstance().tagQuery.Get(TagEnum.gold_store);
		else if (key == TagEnum.OIL)
			storage = Main.GetInstance().tagQuery.Get(TagEnum.oil_store);
		else
			return 0;
		foreach (EntityController entity in storage)
		{
			resource += entity.GetMaxResource(key);
		}
		// A negative capacity sum is clamped to 0.
		if (resource < 0)
			resource = 0;
		return resource;
	}
	
	public string GetName()
	{
		return m_name;
	}
	
	public TagEnum GetNation()
	{
		return m_nation;
	}
	
	public int GetNumTroopsInTray(TagEnum tag)
	{
		return Main.GetInstance().troopMgr.GetNumTroopsInTray(tag);
	}
	
	public bool GetOilBonus()
	{
		return m_oilBonus;
	}
	
	public int GetOilCap()
	{
		return m_oilCap;
	}
	
	public PlayerStatusModel GetPlayerBeingAttackedStatusModel()
	{
		return m_playerBeingAttackedStatusModel;
	}
	
	public int[] GetRatingDeltas()
	{
		return m_battleConfig.rating_deltas;
	}
	
	public int GetRatingPointsLose()
	{
		//No trophies are lost below the starting trophies, nor when the player did not start the attack
		if(m_startingRating < GlobalVars.PLAYER_STARTING_TROPHIES || !m_playerStartedAttack)
		{
			return 0;
		}
	
		// The choice depends on rating_deltas, not on loss_rating_delta. Without deltas, the
		// locally stored m_ratingPointsLose is used.
		if (m_battleConfig.rating_deltas == null)
			return m_ratingPointsLose;
		return m_battleConfig.loss_rating_delta;
	}
	
	public int GetRatingPointsWin()
	{
		if (m_battleConfig.rating_deltas == null)
			return m_ratingPointsWin;
		// With no victory the reward is 0. Otherwise the victory count is a 1-based index, so 2
		// victories read rating_deltas[1].
		if (m_victoryCount < 1)
			return 0;
		return m_battleConfig.rating_deltas[m_victoryCount - 1];
	}
	
	
	public double GetReplayBattleDuration()
	{
		// The replay's battle time is the last command's timestamp minus the time spent searching
		// before the battle.
		return m_lastReplayCommandTime - m_replaySearchDuration;
	}
	
	public void GetTestResource(TagEnum key)
	{
		// Debug aid only: logs both lootable amounts per lootable entity and returns nothing.
		if (key == TagEnum.FOOD || key == TagEnum.GOLD || key == TagEnum.OIL)
		{
			foreach (EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.attack_lootable))
			{
				Debug.Log(
					string.Format(
						"Item is {0}, num1 = {1}, num2 = {2}",
						entity.GetDisplayName(),
						entity.GetAvailableBattleResources(key),
						entity.GetAvailableBattleRoadResources(key)
					)
				);
			}
		}
	}
	
	public int GetResource(TagEnum key)
	{
		int resource = 0;
		if (key == TagEnum.FOOD || key == TagEnum.GOLD || key == TagEnum.OIL)
		{
			// As a side effect, m_initialResourceContainers is replaced with the lootables found
			// on this call.
			m_initialResourceContainers = Main.GetInstance().tagQuery.Get(TagEnum.attack_lootable);
			foreach (EntityController entity in m_initialResourceContainers)
			{
				// Each container adds both its battle amount and its road amount to the total.
				resource += entity.GetAvailableBattleResources(key);
				resource += entity.GetAvailableBattleRoadResources(key);
			}
		}
		else
		{
			// Any key other than the three resources is read as a total stat of the defender
			// model, which must exist here.
			resource += GetDefenderModel().GetTotalStat(key);
		}
		if (resource < 0)
			resource = 0;
		return resource;
	}
	
	public Dictionary<TagEnum, int> GetSpellsBrought()
	{
		Dictionary<TagEnum, int> brought = new Dictionary<TagEnum, int>();
		foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in m_spellsBrought)
		{
			brought.Add(kvp.Key, kvp.Value.Get(ref battleCoefficients));
		}

		return brought;
	}
	
	public Dictionary<TagEnum, int> GetSpellsUsed()
	{
		Dictionary<TagEnum, int> used = new Dictionary<TagEnum, int>();
		foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in m_spellsUsed)
		{
			used.Add(kvp.Key, kvp.Value.Get(ref battleCoefficients));
		}

		return used;
	}
	
	public Dictionary<TagEnum, int> GetSpellsUsedLevels()
	{
		Dictionary<TagEnum, int> usedLevels = new Dictionary<TagEnum, int>();
		foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in m_spellsUsedLevels)
		{
			usedLevels.Add(kvp.Key, kvp.Value.Get(ref battleCoefficients));
		}

		return usedLevels;
	}
	
	public int GetSpellUsed(TagEnum key)
	{
		if(m_spellsUsed.ContainsKey(key))
		{
			return m_spellsUsed[key].Get(ref battleCoefficients);
		}
		return 0;
	}

	public Dictionary<TagEnum, int> GetSpentTroops()
	{
		Dictionary<TagEnum, int> spent = new Dictionary<TagEnum, int>();
		foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in m_deployedCount)
		{
			spent.Add(kvp.Key, kvp.Value.Get(ref battleCoefficients));
		}

		return spent;
	}

	public int GetStartingFood()
	{
		return m_startingFood;
	}
	
	public int GetStartingGold()
	{
		return m_startingGold;
	}
	
	public int GetStartingOil()
	{
		return m_startingOil;
	}
	
	public int GetStartingRating()
	{
		return m_startingRating;
	}

	public List<KeyValuePair<TagEnum, int>> GetBonusCollectibleList()
	{
		List<KeyValuePair<TagEnum, int>> toReturn = new List<KeyValuePair<TagEnum, int>>();

		for (int i = 0; i < m_bonusCollectibleList.Count; i++)
		{
			// The -1 default is never added, because entries whose FuzzedInt is null are skipped.
			int v = -1;

			if (m_bonusCollectibleList[i].Value != null)
			{
				v = m_bonusCollectibleList[i].Value.Get(ref battleCoefficients);
				toReturn.Add(new KeyValuePair<TagEnum, int>(m_bonusCollectibleList[i].Key, v));
			}


		}

		return toReturn;
	}

	public Dictionary<TagEnum, FuzzedInt> GetStartingTradeGoods()
	{
		// Unlike the other collection getters, this returns the stored FuzzedInt dictionary
		// undecoded and uncopied.
		return m_startingTradeGoods;
	}
	
	public int GetSurvivorCount(TagEnum key)
	{
		if (m_survivors.ContainsKey(key))
		{
			return m_survivors[key].Get(ref battleCoefficients);
		}
		return 0;
	}

	public Dictionary<TagEnum, int> GetSurvivors()
	{
		Dictionary<TagEnum, int> survivors = new Dictionary<TagEnum, int>();
		foreach (KeyValuePair<TagEnum, FuzzedInt> kvp in m_survivors)
		{
			survivors.Add(kvp.Key, kvp.Value.Get(ref battleCoefficients));
		}

		return survivors;
	}

	public int GetTotalNumSurvivors()
	{
		int total = 0;
		// Adds the decoded count of every survivor type; with no survivors the total is 0.
		foreach (TagEnum key in m_survivors.Keys)
		{
			total += m_survivors[key].Get(ref battleCoefficients);
		}

		return total;
	}

	public int GetTradeGoodCap()
	{
		return m_tradeGoodCap;
	}

	//Return the length of a treaty, useBonus returns if treaty, the treaty duration with the providences bonus, else just returns the treaty duration.
	public double GetTreatyLength(TagEnum treatyTag, PlayerModel pm, bool useBonus = true)
	{
		//If the player does not have a treaty then just use the PeaceTreatyConfig.
		double treatyLength = pm.GetTotalStat(treatyTag);
		// A zero stat falls back to PeaceTreatyConfig for every tag except treaty_loot. A loot
		// treaty with zero stat gets no defender bonus in the switch, so it returns 0 even after
		// the percentage is applied.
		if(treatyLength == 0 && treatyTag != TagEnum.treaty_loot)
		{
			PeaceTreatyConfig treatyConfig = PeaceTreatyConfig.Get(treatyTag);
			return treatyConfig.GetTreatyLength(pm, useBonus);
		}

		double timebonusPercentage = pm.GetTotalStat(TagEnum.TECH_PEACETREATY_BONUS);
		double treatyLengthP2 = 0;
		double defenderBonus = 0;

		//Switch on the tag for the bonus tags.
		switch (treatyTag)
		{
			case TagEnum.treaty_battle_minor:
				// The defender model's bonus hours are converted to seconds by multiplying by
				// 3600. This bonus comes from the defender, not from pm.
				defenderBonus = System.Convert.ToDouble(GetDefenderModel().GetTotalStat(TagEnum.TECH_MINOR_PEACE_TREATY_BONUS_HOURS) * 3600);
				break;
			case TagEnum.treaty_battle_medium:
				defenderBonus = System.Convert.ToDouble(GetDefenderModel().GetTotalStat(TagEnum.TECH_MAJOR_PEACE_TREATY_BONUS_HOURS) * 3600);
				break;
			case TagEnum.treaty_battle_major:
				defenderBonus = System.Convert.ToDouble(GetDefenderModel().GetTotalStat(TagEnum.TECH_MAXIMUM_PEACE_TREATY_BONUS_HOURS) * 3600);
				break;
		}

		//Get treaty time and add the defender's bonus time.
		treatyLengthP2 = treatyLength + defenderBonus;

		//If use bonus is true then calculate the timeBonusPercentage
		if (useBonus)
		{
			// For example, a stat of 86400 plus 2 bonus hours (7200) gives 93600, and a 25 percent
			// tech bonus makes that 117000.
			treatyLengthP2 *= (100 + timebonusPercentage) / 100;
		}

		return treatyLengthP2;
	}

	public IEnumerable<TagEnum> GetTroopDamageKeys()
	{
		// Exposes the live key collection of m_troopsTotalDamage. Enumerating it while the
		// dictionary changes would throw.
		return m_troopsTotalDamage.Keys;
	}

	public int GetTroopsKilled()
	{
		return m_troopsKilled;
	}
	
	public float GetTroopTotalDamage(TagEnum troopType)
	{
		// A troop type with no recorded damage returns 0 instead of throwing.
		if(m_troopsTotalDamage.ContainsKey(troopType))
		{
			return m_troopsTotalDamage[troopType];
		}
		return 0;
	}
	
	public int GetVictoryAnimCount()
	{
		return m_victoryAnimCount;
	}
	
	public int GetVictoryCount()
	{
		return m_victoryCount;
	}

	public List<TagEnum> GetVictoryMessages()
	{
		return m_victoryMessages;
	}

	public double GetVictoryTime()
	{
		return m_victoryTime;
	}
}
