/*
 * Builds prerequisite records from XML nodes, each a type string paired with a value string.
 * Util.XmlString is given string.Empty as the fallback. GetManyByXml hands every node from the
 * iterator to GetByXml and collects the results in source order.
 */
using System.Collections.Generic;

public class QuestPrereqConfig
{
  public string type;
  public string value;

  public QuestPrereqConfig()
  {
  }

  public static QuestPrereqConfig GetByXml(BXmlNode node)
  {
    QuestPrereqConfig questPrereqConfig = new QuestPrereqConfig();
    questPrereqConfig.type = Util.XmlString(node, "type", string.Empty);
    questPrereqConfig.value = Util.XmlString(node, "value", string.Empty);
    return questPrereqConfig;
  }

  public static List<QuestPrereqConfig> GetManyByXml(BXmlNodeIterator nodes)
  {
    List<QuestPrereqConfig> questPrereqConfigList = new List<QuestPrereqConfig>();
    // The loop adds one record per node, so an empty iterator returns an empty list.
    BXmlNodeIterator enumerator = nodes.GetEnumerator();
    while (enumerator.MoveNext())
    {
      BXmlNode current = enumerator.Current;
      questPrereqConfigList.Add(QuestPrereqConfig.GetByXml(current));
    }
    return questPrereqConfigList;
  }
}
