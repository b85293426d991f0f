using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using EquipmentSystem;
using JsonFx.Json;
using UnityEngine;
using Xunit;

// Matchmaking, the battle's rules, campaign maps, replays and attack history, visits.
public class BattleTests : TownTest
{
    // Main with what InitCore and CreateOtherGameSystems give the jobs here; its own frames are off
    // (they stop at the scene objects that are not there), the tests run what they need.
    static Main Game(string sections = "")
    {
        Main main = NewMain();
        main.enabled = false;
        LoadConfig(sections);
        EquipmentManger.CreateInstance();
        GlobalVars.localStatisticser = new LocalStatistics();
        GlobalVars.localStatisticser.Init(null);
        main.pm = Model(5, "Ann");
        main.player = new Player();
        main.player.id = main.pm.id;
        main.tagQuery = new TagQuery();
        main.m_world = new World();
        main.troopMgr = new TroopMgr();
        main.campaignMgr = new CampaignMgr();
        SpellMgr.instance = new SpellMgr();
        SpellMgr.instance.Init(main.pm);
        return main;
    }

    // A player model as a loaded blob gives it.
    static PlayerModel Model(int id, string name)
    {
        PlayerModel pm = new PlayerModel();
        pm.LoadData(new Dictionary<string, object> { { "stats", new Dictionary<string, object>() }, { "attribs", new Dictionary<string, object>() }, { "id", id }, { "name", name } });
        return pm;
    }

    // The battle scene's systems: the world grid, the battle manager, particles; the buildings are
    // built at level 1, placed where given and added to the simulation as a loaded base is.
    static List<EntityController> Battle(Main main, params object[] buildings)
    {
        main.m_world.Init(40, 40);
        Util.SetWorld(main.m_world);
        main.battleMgr = new BattleMgr();
        main.battleMgr.Init();
        main.battleMgr.Reset();
        ParticleEffectsMgr.instance = new ParticleEffectsMgr();
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        List<EntityController> placed = new List<EntityController>();
        for (int i = 0; i < buildings.Length; i += 2)
        {
            EntityController building = GameObjectFactory.CreateEntityByConfig((TagEnum)buildings[i], main.pm);
            building.SetLevel(1);
            building.ForcePosition(new Vector3((float)buildings[i + 1], 0f, 0f));
            main.AddToSimulation(building);
            placed.Add(building);
        }
        main.ProcessAddToSimulationQueueNow();
        return placed;
    }

    static string Building(string id, int health, string tags, string helpers = "")
    {
        return "<entity id=\"" + id + "\"><components><component type=\"Tag\"><tags><tag value=\"building\"/><tag value=\"attackable\"/><tag value=\"path_blocker\"/>" + tags + "</tags></component>" +
            "<component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><buildingHelper><maxHealth value=\"" + health + "\"/></buildingHelper>" +
            "<upgradeHelper><upgrade/></upgradeHelper>" + helpers + "</component></components></entity>";
    }

    const string Tower =
        "<entity id=\"tower\"><components><component type=\"Tag\"><tags><tag value=\"building\"/></tags></component>" +
        "<component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/><component type=\"Display\"/></components></entity>";

    const string Archer =
        "<entity id=\"archer\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/></tags></component>" +
        "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/><component type=\"Display\"/></components></entity>";

    // The match list of users/matches: five rating deltas per match, the loss delta, bots;
    // an id of -1 is dropped. The request names the players already seen.
    [Fact]
    public void FindPeopleToAttackReadsTheServersMatches()
    {
        Main main = Game();
        List<string> posted = new List<string>();
        string lossElo = ",\"LossELO\":[6,16,26]";
        LocalServer host = Serve((path, data) =>
        {
            if (!path.Contains("users/matches"))
            {
                return "{}";
            }
            posted.Add(data);
            return "{\"status_code\":0,\"data\":{\"matches\":[{\"userId\":7,\"name\":\"Cleo\",\"rating\":1200,\"bot\":true},{\"userId\":-1,\"rating\":0},{\"userId\":8,\"rating\":900}]," +
                "\"ELO\":[1,2,3,4,5,11,12,13,14,15,21,22,23,24,25]" + lossElo + "}}";
        });
        Connect(main, host, 5);
        List<PlayerStatusModel> found = null;
        PlayerStatusQuery.FindPeopleToAttack(new List<int> { 3 }, 1, 2, list => found = list);
        RunUntil(() => found != null);

        Dictionary<string, object> request = JsonReader.Deserialize(posted[0]) as Dictionary<string, object>;
        Assert.Equal(new[] { 3 }, request["excluded_players"]);
        Assert.Equal(2, found.Count);
        Assert.Equal(new object[] { 7, "Cleo", 1200, true }, new object[] { found[0].playerId.id, found[0].playerId.name, (int)found[0].rating, found[0].isBot });
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, found[0].rating_delta);
        Assert.Equal(new[] { 21, 22, 23, 24, 25 }, found[1].rating_delta);
        Assert.Equal(new object[] { 8, "", false, 26 }, new object[] { found[1].playerId.id, found[1].playerId.name, found[1].isBot, found[1].loss_rating_delta });

        // Without LossELO the loss is the third delta of the match's own five.
        lossElo = "";
        found = null;
        PlayerStatusQuery.FindPeopleToAttack(new List<int>(), 1, 2, list => found = list);
        RunUntil(() => found != null);
        Assert.Equal(new[] { 3, 23 }, found.ConvertAll(p => p.loss_rating_delta));
    }

    // Each destroyed building adds its full health to the damage; 50% and 75% of the starting
    // health and 100% earn a star each, and so does the last civic building.
    [Fact]
    public void DestroyedBuildingsEarnTheStars()
    {
        Main main = Game("<entities>" + Building("tower", 500, "") + Building("library", 1000, "<tag value=\"attack_goal_civic\"/>") + "</entities>");
        List<EntityController> buildings = Battle(main, TagEnum.tower, -4f, TagEnum.library, 0f, TagEnum.tower, 4f);
        main.SetCurrentPlayState(Main.GamePlayState.Replay);
        BattleMgr battle = main.battleMgr;
        // What SignalBattleStart and GatherStartingStats set up; both need the battle window.
        SetField(battle, "m_isBattleRaging", true);
        SetField(battle, "m_startingHP", 2000);
        SetField(battle, "m_civicBuildings", main.tagQuery.Get(TagEnum.attack_goal_civic));
        buildings.ForEach(b => b.FillHealth());

        buildings[0].UpdateHealth(-500f);
        Assert.True(buildings[0].IsDead());
        Assert.Equal(new[] { 25, 0 }, new[] { battle.GetDamagePercent(), battle.GetVictoryCount() });
        buildings[1].UpdateHealth(-1000f);
        Assert.Equal(new[] { 75, 3 }, new[] { battle.GetDamagePercent(), battle.GetVictoryCount() });
        buildings[2].UpdateHealth(-900f);
        Assert.Equal(new[] { 100, 4 }, new[] { battle.GetDamagePercent(), battle.GetVictoryCount() });
        Assert.Equal(new List<TagEnum> { TagEnum.victory_50, TagEnum.victory_75, TagEnum.victory_civic, TagEnum.victory_100 }, battle.GetVictoryMessages());
    }

    // The result screen counts the looted gold and food up under their large icons.
    [Fact]
    public void TheResultScreenShowsTheLootUnderTheLargeIcons()
    {
        Main main = Game();
        SetField(main.pm, "m_goldLooted", 300);
        SetField(main.pm, "m_foodLooted", 500);
        GameObject window = new GameObject("BattleResultWin");
        window.SetActive(false);
        BattleResultWinController result = window.AddComponent<BattleResultWinController>();
        result.goldLabel = new GameObject("gold").AddComponent<UILabel>();
        result.foodLabel = new GameObject("food").AddComponent<UILabel>();
        result.oilLabel = new GameObject("oil").AddComponent<UILabel>();
        result.m_gridLab = new GameObject("grid").AddComponent<UIGrid>();
        SetField(result, "m_onEnableTimestamp", Main.getUnwarpedTime() - 3);

        result.Update();

        Assert.Equal("[coinlarge]300", result.goldLabel.text);
        Assert.Equal("[foodlarge]500", result.foodLabel.text);
    }

    // A damage building hurts the defenders within its range by a share of their full health,
    // once per battle pulse of fixed ticks.
    [Fact]
    public void DamageBuildingHitsDefendersInRangeOncePerPulse()
    {
        Main main = Game("<entities>" + Building("library", 250, "<tag value=\"defender\"/>") + Building("tower", 100, "", "<damageHelper/>") + "</entities>");
        List<EntityController> placed = Battle(main, TagEnum.tower, 0f, TagEnum.library, 2f, TagEnum.library, 8f);
        main.SetCurrentPlayState(Main.GamePlayState.Attack_Single_Player);
        EntityController fire = placed[0], near = placed[1], far = placed[2];
        near.FillHealth();
        far.FillHealth();
        // The hit effect is already on them, so the pulse plays no new one (its prefab needs the bundles).
        near.TrackParticleEffect(TagEnum.death_small);
        far.TrackParticleEffect(TagEnum.death_small);
        fire.SetResource(TagEnum.battle_pulse, 1);
        fire.SetResource(TagEnum.damage_amount, 20);
        fire.SetResource(TagEnum.RANGE, 3);
        Time.fixedDeltaTime = Main.FIXED_UPDATE_TIME;

        List<float> health = new List<float>();
        for (int tick = 1; tick <= 16; tick++)
        {
            fire.SimTick();
            health.Add(near.GetHealth());
        }
        // 0.13 s ticks: the first pulse comes on the ninth, once a second has passed.
        Assert.Equal(8, health.FindIndex(h => h < 250f));
        Assert.Equal(200f, health[15]);
        Assert.Equal(250f, far.GetHealth());
    }

    // A damage building taken again from the pool starts its pulse afresh, not from the
    // timer of its last use.
    [Fact]
    public void PooledDamageBuildingStartsItsPulseAfresh()
    {
        Main main = Game("<entities>" + Building("library", 250, "<tag value=\"defender\"/>") + Building("tower", 100, "", "<damageHelper/>") + "</entities>");
        List<EntityController> placed = Battle(main, TagEnum.tower, 0f, TagEnum.library, 2f);
        main.SetCurrentPlayState(Main.GamePlayState.Attack_Single_Player);
        EntityController fire = placed[0], near = placed[1];
        near.FillHealth();
        near.TrackParticleEffect(TagEnum.death_small);
        Time.fixedDeltaTime = Main.FIXED_UPDATE_TIME;
        fire.SetResource(TagEnum.battle_pulse, 1);
        fire.SetResource(TagEnum.damage_amount, 20);
        fire.SetResource(TagEnum.RANGE, 3);
        for (int tick = 0; tick < 5; tick++)
        {
            fire.SimTick();
        }
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        GameObjectFactory.AddToEntityPool(TagEnum.tower, fire);

        EntityController again = GameObjectFactory.CreateEntityByConfig(TagEnum.tower, main.pm);
        Assert.Same(fire, again);
        again.SetLevel(1);
        again.ForcePosition(Vector3.zero);
        main.AddToSimulation(again);
        main.ProcessAddToSimulationQueueNow();
        main.SetCurrentPlayState(Main.GamePlayState.Attack_Single_Player);
        again.SetResource(TagEnum.battle_pulse, 1);
        again.SetResource(TagEnum.damage_amount, 20);
        again.SetResource(TagEnum.RANGE, 3);
        List<float> health = new List<float>();
        for (int tick = 0; tick < 10; tick++)
        {
            again.SimTick();
            health.Add(near.GetHealth());
        }
        Assert.Equal(8, health.FindIndex(h => h < 250f));
    }

    // Range to a standing target is measured to the edge of its footprint, to a moving one
    // from centre to centre.
    [Fact]
    public void AttackRangeReachesTheFootprintOfAStandingTarget()
    {
        Main main = Game("<entities>" + Tower + Archer + "</entities>");
        EntityController tower = GameObjectFactory.CreateEntityByConfig(TagEnum.tower, main.pm);
        EntityController archer = GameObjectFactory.CreateEntityByConfig(TagEnum.archer, main.pm);
        EntityController other = GameObjectFactory.CreateEntityByConfig(TagEnum.archer, main.pm);
        tower.ForcePosition(Vector3.zero);
        archer.ForcePosition(new Vector3(2.5f, 0f, 0f));
        other.ForcePosition(new Vector3(2.5f, 2f, 0f));

        Assert.True(Util.AttackerRangeCheck(tower, archer, 1.5f));
        Assert.False(Util.AttackerRangeCheck(tower, archer, 1.4f));
        Assert.True(Util.AttackerRangeCheck(archer, other, 2f));
        Assert.False(Util.AttackerRangeCheck(other, tower, 3.1f));
        Assert.True(Util.AttackerRangeCheck(other, tower, 3.3f));
    }

    const string Campaigns =
        "<campaigns><campaignLevels><campaignLevel id=\"stone_age\" level=\"1\"/><campaignLevel id=\"iron\" level=\"2\"/></campaignLevels>" +
        "<campaign id=\"stone_age\"><dots><dot id=\"1\"/><dot id=\"2\" canAttack=\"true\"/><dot id=\"3\" canAttack=\"true\"/></dots>" +
        "<edges><edge origin=\"1\" destination=\"2\"/><edge origin=\"2\" destination=\"3\"/></edges></campaign>" +
        "<campaign id=\"iron\"><dots><dot id=\"1\"/></dots></campaign></campaigns>";

    // A won map keeps its best stars and opens the dots joined to it; each result is reported
    // (-2 closed, -1 open but unplayed, else the stars); when every dot is won the next campaign opens.
    [Fact]
    public void CampaignOpensDotsAndTheNextCampaignAsMapsAreWon()
    {
        Main main = Game(Campaigns);
        List<Dictionary<string, object>> reported = new List<Dictionary<string, object>>();
        LocalServer host = Serve((path, data) =>
        {
            if (path.Contains("users/updatePVE"))
            {
                reported.Add((Dictionary<string, object>)(JsonReader.Deserialize(data) as Dictionary<string, object>)["pvedata"]);
            }
            return "{}";
        });
        Connect(main, host, 5);
        CampaignMgr campaigns = main.campaignMgr;
        campaigns.LoadCampaign();
        CampaignDotConfig second = campaigns.dots[1], third = campaigns.dots[2];
        Assert.True(campaigns.CanBeReached(second));
        Assert.False(campaigns.CanBeReached(third));

        campaigns.StartAttack(second);
        campaigns.EndAttack(true, Stars(3));
        campaigns.StartAttack(second);
        campaigns.EndAttack(true, Stars(1));
        Assert.Equal(3, campaigns.GetResourceForCampaign("stone_age_2", TagEnum.STARS));
        Assert.Equal(2, campaigns.GetPlayCount("stone_age_2"));
        Assert.True(campaigns.CanBeReached(third));
        Assert.False(campaigns.ShouldAdvanceCampaign());

        campaigns.StartAttack(third);
        campaigns.EndAttack(true, Stars(5));
        Assert.True(campaigns.ShouldAdvanceCampaign());
        campaigns.AdvanceToNextCampaign();
        campaigns.LoadCampaign();
        Assert.Equal(TagEnum.iron, campaigns.GetCurrentCampaign());

        RunUntil(() => reported.Count == 3);
        Assert.Equal(new Dictionary<string, object> { { "1_1", -2 }, { "1_2", 3 }, { "1_3", -1 }, { "2_1", -2 } }, reported[0]);
        Assert.Equal(5, reported[2]["1_3"]);
    }

    // A world map node waiting on a dot of another campaign reads that campaign's dots (a dot
    // that can't be attacked counts as won, one that can needs its stars), not the loaded campaign's;
    // moving back through the campaigns stops at the first.
    [Fact]
    public void ADotOfAnotherCampaignIsJudgedByThatCampaign()
    {
        Main main = Game("<campaigns><campaignLevels><campaignLevel id=\"stone_age\" level=\"1\"/><campaignLevel id=\"iron\" level=\"2\"/></campaignLevels>" +
            "<campaign id=\"stone_age\"><dots><dot id=\"1\" canAttack=\"true\"/><dot id=\"2\"/></dots></campaign>" +
            "<campaign id=\"iron\"><dots><dot id=\"1\"/><dot id=\"2\" canAttack=\"true\"/></dots></campaign></campaigns>");
        CampaignMgr campaigns = main.campaignMgr;
        campaigns.SetCampaign(2);
        Assert.Equal(TagEnum.iron, campaigns.GetCurrentCampaign());
        Assert.False(campaigns.IsConquered(1, TagEnum.stone_age));
        Assert.True(campaigns.IsConquered(2, TagEnum.stone_age));
        Assert.False(campaigns.IsConquered(2));

        campaigns.SetCampaign(0);
        Assert.Equal(TagEnum.stone_age, campaigns.GetCurrentCampaign());
    }

    static Dictionary<TagEnum, int> Stars(int stars)
    {
        return new Dictionary<TagEnum, int> { { TagEnum.STARS, stars } };
    }

    // The replay saved with an attack result on Bob (9) to a game server that keeps it and serves it
    // back at /replays/7; the attack-history row that the player's history lists for it.
    AttackHistoryData SaveWithAttack(Main main, Replay replay)
    {
        string stored = null;
        LocalServer server = Serve((path, sent) =>
        {
            if (path.Contains("users/attack_result"))
            {
                stored = (string)(JsonReader.Deserialize(sent) as Dictionary<string, object>)["replayCommands"];
                return "{\"status_code\":0,\"data\":{}}";
            }
            return path.StartsWith("/replays/7") ? stored : "{}";
        });
        AttackHistoryData ahd = new AttackHistoryData();
        ahd.attackee.id = 9;
        bool saved = false;
        Connect(main, server, 5).InsertAttackHistory(main.player.id, ahd, replay, reply => saved = true);
        RunUntil(() => saved);
        ahd.replayId = 7;
        ahd.replayUrl = server.Url + "/replays/7";
        return ahd;
    }

    // A replay saved with the attack result comes back from its URL the same: the seed, the
    // commands and their ticks, both players and the defender's buildings where they stood.
    [Fact]
    public void ReplaySavedWithTheAttackLoadsBackFromItsUrl()
    {
        Main main = Game("<entities>" + Tower + "</entities>");
        PlayerModel defender = Model(9, "Bob");
        Replay replay = new Replay();
        replay.data.SetAttackerModelSnapshot(main.pm.GetSaveData());
        replay.data.SetDefenderModelSnapshot(defender.GetSaveData());
        EntityController tower = GameObjectFactory.CreateEntityByConfig(TagEnum.tower, defender);
        tower.ForcePosition(new Vector3(4f, 6f, 0f));
        replay.data.SetInitialWorldObjects(new List<EntityController> { tower });
        replay.data.SetStartingRandomSeed(1234);
        replay.data.AddCommand(new TroopRequestReplayCommand { troopModel = new TroopModel(TagEnum.archer, 2, TagEnum.ROME, 3, 0, null), position = new Vector3(1.5f, 2.25f, 0f) }, 17);
        replay.data.AddCommand(new EndBattleCommand(), 99);
        AttackHistoryData ahd = SaveWithAttack(main, replay);

        Replay loaded = new Replay();
        loaded.m_replayUrl = ahd.replayUrl;
        bool done = false;
        loaded.LoadDataBlob(() => done = true);
        RunUntil(() => done);

        ReplayData data = loaded.data;
        Assert.Equal(1234, data.GetStartingRandomSeed());
        Assert.Equal(new List<int> { 17, 99 }, data.GetCommandTimes());
        TroopRequestReplayCommand troops = Assert.IsType<TroopRequestReplayCommand>(data.GetCommands()[0]);
        Assert.Equal(new object[] { TagEnum.archer, 2, 3, 1.5f, 2.25f }, new object[] { troops.troopModel.troopType, troops.troopModel.level, troops.troopModel.numTroops, troops.position.x, troops.position.y });
        Assert.IsType<EndBattleCommand>(data.GetCommands()[1]);
        Assert.Equal("Ann", data.attackerModel.id.name);
        Assert.Equal(9, data.defenderModel.id.id);
        EntityController building = Assert.Single(data.GetWorldObjects());
        Assert.Equal(TagEnum.tower, building.entityId);
        Assert.Equal(new Vector3(4f, 6f, 0f), building.isobody.position);
        Assert.Same(data.defenderModel, building.pm);
    }

    // A replay without "v" is read in the old form (buildings as a list); one from a newer
    // version loads nothing.
    [Fact]
    public void ReplayDataReadsTheOldFormAndSkipsANewerVersion()
    {
        Main main = Game("<entities>" + Tower + "</entities>");
        PlayerModel bob = Model(9, "Bob");
        EntityController tower = GameObjectFactory.CreateEntityByConfig(TagEnum.tower, bob);
        tower.ForcePosition(new Vector3(1f, 1f, 0f));
        Dictionary<string, object> old = new Dictionary<string, object>
        {
            { "m_serializableAttackerModel", main.pm.GetSaveData() },
            { "m_serializableDefenderModel", bob.GetSaveData() },
            { "worldObjects", new[] { Util.GameObjectToDictionary(tower) } },
            { "commands", new[] { new EndBattleCommand().GetSaveObject() } },
            { "commandTimes", new[] { 42 } },
        };
        ReplayData data = new ReplayData();
        data.DeserializeJsonString(JsonWriter.Serialize(old));
        Assert.IsType<EndBattleCommand>(Assert.Single(data.GetCommands()));
        Assert.Equal(new List<int> { 42 }, data.GetCommandTimes());
        Assert.Equal("Bob", data.defenderModel.id.name);
        Assert.Equal(new Vector3(1f, 1f, 0f), Assert.Single(data.GetWorldObjects()).isobody.position);

        old["v"] = ReplayData.VERSION + 1;
        ReplayData newer = new ReplayData();
        newer.DeserializeJsonString(JsonWriter.Serialize(old));
        Assert.Empty(newer.GetCommands());
        Assert.Empty(newer.GetWorldObjects());
    }

    // The history reply is "replay url|attack" records, each attack packed as Base64 gzip;
    // the player's own attacks and the attacks on them are split, newest first, others dropped.
    [Fact]
    public void AttackHistorySplitsAttacksAndDefensesNewestFirst()
    {
        Main main = Game();
        string reply = Record("u1", 5, 9, 100) + Record("u2", 9, 5, 300) + Record("u3", 8, 5, 200) + Record("u4", 7, 8, 400);
        LocalServer host = Serve((path, data) => path.Contains("users/attackHistory") ? reply : "{}");
        Connect(main, host, 5);
        bool done = false;
        main.LoadAttackAndDefenseHistory(() => done = true);
        RunUntil(() => done);

        AttackHistoryData attack = Assert.Single(main.getPlayerAttackHistory());
        Assert.Equal(new object[] { "u1", 9, "p9", 100.0, 3, 250 }, new object[] { attack.replayUrl, attack.attackee.id, attack.attackee.name, attack.attackTime, attack.starsWon, attack.goldStolen });
        Assert.Equal(new[] { "u2", "u3" }, main.getPlayerDefenseHistory().ConvertAll(a => a.replayUrl).ToArray());
        Assert.Equal(new[] { 9, 8 }, main.getPlayerDefenseHistory().ConvertAll(a => a.attacker.id).ToArray());
    }

    // The login attack list is rebuilt from the server each time it is opened; the slots of
    // the last opening all go first, so each defense shows once.
    [Fact]
    public void TheLoginAttackListShowsEachDefenseOnceWhenOpenedAgain()
    {
        Main main = Game();
        main.miscMessagesMgr = new MiscMessageMgr();
        ((Dictionary<string, string>)GetField(PreConfigLocMgr.instance, "m_locs"))["attack_history_time"] = "{0}";
        string reply = Record("u2", 9, 5, 300) + Record("u3", 8, 5, 200) + Record("u4", 7, 8, 400);
        Connect(main, Serve((path, data) => path.Contains("users/attackHistory") ? reply : "{}"), 5);
        GameObject window = new GameObject("AttackLoginWin");
        window.transform.parent = new GameObject("UIRoot").AddComponent<UIRoot>().transform;
        AttackHistoryLoginWinController win = window.AddComponent<AttackHistoryLoginWinController>();
        GameObject grid = win.attackHistoryLoginSlotContainer = new GameObject("Grid");
        grid.AddComponent<UIGrid>();
        win.attackHistoryLoginSlot = new GameObject("Slot");
        win.attackHistoryLoginSlot.transform.parent = grid.transform;
        AttackHistoryLoginSlotController slot = win.attackHistoryLoginSlot.AddComponent<AttackHistoryLoginSlotController>();
        slot.attackerNameLabel = Child<UILabel>(win.attackHistoryLoginSlot, "name");
        slot.attackerLevelLabel = Child<UILabel>(win.attackHistoryLoginSlot, "level");
        slot.timeLabel = Child<UILabel>(win.attackHistoryLoginSlot, "time");
        slot.trophyLabel = Child<UILabel>(win.attackHistoryLoginSlot, "trophy");
        win.closeButton = new GameObject("Close");
        win.titleLabel = new GameObject("Title").AddComponent<UILabel>();
        win.Init();

        List<Transform> shown = new List<Transform>();
        for (int opening = 0; opening < 2; opening++)
        {
            List<Transform> before = new List<Transform>(shown);
            win.UpdateUI(true);
            Assert.True(RunUntil(() => grid.transform.childCount > 0 && !before.Contains(grid.transform.GetChild(grid.transform.childCount - 1))));
            shown.Clear();
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                shown.Add(grid.transform.GetChild(i));
            }
            Assert.Equal(new[] { "p9", "p8" }, shown.ConvertAll(t => t.GetComponent<AttackHistoryLoginSlotController>().attackerNameLabel.text).ToArray());
        }
    }

    // A visit asks for the player's status by id, then for that player's model, knapsack and
    // buildings in one batched get, and rebuilds the base from the saved buildings.
    [Fact]
    public void VisitLoadsTheVisitedPlayersBase()
    {
        Main main = Game("<entities>" + Tower + "</entities>");
        PlayerModel bob = Model(9, "Bob");
        EntityController tower = GameObjectFactory.CreateEntityByConfig(TagEnum.tower, bob);
        tower.ForcePosition(new Vector3(3f, -2f, 0f));
        string savedTower = JsonWriter.Serialize(Util.GameObjectToDictionary(tower));
        PlayerStatusModel shield = new PlayerStatusModel();
        shield.shieldEndTime = 5000.0;
        Dictionary<string, object> blobs = new Dictionary<string, object>
        {
            { "PSM", shield.ToSerializable() },
            { "Model", bob.GetSaveData() },
            { "Knapsack", new Dictionary<string, object>() },
            { "object", new Dictionary<string, object> { { "101", savedTower } } },
        };
        List<int> asked = new List<int>();
        LocalServer host = Serve((path, data) =>
        {
            if (!path.Contains("users/batchget"))
            {
                return "{}";
            }
            List<object> answers = new List<object>();
            foreach (Dictionary<string, object> request in (Dictionary<string, object>[])JsonReader.Deserialize(data))
            {
                asked.Add((int)request["playerId"]);
                answers.Add((int)request["playerId"] == 9 ? blobs[(string)request["blobType"]] : null);
            }
            return JsonWriter.Serialize(answers);
        });
        ServerNXMREST server = Connect(main, host, 5);
        PlayerStatusModel psm = VisitedStatus(server, 9);
        Assert.Equal(9, psm.playerId.id);
        Assert.Equal(5000.0, psm.shieldEndTime);

        // As BattleMgr._LoadPlayer asks for the base of the status's player.
        Dictionary<string, object> model = null;
        Dictionary<string, object> objects = null;
        PlayerModel defender = new PlayerModel();
        server.GetPlayerBlob(psm.playerId, Player.PlayerBlobType.Model, data => model = data);
        server.GetKnapsackBlob(psm.playerId, Player.PlayerBlobType.Knapsack, data => { });
        server.GetPlayerGameObjectsFromPersistence(psm.playerId, defender, data => objects = data);
        server.FlushBatch(ServerNXMREST.BatchType.NONE);
        RunUntil(() => objects != null);

        Assert.Equal(new[] { 9, 9, 9, 9 }, asked.ToArray());
        defender.LoadData(model);
        Assert.Equal("Bob", defender.id.name);
        EntityController building = Assert.Single(Util.GetEntitiesFromJSONData(objects, defender));
        Assert.Equal(TagEnum.tower, building.entityId);
        Assert.Equal(new Vector3(3f, -2f, 0f), building.isobody.position);
    }

    // A visit's request that the server turns away with 401 and no challenge is sent again, as after any other
    // error, and the visited player's status arrives.
    [Fact]
    public void AVisitTurnedAwayUnsignedIsAskedAgain()
    {
        Main main = Game();
        main.initCoroutines = new GameObject("InitCoroutines").AddComponent<InitCoroutines>();
        Windows();
        PlayerStatusModel shield = new PlayerStatusModel();
        shield.shieldEndTime = 5000.0;
        int asked = 0;
        LocalServer host = Serve((path, data) => !path.Contains("users/batchget") ? "{}" : ++asked == 1 ? (object)401 : JsonWriter.Serialize(new object[] { shield.ToSerializable() }));
        ServerNXMREST server = Connect(main, host, 5);

        PlayerStatusModel psm = VisitedStatus(server, 9);

        Assert.Equal(2, asked);
        Assert.Equal(5000.0, psm.shieldEndTime);
    }

    // The status of the player with the given id, asked for as a visit asks for it (PlayerStatusQuery)
    // and sent in one batch.
    static PlayerStatusModel VisitedStatus(ServerNXMREST server, int id)
    {
        PlayerID visited = new PlayerID();
        visited.id = id;
        PlayerStatusModel psm = null;
        PlayerStatusQuery.GetPlayerStatusData(visited, status => psm = status);
        server.FlushBatch(ServerNXMREST.BatchType.NONE);
        RunUntil(() => psm != null);
        return psm;
    }

    // One record of the history reply: the attack as the game saves it.
    static string Record(string url, int attacker, int attackee, double time)
    {
        AttackHistoryData ahd = new AttackHistoryData();
        ahd.attacker.id = attacker;
        ahd.attacker.name = "p" + attacker;
        ahd.attackee.id = attackee;
        ahd.attackee.name = "p" + attackee;
        ahd.attackTime = time;
        ahd.starsWon = 3;
        ahd.goldStolen = 250;
        string json = JsonWriter.Serialize(ahd.GetSaveObject());
        return url + "|" + Convert.ToBase64String(Util.CompressGZIP(Encoding.UTF8.GetBytes(json))) + ",";
    }

    // Commands at whole-number positions (a troop dropped on a tile, a building moved to one)
    // load back from the replay's JSON, which gives such numbers back as integers.
    [Fact]
    public void ReplayCommandsAtWholeNumberPositionsLoadBack()
    {
        Main main = Game("<entities>" + Tower + "</entities>");
        PlayerModel bob = Model(9, "Bob");
        ReplayData data = new ReplayData();
        data.SetAttackerModelSnapshot(main.pm.GetSaveData());
        data.SetDefenderModelSnapshot(bob.GetSaveData());
        data.SetInitialWorldObjects(new List<EntityController> { GameObjectFactory.CreateEntityByConfig(TagEnum.tower, bob) });
        data.AddCommand(new TroopRequestReplayCommand { troopModel = new TroopModel(TagEnum.archer, 2, TagEnum.ROME, 3, 0, null), position = new Vector3(6f, -13f, 0f) }, 5);
        data.AddCommand(new SelectedObjectMoveReplayCommand { movePosition = new Vector3(4f, 7f, 0f) }, 6);

        ReplayData loaded = new ReplayData();
        loaded.DeserializeJsonString(data.GetJson());

        Assert.Equal(new Vector3(6f, -13f, 0f), Assert.IsType<TroopRequestReplayCommand>(loaded.GetCommands()[0]).position);
        Assert.Equal(new Vector3(4f, 7f, 0f), Assert.IsType<SelectedObjectMoveReplayCommand>(loaded.GetCommands()[1]).movePosition);
    }

    // A troop of another nation (a defender's) takes its stage's stats from its own nation's
    // rows, as its level's are; the melee reach adds the stage's reach.
    [Fact]
    public void ATroopsStageStatsComeFromItsOwnNation()
    {
        Game("<troops><troop name=\"archer\" maxLevel=\"1\" maxStage=\"1\"><config level=\"1\" damage=\"10\" meleeAttackRadius=\"2\" strafingRuns=\"1\"/>" +
            "<stageConfig stage=\"1\" damage=\"1\" meleeAttackRadius=\"1\" meleeAttackSpeed=\"5\" strafingRuns=\"1\"/>" +
            "<stageConfig stage=\"1\" nation=\"ROME\" damage=\"6\" meleeAttackRadius=\"3\" meleeAttackSpeed=\"7\" strafingRuns=\"4\"/></troop></troops>");
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();

        Assert.Equal(16f, TroopConfig.GetDamage(TagEnum.archer, TagEnum.ROME, 1, 1));
        Assert.Equal(5, TroopConfig.GetStrafingRuns(TagEnum.archer, TagEnum.ROME, 1, 1));
        Assert.Equal(5f, TroopConfig.GetMeleeAttackRadius(TagEnum.archer, TagEnum.ROME, 1, 1));
        Assert.Equal(3f, TroopConfig.GetMeleeAttackRadius(TagEnum.archer, TagEnum.DEFAULT, 1, 1));
    }

    // A general's destroy passive counts the kills of its tags; the num-th kill casts it and
    // the count starts again.
    [Fact]
    public void AGeneralsDestroyPassiveCountsTheKillsOfItsTags()
    {
        Main main = Game("<entities>" + Tower + "</entities><troops><troop name=\"general_alexander\" passiveSpell=\"spell_marker\"><config level=\"1\"/></troop></troops>" +
            "<spells><spell name=\"spell_marker\"><config level=\"1\"/><passiveConfig type=\"general_passive_destroy\" destroyTags=\"building\" num=\"2\" delay=\"1\"/></spell></spells>");
        List<EntityController> towers = Battle(main, TagEnum.tower, 1f, TagEnum.tower, 5f);
        GlobalVars.isInBattle = true;
        main.battleMgr.castPassiveSpell(TagEnum.general_alexander, true, true, Vector3.zero);
        Dictionary<SpellConfig, int> kills = ((Dictionary<TagEnum, Dictionary<SpellConfig, int>>)GetField(main.battleMgr, "passiveDestroyInfo_attacker"))[TagEnum.general_alexander];

        main.battleMgr.castPassiveSpell(towers[0], true);
        Assert.Equal(1, kills[SpellConfig.Get(TagEnum.spell_marker)]);
        main.battleMgr.castPassiveSpell(towers[1], true);
        Assert.Equal(0, kills[SpellConfig.Get(TagEnum.spell_marker)]);
    }

    // A general's deploy passive with a half-second delay is cast once that half second has
    // passed, not at once.
    [Fact]
    public void AGeneralsDeployPassiveWaitsItsHalfSecondDelay()
    {
        Main main = Game("<troops><troop name=\"general_alexander\" passiveSpell=\"spell_marker\"><config level=\"1\"/></troop></troops>" +
            "<spells><spell name=\"spell_marker\"><config level=\"1\"/><passiveConfig type=\"general_passive_deploy\" delay=\"0.5\"/></spell></spells>");
        Battle(main);
        GlobalVars.isInBattle = true;
        Time.fixedDeltaTime = Main.FIXED_UPDATE_TIME;

        main.battleMgr.castPassiveSpell(TagEnum.general_alexander, true, true, Vector3.zero);
        for (int tick = 0; tick < 3; tick++)
        {
            EngineLoop.Step(Main.FIXED_UPDATE_TIME);
        }
        Assert.False((bool)GetField(main, "m_hasQueuedSpellCast"));
        EngineLoop.Step(Main.FIXED_UPDATE_TIME);
        Assert.True((bool)GetField(main, "m_hasQueuedSpellCast"));
    }

    // A marker spell cast with no general on the field lays its marker where it was aimed.
    [Fact]
    public void AMarkerCastWithNoGeneralLaysItsMarkerAtTheTarget()
    {
        Main main = Game("<entities><entity id=\"spell_marker\"><components><component type=\"Tag\"><tags><tag value=\"spell_marker\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><spellMarkerHelper/></component></components></entity></entities>" +
            "<spells><spell name=\"spell_marker\" combatTactic=\"true\"><display radius=\"3\"/><config level=\"1\"><effect type=\"spell_marker\" markerType=\"heal\" amount=\"10\" duration=\"5\" pulse=\"1\"/></config></spell></spells>");
        Battle(main);
        SetField(main.battleMgr, "m_battleConfig", new BattleConfig { attackerModel = main.pm, defenderModel = Model(9, "Bob") });
        BattleWinController battleWin = new GameObject("BattleWin").AddComponent<BattleWinController>();
        battleWin.battleSpellPointWin = new GameObject("spellPoints").AddComponent<BattleSpellPointWinController>();
        Widgets(battleWin.battleSpellPointWin);
        SetField(new GameObject("WinMgr").AddComponent<WinMgr>(), "m_battleWin", battleWin);

        Assert.True(SpellMgr.instance.CastSpell(TagEnum.NULL, true, TagEnum.spell_marker, new Vector3(5f, 5f, 0f), false, false, true));
        EntityController marker = Assert.Single((Queue<EntityController>)GetField(main, "m_entitiesToAddQueue"));
        Assert.Equal(new Vector3(5f, 5f, 0f), marker.isobody.position);
    }

    // A defender's cast of a convert spell turns player troops and leaves the spell as
    // configured, so the attacker's casts of it still turn defenders.
    [Fact]
    public void ADefendersConvertLeavesTheSpellTurningDefenders()
    {
        Main main = Game("<spells><spell name=\"betrayal\"><display radius=\"3\"/><config level=\"1\"><effect type=\"convert\" targetType=\"defender\" amount=\"1\"/></config></spell></spells>");
        Battle(main);
        SetField(main.battleMgr, "m_battleConfig", new BattleConfig { attackerModel = main.pm, defenderModel = Model(9, "Bob") });

        Assert.False(SpellMgr.instance.CastSpell(TagEnum.NULL, false, TagEnum.betrayal, new Vector3(5f, 5f, 0f), false, false, false));

        Assert.Equal(TagEnum.defender, SpellConfig.Get(TagEnum.betrayal).GetSpellLevel(1).effects[0].targetType);
    }

    // A suppression running out leaves a berserk troop's empower effect playing; only the end
    // of the berserk stops it.
    [Fact]
    public void TheEndOfASuppressionLeavesTheBerserkEffect()
    {
        Main main = Game("<entities><entity id=\"soldier\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><troopHelper/></component></components></entity></entities>" +
            "<particleEffects><effect name=\"empower_buff\"><particle path=\"empower_buff\" sizeMax=\"100\"/></effect></particleEffects>");
        Battle(main);
        GameObject glow = new GameObject("empower_buff");
        glow.AddComponent<ParticleSystem>().loop = true;
        glow.SetActive(false);
        Dictionary<ParticleVariationConfig, GameObject> prefabs = (Dictionary<ParticleVariationConfig, GameObject>)GetField(ParticleEffectsMgr.instance, "m_prefabs");
        prefabs[Main.gameConfig.particles[TagEnum.empower_buff].variations[0]] = glow;
        EntityController soldier = GameObjectFactory.CreateEntityByConfig(TagEnum.soldier, main.pm);
        TroopHelper troop = soldier.GetTroopHelper();
        Time.fixedDeltaTime = Main.FIXED_UPDATE_TIME;

        troop.SetBerserk(true, 5, 0f, 0f);
        troop.StartSuppression(1, 0f, 0.5f);
        for (int tick = 0; tick < 10; tick++)
        {
            troop.FixedUpdate();
        }
        Assert.Equal(new[] { false, true }, new[] { troop.IsSuppressed(), troop.IsBerserk() });
        Assert.Equal(1, soldier.NumParticlesTracked(TagEnum.empower_buff));

        for (int tick = 0; tick < 40; tick++)
        {
            troop.FixedUpdate();
        }
        Assert.False(troop.IsBerserk());
        Assert.Equal(0, soldier.NumParticlesTracked(TagEnum.empower_buff));
    }

    // The civic star of a player attack shields the defender for the minor treaty's length; the
    // 50% star then raises it to the medium one.
    [Fact]
    public void TheCivicStarShieldsTheDefender()
    {
        Main main = Game("<peaceTreaties><peaceTreaty id=\"treaty_battle_minor\" length=\"2\"/><peaceTreaty id=\"treaty_battle_medium\" length=\"8\"/></peaceTreaties>");
        Battle(main);
        Connect(main, Serve((path, data) => "{}"), 5);
        BattleMgr battle = main.battleMgr;
        battle.SetBattleConfig(new BattleConfig { attackerModel = main.pm, defenderModel = Model(9, "Bob") });
        battle.playerAttack = true;
        PlayerStatusModel status = new PlayerStatusModel();
        status.playerId.id = 9;
        SetField(battle, "m_playerBeingAttackedStatusModel", status);
        double now = Main.getUnwarpedTime();

        battle.GetVictoryMessages().Add(TagEnum.victory_civic);
        Call(battle, "ConfigureShield");
        Assert.InRange(status.shieldEndTime - now, 7200.0, 7210.0);
        battle.GetVictoryMessages().Add(TagEnum.victory_50);
        Call(battle, "ConfigureShield");
        Assert.InRange(status.shieldEndTime - now, 28800.0, 28810.0);
    }

    // A power plant boosted at home holds for every defense paid for: with two uses, it is still
    // boosted after the first real attack and the second ends the boost.
    [Fact]
    public void ABoughtPowerPlantBoostLastsEveryDefensePaidFor()
    {
        Town(Entity("power_plant", "building", "2x2", "<upgradeHelper><upgrade/></upgradeHelper><powerPlantHelper resourceCostKey=\"GOLD\" maxDefenseUses=\"2\"/>"));
        EntityController plant = Place(TagEnum.power_plant, 0, 0);
        plant.GetActionIconDataList().Find(a => a.id == "action_boost").action();
        SetField(main, "m_currentBattleConfig", new BattleConfig { isAttackingRealPerson = true });

        plant.UpdateDefenseUses();
        Assert.True(plant.IsBoosted());
        plant.UpdateDefenseUses();
        Assert.False(plant.IsBoosted());
    }

    // The search countdown counts the whole time since the search began, minutes included.
    [Fact]
    public void TheSearchCountdownCountsWholeMinutes()
    {
        Main main = Game();
        main.miscMessagesMgr = new MiscMessageMgr();
        Battle(main);
        WinMgr winMgr = new GameObject("WinMgr").AddComponent<WinMgr>();
        GameObject window = new GameObject("BattleWin");
        window.SetActive(false);
        BattleWinController battleWin = window.AddComponent<BattleWinController>();
        battleWin.timerLabel = new GameObject("timer").AddComponent<UILabel>();
        SetField(winMgr, "m_battleWin", battleWin);
        GlobalVars.MAX_SEARCH_TIME = 120;
        main.battleMgr.isSearching = true;
        main.battleMgr.battleStartTime = DateTime.Now.AddSeconds(-65.5);

        Call(main.battleMgr, "OnBattleFixedUpdate");

        Assert.Equal(UIMarkup.GetTimeString(55), battleWin.timerLabel.text);
    }

    // A campaign map saved during the attack keeps what its defender still holds of each
    // resource, oil as well as gold.
    [Fact]
    public void ACampaignSaveKeepsWhatTheDefenderStillHolds()
    {
        Main main = Game(Campaigns + "<entities>" + Building("oil_storage", 100, "<tag value=\"attack_lootable\"/>",
            "<resourceContainerHelper><list><stat type=\"GOLD\"/><stat type=\"OIL\"/></list></resourceContainerHelper>") + "</entities>");
        EntityController storage = Battle(main, TagEnum.oil_storage, 0f)[0];
        storage.InitLootableContainerGold(200);
        storage.InitLootableContainerOil(300);
        main.campaignMgr.LoadCampaign();
        main.campaignMgr.StartAttack(main.campaignMgr.dots[1]);

        main.battleMgr.SaveCampaignData();

        Assert.Equal(200, main.campaignMgr.GetResourceForCampaign("stone_age_2", TagEnum.GOLD));
        Assert.Equal(300, main.campaignMgr.GetResourceForCampaign("stone_age_2", TagEnum.OIL));
    }

    // A troop reports what it is attacking: a defender whose target (as its search left it) is
    // a player troop is attacking player troops and not defenders, so a call for help leaves it on it.
    [Fact]
    public void ATroopReportsTheSideItIsAttacking()
    {
        const string Troop = "<component type=\"Display\"/><component type=\"EntityController\"><troopHelper/></component></components></entity>";
        Main main = Game("<entities><entity id=\"archer\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/>" + Troop +
            "<entity id=\"soldier\"><components><component type=\"Tag\"><tags><tag value=\"defender\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/>" + Troop + "</entities>");
        Battle(main);
        EntityController raider = GameObjectFactory.CreateEntityByConfig(TagEnum.archer, main.pm);
        EntityController guard = GameObjectFactory.CreateEntityByConfig(TagEnum.soldier, main.pm);
        Assert.False(guard.IsAttacking(TagEnum.player_troop));

        SetField(GetField(GetField(guard.GetTroopHelper(), "m_attackStateMachineHelper"), "m_AI"), "m_currentTarget", raider);

        Assert.True(guard.IsAttacking(TagEnum.player_troop));
        Assert.False(guard.IsAttacking(TagEnum.defender));
    }

    // A supply wagon's search finds the wounded troops that carry the healable tags it asks
    // the tag registry for (the troop carries both, whichever its side's wagons ask for).
    [Fact]
    public void ASupplyWagonFindsAWoundedTroopToHeal()
    {
        const string Troop = "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><troopHelper/></component></components></entity>";
        Main main = Game("<entities><entity id=\"supplywagon\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/></tags></component>" + Troop +
            "<entity id=\"soldier\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/><tag value=\"heals_players\"/><tag value=\"heals_defenders\"/></tags></component>" + Troop + "</entities>");
        Battle(main);
        main.battleCoroutines = main.gameObject.AddComponent<BattleCoroutines>();
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        main.SetCurrentPlayState(Main.GamePlayState.Attack_Single_Player);
        EntityController wagon = GameObjectFactory.CreateEntityByConfig(TagEnum.supplywagon, main.pm);
        EntityController wounded = GameObjectFactory.CreateEntityByConfig(TagEnum.soldier, main.pm);
        // On the field, as the simulation leaves it.
        wounded.gameObject.SetActive(true);
        wounded.GetTroopHelper().maxHealth = 100f;
        wounded.GetTroopHelper().health = 40f;
        main.tagQuery.AddTag(wounded.GetTagComponent());
        object ai = GetField(GetField(wagon.GetTroopHelper(), "m_attackStateMachineHelper"), "m_AI");

        Call(ai, "StartSearchingForWoundedTargets");
        EngineLoop.Run(2);

        Assert.Same(wounded, GetField(ai, "m_bestHealingCandidate"));
    }

    // A particle effect of that name whose prefab is in the pool (the bundles that hold them are not here).
    static string Effect(string name)
    {
        return "<effect name=\"" + name + "\"><particle path=\"" + name + "\" sizeMax=\"100\"/></effect>";
    }

    static void Particle(TagEnum name)
    {
        GameObject prefab = new GameObject(name.ToString());
        prefab.AddComponent<ParticleSystem>();
        prefab.SetActive(false);
        ((Dictionary<ParticleVariationConfig, GameObject>)GetField(ParticleEffectsMgr.instance, "m_prefabs"))[Main.gameConfig.particles[name].variations[0]] = prefab;
    }

    // A fighter flying over a moving defender strafes it when the ground distance is within its
    // reach; its height above the field does not count.
    [Fact]
    public void AFightersReachIsMeasuredOnTheGround()
    {
        const string Troop = "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><troopHelper/></component></components></entity>";
        Main main = Game("<troops><troop name=\"fighter\" maxLevel=\"1\"><config level=\"1\"/></troop></troops>" +
            "<entities><entity id=\"fighter\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/><tag value=\"air_unit\"/></tags></component>" + Troop +
            "<entity id=\"soldier\"><components><component type=\"Tag\"><tags><tag value=\"defender\"/></tags></component>" + Troop + "</entities>" +
            "<particleEffects>" + Effect("empower_buff") + "</particleEffects>");
        Battle(main);
        Particle(TagEnum.empower_buff);
        EntityController fighter = GameObjectFactory.CreateEntityByConfig(TagEnum.fighter, main.pm);
        EntityController guard = GameObjectFactory.CreateEntityByConfig(TagEnum.soldier, main.pm);
        TroopHelper troop = fighter.GetTroopHelper();
        troop.attackRadius = 2f;
        troop.strafingRuns = 1;
        troop.damageDelay = 1f;
        troop.forwardAttackParticle = TagEnum.empower_buff;
        fighter.ForcePosition(new Vector3(5f, 5f, -3f));
        guard.ForcePosition(new Vector3(6f, 5f, 0f));
        object ai = GetField(GetField(troop, "m_attackStateMachineHelper"), "m_AI");
        Assert.IsType<AirTroopAI>(ai);
        ((AirTroopAI)ai).CurrentTarget = guard;

        Call(ai, "OnTargetApproachDepart");

        Assert.Equal(1, GetField(ai, "m_attackCount"));
    }

    // An area damage tower hits a player troop within its range: a new entity builds its range
    // circles, from whose setup the tower takes its range.
    [Fact]
    public void AnAreaTowerHitsATroopInRange()
    {
        Main main = Game("<troops><troop name=\"archer\"><config level=\"1\"/></troop></troops><entities>" + Building("tower", 100, "", "<doDamageAoEHelper/>") +
            "<entity id=\"archer\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/><tag value=\"ground_unit\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><troopHelper/></component></components></entity></entities>" +
            "<particleEffects>" + Effect("redoubt") + "</particleEffects>");
        main.aoeManager = new AoeManager();
        Battle(main);
        Particle(TagEnum.redoubt);
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        EntityController tower = GameObjectFactory.CreateEntityByConfig(TagEnum.tower, main.pm);
        tower.SetLevel(1);
        tower.ForcePosition(new Vector3(10f, 10f, 0f));
        tower.SetResource(TagEnum.RANGE, 4);
        tower.SetResource(TagEnum.DAMAGE, 20);
        tower.SetResource(TagEnum.ATTACK_SPEED, 5);
        tower.SetAttackMode(true);
        // Into the simulation as a loaded base goes (the queue's pre-add pass, then the adds).
        main.AddToSimulation(tower);
        tower.OnPreAddedToSimulation();
        main.ProcessAddToSimulationQueueNow();
        EntityController archer = GameObjectFactory.CreateEntityByConfig(TagEnum.archer, main.pm);
        archer.ForcePosition(new Vector3(12f, 10f, 0f));
        // On the field, as the simulation leaves it.
        archer.gameObject.SetActive(true);
        main.m_world.AddUnit(main.m_world.GamePosToWorldPosX(archer.isobody.position), main.m_world.GamePosToWorldPosY(archer.isobody.position), archer);
        archer.GetTroopHelper().maxHealth = 100f;
        archer.GetTroopHelper().health = 100f;
        main.SetCurrentPlayState(Main.GamePlayState.Attack_Single_Player);
        Time.fixedDeltaTime = Main.FIXED_UPDATE_TIME;

        for (int tick = 0; tick < 5; tick++)
        {
            tower.SimTick();
        }

        Assert.Equal(80f, archer.GetHealth());
    }

    // The player's town (a town hall and two houses) at age 3, the windows that leaving it and coming
    // home touch (the combat window's find-match button, the battle window's panels), and the game
    // server with Bob's (9) base: his model, knapsack, a house and a granary. Soldiers, camps, the
    // battle's length and the move cost are configured.
    void TownNextToBob()
    {
        Town(Entity("town_hall", "building path_blocker", "4x4", "<townHallHelper/>") + Entity("house", "building path_blocker", "2x2", "") + Entity("tilesetter", "tilesetter", "1x1", "") +
            Building("granary", 500, "") + Entity("barracks", "building path_blocker troop_camp", "3x3", "<troopContainerHelper/>") +
            Entity("soldier", "troop ground_unit barracks_troop", "1x1", "<troopHelper/>").Replace("z=\"1\"/>", "z=\"1\" speed=\"1\"/>"),
            "<nations><nation id=\"DEFAULT\"/></nations><troops><troop name=\"fighter\" maxLevel=\"1\"><config level=\"1\"/></troop><troop name=\"bomber\" maxLevel=\"1\"><config level=\"1\"/></troop>" +
            "<troop name=\"soldier\" maxLevel=\"1\"><config level=\"1\" damage=\"10\" attackRadius=\"1\" attackSpeed=\"1\" maxHealth=\"100\"/></troop></troops>" +
            "<unitsprites><unitsprite entityid=\"soldier\"><bundle_configs><bundle_config level=\"1\" bundle=\"soldier\"/></bundle_configs></unitsprite></unitsprites>" +
            "<globalVars><var attrib=\"BATTLE_DURATION\" value=\"180\"/><var attrib=\"BASE_MOVE_COST\" value=\"10\"/></globalVars>");
        main.enabled = false;
        pm.attribs.attribs["AGE"] = "3";
        Place(TagEnum.town_hall, 0f, 0f);
        Place(TagEnum.house, 6f, 0f);
        Place(TagEnum.house, -6f, 0f);
        main.battleCoroutines = main.gameObject.AddComponent<BattleCoroutines>();
        main.tilesets = new GameObject("Tilesets");
        EquipmentManger.CreateInstance();
        GlobalVars.SparseMemoryMode = true;
        AssetBundleDownloader.Status = AssetBundleDownloader.State.Complete;
        WinMgr winMgr = WinMgr.GetInstance();
        SetField(winMgr, "m_loadingWin", new GameObject("LoadingWin").AddComponent<LoadingWinController>());
        SetField(winMgr, "m_loadingGlobeWin", new GameObject("LoadingGlobeWin").AddComponent<LoadingGlobeWinController>());
        SetField(winMgr, "m_laypWin", new GameObject("LAYPWin").AddComponent<LAYPWinController>());
        SetField(GetField(winMgr, "m_marketWin"), "m_itemPurchaser", new ItemPurchaser());
        BattleWinController battleWin = ScreenPrefab<BattleWinController>("BattleWin").GetComponent<BattleWinController>();
        SetField(battleWin, "m_isInitialized", true);
        DefenderWinController defenderWin = battleWin.defenderWin.AddComponent<DefenderWinController>();
        Widgets(defenderWin);
        defenderWin.Init(main.battleMgr);
        Child<Transform>(battleWin.gameObject, "botGradient");
        Child<Transform>(battleWin.gameObject, "playspeedButton");
        battleWin.battleSpellPointWin = Child<BattleSpellPointWinController>(battleWin.gameObject, "spellPoints");
        Widgets(battleWin.battleSpellPointWin);
        SetField(winMgr, "m_battleWin", battleWin);
        QuestWinController questWin = ScreenPrefab<QuestWinController>("QuestWin").GetComponent<QuestWinController>();
        SetField(questWin, "m_isInitialized", true);
        SetField(winMgr, "m_questWin", questWin);
        Mute(typeof(WinMgr), "HidePopups");
        Mute(typeof(HudWinController), "PrepareUIForVisit");
        Mute(typeof(HudWinController), "PrepareUIForPVPAttack");
        Mute(typeof(HudWinController), "PrepareUIForDefaultPlay");
        CombatSelectWinController combat = ScreenPrefab<CombatSelectWinController>("CampaignWin").GetComponent<CombatSelectWinController>();
        SetField(combat, "m_isInitialized", true);
        SetField(combat, "m_excludedPlayers", new List<int>());
        SetField(winMgr, "m_combatSelectWin", combat);
        // The battle window's attacker panel, damage and troop trays, as their prefabs hold them.
        AttackerWinController attacker = battleWin.attackerWin.AddComponent<AttackerWinController>();
        Widgets(attacker);
        attacker.Init(main.battleMgr);
        DamagePercentWinController damage = battleWin.damagePercentWin.AddComponent<DamagePercentWinController>();
        Widgets(damage);
        SetField(damage, "m_victoryAnims", Array.ConvertAll(new int[5], i => Child<Animation>(damage.gameObject, "star").transform));
        DeployTroopsWinController troops = battleWin.deployTroopsWin.AddComponent<DeployTroopsWinController>();
        Widgets(troops);
        troops.clippingWin = Child<UIScrollView>(troops.gameObject, "clip");
        troops.grid.AddComponent<UIGrid>();
        for (int i = 0; i < 25; i++)
        {
            troops.m_slotControllers.Add(Child<DeployTroopsSlotController>(troops.grid, "slot"));
            Widgets(troops.m_slotControllers[i]);
        }
        Mute(typeof(DeployTroopsSlotController), "Reset");
        Mute(typeof(DeployTroopsSlotController), "UpdateUI");
        SelectedTroopWinController selected = troops.selectedTroopWin.AddComponent<SelectedTroopWinController>();
        Widgets(selected);
        Child<UISlider>(selected.gameObject, "HealthBar");
        selected.Init();
        SetField(troops, "m_selectedTroopWinController", selected);
        SetField(troops, "m_troopMgr", main.troopMgr);
        main.noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().displayObject.GetComponent<MeshRenderer>().material = new Material("zones");
        PlayerModel bob = Model(9, "Bob");
        EntityController house = GameObjectFactory.CreateEntityByConfig(TagEnum.house, bob);
        house.ForcePosition(new Vector3(3f, -2f, 0f));
        EntityController granary = GameObjectFactory.CreateEntityByConfig(TagEnum.granary, bob);
        granary.ForcePosition(new Vector3(8f, 4f, 0f));
        Dictionary<string, object> blobs = new Dictionary<string, object>
        {
            { "PSM", new PlayerStatusModel().ToSerializable() },
            { "Model", bob.GetSaveData() },
            { "Knapsack", new Dictionary<string, object>() },
            { "object", new Dictionary<string, object> { { "101", JsonWriter.Serialize(Util.GameObjectToDictionary(house)) }, { "102", JsonWriter.Serialize(Util.GameObjectToDictionary(granary)) } } },
        };
        Answer = (path, data) =>
        {
            if (path.Contains("users/matches"))
            {
                return "{\"status_code\":0,\"data\":{\"matches\":[{\"userId\":9,\"name\":\"Bob\",\"rating\":1200}],\"ELO\":[1,2,3,4,5]}}";
            }
            if (!path.Contains("users/batchget"))
            {
                return "{}";
            }
            List<object> answers = new List<object>();
            foreach (Dictionary<string, object> request in (Dictionary<string, object>[])JsonReader.Deserialize(data))
            {
                answers.Add(blobs[(string)request["blobType"]]);
            }
            return JsonWriter.Serialize(answers);
        };
    }

    // Once the world has populated again: the player is at home, and the town hall and both houses
    // stand where TownNextToBob placed them.
    void TheTownStandsAgain()
    {
        Assert.True(RunUntil(() => GlobalVars.isWorldFinishedPopulating));

        Assert.True(main.IsAtPeacefulHome());
        List<float> standing = main.tagQuery.Get(TagEnum.building).ConvertAll(b => b.isobody.position.x);
        standing.Sort();
        Assert.Equal(new[] { -6f, 0f, 6f }, standing.ToArray());
    }

    // An attack found through the combat window and ended there sends the player home, where
    // their own buildings stand again where they were saved and the home simulation runs.
    [Fact]
    public void GoingHomeFromABattleBringsTheTownBack()
    {
        TownNextToBob();
        WinMgr.GetInstance().FindNextMatchButtonPress();
        Assert.True(RunUntil(() => main.IsInMultiplayerPlayerAttack() && GlobalVars.isWorldFinishedPopulating));
        WinMgr.GetInstance().battleWin.DoEndBattle();

        TheTownStandsAgain();
    }

    // Back home from a visit, the player's own buildings stand again where they were saved and
    // the home simulation runs.
    [Fact]
    public void GoingHomeFromAVisitBringsTheTownBack()
    {
        TownNextToBob();
        PlayerID bobId = new PlayerID();
        bobId.id = 9;

        main.StartPlayerVisit(bobId);
        Assert.True(RunUntil(() => main.IsVisiting() && GlobalVars.isWorldFinishedPopulating));
        main.GoHomeFromBattle();

        TheTownStandsAgain();
    }

    // A second attack tap on Bob while his base loads starts no second battle: the attack already
    // under way keeps its battle config, and the battle loads.
    [Fact]
    public void ASecondAttackTapWhileTheBaseLoadsKeepsTheAttackUnderWay()
    {
        TownNextToBob();
        PlayerID bobId = new PlayerID();
        bobId.id = 9;

        main.StartPlayerAttack(bobId);
        object attack = GetField(main, "m_currentBattleConfig");
        main.StartPlayerAttack(bobId);

        Assert.Same(attack, GetField(main, "m_currentBattleConfig"));
        Assert.True(RunUntil(() => main.IsInMultiplayerPlayerAttack() && GlobalVars.isWorldFinishedPopulating));
    }

    // The watch button of an attack-history row plays the replay saved with the attack: the
    // defender's base as it stood, the recorded seed, each troop dropped on its recorded tick, and
    // the replay ends on its last command with the result window.
    [Fact]
    public void WatchingAReplayRebuildsTheBaseAndDropsTheTroopsOnTheirTicks()
    {
        Main main = Game("<troops><troop name=\"archer\"><config level=\"1\"/></troop><troop name=\"fighter\"/><troop name=\"bomber\"/></troops>" +
            "<entities>" + Building("granary", 300, "") + Building("house", 200, "") + Archer + "</entities><nations><nation id=\"ROME\"/></nations>");
        Battle(main);
        PlayerModel defender = Model(9, "Bob");
        defender.attribs.attribs[PlayerModel.ATTRIB_NATION] = "ROME";
        Replay replay = new Replay();
        replay.data.SetAttackerModelSnapshot(main.pm.GetSaveData());
        replay.data.SetDefenderModelSnapshot(defender.GetSaveData());
        List<EntityController> bobsBase = new List<EntityController>();
        foreach (TagEnum building in new[] { TagEnum.granary, TagEnum.house, TagEnum.house })
        {
            bobsBase.Add(GameObjectFactory.CreateEntityByConfig(building, defender));
            bobsBase[bobsBase.Count - 1].ForcePosition(new Vector3(6f * bobsBase.Count, 4f, 0f));
        }
        replay.data.SetInitialWorldObjects(bobsBase);
        replay.data.SetStartingRandomSeed(4321);
        replay.data.AddCommand(new TroopRequestReplayCommand { troopModel = new TroopModel(TagEnum.archer, 1, TagEnum.ROME, 1, 0, null), position = new Vector3(-6f, -6f, 0f) }, 5);
        replay.data.AddCommand(new TroopRequestReplayCommand { troopModel = new TroopModel(TagEnum.archer, 1, TagEnum.ROME, 1, 0, null), position = new Vector3(-8f, -6f, 0f) }, 9);
        replay.data.AddCommand(new EndBattleCommand(), 12);
        AttackHistoryData ahd = SaveWithAttack(main, replay);

        // The game as the start leaves it: assets, strings and simulation ready, the systems and the
        // scene objects a battle uses.
        AssetBundleDownloader.Status = AssetBundleDownloader.State.Complete;
        SetField(main, "initAssetsComplete", true);
        SetField(main, "initSimulationComplete", true);
        main.initLocComplete = true;
        main.player.SetPlayerStatusModel(main.psm = new PlayerStatusModel());
        main.miscMessagesMgr = new MiscMessageMgr();
        main.gameObject.AddComponent<RailsMgr>();
        main.citizenManager = main.gameObject.AddComponent<CitizenManager>();
        main.aoeManager = new AoeManager();
        main.healthBarMgr = new HealthBarMgr();
        main.worldWarMgr = new WorldWarMgr();
        main.troopMgr.Init();
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        main.noTroopsZoneManager = new GameObject("NoTroopZoneRender");
        main.noTroopsZoneManager.SetActive(false);
        GameObject zoneMesh = new GameObject("zones");
        zoneMesh.AddComponent<MeshFilter>();
        zoneMesh.AddComponent<MeshRenderer>().sharedMaterial = new Material("zones");
        main.noTroopsZoneManager.AddComponent<NoTroopsZoneManager>().displayObject = zoneMesh;
        main.noTroopsZoneManager.SetActive(true);
        // The window manager with the screens a replay goes through, each closed and built as its
        // prefab holds it (a collider, a widget for each public field, the speed button); the
        // attacker's and defender's panels sit in the battle window. The town HUD and the popups
        // and quest window it closes are left out.
        WinMgr windows = new GameObject("WinMgr").AddComponent<WinMgr>();
        MonoBehaviour battleWin = null;
        foreach (string screen in new[] { "LoadingWin", "LoadingGlobeWin", "QuestWin", "CombatSelectWin", "ReplayHud", "ReplayResultWin", "BattleWin", "AttackerWin", "DefenderWin" })
        {
            GameObject window = new GameObject(screen);
            window.SetActive(false);
            window.AddComponent<BoxCollider>();
            Child<Transform>(window, "playspeedButton");
            MonoBehaviour controller = (MonoBehaviour)window.AddComponent(Type.GetType(screen + "Controller, Game"));
            foreach (FieldInfo field in controller.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                {
                    GameObject widget = Child<Transform>(window, field.Name).gameObject;
                    field.SetValue(controller, field.FieldType == typeof(GameObject) ? widget : (object)widget.AddComponent(field.FieldType));
                }
            }
            string name = char.ToLower(screen[0]) + screen.Substring(1);
            if (battleWin == null)
            {
                SetField(windows, "m_" + name, controller);
                battleWin = screen == "BattleWin" ? controller : null;
            }
            else
            {
                SetField(battleWin, name, window);
                Call(controller, "Init", main.battleMgr);
            }
        }
        SetField(windows, "m_hudWin", new GameObject("HudWin").AddComponent<HudWinController>());
        windows.hudWin.gameObject.SetActive(false);
        Mute(typeof(HudWinController), "PrepareUIForReplay");
        Mute(typeof(WinMgr), "HidePopups");
        Mute(typeof(WinMgr), "HideQuestWin");

        AttackHistorySlotController slot = new GameObject("AttackHistorySlot").AddComponent<AttackHistorySlotController>();
        SetField(slot, "m_ahd", ahd);
        Call(slot, "ReplayButtonDelegate", slot.replayButton);
        Assert.True(RunUntil(() => !GlobalVars.isInReplayInitialization));

        Assert.Equal(Main.GamePlayState.Replay, main.GetCurrentPlayState());
        Assert.Equal(4321, ((BattleConfig)GetField(main.battleMgr, "m_battleConfig")).startingRandomSeed);
        List<EntityController> standing = new List<EntityController>(main.GetObjectsInSimulation());
        Assert.Equal(new[] { TagEnum.granary, TagEnum.house, TagEnum.house }, standing.ConvertAll(e => e.entityId).ToArray());
        Assert.Equal(new[] { 6f, 12f, 18f }, standing.ConvertAll(e => e.isobody.position.x).ToArray());
        // The engine's fixed steps: the drops come on the ticks they were recorded on.
        List<int> dropTicks = new List<int>();
        while (!GlobalVars.isInBattleCompletion && main.GetFixedUpdateCount() < 50)
        {
            int troops = main.tagQuery.Get(TagEnum.troop).Count;
            Call(main, "FixedUpdate");
            if (main.tagQuery.Get(TagEnum.troop).Count > troops)
            {
                dropTicks.Add(main.GetFixedUpdateCount() - 1);
            }
        }
        Assert.Equal(new List<int> { 5, 9 }, dropTicks);
        Assert.Equal(13, main.GetFixedUpdateCount());
        Assert.True(windows.replayResultWin.gameObject.activeSelf);
    }

    // Soldiers dropped in an attack found through the combat window walk to the defender's
    // granary and damage it within the first 30 seconds of fixed ticks.
    [Fact]
    public void DroppedTroopsWalkToTheirTargetAndDamageIt()
    {
        TownNextToBob();
        EntityController camp = Place(TagEnum.barracks, -12f, -12f);
        camp.AddTroop(TagEnum.soldier);
        camp.AddTroop(TagEnum.soldier);
        WinMgr.GetInstance().FindNextMatchButtonPress();
        Assert.True(RunUntil(() => main.IsInMultiplayerPlayerAttack() && GlobalVars.isWorldFinishedPopulating));
        // The start's flags, which let Main's fixed step run the simulation.
        SetField(main, "initAssetsComplete", true);
        SetField(main, "initSimulationComplete", true);
        main.initLocComplete = true;
        EntityController granary = main.tagQuery.Get(TagEnum.attackable)[0];
        float health = granary.GetHealth();

        Vector3 drop = new Vector3(-8f, 0f, 0f);
        main.troopMgr.SetActiveTroopType(TagEnum.soldier);
        main.GameInput.Automation_DoBattleAction(drop);
        main.GameInput.Automation_DoBattleAction(drop);
        // Main's fixed step and the engine's (where a moving body takes its new position).
        for (int tick = 0; tick < 230 && granary.GetHealth() == health; tick++)
        {
            Call(main, "FixedUpdate");
            EngineLoop.Step(Main.FIXED_UPDATE_TIME);
        }

        Assert.Contains(main.tagQuery.Get(TagEnum.player_troop), soldier => soldier.isobody.position != drop);
        Assert.True(granary.GetHealth() < health);
    }

    // A troop sent to a spot and then given a building as its target gets a path that ends at the
    // building, not at the spot it was sent to before.
    [Fact]
    public void APathToATargetAfterAPathToASpotEndsAtTheTarget()
    {
        Main main = Game("<globalVars><var attrib=\"BASE_MOVE_COST\" value=\"10\"/></globalVars><entities>" + Building("granary", 100, "") + "<entity id=\"soldier\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><troopHelper/></component></components></entity></entities>");
        Battle(main);
        // The battle field's size, which the flood search walks.
        main.m_world.Init(60, 60);
        EntityController granary = GameObjectFactory.CreateEntityByConfig(TagEnum.granary, main.pm);
        granary.ForcePosition(new Vector3(10f, 0f, 0f));
        main.AddToSimulation(granary);
        main.ProcessAddToSimulationQueueNow();
        EntityController soldier = GameObjectFactory.CreateEntityByConfig(TagEnum.soldier, main.pm);
        soldier.GetTroopHelper().attackRadius = 1f;
        SoldierTargetSelector selector = new SoldierTargetSelector(soldier.GetTroopHelper());
        List<Vector3> path = null;
        selector.FindPath(new Vector3(-5f, 0f, 0f), result => path = result.path);
        FloodSearchManager.FixedUpdate();
        Assert.Equal(new Vector3(-5f, 0f, 0f), path[path.Count - 1]);

        selector.FindPathToTarget(granary, result => path = result.path);
        FloodSearchManager.FixedUpdate();

        Assert.InRange(path[path.Count - 1].x, 8f, 10f);
    }

    // A granary, a wall size tiles wide and a troop of the given id, with the move cost the flood
    // search uses.
    static string WallAndTroop(int size, string troop)
    {
        return "<globalVars><var attrib=\"BASE_MOVE_COST\" value=\"10\"/></globalVars><entities>" + Building("granary", 100, "") +
            "<entity id=\"wall\"><components><component type=\"Tag\"><tags><tag value=\"wall\"/><tag value=\"attackable\"/><tag value=\"path_blocker\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"" + size + "\" y=\"" + size + "\" z=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><buildingHelper><maxHealth value=\"100\"/></buildingHelper><wallHelper/></component></components></entity>" +
            "<entity id=\"" + troop + "\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><troopHelper/></component></components></entity></entities>";
    }

    // The troop set attacking, and the target selector of its own AI, which costs its flood.
    static SoldierTargetSelector AttackingSelector(EntityController troop)
    {
        SetField(troop.GetTroopHelper(), "m_currentStateMachineHelper", GetField(troop.GetTroopHelper(), "m_attackStateMachineHelper"));
        return (SoldierTargetSelector)GetField(GetField(GetField(troop.GetTroopHelper(), "m_attackStateMachineHelper"), "m_AI"), "m_targetSelector");
    }

    // A ram's path runs past the tiles a destroyed wall two tiles wide leaves marked as wall with
    // no wall on them; the search goes on to the building behind.
    [Fact]
    public void ARamsSearchCrossesTheTilesOfADestroyedWideWall()
    {
        Main main = Game(WallAndTroop(2, "batteringram"));
        Battle(main);
        main.m_world.Init(60, 60);
        EntityController granary = GameObjectFactory.CreateEntityByConfig(TagEnum.granary, main.pm);
        granary.ForcePosition(new Vector3(10f, 0f, 0f));
        main.AddToSimulation(granary);
        EntityController wall = GameObjectFactory.CreateEntityByConfig(TagEnum.wall, main.pm);
        wall.ForcePosition(new Vector3(0f, 0f, 0f));
        main.AddToSimulation(wall);
        main.ProcessAddToSimulationQueueNow();
        // Destroyed: its death takes it off the grid (BuildingHelper.OnDeath).
        main.m_world.RemoveObjectBuilding(wall);
        EntityController ram = GameObjectFactory.CreateEntityByConfig(TagEnum.batteringram, main.pm);
        ram.ForcePosition(new Vector3(-10f, 0f, 0f));
        ram.gameObject.SetActive(true);
        ram.GetTroopHelper().maxHealth = 100f;
        ram.GetTroopHelper().health = 100f;
        SoldierTargetSelector selector = AttackingSelector(ram);
        EntityController target = null;
        selector.UseBatteringRamStrategy();
        selector.FindTargetAndPath(granary, result => target = result.target);

        FloodSearchManager.FixedUpdate();

        Assert.Same(granary, target);
    }

    // An archer standing on a line of walls, with a building in range of the tile it starts from,
    // keeps the building as its target; the wall under its feet is no wall in front of it.
    [Fact]
    public void AnArcherOnAWallKeepsATargetInRange()
    {
        Main main = Game(WallAndTroop(1, "archer"));
        Battle(main);
        main.m_world.Init(60, 60);
        EntityController granary = GameObjectFactory.CreateEntityByConfig(TagEnum.granary, main.pm);
        granary.ForcePosition(new Vector3(5f, 0f, 0f));
        main.AddToSimulation(granary);
        for (int x = 0; x < 2; x++)
        {
            EntityController wall = GameObjectFactory.CreateEntityByConfig(TagEnum.wall, main.pm);
            wall.ForcePosition(new Vector3(x, 0f, 0f));
            main.AddToSimulation(wall);
        }
        main.ProcessAddToSimulationQueueNow();
        EntityController archer = GameObjectFactory.CreateEntityByConfig(TagEnum.archer, main.pm);
        archer.GetTroopHelper().attackRadius = 3.5f;
        // Just out of reach; the tile the search starts from, the next wall along, is in reach.
        archer.ForcePosition(new Vector3(0.4f, 0f, 0f));
        SoldierTargetSelector selector = AttackingSelector(archer);
        EntityController target = null;
        // The strategy Search gives an archer.
        selector.UseDefaultStrategy();
        selector.FindTargetAndPath(granary, result => target = result.target);

        FloodSearchManager.FixedUpdate();

        Assert.Same(granary, target);
    }

    // A fighter's strafing run hands back the world's lists it borrowed for each point on its
    // line, as a splash does, so none is left taken until the next frame.
    [Fact]
    public void AStrafingRunHandsBackTheWorldsLists()
    {
        Main main = Game("<troops><troop name=\"fighter\" maxLevel=\"1\"><config level=\"1\"/></troop></troops>" +
            "<entities><entity id=\"fighter\"><components><component type=\"Tag\"><tags><tag value=\"troop\"/><tag value=\"player_troop\"/><tag value=\"air_unit\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\" speed=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><troopHelper/></component></components></entity></entities>");
        Battle(main);
        EntityController fighter = GameObjectFactory.CreateEntityByConfig(TagEnum.fighter, main.pm);
        fighter.GetTroopHelper().strafingDistance = 4;
        fighter.ForcePosition(new Vector3(5f, 5f, -3f));
        fighter.isobody.direction = new Vector3(1f, 0f, 0f);
        List<List<EntityController>> taken = (List<List<EntityController>>)GetField(main.m_world, "m_usedEntityLists");
        int before = taken.Count;

        ((TroopAttackHelper)GetField(fighter.GetTroopHelper(), "m_attackHelper")).PlaneAttackHelper(fighter.isobody.position);

        Assert.Equal(before, taken.Count);
    }
}
