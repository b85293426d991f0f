/*
 * Reads one debris type's cost type, clear time, cost, XP reward, citizen count and crown reward
 * list from an XML node. Numeric values are kept as FuzzedInt or FuzzedLong objects created with
 * the static amountCoefficients, which every instance shares. The properties read and write only
 * through those objects, and DebrisHelper reads the crown entries with the same coefficients.
 */
using System.Collections.Generic;


public class DebrisHelperConfig {
    /// <summary>
    /// These constants are used only by the static constructor to build amountCoefficients.
    /// </summary>
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 0xA137DFB9;
    private const uint XOR2 = 0xBAA334A1;

    /// <summary>
    /// Shared by all instances and passed by ref to every Create, Get and Set call. DebrisHelper
    /// also passes it when reading crown reward entries.
    /// </summary>
    public static FuzzingCoefficients amountCoefficients;
    FuzzedLong fuzzedTime;

    public TagEnum costType;
    FuzzedInt fuzzedCostAmount;
    FuzzedInt fuzzedXPReward;
    FuzzedInt fuzzedCitizens;

    public List<FuzzedInt> crownRewardWeights;

    static DebrisHelperConfig() {
        FuzzingCoefficients coef = new FuzzingCoefficients {
                random = FAKE_RANDOM,
                xor1 = XOR1, 
                xor2 = XOR2
        };
        amountCoefficients = coef;
    }

    /// <summary>
    /// Missing attributes fall back to 0, or to TagEnum.NULL for the cost type. Each child weight
    /// becomes one crown reward entry, and DebrisHelper uses its value as a gem amount.
    /// </summary>
    public DebrisHelperConfig(BXmlNode config) {
        costType = Util.XmlTagEnum(config, "costType", TagEnum.NULL);
        // The clear time is cast to long, so a configured 12.7 is stored as 12.
        fuzzedTime = FuzzedLong.Create(ref amountCoefficients, (long)Util.XmlDouble(config, "clearTime", 0.0));
        fuzzedCostAmount = FuzzedInt.Create(ref amountCoefficients, Util.XmlInt(config, "costAmount", 0));
        fuzzedXPReward = FuzzedInt.Create(ref amountCoefficients, Util.XmlInt(config, "xpReward", 0));
        fuzzedCitizens = FuzzedInt.Create(ref amountCoefficients, Util.XmlInt(config, "numCitizens", 0));
        crownRewardWeights = new List<FuzzedInt>();
        foreach (BXmlNode weight in config.FindChild("crownRewardWeights").FindChildren("weight")) {
            crownRewardWeights.Add(FuzzedInt.Create(ref amountCoefficients, Util.XmlInt(weight, "value", 0)));
        }
    }

    /// <summary>
    /// The setter also casts to long, so clear times are always read back as whole numbers.
    /// </summary>
    public double clearTime {
        get {
            return fuzzedTime.Get(ref amountCoefficients);
        }
        set {
            fuzzedTime.Set(ref amountCoefficients, (long) value);
        }
    }
    public int costAmount {
        get {
            return fuzzedCostAmount.Get(ref amountCoefficients);
        }
        set {
            fuzzedCostAmount.Set(ref amountCoefficients, value);
        }
    }
    public int numCitizens {
        get {
            return fuzzedCitizens.Get(ref amountCoefficients);
        }
        set {
            fuzzedCitizens.Set(ref amountCoefficients, value);
        }
    }
    public int xpReward {
        get {
            return fuzzedXPReward.Get(ref amountCoefficients);
        }
        set {
            fuzzedXPReward.Set(ref amountCoefficients, value);
        }
    }
}
