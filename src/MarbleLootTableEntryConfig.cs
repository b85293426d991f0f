/*
 * Describes one marble loot table entry read from XML: a key, lucky and total marble counts, a
 * minimum and maximum amount, per-tag weights and per-league-rank amount ranges. The integer
 * values sit in FuzzedInt fields and are reached through properties that pass the shared
 * marbleCoefficients to Get and Set, so callers read and write plain ints. GetManyByXml builds one
 * entry per node through GetByXml. GetByXml fills the scalar values and then appends weights and
 * league configurations from child nodes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// Entry in marble loot
public class MarbleLootTableEntryConfig
{	
	// This is to fool search on honeypot entries
	private const int FAKE_RANDOM  = 123456789;
	private const uint TREATY_XOR1 = 3135574692u;
	private const uint TREATY_XOR2 = 1129621691u;
	
	/// <summary>
	/// Shared by every entry and every stored weight, and set by the static constructor before any
	/// instance or static member of this class is used.
	/// </summary>
	public static FuzzingCoefficients marbleCoefficients;
	
	private FuzzedInt fuzzedKey;
	private FuzzedInt fuzzedLuckyMarbles;
	private FuzzedInt fuzzedTotalMarbles;
	private FuzzedInt fuzzedMinAmount;
	private FuzzedInt fuzzedMaxAmount;
	public List<FuzzedInt> fuzzedWeight;
	public List<TagEnum> fuzzedTags;
	/// <summary>
	/// Stays empty when the XML has no leaguRankKey attribute.
	/// </summary>
	public string leaguRankKey = string.Empty;//leagueRankMarbleDrop
	public List<LeagueIconDropAmountConfig> LeagueAmountConfig;
	
	static MarbleLootTableEntryConfig()
	{
		marbleCoefficients = new FuzzingCoefficients()
		{
			random = FAKE_RANDOM,
			xor1   = TREATY_XOR1,
			xor2   = TREATY_XOR2,
		};
	}
	
	public MarbleLootTableEntryConfig()
	{
		// Each value starts as a FuzzedInt holding 0, so an entry that is never loaded from XML
		// reads 0 from every property.
		fuzzedKey          = FuzzedInt.Create(ref marbleCoefficients, 0);
		fuzzedLuckyMarbles = FuzzedInt.Create(ref marbleCoefficients, 0);
		fuzzedTotalMarbles = FuzzedInt.Create(ref marbleCoefficients, 0);
		fuzzedMinAmount    = FuzzedInt.Create(ref marbleCoefficients, 0);
		fuzzedMaxAmount    = FuzzedInt.Create(ref marbleCoefficients, 0);
		fuzzedWeight       = new List<FuzzedInt>();
		fuzzedTags         = new List<TagEnum>();
		LeagueAmountConfig = new List<LeagueIconDropAmountConfig>();
	}
	
	#region public variables
	public int key {
		get { return fuzzedKey.Get(ref marbleCoefficients); }
		set { fuzzedKey.Set(ref marbleCoefficients, value); }
	}
	
	public int luckyMarbles {
		get { return fuzzedLuckyMarbles.Get(ref marbleCoefficients); }
		set { fuzzedLuckyMarbles.Set(ref marbleCoefficients, value); }
	}
	
	public int maxAmount {
		get { return fuzzedMaxAmount.Get(ref marbleCoefficients); }
		set { fuzzedMaxAmount.Set(ref marbleCoefficients, value); }
	}
	
	public int minAmount {
		get { return fuzzedMinAmount.Get(ref marbleCoefficients); }
		set { fuzzedMinAmount.Set(ref marbleCoefficients, value); }
	}

	public int totalMarbles {
		get { return fuzzedTotalMarbles.Get(ref marbleCoefficients); }
		set { fuzzedTotalMarbles.Set(ref marbleCoefficients, value); }
	}
	#endregion
	
	#region from xml
	public static MarbleLootTableEntryConfig GetByXml(BXmlNode node)
	{
		MarbleLootTableEntryConfig data = new MarbleLootTableEntryConfig();
		data.key              = Util.XmlInt(node, "key", 0);
		data.luckyMarbles     = Util.XmlInt(node, "luckyMarbles", 0);
		data.totalMarbles     = Util.XmlInt(node, "totalMarbles", 0);
		data.minAmount        = Util.XmlInt(node, "minAmount", 0);
		data.maxAmount        = Util.XmlInt(node, "maxAmount", 0);
		data.leaguRankKey     = Util.XmlString(node, "leaguRankKey", string.Empty);
		
		// Weights come from tradeGoodWeight children and league ranges from leagueIconWeight
		// children, and both are appended to this entry's lists.
		data.GeWeightByXml(node.FindChildren("tradeGoodWeight"));
		data.GetLeagueIconConfigByXml(node.FindChildren("leagueIconWeight"));
		return data;
	}

	public List<FuzzedInt> GeWeightByXml(BXmlNodeIterator nodes)
	{
		// fuzzedWeight and fuzzedTags grow together, so index i in one matches index i in the
		// other. A weight that is not an integer makes int.Parse throw partway through the loop.
		foreach(BXmlNode node in nodes)
		{
			TagEnum fuzzedTag          = Tag.GetTagFromString(node.FindAttribute("tag").Value);
			FuzzedInt fuzzedWeightTemp = FuzzedInt.Create(ref marbleCoefficients, int.Parse(node.FindAttribute("weight").Value));
			fuzzedWeight.Add(fuzzedWeightTemp);
			fuzzedTags.Add(fuzzedTag);
		}
		// Returns the same list object that the field holds, after the new items are appended.
		return fuzzedWeight;
	}

	public List<LeagueIconDropAmountConfig> GetLeagueIconConfigByXml(BXmlNodeIterator nodes)
	{
		foreach(BXmlNode node in nodes)
		{
			LeagueIconDropAmountConfig config = new LeagueIconDropAmountConfig(node);
			LeagueAmountConfig.Add(config);
		}
		return LeagueAmountConfig;
	}

	public static List<MarbleLootTableEntryConfig> GetManyByXml(BXmlNodeIterator nodes)
	{
		List<MarbleLootTableEntryConfig> result = new List<MarbleLootTableEntryConfig>();
		foreach(BXmlNode node in nodes)
		{
			result.Add(GetByXml(node));
		}
		return result;
	}
	#endregion
	
	#region internal classes
	/// <summary>
	/// A plain tag and weight pair. GeWeightByXml keeps weights and tags in the two parallel lists
	/// instead.
	/// </summary>
	public class WeightEntryConfig
	{
		public TagEnum tag;
		public int weight;
	}

	public class LeagueIconDropAmountConfig
	{
		public TagEnum leagueRankTag;
		public int minAmount;
		public int maxAmount;

		public LeagueIconDropAmountConfig(BXmlNode node)
		{
			// Enum.Parse here is case-sensitive and throws when the text names no TagEnum member.
			leagueRankTag = (TagEnum)Enum.Parse(typeof(TagEnum),node.FindAttribute("tag").Value.ToString());
			minAmount     = int.Parse(node.FindAttribute("minAmount").Value);
			maxAmount     = int.Parse(node.FindAttribute("maxAmount").Value);
		}
	}
	#endregion
}
