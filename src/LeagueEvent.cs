/*
 * Tracks the player's league and division as om_league calls. Update must be called repeatedly:
 * its first call only records a baseline, and later calls send a join, promoted or demoted action
 * when the league id or division differs from the last one recorded. ClaimReward reports a reward
 * along with the current league. Neither method ends the event, so the stored previous league
 * survives between calls.
 */
using XLua; 

[Hotfix]
public class LeagueEvent : AnalyticsEvent {
    public LeagueEvent () { } 
    
    protected override string CallType {  
        get {
            return "om_league";
        }
    }

    public void ClaimReward(TagEnum type, int amount) {
        Call["action"]="claim_reward";
        Call["reward_type"]=Tag.GetStringFromTag(type);
        Call["reward_amount"]=amount.ToString();
        SetLeagueInfo(Main.GetInstance().pm.GetLeague()); 
        AddStandardPlayerInfo(Main.GetInstance().pm); 

		Send();
    }
    
    void SetLeagueInfo(LeagueObj league) {
        Call["league_id"]=league.id.ToString();
        Call["league_division"]=league.division.ToString();
    }
    
    void SetPrevious(LeagueObj league) {
        PreviousID=league.id; 
        PreviousDivision=league.division; 
    }
    
    bool HasInitialData=false;
    int PreviousID;
    int PreviousDivision;
    public void Update() {
        LeagueObj league=Main.GetInstance().pm.GetLeague(); 
        if(!HasInitialData) {
            SetPrevious(league);
            HasInitialData=true; 
        } else {
            if(league.id!=PreviousID || league.division!=PreviousDivision) {
                // A higher league id, or the same id with a higher division, counts as a move up.
                // For example, (3, 1) to (3, 2) is up, and (3, 2) to (2, 5) is down.
                if(league.id>PreviousID || (league.id==PreviousID && league.division>PreviousDivision)) {
                    
                    // A move up from a baseline of -1 for both id and division is reported as a
                    // join.
                    if(PreviousID==-1 && PreviousDivision==-1) {
                        Call["action"]="join"; 
                    } else {
                        Call["action"]="promoted"; 
                    }                    
                } else {
                    Call["action"]="demoted";
                }
                
                // League changes carry no reward, so both reward fields are sent empty.
                Call["reward_type"]=string.Empty; 
                Call["reward_amount"]=string.Empty; 
                SetLeagueInfo(league);
                AddStandardPlayerInfo(Main.GetInstance().pm); 
                
				Send();
                // The baseline is updated only after sending, so the next Update compares against
                // the league just reported.
                SetPrevious(league); 
            }
        }
    }
}
