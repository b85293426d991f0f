/*
 * Drives one selectable slot that shows an EquipmentConfig's forge name, icon, background, corner
 * mark and lock badge. SetOnEnable fills or clears the slot. A click hands the held config to
 * EquipmentMakeView. ClickSelcetBox moves the highlight, and Update re-checks the research state
 * every frame to show or hide the upgrade window.
 */
using UnityEngine;

namespace EquipmentSystem
{
    public class EquipmentBox : MonoBehaviour
	{
		public TagEnum m_type;
        public UILabel m_name;
        public GameObject m_lock;
        public GameObject m_select;
        private EquipmentConfig m_cf;
        public UISprite m_icon;
        public UISprite m_bg;
        public UISprite m_coner;
        public GameObject m_upgradeWin;
        private UISprite m_parent;

        void Awake()//初始化
        {
            // The slot's own sprite is cached once so SetOnEnable can size the icon against it.
            this.m_parent = this.transform.GetComponent<UISprite>();
            UIEventListener.Get(this.gameObject).onClick = delegate(GameObject go)
            {
                // Passes the config held at click time, which is null if the slot was emptied.
                EquipmentMakeView.GetInstance().SetAttribute(m_cf);
            };
        }
        public void SetOnEnable(EquipmentConfig cf)
        {
            // A null config empties the slot by clearing the name and hiding every sprite and
            // badge.
            if (cf == null)
            {
                this.m_cf = cf;
                this.m_type = TagEnum.NULL;
                this.m_name.text =string.Empty;
                this.m_lock.SetActive(false);
                this.m_select.SetActive(false);
                this.m_icon.enabled = false;
                this.m_coner.enabled = false;
                this.m_bg.enabled = false;
            }
            else
            {
                this.m_cf = cf;
                m_type = cf.tag;
                this.m_name.text = cf.forgeDesData.GetName();
                TagEnum tagEnum = cf.forgeDesData.technologyId;
                this.m_lock.SetActive(cf.forgeDesData.isLock);
                this.m_select.SetActive(false);
                this.m_icon.enabled =true;
                m_icon.SetUISpriteNameUsingXmlId(cf.forgeDesData.GetIcon());
                m_bg.SetUISpriteNameUsingXmlId(cf.forgeDesData.GetBgIcon());
                m_coner.SetUISpriteNameUsingXmlId(cf.forgeDesData.GetConerIcon());
                // Each sprite shows only when its icon name is non-empty, so a missing background
                // or corner stays hidden.
                m_coner.enabled = cf.forgeDesData.GetConerIcon() != string.Empty;
                m_bg.enabled = cf.forgeDesData.GetBgIcon() != string.Empty;
                m_icon.enabled = cf.forgeDesData.GetIcon()!=string.Empty;
                m_icon.SetBasedWidthHeightSize(m_parent);
            }
        }
        public void ClickSelcetBox(string name)
        {
            // Only the slot whose GameObject name equals the given name stays highlighted, so
            // sending the clicked name to every slot leaves one selection when names are unique.
            this.m_select.SetActive(this.gameObject.name == name);
        }

        void Update()
        {
           m_upgradeWin.SetActive((m_cf!=null) && (m_cf.nowState==ResearchState.Studying));
        }
	}
}
