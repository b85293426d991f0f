using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

// Train the army.
public class ArmyTests : TownTest
{
    // A barracks that trains soldiers into its own camp (room for 20), soldiers costing 2 population
    // and 30 seconds each; the army's cap is the player's TROOPS.
    const string Troops = "<troops><troop name=\"soldier\" maxLevel=\"1\"><config level=\"1\" popValue=\"2\" buildTime=\"30\" buildCostType=\"FOOD\" buildCostAmount=\"10\" maxHealth=\"10\"/></troop></troops>" +
        "<unitsprites><unitsprite entityid=\"soldier\"><bundle_configs><bundle_config level=\"1\" bundle=\"soldier\"/></bundle_configs></unitsprite></unitsprites>";

    static readonly string Barracks = Entity("barracks", "building path_blocker troop_camp troop_factory", "3x3",
        "<buildingHelper><maxHealth value=\"100\"/></buildingHelper><troopFactoryHelper capStat=\"TROOPS\"><troopTypes><stat type=\"soldier\"/></troopTypes></troopFactoryHelper>" +
        "<troopContainerHelper/><troopCampHelper/><upgradeHelper><upgrade level=\"0\"/><upgrade level=\"1\"><nonPersistentItemDeltas>" +
        "<delta name=\"MAX_CONTAINED_TROOPS\" amount=\"20\"/></nonPersistentItemDeltas></upgrade></upgradeHelper>");

    static readonly string Soldier = Entity("soldier", "troop player_troop barracks_troop", "1x1", "<troopHelper/>").Replace("z=\"1\"/>", "z=\"1\" speed=\"1\"/>");

    EntityController Army(int cap)
    {
        Town(Barracks + Soldier, Troops);
        pm.AddNonPersistent(TagEnum.TROOPS, cap);
        return Place(TagEnum.barracks, 0, 0);
    }

    [Fact]
    public void QueuedTroopsTrainOneAfterAnotherIntoTheArmy()
    {
        EntityController barracks = Army(10);
        barracks.EnqueueTroopProduction(TagEnum.soldier);
        barracks.EnqueueTroopProduction(TagEnum.soldier);
        barracks.SimTick();
        Wait(20);
        barracks.SimTick();
        Assert.Equal(0, barracks.GetTroopCount());

        Wait(15);
        barracks.SimTick();
        main.ProcessAddToSimulationQueueNow();
        Assert.Equal(1, barracks.GetTroopCount());
        Assert.Equal(2, main.troopMgr.GetTotalTroopPopulation(TagEnum.TROOPS));
        Assert.Single(main.tagQuery.Get(TagEnum.player_troop));

        Wait(30);
        barracks.SimTick();
        Assert.Equal(2, barracks.GetTroopCount());
        Assert.Equal(0, barracks.GetTroopFactoryHelper().GetEnqueuedTroopPopulation());
    }

    // Training stops at the army's cap; what does not fit stays queued, and finishing it early with
    // gems is refused while there is no room.
    [Fact]
    public void TrainingStopsAtTheArmyCap()
    {
        EntityController barracks = Army(4);
        pm.SimAdd(TagEnum.GEMS, 1000);
        for (int i = 0; i < 3; i++)
        {
            barracks.EnqueueTroopProduction(TagEnum.soldier);
        }
        barracks.SimTick();
        Wait(200);
        for (int i = 0; i < 4; i++)
        {
            barracks.SimTick();
            main.ProcessAddToSimulationQueueNow();
        }

        Assert.Equal(2, barracks.GetTroopCount());
        Assert.True(main.troopMgr.IsAtTroopCapacity(TagEnum.TROOPS));
        Assert.Equal(2, barracks.GetTroopFactoryHelper().GetEnqueuedTroopPopulation());
        Assert.False(barracks.GetTroopFactoryHelper().CanBuyThrough());
    }

    // The soldier training-time tech shortens a soldier's training.
    [Fact]
    public void TheSoldierTrainingBonusShortensASoldiersTraining()
    {
        EntityController barracks = Army(10);
        pm.AddNonPersistent(TagEnum.TECH_SOLDIER_TRAINING_TIME_BONUS, 50);
        barracks.EnqueueTroopProduction(TagEnum.soldier);
        Assert.Equal(15.0, barracks.GetTroopFactoryHelper().QueueTime);
        barracks.SimTick();
        Wait(20);
        barracks.SimTick();
        main.ProcessAddToSimulationQueueNow();

        Assert.Equal(1, barracks.GetTroopCount());
    }

    // Finishing the queue with gems needs room in the army for every queued unit, not for one unit of
    // each kind queued.
    [Fact]
    public void FinishingTheQueueWithGemsNeedsRoomForEveryQueuedUnit()
    {
        EntityController barracks = Army(6);
        pm.SimAdd(TagEnum.GEMS, 1000);
        for (int i = 0; i < 3; i++)
        {
            barracks.EnqueueTroopProduction(TagEnum.soldier);
        }
        Assert.True(barracks.GetTroopFactoryHelper().CanBuyThrough());

        barracks.EnqueueTroopProduction(TagEnum.soldier);
        Assert.False(barracks.GetTroopFactoryHelper().CanBuyThrough());
    }

    // The train window's hint turns to "hit the limit" only when this factory's kind (ground here) is
    // full: units queued in an air factory count against the air capacity, not against the ground one.
    [Fact]
    public void TheTrainWindowsLimitHintCountsOnlyTheQueuesOfItsOwnKind()
    {
        string airfield = Entity("airfield", "building path_blocker troop_factory air_factory", "3x3",
            "<buildingHelper><maxHealth value=\"100\"/></buildingHelper><troopFactoryHelper capStat=\"AIR_TROOPS\"><troopTypes><stat type=\"soldier\"/></troopTypes></troopFactoryHelper>");
        Town(Barracks.Replace("troop_factory", "troop_factory ground_factory") + airfield + Soldier, Troops);
        pm.AddNonPersistent(TagEnum.TROOPS, 6);
        pm.AddNonPersistent(TagEnum.AIR_TROOPS, 6);
        EntityController barracks = Place(TagEnum.barracks, 0, 0);
        EntityController air = Place(TagEnum.airfield, 10, 0);
        for (int i = 0; i < 3; i++)
        {
            air.EnqueueTroopProduction(TagEnum.soldier);
        }

        GameObject go = new GameObject("TrainTroopsWin");
        go.SetActive(false);
        TrainTroopsWinController win = go.AddComponent<TrainTroopsWinController>();
        win.messageTitle = new GameObject("title").AddComponent<UILabel>();
        win.messageBody = new GameObject("body").AddComponent<UILabel>();
        win.messageSprite = new GameObject("sprite").AddComponent<UISprite>();
        string hint = main.miscMessagesMgr.GetWithLoc("global_hint");
        string limit = main.miscMessagesMgr.GetWithLoc("traintroop_hit_limit_title");
        Assert.NotEqual(hint, limit);

        win.SetTroopFactory(barracks);
        win.UpdateMessageWin();
        Assert.Equal(hint, win.messageTitle.text);

        win.SetTroopFactory(air);
        win.UpdateMessageWin();
        Assert.Equal(limit, win.messageTitle.text);
    }

    // Tapping a troop still locked behind research names the research building (the spell factory,
    // as the slot's own label does), not the barracks the troop trains in.
    [Fact]
    public void TappingATroopLockedBehindResearchNamesTheResearchBuilding()
    {
        string academy = Entity("academy", "building path_blocker spell_factory", "3x3",
            "<buildingHelper><maxHealth value=\"100\"/></buildingHelper>").Replace("<entity id=\"academy\">", "<entity id=\"academy\" displayNameID=\"902\">");
        Town(Barracks.Replace("<entity id=\"barracks\">", "<entity id=\"barracks\" displayNameID=\"903\">") + academy + Soldier,
            Troops + "<miscMessages><message id=\"traintroop_research_building\" textID=\"901\"/></miscMessages>");
        Dictionary<int, string> locs = (Dictionary<int, string>)GetField(LocMgr.instance, "m_locs");
        locs[901] = "Needs {1}";
        locs[902] = "Academy";
        locs[903] = "Barracks";
        pm.AddNonPersistent(TagEnum.TROOPS, 10);
        EntityController barracks = Place(TagEnum.barracks, 0, 0);
        Place(TagEnum.academy, 10, 0);
        pm.AddNonPersistent(TagEnum.soldier_unlocked, -pm.GetTotalStat(TagEnum.soldier_unlocked));
        Assert.False(pm.IsTroopUnlocked(TagEnum.soldier));

        TrainTroopSlotController slot = new GameObject("slot").AddComponent<TrainTroopSlotController>();
        SetField(slot, "m_valid", true);
        SetField(slot, "m_type", TagEnum.soldier);
        SetField(slot, "m_name", "soldier");
        SetField(slot, "m_troopFactory", barracks);
        slot.TryToBuyTroop();

        Assert.Contains("Needs Academy", GlobalMessages());
    }

    // A training blessing saved and loaded again on a device whose language writes a decimal comma
    // (German) still runs out when its minute is over: its start time is read back in the format it
    // was saved in, and the next soldier trains in the full 30 seconds again.
    [Fact]
    public void ABlessingLoadedOnACommaDecimalDeviceRunsOut()
    {
        string blessing = Entity("boost_unit_training_time", "boost", "1x1",
            "<boostHelper duration=\"1\"><effect type=\"boost_unit_training_time\" amount=\"50\"/></boostHelper>");
        Town(Barracks + Soldier + blessing, Troops);
        pm.AddNonPersistent(TagEnum.TROOPS, 10);
        EntityController barracks = Place(TagEnum.barracks, 0, 0);
        barracks.ScaleTrainingTime();
        object saved = JsonFx.Json.JsonReader.Deserialize(JsonFx.Json.JsonWriter.Serialize(barracks.GetTroopFactoryHelper().GetSaveObject()));
        EntityController loaded = Place(TagEnum.barracks, 10, 0);
        InCulture("de-DE", () => loaded.GetTroopFactoryHelper().LoadObject(saved));

        Wait(120);
        loaded.SimTick();
        loaded.EnqueueTroopProduction(TagEnum.soldier);
        Assert.Equal(30.0, loaded.GetTroopFactoryHelper().QueueTime);
    }

    // With the castle's window open, the train window's next and back arrows skip the barracks that
    // are upgrading; when every one is, a press leaves the window where it is instead of searching on.
    [Fact]
    public void TheTrainWindowsArrowsStayPutWhenEveryFactoryIsUpgrading()
    {
        Town(Barracks.Replace("</upgradeHelper>", Level(2, 5, 0, "") + "</upgradeHelper>") +
            Entity("castle", "building path_blocker castle", "3x3", "<buildingHelper><maxHealth value=\"100\"/></buildingHelper>") + Soldier, Troops);
        pm.AddNonPersistent(TagEnum.LEVEL_BARRACKS, 2);
        EntityController castle = Place(TagEnum.castle, 10, 10);
        for (int i = 0; i < 2; i++)
        {
            Place(TagEnum.barracks, i * 5, 0).StartUpgrade();
        }
        Assert.True(main.tagQuery.Get(TagEnum.barracks).TrueForAll(b => b.IsUpgrading()));
        TrainNavWinController nav = ScreenPrefab<TrainNavWinController>("TrainNavWin").GetComponent<TrainNavWinController>();
        nav.transform.parent = new GameObject("UIRoot").AddComponent<UIRoot>().transform;
        nav.navgrid.AddComponent<UIGrid>();
        foreach (string part in new[] { "selectedsprite", "progresssprite", "fullsprite" })
        {
            new GameObject(part).transform.parent = nav.navslot.transform;
        }
        nav.Init();
        nav.Show(castle);

        Thread press = new Thread(() =>
        {
            UICamera.Notify(nav.nextButton, "OnClick", null);
            UICamera.Notify(nav.backButton, "OnClick", null);
        }) { IsBackground = true };
        press.Start();

        Assert.True(press.Join(5000));
    }

    // A troop's stage read before a save loads is the saved stage after the load.
    [Fact]
    public void ATroopsStageFollowsTheLoadedSave()
    {
        Town(Barracks + Soldier, Troops.Replace("maxLevel=\"1\"", "maxLevel=\"3\" maxStage=\"3\""));
        EquipmentSystem.EquipmentManger.CreateInstance();
        pm.GetTroopStage(TagEnum.soldier);

        pm.LoadData(new Dictionary<string, object> { { "stats", new Dictionary<string, object> { { "soldier_level", 2 } } }, { "attribs", new Dictionary<string, object>() }, { "id", 5 }, { "name", "Ann" } });

        Assert.Equal(2, pm.GetTroopStage(TagEnum.soldier));
    }

    // A troop's stage read before its level goes up is the new level's stage after the upgrade.
    [Fact]
    public void ATroopsStageFollowsItsUpgrade()
    {
        Town(Barracks + Soldier, Troops.Replace("maxLevel=\"1\"", "maxLevel=\"3\" maxStage=\"3\""));
        Assert.Equal(1, pm.GetTroopLevel(TagEnum.soldier));
        Assert.Equal(1, pm.GetTroopStage(TagEnum.soldier));

        pm.UpgradeTroopLevel(TagEnum.soldier);

        Assert.Equal(2, pm.GetTroopStage(TagEnum.soldier));
    }
}
