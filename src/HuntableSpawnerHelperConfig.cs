using System.Collections.Generic;
using UnityEngine;

public class HuntableSpawnerHelperConfig
{
	/// <summary>
	/// These coefficients are shared by every fuzzed value in this config and must match those used
	/// by Get.
	/// </summary>
	private const int FAKE_RANDOM = 123456789;

	private const uint TREATY_XOR1 = 2885047059u;

	private const uint TREATY_XOR2 = 1377024197u;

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
		BXmlNodeIterator enumerator = config.FindChildren("huntable").GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				BXmlNode current = enumerator.Current;
				TagEnum tagFromString = Tag.GetTagFromString(Util.XmlString(current, "tag", string.Empty));
				// weight, max and bonusWeight are required; int.Parse throws if any is missing or
				// not a number.
				FuzzedInt entry = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, int.Parse(Util.XmlString(current, "weight", string.Empty)));
				FuzzedInt entry2 = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, int.Parse(Util.XmlString(current, "max", string.Empty)));
				FuzzedInt entry3 = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, int.Parse(Util.XmlString(current, "bonusWeight", string.Empty)));
				// The four lists are filled in step and read with a shared index, so their order
				// must stay aligned.
				huntableTags.Add(tagFromString);
				huntableWeights.Add(entry);
				huntableMaximums.Add(entry2);
				bonusHuntableWeights.Add(entry3);
			}
		}
		finally
		{
		}
		respawnRates = new FuzzedLong[GlobalVars.NUM_AGES];
		BXmlNodeIterator enumerator2 = config.FindChild("respawnRates").FindChildren("rate").GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				BXmlNode current2 = enumerator2.Current;
				int index = Util.XmlInt(current2, "age", 0);
				// Time is read as a double and truncated to a long, so fractional values are lost.
				FuzzedLong fuzzedLong = FuzzedLong.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, (long)Util.XmlDouble(current2, "time", 0.0));
				// An age of 0 or a missing age gives index -1 and throws; ages with no entry stay
				// null.
				respawnRates[index - 1] = fuzzedLong;
			}
		}
		finally
		{
		}
		maxAnimalsOnMap = new FuzzedInt[GlobalVars.NUM_AGES];
		BXmlNodeIterator enumerator3 = config.FindChild("maxAnimalsOnMap").FindChildren("animals").GetEnumerator();
		try
		{
			while (enumerator3.MoveNext())
			{
				BXmlNode current3 = enumerator3.Current;
				int index2 = Util.XmlInt(current3, "age", 0);
				FuzzedInt fuzzedInt = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, Util.XmlInt(current3, "max", 0));
				maxAnimalsOnMap[index2 - 1] = fuzzedInt;
			}
		}
		finally
		{
		}
		maxStagsOnMap = new FuzzedInt[GlobalVars.NUM_AGES];
		BXmlNodeIterator enumerator4 = config.FindChild("maxStagsOnMap").FindChildren("stags").GetEnumerator();
		try
		{
			while (enumerator4.MoveNext())
			{
				BXmlNode current4 = enumerator4.Current;
				int index3 = Util.XmlInt(current4, "age", 0);
				FuzzedInt fuzzedInt2 = FuzzedInt.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, Util.XmlInt(current4, "max", 0));
				maxStagsOnMap[index3 - 1] = fuzzedInt2;
			}
		}
		finally
		{
		}
		// Stag respawn bounds are in hours and truncated to whole hours.
		stagRespawnRateMin = FuzzedLong.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, (long)Util.XmlDouble(config.FindChild("stagRespawnRate"), "min", 0.0));
		stagRespawnRateMax = FuzzedLong.Create(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients, (long)Util.XmlDouble(config.FindChild("stagRespawnRate"), "max", 0.0));
	}

}
