using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Collect resources and clear the map.
public class CollectTests : TownTest
{
    static string Granary(int capacity)
    {
        return Entity("granary", "building path_blocker storage food_store", "2x2",
            "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "", "<nonPersistentItemDeltas>" + Deltas("MAX_FOOD " + capacity) + "</nonPersistentItemDeltas>") + "</upgradeHelper>" +
            "<resourceContainerHelper><list><stat type=\"FOOD\"/></list></resourceContainerHelper>");
    }

    // A fruit tree saved while the phone ran in German (decimal comma) still has its gather start
    // when the town loads in English.
    [Fact]
    public void AGatherStartSavedInOneLanguageLoadsInAnother()
    {
        Town(Entity("fruit_tree", "selectable fruit_tree", "1x1",
            "<gatherableHelper><gatherable age=\"1\" numCitizens=\"1\" resourceKey=\"FOOD\" gatherTime=\"60\" regenTime=\"600\" amount=\"10\"/></gatherableHelper>"));
        GatherableHelper tree = (GatherableHelper)GetField(Place(TagEnum.fruit_tree, 0, 0), "m_gatherable");
        SetField(tree, "m_startTime", 1000.5);
        object saved = null;
        InCulture("de-DE", () => saved = tree.GetSaveObject());
        InCulture("en-US", () => tree.LoadObject(saved));

        Assert.Equal(1000.5, (double)GetField(tree, "m_startTime"));
    }

    // A farm making 3600 food an hour (one a second) and holding up to 300.
    const string Farm = "<buildingHelper><maxHealth value=\"100\"/></buildingHelper><harvestHelper resource=\"FOOD\" maxResource=\"MAX_FOOD\" resourceRate=\"FOOD_RATE\"/>" +
        "<upgradeHelper><upgrade level=\"0\"/><upgrade level=\"1\"><nonPersistentItemDeltas><delta name=\"MAX_FOOD\" amount=\"300\"/><delta name=\"MAX_FOOD_RATE\" amount=\"3600\"/></nonPersistentItemDeltas></upgrade></upgradeHelper>";

    void Farmland(int granary, string sections = "")
    {
        Town(Granary(granary) + Entity("food_mine", "building path_blocker selectable", "2x2", Farm),
            sections + "<globalVars><var attrib=\"harvest_icon_storage_threshold\" value=\"0.25\"/><var attrib=\"harvest_icon_time_threshold\" value=\"10\"/></globalVars>");
        Place(TagEnum.granary, -10, -10);
    }

    // Tapping a farm with enough food ready collects it into storage instead of selecting it.
    [Fact]
    public void TappingARipeFarmCollectsItsFoodIntoStorage()
    {
        Farmland(500);
        EntityController farm = Place(TagEnum.food_mine, 0.5f, 0.5f);
        Wait(50);
        Assert.False(farm.ShouldHarvestOnTap());
        Wait(50);
        Assert.InRange(farm.GetFoodAvailableInGenerator(), 100, 102);
        Assert.True(farm.ShouldHarvestOnTap());

        main.GameInput.OnHomeObjectTap(farm);

        Assert.InRange(pm.GetTotalStat(TagEnum.FOOD), 100, 102);
        Assert.Equal(0, farm.GetFoodAvailableInGenerator());
        Assert.Null(main.GameInput.SelectedObject);
    }

    // What storage cannot hold stays on the farm; the farm stops at its own capacity.
    [Fact]
    public void HarvestKeepsWhatStorageCannotHoldAndStopsAtCapacity()
    {
        Farmland(60);
        EntityController farm = Place(TagEnum.food_mine, 0.5f, 0.5f);
        Wait(1000);
        Assert.Equal(300, farm.GetFoodAvailableInGenerator());

        farm.DoHarvest();

        Assert.Equal(60, pm.GetTotalStat(TagEnum.FOOD));
        Assert.Equal(240, farm.GetFoodAvailableInGenerator());
        Assert.False(farm.CanHarvest());
    }

    // A farm's trade good drop, read from the drop table inside the collectibles section, comes
    // with the harvest.
    [Fact]
    public void HarvestGivesTheFarmsTradeGoodDrop()
    {
        Farmland(500, "<collectibles><collectible id=\"collectible_type2\" capacity=\"5\"/><tradeGoodDropTable>" +
            "<config sourceKey=\"food_mine\" tradeGoodKey=\"collectible_type2\"><age key=\"1\" luckyMarbles=\"1\" totalMarbles=\"1\" minAmount=\"2\" maxAmount=\"2\"/></config>" +
            "</tradeGoodDropTable></collectibles>");
        EntityController farm = Place(TagEnum.food_mine, 0.5f, 0.5f);
        // Another good's flight into the bag is playing, so this one waits in the queue.
        SetField(WinMgr.GetInstance(), "m_tradeGoodMessagePlaying", true);
        Wait(100);

        farm.DoHarvest();

        Assert.Equal(2, TradeGoodsManager.Instance.GetTradeGoodCountByTag(TagEnum.collectible_type2));
    }

    // Clearing debris from its action icon: pays the cost, takes the clear time, then gives its XP
    // and crown reward and leaves the map.
    [Fact]
    public void ClearingDebrisPaysWaitsAndRewards()
    {
        Town(GoldStorage +
            Entity("debris_2x2", "debris path_blocker selectable", "2x2", "<debrisHelper costType=\"GOLD\" costAmount=\"50\" clearTime=\"30\" xpReward=\"5\">" +
                "<crownRewardWeights><weight value=\"2\"/></crownRewardWeights></debrisHelper>"));
        Gold(400);
        EntityController debris = Place(TagEnum.debris_2x2, 4.5f, 4.5f);

        debris.GetActionIconDataList().Find(a => a.id == "action_clear").action();
        debris.SimTick();
        Assert.Equal(350, pm.GetTotalStat(TagEnum.GOLD));
        Wait(20);
        debris.SimTick();
        Assert.Contains(debris, main.tagQuery.Get(TagEnum.debris));
        Wait(15);
        debris.SimTick();

        Assert.Equal(5, pm.GetTotalStat(TagEnum.XP));
        Assert.Equal(2, pm.GetTotalStat(TagEnum.GEMS));
        Assert.Empty(main.tagQuery.Get(TagEnum.debris));
    }

    // The debris spawner leaves the map as it is once each kind of debris is at its own maximum,
    // though the map could hold more.
    [Fact]
    public void DebrisSpawnerAddsNoneWhenEachKindIsAtItsMaximum()
    {
        Town(Entity("debris_2x2", "debris path_blocker selectable", "2x2", "<debrisHelper costType=\"GOLD\" costAmount=\"50\" clearTime=\"30\" xpReward=\"5\">" +
                "<crownRewardWeights><weight value=\"2\"/></crownRewardWeights></debrisHelper>") +
            Entity("town_hall", "building path_blocker", "4x4", "<debrisSpawnerHelper><debris tag=\"debris_2x2\" weight=\"1\" max=\"1\"/>" +
                "<respawnRates><rate age=\"1\" time=\"60\"/></respawnRates><maxDebrisOnMap><debris age=\"1\" max=\"5\"/></maxDebrisOnMap></debrisSpawnerHelper>"));
        pm.attribs.attribs["AGE"] = "1";
        EntityController debris = Place(TagEnum.debris_2x2, 4.5f, 4.5f);
        EntityController hall = Place(TagEnum.town_hall, -6f, -6f);

        hall.SimTick();

        Assert.Same(debris, Assert.Single(main.tagQuery.Get(TagEnum.debris)));
    }

    // The vault keeps a deposit until its withdrawal time has passed, then
    // gives it back with the interest tech's share.
    [Fact]
    public void VaultReturnsTheDepositWithInterestAfterItsWait()
    {
        Town(GoldStorage +
            Entity("vault", "building path_blocker", "2x2", "<vaultHelper/><upgradeHelper><upgrade level=\"0\"/><upgrade level=\"1\"><nonPersistentItemDeltas>" +
                Deltas("vault_capacity 150 vault_withdrawal_time 60") + "</nonPersistentItemDeltas></upgrade></upgradeHelper>"));
        Gold(400);
        pm.AddNonPersistent(TagEnum.TECH_VAULT_INTEREST, 10);
        EntityController vault = Place(TagEnum.vault, 0.5f, 0.5f);

        vault.Deposit(TagEnum.GOLD, 100);
        Assert.Equal(300, pm.GetTotalStat(TagEnum.GOLD));
        Wait(30);
        Assert.False(vault.CanHarvest());
        Wait(40);
        Assert.True(vault.CanHarvest());

        vault.Withdraw();
        Assert.Equal(410, pm.GetTotalStat(TagEnum.GOLD));
        Assert.False(vault.CanHarvest());
    }
    // The animal spawner fills an empty map up to its maximum, and after that adds one animal for
    // each respawn interval that has passed.
    [Fact]
    public void AnimalSpawnerAddsOneAnimalPerIntervalUpToTheMapMaximum()
    {
        Town(Entity("deer", "huntable", "1x1", "<huntableHelper><huntable age=\"1\" numCitizens=\"1\" amount=\"10\" health=\"10\"/></huntableHelper>") +
            Entity("huntable_spawner", "huntableSpawner", "1x1", "<huntableSpawnerHelper><huntable tag=\"deer\" weight=\"1\" max=\"10\" bonusWeight=\"1\"/>" +
                "<respawnRates><rate age=\"1\" time=\"60\"/></respawnRates><maxAnimalsOnMap><animals age=\"1\" max=\"3\"/></maxAnimalsOnMap>" +
                "<maxStagsOnMap><stags age=\"1\" max=\"0\"/></maxStagsOnMap><stagRespawnRate min=\"1\" max=\"2\"/></huntableSpawnerHelper>"));
        EntityController spawner = Place(TagEnum.huntable_spawner, 10, 10);

        spawner.SimTick();
        main.ProcessAddToSimulationQueueNow();
        Assert.Equal(3, main.tagQuery.Get(TagEnum.huntable).Count);

        main.RemoveFromSimulation(main.tagQuery.Get(TagEnum.huntable)[0]);
        main.ProcessAddToSimulationQueueNow();
        Wait(90);
        spawner.SimTick();
        main.ProcessAddToSimulationQueueNow();
        Assert.Equal(3, main.tagQuery.Get(TagEnum.huntable).Count);
    }

    // Summoning animals costs what the summon's configuration names (100 food here) and no crowns.
    [Fact]
    public void SummoningAnimalsPaysTheConfiguredResource()
    {
        Town(Granary(500) + Entity("deer", "huntable", "1x1", "<huntableHelper><huntable age=\"1\" numCitizens=\"1\" amount=\"10\" health=\"10\"/></huntableHelper>") +
            Entity("library", "building path_blocker", "3x3", "<summonHelper/>") + Entity("shipment", "shipment", "1x1", ""),
            "<summonAnimals><age key=\"1\" coolTime=\"60\" minAmount=\"1\" maxAmount=\"1\" costGem=\"100\" numCitizens=\"0\" costType=\"FOOD\" summonShipMent=\"shipment\">" +
            "<callweight tag=\"deer\" weight=\"1\"/></age></summonAnimals>");
        Place(TagEnum.granary, -10, -10);
        pm.SimAdd(TagEnum.FOOD, 300);
        pm.SimAdd(TagEnum.GEMS, 500);
        // Loaded, as the login leaves it, so the summon can save the player.
        SetField(pm, "m_loadComplete", true);
        EquipmentSystem.EquipmentManger.CreateInstance();
        // The placement's confirm and cancel buttons, as their prefab holds them.
        PlacementConfirmationController buttons = WinMgr.GetInstance().uiPrefabs.confirmationPlacement.AddComponent<PlacementConfirmationController>();
        SetField(buttons, "m_confirmationButton", new GameObject("ok"));
        SetField(buttons, "m_cancelButton", new GameObject("cancel"));
        EntityController altar = Place(TagEnum.library, 10, 10);
        List<ActionIconData> actions = new List<ActionIconData>();
        altar.FillActionIconDataList(actions);

        actions.Find(a => a.id == "action_summon").action();
        ItemPurchaser purchaser = (ItemPurchaser)GetField(GetField(altar, "m_summon"), "m_itemPurchaser");
        ((ConfirmationOverlay)GetField(purchaser, "m_confirmationOverlay")).GetConfirmationAction()();
        main.ProcessAddToSimulationQueueNow();

        Assert.Equal(200, pm.GetTotalStat(TagEnum.FOOD));
        Assert.Equal(500, pm.GetTotalStat(TagEnum.GEMS));
    }

    // The "farm nearly full" reminder fires when the farm reaches three quarters of its capacity:
    // 100 of 300 food made at one a second leaves 125 seconds to 225.
    [Fact]
    public void FarmReminderFiresWhenThreeQuartersFull()
    {
        Farmland(500);
        pm.SimAdd(TagEnum.STAT_FTUE_INITIAL_FINISHED, 1);
        EntityController farm = Place(TagEnum.food_mine, 0.5f, 0.5f);
        Wait(100);

        LocalNotification reminder = farm.GetFarmCapNotification();

        Assert.InRange((reminder.fireDate - DateTime.Now).TotalSeconds, 120, 130);
    }

    // The harvest's earn event splits what was credited into base, tech and boost shares, base
    // first: with 300 ready, no bonus and room for 60, it reports 60 of base and nothing else.
    [Fact]
    public void HarvestReportsOnlyWhatWasCredited()
    {
        Farmland(60);
        Main.gameConfig.analyticsFilterConfigs.RemoveAll(f => f.eventType == "om_econ_earn");
        AnalyticsCatcher catcher = new AnalyticsCatcher();
        foreach (FieldInfo field in typeof(ServerNXMREST).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            field.SetValue(catcher, field.GetValue(main.GetServer()));
        }
        SetField(main, "m_server", catcher);
        EntityController farm = Place(TagEnum.food_mine, 0.5f, 0.5f);
        Wait(1000);

        farm.DoHarvest();

        string earn = Assert.Single(catcher.Urls, u => u.Contains("om_econ_earn"));
        Assert.Contains("free_amount=60&", earn);
        Assert.Contains("base_amount=60&", earn);
        Assert.Contains("tech_amount=0&", earn);
    }

    class AnalyticsCatcher : ServerNXMREST
    {
        public readonly List<string> Urls = new List<string>();

        public override void SendAnalyticsRequest(string analyticsCallUrl, Action<string> onSuccess, Action<string> onFailure)
        {
            Urls.Add(analyticsCallUrl);
        }
    }

    // An event building tops the player's spells up to its amount, and its bubble tells how many it
    // gave: with 1 of 3 held, tapping it gives 2 and says so.
    [Fact]
    public void EventSpellBuildingTopsSpellsUpAndTellsHowManyItGave()
    {
        Town(Entity("event_french_consulate", "building path_blocker", "2x2",
                "<eventSpellFactoryHelper spell=\"event_summon_voltigeur_army_level\" amount=\"3\" time=\"60\"/>"),
            "<spells><spell name=\"event_summon_voltigeur_army_level_2\"/></spells>" +
            "<miscMessages><message id=\"wonder_received_bonus\" textID=\"7\"/></miscMessages>");
        ((Dictionary<int, string>)GetField(LocMgr.instance, "m_locs"))[7] = "+{0} {1}";
        pm.attribs.attribs["AGE"] = "6";
        EntityController consulate = Place(TagEnum.event_french_consulate, 1, 1);
        SpellMgr.instance.AddToSpellInventory(TagEnum.event_summon_voltigeur_army_level_2);

        consulate.DoHarvest();

        Assert.Equal(3, SpellMgr.instance.GetSpellCount(TagEnum.event_summon_voltigeur_army_level_2));
        Assert.StartsWith("+2 ", (string)GetField(consulate, "m_bubbleTextMessage"));
    }

    // A diamond mine shares its loot out among all of its goods, at least one each, also when the
    // loot leaves only one over to share: 5 over 4 goods gives 1, 1, 1 and 2.
    [Fact]
    public void ADiamondMineGivesEachOfItsGoodsAShare()
    {
        string goods = string.Empty;
        for (int i = 1; i <= 4; i++)
        {
            goods += "<collectible id=\"collectible_type" + i + "\" capacity=\"10\"/>";
        }
        Town(Entity("tech_diamond_mine", "building path_blocker", "2x2", ""),
            "<collectibles>" + goods + "<tradeGoodDropTable><config sourceKey=\"tech_diamond_mine\" " +
            "tradeGoodKey=\"collectible_type1,collectible_type2,collectible_type3,collectible_type4\"><age key=\"1\" maxAmount=\"5\"/></config>" +
            "</tradeGoodDropTable></collectibles>");
        pm.attribs.attribs["AGE"] = "1";
        EntityController mine = Place(TagEnum.tech_diamond_mine, 1, 1);
        // The HUD's trade good animation is playing, so the goods' animations queue behind it.
        SetField(WinMgr.GetInstance(), "m_tradeGoodMessagePlaying", true);

        Collectible.CollectibleRoll(mine);

        List<int> counts = new List<int>();
        foreach (TagEnum good in new[] { TagEnum.collectible_type1, TagEnum.collectible_type2, TagEnum.collectible_type3, TagEnum.collectible_type4 })
        {
            counts.Add(TradeGoodsManager.Instance.GetTradeGoodCountByTag(good));
        }
        counts.Sort();
        Assert.Equal(new List<int> { 1, 1, 1, 2 }, counts);
    }

    // A goody spawner that finds no room on the map makes no goody, and makes one once room is
    // there.
    [Fact]
    public void GoodySpawnerMakesAGoodyOnlyWhenItFindsRoom()
    {
        Town(Entity("goody_hut", "spawn_goody", "1x1", "") + Entity("town_hall", "building path_blocker", "4x4",
            "<goodySpawnerHelper><age age=\"1\" respawnTime=\"60\" totalMax=\"5\"><goody key=\"goody_hut\" weight=\"1\" max=\"5\"/></age></goodySpawnerHelper>"));
        pm.attribs.attribs["AGE"] = "1";
        pm.AddNonPersistent(TagEnum.oil_storage, 1);
        EntityController hall = Place(TagEnum.town_hall, -6f, -6f);
        for (int x = 0; x < 60; x++)
        {
            for (int y = 0; y < 60; y++)
            {
                main.m_world.SetCode(x, y, World.GridCode.Unplayable, true);
            }
        }
        int made = GameObjectFactory.createNewEntityCount;

        hall.SimTick();
        hall.SimTick();
        main.m_world.SetCode(30, 30, World.GridCode.Unplayable, false);
        hall.SimTick();

        Assert.Equal(made + 1, GameObjectFactory.createNewEntityCount);
    }

    // A goody spawner's last spawn time saved while the phone ran in German is the same time when
    // the town loads in English.
    [Fact]
    public void AGoodySpawnTimeSavedInOneLanguageLoadsInAnother()
    {
        Town(Entity("town_hall", "building path_blocker", "4x4", "<goodySpawnerHelper/>"));
        GoodySpawnerHelper spawner = (GoodySpawnerHelper)GetField(Place(TagEnum.town_hall, 0, 0), "m_goodySpawner");
        SetField(spawner, "m_lastSpawnTime", 1000.5);
        object saved = null;
        InCulture("de-DE", () => saved = spawner.GetSaveObject());
        InCulture("en-US", () => spawner.LoadObject(saved));

        Assert.Equal(1000.5, (double)GetField(spawner, "m_lastSpawnTime"));
    }
}
