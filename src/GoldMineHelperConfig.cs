/*
 * Builds a gold mine's settings from an XML node. The maximum uses and citizen count are held as
 * FuzzedInt values, and every read and write goes through the class-wide coefficients. The two
 * level thresholds are plain integers. Each reward child under "rampingRewards" becomes a
 * RampingReward.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

// configuration specifically for gold mines
public class GoldMineHelperConfig
{
    /// <summary>
    /// Shared by every instance and assigned in the static constructor, so it is set before any
    /// constructor or property uses it.
    /// </summary>
    static public FuzzingCoefficients goldMineCoefficients;
    const int FAKE_RANDOM = 123456789; // 0x75BCD15
    const UInt32 XOR1 = 0xACD7DBC2;
    const UInt32 XOR2 = 0x12A354A1;

    FuzzedInt fuzzedMaxUses;
    FuzzedInt fuzzedCitizens;

    public int maxUses
    {
        get { return fuzzedMaxUses.Get(ref goldMineCoefficients); }
        set { fuzzedMaxUses.Set(ref goldMineCoefficients, value); }
    }
    public int numCitizens
    {
        get { return fuzzedCitizens.Get(ref goldMineCoefficients); }
        set { fuzzedCitizens.Set(ref goldMineCoefficients, value); }
    }

    public int level1until;
    public int level2until;
    public List<RampingReward> rampingRewards;

    static GoldMineHelperConfig()
    {
        goldMineCoefficients =
            new FuzzingCoefficients() { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
    }

    public GoldMineHelperConfig(BXmlNode config)
    {
        // Both fuzzed values are created with the same static coefficients that the property
        // getters and setters later pass back.
        fuzzedMaxUses = FuzzedInt.Create(ref goldMineCoefficients, Util.XmlInt(config, "maxUses", 0));
        fuzzedCitizens = FuzzedInt.Create(ref goldMineCoefficients, Util.XmlInt(config, "numCitizens", 0));
        level1until = Util.XmlInt(config, "level1until", 0);
        level2until = Util.XmlInt(config, "level2until", 0);
        rampingRewards = new List<RampingReward>();
        // Expects a "rampingRewards" child. Each "reward" element missing an attribute gets that
        // attribute's default: empty string, TagEnum.NULL, 0 or 0f.
        foreach (BXmlNode reward in config.FindChild("rampingRewards").FindChildren("reward"))
        {
            rampingRewards.Add(new RampingReward(Util.XmlString(reward, "number", string.Empty), Util.XmlTagEnum(reward, "type", TagEnum.NULL), Util.XmlInt(reward, "amount", 0), Util.XmlFloat(reward, "time", 0f)));
        }
    }
}
