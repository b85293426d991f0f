/*
 * Loads research technologies from XML and keeps them in one static list that every static lookup
 * below searches. GetManyByXml must run before any of those lookups, because it replaces the list
 * wholesale. Each technology carries a group tag, a grid position, prerequisite ids, required
 * equipment and a resource cost. Its currentState moves from Idle toward Studying and Reach, and
 * that state decides which technologies count as in progress or completed. TechnologyCompare
 * orders entries by grid position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EquipmentSystem;
using System.Linq;
using System;
using BgAnalysis;

namespace EquipmentSystem
{
    public class TechnologyConfig
    {
        public TagEnum id;
        /// <summary>
        /// Created empty in the constructor; the parsed equipment ids go into techEquipments
        /// instead.
        /// </summary>
        List<TagEnum> quementIds;
        public List<TagEnum> reachIds;
        /// <summary>
        /// Parsed from "pos" as comma-separated values; rowX and rowY come from its first two
        /// items.
        /// </summary>
        public string[] pos;
        public int rowX;

        public int rowY;

        public TagEnum tag;

        int nameID;

        public string icon;
        public string bgIcon;
        public string type;

        int gemCount;// The number of gems when finished technology

        public int startAge;

        public int buildLevel;

        public double time;

        public List<TechnologyEquipment> techEquipments; // 科技生产必备装备

        /// <summary>
        /// Starts as Idle for every loaded entry; other code moves it to Studying or Reach.
        /// </summary>
        public StatusType currentState;

        public double researchStartTime;

        /// <summary>
        /// Parallel to resourceCounts: an entry at index i is paired with the count at the same
        /// index, so both lists need the same length for GemCount and refunds.
        /// </summary>
        public List<TagEnum> resouceKeys = new List<TagEnum>();

        public List<int> resourceCounts = new List<int>();

        int descriptionID;

        int storyTextID;

        /// <summary>
        /// The single shared list of all loaded technologies, replaced on each GetManyByXml call.
        /// </summary>
        static List<TechnologyConfig> m_list;

        public TechnologyConfig(BXmlNode node)
        {

            id = Util.XmlTagEnum(node, "id", TagEnum.NULL);
            string[] m_equipmentIds = Util.XmlString(node, "equipmentIds", string.Empty).Split(',');

            quementIds = new List<TagEnum>();

            string[] m_reachIds = Util.XmlString(node, "reachIds", string.Empty).Split(',');

            reachIds = new List<TagEnum>();

            pos = Util.XmlString(node, "pos", string.Empty).Split(',');

            // The "pos" attribute must hold at least two integers, or int.Parse throws or the
            // index runs past the array.
            rowX = int.Parse(pos[0]);
            rowY = int.Parse(pos[1]);

            nameID = Util.XmlInt(node, "nameID", 0);

            tag = Util.XmlTagEnum(node, "tag", TagEnum.NULL);

            icon = Util.XmlString(node, "icon", string.Empty);
            type = Util.XmlString(node, "type", string.Empty);
            bgIcon = Util.XmlString(node, "bgIcon", string.Empty);

            descriptionID = Util.XmlInt(node, "descriptionID", 0);
            storyTextID = Util.XmlInt(node, "storyTextID", 0);


            buildLevel = Util.XmlInt(node, "blacksmithLevel", 0);
            icon = Util.XmlString(node, "icon", string.Empty);
            startAge = Util.XmlInt(node, "startAge", 0);

            time = Util.XmlDouble(node, "time", 0);


            currentState = StatusType.Idle;

            // init resource Keys
            string[] m_resourceCounts = Util.XmlString(node, "resourceAmounts", string.Empty).Split(',');
            string[] m_resouceKeys = Util.XmlString(node, "resourceKeys", string.Empty).Split(',');

            // An empty attribute splits into one empty string, so the loop adds nothing. Parsing
            // stops at the first empty item, so "A,,B" keeps only A.
            foreach (string keysStr in m_resouceKeys)
            {
                if (keysStr == string.Empty)
                {
                    break;
                }
                resouceKeys.Add((TagEnum)Enum.Parse(typeof(TagEnum), keysStr));
            }

            foreach (string countsStr in m_resourceCounts)
            {
                if (countsStr == string.Empty)
                {
                    break;
                }
                resourceCounts.Add(int.Parse(countsStr));
            }



            techEquipments = new List<TechnologyEquipment>();

            foreach (string str in m_equipmentIds)
            {
                if (str == string.Empty)
                {
                    break;
                }
                string[] strs;

                int tagValue;

                strs = str.Split('|');

                // An entry such as "X|3" gives tag X with step 3; a bare "X" defaults to step 1.
                tagValue = strs.Length > 1 ? int.Parse(strs[1]) : 1;

                TechnologyEquipment techEquipment = new TechnologyEquipment()
                {
                    tag = Tag.GetTagFromString(strs[0]),
                    step = tagValue
                };

                techEquipments.Add(techEquipment);
            }

            foreach (string str in m_reachIds)
            {
                if (str == string.Empty)
                {
                    break;
                }
                reachIds.Add((TagEnum)Enum.Parse(typeof(TagEnum), str));
            }



        }

        public static TechnologyConfig GetByXml(BXmlNode node)
        {
            TechnologyConfig obj = new TechnologyConfig(node);
            return obj;
        }

        // 返回TechnologyConfig集合
        public static List<TechnologyConfig> GetManyByXml(BXmlNode xmlNode)
        {
            // Each "technology" child becomes one entry, in document order.
            BXmlNodeIterator iter = xmlNode.FindChildren("technology");
            BXmlNodeIterator iteller = iter.GetEnumerator();
            m_list = new List<TechnologyConfig>();
            while (iteller.MoveNext())
            {
                BXmlNode childNode = iteller.Current;
                TechnologyConfig obj = TechnologyConfig.GetByXml(childNode);
                m_list.Add(obj);
            }
            return m_list;
        }

        public static List<TechnologyConfig> GetForifyData(TagEnum tag)
        {
            return m_list.FindAll(x => x.tag == tag);
        }

        public static TechnologyConfig GetSingleForifyData(TagEnum id)
        {
            return m_list.Find(x => x.id == id);
        }

        public static TechnologyConfig GetStudyingForifyData(TagEnum tag)
        {
            // Returns the first technology in this group that is studying, or null when none is.
            return m_list.FindAll(x => x.tag == tag).Find(m => m.currentState == StatusType.Studying);
        }

        //过滤所装备是不是在研究
        public static bool TechnologyIsStudying(TagEnum tag)
        {
            var isStudying = m_list.FindAll(x => x.tag == tag).Find(m => m.currentState == StatusType.Studying);

            return isStudying != null;

        }
        //是否拥有科研项目 
        public static bool HasTechnologyStudying()
        {
            // Starts at index 1, so the first option in the configuration is never checked.
            for (int it = 1; it < Main.gameConfig.equipmentOptionsConfig.Count; it++)
            {
                EquipmentOptionsConfig option = Main.gameConfig.equipmentOptionsConfig[it];
                if (TechnologyIsStudying(option.id))
                {
                    return true;
                }
            }

            return false;
        }
        //科研中的列表
        public static List<TechnologyConfig> TechnologyAllStudying()
        {
            return m_list.FindAll(m => m.currentState == StatusType.Studying);
        }
        //获取已完成科研项目的ID
        public static string GetTargetForifyData()
        {
            string targetIds = string.Empty;
            foreach (var tech in m_list)
            {
                if (tech.currentState == StatusType.Reach)
                {
                    if (targetIds == string.Empty)
                    {
                        targetIds += tech.id.ToString();
                    }
                    else
                    {
                        targetIds = targetIds + ("#" + tech.id.ToString());
                    }
                }
            }

            return targetIds;

        }
        //科研 接受条件判断
        public static bool IsCanResarch(TechnologyConfig tech)
        {
            // No prerequisites means research can start at once; otherwise every listed id must be
            // in Reach, and the loop stops at the first one that is not.
            if (tech.reachIds.Count == 0)
            {
                return true;
            }

            //需要的条件id
            bool tempBool = true;

            for (int i = 0; i < tech.reachIds.Count; i++)
            {
                TagEnum t = tech.reachIds[i];

                TechnologyConfig temp = GetSingleForifyData(t);

                if (temp.currentState != StatusType.Reach)
                {
                    tempBool = false;
                    break;
                }
            }
            return tempBool;

        }



        public string GetName()
        {
            return LocMgr.instance.Get(nameID);
        }

        public string GetDescription()
        {
            return LocMgr.instance.Get(descriptionID);
        }

        public string GetStoryText()
        {
            return LocMgr.instance.Get(storyTextID);
        }

        /// <summary>
        /// Adds the time cost in gems to the gem value of each resource shortfall. For example,
        /// needing 100 of a resource while holding 40 converts the missing 60 to gems, and a
        /// resource the player fully holds adds nothing.
        /// </summary>
        public int GemCount()
        {
            //寶石價格增加上科研的价格

            int resourceGemCount = 0;
            for (int i = 0; i < resouceKeys.Count; ++i)
            {
                int resCount = Main.GetInstance().pm.GetTotalStat(resouceKeys[i]);
                int resourceCount = resourceCounts[i];
                if (resourceCount > resCount)
                {
                    int resDiff = resourceCount - resCount;
                    resourceGemCount += BuyoutCalculator.ConvertResourcesToGems(resDiff, resouceKeys[i]);
                }
            }

            return BuyoutCalculator.ConvertTimeToGems(time, true) + resourceGemCount;
        }


        /// <summary>
        /// Returns the size of the largest technology group among all options except the "all"
        /// option.
        /// </summary>
        public static int MaxLength()
        {
            int length = 0;
            foreach (var option in Main.gameConfig.equipmentOptionsConfig)
            {
                if (option.id != TagEnum.all)
                {
                    int num = m_list.FindAll(x => x.tag == option.id).Count;
                    length = Math.Max(num, length);
                    Debug.LogError("maxLength=" + length);
                }
            }

            return length;
        }

        /// <summary>
        /// Reads the age of the equipment option whose id matches this technology's tag; the option
        /// must exist.
        /// </summary>
        public int MinAge()
        {
            EquipmentOptionsConfig option = Main.gameConfig.equipmentOptionsConfig.Find(x => x.id == tag);

            return option.age;
        }

        /// <summary>
        /// Open once the player's age reaches the option's age.
        /// </summary>
        public bool isOpen()
        {
            EquipmentOptionsConfig option = Main.gameConfig.equipmentOptionsConfig.Find(x => x.id == tag);

            return option.age <= (Main.GetInstance().pm.GetAge());
        }

        /// <summary>
        /// Locked when the option is not yet open; otherwise locked only while prerequisites are
        /// unmet.
        /// </summary>
        public bool isLock()
        {
            bool isLock = false;

            if (!isOpen())
            {
                return !isLock;
            }


            return !TechnologyConfig.IsCanResarch(this);
        }



    }

    /// <summary>
    /// One required equipment entry: a tag plus the step parsed after '|', defaulting to 1.
    /// </summary>
    public class TechnologyEquipment
    {
        public TagEnum tag;

        public int step;
    }

    public class TechnologyCompare : IComparer<TechnologyConfig>
    {

        #region IComparer<TechnologyConfig> 成员

        /// <summary>
        /// Orders by rowX, then rowY on a tie, so (1,5) comes before (2,0) and (2,0) before (2,3).
        /// </summary>
        public int Compare(TechnologyConfig x, TechnologyConfig y)
        {
            if (x.rowX.CompareTo(y.rowX) == 0)
            {
                return x.rowY.CompareTo(y.rowY);
            }
            else
            {
                return x.rowX.CompareTo(y.rowX);
            }
        }

        #endregion
    }
}
