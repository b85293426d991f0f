/*
 * Plain data holder for one notification: its two texts, the time it should fire and the app icon
 * badge count.
 */
using System;

public class LocalNotification
{
    public string alertBody;

    public string alertAction;

    public DateTime fireDate;

    public int applicationIconBadgeNumber;
    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    public LocalNotification()
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }
}
