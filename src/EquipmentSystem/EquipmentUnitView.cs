/*
 * Builds the equipment forge screen as a drag list of EquipmentConfig slots (through
 * BaseDragMove), together with a category picker and a forge card. Init and InitAwake both end by
 * calling ShowBoxView(TagEnum.all). ShowBoxView reloads boxes only when the tag differs from
 * m_noticeTag, then shows that category's title and sends its first EquipmentConfig to
 * SetAttribute. SetAttribute fills m_card and passes the equipment name to m_callBack. The
 * category buttons are created once from Main.gameConfig.equipmentOptionsConfig, and clicking one
 * routes its option id back into ShowBoxView.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using EquipmentSystem;


namespace EquipmentSystem
{
    public class EquipmentUnitView :BaseDragMove <EquipmentConfig >
    {
        public UISprite m_background;
        public GameObject m_boxPrefab;                      //EquipmentUpgradeCard预制件
        public UIGrid m_grid;                               //grid，防具栏
        public UIScrollView m_scrollview;                   //装备确认栏

        public GameObject m_finishWin;                      //装备制作完成面板
        public UILabel m_finishLab;                         //装备即将完成时间标签
        public GameObject m_finishButton;                   //立刻完成装备制作按钮

        public GameObject m_upgradeWin;
        public GameObject m_forgeButton;                    //制作装备按钮
        
        /// <summary>
        /// Starts as an empty array rather than null, so code reading it sees zero boxes before any
        /// are created.
        /// </summary>
        private GameObject[] m_boxAll = new GameObject[0]; //所有的装备盒创建列表 

        public GameObject m_selectBtn;                      //选择按钮  
        public UIScrollView m_selectScrollview;             //列表栏
        public UILabel m_title;                             //标题
        public EquipmentMakeCard m_card;                    //装备制作界面
        public GameObject m_selectPanel;                    //装备选择界面
        public GameObject m_setectButton;                   //选择界面按钮
        public UIGrid scrollGrid;                           //装备选择栏
        public GameObject closeButton;                      //关闭装备选择界面

        public System.Action<string> m_callBack;

        /// <summary>
        /// The f suffix makes this float division, so the ratio is about 1.778; plain 16 / 9 would
        /// be integer division and give 1.
        /// </summary>
        private const float rate = 16 / 9f;                 //UI 背景宽高比例
        private const int m_small_cellWidth = 226;          //UNIT 宽--小
        private const int m_small_cellHeight = 226;         //UNIT 高--小
        private const int m_big_cellWidth = 300;            //UNIT 宽--大
        private const int m_big_cellHeight = 280;           //UNIT 高--大
        private const int m_line_cells = 4;                 //单行个数

        private const float m_ratio_X = 0.01f;              //初始化 控件间水平间距与UI水平宽度的 比值 (初始化)
        private const float m_ratio_max_X = 0.25f;          //初始化 控件间水平间距与UI水平宽度的 比值 (初始化)
        private const float m_ratioY = 0.05f;               //初始化 控件垂直间距与UI垂直高度的 比值 (初始化)

        private double m_cell_line_Dis;                     //控件间水平间距                               
        private double m_cell_row_Dis;                      //控件间垂直间距
        private double m_cellLength;                        //行边缘离中心的距离
        private int m_cellRows;                             //单页行数
        private int m_realCells;                            //NGUI实际动态显示的行数
        private int m_realCounts;                           //NGUI实际动态显示的个数

        private int m_counts;                               //UI装备库中装备的数目       
        private int m_totalCounts;                          //装备总量
        private const int m_maxRows = 8;                    //初始化的 单屏的行数 最大值(初始化)
        private const int m_minRows = 2;                    //初始化的 单屏的行数 最小值(初始化)

        private const int m_unuseValue = 15;                //默认列表显示的List指标值，不可以使用
        /// <summary>
        /// Init sets this back to NULL before its ShowBoxView(TagEnum.all) call, so LoadBox still
        /// runs even if the all tag was the last one shown.
        /// </summary>
        private TagEnum m_noticeTag = TagEnum.NULL;         //判别是否需要重新刷新, 这里必须是一个无效值(初始化)

        /// <summary>
        /// InitAwake assigns this only while it is null, so the first view to run InitAwake stays
        /// the instance GetInstance returns.
        /// </summary>
        public static EquipmentUnitView instacne = null;    //自己的实例

        private Vector3 m_big_pos = new Vector3(564f, 309, 0f);
        private Vector3 m_small_pos = new Vector3(740, 315, 0);
        private List<EquipmentConfig> m_list = new List<EquipmentConfig>();
        public static EquipmentUnitView GetInstance()
        {
            return instacne;
        }

        List<EquipmentConfig> m_listEquipment = new List<EquipmentConfig>();
        System.Action m_resertCallBack;
        int m_flag = 0;
        bool m_init = false;
        float distanceY = 0f;
        string m_markName;

        public void Init()
        {
            NGUITools.SetActive(m_boxPrefab, false);
            NGUITools.SetActive(m_selectPanel, false);
            m_noticeTag = TagEnum.NULL;
            // The full list is loaded before ShowBoxView and MyInit, so InitData hands the base
            // list every equipment, not a filtered set.
            m_listEquipment =  EquipmentConfig.FindAllEquiomentsByTag(TagEnum.all);
            ShowBoxView(TagEnum.all);
            MyInit();
        }

        bool m_load = true; 
        //装备创建界面的初始化 
        void InitAwake(ref bool isLoad)
        {
            // The flag passed by ref is cleared at the start, before any listeners are wired.
            isLoad = false;
            if (instacne == null)
            {
                instacne = this;
            }

            // Each click opens the category panel; InitEquipmentScrollSelect builds its buttons
            // only on the first call.
            UIEventListener.Get(m_selectBtn).onClick = delegate(GameObject go) {
                InitEquipmentScrollSelect();   
            };

            UIEventListener.Get(closeButton).onClick = delegate(GameObject go) {
                NGUITools.SetActive(m_selectPanel, false);
            };

            // The list the manager passes is ignored; any change reloads the all tag with loadUI
            // false.
            EquipmentManger.GetInstance.UpdateChangeForityDataEvent += delegate(List<EquipmentConfig> list) {
                LoadBox(TagEnum.all, false);
            };
             
            ShowBoxView(TagEnum.all);
        }

        //设置装备备选栏中装备的信息
        public void SetAttribute(EquipmentConfig cf)
        {
            // A null config, such as a tag with no equipment, leaves m_markName, the card and the
            // callback untouched.
            if (cf == null) return;
            m_markName = cf.forgeDesData.GetName();
            m_card.Init(cf, EvoluteType.forge);
            if (m_callBack != null)
            { 
                m_callBack(cf.forgeDesData.GetName()); 
            }
        }
        
        //装备名字选择栏界面
        public void InitEquipmentScrollSelect()
        {
            NGUITools.SetActive(m_selectPanel, true);
            // Clears the PressBG highlight on every button built so far, so a hover left over from
            // the last opening does not stay lit; it is null until the buttons exist.
            if (m_resertCallBack != null)
            {
                m_resertCallBack();
            }
            if (!m_init) //只生成一次
            {
                NGUITools.SetActive(m_setectButton, false);
                int i = 0;
                // This local list shadows the m_list field; the click handlers capture the local
                // list.
                var m_list = Main.gameConfig.equipmentOptionsConfig;
                foreach(var o in m_list)
                {
                    GameObject go = NGUITools.AddChild(scrollGrid.gameObject, m_setectButton);
                    // The button name is its index, and the click handler parses it back; for
                    // example the third option is named "2" and calls ShowBoxView(m_list[2].id).
                    go.name = i.ToString();
                    go.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = m_list[i].GetName();
                    go.transform.FindChild("PressBG").gameObject.SetActive(false);

                    //选择事件
                    UIEventListener.Get(go).onClick += delegate(GameObject go1) {
                        int index = int.Parse(go1.name);
                        NGUITools.SetActive(m_selectPanel, false);
                        ShowBoxView(m_list[index].id);
                    };
                    //按钮被悬空或按下时改变背景
                    UIEventListener.Get(go).onHover = delegate(GameObject go2, bool state) {
                        int index = int.Parse(go2.name);
                        go.transform.FindChild("PressBG").gameObject.SetActive(state);
                    };

                    // Clones start from the hidden template (m_setectButton, hidden above), so
                    // each one must be switched on here.
                    go.SetActive(true);

                    i++;
                    // Each button adds its own reset to the multicast delegate, which then clears
                    // every highlight in one call.
                    m_resertCallBack += delegate()
                    {
                        go.transform.FindChild("PressBG").gameObject.SetActive(false);
                    };
                }

                // The layout pass is deferred through Invoke rather than run in the same call, so
                // it happens after all the new children are under the grid.
                Invoke("Reposition", 0f);
                scrollGrid.repositionNow = true;
                m_init = true;
                m_selectScrollview.ResetPosition();
            }
        }

        //重置布局
        void Reposition()
        {
            scrollGrid.repositionNow = true;
            scrollGrid.Reposition();
        }


        public override void InitDetail(GameObject obj, int realIndex)
        {
            // Each slot is named by its data index, and UpdateName returns that name to the base
            // class.
            obj.name = realIndex.ToString();    
        }
        public override void UpdateUI(GameObject obj, int realIndex)
        {
        }
        public override void Reset(GameObject obj)
        {
        }
        public override void InitData(ref List<EquipmentConfig> itemList)
        {
            Debug.LogError(m_listEquipment.Count);
            // The field's list itself is assigned (a reference, not a copy), so the base class
            // sees later changes made to m_listEquipment.
            itemList =m_listEquipment; 
        }
        public override void ClickEvent(GameObject obj, int index)
        {
        }
        public override string UpdateName(GameObject obj)
        {
            return obj.name;
        }
        public override void InitPrefab(ref GameObject _slotPrefab)
        {
            // Supplies the hidden box template as the prefab the base class clones for its slots.
            _slotPrefab = m_boxPrefab;
        }
        public override void FlipCard(GameObject obj)
        {
        }
        public override void CreateFinishCallback()
        {
        }




        /// <summary>
        /// Assumes equipmentOptionsConfig holds an entry whose id equals type, because Find's
        /// result is used without a null check.
        /// </summary>
        private void ShowBoxView(TagEnum type) 
        {
            // Boxes reload only when the category changes; picking the same category again still
            // refreshes the title and the card.
            if (m_noticeTag != type)
            {
                LoadBox(type);
            }
            m_noticeTag = type;
            m_title.text = Main.gameConfig.equipmentOptionsConfig.Find(x => x.id == type).GetName();
            // Can return null for an empty category, which SetAttribute ignores.
            EquipmentConfig cf = EquipmentConfig.GetFirstEquipmentByTag(type);
            SetAttribute(cf);
        }

        /// <summary>
        /// ShowBoxView calls this with loadUI left at true; the manager's list-change event calls
        /// it with false.
        /// </summary>
        private void LoadBox(TagEnum type, bool loadUI = true)
        {
        }

    }
}
