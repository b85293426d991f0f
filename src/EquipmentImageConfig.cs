/*
 * Builds image configuration entries from XML nodes. Each entry pairs an id with icon, background
 * and corner icon names, plus a tint color parsed from a comma-separated list of 0–255 channel
 * values. GetManyByXml creates one entry per equipmentImage child and replaces the static list
 * with the result on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
[LuaCallCSharp]
public class EquipmentImageConfig
{
    public TagEnum id;
    public string icon;
    public string bg;
    public string conerIcon;

    public string[] strColors;
    public List<float> colors;
    public Color color;
    private static List<EquipmentImageConfig> m_list;

    public EquipmentImageConfig(BXmlNode node)
    {
        colors = new List<float>();
        id = Util.XmlTagEnum(node, "id");
        icon = Util.XmlString(node, "icon");
        bg = Util.XmlString(node, "bg");
        conerIcon = Util.XmlString(node, "conerIcon");
        strColors = Util.XmlString(node, "colors").Split(',');

        // Each channel is scaled from 0–255 to 0–1. An empty entry resets color to all zero and
        // stops the loop, so an empty colors attribute yields transparent black.
        foreach (var strColor in strColors)
        {
            if (strColor == string.Empty)
            {
                color = new Color();
                break;
            }
            colors.Add(Convert.ToSingle(strColor) / 255);
        }

        // Three channels are needed: "255,128,0" gives (1, about 0.502, 0) with alpha 1. Fewer
        // than three leave the all-zero color, and a fourth value is ignored.
        if (colors.Count > 2)
            color = new Color(colors[0], colors[1], colors[2]);
    }

    public static EquipmentImageConfig GetByXml(BXmlNode node)
    {
        return new EquipmentImageConfig(node);
    }

    public static List<EquipmentImageConfig> GetManyByXml(BXmlNode xmlNode)
    {
        var nodes = xmlNode.FindChildren("equipmentImage");
        var iter = nodes.GetEnumerator();
        m_list = new List<EquipmentImageConfig>();
        while (iter.MoveNext())
        {
            var node = iter.Current;
            var data = GetByXml(node);
            m_list.Add(data);
        }
        return m_list;
    }
}
