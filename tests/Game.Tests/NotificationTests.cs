using System;
using System.Collections.Generic;
using System.Reflection;
using Notification;
using Xunit;

// J37: which local notifications get scheduled when the game goes to the background.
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
        SetField(main, "m_currentPlayState", Main.GamePlayState.Home);
        LocalServer server = Serve((path, body) => null);
        NewServer(main, server.Url);
        main.player = new Player();
        main.player.Init(8, null);
        PlayerStatusModel psm = new PlayerStatusModel();
        psm.shieldEndTime = Main.getUnwarpedTime() + 7200;
        main.player.SetPlayerStatusModel(psm);
        NotificationManager.instance.InvalidateLocalNotifications();

        NotificationManager.instance.ScheduleLocalNotifications();
        LocalNotification reminder = Assert.Single(Scheduled());
        Assert.InRange((reminder.fireDate - DateTime.Now).TotalSeconds, 6300 - 5, 6300 + 5);
        NotificationManager.instance.InvalidateLocalNotifications();
        Assert.Empty(Scheduled());

        psm.shieldEndTime = Main.getUnwarpedTime() + 600;
        NotificationManager.instance.ScheduleLocalNotifications();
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
        main.tagQuery.AddSingleTag(TagEnum.citizen_f);
        LocalServer server = Serve((path, body) => null);
        NewServer(main, server.Url);
        main.player = new Player();
        main.player.Init(8, null);
        NotificationManager.instance.ScheduleLocalNotifications();
        NotificationManager.instance.ScheduleLocalNotifications();
        Assert.Empty(main.tagQuery.Get(TagEnum.citizen));
        Assert.Single(main.tagQuery.Get(TagEnum.citizen_f));
        Assert.Empty(Scheduled());
    }

    static List<LocalNotification> Scheduled()
    {
        return (List<LocalNotification>)typeof(LocalNotificationService).GetField("m_scheduled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LocalNotificationService.Instance);
    }
}
