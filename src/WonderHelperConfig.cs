/*
 * Reads one wonder's settings from an XML node and exposes them as properties. Contribution
 * amount, work time, stage count and total XP are kept in fuzzed wrappers that all share the
 * static coefficient set, so each getter decodes through it and each setter encodes again. Citizen
 * count, contribution type, boost tags and bonuses are stored as plain fields.
 */
using System.Collections.Generic;

public class WonderHelperConfig
{
	const int FAKE_RANDOM = 123456789;
	const uint XOR1 = 598072233u;
	const uint XOR2 = 2885280801u;
	
	public static FuzzingCoefficients wonderCoefficients;

	/// <summary>
	/// Runs once before the class is first used, so every instance encodes and decodes with the
	/// same coefficients.
	/// </summary>
	static WonderHelperConfig()
	{
		FuzzingCoefficients coefficients = new FuzzingCoefficients();
		coefficients.random = FAKE_RANDOM;
		coefficients.xor1 = XOR1;
		coefficients.xor2 = XOR2;
		wonderCoefficients = coefficients;
	}

	public WonderHelperConfig(BXmlNode config)
	{
		fuzzedAmount = FuzzedInt.Create(ref wonderCoefficients, Util.XmlInt(config, "contributionAmount", 0));
		// workTime is read as a double and cast to long, so 90.7 is stored as 90; the setter
		// truncates the same way.
		fuzzedTime = FuzzedLong.Create(ref wonderCoefficients, (long)Util.XmlDouble(config, "workTime", 0.0));
		fuzzedStages = FuzzedInt.Create(ref wonderCoefficients, Util.XmlInt(config, "stages", 0));
		fuzzedXP = FuzzedInt.Create(ref wonderCoefficients, Util.XmlInt(config, "totalXp", 0));
		numCitizens = Util.XmlInt(config, "numCitizens", 0);
		contributionType = Util.XmlTagEnum(config, "contributionType", TagEnum.NULL);
		boostTags = Util.Xml2StatList(config.FindChild("boostTags"));
		wonderBonuses = new Dictionary<TagEnum, List<WonderBonus>>();
		// Bonuses are grouped by bonusType, and each list keeps the order of the XML nodes.
		foreach (BXmlNode node in config.FindChild("bonuses").FindChildren("bonus"))
		{
			WonderBonus bonus = new WonderBonus(node);
			if (!wonderBonuses.ContainsKey(bonus.bonusType))
			{
				wonderBonuses[bonus.bonusType] = new List<WonderBonus>();
			}
			wonderBonuses[bonus.bonusType].Add(bonus);
		}
	}
	
	public int contributionAmount
	{
		get
		{
		return fuzzedAmount.Get(ref wonderCoefficients);
		}
		set
		{
		fuzzedAmount.Set(ref wonderCoefficients, value); 
		}
	}
	
	public int stages
	{
		get
		{
		return fuzzedStages.Get(ref wonderCoefficients);
		}
		set
		{
		fuzzedStages.Set(ref wonderCoefficients, value); 
		}
	}
	
	public int totalXp
	{
		get
		{
		return fuzzedXP.Get(ref wonderCoefficients);
		}
		set
		{
		fuzzedXP.Set(ref wonderCoefficients, value); 
		}
	}

	public double workTime
	{
		get
		{
		return fuzzedTime.Get(ref wonderCoefficients);
		}
		set
		{
		fuzzedTime.Set(ref wonderCoefficients, (long)value); 
		}
	}

	public int numCitizens;
	public TagEnum contributionType;

	private FuzzedInt fuzzedAmount;
	private FuzzedLong fuzzedTime;
	private FuzzedInt fuzzedStages;
	private FuzzedInt fuzzedXP;

	public List<TagEnum> boostTags;
	public Dictionary<TagEnum, List<WonderBonus>> wonderBonuses;
}
