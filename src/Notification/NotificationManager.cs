using System;

namespace Notification
{
    /// <summary>
    /// Schedules the local reminders through LocalNotificationCenter and the device service, and
    /// keeps the game server's remote notifications in step.
    /// </summary>
    public class NotificationManager
    {
        public static readonly NotificationManager instance = new NotificationManager();

        public void ScheduleLocalNotifications()
        {
            LocalNotificationCenter.Instance.ScheduleLocalNotifications();
        }

        public void PushLocalNotifications()
        {
            LocalNotificationService.Instance.PushNotifications();
        }

        public void InvalidateLocalNotifications()
        {
            LocalNotificationCenter.Instance.InvalidateLocalNotifications();
            LocalNotificationService.Instance.CancelAll();
        }

        /// <summary>
        /// Push registration is the device's; no device push service is rebuilt, so there is no
        /// token to send.
        /// </summary>
        public void PushRemoteToken()
        {
            DBG.Log("No remote notification token on this device", DBG.LogSeverity.INFO);
        }

        public void PushRemoteNotification(string id, string message, DateTime fireDate)
        {
            Main.GetInstance().GetServer().iOSChangeRemoteNotification(id, message, fireDate, true);
        }

        public void CancelRemoteNotification(string id, string message, DateTime fireDate)
        {
            Main.GetInstance().GetServer().iOSChangeRemoteNotification(id, message, fireDate, false);
        }
    }
}
