using System.Collections.Generic;

/// <summary>
/// Where the garrisoned defenders stand, by building level: each "placements" child holds the
/// "placement" offsets for its level.
/// </summary>
public class GarrisonedDefenderHelperConfig
{
	public Dictionary<int, List<EntityPlacementConfig>> placements;

	public GarrisonedDefenderHelperConfig(BXmlNode config)
	{
		this.placements = new Dictionary<int, List<EntityPlacementConfig>>();
		foreach (BXmlNode levelNode in config.FindChildren("placements"))
		{
			List<EntityPlacementConfig> list = new List<EntityPlacementConfig>();
			foreach (BXmlNode node in levelNode.FindChildren("placement"))
			{
				list.Add(new EntityPlacementConfig(Util.XmlTagEnumNoEdit(node, "type"), Util.XmlFloat(node, "x", 0f), Util.XmlFloat(node, "y", 0f), Util.XmlFloat(node, "z", 0f)));
			}
			this.placements[Util.XmlInt(levelNode, "level", 0)] = list;
		}
	}
}
