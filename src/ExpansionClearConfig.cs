/*
 * Builds records from XML nodes, each holding a number read from its "name" attribute, the object
 * tags listed under its "group" child, and resource rewards with amounts from that same group.
 * GetManyByXml runs each node through GetByXml and keeps document order.
 */
using System.Collections.Generic;

public class ExpansionClearConfig
{
	public int number;

	public List<TagEnum> objectsSpawned;

	public List<DeltaConfig> rewards;

	public ExpansionClearConfig()
	{
	}

	public static ExpansionClearConfig GetByXml(BXmlNode node)
	{
		ExpansionClearConfig expansionClearConfig = new ExpansionClearConfig();
		// A missing "name" gives 0.
		expansionClearConfig.number = Util.XmlInt(node, "name", 0);
		expansionClearConfig.objectsSpawned = new List<TagEnum>();
		// Objects and rewards both come from the first "group" child, told apart by element name.
		using (BXmlNodeIterator objectNodes = node.FindChild("group").FindChildren("object").GetEnumerator())
		{
			while (objectNodes.MoveNext())
			{
				BXmlNode objectNode = objectNodes.Current;
				expansionClearConfig.objectsSpawned.Add(Util.XmlTagEnumNoEdit(objectNode, "name"));
			}
		}
		expansionClearConfig.rewards = new List<DeltaConfig>();
		using (BXmlNodeIterator resourceNodes = node.FindChild("group").FindChildren("resource").GetEnumerator())
		{
			while (resourceNodes.MoveNext())
			{
				BXmlNode resourceNode = resourceNodes.Current;
				// Each reward pairs a resource tag with its "amount", which is 0 when absent.
				expansionClearConfig.rewards.Add(DeltaConfig.Get(Util.XmlTagEnumNoEdit(resourceNode, "name"), Util.XmlInt(resourceNode, "amount", 0)));
			}
		}
		return expansionClearConfig;
	}

	public static List<ExpansionClearConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
	{
		List<ExpansionClearConfig> configs = new List<ExpansionClearConfig>();
		using (BXmlNodeIterator nodes = xmlNodeList.GetEnumerator())
		{
			while (nodes.MoveNext())
			{
				BXmlNode node = nodes.Current;
				ExpansionClearConfig config = ExpansionClearConfig.GetByXml(node);
				configs.Add(config);
			}
		}
		return configs;
	}
}
