/*
 * Spawns debris entities from FixedUpdate while the game is at the peaceful home and a search is
 * armed. Once the age-based respawn interval has passed and total debris is under that age's cap,
 * a weighted pick chooses a kind still under its own maximum, and then a destination is sought for
 * it. A spawn or any failed check disarms the search until Reset. A failed destination lookup
 * leaves it armed. Only m_lastSpawnTime is saved and loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebrisSpawnerHelper : IHelper
{
	private EntityController ec;

	private double m_lastSpawnTime;

	/// <summary>
	/// Set by Reset. It stays true while no destination is found, so each FixedUpdate tries again.
	/// </summary>
	private bool m_searchForLoc;

	public DebrisSpawnerHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public void FixedUpdate()
	{
		if (!Main.GetInstance().IsAtPeacefulHome() || !this.m_searchForLoc)
		{
			return;
		}
		double elapsed = Main.getTime() - this.m_lastSpawnTime;
		if (elapsed > this.RespawnRate())
		{
			// GetRandomDebris gives NULL when every kind is at its own maximum.
			TagEnum debrisTag = TagEnum.NULL;
			if (Main.GetInstance().tagQuery.Get(TagEnum.debris).Count < this.MaxDebris())
			{
				debrisTag = this.GetRandomDebris();
			}
			if (debrisTag != TagEnum.NULL)
			{
				Vector3 destination = Vector3.zero;
				if (Util.TryToGetDestination(out destination))
				{
					EntityController entityController = GameObjectFactory.CreateEntityByConfig(debrisTag, this.ec.pm);
					entityController.ForcePosition(destination);
					entityController.isobody.MarkPositionSafeForPersistence();
					Main.GetInstance().AddToSimulation(entityController);
					Main.GetInstance().InsertEntity(entityController);
					// The timestamp changes before UpdateEntity runs on the owner, so that call
					// sees the new spawn time.
					this.m_lastSpawnTime = Main.getTime();
					Main.GetInstance().UpdateEntity(this.ec);
					this.m_searchForLoc = false;
				}
			}
			else
			{
				this.m_searchForLoc = false;
			}
		}
		else
		{
			// Being too early still disarms the search. For example, with rate 300, last spawn
			// 1000 and time 1200, elapsed is 200, so nothing spawns until the next Reset.
			this.m_searchForLoc = false;
		}
	}

	private TagEnum GetRandomDebris()
	{
		List<TagEnum> weightedTags = new List<TagEnum>();
		int index = 0;
		foreach (FuzzedInt weight in this.ec.c.debrisSpawnerHelperConfig.debrisWeights)
		{
			// debrisTags, debrisWeights and debrisMaximums are parallel lists read by one index.
			// If kind A has weight 3 and kind B has weight 1, and both are under their caps, the
			// list becomes [A,A,A,B], so A fills three of four entries.
			if (Main.GetInstance().tagQuery.Get(this.ec.c.debrisSpawnerHelperConfig.debrisTags[index]).Count < this.ec.c.debrisSpawnerHelperConfig.debrisMaximums[index].Get(ref DebrisSpawnerHelperConfig.debrisSpawnerCoefficients))
			{
				for (int i = 0; i < weight.Get(ref DebrisSpawnerHelperConfig.debrisSpawnerCoefficients); i++)
				{
					weightedTags.Add(this.ec.c.debrisSpawnerHelperConfig.debrisTags[index]);
				}
			}
			index++;
		}
		if (weightedTags.Count == 0)
		{
			return TagEnum.NULL;
		}
		int pick = Util.RandomRange(0, weightedTags.Count);
		return weightedTags[pick];
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> saveData = new Dictionary<string, object>();
		saveData["m_lastSpawnTime"] = this.m_lastSpawnTime.ToString();
		return saveData;
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveData = obj as Dictionary<string, object>;
		this.m_lastSpawnTime = double.Parse((string)saveData["m_lastSpawnTime"]);
	}

	public int MaxDebris()
	{
		int age = this.ec.GetAge();
		// Ages start at 1, so age 1 reads entry 0. RespawnRate indexes the same way.
		return this.ec.c.debrisSpawnerHelperConfig.maxDebrisOnMap[age - 1].Get(ref DebrisSpawnerHelperConfig.debrisSpawnerCoefficients);
	}

	public void Reset()
	{
		this.m_searchForLoc = true;
		this.m_lastSpawnTime = 0.0;
	}

	public double RespawnRate()
	{
		int age = this.ec.GetAge();
		return this.ec.c.debrisSpawnerHelperConfig.respawnRates[age - 1].Get(ref DebrisSpawnerHelperConfig.debrisSpawnerCoefficients);
	}
}
