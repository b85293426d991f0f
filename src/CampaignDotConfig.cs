/*
 * Holds one map node (dot) of a campaign: its sprite, map file, whether it can be attacked,
 * localised text ids, 2D map position, rewards and extra flags. Each value is parsed from XML,
 * with a default for a missing attribute. Star progress is not stored here. GetStarCount and
 * HasMaxStars look it up in the campaign manager under a key built from the current campaign and
 * this dot's id.
 */
using UnityEngine;
using System.Collections.Generic;

using XLua;

[Hotfix]
public class CampaignDotConfig : object {
	public int id;
	public string spriteName;
	public string mapFile;
  	public bool canAttack;
	public int displayNameID;
	public int descriptionID;
  	public Vector3 position;
	public List<DeltaConfig> rewards;
    public List<DeltaConfig> collectibles;
    public string completionMessage;
    public string postDescription;
    public bool hasReward;
    public TagEnum lifetimeStat;
    public bool hasKhan;
    public string ftue;

  public static CampaignDotConfig GetByXml(BXmlNode node) {
    CampaignDotConfig config = new CampaignDotConfig();

		config.id = Util.XmlInt(node, "id", 0);
		config.spriteName = Util.XmlString(node, "spriteName", string.Empty);
		config.mapFile = Util.XmlString(node, "mapFile", string.Empty);
    	config.canAttack = Util.XmlBool(node, "canAttack", false);
		config.displayNameID = Util.XmlInt(node, "displayNameID", 0);
		config.descriptionID = Util.XmlInt(node, "descriptionID", 0);

    BXmlNode positionNode = node.FindChild("position");
    // Position comes from the x and y of a "position" child; z is always 0, so every dot lies on
    // one plane.
    config.position = new Vector3(Util.XmlFloat(positionNode, "x", 0f), Util.XmlFloat(positionNode, "y", 0f), 0f);

    config.completionMessage = Util.XmlString(node, "completionMessage", string.Empty);
    config.postDescription = Util.XmlString(node, "postDescription", string.Empty);
    config.ftue = Util.XmlString(node, "ftue", string.Empty);
    
    config.lifetimeStat = Util.XmlTagEnumNoEdit(node, "lifetimeStat");
    config.hasKhan = Util.XmlBool(node, "hasKhan", false);

    config.rewards = new List<DeltaConfig>();
    // Both lists read the same "rewards" node: "resource" children become rewards and
    // "collectible" children become collectibles.
    foreach (BXmlNode rewardNode in node.FindChild("rewards").FindChildren("resource")) {
      config.rewards.Add(DeltaConfig.GetFromXmlNoMax(rewardNode));
    }

    config.collectibles = new List<DeltaConfig>();
    foreach (BXmlNode rewardNode in node.FindChild("rewards").FindChildren("collectible")) {
      config.collectibles.Add(DeltaConfig.GetFromXmlNoMax(rewardNode));
    }

    // True when either list is non-empty; for example, no resources but one collectible still
    // gives true.
    config.hasReward = config.rewards.Count > 0 || config.collectibles.Count > 0;

	  return config;
	}

  public static List<CampaignDotConfig> GetManyByXml(BXmlNodeIterator xmlNodeList) {
    List<CampaignDotConfig> campaignDotConfigs = new List<CampaignDotConfig>();
    foreach (BXmlNode node in xmlNodeList) {
    	CampaignDotConfig campaignDotConfig = CampaignDotConfig.GetByXml(node);

      campaignDotConfigs.Add(campaignDotConfig);
    }

    return campaignDotConfigs;
  }

  public int GetStarCount()
  {
    // The key is the current campaign as a string, an underscore, then the dot id; for example,
    // campaign X and dot 3 give "X_3". CampaignDotController builds the same key to show stars.
    string key = Main.GetInstance().campaignMgr.GetCurrentCampaign() + "_" + id;
    return Main.GetInstance().campaignMgr.GetResourceForCampaign(key, TagEnum.STARS);
  }

  public bool HasMaxStars()
  {
    // Five is the cap checked here; any stored count of five or more counts as full.
    const int MAX_STARS = 5;
    string key = Main.GetInstance().campaignMgr.GetCurrentCampaign() + "_" + id;
    return (Main.GetInstance().campaignMgr.GetResourceForCampaign(key, TagEnum.STARS) >= MAX_STARS);
  }
}
