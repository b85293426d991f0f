/*
 * Builds and scrolls a four-column grid of equipment boxes for the selected category, keeping the
 * selected item's card and a category picker beside it. The first Init runs InitAwake, which sizes
 * the cells from the background sprite, hooks up the buttons and the data-change event, and fills
 * the object pool. ShowBoxView then calls LoadBox to lay out at most three screens of pooled boxes
 * and bind configs to them. Each frame UpdateData compares the scroll view's y with the last value
 * seen, and RefreshDown or RefreshUp moves a whole row of boxes from one end of the grid to the
 * other and rebinds it, so long lists reuse a fixed set of boxes. m_index, minHeight and maxHeight
 * are shared by these methods and describe which rows are placed where.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EquipmentSystem
{
    public class EquipmentMakeView : MonoBehaviour
    {
        //1280：720 = 640/360
        private const float rate=16f/9;
        private const int m_small_cellWidth=226;         // localSize
        private const int m_small_cellHeight=226;        // localSize
        private const int m_big_cellWidth=300;          // localSize
        private const int m_big_cellHeight=280;         // localSize
        private const int m_line_cells=4;              // 固定
        private const float m_ratio_X= 0.01f;          // ratio//步进
        private const float m_ratio_max_X= 0.25f;       // ratio
        private const float m_ratioY= 0.05f;            // ratio
        private const int m_maxRows=8;                 // 最大行
        private const int m_minRows=2;                 // 最小行
        private const int m_unuseValue=15;             // 去背景多余的地方
        //固定参数
        public UISprite m_background;                  // 背景图片(作为锚点)
        public GameObject m_boxPrefab;                 // 单个Box 预设体
        public UIGrid m_grid;
        public UIScrollView m_scrollview;
        public GameObject m_finishWin;
        public UILabel m_finishLab;
        public GameObject m_finishButton;

        public GameObject m_upgradeWin;                // 升级界面
        public GameObject m_forgeButton;                 // 升级按钮
        
        public GameObject m_selectBtn;                 // 科技选择按钮
        public UIScrollView m_selectScrollview;                 // 科技选择框

        GameObject[] m_boxAll = new GameObject[0];     // 所有的box
        public UILabel m_title;

        public EquipmentMakeCard m_card;

        public GameObject m_selectPanel;
        public GameObject m_setectButton;
        public UIGrid scrollGrid;
        public GameObject closeButton;
        public UILabel m_nonLab;
        public UILabel m_nonBtnLab;
        public GameObject m_noneView;
        public GameObject m_gotoBtn;

        List<EquipmentConfig> m_listEquipment = new List<EquipmentConfig>();
        public System.Action<string> m_callBack;
        /// <summary>
        /// Set only by the first InitAwake that finds it empty; later instances leave it pointing
        /// at the first one.
        /// </summary>
        public static EquipmentMakeView instacne = null;
        public static  EquipmentMakeView GetInstance()
        {
            return instacne;
        }

        bool m_init = false;
        private Vector3 m_big_pos = new Vector3(564f, 309f, 0f);
        private Vector3 m_small_pos = new Vector3(740f, 315f, 0f);
        /// <summary>
        /// Chooses the cell size by column gap first: the column-gap ratio starts at 0 and rises by
        /// m_ratio_X, and for each value the cell length fills the width with 4 cells and 5 gaps.
        /// Rows 2 to 7 are then tried until the row gap ratio lies in [0, m_ratioY]. Example: a
        /// width of 1000 with ratio 0 gives cells of 250, and a height of 650 with 2 rows gives
        /// (650-500)/3/250 = 0.2, which is above 0.05, so more rows are tried.
        /// </summary>
        void SetScreenFixs()
        {
            int width = m_background.width-m_unuseValue;
            int height = m_background.height-m_unuseValue;

            UISprite sprite = m_boxPrefab.transform.GetComponent<UISprite>();

            bool isBreak = false;
            m_cell_line_Dis =0;
            while (m_cell_line_Dis < m_ratio_max_X)
            {
                m_cellLength = width / ((double)(m_line_cells) + (double)(m_line_cells+1) * m_cell_line_Dis);
                m_cellRows = m_minRows;
                while (m_cellRows < m_maxRows)
                {
                    m_cell_row_Dis = (height - m_cellLength * m_cellRows) / (m_cellRows + 1) / m_cellLength;
                    if (m_cell_row_Dis >= 0d && m_cell_row_Dis <= m_ratioY)
                    {
                        isBreak = true;
                        break;
                    }
                    m_cellRows++;
                }

                if (isBreak)
                {
                    break;
                }
                
                m_cell_line_Dis += m_ratio_X;

                // When the column ratio reaches its cap, the ratio is set back to 0 and the row
                // count becomes the first count whose cells overflow the height, with a row gap of
                // 0.
                if (m_cell_line_Dis >= m_ratio_max_X)
                {
                    m_cell_line_Dis = 0;
                    m_cellLength = width / ((double)(m_line_cells) + (double)(m_line_cells+1)* m_cell_line_Dis);
                    m_cellRows = m_minRows;
                    while (m_cellRows < m_maxRows)
                    {
                        m_cell_row_Dis = (height - m_cellLength * m_cellRows);
                        if (m_cell_row_Dis < 0)
                        {
                            m_cell_row_Dis = 0;
                            break;
                        }
                        m_cellRows++;
                    }
                }
            }
           
            sprite.SetDimensions((int)m_cellLength, (int)m_cellLength);
            m_counts = m_line_cells * m_cellRows;
             distanceY = (float)(m_cellLength * m_cell_row_Dis);
        }
        private double m_cell_line_Dis;                     // 横向距离所占cell的比率
        private double m_cell_row_Dis;                      // 纵向距离所占cell的比率
        private double m_cellLength;
        private int m_cellRows;      
        private int m_realCells;
        private int m_realCounts;
        private int m_counts;                               // 进入显示一屏需要的Box数量
        private int m_totalCounts;
        private TagEnum m_noticeTag;
        private System.Action m_resertCallBack = null;
        /// <summary>
        /// Fixes the grid at 5 rows (m_minRows + m_maxRows - 5) and raises the row-gap ratio in
        /// 0.01 steps until the column gap ratio lies in [0, 0.25). Example: a usable area of
        /// 600x650 at ratio 0 gives cells of 650/5 = 130 and a column ratio of (600-520)/5/130 ≈
        /// 0.123, which is accepted, so distanceY is 0. If no step fits, the values from the last
        /// pass remain, with m_cell_row_Dis already one step beyond the one used for the last cell
        /// length.
        /// </summary>
        void SetScreenFix()
        {
            int width = m_background.width - m_unuseValue;
            int height = m_background.height - m_unuseValue;

            UISprite sprite = m_boxPrefab.transform.GetComponent<UISprite>();
            m_cellLength = height - width;
            bool isBreak = false;
            m_cell_row_Dis = 0;
            m_cellRows = m_minRows+m_maxRows-5;
            while (m_cell_row_Dis < m_ratio_max_X)
            {
                m_cellLength = height / ((double)(m_minRows + m_maxRows-5) + (double)(m_minRows + m_maxRows-5+1) * m_cell_row_Dis);
                m_cell_line_Dis = (width - m_line_cells * m_cellLength) / (m_line_cells + 1) / m_cellLength;
                if (m_cell_line_Dis < m_ratio_max_X && m_cell_line_Dis >= 0)
                {
                    isBreak = true;
                    break;
                }
                if (isBreak) { break; }
                m_cell_row_Dis += m_ratio_X;
            }
            sprite.SetDimensions((int)m_cellLength, (int)m_cellLength);
            // One screen holds 4 x 5 = 20 boxes, and distanceY turns the row-gap ratio into
            // pixels.
            m_counts = m_line_cells * m_cellRows;
            distanceY = (float)(m_cellLength * m_cell_row_Dis);
        }
        /// <summary>
        /// Init resets m_noticeTag to NULL, so the ShowBoxView that follows sees a changed tag and
        /// reloads every box, even if InitAwake has just shown the same tag.
        /// </summary>
        public void Init()
        {
            UpdateUI();
            NGUITools.SetActive(m_boxPrefab, false);
            NGUITools.SetActive(m_selectPanel, false);
            m_noticeTag = TagEnum.NULL;
            m_listEquipment = EquipmentConfig.FindAllEquiomentsByTag(TagEnum.all);

            ShowBoxView(TagEnum.all);
        }
        bool m_load = true;
        //推荐 程序数据已经准备好,仅仅处理上下文引用关系,适合首次加载
        void InitAwake(ref bool isLoad)
        {
            // Clearing the caller's flag through ref makes UpdateUI run this setup only once.
            isLoad = false;

            if (instacne == null)
            {
                instacne = this;
            }
            // The layout has to be computed before the pool size below, because m_counts and
            // m_cellRows come from it.
            SetScreenFix();
            UIEventListener.Get(m_gotoBtn).onClick = (GameObject go) =>
            {
                EquipmentWinController.GetInstance().ShowView(TabType.Tab_Technology, TreeType.List);
            };

            UIEventListener.Get(m_selectBtn).onClick = (GameObject go) =>
            {
                InitEquipmentScrollSelect();
            };
            UIEventListener.Get(closeButton).onClick = (GameObject go) =>
            {
                NGUITools.SetActive(m_selectPanel, false);
            };

            // On data change the list is rebuilt for the tag being shown without reopening the
            // window.
            EquipmentManger.GetInstance.UpdateChangeForityDataEvent += (list) => { LoadBox(m_noticeTag, false); };

            // LoadBox and the refresh methods use this list, so nothing may load boxes before this
            // setup has run.
            m_prefabs = new List<Transform>();
           
            m_totalCounts = EquipmentManger.GetInstance.GetCounts(EquipmentConfig.FindAllEquiomentsByTag(TagEnum.all).Count, m_counts);
            // The pool holds up to three screens of boxes (m_cellRows * 4 * 3, for example 60 with
            // 5 rows), or fewer when the list needs fewer.
            int count = (m_totalCounts <= m_cellRows*m_line_cells * 3) ? m_totalCounts : m_cellRows*m_line_cells * 3;
            UIPoolMgr.InitPoor(m_boxPrefab, count, false);    // 会将m_boxPrefab 隐藏

            m_listEquipment = EquipmentConfig.FindAllEquiomentsByTag(TagEnum.all);
          
            ShowBoxView(TagEnum.all);
        }
        //显示函数,专门给各个按钮触发的回调使用
        private void ShowBoxView(TagEnum type)
        {
            m_isAutoScroll = false;

            // Records the scroll position as the baseline that UpdateData compares against, so a
            // reload does not count as a scroll.
            m_markeScrollviewY = m_scrollview.transform.localPosition.y;

            // Boxes are rebuilt only when the category changes. The title, empty view and selected
            // card are refreshed on every call.
            if (m_noticeTag != type)
            {
                LoadBox(type,true);
            }
            m_noticeTag = type;

            m_title.text = Main.gameConfig.equipmentOptionsConfig.Find(x => { return x.id == type; }).GetName();
            EquipmentConfig cf = EquipmentConfig.GetFirstEquipmentByTag(type);
           
            // When the category has no configs, the empty view is shown and the card is left as it
            // was.
            m_noneView.SetActive(EquipmentConfig.FindAllEquiomentsByTag(type).Count==0);
            if (!m_noneView.activeSelf)
            {
                SetAttribute(cf);
            }
      }
        //加载
        private void LoadBox(TagEnum type,bool loadUI=true)
        {
            // Replaces the list that every refresh method indexes into. The boxes are rebuilt from
            // it immediately below.
            m_list = EquipmentConfig.FindAllEquiomentsByTag(type);
            m_realCounts = EquipmentManger.GetInstance.GetCounts(m_list.Count, m_counts);

            m_boxAll = new GameObject[m_realCells];

            m_nonLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("no_technology");
            m_nonBtnLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("system_ensure");

            ResetBoxPosition(m_realCounts);
          
            // m_callBack is rebuilt with one ClickSelcetBox per box that is bound to a config, so
            // SetAttribute can broadcast the selected id to exactly those boxes.
            m_callBack = null;
            for (int i = 0; i < m_prefabs.Count; i++)
            {
                m_prefabs[i].gameObject.SetActive(true);
                EquipmentBox box = m_prefabs[i].GetComponent<EquipmentBox>();
                if (i < m_list.Count)
                {
                    box.SetOnEnable(m_list[i]);
                    m_prefabs[i].name = m_list[i].id.ToString();
                    m_callBack += box.ClickSelcetBox;
                }
                else
                {
                    m_prefabs[i].name = "unDefine" + i;
                    box.SetOnEnable(null);
                }
            }
            InitBar();
            // The data-change event passes false here, so the window's visibility and the saving
            // animation are left alone.
            if (!loadUI) return;

            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            WinMgr.GetInstance().HideSavingAnimation();
        }

        void OpenBox()
        {
            for (int i = 0; i < m_prefabs.Count; i++)
            {
                m_prefabs[i].gameObject.SetActive(true);
            }
            WinMgr.GetInstance().HideSavingAnimation();
        }

        /// <summary>
        /// Finds the config's 1-based position in m_list and rounds it up to a row number. Example:
        /// position 23 gives row 6, and with 5 rows on screen the target height is 5 *
        /// (m_cellLength + m_cell_row_Dis). Configs that are not found, or that fall in the first
        /// screen, leave auto-scroll off.
        /// </summary>
        void CalculatePosition(EquipmentConfig cf)
        {
            int target = 0;
            for (int i = 0; i < m_list.Count; i++)
            {
                if (cf == m_list[i])
                {
                    target = i + 1;
                    break;
                }
            }
            int nTaget = target % m_line_cells == 0 ? target / m_line_cells : target / m_line_cells + 1;
            if (nTaget <= m_cellRows) return;
            m_targetHeight = (float)((nTaget - 1) * (m_cellLength + m_cell_row_Dis));
            m_isAutoScroll = true;
        }

        /// <summary>
        /// Each step raises the scroll view's y by one and logs it, then waits 0.1 s. The loop has
        /// no exit, so it runs until the caller stops iterating.
        /// </summary>
        IEnumerable AccelerateScroll()
        {
            while (true)
            {
                float _y = m_scrollview.transform.localPosition.y + 1;
                Debug.LogError("_y=" + _y);
                m_scrollview.transform.localPosition = new Vector3(0, _y, 0);
                yield return new WaitForSeconds(0.1f);
            }
        }


        private int m_flag =0;
        private float distanceY=0;
        /// <summary>
        /// m_flag is 2 when the whole list fits in three screens, which means every row is created
        /// and recycling stays off. Otherwise it is 3, and exactly three screens of rows are
        /// created. Example with 5 rows: 48 items gives flag 2 and 12 rows, and 100 items gives
        /// flag 3 and 15 rows.
        /// </summary>
        void ResetBoxPosition(int totalCount)
        {
            m_flag = (totalCount <= m_cellRows * m_line_cells * 3) ? 2 : 3;

            // Integer division drops a partial last row when the list fits.
            int count = (totalCount <= m_cellRows * m_line_cells * 3) ? totalCount / m_line_cells : m_cellRows * 3;

            m_prefabs.Clear();



            UIPoolMgr.DestroyChildren(m_grid.gameObject, m_boxPrefab);
            maxHeight = -10000;
            minHeight = 0;
            // m_index begins at one screen of rows and counts the recycles done so far on top of
            // that.
            m_index = m_cellRows;
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < m_line_cells; j++)
                {
                    GameObject item = UIPoolMgr.InstantiateObject(m_grid.transform, m_boxPrefab);
                    float x = j == 0 ? distanceY : 0;
                    // x is the leading gaps plus the preceding cells plus a distanceY margin,
                    // using the truncated cell length. Example: cell 130, ratio 0.123 and column 1
                    // gives 0.123*130*2 + 130 ≈ 162.
                    float _x = (float)m_cell_line_Dis * (int)m_cellLength * (j + 1) + (int)m_cellLength * j + distanceY;
                    float _y = (float)m_cell_row_Dis * (int)m_cellLength * (i + 1) + (int)m_cellLength * i;
                    item.transform.localPosition = new Vector3(_x, -_y, 0);
                    item.name = i + "_" + j;

                    m_prefabs.Add(item.transform);
                    float height = -_y;
                    // maxHeight keeps the top row's y (0) and minHeight the bottom row's y. The
                    // refresh methods select and move rows by these two values.
                    maxHeight = Mathf.Max(height, maxHeight);
                    minHeight = Mathf.Min(height, minHeight);
                }
            }
            // The position and clip offset are zeroed both before and after ResetPosition so the
            // list always starts at its top.
            m_scrollview.transform.localPosition = Vector3.zero;
            m_scrollview.GetComponent<UIPanel>().clipOffset = Vector3.zero;
            m_scrollview.ResetPosition();
            m_scrollview.transform.localPosition = Vector3.zero;
            m_scrollview.GetComponent<UIPanel>().clipOffset = Vector3.zero;
            m_grid.GetComponent<UIAnchor>().enabled = true;
            m_grid.GetComponent<UIAnchor>().runOnlyOnce = true;
        }

        List<EquipmentConfig> m_list = new List<EquipmentConfig>();

        void Update()
        {
            UpdateData();
        }
#region
        void UpdateUI()
        {
            if (m_load)
            {
                InitAwake(ref m_load);
            }
        }
#endregion

        void UpdateData()
        {
            // Dragging is enabled only when there is more than one screen of items.
            m_scrollview.enabled = m_realCounts <= m_counts ? false : true;
            RefreshScrollBar();
            // Recycling applies only when the list exceeds the three screens of created rows.
            if (m_flag < 3) return;
            // A higher y means the content moved up toward later rows, so the top row is reused at
            // the bottom. A lower y reuses the bottom row at the top.
            if (m_scrollview.transform.localPosition.y > m_markeScrollviewY)
            {
                RefreshDown();
                m_markeScrollviewY = m_scrollview.transform.localPosition.y;
            }
            else if (m_scrollview.transform.localPosition.y < m_markeScrollviewY)
            {
                RefreshUp();
                m_markeScrollviewY = m_scrollview.transform.localPosition.y;
            }
            else if(m_scrollview.transform.localPosition.y == m_markeScrollviewY && m_scrollview.isDragging)
            {
                RefreshDown();
                RefreshUp();
            }
        }
        float m_markeScrollviewY = 0;
        private bool m_isAutoScroll = false;
        private float m_targetHeight = 0;
        string m_markName;
        float maxHeight = -10000;
        float minHeight = 0;
        int m_index = 0;
        int noticeRow = 1;
        /// <summary>
        /// Fires once y passes m_index rows plus one more row. Example: cell 130, distanceY 0 and
        /// m_index 5 fire past 780. The top row (y &gt;= maxHeight) moves just below minHeight and
        /// takes data index m_prefabs.Count + i + 4*(m_index - m_cellRows), so with 60 boxes the
        /// first recycle binds items 60 to 63.
        /// </summary>
        void RefreshDown()
        {
            if (m_scrollview.transform.localPosition.y > m_index * (m_cellLength + distanceY) + (1.5f*distanceY+m_cellLength))
            {
                if (m_realCounts / m_line_cells - m_flag * m_cellRows > 0)
                {//不满足多屏显示的时候不需要刷新
                    // This caps the recycles at the rows left over. Example: 100 items is 25 rows,
                    // so m_index runs from 5 to 14, ten recycles that bind items 60 to 99.
                    if (m_index < m_realCounts / m_line_cells - (m_flag - 1) * m_cellRows)
                    {
                        List<Transform> _list = m_prefabs.FindAll(x => { return x.localPosition.y >= maxHeight; });
                        float deletaHeight = (float)(m_cellLength + m_cellLength * m_cell_row_Dis);
                        for (int i = 0; i < _list.Count; i++)
                        {
                            Transform tr = _list[i];
                            tr.localPosition = new Vector3(tr.localPosition.x, minHeight - deletaHeight, 0);
                            EquipmentBox e = _list[i].GetComponent<EquipmentBox>();
                            int index = m_prefabs.Count + i + m_line_cells * (m_index - m_cellRows);
                            if (index < m_list.Count)
                            {
                                e.SetOnEnable(m_list[index]);
                                tr.name = m_list[index].forgeDesData.GetName();
                                // The selection highlight follows the name stored by SetAttribute,
                                // because the box now shows a different config.
                                e.m_select.SetActive(m_list[index].forgeDesData.GetName() == m_markName);

                            }
                            else
                            {
                                e.SetOnEnable(null);
                                tr.name = "unDefine" + i;
                            }
                        }
                        // Both bounds shift down one row step so the next FindAll selects the new
                        // top row.
                        m_index++;
                        minHeight = minHeight - deletaHeight;
                        maxHeight = maxHeight - deletaHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the reverse of RefreshDown when y drops below m_index rows plus half a gap, and
        /// only once a recycle has happened (m_index &gt; m_cellRows). The bottom row moves above
        /// maxHeight and takes index i + 4*(m_index - 1 - m_cellRows). Example: at m_index 6 that
        /// is items 0 to 3, the row that was reused first.
        /// </summary>
        void RefreshUp()
        {
            if (m_scrollview.transform.localPosition.y < m_index * (m_cellLength + distanceY) + 0.5f *distanceY)
            {
                if (m_index > m_cellRows)
                {
                    List<Transform> _list = m_prefabs.FindAll(x => { return x.localPosition.y <= minHeight; });
                    float deletaHeight = (float)(m_cellLength + m_cellLength * m_cell_row_Dis);

                    for (int i = 0; i < _list.Count; i++)
                    {
                        Transform tr = _list[i];
                        tr.localPosition = new Vector3(tr.localPosition.x, maxHeight + deletaHeight, 0);
                        EquipmentBox e = _list[i].GetComponent<EquipmentBox>();

                        int index = i + m_line_cells * (m_index - 1 - m_cellRows);
                        e.SetOnEnable(m_list[index]);
                        tr.name = m_list[index].forgeDesData.GetName();
                        e.m_select.SetActive(m_list[index].forgeDesData.GetName() == m_markName);
                    }
                    m_index--;
                    minHeight = minHeight + deletaHeight;
                    maxHeight = maxHeight + deletaHeight;
                }
            }
        }
        
        public UIScrollBar m_scrollBar;

        /// <summary>
        /// The value is y divided by the scroll length, which is the rows beyond one screen times
        /// the row step plus half a gap. With 20 extra rows of 130 and no gap that length is 2600.
        /// </summary>
        void RefreshScrollBar()
        {
            if (m_realCounts <= m_counts)
            {
                return;
            }
            int rows = m_realCounts / m_line_cells - m_cellRows ;

            m_scrollBar.value = (float)(m_scrollview.transform.localPosition.y / (float)(rows * (m_cellLength + distanceY) + 0.5f *distanceY));

            if (m_panel == null)
            {
                m_panel = m_scrollview.gameObject.GetComponent<UIPanel>();
            }

            // These branches cover overscroll past either end: the bar shrinks by the fraction of
            // panel height dragged past. Example: a panel 650 high with length 2600 gives 650/3250
            // = 0.2 normally, and 65 past the end gives 0.9 * 0.2 = 0.18.
            if (m_scrollBar.value == 1)
            {
                if (m_scrollview.transform.localPosition.y > rows * (m_cellLength + distanceY))
                {
                    float delatY = (float)(rows * (m_cellLength + distanceY));
                    m_scrollBar.barSize = (1 - (m_scrollview.transform.localPosition.y - delatY) / m_panel.height) * m_panel.height / ((float)(rows * (m_cellLength + distanceY)) + m_panel.height);
                    return;
                }
            }
            if (m_scrollBar.value == 0)
            {
                if (m_scrollview.transform.localPosition.y < 0)
                {
                    m_scrollBar.barSize = (1 - (-1f * m_scrollview.transform.localPosition.y / m_panel.height)) * m_panel.height / ((float)(rows * (m_cellLength +  distanceY)) + m_panel.height);
                    return;
                }
            }
            m_scrollBar.barSize = m_panel.height / ((float)(rows * (m_cellLength + distanceY) +  0.5f * distanceY) + m_panel.height);
        }
        UIPanel m_panel;
        /// <summary>
        /// Puts the bar at the top and sizes it as panel height over scroll length plus panel
        /// height, taking a current overscroll above the top into account.
        /// </summary>
        void InitBar()
        {
            if (m_panel == null)
            {
                m_panel = m_scrollview.gameObject.GetComponent<UIPanel>();
            }
            m_scrollBar.value = 0;
            int rows = m_realCounts / m_line_cells - m_cellRows;
            m_scrollBar.barSize = (1 - (-1f * m_scrollview.transform.localPosition.y / m_panel.height)) * m_panel.height / ((float)(rows * (m_cellLength + distanceY)) + m_panel.height);
        }
        List<Transform> m_prefabs;

        /// <summary>
        /// m_markName keeps the selection visible on recycled boxes. The id is broadcast to every
        /// bound box through m_callBack, so null configs are ignored before anything changes.
        /// </summary>
        public void SetAttribute(EquipmentConfig cf)
        {
            if (cf == null) return;
            m_markName = cf.forgeDesData.GetName();
            m_card.Init(cf, EvoluteType.forge);
            if (m_callBack != null)
            {
                m_callBack(cf.id.ToString());
            }

        }

        public void InitEquipmentScrollSelect()
        {
            NGUITools.SetActive(m_selectPanel, true);

            // Clears the hover highlight on every category button left over from the last time the
            // picker was open.
            if (m_resertCallBack != null)
            {
                m_resertCallBack();
            }
            // The buttons are built only once. Later calls just show the panel.
            if (!m_init)
            {

                NGUITools.SetActive(m_setectButton, false);
                int count = 0;
                // This local list of category options shadows the m_list field inside the block,
                // and the click handlers below index into it.
                List<EquipmentOptionsConfig> m_list = Main.gameConfig.equipmentOptionsConfig;

                foreach (var item in m_list)
                {
                    GameObject go = NGUITools.AddChild(scrollGrid.gameObject, m_setectButton);
                    // Each button's name is its index, so the click handler parses it back into an
                    // index into the options list.
                    go.name = count.ToString();
                    go.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = m_list[count].GetName();
                    go.transform.FindChild("PressBG").gameObject.SetActive(false);
                    UIEventListener.Get(go).onClick += (GameObject go1) =>
                    {
                        int index = int.Parse(go1.name);
                        NGUITools.SetActive(m_selectPanel, false);
                        ShowBoxView(m_list[index].id);
                    };
                    UIEventListener.Get(go).onHover = (GameObject go2, bool state) =>
                    {
                        int index = int.Parse(go2.name);
                        go.transform.FindChild("PressBG").gameObject.SetActive(state);
                    };
                    go.SetActive(true);
                    count++;
                    m_resertCallBack += () => { go.transform.FindChild("PressBG").gameObject.SetActive(false); };
                }
                // The grid is marked for repositioning now, and Reposition is also invoked, so the
                // newly added buttons get laid out.
                Invoke("Reposition", 0);
                scrollGrid.repositionNow = true;
                m_init = true;

                m_selectScrollview.ResetPosition();
            }


        }

        void Reposition()
        {
            scrollGrid.repositionNow = true;
            scrollGrid.Reposition();
        }

    }
}
