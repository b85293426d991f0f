/*
 * Runs the leaderboard window. Init wires the close, tab and league bonus buttons, and UpdateUI
 * shows the player's league sprite and name, then reloads whichever tab was last chosen. ShowTab
 * records the tab, empties the scroll controller and asks the server for either the player entries
 * or up to ALLIANCE_COUNT alliances. Each callback drops a result whose tab is no longer shown,
 * sorts the rest highest first, fills the list and pins the player's own entry or alliance with
 * its rank counted from 1. LeaderboardData turns one player entry into a dictionary and back,
 * using the same keys both ways.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The leaderboard: the top players and the top alliances, each with the player's own entry
/// pinned below the list, and the button to the league bonus window.
/// </summary>
public class LeaderboardWinController : MonoBehaviour
{
    /// <summary>
    /// One player on the leaderboard. GetSaveObject is what the player stores in the leaderboard
    /// blob, and LoadData reads entries of the same form back.
    /// </summary>
    public class LeaderboardData
    {
        /// <summary>
        /// The save object writes id.id and id.name under two separate keys, "id" and "name".
        /// </summary>
        public PlayerID id = new PlayerID();
        public TagEnum nation = TagEnum.DEFAULT;
        public int purchased_crowns;
        public int xp;
        public int age;
        public int trophies;
        public string allianceName = string.Empty;
        public int allianceCrest;
        public int playerDataVersion;
        /// <summary>
        /// league and division stay -1 when an entry lacks those keys.
        /// </summary>
        public int league = -1;
        public int division = -1;
        public int season;

        public object GetSaveObject()
        {
            Dictionary<string, object> saveObject = new Dictionary<string, object>();
            saveObject["id"] = id.id;
            saveObject["name"] = id.name;
            // Stored as the enum member's name, which LoadData parses back with Enum.Parse; a name
            // that is not a TagEnum member throws there.
            saveObject["nation"] = nation.ToString();
            saveObject["purchased_crowns"] = purchased_crowns;
            saveObject["xp"] = xp;
            saveObject["age"] = age;
            saveObject["trophies"] = trophies;
            saveObject["allianceName"] = allianceName;
            saveObject["allianceCrest"] = allianceCrest;
            saveObject["playerDataVersion"] = playerDataVersion;
            saveObject["league"] = league;
            saveObject["division"] = division;
            saveObject["season"] = season;
            return saveObject;
        }

        /// <summary>
        /// Keys the entry lacks keep their defaults.
        /// </summary>
        public void LoadData(Dictionary<string, object> data)
        {
            // Convert.ToInt32 accepts the number as a long, a double or a string, so a stored
            // 1500L and "1500" both give 1500.
            if (data.ContainsKey("id")) id.id = Convert.ToInt32(data["id"]);
            if (data.ContainsKey("name")) id.name = Convert.ToString(data["name"]);
            if (data.ContainsKey("nation")) nation = (TagEnum)Enum.Parse(typeof(TagEnum), Convert.ToString(data["nation"]));
            if (data.ContainsKey("purchased_crowns")) purchased_crowns = Convert.ToInt32(data["purchased_crowns"]);
            if (data.ContainsKey("xp")) xp = Convert.ToInt32(data["xp"]);
            if (data.ContainsKey("age")) age = Convert.ToInt32(data["age"]);
            if (data.ContainsKey("trophies")) trophies = Convert.ToInt32(data["trophies"]);
            if (data.ContainsKey("allianceName")) allianceName = Convert.ToString(data["allianceName"]);
            if (data.ContainsKey("allianceCrest")) allianceCrest = Convert.ToInt32(data["allianceCrest"]);
            if (data.ContainsKey("playerDataVersion")) playerDataVersion = Convert.ToInt32(data["playerDataVersion"]);
            if (data.ContainsKey("league")) league = Convert.ToInt32(data["league"]);
            if (data.ContainsKey("division")) division = Convert.ToInt32(data["division"]);
            if (data.ContainsKey("season")) season = Convert.ToInt32(data["season"]);
        }
    }

    private enum Tab
    {
        Players,
        Alliances,
    }

    /// <summary>
    /// LIST_SIZE and BUFFER_SIZE go to both list inits, which start at 0; ALLIANCE_COUNT is the
    /// return size asked of the server.
    /// </summary>
    private const int LIST_SIZE = 20;
    private const int BUFFER_SIZE = 5;
    private const int ALLIANCE_COUNT = 100;

    public GameObject closeButton;
    public GameObject playersTab;
    public GameObject alliancesTab;
    public GameObject playersTabActive;
    public GameObject alliancesTabActive;
    public GameObject leagueBonusButton;
    public UISprite leagueIcon;
    public UILabel leagueRankLabel;
    public LeaderboardInfiniteScrollController scrollController;

    private Tab m_tab = Tab.Players;

    /// <summary>
    /// The sprite of the player's league and division, or the empty league.
    /// </summary>
    public static string GetLeagueRankImageId()
    {
        LeagueObj league = Main.GetInstance().pm.GetLeague();
        // Both values must be set: league 2, division 3 gives "League_2_3", while -1 in either
        // gives the empty league.
        if (league.id > -1 && league.division > -1)
        {
            return "League_" + league.id + "_" + league.division;
        }
        return "League_Empty";
    }

    public static string GetLeagueRankName()
    {
        LeagueObj league = Main.GetInstance().pm.GetLeague();
        if (league.id > -1 && league.division > -1)
        {
            return LeagueConfig.GetLeagueNameAndDivisionk(league.id, league.division);
        }
        return Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_not_in_league_title");
    }

    public void Init()
    {
        WinMgr.ModalInitHelper(gameObject, closeButton);
        // These handlers are added with +=, not replaced, so each call to Init adds one more
        // handler to every button.
        UIEventListener.Get(playersTab).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("leaderboard_players_tab_click");
            ShowTab(Tab.Players);
        };
        UIEventListener.Get(alliancesTab).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("leaderboard_alliances_tab_click");
            ShowTab(Tab.Alliances);
        };
        UIEventListener.Get(leagueBonusButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("leaderboard_league_bonus_click");
            WinMgr.GetInstance().ShowLeagueBonusWin();
        };
    }

    public void UpdateUI()
    {
        leagueIcon.SetUISpriteNameUsingXmlId(GetLeagueRankImageId(), false);
        leagueRankLabel.text = GetLeagueRankName();
        // Re-requests the current tab's data, so each update shows fresh data in the tab last
        // used.
        ShowTab(m_tab);
    }

    public void HideInfoWins()
    {
        foreach (LeaderboardSlotController slot in scrollController.GetComponentsInChildren<LeaderboardSlotController>())
        {
            slot.SetEnableInfoWindow(false);
        }
    }

    public void HideLeagueBonus()
    {
        WinMgr.GetInstance().HideLeagueBonusWin();
    }

    private void ShowTab(Tab tab)
    {
        // m_tab is set before the request is sent, so the callbacks can tell whether their tab is
        // still the one shown.
        m_tab = tab;
        playersTabActive.SetActive(tab == Tab.Players);
        alliancesTabActive.SetActive(tab == Tab.Alliances);
        // The old tab's rows are removed at once, before the new data arrives.
        scrollController.ClearSlots();
        scrollController.HideSlotCache();
        if (tab == Tab.Players)
        {
            Main.GetInstance().GetServer().GetLeaderboardData(OnPlayersLoaded);
        }
        else
        {
            GetAlliancesListTELRILIOParameters parameters = new GetAlliancesListTELRILIOParameters();
            parameters.SetReturnSize(ALLIANCE_COUNT);
            Main.GetInstance().GetServer().GetAlliancesList(parameters, OnAlliancesLoaded);
        }
    }

    private void OnPlayersLoaded(List<Dictionary<string, object>> entries)
    {
        // Clicking Alliances while the players request is still pending sets m_tab first, so the
        // late player list is dropped here.
        if (entries == null || m_tab != Tab.Players)
        {
            return;
        }
        List<LeaderboardData> players = new List<LeaderboardData>();
        foreach (Dictionary<string, object> entry in entries)
        {
            LeaderboardData data = new LeaderboardData();
            data.LoadData(entry);
            players.Add(data);
        }
        // Sorted by trophies, highest first; List.Sort is not stable, so players with equal
        // trophies may appear in any order.
        players.Sort((a, b) => b.trophies.CompareTo(a.trophies));
        scrollController.TopPlayerListInit(players, 0, LIST_SIZE, BUFFER_SIZE);
        int myId = Main.GetInstance().pm.GetPlayerID().id;
        // The rank is the player's index in the sorted list, plus one: the first entry is rank 1.
        // A player who is not in the list gets no pinned entry.
        int rank = players.FindIndex(p => p.id.id == myId);
        if (rank >= 0)
        {
            scrollController.MySelfPlayerInit(players[rank], rank + 1);
        }
    }

    private void OnAlliancesLoaded(List<Clan2> clans)
    {
        if (clans == null || m_tab != Tab.Alliances)
        {
            return;
        }
        // Alliances are ordered by rating, highest first, in the same way as players by trophies.
        clans.Sort((a, b) => b.rating.CompareTo(a.rating));
        scrollController.TopAllianceListInit(clans, 0, LIST_SIZE, BUFFER_SIZE);
        int myClan = Main.GetInstance().pm.GetClanId2();
        // The player's alliance is found by GetClanId2 matching clanId; with no match, no alliance
        // is pinned.
        int rank = clans.FindIndex(c => c.clanId == myClan);
        if (rank >= 0)
        {
            scrollController.MySelfPlayerAllianceInit(clans[rank], rank + 1);
        }
    }
}
