/*
 * Defines the evolution stage read from an evolution XML node, and a plain hero data record.
 * EquipmentConfig keeps the stages in file order and picks one by minLevel or by advanced value.
 * The name, description and story getters resolve stored numeric ids through LocMgr.
 */
namespace EquipmentSystem
{
    public class EvolutionData
    {
        /// <summary>
        /// The stage number that GetStep returns and GetEvolution matches on.
        /// </summary>
        public int advanced;
        int nameID;
        public TagEnum icon;
        public int priority;
        /// <summary>
        /// The lowest level at which this stage counts as reached in GetStep.
        /// </summary>
        public int minLevel;
        public TagEnum soldierID;
        public float soldieValue;
        public TagEnum heroID;
        public TagEnum passiveSkillTag;
        int descriptionID, storyTextID;
        //=========================================
        #region Load
        public EvolutionData(BXmlNode node)
        {
            advanced = Util.XmlInt(node, "advanced", 0);
            priority = Util.XmlInt(node, "priority", 0);
            minLevel = Util.XmlInt(node, "minLevel", 0);
            icon = Util.XmlTagEnum(node, "icon", TagEnum.NULL);
            // Missing text ids default to 0, and that 0 is passed to LocMgr unchanged.
            nameID = Util.XmlInt(node, "nameID", 0);
            soldierID = Util.XmlTagEnum(node, "soldierID", TagEnum.NULL);
            soldieValue = Util.XmlFloat(node, "soldieValue", 0);
            heroID = Util.XmlTagEnum(node, "heroID", TagEnum.NULL);
            passiveSkillTag = Util.XmlTagEnum(node, "passiveSkillTag", TagEnum.NULL);
            descriptionID = Util.XmlInt(node, "descriptionID", 0);
            storyTextID = Util.XmlInt(node, "storyTextID", 0);
        }
        public string GetName()
        {
            // The name is looked up on every call and not cached.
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
        #endregion
    }
    public class HeroData
    {
        public TagEnum type;
        public string name;
        public int value;
        public string icon;
        public int nameID;
    }
}
