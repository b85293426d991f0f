/*
 * Each test builds a Main by hand with only the parts the scheduler reads, points it at a local
 * server that answers every request with null, and calls
 * NotificationManager.instance.ScheduleLocalNotifications. What was scheduled is then read from
 * the private list of LocalNotificationService.Instance. Both singletons outlive a test, so
 * InvalidateLocalNotifications is what empties that list between checks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Notification;
using Xunit;

// Which local notifications get scheduled when the game goes to the background.
public class NotificationTests : GameTest
{
    // Main.OnApplicationPause schedules through NotificationManager; the peace-treaty reminder
    // fires 15 minutes before the shield ends, none for a shield about to end or hidden; the
    // resume (InvalidateLocalNotifications) cancels them.
    [Fact]
    public void PauseSchedulesTheShieldReminderAndResumeCancelsIt()
    {
        Main main = NewMain();
        main.tagQuery = new TagQuery();
        main.miscMessagesMgr = new MiscMessageMgr();
        // The play state is private, so reflection sets it to Home.
        SetField(main, "m_currentPlayState", Main.GamePlayState.Home);
        LocalServer server = Serve((path, body) => null);
        NewServer(main, server.Url);
        main.player = new Player();
        main.player.Init(8, null);
        PlayerStatusModel psm = new PlayerStatusModel();
        // The shield ends 7200 s from now, so a reminder 15 minutes (900 s) earlier should fire
        // about 6300 s from now.
        psm.shieldEndTime = Main.getUnwarpedTime() + 7200;
        main.player.SetPlayerStatusModel(psm);
        // Clears anything left in the shared scheduled list before the first count.
        NotificationManager.instance.InvalidateLocalNotifications();

        NotificationManager.instance.ScheduleLocalNotifications();
        LocalNotification reminder = Assert.Single(Scheduled());
        // The ±5 s window allows for the time that passes between setting the shield and checking.
        Assert.InRange((reminder.fireDate - DateTime.Now).TotalSeconds, 6300 - 5, 6300 + 5);
        NotificationManager.instance.InvalidateLocalNotifications();
        Assert.Empty(Scheduled());

        // With 600 s left, the shield ends in under 15 minutes, so there is no reminder for it.
        psm.shieldEndTime = Main.getUnwarpedTime() + 600;
        NotificationManager.instance.ScheduleLocalNotifications();
        // The list is not cleared between these two calls, so the final empty check covers both
        // the short shield and the hidden one.
        psm.shieldEndTime = Main.getUnwarpedTime() + 7200;
        psm.shieldHidden = true;
        NotificationManager.instance.ScheduleLocalNotifications();
        Assert.Empty(Scheduled());
    }

    // The citizen reminder looks at citizens of both kinds without adding one kind to the
    // registry's list of the other.
    [Fact]
    public void SchedulingLeavesTheTagRegistryAsItWas()
    {
        Main main = NewMain();
        main.tagQuery = new TagQuery();
        // The registry holds one citizen_f tag and no citizen tag; the asserts below check that
        // scheduling leaves it that way.
        main.tagQuery.AddSingleTag(TagEnum.citizen_f);
        LocalServer server = Serve((path, body) => null);
        NewServer(main, server.Url);
        main.player = new Player();
        main.player.Init(8, null);
        // Scheduling twice shows that repeated calls do not add entries to the registry either.
        NotificationManager.instance.ScheduleLocalNotifications();
        NotificationManager.instance.ScheduleLocalNotifications();
        Assert.Empty(main.tagQuery.Get(TagEnum.citizen));
        Assert.Single(main.tagQuery.Get(TagEnum.citizen_f));
        Assert.Empty(Scheduled());
    }

    static List<LocalNotification> Scheduled()
    {
        // Reads the private m_scheduled field of the service instance through reflection and casts
        // it to the list type.
        return (List<LocalNotification>)typeof(LocalNotificationService).GetField("m_scheduled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LocalNotificationService.Instance);
    }

    // A trap upgrading for over an hour gets no reminder during the tutorial (it has no upgrade
    // notification then) and one once the tutorial is finished.
    [Fact]
    public void ALongTrapUpgradeIsRemindedOnlyAfterTheTutorial()
    {
        LoadConfig("<entities><entity id=\"trap_spike_pit\"><components><component type=\"Tag\"><tags><tag value=\"trap_spike_pit\"/><tag value=\"trap\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><upgradeHelper>" +
            "<upgrade level=\"0\"/><upgrade level=\"1\" time=\"120\"/><upgrade level=\"2\" time=\"120\"/></upgradeHelper></component></components></entity></entities>");
        Main main = NewMain();
        main.tagQuery = new TagQuery();
        main.miscMessagesMgr = new MiscMessageMgr();
        main.pm = new PlayerModel();
        GlobalVars.localStatisticser = new LocalStatistics();
        GlobalVars.localStatisticser.Init(null);
        SetField(main, "m_currentPlayState", Main.GamePlayState.Home);
        NewServer(main, Serve((path, body) => null).Url);
        main.player = new Player();
        main.player.Init(8, null);
        // The upgrade state the trap loads with: level 1, upgrading, started at the current time.
        Dictionary<string, object> upgrade = new Dictionary<string, object> { { "level", "1" }, { "nextState", UpgradeHelper.STATE_UPGRADING }, { "m_startTime", Main.getTime().ToString() } };
        EntityController trap = GameObjectFactory.CreateEntityByConfig(TagEnum.trap_spike_pit, main.pm, new Dictionary<string, object>
        {
            { "components", new[] { new Dictionary<string, object> { { "componentType", "EntityController" }, { "data", new Dictionary<string, object> { { "upgradeHelper", upgrade } } } } } },
        });
        // The trap is added to the tag registry so the scheduler can find it.
        main.tagQuery.AddTag(trap.GetTagComponent());
        Assert.True(trap.IsUpgrading());

        NotificationManager.instance.ScheduleLocalNotifications();
        // The tutorial is not finished yet, so nothing is scheduled.
        Assert.Empty(Scheduled());

        // Sets the tutorial-finished stat and, through reflection, the localization manager's
        // loaded flag before the second call.
        main.pm.SetM_stats(TagEnum.STAT_FTUE_INITIAL_FINISHED, 1);
        SetField(LocMgr.instance, "loaded", true);
        NotificationManager.instance.ScheduleLocalNotifications();
        // Exactly one reminder, firing about 7200 s from now, within ±5 s.
        Assert.InRange((Assert.Single(Scheduled()).fireDate - DateTime.Now).TotalSeconds, 7200 - 5, 7200 + 5);
    }
}
