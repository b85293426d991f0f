/*
 * Describes one campaign level entry: the campaign's tag id, its level number, a required campaign
 * and dot, and an age value. Each is parsed from XML, and a missing integer defaults to 0. Two
 * lookups scan Main.gameConfig.campaignLevels, one by level number and one by campaign id. Each
 * returns the first match or null, so a duplicate level or id resolves to the earliest entry.
 */
using System.Collections.Generic;

using XLua;

[Hotfix]
public class CampaignLevelConfig {
    public TagEnum campaignId;
    public int level;
    public TagEnum requiredCampaign;
    public int requiredDot;
    public int age;

    public static CampaignLevelConfig GetByXml(BXmlNode node) 
    {
        return new CampaignLevelConfig() {
            campaignId = Util.XmlTagEnumNoEdit(node, "id"),
            level = Util.XmlInt(node, "level", 0),
            requiredCampaign = Util.XmlTagEnumNoEdit(node, "reqCampaign"),
            requiredDot = Util.XmlInt(node, "reqDot", 0),
            age = Util.XmlInt(node, "age", 0)
        };
    }

    /// <summary>
    /// Asking for level 0 also matches entries whose level attribute was missing, since those
    /// default to 0.
    /// </summary>
    public static CampaignLevelConfig GetCampaignLevelConfig(int level) 
    {
        foreach (CampaignLevelConfig config in Main.gameConfig.campaignLevels) 
        {
            if (config.level == level) 
            {
                return config;
            }
        }

        return null;
    }

    public static CampaignLevelConfig GetCampaignLevelConfig (TagEnum campaignId)
    {
        foreach (CampaignLevelConfig config in Main.gameConfig.campaignLevels)
        {
            if (config.campaignId == campaignId)
            {
                return config;
            }
        }

        return null;
    }

    public static List<CampaignLevelConfig> GetManyByXml(BXmlNodeIterator xmlNodeList) {
        List<CampaignLevelConfig> gridLevelConfigs = new List<CampaignLevelConfig>();
        foreach (BXmlNode node in xmlNodeList) {
            CampaignLevelConfig config = CampaignLevelConfig.GetByXml(node);
            gridLevelConfigs.Add(config);
        }
        return gridLevelConfigs;
    }
}
