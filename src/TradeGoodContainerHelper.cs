/*
 * Tracks the trade goods a building holds and can lose in battle, and builds its info-bar and
 * storage-art display from the player's collectible counts. Two per-tag counters are kept:
 * InitLootableTradeGoodContainer adds to both, StealTradeGood takes units from the current one
 * only, and Reset clears both. Steals notify the battle manager, subtract from the knapsack and,
 * in a live attack on a real player outside world war and replays, save the player model.
 * UpdateSecondaryDisplay uses the display captured by InitOnceOnCreateNew, so that method must run
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeGoodContainerHelper : IHelper
{
	EntityController ec;
    Display m_display;

    public TradeGoodContainerHelper(EntityController ec)
	{
		this.ec = ec;
        m_initialLootableTradeGoods = new Dictionary<TagEnum, int>();
        m_lootableTradeGoods = new Dictionary<TagEnum, int>();
	}

	/// <summary>
	/// Town halls add nothing. Every collectible whose config is not random-filtered gets one bar
	/// showing its current count against the building's COLLECTIBLES stat, so all bars share the
	/// same max.
	/// </summary>
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		if (!ec.GetTagComponent().HasTag(TagEnum.town_hall))
		{
			TagEnum key = TagEnum.COLLECTIBLES;
			float max = ec.pm.GetTotalStat(key);

			foreach (CollectibleConfig config in Main.gameConfig.collectibles)
			{
				float current = TradeGoodsManager.Instance.GetTradeGoodCountByTag(config.tag);

				if (!config.GetFilterRandom())
				{
					InfoBarData item = new InfoBarData
					{
						subtitle = CollectibleConfig.Get(config.tag).GetDisplayName(),
						title = NumericFormatter.ToDelimitedString(current) + " / " + NumericFormatter.ToDelimitedString(max),
						max = max,
						spriteId = "icon_action_" + Tag.GetStringFromTag(config.tag),
						current = current
					};
					infoBarDataList.Add(item);
				}
			}
		}
	}

	public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
	{
		if (!ec.GetTagComponent().HasTag(TagEnum.town_hall))
		{
			// One InfoBarData value is filled in for each collectible; it is a struct, so each Add
			// stores a copy with that collectible's values.
			InfoBarData item = new InfoBarData();
			TagEnum key = TagEnum.COLLECTIBLES;
			int totalStat = ec.pm.GetTotalStat(key);
			int maxLevelAmount = ec.GetMaxLevelAmount(key);
			int nextLevelAmount = ec.GetNextLevelAmount(key);
			foreach (CollectibleConfig config in Main.gameConfig.collectibles)
			{
				if (!config.GetFilterRandom())
				{
					item.subtitle = CollectibleConfig.Get(config.tag).GetDisplayName();
					item.title = NumericFormatter.ToDelimitedString(totalStat);
					// When nextLevelAmount is zero or less, changedAmount keeps the default value
					// of the freshly created struct.
					if (nextLevelAmount > 0)
					{
						item.changedAmount = NumericFormatter.ToDelimitedString(nextLevelAmount);
					}
					item.spriteId = "icon_action_" + Tag.GetStringFromTag(config.tag);
					item.max = maxLevelAmount;
					item.current = totalStat;
					infoBarDataList.Add(item);
				}
			}
		}
	}
	

    /// <summary>
    /// Returns the first key with a positive count in the dictionary's enumeration order. Returns
    /// TagEnum.NULL when no key qualifies.
    /// </summary>
    public TagEnum GetAvailableBattleTradeGood()
    {
        if (m_lootableTradeGoods.Count > 0)
        {
            foreach (KeyValuePair<TagEnum, int> item in m_lootableTradeGoods)
            {
                if (item.Value > 0)
                    return item.Key;
            }
        }

        return TagEnum.NULL;
    }

    /// <summary>
    /// Hands out the live dictionary, so callers see later steals. Returns null rather than an
    /// empty dictionary when nothing is lootable.
    /// </summary>
    public Dictionary<TagEnum, int> GetAvailableBattleTradeGoodDictionary()
    {
        if (m_lootableTradeGoods.Count > 0)
            return m_lootableTradeGoods;

        return null;
    }

    Dictionary<TagEnum, int> m_lootableTradeGoods;
    Dictionary<TagEnum, int> m_initialLootableTradeGoods;

    /// <summary>
    /// Sums the initial counts, which steals never lower. Only Reset brings the total back to zero.
    /// </summary>
    public int GetInitialBattleTradeGoodsAvailable()
    {
        int totalAmount = 0;
        foreach (int item in m_initialLootableTradeGoods.Values)
        {
            totalAmount += item;
        }
        return totalAmount;
    }

    /// <summary>
    /// Each call adds one unit to both maps. A tag registered three times counts 3 in each.
    /// </summary>
    public void InitLootableTradeGoodContainer(TagEnum key)
    {
        if (m_lootableTradeGoods.ContainsKey(key))
        {
            m_lootableTradeGoods[key]++;
        }
        else
        {
            m_lootableTradeGoods[key] = 1;
        }

        if (m_initialLootableTradeGoods.ContainsKey(key))
        {
            m_initialLootableTradeGoods[key]++;
        }
        else
        {
            m_initialLootableTradeGoods[key] = 1;
        }
    }

	/// <summary>
	/// m_display is read by UpdateSecondaryDisplay, which depends on this assignment.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
        m_display = ec.display;
		
	}

	public void Reset()
	{
        m_lootableTradeGoods.Clear();
        m_initialLootableTradeGoods.Clear();
	}

    /// <summary>
    /// An unknown key is logged and nothing else happens. Otherwise one unit is taken, and the key
    /// is removed once its count reaches 0, so GetAvailableBattleTradeGood no longer returns it.
    /// </summary>
    public void StealTradeGood(TagEnum key)
    {
        if (!m_lootableTradeGoods.ContainsKey(key))
        {
            DBG.Log("Tried to steal a trade good the building didn't have.", DBG.LogSeverity.SEVERE);
            return;
        }

        m_lootableTradeGoods[key]--;
        if (m_lootableTradeGoods[key] < 1)
        {
            m_lootableTradeGoods.Remove(key);
        }

		Main.GetInstance().battleMgr.OnCollectibleLooted( key );

        // Also update the player's knapsack so that trade good doesn't respawn
		KnapsackAPI.Instance.AddOrSubMaterialBagGoods(key, -1, true);

        // The player model is saved only for a live attack on a real player, never in world war or
        // replay.
        if (Main.GetInstance().IsAttackingRealPerson() && !Main.GetInstance().battleMgr.IsWorldWar() && !Main.GetInstance().IsInReplay())
        {
            if (ec != null)
            {
                Main.GetInstance().SavePlayerModel(ec.pm);
            }
        }
    }

    /// <summary>
    /// Checks only that the key is present. The amount goes to the battle manager and the knapsack,
    /// while this helper's own counts stay unchanged.
    /// </summary>
    public void StealTradeGoodOnce(TagEnum key, int amount)
    {
        if (!m_lootableTradeGoods.ContainsKey(key))
        {
            DBG.Log("Tried to steal a trade good the building didn't have.", DBG.LogSeverity.SEVERE);
            return;
        }
		
		Main.GetInstance().battleMgr.OnCollectibleLootedOnce( key, amount );

		// Also update the player's knapsack so that trade good doesn't respawn
		KnapsackAPI.Instance.AddOrSubMaterialBagGoods(key, -1 * amount, true);

		// Taken after the knapsack subtraction so the saved state includes it. It is built even
		// when the upload below is skipped.
		object knapsackSaveObject = KnapsackGoodsDataManager.Instance.GetSaveObject(true);

        if (Main.GetInstance().IsAttackingRealPerson() && !Main.GetInstance().battleMgr.IsWorldWar() && !Main.GetInstance().IsInReplay())
        {
            if (ec != null)
            {
                Main.GetInstance().SavePlayerModel(ec.pm);
                // Sends the knapsack state along with the player model so the looted goods are
                // stored server-side too.
                Main.GetInstance().GetServer().UpdatePlayerBlob(ec.pm.id, Player.PlayerBlobType.Knapsack, knapsackSaveObject, null);
            }
        }
    }

    public void UpdateSecondaryDisplay()
    {
        // The storage art is left alone while the building is upgrading.
        if (ec.IsUpgrading())
        {
            return;
        }

        string state = string.Empty;
        int level = ec.GetLevel();
        string buildingArtSetPrefix = NationConfig.GetBuildingArtSetPrefix(ec);
        if (!string.IsNullOrEmpty(buildingArtSetPrefix))
        {
            state = buildingArtSetPrefix + "_";
        }
        // For example, prefix "x" at level 3 gives "x_level_3". Without a prefix it gives
        // "level_3".
        state = state + "level_" + level;

        float totalStorageAmount = 0f;
        float totalStorageCapacity = ec.pm.GetTotalStat(TagEnum.COLLECTIBLES);
        
        foreach (CollectibleConfig config in Main.gameConfig.collectibles)
        {
            totalStorageAmount += TradeGoodsManager.Instance.GetTradeGoodCountByTag(config.tag);
        }

        // The stat is treated as the capacity for each collectible, while the amount sums all of
        // them. For example, a stat of 1000 with 4 collectibles and 1800 stored gives 1800 / 4000
        // = 0.45, which is "_half". A stat of 0 with nothing stored gives NaN, which fails every
        // comparison below.
        totalStorageCapacity *= Main.gameConfig.collectibles.Count;
        float percent = totalStorageAmount / totalStorageCapacity;

        // A Mongol storage gets "_full" when anything is stored and otherwise keeps the plain
        // level state.
        if (ec.entityId == TagEnum.mongol_tradegood_storage)
        {
            // Mongol tradegood storages only show an icon indicating whether they can be looted or not
            if (totalStorageAmount > 0)
            {
                state = state + "_full";
            }
        }
        else
        {
            // Values at 0.1 and below fall through to the empty state.
            if (percent > 0.1f && percent < 0.4f)
            {
                state = state + "_low";
            }
            else if (percent >= 0.4f && percent < 0.8f)
            {
                state = state + "_half";
            }
            else if (percent >= 0.8f)
            {
                state = state + "_full";
            }
            else
            {
                // An empty state goes through the same HasSecondaryState check below.
                state = string.Empty;
            }
        }
        
        // A state the display doesn't know clears the secondary layer instead of changing it.
        if (m_display.HasSecondaryState(state))
        {
            m_display.ChangeSecondaryState(state);
        }
        else
        {
            m_display.RemoveCurrentState("secondary");
        }
    }
}
