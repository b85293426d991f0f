/*
 * Builds achievement definitions from XML. GetManyByXml walks a node list and calls GetByXml for
 * each node, which reads the name, display ID, count type, lifetime stat, tier list and both
 * streak counters into a new AchievementConfig. Streak status is not read from the XML; it is
 * derived from the temp counter.
 */
using System.Collections.Generic;

public class AchievementConfig
{
	public TagEnum name;
    public string count_type;
    public TagEnum lifetimeStat;
    public bool isStreak;               // assigned depending on whether streakTempCounter is set

    public TagEnum streakTempCounter;
    public TagEnum streakPermanentCounter;

    public int displayNameID;
	public List<AchievementTierConfig> tiers;

    public static AchievementConfig GetByXml(BXmlNode node)
    {
    	AchievementConfig config = new AchievementConfig();
    	config.name = Util.XmlTagEnumNoEdit(node, "name");
        config.displayNameID = Util.XmlInt(node, "displayNameID", 0);
        config.count_type = Util.XmlString(node, "count_type", string.Empty);
        config.lifetimeStat = Util.XmlTagEnumNoEdit(node, "lifetimeStat");
        config.tiers = AchievementTierConfig.GetManyByXml(node.FindChildren("tier"));
        config.streakTempCounter = Util.XmlTagEnumNoEdit(node, "tempCounter");
    	config.streakPermanentCounter = Util.XmlTagEnumNoEdit(node, "permanentCounter");
        // When the tempCounter read yields TagEnum.NULL, the achievement counts its lifetime stat.
        // Any other value makes it a streak driven by the temp and permanent counters.
        config.isStreak = config.streakTempCounter != TagEnum.NULL;
    	return config;
    }

    public static List<AchievementConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
    {
        List<AchievementConfig> configs = new List<AchievementConfig>();

        foreach (BXmlNode node in xmlNodeList)
        {
            AchievementConfig config = GetByXml(node);
            configs.Add(config);
        }

        return configs;
    }
}
