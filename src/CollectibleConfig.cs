using System.Collections.Generic;

/// <summary>
/// One collectible (trade good, league icon, book ...) from the "collectibles" section.
/// </summary>
public class CollectibleConfig
{
    public TagEnum tag;
    public int crownValue;
    private TagEnum collectType;
    private int capacity;
    private int priority;
    private int priorityCategory;
    private bool filterRandom;
    private int displayNameID;
    private int descriptionID;
    private int originDescriptionID;
    private int useDescriptionID;
    private int detailsDescriptionID;

    /// <summary>
    /// Null when no collectible has this tag.
    /// </summary>
    public static CollectibleConfig Get(TagEnum tag)
    {
        foreach (CollectibleConfig config in Main.gameConfig.collectibles)
        {
            if (config.tag == tag) return config;
        }
        return null;
    }

    /// <summary>
    /// The collectible's own cap; -1 means no cap, also for a tag that is no collectible.
    /// </summary>
    public static int GetCapacity(TagEnum tag)
    {
        CollectibleConfig config = Get(tag);
        return config == null ? -1 : config.capacity;
    }

    /// <summary>
    /// The config when the tag is a material (type_collectible), whose count the COLLECTIBLES
    /// stat caps; null for any other tag.
    /// </summary>
    public static CollectibleConfig GetMarterials(TagEnum tag)
    {
        CollectibleConfig config = Get(tag);
        return (config != null && config.collectType == TagEnum.type_collectible) ? config : null;
    }

    public static CollectibleConfig GetByXml(BXmlNode node)
    {
        return new CollectibleConfig()
        {
            tag                  = Util.XmlTagEnumNoEdit(node, "id"),
            collectType          = Util.XmlTagEnum(node, "collectType", TagEnum.NULL),
            capacity             = Util.XmlInt(node, "capacity", -1),
            crownValue           = Util.XmlInt(node, "crownValue", 0),
            priority             = Util.XmlInt(node, "priority", 0),
            priorityCategory     = Util.XmlInt(node, "priorityCategory", 0),
            filterRandom         = Util.XmlBool(node, "filterRandom", false),
            displayNameID        = Util.XmlInt(node, "displayNameID", 0),
            descriptionID        = Util.XmlInt(node, "descriptionID", 0),
            originDescriptionID  = Util.XmlInt(node, "originDescriptionID", 0),
            useDescriptionID     = Util.XmlInt(node, "useDescriptionID", 0),
            detailsDescriptionID = Util.XmlInt(node, "detailsDescriptionID", 0),
        };
    }

    /// <summary>
    /// Reads every "collectible" child of the section, in document order.
    /// </summary>
    public static List<CollectibleConfig> GetManyByXml(BXmlNode section)
    {
        List<CollectibleConfig> collectibles = new List<CollectibleConfig>();
        foreach (BXmlNode node in section.FindChildren("collectible"))
        {
            collectibles.Add(GetByXml(node));
        }
        return collectibles;
    }

    public TagEnum GetCollectType()
    {
        return collectType;
    }

    /// <summary>
    /// True for collectibles that random drops and random picks leave out.
    /// </summary>
    public bool GetFilterRandom()
    {
        return filterRandom;
    }

    public int GetPriority()
    {
        return priority;
    }

    public int GetpriorityCategory()
    {
        return priorityCategory;
    }

    public string GetDisplayName()
    {
        return LocMgr.instance.Get(displayNameID);
    }

    public string GetDescription()
    {
        return LocMgr.instance.Get(descriptionID);
    }

    public string GetOriginDescription()
    {
        return LocMgr.instance.Get(originDescriptionID);
    }

    public string GetUseDescription()
    {
        return LocMgr.instance.Get(useDescriptionID);
    }

    public string GetDetailsDescription()
    {
        return LocMgr.instance.Get(detailsDescriptionID);
    }
}
