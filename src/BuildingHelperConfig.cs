using System.Collections.Generic;

/// <summary>
/// Maximum health of the building for each age, from the "maxHealth" children in age order, so
/// age 1 is element 0.
/// </summary>
public class BuildingHelperConfig
{
	public List<int> configMaxHealthList;

	public BuildingHelperConfig(BXmlNode config)
	{
		this.configMaxHealthList = new List<int>();
		foreach (BXmlNode node in config.FindChildren("maxHealth"))
		{
			this.configMaxHealthList.Add(Util.XmlInt(node, "value", 0));
		}
	}
}
