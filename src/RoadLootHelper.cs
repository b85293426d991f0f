/*
 * Tracks how much toll gold a raid can take from the player's roads and applies what was taken
 * back to the toll manager. InitLoot sizes the pool, StealResource lowers it, ProcessLootTaken
 * turns the taken amount into a percentage removed from tolls, and Reset zeroes everything.
 */
using UnityEngine;
using BgAnalysis;

public class RoadLootHelper : IHelper
{
	private int m_allTolls;

	private int m_initialLoot;

	private int m_lootAvailable;

	public int GetAvailableBattleResources(TagEnum type)
	{
		// Only gold is lootable, and none during a single-player attack.
		if (type == TagEnum.GOLD && !Main.GetInstance().IsInSinglePlayerAttack())
		{
			return this.m_lootAvailable;
		}
		return 0;
	}

	public int GetInitialBattleResourcesAvailable(TagEnum type)
	{
		if (type == TagEnum.GOLD)
		{
			return this.m_initialLoot;
		}
		return 0;
	}

	public void InitLoot()
	{
		int i = TollMgr.instance.GetResourceAvailable();
		if (Main.GetInstance().battleMgr.IsWorldWar())
		{
			i = 0;
		}
		this.m_allTolls = i;
		// Truncated after scaling; with 1000 in tolls and a factor of 0.2 the pool is 200, and
		// world wars give 0.
		this.m_initialLoot = (int)((float)i * GlobalVars.RESOURCE_GENERATOR_LOOT_PROTECTION);
		this.m_lootAvailable = this.m_initialLoot;
	}

	public void ProcessLootTaken()
	{
		if (Main.GetInstance().IsAttackingRealPerson() && !Main.GetInstance().IsInReplay())
		{
			// Taken amount over all tolls gives the share removed, e.g. 50 of 1000 removes 0.05;
			// applied only against real players outside replays.
			int num = this.m_initialLoot - this.m_lootAvailable;
			if (this.m_allTolls >= num && this.m_allTolls > 0)
			{
				float percentage = (float)num * 1.0f / (float)this.m_allTolls;
				TollMgr.instance.RemovePercentage(percentage);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesSubOnSteal(TagEnum.GOLD,num,TagEnum.none);
			}
		}
	}

	public void Reset()
	{
		this.m_allTolls = 0;
		this.m_initialLoot = 0;
		this.m_lootAvailable = 0;
	}

	public void StealResource(TagEnum type, int amount)
	{
		if (type == TagEnum.GOLD)
		{
			this.m_lootAvailable -= amount;
		}
	}
}
