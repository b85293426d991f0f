/*
 * Describes a rail as an id plus its step configs parsed from XML, with lookup by id among the
 * loaded rails.
 */
using System;
using System.Collections.Generic;

public class RailConfig
{
    public String id;
    public List<RailStepConfig> railSteps;

    /// <summary>
    /// Steps come from every railStep child of the node, parsed in turn.
    /// </summary>
    public static RailConfig GetByXml(BXmlNode node)
    {
        return new RailConfig()
        {
            id = Util.XmlString(node, "id"),
            railSteps = RailStepConfig.GetManyByXml(node.FindChildren("railStep")),
        };
    }

    public static List<RailConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
    {
        List<RailConfig> configs = new List<RailConfig>();

        foreach (BXmlNode node in xmlNodeList)
        {
            RailConfig config = RailConfig.GetByXml(node);
            configs.Add(config);
        }

        return configs;
    }

    /// <summary>
    /// Linear search by string equality; returns the first match, or null when none matches.
    /// </summary>
    public static RailConfig GetRailConfig(string raildId)
    {
		foreach (RailConfig config in Main.gameConfig.rails)
        {
            if(config.id == raildId)
            {
                return config;
            }
        }
		
		return null;
    }

}	
