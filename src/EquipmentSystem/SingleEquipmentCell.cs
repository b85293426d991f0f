/*
 * Drives one cell in the equipment research list: it shows an option's research progress and lets
 * the player finish or cancel the research running under that option. SetOnEnable binds the cell
 * to an option and caches the technology currently being studied under it. m_isValid is set from
 * that cached technology and controls whether the upgrade and finish panels are shown. Each frame,
 * Update calls UpdateData and then UpdateUI, so state changes and time-outs show up in the labels
 * within the same frame. The finish and cancel buttons hand the cached technology to
 * EquipmentManger and clear m_isValid.
 */
using System.Collections.Generic;
using EquipmentSystem;
using UnityEngine;

namespace EquipmentSystem
{
    public class SingleEquipmentCell : MonoBehaviour
    {
        public GameObject m_upgradeWin;
        public GameObject m_finishWin;
        public GameObject m_finishButton;
        public UILabel m_finishLab;

        public GameObject m_cancelButton;

        public UILabel m_name;
        public UILabel m_lab;
        public UILabel m_time;
        public EquipmentType m_type;

        /// <summary>
        /// True while m_tech is still in the Studying state; UpdateData, the finish callback and
        /// the cancel confirmation set it back to false.
        /// </summary>
        bool m_isValid;

        private TechnologyConfig m_tech;
        private TagEnum m_tag;

        public GameObject m_select;
        public UISprite m_icon;

        public List<UISprite> m_sprites;

        public UILabel m_techName;
        public UISlider m_slider;
        public UILabel m_progressLab;
        Animation m_animation;
        /// <summary>
        /// Clicking the cell opens the forging view for m_tag, so SetOnEnable must have run first
        /// or the click uses the default tag.
        /// </summary>
        void Awake()
        {
            UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
            {
                EquipmentWinController.GetInstance().m_technologyView.ShowForgingArtView(TreeType.Tree, m_tag, true);
                EquipmentWinController.GetInstance().m_technologyView.SetOptionsShow(m_tag);
            };

            UIEventListener.Get(m_finishButton).onClick = QuickFinishMission;
            UIEventListener.Get(m_cancelButton).onClick = QuickCancelMission;
        }
        public void SetOnEnable(EquipmentOptionsConfig options)
        {
            m_tag = options.id;
            
            m_name.text = options.GetName();
            m_icon.SetUISpriteNameUsingXmlId(options.icon);
            m_icon.SetOriginalSize();
            WinMgr.MakePixelPerfectTimesPercent(m_icon, 3);

            // Both lookups search the same static list for a technology under this tag that is in
            // the Studying state, so m_tech is null exactly when m_isValid is false.
            m_isValid = TechnologyConfig.TechnologyIsStudying(m_tag);
            m_tech = TechnologyConfig.GetStudyingForifyData(m_tag);

            SetSelect(false);
            m_lab.text = options.GetDescription();
            foreach (var sprite in m_sprites)
            {
                sprite.color = options.Colors;
            }
            SetRefreshUI();
            UpdateProgress();
        }

        /// <summary>
        /// Counts technologies under this tag that reached completion, e.g. 3 of 8 gives "3/8" and
        /// a slider value of 0.375.
        /// </summary>
        void UpdateProgress()
        {
            int num = TechnologyConfig.GetForifyData(m_tag).FindAll(x => x.currentState == StatusType.Reach).Count;
            int count = TechnologyConfig.GetForifyData(m_tag).Count;
            m_progressLab.text = num + "/"+ count;
            m_slider.value = num*1.0f / count;
        }

        void ResertAnchor()
        {
            Util.CancelUIAnchor(gameObject);
        }

        public void SetSelect(bool isShow)
        {
            m_select.SetActive(isShow);
        }

        void QuickFinishMission(GameObject go)
        {
            DBG.AddEventHistory("research_win_finish");
            EquipmentManger.GetInstance.AccelerateTechnologyMission(m_tech, () =>
            {
                m_isValid = false;
                UpdateProgress();
            });
        }

        void QuickCancelMission(GameObject go)
        {
            string type = "return_all";
            // A remaining time of 60 or less switches the message to the half-refund text, using
            // the same threshold as CancelResourceCost.
            if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_tech) <= 60)
            {
                type = "return_half";
            }

            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("cancel_technology");
            string content = Main.GetInstance().miscMessagesMgr.GetWithLoc(type);
            // The refund and the end of study only happen when the player confirms the popup.
            WinMgr.GetInstance().ShowYesNoPopup(title, content, delegate()
            {
                CancelResourceCost();
                EquipmentManger.GetInstance.EndTechnologyStudying(m_tech);
                m_isValid = false;
            });
            
        }

        /// <summary>
        /// Refunds only the first entry of the technology's cost lists, so m_tech needs at least
        /// one resource. Integer division rounds the half refund down, e.g. 75 becomes 37.
        /// </summary>
        void CancelResourceCost()
        {
            int rate = 1;
            //判断返还 是返回50% 还是100%
            if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_tech) <= 60)
            {
                rate = 2;
            }

            TagEnum tagEnum = m_tech.resouceKeys[0];
            int count = m_tech.resourceCounts[0];

            Main.GetInstance().pm.SimAdd(tagEnum, count / rate);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(tagEnum, count / rate, BgAnalysis.ChangeReason.CANCEL);
        }

        // Update is called once per frame
        void Update()
        {
            UpdateData();
            UpdateUI();
        }

        void UpdateUI()
        {
            if (m_isValid)
            {
                // Gem price to finish now is derived from the remaining research time, and it is
                // wrapped in error markup when the player holds fewer gems than that.
                int gemCount = BuyoutCalculator.ConvertTimeToGems(EquipmentManger.GetInstance.GetResearchTimeLeft(m_tech), true);
                int curGemCount = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
                string curGemCountMarked = gemCount > curGemCount ? UIMarkup.errorColor + gemCount + UIMarkup.endMarkup : gemCount.ToString();
                m_finishLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_now"), 
                    curGemCountMarked, UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                m_techName.text = m_tech.GetName();

                // A price of zero or less replaces the label with the free-finish text.
                if (gemCount <= 0)
                {
                    m_finishLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
                }else
                {
                     m_finishLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_now"), 
                         curGemCountMarked, UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                }
            }
            SetRefreshUI();

        }


        void SetRefreshUI()
        {
            m_upgradeWin.SetActive(m_isValid);
            m_finishWin.SetActive(m_isValid);
        }

        /// <summary>
        /// State is checked before the timer, so a technology that left Studying elsewhere stops
        /// being tracked on this frame. When the time runs out, the manager marks it reached and
        /// the progress bar is recounted.
        /// </summary>
        void UpdateData()
        {
            if (m_isValid)
            {
                m_isValid = m_tech.currentState == StatusType.Studying;

                if (EquipmentManger.GetInstance.GetResearchTimeLeft(m_tech) <= 0)
                {
                    EquipmentManger.GetInstance.UpdateTechnologyReach(m_tech);
                    UpdateProgress();
                }
                m_time.text = "剩余" + UIMarkup.GetTimeString(EquipmentManger.GetInstance.GetResearchTimeLeft(m_tech));

            }
        }
    }
}
