/*
 * Holds one projectile type's tuning values read from XML, with lookup by tag in the loaded game
 * config.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileConfig
{
    /// <summary>
    /// Used both for lookup and as the projectile pool key.
    /// </summary>
    public TagEnum name;
    public string imageId;
    /// <summary>
    /// Projectile derives flight time as 70 / speed², so a larger speed shortens it quadratically.
    /// </summary>
    public float speed;
    public float heightOffset;
    public float forwardOffset;
    /// <summary>
    /// Scaled so that 10 corresponds to a 90° launch angle.
    /// </summary>
    public float archHeight;
    /// <summary>
    /// Seconds before the projectile becomes visible; it is also added to the lifetime.
    /// </summary>
    public float delay;
    public bool pointsAtTarget;
    public bool heatSeeking;
    public string smokeImageId;

    /// <summary>
    /// Linear search returning the first config with a matching name, or null when none matches.
    /// </summary>
    public static ProjectileConfig Get(TagEnum id)
    {
        foreach (ProjectileConfig config in Main.gameConfig.projectiles)
        {
            if (id == config.name)
            {
                return config;
            }
        }

        return null;
    }

    /// <summary>
    /// Reads each field by child name through Util helpers; no values are checked here.
    /// </summary>
    public static ProjectileConfig GetByXml(BXmlNode node)
    {
        return new ProjectileConfig()
        {
            name = Util.XmlTagEnumNoEdit(node, "name"),
            imageId = Util.XmlString(node, "imageId"),
            heightOffset = Util.XmlFloat(node, "heightOffset"),
            forwardOffset = Util.XmlFloat(node, "forwardOffset"),
            archHeight = Util.XmlFloat(node, "archHeight"),
            delay = Util.XmlFloat(node, "delay"),
            pointsAtTarget = Util.XmlBool(node, "pointsAtTarget"),
            heatSeeking = Util.XmlBool(node, "heatSeeking"),
            smokeImageId = Util.XmlString(node, "smokeImageId"),
            speed = Util.XmlFloat(node, "speed"),
        };
    }

    public static List<ProjectileConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        List<ProjectileConfig> configs = new List<ProjectileConfig>();

        foreach (BXmlNode node in nodes)
        {
            ProjectileConfig config = ProjectileConfig.GetByXml(node);
            configs.Add(config);
        }

        return configs;
    }
}
