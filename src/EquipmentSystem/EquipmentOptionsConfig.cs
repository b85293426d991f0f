/*
 * Builds equipment option entries from XML nodes and keeps the last loaded set in a static list
 * for lookup by tag id. GetManyByXml must run before GetSingleOptions, which searches that list.
 * Names and descriptions are text ids resolved through LocMgr on each call.
 */
using UnityEngine;
using System.Collections.Generic;
namespace EquipmentSystem
{
    public class EquipmentOptionsConfig
    {
        public TagEnum id;
        private int nameID;
        private int desID;
        public int age;
        public string icon;
        public string heroIcon;
        public List<float> colors;
        public Color Colors;
        public EquipmentOptionsConfig(BXmlNode node)
        {
            colors = new List<float>();

            id = Util.XmlTagEnum(node, "id", TagEnum.NULL);
            nameID = Util.XmlInt(node, "nameID", 0);
            icon = Util.XmlString(node, "icon", string.Empty);
            heroIcon = Util.XmlString(node, "heroIcon", string.Empty);
            desID = Util.XmlInt(node, "desID", 0);
            age = Util.XmlInt(node, "age", 0);
            // Each comma-separated value is scaled from 0–255 to 0–1, so "255,128,0" gives 1,
            // about 0.502 and 0; a missing attribute leaves one empty entry, which
            // Convert.ToSingle rejects.
            string[] s = Util.XmlString(node, "colors", string.Empty).Split(new char[] { ',' });
            foreach (string v in s)
            {
                colors.Add(System.Convert.ToSingle(v) / 255.0f);
            }
            // Only the first three values are used; fewer than three throws.
            Colors = new Color(colors[0], colors[1], colors[2]);
        }
        static List<EquipmentOptionsConfig> m_list;
        public static EquipmentOptionsConfig GetByXml(BXmlNode node)
        {
            return new EquipmentOptionsConfig(node);
        }
        public static List<EquipmentOptionsConfig> GetManyByXml(BXmlNode xmlNode)
        {
            BXmlNodeIterator it = xmlNode.FindChildren("equipmentOption");
            it.Reset();
            // Replaces any earlier list, dropping previously loaded entries.
            m_list = new List<EquipmentOptionsConfig>();
            while (it.MoveNext())
            {
                BXmlNode node = it.Current;
                EquipmentOptionsConfig config = GetByXml(node);
                m_list.Add(config);
            }
            return m_list;
        }
        public static Color GetColors(List<float> colors)
        {
            return new Color(colors[0], colors[1], colors[2]);
        }
        public static EquipmentOptionsConfig GetSingleOptions(TagEnum id)
        {
            // Returns the first match, or null when none has this id.
            EquipmentOptionsConfig all = m_list.Find(x=>x.id==id);
            return all;
        }
        public string GetDescription()
        {
            return LocMgr.instance.Get(desID);
        }
        public string GetName()
        {
            return LocMgr.instance.Get(nameID);
        }
    }
}
