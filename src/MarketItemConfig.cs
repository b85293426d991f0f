/*
 * Holds one market item's settings read from XML, and looks items up by tag in the game's loaded
 * market item list. GetManyByXml builds that list node by node through GetByXml. The static
 * helpers find an item by tag and then index its ramping cost and ramping time lists by how many
 * of the item already exist in the world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketItemConfig
{
	public TagEnum tag;

	public int displayNameID;

	public string purchaseType;

	public string category;

	/// <summary>
	/// One cost per owned count; the last entry applies once the count runs past the list.
	/// </summary>
	public List<DeltaConfig> rampingCosts;

	/// <summary>
	/// Build times indexed the same way as rampingCosts.
	/// </summary>
	public List<int> rampingTimes;

	public TagEnum buildingPreReq;

	public double percent;

	public int maxShowAge;

	public MarketItemConfig()
	{
	}

	/// <summary>
	/// Linear search that returns the first item whose tag matches, or null if none does.
	/// </summary>
	public static MarketItemConfig GetByName(TagEnum name)
	{
		foreach (MarketItemConfig marketItemConfig in Main.gameConfig.marketItems)
		{
			if (marketItemConfig.tag == name)
			{
				return marketItemConfig;
			}
		}
		return null;
	}

	/// <summary>
	/// Both the rampingCosts and rampingTimes child nodes must exist, since FindChild's result is
	/// iterated directly; percent is not read here.
	/// </summary>
	public static MarketItemConfig GetByXml(BXmlNode node)
	{
		MarketItemConfig marketItemConfig = new MarketItemConfig
		{
			tag = Util.XmlTagEnumNoEdit(node, "name"),
			displayNameID = Util.XmlInt(node, "displayNameID", 0),
			purchaseType = Util.XmlString(node, "purchaseType", string.Empty),
			category = Util.XmlString(node, "category", string.Empty),
			buildingPreReq = Util.XmlTagEnumNoEdit(node, "buildingPreReq"),
			maxShowAge = Util.XmlInt(node, "maxShowAge", 0),
			rampingCosts = new List<DeltaConfig>()
		};
		BXmlNode bxmlNode = node.FindChild("rampingCosts");
		foreach (BXmlNode bxmlNode2 in bxmlNode.FindChildren("cost"))
		{
			DeltaConfig deltaConfig = new DeltaConfig();
			// The XML cost amount is stored through FuzzedInt with the shared delta coefficients
			// rather than as a plain int.
			deltaConfig.amount = FuzzedInt.Create(ref DeltaConfig.deltaCoefficients, Util.XmlInt(bxmlNode2, "costAmount", 0));
			deltaConfig.tag = Util.XmlTagEnumNoEdit(bxmlNode2, "costType");
			marketItemConfig.rampingCosts.Add(deltaConfig);
		}
		marketItemConfig.rampingTimes = new List<int>();
		foreach (BXmlNode bxmlNode3 in node.FindChild("rampingTimes").FindChildren("time"))
		{
			marketItemConfig.rampingTimes.Add(Util.XmlInt(bxmlNode3, "amount", 0));
		}
		return marketItemConfig;
	}

	public static List<MarketItemConfig> GetManyByXml(BXmlNodeIterator nodes)
	{
		List<MarketItemConfig> list = new List<MarketItemConfig>();
		foreach (BXmlNode node in nodes)
		{
			MarketItemConfig byXml = MarketItemConfig.GetByXml(node);
			list.Add(byXml);
		}
		return list;
	}

	public bool IsBuildingRequirementMet()
	{
		// TAG_NONE means the item has no building prerequisite.
		if (this.buildingPreReq == TagEnum.TAG_NONE)
		{
			return true;
		}
		EntityController one = Main.GetInstance().tagQuery.GetOne(this.buildingPreReq);
		// The prerequisite counts as met only when a matching entity exists and is constructed.
		return !(one == null) && one.IsConstructed();
	}

	public static MarketItemConfig GetMarketItemByName(TagEnum itemName)
	{
		foreach (MarketItemConfig marketItemConfig in Main.gameConfig.marketItems)
		{
			if (marketItemConfig.tag == itemName)
			{
				return marketItemConfig;
			}
		}
		return null;
	}

	public static string GetPurchaseType(TagEnum itemName)
	{
		// The tag must exist in the market item list, because the lookup result is dereferenced
		// without a null check.
		return MarketItemConfig.GetMarketItemByName(itemName).purchaseType;
	}

	public static string GetCategory(TagEnum itemName)
	{
		return MarketItemConfig.GetMarketItemByName(itemName).category;
	}

	public static int GetNumRequiredCitizens(TagEnum itemName)
	{
		EntityConfig entityConfig = EntityConfig.Get(itemName);
		UpgradeConfig upgradeConfig = null;
		// Uses the citizen count of upgrade level 1, or 0 when that level is not configured.
		if (entityConfig.upgradeHelperConfig.TryGetUpgradeConfigLevel(1, out upgradeConfig))
		{
			return upgradeConfig.numCitizens;
		}
		return 0;
	}

	public string GetDisplayName()
	{
		return LocMgr.instance.Get(this.displayNameID);
	}

	public static int GetRampingBuildTime(TagEnum itemName, int numberOnWorld)
	{
		MarketItemConfig marketItemByName = MarketItemConfig.GetMarketItemByName(itemName);
		// The count is 1-based: with three times, a count of 2 reads index 1, and any count of 3
		// or more reads the last entry.
		if (numberOnWorld < marketItemByName.rampingTimes.Count)
		{
			return marketItemByName.rampingTimes[numberOnWorld - 1];
		}
		return marketItemByName.rampingTimes[marketItemByName.rampingTimes.Count - 1];
	}

	public static int GetRampingBuildTimeMax(TagEnum itemName)
	{
		return MarketItemConfig.GetMarketItemByName(itemName).rampingTimes[MarketItemConfig.GetMarketItemByName(itemName).rampingTimes.Count - 1];
	}

	public static bool HasRampingBuildTimes(TagEnum itemName)
	{
		MarketItemConfig byName = MarketItemConfig.GetByName(itemName);
		// False when the tag is unknown or the item has no ramping times.
		return byName != null && byName.rampingTimes.Count > 0;
	}

	public static DeltaConfig GetRampingCost(TagEnum itemName, int numberOnWorld)
	{
		MarketItemConfig marketItemByName = MarketItemConfig.GetMarketItemByName(itemName);
		// Same 1-based indexing as GetRampingBuildTime, capped at the last cost.
		if (numberOnWorld < marketItemByName.rampingCosts.Count)
		{
			return marketItemByName.rampingCosts[numberOnWorld - 1];
		}
		return marketItemByName.rampingCosts[marketItemByName.rampingCosts.Count - 1];
	}

	public static DeltaConfig GetMaxRampingCost(TagEnum itemName)
	{
		return MarketItemConfig.GetByName(itemName).rampingCosts[MarketItemConfig.GetByName(itemName).rampingCosts.Count - 1];
	}

	public static bool HasRampingCosts(TagEnum itemName)
	{
		MarketItemConfig byName = MarketItemConfig.GetByName(itemName);
		return byName != null && byName.rampingCosts.Count > 0;
	}
}
