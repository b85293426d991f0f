/*
 * Holds the league schedule received as data and drives league state on top of the player model.
 * LoadData fills the time-window fields. IsLeagueInSetup, IsLeaguseInBattle and IsLeagueInFight
 * compare those fields against local milliseconds, and IsInLeague combines the battle window,
 * leagueSwitch and the player's league id. FixedUpdate makes sure a dock entity exists and spawns
 * a reward boat once enough time has passed since the last one. The Join, Parse and Reset methods
 * write league id and division into the player model and then refresh the LeagueEvent analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class LeagueMgr
{
	/// <summary>
	/// Created lazily by the instance getter on first access; the private constructor keeps other
	/// code from creating a second instance.
	/// </summary>
	private static LeagueMgr m_instance;

	public long leagueResetTime;

	/// <summary>
	/// Set by JoinLeagueNew from its notifyChange argument and stays true until ClearLeagueChange
	/// is called.
	/// </summary>
	private bool m_leagueChange;

	private int m_curSeason;

	public long leagueBattleTimeEnd;

	public long leagueDurationTime;

	public long leagueFightTime;

	public bool leagueIsReward;

	public long leagueRewardTimeEnd;

	public int leagueSeason;

	public long leagueSetupTimeEnd;

	public long leagueStartTime;

	public bool leagueSwitch;

	public static LeagueMgr instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new LeagueMgr();
			}
			return m_instance;
		}
	}

	private LeagueMgr()
	{
	}

	public void ClearLeagueChange()
	{
		m_leagueChange = false;
	}

	private void DockCheck()
	{
		// The dock is created only when the tag query finds none, so repeated checks leave a
		// single dock.
		if (!Main.GetInstance().IsCampaignMap() && GlobalVars.isWorldFinishedPopulating && Main.GetInstance().tagQuery.Get(TagEnum.leagueDock).Count < 1)
		{
			EntityController entityController = GameObjectFactory.CreateEntityByConfig(TagEnum.leagueDock, Main.GetInstance().pm);
			Main.GetInstance().AddToSimulation(entityController);
			entityController.ForcePosition(GlobalVars.LeagueDockLoc);
			entityController.SyncLayouts();
		}
	}

	public void FixedUpdate()
	{
		// Nothing here runs during a single-player replay, below age 3 or while leagues are
		// disabled.
		if (GlobalVars.LEAGUES_ENABLED && Main.GetInstance().pm.GetAge() >= 3 && !Main.GetInstance().IsWatchingSinglePlayerReplay())
		{
			DockCheck();
			// A boat spawns only when none exists and the elapsed time is strictly greater than
			// the spawn interval, whereas CanGetDailyBonuses also accepts equality.
			if (Main.GetInstance().IsAtPeacefulHome() && IsInLeague() && Main.GetInstance().tagQuery.Get(TagEnum.leagueBoat).Count < 1 && RemainingBoatSpawnTime() > GetLeagueBoatSpawnTimeInSeconds())
			{
				SpawnBoat();
			}
		}
	}

	public int GetCurrentSeason()
	{
		return m_curSeason;
	}

	public double GetLeagueBoatSpawnTimeInSeconds()
	{
		double leagueBoatSpawnTime = GlobalVars.LeagueBoatSpawnTime;
		// Tech bonus hours are converted to seconds and subtracted; for example, a base of 86400
		// with a 2 hour bonus gives 86400 - 7200 = 79200.
		double bonusSeconds = Convert.ToDouble(Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_LEAGUE_BOAT_TIME_BONUS_HOURS) * 3600);
		return leagueBoatSpawnTime - bonusSeconds;
	}

	public bool GetLeagueChange()
	{
		return m_leagueChange;
	}

	public bool IsInLeague()
	{
		// While the switch is on and the battle window is open, this method and IsFightForTrophies
		// split on the id: 0 or above counts as league membership, and below 0 counts as fighting
		// for trophies.
		return IsLeagueUnlock() && IsLeaguseInBattle() && Main.GetInstance().pm.GetLeague().id > -1;
	}

	public bool IsFightForTrophies()
	{
		return IsLeagueUnlock() && IsLeaguseInBattle() && Main.GetInstance().pm.GetLeague().id < 0;
	}

	public bool IsInLeagueOld()
	{
		return Main.GetInstance().pm.GetLeague().oldId > -1;
	}

	public void JoinLeagueOld(int id, int division, int season, bool notifyChange = false)
	{
		Main.GetInstance().pm.SetLeagueIdOld(id);
		Main.GetInstance().pm.SetLeagueDivisionOld(division);
		Main.GetInstance().pm.SetLeagueSeason(season);
		// The season is kept both in the player model and in m_curSeason, which GetCurrentSeason
		// returns.
		SetCurrentSeason(season);
		Analytics.GetEvent<LeagueEvent>().Update();
	}

	public void JoinLeagueNew(int id, int division, bool notifyChange = false)
	{
		// Raises the lifetime league_level stat to id + 1 only when that is higher; joining id 4
		// over a stored 3 writes 5, while joining id 1 leaves it unchanged.
		if (id + 1 > Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.league_level))
		{
			QuestMgr.SetLifetimeStat(TagEnum.league_level, id + 1);
		}
		Main.GetInstance().pm.SetLeagueId(id);
		Main.GetInstance().pm.SetLeagueDivision(division);
		m_leagueChange = notifyChange;
		Analytics.GetEvent<LeagueEvent>().Update();
	}

	public double RemainingBoatSpawnTime()
	{
		// Returns the time elapsed since the recorded last boat spawn, which FixedUpdate and
		// CanGetDailyBonuses compare against the spawn interval.
		return Main.getTime() - Main.GetInstance().pm.GetLeagueBoatLastSpawnTime();
	}

	public void ResetLeagueOld()
	{
		// Skipped in replays so the saved player model is left alone; otherwise the reset is
		// followed by a save and an analytics refresh.
		if (!Main.GetInstance().IsInReplay())
		{
			Main.GetInstance().pm.GetLeague().ResetOld();
			Main.GetInstance().SavePlayerModel();
			Analytics.GetEvent<LeagueEvent>().Update();
		}
	}

	public void ResetLeagueNew()
	{
		if (!Main.GetInstance().IsInReplay())
		{
			Main.GetInstance().pm.GetLeague().ResetNew();
			Main.GetInstance().SavePlayerModel();
			Analytics.GetEvent<LeagueEvent>().Update();
		}
	}

	public void LoadData(object data)
	{
		// Keys absent from data leave the matching fields at their previous values.
		Dictionary<string, object> values = data as Dictionary<string, object>;
		if (values.ContainsKey("league_battleTimeEnd"))
		{
			leagueBattleTimeEnd = (long)values["league_battleTimeEnd"];
		}
		if (values.ContainsKey("league_durationTime"))
		{
			leagueDurationTime = Convert.ToInt64(values["league_durationTime"]);
		}
		if (values.ContainsKey("league_fightTime"))
		{
			leagueFightTime = (long)values["league_fightTime"];
		}
		if (values.ContainsKey("league_isReward"))
		{
			leagueIsReward = (bool)values["league_isReward"];
		}
		if (values.ContainsKey("league_rewardTimeEnd"))
		{
			leagueRewardTimeEnd = (long)values["league_rewardTimeEnd"];
		}
		if (values.ContainsKey("league_season"))
		{
			leagueSeason = (int)values["league_season"];
		}
		if (values.ContainsKey("league_setupTimeEnd"))
		{
			leagueSetupTimeEnd = (long)values["league_setupTimeEnd"];
		}
		if (values.ContainsKey("league_startTime"))
		{
			leagueStartTime = (long)values["league_startTime"];
		}
		if (values.ContainsKey("league_switch"))
		{
			leagueSwitch = (bool)values["league_switch"];
		}
	}

	public void ParseLeagueIdDivision(string leagueIdDivision, bool notifyChange = false)
	{
		// Expects "id_division"; for example, "3_2" gives league 3, division 2. Nothing happens
		// when both already match, and a negative id such as "-1_0" clears the new league instead
		// of joining one.
		string[] parts = leagueIdDivision.Split('_');
		int leagueId = int.Parse(parts[0]);
		int division = int.Parse(parts[1]);
		if (Main.GetInstance().pm.GetLeague().id != leagueId || Main.GetInstance().pm.GetLeague().division != division)
		{
			if (leagueId < 0)
			{
				ResetLeagueNew();
			}
			else
			{
				JoinLeagueNew(leagueId, division, notifyChange);
			}
		}
	}

	public bool GetIsInLeagueSeason()
	{
		return Main.GetInstance().pm.GetLeague().id > -1;
	}

	public bool IsLeagueInSetup()
	{
		double localTimeMiliseconds = Main.GetLocalTimeMiliseconds();
		// Setup runs from start (inclusive) to setup end (exclusive), and battle runs from setup
		// end to battle end, so the two windows never overlap.
		return localTimeMiliseconds >= (double)leagueStartTime && localTimeMiliseconds < (double)leagueSetupTimeEnd;
	}

	public double ToBattleStartTimer()
	{
		// Converts milliseconds to seconds; 90000 ms before setup end gives 90.0, and the result
		// turns negative once setup end has passed.
		return (double)(leagueSetupTimeEnd - Main.GetLocalTimeMiliseconds()) / 1000.0;
	}

	public bool IsLeaguseInBattle()
	{
		double localTimeMiliseconds = Main.GetLocalTimeMiliseconds();
		return localTimeMiliseconds >= (double)leagueSetupTimeEnd && localTimeMiliseconds < (double)leagueBattleTimeEnd;
	}

	public double ToRewardStartTimer()
	{
		return (double)(leagueBattleTimeEnd - Main.GetLocalTimeMiliseconds()) / 1000.0;
	}

	public bool IsLeagueInFight()
	{
		double localTimeMiliseconds = Main.GetLocalTimeMiliseconds();
		// The fight window is open at both ends and closes together with the battle window.
		return localTimeMiliseconds > (double)leagueFightTime && localTimeMiliseconds < (double)leagueBattleTimeEnd;
	}

	public bool CanGetDailyBonuses()
	{
		bool boatReady = instance.RemainingBoatSpawnTime() >= instance.GetLeagueBoatSpawnTimeInSeconds();
		return boatReady;
	}

	public bool IsLeagueUnlock()
	{
		return leagueSwitch;
	}

	public void SetCurrentSeason(int season)
	{
		m_curSeason = season;
	}

	private void SpawnBoat()
	{
		EntityController entityController = GameObjectFactory.CreateEntityByConfig(TagEnum.leagueBoat, Main.GetInstance().pm);
		Main.GetInstance().AddToSimulation(entityController);
		entityController.ForcePosition(GlobalVars.LeagueBoatStartingLoc);
		entityController.GenerateLeagueRewards();
		entityController.isobody.MarkPositionSafeForPersistence();
		Main.GetInstance().InsertEntity(entityController);
		// The tutorial rail starts only while the stat is not 1, no rail is active and no world
		// war is running; setting the stat to 1 afterwards keeps it from starting again.
		if (Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.did_league_boat_ftue) != 1 && RailsMgr.Instance.RailId == null && !WinMgr.GetInstance().IsWorldWarActive())
		{
			RailsMgr.Instance.Go("league_boat_ftue", true);
			QuestMgr.SetLifetimeStat(TagEnum.did_league_boat_ftue, 1);
		}
	}

	public LocalNotification GetSpawnBoatNotification()
	{
		// A notification is built only when the spawn interval exceeds an hour; its last argument
		// is the interval plus 60 seconds (79200 gives 79260). Otherwise the method returns null.
		if (IsInLeague() && instance.GetLeagueBoatSpawnTimeInSeconds() > 3600.0)
		{
			return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("league_boat_coming"), Main.GetInstance().miscMessagesMgr.GetWithLoc("league_boat_coming"), instance.GetLeagueBoatSpawnTimeInSeconds() + 60.0);
		}
		return null;
	}
}
