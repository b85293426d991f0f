/*
 * Reports actions in the current game event as om_event calls: recommended gear clicks, claimed
 * rewards and earned reward tiers. Each call is stamped with the seconds left until the event ends
 * and the player's age and level, then sent and ended.
 */
using System;
using UnityEngine;
using XLua;

[Hotfix]
public class EventEvent : AnalyticsEvent {
    public EventEvent () {
    }
    
    protected override string CallType {  
        get {
            return "om_event";
        }
    }

    void AddTimeRemaining() {
        DateTime end=Main.gameConfig.eventConfig.endDate;
        // The current time is rebuilt as the epoch start plus the unwarped seconds, so it can be
        // compared with the configured end date.
        DateTime now=Main.epochStart.AddSeconds(Main.getUnwarpedTime()); 
        TimeSpan span=end-now; 
        
        // TotalSeconds is a double and may have a fractional part. After the end date the value is
        // negative; for example, 30 seconds past the end sends "-30".
        Call["time_remaining"]=span.TotalSeconds.ToString(); 
    }
    
    public void RecommendedGearClick(string obj) {
        Call["action"]="recommended_gear_click";
        Call["object"]=obj; 

        AddTimeRemaining();
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send(); 
        Analytics.EndEvent(this);
    }
    
    public void RewardClaimed(int tier, TagEnum obj) {
        Call["action"]="reward_claimed";
        Call["tier"]=tier.ToString(); 
        Call["object"]=Tag.GetStringFromTag(obj); 
 
        AddTimeRemaining();

        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send(); 
        Analytics.EndEvent(this);
    }
    
    public void RewardEarned(int tier) {
        Call["action"]="reward_earned";
        Call["tier"]=tier.ToString(); 
        
        AddTimeRemaining();
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send();
        Analytics.EndEvent(this);
    }
}
