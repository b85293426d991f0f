/*
 * Reads a boost's settings from one XML node: use limits, range, duration, its list of effects and
 * the tags of entities it can buff. The two use limits sit in FuzzedInt fields behind properties
 * that pass the class-wide static coefficients by ref, while the rest are plain fields. GetEffect
 * looks up an effect by its type.
 */
using System.Collections.Generic;

public class BoostHelperConfig
{
    private const int FAKE_RANDOM = 123456789;
    private const uint DELTA_XOR1 = 2947990308u;
    private const uint DELTA_XOR2 = 1103386796u;

    private FuzzedInt fuzzedMaxDefenseUses;
    public int maxDefenseUses { get { return fuzzedMaxDefenseUses.Get(ref boostCoefficients); } set { fuzzedMaxDefenseUses.Set(ref boostCoefficients, value); } }
    private FuzzedInt fuzzedMaxAttackUses;
    public int maxAttackUses { get { return fuzzedMaxAttackUses.Get(ref boostCoefficients); } set { fuzzedMaxAttackUses.Set(ref boostCoefficients, value); } }
    public float range;
    private FuzzedLong fuzzedDuration;
    public List<BoostEffectConfig> effects;
    public List<TagEnum> boostTags;
    public double duration;

    public static FuzzingCoefficients boostCoefficients;

    static BoostHelperConfig()
    {
        FuzzingCoefficients tmp = new FuzzingCoefficients();
        tmp.random = FAKE_RANDOM;
        tmp.xor1 = DELTA_XOR1;
        tmp.xor2 = DELTA_XOR2;
        boostCoefficients = tmp;
    }

    public BoostHelperConfig(BXmlNode config)
    {
        // Missing attributes default to 0; a limit of 0 means BoostHelper shows no counter for it
        // and never removes the boost by that count.
        fuzzedMaxDefenseUses = FuzzedInt.Create(ref boostCoefficients, Util.XmlInt(config, "maxDefenseUses", 0));
        fuzzedMaxAttackUses = FuzzedInt.Create(ref boostCoefficients, Util.XmlInt(config, "maxAttackUses", 0));
        range = Util.XmlFloat(config, "range", 0f);
        duration = Util.XmlDouble(config, "duration", 0.0);
        effects = BoostEffectConfig.GetManyByXml(config.FindChildren("effect"));
        boostTags = Util.Xml2StatList(config.FindChild("boostTags"));
    }

    public BoostEffectConfig GetEffect(TagEnum tag)
    {
        // A linear scan that returns the first effect of that type, or null when none matches.
        foreach (BoostEffectConfig effect in effects)
        {
            if (effect.type == tag)
                return effect;
        }
        return null;
    }
}
