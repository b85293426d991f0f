/*
 * Gives the league dock entity its selection behaviour: an info action, boat harvesting, the bonus
 * window and a spawn-cooldown bar. InitOnceOnCreateNew must run before Select, Unselect or Update,
 * because they use the overlay it fetches. Select harvests the leagueBoat entity once the cooldown
 * has passed and, inside a league, turns on the cooldown bar. Update then refreshes the bar's text
 * and slider while the dock stays selected, and Unselect turns the bar off.
 */
using System.Collections.Generic;
using XLua;
using UnityEngine;

[Hotfix]
public class LeagueDockHelper : IHelper {
	EntityController ec;
	Overlay m_overlay;

	public LeagueDockHelper(EntityController ec) {
		this.ec = ec;
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList) {
		// The info action is offered only when the player is not fighting for trophies; it opens
		// the leaderboard when rails are off or at the leaderboard step.
		if (!LeagueMgr.instance.IsFightForTrophies()) {
			actionIconDataList.Add(new ActionIconData {
				id = "action_info",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_info"),
				icon = "info",
				action = delegate {
					if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.IsLeaderboardStep()) {
							WinMgr.GetInstance().ShowLeaderboard();
							LeagueMgr.instance.ClearLeagueChange();
						}
					}
				});
		}
	}

	public void InitOnceOnCreateNew() {
		m_overlay = ec.GetOverlayComponent ();
	}

	public void OnAddedToSimulation() {
		UpdateDisplay ();
	}

	public void Select()
    {
        AudioMgr.Play(TagEnum.ui_click);
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            // Example: a spawn time of 3600 and RemainingBoatSpawnTime returning 900 give 2700, so
            // no harvest yet; a return of 3600 or more gives zero or less and triggers the
            // harvest.
            double spawnRemainTime = GlobalVars.LeagueBoatSpawnTime - LeagueMgr.instance.RemainingBoatSpawnTime();
            if (spawnRemainTime <= 0)
            {
                EntityController ec = Main.GetInstance().tagQuery.GetOne(TagEnum.leagueBoat);
                if (ec != null)
                {
                    ec.DoHarvest();
                }
            }

            if (LeagueMgr.instance.IsInLeague())
            {
                if (spawnRemainTime > 0)
                {
                    m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
                }
            }
            else if (LeagueMgr.instance.IsFightForTrophies())
            {
                WinMgr.GetInstance().ShowLeagueBonusWin();
            }
        }
	}

	public void Unselect() {
		m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
	}

	public void Update() {
        if (LeagueMgr.instance.IsInLeague() && ec.IsSelected())
        {
            double spawnRemainTime = LeagueMgr.instance.GetLeagueBoatSpawnTimeInSeconds() - LeagueMgr.instance.RemainingBoatSpawnTime();
            if (spawnRemainTime > 0)
            {
                m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(spawnRemainTime));
                // The slider shows the share of the spawn time left; e.g. 2700 of 3600 gives 0.75.
                m_overlay.UpdateProgressBarSlider((float)(spawnRemainTime / GlobalVars.LeagueBoatSpawnTime));
            }
            else
            {
                m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
            }
        }
    }
    
	public void UpdateDisplay() {
		ec.display.changeState ("default");
	}
}
