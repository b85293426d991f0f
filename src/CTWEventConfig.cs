/*
 * Reads event configs from XML: each node becomes one object holding its id, display name id,
 * reward resources and the dots and edges of its map. GetManyByXml turns each node into an entry
 * through GetByXml, keeping XML order. GetCTWEventConfig then finds an entry by id in the list
 * already loaded into Main.gameConfig.
 */
using System.Collections.Generic;
using XLua;
using UnityEngine;

 
public class CTWEventConfig
{
	public TagEnum id;
	public int displayNameId;
	public List<DeltaConfig> rewards;
	public List<CampaignDotConfig> campaignDots;
	public List<CampaignEdgeConfig> campaignEdges;
 
	public static CTWEventConfig GetByXml(BXmlNode node)
	{
		CTWEventConfig ctwEventConfig = new CTWEventConfig();
		ctwEventConfig.id = Util.XmlTagEnumNoEdit(node, "id");
        ctwEventConfig.displayNameId = Util.XmlInt(node, "displayNameID", 0);

		ctwEventConfig.rewards = new List<DeltaConfig>();
		// Rewards come only from "resource" children of "campaignRewards", read in XML order
		// without a maximum.
		foreach (BXmlNode childNode in node.FindChild("campaignRewards").FindChildren("resource"))
		{
			ctwEventConfig.rewards.Add(DeltaConfig.GetFromXmlNoMax(childNode));
		}
		ctwEventConfig.campaignDots = CampaignDotConfig.GetManyByXml(node.FindChild("dots").FindChildren("dot"));
        ctwEventConfig.campaignEdges = CampaignEdgeConfig.GetManyByXml(node.FindChild("edges").FindChildren("edge"));
		return ctwEventConfig;
	}

    /// <summary>
    /// Linear scan; if ids repeat, the first in list order wins, and null means no match, so
    /// callers must check.
    /// </summary>
    public static CTWEventConfig GetCTWEventConfig(TagEnum ctwEventID) {
        foreach (CTWEventConfig ctwEventConfig in Main.gameConfig.ctwEvents) {
            if (ctwEventConfig.id == ctwEventID)
				return ctwEventConfig;
        }

        return null;
    }
	
	public static List<CTWEventConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
	{
		List<CTWEventConfig> list = new List<CTWEventConfig>();
		foreach (BXmlNode node in xmlNodeList)
		{
			CTWEventConfig config = GetByXml(node);
			list.Add(config);
		}
		return list;
	}

}
