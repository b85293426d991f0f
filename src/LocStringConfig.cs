/*
 * Builds localized-string records from XML nodes and turns them into text. Three static parsers
 * read different attribute sets into the same id, locID and unit fields. The GetMany variants walk
 * a node iterator, parse each node with the matching single parser, and index the results by id,
 * or for tag descriptions by the TagEnum parsed from id. GetText looks up locID in LocMgr.instance
 * when it is called, not at parse time. Each method first checks its static XLua hotfix delegate
 * and, when one is set, returns that delegate's result instead of running the body.
 */
using System.Collections.Generic;

public class LocStringConfig
{
    /// <summary>
    /// Lookup key: GetTagDescriptionByXml fills it from the "tag" attribute, and the other parsers
    /// fill it from "id".
    /// </summary>
    public string id;
    public int locID;
    /// <summary>
    /// Only GetTagDescriptionByXml sets this; records from the other parsers leave it null.
    /// </summary>
    public string unit;
    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate1454 __Hitfix0_GetFlavorByXml;
    static XLua.__Gen_Hotfix_Delegate1455 __Hitfix0_GetManyFlavorByXml;
    static XLua.__Gen_Hotfix_Delegate1455 __Hitfix0_GetManyMiscByXml;
    static XLua.__Gen_Hotfix_Delegate1456 __Hitfix0_GetManyTagDescriptionsByXml;
    static XLua.__Gen_Hotfix_Delegate1454 __Hitfix0_GetMiscByXml;
    static XLua.__Gen_Hotfix_Delegate1454 __Hitfix0_GetTagDescriptionByXml;
    static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetText;
    static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetTagUnit;
    public LocStringConfig()
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }
    /// <summary>
    /// Reads "id" and "valueID", passing an empty string and 0 to Util as the fallbacks.
    /// </summary>
    public static LocStringConfig GetFlavorByXml(BXmlNode node)
    {
        if (__Hitfix0_GetFlavorByXml != null) { return __Hitfix0_GetFlavorByXml(node); }
        return new LocStringConfig
        {
            id = Util.XmlString(node, "id", string.Empty),
            locID = Util.XmlInt(node, "valueID", 0)
        };
    }

    public static Dictionary<string, LocStringConfig> GetManyFlavorByXml(BXmlNodeIterator xmlNodeList)
    {
        if (__Hitfix0_GetManyFlavorByXml != null) { return __Hitfix0_GetManyFlavorByXml(xmlNodeList); }
        Dictionary<string, LocStringConfig> dictionary = new Dictionary<string, LocStringConfig>();
        BXmlNodeIterator enumerator = xmlNodeList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            BXmlNode current = enumerator.Current;
            LocStringConfig flavorByXml = GetFlavorByXml(current);
            // Indexer assignment rather than Add, so a repeated id keeps the last node's record
            // instead of throwing.
            dictionary[flavorByXml.id] = flavorByXml;
        }
        return dictionary;
    }

    public static Dictionary<string, LocStringConfig> GetManyMiscByXml(BXmlNodeIterator xmlNodeList)
    {
        if (__Hitfix0_GetManyMiscByXml != null) { return __Hitfix0_GetManyMiscByXml(xmlNodeList); }
        Dictionary<string, LocStringConfig> dictionary = new Dictionary<string, LocStringConfig>();
        BXmlNodeIterator enumerator = xmlNodeList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            BXmlNode current = enumerator.Current;
            LocStringConfig miscByXml = GetMiscByXml(current);
            dictionary[miscByXml.id] = miscByXml;
        }
        return dictionary;
    }

    public static Dictionary<TagEnum, LocStringConfig> GetManyTagDescriptionsByXml(BXmlNodeIterator xmlNodeList)
    {
        if (__Hitfix0_GetManyTagDescriptionsByXml != null) { return __Hitfix0_GetManyTagDescriptionsByXml(xmlNodeList); }
        // Keys are compared with TagEnumComparer.Instance rather than the default comparer.
        Dictionary<TagEnum, LocStringConfig> dictionary = new Dictionary<TagEnum, LocStringConfig>(TagEnumComparer.Instance);
        BXmlNodeIterator enumerator = xmlNodeList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            BXmlNode current = enumerator.Current;
            LocStringConfig tagDescriptionByXml = GetTagDescriptionByXml(current);
            // The key is the tag parsed from the record's "tag" value, so two nodes naming the
            // same tag leave only the later one.
            dictionary[Tag.GetTagFromString(tagDescriptionByXml.id)] = tagDescriptionByXml;
        }
        return dictionary;
    }

    /// <summary>
    /// Same shape as GetFlavorByXml, but the number comes from "textID".
    /// </summary>
    public static LocStringConfig GetMiscByXml(BXmlNode node)
    {
        if (__Hitfix0_GetMiscByXml != null) { return __Hitfix0_GetMiscByXml(node); }
        return new LocStringConfig
        {
            id = Util.XmlString(node, "id", string.Empty),
            locID = Util.XmlInt(node, "textID", 0)
        };
    }

    public static LocStringConfig GetTagDescriptionByXml(BXmlNode node)
    {
        if (__Hitfix0_GetTagDescriptionByXml != null) { return __Hitfix0_GetTagDescriptionByXml(node); }
        return new LocStringConfig
        {
            id = Util.XmlString(node, "tag", string.Empty),
            locID = Util.XmlInt(node, "descriptionID", 0),
            unit = Util.XmlString(node, "unit", string.Empty)
        };
    }

    /// <summary>
    /// Resolves locID through LocMgr at each call, so the text follows whatever language is loaded
    /// at that moment.
    /// </summary>
    public string GetText()
    {
        if (__Hitfix0_GetText != null) { return __Hitfix0_GetText(this); }
        return LocMgr.instance.Get(locID);
    }

    public string GetTagUnit()
    {
        if (__Hitfix0_GetTagUnit != null) { return __Hitfix0_GetTagUnit(this); }
        // Only an empty unit or "%" is passed through, and any other unit, such as "m", yields
        // string.Empty. A null unit is returned as null.
        if (!string.IsNullOrEmpty(unit) && !unit.Equals("%"))
        {
            return string.Empty;
        }
        return unit;
    }
}
