/*
 * Tracks one tier of an achievement: its progress, which Update copies from a lifetime stat, and
 * whether its reward has been claimed. Both values are kept in FuzzedInt fields that are read and
 * written with static coefficient sets. Completion compares progress against the configured
 * amount. A claim pays out the tier's rewards, sends analytics for resource rewards and resets the
 * owning achievement's temp counter. Only the claim flag is saved; progress is rebuilt from the
 * stat on each Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementTier
{
	public AchievementTier(AchievementTierConfig config, Achievement achievement)
	{
        m_config = config;
        m_achievement = achievement;
        m_currentAmount = FuzzedInt.Create(ref amountCoefficients, 0);
        m_rewardClaimed = FuzzedInt.Create(ref rewardCoefficients, 0);
    }

	public bool CanClaimReward()
	{
		return IsComplete() && !RewardClaimed();
	}

	public void ClaimReward()
	{
        // The flag is set before the rewards are paid, so CanClaimReward already returns false
        // during the payout.
        m_rewardClaimed.Set(ref rewardCoefficients, 1);
		
        foreach(DeltaConfig delta in GetRewards())
	{
		// Only these four resource tags send an analytics earn event, which includes the player's
		// current total and maximum for that resource. Every reward is added to the player either
		// way.
		if(delta.tag == TagEnum.GOLD || delta.tag == TagEnum.FOOD
		|| delta.tag == TagEnum.OIL || delta.tag == TagEnum.GEMS)
		{

			int tempTotalVaule = Main.GetInstance ().pm.GetTotalStat (delta.tag);
			int tempMaxTotalVaule = Main.GetInstance ().pm.GetTotalMaxStat (delta.tag);

			Analytics.Platform.EarnEvent("complete", "progression", this.GetName(), delta.tag, delta.GetAmount(),
			                             delta.GetAmount(), 0, 0, "achievement", m_config.number, 0, 1,tempTotalVaule,tempMaxTotalVaule);

		}

            Main.GetInstance().pm.SimAdd(delta.tag, delta.GetAmount());
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(delta.tag, delta.GetAmount(), BgAnalysis.GETRESON.SY_ACHIEVE);
		}
        // Clears the owning achievement's temp counter once every reward has been added.
        m_achievement.ResetTempCounter();
	}

	public AchievementTierConfig GetConfig()
	{
		return m_config;
	}

	public int GetCurrentAmount()
	{
        return m_currentAmount.Get(ref amountCoefficients);
	}

	public string GetDescription()
	{
		return string.Format(LocMgr.instance.Get(m_config.descriptionID), NumericFormatter.ToDelimitedString(m_config.amount));
	}

    public string GetName()
    {
        // For tier number 2 of an achievement titled A, this gives A_2, the name sent with the
        // analytics event.
        return m_achievement.GetTitle() + "_" + m_config.number;
    }

	public int GetNumber()
	{
		return m_config.number;
	}

	public int GetRemainingAmount()
	{
		return GetTotalAmount() - GetCurrentAmount();
	}

	public List<DeltaConfig> GetRewards()
	{
		return m_config.persistentPlayerDeltas;
	}

	public object GetSaveData()
	{
		Dictionary<string, object> saveData = new Dictionary<string, object>();
        saveData["rewardClaimed"] = m_rewardClaimed.Get(ref rewardCoefficients) > 0;
        return saveData;
	}

	public int GetTotalAmount()
	{
		return m_config.amount;
	}

	public AchievementTier Init(AchievementTierConfig config, Achievement achievement)
	{
		m_config = config;
        m_achievement = achievement;
        return this;
	}

	public bool IsComplete()
	{
		// A tier counts as complete in god mode, once progress reaches the amount, or once its
		// reward is claimed. With amount 100, progress of 40 leaves 60 remaining, so the tier is
		// incomplete, while 120 gives -20 and completes it.
		return Main.godMode || (GetRemainingAmount() <= 0 || RewardClaimed());
	}

	public void LoadData(object saveData)
	{
		if(saveData != null)
		{
    		Dictionary<string, object> saveDict = saveData as Dictionary<string, object>;
            m_rewardClaimed.Set(ref rewardCoefficients, (bool)saveDict["rewardClaimed"] ? 1 : 0);
    	}
	}

	public bool RewardClaimed()
	{
        return m_rewardClaimed.Get(ref rewardCoefficients) > 0;
	}

	public void Update(TagEnum lifetimeStat)
	{
        m_currentAmount.Set(ref amountCoefficients, Main.GetInstance().pm.GetLifetimeQuestStat(lifetimeStat));

        if (m_alreadyUnlocked == false && IsComplete())
        {
            m_alreadyUnlocked = true;
        }
	}

    AchievementTierConfig m_config;

    FuzzedInt m_currentAmount;
    FuzzedInt m_rewardClaimed;

    Achievement m_achievement;
    bool m_alreadyUnlocked;

    private const int FAKE_RANDOM = 123456789;
    private const uint TIER_XOR1 = 1336066842u;
    private const uint TIER_XOR2 = 1604473764u;
    public static FuzzingCoefficients amountCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = TIER_XOR1, xor2 = TIER_XOR2 };
    public static FuzzingCoefficients rewardCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = TIER_XOR1, xor2 = TIER_XOR2 };
}
