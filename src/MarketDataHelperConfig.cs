/*
 * Wraps one UpgradeConfig passed to SetConfig, which must run before any getter. The cost getters
 * read the config's first persistent cost delta, which stays unset when that list is empty.
 */
using UnityEngine;

public class MarketDataHelperConfig
{
	private UpgradeConfig m_config;
	private DeltaConfig m_costConfig;
	public MarketDataHelperConfig()
	{
	}

	public void SetConfig(UpgradeConfig config)
	{
		this.m_config = config;
		if (this.m_config.persistentCostDeltas.Count > 0)
		{
			this.m_costConfig = this.m_config.persistentCostDeltas[0];
		}
	}

	public int GetNumRequiredCitizens()
	{
		return this.m_config.numCitizens;
	}

	public float GetBuildTime()
	{
		// Scales the configured time by 60, so a time of 2 gives 120.
		return this.m_config.time * 60F;
	}

	public string GetDisplayName()
	{
		return "No Title";
	}

	public string GetDescription()
	{
		return string.Empty;
	}

	public TagEnum GetCostType()
	{
		return this.m_costConfig.tag;
	}

	public int GetCostAmount()
	{
		return this.m_costConfig.GetAmount();
	}
}
