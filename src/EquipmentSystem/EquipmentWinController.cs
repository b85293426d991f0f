/*
 * Drives the equipment window's three tabs (technology, make, upgrade): tab clicks and external
 * calls go through ShowView, which restyles the tab strip with SetTab and then starts the matching
 * sub-view. Init stores the equipment and close callback, and clears the current tab so the
 * requested one is always rebuilt. Only the first Init registers the static instance, loads
 * equipment data and localizes the tab labels. Awake wires the buttons and subscribes to manager
 * data events that refresh the in-progress arrow indicators, and both close paths hide the window
 * and then run the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EquipmentSystem
{
    public class EquipmentWinController : MonoBehaviour
    {
        public GameObject m_forgingArtButton;
        public GameObject m_makeButton;
        public GameObject m_forgingButton;
        public GameObject m_forgingArtHight;
        public GameObject m_makegArtHight;
        public GameObject m_forgingHight;
        public GameObject m_forginAnimation;
        public GameObject m_makeAnimation;
        public GameObject m_upgradeAnimation;
        public UILabel m_forgingArtLab;
        public UILabel m_makegArtLab;
        public UILabel m_forgingLab;
        public GameObject m_forgingArtGameObject;
        public GameObject m_makeGameObject;
        public GameObject m_forgingGameObject;
        public GameObject m_treeView;
        public GameObject m_listView;
        public GameObject m_closeButton;
        public EquipmentTechnologyView m_technologyView;
        public EquipmentMakeView m_makeView;
        public EquipmentUnitView m_unitView;
        public EquipmentUpgradeView m_ugradeView;
        public GameObject m_bag_card;
        /// <summary>
        /// Tab currently shown; ShowView returns early when asked for this same tab, which is why
        /// Init resets it to none.
        /// </summary>
        private TabType m_tabType;
        private Equipment m_cf;
        /// <summary>
        /// Becomes true on the first Init; later Inits skip the instance registration, the data
        /// load and the label setup.
        /// </summary>
        public bool m_init;
        private Action m_callBack;
        /// <summary>
        /// Captured in Awake from the make tab label's starting color, so every inactive label uses
        /// that color while the active one uses the fixed color below.
        /// </summary>
        private Color32 tabLabelUnEnableColor;
        private Color32 tabLabelEnableColor = new Color32(150, 76, 26, 211);

        /// <summary>
        /// Assigned only by the first Init, not by Awake, so GetInstance returns null until then;
        /// other components reach the sub-views through it.
        /// </summary>
        public static EquipmentWinController instance = null;

        public static EquipmentWinController GetInstance()
        {
            return instance;
        }

        private void Awake()
        {
            UIEventListener.Get(m_forgingArtButton).onClick = OnForgingArtClick;
            UIEventListener.Get(m_makeButton).onClick = OnMakeClick;
            UIEventListener.Get(m_forgingButton).onClick = OnForgingClick;
            UIEventListener.Get(m_closeButton).onClick = OnCloseClick;
            EquipmentManger.GetInstance.UpdateChangeTechnologyDataEvent += OnTechnologyDataChanged;
            EquipmentManger.GetInstance.UpdateChangeSingleDataEvent += OnSingleDataChanged;
            // Read before any SetTab call recolors the label, so it still holds the label's
            // initial color.
            tabLabelUnEnableColor = m_makegArtLab.color;
        }

        private void OnEnable()
        {
            // Registers with the window manager together with OnCloseAction; OnDisable removes the
            // entry again.
            WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, OnCloseAction);
        }

        private void OnDisable()
        {
            WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
        }

        public void Init(TabType type, Equipment cf, Action callBack)
        {
            // Shown here; it is hidden at the end of the first-time branch below and by
            // ShowForgingArtView when the technology tab opens.
            WinMgr.GetInstance().ShowSavingAnimation(0f, 0f, null);
            m_callBack = callBack;
            m_cf = cf;
            // Without this reset, reopening on the tab shown last time would hit the early return
            // in ShowView and skip rebuilding that view.
            m_tabType = TabType.none;
            if (!m_init)
            {
                if (instance == null)
                {
                    instance = this;
                }
                EquipmentManger.GetInstance.LoadEuqipments();
                m_init = true;
                // ShowView colors the labels before InitTab fills in their localized text.
                ShowView(type, TreeType.List);
                InitTab();
                WinMgr.GetInstance().HideSavingAnimation();
            }
            else
            {
                ShowView(type, TreeType.List);
            }
        }

        /// <summary>
        /// Runs the same stored callback that both close paths invoke.
        /// </summary>
        public void StartShowView()
        {
            if (m_callBack != null)
            {
                m_callBack();
            }
        }

        /// <summary>
        /// For example, clicking Make while already on Tab_Make does nothing; any other tab shows
        /// the saving animation, restyles the tabs and then dispatches. The tree argument only
        /// affects the technology tab.
        /// </summary>
        public void ShowView(TabType type, TreeType tree = TreeType.List)
        {
            if (m_tabType == type)
            {
                return;
            }
            WinMgr.GetInstance().ShowSavingAnimation(0f, 0f, null);
            SetTab(type);
            m_tabType = type;
            switch (type)
            {
                case TabType.Tab_Technology:
                    ShowForgingArtView(tree);
                    break;
                case TabType.Tab_Make:
                    ShowMakeView();
                    break;
                case TabType.Tab_Upgrade:
                    // The upgrade tab always opens with no selected equipment, while
                    // ShowSelectUpgardeView passes the equipment given to Init.
                    ShowForgingView();
                    break;
            }
        }

        public void ShowForgingArtView(TreeType type)
        {
            m_technologyView.Init(type);
            WinMgr.GetInstance().HideSavingAnimation();
        }

        public void ShowMakeView()
        {
            m_makeView.Init();
        }

        private void ShowSelectUpgardeView()
        {
            m_ugradeView.Init();
            // Set after Init, so the upgrade view's Init runs before it has a selection.
            m_ugradeView.m_selectEquipment = m_cf;
        }

        private void ShowForgingView()
        {
            m_ugradeView.Init();
            m_ugradeView.m_selectEquipment = null;
        }

        private void InitTab()
        {
            m_forgingArtLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_craft");
            m_makegArtLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_forge");
            m_forgingLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_upgrade");
        }

        /// <summary>
        /// For each tab, its label color, highlight and content root follow whether it is the
        /// chosen tab, so exactly one of each is active. SetAnimation must come last because it
        /// reads the highlight states set here.
        /// </summary>
        private void SetTab(TabType type)
        {
            m_forgingArtLab.color = type == TabType.Tab_Technology ? tabLabelEnableColor : tabLabelUnEnableColor;
            m_makegArtLab.color = type == TabType.Tab_Make ? tabLabelEnableColor : tabLabelUnEnableColor;
            m_forgingLab.color = type == TabType.Tab_Upgrade ? tabLabelEnableColor : tabLabelUnEnableColor;
            m_forgingArtHight.SetActive(type == TabType.Tab_Technology);
            m_makegArtHight.SetActive(type == TabType.Tab_Make);
            m_forgingHight.SetActive(type == TabType.Tab_Upgrade);
            m_forgingArtGameObject.SetActive(type == TabType.Tab_Technology);
            m_makeGameObject.SetActive(type == TabType.Tab_Make);
            m_forgingGameObject.SetActive(type == TabType.Tab_Upgrade);
            SetCloseButtonActive(true);
            SetAnimation();
        }

        /// <summary>
        /// Turns on every highlight and content root together, unlike SetTab, which leaves only one
        /// of each on.
        /// </summary>
        private void ShowAllView()
        {
            m_forgingArtHight.SetActive(true);
            m_makegArtHight.SetActive(true);
            m_forgingHight.SetActive(true);
            m_forgingArtGameObject.SetActive(true);
            m_makeGameObject.SetActive(true);
            m_forgingGameObject.SetActive(true);
        }

        private void SetAnimation()
        {
            // An arrow shows only when that tab's activity is in progress and the tab is not
            // highlighted; e.g. technology being studied while the Make tab is open turns on the
            // technology arrow.
            m_forginAnimation.SetActive(TechnologyConfig.HasTechnologyStudying() && !m_forgingArtHight.activeSelf);
            m_makeAnimation.SetActive(EquipmentConfig.EquipmentIsStudying() && !m_makegArtHight.activeSelf);
            m_upgradeAnimation.SetActive(EquipmentManger.GetInstance.EquipmentIsUpgraing() && !m_forgingHight.activeSelf);
            // Each indicator needs a child named "ArrowSprite" that has an Animation component.
            Animation forgingArrow = m_forginAnimation.transform.FindChild("ArrowSprite").GetComponent<Animation>();
            Animation makeArrow = m_makeAnimation.transform.FindChild("ArrowSprite").GetComponent<Animation>();
            Animation upgradeArrow = m_upgradeAnimation.transform.FindChild("ArrowSprite").GetComponent<Animation>();
            // Every arrow is stopped first, and only those whose indicator is active are played
            // again.
            forgingArrow.Stop();
            makeArrow.Stop();
            upgradeArrow.Stop();
            if (m_forginAnimation.activeSelf)
            {
                forgingArrow.Play();
            }
            if (m_makeAnimation.activeSelf)
            {
                makeArrow.Play();
            }
            if (m_upgradeAnimation.activeSelf)
            {
                upgradeArrow.Play();
            }
        }

        /// <summary>
        /// Opens the technology tab in tree mode and then focuses it on the given technology. If
        /// that tab is already open, ShowView returns early, but the focusing calls below still
        /// run.
        /// </summary>
        public void ShowTechnology(TechnologyConfig tech)
        {
            ShowView(TabType.Tab_Technology, TreeType.Tree);
            m_technologyView.ShowForgingArtView(TreeType.Tree, tech.tag, true);
            m_technologyView.SetOptionsShow(tech.tag);
            m_technologyView.SetTalnentShow(tech);
            // The returned list is sorted in place with TechnologyCompare before it is handed to
            // the view.
            List<TechnologyConfig> technologies = TechnologyConfig.GetForifyData(tech.tag);
            technologies.Sort(new TechnologyCompare());
            m_technologyView.GetTargetTechnology(tech.tag, technologies, tech);
        }

        public void SetCloseButtonActive(bool isActive)
        {
            m_closeButton.SetActive(isActive);
        }

        /// <summary>
        /// The equipment passed to the most recent Init.
        /// </summary>
        public Equipment DisPlayEquipment
        {
            get { return m_cf; }
        }

        private void OnDestroy()
        {
            // Calls the manager's OnDestroy only when a manager instance exists.
            if (EquipmentManger.GetInstance != null)
            {
                EquipmentManger.GetInstance.OnDestroy();
            }
        }

        private void OnForgingArtClick(GameObject go)
        {
            ShowView(TabType.Tab_Technology, TreeType.List);
        }

        private void OnMakeClick(GameObject go)
        {
            ShowView(TabType.Tab_Make, TreeType.List);
        }

        private void OnForgingClick(GameObject go)
        {
            ShowView(TabType.Tab_Upgrade, TreeType.List);
        }

        /// <summary>
        /// Does the same as OnCloseAction, for the on-screen close button.
        /// </summary>
        private void OnCloseClick(GameObject go)
        {
            WinMgr.GetInstance().HideEqumentWin();
            if (m_callBack != null)
            {
                m_callBack();
            }
        }

        /// <summary>
        /// Both manager events ignore their arguments and only recompute the arrow indicators.
        /// </summary>
        private void OnTechnologyDataChanged(TagEnum tag)
        {
            SetAnimation();
        }

        private void OnSingleDataChanged(BagState state, Equipment cf)
        {
            SetAnimation();
        }

        private void OnCloseAction()
        {
            WinMgr.GetInstance().HideEqumentWin();
            if (m_callBack != null)
            {
                m_callBack();
            }
        }
    }
}
