


/// <summary>
/// Records a click on an inbox message or a notification as one om_notification_click event, tagged
/// with type inbox or notif, and then ends the event.
/// </summary>
public class NotificationClickEvent : AnalyticsEvent
{
    public NotificationClickEvent()
        : base()
    {
    }

    public void ClickInbox(string title, string url)
    {
        Call["type"] = "inbox";
        Call["title"] = title;
        // For inbox clicks the url is stored under the body key.
        Call["body"] = url;
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(true);

        Analytics.EndEvent(this);
    }

    public void ClickNotif(string title, string body)
    {
        Call["type"] = "notif";
        Call["title"] = title;
        Call["body"] = body;
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }

    protected override string CallType
    {
        get { return "om_notification_click"; }
    }
}
