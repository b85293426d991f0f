/*
 * Runs the alliance manager window, which has four tabs (own alliance, search, friends, create),
 * each backed by its own view GameObject. Init wires the tab, back and close buttons and
 * initializes the child view controllers. OnEnable registers the window with WinMgr, refreshes the
 * localized labels and opens either a pending clan set through setClanToView or the player's own
 * clan. ToggleView swaps the visible view and clears every tab highlight, so callers then restore
 * the right active marker and label color. allianceDataDirty and clanToView carry state between
 * clicks and between openings of the window.
 */
using System;
using UnityEngine;
using XLua;

public class AllianceWinController : MonoBehaviour
{
	/// <summary>
	/// Tab selects which label TabLabelChangeColor highlights, and none leaves every label in the
	/// unselected color.
	/// </summary>
	private enum Tab
	{
		allianceTab = 0,
		searchAlliancesTab = 1,
		friendsTab = 2,
		createAllianceTab = 3,
		none = 4
	}

	[SerializeField]
	private GameObject closeButton;

	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private GameObject allianceTab;

	[SerializeField]
	private GameObject searchAlliancesTab;

	[SerializeField]
	private GameObject friendsTab;

	[SerializeField]
	private GameObject friendsTabSprite;

	[SerializeField]
	private GameObject createAllianceTab;

	[SerializeField]
	private GameObject allianceView;

	[SerializeField]
	private UILabel allianceTabLabel;

	[SerializeField]
	private UILabel searchTabLabel;

	[SerializeField]
	private UILabel friendsTabLabel;

	[SerializeField]
	private UILabel createTabLabel;

	[SerializeField]
	private GameObject allianceTabActive;

	[SerializeField]
	private GameObject searchTabActive;

	[SerializeField]
	private GameObject friendsTabActive;

	[SerializeField]
	private GameObject createTabActive;

	[SerializeField]
	private GameObject searchAlliancesView;

	[SerializeField]
	private GameObject friendsView;

	[SerializeField]
	private GameObject createAllianceView;

	[SerializeField]
	private GameObject createAllianceTabSprite;

	[SerializeField]
	private GameObject createAllianceLabel;

	[SerializeField]
	private UILabel createAllianceTrophyReqLabel;

	public UILabel[] playerHeader;

	public UILabel[] allianceHeader;

	public UILabel[] rankHeader;

	public UILabel[] membersHeader;

	public UILabel[] medalsHeader;

	public UILabel[] donatedHeader;

	public UILabel[] recievedHeader;

	public UILabel levelHeader;

	/// <summary>
	/// Set when the back button returns to search, and consumed and cleared by the next alliance
	/// tab click to force a reload.
	/// </summary>
	private bool allianceDataDirty;

	/// <summary>
	/// Holds -1 when nothing is pending; a value set through setClanToView is used once by OnEnable
	/// and then reset.
	/// </summary>
	private int clanToView = -1;

	/// <summary>
	/// Captured in Init from the alliance tab label's starting color and used for every unselected
	/// tab label.
	/// </summary>
	private Color32 tabLabelUnEnableColor;

	private Color32 tabLabelEnableColor = new Color32(150, 76, 26, 211);

	/// <summary>
	/// The child view's loading animation is hidden first, and then WinMgr closes the window.
	/// </summary>
	public void Close()
	{
		allianceView.GetComponent<AllianceViewController>().HideLoadingAnimation();
		WinMgr.GetInstance().CloseAllianceManagerWin();
	}

	/// <summary>
	/// Returns null whenever the alliance view is not the visible one.
	/// </summary>
	public AllianceSlotController GetCurrentUserSlotController()
	{
		if (IsAllianceViewActive())
		{
			return allianceView.GetComponent<AllianceViewController>().GetCurrentUserSlotController();
		}
		return null;
	}

	public void HideInfoWins()
	{
		if (allianceView.activeSelf)
		{
			allianceView.GetComponent<AllianceViewController>().HideInfoWins();
		}
		if (searchAlliancesView.activeSelf)
		{
			searchAlliancesView.GetComponent<AllianceSearchViewController>().HideInfoWins();
		}
		if (friendsView.activeSelf)
		{
			friendsView.GetComponent<AllianceFriendsViewController>().HideInfoWins();
		}
	}

	public void Init()
	{
		tabLabelUnEnableColor = allianceTabLabel.color;
		// Closing is ignored while RailsMgr reports itself enabled, and a successful close then
		// asks RailsMgr to try the alliance FTUE.
		UIEventListener.Get(closeButton).onClick += delegate
		{
			if (!RailsMgr.Instance.IsEnabled())
			{
				DBG.AddEventHistory("alliancemgr_close_click");
				Close();
				RailsMgr.Instance.TryAllianceFTUE();
			}
		};
		// Going back to search marks the alliance data dirty, so that the own-alliance tab reloads
		// instead of reusing the other clan's data.
		UIEventListener.Get(backButton).onClick = delegate
		{
			backButton.SetActive(false);
			allianceDataDirty = true;
			ToggleView(searchAlliancesView);
			searchTabActive.SetActive(true);
			TabLabelChangeColor(Tab.searchAlliancesTab);
		};
		UIEventListener.Get(allianceTab).onClick = delegate
		{
			// The back button was shown if another clan was on display, so its state is read
			// before it is hidden. With that clan on display reload is true, while with the own
			// clan already shown and not dirty reload is false.
			bool activeSelf = backButton.activeSelf;
			backButton.SetActive(false);
			RefreshAllianceView(Main.GetInstance().pm.GetClanId2(), activeSelf || allianceDataDirty);
			allianceDataDirty = false;
		};
		UIEventListener.Get(searchAlliancesTab).onClick = delegate
		{
			backButton.SetActive(false);
			ToggleView(searchAlliancesView);
			searchTabActive.SetActive(true);
			TabLabelChangeColor(Tab.searchAlliancesTab);
		};
		UIEventListener.Get(friendsTab).onClick = delegate
		{
			backButton.SetActive(false);
			ToggleView(friendsView);
			friendsTabActive.SetActive(true);
			TabLabelChangeColor(Tab.friendsTab);
			// SwitchToTab runs after the view has been made active.
			friendsView.GetComponent<AllianceFriendsViewController>().SwitchToTab();
		};
		UIEventListener.Get(createAllianceTab).onClick = delegate
		{
			backButton.SetActive(false);
			ToggleView(createAllianceView);
			createTabActive.SetActive(true);
			TabLabelChangeColor(Tab.createAllianceTab);
		};
		allianceView.GetComponent<AllianceViewController>().Init();
		searchAlliancesView.GetComponent<AllianceSearchViewController>().Init();
		friendsView.GetComponent<AllianceFriendsViewController>().Init();
		createAllianceView.GetComponent<AllianceCreateController>().Init();
	}

	public bool IsAllianceViewActive()
	{
		return allianceView.activeSelf;
	}

	public bool IsRefreshing()
	{
		return allianceView.GetComponent<AllianceViewController>().IsViewRefreshing();
	}

	/// <summary>
	/// Pairs with AddOpenedWindowWithAction in OnEnable, so WinMgr only tracks the window while it
	/// is enabled.
	/// </summary>
	private void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
	}

	private void OnEnable()
	{
		friendsTab.SetActive(false);
		friendsTabSprite.SetActive(false);
		// This is the same guarded close as the close button, handed to WinMgr along with this
		// window.
		Action closingAction = delegate
		{
			if (!RailsMgr.Instance.IsEnabled())
			{
				DBG.AddEventHistory("alliancemgr_close_click");
				Close();
				RailsMgr.Instance.TryAllianceFTUE();
			}
		};
		WinMgr.GetInstance().AddOpenedWindowWithAction(base.gameObject, closingAction);
		UpdateUI();
		int ownClanId = Main.GetInstance().pm.GetClanId2();
		// Example: with clanToView 42 and own clan 7, the back button appears, clan 42 is shown
		// and clanToView returns to -1. With -1 or the own id, the own clan is shown.
		if (clanToView != -1 && clanToView != ownClanId)
		{
			backButton.SetActive(true);
			RefreshAllianceView(clanToView);
			clanToView = -1;
		}
		else
		{
			backButton.SetActive(false);
			RefreshAllianceView(ownClanId);
		}
	}

	/// <summary>
	/// The alliance view is forced visible first. If that view is still refreshing, only the
	/// loading animation is shown, and clanId and reload are not passed on.
	/// </summary>
	public void RefreshAllianceView(int clanId, bool reload = true)
	{
		if (!allianceView.activeSelf)
		{
			ToggleView(allianceView);
		}
		// Another clan's page is treated as part of search, so the search tab stays highlighted
		// instead of the alliance tab.
		if (Main.GetInstance().pm.GetClanId2() != clanId)
		{
			allianceTabActive.SetActive(false);
			searchTabActive.SetActive(true);
			TabLabelChangeColor(Tab.searchAlliancesTab);
		}
		else
		{
			allianceTabActive.SetActive(true);
			searchTabActive.SetActive(false);
			TabLabelChangeColor(Tab.allianceTab);
		}
		allianceTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_tab_true");
		if (!allianceView.GetComponent<AllianceViewController>().IsViewRefreshing())
		{
			allianceView.GetComponent<AllianceViewController>().UpdateUI(clanId, reload);
		}
		else
		{
			allianceView.GetComponent<AllianceViewController>().ShowLoadingAnimation();
		}
	}

	public void SetBackActive(int clanId)
	{
		backButton.SetActive(true);
	}

	public void SetBackButtonInactive()
	{
		backButton.SetActive(false);
	}

	public void setClanToView(int clanId)
	{
		clanToView = clanId;
	}

	public void Show()
	{
		WinMgr.GetInstance().ShowAllianceManagerWin();
	}

	/// <summary>
	/// A view that is already active is left untouched apart from the logged event. Otherwise all
	/// four views are hidden with animation, every active marker is cleared, the target is shown,
	/// and all labels are reset to the unselected color.
	/// </summary>
	private void ToggleView(GameObject view)
	{
		// The event name embeds the view object's name, so a view named "Friends" logs
		// "alliancemgrFriends_click".
		DBG.AddEventHistory("alliancemgr" + view.name + "_click");
		if (!view.activeSelf)
		{
			allianceView.GetComponent<AllianceViewController>().HideLoadingAnimation();
			WinMgr.GetInstance().SetActiveAnimated(allianceView, false);
			allianceTabActive.SetActive(false);
			WinMgr.GetInstance().SetActiveAnimated(searchAlliancesView, false);
			searchTabActive.SetActive(false);
			WinMgr.GetInstance().SetActiveAnimated(friendsView, false);
			friendsTabActive.SetActive(false);
			WinMgr.GetInstance().SetActiveAnimated(createAllianceView, false);
			createTabActive.SetActive(false);
			WinMgr.GetInstance().SetActiveAnimated(view, true);
			TabLabelChangeColor(Tab.none);
		}
	}

	/// <summary>
	/// Rewrites all localized header and tab texts and decides whether the create tab is visible.
	/// OnEnable calls it each time the window opens.
	/// </summary>
	public void UpdateUI()
	{
		// Only element 0 is tested, so each header array needs at least one element, and a null
		// first entry skips the whole array.
		if (playerHeader[0] != null)
		{
			foreach (UILabel label in playerHeader)
			{
				label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_title_player");
			}
		}
		if (allianceHeader[0] != null)
		{
			foreach (UILabel label in allianceHeader)
			{
				label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_title_alliance");
			}
		}
		if (rankHeader[0] != null)
		{
			foreach (UILabel label in rankHeader)
			{
				label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_title_rank");
			}
		}
		if (membersHeader[0] != null)
		{
			foreach (UILabel label in membersHeader)
			{
				label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_title_members");
			}
		}
		if (medalsHeader[0] != null)
		{
			foreach (UILabel label in medalsHeader)
			{
				label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_title_trophies");
			}
		}
		if (donatedHeader[0] != null)
		{
			foreach (UILabel label in donatedHeader)
			{
				label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_title_donated");
			}
		}
		if (recievedHeader[0] != null)
		{
			foreach (UILabel label in recievedHeader)
			{
				label.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_title_received");
			}
		}
		levelHeader.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_level_label");
		int clanId = Main.GetInstance().pm.GetClanId2();
		bool isLeader = Main.GetInstance().pm.GetAllianceRank() == AllianceRank.LEADER;
		Debug.Log("player rank:" + Main.GetInstance().pm.GetAllianceRank());
		bool showCreateTab = false;
		// Only players without a clan (-1) or leaders can see the create tab, and only once the
		// alliance gate is repaired. A non-leader member of clan 12 never sees it.
		if (clanId == -1 || isLeader)
		{
			showCreateTab = Util.HasRepairedAllianceGate();
		}
		createAllianceTabSprite.SetActive(showCreateTab);
		createAllianceLabel.SetActive(showCreateTab);
		createAllianceTrophyReqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_trophy_req");
		allianceTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_tab_true");
		searchTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_search_tab");
		friendsTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_friends_tab");
		// For leaders, the create tab is labeled as an update tab.
		if (isLeader)
		{
			createTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_update_tab");
		}
		else
		{
			createTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_tab");
		}
	}

	/// <summary>
	/// Only the label that matches tab gets the enabled color, and Tab.none leaves all four labels
	/// in the unselected color.
	/// </summary>
	private void TabLabelChangeColor(Tab tab)
	{
		allianceTabLabel.color = ((tab != Tab.allianceTab) ? tabLabelUnEnableColor : tabLabelEnableColor);
		searchTabLabel.color = ((tab != Tab.searchAlliancesTab) ? tabLabelUnEnableColor : tabLabelEnableColor);
		friendsTabLabel.color = ((tab != Tab.friendsTab) ? tabLabelUnEnableColor : tabLabelEnableColor);
		createTabLabel.color = ((tab != Tab.createAllianceTab) ? tabLabelUnEnableColor : tabLabelEnableColor);
	}
}
