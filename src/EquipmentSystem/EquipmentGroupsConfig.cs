/*
 * Parses equipment group definitions from XML. Each group has a suit id, a spell id, a category
 * and a list of member equipment with their required steps. combinationIds is a comma-separated
 * list of entries written as tag or tag|step, and a missing step defaults to 1. GetManyByXml
 * builds one group per equipmentGroup child and replaces the static list on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace EquipmentSystem
{
    [Hotfix]
    [LuaCallCSharp]
    public class EquipmentGroupsConfig
    {
        public TagEnum id;
        public int category;
        public TagEnum spellID;
        public List<GroupEquipment> m_groupEquipments;
        private static List<EquipmentGroupsConfig> m_list;

        public EquipmentGroupsConfig(BXmlNode node)
        {
            id = Util.XmlTagEnum(node, "suitID");
            spellID = Util.XmlTagEnum(node, "spellID");
            category = Util.XmlInt(node, "category");
            var m_eqIds = Util.XmlString(node, "combinationIds").Split(',');

            m_groupEquipments = new List<GroupEquipment>();

            foreach (var m_eqId in m_eqIds)
            {
                // An empty entry ends parsing, so an empty attribute gives no members and anything
                // after a double or trailing comma is dropped.
                if (m_eqId == string.Empty)
                {
                    break;
                }
                var tagArray = m_eqId.Split('|');

                // "X|3" gives step 3 and "X" gives step 1. Segments after the second are ignored,
                // and a non-numeric step makes int.Parse throw.
                var step = tagArray.Length > 1 ? int.Parse(tagArray[1]) : 1;

                var cost = new GroupEquipment()
                    {
                        tag = Tag.GetTagFromString(tagArray[0]),
                        step = step
                    };
                m_groupEquipments.Add(cost);
            }
        }

        public static EquipmentGroupsConfig GetByXml(BXmlNode node)
        {
            return new EquipmentGroupsConfig(node);
        }

        public static List<EquipmentGroupsConfig> GetManyByXml(BXmlNode xmlNode)
        {
            var nodes = xmlNode.FindChildren("equipmentGroup");
            var iter = nodes.GetEnumerator();
            m_list = new List<EquipmentGroupsConfig>();
            while (iter.MoveNext())
            {
                var node = iter.Current;
                var data = GetByXml(node);
                m_list.Add(data);
            }
            return m_list;
        }
    }

    /// <summary>
    /// Pairs a member equipment tag with the step the group requires for it.
    /// </summary>
    public class GroupEquipment
    {
        public TagEnum tag;
        public int step;
    }
}
