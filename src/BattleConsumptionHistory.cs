/*
 * Records what a single battle used up and gained: looted food, gold, oil and trade goods,
 * consumed troops and spells, survivors, air units, general health, league rewards and assorted
 * flags. Per-tag counts are held as boxed values in dictionaries keyed by tag name strings, except
 * the air unit maps, which are keyed by TagEnum. GetSaveObject flattens everything into one
 * string-keyed dictionary and LoadObject rebuilds it with Convert calls, so scalars may arrive as
 * strings or as raw values. Reset allocates and empties every collection, the Update and Set
 * methods fill them during play, and the Get methods turn them back into typed dictionaries or
 * TroopModel lists. The three looted amounts live only inside FuzzedInt wrappers that share one
 * static coefficient set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleConsumptionHistory
{
    /// <summary>
    /// The backing wrapper is the only storage for this amount; the property below reads and writes
    /// it through the shared static amountCoefficients passed by reference, and the same pattern
    /// repeats for gold and oil.
    /// </summary>
    private FuzzedInt fuzzedFoodLooted = FuzzedInt.Create(ref amountCoefficients, 0);
    public int foodLooted
    {
        get
        {
            return fuzzedFoodLooted.Get(ref amountCoefficients);
        }
        set
        {
            fuzzedFoodLooted.Set(ref amountCoefficients, value);
        }
    }

    private FuzzedInt fuzzedGoldLooted = FuzzedInt.Create(ref amountCoefficients, 0);
    public int goldLooted
    {
        get
        {
            return fuzzedGoldLooted.Get(ref amountCoefficients);
        }
        set
        {
            fuzzedGoldLooted.Set(ref amountCoefficients, value);
        }
    }

    private FuzzedInt fuzzedOilLooted = FuzzedInt.Create(ref amountCoefficients, 0);
    public int oilLooted
    {
        get
        {
            return fuzzedOilLooted.Get(ref amountCoefficients);
        }
        set
        {
            fuzzedOilLooted.Set(ref amountCoefficients, value);
        }
    }
    
    

    public Dictionary<string, object> tradeGoodsLooted;// TagEnum -> Int
    public bool returningFromBattle;
    // The following are used only in case we are doing piecewise update
    // after reporting a battle
    public int storedGoldLooted;// TagEnum.Gold -> Int
    public int storedFoodLooted;// TagEnum.Food -> Int
    public int storedOilLooted;// TagEnum.Oil -> Int

    /// <summary>
    /// Written and read back through GetSaveObject and LoadObject like the other scalars, and
    /// zeroed by Reset.
    /// </summary>
    public int findNextMatchCost;// cost of the last find next match

    // The main entries are ordered by when they were consumed
    public Dictionary<string, object> troopsConsumed;// TagEnum -> Int
    public Dictionary<string, object> spellsConsumed;// TagEnum -> Int
    public bool mercsConsumed;
    public bool donatedTroopsConsumed; // Player used donated troops in this battle.
    // The following are display-only entires;
    // There are two situations in battle where "intended" food and gold
    // amounts (defender max gold) aren't deducted, even though the consumption
    // history records the intended amounts. Instead, we let the user go into
    // negative gold and food amounts: defensive modifier bonus, and upgrade
    // gold/food bonus.
    public bool defensiveBonus;
    public bool foodBonus;
    public bool goldBonus;
    public bool oilBonus;
    public bool isWorldWar;

    public int defenderAge;
    public int generalHealthPercent;
    public bool isPVP;
    /// <summary>
    /// Keyed by the general's tag name; a general without an entry reads back as 100 through
    /// GetGeneralHealthPercent.
    /// </summary>
    public Dictionary<string, object> generalHealthPercents; //Tag -> Int

    public Dictionary<string, object> survivors; // TagEnum -> Int
    /// <summary>
    /// Unlike the other per-tag maps these use TagEnum keys in memory, so saving goes through a
    /// Util conversion and loading parses string keys back into tags.
    /// </summary>
    public Dictionary<TagEnum, object> dead_air_units; // TagEnum -> Int
    public Dictionary<TagEnum, object> active_air_units; // TagEnum -> Int
    public Dictionary<string, object> leagueBattleRewards; // TagEnum -> Int

    /// <summary>
    /// One coefficient set shared by every instance and by all three loot wrappers, so Create, Get
    /// and Set calls always work against the same values.
    /// </summary>
    public static FuzzingCoefficients amountCoefficients;

    const int FAKE_RANDOM = 123456789;
    const uint AMOUNT_XOR1 = 1202471900;
    const uint AMOUNT_XOR2 = 2542449135;

    /// <summary>
    /// The static constructor runs before the first instance is built, so amountCoefficients is
    /// filled before the field initializers above call FuzzedInt.Create with it.
    /// </summary>
    static BattleConsumptionHistory()
    {
        amountCoefficients = new FuzzingCoefficients()
        {
            random = FAKE_RANDOM,
            xor1 = AMOUNT_XOR1,
            xor2 = AMOUNT_XOR2,
        };
    }
    
    public BattleConsumptionHistory()
    {
    }

    /// <summary>
    /// Removes the entry stored under the tag's string name and does nothing if it is absent;
    /// survivors must already be allocated, which Reset or LoadObject ensure.
    /// </summary>
    public void ClearSurvivorsByType(TagEnum type)
    {
        survivors.Remove(type.ToString());
    }
    
    /// <summary>
    /// Copies each entry into a typed dictionary by unboxing, which needs every stored value to be
    /// a boxed int; UpdateActiveAirUnits stores ints, so its entries always qualify.
    /// active_air_units must be non-null here.
    /// </summary>
    public Dictionary<TagEnum, int> GetActiveAirUnits()
    {
        Dictionary<TagEnum, int> returnDictionary = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
        
        foreach(KeyValuePair<TagEnum, object> kvp in active_air_units)
        {
            returnDictionary[kvp.Key] = (int) kvp.Value;
        }

        return returnDictionary;
    }

    /// <summary>
    /// Allocates the map on first use so that a call before Reset or LoadObject returns 0 instead
    /// of failing; any tag without an entry also yields 0.
    /// </summary>
    public int GetActiveAirUnitsByTag(TagEnum tag)
    {
        if (active_air_units == null)
        {
            active_air_units = new Dictionary<TagEnum, object>();
        }
        if (!active_air_units.ContainsKey(tag))
        {
            return 0;
        }
        return (int)active_air_units[tag];
    }
    
    public Dictionary<TagEnum, int> GetDeadAirUnits()
    {
        Dictionary<TagEnum, int> returnDictionary = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
        
        foreach(KeyValuePair<TagEnum, object> kvp in dead_air_units)
        {
            returnDictionary[kvp.Key] = (int) kvp.Value;
        }

        return returnDictionary;
    }

    /// <summary>
    /// Unlike the active variant, this does not allocate the map, so dead_air_units must already
    /// exist, which Reset, LoadObject or UpdateDeadAirUnits ensure.
    /// </summary>
    public int GetDeadAirUnitsByTag(TagEnum tag)
    {
        if (!dead_air_units.ContainsKey(tag))
        {
            return 0;
        }
        return (int)dead_air_units[tag];
    }

    /// <summary>
    /// Looks the general up by tag name and returns 100 when no entry exists, so a general never
    /// recorded counts as full health; Convert.ToInt32 accepts both boxed ints and numeric strings
    /// from loaded data.
    /// </summary>
    public int GetGeneralHealthPercent(TagEnum general)
    {
        string generalStr = general.ToString();
        if (generalHealthPercents.ContainsKey(generalStr))
        {
            return Convert.ToInt32(generalHealthPercents[generalStr]);
        }else
        {
            return 100;
        }
    }
    
    /// <summary>
    /// Returns an empty dictionary when leagueBattleRewards is null, so callers never receive null;
    /// string keys are parsed into tags and values unboxed as int.
    /// </summary>
    public Dictionary<TagEnum, int> GetLeagueBattleRewards()
    {
        Dictionary<TagEnum, int> returnDictionary = new Dictionary<TagEnum, int>();
        if(leagueBattleRewards != null)
        {
            foreach(KeyValuePair<string, object> kvp in leagueBattleRewards)
            {
                TagEnum keyTag = Tag.GetTagFromString(kvp.Key);
                returnDictionary[keyTag] = (int) kvp.Value;
            }
        }

        return returnDictionary;
    }

    /// <summary>
    /// Most scalars are written as strings via ToString, for example 250 becomes "250" and true
    /// becomes "True", while isPVP is stored as a raw bool. The collections are placed by
    /// reference, so later changes to them show through the returned object. The air unit maps go
    /// through a Util helper because their keys are TagEnum rather than string.
    /// </summary>
    public object GetSaveObject()
    {
        var ret = new Dictionary<string, object>();
        ret["foodLooted"] = foodLooted.ToString();
        ret["goldLooted"] = goldLooted.ToString();
        ret["oilLooted"] = oilLooted.ToString();
        ret["tradeGoodsLooted"] = tradeGoodsLooted;
        ret["returningFromBattle"] = returningFromBattle.ToString();
        ret["storedGoldLooted"] = storedGoldLooted.ToString();
        ret["storedFoodLooted"] = storedFoodLooted.ToString();
        ret["storedOilLooted"] = storedOilLooted.ToString();
        ret["findNextMatchCost"] = findNextMatchCost.ToString();
        ret["troopsConsumed"] = troopsConsumed;
        ret["spellsConsumed"] = spellsConsumed;
        ret["mercsConsumed"] = mercsConsumed.ToString();
        ret["donatedTroopsConsumed"] = donatedTroopsConsumed.ToString();
        ret["defensiveBonus"] = defensiveBonus.ToString();
        ret["foodBonus"] = foodBonus.ToString();
        ret["goldBonus"] = goldBonus.ToString();
        ret["oilBonus"] = oilBonus.ToString();
        ret["defenderAge"] = defenderAge.ToString();
        ret["isPVP"] = isPVP;
        ret["generalHealthPercent"] = generalHealthPercent.ToString();
        ret["generalHealthPercents"] = generalHealthPercents;
        ret["survivors"] = survivors;
        ret["dead_air_units"] = Util.Convert2FastSerializableDictionaryObject(dead_air_units);
        ret["active_air_units"] = Util.Convert2FastSerializableDictionaryObject(active_air_units);
        ret["leagueBattleRewards"] = leagueBattleRewards;
        return ret;
    }

    /// <summary>
    /// Uses Convert.ToInt32 rather than an unboxing cast, so counts loaded as strings or other
    /// numeric types still convert. Add throws if two stored names resolve to the same tag.
    /// </summary>
    public Dictionary<TagEnum, int> GetSpellsConsumed()
    {
        Dictionary<TagEnum, int> returnDictionary = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
        
        foreach(KeyValuePair<string, object> kvp in spellsConsumed)
        {
            TagEnum keyTag = Tag.GetTagFromString(kvp.Key);
            returnDictionary.Add(keyTag, Convert.ToInt32(kvp.Value));
        }

        return returnDictionary;
    }
    
    /// <summary>
    /// Unboxing with (int) requires each survivor count to be a boxed int, as UpdateSurvivors
    /// stores them.
    /// </summary>
    public Dictionary<TagEnum, int> GetSurvivors()
    {
        Dictionary<TagEnum, int> returnDictionary = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
        
        foreach(KeyValuePair<string, object> kvp in survivors)
        {
            TagEnum keyTag = Tag.GetTagFromString(kvp.Key);
            returnDictionary[keyTag] = (int) kvp.Value;
        }

        return returnDictionary;
    }
    
    /// <summary>
    /// Null-safe like GetLeagueBattleRewards and built with the default comparer; values written by
    /// UpdateTradeGoodsLooted are boxed ints, so the unboxing cast holds for them.
    /// </summary>
    public Dictionary<TagEnum, int> GetTradeGoodsLooted()
    {
        Dictionary<TagEnum, int> returnDictionary = new Dictionary<TagEnum, int>();
        if(tradeGoodsLooted != null)
        {
            foreach(KeyValuePair<string, object> kvp in tradeGoodsLooted)
            {
                TagEnum keyTag = Tag.GetTagFromString(kvp.Key);
                returnDictionary[keyTag] = (int) kvp.Value;
            }
        }
        return returnDictionary;
    }

    /// <summary>
    /// Builds one TroopModel per dictionary entry, in the dictionary's enumeration order, parsing
    /// each key back into a troop tag.
    /// </summary>
    public List<TroopModel> GetTroopsConsumed()
    {
        List<TroopModel> returnList = new List<TroopModel>();
        foreach(KeyValuePair<string, object> kvp in troopsConsumed)
        {
            TroopModel currTroopModel = new TroopModel();
            currTroopModel.troopType = Tag.GetTagFromString(kvp.Key);
            currTroopModel.numTroops = (int)kvp.Value;
            returnList.Add(currTroopModel);
        }
        return returnList;
    }

    /// <summary>
    /// Expects a Dictionary&lt;string, object&gt;; anything else makes the cast yield null and the
    /// first ContainsKey call throws. Missing keys leave the current field values as they are.
    /// Collections are merged with Add, which throws when a key is already present, so it should
    /// run on a fresh or Reset instance.
    /// </summary>
    public void LoadObject(object obj)
    {
        Dictionary<string, object> dict = obj as Dictionary<string, object>;
        
        if (dict.ContainsKey("foodLooted"))
        {
            // Convert.ToInt32 parses the string form GetSaveObject writes, for example "250" gives
            // 250, and the setter stores it back through the FuzzedInt wrapper.
            foodLooted = Convert.ToInt32(dict["foodLooted"]);
        }
        if (dict.ContainsKey("goldLooted"))
        {
            goldLooted = Convert.ToInt32(dict["goldLooted"]);
        }
        if (dict.ContainsKey("oilLooted"))
        {
            oilLooted = Convert.ToInt32(dict["oilLooted"]);
        }

        if (dict.ContainsKey("tradeGoodsLooted"))
        {
            // Allocates the target only when the key exists, so a save without trade goods leaves
            // tradeGoodsLooted as it was, possibly null.
            if (tradeGoodsLooted == null)
            {
                tradeGoodsLooted = new Dictionary<string, object>();
            }
            // A value that is not a string-keyed dictionary is skipped without error, leaving the
            // target allocated but empty.
            Dictionary<string, object> tmpTGD = dict["tradeGoodsLooted"] as Dictionary<string, object>;
            if(tmpTGD != null)
            {
                    foreach(KeyValuePair<string, object> kvp in tmpTGD)
                    {
                        tradeGoodsLooted.Add(kvp.Key, kvp.Value);
                    }

            }
        }

        if (dict.ContainsKey("returningFromBattle"))
        {
            // Convert.ToBoolean parses the "True" or "False" strings that GetSaveObject writes,
            // and also accepts a raw bool.
            returningFromBattle = Convert.ToBoolean(dict["returningFromBattle"]);
        }
        
        
        // The following are used only in case we are doing piecewise update
        // after reporting a battle
        if (dict.ContainsKey("storedGoldLooted"))
        {
            storedGoldLooted = Convert.ToInt32(dict["storedGoldLooted"]);
        }
        if (dict.ContainsKey("storedFoodLooted"))
        {
            storedFoodLooted = Convert.ToInt32(dict["storedFoodLooted"]);
        }
        if (dict.ContainsKey("storedOilLooted"))
        {
            storedOilLooted = Convert.ToInt32(dict["storedOilLooted"]);
        }

        if (dict.ContainsKey("findNextMatchCost"))
        {
            findNextMatchCost = Convert.ToInt32(dict["findNextMatchCost"]);
        }
        // The main entries are ordered by when they were consumed
        if (dict.ContainsKey("troopsConsumed"))
        {
            if (troopsConsumed == null)
            {
                troopsConsumed = new Dictionary<string, object>();
            }
            Dictionary<string, object> tmpTCD = dict["troopsConsumed"] as Dictionary<string, object>;
            if(tmpTCD != null)
            {
                foreach(KeyValuePair<string, object> kvp in tmpTCD)
                {
                    troopsConsumed.Add(kvp.Key, kvp.Value);
                }
            }
        }
        if (dict.ContainsKey("spellsConsumed"))
        {
            if (spellsConsumed == null)
            {
                spellsConsumed = new Dictionary<string, object>();
            }
            Dictionary<string, object> tmpSCD = dict["spellsConsumed"] as Dictionary<string, object>;
            if(tmpSCD != null)
            {
                foreach(KeyValuePair<string, object> kvp in tmpSCD)
                {
                    spellsConsumed.Add(kvp.Key, kvp.Value);
                }
            }
        }
       
        if (dict.ContainsKey("mercsConsumed"))
        {
            mercsConsumed = Convert.ToBoolean(dict["mercsConsumed"]);
        }
        if (dict.ContainsKey("donatedTroopsConsumed"))
        {
            donatedTroopsConsumed = Convert.ToBoolean(dict["donatedTroopsConsumed"]);
        }
        // The following are display-only entires;
        // There are two situations in battle where "intended" food and gold
        // amounts (defender max gold) aren't deducted, even though the consumption
        // history records the intended amounts. Instead, we let the user go into
        // negative gold and food amounts: defensive modifier bonus, and upgrade
        // gold/food bonus.
        if (dict.ContainsKey("defensiveBonus"))
        {
            defensiveBonus = Convert.ToBoolean(dict["defensiveBonus"]);
        }
        if (dict.ContainsKey("foodBonus"))
        {
            foodBonus = Convert.ToBoolean(dict["foodBonus"]);
        }
        if (dict.ContainsKey("goldBonus"))
        {
            goldBonus = Convert.ToBoolean(dict["goldBonus"]);
        }
        if (dict.ContainsKey("oilBonus"))
        {
            oilBonus = Convert.ToBoolean(dict["oilBonus"]);
        }
      
        if (dict.ContainsKey("defenderAge"))
        {
            defenderAge = Convert.ToInt32(dict["defenderAge"]);
        }
        //Convert.ToBoolean add for backward compatibility
        if (dict.ContainsKey("isPVP"))
        {
            // Convert.ToBoolean accepts the raw bool that GetSaveObject now writes for isPVP as
            // well as a string form.
            isPVP = Convert.ToBoolean(dict["isPVP"]);
        }
        
        if (dict.ContainsKey("generalHealthPercent"))
        {
            // generalHealthPercent stays at its current value when the key is absent; after Reset
            // that value is 100.
            generalHealthPercent = Convert.ToInt32(dict["generalHealthPercent"]);
        }

        if (dict.ContainsKey("generalHealthPercents"))
        {
            if (generalHealthPercents == null)
            {
                generalHealthPercents = new Dictionary<string, object>();
            }
            Dictionary<string, object> tmpGHPD = dict["generalHealthPercents"] as Dictionary<string, object>;
            if(tmpGHPD != null)
            {
                foreach(KeyValuePair<string, object> kvp in tmpGHPD)
                {
                    generalHealthPercents.Add(kvp.Key, kvp.Value);
                }
            }
        }
        
        if (dict.ContainsKey("survivors"))
        {
            if (survivors == null)
            {
                survivors = new Dictionary<string, object>();
            }
            Dictionary<string, object> tmpSD = dict["survivors"] as Dictionary<string, object>;
            if(tmpSD != null)
            {
                foreach(KeyValuePair<string, object> kvp in tmpSD)
                {
                    survivors.Add(kvp.Key, kvp.Value);
                }
            }
        }

        if (dict.ContainsKey("dead_air_units"))
        {
            if (dead_air_units == null)
            {
                dead_air_units = new Dictionary<TagEnum, object>();
            }
            Dictionary<string, object> tmpDAUD = dict["dead_air_units"] as Dictionary<string, object>;
            if(tmpDAUD != null)
            {
                foreach(KeyValuePair<string, object> kvp in tmpDAUD)
                {
                    // Saved keys are tag name strings, so each is parsed back into TagEnum to
                    // match this map's in-memory key type.
                    TagEnum key = Tag.GetTagFromString(kvp.Key);
                    dead_air_units.Add(key, kvp.Value);
                }
            }
        }
        
        if (dict.ContainsKey("active_air_units"))
        {
            if (active_air_units == null)
            {
                active_air_units = new Dictionary<TagEnum, object>();
            }
            Dictionary<string, object> tmpAAUD = dict["active_air_units"] as Dictionary<string, object>;
            if(tmpAAUD != null)
            {
                foreach(KeyValuePair<string, object> kvp in tmpAAUD)
                {
                    TagEnum key = Tag.GetTagFromString(kvp.Key);
                    active_air_units.Add(key, kvp.Value);
                }
            }
        }

        if(dict.ContainsKey("leagueBattleRewards"))
        {
            if(leagueBattleRewards == null)
            {
                leagueBattleRewards = new Dictionary<string, object>();
            }
            
            Dictionary<string, object> tmpLBRD = dict["leagueBattleRewards"] as Dictionary<string, object>;
            if(tmpLBRD != null)
            {
                foreach(KeyValuePair<string, object> kvp in tmpLBRD)
                {
                    leagueBattleRewards.Add(kvp.Key, kvp.Value);
                }
            }
        }
    }

    /// <summary>
    /// Allocates any missing collection before clearing, so after Reset every collection is
    /// non-null and empty and the Get methods that do not check for null are safe to call.
    /// </summary>
    public void Reset()
    {   
        if (troopsConsumed == null)
        {
            troopsConsumed = new Dictionary<string, object>();
        }
        if (spellsConsumed == null)
        {
            spellsConsumed = new Dictionary<string, object>();
        }
        if(survivors == null)
        {
            survivors = new Dictionary<string, object>();
        }
        if(dead_air_units == null)
        {
            dead_air_units = new Dictionary<TagEnum, object>();
        }
        if(active_air_units == null)
        {
            active_air_units = new Dictionary<TagEnum, object>();
        }
        // TradeGoods stuff
        if (tradeGoodsLooted == null)
        {
            tradeGoodsLooted =  new Dictionary<string, object>();
        }
        if(leagueBattleRewards == null)
        {
            leagueBattleRewards = new Dictionary<string, object>();
        }
        if (generalHealthPercents == null)
        {
            generalHealthPercents = new Dictionary<string, object>();
        }
        
        troopsConsumed.Clear();
        spellsConsumed.Clear();
        survivors.Clear();
        dead_air_units.Clear();
        active_air_units.Clear();
        tradeGoodsLooted.Clear();
        leagueBattleRewards.Clear();
        generalHealthPercents.Clear();
        mercsConsumed = false;
        donatedTroopsConsumed = false;
        foodLooted = 0;
        goldLooted = 0;
        oilLooted = 0;
        storedFoodLooted = 0;
        storedGoldLooted = 0;
        storedOilLooted = 0;
        findNextMatchCost = 0;
        defenderAge = 0;
        isPVP = false;
        // Resets to 100 rather than 0, matching the full-health value GetGeneralHealthPercent
        // returns for unrecorded generals.
        generalHealthPercent = 100;
        defensiveBonus = false;
        foodBonus = false;
        goldBonus = false;
        oilBonus = false;
        isWorldWar = false;
        returningFromBattle = false;
    }

    /// <summary>
    /// Overwrites any existing count for this troop type rather than adding to it, unlike
    /// UpdateTroopConsumption, which adds one per call.
    /// </summary>
    public void SetTroopsConsumed(TroopModel model)
    {
        troopsConsumed[model.troopType.ToString()] = model.numTroops;
    }
    
    /// <summary>
    /// Replaces the whole map with the given snapshot, so units absent from the argument disappear;
    /// values are stored as boxed ints, which the getters unbox.
    /// </summary>
    public void UpdateActiveAirUnits(Dictionary<TagEnum, int> deadAirUnits)
    {
        if(active_air_units == null)
        {
            active_air_units = new Dictionary<TagEnum, object>();
        }
        active_air_units.Clear();
        
        foreach(KeyValuePair<TagEnum, int> kvp in deadAirUnits)
        {
            active_air_units[kvp.Key] = kvp.Value;
        }
    }

    /// <summary>
    /// Same replace-all behaviour as UpdateActiveAirUnits, applied to dead_air_units.
    /// </summary>
    public void UpdateDeadAirUnits(Dictionary<TagEnum, int> deadAirUnits)
    {
        if(dead_air_units == null)
        {
            dead_air_units = new Dictionary<TagEnum, object>();
        }
        dead_air_units.Clear();
        
        foreach(KeyValuePair<TagEnum, int> kvp in deadAirUnits)
        {
            dead_air_units[kvp.Key] = kvp.Value;
        }
    }

    /// <summary>
    /// Sets, not accumulates, the percentage for this general under its tag name, allocating the
    /// map if needed.
    /// </summary>
    public void UpdateGeneralHealthPercents(TagEnum general, int percent)
    {
        string generalStr = general.ToString();
        if(generalHealthPercents == null)
        {
            generalHealthPercents = new Dictionary<string, object>();
        }
        generalHealthPercents[generalStr] = percent;
    }
    
    /// <summary>
    /// Accumulates: with 5 already stored, calling with amount 3 stores 8. A missing key is first
    /// seeded with 0 so the unboxing cast always finds a boxed int.
    /// </summary>
    public void UpdateLeagueBattleRewards(TagEnum key, int amount)
    {
        string keyStr = key.ToString();
        if(leagueBattleRewards == null)
        {
            leagueBattleRewards = new Dictionary<string, object>();
        }
        if (!leagueBattleRewards.ContainsKey(keyStr))
        {
            leagueBattleRewards[keyStr] = 0;
        }
        
        leagueBattleRewards[keyStr] = (int)leagueBattleRewards[keyStr] + amount;
       
    }
    /// <summary>
    /// Counts one use per call; the first call for a spell seeds 0 and stores 1, the second stores
    /// 2.
    /// </summary>
    public void UpdateSpellConsumption(TagEnum spell)
    {
        string spellStr =  spell.ToString();
        if (spellsConsumed == null)
        {
            spellsConsumed = new Dictionary<string, object>();
        }

        if (!spellsConsumed.ContainsKey(spellStr))
        {
            spellsConsumed[spellStr] = 0;
        }
        spellsConsumed[spellStr] = (int)spellsConsumed[spellStr] + 1;
    }
    
    /// <summary>
    /// Replaces the survivors map entirely, converting each TagEnum key to its string name to match
    /// the map's key type.
    /// </summary>
    public void UpdateSurvivors(Dictionary<TagEnum, int> survivingTroops)
    {
        if(survivors == null)
        {
            survivors = new Dictionary<string, object>();
        }
        survivors.Clear();

        foreach(KeyValuePair<TagEnum, int> kvp in survivingTroops)
        {
            string keyStr = kvp.Key.ToString();
            survivors[keyStr] = kvp.Value;
        }
    }
    
    /// <summary>
    /// Adds the amount to the running total for this trade good, seeding 0 on first use; a negative
    /// amount lowers the total.
    /// </summary>
    public void UpdateTradeGoodsLooted(TagEnum key, int amount)
    {
        string keyStr = key.ToString();
        if (tradeGoodsLooted == null)
        {
                tradeGoodsLooted = new Dictionary<string, object>();
        }
        
        if (!tradeGoodsLooted.ContainsKey(keyStr))
        {
            tradeGoodsLooted[keyStr] = 0;
        }
        
        tradeGoodsLooted[keyStr] =(int) tradeGoodsLooted[keyStr] + amount;
    }
    
    /// <summary>
    /// Adds one to this troop's count on each call, seeding 0 the first time it is seen.
    /// </summary>
    public void UpdateTroopConsumption(TagEnum troop)
    {
        string troopStr = troop.ToString();
        if (troopsConsumed == null)
        {
            troopsConsumed = new Dictionary<string, object>();
        }
        
        if (!troopsConsumed.ContainsKey(troopStr))
        {
            troopsConsumed[troopStr] = 0;
        }
        troopsConsumed[troopStr] = (int)troopsConsumed[troopStr] + 1;
    }
}
