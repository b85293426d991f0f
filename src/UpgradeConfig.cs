/*
 * Describes one upgrade level read from XML: its level, time, citizen count and six lists of
 * DeltaConfig. Time and citizen count are stored as FuzzedInt values through the static
 * citCoefficients, and the properties convert on every get and set. GetFromXml fills the plain
 * fields first, then reads the four delta sections, splitting the two non-persistent sections by
 * isMax into separate lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeConfig
{
	private const int FAKE_RANDOM = 0x75BCD15;

	private const uint XOR1 = 1129162017u;

	private const uint XOR2 = 4180404977u;

	/// <summary>
	/// Shared by every instance; each fuzzed field is created, set and read with these
	/// coefficients.
	/// </summary>
	public static FuzzingCoefficients citCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = XOR1,
		xor2 = XOR2
	};

	/// <summary>
	/// Keyed by TagEnum using TagEnumComparer.Instance for lookups.
	/// </summary>
	public static Dictionary<TagEnum, UpgradeHelperConfig> upgradeHelperConfigs = new Dictionary<TagEnum, UpgradeHelperConfig>(TagEnumComparer.Instance);

	public int level;
	
	private FuzzedInt fuzzedTime = FuzzedInt.Create(ref citCoefficients, 0);

	private FuzzedInt fuzzedTimeMantissa = FuzzedInt.Create(ref citCoefficients, 0);

	private FuzzedInt fuzzedNumCitizens = FuzzedInt.Create(ref citCoefficients, 0);

	public List<DeltaConfig> persistentCostDeltas;

	public List<DeltaConfig> persistentPlayerDeltas;

	public List<DeltaConfig> nonPersistentPlayerDeltas;

	public List<DeltaConfig> nonPersistentMaxPlayerDeltas;

	public List<DeltaConfig> nonPersistentItemDeltas;

	public List<DeltaConfig> nonPersistentMaxtItemDeltas;

	public int numCitizens
	{
		get
		{
			return fuzzedNumCitizens.Get(ref citCoefficients);
		}
		set
		{
			fuzzedNumCitizens.Set(ref citCoefficients, value);
		}
	}

	/// <summary>
	/// Stores the whole part and two decimal digits separately; e.g. 2.5 is kept as 2 and 50 and
	/// read back as 2 + 50 / 100 = 2.5. Digits past the second are dropped.
	/// </summary>
	public float time
	{
		get
		{
			return fuzzedTime.Get(ref citCoefficients) + fuzzedTimeMantissa.Get(ref citCoefficients) / 100.0f;
		}
		set
		{
			fuzzedTime.Set(ref citCoefficients, (int)value);
			fuzzedTimeMantissa.Set(ref citCoefficients, (int)((value - (int)value) * 100));
		}
	}

	/// <summary>
	/// All six lists are created empty before parsing, so a section with no delta nodes leaves its
	/// list empty rather than null.
	/// </summary>
	public static UpgradeConfig GetFromXml(BXmlNode config)
	{
		UpgradeConfig upgradeConfig = new UpgradeConfig
		{
			level = Util.XmlInt(config, "level", 0),
			time = Util.XmlFloat(config, "time", 0),
			numCitizens = Util.XmlInt(config, "numCitizens", 0),
			persistentCostDeltas = new List<DeltaConfig>(),
			persistentPlayerDeltas = new List<DeltaConfig>(),
			nonPersistentPlayerDeltas = new List<DeltaConfig>(),
			nonPersistentMaxPlayerDeltas = new List<DeltaConfig>(),
			nonPersistentItemDeltas = new List<DeltaConfig>(),
			nonPersistentMaxtItemDeltas = new List<DeltaConfig>()
		};
		
		BXmlNodeIterator persistentCostDeltaNodes = config.FindChild("persistentCostDeltas").FindChildren("delta");
		foreach (BXmlNode node in persistentCostDeltaNodes)
		{
			upgradeConfig.persistentCostDeltas.Add(DeltaConfig.GetFromXml(node));
		}

		BXmlNodeIterator persistentPlayerDeltaNodes = config.FindChild("persistentPlayerDeltas").FindChildren("delta");
		foreach (BXmlNode node in persistentPlayerDeltaNodes)
		{
			upgradeConfig.persistentPlayerDeltas.Add(DeltaConfig.GetFromXml(node));
		}
		
		// Deltas with isMax go to the Max list and the rest to the plain list; persistent sections
		// are not split this way.
		BXmlNodeIterator nonPersistentPlayerDeltaNodes = config.FindChild("nonPersistentPlayerDeltas").FindChildren("delta");
		foreach (BXmlNode node in nonPersistentPlayerDeltaNodes)
		{
			DeltaConfig deltaConfig = DeltaConfig.GetFromXml(node);
			if (deltaConfig.isMax)
			{
				upgradeConfig.nonPersistentMaxPlayerDeltas.Add(deltaConfig);
				continue;
			}
			upgradeConfig.nonPersistentPlayerDeltas.Add(deltaConfig);
		}
		
		BXmlNodeIterator nonPersistentItemDeltaNodes = config.FindChild("nonPersistentItemDeltas").FindChildren("delta");
		foreach (BXmlNode node in nonPersistentItemDeltaNodes)
		{
			DeltaConfig deltaConfig = DeltaConfig.GetFromXml(node);
			if (deltaConfig.isMax)
			{
				upgradeConfig.nonPersistentMaxtItemDeltas.Add(deltaConfig);
				continue;
			}
			upgradeConfig.nonPersistentItemDeltas.Add(deltaConfig);
		}
		return upgradeConfig;
	}
}
