/*
 * Reads debris spawning settings from an XML node. Each debris child gives a kind's tag, weight
 * and cap. Per-age lists give respawn intervals and caps on total debris. Every number is stored
 * as a FuzzedInt or FuzzedLong built with the shared static debrisSpawnerCoefficients, and
 * DebrisSpawnerHelper passes the same coefficients to Get when reading them.
 */
using System.Collections.Generic;

public class DebrisSpawnerHelperConfig
{
	private const int FAKE_RANDOM = 123456789;

	private const uint TREATY_XOR1 = 3165643416u;

	private const uint TREATY_XOR2 = 1139059062u;

	public static FuzzingCoefficients debrisSpawnerCoefficients = new FuzzingCoefficients
	{
		random = FAKE_RANDOM,
		xor1 = TREATY_XOR1,
		xor2 = TREATY_XOR2
	};

	/// <summary>
	/// Index i in this list, debrisWeights and debrisMaximums describes the same debris child.
	/// </summary>
	public List<TagEnum> debrisTags;

	public List<FuzzedInt> debrisWeights;

	public List<FuzzedInt> debrisMaximums;

	public FuzzedLong[] respawnRates;

	public FuzzedInt[] maxDebrisOnMap;

	public DebrisSpawnerHelperConfig(BXmlNode config)
	{
		debrisTags = new List<TagEnum>();
		debrisWeights = new List<FuzzedInt>();
		debrisMaximums = new List<FuzzedInt>();
		foreach (BXmlNode node in config.FindChildren("debris"))
		{
			debrisTags.Add(Tag.GetTagFromString(Util.XmlString(node, "tag", string.Empty)));
			debrisWeights.Add(FuzzedInt.Create(ref debrisSpawnerCoefficients, Util.XmlInt(node, "weight", 0)));
			debrisMaximums.Add(FuzzedInt.Create(ref debrisSpawnerCoefficients, Util.XmlInt(node, "max", 0)));
		}
		respawnRates = new FuzzedLong[GlobalVars.NUM_AGES];
		foreach (BXmlNode node in config.FindChild("respawnRates").FindChildren("rate"))
		{
			// The time is read as a double and cast to long, so 90.7 becomes 90. The age attribute
			// picks the slot.
			respawnRates[Util.XmlInt(node, "age", 0) - 1] = FuzzedLong.Create(ref debrisSpawnerCoefficients, (long)Util.XmlDouble(node, "time", 0.0));
		}
		maxDebrisOnMap = new FuzzedInt[GlobalVars.NUM_AGES];
		foreach (BXmlNode node in config.FindChild("maxDebrisOnMap").FindChildren("debris"))
		{
			maxDebrisOnMap[Util.XmlInt(node, "age", 0) - 1] = FuzzedInt.Create(ref debrisSpawnerCoefficients, Util.XmlInt(node, "max", 0));
		}
	}
}
