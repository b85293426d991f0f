using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class BlackMarketWinController : MonoBehaviour
{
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

	private TAG_TYPE m_oldName;

	private TabCell[] m_tabCell;

	private MarketCell[] m_marketCell;

	private List<BlackMarketConfig> m_list;

	private List<Market> m_item_list;

	private float clip_offest_x;

	private Calll_Back_Void m_callBack;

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
		citizenLabel.text = Main.GetInstance().citizenManager.GetNumCitizensAvailable() + "/" + Main.GetInstance().citizenManager.GetTotalCitizens();
	}

	public void Init(List<BlackMarketConfig> list, Calll_Back_Void callBack)
	{
		NGUITools.SetActive(m_tab_cell, false);
		NGUITools.SetActive(m_market_cell, false);
		m_callBack = callBack;
		// Reset so the ShowTabView call that follows is not skipped by its same-tab check.
		m_oldName = TAG_TYPE.NONE;
		List<Market> list2 = BlackMarketConfig.PassCondition(list);
		// The first window to run Init becomes the instance returned by GetInstance.
		if (m_instance == null)
		{
			m_instance = this;
		}
		if (list2.Count == 0)
		{
			return;
		}
		// When the filtered offers match the cached ones, the existing cells are reused and only
		// the first tab is reselected.
		if (SameOffers(list2))
		{		
			m_item_list = list2;
			m_callBack();
			ShowTabView(m_list[0].tagType);
			m_tab_grid.Reposition();
			m_tab_scrollview.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			DestoryItems();
			m_list = new List<BlackMarketConfig>(list);
			m_item_list = BlackMarketConfig.PassCondition(list);
			m_tabCell = new TabCell[list.Count];
			m_tab_index = 0;
			// Tabs are built one per invocation instead of all at once; LoadTab cancels the repeat
			// itself after the last tab.
			InvokeRepeating("LoadTab", 0f, 0.001f);
		}
	}

	private bool SameOffers(List<Market> list)
	{
		if (m_item_list.Count != list.Count)
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (m_item_list[i].tagType != list[i].tagType || m_item_list[i].itemName != list[i].itemName)
			{
				return false;
			}
		}
		return true;
	}

	private void ShowMarket(TAG_TYPE type)
	{
		UIPoolMgr.DestroyChildren(m_market_grid.gameObject, m_market_cell);
		// Offers below the town hall level needed by minAge are skipped, so m_marketCell can end
		// up with null trailing slots.
		List<Market> list = m_item_list.FindAll((Market x) => (x.tagType == type));
		
		m_marketCell = new MarketCell[list.Count];
		m_item_index = 0;
		foreach (Market item in list)
		{
			item.MinAge();
			if (item.minAge <= Main.GetInstance().pm.GetAge())
			{
				GameObject gameObject = UIPoolMgr.InstantiateObject(m_market_grid.transform, m_market_cell);
				gameObject.name = string.Concat(item.tagType, "_", item.itemName);
				MarketCell component = gameObject.GetComponent<MarketCell>();
				component.Init( new ItemPurchaser(),item);
				// m_item_index counts only created cells, so created cells fill the array from the
				// front.
				m_marketCell[m_item_index] = component;
				m_item_index++;
			}
		}
		WinMgr.GetInstance().HideSavingAnimation();
		m_market_grid.Reposition();
		m_market_grid.repositionNow = true;
		m_market_scrollview.GetComponent<UIScrollView>().ResetPosition();
	}

	private void DelayRefresh()
	{
		m_market_scrollview.GetComponent<UIScrollView>().ResetPosition();
	}

	private void RestMarketAll(List<Market> list)
	{
		IEnumerator<Market> enumerator = list.GetEnumerator();
		int num = 0;
		while (enumerator.MoveNext())
		{
			Market current = enumerator.Current;
			GameObject gameObject = m_marketCell[num].gameObject;
			gameObject.name = string.Concat(current.tagType, "_", current.itemName);
			MarketCell component = gameObject.GetComponent<MarketCell>();
			component.Init( new ItemPurchaser(),current);
			num++;
		}
	}

	private void LoadTab()
	{

		// Tab scrolling is switched off while tabs are being built and switched back on only if
		// there are more than six.
		if (m_tab_index == 1)
		{
			SetTabScrollViewEnable(false);
		}
		// All tabs are built: collect the real TabCell components, select the first tab, and stop
		// repeating.
		if (m_tab_index >= m_list.Count)
		{
			m_callBack();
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
		// A tab with no visible offers is removed from m_list, so m_tab_index is not advanced and
		// the next tab slides into the same index.
		if (m_item_list.FindAll((Market x) => x.tagType == tab.tagType).Count == 0)
		{
			m_tabCell = null;
			CancelInvoke("LoadTab");
			InvokeRepeating("LoadTab", 0f, 0.1f);
			m_list.Remove(tab);
			m_tabCell = new TabCell[m_list.Count];
			return;
		}
		GameObject gameObject = Object.Instantiate(m_tab_cell) as GameObject;
		gameObject.SetActive(true);
		gameObject.transform.SetParent(m_tab_grid.transform);
		gameObject.transform.localEulerAngles = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.name = tab.tagType.ToString();
		TabCell component = gameObject.GetComponent<TabCell>();
		component.SetMessage(tab);
		m_tab_index++;
		m_tab_grid.Reposition();
		m_tab_grid.repositionNow = true;
	}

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
		GameObject gameObject = NGUITools.AddChild(m_market_grid.gameObject, m_market_cell);
		gameObject.transform.SetParent(m_market_grid.transform);
		gameObject.transform.localEulerAngles = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.name = string.Concat(market.tagType, "_", market.itemName);
		MarketCell component = gameObject.GetComponent<MarketCell>();
		component.Init(new ItemPurchaser(), market);
		m_marketCell[m_item_index] = component;
		m_item_index++;
		NGUITools.SetActive(gameObject, false);
		m_market_grid.Reposition();
		m_market_grid.repositionNow = true;
	}

	public void ShowTabView(TAG_TYPE type)
	{
		// Selecting the tab already shown does nothing, so its list is not rebuilt.
		if (m_oldName == type)
		{
			return;
		}
		
			WinMgr.GetInstance().ShowSavingAnimation();

			m_oldName = type;
		TabCell[] tabCell = m_tabCell;
		foreach (TabCell tabCell2 in tabCell)
		{
			// Tab cells are matched to the tab type by their GameObject name, which LoadTab sets
			// to the tag type name.
			tabCell2.m_tabHight.SetActive(tabCell2.name == type.ToString());
			tabCell2.m_tabNormal.SetActive(tabCell2.name != type.ToString());
		}
		ShowMarket(type);
	}

	private void DestoryItems()
	{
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
		// Null slots are skipped; they are left for offers hidden by minAge.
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
