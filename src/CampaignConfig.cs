/*
 * Builds one campaign definition from XML: its tag id, display-name id, reward list and the dots
 * and edges of its map. It also finds campaigns by id in the loaded game configuration.
 * GetManyByXml makes one config per node, in document order.
 */
using UnityEngine;
using System.Collections.Generic;

using XLua;

[Hotfix]
public class CampaignConfig : object {
  public TagEnum id;
  public int displayNameId;
  public List<DeltaConfig> rewards;
  public List<CampaignDotConfig> campaignDots;
  public List<CampaignEdgeConfig> campaignEdges;

	public static CampaignConfig GetByXml(BXmlNode node) {
    CampaignConfig config = new CampaignConfig();

    config.id = Util.XmlTagEnumNoEdit(node, "id");
    config.displayNameId = Util.XmlInt(node, "displayNameID", 0);

    config.rewards = new List<DeltaConfig>();
    // Only "resource" children of campaignRewards become rewards.
    foreach (BXmlNode rewardNode in node.FindChild("campaignRewards").FindChildren("resource")) {
      config.rewards.Add(DeltaConfig.GetFromXmlNoMax(rewardNode));
    }

    config.campaignDots = CampaignDotConfig.GetManyByXml(node.FindChild("dots").FindChildren("dot"));
    config.campaignEdges = CampaignEdgeConfig.GetManyByXml(node.FindChild("edges").FindChildren("edge"));

	  return config;
	}

  /// <summary>
  /// Scans Main.gameConfig.campaigns and returns the first config whose id matches, or null when
  /// none matches, so callers must handle null.
  /// </summary>
  public static CampaignConfig GetCampaignConfig(TagEnum campaignID) {
    foreach (CampaignConfig config in Main.gameConfig.campaigns) {
      if (config.id == campaignID) {
        return config;
      }
    }

    return null;
	}

  public static List<CampaignConfig> GetManyByXml(BXmlNodeIterator xmlNodeList) {
    List<CampaignConfig> configs = new List<CampaignConfig>();
		foreach (BXmlNode node in xmlNodeList) {
      CampaignConfig config = CampaignConfig.GetByXml(node);

      configs.Add(config);
    }

    return configs;
  }
}
