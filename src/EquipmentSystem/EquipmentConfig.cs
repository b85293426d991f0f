/*
 * Loads equipment definitions from XML into EquipmentConfig objects and keeps them in the static
 * m_list. Each config holds base attribute rows, per-level upgrade rows, evolution stages and
 * forge display data. Every static lookup searches m_list, so GetManyByXml must run before any of
 * them. Instance methods turn a level into an upgrade row index, mostly as level minus one clamped
 * to the table. That row then supplies stat values, costs, required items, technology and time.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace EquipmentSystem
{
    public class EquipmentConfig
    {
        public TagEnum id;//装备类型ID
        public TagEnum tag;// 装备tag
        public ResearchState nowState;
        /// <summary>
        /// Initial value kept as set here; no method in the document reads it.
        /// </summary>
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
            // id identifies the config for GetSingleEquipment, and tag groups configs for the
            // tag-based lookups.
            id = Util.XmlTagEnum(node, "id", TagEnum.NULL);
            tag = Util.XmlTagEnum(node, "tag", TagEnum.NULL);
            priority = Util.XmlInt(node, "priority", 0);
            m_equipmentDataBaseList = new List<EquipmentDataBase>();
            m_equipmentDataDeltasList = new List<EquipmentDataDeltas>();
            m_evolutionDataList = new List<EvolutionData>();
            m_heroDataList = new List<HeroData>();
            // The equipmentDataBase, updateData, evolutions and forgeDesData children are used
            // without a null check, so every equipment node must contain them.
            BXmlNode baseNode = node.FindChild("equipmentDataBase");
            global::BXmlNodeIterator baseIterator = baseNode.FindChildren("equipmentData");
            foreach (BXmlNode dataNode in baseIterator)
            {
                EquipmentDataBase baseData = new EquipmentDataBase
                {
                    type = Util.XmlTagEnum(dataNode, "type", TagEnum.NULL),
                    name = Util.XmlString(dataNode, "name", String.Empty),
                    findTag = Util.XmlString(dataNode, "findTag", String.Empty),
                    icon = Util.XmlString(dataNode, "icon", String.Empty),
                    nameID = Util.XmlInt(dataNode, "nameID", 0),
                    baseValue = Util.XmlInt(dataNode, "baseValue", 0)
                };
                // Base rows must be loaded before the upgrade rows, because each upgrade row reads
                // its attributes by the base rows' findTag names.
                m_equipmentDataBaseList.Add(baseData);
            }
            BXmlNode updateNode = node.FindChild("updateData");
            foreach (BXmlNode upgradeNode in updateNode.FindChildren("upgrade"))
            {
                EquipmentDataDeltas deltas = new EquipmentDataDeltas(upgradeNode);
                foreach (EquipmentDataBase baseEntry in m_equipmentDataBaseList)
                {
                    // A missing attribute reads as 0, so every base type gets a dictionary entry
                    // in every row. Two base rows with the same type would make Add throw.
                    int amount = Util.XmlInt(upgradeNode, baseEntry.findTag, 0);
                    deltas.DataDeltasDic.Add(baseEntry.type, amount);
                    global::BXmlAttribute attribute = upgradeNode.FindAttribute(baseEntry.findTag);
                    // dataType records only the attributes actually written in this upgrade node.
                    // For example, if a node has an attack attribute but no defense attribute,
                    // both get dictionary entries, but only attack is listed.
                    if (!attribute.IsNull)
                    {
                        deltas.dataType.Add(baseEntry.type);
                    }
                }
                m_equipmentDataDeltasList.Add(deltas);
            }
            BXmlNode evolutionsNode = node.FindChild("evolutions");
            foreach (BXmlNode evolutionNode in evolutionsNode.FindChildren("evolution"))
            {
                EvolutionData evolution = new EvolutionData(evolutionNode);
                m_evolutionDataList.Add(evolution);
            }
            forgeDesData = new ForgeDesData(node.FindChild("forgeDesData"));
            // Built last, after all lists and forgeDesData are filled, and given this config.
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
            global::BXmlNodeIterator equipmentNodes = xmlNode.FindChildren("equipment");
            var nodeIter = equipmentNodes.GetEnumerator();
            // Each call replaces the shared list, so earlier references to m_list keep the old
            // configs.
            m_list = new List<EquipmentConfig>();
            while (nodeIter.MoveNext())
            {
                BXmlNode node = nodeIter.Current;
                EquipmentConfig config = EquipmentConfig.GetByXml(node);
                // priorityCategory is read from the parent node, so every config loaded by one
                // call gets the same value.
                config.priorityCategory = Util.XmlInt(xmlNode, "priority", 0);
                m_list.Add(config);
            }
            return m_list;
        }
        public static EquipmentConfig GetFirstEquipmentByTag(TagEnum tag)
        {
            // The selection order is: a pending displayConfig first, then any config being
            // researched, then a lookup by tag.
            if (displayConfig!=null)
            {
                EquipmentConfig pending = displayConfig;
                displayConfig = null;
                return pending;
            }
            if (EquipmentIsStudying())
            {
                return GetStudyingEquipmen();
            }
            if (tag == TagEnum.all)
            {
                // Sorting happens in place on the shared m_list, so later index-based reads see
                // the new order. This branch does not filter by isOpen.
                m_list.Sort(new ForgeDesDataCompare());
                return m_list[0];
            }
            else
            {
                Predicate<EquipmentConfig> hasTag;
				hasTag = delegate(EquipmentConfig x)
				{
					return x.tag == tag;
				};
				var matches = m_list.FindAll(hasTag);
                // Returns the first config with the tag in list order. At least one must match, or
                // indexing the empty result throws.
                return matches[0];
            }
        }
        public static bool EquipmentIsStudying()
        {
            EquipmentConfig studying = m_list.Find(delegate(EquipmentConfig m)
            {
                return m.nowState == ResearchState.Studying;
            });
            // Uses the same search as GetStudyingEquipmen; if several configs are studying, the
            // first in list order wins.
            return studying!=null;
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

        public static List<EquipmentConfig> FindAllEquiomentsByTag(TagEnum id)
        {
            List<EquipmentConfig> configs = new List<EquipmentConfig>();
            // TagEnum.all keeps every open config; any other tag keeps open configs with that tag.
            // Either way the result is a new list, sorted with ForgeDesDataCompare, so m_list
            // order is unchanged.
            if (id==TagEnum.all)
            {
                configs = m_list.FindAll(delegate(EquipmentConfig x)
                {
					return x.isOpen();
                });
            }
            else
            {
                configs = m_list.FindAll(delegate(EquipmentConfig x)
                {
                    return x.tag == id;
                }).FindAll(delegate(EquipmentConfig y)
                {
                    return y.isOpen();
                });
            }
			configs.Sort(new ForgeDesDataCompare());
            return configs;
        }
        //other
		public bool isOpen()
		{
			// Open state comes from the technology config linked through
			// forgeDesData.technologyId; that lookup must return a config.
			TechnologyConfig tech = TechnologyConfig.GetSingleForifyData (forgeDesData.technologyId);

			return tech.isOpen ();
		}


        public int BaseValues(TagEnum type)
        {
            if (m_equipmentDataBaseList.Count == 0)
            {
                return 0;
            }
            // A non-empty list without a row of this type leaves Find returning null, which is
            // then dereferenced, so the type must be present.
            int baseValue = (m_equipmentDataBaseList.Find(delegate(EquipmentDataBase x)
            {
                return x.type == type;
            })).baseValue;
            return baseValue;
        }
        public int AdditionsValues(TagEnum type, int level)//装备成长值=升级后的加成-前的加成
        {
            if (m_equipmentDataDeltasList.Count == 0)
            {
                return 0;
            }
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
            // Level 0 and level 1 both map to row 0. Unlike the methods guarded by Count checks,
            // an empty table throws here.
            int row = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[row].dataType;
        }
        public int TotalValues(TagEnum type, int level = 0)
        {
            int value = 0;
            int Temp = 0;
            // Returns the row value directly. With 5 rows, level 3 reads row 2 and level 9 reads
            // row 4.
            int currentLevel = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            int sum = m_equipmentDataDeltasList[currentLevel].DataDeltasDic[type];
            value = Temp + sum;
            return value;
        }
        public string ButtonString(int level)
        {
            // While the guide is running, the localized free-research text replaces the cost.
            if (RailsMgr.Instance.IsGuiding())
            {
                return Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
            }
            int resourceLevel = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            int resourceAmout = m_equipmentDataDeltasList[resourceLevel].resourceAmount;
            TagEnum resourceKey = m_equipmentDataDeltasList[resourceLevel ].rescorceKey;
            string costText = string.Empty;
            // The resource cost is prefixed with the error colour when the player's total of that
            // resource is below it. The builder cost is added only when it is non-zero, coloured
            // by whether enough citizens are free. For example, a cost of 500 with 300 owned is
            // coloured as an error.
            if (resourceAmout > Main.GetInstance().pm.GetTotalStat(resourceKey))
            {
                costText += UIMarkup.errorColor;

            }
            costText += NumericFormatter.ToDelimitedString(resourceAmout) + UIMarkup.GetResourceTextIcon(resourceKey);
            resourceKey = m_equipmentDataDeltasList[resourceLevel].buildCostKey;
            int buildCost = m_equipmentDataDeltasList[resourceLevel].buildCostAmount;
            if (buildCost == 0)
            {
                return costText;
            }
            if (buildCost > Main.GetInstance().citizenManager.GetNumCitizensAvailable())
            {
                costText += UIMarkup.errorColor;
            }
            else
            {
                costText += UIMarkup.baseColor;
            }
            costText += " " + buildCost + UIMarkup.GetResourceTextIcon(resourceKey);
            return costText;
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
            int row = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[row].m_forgeItemList;
        }
        public List<TagEnum> GetCostMaterials(int level) //升级需求物品TAG
        {
            int row = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);

            return m_equipmentDataDeltasList[row].costMaterials;
        }
        public List<int> CostMaterialsCount(int level) //升级需求物品数量
        {
            int row = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);

            return m_equipmentDataDeltasList[row].costMaterialAmounts;
        }
        public int GetStep(int level)
        {
            // FindLast keeps the last stage in file order whose minLevel is reached. With stages
            // at minLevel 1, 5 and 10, level 7 returns the second stage's advanced value. This
            // depends on the stages being listed in ascending minLevel.
            Predicate<EvolutionData> reached;
            reached = delegate(EvolutionData x)
            {
                return x.minLevel <= level;
            };
            EvolutionData stage = m_evolutionDataList.FindLast(reached);
            // A level below every minLevel logs an error and falls back to 0.
            if (stage==null)
            {
                Debug.LogError("advanced is error !!!!" + level);
                return 0;
            }
            return stage.advanced;
        }

        public TagEnum CostTechnology(int level)//升级需要科技
        {
            int row = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[row].limitTechnology;
        }
        public TagEnum BuildCostKey(int level)
        {
            int row = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[row].buildCostKey;
        }
        public int BuildCostAmount(int level)
        {
            int row = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count - 1);
            return m_equipmentDataDeltasList[row].buildCostAmount;
        }
        public double GetTime(int level)
        {
            int row = Mathf.Clamp(level - 1, 0, m_equipmentDataDeltasList.Count-1);
            return m_equipmentDataDeltasList[row].time;
        }

        public EvolutionData GetEvolution(int step)
        {
            // Logs and returns null when no stage has this advanced value; otherwise returns the
            // first stage that matches.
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
            // Bar data comes from the Equipment the manager returns for this config's id.
            Equipment equipment = EquipmentManger.GetInstance.GetEquipment(this.id, 1);
            return equipment.GetInoBarBaseAllData();
        }
    }
}
