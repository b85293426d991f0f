/*
 * Builds one level's settings from an XML node. It reads scalar attributes through the Util
 * helpers and adds one RandomBuildingConfig for each child building element, in document order.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class MongolLevelConfig
{
    public bool hasKhan;
    public string mapFile;
    public int level;
    public int age;
    public string excludedVariants;
    public List<RandomBuildingConfig> levelBuildings;
    public string ftue;

    public MongolLevelConfig(BXmlNode node)
    {
        // The list is created first, so it is empty rather than null when the node has no building
        // children.
        levelBuildings = new List<RandomBuildingConfig>();

        hasKhan = Util.XmlBool(node, "hasKhan");
        mapFile = Util.XmlString(node, "mapFile");
        level = Util.XmlInt(node, "level");
        age = Util.XmlInt(node, "age");
        excludedVariants = Util.XmlString(node, "excludedVariants");
        ftue = Util.XmlString(node, "ftue");
        foreach (var childElement in node.FindChildren("building"))
        {
            var building = RandomBuildingConfig.GetByXml(childElement);
            levelBuildings.Add(building);
        }
    }

    /// <summary>
    /// Static factory that wraps the constructor.
    /// </summary>
    public static MongolLevelConfig GetByXml(BXmlNode node)
    {
        return new MongolLevelConfig(node);
    }
}
