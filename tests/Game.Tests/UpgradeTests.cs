using System;
using UnityEngine;
using Xunit;

// Upgrade a building, age up.
public class UpgradeTests : TownTest
{
    void Library()
    {
        Town(GoldStorage +
            Entity("library", "building path_blocker", "2x2", "<upgradeHelper>" + Level(0, 0, 0, "") +
                Level(1, 1, 0, "GOLD 100") + Level(2, 2, 0, "GOLD 300") + Level(3, 4, 0, "GOLD 500") + "</upgradeHelper>"),
            "<globalVars><var attrib=\"FREE_CANCEL_BUFFER\" value=\"10\"/></globalVars>");
        pm.AddNonPersistent(TagEnum.LEVEL_LIBRARY, 3);
        Gold(400);
    }

    [Fact]
    public void UpgradeSpendsTheCostFromStorageTakesItsTimeAndLevelsUp()
    {
        Library();
        EntityController library = Place(TagEnum.library, 1, 1, 1);
        Assert.Equal(400, pm.GetTotalStat(TagEnum.GOLD));
        Assert.True(library.CanUpgrade());

        library.StartUpgrade();
        library.SimTick();

        Assert.Equal(100, pm.GetTotalStat(TagEnum.GOLD));
        Assert.True(library.IsUpgrading());
        Wait(100);
        library.SimTick();
        Assert.Equal(1, library.GetLevel());
        Wait(30);
        library.SimTick();
        library.SimTick();
        Assert.Equal(2, library.GetLevel());
        Assert.False(library.IsUpgrading());
        Assert.False(library.CanUpgrade());
    }

    // Cancelling refunds the whole cost inside the free-cancel buffer and half after it; a building
    // still under construction is taken off the map.
    [Fact]
    public void CancelRefundsAllInsideTheFreeBufferHalfAfterAndRemovesAnUnbuiltBuilding()
    {
        Library();
        EntityController library = Place(TagEnum.library, 1, 1, 1);

        library.StartUpgrade();
        library.CancelUpgrade();
        Assert.Equal(400, pm.GetTotalStat(TagEnum.GOLD));
        Assert.False(library.IsUpgrading());

        library.StartUpgrade();
        Wait(30);
        library.CancelUpgrade();
        Assert.Equal(250, pm.GetTotalStat(TagEnum.GOLD));
        Assert.Equal(1, library.GetLevel());

        EntityController site = Place(TagEnum.library, 6, 6, 0);
        site.StartUpgrade();
        Assert.Equal(150, pm.GetTotalStat(TagEnum.GOLD));
        site.CancelUpgrade();
        Assert.Equal(250, pm.GetTotalStat(TagEnum.GOLD));
        Assert.DoesNotContain(site, main.tagQuery.Get(TagEnum.building));
    }

    void TownHall(int level, string entities = "", string sections = "")
    {
        Town(Entity("town_hall", "building path_blocker town_hall", "4x4", "<upgradeHelper>" + Level(0, 0, 0, "") +
                Level(1, 0, 0, "") + Level(2, 1, 0, "GEMS 10") + Level(3, 1, 0, "GEMS 10") + Level(4, 1, 0, "GEMS 10") + "</upgradeHelper>") + entities,
            "<nations><nation id=\"ROME\"/></nations>" + sections);
        pm.AddNonPersistent(TagEnum.LEVEL_TOWN_HALL, 4);
        pm.attribs.attribs["AGE"] = pm.attribs.attribs["STARTED_AGE"] = level.ToString();
        pm.SimAdd(TagEnum.GEMS, 100);
    }

    // From age 2 on the town hall's timer only makes it age-ready; the player then ages up.
    [Fact]
    public void TownHallBecomesAgeReadyThenAgesUp()
    {
        TownHall(3);
        EntityController hall = Place(TagEnum.town_hall, 0, 0, 3);

        hall.StartUpgrade();
        Wait(70);
        hall.SimTick();
        hall.SimTick();
        Assert.Equal(3, hall.GetLevel());
        Assert.True(hall.CanHarvest());

        hall.CompleteResearch(false);
        hall.SimTick();
        Assert.Equal(4, hall.GetLevel());
        Assert.Equal(4, pm.GetAge());
        Assert.False(hall.CanHarvest());
        RunUntil(() => host.Paths.Exists(p => p.Contains("clientTool/upgradeAge")));
        Assert.Contains(host.Paths, p => p.StartsWith("/callalio/v1/clientTool/upgradeAge?uid=7&age=4"));
    }

    // The nation is picked during the town hall's upgrade from its third level (NationSelecterHelper:
    // GetAge() == 3 while upgrading); cancelling that upgrade undoes the pick, cancelling a later
    // one keeps the player's nation.
    [Theory]
    [InlineData(3, TagEnum.DEFAULT)]
    [InlineData(4, TagEnum.ROME)]
    public void CancellingTheUpgradeIntoAgeThreeUndoesTheNationPick(int age, TagEnum nationAfter)
    {
        TownHall(age);
        EntityController hall = Place(TagEnum.town_hall, 0, 0, age);
        hall.StartUpgrade();
        pm.SetNation(TagEnum.ROME);

        hall.CancelUpgrade();

        Assert.Equal(nationAfter, pm.GetNation());
    }

    // A building whose price rises with each one owned gets back, when its construction is
    // cancelled, the price it was bought at, not the next one's.
    [Fact]
    public void CancellingANewBuildingWithRisingPricesRefundsWhatItCost()
    {
        Town(GoldStorage +
            Entity("library", "building path_blocker moveable", "3x3", "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 1, 0, "GOLD 100") + "</upgradeHelper>"),
            "<market><marketItem name=\"library\" buildingPreReq=\"TAG_NONE\"><rampingCosts><cost costType=\"GOLD\" costAmount=\"100\"/>" +
            "<cost costType=\"GOLD\" costAmount=\"300\"/></rampingCosts></marketItem></market><globalVars><var attrib=\"FREE_CANCEL_BUFFER\" value=\"10\"/></globalVars>");
        pm.AddNonPersistent(TagEnum.LEVEL_LIBRARY, 2);
        Gold(400);
        ItemPurchaser purchaser = new ItemPurchaser();
        purchaser.StartPurchase(TagEnum.library, true);
        Assert.Null(purchaser.CompletePurchase());
        main.ProcessAddToSimulationQueueNow();
        EntityController library = Assert.Single(main.tagQuery.GetByEntityId(TagEnum.library));
        Assert.Equal(300, pm.GetTotalStat(TagEnum.GOLD));

        library.CancelUpgrade();

        Assert.Equal(400, pm.GetTotalStat(TagEnum.GOLD));
    }

    // Cancelling the upgrade into age three also takes the nation's bonus troop, one of which is
    // out in the town, out of the barracks.
    [Fact]
    public void CancellingTheUpgradeIntoAgeThreeTakesTheBonusTroopOutOfTheBarracks()
    {
        TownHall(3, Entity("barracks", "building path_blocker barracks", "3x3", "<troopContainerHelper/>") + Entity("cavalry", "troop bonus_troop", "1x1", ""),
            "<troops><troop name=\"cavalry\"><config level=\"1\"/></troop></troops>");
        EntityController hall = Place(TagEnum.town_hall, 0, 0, 3);
        EntityController barracks = Place(TagEnum.barracks, 10, 10);
        barracks.AddTroop(TagEnum.cavalry);
        Place(TagEnum.cavalry, 20, 20);
        hall.StartUpgrade();

        hall.CancelUpgrade();

        Assert.Equal(0, barracks.GetTroopCount(TagEnum.cavalry));
    }

    // While the citizens work on a wonder's stage, its progress bar fills and counts down the
    // stage's work time.
    [Fact]
    public void AWonderStageUnderWorkFillsItsProgressBar()
    {
        Town(GoldStorage + Entity("wonder_colosseum", "building path_blocker wonder", "3x3",
            "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + "</upgradeHelper>" +
            "<wonderHelper contributionType=\"GOLD\" contributionAmount=\"500\" stages=\"5\" workTime=\"60\" totalXp=\"0\" numCitizens=\"0\"><bonuses/></wonderHelper>"));
        Gold(400);
        EntityController wonder = Place(TagEnum.wonder_colosseum, 1, 1, 0);
        wonder.ContributeResources();
        wonder.SimTick();
        Assert.Equal(300, pm.GetTotalStat(TagEnum.GOLD));

        Wait(30);
        wonder.RenderTick();

        Transform bar = wonder.GetOverlayComponent().progressBar.transform;
        Assert.InRange(bar.FindChild("Foreground").GetComponent<UISprite>().fillAmount, 0.45f, 0.55f);
        Assert.Equal(UIMarkup.GetTimeString(30), bar.FindChild("Label").GetComponent<UILabel>().text);
    }

    // Replacing a built wonder with another starts the timed swap on a wonder that keeps the old
    // one's level.
    [Fact]
    public void AReplacedWonderKeepsItsLevel()
    {
        string wonderHelper = "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + Level(2, 0, 0, "") + Level(3, 0, 0, "") + "</upgradeHelper>" +
            "<wonderHelper contributionType=\"GOLD\" contributionAmount=\"500\" stages=\"5\" workTime=\"60\" totalXp=\"0\" numCitizens=\"0\"><bonuses/></wonderHelper>";
        Town(GoldStorage + Entity("wonder_colosseum", "building path_blocker wonder", "3x3", wonderHelper) +
            Entity("wonder_pyramid", "building path_blocker wonder", "3x3", wonderHelper));
        EntityController colosseum = Place(TagEnum.wonder_colosseum, 1, 1, 3);
        // Built: the wonder helper's finished state.
        ((StateMachine2)GetField(GetField(colosseum, "m_wonder"), "m_stateMachine")).nextState = (int)GetField(typeof(WonderHelper), "STATE_FINISHED2");

        colosseum.ReplaceWonder(TagEnum.wonder_pyramid);
        main.ProcessAddToSimulationQueueNow();

        Assert.Equal(3, Assert.Single(main.tagQuery.Get(TagEnum.wonder_pyramid)).GetLevel());
    }

    // A tower's ATTACK_SPEED is in tenths of a second between shots: 15 is 1.5 s, so damage 30 is 20
    // per second, and the next level's extra 30 damage adds 20 more.
    [Fact]
    public void TowerDpsReadsTheAttackSpeedInTenthsOfASecond()
    {
        Town(Entity("cannon", "building path_blocker defender", "2x2", "<cannonHelper/><upgradeHelper>" + Level(0, 0, 0, "") +
            Level(1, 0, 0, "", "<nonPersistentItemDeltas>" + Deltas("DAMAGE 30 ATTACK_SPEED 15") + "</nonPersistentItemDeltas>") +
            Level(2, 0, 0, "", "<nonPersistentItemDeltas>" + Deltas("DAMAGE 30") + "</nonPersistentItemDeltas>") + "</upgradeHelper>"));
        EntityController cannon = Place(TagEnum.cannon, 1, 1, 1);

        System.Collections.Generic.List<InfoBarData> info = new System.Collections.Generic.List<InfoBarData>();
        cannon.FillInfoBarDataList(info);
        Assert.Equal(20f, info.Find(bar => bar.spriteId == "icon_action_dps").current);
        info.Clear();
        cannon.FillNextLevelDataList(info);
        Assert.Equal("20", info.Find(bar => bar.spriteId == "icon_action_dps").changedAmount);
    }

    // With a sale on wall upgrades running, a row of walls upgraded together shows and checks the
    // price it is charged: each wall's sale price, summed once (the sale is not taken off twice).
    [Fact]
    public void AnExpandedSelectionCostsWhatItsUpgradeCharges()
    {
        Town(GoldStorage + Entity("wall", "building path_blocker", "1x1", "<buildingHelper><maxHealth value=\"10\"/></buildingHelper><expandSelectionHelper/>" +
                "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + Level(2, 1, 0, "GOLD 100") + "</upgradeHelper>"),
            "<conf_activity><acitivity id=\"50\" state=\"1\"/></conf_activity>" +
            "<bufferhelpconfigs><buffer entityId=\"wall\" type=\"resource\" percent=\"50\" activityId=\"50\"/></bufferhelpconfigs>");
        Gold(400);
        EntityController wall = Place(TagEnum.wall, 5, 5);
        EntityController next = Place(TagEnum.wall, 6, 5);
        Assert.Equal(50, next.GetUpgradeAmount());

        wall.DoDoubleTapAction();
        Assert.True(wall.IsSelectionExpanded());
        Assert.Equal(100, wall.GetUpgradeSelectionAmount());

        wall.Upgrade_ExpandedSelection();
        Assert.Equal(300, pm.GetTotalStat(TagEnum.GOLD));
    }
}
