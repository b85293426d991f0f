/*
 * Runs the world war report window: four tabs set m_state, and UpdateUI shows the panel for that
 * state, with the banner panel shown in every state. The alliance and enemy tabs share one
 * alliance panel, told which side to show by a defender flag and tinted blue or red. Enabling
 * registers the window with WinMgr along with a close action; that action and the close button
 * both hide the report and the HUD's reports screen and clear m_isOpen.
 */
using UnityEngine;

public class WorldWarReportController : MonoBehaviour
{
	public GameObject closeButton;
	public GameObject statsTab;
	public GameObject battlesTab;
	public GameObject allianceTab;
	public GameObject enemyTab;

	public UILabel statsTabLabel;
	public UILabel battlesTabLabel;
	public UILabel allianceTabLabel;
	public UILabel enemyTabLabel;
	
	public GameObject statsTabActive;
	public GameObject battlesTabActive;
	public GameObject allianceTabActive;
	public GameObject enemyTabActive;
	
	public UISprite colorSprite;

	public WorldWarReportBattlesWinController battlesWin;
	public WorldWarReportAllianceWinController allianceWin;
	public WorldWarReportStatsWinController statsWin;
	public WorldWarBannerWinController bannerWin;
	
	WorldWarReportState m_state;
	bool m_isOpen;
	
	public void Init()
	{
		// Init only selects the stats state; the panels match it once UpdateUI runs. The four
		// child panels are initialized at the end.
		m_state = WorldWarReportState.STATS;
		
		statsTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_report_tab_report");
		battlesTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_report_tab_battles");
		allianceTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_title_alliance");
		enemyTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_report_tab_enemy");
		
		m_isOpen = false;
		
		UIEventListener.Get( closeButton ).onClick += (GameObject go) => { WinMgr.GetInstance().HideWorldWarReport(); WinMgr.GetInstance().worldWarHud.HideReportsScreen(); m_isOpen = false;};

		// Each tab click refreshes only when it changes the state, so clicking the selected tab
		// does nothing.
		UIEventListener.Get(statsTab).onClick = delegate(GameObject go)
		{
			if(m_state != WorldWarReportState.STATS)
			{
				m_state = WorldWarReportState.STATS;
				UpdateUI();
			}
		};
		
		UIEventListener.Get(battlesTab).onClick = delegate(GameObject go)
		{
			if(m_state != WorldWarReportState.BATTLES)
			{
				m_state = WorldWarReportState.BATTLES;
				UpdateUI();
			}
		};
		
		UIEventListener.Get(allianceTab).onClick = delegate(GameObject go)
		{
			if(m_state != WorldWarReportState.ALLIANCE)
			{
				m_state = WorldWarReportState.ALLIANCE;
				UpdateUI();
			}
		};
		
		UIEventListener.Get(enemyTab).onClick = delegate(GameObject go)
		{
			if(m_state != WorldWarReportState.ENEMY)
			{
				m_state = WorldWarReportState.ENEMY;
				UpdateUI();
			}
		};
		
		battlesWin.Init();
		allianceWin.Init();
		statsWin.Init();
		bannerWin.Init();
	}
	
	public bool IsOpen()
	{
		return m_isOpen;
	}
	
	void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}

	/// <summary>
	/// m_isOpen turns true whenever the object is enabled; the action given to WinMgr closes the
	/// report the same way the close button does, and OnDisable removes the registration.
	/// </summary>
	void OnEnable()
	{
		m_isOpen = true;
		WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, delegate
		{
			WinMgr.GetInstance().HideWorldWarReport();
			WinMgr.GetInstance().worldWarHud.HideReportsScreen();
			m_isOpen = false;
		});
	}
	
	public void ReportAttack()
	{
		battlesWin.ReportAttack();
	}
	
	/// <summary>
	/// Unlike the tab clicks, these two set the state and refresh even when it is already selected.
	/// </summary>
	public void SetAllianceActive()
	{
		m_state = WorldWarReportState.ALLIANCE;
		UpdateUI();
	}
	
	public void SetEnemiesActive()
	{
		m_state = WorldWarReportState.ENEMY;
		UpdateUI();
	}

	/// <summary>
	/// Shows exactly one active-tab highlight, the one matching m_state.
	/// </summary>
	void UpdateTabs()
	{
		if(m_state == WorldWarReportState.STATS)
		{
			statsTabActive.SetActive(true);
			battlesTabActive.SetActive(false);
			allianceTabActive.SetActive(false);
			enemyTabActive.SetActive(false);
		}
		else if(m_state == WorldWarReportState.BATTLES)
		{
			statsTabActive.SetActive(false);
			battlesTabActive.SetActive(true);
			allianceTabActive.SetActive(false);
			enemyTabActive.SetActive(false);
		}
		else if(m_state == WorldWarReportState.ALLIANCE)
		{
			statsTabActive.SetActive(false);
			battlesTabActive.SetActive(false);
			allianceTabActive.SetActive(true);
			enemyTabActive.SetActive(false);
		}
		else if(m_state == WorldWarReportState.ENEMY)
		{
			statsTabActive.SetActive(false);
			battlesTabActive.SetActive(false);
			allianceTabActive.SetActive(false);
			enemyTabActive.SetActive(true);
		}
	}
	
	/// <summary>
	/// Highlights are set first, then panel visibility; bannerWin is turned on and updated in each
	/// of the four states.
	/// </summary>
	public void UpdateUI()
	{
		UpdateTabs();

		// hide/show windows based on state
		if(m_state == WorldWarReportState.STATS)
		{
			statsWin.gameObject.SetActive(true);
			bannerWin.gameObject.SetActive(true);
			battlesWin.gameObject.SetActive(false);
			allianceWin.gameObject.SetActive(false);
			
			bannerWin.UpdateUI();
			statsWin.UpdateUI();
		}
		else if(m_state == WorldWarReportState.BATTLES)
		{
			statsWin.gameObject.SetActive(false);
			bannerWin.gameObject.SetActive(true);
			battlesWin.gameObject.SetActive(true);
			allianceWin.gameObject.SetActive(false);
			
			bannerWin.UpdateUI();
			battlesWin.UpdateUI();
		}
		if(m_state == WorldWarReportState.ALLIANCE)
		{
			statsWin.gameObject.SetActive(false);
			bannerWin.gameObject.SetActive(true);
			battlesWin.gameObject.SetActive(false);
			allianceWin.gameObject.SetActive(true);
			
			// blue
			colorSprite.color = new Color(0.07f, 0.19f, 0.37f, 1f);
			
			// allianceWin.UpdateUI gets true here and false in the enemy branch, so one panel
			// serves both tabs.
			bool iamDefender = true;
			allianceWin.UpdateUI(iamDefender);
			
			bannerWin.UpdateUI();
		}
		else if(m_state == WorldWarReportState.ENEMY)
		{
			statsWin.gameObject.SetActive(false);
			bannerWin.gameObject.SetActive(true);
			battlesWin.gameObject.SetActive(false);
			allianceWin.gameObject.SetActive(true);
			
			// red
			colorSprite.color = new Color(0.37f, 0.07f, 0.07f, 1f);
			
			bool iamDefender = false;
			allianceWin.UpdateUI(iamDefender);
			
			bannerWin.UpdateUI();
		}
	}
}
