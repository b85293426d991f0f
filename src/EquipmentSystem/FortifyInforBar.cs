/*
 * Shows one technology as a row with its icon, name, option-colored flags, a completed or locked
 * state, and a research timer. Init sets the fixed visuals and then calls UpdateTechnology for the
 * state-dependent ones. While the technology is being studied, Update refreshes data and then UI
 * each frame: it counts down, asks the manager to complete the research when time runs out, and
 * writes the gem cost to finish into the window controller's technology view. Clicking the icon
 * opens the upgrade window and the talent panel, so EquipmentWinController's instance must already
 * be set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EquipmentSystem
{
    public class FortifyInforBar : MonoBehaviour
    {
        public UILabel m_name;
        public UILabel m_alreadyLab;
        public TechnologyConfig m_tech;
        public GameObject m_already;
        public GameObject m_notAlready;
        public GameObject m_upgradeWin;
        public UILabel timeTip;
        public UILabel notOpen;
        public GameObject m_select;
        /// <summary>
        /// True only while m_tech is in the Studying state; it gates all per-frame work.
        /// </summary>
        private bool m_isValid;
        public UISprite m_icon;
        public UISprite m_bgIcon;
        public UISprite m_leftFlag;
        public UISprite m_rightFlag;
        public UISprite m_iconFlag;
        public UILabel m_iconLab;
        public GameObject m_lock;
        public List<UISprite> m_sprites;
        public List<UILabel> m_listLab;
        /// <summary>
        /// Base height applied to the icon by SetActivityBaseHeight.
        /// </summary>
        public int m_iconHeight;

        private void Awake()
        {
            UIEventListener.Get(m_icon.gameObject).onClick = OnIconClick;
        }

        public void Init(TechnologyConfig tech)
        {
            m_alreadyLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("technology_finish");
            m_tech = tech;
            m_name.text = m_tech.GetName();
            m_upgradeWin.SetActive(false);
            m_select.SetActive(false);
            // The options config for the technology's tag supplies the flag color and the icon
            // label text.
            EquipmentOptionsConfig options = EquipmentOptionsConfig.GetSingleOptions(tech.tag);
            Extensions.SetUISpriteNameUsingXmlId(m_icon, tech.icon, false);
            Extensions.SetActivityBaseHeight(m_icon, m_iconHeight);
            m_leftFlag.GetComponent<UISpriteStyle>().realColor = options.Colors;
            m_rightFlag.GetComponent<UISpriteStyle>().realColor = options.Colors;
            Extensions.SetUISpriteNameUsingXmlId(m_iconFlag, tech.type, false);
            Extensions.SetOriginalSize(m_iconFlag);
            Extensions.SetUISpriteNameUsingXmlId(m_bgIcon, tech.bgIcon, false);
            // Sizes the type flag to 80% of its pixel-perfect size after it is reset to its
            // original size.
            WinMgr.MakePixelPerfectTimesPercent(m_iconFlag, 0.8f);
            m_iconLab.text = options.GetName();
            UpdateTechnology(tech);
        }

        private void UpdateUI()
        {
            if (m_isValid)
            {
                // A zero or negative gem cost shows the free-finish text. The finish label is
                // shared on the technology view, so every studying row overwrites it each frame.
                int gems = BuyoutCalculator.ConvertTimeToGems(EquipmentManger.GetInstance.GetResearchTimeLeft(m_tech), true);
                string cost = string.Concat(UIMarkup.errorColor, gems, UIMarkup.endMarkup);
                string finishText = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_now"), cost, UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                if (gems <= 0)
                {
                    EquipmentWinController.GetInstance().m_technologyView.m_finishLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
                }
                else
                {
                    EquipmentWinController.GetInstance().m_technologyView.m_finishLab.text = finishText;
                }
            }
            else
            {
                // On the frame research ends, UpdateData has already set m_isValid to false, so
                // the timer is cleared and the upgrade panel hidden here.
                timeTip.text = string.Empty;
            }
            m_upgradeWin.SetActive(m_isValid);
        }

        private void Update()
        {
            // Data is updated first so the UI reflects this frame's state.
            UpdateData();
            UpdateUI();
        }

        private void UpdateData()
        {
            if (m_isValid)
            {
                if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_tech) <= 0d)
                {
                    // When no time is left, the manager's UpdateTechnologyReach runs and the row
                    // re-reads the technology's state.
                    EquipmentManger.GetInstance.UpdateTechnologyReach(m_tech);
                    UpdateTechnology(m_tech);
                }
                string remain = Main.GetInstance().miscMessagesMgr.GetWithLoc("technology_research_remain");
                timeTip.text = string.Concat(remain, " ", UIMarkup.GetTimeString(EquipmentManger.GetInstance.GetResearchTimeLeft(m_tech)));
                // Recomputed after the timer text is written, so the final frame still shows the
                // remaining time until UpdateUI clears it.
                m_isValid = m_tech.currentState == StatusType.Studying;
            }
        }

        public void SetSelect(TechnologyConfig tech)
        {
        }

        /// <summary>
        /// Ignores any config whose id differs from the displayed one, so it can be called on every
        /// row with any technology. m_tech must already be set, which Init does.
        /// </summary>
        public void UpdateTechnology(TechnologyConfig tech)
        {
            if (tech.id != m_tech.id)
            {
                return;
            }
            m_isValid = tech.currentState == StatusType.Studying;
            m_already.SetActive(tech.currentState == StatusType.Reach);
            m_notAlready.SetActive(tech.currentState != StatusType.Reach);
            string unlock = Main.GetInstance().miscMessagesMgr.GetWithLoc("technology_unlock");
            notOpen.text = tech.currentState == StatusType.Reach ? string.Empty : unlock;
            Extensions.SetUILableStatus(m_name, tech.currentState != StatusType.Reach);
            // The shared finish window stays visible while any technology under this tag is being
            // studied.
            EquipmentWinController.GetInstance().m_technologyView.m_finishWin.SetActive(TechnologyConfig.TechnologyIsStudying(tech.tag));
            m_lock.SetActive(tech.isLock());
            foreach (UISprite sprite in m_sprites)
            {
                Extensions.SetUISpriteStatus(sprite, !tech.isLock());
            }
            foreach (UILabel label in m_listLab)
            {
                Extensions.SetUILableStatus(label, !tech.isLock());
            }
            Extensions.SetUISpriteStatus(m_leftFlag, !tech.isLock());
            Extensions.SetUISpriteStatus(m_rightFlag, !tech.isLock());
            // Example: a locked technology that is not yet reached shows both the lock and the
            // select marker, and its sprites, labels and flags get a false status.
            m_select.SetActive(tech.isLock() && tech.currentState != StatusType.Reach);
        }

        private void OnIconClick(GameObject go)
        {
            // Opens the upgrade window for this row's technology and updates the technology view's
            // talent panel to match.
            WinMgr.GetInstance().ShowFortifyUpgradeWin(m_tech, true);
            EquipmentWinController.GetInstance().m_technologyView.SetTalnentShow(m_tech);
        }
    }
}
