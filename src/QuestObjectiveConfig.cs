/*
 * Builds objective records, each holding an age and an amount, from XML nodes. Both values are
 * read with Util.XmlInt, with 0 passed as the fallback. GetManyByXml walks the iterator and hands
 * each node to GetByXml, so the list keeps the nodes' order.
 */
using System.Collections.Generic;

public class QuestObjectiveConfig
{
  public int age;
  public int amount;

  public QuestObjectiveConfig()
  {
  }

  public static QuestObjectiveConfig GetByXml(BXmlNode node)
  {
    QuestObjectiveConfig objectiveConfig = new QuestObjectiveConfig();
    objectiveConfig.age = Util.XmlInt(node, "age", 0);
    objectiveConfig.amount = Util.XmlInt(node, "amount", 0);
    return objectiveConfig;
  }

  public static List<QuestObjectiveConfig> GetManyByXml(BXmlNodeIterator nodes)
  {
    List<QuestObjectiveConfig> objectiveConfigList = new List<QuestObjectiveConfig>();
    // The iterator's enumerator is advanced by hand. An empty iterator gives back an empty list
    // rather than null.
    BXmlNodeIterator enumerator = nodes.GetEnumerator();
    while (enumerator.MoveNext())
    {
      BXmlNode current = enumerator.Current;
      objectiveConfigList.Add(QuestObjectiveConfig.GetByXml(current));
    }
    return objectiveConfigList;
  }
}
