/*
 * Holds one loading tip read from XML: a localized text id, an inclusive age range and an image
 * name. GetManyByXml builds one config per node in order, and GetText looks the text up through
 * LocMgr on each call.
 */
using System.Collections.Generic;

public class LoadingTipConfig
{
    private int textID;
    public int minAge;
    public int maxAge;
    public string image;

    public static LoadingTipConfig GetByXml(BXmlNode node)
    {
        LoadingTipConfig config = new LoadingTipConfig();
        // Missing attributes fall back to 0 or an empty string, so a tip with neither age set only
        // matches an age of 0.
        config.textID = Util.XmlInt(node, "textID", 0);
        config.minAge = Util.XmlInt(node, "minAge", 0);
        config.maxAge = Util.XmlInt(node, "maxAge", 0);
        config.image = Util.XmlString(node, "image", string.Empty);
        return config;
    }

    public static List<LoadingTipConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        List<LoadingTipConfig> configs = new List<LoadingTipConfig>();
        foreach (BXmlNode node in nodes)
        {
            configs.Add(GetByXml(node));
        }
        return configs;
    }

    public string GetText()
    {
        return LocMgr.instance.Get(textID);
    }
}
