/*
 * Holds one world war plan's config parsed from XML: its id, cost item, cost amount, sprite,
 * localized title id and tier configs. baseCostAmount is not stored as a plain int. Reads and
 * writes go through a FuzzedInt with the class-wide configCoefficients, which the static
 * constructor sets before any instance exists. GetManyByXml maps each node through GetByXml, which
 * also adds a tier for every "tier" child node.
 */
using System.Collections.Generic;
using XLua;

[Hotfix]
public class WorldWarPlanConfig
{
    public TagEnum id;
    public TagEnum baseCostKey; // item to use for bond purchase
    public int baseCostAmount
    {
        get
        {
            return fuzzedBaseCostAmount.Get(ref configCoefficients);
        }
        set
        {
            fuzzedBaseCostAmount.Set(ref configCoefficients, value);
        }
    }
    private FuzzedInt fuzzedBaseCostAmount;
    public string sprite;
    private int titleID;
    public List<WorldWarPlanTierConfig> tiers = new List<WorldWarPlanTierConfig>();

    public static FuzzingCoefficients configCoefficients;
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 3122898455;
    private const uint XOR2 = 2923685650;
    static WorldWarPlanConfig()
    {
        FuzzingCoefficients tempCoefficients;
        tempCoefficients = new FuzzingCoefficients();
        FuzzingCoefficients coefficients = tempCoefficients;
        coefficients.random = FAKE_RANDOM;
        coefficients.xor1 = XOR1;
        coefficients.xor2 = XOR2;
        tempCoefficients = coefficients;
        configCoefficients = tempCoefficients;
    }

    public WorldWarPlanConfig()
    {
        // A config built without XML starts with a cost of 0. This includes the fallback returned
        // by WorldWarPlanMgr.GetConfig for an unknown id.
        fuzzedBaseCostAmount = FuzzedInt.Create(ref configCoefficients, 0);
    }

    public static WorldWarPlanConfig GetByXml(BXmlNode node)
    {
        WorldWarPlanConfig ec = new WorldWarPlanConfig
        {
            id = Util.XmlTagEnum(node, "id"),
            baseCostKey = Util.XmlTagEnum(node, "baseCostKey"),
            baseCostAmount = Util.XmlInt(node, "baseCostAmount"),
            sprite = Util.XmlString(node, "sprite"),
            titleID = Util.XmlInt(node, "titleID")
        };

        // Tiers are added in XML order, and WorldWarPlanMgr sums bondsRequired in that same order.
        foreach (BXmlNode tierNode in node.FindChildren("tier"))
        {
            WorldWarPlanTierConfig tier = WorldWarPlanTierConfig.GetByXml(tierNode);
            ec.tiers.Add(tier);
        }

        return ec;
    }

    public static List<WorldWarPlanConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
    {
        List<WorldWarPlanConfig> returnList = new List<WorldWarPlanConfig>();
        WorldWarPlanConfig item;
        foreach (BXmlNode node in xmlNodeList)
        {
            item = GetByXml(node);
            returnList.Add(item);
        }
        return returnList;
    }

    public string GetTitle()
    {
        // titleID is private and is only turned into text here, through LocMgr.
        return LocMgr.instance.Get(titleID);
    }
}
