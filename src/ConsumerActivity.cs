/*
 * Parses a string-keyed dictionary into per-cost-type target numbers and reward status lists. The
 * constructor maps each known key to a COST_TYPE target and defaults missing keys to 0. It then
 * calls LoadAward to read lastTime and the nested reward map. TargetNums returns the stored
 * target, or 0 for any type that was never set.
 */
using System;
using System.Collections.Generic;

public class ConsumerActivity
{
    int crownCollects;
    int crownConsumer;
    int foodCollects;
    int foodConsumer;
    int goldCollects;
    int goldConsumer;
    int oilCollects;
    int oilConsumer;
    int tradeCollects;
    int tradeConsumer;
    int pvpWinNum;
    int addLoginDays;
    int keepLoginDays;
    int reachAges;
    int medalNum;
    int chargeCrownOutputNum;
    int pveWinNum;
    int pvpWinNumCleopatra;
    int pvpWinNumJoanofarc;
    int pvpWinNumNapoleon;
    int pvpWinNumMacarthur;
    int pvpWinNumNobunaga;
    internal int pvpWinNumAlexander;
    internal int leagueMedalMaxNums;

    internal double lastTime = 0;
    /// <summary>
    /// Built anew in every LoadAward call, so after construction it is empty, never null, even when
    /// there is no reward data.
    /// </summary>
    internal Dictionary<COST_TYPE, List<ConsumerStatus>> consumerStatusDic;
    Dictionary<COST_TYPE, int> targetDic = new Dictionary<COST_TYPE, int>();
    public ConsumerActivity(Dictionary<string,object> _dictionary)
    {
        // Convert.ToInt32 accepts the boxed number or numeric string found under the key, but it
        // throws on a value it cannot convert.
        targetDic[COST_TYPE.TYPE_CROWN_CONSUMER] = _dictionary.ContainsKey("crownConsumeNum") ? Convert.ToInt32(_dictionary["crownConsumeNum"]) : 0;
        targetDic[COST_TYPE.TYPE_CROWN_COLLECTS] = _dictionary.ContainsKey("crownOutputNum") ? Convert.ToInt32(_dictionary["crownOutputNum"]) : 0;
        targetDic[COST_TYPE.TYPE_FOOD_COSUMER] = _dictionary.ContainsKey("foodConsumeNum") ? Convert.ToInt32(_dictionary["foodConsumeNum"]) : 0;
        targetDic[COST_TYPE.TYPE_FOOD_COLLECTS] = _dictionary.ContainsKey("foodOutputNum") ? Convert.ToInt32(_dictionary["foodOutputNum"]) : 0;
        targetDic[COST_TYPE.TYPE_GOLD_CONSUMER] = _dictionary.ContainsKey("goldConsumeNum") ? Convert.ToInt32(_dictionary["goldConsumeNum"]) : 0;
        targetDic[COST_TYPE.TYPE_GOLD_COLLECTS] = _dictionary.ContainsKey("goldOutputNum") ? Convert.ToInt32(_dictionary["goldOutputNum"]) : 0;
        targetDic[COST_TYPE.TYPE_OIL_COLLECTS] = _dictionary.ContainsKey("oilOutputNum") ? Convert.ToInt32(_dictionary["oilOutputNum"]) : 0;
        targetDic[COST_TYPE.TYPE_OIL_CONSUMER] = _dictionary.ContainsKey("oilConsumeNum") ? Convert.ToInt32(_dictionary["oilConsumeNum"]) : 0;
        targetDic[COST_TYPE.TYPE_TRADE_COLLECTS] = _dictionary.ContainsKey("tradeOutputNum") ? Convert.ToInt32(_dictionary["tradeOutputNum"]) : 0;
        targetDic[COST_TYPE.TYPE_TRADE_CONSUMER] = _dictionary.ContainsKey("tradeConsumeNum") ? Convert.ToInt32(_dictionary["tradeConsumeNum"]) : 0;
        targetDic[COST_TYPE.TYPE_ADD_LOGIN_DAYS] = _dictionary.ContainsKey("addLoginDays") ? Convert.ToInt32(_dictionary["addLoginDays"]) : 0;
        targetDic[COST_TYPE.TYPE_KEEP_LOGIN_DAYS] = _dictionary.ContainsKey("keepLoginDays") ? Convert.ToInt32(_dictionary["keepLoginDays"]) : 0;
        targetDic[COST_TYPE.TYPE_REACH_AGES] = _dictionary.ContainsKey("reachAges") ? Convert.ToInt32(_dictionary["reachAges"]) : 0;
        targetDic[COST_TYPE.TYPE_PVPWINNUMS] = _dictionary.ContainsKey("pvpWinNum") ? Convert.ToInt32(_dictionary["pvpWinNum"]) : 0;
        targetDic[COST_TYPE.TYPE_MEDALNUMS] = _dictionary.ContainsKey("medalNum") ? Convert.ToInt32(_dictionary["medalNum"]) : 0;
        targetDic[COST_TYPE.TYPE_CHARGECROWN_COLLECTS] = _dictionary.ContainsKey("chargeCrownOutputNum") ? Convert.ToInt32(_dictionary["chargeCrownOutputNum"]) : 0;
        targetDic[COST_TYPE.TYPE_LEAGUE_MEDAL_MAX_NUMS] = _dictionary.ContainsKey("leagueMedalMaxNums") ? Convert.ToInt32(_dictionary["leagueMedalMaxNums"]) : 0;

        targetDic[COST_TYPE.TYPE_PVPWINNUMS_CLEOPATRA] = _dictionary.ContainsKey("pvpWinNumCleopatra") ? Convert.ToInt32(_dictionary["pvpWinNumCleopatra"]) : 0;
        targetDic[COST_TYPE.TYPE_PVPWINNUMS_JOANOFARC] = _dictionary.ContainsKey("pvpWinNumJoanofarc") ? Convert.ToInt32(_dictionary["pvpWinNumJoanofarc"]) : 0;
        targetDic[COST_TYPE.TYPE_PVPWINNUMS_NAPOLEON] = _dictionary.ContainsKey("pvpWinNumNapoleon") ? Convert.ToInt32(_dictionary["pvpWinNumNapoleon"]) : 0;
        targetDic[COST_TYPE.TYPE_PVPWINNUMS_MACARTHUR] = _dictionary.ContainsKey("pvpWinNumMacarthur") ? Convert.ToInt32(_dictionary["pvpWinNumMacarthur"]) : 0;
        targetDic[COST_TYPE.TYPE_PVPWINNUMS_NOBUNAGA] = _dictionary.ContainsKey("pvpWinNumNobunaga") ? Convert.ToInt32(_dictionary["pvpWinNumNobunaga"]) : 0;
        targetDic[COST_TYPE.TYPE_PVPWINNUMS_ALEXANDER] = _dictionary.ContainsKey("pvpWinNumAlexander") ? Convert.ToInt32(_dictionary["pvpWinNumAlexander"]) : 0;
        LoadAward(_dictionary);
    }

    /// <summary>
    /// The reward value must be a dictionary whose keys are numeric COST_TYPE values. Each of its
    /// values must itself be a dictionary that maps numeric index strings to status values;
    /// anything else makes the inner loop or int.Parse fail.
    /// </summary>
    void LoadAward(Dictionary<string,object> _dictionary)
    {
        lastTime = _dictionary.ContainsKey("lastTime") ? Convert.ToDouble(_dictionary["lastTime"]) : 0;
        object obj = _dictionary.ContainsKey("reward") ? _dictionary["reward"] : null;
        
        Dictionary<string, object> target = obj as Dictionary<string, object>;
        consumerStatusDic = new Dictionary<COST_TYPE, List<ConsumerStatus>>();
        // A missing reward, or one that is not a dictionary, leaves the map empty.
        if (target == null)
        {
            return;
        }
        foreach (string key in target.Keys)
        {
            ConsumerStatus status = new ConsumerStatus();
            Dictionary<string, object> value = target[key] as Dictionary<string, object>;
            List<ConsumerStatus> list = new List<ConsumerStatus>();
            foreach (string id in value.Keys)
            {
                // Both the index key and the value's string form must parse as int; for example,
                // the pair "2" to 1 sets idex 2 and status 1.
                status.idex = int.Parse(id);
                status.status = int.Parse(value[id].ToString());
                list.Add(status);
            }
            COST_TYPE temp = (COST_TYPE)int.Parse(key);
            // Dictionary.Add throws if two keys parse to the same COST_TYPE, for example "1" and
            // "01".
            consumerStatusDic.Add(temp,list);
        }
    }

    public int TargetNums(COST_TYPE type)
    {
        if (targetDic.ContainsKey(type))
            return targetDic[type];

        return 0;
    }
}
