/*
 * Drives one slot in an owned-equipment grid. SetOnEnable takes an Equipment instance, shows its
 * icon, level, level-tint and equipped-state label, and looks up its static EquipmentConfig. A
 * click hands the instance to EquipmentUpgradeView. Update shows the upgrade window each frame
 * while that instance is being researched.
 */
using UnityEngine;

namespace EquipmentSystem
{
	public class EquipmentCell : MonoBehaviour
	{
		public TagEnum m_type;
        public UILabel m_name;
        public GameObject m_select;
        private EquipmentConfig m_cf;
        private Equipment m_equipemnt;
        public UISprite m_icon;
        public UISprite m_levelBG;
        public UISprite m_bg;
        public UISprite m_coner;
        public UILabel m_level;
        public GameObject m_equipState;
        public UILabel m_stateLab;
        public GameObject m_upgradeWin;
        private UISprite m_parent;
      
        void Awake()//初始化
        {
            // The cell's own sprite is cached once here and used later to size the icon.
            this.m_parent = this.transform.GetComponent<UISprite>();
            UIEventListener.Get(this.gameObject).onClick = delegate(GameObject go)
            {
                // Sends the Equipment instance rather than the config, so an emptied cell sends
                // null.
                EquipmentUpgradeView.GetInstance().SetAttribute(m_equipemnt);
            };
        }
        public void SetOnEnable(Equipment cf)
        {
            // A null instance blanks the cell, hides the level background and drops the held
            // instance, so clicks and Update then see null.
            if (cf == null)
            {
                m_type = TagEnum.NULL;
                this.m_name.text =string.Empty;
                this.m_select.SetActive(false);
                this.m_icon.enabled = false;
                this.m_coner.enabled = false;
                this.m_bg.enabled = false;
                this.m_equipState.SetActive(false);
                this.m_level.text = string.Empty;
                m_equipemnt = null;
                m_levelBG.gameObject.SetActive(false);
            }
            else
            {
                m_levelBG.gameObject.SetActive(true);
                m_equipemnt = cf;
                // The config is found by matching a config's id against this instance's tag.
                // EquipmentConfig.m_list must already be loaded and hold such a config, or the
                // next line dereferences null.
                m_cf = EquipmentConfig.GetSingleEquipment(cf.tag);
                m_type = m_cf.tag;
                this.m_select.SetActive(false);
                m_icon.SetUISpriteNameUsingXmlId(cf.IconName());
                m_bg.SetUISpriteNameUsingXmlId(cf.EquipmentBackground());
                m_coner.SetUISpriteNameUsingXmlId(cf.EquipmentCornerMark());
                this.m_coner.enabled = cf.EquipmentCornerMark() != string.Empty;
                this.m_bg.enabled = cf.EquipmentBackground() != string.Empty;
                this.m_icon.enabled = cf.IconName() != string.Empty;
                this.m_level.text = m_equipemnt.level.ToString();
                // IsEquip returns a label string: an empty string hides the state badge, and any
                // other text is shown in it.
                this.m_equipState.SetActive(m_equipemnt.IsEquip()!=string.Empty);
                m_stateLab.text = m_equipemnt.IsEquip();
                m_icon.SetBasedWidthHeightSize(m_parent);
                // The level background is tinted with the colour the instance reports, so the tint
                // follows the instance and not the config.
                m_levelBG.color = cf.GetRGB();
           
            }
        }
        public void ClickSelcetBox(string name)
        {
            // Highlights only the cell whose GameObject name matches the clicked name.
            this.m_select.SetActive(this.gameObject.name == name);
        }

        void Update()
        {
            m_upgradeWin.SetActive((m_equipemnt!=null) && (m_equipemnt.nowState==ResearchState.Studying));
        }
	}
}
