/*
 * Reads spell-use strategies from XML. Each strategy has a priority and a list of conditions taken
 * from its "condition" child nodes. A condition names a target kind, a target tag, count bounds
 * and lost-health thresholds. Strategies compare by priority, so sorting a list puts the lowest
 * priority first.
 */
using System;
using System.Collections.Generic;

public class SpellStrategyConditionConfig
{
   public TagEnum target;       // eg. TROOP / STRUCT
   public TagEnum targetTag;    // eg. ARCHER / STORAGE

   public int maxNum;
   public int minNum;

   public int lostBloodPecent;
   public int lostBloodValue;

    public SpellStrategyConditionConfig(BXmlNode node)
    {
        target = Util.XmlTagEnum(node, "target", TagEnum.NULL);
        targetTag = Util.XmlTagEnum(node, "targetTag", TagEnum.NULL);
        // A missing attribute gives -1, which keeps an unset value apart from an explicit 0.
        maxNum = Util.XmlInt(node, "maxNum", -1);
        minNum = Util.XmlInt(node, "minNum", -1);
        lostBloodPecent = Util.XmlInt(node, "lostBloodPecent", -1);
        lostBloodValue = Util.XmlInt(node, "lostBloodValue", -1);
    }

    public static List<SpellStrategyConditionConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        List<SpellStrategyConditionConfig> conditions = new List<SpellStrategyConditionConfig>();
        foreach (BXmlNode n in nodes)
        {
            SpellStrategyConditionConfig data = new SpellStrategyConditionConfig(n);
            conditions.Add(data);
        }
        return conditions;
    }
}
public class SpellStrategyConfig : IComparable<SpellStrategyConfig>
{
    public int priority;
    public List<SpellStrategyConditionConfig> conditions;

    public SpellStrategyConfig(BXmlNode node)
    {
        priority = Util.XmlInt(node, "priority", 0);
        // A strategy with no "condition" children gets an empty list, not null.
        conditions = SpellStrategyConditionConfig.GetManyByXml(node.FindChildren("condition"));
    }

    public static List<SpellStrategyConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        List<SpellStrategyConfig> coditions = new List<SpellStrategyConfig>();
        foreach (BXmlNode n in nodes)
        {
            SpellStrategyConfig data = new SpellStrategyConfig(n);
            coditions.Add(data);
        }
        return coditions;
    }

    public int CompareTo(SpellStrategyConfig other)
    {
        // Ascending order: priority 1 against 5 gives -4, so 1 sorts first.
        return this.priority - other.priority;
    }
}
