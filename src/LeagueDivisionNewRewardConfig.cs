/*
 * Holds one season reward row for a league and division pair, read from XML and looked up in
 * Main.gameConfig.leagueRewards. Gold, food and oil sit in FuzzedInt fields and are reached only
 * through properties that pass the shared static coefficients on every get and set. The
 * constructor creates all three fields with 0 before GetByXml assigns the parsed values through
 * those properties. Get finds a row by matching both id and division.
 */
using System;
using System.Collections.Generic;
using XLua;
using UnityEngine;


[Hotfix]
public class LeagueDivisionNewRewardConfig  {
	
	public int id;
	public int division;

	private FuzzedInt fuzzedGold;
	private FuzzedInt fuzzedFood;
	private FuzzedInt FuzzedOil;//避免和oil方法同名

	const int FAKE_RANDOM = 123456789;
	const uint DELTA_XOR1 = 2951029668u;
	const uint DELTA_XOR2 = 564782100u;
	
	public static FuzzingCoefficients rewardCoefficients;
	
	public List<LeagueNewRewardConfig> seasonRewards;
	
	static LeagueDivisionNewRewardConfig() {
		rewardCoefficients = new FuzzingCoefficients {
			random = FAKE_RANDOM,
			xor1 = DELTA_XOR1,
			xor2 = DELTA_XOR2,
		};
	}

	public LeagueDivisionNewRewardConfig()
	{
		fuzzedGold = FuzzedInt.Create(ref LeagueDivisionNewRewardConfig.rewardCoefficients, 0);
		fuzzedFood = FuzzedInt.Create(ref LeagueDivisionNewRewardConfig.rewardCoefficients, 0);
		FuzzedOil = FuzzedInt.Create(ref LeagueDivisionNewRewardConfig.rewardCoefficients, 0);
	}

	public static LeagueDivisionNewRewardConfig Get(int _id, int _division)
	{
		// List.Find returns null when no row matches both values.
		return Main.gameConfig.leagueRewards.Find((LeagueDivisionNewRewardConfig config) =>
		{
			return config.id == _id && config.division == _division;
		});
	}
	public static List<LeagueDivisionNewRewardConfig> GetManyByXml(BXmlNodeIterator nodeList)
	{
		List<LeagueDivisionNewRewardConfig> list = new List<LeagueDivisionNewRewardConfig>();
		foreach (BXmlNode node in nodeList)
		{
			list.Add(LeagueDivisionNewRewardConfig.GetByXml(node));
		}
		return list;
	}
	
	private static LeagueDivisionNewRewardConfig GetByXml(BXmlNode node)
	{
		LeagueDivisionNewRewardConfig info = new LeagueDivisionNewRewardConfig();
		string original = Util.XmlString(node, "id", string.Empty);
		// The id attribute packs league and division around an underscore; e.g. 3_1 gives id 3 and
		// division 1. A value without an underscore makes the index 1 lookup throw.
		info.id = Convert.ToInt32(original.Split(new char[] { '_' })[0]);
		info.division = Convert.ToInt32(original.Split(new char[] { '_' })[1]);
		info.gold = Util.XmlInt(node, "gold", 0);
		info.food = Util.XmlInt(node, "food", 0);
		info.oil = Util.XmlInt(node, "oil", 0);
		// Season rewards are parsed from this same node, not from a child node list.
		info.seasonRewards = LeagueNewRewardConfig.GetManyByXml(node);
		return info;
	}
	
	public int gold
	{
		get
		{
			return fuzzedGold.Get( ref LeagueDivisionNewRewardConfig.rewardCoefficients );
		}
		set
		{
			fuzzedGold.Set( ref LeagueDivisionNewRewardConfig.rewardCoefficients, value );
		}
	}
	
	public int food
	{
		get
		{
			return fuzzedFood.Get( ref LeagueDivisionNewRewardConfig.rewardCoefficients );
		}
		set
		{
			fuzzedFood.Set( ref LeagueDivisionNewRewardConfig.rewardCoefficients, value );
		}
	}
	
	public int oil
	{
		get
		{
			return FuzzedOil.Get( ref LeagueDivisionNewRewardConfig.rewardCoefficients );
		}
		set
		{
			FuzzedOil.Set( ref LeagueDivisionNewRewardConfig.rewardCoefficients, value );
		}
	}
	
}
