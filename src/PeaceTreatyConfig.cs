/*
 * Holds one peace treaty type read from XML: its tag, length, cooldown, cost key and amount, and
 * localisation IDs for its name and description. GetManyByXml builds a list by calling GetByXml
 * once per node, and Get finds a treaty by tag in Main.gameConfig.peaceTreaties. The cost amount
 * is stored as a FuzzedInt that is created and read through the static peaceTreatyCoefficients.
 * GetTreatyLength turns the configured length into seconds and scales it by the player's treaty
 * bonus stat.
 */
using System.Collections.Generic;
using UnityEngine;

public class PeaceTreatyConfig
{
	private const int FAKE_RANDOM = 0x75BCD15;

	private const uint TREATY_XOR1 = 971754151u;

	private const uint TREATY_XOR2 = 4020590756u;

	/// <summary>
	/// Shared by every instance; the cost amount must be read with the same coefficients it was
	/// created with.
	/// </summary>
	public static FuzzingCoefficients peaceTreatyCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = TREATY_XOR1,
		xor2 = TREATY_XOR2
	};

	public TagEnum id;

	public float length;

	public float cooldown;

	public TagEnum costKey;

	public FuzzedInt costAmount;
	
	private int displayNameID;

	private int descriptionID;
	
	/// <summary>
	/// Linear search that returns the first treaty whose id matches, or null when none does.
	/// </summary>
	public static PeaceTreatyConfig Get(TagEnum tag)
	{
		foreach(PeaceTreatyConfig ptConfig in Main.gameConfig.peaceTreaties)
		{
			if(ptConfig.id == tag)
			{
				return ptConfig;
			}
		}

		return null;
	}

	public static PeaceTreatyConfig GetByXml(BXmlNode node)
	{
		return new PeaceTreatyConfig()
		{
			id = Util.XmlTagEnumNoEdit(node, "id"),
			length = Util.XmlFloat(node, "length", 0),
			cooldown = Util.XmlFloat(node, "cooldown", 0),
			costKey = Util.XmlTagEnumNoEdit(node, "costKey"),
			costAmount =  FuzzedInt.Create(ref peaceTreatyCoefficients, Util.XmlInt(node, "costAmount", 0)),
			displayNameID = Util.XmlInt(node, "displayNameID", 0),
			descriptionID = Util.XmlInt(node, "descriptionID", 0)
		};
	}

	public int GetCostAmount()
	{
		return costAmount.Get(ref peaceTreatyCoefficients);
	}

	public string GetDisplayName()
	{
		return GetTreatyName();
	}

	public static List<PeaceTreatyConfig> GetManyByXml(BXmlNodeIterator nodes)
	{
		List<PeaceTreatyConfig> configs = new List<PeaceTreatyConfig>();

		foreach(BXmlNode node in nodes)
		{
			configs.Add(PeaceTreatyConfig.GetByXml(node));
		}

		return configs;
	}
	
	public string GetTreatyDescription()
	{
		return LocMgr.instance.Get(this.descriptionID);
	}

	/// <summary>
	/// Multiplies length by 3600, then scales by (100 + bonus) / 100 unless useBonus is false; e.g.
	/// length 24 gives 86400, and a bonus of 25 gives 86400 × 1.25 = 108000.
	/// </summary>
	public double GetTreatyLength(PlayerModel pm, bool useBonus = true)
	{		
		double baseLength = this.length * 3600f;
		double bonus = pm.GetTotalStat(TagEnum.TECH_PEACETREATY_BONUS);
		double treatyLength = baseLength;
		if(useBonus)
		{
			treatyLength = treatyLength * ((100 + bonus) / 100);
		}

		return treatyLength;
	}

	public string GetTreatyName()
	{
		return LocMgr.instance.Get(this.displayNameID);
	}
}
