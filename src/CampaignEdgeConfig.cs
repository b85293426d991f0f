/*
 * Parses a campaign map edge as a pair of dot ids, origin and destination, each defaulting to 0
 * when absent. GetManyByXml returns one edge per node, in document order.
 */
using UnityEngine;
using System.Collections.Generic;

using XLua;

[Hotfix]
public class CampaignEdgeConfig : object {
  public int origin;
  public int destination;

  public static CampaignEdgeConfig GetByXml(BXmlNode node) {
    CampaignEdgeConfig config = new CampaignEdgeConfig();

    config.origin = Util.XmlInt(node, "origin", 0);
    config.destination = Util.XmlInt(node, "destination", 0);

    return config;
  }

  public static List<CampaignEdgeConfig> GetManyByXml(BXmlNodeIterator xmlNodeList) {
    List<CampaignEdgeConfig> campaignEdgeConfigs = new List<CampaignEdgeConfig>();
    foreach (BXmlNode node in xmlNodeList) {
      CampaignEdgeConfig campaignEdgeConfig = CampaignEdgeConfig.GetByXml(node);

      campaignEdgeConfigs.Add(campaignEdgeConfig);
    }

    return campaignEdgeConfigs;
  }
}
