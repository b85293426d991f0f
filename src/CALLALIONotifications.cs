using System;

public class CALLALIONotifications
{
    /// <summary>
    /// Schedule a notification
    /// </summary>
    /// <param name="secondsFromNow">Seconds from now</param>
    /// <param name="title">Title</param>
    /// <param name="subtitle">Subtitle</param>
    /// <param name="tickerText">Ticker text</param>
    /// <param name="fireData">Time to fire</param>
    /// <param name="bigMessage">Expanded message that only works on some android OS</param>
    /// <param name="number">Some value for the short number</param>
    /// <returns>Notification ID</returns>
    static public int scheduleNotification(int secondsFromNow, string title, string subtitle, string tickerText, System.DateTime fireData, string bigMessage, int number)
    {
        // Packs day-of-month, hour, minute and second into one id: day 14 at 09:05:30 gives
        // 14*1000000 + 9*10000 + 5*100 + 30 = 14090530. Fire times that share these four fields
        // produce the same id.
        var handle = fireData.Day * 1000000 + fireData.Hour * 10000 + fireData.Minute * 100 + fireData.Second;
        Notification.NotificationManager.instance.PushRemoteNotification(handle.ToString(), subtitle, fireData);
        return handle;
    }

    static public void cancelNotification(int id)
    {
        // The id must be a value returned by scheduleNotification. It is turned back into the same
        // string key used when the notification was pushed.
        Notification.NotificationManager.instance.CancelRemoteNotification(id.ToString(), "empty", DateTime.Now);
    }
}
