/*
 * Builds reward entries for the new league from one node whose three dash-separated attributes are
 * read in parallel. Number and level are stored through FuzzedInt values that share the static
 * rewardCoefficients, which the static constructor sets before any instance exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class LeagueNewRewardConfig
{
	private const int FAKE_RANDOM = 123456789;

	private const uint DELTA_XOR1 = 2951029668u;

	private const uint DELTA_XOR2 = 564782100u;

	public static FuzzingCoefficients rewardCoefficients;

	public TagEnum m_key;

	public TagEnum m_type;

	public FuzzedInt fuzzedLevel;

	private FuzzedInt fuzzedNumber;

	public int number
	{
		get
		{
			return fuzzedNumber.Get(ref rewardCoefficients);
		}
		set
		{
			fuzzedNumber.Set(ref rewardCoefficients, value);
		}
	}

	public int level
	{
		get
		{
			return fuzzedLevel.Get(ref rewardCoefficients);
		}
		set
		{
			fuzzedLevel.Set(ref rewardCoefficients, value);
		}
	}

	public LeagueNewRewardConfig(TagEnum type, TagEnum key, int number, int level)
	{
		// Both FuzzedInt fields are created before the property setters below run, because the
		// setters write into them.
		fuzzedLevel = FuzzedInt.Create(ref rewardCoefficients);
		fuzzedNumber = FuzzedInt.Create(ref rewardCoefficients);
		m_type = type;
		m_key = key;
		this.number = number;
		this.level = level;
	}

	static LeagueNewRewardConfig()
	{
		FuzzingCoefficients coefficients = new FuzzingCoefficients();
		coefficients.random = 123456789;
		coefficients.xor1 = 2951029668u;
		coefficients.xor2 = 564782100u;
		rewardCoefficients = coefficients;
	}

	public static List<LeagueNewRewardConfig> GetManyByXml(BXmlNode node)
	{
		List<LeagueNewRewardConfig> list = new List<LeagueNewRewardConfig>();
		string entityIds = Util.XmlString(node, "entity_id");
		string entityTypes = Util.XmlString(node, "entity_type");
		string entityNums = Util.XmlString(node, "entity_num");
		string[] idEntries = entityIds.Split('-');
		string[] typeEntries = entityTypes.Split('-');
		string[] numEntries = entityNums.Split('-');
		// The shortest list decides the count and extra entries are ignored; ids "a-b|3", types
		// "x-collectible" and nums "10-5" yield two rewards, the second at level 3 with
		// COLLECTIBLE.
		int entryCount = Mathf.Min(idEntries.Length, typeEntries.Length, numEntries.Length);
		for (int i = 0; i < entryCount; i++)
		{
			TagEnum type = TagEnum.NULL;
			int level = 1;
			// An id entry without "|" is taken whole as the tag, with level 1.
			if (idEntries[i].Contains("|"))
			{
				type = Tag.GetTagFromString(idEntries[i].Split('|')[0]);
				level = Convert.ToInt32(idEntries[i].Split('|')[1]);
			}
			else
			{
				type = Tag.GetTagFromString(idEntries[i]);
				level = 1;
			}
			TagEnum key = TagEnum.NULL;
			if (typeEntries[i] == "collectible")
			{
				key = TagEnum.COLLECTIBLE;
			}
			else
			{
				key = Tag.GetTagFromString(typeEntries[i]);
			}
			int number = Convert.ToInt32(numEntries[i]);
			// The entity_type tag is passed as the constructor's type and the entity_id tag as its
			// key, so m_type comes from entity_type and m_key from entity_id.
			list.Add(new LeagueNewRewardConfig(key, type, number, level));
		}
		return list;
	}
}
