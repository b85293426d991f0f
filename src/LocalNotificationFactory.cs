/*
 * Lazily created singleton that builds LocalNotification objects from a title, a body and either
 * an absolute fire time or a delay in seconds. Each overload defers to its own hotfix delegate
 * when that delegate is set.
 */
using System;

public class LocalNotificationFactory
{
    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate1461 __Hitfix0_CreateNotification;
    static XLua.__Gen_Hotfix_Delegate1462 __Hitfix1_CreateNotification;
    private static LocalNotificationFactory s_instance;

    public static LocalNotificationFactory Instance
    {
        get
        {
            if (__Hitfix0_get_Instance != null) { return __Hitfix0_get_Instance(); }
            if (s_instance == null)
            {
                s_instance = new LocalNotificationFactory();
            }
            return s_instance;
        }
    }

    private LocalNotificationFactory()
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    /// <summary>
    /// The title goes to alertAction and the body to alertBody; the badge number is set to 1.
    /// </summary>
    public LocalNotification CreateNotification(string title, string body, DateTime dateTime)
    {
        if (__Hitfix0_CreateNotification != null) { return __Hitfix0_CreateNotification(this, title, body, dateTime); }
        return new LocalNotification
        {
            alertAction = title,
            alertBody = body,
            fireDate = dateTime,
            applicationIconBadgeNumber = 1
        };
    }

    /// <summary>
    /// The delay is added to DateTime.Now in local time, so 90 gives a fire date a minute and a
    /// half after the call. A negative delay gives a date in the past.
    /// </summary>
    public LocalNotification CreateNotification(string title, string body, double deltaTime)
    {
        if (__Hitfix1_CreateNotification != null) { return __Hitfix1_CreateNotification(this, title, body, deltaTime); }
        return new LocalNotification
        {
            alertAction = title,
            alertBody = body,
            fireDate = DateTime.Now.Add(TimeSpan.FromSeconds(deltaTime)),
            applicationIconBadgeNumber = 1
        };
    }
    static XLua.__Gen_Hotfix_Delegate1463 __Hitfix0_get_Instance;
}
