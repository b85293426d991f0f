using System;
using System.Collections.Generic;

/// <summary>
/// A UI asset that ships in an asset bundle: its name and the bundle folder it loads from.
/// </summary>
public class UIAssetConfig
{
    public enum AssetType
    {
        atlas,
        image,
        font,
        prefab,
        loadingScreen,
    }

    public string name;
    public string bundle;

    public static UIAssetConfig GetByXml(BXmlNode node)
    {
        return new UIAssetConfig()
        {
            name   = Util.XmlString(node, "name", String.Empty),
            bundle = Util.XmlString(node, "bundle", String.Empty),
        };
    }

    /// <summary>
    /// Keyed by asset name; a repeated name keeps the last node read.
    /// </summary>
    public static Dictionary<string, UIAssetConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        var dictionary = new Dictionary<string, UIAssetConfig>();
        foreach (BXmlNode node in nodes)
        {
            var config = UIAssetConfig.GetByXml(node);
            dictionary[config.name] = config;
        }
        return dictionary;
    }
}
