/*
 * Holds a wonder's treaty tag and its cooldowns, read from XML: a default cooldown plus one
 * cooldown per level under treatyByLevel. All values are kept as FuzzedLong through the static
 * treatyCoefficients, and GetCooldownOfLevel picks the level's value or falls back to the default.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreatyHelperConfig
{
	private const int FAKE_RANDOM = 0x75BCD15;

	private const uint DELTA_XOR1 = 2740261803u;

	private const uint DELTA_XOR2 = 2935285844u;

	public static FuzzingCoefficients treatyCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = DELTA_XOR1,
		xor2 = DELTA_XOR2
	};

	public TagEnum treaty;

	private FuzzedLong fuzzedCooldown = FuzzedLong.Create(ref treatyCoefficients, 0);

	private FuzzedLong[] fuzzedCooldownArray;

	/// <summary>
	/// The set accessor truncates to a whole number, so a cooldown of 1.5 is stored as 1.
	/// </summary>
	public double cooldown
	{
		get
		{
			return fuzzedCooldown.Get(ref treatyCoefficients);
		}
		set
		{
			fuzzedCooldown.Set(ref treatyCoefficients, (long)value);
		}
	}

	public TreatyHelperConfig(BXmlNode config)
	{
		this.treaty = Util.XmlTagEnumNoEdit(config, "treaty");
		this.cooldown = Util.XmlDouble(config, "cooldown", 0);
		
		BXmlNodeIterator treatyNodes = config.FindChild("treatyByLevel").FindChildren("config");
		List<FuzzedLong> fuzzedCooldowns = new List<FuzzedLong>();
		foreach(BXmlNode node in treatyNodes)
		{
			fuzzedCooldowns.Add(FuzzedLong.Create(ref treatyCoefficients, 0));
			// Each node appends one entry and then writes index level-1, so levels must come in
			// order 1, 2, 3…; e.g. the third node, level 3, sets index 2.
			fuzzedCooldowns[Util.XmlInt(node, "level", 0)-1].Set(ref treatyCoefficients, Util.XmlInt(node, "cooldown", 0));
		}
		fuzzedCooldownArray = fuzzedCooldowns.ToArray();
	}

	/// <summary>
	/// Levels outside 1..array length use the default cooldown; e.g. with three level entries,
	/// level 0 or 4 returns cooldown.
	/// </summary>
	public double GetCooldownOfLevel(int level)
	{
		if(level < 1 || level > fuzzedCooldownArray.Length)
		{
			return cooldown;
		}
		
		return fuzzedCooldownArray[level-1].Get(ref treatyCoefficients);
	}
}
