/*
 * Holds power plant settings read from an XML node: the cost resource, the maximum defense uses,
 * the area damage percent on death, and per-building effect lists for normal and boosted states.
 * The static constructor fills the shared boostCoefficients before any instance exists.
 * maxDefenseUses is stored only as a FuzzedInt and is read and written through those coefficients.
 */
using System.Collections.Generic;

public class PowerPlantHelperConfig
{
	private const int FAKE_RANDOM = 123456789;

	private const uint DELTA_XOR1 = 4221973332u;

	private const uint DELTA_XOR2 = 3485812903u;

	public static FuzzingCoefficients boostCoefficients;

	public TagEnum resourceCostKey;

	private FuzzedInt fuzzedMaxDefenseUses;

	public float aoeDamagePercent;

	public Dictionary<TagEnum, List<TagEnum>> buildingEffects;

	public Dictionary<TagEnum, List<TagEnum>> buildingBoostedEffects;

	static PowerPlantHelperConfig()
	{
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 4221973332u;
		fuzzingCoefficients.xor2 = 3485812903u;
		boostCoefficients = fuzzingCoefficients;
	}

	/// <summary>
	/// Each "buildingEffect" (or "buildingBoostedEffect") child names a building and its
	/// comma-separated effect stats.
	/// </summary>
	public PowerPlantHelperConfig(BXmlNode config)
	{
		resourceCostKey = Util.XmlTagEnum(config, "resourceCostKey", TagEnum.NULL);
		// A missing maxDefenseUses gives 0, which the helper treats as a boost that never runs
		// out.
		fuzzedMaxDefenseUses = FuzzedInt.Create(ref boostCoefficients, Util.XmlInt(config, "maxDefenseUses", 0));
		aoeDamagePercent = Util.XmlFloat(config, "aoeDamagePercent", 0f);
		buildingEffects = new Dictionary<TagEnum, List<TagEnum>>();
		foreach (BXmlNode node in config.FindChildren("buildingEffect"))
		{
			// A building listed twice keeps only its last entry, because the indexer overwrites.
			buildingEffects[Util.XmlTagEnumNoEdit(node, "building")] = Util.XmlTagEnumList(node, "effects");
		}
		buildingBoostedEffects = new Dictionary<TagEnum, List<TagEnum>>();
		foreach (BXmlNode node in config.FindChildren("buildingBoostedEffect"))
		{
			buildingBoostedEffects[Util.XmlTagEnumNoEdit(node, "building")] = Util.XmlTagEnumList(node, "effects");
		}
	}

	/// <summary>
	/// Every read and write passes the same shared coefficients that were used when the value was
	/// created.
	/// </summary>
	public int maxDefenseUses
	{
		get
		{
			return fuzzedMaxDefenseUses.Get(ref boostCoefficients);
		}
		set
		{
			fuzzedMaxDefenseUses.Set(ref boostCoefficients, value);
		}
	}
}
