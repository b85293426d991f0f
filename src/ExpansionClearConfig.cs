using System.Collections.Generic;

public class ExpansionClearConfig
{
	public int number;

	public List<TagEnum> objectsSpawned;

	public List<DeltaConfig> rewards;

	public ExpansionClearConfig()
	{
	}

	/// <summary>
	/// Reads the clearing index from the "name" attribute, then the spawned objects and resource
	/// rewards under a single "group" child.
	/// </summary>
	public static ExpansionClearConfig GetByXml(BXmlNode node)
	{
		ExpansionClearConfig expansionClearConfig = new ExpansionClearConfig();
		expansionClearConfig.number = Util.XmlInt(node, "name", 0);
		expansionClearConfig.objectsSpawned = new List<TagEnum>();
		// Assumes a "group" child exists; both the object list and the reward list are read from
		// it.
		using (BXmlNodeIterator enumerator = node.FindChild("group").FindChildren("object").GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BXmlNode current = enumerator.Current;
				expansionClearConfig.objectsSpawned.Add(Util.XmlTagEnumNoEdit(current, "name"));
			}
		}
		expansionClearConfig.rewards = new List<DeltaConfig>();
		using (BXmlNodeIterator enumerator2 = node.FindChild("group").FindChildren("resource").GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				BXmlNode current2 = enumerator2.Current;
				// Missing amounts default to 0, so a reward entry without an amount still appears
				// in the list.
				expansionClearConfig.rewards.Add(DeltaConfig.Get(Util.XmlTagEnumNoEdit(current2, "name"), Util.XmlInt(current2, "amount", 0)));
			}
		}
		return expansionClearConfig;
	}

	public static List<ExpansionClearConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
	{
		List<ExpansionClearConfig> list = new List<ExpansionClearConfig>();
		using (BXmlNodeIterator enumerator = xmlNodeList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BXmlNode current = enumerator.Current;
				ExpansionClearConfig item = ExpansionClearConfig.GetByXml(current);
				list.Add(item);
			}
		}
		return list;
	}
}
