


/// <summary>
/// Sends om_war_user events for war opt-in choices, each carrying the action and an alliance id,
/// and then ends the event. Only PlayerOptIn tolerates a missing alliance, by sending an empty id.
/// The other two methods dereference Alliance directly.
/// </summary>
public class WarUserEvent : AnalyticsEvent
{
    public WarUserEvent()
        : base()
    {
    }

    public void LeaderOptIn(int uid)
    {
        Call["action"] = "leader_opt_in";
        Call["alliance_id"] = Main.GetInstance().pm.Alliance.clanId.ToString();
        AddStandardPlayerInfo(Main.GetInstance().pm);

        // The uid passed in and user_code are applied through SetOverride, after the standard
        // player info has been added.
        Call.SetOverride("uid", uid.ToString());
        Call.SetOverride("user_code", "alternate_player");        

        Send(false);

        Analytics.EndEvent(this);
    }

    public void PlayerOptIn()
    {
        Call["action"] = "player_opt_in";
        if (Main.GetInstance().pm.Alliance != null)
        {
            Call["alliance_id"] = Main.GetInstance().pm.Alliance.clanId.ToString();
        }
        else
        {
            Call["alliance_id"] = string.Empty;
        }

        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }

    public void PlayerOptOut()
    {
        Call["action"] = "player_opt_out";
        Call["alliance_id"] = Main.GetInstance().pm.Alliance.clanId.ToString();
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }
               
    protected override string CallType
    {
        get { return "om_war_user"; }
    }
    
}
