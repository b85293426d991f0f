using System.Collections.Generic;
using Xunit;
using UnityEngine;

public class QuestTests : HomeTest
{
    const string Gems10 = "<persistentPlayerDeltas><delta name=\"GEMS\" amount=\"10\"/></persistentPlayerDeltas>";

    // Two military quests, the second after the first; an economy quest of a later age; a quest
    // line of two economy quests counting library research from where the one before ends.
    const string Quests = "<quests>" +
        "<quest name=\"train_troops\" category=\"military\" quest_type=\"lifetime_stat_absolute\" lifetimeStatId=\"train_troops\" amount=\"5\">" + Gems10 + "</quest>" +
        "<quest name=\"donate_troop\" category=\"military\" quest_type=\"lifetime_stat_absolute\" lifetimeStatId=\"donate_troop\" amount=\"2\"><prereqs><prereq type=\"quest\" value=\"train_troops\"/></prereqs></quest>" +
        "<quest name=\"explore_gold\" category=\"economy\" quest_type=\"lifetime_stat_absolute\" lifetimeStatId=\"explore_gold\" amount=\"3\" age=\"4\"/>" +
        "<quest name=\"library_research\" category=\"economy\" quest_type=\"lifetime_stat_delta\" lifetimeStatId=\"library_research\" amount=\"2\"/>" +
        "<quest name=\"industrial_library_research\" category=\"economy\" quest_type=\"lifetime_stat_delta\" lifetimeStatId=\"library_research\" amount=\"3\"><prereqs><prereq type=\"quest\" value=\"library_research\"/></prereqs></quest>" +
        "</quests>";

    QuestMgr Start()
    {
        Home(Quests);
        QuestMgr.instance.Init(Main.gameConfig.quests);
        QuestMgr.instance.Start();
        return QuestMgr.instance;
    }

    static List<TagEnum> Names(QuestMgr mgr)
    {
        return mgr.GetCurrentQuests().ConvertAll(q => q.config.name);
    }

    // One quest a category is offered as its prerequisites and age allow; the lifetime stat
    // completes it; claiming pays the reward once and opens the quests that wait for it.
    [Fact]
    public void AQuestIsOfferedCompletedAndClaimed()
    {
        QuestMgr mgr = Start();
        Assert.Equal(new List<TagEnum> { TagEnum.train_troops, TagEnum.library_research }, Names(mgr));
        Assert.False(mgr.CanClaimReward());

        QuestMgr.AddLifetimeStat(TagEnum.train_troops, 5);
        Assert.True(mgr.GetCurrentQuest(TagEnum.train_troops).CanClaimReward());
        mgr.ClaimReward(TagEnum.train_troops);

        Assert.Equal(10, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal(new List<TagEnum> { TagEnum.library_research, TagEnum.donate_troop }, Names(mgr));
        Assert.False(mgr.CanClaimReward());
    }

    // A quest line on one stat: the next quest counts on from where the one before ends.
    [Fact]
    public void TheNextQuestOfALineCountsOnFromThePreviousOne()
    {
        QuestMgr mgr = Start();
        QuestMgr.AddLifetimeStat(TagEnum.library_research, 2);
        mgr.ClaimReward(TagEnum.library_research);

        Quest next = mgr.GetCurrentQuest(TagEnum.industrial_library_research);
        Assert.Equal(0, next.GetCurrentAmount());
        Assert.Equal(3, next.GetTotalAmount());
        QuestMgr.AddLifetimeStat(TagEnum.library_research, 2);
        Assert.Equal(2, next.GetCurrentAmount());
        Assert.False(next.IsComplete());
    }

    // A dismissed quest leaves without its reward, is not offered again and does not count as
    // done for the quests that wait for it.
    [Fact]
    public void ADismissedQuestIsGoneAndUnlocksNothing()
    {
        QuestMgr mgr = Start();

        mgr.DismissQuest(TagEnum.library_research);

        Assert.Equal(new List<TagEnum> { TagEnum.train_troops }, Names(mgr));
        Assert.Equal(0, main.pm.GetTotalStat(TagEnum.GEMS));
    }

    // The quest blob keeps the current quests with their progress and what was done.
    [Fact]
    public void TheQuestsComeBackFromTheirBlob()
    {
        QuestMgr mgr = Start();
        QuestMgr.AddLifetimeStat(TagEnum.train_troops, 5);
        mgr.ClaimReward(TagEnum.train_troops);
        QuestMgr.AddLifetimeStat(TagEnum.donate_troop, 1);
        string blob = JsonFx.Json.JsonWriter.Serialize(mgr.GetSaveData());

        QuestMgr.instance = new QuestMgr();
        QuestMgr.instance.Init(Main.gameConfig.quests);
        QuestMgr.instance.LoadData(JsonFx.Json.JsonReader.Deserialize(blob));

        Assert.Equal(new List<TagEnum> { TagEnum.library_research, TagEnum.donate_troop }, Names(QuestMgr.instance));
        Assert.Equal(1, QuestMgr.instance.GetCurrentQuest(TagEnum.donate_troop).GetCurrentAmount());
    }

    // Past the tutorial, timed quests fill the free slots from the pool of the player's streak: a
    // quest done in time adds a point and rests for its cooldown; a dismissed one takes a point.
    [Fact]
    public void TimedQuestsComeFromThePoolOfTheStreak()
    {
        Home("<timedQuests>" +
            "<quest name=\"campaign_victory\" category=\"timed_quest\" difficulty=\"easy_quest\" availableTime=\"3600\" quest_type=\"lifetime_stat_zeroed\" lifetimeStatId=\"campaign_victory\" amount=\"9\">" +
            "<objectives><objective age=\"3\" amount=\"2\"/></objectives></quest>" +
            "<quest name=\"alliances_joined\" category=\"timed_quest\" difficulty=\"medium_quest\" availableTime=\"3600\" quest_type=\"lifetime_stat_zeroed\" lifetimeStatId=\"alliances_joined\" amount=\"1\"/>" +
            "</timedQuests>");
        GlobalVars.EasyTimedQuestCooldown = 3600;
        GlobalVars.MediumTimedQuestCooldown = 3600;
        main.pm.SetM_stats(TagEnum.STAT_FTUE_INITIAL_FINISHED, 1);
        QuestMgr mgr = QuestMgr.instance;
        mgr.Init(Main.gameConfig.quests);
        TimedQuestMgr.instance.Init(Main.gameConfig.timedQuests);

        mgr.Start();
        Assert.Equal(new List<TagEnum> { TagEnum.campaign_victory }, Names(mgr));
        Assert.Equal(2, mgr.GetCurrentQuest(TagEnum.campaign_victory).GetTotalAmount());
        QuestMgr.AddLifetimeStat(TagEnum.campaign_victory, 2);
        mgr.ClaimReward(TagEnum.campaign_victory);

        Assert.Equal(1, TimedQuestMgr.instance.GetCompletedPoints());
        Assert.Empty(mgr.GetCurrentQuests());

        TimedQuestMgr.instance.SetCompletedPoints(3);
        mgr.Start();
        Assert.Equal(new List<TagEnum> { TagEnum.alliances_joined }, Names(mgr));
        mgr.DismissQuest(TagEnum.alliances_joined);
        Assert.Equal(2, TimedQuestMgr.instance.GetCompletedPoints());
    }

    // A quest blob whose timed quest times were written as whole numbers loads through the
    // tolerant reader; the next save moves only those whole times off the whole second, once.
    [Fact]
    public void ABlobWithWholeTimedQuestTimesIsRepairedOnTheNextSave()
    {
        Home("<timedQuests>" +
            "<quest name=\"campaign_victory\" category=\"timed_quest\" difficulty=\"easy_quest\" availableTime=\"3600\" quest_type=\"lifetime_stat_zeroed\" lifetimeStatId=\"campaign_victory\" amount=\"2\"/>" +
            "<quest name=\"alliances_joined\" category=\"timed_quest\" difficulty=\"easy_quest\" availableTime=\"3600\" quest_type=\"lifetime_stat_zeroed\" lifetimeStatId=\"alliances_joined\" amount=\"1\"/>" +
            "</timedQuests>");
        QuestMgr mgr = QuestMgr.instance;
        mgr.Init(Main.gameConfig.quests);
        TimedQuestMgr.instance.Init(Main.gameConfig.timedQuests);

        mgr.LoadData(new Dictionary<string, object>
        {
            { "easyTimedQuests", new Dictionary<string, object> { { "campaign_victory", 1300 }, { "alliances_joined", 1200.25 } } },
        });
        Dictionary<string, object> easy = (Dictionary<string, object>)((Dictionary<string, object>)mgr.GetSaveData())["easyTimedQuests"];

        Assert.Equal(1300.05, (double)easy["campaign_victory"], 3);
        Assert.Equal(1200.25, (double)easy["alliances_joined"], 3);
    }

    // A quest's start time goes to its blob as it is; one on a whole second is written half a
    // second later, once, so the blob keeps a fraction and loads back as a double.
    [Fact]
    public void SavingAQuestKeepsItsStartTime()
    {
        Quest quest = new Quest();
        SetField(quest, "m_startTime", 1000.25);
        Assert.Equal(1000.25, ((Dictionary<string, object>)quest.GetSaveData())["startTime"]);

        SetField(quest, "m_startTime", 2000.0);
        quest.GetSaveData();
        Assert.Equal(2000.5, ((Dictionary<string, object>)quest.GetSaveData())["startTime"]);
    }

    // An event's texts come from the server as plain strings: the event and each tier show
    // them, not the localization of an id they never have.
    [Fact]
    public void AnEventShowsTheTextsTheServerSent()
    {
        Home();
        QuestMgr.instance.shouldResetEvent = true;
        Dictionary<string, object> tier = new Dictionary<string, object> { { "tierGoalTarget", "event_main" }, { "tierGoalAmount", 25000 } };
        QuestMgr.FillEvent(new Dictionary<string, object>
        {
            { "title", "Harvest" }, { "description", "Gather {0}" }, { "summary", "Gather food" },
            { "tierGoal", "Reach {0}" }, { "tierGoalDescription", "Gather food for the tier" },
            { "eventAgeData", new Dictionary<string, object> { { "tiers", new[] { tier } } } },
        });

        Quest main = QuestMgr.instance.GetEventQuest(TagEnum.event_main);
        Quest first = QuestMgr.instance.GetEventQuest(TagEnum.event_quest1);
        Assert.Equal("Harvest", main.config.GetDisplayName());
        Assert.Equal("Gather 1", main.GetDescription());
        Assert.Equal("Gather food", main.GetSummary());
        Assert.Equal("Reach 25,000", first.config.GetDisplayName());
        Assert.Equal("Gather food for the tier", first.config.GetDescription());
    }

    // The info window of an event tier's building reward shows the building at the level
    // claiming gives it, the age less 4 and at least 1: level 3 at age 7. The building shown then
    // waits in the entity pool.
    [Fact]
    public void AnEventBuildingRewardsInfoShowsTheLevelTheClaimGives()
    {
        Home("<entities>" + Entity("house", "building path_blocker", "2x2", "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") +
            Level(2, 0, 0, "") + Level(3, 0, 0, "") + "</upgradeHelper>") + "</entities><uiimages><image id=\"house\" spriteName=\"house\"/></uiimages>", 7);
        QuestMgr.instance.shouldResetEvent = true;
        Dictionary<string, object> tier = new Dictionary<string, object> { { "tierGoalTarget", "event_main" }, { "tierGoalAmount", 100 }, { "tierRewardItem", "house" }, { "tierRewardAmount", 1 } };
        QuestMgr.FillEvent(new Dictionary<string, object> { { "eventAgeData", new Dictionary<string, object> { { "tiers", new[] { tier } } } } });
        EventWinController window = ScreenPrefab<EventWinController>("EventWin").GetComponent<EventWinController>();
        window.tierButtons = new List<EventTierButton>();
        window.recommendationsGrid.AddComponent<UIGrid>();
        window.transform.parent = new GameObject("UIRoot").AddComponent<UIRoot>().transform;
        InfoWinController info = ScreenPrefab<InfoWinController>("InfoWin").GetComponent<InfoWinController>();
        info.iconSprite = new GameObject("iconSprite").AddComponent<tkUISprite>();
        Child<UIScrollView>(info.statTopPanel, "StatPanel");
        SetField(WinMgr.GetInstance(), "m_infoWin", info);

        window.Init();
        UIEventListener.Get(window.tierRewardSpriteButton).onClick(window.tierRewardSpriteButton);

        Assert.Equal(3, ((Dictionary<TagEnum, Stack<EntityController>>)GetField(typeof(GameObjectFactory), "m_availableEntityPool"))[TagEnum.house].Peek().GetLevel());
    }

    // The quest button pings once when a quest becomes claimable and again every 5 s; the
    // achievement button's ping keeps its own 5 s cycle.
    [Fact]
    public void TheQuestPingWaitsItsCycleAndLeavesTheAchievementPingAlone()
    {
        Home();
        LAYPWinController layp = Windows().laypWin;
        foreach (string ping in new[] { "questPingParticleSystem", "questCyclePingParticleSystem", "achievementPingParticleSystem" })
        {
            SetField(layp, ping, new GameObject(ping).AddComponent<ParticleSystem>());
        }
        SetField(layp, "<IsInitialized>k__BackingField", true);
        layp.IsAchievementPingEnabled = true;
        double enabledAt = Main.getUnwarpedTime();
        layp.IsQuestPingEnabled = true;
        Main.serverTimeAtLogin += 2000;

        Call(layp, "Update");
        Assert.True((double)GetField(layp, "previousQuestPingFireTime") < enabledAt + 1);
        Assert.True((double)GetField(layp, "previousAchievementPingFireTime") >= enabledAt + 2);
    }

    // Past the tutorial, the HUD's Init shows the quest button and the entry of the first quest,
    // train_troops at 0 of 5.
    [Fact]
    public void InitShowsTheQuestButtonAndEntry()
    {
        Start();
        main.pm.SetM_stats(TagEnum.STAT_FTUE_INITIAL_FINISHED, 1);
        LAYPWinController layp = Windows().laypWin;
        foreach (string button in new[] { "achievementsButton", "chatButton" })
        {
            SetField(layp, button, new GameObject(button));
        }
        GameObject questButton = new GameObject("questButton");
        questButton.SetActive(false);
        SetField(layp, "questButton", questButton);
        GameObject entry = new GameObject("QuestEntry");
        entry.AddComponent<UIPanel>();
        entry.AddComponent<BoxCollider>();
        Child<UISprite>(entry, "QuestBg");
        Child<UILabel>(entry, "QuestTitle");
        Child<UILabel>(entry, "QuestNeedNum");
        Child<UILabel>(Child<UISprite>(entry, "QuestBgClaim").gameObject, "QuestClaim");
        SetField(layp, "questEntry", entry);

        layp.Init();

        Assert.True(questButton.activeSelf);
        Assert.Equal(1f, entry.GetComponent<UIPanel>().alpha);
        Assert.Equal("( 0 / 5 )", ((UILabel)GetField(layp, "questBtnNum")).text);
    }
}

public class QuestEventTests : HomeTownTest
{
    // An event's shipment reward drops every shipment into the town; with no free spot near
    // the middle of the map, they land beside the camera. Main's fixed update (off here) adds the
    // queued ones to the town.
    [Fact]
    public void EveryShipmentOfAnEventRewardLandsInTheTown()
    {
        Town("<entities>" + Entity("house", "building path_blocker", "2x2", "") + Entity("gold_storage", "building path_blocker", "34x34", "") + "</entities>");
        Windows();
        main.enabled = false;
        Place(TagEnum.gold_storage, new Vector3(5f, 5f, 0f));
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.transform.position = IsoTransform.iso2Screen(new Vector3(-18f, -18f, 0f));
        QuestConfig config = new QuestConfig
        {
            name = TagEnum.event_quest1,
            eventRewardType = QuestConfig.EventRewardType.Shipments,
            rewards = new List<DeltaConfig> { DeltaConfig.Get(TagEnum.house, 2), DeltaConfig.Get(TagEnum.house, 0) },
        };
        QuestMgr mgr = QuestMgr.instance;
        ((List<Quest>)GetField(mgr, "m_eventQuests")).Add(new Quest { config = config });
        ((List<FuzzedInt>)GetField(mgr, "m_eventQuestRewardsReceived")).Add(FuzzedInt.Create(ref QuestConfig.questCoefficients, 0));

        mgr.ClaimEventReward(1);
        for (int i = 0; i < 3; i++)
        {
            main.ProcessAddToSimulationQueueNow();
            EngineLoop.Step();
        }

        Assert.True(mgr.HasClaimedEvent(0));
        Assert.False(mgr.isClaimingEventReward);
        Assert.Equal(2, main.tagQuery.Get(TagEnum.house).Count);
        foreach (EntityController shipment in main.tagQuery.Get(TagEnum.house))
        {
            Assert.True(Util.BuildingPlacementAllowed(shipment));
        }
    }
}
