/*
 * Reads one achievement tier from XML: its number, target amount, description ID, reward deltas,
 * achievement ID and alternate stat. GetManyByXml maps GetByXml over a node list. Number and
 * amount are stored in FuzzedInt fields behind properties that use the static achievCoefficients.
 */
using System.Collections.Generic;

public class AchievementTierConfig
{
    public AchievementTierConfig()
    {
        // The constructor runs before the object initializer in GetByXml, so both FuzzedInt fields
        // exist before the number and amount setters write into them.
        fuzzedNumber = FuzzedInt.Create(ref achievCoefficients, 0);
        fuzzedAmount = FuzzedInt.Create(ref achievCoefficients, 0);
    }

	public static AchievementTierConfig GetByXml(BXmlNode node)
	{
		// The last argument of each Util.Xml call is its default. A missing alternateStat becomes
		// TagEnum.NULL, and the integer fields become 0.
		return new AchievementTierConfig
		{
            number = Util.XmlInt(node, "number", 0),
            amount = Util.XmlInt(node, "amount", 0),
            descriptionID = Util.XmlInt(node, "descriptionID", 0),
            persistentPlayerDeltas = DeltaConfig.GetManyByXml(node.FindChild("persistentPlayerDeltas").FindChildren("delta")),
            achievementId = Util.XmlString(node, "achievementID", string.Empty),
            alternateStat = Util.XmlTagEnum(node, "alternateStat", TagEnum.NULL)
		};
    }

    public static List<AchievementTierConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
    {
        List<AchievementTierConfig> configs = new List<AchievementTierConfig>();

        foreach (BXmlNode node in xmlNodeList)
        {
            AchievementTierConfig config = GetByXml(node);
            configs.Add(config);
        }

        return configs;
    }

    private FuzzedInt fuzzedNumber;
    private FuzzedInt fuzzedAmount;

    public int descriptionID;
    public List<DeltaConfig> persistentPlayerDeltas;

    public TagEnum alternateStat;
    public string achievementId;

    private const int FAKE_RANDOM = 123456789;
    private const uint TIER_XOR1 = 2883802051u;
    private const uint TIER_XOR2 = 3791643540u;
    public static FuzzingCoefficients achievCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = TIER_XOR1, xor2 = TIER_XOR2 };

    public int amount
    {
        get { return fuzzedAmount.Get(ref achievCoefficients); }
        set { fuzzedAmount.Set(ref achievCoefficients, value); }
    }

    public int number
    {
        get { return fuzzedNumber.Get(ref achievCoefficients); }
        set { fuzzedNumber.Set(ref achievCoefficients, value); }
    }
}
