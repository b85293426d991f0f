/*
 * Tracks a timed combo meter. Amounts passed to Update build up against the threshold list from
 * Configure, and the state resets once the reset window since startTime has passed. After expiry
 * the getters report zero, or the first threshold. Update reports progress in bars through
 * OnComboProgress, which must be assigned before Update is called.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class BonusBar
{
	private double m_resetTime;

	private List<int> m_comboAmounts;

	public Action<float> OnComboProgress;

	public Action OnComboComplete;

	private BonusBarData m_data;

    public BonusBar()
    {
		m_data = new BonusBarData();
    }

    public void Configure(TagEnum type, double resetTime, List<int> comboAmounts)
	{
        m_data.type = type;
		m_resetTime = resetTime;
		m_comboAmounts = comboAmounts;
	}

	public int GetComboCompletes()
	{
        if (HasTimeExpired())
		{
			return 0;
		}
		return m_data.numComboCompletes;
	}

	public float GetCurrentProgress()
	{
        if (HasTimeExpired())
		{
			return 0f;
		}
		return m_data.currentComboProgress;
	}

	public float GetMaxProgress()
	{
        if (HasTimeExpired())
		{
			return m_comboAmounts[0];
		}
		return m_comboAmounts[m_data.numComboCompletes];
	}

	public float GetPercentComplete()
	{
        if (HasTimeExpired())
		{
			return 0f;
		}
		// Update keeps numComboCompletes at most the last index, so this lookup stays in range.
		return (float)m_data.currentComboProgress / (float)m_comboAmounts[m_data.numComboCompletes];
	}

	public object GetSaveData()
	{
        return m_data;
	}

	public TagEnum GetTagType()
	{
        return m_data.type;
	}

	public double GetTimeLeftUntilExpire()
	{
        // The time left is the reset window minus the time elapsed since startTime, and the bar
        // counts as expired at zero or below.
        double elapsed = Main.getTime() - m_data.startTime;
		return m_resetTime - elapsed;
	}

	public bool HasTimeExpired()
	{
        return GetTimeLeftUntilExpire() <= 0.0;
	}

	public void LoadData(object data)
	{
        m_data = JsonReader.CoerceType<BonusBarData>(data);
	}

	public void Update(int amount)
	{
        if (HasTimeExpired())
		{
			m_data.totalAmount = 0;
			m_data.currentComboProgress = 0;
			m_data.numComboCompletes = 0;
			m_data.startTime = Main.getTime();
		}
		m_data.totalAmount += amount;
		int completes = 0;
		int remaining = m_data.totalAmount;
		int numComboCompletes = m_data.numComboCompletes;
		float percentComplete = GetPercentComplete();
		// Thresholds are taken from the total in order, and a missed threshold does not stop the
		// loop. With [10, 20, 30] and a total of 35, 10 and 20 are reached, giving 2 completes
		// with 5 left over.
		for (int i = 0; i < m_comboAmounts.Count; i++)
		{
			if (remaining >= m_comboAmounts[i])
			{
				completes++;
				remaining -= m_comboAmounts[i];
			}
		}
		// Reaching every threshold pins the meter at the last one, shown as full.
		if (completes > m_comboAmounts.Count - 1)
		{
			m_data.numComboCompletes = m_comboAmounts.Count - 1;
			m_data.currentComboProgress = m_comboAmounts[m_data.numComboCompletes];
		}
		else
		{
			m_data.numComboCompletes = completes;
			m_data.currentComboProgress = remaining;
		}
		// The gain is measured in bars. With old progress 5 of 10 (0.5) and a new total of 35 on
		// [10, 20, 30], two bars complete, so the gain is 0.5 + 1 + 5/30 ≈ 1.67.
		int newCompletes = m_data.numComboCompletes - numComboCompletes;
		float progressGain = 0f;
		for (int j = 0; j < newCompletes; j++)
		{
			if (j == 0)
			{
				progressGain = 1f - percentComplete;
			}
			else
			{
				progressGain += 1f;
			}
		}
		if (newCompletes > 0)
		{
			progressGain += GetPercentComplete();
		}
		else
		{
			progressGain += GetPercentComplete() - percentComplete;
		}
		OnComboProgress(progressGain);
	}
}
