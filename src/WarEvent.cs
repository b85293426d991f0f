


/// <summary>
/// Sends one om_war event with the player's alliance clan id; a null Alliance throws before
/// sending.
/// </summary>
public class WarEvent : AnalyticsEvent
{
    public WarEvent()
        : base()
    {

    }

    public void StartWar()
    {
        Call["alliance_id"] = Main.GetInstance().pm.Alliance.clanId.ToString();
        Send(false);

        Analytics.EndEvent(this);
    }

    protected override string CallType
    {
        get { return "om_war"; }
    }
}
