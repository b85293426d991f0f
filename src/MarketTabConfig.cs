/*
 * Turns each XML node into a MarketTabConfig by copying its key, name, icon and gameObjectName
 * strings, returning them in iteration order.
 */
using System.Collections.Generic;

public class MarketTabConfig
{
	public string key;
	public string name;
	public string icon;
	public string gameObjectName;

	public static List<MarketTabConfig> GetManyByXml(BXmlNodeIterator nodes)
	{
		List<MarketTabConfig> result = new List<MarketTabConfig>();
		// Duplicate keys are kept as separate entries.
		foreach (BXmlNode node in nodes)
		{
			MarketTabConfig config = new MarketTabConfig();
			config.key = Util.XmlString(node, "key");
			config.name = Util.XmlString(node, "name");
			config.icon = Util.XmlString(node, "icon");
			config.gameObjectName = Util.XmlString(node, "gameObjectName");
			result.Add(config);
		}
		return result;
	}
}
