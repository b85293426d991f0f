/*
 * Describes one forge recipe read from XML: its duration, its gem, resource and builder costs, and
 * the equipment and materials it consumes. The constructor parses five parallel comma-separated
 * lists and merges them into m_forgeItemList, with equipment entries first and material entries
 * after. The remaining methods serve the UI: localized name, description and story, a cost label
 * colored by affordability, and image names looked up by the icon tag in the global equipment
 * image configuration. Every recipe starts locked, with a research start time of 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace EquipmentSystem
{
    [LuaCallCSharp]
    //在研究院工作台打标建的build信息
    public class ForgeDesData
    {
        public TagEnum technologyId; //类型
        public int equipmentsMax; //等级上限
        /// <summary>
        /// Index i of costEquipmentIds, costEquipmentAmounts and costEquipmentLevels describes the
        /// same required item, so the three lists are paired only by position.
        /// </summary>
        public List<TagEnum> costEquipmentIds = new List<TagEnum>(); //所需那些技术
        public List<int> costEquipmentAmounts = new List<int>(); //所需那些技术
        public List<int> costEquipmentLevels = new List<int>(); //所需那些技术
        /// <summary>
        /// costMaterials and costMaterialAmounts are paired by position in the same way.
        /// </summary>
        public List<TagEnum> costMaterials = new List<TagEnum>(); //所需那些材料
        public List<int> costMaterialAmounts = new List<int>(); //所需那些材料
        private int nameID;
        public int gemAmount;
        public double time; //升级时间
        public double researchStartTime;
        public TagEnum icon; //图标
        private int descriptionID;
        private int storyTextID;
        //升级需要的资源
        public TagEnum rescorceKey;
        public int resourceAmount;
        //建造需要的人口
        public TagEnum buildCostKey;
        public int buildCostAmount;
        public bool isLock;
        public List<ForgeItem> m_forgeItemList = new List<ForgeItem>();

        public ForgeDesData(BXmlNode node)
        {
            technologyId = Util.XmlTagEnum(node, "technologyId");
            equipmentsMax = Util.XmlInt(node, "equipmentMax");
            time = Util.XmlDouble(node, "time");
            icon = Util.XmlTagEnum(node, "icon");
            gemAmount = Util.XmlInt(node, "gemAmount");
            nameID = Util.XmlInt(node, "nameID");
            descriptionID = Util.XmlInt(node, "descriptionID");
            storyTextID = Util.XmlInt(node, "storyTextID");
            rescorceKey = Util.XmlTagEnum(node, "resourceKey");
            resourceAmount = Util.XmlInt(node, "resourceAmount");
            // The build cost key is always builders; only the amount comes from XML.
            buildCostKey = TagEnum.BUILDERS;
            buildCostAmount = Util.XmlInt(node, "buildCostAmount");
            var costEquipmentStr = Util.XmlString(node, "costEquipments");
            var costEquipmentAmountsStr = Util.XmlString(node, "costEquipmentAmounts");
            var costEquipmentLevelsStr = Util.XmlString(node, "costEquipmentLevels");
            var costMaterialsStr = Util.XmlString(node, "costMaterials");
            var costMaterialAmountsStr = Util.XmlString(node, "costMaterialAmounts");

            var eq = costEquipmentStr.Split(',');
            var eqAmount = costEquipmentAmountsStr.Split(',');
            var eqLevel = costEquipmentLevelsStr.Split(',');
            var mat = costMaterialsStr.Split(',');
            var matAmount = costMaterialAmountsStr.Split(',');
            // Each of the five loops stops at its first empty entry. An empty attribute therefore
            // gives an empty list, and entries after a double or trailing comma are dropped.
            foreach (string ec in eq)
            {
                if (ec == string.Empty)
                {
                    break;
                }
                // Enum.Parse needs the exact TagEnum member name and throws ArgumentException on
                // unknown text.
                costEquipmentIds.Add((TagEnum)Enum.Parse(typeof(TagEnum), ec));
            }
            foreach (string ea in eqAmount)
            {
                if (ea == string.Empty)
                {
                    break;
                }
                costEquipmentAmounts.Add(int.Parse(ea));
            }
            foreach (string ec in eqLevel)
            {
                if (ec == string.Empty)
                {
                    break;
                }
                costEquipmentLevels.Add(int.Parse(ec));
            }
            foreach (string ec in mat)
            {
                if (ec == string.Empty)
                {
                    break;
                }
                costMaterials.Add((TagEnum)Enum.Parse(typeof(TagEnum), ec));
            }
            foreach (string ec in matAmount)
            {
                if (ec == string.Empty)
                {
                    break;
                }
                costMaterialAmounts.Add(int.Parse(ec));
            }

            // The loop runs over the ids, so the level and amount lists need at least as many
            // entries or indexing throws ArgumentOutOfRangeException. For example, two ids with
            // levels "3,4" and amounts "1,2" give items (first id, level 3, amount 1) and (second
            // id, level 4, amount 2).
            for (var i = 0; i < costEquipmentIds.Count; i++)
            {
                var item = new ForgeItem();
                item.type = TagEnum.bagEquip;
                item.level = costEquipmentLevels[i];
                item.tag = costEquipmentIds[i];
                item.amount = costEquipmentAmounts[i];
                m_forgeItemList.Add(item);
            }
            for (var i = 0; i < costMaterials.Count; i++)
            {
                var item = new ForgeItem();
                item.type = TagEnum.bagMaterial;

                // Materials carry no level, so it is fixed at 0.
                item.level = 0;
                item.tag = costMaterials[i];
                item.amount = costMaterialAmounts[i];
                m_forgeItemList.Add(item);
            }
            isLock = true;
            researchStartTime = 0f;
        }

        public string GetName()
        {
            return LocMgr.instance.Get(nameID);
        }

        public string GetDescription()
        {
            return LocMgr.instance.Get(descriptionID);
        }

        public string GetStory()
        {
            return LocMgr.instance.Get(storyTextID);
        }

        /// <summary>
        /// Builds the research button label. During guiding it returns a localized free-finish
        /// text. Otherwise it shows the resource cost with its icon, then the builder cost if that
        /// is non-zero.
        /// </summary>
        public string GetButtonString()
        {
            if (RailsMgr.Instance.IsGuiding())
            {
                // The early return means no cost appears while guiding.
                return Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
            }
            var resourceKey = TagEnum.NULL;
            var ret = string.Empty;
            var tempAmmount = resourceAmount;
            resourceKey = rescorceKey;
            // When the player's total of the resource is below the cost, errorColor is prefixed.
            // For example, a cost of 1500 against 1000 in stock shows the amount in the error
            // color.
            if (tempAmmount > Main.GetInstance().pm.GetTotalStat(resourceKey))
            {
                ret += UIMarkup.errorColor;
            }
            ret += NumericFormatter.ToDelimitedString(tempAmmount) + UIMarkup.GetResourceTextIcon(resourceKey);

            resourceKey = buildCostKey;

            var amount = buildCostAmount;
            // A zero builder cost returns only the resource part, with no base color appended.
            if (amount == 0) return ret;
            // The builder cost is compared with the citizens currently available rather than a
            // stat total, and it gets either the error or the base color.
            if (amount > Main.GetInstance().citizenManager.GetNumCitizensAvailable())
            {
                ret += UIMarkup.errorColor;
            }
            else
            {
                ret += UIMarkup.baseColor;
            }

            // Unlike the resource amount, this amount is appended without delimiting.
            ret += " " + amount + UIMarkup.GetResourceTextIcon(resourceKey);
            return ret;
        }

        /// <summary>
        /// Gets the corner icon.
        /// </summary>
        /// <returns>The coner icon.</returns>
        public string GetConerIcon()
        {
            // Exists and then Find each scan the list. A missing icon tag logs an error and
            // returns an empty string, as in GetIcon and GetBgIcon.
            if (!Main.gameConfig.equipmentImageConfig.Exists(x => x.id == icon))
            {
                Debug.LogError("conerIcon not exist !!!");
                return string.Empty;
            }
            return Main.gameConfig.equipmentImageConfig.Find(x => x.id == icon).conerIcon;
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <returns>The icon.</returns>
        public string GetIcon()
        {
            if (!Main.gameConfig.equipmentImageConfig.Exists(x => x.id == icon))
            {
                Debug.LogError("icon not exist !!!");
                return string.Empty;
            }
            return Main.gameConfig.equipmentImageConfig.Find(x => x.id == icon).icon;
        }

        /// <summary>
        /// Gets the background icon.
        /// </summary>
        /// <returns>The background icon.</returns>
        public string GetBgIcon()
        {
            if (!Main.gameConfig.equipmentImageConfig.Exists(x => x.id == icon))
            {
                Debug.LogError("bg not exist !!!");
                return string.Empty;
            }
            return Main.gameConfig.equipmentImageConfig.Find(x => x.id == icon).bg;
        }
    }
}
