using XLua;

[Hotfix]
public class ServerEvent : AnalyticsEvent {
    public ServerEvent() { }

    protected override string CallType {
        get {
            return "om_server";
        }
    }

    /// <summary>
    /// Reports one server-side step, then ends the event.
    /// </summary>
    public void Info(string type, string source) {
        Call["info_type"]=type;
        Call["info_source"]=source;
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send();
        Analytics.EndEvent(this);
    }
}
