using System;
using System.Collections.Generic;
using UnityEngine;

namespace EquipmentSystem
{
    public class EquipmentUpgradeView : MonoBehaviour
    {
        public static EquipmentUpgradeView instacne = null;
        public static EquipmentUpgradeView GetInstance()
        {
            return instacne;
        }

        public GameObject m_leftGameObject;
        public GameObject m_rightGameObject;
        public UISprite m_background;
        public GameObject m_boxPrefab;
        public UIGrid m_grid;
        public UIScrollView m_scrollview;
        public GameObject m_selectBtn;
        public UIScrollView m_selectScrollview;

        private const int m_small_cellWidth = 226;
        private const int m_small_cellHeight = 226;
        private const int m_big_cellWidth = 300;
        private const int m_big_cellHeight = 280;
        private const int m_line_cells = 4;
        private const float m_ratio_X = 0.01f;
        private const float m_ratio_max_X = 0.25f;
        private const float m_ratioY = 0.05f;
        private const int m_maxRows = 8;
        private const int m_minRows = 2;
        private Dictionary<int, GameObject> m_cellDic = new Dictionary<int, GameObject>();
        public UILabel m_title;
        public EquipmentUpgradeCard m_card;
        public GameObject m_selectPanel;
        public GameObject m_setectButton;
        public UIGrid scrollGrid;
        public GameObject closeButton;
        private const int m_unuseValue = 15;


        private Vector3 m_big_pos = new Vector3(564,309,0);
        private Vector3 m_small_pos = new Vector3(730, 315,0);
        private GameObject[] m_boxAll = new GameObject[0];

        private List<Equipment> m_listEquipment = new List<Equipment>();

        private int m_m_index;
        public Action<string> m_callBack;
        public UILabel m_nonLab;
        public UILabel m_nonBtnLab;
        public GameObject m_noneView;

        void OnDisable()
        {
            // Closing the view also hides the details window and, if the bag card is showing, goes
            // back to the make list.
#if KEPT_OUT
            if (Main.GetInstance().mWinMgr.GetWinWidget(WindowID.WindowID_DetailArmorDress))
            {
                Main.GetInstance().mWinMgr.HideWinWidget(WindowID.WindowID_DetailArmorDress);
            }
#endif
            if (EquipmentWinController.GetInstance().m_bag_card != null)
            {
                if (EquipmentWinController.GetInstance().m_bag_card.gameObject.activeSelf)
                {
                    EquipmentWinController.GetInstance().ShowView(TabType.Tab_Make, TreeType.List);
                }
            }

            if (m_selectEquipment != null)
            {
                // The selected item leaves its located state when the view closes.
                m_selectEquipment.locateState = LocateState.Normal;
            }
        }

        private Double m_cell_line_Dis;
        private Double m_cell_row_Dis;
        private Double m_cellLength;
        private int m_cellRows;
        private int m_realCounts;
        public GameObject m_gotoBtn;
        private bool m_init = false;


        private void SetScreenFixs()
        {
            //背景框高度宽度
            var background_width = m_background.width - m_unuseValue;
            var background_height = m_background.height - m_unuseValue;
            var prefab = m_boxPrefab.transform.GetComponent<UISprite>();
            bool isOk = false;
            m_cell_line_Dis = 0.0;
            // Tries column gap ratios from 0 in 0.01 steps, and for each one row counts from 2 up
            // to 7, until the row gap ratio falls within [0, 0.05].
            while (m_cell_line_Dis < m_ratio_max_X)
            {
                m_cellLength = background_width / (m_line_cells + (m_line_cells +  1) * m_cell_line_Dis);
                m_cellRows = m_minRows;
                while (m_cellRows < m_maxRows)
                {
                    m_cell_row_Dis = (background_height - m_cellLength * m_cellRows) / (m_cellRows + 1) / m_cellLength;
                    if (m_cell_row_Dis >= 0 && m_cell_row_Dis <= m_ratioY)
                    {
                        isOk = true;
                        break;
                    }
                    m_cellRows += 1;
                }
                if (isOk == true)
                {
                    break;
                }
                m_cell_line_Dis += m_ratio_X;
                // When no gap ratio fits, fall back to gapless cells and the first row count whose
                // cells overflow the height, with a row gap of zero.
                if (m_cell_line_Dis >= m_ratio_max_X)
                {
                    m_cell_line_Dis = 0;
                    m_cellLength = background_width / (m_line_cells + (m_line_cells + 1) * m_cell_line_Dis);
                    m_cellRows = m_minRows;
                    while (m_cellRows < m_maxRows)
                    {
                        m_cell_row_Dis = (background_height - m_cellLength * m_cellRows);
                        if (m_cell_row_Dis < 0)
                        {
                            m_cell_row_Dis = 0.0;
                            break;
                        }
                        m_cellRows += 1;
                    }
                }
            }

            prefab.SetDimensions((int)m_cellLength, (int)m_cellLength);
            m_counts = m_line_cells * m_cellRows;
            distanceY = (float)(m_cellLength * m_cell_row_Dis);
        }
        private void SetScreenFix()
        {
            //背景框高度宽度
            var background_width = m_background.width -m_unuseValue;
            var background_height = m_background.height - m_unuseValue;
            var prefab = m_boxPrefab.transform.GetComponent<UISprite>();

            m_cellLength = background_height - background_width;
            bool isOk = false;
            m_cell_row_Dis = 0.0;
            // Five visible rows is fixed here; SetScreenFixs searches the row count instead.
            m_cellRows = 5;
            while (m_cell_row_Dis < 0.25)
            {
                // Cell side is solved from the height so that five rows and six row gaps fill it,
                // gap being m_cell_row_Dis times the side. E.g. a 1015x1000 background gives
                // 1000x985 usable; at ratio 0 the side is 985/5 = 197 and the column gap ratio is
                // (1000 - 4*197)/5/197 = 0.215, which is accepted.
                m_cellLength = background_height / (m_cellRows + (m_cellRows + 1) * m_cell_row_Dis);
                m_cell_line_Dis = (background_width - m_line_cells * m_cellLength) / (m_line_cells + 1) / m_cellLength;
                if (m_cell_line_Dis < 0.25 && m_cell_line_Dis >= 0.0)
                {
                    isOk = true;
                    break;
                }
                if (isOk == true)
                {
                    break;
                }
                // Row gap ratio grows in 0.01 steps until the leftover column gap ratio lands in
                // [0, 0.25); if it never does, the loop ends at 0.25 with the last values tried.
                m_cell_row_Dis += 0.01f;
            }

            prefab.SetDimensions((int)m_cellLength, (int)m_cellLength);
            // Number of cells one screen shows; scrolling and the scroll bar are only active when
            // the filtered count exceeds it.
            m_counts = m_line_cells * m_cellRows;
            // The row gap in pixels is also used as the horizontal offset of every cell in
            // ResetBoxPosition.
            distanceY = (float)(m_cellLength * m_cell_row_Dis);
        }

        public void Init()
        {
            // UpdateUI runs the one time setup, which already shows all items; the lines after it
            // hide the templates and show all items again.
            UpdateUI();
            NGUITools.SetActive(m_boxPrefab, false);
            NGUITools.SetActive(m_selectPanel,false);
            m_noticeTag = TagEnum.NULL;
            m_listEquipment = EquipmentManger.GetInstance.EquipmentsList;
            ShowBoxView(TagEnum.all,true);
        }

        private bool m_load = true;
        private void InitAwake(ref bool isLoad)
        {
            // Clears the caller's flag so UpdateUI runs this setup once.
            isLoad = false;
            if (instacne == null)
            {
                instacne = this;
            }
            SetScreenFix();
            UIEventListener.Get(m_gotoBtn).onClick = go =>
                {
                    EquipmentWinController.GetInstance().ShowView(TabType.Tab_Make, TreeType.List);
                };

            UIEventListener.Get(m_selectBtn).onClick = go =>
                {
                    InitEquipmentScrollSelect();
                };
            UIEventListener.Get(closeButton).onClick = go =>
                {
                    NGUITools.SetActive(m_selectPanel, false);
                };
            //注册监听数据变化时间
            EquipmentManger.GetInstance.UpdateChangeAllDataEvent += (list) =>
                {
                    NGUITools.SetActive(m_selectPanel, false);
                    m_noticeTag = TagEnum.NULL;
                    int count = EquipmentManger.GetInstance.GetCounts(list.Count, m_counts);
                    // The pool only grows, by the difference between the new and old counts from
                    // GetCounts.
                    if ( count - m_totalCounts > 0)
                    {
                        UIPoolMgr.InitPoor(m_boxPrefab, count - m_totalCounts, false);
                    }
                    m_totalCounts = count;
                    ShowBoxView(TagEnum.all,false);
                    // When the view is hidden it is briefly shown with only the right side and
                    // then hidden again after 0.1 s; HideSpecialView is called by name, so the
                    // name must match.
                    if (isActiveAndEnabled)
                    {
                        return;
                    }
                    SpecialChangeView(true);
                    Invoke("HideSpecialView", 0.1f);
                };

            EquipmentManger.GetInstance.UpdateChangeSingleDataEvent += ( stae, cf) =>
                {
                    if (stae == BagState.Change)
                    {
                        // A changed item has a cell in m_cellDic only while a pooled cell
                        // shows it.
                        GameObject cellGo;
                        if (m_cellDic.TryGetValue(cf.defineID, out cellGo))
                        {
                            cellGo.GetComponent<EquipmentCell>().SetOnEnable(cf);
                        }
                        SetAttribute(cf);
                    }
                    else if (stae == BagState.Add)
                    {
                        NGUITools.SetActive(m_selectPanel,false);
                        m_noticeTag = TagEnum.NULL;
                        UIPoolMgr.InitPoor(m_boxPrefab,1,false);
                        m_totalCounts++;
                        ShowBoxView(TagEnum.all, false);
                        if (isActiveAndEnabled)
                        {
                            return;
                        }
                        SpecialChangeView(true);
                        Invoke("HideSpecialView", 0.1f);
                    }
                    else if (stae == BagState.Remove)
                    {
                        m_noticeTag = TagEnum.NULL;
                        m_totalCounts--;
                        ShowBoxView(TagEnum.all, false);
                    }
                };
            m_prefabs = new List<Transform>();
            m_totalCounts = EquipmentManger.GetInstance.GetCounts(EquipmentManger.GetInstance.EquipmentsList.Count, m_counts);
            // The pool is capped at three screens of cells, matching the recycled block in
            // ResetBoxPosition.
            int maxCounts = m_totalCounts <= (m_cellRows * m_line_cells * 3)? m_totalCounts : (m_cellRows * m_line_cells * 3);
            UIPoolMgr.InitPoor(m_boxPrefab, maxCounts, false);
            m_listEquipment = EquipmentManger.GetInstance.EquipmentsList;
            ShowBoxView(TagEnum.all,true);
        }

        private void ShowBoxView(TagEnum type,bool loadUI = true)
        {
            m_scrollview.ResetPosition();
            m_markeScrollviewY = m_scrollview.transform.localPosition.y;
            // Cells are rebuilt only when the tag changes; data change handlers set m_noticeTag to
            // NULL to force a rebuild.
            if (m_noticeTag != type)
            {
                LoadBox(type);
            }
            m_noticeTag = type;
            m_title.text = Main.gameConfig.equipmentOptionsConfig.Find(x => x.id == type).GetName();
            m_nonLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("no_equipment");
            m_nonBtnLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("system_ensure");
         
            var cf = new Equipment();
            if (type == TagEnum.all)
            {
                m_noneView.SetActive(m_listEquipment.Count == 0);
                if (m_listEquipment.Count != 0)
                {
                    cf = m_listEquipment[0];
                }
            }
            else
            {
                m_noneView.SetActive(m_listEquipment.FindAll(x => x.option == type).Count == 0);
                if (m_listEquipment.FindAll(x => x.option == type).Count != 0)
                {
                    cf = m_listEquipment.FindAll(x => x.option == type)[0];
                }
            }
            if (m_listEquipment.Count != 0)
            {
                //若当前装备详情界面显示有装备，则显示改装备
                m_selectEquipment = EquipmentWinController.GetInstance().DisPlayEquipment;
                cf = (m_selectEquipment == null) ? cf : m_selectEquipment;
                SetAttribute(cf);
            }

            // With loadUI false only the data is refreshed and the view is not shown.
            if (loadUI == false)
            {
                return;
            }
            if (gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }
            WinMgr.GetInstance().HideSavingAnimation();

        }

        void HideSpecialView()
        {
            SpecialChangeView(false);
        }
        void SpecialChangeView(bool isShow)
        {
            if (isShow)
            {
                gameObject.SetActive(true);
                m_leftGameObject.SetActive(false);
                m_rightGameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
                m_leftGameObject.SetActive(true);
                m_rightGameObject.SetActive(true);
            }
        }

        private void LoadBox(TagEnum type)
        {
            m_list = EquipmentManger.GetInstance.FindAllEquiomentsByTag(type);
                m_list.Sort(new EquipmentCompare());
            m_realCounts = EquipmentManger.GetInstance.GetCounts( m_list.Count, m_counts);
            //创建图标
            ResetBoxPosition(m_realCounts);

            m_callBack = null;
            m_cellDic.Clear();
            // Keys in m_cellDic are item defineIDs, and -i for empty cells, so each defineID may
            // appear only once in the filtered list.
            for (int i = 0; i < m_prefabs.Count; i++)
            {
                var cell = m_prefabs[i].GetComponent<EquipmentCell>();
                
                if (i < m_list.Count)
                {
                    cell.SetOnEnable(m_list[i]);
                    m_prefabs[i].name = m_list[i].defineID.ToString();
                    // Each filled cell joins m_callBack so SetAttribute can pass the selected id
                    // to every visible cell at once.
                    m_callBack += cell.ClickSelcetBox;
                    m_cellDic.Add(m_list[i].defineID, m_prefabs[i].gameObject);
                }
                else
                {
                    m_prefabs[i].name = "unDefine" + i;
                    cell.SetOnEnable(null);
                    m_cellDic.Add(-i, m_prefabs[i].gameObject);
                }
            }
            InitBar();
        }

        //创建刷新图标
        private int m_flag;
        private TagEnum m_noticeTag;
        private Action m_resertCallBack;
        public Equipment m_selectEquipment;
        private List<Equipment> m_list;
        private int m_markDefineID;
        private void ResetBoxPosition(int totalCount)
        {
            // m_flag 2 means every filtered item fits in three screens of pooled cells and no cell
            // recycling happens; 3 means cells are recycled while scrolling. With 5 rows the limit
            // is 5*4*3 = 60 items.
            m_flag = totalCount <= m_cellRows * m_line_cells * 3 ? 2 : 3;
            //item的行数
            int rows = totalCount <= m_cellRows * m_line_cells * 3 ? totalCount / 4 : m_cellRows * 3;
            m_prefabs.Clear();
            UIPoolMgr.DestroyChildren(m_grid.gameObject, m_boxPrefab);

            maxHeight = -10000;
            minHeight = 0;
          // m_index counts rows from the top of the data to the first row below the pooled block,
          // starting at one screen of rows.
          m_index = m_cellRows;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < m_line_cells; j++)
                {
                    GameObject go = UIPoolMgr.InstantiateObject(m_grid.transform, m_boxPrefab);
                    // Cell positions truncate the side length to whole pixels to match the integer
                    // prefab size set in SetScreenFix.
                    float x = (float)(m_cell_line_Dis) * (int)m_cellLength * (j + 1) + (int)m_cellLength * j + distanceY;
                    float y = (float)(m_cell_row_Dis) * (int)m_cellLength * (i + 1) + (int)m_cellLength * i;
                    go.transform.localPosition = new Vector3(x, -y, 0);
                    go.name = i + "_" + j;
                    m_prefabs.Add(go.transform);

                    float h = -y;
                    maxHeight = Mathf.Max(h, maxHeight);
                    minHeight = Mathf.Min(h, minHeight);
                }
            }
            //item刷新
            m_scrollview.transform.localPosition = Vector3.zero;
            m_scrollview.transform.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_scrollview.ResetPosition();
            m_scrollview.transform.localPosition = Vector3.zero;
            m_scrollview.transform.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            m_grid.GetComponent<UIAnchor>().enabled = true;
            m_grid.GetComponent<UIAnchor>().runOnlyOnce = true;
        }

        public void SetAttribute(Equipment cf)
        {
            if (cf != null)
            {
                m_markDefineID = cf.defineID;
                m_card.Init(cf);
                if (m_callBack != null)
                {
                    // Every cell receives the selected id as a string and decides for itself
                    // whether it is the selected one.
                    m_callBack(cf.defineID.ToString());
                }
            }
        }

        public void InitEquipmentScrollSelect()
        {
            NGUITools.SetActive(m_selectPanel,true);
            if (m_resertCallBack != null)
            {
                m_resertCallBack();
            }

            // Category buttons are built once; later calls only clear their hover highlight
            // through m_resertCallBack.
            if (m_init == false)
            {
                NGUITools.SetActive(m_setectButton,false);
                int index = 0;
                var m_list = Main.gameConfig.equipmentOptionsConfig;
                foreach (var i in m_list)
                {
                    GameObject go = NGUITools.AddChild(scrollGrid.gameObject, m_setectButton);
                    // The button name holds its index into the options config, parsed back on
                    // click.
                    go.name = index.ToString();
                    go.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = m_list[index].GetName();
                    go.transform.FindChild("PressBG").gameObject.SetActive(false);
                    UIEventListener.Get(go).onClick += (go1) =>
                    {
                        int num = int.Parse(go1.name);
                        NGUITools.SetActive(m_selectPanel, false);
                        ShowBoxView(m_list[num].id);
                    };
                    UIEventListener.Get(go).onHover = (go2, state) =>
                    {
                        int num = int.Parse(go2.name);
                        go.transform.FindChild("PressBG").gameObject.SetActive(state);
                    };
                    go.SetActive(true);
                    index++;
                    // The lambda captures the go of this iteration, so each reset clears its own
                    // button.
                    m_resertCallBack += () =>
                    {
                        go.transform.FindChild("PressBG").gameObject.SetActive(false);
                    };
                }
                scrollGrid.repositionNow = true;
                m_init = true;
                m_selectScrollview.ResetPosition();
            }
        }
        private Int32 m_counts;
        private Int32 m_totalCounts;
        private float distanceY;
        void Update()
        {
            UpdateData();
        }

        private void UpdateUI()
        {
            if (m_load == true)
            {
                InitAwake(ref m_load);
            }
        }
        private void UpdateData()
        {
            // Dragging is off when all filtered items fit on one screen.
            m_scrollview.enabled = m_realCounts <= m_counts ? false : true;

            RefreshScrollBar();
            // With m_flag 2 every item already has a cell, so no recycling is needed.
            if (m_flag < 3)
            {
                return;
            }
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
            else if (m_scrollview.transform.localPosition.y == m_markeScrollviewY && m_scrollview.isDragging)
            {
                RefreshDown();
                RefreshUp();
            }
        }

        private float m_markeScrollviewY;
        private float maxHeight = -10000;//item在整个里面排列的最值
        private float minHeight;
        private int noticeRow = 1;//刷新的行数
        List<Transform> FindAllMinHeights()
        {
            minHeight = 0;
            for (int i = 0; i < m_prefabs.Count; i++)
            {
                float h = m_prefabs[i].localPosition.y;
                minHeight = Mathf.Min(h, minHeight);
            }
            return m_prefabs.FindAll(x => x.localPosition.y <= minHeight);
        }

        List<Transform> FindAllMaxHeights()
        {
            maxHeight = -100000;
            for (int i = 0; i < m_prefabs.Count; i++)
            {
                float h = m_prefabs[i].localPosition.y;
                maxHeight = Mathf.Max(h, maxHeight);
            }
            return m_prefabs.FindAll(x => x.localPosition.y >= maxHeight);
        }

        private int m_index;
        private List<Transform> m_prefabs;
        private void RefreshDown()
        {
            var y = m_markeScrollviewY;
            // Only recycles once the scroll offset has gone past the row that m_index points at,
            // plus one cell and one and a half gaps.
            if (y <= ((float)m_index * (float)(m_cellLength + distanceY) + (1.5f * distanceY + (float)m_cellLength)))
            {
                return;
            }
            // Stops when the data has no rows beyond the pooled block, or when m_index has reached
            // the last data row.
            if ((m_realCounts / m_line_cells - m_flag * m_cellRows) <= 0 || m_index >= (m_realCounts / m_line_cells - (m_flag - 1) * m_cellRows))
            {
                return;
            }
            // The topmost pooled row is moved below the lowest one, one row step further down.
            List<Transform> list = m_prefabs.FindAll(x => x.localPosition.y >= maxHeight);
            if (list.Count == 0)
            {
                list = FindAllMaxHeights();
            }

            float distance = (float)(m_cellLength + m_cellLength * m_cell_row_Dis);
            for (int i = 0; i < list.Count; i++)
            {
                var trans = list[i];
                trans.localPosition = new Vector3(list[i].localPosition.x, minHeight - distance, 0);
                var cell = trans.GetComponent<EquipmentCell>();
                // Data index of the moved cell. E.g. with 5 visible rows, 60 pooled cells and
                // m_index 5, the first recycle shows items 60 to 63.
                var o = m_prefabs.Count + i + m_line_cells * (m_index - m_cellRows);
                UnmapCell(trans.gameObject);
                if ( o< m_list.Count)
                {
                    cell.SetOnEnable(m_list[o]);
                    trans.name = m_list[o].defineID.ToString();
                    cell.m_select.SetActive(m_list[o].defineID == m_markDefineID);
                    m_cellDic[m_list[o].defineID] = trans.gameObject;
                }
                else
                {
                    //界面上显示
                    cell.SetOnEnable(null);
                    trans.name = "unDefine" + i;
                }
            }
            m_index++;
            // The tracked extremes move with the moved row so the next FindAll picks the new top
            // and bottom rows.
            minHeight = minHeight - distance;
            maxHeight = maxHeight - distance;
        }

        private void RefreshUp()
        {
            var y = m_markeScrollviewY;
            // Recycles upward once the offset drops below the row at m_index plus half a gap, and
            // never below the first screen.
            if (y >= ((float)m_index  * (float)(m_cellLength + distanceY)) + 0.5f * distanceY)
            {
                return;
            }
            if (m_index <= m_cellRows)
            {
                return;
            }
          List<Transform> list = m_prefabs.FindAll(x => x.localPosition.y <= minHeight);
            if (list.Count <= 0)
            {
                list = FindAllMinHeights();
            }

            float distance = (float) (m_cellLength + m_cellLength*m_cell_row_Dis);
            for (int i = 0; i < list.Count; i++)
            {
                var trans1 = list[i];
                trans1.localPosition = new Vector3(list[i].localPosition.x, maxHeight + distance, 0);
                var cell = list[i].GetComponent<EquipmentCell>();
                // Data index for the row re-entering at the top. E.g. with 5 visible rows and
                // m_index 16, cells take items 40 to 43.
                var o = (i) + m_line_cells * (m_index  - 1 - m_cellRows);
                UnmapCell(trans1.gameObject);
                cell.SetOnEnable(m_list[o]);
                trans1.name = m_list[o].defineID.ToString();
                cell.m_select.SetActive(m_list[o].defineID == m_markDefineID);
                m_cellDic[m_list[o].defineID] = trans1.gameObject;
            }
            m_index--;
            minHeight = minHeight +distance;
            maxHeight = maxHeight + distance;
        }

        private void UnmapCell(GameObject go)
        {
            var keys = new List<int>();
            foreach (var pair in m_cellDic)
            {
                if (pair.Value == go)
                {
                    keys.Add(pair.Key);
                }
            }
            foreach (var key in keys)
            {
                m_cellDic.Remove(key);
            }
        }

        private void RefreshScrollBar()
        {
            if (m_realCounts <= m_counts)
            {
                return;
            }
            int x = m_realCounts / m_line_cells - m_cellRows;
            // Value is the scroll offset over the scrollable height, which is the rows beyond one
            // screen times the row step plus half a gap.
            m_scrollBar.value = m_scrollview.transform.localPosition.y / (float)(x * (m_cellLength + distanceY) + 0.5f * distanceY);
            if (m_panel == null)
            {
                m_panel =  m_scrollview.gameObject.GetComponent<UIPanel>();
            }
            // When the list is pulled past either end, the bar shrinks by the overscroll distance
            // relative to the panel height.
            if (m_scrollBar.value == 1f && m_scrollview.transform.localPosition.y > (float)(x * (m_cellLength + distanceY)))
            {
                float height = (float)(x * (m_cellLength + distanceY));
                m_scrollBar.barSize = (1f - (m_scrollview.transform.localPosition.y - height) / m_panel.height) * (m_panel.height) / ((float)(x * (m_cellLength + distanceY)) + m_panel.height);
            }
            else if (m_scrollBar.value == 0f && m_scrollview.transform.localPosition.y < 0)
            {
                m_scrollBar.barSize = (1f - -1f * m_scrollview.transform.localPosition.y / m_panel.height) * (m_panel.height) / ((float)(x * (m_cellLength + distanceY)) + m_panel.height);
            }
            else
            {
                m_scrollBar.barSize = m_panel.height / ((float)(x * (m_cellLength + distanceY) + 0.5f * distanceY) + m_panel.height);
            }
        }

        public UIScrollBar m_scrollBar;
        private UIPanel m_panel;
        private void InitBar()
        {
            if (m_panel == null)
            {
                m_panel = m_scrollview.gameObject.GetComponent<UIPanel>();
            }
            m_scrollBar.value = 0;
            int x = m_realCounts / m_line_cells - m_cellRows;
            // Bar size is the panel height over the content height, using the current offset as at
            // the top end.
            m_scrollBar.barSize = (1f - -1f * m_scrollview.transform.localPosition.y / m_panel.height) * (m_panel.height) / ((float)(x * (m_cellLength + distanceY)) + m_panel.height);
        }
    }
}
