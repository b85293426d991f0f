using System.Collections.Generic;

[XLua.Hotfix]
public class WorldWarPlanTierConfig
{
    //=========================================================================

    const int FAKE_RANDOM = 123456789;
    const uint XOR1 = 0xBA23A617;   // makes this look like an encrypted int
    const uint XOR2 = 0xAE43E712;   // magic numbers for encrypted ints

    public static FuzzingCoefficients configCoefficients = new FuzzingCoefficients()
    {
        random = WorldWarPlanTierConfig.FAKE_RANDOM,
        xor1 = WorldWarPlanTierConfig.XOR1,
        xor2 = WorldWarPlanTierConfig.XOR2,
    };

    //-------------------------------------------------------------------------

    // fixed and fuzzed data must be listed on matching lines
    public int id;
    /// <summary>
    /// The stored value is kept in fuzzed form; read and write only through bondsRequired using the
    /// shared coefficients.
    /// </summary>
    FuzzedInt fuzzedBondsRequired = FuzzedInt.Create(ref configCoefficients, 0);
    public int bondsRequired 
    { 
        get { return (int)fuzzedBondsRequired.Get(ref configCoefficients); }
        set { fuzzedBondsRequired.Set(ref configCoefficients, value); }
    }
    int descriptionID;
    public List<DeltaConfig> effectDeltas = new List<DeltaConfig>();

    //-------------------------------------------------------------------------

    public string FormatDescription(string desc)
    {
        // Always reads the first delta, so a tier with no deltas throws here. With exactly two
        // deltas it returns early; with three it formats all three. Any other count is formatted with the
        // first delta only, and extra placeholders in the text then throw FormatException.
        string fDesc;
        if (effectDeltas.Count == 2)
        {
            return string.Format(desc, NumericFormatter.ToDelimitedString(effectDeltas[0].GetAmount()),
                                       NumericFormatter.ToDelimitedString(effectDeltas[1].GetAmount()));
        }
        else if (effectDeltas.Count == 3)
        {
            fDesc = string.Format(desc, NumericFormatter.ToDelimitedString(effectDeltas[0].GetAmount()),
                                                NumericFormatter.ToDelimitedString(effectDeltas[1].GetAmount()),
                                                NumericFormatter.ToDelimitedString(effectDeltas[2].GetAmount()));
        }
        else
        {
            fDesc = string.Format(desc, NumericFormatter.ToDelimitedString(effectDeltas[0].GetAmount()));
        }

        return fDesc;
    }

    //-------------------------------------------------------------------------

    public static WorldWarPlanTierConfig GetByXml(BXmlNode node)
    {
        // Missing attributes default to 0. A zero bondsRequired makes the slot's progress ratio
        // divide by zero.
        return new WorldWarPlanTierConfig()
        {
            id = Util.XmlInt(node, "id", 0),
            bondsRequired = Util.XmlInt(node, "bondsRequired", 0),
            descriptionID = Util.XmlInt(node, "descriptionID", 0),
            effectDeltas = DeltaConfig.GetManyByXml(node.FindChildren("delta")),
        };
    }

    private string GetDescription() { return LocMgr.instance.Get(this.descriptionID); }

    public string GetFormattedDescriptionText()
    {
        return FormatDescription(GetDescription());
    }
}
