/*
 * Holds one reward or modifier amount with its tag, type and flags, built in code, from server
 * data or from XML nodes. The amount lives in a FuzzedInt created with deltaCoefficients, so it is
 * read back through GetAmount, which uses the same coefficients. The XML readers map attribute
 * names onto fields, with defaults for missing attributes.
 */
using System;
using System.Collections.Generic;

public class DeltaConfig {
	// XOR fakery
	const int FAKE_RANDOM = 123456789;
	const uint DELTA_XOR1 = 1397081003;
	const uint DELTA_XOR2 = 1101327535;
	/// <summary>
	/// Each factory and GetAmount goes through this one coefficient set.
	/// </summary>
	public static FuzzingCoefficients deltaCoefficients = new FuzzingCoefficients {
		random = FAKE_RANDOM,
		xor1 = DELTA_XOR1,
		xor2 = DELTA_XOR2
	};

	public bool isMax = false;
	public TagEnum tag;
	public TagEnum type;
	public int level = 0;
	/// <summary>
	/// Each factory here replaces this default, except GetByServer when its amount or duration key
	/// is missing.
	/// </summary>
	public FuzzedInt amount = new FuzzedInt();
	public bool isPercent = false;
	public bool isActivation = false;
	public bool isPositive = false;
	public bool isNegative = false;
	public bool isTime = false;
	public bool isTimeInMinutes = false;
	public bool isPerAge = false;
	public bool shouldShow = true;

	public static DeltaConfig Get(TagEnum tag, int amount) {
		return new DeltaConfig
		{
			tag = tag,
			amount = FuzzedInt.Create(ref deltaCoefficients, amount)
		};
	}

	public int GetAmount()
	{
		return amount.Get(ref deltaCoefficients);
	}

    /// <summary>
    /// Always returns two configs that share the tierRewardItem tag: the first takes
    /// tierRewardAmount, the second takes tierRewardDuration and is marked isTime. The (int) casts
    /// unbox, so a value stored as any type other than int throws.
    /// </summary>
    public static List<DeltaConfig> GetByServer( Dictionary<string, object> data ) {
		object o;
		List<DeltaConfig> configs = new List<DeltaConfig>();
		DeltaConfig config = new DeltaConfig();

		if(data.TryGetValue("tierRewardItem", out o)) {
			config.tag = Tag.GetTagFromString(o as string);
		}
		if(data.TryGetValue("tierRewardAmount", out o)) {
			config.amount = FuzzedInt.Create(ref deltaCoefficients, (int)o);
		}
		configs.Add(config);

		config = new DeltaConfig();

		if(data.TryGetValue("tierRewardItem", out o)) {
			config.tag = Tag.GetTagFromString(o as string);
		}
		if(data.TryGetValue("tierRewardDuration", out o)) {
			config.amount = FuzzedInt.Create(ref deltaCoefficients, (int)o);
		}
		config.isTime = true;
		configs.Add(config);

        return configs;
	}

	public static DeltaConfig GetFromXml( BXmlNode config ) {
		DeltaConfig deltaConfig = new DeltaConfig();

		// isMax is set when the name contains "MAX_" anywhere, and a missing name reads as empty,
		// giving false. The same attribute is parsed again into tag.
		if(Util.XmlString(config, "name", string.Empty).Contains("MAX_")) {
			deltaConfig.isMax = true;
		} else {
			deltaConfig.isMax = false;
		}

		deltaConfig.tag = Util.XmlTagEnum(config, "name", TagEnum.NULL);
		deltaConfig.type = Util.XmlTagEnum(config, "type", TagEnum.NULL);
		deltaConfig.amount = FuzzedInt.Create(ref deltaCoefficients, Util.XmlInt(config, "amount", 0));
        deltaConfig.isPercent = Util.XmlBool(config, "isPercent", false);
        deltaConfig.isActivation = Util.XmlBool(config, "isActivation", false);
        deltaConfig.isPositive = Util.XmlBool(config, "isPositive", false);
        deltaConfig.isNegative = Util.XmlBool(config, "isNegative", false);
        deltaConfig.isTime = Util.XmlBool(config, "isTime", false);
		deltaConfig.isTimeInMinutes = Util.XmlBool(config, "isTimeInMinutes", false);
		deltaConfig.isPerAge = Util.XmlBool(config, "isPerAge", false);
		deltaConfig.shouldShow = Util.XmlBool(config, "shouldShow", true);
		return deltaConfig;
	}

	/// <summary>
	/// Unlike GetFromXml, this leaves isMax false and reads level, and it takes tag and type
	/// through XmlTagEnumNoEdit without a default.
	/// </summary>
	public static DeltaConfig GetFromXmlNoMax(BXmlNode config) {		
		return new DeltaConfig(){
			tag = Util.XmlTagEnumNoEdit(config, "name"),
			amount = FuzzedInt.Create(ref deltaCoefficients, Util.XmlInt(config, "amount", 0)),
			isActivation = Util.XmlBool(config, "isActivation", false),
			isNegative = Util.XmlBool(config, "isNegative", false),
			isPositive = Util.XmlBool(config, "isPositive", false),
			isPercent = Util.XmlBool(config, "isPercent", false),
			isPerAge = Util.XmlBool(config, "isPerAge", false),
			isTime = Util.XmlBool(config, "isTime", false),
			type = Util.XmlTagEnumNoEdit(config, "type"),
			level = Util.XmlInt(config, "level", 0),
			isTimeInMinutes = Util.XmlBool(config, "isTimeInMinutes", false),
			shouldShow = Util.XmlBool(config, "shouldShow", true)
		};
	}

	/// <summary>
	/// Each node goes through GetFromXml in iteration order, so level is never read here.
	/// </summary>
	public static List<DeltaConfig> GetManyByXml( BXmlNodeIterator nodes ) {
		List<DeltaConfig> deltaConfigs = new List<DeltaConfig>();

		foreach(BXmlNode node in nodes) {
			deltaConfigs.Add(GetFromXml(node));
		}
		return deltaConfigs;
	}
}
