/*
 * Reads the world war stats layout from XML. A WorldWarStatConfig holds a group id, a title id and
 * one column config per "column" child node. Each WorldWarStatColumnConfig holds a title id and a
 * TagEnum key that picks the statistic shown. Missing attributes fall back to 0 and TagEnum.NULL,
 * and titles are looked up through LocMgr each time GetTitle is called.
 */
using System.Collections.Generic;

public class WorldWarStatColumnConfig
{
    public int titleID;
    public TagEnum key;

    static public WorldWarStatColumnConfig GetByXml(BXmlNode node)
    {
        WorldWarStatColumnConfig ret = new WorldWarStatColumnConfig();
        ret.titleID = Util.XmlInt(node, "titleID", 0);
        ret.key = Util.XmlTagEnum(node, "key", TagEnum.NULL);
        return ret;        
    }

    public string GetTitle()
    {
        return LocMgr.instance.Get(titleID);
    }
}

public class WorldWarStatConfig
{
    public int id;
    public int titleID;
    public List<WorldWarStatColumnConfig> columns;


    static public WorldWarStatConfig GetByXml(BXmlNode node)
    {
        WorldWarStatConfig ret = new WorldWarStatConfig();
        ret.id = Util.XmlInt(node, "id", 0);
        ret.titleID = Util.XmlInt(node, "titleID", 0);
        ret.columns = new List<WorldWarStatColumnConfig>();

        // Columns keep their XML order, which becomes the order in which slots are created.
        foreach (var c in node.FindChildren("column"))
        {
            ret.columns.Add(WorldWarStatColumnConfig.GetByXml(c));
        }

        return ret;
    }

    public string GetTitle()
    {
        return LocMgr.instance.Get(titleID);
    }

}
