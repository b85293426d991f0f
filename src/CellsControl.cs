/*
 * Shows the items in an inventory bag in a scrolling grid of four columns. Tabs filter the items
 * by type, a detail view shows the selected item, and buttons use gift packs or recycle equipment.
 * Only 4*(row+1) cell objects exist: as the panel passes a row boundary, Update moves a whole row
 * of them to the other end of the grid and refills it from goods, tracking the position in t, x
 * and p. A tab click reloads goods from ReceiveDataManager.showInBag through ResetCells, which
 * runs InitCells, RowNum and LoadCells in that order. init must run first; it wires the buttons
 * and starts CreateCells, which builds the pool and opens the all tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EquipmentSystem;

public class CellsControl : MonoBehaviour
{
	public GameObject cellsparent;

	public GameObject cell;

	public GameObject infoBar;

	public GameObject infoBarParent;

	/// <summary>
	/// Title width for an info bar whose title IsNatural_Number accepts; the label then resizes
	/// freely from this width.
	/// </summary>
	private const int m_length_old = 76;

	/// <summary>
	/// Title width for every other info bar title; the label keeps this width and grows in height,
	/// so long titles wrap.
	/// </summary>
	private const int m_length_new = 490;

	public const int INFOBAR_NUM = 20;

	public UISprite cellLight;

	/// <summary>
	/// Pool of 4*(row+1) cloned cells, 24 with row 5. CreateCells fills it once, and after that its
	/// cells are only repositioned and refilled.
	/// </summary>
	public List<GameObject> cells;

    /// <summary>
    /// Info bars created on demand by showDescriptionInfobar; the list only grows, and bars beyond
    /// the current data are hidden.
    /// </summary>
    public List<GameObject> infoBarList;

    /// <summary>
    /// Items of the current tab in display order; goods[n] belongs in grid row n/4, column n%4.
    /// </summary>
    private List<ItemBase> goods = new List<ItemBase>();

    /// <summary>
    /// Number of grid rows the current goods need, never less than row; set by RowNum.
    /// </summary>
    private int cellsRow = 4;

    /// <summary>
    /// Pool cell that holds the highlight; it is a cell object, so after recycling it may show a
    /// different item.
    /// </summary>
    public GameObject selectedGoods;

    /// <summary>
    /// defineID of the selected item, or -1 when nothing is selected. Update and
    /// UpdateGoodsOnKnapsack compare cells against it to light whichever pool cell now shows that
    /// item.
    /// </summary>
    private int selectedItemBaseID = -1;

	/// <summary>
	/// Set once CreateCells has built the pool and loaded the first tab.
	/// </summary>
	public bool isInit;

	public GameObject root;

	public GameObject knapsackPanel;

	public GameObject closeKnapsack;

	public GameObject question;

	public GameObject goodsUseButton;

	public GameObject tagAll;

	public GameObject tagAllLight;

	public GameObject knapsack;

	public GameObject tagMaterials;

	public GameObject tagMaterialsLight;

	public GameObject tagEquip;

	public GameObject tagEquipLight;

	public GameObject tagGift;

	public GameObject tagGiftLight;

	public GameObject tagCulture;

	public GameObject tagCultureLight;

	public GameObject goodsShowBackground;

	public GameObject goodsShowLeft;

	public GameObject goodsShowParents;

	public GameObject GoodsChooseShow;

	public GameObject noGoodsShowLeft;

	public GameObject GoodsExplainPanel;

	public GameObject allNotifSprite;

	public GameObject materialsNotifSprite;

	public GameObject equipNotifSprite;

	public GameObject giftNotifSprite;

	public GameObject cultureNotifSprite;

	public GameObject descriptionStr;

	public GameObject equipmentWears;

	public GameObject equipmentRemove;

	/// <summary>
	/// Index in goods of the item shown by the pool cell at x, that is, the first item of the
	/// topmost pooled row; it moves in steps of 4 and is reset to 0 by ResetCells.
	/// </summary>
	public int t;

	/// <summary>
	/// Scroll y at which Update last recycled a row; comparing against it tells the scroll
	/// direction.
	/// </summary>
	private float p;

	/// <summary>
	/// Number of grid rows visible at once; the pool holds one extra row.
	/// </summary>
	private int row = 5;

	/// <summary>
	/// Index in cells of the topmost pool cell. It wraps at 4*(row+1), so the pool works as a ring
	/// of rows.
	/// </summary>
	private int x;

	/// <summary>
	/// Cell side in pixels. The row pitch is cellsWidth*(1+cellsRowDistance), e.g. 211*1.15 =
	/// 242.65.
	/// </summary>
	private double cellsWidth;

	/// <summary>
	/// Vertical gap between rows as a fraction of cellsWidth.
	/// </summary>
	private double cellsRowDistance;

	/// <summary>
	/// Horizontal gap between columns as a fraction of cellsWidth; CreateCells sets it to 0.
	/// </summary>
	private double cellsLineDistance;

	/// <summary>
	/// defineID of the last gift stack or equipment removed by this class.
	/// </summary>
	private int giftID = -1;

	public Transform parentsPosition;

	public UIScrollBar cellsScrollbar;

	public UILabel tag_all;

	public UILabel tag_materials;

	public UILabel tag_equip;

	public UILabel tag_gift;

	public UILabel tag_culture;

    public UILabel equipmentWearsLabel;

    public UILabel equipmentRemoveLabel;

	public UILabel noGoods;

	public UILabel buttonUse;

	/// <summary>
	/// Read from tag_all in init before any tab is highlighted, and used for every inactive tab
	/// label.
	/// </summary>
	private Color32 tabLabelUnEnableColor;

	private Color32 tabLabelEnableColor = new Color32(150, 76, 26, 211);

	/// <summary>
	/// Tab last opened by ClickTagPage; UpdateGoodsOnKnapsack treats none as all.
	/// </summary>
	public BagTag m_currentBagTag = BagTag.none;

	/// <summary>
	/// Static refresh hook. init and UseGoods point it at UpdateGoodsOnKnapsack only when it is
	/// null, and OnClickCloseBag and UseGoods clear it.
	/// </summary>
	public static Action<ItemBase, BagState> RefreshBagData;

    /// <summary>
    /// Wires the click handlers, localizes the labels and starts CreateCells, keeping root hidden
    /// until that coroutine finishes. The question, use, wear and remove handlers act on the item
    /// loaded into the template cell, which ShowGoods also fills as the detail view.
    /// </summary>
    public void init()
    {
		// Must be read before TabLabelChangeColor first runs, so that it holds the label's initial
		// color.
		tabLabelUnEnableColor = tag_all.color;

        base.gameObject.SetActive(true);
		this.root.SetActive(false);
		// Assigned only when empty, so an existing handler is kept.
		if (RefreshBagData == null) {
			RefreshBagData = new Action<ItemBase, BagState>(this.UpdateGoodsOnKnapsack);
		}
		UIEventListener.Get(this.closeKnapsack).onClick = new UIEventListener.VoidDelegate(this.OnClickCloseBag);
		UIEventListener.Get(this.tagAll).onClick = delegate(GameObject go)
		{
			this.ClickTagPage(BagTag.all);
		};
		UIEventListener.Get(this.tagMaterials).onClick = delegate(GameObject go)
		{
			this.ClickTagPage(BagTag.materials);
		};
		UIEventListener.Get(this.tagEquip).onClick = delegate(GameObject go)
		{
			this.ClickTagPage(BagTag.equip);
		};
		UIEventListener.Get(this.tagGift).onClick = delegate(GameObject go)
		{
			this.ClickTagPage(BagTag.gift);
		};
		UIEventListener.Get(this.tagCulture).onClick = delegate(GameObject go)
		{
			this.ClickTagPage(BagTag.culture);
		};
		UIEventListener.Get(this.question).onClick = delegate(GameObject go)
		{
			// The template cell holds the item shown in the detail view, so this opens information
			// on the selected item.
			this.cell.GetComponent<InitCellsShow>().item.ShowInforWin();
		};
		UIEventListener.Get(this.goodsUseButton).onClick = delegate(GameObject go)
		{
			// The use window reports the chosen count back through UseGoods.
			WinMgr.GetInstance().ShowBagUseWin(this.cell.GetComponent<InitCellsShow>().item, new Action<ItemBase, int>(this.UseGoods));
		};
		UIEventListener.Get(this.equipmentWears).onClick = delegate(GameObject go)
		{
			this.OnClickCloseBag(this.closeKnapsack);
            // Closes the bag first, then opens the hero window on the hero stored in the
            // equipment; the cast expects the detail item to be Equipment.
            WinMgr.GetInstance().ShowHerosWinWithHero(((Equipment)this.cell.GetComponent<InitCellsShow>().item).heroID, null, HerosWinController.HeroTab.LEVELUP);
		};
        UIEventListener.Get(this.equipmentRemove).onClick = delegate(GameObject go)
        {
            this.EquipmentRemove();
        };

		tag_all.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_tag_all");
		tag_materials.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_tag_materials");
		tag_equip.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_tag_equip");
		tag_gift.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_tag_gift");
		tag_culture.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_tag_culture");
		equipmentWearsLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("for_equipped");
		equipmentRemoveLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("recycling_confirm");
		noGoods.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_noGoods");
		buttonUse.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_button_use");

		// The scroll view queries ItemsAvailableToLoad through this event.
		this.parentsPosition.gameObject.GetComponent<UIScrollView>().ItemsAvailableToLoadEvent += new UIScrollView.ItemsAvailableToLoad(this.ItemsAvailableToLoad);
		// The coroutine runs over several frames, so init returns before the pool exists; that is
		// why isInit and root are set only at its end.
		base.StartCoroutine(this.CreateCells());
		base.StopCoroutine(this.CreateCells());
		
		//自定义比较器。
		infoBarParent.GetComponent<UIGrid>().onCustomSort = SortInfoBar;
	}

	/// <summary>
	/// Fills the detail area with info bars, reusing bars by index and creating more only when the
	/// list is longer than infoBarList. Each new bar gets its creation index as sortNum, so
	/// SortInfoBar keeps the grid in list order. For example, with 6 bars and a 4-entry list, bars
	/// 0 to 3 are filled and shown and bars 4 and 5 are hidden.
	/// </summary>
	public void showDescriptionInfobar(List<InfoBarData> list)
	{
		if (infoBarList.Count < list.Count)// first or add few
		{
			for (int i = infoBarList.Count; i < list.Count; ++i)
			{
				infoBarList.Add(NGUITools.AddChild (infoBarParent, infoBar));
				infoBarList[i].GetComponent<InfoBarSortNum>().sortNum = i;
			}
		}
		for (int i = 0; i < list.Count; ++i)
		{
			var infoBarController = infoBarList[i].GetComponent<InfoBarController>();
			infoBarController.SetData(list[i]);
			//Title for equipment should be green.
			if (list[i].flag)
			{
				infoBarController.titleLabel.color = Color.green;
			}
			else
			{
				infoBarController.titleLabel.color = Color.white;
			}


            //修改标题换行显示.
            if (EquipmentManger.GetInstance.IsNatural_Number(list[i].title))
            {
                // When IsNatural_Number accepts the title, the label sizes itself to its text from
                // the narrow width; otherwise the text wraps inside the wide width.
                infoBarController.titleLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                infoBarController.titleLabel.SetDimensions(m_length_old, infoBarController.titleLabel.height);
            }
            else
            {
                infoBarController.titleLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
                infoBarController.titleLabel.SetDimensions(m_length_new, infoBarController.titleLabel.height);
            }

			infoBarList[i].SetActive(true);
		}

		for (int i = list.Count; i < infoBarList.Count; ++i)
		{
			infoBarList[i].SetActive(false);
		}

		// The grid re-sorts with SortInfoBar, so reused and new bars line up by sortNum.
		infoBarParent.GetComponent<UIGrid>().repositionNow = true;
		// The info bars and the plain description share the area, and only one of them is visible.
		descriptionStr.SetActive(false);
		infoBarParent.SetActive(true);
	}

	/// <summary>
	/// Alternative to showDescriptionInfobar: hides the bars and shows plain text.
	/// </summary>
	public void showDescriptionStr(string str)
	{
		infoBarParent.SetActive(false);
		descriptionStr.GetComponent<UILabel>().text = str;
		descriptionStr.SetActive(true);
	}

	/// <summary>
	/// Returns -1 when the panel is at or beyond either end of its scroll range and 1 inside it.
	/// The top end is 0. The bottom end is (cellsRow-row) row pitches plus half a gap; with 8 rows
	/// that is 3*242.65 + 15.825 = 743.775.
	/// </summary>
	private int ItemsAvailableToLoad(bool scrollToTop)
	{
		if (parentsPosition.localPosition.y <= 0f || parentsPosition.localPosition.y >= (float)(cellsRow - row) * (float)(cellsWidth + cellsWidth * cellsRowDistance) + 0.5 * cellsRowDistance * cellsWidth)
		{
			return -1;
		}
		return 1;
	}

	private void OnEnable()
	{
		// Registers the window so WinMgr can close it through OnClickCloseBag; OnDisable
		// unregisters it.
		WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, delegate
        {
			this.OnClickCloseBag(this.closeKnapsack);
		});
	}

	private void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
	}

	/// <summary>
	/// Recycles pooled rows as the panel scrolls and keeps the scrollbar in step. Scrolling down
	/// past the lower edge of the row at t/4 moves the four cells starting at x down by row+1
	/// pitches, fills them with goods from t+24 onward, and advances x and t by 4. Scrolling up
	/// does the reverse. Recycling happens only when there are more rows than fit on screen.
	/// </summary>
	private void Update()
	{
		if (this.cellsRow > this.row)
		{
			// The down threshold is the bottom of the topmost pooled row: (t/4)*242.65 + 226.825
			// with the default sizes, e.g. 469.475 for t = 4. The second test stops recycling once
			// the last row is in the pool; with 8 rows, t stops at 8*4-24 = 8.
			if (this.parentsPosition.localPosition.y > (float)(this.t / 4) * (float)(this.cellsWidth + this.cellsRowDistance * this.cellsWidth) + (float)(0.5 * this.cellsRowDistance * this.cellsWidth + this.cellsWidth) && this.t < this.cellsRow * 4 - (this.row + 1) * 4)
			{
				// Recycles only while moving down, measured against the position of the last
				// recycle.
				if (this.parentsPosition.localPosition.y > this.p)
				{
					for (int i = 0; i < 4; i++)
					{
						// Moves the cell from the top row of the pool to just below its bottom
						// row.
						this.cells[this.x].transform.localPosition = new Vector3(this.cells[this.x].transform.localPosition.x, this.cells[this.x].transform.localPosition.y - (float)(this.row + 1) * (float)(this.cellsWidth + this.cellsWidth * this.cellsRowDistance), this.cells[this.x].transform.localPosition.z);
						// Cells past the end of goods are cleared, which leaves the final partial
						// row empty.
						if (this.t + (this.row + 1) * 4 < this.goods.Count)
						{
							this.cells[this.x].GetComponent<InitCellsShow>().InitCells(this.goods[this.t + (this.row + 1) * 4]);
							this.cells[this.x].GetComponent<InitCellsShow>().ShowCellsMassage();
				        }
				        else
				        {
							this.cells[this.x].GetComponent<InitCellsShow>().InitClear();
				        }
						
						// Restores the highlight by item, since the cell may now show a different
						// item than before.
						if (this.cells[this.x].GetComponent<InitCellsShow>().item.defineID != this.selectedItemBaseID)
						{
							this.cells[this.x].GetComponent<InitCellsShow>().iconLight.gameObject.SetActive(false);
				        }
				        else
				        {
							this.cells[this.x].GetComponent<InitCellsShow>().iconLight.gameObject.SetActive(true);
				        }
						this.x++;
						this.t++;
					}

					this.p = this.parentsPosition.localPosition.y;

					// Wraps x so the next recycle takes the row at the start of the pool.
					if (this.x == (this.row + 1) * 4)
					{
						this.x = 0;
					}
				}
			}

			// The up threshold is the top of the topmost pooled row plus half a gap, (t/4)*242.65
			// + 15.825, and the panel must still be moving up; t > 0 stops recycling at the first
			// row.
			if (this.parentsPosition.localPosition.y < (float)(this.t / 4) * (float)(this.cellsWidth + this.cellsRowDistance * this.cellsWidth) + (float)(0.5 * this.cellsRowDistance * this.cellsWidth) && this.t > 0 && this.parentsPosition.localPosition.y < this.p)
			{
				// Before stepping back, x moves from 0 to the end of the ring, so the row taken is
				// the last one.
				if (this.x == 0)
				{
					this.x = (this.row + 1) * 4;
				}
				// Steps backwards, so the four cells of the previous ring row move above the pool
				// and receive goods t-4 to t-1 of the old t.
				for (int i = 0; i < 4; i++)
				{
					this.x--;
					this.t--;
					this.cells[this.x].transform.localPosition = new Vector3(this.cells[this.x].transform.localPosition.x, this.cells[this.x].transform.localPosition.y + (float)(this.row + 1) * (float)(this.cellsWidth + this.cellsWidth * this.cellsRowDistance), this.cells[this.x].transform.localPosition.z);
					this.cells[this.x].GetComponent<InitCellsShow>().InitCells(this.goods[this.t]);
					this.cells[x].GetComponent<InitCellsShow>().ShowCellsMassage();
					if (this.cells[this.x].GetComponent<InitCellsShow>().item.defineID != this.selectedItemBaseID)
					{
						this.cells[this.x].GetComponent<InitCellsShow>().iconLight.gameObject.SetActive(false);
		            }
		            else
		            {
						this.cells[this.x].GetComponent<InitCellsShow>().iconLight.gameObject.SetActive(true);
		            }
		        }
		
		        this.p = this.parentsPosition.localPosition.y;
			}
		}
		// The scrollbar value is y divided by the full scroll range. When the panel is dragged
		// past an end, the bar shrinks by the overshoot as a fraction of the panel height.
		if (this.row != this.cellsRow)
		{
			this.cellsScrollbar.value = this.parentsPosition.localPosition.y / (float)((this.cellsRow - this.row) * (this.cellsWidth + this.cellsWidth * this.cellsRowDistance) + 0.5 * this.cellsRowDistance * this.cellsWidth);
			if (this.cellsScrollbar.value == 1f && this.parentsPosition.localPosition.y > (float)((this.cellsRow - this.row) * (this.cellsWidth + this.cellsWidth * this.cellsRowDistance)))
			{
				// Bottom overshoot: the bar size is (H - overshoot) / (height of the extra rows +
				// H), where H is the panel height. For example, H = 1000, 3 extra rows and 100
				// past the end give 900/1727.95 ≈ 0.52.
				this.cellsScrollbar.barSize = (1f - (this.parentsPosition.localPosition.y - (float)((this.cellsRow - this.row) * (this.cellsWidth + this.cellsWidth * this.cellsRowDistance))) / this.parentsPosition.gameObject.GetComponent<UIPanel>().height) * this.parentsPosition.gameObject.GetComponent<UIPanel>().height / ((float)((this.cellsRow - this.row) * (this.cellsWidth + this.cellsWidth * this.cellsRowDistance)) + this.parentsPosition.gameObject.GetComponent<UIPanel>().height);
			}
			else if (this.cellsScrollbar.value == 0f && this.parentsPosition.localPosition.y < 0f)
			{
				// Top overshoot: the same formula, with -y as the overshoot.
				this.cellsScrollbar.barSize = (1f - -1f * this.parentsPosition.localPosition.y / this.parentsPosition.gameObject.GetComponent<UIPanel>().height) * this.parentsPosition.gameObject.GetComponent<UIPanel>().height / ((float)((this.cellsRow - this.row) * (this.cellsWidth + this.cellsWidth * this.cellsRowDistance)) + this.parentsPosition.gameObject.GetComponent<UIPanel>().height);
			}
			else
			{
				// Without overshoot, the bar size is the panel height divided by the scroll range
				// plus the panel height.
				this.cellsScrollbar.barSize = this.parentsPosition.gameObject.GetComponent<UIPanel>().height / ((float)((this.cellsRow - this.row) * (this.cellsWidth + this.cellsWidth * this.cellsRowDistance) + 0.5 * this.cellsRowDistance * this.cellsWidth) + this.parentsPosition.gameObject.GetComponent<UIPanel>().height);
			}
		}
	}

	//创建Cell
	private IEnumerator CreateCells()
	{
        // Places the grid parent at minus the width and plus half the height of goodsShowParents;
        // SortCells positions cells relative to it.
        this.cellsparent.transform.localPosition = new Vector3((float)(this.goodsShowParents.GetComponent<UIWidget>().width*-1), (float)(this.goodsShowParents.GetComponent<UIWidget>().height/2), 0f);
		this.cellsWidth = 211.0;//商品栏格子控制。
        this.row = 5;//商品栏纵向显示数量控制。
        this.cellsLineDistance = 0.0;
	    this.cellsRowDistance = 0.15000000596046448;
	    // The template is sized before cloning, so every clone gets this size and a collider 30
	    // pixels larger than the sprite on each side.
	    this.cell.GetComponent<UISprite>().SetDimensions((int)this.cellsWidth, (int)this.cellsWidth);
	    this.cell.GetComponent<BoxCollider>().size = new Vector3((float)this.cellsWidth + 30f, (float)this.cellsWidth + 30f, 0f);
		this.cell.gameObject.SetActive(true);
		this.cell.GetComponent<InitCellsShow>().InitClear();
		// Clones 24 cells with row 5, yielding a frame at i = 0, 8 and 16 to spread creation over
		// several frames.
		for (int i = 0; i < 4 * (this.row + 1); i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.cellsparent, this.cell);
			this.cells.Add(gameObject);
			gameObject.GetComponent<InitCellsShow>().cellsNum = i;
			UIEventListener.Get(gameObject).onClick = new UIEventListener.VoidDelegate(this.OnclickCells);
			if (i % 8 == 0)
			{
				yield return null;
			}
		}
		// Each type badge is shown if any item of that type is unread (notifyState 1); the all
		// badge is hidden only when all four type badges are off.
		List<ItemBase> list = new List<ItemBase>();
		list.AddRange(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagMaterial, false));
		this.materialsNotifSprite.SetActive(list.Exists(x => x.notifyState == 1));
		list.Clear();
		list.AddRange(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip, false));
		this.equipNotifSprite.SetActive(list.Exists(x => x.notifyState == 1));
		list.Clear();
		list.AddRange(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagGift, false));
		this.giftNotifSprite.SetActive(list.Exists(x => x.notifyState == 1));
		list.Clear();
		list.AddRange(KnapsackAPI.Instance.GetBagGoods(TagEnum.bagCultural, false));
		this.cultureNotifSprite.SetActive(list.Exists(x => x.notifyState == 1));
		list.Clear();
		if (!this.materialsNotifSprite.activeSelf && !this.equipNotifSprite.activeSelf && !this.giftNotifSprite.activeSelf && !this.cultureNotifSprite.activeSelf)
		{
			this.allNotifSprite.SetActive(false);
		}
		// Gives selectedGoods a value before ClickTagPage, which reads it; UpdateGoodsOnKnapsack
		// also returns early while it is null.
		this.selectedGoods = this.cells[0];
		this.ClickTagPage(BagTag.all);
		this.root.SetActive(true);
        this.isInit = true;
		yield break;
	}

	private void OnClickCloseBag(GameObject go)
	{
		// Closing clears the highlight and hides the panel. It also hides the HUD badge when no
		// tab badge is on, and clears RefreshBagData.
		this.selectedGoods.GetComponent<InitCellsShow>().iconLight.gameObject.SetActive(false);
		this.knapsackPanel.SetActive(false);
		if (!this.materialsNotifSprite.activeSelf && !this.equipNotifSprite.activeSelf && !this.giftNotifSprite.activeSelf && !this.cultureNotifSprite.activeSelf)
		{
			WinMgr.GetInstance().hudWin.notifSprite.SetActive(false);
		}
		RefreshBagData = null;
		WinMgr.GetInstance().FreeBagWinIfClose();
	}

    //点击格子显示详细物品信息。
	public void OnclickCells(GameObject go)
	{
	    // Clicks on cells whose defineID is negative are ignored.
	    if (go.GetComponent<InitCellsShow>().defineID < 0)
	    {
	        return;
	    }

	    this.selectedGoods.GetComponent<InitCellsShow>().iconLight.gameObject.SetActive(false);

	    // Clears every pool cell, not just the old selection, because Update lights any cell whose
	    // item matches selectedItemBaseID.
	    for (int i = 0; i < this.cells.Count; i++)
	    {
	        this.cells[i].GetComponent<InitCellsShow>().iconLight.gameObject.SetActive(false);
	    }
	    this.selectedGoods = go;
	    // The selection is identified by item id rather than by cell, so it survives recycling.
	    this.selectedItemBaseID = this.selectedGoods.GetComponent<InitCellsShow>().item.defineID;
	    go.GetComponent<InitCellsShow>().iconLight.gameObject.SetActive(true);
	    this.ShowGoods(go.GetComponent<InitCellsShow>());
	}

    //背包格子排序。
	public void SortCells()
	{
		// Places pool cell i at column i%4 and row i/4. With width 211 and gaps of 0 and 0.15,
		// cell 5 lands at x = 316.5 and y = -(211 + 31.65 + 105.5) = -348.15. i / -4 is integer
		// division, equal to -(i/4).
		for (int i = 0; i < 4 * (this.row + 1); i++)
		{
			this.cells[i].transform.localPosition = new Vector3((float)(i % 4) * (float)this.cellsWidth + (float)this.cellsWidth * 0.5f + (float)((i % 4 + 1) * this.cellsLineDistance * this.cellsWidth), (float)(i / -4) * (float)this.cellsWidth - (float)(i / 4 * this.cellsRowDistance * this.cellsWidth) - (float)this.cellsWidth * 0.5f, this.cells[i].transform.localPosition.z);
		}
	}
	
	//初始化格子数据。
	public void InitCells(List<ItemBase> bag)
	{
		// goods is its own list, so adding or removing entries in bag afterwards does not change
		// it.
		this.goods.Clear();
		this.goods.AddRange(bag);
	}
	
	//计算多少行可以显示。
	public void RowNum()
	{
		// Rounds the item count up to whole rows, with row as the minimum: 12 items give 5 rows,
		// 24 give 6 and 30 give 8.
		if (this.goods.Count <= this.row * 4)
		{
			this.cellsRow = this.row;
			return;
		}

		if (this.goods.Count % 4 == 0)
		{
			this.cellsRow = this.goods.Count / 4;
			return;
		}

		this.cellsRow = this.goods.Count / 4 + 1;
	}
	
	//将数据填充到Cell里 和 排序Cell。
	public void LoadCells()
	{
		// When everything fits, the first goods.Count cells are filled, the rest of the visible
		// rows cleared and the spare row hidden. For example, with 7 items cells 0 to 6 are
		// filled, 7 to 19 cleared and 20 to 23 hidden.
		if (this.cellsRow <= this.row)
		{
			for (int i = 0; i < this.goods.Count; i++)
			{
				this.cells[i].GetComponent<InitCellsShow>().InitCells(this.goods[i]);
				this.cells[i].GetComponent<InitCellsShow>().ShowCellsMassage();
			}
			for (int i = this.goods.Count; i < this.row * 4; i++)
			{
				this.cells[i].GetComponent<InitCellsShow>().InitClear();
			}
			for (int i = this.row * 4; i < (this.row + 1) * 4; i++)
			{
				this.cells[i].SetActive(false);
			}
			this.SortCells();
			return;
		}

		// Otherwise the spare row is shown and positioned, and cells 0 to 23 take the first 24
		// goods; the break at row*4+3 = 23 stops at the pool size.
		for (int i = this.row * 4; i < (this.row + 1) * 4; i++)
		{
			this.cells[i].SetActive(true);
		}
		//修复排序问题。
		this.SortCells();

		for (int i = 0; i < this.goods.Count; i++)
		{
			this.cells[i].GetComponent<InitCellsShow>().InitCells(this.goods[i]);
			this.cells[i].GetComponent<InitCellsShow>().ShowCellsMassage();
			if (i == this.row * 4 + 3)
			{
				break;
			}
		}
		// Clears cells only when there are 21 to 23 goods, where the spare row is partly empty.
		for (int i = this.goods.Count; i < (this.row + 1) * 4; i++)
		{
			this.cells[i].GetComponent<InitCellsShow>().InitClear();
		}
	}

	//数据填充之前让背包预排序。
	public void ResetCells(List<ItemBase> bag)
	{
		// Returns the ring state and the scroll panel to the top before a new list is loaded. t, x
		// and p must be zeroed together, because Update expects cell x to show goods[t].
		this.t = 0;
		this.p = 0f;
		this.x = 0;

		this.SortCells();
		//修正背包格子错乱。
		this.parentsPosition.transform.localPosition = Vector3.zero;
		this.parentsPosition.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		// The position and clip offset are zeroed both before and after ResetPosition.
		this.parentsPosition.gameObject.GetComponent<UIScrollView>().ResetPosition();
		this.parentsPosition.transform.localPosition = Vector3.zero;
		this.parentsPosition.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;

		// Order matters: RowNum reads goods, and LoadCells reads cellsRow.
		this.InitCells(bag);
		this.RowNum();
		this.LoadCells();
	}

	//点击正中间的详细物品信息。
	public void ShowGoods(InitCellsShow ics)
	{
		// Read state changes only while the bag window is active. The item is marked read, its
		// type badge turns off once no item in goods is unread, and the bag data is saved.
		if (WinMgr.GetInstance().bagWin.activeSelf)
		{
			ics.item.notifyState = 0;
			if (!this.goods.Exists(x => x.notifyState == 1))
			{
				switch (ics.item.type)
				{
				case TagEnum.bagMaterial:
					this.materialsNotifSprite.SetActive(false);
		            break;

				case TagEnum.bagEquip:
					this.equipNotifSprite.SetActive(false);
                    break;

				case TagEnum.bagGift:
					this.giftNotifSprite.SetActive(false);
                    break;

				case TagEnum.bagCultural:
					this.cultureNotifSprite.SetActive(false);
					break;
				}
			}
			if (!this.materialsNotifSprite.activeSelf && !this.equipNotifSprite.activeSelf && !this.giftNotifSprite.activeSelf && !this.cultureNotifSprite.activeSelf)
			{
				this.allNotifSprite.SetActive(false);
			}
			Main.GetInstance().SaveBagData();
		}
		// For a negative item id, the detail fields and the use button are cleared. Otherwise the
		// item is loaded into the template cell, which the detail-view buttons read, and ics shows
		// the details.
		if (ics.item.defineID < 0)
		{
			ics.isEquip.gameObject.SetActive(false);
			ics.leftIcon.spriteName = null;
			ics.goodsName.text = null;
			ics.numOrGrade.text = null;
			ics.introduce.text = null;
			ics.isEquip.gameObject.SetActive(false);
			this.goodsUseButton.SetActive(false);
		}
		else
		{
			this.cell.GetComponent<InitCellsShow>().defineID = ics.item.defineID;
			this.cell.GetComponent<InitCellsShow>().InitCells(ics.item);
			ics.ShowDetailedMassage();
		}
	}
	
	//设置五个主页的高亮
	public void SetTabLight(BagTag type)
	{
		// A valid tab lights exactly its own highlight; BagTag.none lights none.
		this.tagAllLight.SetActive(type == BagTag.all);
		this.tagMaterialsLight.SetActive(type == BagTag.materials);
		this.tagEquipLight.SetActive(type == BagTag.equip);
		this.tagGiftLight.SetActive(type == BagTag.gift);
		this.tagCultureLight.SetActive(type == BagTag.culture);
		TabLabelChangeColor(type);
    }
	
	//点击分页。
	public void ClickTagPage(BagTag bt)
	{
		// The culture tab only shows a not-open message, and the current tab stays as it is.
		if (bt == BagTag.culture)
		{
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_not_open"));
			return;
		}
		
		// Rebuilds showInBag for the tab, then reloads the grid from the top.
		ReceiveDataManager.Instance.InitShowInBag(bt);
		this.m_currentBagTag = bt;
		this.SetTabLight(bt);
        this.ResetCells(ReceiveDataManager.Instance.showInBag);

	    //如果物品为空，清空物品详情。
	    //更新未读提示。
	    if (this.goods.Count == 0) {
	        this.selectedGoods.GetComponent<InitCellsShow> ().iconLight.gameObject.SetActive (false);
	        selectedItemBaseID = -1;
	        this.noGoodsShowLeft.SetActive (true);
	        return;
	    }

		this.noGoodsShowLeft.SetActive(false);

	    // The bar is full when all rows fit. Otherwise it is the panel height divided by the extra
	    // rows' height plus the panel height; 8 rows and a 1000 panel give 1000/1727.95 ≈ 0.58.
	    if (this.cellsRow == this.row)
	    {
	        this.cellsScrollbar.barSize = 1f;
	    }
	    else
	    {
	        this.cellsScrollbar.barSize = this.parentsPosition.gameObject.GetComponent<UIPanel>().height / ((float)((this.cellsRow - this.row) * (this.cellsWidth + this.cellsWidth * this.cellsRowDistance)) + this.parentsPosition.gameObject.GetComponent<UIPanel>().height);
	    }
	    // The first cell is clicked. Clicking marks its item read through ShowGoods, so an item
	    // that was unread has its flag set back to 1, saved, and its cell badge shown.
	    if (this.cells[0].GetComponent<InitCellsShow>().item.notifyState == 1)
	    {
	        this.OnclickCells(this.cells[0]);
	        this.cells[0].GetComponent<InitCellsShow>().item.notifyState = 1;
			Main.GetInstance().SaveBagData();
	        this.cells[0].GetComponent<InitCellsShow>().NotifSprite.SetActive(true);
	    }
	    else
	    {
	        this.OnclickCells(this.cells[0]);
	    }
	    // Per-type tabs mark every listed item read; the all tab only hides its own badge.
	    switch (bt)
	    {
	    case BagTag.all:
	        this.allNotifSprite.SetActive(false);
	        break;

	    case BagTag.materials:
	        this.materialsNotifSprite.SetActive(false);
	        for (int i = 0; i < this.goods.Count; i++)
	        {
	            this.goods[i].notifyState = 0;
	        }
	        break;

	    case BagTag.equip:
	        this.equipNotifSprite.SetActive(false);
	        for (int i = 0; i < this.goods.Count; i++)
	        {
	            this.goods[i].notifyState = 0;
	        }
	        break;

	    case BagTag.gift:
	        this.giftNotifSprite.SetActive(false);
	        for (int i = 0; i < this.goods.Count; i++)
	        {
	            this.goods[i].notifyState = 0;
	        }
	        break;

	    case BagTag.culture:
	        this.cultureNotifSprite.SetActive(false);
	        for (int i = 0; i < this.goods.Count; i++)
	        {
	            this.goods[i].notifyState = 0;
	        }
	        break;
		}

	    if (!this.materialsNotifSprite.activeSelf && !this.equipNotifSprite.activeSelf && !this.giftNotifSprite.activeSelf && !this.cultureNotifSprite.activeSelf)
	    {
	        this.allNotifSprite.SetActive(false);
	    }
	}

	//更新商品对应的格子信息
	public void UpdateGoodsOnKnapsack(ItemBase item, BagState bagState)
	{
		// Refreshes the grid in place after an item changes, keeping the scroll position and the
		// pool layout: goods is reloaded and counted, but cells are not repositioned. It does
		// nothing until CreateCells has set selectedGoods.
		if (this.selectedGoods == null)
		{
			return;
		}

	    // Position of the changed item in the list before it is reloaded; the Remove branch uses
	    // it as the slot the selection moves to.
	    int index = this.goods.FindIndex(x => x.defineID == item.defineID);

	    if (this.m_currentBagTag == BagTag.none)
	    {
	        this.m_currentBagTag = BagTag.all;
	    }

        ReceiveDataManager.Instance.InitShowInBag(this.m_currentBagTag);
		InitCells(ReceiveDataManager.Instance.showInBag);

	    RowNum();

	    //Clean up the selected item.
	    if (goods.Count == 0)
	    {
	        this.selectedGoods.GetComponent<InitCellsShow> ().iconLight.gameObject.SetActive (false);
	        this.cells[0].GetComponent<InitCellsShow>().InitClear();
	        this.noGoodsShowLeft.SetActive (true);
	        return;
	    }
	    else if (goods.Count == 1) //Stay on the item.
	    {
	        this.noGoodsShowLeft.SetActive(false);
	        ClickTagPage(m_currentBagTag);
	        return;
	    }

	    //Refresh cells.
	    int l = this.t;
	    // Refills the ring in display order: cells x to 23, then cells 0 to x-1, take goods from t
	    // onward. For example, with t = 8 and x = 8, cells 8 to 23 get goods 8 to 23 and cells 0
	    // to 7 get goods 24 to 31; cells past the end of goods are cleared.
	    for (int i = this.x; i < (this.row + 1) * 4; i++)
	    {
	        if (this.goods.Count > l)
	        {
	            this.cells[i].GetComponent<InitCellsShow>().InitCells(this.goods[l]);
	            this.cells[i].GetComponent<InitCellsShow>().ShowCellsMassage();
	            l++;
	        }
	        else
	        {
	            this.cells[i].GetComponent<InitCellsShow>().InitClear();
	        }
	    }
	    for (int j = 0; j < this.x; j++)
	    {
	        if (this.goods.Count > l)
	        {
	            this.cells[j].GetComponent<InitCellsShow>().InitCells(this.goods[l]);
	            this.cells[j].GetComponent<InitCellsShow>().ShowCellsMassage();
	            l++;
	        }
	        else
	        {
	            this.cells[j].GetComponent<InitCellsShow>().InitClear();
	        }
	    }
	    // The spare row is shown only when there are more than row*4 goods, matching LoadCells.
	    if (this.goods.Count > this.row * 4)
	    {
	        for (int k = this.row * 4; k < (this.row + 1) * 4; k++)
	        {
	            this.cells[k].SetActive(true);
	        }
	    }
	    else
	    {
	        for (int k = this.row * 4; k < (this.row + 1) * 4; k++)
	        {
	            this.cells[k].SetActive(false);
	        }
	    }

	    if (bagState == BagState.Remove)
	    {
            // If the removed entry was last in the list, index is now past the end, so the tab is
            // reloaded from the top.
            if (index >= this.goods.Count)
            {
                this.ClickTagPage(m_currentBagTag);
            }
            else
            {
                // If the removed item was selected, the selection moves to the item that slid into
                // its slot; removing goods[3] selects the former goods[4].
                if (this.selectedItemBaseID == item.defineID)
                {
                    this.selectedItemBaseID = this.goods[index].defineID;
                }
                bool isExsit = false;
                for (int i = 0; i < cells.Count; i++)
                {
                    if (this.cells[i].GetComponent<InitCellsShow>().item.defineID == this.selectedItemBaseID)
                    {
                        isExsit = true;
                        this.OnclickCells(this.cells[i]);
                        break;
                    }
                }
                // If no pooled cell shows the selection, only the detail view is updated and no
                // cell is highlighted.
                if (!isExsit)
                {
                    this.selectedGoods.GetComponent<InitCellsShow>().iconLight.gameObject.SetActive (false);
                    this.cell.GetComponent<InitCellsShow>().defineID = this.goods[index].defineID;
                    this.cell.GetComponent<InitCellsShow>().InitCells(this.goods[index]);
                    this.cell.GetComponent<InitCellsShow>().ShowDetailedMassage();
                }
            }
	    }
	    else
	    {
            // For other changes, the selected cell is clicked again to refresh the detail view;
            // nothing is clicked if no pooled cell shows it.
            for (int i = 0; i < cells.Count; i++)
            {
                if (this.cells[i].GetComponent<InitCellsShow>().item.defineID == this.selectedItemBaseID)
                {
                    this.OnclickCells(this.cells[i]);
                    break;
                }
            }
	    }

	    // Same bar size formula as in ClickTagPage.
	    if (this.cellsRow == this.row)
	    {
	        this.cellsScrollbar.barSize = 1f;
	    }
	    else
	    {
	        this.cellsScrollbar.barSize = this.parentsPosition.gameObject.GetComponent<UIPanel>().height / ((float)((this.cellsRow - this.row) * (this.cellsWidth + this.cellsWidth * this.cellsRowDistance)) + this.parentsPosition.gameObject.GetComponent<UIPanel>().height);
	    }
	}

	//使用物品
	public void UseGoods(ItemBase item, int useNum)
	{
		// Uses up to useNum of a gift, stopping at the first failed UseGift; useNum 5 with the
		// third use failing gives successUseNum 2. RefreshBagData stays null while the data
		// changes and is set again after the refresh at the end. On non-gift items or zero
		// successes the method returns with it still cleared.
		if (RefreshBagData != null)
		{
			RefreshBagData = null;
		}
		if (item.type != TagEnum.bagGift)
		{
			return;
		}
		
		int successUseNum = 0;
		for (int i = 0; i < useNum; ++i)
		{
			if (item.type == TagEnum.bagGift && ((Gift)item).UseGift())
			{
				//成功使用了多少个礼包
				successUseNum = i + 1;
			}
			else
			{
				break;
			}
		}
		
		if (successUseNum == 0)
		{
			return;
		}
		
		#region Show all of the obtained resources.
		//Add global message for the resources which obtained.
		if (((Gift)item).m_config.purchasedResourceHelperConfig.giftResourece != null)
		{
			// Each resource amount is per gift, so the message shows it multiplied by
			// successUseNum.
			Dictionary<TagEnum, int> giftResource = ((Gift)item).m_config.purchasedResourceHelperConfig.giftResourece;
			if (giftResource.ContainsKey(TagEnum.gold_gift1))
			{
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(giftResource[TagEnum.gold_gift1] * successUseNum), UIMarkup.GetResourceTextIcon(TagEnum.GOLD)));
			}
			if (giftResource.ContainsKey(TagEnum.food_gift1))
			{
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(giftResource[TagEnum.food_gift1] * successUseNum), UIMarkup.GetResourceTextIcon(TagEnum.FOOD)));
			}
			if (giftResource.ContainsKey(TagEnum.oil_gift1))
			{
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(giftResource[TagEnum.oil_gift1] * successUseNum), UIMarkup.GetResourceTextIcon(TagEnum.OIL)));
			}
			if (giftResource.ContainsKey(TagEnum.gem_gift1))
			{
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(giftResource[TagEnum.gem_gift1] * successUseNum), UIMarkup.GetResourceTextIcon(TagEnum.GEMS)));
			}
		}

		//Add global message for tradeGoods.
		if (((Gift)item).m_config.purchasedResourceHelperConfig.giftCollectible != null)
		{
			Dictionary<TagEnum, int> giftCollectible = ((Gift)item).m_config.purchasedResourceHelperConfig.giftCollectible;
			foreach (TagEnum tag in giftCollectible.Keys)
			{
				// A collectible with no text icon whose bag entry is a material is named from that
				// entry; every other collectible is shown by its icon text.
				if (UIMarkup.GetResourceTextIcon(tag) == string.Empty && KnapsackGoodsDataManager.Instance.bagData.Find(x => x.tag == tag).type == TagEnum.bagMaterial)
				{
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(giftCollectible[tag] * successUseNum), ((TradeGoods)KnapsackGoodsDataManager.Instance.bagData.Find(x => x.tag == tag)).GetName()));
				}
				else
				{
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString(giftCollectible[tag] * successUseNum), UIMarkup.GetResourceTextIcon(tag)));
				}
			}
		}

		//Add global message for equipments.
		if (((Gift)item).m_config.purchasedResourceHelperConfig.giftEquipment != null)
		{
			Dictionary<TagEnum, int> giftEquipment = ((Gift)item).m_config.purchasedResourceHelperConfig.giftEquipment;
			foreach(TagEnum tag in giftEquipment.Keys)
			{
				// The listing stops at the first tag whose bag entry is not equipment. The count
				// shown is successUseNum, not the dictionary value.
				if (KnapsackGoodsDataManager.Instance.bagData.Find(x => x.tag == tag).type != TagEnum.bagEquip)
				{
					break;
				}
				else
				{
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_resources_get"), NumericFormatter.ToDelimitedString (successUseNum), ((Equipment)KnapsackGoodsDataManager.Instance.bagData.Find(x => x.tag == tag)).GetName()));
				}
			}
		}

		//Add global message for spells.
		if (((Gift)item).m_config.purchasedResourceHelperConfig.giftSpell != null)
		{
			Dictionary<TagEnum, int> giftSpell = ((Gift)item).m_config.purchasedResourceHelperConfig.giftSpell;
			foreach (TagEnum tag in giftSpell.Keys)
			{
				// One arrival message is shown per spell tag, whatever successUseNum is.
				SpellConfig spellConfig = SpellConfig.Get(tag);
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_spell_arrive"), spellConfig.GetDisplayName()));
			}
		}
		#endregion

		BagState bagState;
		//所有使用的物品都被使用完了
		if (item.num == successUseNum)
		{
			// The removal is broadcast through UpdateBagDataEvents when it has subscribers.
			bagState = BagState.Remove;
			KnapsackGoodsDataManager.Instance.bagData.Remove(item);
			if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
			{
				KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(BagState.Remove, item);
			}
			giftID = item.defineID;
		}
		else
		{
			// On partial use, the stack is decremented and then merged with, or refilled from,
			// another stack of the same tag, as stacks hold at most 9.
			bagState = BagState.Change;
			item.num -= successUseNum;
			if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
			{
				KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(BagState.Change, item);
			}
			
			var giftData = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagGift);
			var goodsList = giftData.FindAll(x => x.tag == item.tag);
			// Other stacks of this tag that still have room, excluding the item itself.
			var goods = goodsList.FindAll(x => x.num < 9 && x.defineID != item.defineID);
			//还存在相同tag的礼包并且没有超过最大叠加数。
			if (goods.Count == 1)
			{
				// If the two fit in one stack, they merge: another stack of 4 plus the item's 3
				// makes 7, and the item stack is removed. Otherwise the item is filled to 9 and
				// the other stack keeps the rest: another stack of 6 plus the item's 5 leaves 2
				// there and 9 in the item.
				if (goods[0].num + item.num <= 9)
				{
					goods[0].num += item.num;
					if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
					{
						KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(BagState.Change, goods[0]);
					}
					//这个必须在减少物品之前，因为减少物品清除了ID.
					giftID = item.defineID;
					KnapsackGoodsDataManager.Instance.bagData.Remove(item);
					if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
					{
						KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(BagState.Remove, item);
					}
				}
				else
				{
					goods[0].num = goods[0].num + item.num - 9;
					if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
					{
						KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(BagState.Change, goods[0]);
					}
					item.num = 9;
					if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
					{
						KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(BagState.Change, item);
					}
				}
			}
			//如果item满了,并且不存在其他相同物品(不全满的相同物品).
			if (goods.Count == 0 && item.num + successUseNum == 9 && goodsList.Exists(x => x.num == 9 && x.defineID > item.defineID))
			{
				// If the item was a full stack before use and no partial stack exists, the used
				// count is taken from a full stack with a higher defineID instead. For example, an
				// item of 9 using 2 drops to 7, then that other stack drops to 7 and the item goes
				// back to 9.
				ItemBase notFull = goodsList.Find(x => x.num == 9 && x.defineID > item.defineID);
				notFull.num -= successUseNum;
				if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
				{
					KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(BagState.Change, notFull);
				}
				item.num += successUseNum;
				if (KnapsackGoodsDataManager.Instance.UpdateBagDataEvents != null)
				{
					KnapsackGoodsDataManager.Instance.UpdateBagDataEvents(BagState.Change, item);
				}
			}
		}
		// The refresh runs once, with the final state of item; then the hook is restored and the
		// data saved.
		this.UpdateGoodsOnKnapsack(item, bagState);
		if (RefreshBagData == null)
		{
			RefreshBagData = new Action<ItemBase, BagState>(this.UpdateGoodsOnKnapsack);
		}
		Main.GetInstance().SaveBagData();
	}

	private void RemoveEquipmen(Equipment equipment)
	{
		// Destroys the equipment through EquipmentManger and records its id in giftID.
		EquipmentManger.GetInstance.DestorySingleEquipment(equipment);
		this.giftID = equipment.defineID;
	}

    public TagEnum ConvertBagTagToTagEnum(BagTag tag)
    {
        // all and none have no item type and map to TagEnum.NULL.
        switch (tag)
        {
            case BagTag.materials:
                return TagEnum.bagMaterial;
            case BagTag.equip:
                return TagEnum.bagEquip;
            case BagTag.gift:
                return TagEnum.bagGift;
            case BagTag.culture:
                return TagEnum.bagCultural;
        }
        return TagEnum.NULL;
    }

	private void TabLabelChangeColor(BagTag tab)
	{
		// The active tab label uses the fixed color, and the others use the color saved in init.
		tag_all.color = (tab == BagTag.all ? tabLabelEnableColor : tabLabelUnEnableColor);
		tag_materials.color = (tab == BagTag.materials ? tabLabelEnableColor : tabLabelUnEnableColor);
		tag_equip.color = (tab == BagTag.equip ? tabLabelEnableColor : tabLabelUnEnableColor);
		tag_gift.color = (tab == BagTag.gift ? tabLabelEnableColor : tabLabelUnEnableColor);
		tag_culture.color = (tab == BagTag.culture ? tabLabelEnableColor : tabLabelUnEnableColor);
	}

	public int SortInfoBar(Transform a , Transform b)
	{
		// Sorts ascending by sortNum, which is the order in which showDescriptionInfobar created
		// the bars.
		return a.GetComponent<InfoBarSortNum>().sortNum - b.GetComponent<InfoBarSortNum>().sortNum;
	}

	public void EquipmentRemove()
	{
		// Recycles the equipment in the detail view after confirmation, and refuses equipped items
		// with a message. First it checks whether the refund would exceed a cap: the forge
		// resource against its max stat, and, only if that fits, each forge material's bag count
		// plus its refund against TradeGoodsManager's cap. Any tags over a cap are listed in a
		// second confirmation.
		if (cell.GetComponent<InitCellsShow> ().item.type == TagEnum.bagEquip) 
		{
			Equipment equipment = (Equipment)cell.GetComponent<InitCellsShow> ().item;

			if (equipment.state == State.equipped) 
			{
				GlobalMessage.Add (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("equipped_recycling"));
				return; 
			}
            else
            {
                bool isOver = false;
                List<TagEnum> OverTag = new List<TagEnum>();
                // When the resource is over its cap, the material checks are skipped, so OverTag
                // then holds only the resource.
                if (Main.GetInstance().pm.GetTotalStat(equipment.GetForgeResourceKey()) + equipment.GetForgeResourceAmount() > Main.GetInstance().pm.GetTotalMaxStat(equipment.GetForgeResourceKey()))
                {
                    isOver = true;
                    OverTag.Add(equipment.GetForgeResourceKey());
                }
                else
                {
                    for (int i = 0; i < equipment.GetForgeMaterials().Count; i++)
                    {
                        int num;
                        // A material missing from the bag counts as 0.
                        if (KnapsackAPI.Instance.GetOneBagGoods(equipment.GetForgeMaterials()[i].tag) != null)
                        {
                            num = KnapsackAPI.Instance.GetOneBagGoods(equipment.GetForgeMaterials()[i].tag).num;
                        }
                        else
                        {
                            num = 0;
                        }
                        if (TradeGoodsManager.Instance.IsReachMaxCap(equipment.GetForgeMaterials()[i].tag, equipment.GetForgeMaterials()[i].amount + num))
                        {
                            isOver = true;
                            OverTag.Add(equipment.GetForgeMaterials()[i].tag);
                            continue;
                        }
                    }
                }

                string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_recycling");
                // The localized body is a format string whose placeholder receives the refund list
                // built below, as amount followed by icon text, with the resource first when its
                // amount is non-zero.
                string body = Main.GetInstance().miscMessagesMgr.GetWithLoc("recycling_confirm") + equipment.GetName() + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("recycling_resource");
                string str;
                if (equipment.GetForgeResourceAmount() == 0 )
                {
                    str = string.Empty;
                }
                else
                {
                    str = (equipment.GetForgeResourceAmount()) + UIMarkup.GetResourceTextIcon(equipment.GetForgeResourceKey());
                }
                for (int i = 0; i < equipment.GetForgeMaterials().Count; i++)
                {
                    if (equipment.GetForgeMaterials().Count == 0)
                    {
                        continue;
                    }
                    str += equipment.GetForgeMaterials()[i].amount + UIMarkup.GetResourceTextIcon(equipment.GetForgeMaterials()[i].tag); 
                }
                body = string.Format(body, str);


                // On yes, with nothing over a cap, the equipment is destroyed at once. Otherwise a
                // second popup names the capped resources, and the equipment is destroyed,
                // followed by a cap-reached message, only if the player confirms that one too.
                WinMgr.GetInstance().ShowYesNoPopup(title, body, delegate {
                    // yes method content:
                    string _body = string.Empty;
                    if (isOver)
                    {
                        string _title = Main.GetInstance().miscMessagesMgr.GetWithLoc("continue");
                        _body = string.Empty;
                        for (int i = 0; i < OverTag.Count; i++)
                        {
                            _body += UIMarkup.GetResourceTextIcon(OverTag[i]);
                        }
                        _body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("amount_limit"), _body);
                        _body += "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("continue_recycling");
                        WinMgr.GetInstance().ShowYesNoPopup(_title, _body, delegate {
                            // yes method content:

                            EquipmentManger.GetInstance.DestorySingleEquipment(equipment);


                            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_capacity_reached"), _body));
                        });
                    }
                    else
                    {
                        EquipmentManger.GetInstance.DestorySingleEquipment(equipment);
                    }
                });
            }
		}
	}
}
