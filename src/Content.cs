/*
 * Holds one reward entry of an activity, read from a content XML node, with localized text looked
 * up by id. An optional reward attribute holds JSON that is parsed into an EntityActivityBag. The
 * text getters fill placeholder {0} with targetNum. ContentCompare orders entries by descending
 * priority.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
public class Content
{
    public int priority;
    public bool need;
    private int nameID;
    internal string icon;
    internal string bgIcon;
    internal int count;
    internal int targetNum;
    private int textID;
    private int targetDesID;
    internal TagEnum slotResourceKey;
    private int slotAmountID;
    internal string slotSprite;
    private int slotDescID;
    private int slotTitleID;
    internal EntityActivityBag entitysBag;

    public Content(BXmlNode node)
    {
        nameID = Util.XmlInt(node, "nameID", 0);
        icon = Util.XmlString(node, "icon", string.Empty);
        bgIcon = Util.XmlString(node, "bgIcon", string.Empty);
        count = Util.XmlInt(node, "count", 0);
        targetNum = Util.XmlInt(node, "targetNum", 0);
        targetDesID = Util.XmlInt(node, "targetDesID", 0);
        textID = Util.XmlInt(node, "textID", 0);
        slotResourceKey = Util.XmlTagEnum(node, "slotResourceKey", TagEnum.NULL);
        slotSprite = Util.XmlString(node, "slotSprite", string.Empty);
        slotDescID = Util.XmlInt(node, "slotDescID", 0);
        slotTitleID = Util.XmlInt(node, "slotTitleID", 0);
        slotAmountID = Util.XmlInt(node, "slotAmountID", 0);
        priority =  Util.XmlInt(node, "priority", 0);
        need = Util.XmlBool(node, "need", false);

        string json = Util.XmlString(node, "reward", string.Empty);
        // Without a reward attribute, entitysBag stays null.
        if (json == string.Empty)
        {
            return;
        }

        // The JSON must be an object, or iden is null and the key lookups that follow fail.
        Dictionary<string, object> iden = JsonReader.Deserialize(json) as Dictionary<string, object>;
        EntityActivityBag temp = new EntityActivityBag();
        // Enum.Parse accepts either a member name or a numeric string and throws on anything else;
        // each missing key leaves its field at 0.
        temp.entityId = iden.ContainsKey("entityId") ? (TagEnum)Enum.Parse(typeof(TagEnum), iden["entityId"].ToString()) : 0;
        temp.entityCount = iden.ContainsKey("count") ? Convert.ToInt32(iden["count"]) : 0;
        temp.entityType = iden.ContainsKey("entityType") ? (TagEnum)Enum.Parse(typeof(TagEnum), iden["entityType"].ToString()) : 0;
        temp.marketType = iden.ContainsKey("marketType") ? (Main.MarketTabType)Enum.Parse(typeof(Main.MarketTabType), iden["marketType"].ToString()) : 0;

        entitysBag = temp;
    }

    public string GetTargetDes()
    {
        string _x = LocMgr.instance.Get(targetDesID);
        // The localized string's {0} receives targetNum; for example, "Collect {0}" with targetNum
        // 500 gives "Collect 500".
        return string.Format(_x, new object[1] { this.targetNum });
    }
    public string GetText()
    {
        string _x = LocMgr.instance.Get(textID);
        return string.Format(_x, new object[1] { this.targetNum });
    }

    public string GetName()
    {
        return LocMgr.instance.Get(nameID);
    }
    public string GetSlotTitleAlt()
    {
        return LocMgr.instance.Get(slotTitleID);
    }
    public string GetSlotAmount()
    {
        return LocMgr.instance.Get(slotAmountID);
    }
    public string GetSlotDesc()
    {
        return LocMgr.instance.Get(slotDescID);
    }

}
/// <summary>
/// Negating CompareTo sorts from high to low, so priorities 3, 1 and 5 come out as 5, 3 and 1.
/// </summary>
public class ContentCompare : IComparer<Content>
{
    public int Compare(Content x, Content y)
    {
        return -x.priority.CompareTo(y.priority);
    }
}
