/*
 * Describes a league reward range read from XML, with min and max stored through FuzzedInt values.
 * Each of min and max has its own static coefficients, given identical starting values in the
 * static constructor, which runs before any instance creates its FuzzedInt fields.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class LeagueRewardConfig
{
	private const int FAKE_RANDOM = 123456789;

	private const uint DELTA_XOR1 = 2951029668u;

	private const uint DELTA_XOR2 = 564782100u;

	public static FuzzingCoefficients minCoefficients;

	public static FuzzingCoefficients maxCoefficients;

	public TagEnum rewardKey;

	public int minAge;

	private FuzzedInt fuzzedMin;

	private FuzzedInt fuzzedMax;

	public int max
	{
		get
		{
			return fuzzedMax.Get(ref maxCoefficients);
		}
		set
		{
			fuzzedMax.Set(ref maxCoefficients, value);
		}
	}

	public int min
	{
		get
		{
			return fuzzedMin.Get(ref minCoefficients);
		}
		set
		{
			fuzzedMin.Set(ref minCoefficients, value);
		}
	}

	public LeagueRewardConfig()
	{
		// These fields must exist before min or max is assigned; the object initializer in
		// GetByXml runs after this constructor, so its setters have fields to write into.
		fuzzedMin = FuzzedInt.Create(ref minCoefficients);
		fuzzedMax = FuzzedInt.Create(ref maxCoefficients);
	}

	static LeagueRewardConfig()
	{
		FuzzingCoefficients item = new FuzzingCoefficients();
		item.random = 123456789;
		item.xor1 = 2951029668u;
		item.xor2 = 564782100u;
		minCoefficients = item;
		item = new FuzzingCoefficients();
		item.random = 123456789;
		item.xor1 = 2951029668u;
		item.xor2 = 564782100u;
		maxCoefficients = item;
	}

	public static LeagueRewardConfig GetByXml(BXmlNode node)
	{
		return new LeagueRewardConfig
		{
			rewardKey = Util.XmlTagEnumNoEdit(node, "resourceKey"),
			min = Util.XmlInt(node, "min"),
			max = Util.XmlInt(node, "max"),
			minAge = Util.XmlInt(node, "minAge")
		};
	}

	public static List<LeagueRewardConfig> GetManyByXml(BXmlNodeIterator nodes)
	{
		List<LeagueRewardConfig> list = new List<LeagueRewardConfig>();
		foreach (BXmlNode node in nodes)
		{
			// Produces one config per node, in iteration order.
			list.Add(GetByXml(node));
		}
		return list;
	}
}
