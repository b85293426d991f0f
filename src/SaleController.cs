/*
 * Reads black market tabs and their offers from XML and decides which offers are visible right
 * now. GetManyByXml makes one BlackMarketConfig per "blackMarket" node, and each config makes one
 * Market per "Market" child, passing its own tag type down to it. PassCondition walks every offer,
 * refreshes its time window against the current game time, and keeps those that pass the time,
 * age, starter pack and building checks. Each Market also copies display data from its
 * MarketItemConfig when it is built, so every item name has to exist in
 * Main.gameConfig.marketItems.
 */
using System;
using System.Collections.Generic;


public class BlackMarketConfig
{
	/// <summary>
	/// Localisation id resolved by GetName through LocMgr.
	/// </summary>
	private int tagNameID;

	internal TAG_TYPE tagType;

	internal List<Market> marketList;

	public BlackMarketConfig(BXmlNode node)
	{
		tagType = (TAG_TYPE)Util.XmlInt(node, "tagId");
		tagNameID = Util.XmlInt(node, "tagNameID");
		string itemPath = Util.XmlString(node, "itemPath");
		BXmlNodeIterator marketNodes = node.FindChildren("Market");
		BXmlNodeIterator marketIter = marketNodes.GetEnumerator();
		marketList = new List<Market>();
		while (marketIter.MoveNext())
		{
			BXmlNode marketNode = marketIter.Current;
			Market market = new Market(marketNode, tagType);
			marketList.Add(market);
		}
	}

	public string GetName()
	{
		return LocMgr.instance.Get(tagNameID);
	}

	public static BlackMarketConfig GetByXml(BXmlNode node)
	{
		return new BlackMarketConfig(node);
	}

	public static List<BlackMarketConfig> GetManyByXml(BXmlNode xmlNode)
	{
		BXmlNodeIterator configNodes = xmlNode.FindChildren("blackMarket");
		BXmlNodeIterator configIter = configNodes.GetEnumerator();
		List<BlackMarketConfig> configs = new List<BlackMarketConfig>();
		while (configIter.MoveNext())
		{
			BXmlNode configNode = configIter.Current;
			BlackMarketConfig config = GetByXml(configNode);
			configs.Add(config);
		}
		return configs;
	}

	/// <summary>
	/// show starts at 1, and any failing check sets it to 0, so an offer is kept only when every
	/// check passes; e.g. maxAge 5 with player age 6 hides the offer, while maxAge 0 sets no upper
	/// bound.
	/// </summary>
	public static List<Market> PassCondition(List<BlackMarketConfig> configs)
	{
		List<Market> visibleOffers = new List<Market>();
		int utcOffsetSeconds = 28800;
		DateTime epochStart = Main.epochStart;
		// Current time is built the same way as in the Market constructor: Main.getTime() seconds
		// plus the fixed offset, counted from Main.epochStart.
		DateTime now = epochStart.AddSeconds(Main.getTime() + (double)utcOffsetSeconds);
		foreach (BlackMarketConfig config in configs)
		{
			foreach (Market market in config.marketList)
			{
				int show = 1;
				int age = Main.GetInstance().pm.GetAge();
				// A timed offer shows only when now is at or after start and at or before end;
				// e.g. start 10:00, end 12:00, now 11:00 gives isStart true and isEnd false. The
				// flags are written back onto the shared Market object.
				if (market.isTimeAct)
				{
					DateTime start = DateTime.Parse(market.startTime);
					market.endDateTime = DateTime.Parse(market.endTime);
					TimeSpan untilEnd = market.endDateTime - now;
					TimeSpan sinceStart = now - start;
					market.isStart = ((!(sinceStart.TotalSeconds < 0.0)) ? true : false);
					market.isEnd = ((!(untilEnd.TotalSeconds < 0.0)) ? false : true);
					show = ((!(market.isStart && !market.isEnd)) ? 0 : show);
				}
				// Treaty offers stay hidden below age 3.
				if (market.IsTreaty && age < 3)
				{
					show = 0;
				}
				if (market.maxAge != 0 && market.maxAge < age)
				{
					show = 0;
				}
				// The starter pack is hidden once it has been bought, or from age 9 on.
				if (market.itemName == TagEnum.purchased_crowns_starter)
				{
					if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) > 0 || age >= 9)
					{
						show = 0;
					}
				}
				if (!MarketItemConfig.GetMarketItemByName(market.itemName).IsBuildingRequirementMet())
				{
					show = 0;
				}
				if (!MarketItemConfig.GetMarketItemByName(market.itemName).IsBuildingRequirementMet())
				{
					show = 0;
				}
				if (1 == show)
				{
					visibleOffers.Add(market);
				}
			}
		}
		return visibleOffers;
	}

	/// <summary>
	/// Counts only the DAILY_WELFARE offers in the list.
	/// </summary>
	public static int GetMaxLength(List<Market> list)
	{
		return list.FindAll((Market x) => ((x.tagType ==  TAG_TYPE.DAILY_WELFARE))).Count;
	}
}
public class Market
{
	internal int clientId;

	internal BUY_TYPE costType_one;

	internal BUY_TYPE costType_two;

	internal float charge_one;

	internal float charge_two;

	internal string chargeOne_str;

	internal string chargeTwo_str;

	internal TagEnum itemName;

	internal int limitTimes;

	internal TAG_TYPE tagType;

	internal string saleTag;

	internal string startTime;

	internal string endTime;

	internal bool isTimeAct;

	internal DateTime endDateTime;

	internal string entityType;

	internal bool isOnlyRes;

	internal bool isStart = false;

	internal bool isEnd = false;

	internal int maxAge;

	internal int minAge;

	internal string showName;

	internal string category;

	internal bool IsTreaty;

	public Market(BXmlNode node, TAG_TYPE type)
	{	clientId = Util.XmlInt(node, "id");
		tagType = type;
		string costTypes = Util.XmlString(node, "costtype");
		// costtype and count are '#'-separated pairs; e.g. count "300" gives charge_one 300 and
		// charge_two 0, and a missing second cost type is cast from 0.
		string[] costTypeParts = costTypes.Split('#');
		costType_one = (BUY_TYPE)((costTypeParts.Length <= 0) ? 0 : int.Parse(costTypeParts[0]));
		costType_two = (BUY_TYPE)((costTypeParts.Length <= 1) ? 0 : int.Parse(costTypeParts[1]));
		string counts = Util.XmlString(node, "count");
		string[] countParts = counts.Split('#');
		charge_one = ((countParts.Length <= 0) ? 0f : Convert.ToSingle(countParts[0]));
		charge_two = ((countParts.Length <= 1) ? 0f : Convert.ToSingle(countParts[1]));
		// Appends the currency icon markup to the number, e.g. 300 with GEM gives "300" followed
		// by gemsIcon; types without an icon add nothing.
		chargeOne_str = charge_one + SwitchBuy(costType_one);
		chargeTwo_str = charge_two + SwitchBuy(costType_two);
		limitTimes = Util.XmlInt(node, "limit");
		itemName = Util.XmlTagEnum(node, "itemName");
		saleTag = Util.XmlString(node, "sale");
		isTimeAct = Util.XmlBool(node, "haveTime");
		startTime = Util.XmlString(node, "startTime");
		endTime = Util.XmlString(node, "endTime");
		// Both times are parsed even when the offer has no time window, so startTime and endTime
		// must always hold parseable dates.
		endDateTime = DateTime.Parse(endTime);
		entityType = Util.XmlString(node, "entityType");
		// True when one cost slot is NONE and the other slot is not RMB.
		isOnlyRes = ((costType_two == BUY_TYPE.NONE && costType_one != BUY_TYPE.RMB) || (costType_one == BUY_TYPE.NONE && costType_two != BUY_TYPE.RMB));
		DateTime epochStart = Main.epochStart;
		int utcOffsetSeconds = 28800;
		DateTime now = epochStart.AddSeconds(Main.getTime() + (double)utcOffsetSeconds);
		DateTime start = DateTime.Parse(startTime);
		endDateTime = DateTime.Parse(endTime);
		TimeSpan duration = endDateTime - start;
		TimeSpan untilEnd = endDateTime - now;
		TimeSpan sinceStart = now - start;
		isStart = ((!(sinceStart.TotalSeconds < 0.0)) ? true : false);
		isEnd = ((!(untilEnd.TotalSeconds < 0.0)) ? false : true);
		// The item name must be present in marketItems, because the result is dereferenced
		// straight away.
		MarketItemConfig marketItemConfig = Main.gameConfig.marketItems.Find((MarketItemConfig x) => (x.tag ==  itemName));
		maxAge = marketItemConfig.maxShowAge;
		category = marketItemConfig.category;
        showName = marketItemConfig.tag.ToString();
		IsTreaty = MarketItemConfig.GetByName(itemName).purchaseType == "treaty";
	}

	/// <summary>
	/// Scans town hall levels 1 to 9 and stops at the first level whose
	/// nonPersistentMaxPlayerDeltas include a tag whose name contains the item name; e.g. a first
	/// match at level 4 gives minAge 4, and no match leaves it at 9.
	/// </summary>
	public void MinAge()
	{
		for (int i = 1; i < 10; i++)
		{
			EntityConfig entityConfig = EntityConfig.Get(TagEnum.town_hall);
			List<UpgradeConfig> upgradeConfigs = entityConfig.upgradeHelperConfig.upgradeConfigs;
			UpgradeConfig upgradeConfig = upgradeConfigs.Find((UpgradeConfig x) => (x.level == i));
			List<DeltaConfig> nonPersistentMaxPlayerDeltas = upgradeConfig.nonPersistentMaxPlayerDeltas;
			bool unlocksItem = nonPersistentMaxPlayerDeltas.Exists((DeltaConfig x) => x.tag.ToString().Contains(itemName.ToString()));
			if (unlocksItem)
			{
				minAge = i;
				break;
			}
			minAge = i;
		}
	}

	/// <summary>
	/// Maps a cost type to its icon markup, and returns an empty string for types without an icon.
	/// </summary>
	private string SwitchBuy(BUY_TYPE type)
	{
		switch (type)
		{
		case BUY_TYPE.GEM:
			return UIMarkup.gemsIcon;
		case BUY_TYPE.GOLD:
			return UIMarkup.goldIcon;
		case BUY_TYPE.OIL:
			return UIMarkup.oilIcon;
		case BUY_TYPE.FOOD:
			return UIMarkup.foodIcon;
		default:
			return string.Empty;
		}
	}
}
