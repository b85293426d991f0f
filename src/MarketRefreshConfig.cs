/*
 * Reads each "daily" child of an XML node into a shared static list of tag ids, then answers
 * whether a given id is in that list; GetManyByXml must run before IsDailyRefreh.
 */
using System.Collections.Generic;
using XLua;
public class MarketRefreshConfig
{
    private TagEnum id;

    private static List<MarketRefreshConfig> m_list;

    [LuaHotfix(-1)]
    public MarketRefreshConfig(BXmlNode node)
    {
        this.id = Util.XmlTagEnum(node, "id", TagEnum.NULL);
    }

    [LuaHotfix(-1)]
    public static List<MarketRefreshConfig> GetManyByXml(BXmlNode xmlNode)
    {
        BXmlNodeIterator it = xmlNode.FindChildren("daily");
        BXmlNode current;
        // Each load replaces the list instead of appending to it.
        MarketRefreshConfig.m_list = new List<MarketRefreshConfig>();
        // The loop's increment step adds a config built from the node just read.
        for (BXmlNodeIterator enumerator = it.GetEnumerator(); enumerator.MoveNext(); MarketRefreshConfig.m_list.Add(new MarketRefreshConfig(current)))
        {
            current = enumerator.Current;
        }
        return MarketRefreshConfig.m_list;
    }

    [LuaHotfix(-1)]
    public static bool IsDailyRefreh(TagEnum id)
    {
        return MarketRefreshConfig.m_list.Exists((MarketRefreshConfig x) => x.id == id);
    }
}
