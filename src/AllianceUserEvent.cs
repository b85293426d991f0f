/*
 * Reports alliance membership actions as om_alliance_user calls through two helpers. One reports
 * an action done to another player by overriding uid and user_code with that player's id and an
 * "alternate_player" marker. The other reports the current player's own action with age and level
 * from Main's player model. Both send at once and then call Analytics.EndEvent, so the next
 * Analytics.GetEvent for this type builds a fresh instance.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class AllianceUserEvent : AnalyticsEvent {
    void AlternatePlayerCall(string action, int allianceId, int playerId) { 
        Call["action"] = action;
        Call["alliance_id"] = allianceId.ToString();
        Call.SetOverride("uid", playerId.ToString()); 
        Call.SetOverride("user_code", "alternate_player"); 
        Send(); 
        Analytics.EndEvent(this);
    }

    void CurrentPlayerCall(string action, int allianceId) {
        Call["action"] = action;
        Call["alliance_id"] = allianceId.ToString(); 
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send();
        Analytics.EndEvent(this);
    }
    
    protected override string CallType {  
        get {
            return "om_alliance_user";
        }
    }

    public void Demote(int allianceId, int playerId) { 
        AlternatePlayerCall("demoted", allianceId, playerId); 
    }

    public void DonateTroops(int allianceId) { 
        CurrentPlayerCall("donate_troops", allianceId);
    }

    public void Join(int allianceId) { 
        CurrentPlayerCall("join", allianceId); 
    }

    public void Kick(int allianceId, int playerId) { 
        AlternatePlayerCall("kicked_out", allianceId, playerId); 
    }

    public void Leave(int allianceId) { 
        CurrentPlayerCall("leave", allianceId); 
    }

    public void Promote(int allianceId, int playerId) { 
        AlternatePlayerCall("promoted", allianceId, playerId); 
    }

    public void RequestTroops(int allianceId, int donateCap) {
        // Quantity is set before CurrentPlayerCall so it goes out in the same send as the action
        // and alliance id.
        Call["quantity"] = donateCap.ToString(); 
        CurrentPlayerCall("request_troops", allianceId); 
    }
}
