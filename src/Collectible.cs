    /*
     * Grants collectibles and trade goods from map entities, combat results and direct rewards,
     * and checks each grant against a per-good capacity where -1 means no limit. For map entities,
     * CollectibleRoll finds the drop config. AddTradeGoodByTagenum then passes a lucky-marble
     * check, rolls an amount for the player's age, clamps it to capacity and adds tech bonuses. It
     * stores the result through TradeGoodsManager and updates statistics, lifetime quest stats,
     * messages and every trade-good container display. Combat rolls only compute (good, amount)
     * pairs for the caller to apply, while marble bags for a source key are sized by
     * GetTotalMarbles and GetLuckyMarbles from the current age, league rank and tech stats.
     */
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BgAnalysis;
    using UnityEngine;

    /// <summary>
    /// All members are static, and the two static collections are scratch buffers shared by every
    /// diamond-mine grant.
    /// </summary>
    public class Collectible
    {
        /// <summary>
        /// Scratch map from trade good to the amount granted in one diamond-mine grant, cleared at
        /// the start of each one. It is filled during the split and read afterwards, so messages
        /// and quest stats go out only after every container display has been refreshed. Duplicate
        /// keys in tradeGoodKey would make Add throw.
        /// </summary>
        private static Dictionary<TagEnum, int> tradeMassage = new Dictionary<TagEnum, int>();
        /// <summary>
        /// Scratch list of the chunks a diamond-mine pool is split into; each chunk is removed as
        /// it is handed to a good.
        /// </summary>
        private static List<int> randAmountList = new List<int>();

        /// <summary>
        /// Shows a capacity warning only once the player's age is above 1, so nothing shows in the
        /// first age. The localized format receives icon, error color, display name and end markup
        /// as arguments 0 to 3.
        /// </summary>
        public static void CapacityErrorMessage(TagEnum collectibleId)
        {
            if (Main.GetInstance().pm.GetAge() > 1)
            {
                object[] objArray1 = new object[] { UIMarkup.GetResourceTextIcon(collectibleId), UIMarkup.errorColor, CollectibleConfig.Get(collectibleId).GetDisplayName(), UIMarkup.endMarkup };
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("collectible_capacity_reached"), objArray1));
            }
        }

        /// <summary>
        /// Collects from a map entity. Any entity tagged mine uses the GoldMine drop config, and
        /// the tutorial deer and fruit tree use the normal deer and fruit_tree configs. It returns
        /// (NULL, 0) on every path, even after a grant, so the grant reaches the player only
        /// through side effects. With no drop config nothing is granted and no sound plays.
        /// </summary>
        public static KeyValuePair<TagEnum, int> CollectibleRoll(EntityController ec, bool ignoreCap = false, bool isHunt = false)
        {
            TagEnum entityId = ec.entityId;
            if (ec.GetTagComponent().HasTag(TagEnum.mine))
            {
                entityId = TagEnum.GoldMine;
            }
            if ((entityId == TagEnum.FTUE_deer) || (entityId == TagEnum.FTUE_deer1))
            {
                entityId = TagEnum.deer;
            }
            else if (entityId == TagEnum.FTUE_fruit_tree)
            {
                entityId = TagEnum.fruit_tree;
            }
            TradeGoodDropConfig config = TradeGoodDropConfig.Get(entityId);
            if (config == null)
            {
                return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
            }
            PlayerModel pm = Main.GetInstance().pm;
            int age = pm.GetAge();
            // The remapped id is used only to find the config; AddTradeGoodByTagenum still reads
            // ec.entityId for its lucky check and bonuses.
            AddTradeGoodByTagenum(pm, config, age, ignoreCap, ec, isHunt);
            // Plays even when nothing was granted; a successful grant has already played the same
            // sound inside AddTradeGoodByTagenum.
            AudioMgr.Play(TagEnum.resource_collected);
            return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
        }

        /// <summary>
        /// Grants goods from a drop config. Event and tech diamond mines go to the split branch
        /// further down. Every other entity first needs CheckForLuckyMarble to pass for its own id
        /// (tutorial ids use deer and fruit_tree), and a false result returns (NULL, 0) with
        /// nothing granted. The loop grants to the first key that still has room and returns that
        /// key with the amount. Full keys get a capacity warning and are passed over, and if all
        /// are full it returns (first key, 0). Both fallback returns read tradeGoodKey[0], so the
        /// config needs at least one key.
        /// </summary>
        public static KeyValuePair<TagEnum, int> AddTradeGoodByTagenum(PlayerModel pm, TradeGoodDropConfig config, int age, bool ignoreCap, EntityController ec, bool isHunt = false)
        {
            if ((ec.entityId != TagEnum.event_diamond_mine) && (ec.entityId != TagEnum.tech_diamond_mine))
            {
                if ((ec.entityId == TagEnum.FTUE_deer) || (ec.entityId == TagEnum.FTUE_deer1))
                {
                    if (!pm.CheckForLuckyMarble(TagEnum.deer))
                    {
                        return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
                    }
                }
                else if (ec.entityId == TagEnum.FTUE_fruit_tree)
                {
                    if (!pm.CheckForLuckyMarble(TagEnum.fruit_tree))
                    {
                        return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
                    }
                }
                else if (!pm.CheckForLuckyMarble(ec.entityId))
                {
                    return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
                }
                int amountSum = 0;
                for (int i = 0; i < config.tradeGoodKey.Length; i++)
                {
                    int tradeGoodCountByTag = TradeGoodsManager.Instance.GetTradeGoodCountByTag(config.tradeGoodKey[i]);
                    int capacity = 0;
                    // Material collectibles share the COLLECTIBLES max stat once a town hall
                    // exists and are capped at 4 before that. Other goods use their own configured
                    // capacity, where -1 means no limit.
                    if (CollectibleConfig.GetMarterials(config.tradeGoodKey[i]) != null)
                    {
                        if (Main.GetInstance().tagQuery.Get(TagEnum.town_hall).Count > 0)
                        {
                            capacity = pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);
                        }
                        else
                        {
                            capacity = 4;
                        }
                    }
                    else
                    {
                        capacity = CollectibleConfig.GetCapacity(config.tradeGoodKey[i]);
                    }
                    if (ignoreCap || (tradeGoodCountByTag < capacity) || (capacity == -1))
                    {
                        // Rolls within the min and max of the age's loot entry, then clamps to the
                        // room left. Example: capacity 10, count 8, roll 5 gives 13 > 10, so the
                        // amount becomes 10 - 8 = 2. Max(0, …) keeps the amount from going
                        // negative when ignoreCap let a full good through.
                        amountSum = Util.RandomRangeInclusive(config.GetMarbleLootEntry(age).minAmount, config.GetMarbleLootEntry(age).maxAmount);
                        if ((amountSum + tradeGoodCountByTag) > capacity && capacity != -1)
                        {
                            amountSum = Mathf.Max(0, capacity - tradeGoodCountByTag);
                        }
                        // Only one bonus applies, because each later matching check overwrites the
                        // earlier one, so a fruit_tree or GoldMine bonus replaces a hunt bonus.
                        // The bonus is added after the clamp, so it can take the count past
                        // capacity. The fruit_tree and GoldMine checks read ec.entityId, so an
                        // entity that only carries the mine tag gets no metal bonus here.
                        int bonus = 0;
                        if (isHunt && (config.tradeGoodKey[i] == TagEnum.collectible_type6))
                        {
                            bonus = ec.pm.GetTotalStat(TagEnum.TECH_FUR_BONUS_VALUE);
                        }
                        if (isHunt && (config.tradeGoodKey[i] == TagEnum.collectible_type5))
                        {
                            bonus = ec.pm.GetTotalStat(TagEnum.TECH_LEATHER_BONUS_VALUE);
                        }
                        if (ec.entityId == TagEnum.fruit_tree)
                        {
                            bonus = ec.pm.GetTotalStat(TagEnum.TECH_WOOD_BONUS_VALUE);
                        }
                        if (ec.entityId == TagEnum.GoldMine)
                        {
                            bonus = ec.pm.GetTotalStat(TagEnum.TECH_METAL_BONUS_VALUE);
                        }
                        amountSum += bonus;
                        // Only the message depends on a positive amount; a zero amount still goes
                        // through InitTradeGoods, statistics and quest stats.
                        if (amountSum > 0)
                        {
                            RewardMessage(config.tradeGoodKey[i], ec, amountSum);
                        }
                        TradeGoodsManager.Instance.InitTradeGoods(config.tradeGoodKey[i], amountSum);
                        
                        BackgroundAnalysis.StatisticsItemsAdd(config.tradeGoodKey[i], amountSum, ChangeReason.MAP_OUTPUT);
                        // The per-good lifetime stat tag is built from the good's tag name plus
                        // "_collected".
                        QuestMgr.AddLifetimeStat(Tag.GetTagFromString(Tag.GetStringFromTag(config.tradeGoodKey[i]) + "_collected"), amountSum);
                        QuestMgr.AddLifetimeStat(TagEnum.trade_good_collected, amountSum);
                        QuestMgr.AddLifetimeStat(TagEnum.event_trade_good_collected, amountSum);
                        AudioMgr.Play(TagEnum.resource_collected);
                        // Refreshes every trade-good container so its secondary display shows the
                        // new count.
                        foreach (EntityController ec2 in Main.GetInstance().tagQuery.Get(TagEnum.trade_good_container))
                        {
                            ec2.UpdateSecondaryDisplay();
                        }
                        // Returning here means a config with several keys grants to one good per
                        // roll, the first in key order with room.
                        return new KeyValuePair<TagEnum, int>(config.tradeGoodKey[i], amountSum);
                    }
                    // Reached only when this key is full and ignoreCap is false; the loop then
                    // tries the next key.
                    CapacityErrorMessage(config.tradeGoodKey[i]);
                }
                return new KeyValuePair<TagEnum, int>(config.tradeGoodKey[0], amountSum);
            }
            // Diamond mines skip the lucky check and the capacity gate. Every key gets a share of
            // the pool, and warnings come afterwards for goods at or above capacity. The returned
            // amount is always 1, whatever was granted.
            int amount = 1;
            int diamondCapacity;
            // Same capacity rule as for material collectibles above, used here only for the
            // warnings after the grant.
            if (Main.GetInstance().tagQuery.Get(TagEnum.town_hall).Count > 0)
            {
                diamondCapacity = pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);
            }
            else
            {
                diamondCapacity = 4;
            }
            if (tradeMassage.Count > 0)
            {
                tradeMassage.Clear();
            }
            if (randAmountList.Count > 0)
            {
                randAmountList.Clear();
            }
            // The pool is the loot entry's maxAmount, not a roll, plus the diamond-mine tech bonus
            // for event mines only. 4 is taken off before splitting, and each key later gets its
            // chunk plus 1. So the total granted is maxAmount + bonus - 4 + number of keys.
            int amountDiamond = config.GetMarbleLootEntry(age).maxAmount;
            if (ec.entityId == TagEnum.event_diamond_mine)
            {
                amountDiamond += ec.pm.GetTotalStat(TagEnum.TECH_DIAMONDMINE_BONUS_VALUE);
            }
            int lastResInput = amountDiamond - 4;
            int amountRand = 0;
            int tradeGoodCount = 0;
            // Up to keys-1 random chunks are cut from the pool, and the rest is appended after the
            // loop. Once the pool is 1 or less, the remaining chunks are 0.
            for (int n = 0; n < config.tradeGoodKey.Length - 1; n++)
            {
                if (lastResInput <= 1)
                {
                    Debug.LogError(lastResInput);
                    randAmountList.Add(0);
                    continue;
                }
                // Example: maxAmount 10 with three keys gives a pool of 6. If the rolls are 2 and
                // then 3, the list holds 2 and 3 and the leftover 1 is appended below, giving [2,
                // 3, 1]. The keys then receive 3, 4 and 2, a total of 9.
                amountRand = Util.RandomRange(1, lastResInput);
                randAmountList.Add(amountRand);
                lastResInput -= amountRand;
            }
            // The remainder goes in last, so the chunks always sum to the starting pool and the
            // list holds exactly one entry per key.
            randAmountList.Add(lastResInput);
            for (int j = 0; j < config.tradeGoodKey.Length; j++)
            {
                tradeGoodCount = TradeGoodsManager.Instance.GetTradeGoodCountByTag(config.tradeGoodKey[j]);
                // Each key takes a randomly chosen remaining chunk, which is then removed. The
                // pairing of chunks to goods is shuffled, and every chunk is used once.
                amountRand = Util.RandomRange(0, randAmountList.Count);
                TradeGoodsManager.Instance.InitTradeGoods(config.tradeGoodKey[j], randAmountList[amountRand] + 1);
                
                BackgroundAnalysis.StatisticsItemsAdd(config.tradeGoodKey[j], randAmountList[amountRand] + 1, ChangeReason.MAP_OUTPUT);
                tradeMassage.Add(config.tradeGoodKey[j], randAmountList[amountRand] + 1);
                randAmountList.RemoveAt(amountRand);
            }
            // Displays refresh before the reward messages and stats are sent from tradeMassage.
            foreach (EntityController ec3 in Main.GetInstance().tagQuery.Get(TagEnum.trade_good_container))
            {
                ec3.UpdateSecondaryDisplay();
            }
            foreach (KeyValuePair<TagEnum, int> record in tradeMassage)
            {
                RewardMessage(record.Key, ec, record.Value);
                // Unlike the other branch, diamond grants are also recorded as resources with
                // GETRESON.NONE, on top of the item record made during the split.
                BackgroundAnalysis.StatisticsResourcesAdd(record.Key, record.Value, GETRESON.NONE);
                QuestMgr.AddLifetimeStat(Tag.GetTagFromString(Tag.GetStringFromTag(record.Key) + "_collected"), record.Value);
                QuestMgr.AddLifetimeStat(TagEnum.trade_good_collected, record.Value);
                QuestMgr.AddLifetimeStat(TagEnum.event_trade_good_collected, record.Value);
                AudioMgr.Play(TagEnum.resource_collected);
            }
            // Warnings use >= because the goods were already added, so a good that has just
            // reached diamondCapacity also warns.
            for (int i = 0; i < config.tradeGoodKey.Length; i++)
            {
                tradeGoodCount = TradeGoodsManager.Instance.GetTradeGoodCountByTag(config.tradeGoodKey[i]);
                if (tradeGoodCount >= diamondCapacity)
                {
                    CapacityErrorMessage(config.tradeGoodKey[i]);
                }
            }
            return new KeyValuePair<TagEnum, int>(config.tradeGoodKey[0], amount);
        }

        /// <summary>
        /// Picks a tag by weight: each entry in fuzzedTags is added to a list as many times as its
        /// fuzzed weight, then one slot is chosen at random. Example: weights 3 and 1 give [A, A,
        /// A, B], so A comes up 3 times in 4. fuzzedTags must line up with fuzzedWeight by index.
        /// </summary>
        private static TagEnum GetRandomHuntable(MarbleLootTableEntryConfig config)
        {
            List<TagEnum> weightTags = new List<TagEnum>();
            int weightIndex = 0;
            List<FuzzedInt> fuzzedWeight = config.fuzzedWeight;

            foreach (FuzzedInt weight in fuzzedWeight)
            {
                // The loop bound calls Get, with the shared marbleCoefficients passed by ref, on
                // every test rather than once per weight.
                for (int j = 0; j < weight.Get(ref MarbleLootTableEntryConfig.marbleCoefficients); j++)
                {

                    weightTags.Add(config.fuzzedTags[weightIndex]);

                }
                weightIndex++;
            }
            int randomIndex = Util.RandomRange(0, weightTags.Count);
            return weightTags[randomIndex];
        }

        /// <summary>
        /// Computes league-icon drops for a combat result without granting them. victoryCount 4 and
        /// 5 select their own drop sources, and any other value uses plain combat. It returns an
        /// empty list in rails mode, when the source has no config (logged as an error), when the
        /// lucky check fails, or when the player's league rank has no loot entry. The lucky check
        /// runs before the capacity filter and the league entry lookup.
        /// </summary>
        public static List<KeyValuePair<TagEnum, int>> CombatRollList(int victoryCount, bool ignoreCap = false)
        {
            List<KeyValuePair<TagEnum, int>> result = new List<KeyValuePair<TagEnum, int>>();

            TagEnum combatSourceKey = TagEnum.combat;


            if (victoryCount == 4)
            {
                combatSourceKey = TagEnum.combat_4stars;
            }

            if (victoryCount == 5)
            {
                combatSourceKey = TagEnum.combat_5stars;
            }

            if (RailsMgr.Instance.IsEnabled())
            {
                return result;
            }

            LeagueIconDropConfig config = LeagueIconDropConfig.Get(combatSourceKey);
            if (config == null)
            {
                Debug.LogError(">>>>>>>>>>null" + combatSourceKey);
                return result;
            }

            PlayerModel pm = Main.GetInstance().pm;
            if (!pm.CheckForLuckyMarble(combatSourceKey))
            {
                return result;
            }

            // League rank key is league id, underscore, division, built the same way in
            // GetLuckyMarbles and GetTotalMarbles.
            string leagueRank = pm.GetLeague().id.ToString() + "_" + pm.GetLeague().division;


            List<TagEnum> dropTags = new List<TagEnum>();

            for (int i = 0; i < config.leagueIconKey.Length; i++)
            {
                int tradeGoodCountByTag = TradeGoodsManager.Instance.GetTradeGoodCountByTag(config.leagueIconKey[i]);

                int maxCapacity = CollectibleConfig.GetCapacity(config.leagueIconKey[i]);

                // Uses <=, so an icon exactly at capacity still qualifies; its clamped amount
                // below comes out as 0 and is still added to the result.
                if (ignoreCap || maxCapacity == -1 || tradeGoodCountByTag <= maxCapacity)
                {
                    dropTags.Add(config.leagueIconKey[i]);
                }
            }

            MarbleLootTableEntryConfig luckEntry = config.GetMarbleLootEntry(leagueRank);
            if (luckEntry == null)
            {
                return result;
            }

            for (int i = 0; i < dropTags.Count; i++)
            {
                // Only the first LeagueAmountConfig entry whose tag matches is used, and a tag
                // with no entry in the league's table yields nothing.
                for (int j = 0; j < luckEntry.LeagueAmountConfig.Count; j++)
                {
                    if (luckEntry.LeagueAmountConfig[j].leagueRankTag == dropTags[i])
                    {
                        int tradeGoodCountByTag = TradeGoodsManager.Instance.GetTradeGoodCountByTag(dropTags[i]);

                        int maxCapacity = CollectibleConfig.GetCapacity(dropTags[i]);

                        int amount = 0;
                        // Equal min and max skip the random call. Clamp example: count 9, capacity
                        // 10, roll 3 gives 12 > 10, so the amount becomes 1.
                        if (luckEntry.LeagueAmountConfig[j].minAmount == luckEntry.LeagueAmountConfig[j].maxAmount)
                        {
                            amount = luckEntry.LeagueAmountConfig[j].minAmount;
                        }
                        else
                        {
                            amount = Util.RandomRangeInclusive(luckEntry.LeagueAmountConfig[j].minAmount, luckEntry.LeagueAmountConfig[j].maxAmount);
                        }

                        if (!ignoreCap && (amount + tradeGoodCountByTag) > maxCapacity && maxCapacity != -1)
                        {
                            amount = maxCapacity - tradeGoodCountByTag;
                        }

                        result.Add(new KeyValuePair<TagEnum, int>(dropTags[i], amount));
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rolls one combat drop from the trade-good drop config for the combat source and returns
        /// it for the caller to grant. The steps run in this order: rails check, config lookup,
        /// weighted pick of a good, lucky check, capacity check, amount roll, clamp and bonus. Any
        /// early exit returns (NULL, 0).
        /// </summary>
        public static KeyValuePair<TagEnum, int> CombatRoll(int victoryCount, bool ignoreCap = false)
        {
            TagEnum combatSourceKey = TagEnum.combat;

            if (victoryCount == 4)
            {
                combatSourceKey = TagEnum.combat_4stars;
            }

            if (victoryCount == 5)
            {
                combatSourceKey = TagEnum.combat_5stars;
            }

            if (RailsMgr.Instance.IsEnabled())
            {
                return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
            }

            TradeGoodDropConfig config = TradeGoodDropConfig.Get(combatSourceKey);
            if (config == null)
            {
                return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
            }

            PlayerModel pm = Main.GetInstance().pm;
            int age = pm.GetAge();

            TagEnum entityId = TagEnum.NULL;
            // Each pass overwrites entityId, so the result is the pick from the last pass, and
            // every pass draws from the same age entry. With no keys it stays NULL.
            for (int i = 0; i < config.tradeGoodKey.Length; i++)
            {
                entityId = GetRandomHuntable(config.GetMarbleLootEntry(age));
            }
            if (!pm.CheckForLuckyMarble(combatSourceKey))
            {
                return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
            }
            int tradeGoodCountByTag = TradeGoodsManager.Instance.GetTradeGoodCountByTag(entityId);

            // Every combat drop uses the COLLECTIBLES max stat as its cap, whatever the good's own
            // configured capacity, and -1 is not treated as unlimited here.
            int maxCapacity = pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);

            // A good already at or above the cap yields nothing unless ignoreCap is set.
            if (!ignoreCap && (tradeGoodCountByTag >= maxCapacity))
            {
                return new KeyValuePair<TagEnum, int>(TagEnum.NULL, 0);
            }
            int amount = 0;
            if (config.GetMarbleLootEntry(age).minAmount == config.GetMarbleLootEntry(age).maxAmount)
            {
                amount = config.GetMarbleLootEntry(age).minAmount;
            }
            else
            {
                amount = Util.RandomRangeInclusive(config.GetMarbleLootEntry(age).minAmount, config.GetMarbleLootEntry(age).maxAmount);
            }

            if (!ignoreCap && (amount + tradeGoodCountByTag) > maxCapacity)
            {
                amount = maxCapacity - tradeGoodCountByTag;
            }

            // For collectible types 3, 7, 8 and 9, the player's stat named by the same tag is
            // added after the clamp, so the returned amount can exceed the room left. Example:
            // room 1 after the clamp and stat 2 gives 3.
            int bonus = 0;
            if ((entityId == TagEnum.collectible_type3) || (entityId == TagEnum.collectible_type7) || (entityId == TagEnum.collectible_type8) || (entityId == TagEnum.collectible_type9))
            {
                bonus += pm.GetTotalStat(entityId);
            }
            return new KeyValuePair<TagEnum, int>(entityId, amount + bonus);
        }

        /// <summary>
        /// Builds a marble bag for a source that has either a trade-good or a league-icon drop
        /// config. Both branches size it from GetTotalMarbles and GetLuckyMarbles and then fill it.
        /// Returns null when the source has neither config.
        /// </summary>
        public static MarbleBag CreateTradeGoodDropBag(TagEnum sourceKey)
        {
            if (TradeGoodDropConfig.Get(sourceKey) != null)
            {
                MarbleBag result = new MarbleBag();
                result.SetBagSize(GetTotalMarbles(sourceKey));
                result.SetNumLuckyMarbles(GetLuckyMarbles(sourceKey));
                result.RefillBag();
                return result;
            }
            else if (LeagueIconDropConfig.Get(sourceKey) != null)
            {
                MarbleBag result = new MarbleBag();
                result.SetBagSize(GetTotalMarbles(sourceKey));
                result.SetNumLuckyMarbles(GetLuckyMarbles(sourceKey));
                result.RefillBag();
                return result;
            }
            return null;

        }
        /// <summary>
        /// Reads the crown value straight from the collectible's config.
        /// </summary>
        public static int GetCrownValue(TagEnum id)
        {
            return CollectibleConfig.Get(id).crownValue;
        }
        /// <summary>
        /// Counts lucky marbles for a source bag as the loot entry's luckyMarbles plus a tech
        /// bonus. Combat sources read the league-rank entry of the league-icon config and fall
        /// through to the trade-good config only when that entry is missing. Other sources use the
        /// age entry of the trade-good config. Returns 0 without either config.
        /// </summary>
        public static int GetLuckyMarbles(TagEnum sourceKey)
        {
            float percent;
            int age = Main.GetInstance().pm.GetAge();
            TradeGoodDropConfig config = TradeGoodDropConfig.Get(sourceKey);
            LeagueIconDropConfig combat_config = null;
            if (sourceKey == TagEnum.combat || sourceKey == TagEnum.combat_4stars || sourceKey == TagEnum.combat_5stars)
            {
                combat_config = LeagueIconDropConfig.Get(sourceKey);
            }
            if (config == null && combat_config == null)
            {
                return 0;
            }

            int bonus = 0;
            string leagueRank = Main.GetInstance().pm.GetLeague().id + "_" + Main.GetInstance().pm.GetLeague().division;

            if (sourceKey == TagEnum.combat || sourceKey == TagEnum.combat_4stars || sourceKey == TagEnum.combat_5stars)
            {
                if (combat_config != null && combat_config.GetMarbleLootEntry(leagueRank) != null)
                {
                    switch (sourceKey)
                    {
                        case TagEnum.combat:
                        case TagEnum.combat_5stars:
                        case TagEnum.combat_4stars:
                            // Converts a chance stat in percent into whole marbles, with percent
                            // as the share of the bag one marble stands for (100 / totalMarbles in
                            // integer division). Example: 10 marbles make each one 10 percent, so
                            // a 25 percent tech chance adds floor(25 / 10) = 2 lucky marbles. The
                            // bonus applies only while lucky marbles are fewer than the total.
                            if (Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_DIAMOND_CHANCE) > 0 && combat_config.GetMarbleLootEntry(leagueRank).luckyMarbles < combat_config.GetMarbleLootEntry(leagueRank).totalMarbles)
                            {
                                percent = Mathf.FloorToInt(100 / combat_config.GetMarbleLootEntry(leagueRank).totalMarbles);
                                bonus = Mathf.FloorToInt(Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_DIAMOND_CHANCE) / percent);
                            }
                            break;
                    }
                    return combat_config.GetMarbleLootEntry(leagueRank).luckyMarbles + bonus;
                }
            }

            if (config != null)
            {
                // Each hunt or gather source reads its own tech chance stat: deer and boar
                // leather, rabbit, fox and bear fur, fruit_tree cider and GoldMine metal. Any
                // other key gets no bonus, and the conversion matches the combat case.
                switch (sourceKey)
                {
                    case TagEnum.deer:
                    case TagEnum.boar:
                        if (Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_LEATHER_CHANCE) > 0 && config.GetMarbleLootEntry(age).luckyMarbles < config.GetMarbleLootEntry(age).totalMarbles)
                        {
                            percent = Mathf.FloorToInt(100 / config.GetMarbleLootEntry(age).totalMarbles);
                            bonus = Mathf.FloorToInt(Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_LEATHER_CHANCE) / percent);
                        }
                        break;
                    case TagEnum.rabbit:
                    case TagEnum.fox:
                    case TagEnum.bear:
                        if (Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_FUR_CHANCE) > 0 && config.GetMarbleLootEntry(age).luckyMarbles < config.GetMarbleLootEntry(age).totalMarbles)
                        {
                            percent = Mathf.FloorToInt(100 / config.GetMarbleLootEntry(age).totalMarbles);
                            bonus = Mathf.FloorToInt(Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_FUR_CHANCE) / percent);
                        }
                        break;
                    case TagEnum.fruit_tree:
                        if (Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_CIDER_CHANCE) > 0 && config.GetMarbleLootEntry(age).luckyMarbles < config.GetMarbleLootEntry(age).totalMarbles)
                        {
                            percent = Mathf.FloorToInt(100 / config.GetMarbleLootEntry(age).totalMarbles);
                            bonus = Mathf.FloorToInt(Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_CIDER_CHANCE) / percent);
                        }
                        break;
                    case TagEnum.GoldMine:
                        if (Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_METAL_CHANCE) > 0 && config.GetMarbleLootEntry(age).luckyMarbles < config.GetMarbleLootEntry(age).totalMarbles)
                        {
                            percent = Mathf.FloorToInt(100 / config.GetMarbleLootEntry(age).totalMarbles);
                            bonus = Mathf.FloorToInt(Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_METAL_CHANCE) / percent);
                        }
                        break;
                }
                return config.GetMarbleLootEntry(age).luckyMarbles + bonus;
            }
            return 0;
        }

        /// <summary>
        /// Picks uniformly among collectibles whose random filter is off.
        /// </summary>
        public static TagEnum GetRandomCollectible()
        {
            List<CollectibleConfig> collectibles = new List<CollectibleConfig>();
            for (int i = 0; i < Main.gameConfig.collectibles.Count; i++)
            {
                if (!Main.gameConfig.collectibles[i].GetFilterRandom())
                {
                    collectibles.Add(Main.gameConfig.collectibles[i]);
                }
            }
            return collectibles[Util.RandomRange(0, collectibles.Count)].tag;
        }

        /// <summary>
        /// Picks uniformly from all collectibles, without the random filter, using the battle
        /// random range.
        /// </summary>
        public static TagEnum GetRandomCollectibleForBattle()
        {
            return Main.gameConfig.collectibles[Util.RandomRangeForBattle(0, Main.gameConfig.collectibles.Count)].tag;
        }

        /// <summary>
        /// Sums crown value times count for each entry. Example: 2 goods worth 5 and 3 worth 1 give
        /// 13, and an empty list gives 0.
        /// </summary>
        public static int GetTotalCrownValue(List<KeyValuePair<TagEnum, int>> goods)
        {
            int val = 0;
            foreach (KeyValuePair<TagEnum, int> good in goods)
            {
                int value = GetCrownValue(good.Key);
                val += value * good.Value;
            }
            return val;
        }

        public static int GetCrownValueByCounts(TagEnum type, int count)
        {
            int val = GetCrownValue(type);
            return val * count;
        }

        /// <summary>
        /// Returns the bag size for a source: combat sources read the league-rank entry of the
        /// league-icon config, and others read the age entry of the trade-good config. Returns 0
        /// when the needed config is missing. Unlike GetLuckyMarbles, a combat source never falls
        /// back to a trade-good config.
        /// </summary>
        public static int GetTotalMarbles(TagEnum sourceKey)
        {
            if (sourceKey == TagEnum.combat || sourceKey == TagEnum.combat_5stars || sourceKey == TagEnum.combat_4stars)
            {
                LeagueIconDropConfig config = LeagueIconDropConfig.Get(sourceKey);
                string leagueRank = Main.GetInstance().pm.GetLeague().id + "_" + Main.GetInstance().pm.GetLeague().division;
                if (config != null && config.GetMarbleLootEntry(leagueRank) != null)
                {
                    return config.GetMarbleLootEntry(leagueRank).totalMarbles;
                }
            }
            else
            {
                int age = Main.GetInstance().pm.GetAge();
                TradeGoodDropConfig config = TradeGoodDropConfig.Get(sourceKey);
                if (config != null)
                {
                    return config.GetMarbleLootEntry(age).totalMarbles;
                }
            }
            return 0;
        }

        /// <summary>
        /// Lists the goods an entity can drop, with mine-tagged entities mapped to GoldMine, and
        /// returns an empty array when there is no config. Unlike CollectibleRoll, it does not
        /// remap the tutorial ids.
        /// </summary>
        public static TagEnum[] GetTradeGoodKey(EntityController ec)
        {
            TagEnum entityId = ec.entityId;
            if (ec.GetTagComponent().HasTag(TagEnum.mine))
            {
                entityId = TagEnum.GoldMine;
            }
            if (TradeGoodDropConfig.Get(entityId) == null)
            {
                return new TagEnum[0];
            }
            return TradeGoodDropConfig.Get(entityId).tradeGoodKey;

        }

        /// <summary>
        /// Grants amount of one collectible directly, doing nothing in rails mode. Capacity follows
        /// the same rule as map drops. The check only asks whether the count is below capacity, so
        /// a grant of several can go past it. When the good is full, only a capacity warning is
        /// shown.
        /// </summary>
        public static void GiveCollectible(TagEnum type, EntityController ec = null, bool ignoreCap = false, bool showMessage = true, int amount = 1)
        {
            if (RailsMgr.Instance.IsEnabled())
            {
                return;
            }

            PlayerModel pm;
            if (Main.GetInstance().IsInAttackState())
            {
                pm = Main.GetInstance().battleMgr.GetAttackerModel();
            }
            else
            {
                pm = Main.GetInstance().pm;
            }

            int tradeGoodCountByTag = TradeGoodsManager.Instance.GetTradeGoodCountByTag(type);

            int maxCapacity = 0;
            if (CollectibleConfig.GetMarterials(type) != null)
            {
                if (Main.GetInstance().tagQuery.Get(TagEnum.town_hall).Count > 0)
                {
                    maxCapacity = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);
                }
                else
                {
                    maxCapacity = 4;
                }
            }
            else
            {
                maxCapacity = CollectibleConfig.GetCapacity(type);
            }

            if (ignoreCap || (tradeGoodCountByTag < maxCapacity) || (maxCapacity == -1))
            {
                if (showMessage)
                {
                    RewardMessage(type, ec, amount);
                }
                TradeGoodsManager.Instance.InitTradeGoods(type, amount);
                // Statistics record BackgroundAnalysis.recordItemSource as the reason rather than
                // a fixed one.
                BackgroundAnalysis.StatisticsItemsAdd(type, amount, BackgroundAnalysis.recordItemSource);
                WinMgr.GetInstance().UpdateMercWin();
                WinMgr.GetInstance().UpdateTradeWin();
                QuestMgr.AddLifetimeStat(TagEnum.trade_good_collected, amount);
                QuestMgr.AddLifetimeStat(TagEnum.event_trade_good_collected, amount);
                foreach (EntityController ec2 in Main.GetInstance().tagQuery.Get(TagEnum.trade_good_container))
                {
                    ec2.UpdateSecondaryDisplay();
                }
                // The count reported to analytics is the one read before the grant, alongside the
                // capacity.
                Analytics.Platform.EarnEvent("looted", "rare", String.Empty, type, 1, 1,  0, 0, "bonus",
                    0, 0, 1, tradeGoodCountByTag, maxCapacity);
            }
            else
            {
                CapacityErrorMessage(type);
            }
        }

        /// <summary>
        /// Grants one collectible chosen by GetRandomCollectible under the same capacity rule. It
        /// returns that tag whether or not it was granted, so the result does not show whether the
        /// good was full. In rails mode it returns NULL without rolling.
        /// </summary>
        public static TagEnum GiveRandomCollectible(bool ignoreCap = false, EntityController ec = null)
        {
            if (RailsMgr.Instance.IsEnabled())
            {
                return TagEnum.NULL;
            }
            TagEnum tag = GetRandomCollectible();

            PlayerModel pm;
            if (Main.GetInstance().IsInAttackState())
            {
                pm = Main.GetInstance().battleMgr.GetAttackerModel();
            }
            else
            {
                pm = Main.GetInstance().pm;
            }

            int tradeGoodCountByTag = TradeGoodsManager.Instance.GetTradeGoodCountByTag(tag);

            int maxCapacity = 0;
            if (CollectibleConfig.GetMarterials(tag) != null)
            {
                if (Main.GetInstance().tagQuery.Get(TagEnum.town_hall).Count > 0)
                {
                    maxCapacity = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);
                }
                else
                {
                    maxCapacity = 4;
                }
            }
            else
            {
                maxCapacity = CollectibleConfig.GetCapacity(tag);
            }

            if (ignoreCap || (tradeGoodCountByTag < maxCapacity) || (maxCapacity == -1))
            {
                int amount = 1;
                // The reward message always shows here: bubble text over ec, or a global message
                // when ec is null.
                RewardMessage(tag, ec, amount);
                TradeGoodsManager.Instance.InitTradeGoods(tag, amount);
                BackgroundAnalysis.StatisticsItemsAdd(tag, amount, BackgroundAnalysis.recordItemSource);
                WinMgr.GetInstance().UpdateMercWin();
                WinMgr.GetInstance().UpdateTradeWin();
                QuestMgr.AddLifetimeStat(TagEnum.event_trade_good_collected, amount);
                foreach (EntityController ec2 in Main.GetInstance().tagQuery.Get(TagEnum.trade_good_container))
                {
                    ec2.UpdateSecondaryDisplay();
                }
                // Analytics records the source as "purchased" when no entity is given, otherwise
                // as the entity's tag name.
                Analytics.Platform.EarnEvent("gather", "random_trade_good", String.Empty, tag, 1, 1, 0, 0, ec == null ? "purchased" : Tag.GetStringFromTag(ec.entityId),0,0,1, tradeGoodCountByTag, maxCapacity);
                return tag;
            }
            CapacityErrorMessage(tag);
            return tag;
        }

        /// <summary>
        /// Counts how many collectible types have a count above zero, not how many items are held.
        /// </summary>
        public static int NumTypesOfCollectiblesInInventory()
        {
            int result = 0;
            List<CollectibleConfig> collectibles = Main.gameConfig.collectibles;
            foreach (CollectibleConfig collectible in collectibles)
            {
                if (TradeGoodsManager.Instance.GetTradeGoodCountByTag(collectible.tag) > 0)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Queues the good into the win screen inventory by its enum name. It then shows amount,
        /// icon and display name as bubble text over source, or as a localized global message when
        /// there is no source.
        /// </summary>
        public static void RewardMessage(TagEnum collectibleId, EntityController source, int amount)
        {
            WinMgr.GetInstance().QueueTradeGoodIntoInventory(collectibleId.ToString(), amount);
            if (source != null)
            {
                string collectibleMessage = NumericFormatter.ToDelimitedString(amount) + UIMarkup.GetResourceTextIcon(collectibleId) + " " + CollectibleConfig.Get(collectibleId).GetDisplayName();
                source.AddBubbleText(collectibleMessage);
            }
            else
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("collectible_received"), NumericFormatter.ToDelimitedString(amount), UIMarkup.GetResourceTextIcon(collectibleId), CollectibleConfig.Get(collectibleId).GetDisplayName()));
            }
        }

        /// <summary>
        /// Rebuilds a bag only when its size or lucky count differs from the values computed now
        /// from age, league and tech stats. A matching bag keeps its current contents, and a
        /// rebuilt bag is refilled.
        /// </summary>
        public static void ValidateMarbleBag(TagEnum key, MarbleBag bag)
        {
            int marbles = GetTotalMarbles(key);
            int luckyMarbles = GetLuckyMarbles(key);
            if ((marbles != bag.GetBagSize()) || (luckyMarbles != bag.GetNumLuckyMarbles()))
            {
                bag.SetBagSize(marbles);
                bag.SetNumLuckyMarbles(luckyMarbles);
                bag.RefillBag();
            }
        }

        /// <summary>
        /// True when any collectible config carries this tag.
        /// </summary>
        public static bool IsBelongCollectible(TagEnum m_key)
        {
            return Main.gameConfig.collectibles.Exists((CollectibleConfig collectible) => collectible.tag == m_key);
        }
    }
