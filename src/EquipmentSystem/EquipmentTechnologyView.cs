/*
 * Drives the equipment research screen. It has a list view of equipment option cells and a tree
 * view of technology nodes (bars joined by line sprites) for one selected tag. The first Init
 * builds the list and subscribes to events, and later calls only switch views. Opening a tag
 * builds its tree once through LoadTalent and SetLeaf, then colours the connecting lines with
 * SetLine; reopening a built tag rebinds its bars through SetData. m_fortifyDic and the two
 * multicast delegates share the bars of the built tree, and DestroyLeaf tears both down on exit or
 * disable so the next open rebuilds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EquipmentSystem;

namespace EquipmentSystem
{
    // 装备研究界面
    public class EquipmentTechnologyView : MonoBehaviour
    {

		// 退出按钮
		public GameObject m_exitButton;

		// 单个装备预览
		public GameObject m_preafabColumn;

		// 装备列表
        public UIGrid m_grid;

		// 列表滑轮
        public GameObject m_scrollview;

		// talent
		public GameObject[] m_talentPoint;
    
        /// <summary>
        /// Keyed by option id and filled once in LoadColumn. The technology-changed handler indexes
        /// it directly, so that tag must already have a cell.
        /// </summary>
        private Dictionary<TagEnum, SingleEquipmentCell> m_equmenDic = new Dictionary<TagEnum,SingleEquipmentCell>();

		// 所有的装备类型
        private List<EquipmentType> m_allTags = new List<EquipmentType>();

		// 索引
        private int m_index = 0;

        /// <summary>
        /// 铁匠铺天赋视图树
        /// </summary>
        public GameObject m_treeView;

        /// <summary>
        /// Root of the list view, active only when the view type is TreeType.List.
        /// </summary>
        public GameObject m_listView;
        // 完成Window
        public GameObject m_finishWin;

        /// <summary>
        /// Accelerates the research that is running for m_tagEnum.
        /// </summary>
        public GameObject m_finishButton;

        /// <summary>
        /// Talent tree scroll view. GetTargetTechnology and WaitLoadView move its local position,
        /// and its transform is where CancelArrow parks the arrow.
        /// </summary>
        public UIScrollView m_scrollView_talent;

        public UILabel m_finishLab;

        public GameObject m_cancelButton;

        /// <summary>
        /// Leaf prefab, hidden in Init. SetLeaf takes one instance per technology from UIPoolMgr
        /// and DestroyLeaf returns them.
        /// </summary>
        public GameObject m_leaf;

        // X连线
        public UIGrid m_leafGridX;

        // Y连线
        public UIGrid m_leafGridY;

        /// <summary>
        /// Marker shown on the bar of an explicitly chosen technology. SetArrow reparents it onto
        /// that bar and CancelArrow moves it back and hides it.
        /// </summary>
        public GameObject m_arrow;

        /// <summary>
        /// Option configs from the game config, without element 0. A count of zero means the list
        /// has not been built yet.
        /// </summary>
        private List<EquipmentOptionsConfig> m_listOptionsConfigs = new List<EquipmentOptionsConfig>();

        /// <summary>
        /// True until InitAwake first runs. It is passed by ref so InitAwake clears it, which keeps
        /// the handlers from being subscribed more than once per instance.
        /// </summary>
        private bool m_load = true;

        // 当前一级的数据
        private TagEnum m_tagEnum;

        /// <summary>
        /// Set by ShowForgingArtView. When true, LoadTalentData scrolls to the target technology,
        /// and SetData clears it afterwards.
        /// </summary>
        private bool m_isRefresh = false;

        /// <summary>
        /// Holds every bar's SetSelect and is invoked by SetTalnentShow.
        /// </summary>
        private Action<TechnologyConfig> m_callBack;

        /// <summary>
        /// Holds every bar's UpdateTechnology and is invoked after a research is accelerated or
        /// cancelled.
        /// </summary>
        private Action<TechnologyConfig> m_updateTechnology;

        /// <summary>
        /// Bars per tag in creation order. A key being present means the tree for that tag is
        /// built, and DestroyLeaf removes the key.
        /// </summary>
        private Dictionary<TagEnum, List<FortifyInforBar>> m_fortifyDic = new Dictionary<TagEnum, List<FortifyInforBar>>();

        /// <summary>
        /// Offset subtracted from the scroll position in WaitLoadView: 127 when the target sits in
        /// the last row, otherwise 0.
        /// </summary>
        private int m_posY = 0;

        private Action m_open_callBack;

		/// <summary>
		/// 子级Cell的个数
		/// </summary>
        private int count_Y = 0;

		/// <summary>
		/// 子级Cell的高度
		/// </summary>
        private int cellHeight = 0;

		/// <summary>
		/// 子级Cell的宽度
		/// </summary>
        private int cellWidth = 0;

		/// <summary>
		/// 父亲Cell的个数
		/// </summary>
        private int count_X = 0;

		/// <summary>
		/// 前一个Cell的个数
		/// </summary>
        private int count_before = 0;

        /// <summary>
        /// Tag whose bars LoadTalentData last rebound.
        /// </summary>
        private TagEnum m_nowTag;

        /// <summary>
        /// On a technology change, refreshes that tag's list cell, replays the list animations, and
        /// rebinds the tree's bars and lines. SetData does nothing for a tag whose tree is not
        /// built.
        /// </summary>
        void InitAwake (ref bool isLoad)
		{
            isLoad = false;
			EquipmentManger.GetInstance.UpdateChangeTechnologyDataEvent += (m_tag) => {
				m_equmenDic[m_tag].SetOnEnable(m_listOptionsConfigs.Find(x => x.id == m_tag));
                ResertAnimation();
                SetData(m_tag);
			};
			UIEventListener.Get(m_finishButton).onClick = QuickFinishMission;
            UIEventListener.Get(m_cancelButton).onClick = QuickCancelMission;
			// 事件
			UIEventListener.Get(m_exitButton).onClick = OnClickExitButton;
        }

		/// <summary>
		/// Switches back to the list with no tag, so no talent root is touched. It then clears the
		/// arrow and the current tree, so the next open of a tag rebuilds it.
		/// </summary>
		void OnClickExitButton (GameObject go)
		{
            ShowForgingArtView(TreeType.List, TagEnum.none);
            EquipmentWinController.GetInstance().SetCloseButtonActive(true);
            CancelArrow();
            DestroyLeaf();
		}
        /// <summary>
        /// On the first call LoadColumn builds the list and ends by showing the list view, so type
        /// only takes effect on later calls.
        /// </summary>
        public void Init(TreeType type)
        {
			if (m_load)
            	InitAwake(ref m_load);
            if (m_listOptionsConfigs.Count == 0)
            {
                NGUITools.SetActive(m_preafabColumn, false);
                NGUITools.SetActive(m_leaf, false);
				// Starts at 1, so element 0 of the game config never becomes a list cell.
				for (int i = 1; i < Main.gameConfig.equipmentOptionsConfig.Count; ++i) {
					EquipmentOptionsConfig item = Main.gameConfig.equipmentOptionsConfig [i];
					
					m_listOptionsConfigs.Add(item);
				}

				LoadColumn();
            }
            else 
            {
                ShowForgingArtView(type);
            }
        }
        /// <summary>
        /// LoadTalentData must run before m_isRefresh is cleared, because it reads the flag to
        /// decide whether to scroll.
        /// </summary>
        private void SetData(TagEnum tag)
        {
            LoadTalentData(tag);
            m_isRefresh = false;
            SetLine(tag);
        }

        private void Reposition()
        {
            m_grid.Reposition();
            m_grid.repositionNow = true;
            m_scrollview.GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// Both scroll views are frozen while a guide is running and re-enabled when it is not.
        /// </summary>
        private void CancelScrollView()
        {
            m_scrollview.GetComponent<UIScrollView>().enabled = !RailsMgr.Instance.IsGuiding();
            m_scrollView_talent.enabled = !RailsMgr.Instance.IsGuiding();
        }

        /// <summary>
        /// Invoked by name with a 0.1 s delay, so renaming this method silently breaks those calls.
        /// </summary>
        private void TalenReposition()
        {
            m_scrollView_talent.ResetPosition();
            m_scrollView_talent.transform.localPosition = Vector3.zero;
        }
        /// <summary>
        /// 获得锤子的位置
        /// </summary>
        public void GetTargetTechnology(TagEnum tag, List<TechnologyConfig> list, TechnologyConfig technology = null)
        {
            CancelArrow();

            if (TechnologyConfig.TechnologyIsStudying(tag))
            {
                TechnologyConfig studyingTechnology = TechnologyConfig.GetStudyingForifyData(tag);
                if (studyingTechnology.rowX == 1 || studyingTechnology.rowX == 2)
                {
                    Invoke("TalenReposition", 0.1f);
                }
                else
                {
                    TargetScrollViewPosition(list, studyingTechnology);
                }
                return;
            }

            if (!TechnologyConfig.TechnologyIsStudying(tag) && technology == null)
            {
                var index = 0;
                foreach (var item in list)
                {
                    if (item.currentState == StatusType.Lock)
                    {
                        break;
                    }
                    ++index;
                }
                index = Mathf.Clamp(index, 0, list.Count - 1);
                TechnologyConfig t = list[index];

                if (t == null || t.rowX == 1 || t.rowX == 2)
                {
                    t = list[0];
                    Invoke("TalenReposition", 0.1f);
                }
                else 
                {
                    TargetScrollViewPosition(list, t);
                }
                return;
            }
            else
            {
                // Reached only with a non-null technology, because the studying case has already
                // returned.
                if (technology.rowX == 1 || technology.rowX == 2)
                {
                    Invoke("TalenReposition", 0.1f);
                }
                else 
                {
                    TargetScrollViewPosition(list, technology);
                }
                if (!m_fortifyDic.ContainsKey(technology.tag))
                {
                    return;
                }

                var dic = m_fortifyDic[technology.tag];
                // Matches on technology id so the arrow lands on that technology's own bar.
                var bar = dic.Find(x => x.m_tech.id == technology.id);
                SetArrow(bar.gameObject);
            }
        }

        /// <summary>
        /// The last row is taken as the rowX of list's final element, so list is expected sorted by
        /// row. A target in that row scrolls to the last technology of the previous row, minus 127,
        /// so the bottom row is in view.
        /// </summary>
        public void TargetScrollViewPosition(List<TechnologyConfig> list, TechnologyConfig tech)
        {
            m_posY = 0;
            // 如果这个研究是最底层的那一排
            if (tech.rowX == list[list.Count - 1].rowX)
            {
                var preRow = tech.rowX - 1;
                tech = list.FindLast(x => x.rowX == preRow);
                m_posY = 127;
            }
            StopCoroutine("WaitLoadView");
            StartCoroutine(WaitLoadView(tech));
        }

        /// <summary>
        /// Shows the saving animation and waits 0.3 s for the grids to lay out before moving. The y
        /// position is (rowX - 1) * (cellHeight - 50) - m_posY; with a cellHeight of 200, rowX 4
        /// and m_posY 0 it is 450. It then repositions the talent grid whose name contains the tag.
        /// </summary>
        IEnumerator WaitLoadView(TechnologyConfig tech)
        {
            WinMgr.GetInstance().ShowSavingAnimation();
            yield return new WaitForSeconds(0.3f);
            float position = (tech.rowX - 1) * (m_leafGridY.cellHeight - 50) - m_posY;

            m_scrollView_talent.transform.localPosition = new Vector3(0, position, 0);
            WinMgr.GetInstance().HideSavingAnimation();

            var grid = new UIGrid();
            var talens = m_talentPoint;
            foreach (var item in talens)
            {
                if (item.name.Contains(tech.tag.ToString()))
                {
                    grid = item.GetComponent<UIGrid>();
                    break;
                }
            }
            grid.Reposition();
            grid.repositionNow = true;
        }

        private void SetArrow(GameObject parent)
        {
            m_arrow.transform.SetParent(parent.transform);
            m_arrow.SetActive(true);
            m_arrow.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Does nothing when the arrow is already hidden.
        /// </summary>
        private void CancelArrow()
        {
            if (!m_arrow.activeSelf)
                return;

            m_arrow.transform.SetParent(m_scrollView_talent.transform);
            m_arrow.SetActive(false);
            m_arrow.transform.localPosition = Vector3.zero;
		}

        /// <summary>
        /// 显示界面
        /// </summary>
        public void ShowForgingArtView(TreeType type, TagEnum equ_type = TagEnum.none, bool isRefresh = true)
        {
            m_isRefresh = isRefresh;
            EquipmentWinController.GetInstance().SetCloseButtonActive(type == TreeType.List);
            Reposition();
            CancelScrollView();
            m_treeView.SetActive(type == TreeType.Tree);
            // Must follow m_treeView.SetActive, because OnClickBack reads activeSelf to register
            // or remove the back action.
            OnClickBack();
            m_listView.SetActive(type == TreeType.List);
            if (equ_type == TagEnum.none)
                return;

            foreach (var item in m_talentPoint)
            {
                if (item.name.Contains(equ_type.ToString()))
                {
                    // Set before LoadTalent because SetLeaf files new bars under m_tagEnum, not
                    // under its own argument.
                    m_tagEnum = equ_type;
                    if (!m_fortifyDic.ContainsKey(equ_type))
                    {
                        LoadTalent(equ_type, item);
                        SetLine(equ_type);
                    }
                    else 
                    {
                        SetData(equ_type);
                    }
                    item.SetActive(true);
                }
                else 
                {
                    item.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Acts only on the first talent root whose name contains m_tagEnum. It returns that root's
        /// leaves to the pool and unsubscribes every bar from both delegates before dropping the
        /// entry, so the bars stop receiving callbacks. m_tagEnum itself is left unchanged.
        /// </summary>
        private void DestroyLeaf()
        {
            if( m_tagEnum == TagEnum.none )
                return ;

            for( int i = 0 ; i < m_talentPoint.Length ; i ++ )
            {
                GameObject go = m_talentPoint[i];
                if( go.name.Contains(m_tagEnum.ToString()) )
                {
                    UIPoolMgr.DestroyTargetChildren( go , m_leaf );
                    List<FortifyInforBar> bars;
                    if (m_fortifyDic.TryGetValue(m_tagEnum, out bars))
                    {
                        foreach (var bar in bars)
                        {
                            m_callBack -= bar.SetSelect;
                            m_updateTechnology -= bar.UpdateTechnology;
                        }
                    }
                    m_fortifyDic.Remove( m_tagEnum );
                    break;
                }
            }
        }

        /// <summary>
        /// Lays out one row grid per row, with count_Y taken from the last sorted entry's rowX.
        /// Line lengths use half the parent cell size, plus 3 on the height. For rows holding 1, 3
        /// and 2 technologies, the row with index 1 gets count_before 1 and count_X 3, so SetLeaf
        /// runs three times with k = 0..2.
        /// </summary>
        private void LoadTalent( TagEnum tag , GameObject parent )
        {
            List<TechnologyConfig> dataList = TechnologyConfig.GetForifyData( tag );
            dataList.Sort( new TechnologyCompare() );
            int count = dataList.Count;
            count_Y = dataList[count-1].rowX;
            cellHeight = ((int)(parent.GetComponent<UIGrid>().cellHeight))/2 + 3 ;
            cellWidth =((int) (parent.GetComponent<UIGrid>().cellWidth))/2;
            for (int i = 0; i < count_Y; ++i)
            {
                GameObject go ;
                // Row objects are named "1", "2", and so on and reused by name. A new row is added
                // only when the child count equals i.
                if( parent.transform.childCount == i )
                {
                    go = NGUITools.AddChild(parent,m_leafGridX.gameObject);
                    go.name = (i + 1).ToString();
                }
                else 
                {
                    go = parent.transform.Find( (i + 1).ToString() ).gameObject;
                }
                
                var _list = dataList.FindAll(x => x.rowX == i + 1);
                // count_before and count_X are fields that SetLeaf reads, so they must be set for
                // this row before its SetLeaf calls.
                count_before = dataList.FindAll(x => x.rowX == i).Count;
                count_X = dataList.FindAll(x => x.rowX == i + 1).Count;
                for (int j = 0; j < count_X; ++j)
                {
                    SetLeaf(go, i, j, _list);
                }
                
                go.GetComponent<UIGrid>().repositionNow = true;
            }
            parent.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// i is the 0-based row and k the position within _list. Each leaf starts with all three
        /// line sprites in the grey style, and SetLine recolours them later. The second child is
        /// named row_column, for example "2_1" for i = 1, k = 0.
        /// </summary>
        private void SetLeaf(GameObject trans, int i, int k, List<TechnologyConfig> _list)
        {
            GameObject go = UIPoolMgr.InstantiateObject(trans.transform, m_leaf);
            go.transform.GetChild(1).name = (i + 1) + "_" + (k + 1);
            go.name = "leaf_" + (k+1).ToString();
            UISprite top    = go.transform.FindChild("lineVerticalTop").GetComponent<UISprite>();
            UISprite bottom = go.transform.FindChild("lineVerticalBottom").GetComponent<UISprite>();
            UISprite right  = go.transform.FindChild("lineHorizontal").GetComponent<UISprite>();
            top.SetUISpriteNameUsingXmlId("technology_equipment_line_1");
            bottom.SetUISpriteNameUsingXmlId("technology_equipment_line_1");
            right.SetUISpriteNameUsingXmlId("technology_equipment_line_1");
            top.color    = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
            bottom.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
            right.color  = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
            var height = right.height;

            FortifyInforBar fortifyInforBar = go.GetComponent<FortifyInforBar>();
            // Keyed by m_tagEnum, so callers set m_tagEnum before building.
            if (!m_fortifyDic.ContainsKey(m_tagEnum))
            {
                m_fortifyDic.Add(m_tagEnum, new List<FortifyInforBar>());
            }
            m_fortifyDic[m_tagEnum].Add(fortifyInforBar);
            //添加方法到事件中
            fortifyInforBar.Init(_list[k]);
            // DestroyLeaf removes these handlers again. DestoryTalent and the other LoadTalentData
            // overload reset the delegates to null.
            m_callBack += fortifyInforBar.SetSelect;
            m_updateTechnology += fortifyInforBar.UpdateTechnology;
            bottom.gameObject.SetActive(true);
            top.gameObject.SetActive(true);
            right.gameObject.SetActive(true);
            // The first row has no line above it and the last row none below. Vertical lines are
            // cellHeight long, which is half the grid cell height plus 3.
            if (i == 0)
            {
                top.gameObject.SetActive(false);
                bottom.SetDimensions(cellHeight, height);
            }
            else if (i == count_Y - 1)
            {
                bottom.gameObject.SetActive(false);
                top.SetDimensions(cellHeight, height);
            }
            else
            {
                top.SetDimensions(cellHeight, height);
                bottom.SetDimensions(cellHeight, height);
            }
            top.transform.localPosition = Vector3.zero;
            bottom.transform.localPosition = Vector3.zero;

            // Horizontal connector. The first row has none. With three in a row, k % 3 maps to the
            // TopLeft, Top and TopRight pivots; the middle bar spans two half cells and the outer
            // ones take cellHeight.
            if (i == 0)
            {
                right.gameObject.SetActive(false);
                right.SetDimensions(cellWidth, height);
            }
            else if (count_X == 3)
            {
                right.pivot = (UIWidget.Pivot)(k % (count_X = Mathf.Min(3, count_X)));
                var len = k == 1 ? cellWidth * 2 : cellHeight;
                right.SetDimensions(len, height);
            }
            else if (count_X == 2)
			{
				//     ┌A
				//  ┌ B┘
				//  A └
				//      B
				//各个cell不在起始高度上、折线按顶对齐设置折线高度
				//防止横线超出左右cell
				if(count_before > 2)
				{
					right.pivot = UIWidget.Pivot.Top;
					right.SetDimensions(cellWidth * 2 + 5, height);
				}
				else
				{
					right.pivot = k==0 ? UIWidget.Pivot.TopLeft: UIWidget.Pivot.TopRight;
					right.SetDimensions(cellWidth + 5, height);
				}
            }
            else
            {
                if (count_before > 1)
                {
					right.pivot = UIWidget.Pivot.Top;
                    right.SetDimensions(cellWidth * (count_before + count_before % 2), height);
                }
                else
                {
                    right.gameObject.SetActive(false);
                    right.SetDimensions(cellWidth, height);
                }
            }
            // Raises the horizontal line by cellHeight so it sits at the top of the leaf's
            // vertical line.
            right.transform.localPosition = new Vector3(0, cellHeight, 0);
        }

        /// <summary>
        /// Rebinds the bars already built for tag to fresh sorted data by index. It relies on the
        /// data having the same count and order as when LoadTalent built them, and does nothing for
        /// a tag that was never built.
        /// </summary>
        private void LoadTalentData(TagEnum tag)
        {
            if (!m_fortifyDic.ContainsKey(tag))
            {
                return;
            }
            m_nowTag = tag;
            List<TechnologyConfig> dataList = TechnologyConfig.GetForifyData(tag);
            dataList.Sort(new TechnologyCompare());

            var dic = m_fortifyDic[tag];
            for (var i = 0; i < dic.Count; ++i)
            {
                var technologyConfig = dataList[i];
                FortifyInforBar fortifyInforBar = dic[i];
                fortifyInforBar.Init(technologyConfig);                
            }
            // Scrolling to the current research only happens when the view was opened with
            // isRefresh. SetData clears the flag afterwards.
            if (m_isRefresh)
            {
                GetTargetTechnology(tag , dataList);
            }
        }

        /// <summary>
        /// Walks the rows from 1 to the last bar's row and stops at the first empty row. If every
        /// bar in the previous row is Reach (true for row 1, which has none), the row's top and
        /// horizontal lines are highlighted, plus the bottom line of each bar that is itself Reach.
        /// Otherwise only the Reach bars get all three lines highlighted. It never resets lines to
        /// grey.
        /// </summary>
        private void SetLine(TagEnum tag)
        {
            if (!m_fortifyDic.ContainsKey(tag))
            {
                return;
            }
            var dic = m_fortifyDic[tag];
            var row = dic[dic.Count - 1].m_tech.rowX;
            for (int i = 1; i <= row; i++)
            {
                var curLiVer = dic.FindAll(x => x.m_tech.rowX == (i - 1));
                var curRow =  dic.FindAll(x => x.m_tech.rowX == i);

				bool hideVerLine = true;
				if(curRow.Count == 0)
					return;

				foreach(var bar in curLiVer)
				{
					if(bar.m_tech.currentState == StatusType.Reach)
					continue;

					hideVerLine = false;
					break;
				}

				foreach(var bar  in curRow)
				{
					var trans = bar.transform;

					var topSp = trans.FindChild("lineVerticalTop").GetComponent<UISprite>();
					var buttomSp = trans.FindChild("lineVerticalBottom").GetComponent<UISprite>();
					var horizontalSp = trans.FindChild("lineHorizontal").GetComponent<UISprite>();

					if(hideVerLine)
					{
                        horizontalSp.SetUISpriteNameUsingXmlId("technology_equipment_line_2");
                        topSp.SetUISpriteNameUsingXmlId("technology_equipment_line_2");

                        horizontalSp.color = Color.white;

                        topSp.color = Color.white;

                        if (bar.m_tech.currentState == StatusType.Reach)
                        {
                            buttomSp.SetUISpriteNameUsingXmlId("technology_equipment_line_2");
                            buttomSp.color = Color.white;
                        }
					}
					else if(bar.m_tech.currentState == StatusType.Reach)
					{
                        buttomSp.SetUISpriteNameUsingXmlId("technology_equipment_line_2");
                        horizontalSp.SetUISpriteNameUsingXmlId("technology_equipment_line_2");
                        topSp.SetUISpriteNameUsingXmlId("technology_equipment_line_2");

                        buttomSp.color = Color.white;
                        horizontalSp.color = Color.white;
                        topSp.color = Color.white;

					}
				}
            }
        }

        /// <summary>
        /// Element 0 of grids is m_leafGridY itself, so the loop returns the leaves of its nested
        /// grids to the pool before the children are destroyed and both delegates are cleared.
        /// </summary>
        private void DestoryTalent()
        {
            var grids = m_leafGridY.GetComponentsInChildren<UIGrid>(true);
            for ( int i = 1 ; i < grids.Length ; i ++ )
            {
                UIPoolMgr.DestroyChildren(grids[i].gameObject , m_leaf);
            }
            Util.DestroyChildren(m_leafGridY.gameObject, true);
            m_callBack = null;
            m_updateTechnology = null;
        }

        //加载布局
        private void LoadColumn()
        {
            foreach (var item in m_listOptionsConfigs)            
            {
                var go = NGUITools.AddChild(m_grid.gameObject, m_preafabColumn);
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.name = m_listOptionsConfigs[m_index].id.ToString();
                SingleEquipmentCell cell = go.GetComponent<SingleEquipmentCell>();
                cell.SetOnEnable(m_listOptionsConfigs[m_index]);
                m_equmenDic.Add(m_listOptionsConfigs[m_index].id, cell);
                ++m_index;
                NGUITools.SetActive(go, true);
            }
            m_grid.Reposition();
            m_grid.repositionNow = true;
            ShowForgingArtView(TreeType.List);
        }

        /// <summary>
        /// Binds bars that already exist under go using pos[0] as the 1-based row and pos[1] as the
        /// 1-based column. Matched rows and cells are renamed with "_row" so the cleanup pass keeps
        /// them. The pass destroys other children without "_row" or "line", and "leaf" children
        /// inside kept rows. Destroy is deferred to the end of the frame, so childCount stays
        /// stable during the loops.
        /// </summary>
        private void LoadTalentData(TagEnum tag, GameObject go)
        {
            var technologyConfig = TechnologyConfig.GetForifyData(tag);
            m_tagEnum = tag;
            m_callBack = null;
            m_updateTechnology = null;
            for (var i = 0; i < technologyConfig.Count; ++i)
            {
                var tech = technologyConfig[i];
                var parentIndex = tech.pos[0];
                var index = tech.pos[1];
                var parent = go.transform.GetChild(int.Parse(parentIndex) - 1);
                if (parent != null)
                {
                    var child = parent.GetChild(int.Parse(index) - 1);
                    if (child != null)
                    {
                        var fortifyInforBar = child.GetComponent<FortifyInforBar>();
                        fortifyInforBar.Init(tech);
                        //添加方法到事件中
                        m_callBack += fortifyInforBar.SetSelect;
                        m_updateTechnology += fortifyInforBar.UpdateTechnology;
                        child.name = index + "_row";
                    }
                    else
                    {
                        DBG.LogError("not match FortifyInforBar");
                    }
                    parent.name = parentIndex + "_row";
                }
                else
                {
                    DBG.LogError("not match TechnologyConfig");
                }
            }

            for (int i = 0; i < go.transform.childCount; ++i)
            {
                var child = go.transform.GetChild(i);
                if (!child.name.Contains("_row") && !child.name.Contains("line"))
                {
                    GameObject.Destroy(child.gameObject);
                    continue;
                }

                for (var j = 0; j < child.childCount;++j)
                {
                    if (child.transform.GetChild(j).name.Contains("leaf"))
                    {
                        GameObject.Destroy(child.transform.GetChild(j).gameObject);
                    }
                }
            }
        }
        //修改显示
        public void SetOptionsShow(TagEnum option)
        {
            foreach (var tagenum in m_equmenDic.Keys)
            {
                m_equmenDic[tagenum].SetSelect(option == tagenum);
            }
        }
        /// <summary>
        /// 修改天赋显示
        /// </summary>
        /// <param name="tech"></param>
        public void SetTalnentShow(TechnologyConfig tech)
        {
            if (m_callBack != null)
                m_callBack(tech);
            CancelArrow();
        }
        #region 测试
        /// <summary>
        /// Acts only while a research for m_tagEnum is running. Once the manager finishes the
        /// acceleration, every bar is told to update.
        /// </summary>
        private void QuickFinishMission(GameObject go)
        {
            DBG.AddEventHistory("research_win_finish");

            if (!TechnologyConfig.TechnologyIsStudying(m_tagEnum))
            {
                return;
            }
            var tech = TechnologyConfig.GetStudyingForifyData(m_tagEnum);
			EquipmentManger.GetInstance.AccelerateTechnologyMission(tech, () => {
				if (m_updateTechnology != null)
					m_updateTechnology(tech);
			});
        }

        /// <summary>
        /// Asks for confirmation with localized texts. Only on yes does it end the research and
        /// push the update to every bar.
        /// </summary>
        private void QuickCancelMission(GameObject go)
        {
			
			if (!TechnologyConfig.TechnologyIsStudying(m_tagEnum))
			{
				return;
			}
			var tech = TechnologyConfig.GetStudyingForifyData(m_tagEnum);
			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("blacksmith_cancel_title");
			string desc = Main.GetInstance().miscMessagesMgr.GetWithLoc("restart_forge");
			WinMgr.GetInstance().ShowYesNoPopup(title, desc, () =>
			{
				EquipmentManger.GetInstance.EndTechnologyStudying(tech);
				if (m_updateTechnology != null)
					m_updateTechnology(tech);
			});
            
        }
        #endregion

        /// <summary>
        /// Restarts every Animation under the list grid, inactive ones included.
        /// </summary>
        private void ResertAnimation()
        {
            var ars = m_grid.transform.GetComponentsInChildren<Animation>(true);
            foreach (var ar in ars)
            {
                ar.Stop();
                ar.Play();
            }
        }

        /// <summary>
        /// While the tree is visible, registers it with the window manager so a back action returns
        /// to the list through OnClickExitButton; otherwise it unregisters it.
        /// </summary>
        public void OnClickBack()
        {
            if (m_treeView.activeSelf)
            {
                WinMgr.GetInstance().AddOpenedWindowWithAction(m_treeView.gameObject, () => 
                {
					OnClickExitButton(m_exitButton);
                });
            }
            else 
            {
                WinMgr.GetInstance().RemoveOpenedWindow(m_treeView.gameObject);
            }
        }

        /// <summary>
        /// Tears down the current tree so it is rebuilt the next time it is shown.
        /// </summary>
        void OnDisable()
        {
            DestroyLeaf();
        }
    }
}
