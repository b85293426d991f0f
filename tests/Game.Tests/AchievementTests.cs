/*
 * Tests of AchievementMgr built from an achievements XML fragment, where each test gets a fresh
 * manager from Start. Stats are raised on main.pm and then pushed into the manager with
 * UpdateAchievementsByCounter, which must follow the stat change for the tiers to see it. Tiers
 * are claimed through the achievement's current tier. Saves are checked by feeding GetSaveObject,
 * or a doctored or foreign object, into LoadObject on a manager initialised from the same config.
 */
using System.Collections.Generic;
using Xunit;

public class AchievementTests : HomeTest
{
    /// <summary>
    /// Two tiers, reached at 5 and at 20, that reward 10 and 30 GEMS; every test wraps them in a
    /// single achievement.
    /// </summary>
    const string Tiers =
        "<tier number=\"1\" amount=\"5\"><persistentPlayerDeltas><delta name=\"GEMS\" amount=\"10\"/></persistentPlayerDeltas></tier>" +
        "<tier number=\"2\" amount=\"20\"><persistentPlayerDeltas><delta name=\"GEMS\" amount=\"30\"/></persistentPlayerDeltas></tier>";

    /// <summary>
    /// Home must run first because Init reads Main.gameConfig.achievements, which Home fills from
    /// this XML; the static instance is replaced so code reaching AchievementMgr.instance sees this
    /// manager.
    /// </summary>
    AchievementMgr Start(string achievements)
    {
        Home("<achievements>" + achievements + "</achievements>");
        AchievementMgr.instance = new AchievementMgr();
        AchievementMgr.instance.Init(Main.gameConfig.achievements);
        return AchievementMgr.instance;
    }

    // The counter completes a tier, its reward is claimed once, and the claim survives the save.
    [Fact]
    public void ATierIsClaimedOnceAndTheClaimSurvivesTheSave()
    {
        AchievementMgr mgr = Start("<achievement name=\"train_troops\" lifetimeStat=\"train_troops\">" + Tiers + "</achievement>");
        Assert.False(mgr.AchievementReadyToBeClaimed());

        // 6 passes tier 1's amount of 5 but stays under tier 2's 20, so only tier 1 becomes ready.
        main.pm.UpdateLifetimeQuestStat(TagEnum.train_troops, 6);
        mgr.UpdateAchievementsByCounter(TagEnum.train_troops);
        Assert.True(mgr.AchievementReadyToBeClaimed());
        Achievement achievement = mgr.achievements[0];
        achievement.GetCurrentTier().ClaimReward();

        // 10 is tier 1's reward alone, so a single claim paid once; the current tier then moves on
        // to number 2.
        Assert.Equal(10, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.False(mgr.AchievementReadyToBeClaimed());
        Assert.Equal(2, achievement.GetCurrentTier().GetNumber());
        Assert.Equal(1, mgr.GetNumCompleted());

        // A second manager from the same config stands for the next start; after loading, tier 2
        // shows the stat's 6 toward its 20.
        AchievementMgr loaded = new AchievementMgr();
        loaded.Init(Main.gameConfig.achievements);
        loaded.LoadObject(mgr.GetSaveObject());
        Assert.True(loaded.achievements[0].tiers[0].RewardClaimed());
        Assert.False(loaded.achievements[0].tiers[1].RewardClaimed());
        Assert.Equal(6, loaded.achievements[0].tiers[1].GetCurrentAmount());
    }

    // A streak counts on its temp counter; reaching the tier moves the total into the permanent one.
    [Fact]
    public void AStreakBanksItsTempCounterIntoThePermanentCounter()
    {
        AchievementMgr mgr = Start("<achievement name=\"win_multiplayer_defense\" tempCounter=\"donate_troop\" permanentCounter=\"receive_troop\">" + Tiers + "</achievement>");

        // 4 stays under tier 1's 5, so nothing is ready; at 6 the tier is reached, and the
        // expected 5 on the permanent counter is the tier's amount rather than the 6 counted, with
        // the temp counter back at 0.
        main.pm.SetLifetimeQuestStat(TagEnum.donate_troop, 4);
        mgr.UpdateAchievementsByCounter(TagEnum.donate_troop);
        Assert.False(mgr.AchievementReadyToBeClaimed());
        main.pm.SetLifetimeQuestStat(TagEnum.donate_troop, 6);
        mgr.UpdateAchievementsByCounter(TagEnum.donate_troop);

        Assert.True(mgr.AchievementReadyToBeClaimed());
        Assert.Equal(5, main.pm.GetLifetimeQuestStat(TagEnum.receive_troop));
        Assert.Equal(0, main.pm.GetLifetimeQuestStat(TagEnum.donate_troop));
    }

    // A blob that is not a dictionary (an empty JSON array) loads as nothing claimed.
    [Fact]
    public void ABlobThatIsNotADictionaryLoadsNothing()
    {
        AchievementMgr mgr = Start("<achievement name=\"train_troops\" lifetimeStat=\"train_troops\">" + Tiers + "</achievement>");

        // JsonReader turns "[]" into an array, so LoadObject gets an object that is not a
        // dictionary.
        mgr.LoadObject(JsonFx.Json.JsonReader.Deserialize("[]"));

        Assert.Equal(0, mgr.GetNumCompleted());
    }

    // A save from before a tier was added still loads: its claims come back, the new tier is unclaimed.
    [Fact]
    public void ASaveFromBeforeATierWasAddedStillLoads()
    {
        AchievementMgr mgr = Start("<achievement name=\"train_troops\" lifetimeStat=\"train_troops\">" + Tiers + "</achievement>");
        main.pm.UpdateLifetimeQuestStat(TagEnum.train_troops, 6);
        mgr.UpdateAchievementsByCounter(TagEnum.train_troops);
        mgr.achievements[0].GetCurrentTier().ClaimReward();
        // Removing the entry under key "2", tier 2's number, leaves a save shaped as if the
        // achievement had only tier 1.
        Dictionary<string, object> save = (Dictionary<string, object>)mgr.GetSaveObject();
        ((Dictionary<string, object>)save["train_troops"]).Remove("2");

        AchievementMgr loaded = new AchievementMgr();
        loaded.Init(Main.gameConfig.achievements);
        loaded.LoadObject(save);

        Assert.True(loaded.achievements[0].tiers[0].RewardClaimed());
        Assert.False(loaded.achievements[0].tiers[1].RewardClaimed());
    }
}
