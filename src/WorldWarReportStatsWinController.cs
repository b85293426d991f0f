/*
 * Builds and refreshes the world war report stats window. Init must run first: it reparents and
 * hides the template slot and the four group objects. Then, for each stat config in the game
 * config, it picks a group by id, shows it, sets its title, and clones one slot per column into
 * its "Grid" child, collecting the slots in statSlots. UpdateUI either shows the planning
 * countdown or refreshes every slot and repositions the four grids. FixedUpdate keeps the
 * countdown label current while the window is active on planning day.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldWarReportStatsWinController : MonoBehaviour
{
    public GameObject statSlot;
    public UILabel PlanningLabel;
    public UILabel PlanningTimerLabel;
    public GameObject statsContainer;
    public GameObject totalStats;
    public GameObject bestAttacks;
    public GameObject attackStats;
    public GameObject bestBattles;

    /// <summary>
    /// Holds every slot that Init creates, across all groups, so UpdateUI can refresh them
    /// together.
    /// </summary>
    List<WorldWarReportStatsSlotController> statSlots;
    WorldWarMgr m_worldWarMgr = null;

    public void FixedUpdate()
    {
        // m_worldWarMgr stays null until Init runs, so nothing updates before then.
        if( gameObject.activeSelf && m_worldWarMgr != null )
        {
            var state = m_worldWarMgr.GetState();
            if( state == WorldWarState.PLANNING_DAY ) 
            {
                var wwStartTime = m_worldWarMgr.GetStartTime();
                var currenttime = Main.getUnwarpedTime();
                // The remaining time is start minus now. For example, a start of 1000 and a now of
                // 940 give 60, which is formatted by GetTimeString. A negative value shows the
                // localized please-wait text instead.
                var timeUntilWWStart = wwStartTime - currenttime;
                var pleaseWaitString = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_please_wait");
                var str = (timeUntilWWStart >= 0) ? UIMarkup.GetTimeString (timeUntilWWStart) : pleaseWaitString;
                PlanningTimerLabel.text = str;
            }
        }
    }

    /// <summary>
    /// Maps a config id from 0 to 3 onto the four group objects. Any other id returns null.
    /// </summary>
    GameObject GetGrid(int id)
    {
        switch (id)
        {
            case 0:
                return totalStats;
            case 1:
                return bestAttacks;
            case 2:
                return attackStats;
            case 3:
                return bestBattles;
        }

        return null;
    }
    
    
    public void Init()
    {
        // The template slot stays hidden under this window and is the source that AddChild copies
        // for each column.
        Util.Parent(statSlot, gameObject);
        NGUITools.SetActive(statSlot, false);
        
        // All groups start hidden, and only those referenced by a stat config are shown again in
        // the loop.
        totalStats.SetActive(false);
        bestAttacks.SetActive(false);
        attackStats.SetActive(false);
        bestBattles.SetActive(false);
        m_worldWarMgr = Main.GetInstance().worldWarMgr;
        
        PlanningLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_begins_in");
        
        statSlots = new List<WorldWarReportStatsSlotController>();

        foreach (var config in Main.gameConfig.worldWarConfig.statConfigs)
        {
            var group = GetGrid(config.id);
            group.SetActive(true);
            // Each group object needs children named "Grid" and "title".
            var grid = group.transform.FindChild("Grid").gameObject;
            var title = group.transform.FindChild("title").gameObject.GetComponent<UILabel>();
            title.text = config.GetTitle();
            int slotid = 0;
            foreach (var slotConfig in config.columns)
            {
                GameObject slotObject = NGUITools.AddChild(grid, statSlot);
                // Clones are named by their index within the group, starting at 0.
                slotObject.name = slotid.ToString();
                NGUITools.SetActive(slotObject, true);

                var slot = slotObject.GetComponent<WorldWarReportStatsSlotController>();
                // Init on the slot hooks its buttons and fills its values at once.
                slot.Init(slotConfig);
                statSlots.Add(slot);
                slotid++;
            }
            var gridControl = grid.GetComponent<UIGrid>();
            // Asks the NGUI grid to lay out the new children on its next update, not immediately.
            gridControl.repositionNow = true;
        }
    }

    public void UpdateUI()
    {
        // On planning day the stats are hidden and the countdown is computed the same way as in
        // FixedUpdate.
        if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
        {
            statsContainer.SetActive(false);
            PlanningLabel.gameObject.SetActive(true);

            if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
            {
                var wwStartTime = m_worldWarMgr.GetStartTime();
                var currenttime = Main.getUnwarpedTime();
                var timeUntilWWStart = wwStartTime - currenttime;
                var pleaseWaitString = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_please_wait");
                var str = (timeUntilWWStart >= 0) ? UIMarkup.GetTimeString(timeUntilWWStart) : pleaseWaitString;
                PlanningTimerLabel.text = str;
            }
        }
        else
        {
            statsContainer.SetActive(true);
            PlanningLabel.gameObject.SetActive(false);
            // Each slot is refreshed before the grids reposition. Grids are repositioned for all
            // four groups, including groups that Init left hidden.
            foreach (var slot in statSlots)
            {
                slot.UpdateUI();
            }

            var totalsGrid = totalStats.transform.FindChild("Grid").gameObject;
            totalsGrid.GetComponent<UIGrid>().Reposition();

            var bestAttacksGrid = bestAttacks.transform.FindChild("Grid").gameObject;
            bestAttacksGrid.GetComponent<UIGrid>().Reposition();

            var attackStatsGrid = attackStats.transform.FindChild("Grid").gameObject;
            attackStatsGrid.GetComponent<UIGrid>().Reposition();

            var bestBattlesGrid = bestBattles.transform.FindChild("Grid").gameObject;
            bestBattlesGrid.GetComponent<UIGrid>().Reposition();
        }
        // Runs in both branches, so the scroll view returns to its start whenever the window
        // updates.
        statsContainer.GetComponent<UIScrollView>().ResetPosition();

    }

}
