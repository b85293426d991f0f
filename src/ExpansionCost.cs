/*
 * Loads expansion cost entries from XML, keeping the number, the amount and the time in FuzzedInt
 * values, not plain ints. All of them share two static coefficient sets built once in the static
 * constructor; number uses numberCoefficients while amount and both parts of time use
 * amountCoefficients. Time is kept as a whole part plus hundredths.
 */
using System.Collections.Generic;

public class ExpansionCost
{
	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 1424211879u;

	private const uint XOR2 = 3135562098u;

	public static FuzzingCoefficients numberCoefficients;

	public static FuzzingCoefficients amountCoefficients;

	public FuzzedInt number;

	public TagEnum resource;

	public FuzzedInt amount;

	private FuzzedInt fuzzedTime;

	private FuzzedInt fuzzedTimeMantissa;

	public float time
	{
		get
		{
			// Rebuilds the float from its two parts: stored parts 2 and 75 give 2.75.
			return (float)this.fuzzedTime.Get(ref ExpansionCost.amountCoefficients) + (float)this.fuzzedTimeMantissa.Get(ref ExpansionCost.amountCoefficients) / 100f;
		}
		set
		{
			this.fuzzedTime.Set(ref ExpansionCost.amountCoefficients, (int)value);
			// Keeps only two decimals, truncated: 2.759 stores 2 and 75 and reads back as 2.75.
			this.fuzzedTimeMantissa.Set(ref ExpansionCost.amountCoefficients, (int)((value - (float)((int)value)) * 100f));
		}
	}

	static ExpansionCost()
	{
		// Both sets get the same values as the three constants above; they are passed by ref
		// wherever FuzzedInt reads or writes them.
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 1424211879u;
		fuzzingCoefficients.xor2 = 3135562098u;
		ExpansionCost.numberCoefficients = fuzzingCoefficients;
		fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 1424211879u;
		fuzzingCoefficients.xor2 = 3135562098u;
		ExpansionCost.amountCoefficients = fuzzingCoefficients;
	}

	public ExpansionCost()
	{
		// Both time parts are created here so that the time getter works even when no time was
		// set.
		this.fuzzedTime = FuzzedInt.Create(ref ExpansionCost.amountCoefficients, 0);
		this.fuzzedTimeMantissa = FuzzedInt.Create(ref ExpansionCost.amountCoefficients, 0);
	}

	public static ExpansionCost GetByXml(BXmlNode node)
	{
		// The initializer's time setter runs after the constructor, overwriting the zero parts
		// created there; missing attributes give 0.
		return new ExpansionCost
		{
			number = FuzzedInt.Create(ref ExpansionCost.numberCoefficients, Util.XmlInt(node, "number", 0)),
			resource = Util.XmlTagEnumNoEdit(node, "costType"),
			amount = FuzzedInt.Create(ref ExpansionCost.amountCoefficients, Util.XmlInt(node, "costAmount", 0)),
			time = Util.XmlFloat(node, "time", 0f)
		};
	}

	public static List<ExpansionCost> GetManyByXml(BXmlNodeIterator xmlNodeList)
	{
		List<ExpansionCost> list = new List<ExpansionCost>();
		using (BXmlNodeIterator enumerator = xmlNodeList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BXmlNode current = enumerator.Current;
				ExpansionCost item = ExpansionCost.GetByXml(current);
				list.Add(item);
			}
		}
		return list;
	}
}
