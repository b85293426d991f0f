/*
 * Holds one upgradeData row parsed from an upgrade XML node: costs, required technology, build
 * time and material lists. EquipmentConfig fills DataDeltasDic and dataType after construction.
 * The constructor builds m_forgeItemList, which lists the required technology first and then each
 * material with its amount.
 */
using System.Collections.Generic;

namespace EquipmentSystem
{
    public class EquipmentDataDeltas
    {
        public int level;
        public string text, name;
        /// <summary>
        /// Keyed by base attribute type. EquipmentConfig adds one entry per base row after
        /// construction.
        /// </summary>
        public Dictionary<TagEnum, int> DataDeltasDic;//属性增量
        /// <summary>
        /// Lists only the attribute types present on this node; EquipmentConfig adds them.
        /// </summary>
        public List<TagEnum> dataType;
        public List<TagEnum> costMaterials;
        public List<int> costMaterialAmounts;
        public TagEnum rescorceKey;
        public int resourceAmount;
        public TagEnum limitTechnology;
        public int gemAmount;
        public TagEnum buildCostKey;
        public int buildCostAmount;

        public double time;
        public List<ForgeItem> m_forgeItemList = new List<ForgeItem>();

        public EquipmentDataDeltas(BXmlNode current)
        {
            level = Util.XmlInt(current, "level", 0);
            name = Util.XmlString(current, "name", string.Empty);
            DataDeltasDic = new Dictionary<TagEnum, int>();
            costMaterials = new List<TagEnum>();
            dataType = new List<TagEnum>();
            costMaterialAmounts = new List<int>();
            rescorceKey = Util.XmlTagEnum(current, "resourceKey", TagEnum.NULL);
            resourceAmount = Util.XmlInt(current, "resourceAmount", 0);
            limitTechnology = Util.XmlTagEnum(current, "limitTechnology", TagEnum.NULL);
            gemAmount = Util.XmlInt(current, "gemAmount", 0);
            rescorceKey = Util.XmlTagEnum(current, "resourceKey", TagEnum.NULL);
            resourceAmount = Util.XmlInt(current, "resourceAmount", 0);
            // The build cost key is fixed to builders; only the amount comes from XML.
            buildCostKey = TagEnum.BUILDERS;
            buildCostAmount = Util.XmlInt(current, "buildCostAmount", 0);
            time = Util.XmlDouble(current, "time", 0);
          

            // Both attributes are comma-separated. A missing attribute splits into a single empty
            // string and yields an empty list.
            string[] costMaterialsStr = Util.XmlString(current, "costMaterials", string.Empty).Split(',');
            string[] costMaterialAmountsStr = Util.XmlString(current, "costMaterialAmounts", string.Empty).Split(',');
             
            foreach (string materialName in costMaterialsStr)
            {
                // Parsing stops at the first empty entry, so "a,,b" keeps only "a". A name that is
                // not a TagEnum value makes Enum.Parse throw.
                if (materialName == string.Empty)
                {
                    break;
                }
                this.costMaterials.Add((TagEnum)System.Enum.Parse(typeof(TagEnum),materialName));
            }
            foreach (string amountText in costMaterialAmountsStr)
            {
                if (amountText == string.Empty)
                {
                    break;
                }
                this.costMaterialAmounts.Add(int.Parse(amountText));
            }

            // The required technology, if any, becomes the first forge item, with amount 1.
            if (limitTechnology != TagEnum.NULL)
            {
                ForgeItem temp = new ForgeItem();
                temp.type = TagEnum.technology;
                temp.tag = limitTechnology;
                temp.level = 0;
                temp.amount = 1;
                m_forgeItemList.Add(temp);
            }
            for (int i = 0; i < this.costMaterials.Count; i++)
            {
                ForgeItem temp = new ForgeItem();
                temp.type = TagEnum.bagMaterial;
                temp.level = 0;
                temp.tag = this.costMaterials[i];
                // Amounts are paired with materials by position, so there must be at least as many
                // amounts as materials or the index throws.
                temp.amount = this.costMaterialAmounts[i];
                m_forgeItemList.Add(temp);
            }
        }
    }
}
