/*
 * Drives the world war code through a stubbed server and checks what each piece makes of the
 * replies. Each test sets Answer, which maps a request path and body to a canned JSON reply, or to
 * null for no reply, before NewPlayer builds the Main under test. Loads run asynchronously, so
 * tests pump the engine with RunUntil or EngineLoop and then read the results back from the
 * managers, host.Requests and the global message list. A few tests also set static GlobalVars
 * fields or private fields by reflection to set up a state, and those values stay set after the
 * test. The second class checks that the back key closes the war report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of WorldWarMgr, its plan managers, the war windows and the world war server calls, each
/// starting from a fresh player made by NewPlayer.
/// </summary>
public class WorldWarTests : SocialTest
{
    /// <summary>
    /// Values left without a value attribute stay at their defaults. continentMap turns a territory
    /// id such as "1_3" into a name such as "Asia03", and worldWarCombatants gives the allowed war
    /// sizes.
    /// </summary>
    const string Config =
        "<worldWar>" +
        "<var attrib=\"WorldWarLength\" value=\"86400\"/><var attrib=\"PlanningDayLength\" value=\"3600\"/><var attrib=\"PlayerAttackCount\" value=\"3\"/>" +
        "<var attrib=\"WinnerCoefficient\" value=\"3\"/><var attrib=\"LoserCoefficient\" value=\"1\"/><var attrib=\"TieCoefficient\" value=\"2\"/>" +
        "<var attrib=\"ContentionStarReq\"/><var attrib=\"ConquerStarReq\"/><var attrib=\"RecommendedThresholdSmall_Down\"/><var attrib=\"RecommendedThresholdSmall_Up\"/>" +
        "<var attrib=\"RecommendedThresholdMedium_Down\"/><var attrib=\"RecommendedThresholdMedium_Up\"/><var attrib=\"bestBattleThreshold\"/><var attrib=\"debugMode\"/>" +
        "<var attrib=\"debugWorldWarUseDebugPlayers\"/><var attrib=\"debugWorldWarGoodGuys\"/><var attrib=\"debugWorldWarBadGuys\"/><var attrib=\"debugWorldWarGoodPlayer\"/>" +
        "<var attrib=\"debugWorldWarBadPlayer\"/><var attrib=\"debugUseCurrentPlayer\"/><var attrib=\"debugStartingState\" value=\"IDLE\"/>" +
        "<var attrib=\"debugNumberOfGoodPlayers\"/><var attrib=\"debugNumberOfBadPlayers\"/>" +
        "<var attrib=\"continentMap\"><config key=\"0\" value=\"Africa\"/><config key=\"1\" value=\"Asia\"/></var>" +
        "<var attrib=\"statsConfig\"/>" +
        "<var attrib=\"worldWarCombatants\"><config amount=\"25\"/><config amount=\"10\"/></var>" +
        "</worldWar>" +
        "<globalVars><var attrib=\"levelXpReqs\"><config key=\"1\" value=\"0\"/></var></globalVars>";

    /// <summary>
    /// Builds one member's entry in a war's alliance data. position is the territory id, and the
    /// last three numbers go to total_attack_count, total_defenses and successful_defenses.
    /// </summary>
    static string Dot(int user, int alliance, string name, string position, int defensiveLevel, int attacks, int defenses, int held)
    {
        return "{\"clan_member_user_id\":" + user + ",\"clan_member_alliance_id\":" + alliance + ",\"clan_member_name\":\"" + name +
            "\",\"level\":10,\"nation\":\"ROME\",\"age\":3,\"position\":\"" + position + "\",\"offensive_level\":5,\"defensive_level\":" + defensiveLevel +
            ",\"best_attack_history\":{},\"total_attack_count\":" + attacks + ",\"total_defenses\":" + defenses + ",\"successful_defenses\":" + held + "}";
    }

    /// <summary>
    /// Builds a member-list reply for one alliance, naming a single member who is also its owner,
    /// with the given rank.
    /// </summary>
    static string Members(int alliance, string name, int user, string rank)
    {
        return "{\"status_code\":200,\"data\":{\"alliance\":{\"id\":" + alliance + ",\"ownerId\":" + user + ",\"name\":\"" + name + "\",\"memberData\":[" +
            "{\"name\":\"x\",\"userId\":" + user + ",\"age\":3,\"xp\":0,\"level\":1,\"rating\":1,\"assistGiven\":0,\"assistReceived\":0,\"rank\":\"" + rank + "\"}]}}}";
    }

    // The war data the world war server sends puts the player's alliance on the good side,
    // places each member on the map, and the load completes once both alliances' members are in.
    [Fact]
    public void LoadingTheWarPutsThePlayersAllianceOnTheGoodSide()
    {
        // Holds back the foe alliance's member list, so the test can show that the load waits for
        // both alliances.
        ManualResetEvent release = new ManualResetEvent(false);
        // The player's own entry is in alliance_2_war_data, so alliance 7 must come out as the
        // good side whichever slot the server puts it in.
        string war = "{\"status_code\":0,\"data\":{\"isUpdated\":true,\"war_data\":{\"warState\":\"WAR_STATE_PLANNING\",\"warId\":5,\"mapId\":0," +
            "\"warStartTimeMS\":1500000,\"warEndTimeMS\":9000000," +
            "\"alliance_1_war_data\":[" + Dot(20, 9, "Foe", "0_2", 8, 2, 3, 1) + "]," +
            "\"alliance_2_war_data\":[" + Dot(MyId, 7, "Me", "1_3", 4, 2, 0, 0) + "," + Dot(12, 7, "Bob", "0_1", 9, 1, 2, 2) + "]}}}";
        // Three kinds of request are told apart by path: the war data, alliance 7's members, and
        // any other member list. The last answer blocks until release is set, or gives up after 5
        // seconds and returns null.
        Answer = (path, body) =>
            path.Contains("worldwar/hitme") ? war :
            path.Contains("alliance_id=7") ? Members(7, "Rome", 12, "leader") :
            release.WaitOne(5000) ? Members(9, "Gaul", 20, "member") : null;
        Main main = NewPlayer(7, Config);
        NewWinMgr();
        WorldWarMgr mgr = main.worldWarMgr;
        mgr.Init();
        bool loaded = false;

        mgr.ServerLoadData(() => loaded = true);

        // The good alliance is set once its own members arrive, while the foe's member request is
        // still blocked.
        Assert.True(RunUntil(() => mgr.GetGoodAlliance() != null));
        // Ten frames with the foe's reply still held back: the completion callback must not run
        // yet.
        for (int i = 0; i < 10; i++)
        {
            EngineLoop.Step();
        }
        Assert.False(loaded);
        release.Set();
        Assert.True(RunUntil(() => loaded));

        // The first request must be the war data request, and it names the player's alliance.
        Assert.Contains("\"msg_subtype\":\"C2S_WAR_DATA_REQUEST\"", host.Requests[0].Body);
        Assert.Contains("\"alliance_id\":7", host.Requests[0].Body);
        Assert.Equal(WorldWarState.PLANNING_DAY, mgr.GetState());
        Assert.Equal(5, mgr.GetWarID());
        // mapId 0 selects the twenty-territory map; the next test's mapId 2 selects the hundred
        // one.
        Assert.Equal(WorldWarMap.TWENTY, mgr.GetMap());
        // The server sends milliseconds and the manager keeps seconds: 1500000 ms becomes 1500.0.
        Assert.Equal(1500.0, mgr.GetStartTime());
        // Bob (12) comes before the player, although the war data lists the player first.
        Assert.Equal(new List<int> { 12, MyId }, mgr.GetGoodGuys().ConvertAll(d => d.clanMember.id.id));
        Assert.Equal(20, Assert.Single(mgr.GetBadGuys()).clanMember.id.id);
        // Position "1_3" becomes "Asia03": key 1 of continentMap is Asia and the index is written
        // as two digits. GetTerritoryID maps it back.
        Assert.Equal("Asia03", mgr.GetMyDotData().position);
        Assert.Equal("1_3", mgr.GetTerritoryID("Asia03"));
        Assert.Equal("Bob", mgr.GetDot("Africa01").clanMember.id.name);
        // The rank "leader" from the member list is kept in upper case.
        Assert.Equal("LEADER", mgr.GetDot(12).clanMember.rank);
        Assert.Equal("Rome", mgr.GetGoodAlliance().info.clanName);
        Assert.Equal("Gaul", mgr.GetBadAlliance().info.clanName);
        Assert.False(mgr.IsObserver());
        Assert.Equal(2, mgr.GetAttackCount());
        Assert.True(mgr.CanAttack());
        // The good side's attacks used are 2 + 1 = 3, the sum of its members' total_attack_count.
        // The won and lost counts match the foe's 3 defenses, of which 1 held.
        Assert.Equal(3, mgr.GetAttacksUsed(true));
        Assert.Equal(2, mgr.GetAttacksWon(true));
        Assert.Equal(1, mgr.GetAttacksLost(true));
        Assert.Equal(2, mgr.GetAttacksUsed(false));
        Assert.Equal(0, mgr.GetAttacksWon(false));
        // The combatant sizes are listed as 25 then 10 in the config and come back as 10, 25.
        Assert.Equal(new List<int> { 10, 25 }, main.worldWarMgr.GetConfig().worldWarCombatants);
    }

    // The results keep the server's average destruction for each side, and the loot the results
    // screen shows grows with the outcome: a win pays 6 times, a tie 2.4 and a loss 1.8.
    [Fact]
    public void TheResultsScaleTheLootByTheOutcome()
    {
        int winner = 7;
        // A Func rather than a string, so each request reads the current value of winner.
        Func<string> war = () => "{\"status_code\":0,\"data\":{\"isUpdated\":true,\"war_data\":{\"warState\":\"WAR_STATE_COMPLETE\",\"warId\":6,\"mapId\":2," +
            "\"winnerAllianceId\":" + winner + ",\"alliance1AvgDmg\":40.5,\"alliance2AvgDmg\":62," +
            "\"alliance_1_war_data\":[" + Dot(20, 9, "Foe", "0_2", 8, 2, 3, 1) + "]," +
            "\"alliance_2_war_data\":[" + Dot(MyId, 7, "Me", "1_3", 4, 3, 2, 2) + "]}}}";
        // No request is held back here, so every load can finish within RunUntil.
        Answer = (path, body) =>
            path.Contains("worldwar/hitme") ? war() :
            path.Contains("alliance_id=7") ? Members(7, "Rome", MyId, "leader") : Members(9, "Gaul", 20, "member");
        Main main = NewPlayer(7, Config);
        NewWinMgr();
        WorldWarMgr mgr = main.worldWarMgr;
        mgr.Init();
        List<int> loot = new List<int>();

        // 7 makes the player's alliance the winner, 9 the foe, and -1 names neither, the tie case.
        // The same manager loads all three in turn.
        foreach (int outcome in new[] { 7, -1, 9 })
        {
            winner = outcome;
            bool loaded = false;
            mgr.ServerLoadData(() => loaded = true);
            Assert.True(RunUntil(() => loaded));
            // The loot shown is worked out from a base of 1000 and the outcome of the war just
            // loaded.
            loot.Add(WorldWarMgr.GetResultWarLoot(1000));
        }

        Assert.Equal(WorldWarState.RESULTS, mgr.GetState());
        Assert.Equal(WorldWarMap.HUNDRED, mgr.GetMap());
        // alliance2AvgDmg belongs to the player's side (true) and alliance1AvgDmg to the foe's.
        Assert.Equal(62f, mgr.GetAverageDestruction(true));
        Assert.Equal(40.5f, mgr.GetAverageDestruction(false));
        // After three loads there is still one good member, so each reload replaces the member
        // list rather than adding to it.
        Assert.Single(mgr.GetGoodGuys());
        Assert.Equal(new List<int> { 6000, 2400, 1800 }, loot);
    }

    // A war plan's bonds fill its tiers in order; a tier's bonus counts once it is completed and
    // the player's stat for the plan unlocks it, and each bond costs more as the plan fills.
    [Fact]
    public void WarPlanBondsFillTheTiersInOrder()
    {
        // Two tiers need 10 and 20 bonds, 30 in all, and give DONATE bonuses of 4 and 6.
        Main main = NewPlayer(7, "<worldWarPlans><warPlan id=\"war_participation_stat\" baseCostKey=\"GOLD\" baseCostAmount=\"5\">" +
            "<tier id=\"0\" bondsRequired=\"10\"><delta name=\"DONATE\" amount=\"4\"/></tier>" +
            "<tier id=\"1\" bondsRequired=\"20\"><delta name=\"DONATE\" amount=\"6\"/></tier></warPlan></worldWarPlans>");
        WorldWarPlanMgr plans = main.worldWarMgr.GetGoodPlanManager();
        TagEnum plan = TagEnum.war_participation_stat;

        // Starts the plan at 15 bonds for alliance 7. Adding 5 then makes 20: tier 0's 10 is
        // filled and tier 1 holds the other 10 of its 20.
        plans.LoadData(new Dictionary<string, object> { { "tierProgress", new Dictionary<string, object> { { "war_participation_stat", 15 } } } }, 7);
        plans.AddProgress(plan, 5);

        Assert.Equal(20, plans.GetProgress(plan));
        Assert.Equal(1, plans.GetCurrentTier(plan));
        Assert.Equal(10, plans.GetCurrentTierProgress(plan));
        Assert.Equal(20, plans.GetCurrentBondsRequired(plan));
        Assert.Equal(0, plans.GetHighestCompletedTier(plan));
        Assert.False(plans.AtMaxTier(plan));
        Assert.Equal(2000, plans.GetBondCost(plan));
        Assert.Equal(TagEnum.GOLD, plans.GetBondCostKey(plan));

        // Unlocks the plan for the player. The 10 added next bring progress to 30, which fills
        // both tiers.
        main.pm.AddNonPersistent(plan, 1);
        plans.AddProgress(plan, 10);
        int before = main.pm.GetTotalStat(TagEnum.DONATE);
        // Only tier 0's 4 is added, not tier 1's 6, although both tiers are full.
        // RemovePlanBonuses takes back just what was applied.
        plans.ApplyPlanBonuses();
        Assert.Equal(before + 4, main.pm.GetTotalStat(TagEnum.DONATE));
        Assert.True(plans.AtMaxTier(plan));
        plans.RemovePlanBonuses();
        Assert.Equal(before, main.pm.GetTotalStat(TagEnum.DONATE));
    }

    // After a bond is donated the plans are reloaded from the server, and the alliance's
    // totals it sends replace the progress held, the player's own bond counted locally included.
    [Fact]
    public void AReloadOfTheWarPlansTakesTheServersTotals()
    {
        // This test uses only the plan data, so no server answer is set.
        Main main = NewPlayer(7, Config);
        WorldWarMgr mgr = main.worldWarMgr;
        mgr.Init();
        mgr.GetGoodPlanManager().SetAllianceID(7);
        WorldWarPlanMgr plans = mgr.GetGoodPlanManager();
        Func<int, Dictionary<string, object>> data = total => new Dictionary<string, object> { { "m_goodPlanMgr",
            new Dictionary<string, object> { { "tierProgress", new Dictionary<string, object> { { "war_participation_stat", total } } } } } };

        // The data is keyed by m_goodPlanMgr, as in a war reply, and only the good plan manager is
        // read here.
        mgr.LoadWarPlanData(data(15));
        plans.AddProgress(TagEnum.war_participation_stat, 1);
        // The local bond brought progress to 16. The reload sets 18, the server's total, rather
        // than adding to 16, and the alliance id set earlier stays.
        mgr.LoadWarPlanData(data(18));

        Assert.Equal(18, plans.GetProgress(TagEnum.war_participation_stat));
        Assert.Equal(7, plans.GetAllianceID());
    }

    // With war plans on, a war not loaded before brings in its plan totals with the alliance
    // ids its war data holds, and the next load is not refused.
    [Fact]
    public void ANewWarLoadsItsPlanTotals()
    {
        // A static flag: it stays on for any test run after this one in the same process.
        GlobalVars.worldWarPlansEnabled = true;
        string war = "{\"status_code\":0,\"data\":{\"isUpdated\":true,\"war_data\":{\"warState\":\"WAR_STATE_PLANNING\",\"warId\":5,\"mapId\":0," +
            "\"m_goodPlanMgr\":{\"tierProgress\":{\"war_participation_stat\":15}},\"m_badPlanMgr\":{\"tierProgress\":{\"war_participation_stat\":4}}," +
            "\"alliance_1_war_data\":[" + Dot(20, 9, "Foe", "0_2", 8, 2, 3, 1) + "],\"alliance_2_war_data\":[" + Dot(MyId, 7, "Me", "1_3", 4, 2, 0, 0) + "]}}}";
        Answer = (path, body) =>
            path.Contains("worldwar/hitme") ? war :
            path.Contains("alliance_id=7") ? Members(7, "Rome", MyId, "leader") : Members(9, "Gaul", 20, "member");
        Main main = NewPlayer(7, Config);
        NewWinMgr();
        WorldWarMgr mgr = main.worldWarMgr;
        mgr.Init();
        int loads = 0;

        // The first load of war 5 takes the plan totals from m_goodPlanMgr and m_badPlanMgr in the
        // war data.
        mgr.ServerLoadData(() => loads++);
        Assert.True(RunUntil(() => loads == 1));
        // The second load must still finish, so a war already seen does not block later loads.
        mgr.ServerLoadData(() => loads++);
        Assert.True(RunUntil(() => loads == 2));

        Assert.Equal(15, mgr.GetGoodPlanManager().GetProgress(TagEnum.war_participation_stat));
        Assert.Equal(7, mgr.GetGoodPlanManager().GetAllianceID());
        // The bad plan manager gets alliance 9, taken from the foe's entry in alliance_1_war_data.
        Assert.Equal(4, mgr.GetBadPlanManager().GetProgress(TagEnum.war_participation_stat));
        Assert.Equal(9, mgr.GetBadPlanManager().GetAllianceID());
    }

    // A war reply that carries no data loads nothing, and the next load still goes out and loads
    // the war.
    [Fact]
    public void AWarReplyWithoutDataLeavesTheNextLoadFree()
    {
        // A reply with a status code but no data.
        string war = "{\"status_code\":0}";
        Answer = (path, body) =>
            path.Contains("worldwar/hitme") ? war :
            path.Contains("alliance_id=7") ? Members(7, "Rome", MyId, "leader") : Members(9, "Gaul", 20, "member");
        Main main = NewPlayer(7, Config);
        NewWinMgr();
        WorldWarMgr mgr = main.worldWarMgr;
        mgr.Init();
        bool loaded = false;

        mgr.ServerLoadData(() => loaded = true);
        // Waits on the private loading flag rather than the callback, which never runs for an
        // empty reply.
        Assert.True(RunUntil(() => !(bool)GetField(mgr, "m_isLoadingData")));
        // The Answer lambda reads the local war each time, so the next request gets this full
        // reply.
        war = "{\"status_code\":0,\"data\":{\"isUpdated\":true,\"war_data\":{\"warState\":\"WAR_STATE_PLANNING\",\"warId\":5,\"mapId\":0," +
            "\"alliance_1_war_data\":[" + Dot(20, 9, "Foe", "0_2", 8, 2, 3, 1) + "],\"alliance_2_war_data\":[" + Dot(MyId, 7, "Me", "1_3", 4, 2, 0, 0) + "]}}}";
        mgr.ServerLoadData(() => loaded = true);
        Assert.True(RunUntil(() => loaded));

        // Both loads reached the server. A load still marked in progress would have sent only one
        // request.
        Assert.Equal(2, host.Requests.FindAll(r => r.Path.Contains("worldwar/hitme")).Count);
        Assert.Equal(5, mgr.GetWarID());
    }

    // The war's loot goes to the command post that keeps it, times the outcome's coefficient (a
    // loss here), up to what the post can hold.
    [Fact]
    public void TheWarsLootGoesToTheCommandPost()
    {
        // A building tagged world_war_loot_container, whose helper takes the war's loot.
        Main main = NewPlayer(7, Config + "<entities>" + Entity("command_post", "building world_war_loot_container", "2x2", "<worldWarLootHelper/>") + "</entities>");
        main.m_world = new World();
        // A 40 by 40 world in the Home play state, so the post can be placed and found by tag.
        main.m_world.Init(40, 40);
        Util.SetWorld(main.m_world);
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        EntityController post = GameObjectFactory.CreateEntityByConfig(TagEnum.command_post, main.pm);
        post.ForcePosition(new Vector3(5f, 5f, 0f));
        // The post's caps: 150 gold and 500 food.
        post.GetMaxStats().Set(TagEnum.GOLD, 150);
        post.GetMaxStats().Set(TagEnum.FOOD, 500);
        main.AddToSimulation(post);
        main.ProcessAddToSimulationQueueNow();
        WorldWarMgr mgr = main.worldWarMgr;
        mgr.Init();
        mgr.SetLoot(TagEnum.GOLD, 200);
        mgr.SetLoot(TagEnum.FOOD, 300);

        // With no war loaded, the outcome factor here is LoserCoefficient's 1: 200 gold meets the
        // 150 cap, and 300 food fits under 500.
        mgr.DistributeLoot();

        Assert.Same(post, main.tagQuery.GetOne(TagEnum.command_post));
        Assert.Equal(150, post.GetStats().Get(TagEnum.GOLD));
        Assert.Equal(300, post.GetStats().Get(TagEnum.FOOD));
    }

    // While the alliance searches for an opponent, the heartbeat asks for the war status; once the
    // server reports the planning day, the war is loaded and the open war map tells the player.
    [Fact]
    public void TheHeartbeatAnnouncesThePlanningDay()
    {
        // Only the status request gets an answer, and it reports the planning day. Every other
        // request gets null.
        Answer = (path, body) => body.Contains("C2S_ALLIANCE_WAR_STATUS") ? "{\"status_code\":0,\"data\":{\"war_state\":\"WAR_STATE_PLANNING\"}}" : null;
        Main main = NewPlayer(7, Config);
        NewWinMgr();
        SetField(Windows(), "m_worldWarWin", new GameObject("WorldWarWin").AddComponent<WorldWarWinController>());
        SetField(main, "m_currentPlayState", Main.GamePlayState.Home);
        WorldWarMgr mgr = main.worldWarMgr;
        mgr.Init();
        SetField(mgr, "m_state", WorldWarState.SEARCHING);

        mgr.WorldWarHeartbeat();

        // Two requests: the heartbeat's status request, then the war data load it starts once the
        // state has moved to planning.
        Assert.True(RunUntil(() => host.Requests.Count == 2));
        Assert.Contains("\"msg_subtype\":\"C2S_WAR_DATA_REQUEST\"", host.Requests[1].Body);
        // The open war window posts exactly one global message.
        Assert.Equal(new List<string> { "world_war_planning_title" }, GlobalMessages());
    }

    // The alliance window's war history: the world war server lists the alliance's past wars, and
    // each comes out seen from the player's alliance.
    [Fact]
    public void TheWarHistoryListsThePastWars()
    {
        // The player's alliance 7 is alliance 2 here and won, so the good side is the second name,
        // holding the winner's score.
        Answer = (path, body) => body.Contains("C2S_ALLIANCE_WAR_HISTORY_REQUEST") ? "{\"status_code\":0,\"data\":{\"worldWarHistory\":[" +
            "{\"warEndTimeMS\":1000,\"alliance1Id\":9,\"winnerAllianceId\":7,\"alliance1Name\":\"Gaul\",\"alliance2Name\":\"Rome\"," +
            "\"winnerScore\":30,\"loserScore\":12,\"count\":10}]}}" : null;
        Main main = NewPlayer(7);
        List<WorldWarHistoryData> history = null;

        main.GetServer().GetWorldWarHistory(7, list => history = list);

        Assert.True(RunUntil(() => history != null));
        WorldWarHistoryData war = Assert.Single(history);
        // Rome is alliance2Name, taken as the good side because the history was asked for alliance
        // 7.
        Assert.Equal("Rome", war.goodAllianceTitle);
        Assert.Equal(30, war.goodAllianceStars);
        Assert.Equal(12, war.badAllianceStars);
    }

    // Starting the search for an opponent: the world war server takes the chosen participants and
    // answers 0, as it does to every request, and the search counts as started.
    [Fact]
    public void TheWorldWarServerStartsTheSearch()
    {
        // Only the start request is answered, with status 0 and empty data.
        Answer = (path, body) => body.Contains("C2S_START_WAR_REQUEST") ? "{\"status_code\":0,\"data\":{}}" : null;
        Main main = NewPlayer(7, Config);
        main.worldWarMgr.Init();
        bool? started = null;

        main.GetServer().StartWorldWarSearch(new List<int> { MyId, 12 }, ok => started = ok);

        Assert.True(RunUntil(() => started != null));
        // The participant ids are sent in the order given: MyId first, then 12.
        Assert.Contains("\"participantIds\":[4711,12]", host.Requests[0].Body);
        Assert.True(started);
    }

    // On battle day each star a territory takes lights in turn: once the first attack's star
    // has played, a later attack's star plays as well.
    [Fact]
    public void EachNewStarOnATerritoryLights()
    {
        // A star-burst particle effect and the age 3 image, which the dot's star sequence loads.
        Main main = NewPlayer(7, "<particleEffects><effect name=\"world_war_star_burst\"><particle path=\"burst\" sizeMax=\"100\"/></effect></particleEffects>" +
            "<images><image id=\"WorldWar_Age3\" type=\"static_image\" collection=\"ui\" collectionId=\"age3\"/></images>");
        NewWinMgr();
        GlobalVars.isWorldFinishedPopulating = true;
        ParticleEffectsMgr.instance = new ParticleEffectsMgr();
        GameObject burst = new GameObject("burst");
        burst.AddComponent<ParticleSystem>();
        burst.SetActive(false);
        ((Dictionary<ParticleVariationConfig, GameObject>)GetField(ParticleEffectsMgr.instance, "m_prefabs"))[Main.gameConfig.particles[TagEnum.world_war_star_burst].variations[0]] = burst;
        // The star thresholds for contention and conquest, set above the 2 stars used here.
        main.worldWarMgr.GetConfig().ContentionStarReq = 4;
        main.worldWarMgr.GetConfig().ConquerStarReq = 5;
        SetField(main.worldWarMgr, "m_state", WorldWarState.BATTLE_DAY);
        WorldWarDotController controller = new GameObject("dot").AddComponent<WorldWarDotController>();
        List<UISprite> stars = new List<UISprite>();
        // Three star sprites, all hidden at first, stand in for the stars a dot shows.
        for (int i = 1; i <= 3; i++)
        {
            GameObject star = new GameObject("star_" + i);
            star.SetActive(false);
            stars.Add(star.AddComponent<UISprite>());
        }
        SetField(controller, "stars", stars);
        SetField(controller, "starSlots", new List<UISprite>());
        SetField(controller, "sprite", new GameObject("sprite").AddComponent<UISprite>());
        SetField(controller, "donationSprite", new GameObject("donation").AddComponent<UISprite>());
        WorldWarDotData dot = new WorldWarDotData();
        dot.clanMember = new ClanMember();
        dot.clanMember.age = 3;
        SetField(controller, "m_dot", dot);

        // Plays the sequence for 1 star, runs 100 frames, then plays it again for 2.
        dot.stars = 1;
        controller.PlayUpdateSequence();
        EngineLoop.Run(100);
        dot.stars = 2;
        controller.PlayUpdateSequence();
        EngineLoop.Run(100);

        // The first two stars are shown and the third stays hidden.
        Assert.Equal(new[] { true, true, false }, stars.ConvertAll(s => s.gameObject.activeSelf).ToArray());
    }

    // A troop donated on planning day counts against the territory while the server answers,
    // under the territory's name (its dot's position), which the territory's panel, its dot and the
    // alliance list read; the donate window also reads it back from there. The answer releases it
    // from that territory, even when the window has moved on to another one meanwhile.
    [Fact]
    public void APendingWarDonationCountsAgainstTheTerritory()
    {
        // Every reply waits for release and then fails with status 1, so the donation stays
        // pending until the test lets it through.
        ManualResetEvent release = new ManualResetEvent(false);
        Answer = (path, body) =>
        {
            release.WaitOne(5000);
            return "{\"status_code\":1}";
        };
        // One archer takes 3 pop of room, and archer's max level is 1.
        Main main = NewPlayer(7, Config + "<troops><troop name=\"archer\" maxLevel=\"1\"><config level=\"1\" popValue=\"3\"/></troop></troops>");
        NewWinMgr();
        WorldWarMgr mgr = main.worldWarMgr;
        mgr.Init();
        WorldWarDotData dot = new WorldWarDotData();
        dot.clanMember = new ClanMember();
        dot.clanMember.id = new PlayerID { id = 12 };
        dot.position = "Asia03";
        // The territory already holds 5 donated troops.
        dot.totalDonatedTroops = 5;
        mgr.GetGoodGuys().Add(dot);
        // A second territory held by the same member, which the window moves to before the reply.
        mgr.GetGoodGuys().Add(new WorldWarDotData { clanMember = dot.clanMember, position = "Asia04" });
        main.troopMgr = new TroopMgr();
        main.troopMgr.Init();
        // Two archers in the army, both of which can be donated in the war.
        main.troopMgr.GatherTroopsPredefined(new Dictionary<TagEnum, int> { { TagEnum.archer, 2 } }, new Dictionary<TagEnum, int>(), false);
        GlobalVars.DonatableTroopsWW = new List<TagEnum> { TagEnum.archer };
        GlobalVars.MAX_TROOP_DONATIONS = 5;
        WorldWarHudController hud = new GameObject("WorldWarHud").AddComponent<WorldWarHudController>();
        hud.swapWin = new GameObject("swap");
        WorldWarDotController territory = new GameObject("Asia03").AddComponent<WorldWarDotController>();
        SetField(territory, "m_dot", dot);
        SetField(hud.swapWin.AddComponent<WorldWarSwapWinController>(), "selectedDotController", territory);
        SetField(Windows(), "m_worldWarHud", hud);
        WorldWarDonateTroopsWinController win = new GameObject("WorldWarDonateTroopsWin").AddComponent<WorldWarDonateTroopsWinController>();
        win.grid = new GameObject("grid").AddComponent<UIGrid>();
        win.closeButton = new GameObject("close");
        win.buttonLabel = new GameObject("label").AddComponent<UILabel>();
        DonateTroopsSlotController slot = new GameObject("slot").AddComponent<DonateTroopsSlotController>();
        slot.slotBack = new GameObject("back").AddComponent<UISprite>();
        slot.slotImage = new GameObject("image").AddComponent<UISprite>();
        slot.countLabel = new GameObject("count").AddComponent<UILabel>();
        // The three parts are children of the slot, so each slot the window makes from it carries
        // them.
        slot.slotBack.transform.parent = slot.slotImage.transform.parent = slot.countLabel.transform.parent = slot.transform;
        win.slot = slot.gameObject;
        win.Init();
        win.Open("Asia03");
        GameObject archer = ((List<DonateTroopsSlotController>)GetField(win, "m_slots"))[0].gameObject;

        // Two taps on the archer slot: the first is sent and stays pending, the second is refused
        // for lack of room.
        UICamera.Notify(archer, "OnClick", null);
        UICamera.Notify(archer, "OnClick", null);

        // The pending pop is keyed by the dot's position. One archer's popValue 3 counts; the
        // refused tap adds nothing.
        Assert.Equal(3, main.psm.pendingTroopDonationsByTerritoryAsPop[dot.position]);
        Assert.Equal(new List<string> { "worldwar_donate_error_no_room" }, GlobalMessages());
        // Moves the window to Asia04 before the reply arrives.
        win.UpdateTerritory("Asia04");
        release.Set();
        // The failed reply still clears Asia03, the territory the troop was sent to, not the
        // window's current one.
        Assert.True(RunUntil(() => main.psm.pendingTroopDonationsByTerritoryAsPop[dot.position] == 0));
        // "1_3" is the territory id of Asia03, and it is cleared as well.
        Assert.Equal(0, main.psm.pendingTroopDonationsByTerritory["1_3"]);
    }
}

/// <summary>
/// Checks the war report's back-key handling on a WinMgr made by NewWinMgr.
/// </summary>
public class WorldWarReportTests : SocialTest
{
    // The back key closes the war report as its close button does, so the war map shown again
    // later (WinMgr.ShowWorldWar reopens the report while IsOpen holds) leaves it closed.
    [Fact]
    public void TheBackKeyClosesTheWarReport()
    {
        NewPlayer();
        WinMgr winMgr = NewWinMgr();
        SetField(winMgr, "m_worldWarHud", new GameObject("WorldWarHud").AddComponent<WorldWarHudController>());
        WorldWarReportController report = new GameObject("WorldWarReport").AddComponent<WorldWarReportController>();
        SetField(winMgr, "m_worldWarReport", report);
        // The report's GameObject is active as soon as it is made, so it counts as open.
        Assert.True(report.IsOpen());
        List<KeyValuePair<GameObject, Action>> opened = (List<KeyValuePair<GameObject, Action>>)GetField(winMgr, "m_openedWindows");

        // The last entry in the opened windows is the report's back-key action, and calling it
        // must close the report.
        opened[opened.Count - 1].Value();

        Assert.False(report.IsOpen());
    }
}
