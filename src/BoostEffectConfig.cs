/*
 * Holds one boost effect read from an XML node: the stat tag it affects, its amount, min and max,
 * and how it is shown in the info bar. The three numbers sit in FuzzedInt fields and are reached
 * only through properties that pass the class-wide static coefficients by ref, so every instance
 * reads and writes with the same coefficients. GetManyByXml turns each node of an iterator into
 * one instance, in order, through GetByXml.
 */
using System.Collections.Generic;

public class BoostEffectConfig
{
    private const int FAKE_RANDOM = 123456789;
    private const uint DELTA_XOR1 = 883933988u;
    private const uint DELTA_XOR2 = 3485751463u;

    public TagEnum type;

    private FuzzedInt fuzzedAmount;
    public int amount { get { return fuzzedAmount.Get(ref boostCoefficients); } set { fuzzedAmount.Set(ref boostCoefficients, value); } }
    private FuzzedInt fuzzedMin;
    public int min { get { return fuzzedMin.Get(ref boostCoefficients); } set { fuzzedMin.Set(ref boostCoefficients, value); } }
    private FuzzedInt fuzzedMax;
    public int max { get { return fuzzedMax.Get(ref boostCoefficients); } set { fuzzedMax.Set(ref boostCoefficients, value); } }
    public bool isPercent;
    public string effectSpriteID;
    public string effectTitle;
    public string effectDesc;
    public bool shouldShow;

    /// <summary>
    /// Shared by every instance; the static constructor fills it before any instance constructor
    /// runs, so the Create calls below already see the final values.
    /// </summary>
    public static FuzzingCoefficients boostCoefficients;

    public BoostEffectConfig()
    {
        fuzzedAmount = FuzzedInt.Create(ref boostCoefficients, 0);
        fuzzedMin = FuzzedInt.Create(ref boostCoefficients, 0);
        fuzzedMax = FuzzedInt.Create(ref boostCoefficients, 0);
    }

    static BoostEffectConfig()
    {
        FuzzingCoefficients tmp = new FuzzingCoefficients();
        tmp.random = FAKE_RANDOM;
        tmp.xor1 = DELTA_XOR1;
        tmp.xor2 = DELTA_XOR2;
        boostCoefficients = tmp;
    }

    public static BoostEffectConfig GetByXml(BXmlNode node)
    {
        BoostEffectConfig effect = new BoostEffectConfig();
        effect.type = Util.XmlTagEnumNoEdit(node, "type");
        effect.amount = Util.XmlInt(node, "amount", 0);
        effect.min = Util.XmlInt(node, "min", 0);
        effect.max = Util.XmlInt(node, "max", 0);
        // Missing attributes fall back to defaults: isPercent and shouldShow to true, amount, min
        // and max to 0, and an empty description.
        effect.isPercent = Util.XmlBool(node, "isPercent", true);
        effect.effectSpriteID = Util.XmlString(node, "effectSpriteID", "icon_action_boost_amount");
        effect.effectTitle = Util.XmlString(node, "effectTitle", "action_sub_boost_amount");
        effect.effectDesc = Util.XmlString(node, "effectDesc", string.Empty);
        effect.shouldShow = Util.XmlBool(node, "shouldShow", true);
        return effect;
    }

    public static List<BoostEffectConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        List<BoostEffectConfig> list = new List<BoostEffectConfig>();
        foreach (BXmlNode node in nodes)
        {
            list.Add(GetByXml(node));
        }
        // An empty iterator gives an empty list, not null.
        return list;
    }

}
