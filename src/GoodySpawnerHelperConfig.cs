using System.Collections.Generic;

/// <summary>
/// Goody spawning for each age: each "age" child gives the respawn time, the cap on goodies and
/// the weighted "goody" candidates. Ages with no child stay null.
/// </summary>
public class GoodySpawnerHelperConfig
{
	public GoodySpawnAgeConfig[] goodiesByAge;

	public GoodySpawnerHelperConfig(BXmlNode config)
	{
		this.goodiesByAge = new GoodySpawnAgeConfig[GlobalVars.NUM_AGES];
		foreach (BXmlNode ageNode in config.FindChildren("age"))
		{
			GoodySpawnAgeConfig ageConfig = new GoodySpawnAgeConfig();
			ageConfig.respawnTime = Util.XmlInt(ageNode, "respawnTime", 0);
			ageConfig.totalMax = Util.XmlInt(ageNode, "totalMax", 0);
			ageConfig.goodyConfigs = new List<GoodySpawnConfig>();
			foreach (BXmlNode node in ageNode.FindChildren("goody"))
			{
				GoodySpawnConfig goody = new GoodySpawnConfig();
				goody.key = Util.XmlTagEnumNoEdit(node, "key");
				goody.weight = Util.XmlInt(node, "weight", 0);
				goody.max = Util.XmlInt(node, "max", 0);
				ageConfig.goodyConfigs.Add(goody);
			}
			this.goodiesByAge[Util.XmlInt(ageNode, "age", 0) - 1] = ageConfig;
		}
	}
}
