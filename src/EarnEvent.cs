/*
 * Reports currency earned, as om_econ_earn calls, for battles, event rewards, level-ups, rebates
 * and vault withdrawals. Each public method fills three groups through the private helpers: the
 * type (action, category, classification), the amounts, and the source object. It then adds the
 * player's age and level, sends, and ends the event, so the next GetEvent returns a fresh
 * instance.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class EarnEvent : AnalyticsEvent {
    
    public EarnEvent() { } 
    
    protected override string CallType {  
        get {
            return "om_econ_earn";
        }
    }

    public void BattleLost(string battleName, string battleType, TagEnum currency, int amount, int walletSize, int cap) {
        SetType("lost", "battle", battleName);
        // The whole amount is reported as base earnings; the tech, boost and paid parts are zero.
        SetAmounts(currency, amount, 0, 0, 0, walletSize, cap); 
        // For battles the battle type is the source object, with level 0 and quantity 1.
        SetSource(battleType, 0, 1);
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send(); 
        Analytics.EndEvent(this);
    }

    public void BattleWon(string battleName, string battleType, TagEnum currency, int amount, int walletSize, int cap) {
        SetType("won", "battle", battleName);
        SetAmounts(currency, amount, 0, 0, 0, walletSize, cap); 
        SetSource(battleType, 0, 1);
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send(); 
        Analytics.EndEvent(this); 
    }

    public void EventReward(string category, int tier, TagEnum currency, int amount, int walletSize, int cap, TagEnum obj, int quantity) {
        SetType("event_reward", category, tier.ToString()); 
        SetAmounts(currency, amount, 0, 0, 0, walletSize, cap);
        // An UNDEFINED object is sent as an empty object name instead of being passed to
        // Tag.GetStringFromTag.
        SetSource(obj==TagEnum.UNDEFINED ? string.Empty : Tag.GetStringFromTag(obj), 0, quantity);
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send(); 
        Analytics.EndEvent(this);
    }

    public void LevelUp(int level, TagEnum rewardType, int rewardAmount, int walletSize, int cap) {
        // A level-up has no category or classification, so the literal text "null" is sent for
        // both, and the new level goes in the object field.
        SetType("level_up", "null", "null"); 
        SetAmounts(rewardType, rewardAmount, 0, 0, 0, walletSize, cap);
        SetSource(level.ToString(), 0, 1); 
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send(); 
        Analytics.EndEvent(this);
    }

    public void Rebate(EntityController ec, TagEnum currency, int amount, int walletSize, int cap) {
        MarketItemConfig mic=MarketItemConfig.GetByName(ec.entityId); 
        // When no market item config matches the entity id, the category is sent empty.
        string category=mic==null ? string.Empty : mic.category; 
        
        SetType("bonus", "rebate", category);
        SetAmounts(currency, amount, 0, 0, 0, walletSize, cap); 
        SetSource(Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 1);
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send(); 
        Analytics.EndEvent(this);
    }

    /// <summary>
    /// Free is base + tech + boost, and total adds paid on top. Every caller here passes zero for
    /// tech, boost and paid, so for an amount of 50, base, free and total all read 50 while the
    /// other three read 0.
    /// </summary>
    void SetAmounts(TagEnum currency, int baseAmt, int techAmt, int boostAmt, int paidAmt, int walletSize, int cap) {
        Call["currency"]=Tag.GetStringFromTag(currency); 
        Call["base_amount"]=baseAmt.ToString();
        Call["tech_amount"]=techAmt.ToString();
        Call["boost_amount"]=boostAmt.ToString();
        Call["free_amount"]=(baseAmt+techAmt+boostAmt).ToString();
        Call["paid_amount"]=paidAmt.ToString();
        Call["total_amount"]=(baseAmt+techAmt+boostAmt+paidAmt).ToString();
        Call["wallet_size"]=walletSize.ToString();
        Call["resource_cap"]=cap.ToString();
    }

    void SetSource(string objectName, int objectLevel, int quantity) {
        Call["object"]=objectName;
        Call["object_level"]=objectLevel.ToString(); 
        Call["quantity"]=quantity.ToString();
    }

    void SetType(string action, string category, string classification) {
        Call["action"]=action;
        Call["category"]=category;
        Call["classification"]=classification;
    }

    public void Withdraw(EntityController ec, TagEnum currency, int amount, int walletSize, int cap) {
        // A withdrawal has no classification; the vault entity and its level are the source.
        SetType("withdraw", "vault", string.Empty); 
        SetAmounts(currency, amount, 0, 0, 0, walletSize, cap); 
        SetSource(Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 1);
        
        PlayerModel pm=Main.GetInstance().pm; 
        AddStandardPlayerInfo(pm); 
        
        Send(); 
        Analytics.EndEvent(this);
    }
}
