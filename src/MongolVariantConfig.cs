/*
 * Parses variant entries from XML. GetByXml reads one node into a new config through an object
 * initializer, with tag fields defaulting to NULL. GetManyByXml maps each node of an iterator to a
 * config in order.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class MongolVariantConfig
{
    public int number;
    public TagEnum type;
    public int buildingSize;
    public int levelDelta;
    public int amount;
    public TagEnum oldBuildingType;
    public TagEnum newBuildingType;

    /// <summary>
    /// A parameterless constructor is required by the object initializer in GetByXml.
    /// </summary>
    public MongolVariantConfig()
    { }

    public static MongolVariantConfig GetByXml(BXmlNode node)
    {
        return new MongolVariantConfig()
        {
            number = Util.XmlInt(node, "number"),
            type = Util.XmlTagEnum(node, "type", TagEnum.NULL),
            buildingSize = Util.XmlInt(node, "buildingSize"),
            levelDelta = Util.XmlInt(node, "levelDelta"),
            amount = Util.XmlInt(node, "amount"),
            oldBuildingType = Util.XmlTagEnum(node, "oldBuildingType", TagEnum.NULL),
            newBuildingType = Util.XmlTagEnum(node, "newBuildingType", TagEnum.NULL)
        };

    }

    public static List<MongolVariantConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        // An iterator with no nodes yields an empty list, not null.
        var configs = new List<MongolVariantConfig>();

        foreach (var node in nodes)
        {
            configs.Add(GetByXml(node));
        }

        return configs;
    }
}
