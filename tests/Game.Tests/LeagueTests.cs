/*
 * Checks the league data the server sends: division trophy ranges, the season phase, the player's
 * division, and leaderboard entries. Each test sets Answer as the local server's reply, makes a
 * player on the league config, and waits with RunUntil for the asynchronous reply before
 * asserting.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class LeagueTests : SocialTest
{
    /// <summary>
    /// Two leagues with ids 0 and 1, each with divisions 0 to 2. Leagues are named by string ids
    /// 501 and 502, divisions by 601 to 603.
    /// </summary>
    const string Leagues =
        "<leagues>" +
        "<league id=\"0\" displayNameID=\"501\"><division id=\"0\" displayNameID=\"601\"/><division id=\"1\" displayNameID=\"602\"/><division id=\"2\" displayNameID=\"603\"/></league>" +
        "<league id=\"1\" displayNameID=\"502\"><division id=\"0\" displayNameID=\"601\"/><division id=\"1\" displayNameID=\"602\"/><division id=\"2\" displayNameID=\"603\"/></league>" +
        "</leagues>";
    /// <summary>
    /// A string table of id and text pairs. For example, a rank name joins the league text and the
    /// division text: 502 and 603 give "GoldIII".
    /// </summary>
    const string Strings = "501,\"Bronze\"\n502,\"Gold\"\n601,\"I\"\n602,\"II\"\n603,\"III\"\n";

    // At login the league rankings give each division its trophy range: from its own
    // rating up to the next division's, the top division up to the next league's first, and the
    // very top division open-ended (its maximum is its minimum).
    [Fact]
    public void LeagueRankingsGiveEachDivisionItsTrophyRange()
    {
        Answer = (path, body) =>
            "{\"status_code\":0,\"data\":{\"0_0\":0,\"0_1\":100,\"0_2\":200,\"1_0\":400,\"1_1\":600,\"1_2\":900}}";
        Main main = NewPlayer(-1, Leagues);

        // The method is private, so it is called through reflection.
        typeof(Main).GetMethod("InitLeagueRankings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);

        // League 1's maximum stops being 0 only once the reply has been applied.
        Assert.True(RunUntil(() => LeagueConfig.Get(1).GetMaxRating() != 0));
        Assert.Contains("leaderboard/leaguelevel?", host.Requests[0].Path);
        List<int[]> ranges = new List<int[]>();
        foreach (LeagueConfig league in Main.gameConfig.leagues)
        {
            foreach (LeagueDivisionConfig division in league.divisions)
            {
                ranges.Add(new[] { division.minRating, division.maxRating });
            }
        }
        Assert.Equal(new List<int[]> { new[] { 0, 100 }, new[] { 100, 200 }, new[] { 200, 400 }, new[] { 400, 600 }, new[] { 600, 900 }, new[] { 900, 900 } }, ranges);
        // A league's minimum is its first division's minimum, which is 400 for league 1.
        Assert.Equal(400, LeagueConfig.Get(1).GetMinRating());
    }

    // The season's phase follows the server's times; the division the server gives the player
    // makes them a league player, shown by their league's badge and name, and a negative one puts
    // them back to fighting for trophies.
    [Fact]
    public void TheSeasonPhaseAndDivisionFollowTheServer()
    {
        Main main = NewPlayer(-1, Leagues + "<analytics><filter event=\"om_league\"/></analytics>", Strings);
        NewWinMgr();
        AchievementMgr.instance = new AchievementMgr();
        LeagueMgr leagues = LeagueMgr.instance;
        long now = (long)Main.GetLocalTimeMiliseconds();

        // Times are in milliseconds. The season started 1 s ago and setup ends in 60 s, so it is
        // in setup and the countdown reads about 60 seconds. The range allows for the time that
        // passes during the test.
        leagues.LoadData(new Dictionary<string, object> { { "league_switch", true }, { "league_startTime", now - 1000 }, { "league_setupTimeEnd", now + 60000 }, { "league_battleTimeEnd", now + 120000 } });
        Assert.True(leagues.IsLeagueInSetup());
        Assert.False(leagues.IsLeaguseInBattle());
        Assert.InRange(leagues.ToBattleStartTimer(), 59.0, 60.0);

        // Setup ended 0.5 s ago and the fight began 0.1 s ago, so the season is now in battle and
        // in fight.
        leagues.LoadData(new Dictionary<string, object> { { "league_setupTimeEnd", now - 500 }, { "league_fightTime", now - 100 } });
        Assert.False(leagues.IsLeagueInSetup());
        Assert.True(leagues.IsLeaguseInBattle());
        Assert.True(leagues.IsLeagueInFight());
        // There is no division yet, so the player still fights for trophies and shows the empty
        // badge.
        Assert.True(leagues.IsFightForTrophies());
        Assert.Equal("League_Empty", LeaderboardWinController.GetLeagueRankImageId());
        Assert.Equal("leaderboard_bonuses_not_in_league_title", LeaderboardWinController.GetLeagueRankName());

        // The string is a league id and a division joined by an underscore, here league 1 and
        // division 2.
        leagues.ParseLeagueIdDivision("1_2", true);
        Assert.Equal(1, main.pm.GetLeague().id);
        Assert.Equal(2, main.pm.GetLeague().division);
        Assert.True(leagues.GetLeagueChange());
        Assert.True(leagues.IsInLeague());
        Assert.False(leagues.IsFightForTrophies());
        // The lifetime league-level stat records 2 here, the same number as the division.
        Assert.Equal(2, main.pm.GetLifetimeQuestStat(TagEnum.league_level));
        Assert.Equal("League_1_2", LeaderboardWinController.GetLeagueRankImageId());
        // The name is built from string 502 "Gold" and string 603 "III".
        Assert.Equal("GoldIII", LeaderboardWinController.GetLeagueRankName());

        // A negative league id takes the player out of leagues.
        leagues.ParseLeagueIdDivision("-1_0");
        Assert.Equal(-1, main.pm.GetLeague().id);
        Assert.False(leagues.IsInLeague());
        Assert.Equal("League_Empty", LeaderboardWinController.GetLeagueRankImageId());
    }

    // The leaderboard's players come from the server's list, each entry read as the game saves
    // one; keys an entry lacks keep their defaults.
    [Fact]
    public void TheLeaderboardReadsThePlayersTheServerLists()
    {
        Answer = (path, body) =>
            "{\"status_code\":200,\"data\":{\"set1\":{\"DataList\":[" +
            "{\"id\":12,\"name\":\"Bob\",\"nation\":\"ROME\",\"xp\":300,\"age\":4,\"trophies\":1500,\"allianceName\":\"Rome\",\"allianceCrest\":3,\"league\":1,\"division\":2,\"season\":7}," +
            "{\"id\":13,\"name\":\"Ann\",\"trophies\":900}]}}}";
        Main main = NewPlayer();
        ServerNXMREST rest = main.GetServer();
        List<Dictionary<string, object>> entries = null;

        rest.GetLeaderboardData(list => entries = list);

        Assert.True(RunUntil(() => entries != null));
        Assert.Contains("leaderboard/leaderboard?target_id=4711", host.Requests[0].Path);
        List<LeaderboardWinController.LeaderboardData> players = entries.ConvertAll(e =>
        {
            LeaderboardWinController.LeaderboardData data = new LeaderboardWinController.LeaderboardData();
            data.LoadData(e);
            return data;
        });
        Assert.Equal("Bob", players[0].id.name);
        Assert.Equal(TagEnum.ROME, players[0].nation);
        Assert.Equal(1500, players[0].trophies);
        Assert.Equal(2, players[0].division);
        Assert.Equal("Rome", players[0].allianceName);
        Assert.Equal(13, players[1].id.id);
        Assert.Equal(-1, players[1].league);
        Assert.Equal(TagEnum.DEFAULT, players[1].nation);
        LeaderboardWinController.LeaderboardData copy = new LeaderboardWinController.LeaderboardData();
        // Loading Bob's own save object back keeps the season and the alliance crest, which shows
        // that both are written by the save.
        copy.LoadData((Dictionary<string, object>)players[0].GetSaveObject());
        Assert.Equal(7, copy.season);
        Assert.Equal(3, copy.allianceCrest);
    }
}
