/*
 * Parses the spawner's tuning from XML into FuzzedInt and FuzzedLong values, all created with one
 * shared static set of coefficients that HuntableSpawnerHelper passes back to Get when reading
 * them. Per-huntable settings go into four parallel lists filled in document order, so index i of
 * each list describes the same tag. The per-age tables for respawn rates, animal caps and stag
 * caps are indexed by age minus one. The stag respawn range comes from a single stagRespawnRate
 * node.
 */
using System.Collections.Generic;
using UnityEngine;

public class HuntableSpawnerHelperConfig
{
	private const int FAKE_RANDOM = 123456789;

	private const uint TREATY_XOR1 = 2885047059u;

	private const uint TREATY_XOR2 = 1377024197u;

	/// <summary>
	/// Static and passed by ref to every Create here and every Get in the spawner, so all values
	/// share this one instance.
	/// </summary>
	public static FuzzingCoefficients huntableSpawnerCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = TREATY_XOR1,
		xor2 = TREATY_XOR2
	};

	public List<TagEnum> huntableTags;

	public List<FuzzedInt> huntableWeights;

	public List<FuzzedInt> huntableMaximums;

	public List<FuzzedInt> bonusHuntableWeights;

	public FuzzedLong[] respawnRates;

	public FuzzedInt[] maxAnimalsOnMap;

	public FuzzedInt[] maxStagsOnMap;

	public FuzzedLong stagRespawnRateMin;

	public FuzzedLong stagRespawnRateMax;

	public HuntableSpawnerHelperConfig(BXmlNode config)
	{
		huntableTags = new List<TagEnum>();
		huntableWeights = new List<FuzzedInt>();
		huntableMaximums = new List<FuzzedInt>();
		bonusHuntableWeights = new List<FuzzedInt>();
		BXmlNodeIterator huntableNodes = config.FindChildren("huntable").GetEnumerator();
		try
		{
			while (huntableNodes.MoveNext())
			{
				BXmlNode huntableNode = huntableNodes.Current;
				TagEnum huntableTag = Tag.GetTagFromString(Util.XmlString(huntableNode, "tag", string.Empty));
				// weight, max and bonusWeight go through int.Parse, which throws a FormatException
				// when the attribute is missing, since the fallback is empty text.
				FuzzedInt weight = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, int.Parse(Util.XmlString(huntableNode, "weight", string.Empty)));
				FuzzedInt maximum = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, int.Parse(Util.XmlString(huntableNode, "max", string.Empty)));
				FuzzedInt bonusWeight = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, int.Parse(Util.XmlString(huntableNode, "bonusWeight", string.Empty)));
				huntableTags.Add(huntableTag);
				huntableWeights.Add(weight);
				huntableMaximums.Add(maximum);
				bonusHuntableWeights.Add(bonusWeight);
			}
		}
		finally
		{
		}
		respawnRates = new FuzzedLong[GlobalVars.NUM_AGES];
		BXmlNodeIterator rateNodes = config.FindChild("respawnRates").FindChildren("rate").GetEnumerator();
		try
		{
			while (rateNodes.MoveNext())
			{
				BXmlNode rateNode = rateNodes.Current;
				int index = Util.XmlInt(rateNode, "age", 0);
				// time is read as a double and truncated to long, so 90.7 becomes 90.
				FuzzedLong respawnRate = FuzzedLong.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, (long)Util.XmlDouble(rateNode, "time", 0.0));
				// Ages with no rate node leave null slots, and nothing fills them from earlier
				// ages.
				respawnRates[index - 1] = respawnRate;
			}
		}
		finally
		{
		}
		maxAnimalsOnMap = new FuzzedInt[GlobalVars.NUM_AGES];
		BXmlNodeIterator animalsNodes = config.FindChild("maxAnimalsOnMap").FindChildren("animals").GetEnumerator();
		try
		{
			while (animalsNodes.MoveNext())
			{
				BXmlNode animalsNode = animalsNodes.Current;
				int index = Util.XmlInt(animalsNode, "age", 0);
				FuzzedInt maxAnimals = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, Util.XmlInt(animalsNode, "max", 0));
				maxAnimalsOnMap[index - 1] = maxAnimals;
			}
		}
		finally
		{
		}
		maxStagsOnMap = new FuzzedInt[GlobalVars.NUM_AGES];
		BXmlNodeIterator stagsNodes = config.FindChild("maxStagsOnMap").FindChildren("stags").GetEnumerator();
		try
		{
			while (stagsNodes.MoveNext())
			{
				BXmlNode stagsNode = stagsNodes.Current;
				int index = Util.XmlInt(stagsNode, "age", 0);
				FuzzedInt maxStags = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, Util.XmlInt(stagsNode, "max", 0));
				maxStagsOnMap[index - 1] = maxStags;
			}
		}
		finally
		{
		}
		// Both bounds are truncated to whole values, and the spawner rolls between them through
		// SetStagTime.
		stagRespawnRateMin = FuzzedLong.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, (long)Util.XmlDouble(config.FindChild("stagRespawnRate"), "min", 0.0));
		stagRespawnRateMax = FuzzedLong.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, (long)Util.XmlDouble(config.FindChild("stagRespawnRate"), "max", 0.0));
	}

}
