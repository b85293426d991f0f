/*
 * Tracks bond purchase progress per world war plan and turns it into tiers, using the plan configs
 * in Main.gameConfig. Progress is a list of plan id and FuzzedInt pairs, read and written only
 * with planCoefficients. Tier queries walk a plan's tiers in order, keeping a running total of
 * bondsRequired to compare with progress. The bonus methods combine the completed tier with the
 * player's stat for the plan to add or remove tier effects as non-persistent stats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

[Hotfix]
public class WorldWarPlanMgr
{
    private List<KeyValuePair<TagEnum, FuzzedInt>> tierProgress = new List<KeyValuePair<TagEnum, FuzzedInt>>();

    private int allianceID;
    public static FuzzingCoefficients planCoefficients;
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 2737346215;
    private const uint XOR2 = 596896434;
    static WorldWarPlanMgr()
    {
        FuzzingCoefficients tempCoefficients;
        tempCoefficients = new FuzzingCoefficients();
        FuzzingCoefficients coefficients = tempCoefficients;
        coefficients.random = FAKE_RANDOM;
        coefficients.xor1 = XOR1;
        coefficients.xor2 = XOR2;
        tempCoefficients = coefficients;
        planCoefficients = tempCoefficients;
    }

    public int GetAllianceID()
    {
        return this.allianceID;
    }

    public void SetAllianceID(int id)
    {
        allianceID = id;
    }

    public void LoadData(Dictionary<string, object> data, int allianceID)
    {
        this.allianceID = allianceID;
        Dictionary<string, object> tierProgressData = data["tierProgress"] as Dictionary<string, object>;
        // Entries are appended, not replaced; only Reset clears earlier ones. Lookups use the
        // first entry that matches an id.
        foreach (KeyValuePair<string, object> item in tierProgressData)
        {
            tierProgress.Add(new KeyValuePair<TagEnum, FuzzedInt>(Tag.GetTagFromString(item.Key), FuzzedInt.Create(ref planCoefficients, Convert.ToInt32(item.Value))));
        }
    }

    public void ApplyPlanBonuses()
    {
        foreach (WorldWarPlanConfig planConfig in GetConfigs())
        {
            foreach (WorldWarPlanTierConfig tier in planConfig.tiers)
            {
                // A tier counts only if progress has completed it and its id is below the player's
                // stat for the plan, the same unlock rule the tier rows display.
                if (tier.id <= GetHighestCompletedTier(planConfig.id))
                {
                    if (tier.id < Main.GetInstance().pm.GetTotalStat(planConfig.id))
                    {
                        foreach (DeltaConfig delta in tier.effectDeltas)
                        {
                            Main.GetInstance().pm.AddNonPersistent(delta.tag, delta.GetAmount());
                        }
                    }
                }
            }
        }
    }

    public void RemovePlanBonuses()
    {
        // Mirrors the conditions in ApplyPlanBonuses, re-reading progress and the stat. It
        // therefore matches an earlier apply only if neither has changed since.
        foreach (WorldWarPlanConfig planConfig in GetConfigs())
        {
            foreach (WorldWarPlanTierConfig tier in planConfig.tiers)
            {
                if (tier.id <= GetHighestCompletedTier(planConfig.id))
                {
                    if (tier.id < Main.GetInstance().pm.GetTotalStat(planConfig.id))
                    {
                        foreach (DeltaConfig delta in tier.effectDeltas)
                        {
                            Main.GetInstance().pm.SubtractNonPersistent(delta.tag, delta.GetAmount());
                        }
                    }
                }
            }
        }
    }

    public void AddProgress(TagEnum id, int amount)
    {
        foreach (KeyValuePair<TagEnum, FuzzedInt> kv in tierProgress)
        {
            if (kv.Key == id)
            {
                // The first matching entry gets the amount through FuzzedInt.Add. An id not yet
                // seen gets a new entry that starts at amount.
                kv.Value.Add(ref planCoefficients, amount);
                return;
            }
        }
        tierProgress.Add(new KeyValuePair<TagEnum, FuzzedInt>(id, FuzzedInt.Create(ref planCoefficients, amount)));
    }

    public int GetProgress(TagEnum id)
    {
        foreach (KeyValuePair<TagEnum, FuzzedInt> kv in tierProgress)
        {
            if (kv.Key == id)
            {
                return kv.Value.Get(ref planCoefficients);
            }
        }
        // A plan with no entry counts as zero progress.
        return 0;
    }

    public int GetCurrentTierProgress(TagEnum id)
    {
        // Subtracts the bonds of every tier below the current one. With tiers 0 and 1 needing 10
        // and 20, progress 15 is in tier 1 and gives 15 - 10 = 5.
        int currentTier = GetCurrentTier(id);
        int bond = 0;
        foreach (WorldWarPlanTierConfig t in GetConfig(id).tiers)
        {
            if (t.id < currentTier)
                bond += t.bondsRequired;
        }

        int progress = GetProgress(id);
        return progress - bond;
    }

    /// <summary>
    /// Returns the first tier whose running sum is still above progress. With tiers of 10 and 20,
    /// progress 15 gives 1. Progress 30 or more falls through to the highest tier; no tiers at all gives 0.
    /// </summary>
    public int GetCurrentTier(TagEnum id)
    {
        int progress = GetProgress(id);
        int sum = 0;
        foreach (WorldWarPlanTierConfig t in GetConfig(id).tiers)
        {
            sum += t.bondsRequired;
            if (progress < sum)
                return t.id;
        }
        return GetMaxTier(id);
    }

    public int GetHighestCompletedTier(TagEnum id)
    {
        // Starting at -1 means a plan with nothing completed, or with no tiers, reports -1. With
        // tiers of 10 and 20, progress 15 gives 0 and progress 30 gives 1.
        int tier = -1;
        int progress = GetProgress(id);
        int sum = 0;
        foreach (WorldWarPlanTierConfig t in GetConfig(id).tiers)
        {
            sum += t.bondsRequired;
            if (progress >= sum)
                tier = t.id;
        }
        return tier;
    }

    public int GetMaxTier(TagEnum id)
    {
        // A plan with no tiers reports 0, the same as a plan whose only tier is 0.
        int tier = 0;
        foreach (WorldWarPlanTierConfig t in GetConfig(id).tiers)
        {
            if (tier < t.id)
            {
                tier = t.id;
            }                
        }
        return tier;
    }

    public WorldWarPlanConfig GetConfig(TagEnum id)
    {
        foreach (WorldWarPlanConfig t in GetConfigs())
        {
            if (t.id == id)
                return t;
        }
        // An unknown id yields a new config with no tiers and a cost of 0, not null, so callers
        // can always loop over its tiers.
        return new WorldWarPlanConfig();
    }

    public List<WorldWarPlanConfig> GetConfigs()
    {
        return Main.gameConfig.worldWarPlanConfigs;
    }

    public WorldWarPlanTierConfig GetCurrentTierConfig(TagEnum id)
    {
        int currentTier = GetCurrentTier(id);
        foreach (WorldWarPlanTierConfig t in GetConfig(id).tiers)
        {
            if (currentTier == t.id)
                return t;
        }
        // Null only when no tier carries the id GetCurrentTier chose, for example when a plan has
        // no tiers and 0 comes back.
        return null;
    }

    public int GetCurrentBondsRequired(TagEnum id)
    {
        int bondsRequired = 0;
        int currentTier = GetCurrentTier(id);
        foreach (WorldWarPlanTierConfig t in GetConfig(id).tiers)
        {
            if (currentTier == t.id)
                bondsRequired = t.bondsRequired;
        }
        return bondsRequired;
    }

    public bool AtMaxTier(TagEnum id)
    {
        int tier = GetHighestCompletedTier(id);
        int maxTier = GetMaxTier(id);
        // With no tiers this compares -1 with 0 and gives false.
        return tier == maxTier;
    }

    public int GetBondCost(TagEnum id)
    {
        // With a base cost of 5, progress 0 costs 5 and progress 3 costs 5 * 3 * 3 = 45.
        if (GetProgress(id) < 1)
        {
            return GetConfig(id).baseCostAmount;
        }
        else
        {
            return GetConfig(id).baseCostAmount * GetProgress(id) * GetProgress(id);
        }
    }

    public TagEnum GetBondCostKey(TagEnum id)
    {
        return GetConfig(id).baseCostKey;
    }

    public void Reset()
    {
        tierProgress.Clear();
    }
}
