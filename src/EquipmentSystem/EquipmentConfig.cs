using System.Collections.Generic;
using UnityEngine;
using System;
namespace EquipmentSystem
{
    /// <summary>
    /// Static definition of one equipment type loaded from XML, with per-level rows, evolution
    /// stages and lookups over the shared static list.
    /// </summary>
    public class EquipmentConfig
    {
        public TagEnum id;//装备类型ID
        public TagEnum tag;// 装备tag
        public ResearchState nowState;
        public int defaultID = -99;
        public ForgeDesData forgeDesData;
        public EquipmentDesData equipmentDesData;
        public List<EquipmentDataBase> m_equipmentDataBaseList;
        public List<EquipmentDataDeltas> m_equipmentDataDeltasList;
        public List<HeroData> m_heroDataList;
        public List<EvolutionData> m_evolutionDataList;
        public int priority;
        public int priorityCategory;
        /// <summary>
        /// One-shot override: GetFirstEquipmentByTag returns it once and then clears it.
        /// </summary>
        public static EquipmentConfig displayConfig;//被装备setButton点中的，下次进图鉴优先显示表格


        //======================================================
        //Load
        public EquipmentConfig(BXmlNode node)
        {
            id = Util.XmlTagEnum(node, "id", TagEnum.NULL);
            tag = Util.XmlTagEnum(node, "tag", TagEnum.NULL);
            priority = Util.XmlInt(node, "priority", 0);
            m_equipmentDataBaseList = new List<EquipmentDataBase>();
            m_equipmentDataDeltasList = new List<EquipmentDataDeltas>();
            m_evolutionDataList = new List<EvolutionData>();
            m_heroDataList = new List<HeroData>();
            // Missing equipmentDataBase, updateData or evolutions child nodes are not checked
            // here, and loading goes straight on to read their children.
            BXmlNode node2 = node.FindChild("equipmentDataBase");
            global::BXmlNodeIterator baseIterator = node2.FindChildren("equipmentData");
            foreach (BXmlNode current in baseIterator)
            {
                EquipmentDataBase Temp = new EquipmentDataBase
                {
                    type = Util.XmlTagEnum(current, "type", TagEnum.NULL),
                    name = Util.XmlString(current, "name", String.Empty),
                    findTag = Util.XmlString(current, "findTag", String.Empty),
                    icon = Util.XmlString(current, "icon", String.Empty),
                    nameID = Util.XmlInt(current, "nameID", 0),
                    baseValue = Util.XmlInt(current, "baseValue", 0)
                };
                m_equipmentDataBaseList.Add(Temp);
            }
            BXmlNode node3 = node.FindChild("updateData");
            foreach (BXmlNode current in node3.FindChildren("upgrade"))
            {
                EquipmentDataDeltas temp3 = new EquipmentDataDeltas(current);
                // Every upgrade row gets a dictionary entry for every base stat, 0 when the
                // attribute is absent, so DataDeltasDic lookups by a known stat type never miss.
                // dataType lists only the stats the row actually names.
                foreach (EquipmentDataBase entity in m_equipmentDataBaseList)
                {
                    int sum = Util.XmlInt(current, entity.findTag, 0);
                    // Add throws if two base entries share a type.
                    temp3.DataDeltasDic.Add(entity.type, sum);
                    global::BXmlAttribute bxatrr = current.FindAttribute(entity.findTag);
                    if (!bxatrr.IsNull)
                    {
                        temp3.dataType.Add(entity.type);
                    }
                }
                m_equipmentDataDeltasList.Add(temp3);
            }
            BXmlNode node4 = node.FindChild("evolutions");
            foreach (BXmlNode current3 in node4.FindChildren("evolution"))
            {
                EvolutionData temp = new EvolutionData(current3);
                m_evolutionDataList.Add(temp);
            }
            forgeDesData = new ForgeDesData(node.FindChild("forgeDesData"));
            // Built last because it receives this object and may read the lists filled above.
            equipmentDesData = new EquipmentDesData(this);
              
        }
        //=======================================================
        //static
        public static List<EquipmentConfig> m_list=null;
        public static EquipmentConfig GetByXml(BXmlNode node)
        {
            EquipmentConfig cell = new EquipmentConfig(node);
            return cell;
        }
        public static List<EquipmentConfig> GetManyByXml(BXmlNode xmlNode)
        {
            global::BXmlNodeIterator iter = xmlNode.FindChildren("equipment");
            var enumeror = iter.GetEnumerator();
            // Replaces the shared list on each call; earlier configs are dropped.
            m_list = new List<EquipmentConfig>();
            while (enumeror.MoveNext())
            {
                BXmlNode current = enumeror.Current;
                EquipmentConfig temp = EquipmentConfig.GetByXml(current);
                // Priority is read from the parent node, so every config in one batch gets the
                // same category.
                temp.priorityCategory = Util.XmlInt(xmlNode, "priority", 0);
                m_list.Add(temp);
            }
            return m_list;
        }
        /// <summary>
        /// Order of precedence: pending displayConfig, then any config under research, then the
        /// first by sort order (all) or by tag. Throws if no config has the tag.
        /// </summary>
        public static EquipmentConfig GetFirstEquipmentByTag(TagEnum tag)
        {
            if (displayConfig!=null)
            {
                EquipmentConfig temp = displayConfig;
                displayConfig = null;
                return temp;
            }
            if (EquipmentIsStudying())
            {
                return GetStudyingEquipmen();
            }
            if (tag == TagEnum.all)
            {
                // Sorts the shared list in place, so later index-based reads see this order.
                m_list.Sort(new ForgeDesDataCompare());
                return m_list[0];
            }
            else
            {
                Predicate<EquipmentConfig> PreMax;
				PreMax = delegate(EquipmentConfig x)
				{
					return x.tag == tag;
				};
				var temp2 = m_list.FindAll(PreMax);
                return temp2[0];
            }
        }
        public static bool EquipmentIsStudying()
        {
            EquipmentConfig temp = m_list.Find(delegate(EquipmentConfig m)
            {
                return m.nowState == ResearchState.Studying;
            });
            return temp!=null;
        }
        public static EquipmentConfig GetStudyingEquipmen()
        {
            return m_list.Find(delegate(EquipmentConfig m)
            {
                return m.nowState == ResearchState.Studying;
            });
        }
        public static EquipmentConfig GetSingleEquipment(TagEnum id)
        {
            EquipmentConfig temp = m_list.Find(delegate(EquipmentConfig x)
            {
                return x.id == id;
            });
            return temp;
        }

        /// <summary>
        /// Only configs whose technology is open are returned, sorted; the result may be empty.
        /// </summary>
        public static List<EquipmentConfig> FindAllEquiomentsByTag(TagEnum id)
        {
            List<EquipmentConfig> Max = new List<EquipmentConfig>();
            if (id==TagEnum.all)
            {
                Max = m_list.FindAll(delegate(EquipmentConfig x)
                {
					return x.isOpen();
                });
            }
            else
            {
                Max = m_list.FindAll(delegate(EquipmentConfig x)
                {
                    return x.tag == id;
                }).FindAll(delegate(EquipmentConfig y)
                {
                    return y.isOpen();
                });
            }
			Max.Sort(new ForgeDesDataCompare());
            return Max;
        }
        //other
		public bool isOpen()
		{
			// Assumes a technology entry exists for the id.
			TechnologyConfig tech = TechnologyConfig.GetSingleForifyData (forgeDesData.technologyId);

			return tech.isOpen ();
		}


        public int BaseValues(TagEnum type)
        {
            if (m_equipmentDataBaseList.Count == 0)
            {
                return 0;
            }
            // Throws if the type is not among the base entries, since Find returns null.
            int sum = (m_equipmentDataBaseList.Find(delegate(EquipmentDataBase x)
            {
                return x.type == type;
            })).baseValue;
            return sum;
        }
        /// <summary>
        /// Growth from the previous level: rows are indexed level-1 and level, clamped. With totals
        /// 10,25,45, level 2 gives 45-25=20; level 0 gives 0.
        /// </summary>
        public int AdditionsValues(TagEnum type, int level)//装备成长值=升级后的加成-前的加成
        {
            if (m_equipmentDataDeltasList.Count == 0)
            {
                return 0;
            }
            // Clamping makes levels beyond the table repeat the last row, so growth at or past the
            // cap is 0.
            int level0 = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            int level1 = Mathf.Clamp(level, 0, m_equipmentDataDeltasList.Count - 1);
            int sum0 = m_equipmentDataDeltasList[level0].DataDeltasDic[type];
            int sum1 = m_equipmentDataDeltasList[level1].DataDeltasDic[type];
            return sum1 - sum0;
        }
        public int AdditionsMaxValues(TagEnum type)
        {
            if (m_equipmentDataDeltasList.Count == 0)
            {
                return 0;
            }
            int level = m_equipmentDataDeltasList.Count - 1;
            int sum = m_equipmentDataDeltasList[level].DataDeltasDic[type];
            return sum;
        }
        public int AdditionsMinValues(TagEnum type)
        {
            if (m_equipmentDataDeltasList.Count == 0)
            {
                return 0;
            }
            int level = 0;
            int sum = m_equipmentDataDeltasList[level].DataDeltasDic[type];
            return sum;
        }
        public List<TagEnum> GetEquipmentDataType(int level = 0)
        {
            // Level n reads row n-1, clamped to the table; level 0 and 1 both use row 0. An empty
            // table gives index 0 and throws. The other per-level getters follow the same rule.
            int Temp = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[Temp].dataType;
        }
        public int TotalValues(TagEnum type, int level = 0)
        {
            int value = 0;
            int Temp = 0;
            // Rows hold cumulative values, so the total at a level is read directly, not summed.
            int currentLevel = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            int sum = m_equipmentDataDeltasList[currentLevel].DataDeltasDic[type];
            value = Temp + sum;
            return value;
        }
        public string ButtonString(int level)
        {
            // During the tutorial the button shows a free-finish label instead of costs.
            if (RailsMgr.Instance.IsGuiding())
            {
                return Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
            }
            int resourceLevel = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            int resourceAmout = m_equipmentDataDeltasList[resourceLevel].resourceAmount;
            TagEnum resourceKey = m_equipmentDataDeltasList[resourceLevel ].rescorceKey;
            string angel = string.Empty;
            // Resource cost is marked with the error colour when the player has less than the
            // cost.
            if (resourceAmout > Main.GetInstance().pm.GetTotalStat(resourceKey))
            {
                angel += UIMarkup.errorColor;

            }
            angel += NumericFormatter.ToDelimitedString(resourceAmout) + UIMarkup.GetResourceTextIcon(resourceKey);
            resourceKey = m_equipmentDataDeltasList[resourceLevel].buildCostKey;
            int buildCost = m_equipmentDataDeltasList[resourceLevel].buildCostAmount;
            // With no builder cost, only the resource part is shown.
            if (buildCost == 0)
            {
                return angel;
            }
            if (buildCost > Main.GetInstance().citizenManager.GetNumCitizensAvailable())
            {
                angel += UIMarkup.errorColor;
            }
            else
            {
                angel += UIMarkup.baseColor;
            }
            angel += " " + buildCost + UIMarkup.GetResourceTextIcon(resourceKey);
            return angel;
        }
        public TagEnum ResourceKey(int level)
        {
            int resourceLevel = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            TagEnum resourceKey = m_equipmentDataDeltasList[resourceLevel].rescorceKey;
            return resourceKey;
        }
        public int ResourceCount(int level)
        {
            int resourceLevel = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            int resourceAmout = m_equipmentDataDeltasList[resourceLevel].resourceAmount;
            return resourceAmout;
        }
        public List<ForgeItem> GetCostItems(int level)//升级需物品
        {
            int Temp = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[Temp].m_forgeItemList;
        }
        public List<TagEnum> GetCostMaterials(int level) //升级需求物品TAG
        {
            int Temp = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);

            return m_equipmentDataDeltasList[Temp].costMaterials;
        }
        public List<int> CostMaterialsCount(int level) //升级需求物品数量
        {
            int Temp = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);

            return m_equipmentDataDeltasList[Temp].costMaterialAmounts;
        }
        /// <summary>
        /// Picks the last stage whose minLevel is at most the level, so stages are expected in
        /// ascending minLevel order. With minLevels 1,10,20, level 15 gives the stage for 10.
        /// </summary>
        public int GetStep(int level)
        {
            Predicate<EvolutionData> PreMax;
            PreMax = delegate(EvolutionData x)
            {
                return x.minLevel <= level;
            };
            EvolutionData Max = m_evolutionDataList.FindLast(PreMax);
            if (Max==null)
            {
                Debug.LogError("advanced is error !!!!" + level);
                return 0;
            }
            return Max.advanced;
        }

        public TagEnum CostTechnology(int level)//升级需要科技
        {
            int Temp = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[Temp].limitTechnology;
        }
        public TagEnum BuildCostKey(int level)
        {
            int Temp = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[Temp].buildCostKey;
        }
        public int BuildCostAmount(int level)
        {
            int Temp = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[Temp].buildCostAmount;
        }
        public double GetTime(int level)
        {
            int Temp = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count-1);
            return m_equipmentDataDeltasList[Temp].time;
        }

        /// <summary>
        /// Returns null and logs when no stage has the step; callers must check.
        /// </summary>
        public EvolutionData GetEvolution(int step)
        {
            if (!m_evolutionDataList.Exists(delegate(EvolutionData x)
            {
                return x.advanced == step;
            }))
            {
                Debug.LogError("step is not exist !!!!" + step);
                return null;
            }
            return m_evolutionDataList.Find(delegate(EvolutionData x)
            {
                return x.advanced == step;
            });
        }

        public List<InfoBarData> GetInoBarAllData()
        {
            // Info bar data comes from a level-1 equipment instance of this id.
            Equipment temp = EquipmentManger.GetInstance.GetEquipment(this.id, 1);
            return temp.GetInoBarBaseAllData();
        }
    }
}
