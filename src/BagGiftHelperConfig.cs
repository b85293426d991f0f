/*
 * Reads seven integer settings from an XML node once, at construction, and keeps them fixed
 * afterward. The two priority values are returned as plain numbers. The other five are IDs that
 * are never exposed; each getter passes its ID to LocMgr.instance.Get on every call, so no text is
 * stored here.
 */
using UnityEngine;
using XLua;
[Hotfix]
public class BagGiftHelperConfig
{
    /// <summary>
    /// Each field is read once here with 0 as the passed default, and nothing reassigns it later.
    /// </summary>
    public BagGiftHelperConfig(BXmlNode config)
    {
        this.priorityCategory = Util.XmlInt(config, "priorityCategory", 0);
        this.priority = Util.XmlInt(config, "priority", 0);
        this.nameID = Util.XmlInt(config, "nameID", 0);
        this.descriptionID = Util.XmlInt(config, "descriptionID", 0);
        this.useID = Util.XmlInt(config, "useID", 0);
        this.originID = Util.XmlInt(config, "originID", 0);
        this.detailsID = Util.XmlInt(config, "detailsID", 0);
    }

    int priorityCategory;
    public int getPriorityCategory()
    {
        return priorityCategory;
    }

    int priority;
    public int getPriority()
    {
        return priority;
    }

    int nameID;
    public string getName()
    {
        // The five text getters share this pattern, differing only in which stored ID they pass.
        return LocMgr.instance.Get(nameID);
    }

    int descriptionID;
    public string getDescription()
    {
        return LocMgr.instance.Get(descriptionID);
    }

    int useID;
    public string getUseDescription()
    {
        return LocMgr.instance.Get(useID);
    }

    int originID;
    public string getOriginDescription()
    {
        return LocMgr.instance.Get(originID);
    }

    int detailsID;
    public string getDetailsIDDescription()
    {
        return LocMgr.instance.Get(detailsID);
    }
}
