using System;
using UnityEngine;
using Xunit;

// J10: upgrade a building, age up.
public class UpgradeTests : TownTest
{
    const string Storage = "<upgradeHelper><upgrade level=\"0\"/><upgrade level=\"1\"><nonPersistentItemDeltas><delta name=\"MAX_GOLD\" amount=\"1000\"/></nonPersistentItemDeltas></upgrade></upgradeHelper>" +
        "<resourceContainerHelper><list><stat type=\"GOLD\"/></list></resourceContainerHelper>";

    void Library()
    {
        Town(Entity("gold_storage", "building path_blocker storage gold_store", "2x2", Storage) +
            Entity("library", "building path_blocker", "2x2", "<upgradeHelper>" + Level(0, 0, 0, "") +
                Level(1, 1, 0, "GOLD 100") + Level(2, 2, 0, "GOLD 300") + Level(3, 4, 0, "GOLD 500") + "</upgradeHelper>"),
            "<globalVars><var attrib=\"FREE_CANCEL_BUFFER\" value=\"10\"/></globalVars>");
        pm.AddNonPersistent(TagEnum.LEVEL_LIBRARY, 3);
        Place(TagEnum.gold_storage, -10, -10);
    }

    [Fact]
    public void UpgradeSpendsTheCostFromStorageTakesItsTimeAndLevelsUp()
    {
        Library();
        pm.SimAdd(TagEnum.GOLD, 400);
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
}
