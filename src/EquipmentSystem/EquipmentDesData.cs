/*
 * Holds per-equipment display data read from XML and answers step-dependent queries by delegating
 * to the owning EquipmentConfig. The text getters take the evolution entry for a step from the
 * parent's GetEvolution. The image getters then use that entry's icon tag as a key into the global
 * equipment image configuration. The priority, hero and passive skill getters search the parent's
 * evolution list by its advanced value. Each of these lookups that finds nothing logs an error and
 * returns a fallback value instead of throwing.
 */
using UnityEngine;

namespace EquipmentSystem
{
    public class EquipmentDesData
    {
        private string name; //技术名字
        private int nameID;
        public int gemAmount;
        public double time; //升级时间
        public string icon; //图标
        public TagEnum soldierID;
        public float soldieValue; //对应兵种数值加成
        public TagEnum heroID;
        public TagEnum passiveSkillTag;
        private string description; //描述
        private int descriptionID;
        private string advantageText;
        private int advantageTextID;
        private string disAdvantageText;
        private int disAdvantageTextID;
        private string targetText;
        private int targetTextID;

        /// <summary>
        /// Equals the number of level deltas in the owning config, so a config with five delta
        /// entries gives a maxLevel of 5.
        /// </summary>
        public int maxLevel;
        /// <summary>
        /// The getters below read only through this reference, so it must be set before any of them
        /// is called.
        /// </summary>
        public EquipmentConfig parent;

        /// <summary>
        /// This constructor sets parent from the owning config, so the step-based getters can use it.
        /// </summary>
        public EquipmentDesData(BXmlNode node, EquipmentConfig cf)
        {
            name = Util.XmlString(node, "name");
            time = Util.XmlDouble(node, "time");
            icon = Util.XmlString(node, "icon");
            gemAmount = Util.XmlInt(node, "gemAmount");
            nameID = Util.XmlInt(node, "nameID");
            soldierID = Util.XmlTagEnum(node, "soldierID");
            soldieValue = Util.XmlFloat(node, "soldieValue");
            heroID = Util.XmlTagEnum(node, "heroID");
            passiveSkillTag = Util.XmlTagEnum(node, "passiveSkillTag");
            description = Util.XmlString(node, "description");
            descriptionID = Util.XmlInt(node, "descriptionID");
            advantageText = Util.XmlString(node, "advantageText");
            advantageTextID = Util.XmlInt(node, "advantageTextID");
            disAdvantageText = Util.XmlString(node, "disAdvantageText");
            disAdvantageTextID = Util.XmlInt(node, "disAdvantageTextID");
            targetText = Util.XmlString(node, "targetText");
            parent = cf;
            // cf is dereferenced here, so a null config throws NullReferenceException in either
            // constructor.
            maxLevel = cf.m_equipmentDataDeltasList.Count;
        }

        /// <summary>
        /// Builds an entry without XML: only parent and maxLevel are set, and every XML-backed
        /// field keeps its type default (null strings, zero numbers).
        /// </summary>
        public EquipmentDesData(EquipmentConfig cf)
        {
            parent = cf;
            maxLevel = cf.m_equipmentDataDeltasList.Count;
        }

        public string GetStory(int step)
        {
            // The story, description and name all come from the evolution entry for the step, not
            // from the XML fields of this object.
            var data = parent.GetEvolution(step);
            return data.GetStory();
        }

        public string GetDescription(int step)
        {
            var data = parent.GetEvolution(step);
            return data.GetDescription();
        }

        public string GetName(int step)
        {
            var data = parent.GetEvolution(step);
            return data.GetName();
        }

        public string GetConerIcon(int step)
        {
            var data = parent.GetEvolution(step);
            // Exists and then Find each scan the image list. The entry whose id matches the
            // evolution entry's icon tag supplies the corner icon name, and a missing match
            // returns an empty string.
            if (!Main.gameConfig.equipmentImageConfig.Exists(x => x.id == data.icon))
            {
                Debug.LogError("conerIcon not exist !!!");
                return string.Empty;
            }
            return Main.gameConfig.equipmentImageConfig.Find(x => x.id == data.icon).conerIcon;
        }

        public string GetIcon(int step)
        {
            // Same lookup as GetConerIcon, returning the main icon name.
            var data = parent.GetEvolution(step);
            if (!Main.gameConfig.equipmentImageConfig.Exists(x => x.id == data.icon))
            {
                Debug.LogError("icon not exist !!!");
                return string.Empty;
            }
            return Main.gameConfig.equipmentImageConfig.Find(x => x.id == data.icon).icon;
        }

        public string GetBgIcon(int step)
        {
            // Same lookup again, returning the background image name.
            var data = parent.GetEvolution(step);
            if (!Main.gameConfig.equipmentImageConfig.Exists(x => x.id == data.icon))
            {
                Debug.LogError("bg not exist !!!");
                return string.Empty;
            }
            return Main.gameConfig.equipmentImageConfig.Find(x => x.id == data.icon).bg;
        }

        public Color GetRGB(int step)
        {
            var data = parent.GetEvolution(step);
            if (!Main.gameConfig.equipmentImageConfig.Exists(x => x.id == data.icon))
            {
                Debug.LogError("color not exist !!!");
                // default(Color) is all zero, i.e. transparent black.
                return default(Color);
            }
            return Main.gameConfig.equipmentImageConfig.Find(x => x.id == data.icon).color;
        }

        public int Priority(int step)
        {
            // Evolution entries are matched by their advanced value equalling the step. A missing
            // step returns -1, which sorts below any non-negative priority.
            if (!parent.m_evolutionDataList.Exists(x => x.advanced == step))
            {
                Debug.LogError("step is not exist !!!!" + step);
                return -1;
            }
            return parent.m_evolutionDataList.Find(x => x.advanced == step).priority;
        }

        public TagEnum GetHeroID(int step)
        {
            if (!parent.m_evolutionDataList.Exists(x => x.advanced == step))
            {
                Debug.LogError("step is not exist !!!!" + step);
                // TagEnum.NULL is the missing-step result here and in PassiveSkillTag.
                return TagEnum.NULL;
            }
            return parent.m_evolutionDataList.Find(x => x.advanced == step).heroID;
        }

        public TagEnum PassiveSkillTag(int step)
        {
            if (!parent.m_evolutionDataList.Exists(x => x.advanced == step))
            {
                Debug.LogError("step is not exist !!!!" + step);
                return TagEnum.NULL;
            }
            return parent.m_evolutionDataList.Find(x => x.advanced == step).passiveSkillTag;
        }
    }
}
