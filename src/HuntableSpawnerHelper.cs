/*
 * Keeps the home map stocked with huntable animals, stags and event turkeys, but only while the
 * game is at the peaceful home. Each FixedUpdate compares live tag counts against caps and spawns
 * at random expansion-area points once enough time has passed since the last spawn. While a cap is
 * full, the matching timer is pinned to now, so elapsed time is counted only after a slot frees
 * up. Caps and rates come from the shared spawner config, chosen by the owner's age and changed by
 * the boost_more_animals stat. Stag and event-turkey intervals are rolled again at random after
 * each spawn, and all timers are saved and loaded as strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HuntableSpawnerHelper : IHelper
{
	/// <summary>
	/// The owning entity: its age and player stats (pm) pick the configured caps and rates, and
	/// UpdateEntity(ec) is called whenever a timer changes.
	/// </summary>
	private EntityController ec;

	private double m_lastSpawnTime;

	private double m_lastStagSpawnTime;

	/// <summary>
	/// Rolled value that StagRespawnTime multiplies by 3600 before it is compared with elapsed game
	/// time.
	/// </summary>
	private double m_stagRespawnTime;

	private double m_lastEventTurkeySpawnTime;

	/// <summary>
	/// Rolled value that EventTurkeyRespawnTime multiplies by 60 before it is compared with elapsed
	/// game time.
	/// </summary>
	private double m_eventTurkeyRespawnTime;

	public HuntableSpawnerHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public HuntableSpawnerHelperConfig Config()
	{
		return ec.c.huntableSpawnerHelperConfig;
	}

	public double EventTurkeyRespawnTime()
	{
		return m_eventTurkeyRespawnTime * 60.0;
	}

	public void FixedUpdate()
	{
		// Away from home nothing spawns and no timer moves, so elapsed time keeps growing and can
		// set off several catch-up spawns on return.
		if (!Main.GetInstance().IsAtPeacefulHome())
		{
			return;
		}
		if (Main.GetInstance().tagQuery.Get(TagEnum.huntable).Count < MaxAnimals())
		{
			double sinceLastSpawn = Main.getTime() - m_lastSpawnTime;
			if (sinceLastSpawn > RespawnRate())
			{
				// Catch-up spawning: each elapsed respawn interval adds one animal, capped by
				// MaxAnimals. For example, 2.5 intervals spawn 2 animals.
				for (int i = 0; (double)i < Mathf.Min(Mathf.Floor((float)(sinceLastSpawn / RespawnRate())), MaxAnimals()); i++)
				{
					Vector3 randomPointInExpansionArea = Util.GetRandomPointInExpansionArea();
					EntityController entityController = GameObjectFactory.CreateEntityByConfig(GetRandomHuntable(), ec.pm);
					entityController.ForcePosition(randomPointInExpansionArea);
					entityController.isobody.MarkPositionSafeForPersistence();
					Main.GetInstance().AddToSimulation(entityController);
					Main.GetInstance().InsertEntity(entityController);
					// The timer is set to now rather than moved forward by one interval, so any
					// fractional interval left over is dropped.
					m_lastSpawnTime = Main.getTime();
					Main.GetInstance().UpdateEntity(ec);
				}
			}
		}
		else
		{
			// Holding the timer at now while at the cap means a freed slot waits a full
			// RespawnRate before it is refilled.
			m_lastSpawnTime = Main.getTime();
		}
		if (Main.GetInstance().tagQuery.Get(TagEnum.stag).Count < MaxStags())
		{
			double sinceLastStag = Main.getTime() - m_lastStagSpawnTime;
			if (sinceLastStag > StagRespawnTime())
			{
				Vector3 stagPosition = Util.GetRandomPointInExpansionArea();
				EntityController stag = GameObjectFactory.CreateEntityByConfig(TagEnum.stag, ec.pm);
				stag.ForcePosition(stagPosition);
				Main.GetInstance().AddToSimulation(stag);
				Main.GetInstance().InsertEntity(stag);
				// Restarts the stag timer and rolls the next interval in one step.
				SetStagTime();
			}
		}
		else
		{
			m_lastStagSpawnTime = Main.getTime();
		}
		FixedUpdate_SpawnEventTurkeys();
	}

	private void FixedUpdate_SpawnEventTurkeys()
	{
		// Event turkeys spawn only while at least one event_boost_turkey entity exists.
		if (Main.GetInstance().tagQuery.Get(TagEnum.event_boost_turkey).Count <= 0)
		{
			return;
		}
		if (Main.GetInstance().tagQuery.Get(TagEnum.event_turkey).Count < MaxEventTurkeys())
		{
			double sinceLastTurkey = Main.getTime() - m_lastEventTurkeySpawnTime;
			if (sinceLastTurkey > EventTurkeyRespawnTime())
			{
				Vector3 randomPointInExpansionArea = Util.GetRandomPointInExpansionArea();
				EntityController entityController = GameObjectFactory.CreateEntityByConfig(TagEnum.event_turkey, ec.pm);
				entityController.ForcePosition(randomPointInExpansionArea);
				Main.GetInstance().AddToSimulation(entityController);
				Main.GetInstance().InsertEntity(entityController);
				SetEventTurkeyTime();
			}
		}
		else
		{
			m_lastEventTurkeySpawnTime = Main.getTime();
		}
	}

	/// <summary>
	/// Builds a draw list where each tag appears as many times as its weight, so a uniform index
	/// gives a weighted pick. For example, weights 3 and 1 give a 75/25 split. Lists are matched to
	/// huntableTags by position. Tags already at their per-tag maximum add nothing, and bears need
	/// age 3 or more for their normal entries.
	/// </summary>
	private TagEnum GetRandomHuntable()
	{
		List<TagEnum> draw = new List<TagEnum>();
		int tagIndex = 0;
		bool bearsAllowed = ec.GetAge() >= 3;
		List<FuzzedInt> weights = Config().huntableWeights;
		// With boost_more_animals, the bonus weights replace the normal ones.
		if (ec.pm.GetTotalStat(TagEnum.boost_more_animals) > 0)
		{
			weights = Config().bonusHuntableWeights;
		}
		foreach (FuzzedInt weight in weights)
		{
			if (Main.GetInstance().tagQuery.Get(Config().huntableTags[tagIndex]).Count < Config().huntableMaximums[tagIndex].Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients))
			{
				if (Config().huntableTags[tagIndex] != TagEnum.bear || bearsAllowed)
				{
					for (int i = 0; i < weight.Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients); i++)
					{
						draw.Add(Config().huntableTags[tagIndex]);
					}
				}
				// The tech stat adds the same weight a second time for bears and boars, so a boar
				// weight of 4 becomes 8 entries. This step does not check bearsAllowed.
				if (ec.pm.GetTotalStat(TagEnum.TECH_BEAR_BOAR_CHANCE) > 0 && (Config().huntableTags[tagIndex] == TagEnum.bear || Config().huntableTags[tagIndex] == TagEnum.boar))
				{
					int bonusWeight = weights[tagIndex].Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients);
					for (int j = 0; j < bonusWeight; j++)
					{
						draw.Add(Config().huntableTags[tagIndex]);
					}
				}
			}
			tagIndex++;
		}
		int index = Util.RandomRange(0, draw.Count);
		return draw[index];
	}

	/// <summary>
	/// Each timer is stored as double.ToString text, and LoadObject reads it back with
	/// double.Parse.
	/// </summary>
	public object GetSaveObject()
	{
		Dictionary<string, object> saveData = new Dictionary<string, object>();
		saveData["m_lastSpawnTime"] = m_lastSpawnTime.ToString();
		saveData["m_lastStagSpawnTime"] = m_lastStagSpawnTime.ToString();
		saveData["m_stagRespawnTime"] = m_stagRespawnTime.ToString();
		saveData["m_lastEventTurkeySpawnTime"] = m_lastEventTurkeySpawnTime.ToString();
		saveData["m_eventTurkeyRespawnTime"] = m_eventTurkeyRespawnTime.ToString();
		return saveData;
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveData = obj as Dictionary<string, object>;
		// Only m_lastSpawnTime is required. The other keys are optional, and when one is absent
		// the matching field keeps its current value.
		m_lastSpawnTime = double.Parse((string)saveData["m_lastSpawnTime"]);
		if (saveData.ContainsKey("m_lastStagSpawnTime"))
		{
			m_lastStagSpawnTime = double.Parse((string)saveData["m_lastStagSpawnTime"]);
		}
		if (saveData.ContainsKey("m_stagRespawnTime"))
		{
			m_stagRespawnTime = double.Parse((string)saveData["m_stagRespawnTime"]);
		}
		if (saveData.ContainsKey("m_lastEventTurkeySpawnTime"))
		{
			m_lastEventTurkeySpawnTime = double.Parse((string)saveData["m_lastEventTurkeySpawnTime"]);
		}
		if (saveData.ContainsKey("m_eventTurkeyRespawnTime"))
		{
			m_eventTurkeyRespawnTime = double.Parse((string)saveData["m_eventTurkeyRespawnTime"]);
		}
	}

	/// <summary>
	/// With the boost, the age-3 cap is used whatever the real age and raised by the stat as a
	/// percentage: cap 10 and stat 50 give 10 × 1.5 = 15. Without the boost, or when the scaled
	/// value is 0 or less, the cap for the owner's age is returned.
	/// </summary>
	public int MaxAnimals()
	{
		int age = ec.GetAge();
		double totalStat = ec.pm.GetTotalStat(TagEnum.boost_more_animals);
		double boostedMax = 0.0;
		if (totalStat > 0.0)
		{
			age = 3;
			boostedMax = Config().maxAnimalsOnMap[age - 1].Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients) * (float)((100.0 + totalStat) / 100.0);
		}
		return (boostedMax <= 0.0) ? Config().maxAnimalsOnMap[age - 1].Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients) : ((int)boostedMax);
	}

	/// <summary>
	/// The cap comes from the global event_boost_turkey boost effect, not from this helper's
	/// config.
	/// </summary>
	private int MaxEventTurkeys()
	{
		return Main.gameConfig.entities[TagEnum.event_boost_turkey].boostHelperConfig.GetEffect(TagEnum.event_boost_turkey_max).amount;
	}

	private int MaxSpawnRateEventTurkeys()
	{
		return Main.gameConfig.entities[TagEnum.event_boost_turkey].boostHelperConfig.GetEffect(TagEnum.event_boost_turkey_spawn_rate).max;
	}

	public int MaxStags()
	{
		int age = ec.GetAge();
		// Adds BONUS_STAGS from Main's pm, not from the owner's pm.
		return Config().maxStagsOnMap[age - 1].Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients) + Main.GetInstance().pm.GetTotalStat(TagEnum.BONUS_STAGS);
	}

	private int MinSpawnRateEventTurkeys()
	{
		return Main.gameConfig.entities[TagEnum.event_boost_turkey].boostHelperConfig.GetEffect(TagEnum.event_boost_turkey_spawn_rate).min;
	}

	/// <summary>
	/// With zeroed timers, the whole game time counts as elapsed, so the next FixedUpdate can spawn
	/// at once.
	/// </summary>
	public void Reset()
	{
		m_lastSpawnTime = 0.0;
		m_lastStagSpawnTime = 0.0;
		m_stagRespawnTime = 0.0;
		m_lastEventTurkeySpawnTime = 0.0;
		m_eventTurkeyRespawnTime = 0.0;
	}

	/// <summary>
	/// With the boost, the age-3 rate is shortened by the stat percent: rate 600 and stat 25 give
	/// 600 × 0.75 = 450. A stat of 100 or more makes the product 0 or less, and the unscaled age-3
	/// rate is returned instead.
	/// </summary>
	public double RespawnRate()
	{
		int age = ec.GetAge();
		int totalStat = ec.pm.GetTotalStat(TagEnum.boost_more_animals);
		double boostedRate = 0.0;
		if (totalStat > 0)
		{
			age = 3;
			boostedRate = Config().respawnRates[age - 1].Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients) * ((100 - totalStat) / 100f);
		}
		return (boostedRate <= 0.0) ? Config().respawnRates[age - 1].Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients) : boostedRate;
	}

	public void SetEventTurkeyTime()
	{
		m_lastEventTurkeySpawnTime = Main.getTime();
		// Rolls between the spawn-rate effect's min and max.
		m_eventTurkeyRespawnTime = Util.RandomFloatBetween(MinSpawnRateEventTurkeys(), MaxSpawnRateEventTurkeys());
		Main.GetInstance().UpdateEntity(ec);
	}

	public void SetStagTime()
	{
		m_lastStagSpawnTime = Main.getTime();
		// The config min and max are read through Get with the shared coefficients before the
		// roll.
		m_stagRespawnTime = Util.RandomFloatBetween(Config().stagRespawnRateMin.Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients), Config().stagRespawnRateMax.Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients));
		Main.GetInstance().UpdateEntity(ec);
	}

	public double StagRespawnTime()
	{
		return m_stagRespawnTime * 3600.0;
	}
}
