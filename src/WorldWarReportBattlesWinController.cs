/*
 * Lists the world war attack history in a scrolling grid, or a no-battles label when the history
 * is empty, and on the planning day shows a countdown to the war start instead. Init hides the
 * slot prefab as the template and hooks the shared scroller, whose callback fills each slot with
 * the matching history entry; UpdateUI refreshes the view after state or history changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldWarReportBattlesWinController : MonoBehaviour
{
	public GameObject grid;
	public GameObject playerSlot;
	public UILabel noBattles;
	public UILabel PlanningLabel;
	public UILabel PlanningTimerLabel;
	List<WorldWarDotData> players;
	WorldWarMgr m_worldWarMgr;
	
	/// <summary>
	/// Static, so every instance shares one scroller and its element callback, which each Init
	/// replaces.
	/// </summary>
	static InfiniteScrollingGridHelper infScroller = new InfiniteScrollingGridHelper();
	
	public void FixedUpdate()
	{
		
		// Runs every physics step and does nothing before Init sets m_worldWarMgr. A start time
		// already passed shows the please-wait text instead of a negative time.
		if(gameObject.activeSelf && m_worldWarMgr != null && m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
		{
			// update countdown timer
			double delta = m_worldWarMgr.GetStartTime() - Main.getUnwarpedTime();
			string sPleaseWait = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_please_wait");
			string sTime = delta >= 0 ? UIMarkup.GetTimeString(delta) : sPleaseWait;
			PlanningTimerLabel.text = sTime;
		}
	}
	
	public void Init()
	{
		m_worldWarMgr = Main.GetInstance().worldWarMgr;
		
		noBattles.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_no_battles");
		PlanningLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_begins_in");
		
		// The slot is moved under this object and hidden so it only serves as the template handed
		// to the scroller.
		Util.Parent(playerSlot, gameObject);
		NGUITools.SetActive(playerSlot, false);
		
		if(m_worldWarMgr.GetWarHistory().Count > 0)
		{
			noBattles.gameObject.SetActive(false);
			grid.SetActive(true);
		}
		else
		{
			noBattles.gameObject.SetActive(true);
			grid.SetActive(false);
		}	
		
		// setup inf scroller
		
		infScroller.OnGridElementActivated = delegate(int gridElementNumber, GameObject slot) {
			// Indices past the end of the history are skipped; totalNumberCells follows the
			// current count and the slot is named by its index.
			if(m_worldWarMgr.GetWarHistory().Count > gridElementNumber)
			{
				infScroller.totalNumberCells = m_worldWarMgr.GetWarHistory().Count;
				AttackHistoryData ahd = m_worldWarMgr.GetWarHistory()[gridElementNumber];
				slot.name = gridElementNumber.ToString();
				slot.GetComponent<WorldWarReportBattlesSlotController>().Init(ahd);
			}
			
		};
		
		infScroller.Init(grid, playerSlot, 10, 185.0f, 50);
	}
	
	public void ReportAttack()
	{
		noBattles.gameObject.SetActive(false);
		grid.SetActive(true);
	}
	
	public void UpdateUI()
	{
		if(m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
		{
			grid.SetActive(false);
			PlanningLabel.gameObject.SetActive(true);
			noBattles.gameObject.SetActive(false);
			
			if(m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
			{
				// update countdown timer
				double delta = m_worldWarMgr.GetStartTime() - Main.getUnwarpedTime();
				string sPleaseWait = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_please_wait");
				string sTime = delta >= 0 ? UIMarkup.GetTimeString(delta) : sPleaseWait;
				PlanningTimerLabel.text = sTime;
			}
		}
		else
		{
			PlanningLabel.gameObject.SetActive(false);
			
			// Rewinds the scroll view, then forces the visible cells to update so they reflect the
			// current history.
			infScroller.ResetScrollView();
			
			if(m_worldWarMgr.GetWarHistory().Count > 0)
			{
				noBattles.gameObject.SetActive(false);
				grid.SetActive(true);
			}
			else
			{
				noBattles.gameObject.SetActive(true);
				grid.SetActive(false);
			}	
			
			infScroller.ForceUpdateAllVisibleCells();
		}
	}
}
