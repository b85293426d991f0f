using System.Collections.Generic;

/// <summary>
/// The bridge to the device's local notifications. No device notification centre is rebuilt:
/// scheduled notifications are kept, and pushing them only logs each one.
/// </summary>
public class LocalNotificationService
{
    private static LocalNotificationService s_instance;

    public static LocalNotificationService Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new LocalNotificationService();
            }
            return s_instance;
        }
    }

    private readonly List<LocalNotification> m_scheduled = new List<LocalNotification>();

    public void ScheduleNotification(LocalNotification notification)
    {
        m_scheduled.Add(notification);
    }

    public void PushNotifications()
    {
        foreach (LocalNotification notification in m_scheduled)
        {
            DBG.Log("Local notification at " + notification.fireDate + ": " + notification.alertBody, DBG.LogSeverity.INFO);
        }
    }

    public void CancelAll()
    {
        m_scheduled.Clear();
    }
}
