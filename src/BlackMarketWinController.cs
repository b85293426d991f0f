/*
 * Drives the black market window by turning configured offers into tab cells and market cells.
 * Init filters the configs through BlackMarketConfig.PassCondition. If the result matches the
 * cached offers, it reuses the existing cells; otherwise it rebuilds the tabs one per tick through
 * InvokeRepeating("LoadTab"). When the last tab is built, LoadTab fires the callback and selects
 * the first tab. ShowTabView then highlights that tab, and ShowMarket fills the market grid with
 * the tab's offers that the player's age allows. m_list, m_item_list, m_tabCell and m_marketCell
 * are shared across these calls, and m_oldName keeps a repeated selection from rebuilding the
 * grid.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class BlackMarketWinController : MonoBehaviour
{
	/// <summary>
	/// Assigned by the first Init call while it is still null and never cleared here, so
	/// GetInstance returns null until a window has been initialised.
	/// </summary>
	private static BlackMarketWinController m_instance = null;

	public UILabel goldLabel;

	public UILabel foodLabel;

	public UILabel oilLabel;

	public UILabel gemLabel;

	public UILabel citizenLabel;

	public UILabel blackLab;

	public UISprite gemIcon;

	public Transform foodChild;

	public Transform oilChild;

	public GameObject oilContainer;

	public GameObject m_close;

	public UIGrid m_tab_grid;

	public GameObject m_tab_scrollview;

	public GameObject m_tab_cell;

	public UIGrid m_market_grid;

	public GameObject m_market_scrollview;

	public GameObject m_market_cell;

	private const int NUM_TAB_MAX = 6;

	private const int NUM_MARKET_MAX = 3;

	private int m_tab_index;

	private int m_item_index;

	/// <summary>
	/// Last selected tab; Init resets it to NONE so that the next ShowTabView call for a real tab
	/// type repopulates the market grid.
	/// </summary>
	private TAG_TYPE m_oldName;

	private TabCell[] m_tabCell;

	private MarketCell[] m_marketCell;

	private List<BlackMarketConfig> m_list;

	private List<Market> m_item_list;

	/// <summary>
	/// Horizontal clip offset of the market panel as captured in Awake.
	/// </summary>
	private float clip_offest_x;

	private Calll_Back_Void m_callBack;

	/// <summary>
	/// Both lists start empty so SameOffers can compare counts on the very first Init without a
	/// null check.
	/// </summary>
	public BlackMarketWinController()
	{
		m_list = new List<BlackMarketConfig>();
		m_item_list = new List<Market>();
	}

	public static BlackMarketWinController GetInstance()
	{
		return m_instance;
	}

	private void Awake()
    {
		blackLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("blackMarket");
		UIEventListener.Get(m_close).onClick = OnClose;
		clip_offest_x = m_market_scrollview.GetComponent<UIPanel>().clipOffset.x;
	}

	private void OnEnable()
	{
		// Registers a close action so that WinMgr closes this window through the same OnClose path
		// as the close button.
		WinMgr.GetInstance().AddOpenedWindowWithAction(base.gameObject, delegate
		{
			OnClose(m_close);
		});
	}

	private void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
	}

	public void InitPlayerData()
	{
		PlayerModel pm = Main.GetInstance().pm;
		goldLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GOLD));
		foodLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.FOOD));
       
        // The oil container is toggled only when its state changes, and the gem icon is
        // re-anchored to whichever resource row is now last.
        if (!Util.ShouldShowOil())
		{
			if (oilContainer.activeSelf)
			{
				oilContainer.SetActive(false);
				gemIcon.SetAnchor(foodChild);
			}
		}
		else
		{
			if (!oilContainer.activeSelf)
			{
				oilContainer.SetActive(true);
				gemIcon.SetAnchor(oilChild);
			}
			oilLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.OIL));
		}
		gemLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GEMS));
		// Shows available over total citizens, e.g. 3 available of 5 gives "3/5".
		citizenLabel.text = Main.GetInstance().citizenManager.GetNumCitizensAvailable() + "/" + Main.GetInstance().citizenManager.GetTotalCitizens();
	}

	public void Init(List<BlackMarketConfig> configs, Calll_Back_Void callBack)
	{
		NGUITools.SetActive(m_tab_cell, false);
		NGUITools.SetActive(m_market_cell, false);
		m_callBack = callBack;
		m_oldName = TAG_TYPE.NONE;
		List<Market> offers = BlackMarketConfig.PassCondition(configs);
		if (m_instance == null)
		{
			m_instance = this;
		}
		// An empty filtered list returns early, leaving the previous cells and lists as they were
		// and never invoking the callback.
		if (offers.Count == 0)
		{
			return;
		}
		// When the filtered offers match the cached ones, the existing cells are reused and only
		// the first tab is reselected.
		if (SameOffers(offers))
		{		
			// Because m_oldName was reset to NONE above, ShowTabView here rebuilds the market grid
			// for the first tab even if that tab was the last one shown.
			m_item_list = offers;
			m_callBack();
			ShowTabView(m_list[0].tagType);
			m_tab_grid.Reposition();
			m_tab_scrollview.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			DestoryItems();
			// The config list is copied because LoadTab removes tabs without visible offers from
			// m_list.
			m_list = new List<BlackMarketConfig>(configs);
			m_item_list = BlackMarketConfig.PassCondition(configs);
			m_tabCell = new TabCell[configs.Count];
			m_tab_index = 0;
			// Builds one tab per invocation; LoadTab cancels the repetition itself once
			// m_tab_index passes the last tab.
			InvokeRepeating("LoadTab", 0f, 0.001f);
		}
	}

	/// <summary>
	/// Order-sensitive comparison on tagType and itemName only, so the same two offers in swapped
	/// order count as different and force a full rebuild.
	/// </summary>
	private bool SameOffers(List<Market> offers)
	{
		if (m_item_list.Count != offers.Count)
		{
			return false;
		}
		for (int i = 0; i < offers.Count; i++)
		{
			if (m_item_list[i].tagType != offers[i].tagType || m_item_list[i].itemName != offers[i].itemName)
			{
				return false;
			}
		}
		return true;
	}

	private void ShowMarket(TAG_TYPE type)
	{
		UIPoolMgr.DestroyChildren(m_market_grid.gameObject, m_market_cell);
		// m_marketCell is sized to every offer of the tab, so slots stay null for offers skipped
		// by the age check; RefreshAllItems skips those nulls.
		List<Market> offers = m_item_list.FindAll((Market x) => (x.tagType == type));
		
		m_marketCell = new MarketCell[offers.Count];
		m_item_index = 0;
		foreach (Market offer in offers)
		{
			// MinAge must run first because minAge is only set by that call.
			offer.MinAge();
			if (offer.minAge <= Main.GetInstance().pm.GetAge())
			{
				GameObject cellObj = UIPoolMgr.InstantiateObject(m_market_grid.transform, m_market_cell);
				cellObj.name = string.Concat(offer.tagType, "_", offer.itemName);
				MarketCell cell = cellObj.GetComponent<MarketCell>();
				cell.Init( new ItemPurchaser(),offer);
				m_marketCell[m_item_index] = cell;
				m_item_index++;
			}
		}
		WinMgr.GetInstance().HideSavingAnimation();
		m_market_grid.Reposition();
		m_market_grid.repositionNow = true;
		m_market_scrollview.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Resets the market scroll view a second time, invoked 0.1 s after LoadTab finishes building
	/// tabs.
	/// </summary>
	private void DelayRefresh()
	{
		m_market_scrollview.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Rebinds existing cells in order, so m_marketCell must already hold at least offers.Count
	/// cells.
	/// </summary>
	private void RestMarketAll(List<Market> offers)
	{
		IEnumerator<Market> enumerator = offers.GetEnumerator();
		int index = 0;
		while (enumerator.MoveNext())
		{
			Market offer = enumerator.Current;
			GameObject cellObj = m_marketCell[index].gameObject;
			cellObj.name = string.Concat(offer.tagType, "_", offer.itemName);
			MarketCell cell = cellObj.GetComponent<MarketCell>();
			cell.Init( new ItemPurchaser(),offer);
			index++;
		}
	}

	/// <summary>
	/// Each tick does one of three things: it finishes the build, drops a tab that has no visible
	/// offers, or creates one tab cell.
	/// </summary>
	private void LoadTab()
	{

		// Scrolling is turned off once the first tab exists and is turned back on at the end only
		// when there are more than 6 tabs.
		if (m_tab_index == 1)
		{
			SetTabScrollViewEnable(false);
		}
		if (m_tab_index >= m_list.Count)
		{
			m_callBack();
			// Replaces the placeholder array with the tab cells actually present under the grid.
			m_tabCell = m_tab_grid.transform.GetComponentsInChildren<TabCell>();
			ShowTabView(m_list[0].tagType);
			CancelInvoke("LoadTab");
			SetTabScrollViewEnable(m_list.Count > 6);
			WinMgr.GetInstance().HideSavingAnimation();
			m_tab_grid.Reposition();
			m_tab_scrollview.GetComponent<UIScrollView>().ResetPosition();
			Invoke("DelayRefresh", 0.1f);
			return;
		}
		BlackMarketConfig tab = m_list[m_tab_index];
		// A tab without visible offers is removed from m_list without advancing m_tab_index, so
		// the next tick checks the tab that moved into this index; from then on the repeat
		// interval is 0.1 s.
		if (m_item_list.FindAll((Market x) => x.tagType == tab.tagType).Count == 0)
		{
			m_tabCell = null;
			CancelInvoke("LoadTab");
			InvokeRepeating("LoadTab", 0f, 0.1f);
			m_list.Remove(tab);
			m_tabCell = new TabCell[m_list.Count];
			return;
		}
		GameObject tabObj = Object.Instantiate(m_tab_cell) as GameObject;
		tabObj.SetActive(true);
		tabObj.transform.SetParent(m_tab_grid.transform);
		tabObj.transform.localEulerAngles = Vector3.zero;
		tabObj.transform.localScale = Vector3.one;
		// The cell is named after the tag type, and ShowTabView matches the selected type against
		// this name.
		tabObj.name = tab.tagType.ToString();
		TabCell cell = tabObj.GetComponent<TabCell>();
		cell.SetMessage(tab);
		m_tab_index++;
		m_tab_grid.Reposition();
		m_tab_grid.repositionNow = true;
	}

	/// <summary>
	/// Creates one hidden market cell per tick from m_item_list, then hands over to LoadTab;
	/// m_marketCell must already have room for every item.
	/// </summary>
	private void LoadAllMarket()
	{
		if (m_item_index == 1)
		{
			m_callBack();
		}		
			WinMgr.GetInstance().ShowSavingAnimation();
		if (m_item_index >= m_item_list.Count)
		{
			
				CancelInvoke("LoadAllMarket");
			InvokeRepeating("LoadTab", 0f, 0.2f);
			return;
		}
		Market market = m_item_list[m_item_index];
		GameObject cellObj = NGUITools.AddChild(m_market_grid.gameObject, m_market_cell);
		cellObj.transform.SetParent(m_market_grid.transform);
		cellObj.transform.localEulerAngles = Vector3.zero;
		cellObj.transform.localScale = Vector3.one;
		cellObj.name = string.Concat(market.tagType, "_", market.itemName);
		MarketCell cell = cellObj.GetComponent<MarketCell>();
		cell.Init(new ItemPurchaser(), market);
		m_marketCell[m_item_index] = cell;
		m_item_index++;
		NGUITools.SetActive(cellObj, false);
		m_market_grid.Reposition();
		m_market_grid.repositionNow = true;
	}

	public void ShowTabView(TAG_TYPE type)
	{
		// Selecting the tab that is already shown does nothing, so repeated clicks do not rebuild
		// the grid.
		if (m_oldName == type)
		{
			return;
		}
		
			WinMgr.GetInstance().ShowSavingAnimation();

			m_oldName = type;
		TabCell[] tabCells = m_tabCell;
		foreach (TabCell cell in tabCells)
		{
			cell.m_tabHight.SetActive(cell.name == type.ToString());
			cell.m_tabNormal.SetActive(cell.name != type.ToString());
		}
		ShowMarket(type);
	}

	private void DestoryItems()
	{
		// Returns at once when both grids have no children; otherwise it drops both cell arrays
		// and destroys the grid children.
		if (m_market_grid.transform.childCount == 0 && m_tab_grid.transform.childCount == 0)
		{
			return;
		}
		m_marketCell = null;
		m_tabCell = null;
		for (int i = 0; i < m_market_grid.transform.childCount; i++)
		{
			Object.Destroy(m_market_grid.transform.GetChild(i).gameObject);
			m_market_grid.RemoveChild(i);
		}
		for (int j = 0; j < m_tab_grid.transform.childCount; j++)
		{
			Object.Destroy(m_tab_grid.transform.GetChild(j).gameObject);
			m_tab_grid.RemoveChild(j);
		}
	}

	public void OnClose(GameObject go)
	{
			WinMgr.GetInstance().HideBlackMarketWin();
	}

	private void SetTabScrollViewEnable(bool enable)
	{
		m_tab_scrollview.GetComponent<UIScrollView>().enabled = enable;
	}

	private void RestScrollview()
	{
		m_market_scrollview.GetComponent<UIScrollView>().ResetPosition();
		m_market_scrollview.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		m_market_scrollview.transform.localPosition = Vector3.zero;
	}

	private void SetMarketScrollViewEnable(bool enable)
	{
		m_market_scrollview.GetComponent<UIScrollView>().enabled = enable;
	}

	public void RefreshAllItems()
	{
		// m_marketCell must be non-null here, i.e. ShowMarket must have run; null entries come
		// from offers that the age check filtered out.
		for (int i = 0; i < m_marketCell.Length; i++)
		{
			MarketCell marketCell = m_marketCell[i];
			if (!(marketCell == null))
			{
				marketCell.RefreshLimits();
			}
		}
	}
}
