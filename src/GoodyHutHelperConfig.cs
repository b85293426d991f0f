/*
 * Builds a goody hut's settings from the goodyhut child of a config node. Four integer settings
 * live in FuzzedInt fields. They are read and written only through properties that pass the static
 * goodyHutCoefficients. The other settings are plain fields. The constructor reads the scalar
 * values first, then fills rampingRewards from one of three sources chosen by maxExplorations and
 * isMystery, and last reads the bonus and health values.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoodyHutHelperConfig {
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 0xA4D74121;
    private const uint XOR2 = 0xFFDAE441;

    /// <summary>
    /// Static, so the FuzzedInt fields of every instance are created, read and written with this
    /// one value, passed by ref to each Create, Get and Set.
    /// </summary>
    public static FuzzingCoefficients goodyHutCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
    
    private FuzzedInt fuzzedMaxExp;
    private FuzzedInt fuzzedNumCitizens;
    private FuzzedInt fuzzedSellPrice;
    private FuzzedInt fuzzedBonusAmount;

    public int maxExplorations {
        get {
            return fuzzedMaxExp.Get(ref goodyHutCoefficients);
        }
        set {
            fuzzedMaxExp.Set(ref goodyHutCoefficients, value);
        }
    }

    public int numCitizens {
        get {
            return fuzzedNumCitizens.Get(ref goodyHutCoefficients);
        }
        set {
            fuzzedNumCitizens.Set(ref goodyHutCoefficients, value);
        }
    }

    public int ageRequirement;

    public List<RampingReward> rampingRewards;
    
    public bool cleanUp;
    
    public int sellPrice {
        get {
            return fuzzedSellPrice.Get(ref goodyHutCoefficients);
        }
        set {
            fuzzedSellPrice.Set(ref goodyHutCoefficients, value);
        }
    }

    public TagEnum sellResource;

    public int maxHealth;

    public TagEnum bonusCollectible;

    public int bonusAmount {
        get {
            return fuzzedBonusAmount.Get(ref goodyHutCoefficients);
        }
        set {
            fuzzedBonusAmount.Set(ref goodyHutCoefficients, value);
        }
    }

    public bool isMystery = false;

    public GoodyHutHelperConfig(BXmlNode config) {
        // The FuzzedInt fields are created before any property setter runs, since each setter
        // below writes through them.
        fuzzedMaxExp = FuzzedInt.Create(ref goodyHutCoefficients, 0);
        fuzzedNumCitizens = FuzzedInt.Create(ref goodyHutCoefficients, 0);
        cleanUp = true;
        fuzzedSellPrice = FuzzedInt.Create(ref goodyHutCoefficients, 0);
        fuzzedBonusAmount = FuzzedInt.Create(ref goodyHutCoefficients, 0);
        
        var goody = config.FindChild("goodyhut");
        rampingRewards = new List<RampingReward>();
        
        numCitizens = Util.XmlInt(goody, "numCitizens", 0);
        maxExplorations = Util.XmlInt(goody, "explorations", 0);
        ageRequirement = Util.XmlInt(goody, "ageRequirement", 0);
        sellPrice = Util.XmlInt(goody, "sellPrice", 0);
        sellResource = Util.XmlTagEnum(goody, "sellResource", TagEnum.NULL);
        // Defaults to true when the attribute is absent, the same value set before the XML was
        // read.
        cleanUp = Util.XmlBool(goody, "cleanUp", true);
        isMystery = Util.XmlBool(goody, "mystery", false);

        // The branches are tested in order. Zero explorations on a non-mystery hut gives one
        // reward named "1", built from the hut's own time, resourceKey and amount attributes. Any
        // positive count reads the reward nodes under rampingRewards, even when mystery is set.
        // Only a mystery hut with zero or fewer explorations reads the mystery nodes. A
        // non-mystery hut with a negative count gets no rewards.
        if (maxExplorations == 0 && !isMystery) {
            float rampTime = Util.XmlFloat(goody, "time", 0);
            TagEnum type = Util.XmlTagEnum(goody, "resourceKey", TagEnum.NULL);
            // Only this single-reward path passes the amount through Util.AddRewardVariance; the
            // list paths below store the amount as read from XML.
            int amount = Util.AddRewardVariance(Util.XmlInt(goody, "amount", 0));
            rampingRewards.Add(new RampingReward("1", type, amount, rampTime));
            
        } else if (maxExplorations > 0) {
            BXmlNodeIterator it = config.FindChild("goodyhut").FindChild("rampingRewards").FindChildren("reward").GetEnumerator();
            while (it.MoveNext()) {
                BXmlNode reward = it.Current;
                string number = Util.XmlString(reward, "number", string.Empty);
                TagEnum type = Util.XmlTagEnum(reward, "type", TagEnum.NULL);
                int amount = Util.XmlInt(reward, "amount", 0);
                float rampTime = Util.XmlInt(reward, "time", 0);
                rampingRewards.Add(new RampingReward(number, type, amount, rampTime));
            }
        } else if (isMystery) {
            BXmlNodeIterator it = config.FindChild("goodyhut").FindChildren("mystery").GetEnumerator();
            while (it.MoveNext()) {
                BXmlNode reward = it.Current;
                string number = Util.XmlString(reward, "number", string.Empty);
                TagEnum type = Util.XmlTagEnum(reward, "type", TagEnum.NULL);
                int amount = Util.XmlInt(reward, "amount", 0);
                float rampTime = Util.XmlInt(reward, "time", 0);
                rampingRewards.Add(new RampingReward(number, type, amount, rampTime));
            }
        }

        bonusCollectible = Util.XmlTagEnum(goody, "bonusCollectible", TagEnum.NULL);
        bonusAmount = Util.XmlInt(goody, "bonusAmount", 0);

        // Health defaults to 50 when the attribute is missing.
        maxHealth = Util.XmlInt(goody, "health", 50);
    }

}
