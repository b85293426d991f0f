/*
 * Describes a UI image by id, collection and sprite names. Entries are parsed from XML nodes into
 * a dictionary keyed by id, and lookups go through Main.gameConfig.uiImages.
 */
using System.Collections.Generic;
using UnityEngine;



public class UIImageConfig
{
    public string id;

    public string collection;

    public string spriteName;

    public string tkSpriteName;

    public UIImageConfig()
    {
    }

    public static UIImageConfig Get(string id)
    {
        UIImageConfig config = new UIImageConfig();

        if (Main.gameConfig.uiImages.ContainsKey(id))
        {
            return Main.gameConfig.uiImages[id];
        }

        // An unknown id yields null, so callers must check for it.
        return null;
    }

    public static UIImageConfig GetByXml(BXmlNode node)
    {
        UIImageConfig uiImageConfig = new UIImageConfig();
        // Each missing attribute becomes string.Empty rather than null.
        uiImageConfig.id = Util.XmlString(node, "id", string.Empty);
        uiImageConfig.collection = Util.XmlString(node, "collection", string.Empty);
        uiImageConfig.spriteName = Util.XmlString(node, "spriteName", string.Empty);
        uiImageConfig.tkSpriteName = Util.XmlString(node, "tkSpriteName", string.Empty);

        return uiImageConfig;
    }

    public static Dictionary<string, UIImageConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
    {
        Dictionary<string, UIImageConfig> dictionary = new Dictionary<string, UIImageConfig>();

        foreach (BXmlNode node in xmlNodeList)
        {
            UIImageConfig config = UIImageConfig.GetByXml(node);
            // Duplicate ids do not throw; the last node with an id replaces earlier ones.
            dictionary[config.id] = config;
        }

        return dictionary;
    }
}
