/*
 * Reads per-age summon settings from XML: each node yields a cooldown, an amount range, a cost and
 * its resource, a citizen count, a shipment tag, and weighted tags from its "callweight" children.
 * GetManyByXml rebuilds the static list, which GetSummonConfigByAge and GetWeightListByAge search
 * by age, so those lookups need it to have run first.
 */
using System.Collections.Generic;

public class SummonAnimalsConfig
{
    public int age;
    public int coolTime;
    public int minAmount;
    public int maxAmount;
    public int cost;
    public int numCitizens;
    public TagEnum resource;
    public List<SummonWeight> summonWeightList;
    public TagEnum summonShipMent;
    public static List<SummonAnimalsConfig> summonConfigList;
    public SummonAnimalsConfig(BXmlNode node)
    {
        // The age comes from the "key" attribute; any missing attribute falls back to 0 or
        // TagEnum.NULL.
        this.age = Util.XmlInt(node, "key", 0);
        this.coolTime = Util.XmlInt(node, "coolTime", 0);
        this.minAmount = Util.XmlInt(node, "minAmount", 0);
        this.maxAmount = Util.XmlInt(node, "maxAmount", 0);
        this.cost = Util.XmlInt(node, "costGem", 0);
        this.numCitizens = Util.XmlInt(node,"numCitizens",0);
        this.resource = Util.XmlTagEnum(node, "costType", TagEnum.NULL);
        this.summonShipMent = Util.XmlTagEnum(node, "summonShipMent", TagEnum.NULL);
        this.summonWeightList = new List<SummonWeight>();
        foreach (BXmlNode CitizenWeight in node.FindChildren("callweight"))
        {
            SummonWeight citizenWeight1 = new SummonWeight(CitizenWeight);
            this.summonWeightList.Add(citizenWeight1);
        }
    }
    public class SummonWeight
    {
        public TagEnum tag;
        public int weight;
        public SummonWeight(BXmlNode node)
        {
            this.tag = Util.XmlTagEnum(node, "tag", TagEnum.NULL);
            this.weight = Util.XmlInt(node, "weight", 0);
        }
    }
    public static List<SummonAnimalsConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
    {
        // Each call replaces the shared list rather than appending to it.
        summonConfigList = new List<SummonAnimalsConfig>();
        foreach (BXmlNode node in xmlNodeList)
        {
            SummonAnimalsConfig summonAnimalsConfig = GetByXml(node);
            summonConfigList.Add(summonAnimalsConfig);
        }
        return summonConfigList;
    }

    public static SummonAnimalsConfig GetByXml(BXmlNode xmlNode)
    {
        return new SummonAnimalsConfig(xmlNode);
    }

    public static SummonAnimalsConfig GetSummonConfigByAge(int _age)
    {
        return summonConfigList.Find(x => x.age == _age);
    }

    public static List<SummonWeight> GetWeightListByAge(int _age)
    {
        // GetSummonConfigByAge yields null for an unconfigured age, but here the result is
        // dereferenced directly, so such an age throws a NullReferenceException.
        return summonConfigList.Find(x => x.age == _age).summonWeightList;
    }
}
