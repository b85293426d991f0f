/*
 * Holds gathering settings read from XML: citizen count, resource tag, gather time, regen time and
 * amount. The numeric values are kept in fuzzed wrappers that share one static coefficient set,
 * and the public properties read and write through them.
 */
using UnityEngine;

public class GatherableConfig{
	public static FuzzingCoefficients gatherCoefficients;
	const int FAKE_RANDOM = 123456789;
	const uint XOR1 = 408080826u;
	const uint XOR2 = 2947146943u;
	FuzzedInt fuzzedCitizens;
	public TagEnum resourceKey;
	FuzzedLong fuzzedGatherTime;
	FuzzedLong fuzzedRegenTime;
	FuzzedInt fuzzedAmount;

	public GatherableConfig ()
	{
		fuzzedCitizens = FuzzedInt.Create(ref gatherCoefficients, 0);
		fuzzedGatherTime = FuzzedLong.Create(ref gatherCoefficients, 0L);
		fuzzedRegenTime = FuzzedLong.Create(ref gatherCoefficients, 0L);
		fuzzedAmount = FuzzedInt.Create(ref gatherCoefficients, 0);
	}

	/// <summary>
	/// Runs before any instance is created, so the instance constructor sees the coefficients set
	/// here.
	/// </summary>
	static GatherableConfig(){
		FuzzingCoefficients coefficients = new FuzzingCoefficients();
		coefficients.random = FAKE_RANDOM;
		coefficients.xor1 = XOR1;
		coefficients.xor2 = XOR2;
		gatherCoefficients = coefficients;
	}

	public static GatherableConfig GetByXml(BXmlNode xml){
		GatherableConfig gatherable = new GatherableConfig ();
		gatherable.numCitizens = Util.XmlInt(xml, "numCitizens",0);
		gatherable.resourceKey = Util.XmlTagEnum(xml,"resourceKey",TagEnum.NULL);
		gatherable.gatherTime = Util.XmlFloat (xml, "gatherTime", 0f);
		gatherable.regenTime = Util.XmlDouble (xml, "regenTime", 0d);
		gatherable.amount = Util.XmlInt (xml, "amount", 0);
		return gatherable;
	}

	public int amount{
		get{ return fuzzedAmount.Get(ref gatherCoefficients); }
		set{ fuzzedAmount.Set (ref gatherCoefficients, value); }
	}

	/// <summary>
	/// The setter casts the value to long, dropping the fraction, so a gatherTime of 2.7 is stored
	/// as 2.
	/// </summary>
	public float gatherTime {
		get { return fuzzedGatherTime.Get(ref gatherCoefficients); }
		set { fuzzedGatherTime.Set(ref gatherCoefficients, (long)value); }
	}

	public int numCitizens {
		get { return fuzzedCitizens.Get(ref gatherCoefficients); }
		set { fuzzedCitizens.Set(ref gatherCoefficients, value); }
	}

	/// <summary>
	/// The setter also truncates this value to a whole number.
	/// </summary>
	public double regenTime {
		get { return fuzzedRegenTime.Get(ref gatherCoefficients); }
		set { fuzzedRegenTime.Set(ref gatherCoefficients, (long)value); }
	}
}
