/*
 * Tracks one achievement made of ordered tiers built from its config, decides which tier is
 * current, and feeds each tier its counter when updated. GetCurrentTier drives the other lookups:
 * it picks the stat that is read and, for streak achievements, the only tier Update touches.
 * Streak progress lives in two quest stats. The temporary one is reset to zero once it reaches the
 * tier total, and the permanent one keeps the highest total reached. Save data is a dictionary
 * keyed by tier number, and LoadData reads it back with the same keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class Achievement {
    public const string COUNT_TYPE_TOTAL = "total";
    public const string COUNT_TYPE_TOTAL_POSITIVE = "total_positive";
    public const string COUNT_TYPE_TOTAL_NEGATIVE = "total_negative";
    public const string COUNT_TYPE_SINGLE_POSITIVE = "single_positive";
    public const string COUNT_TYPE_SINGLE_NEGATIVE = "single_negative";
    public const string COUNT_TYPE_SET_VALUE = "set_value";
    private AchievementConfig m_config;
    public List<AchievementTier> tiers;
    /// <summary>
    /// Init runs first so m_config is set before the tiers are built; one tier is made per tier
    /// config, in config order, and each holds a reference back to this achievement.
    /// </summary>
    public Achievement(AchievementConfig config){
        this.Init(config);
        this.tiers = new List<AchievementTier>();
        foreach (AchievementTierConfig tierConfig in config.tiers){
            this.tiers.Add(new AchievementTier(tierConfig, this));
        }
    }
    [Hotfix]
    public AchievementConfig GetConfig(){
        return this.m_config;
    }
    [Hotfix]
    public AchievementTier GetCurrentTier(){
        int index = 0;
        foreach (AchievementTier tier in this.tiers){
            if (tier.IsComplete()){
                if (tier.CanClaimReward()){
                    break;
                }
                index++;
            }
        }
        if (index >= this.tiers.Count){
            index = this.tiers.Count - 1;
        }
        return this.tiers[index];
    }
    [Hotfix]
    public string GetDisplayTitle(){
        return LocMgr.instance.Get(this.m_config.displayNameID);
    }
    [Hotfix]
    public bool GetIsStreak(){
        return this.GetConfig().isStreak;
    }
    [Hotfix]
    public TagEnum GetLifetimeStat(){
        // A tier's alternateStat overrides the achievement-wide lifetimeStat unless it is NULL, so
        // the stat that is read can change as the current tier moves on.
        AchievementTierConfig tierConfig = this.GetCurrentTier().GetConfig();
        if (tierConfig.alternateStat != TagEnum.NULL){
            return tierConfig.alternateStat;
        }
        return this.GetConfig().lifetimeStat;
    }
    [Hotfix]
    public int GetNumTiersCompleted(){
        int completed = 0;
        foreach (AchievementTier tier in this.tiers){
            if (tier.IsComplete()){
                completed++;
            }
        }
        return completed;
    }
    [Hotfix]
    public TagEnum GetPermanentCounter(){
        return this.GetConfig().streakPermanentCounter;
    }
    [Hotfix]
    public object GetSaveData(){
        Dictionary<string, object> data = new Dictionary<string, object>();
        foreach (AchievementTier tier in this.tiers){
            // Keys are tier numbers as strings, and LoadData looks up the same keys.
            data[tier.GetNumber().ToString()] = tier.GetSaveData();
        }
        return data;
    }
    [Hotfix]
    public TagEnum GetTempCounter(){
        return this.GetConfig().streakTempCounter;
    }
    [Hotfix]
    public string GetTitle(){
        return this.m_config.name.ToString();
    }
    [Hotfix]
    public Achievement Init(AchievementConfig config){
        this.m_config = config;
        return this;
    }
    [Hotfix]
    public void LoadData(object obj){
        // Anything that is not a string-keyed dictionary is ignored, and tiers whose key is
        // missing keep their current state.
        Dictionary<string, object> data = obj as Dictionary<string, object>;
        if (data != null){
            foreach (AchievementTier tier in this.tiers){
                object tierData;
                if (data.TryGetValue(tier.GetNumber().ToString(), out tierData)){
                    tier.LoadData(tierData);
                }
            }
        }
    }
    [Hotfix]
    public void ResetTempCounter(){
        QuestMgr.SetLifetimeStat(this.GetConfig().streakTempCounter, 0);
    }
    [Hotfix]
    public void Update(){
        foreach (AchievementTier tier in this.tiers){
            // Non-streak achievements update every tier with the same stat, which is chosen from
            // the current tier.
            if (!this.GetConfig().isStreak){
                tier.Update(this.GetLifetimeStat());
            }
            else if (tier == this.GetCurrentTier()){
                int tempCount = Main.GetInstance().pm.GetLifetimeQuestStat(this.GetConfig().streakTempCounter);
                // Example with a tier total of 5: permanent 3 and temp 5 raises permanent to 5,
                // updates the tier from it and resets temp to 0. Temp 4 updates the tier from
                // temp. Permanent already at 5 updates it from permanent.
                if (Main.GetInstance().pm.GetLifetimeQuestStat(this.GetConfig().streakPermanentCounter) < tier.GetTotalAmount()){
                    if (tempCount >= tier.GetTotalAmount()){
                        Main.GetInstance().pm.SetLifetimeQuestStat(this.GetConfig().streakPermanentCounter, tier.GetTotalAmount());
                        tier.Update(this.GetConfig().streakPermanentCounter);
                        Main.GetInstance().pm.SetLifetimeQuestStat(this.GetConfig().streakTempCounter, 0);
                    }
                    else{
                        tier.Update(this.GetConfig().streakTempCounter);
                    }
                }
                else{
                    tier.Update(this.GetConfig().streakPermanentCounter);
                }
            }
        }
        // The window is refreshed after every update, even when no tier changed.
        WinMgr.GetInstance().laypWin.UpdateUI();
    }
}
