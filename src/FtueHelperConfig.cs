using System.Collections.Generic;

/// <summary>
/// Marks an entity that takes part in the first-time user experience; each "levelFtue" child names
/// the tutorial rail that the entity's arrival at that level starts.
/// </summary>
public class FtueHelperConfig
{
	public Dictionary<int, string> levelFtues = new Dictionary<int, string>();

	public FtueHelperConfig(BXmlNode config)
	{
		foreach (BXmlNode node in config.FindChildren("levelFtue"))
		{
			levelFtues[Util.XmlInt(node, "level", 1)] = Util.XmlString(node, "railId", string.Empty);
		}
	}
}
