/*
 * Holds one attack-history record: who attacked whom, what was taken, the troops, tactics and
 * blessings used, and replay details. Six numeric results sit in FuzzedInt wrappers that are read
 * and written only through properties, each passing a shared static FuzzingCoefficients set by
 * reference. LoadObject2 fills a record from a response whose metadata JSON carries a nested,
 * JSON-encoded "ahd" dictionary. LoadObjectWorldWar reads an already decoded ahd dictionary and
 * takes the replay details as arguments. GetSaveObject goes the other way, building a dictionary
 * under the same key names LoadObjectWorldWar looks up. The instance constructor, each public
 * method and each property accessor first check a static XLua delegate field and, when it is set,
 * hand the call to it and skip their own body.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class AttackHistoryData
{
    public enum Version
    {
        Ver3 = 3
    }

    /// <summary>
    /// Together with XOR1 and XOR2, this is copied unchanged into each of the six coefficient sets
    /// by the static constructor; nothing else in the class reads these constants.
    /// </summary>
    private const int FAKE_RANDOM = 123456789;

    private const uint XOR1 = 1118392751u;

    private const uint XOR2 = 364114671u;

    /// <summary>
    /// Static, so one set is shared by every record. Each set is passed by ref to FuzzedInt Create,
    /// Get and Set, so whatever those calls do to it is seen by all instances. A property must use
    /// the same set its wrapper was created with.
    /// </summary>
    public static FuzzingCoefficients goldCoefficients;

    public static FuzzingCoefficients foodCoefficients;

    public static FuzzingCoefficients oilCoefficients;

    public static FuzzingCoefficients defenseCoefficients;

    public static FuzzingCoefficients refundCoefficients;

    /// <summary>
    /// Paired with fuzzedStars and the starsWon property, not with a resource amount.
    /// </summary>
    public static FuzzingCoefficients ahdCoefficients;

    /// <summary>
    /// Created per instance so that both loaders can assign id and name directly. GetSaveObject
    /// dereferences attacker and attackee, so neither may be set to null.
    /// </summary>
    public PlayerID attackee = new PlayerID();

    public string attackeeAllianceName = string.Empty;

    public int attackeeAllianceCrest;

    public PlayerID attacker = new PlayerID();

    public string attackerAllianceName = string.Empty;

    public int attackerAllianceCrest;

    /// <summary>
    /// Stays -1 until a loader succeeds in reading the required "uniqueId" key, which comes late in
    /// both loaders.
    /// </summary>
    public int uniqueId = -1;

    public string attackerMessage = string.Empty;

    /// <summary>
    /// Saved as a string and read back with int.Parse on a string, so the loaders require a string
    /// value under "replayId".
    /// </summary>
    public int replayId;

    public string replayUrl;

    public int replayVer;

    /// <summary>
    /// Written with ToString in GetSaveObject and read back with double.Parse, so the stored value
    /// must be a string.
    /// </summary>
    public double attackTime;

    /// <summary>
    /// Reached only through goldStolen, which always pairs it with goldCoefficients. The other m_
    /// wrappers follow the same pattern with their own set and start at 0.
    /// </summary>
    private FuzzedInt m_goldStolen = FuzzedInt.Create(ref goldCoefficients, 0);

    private FuzzedInt m_foodStolen = FuzzedInt.Create(ref foodCoefficients, 0);

    private FuzzedInt m_oilStolen = FuzzedInt.Create(ref oilCoefficients, 0);

    private FuzzedInt m_defenseReward = FuzzedInt.Create(ref defenseCoefficients, 0);

    private FuzzedInt m_refund = FuzzedInt.Create(ref refundCoefficients, 0);

    /// <summary>
    /// Keyed by TagEnum after Tag.GetTagFromString conversion. The loaders write each key through
    /// the indexer, so a repeated key overwrites the earlier value instead of throwing.
    /// </summary>
    public Dictionary<TagEnum, int> tradeGoodsStolen = new Dictionary<TagEnum, int>();

    /// <summary>
    /// Starts at -1, unlike the other wrappers, which start at 0. As a result, starsWon reads -1 on
    /// a record that no loader has filled.
    /// </summary>
    private FuzzedInt fuzzedStars = FuzzedInt.Create(ref ahdCoefficients, -1);

    public int troopsDestroyed;

    public int ratingDelta;

    public int attackerRatingDelta;

    public int defenderRatingDelta;

    /// <summary>
    /// The loaders append to this list and to the other lists here and never clear them. Loading
    /// twice into the same instance therefore repeats every entry, so load into a fresh record.
    /// </summary>
    public List<TroopModel> troopsUsed = new List<TroopModel>();

    public List<TagEnum> tacticsUsed = new List<TagEnum>();

    /// <summary>
    /// The loaders fill this dictionary with Add, so a tag that is already present throws
    /// ArgumentException and ends the load in the catch block.
    /// </summary>
    public Dictionary<TagEnum, int> tacticsUsedLevels = new Dictionary<TagEnum, int>();

    public int attackerLevel;

    public int attackeeLevel;

    public List<TagEnum> starTypesEarned = new List<TagEnum>();

    public string gameDataVersion;

    /// <summary>
    /// Set only by LoadObject2, from the response's "timestamp" via ToString. GetSaveObject does
    /// not write it.
    /// </summary>
    public string timestamp = string.Empty;

    public bool isRevengeAttack;

    public List<TagEnum> blessingsUsed = new List<TagEnum>();

    public int damage;

    public double attackLength;

    /// <summary>
    /// seen, revenged and redeemed are set only by LoadObject2, from optional keys of the outer
    /// response. They are not part of the save object.
    /// </summary>
    public bool seen;

    public bool revenged;

    public bool redeemed;

    public bool isWorldWar;

    /// <summary>
    /// This field and the __Hitfix0_ fields below are null unless assigned from outside this class.
    /// When one is set, the matching member calls it with this, plus its own arguments, and returns
    /// that result instead of running its own body.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

    /// <summary>
    /// Its delegate type returns the object that GetSaveObject hands back. The Delegate25 and
    /// Delegate27 fields are shared by all six getters and setters respectively.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject;

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_GetSaveObject2;

    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoadObject2;

    private static XLua.__Gen_Hotfix_Delegate52 __Hitfix0_LoadObjectWorldWar;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_boost_storage_refund;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_boost_storage_refund;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_defenseReward;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_defenseReward;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_foodStolen;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_foodStolen;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_goldStolen;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_goldStolen;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_oilStolen;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_oilStolen;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_starsWon;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_starsWon;

    /// <summary>
    /// Runs once, before the first instance is built. This guarantees that the FuzzedInt.Create
    /// calls in the instance field initializers receive filled coefficient sets. All six sets get
    /// identical values.
    /// </summary>
    static AttackHistoryData()
    {
        goldCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
        foodCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
        oilCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
        defenseCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
        refundCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
        ahdCoefficients = new FuzzingCoefficients { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
    }

    /// <summary>
    /// Field initializers, including the six FuzzedInt.Create calls, run before this body. Any
    /// delegate therefore receives an already initialized record, and without a delegate the
    /// constructor adds nothing more.
    /// </summary>
    public AttackHistoryData()
    {
        if (_c__Hitfix0_ctor != null) 
        {
            _c__Hitfix0_ctor(this);
            return;
        }
        
    }


    public object GetSaveObject()
    {
        if (__Hitfix0_GetSaveObject != null) 
        {
            return  __Hitfix0_GetSaveObject(this);
        }
        
        // Numbers that the loaders parse with int.Parse or double.Parse are stored as strings
        // here: attackTime, the stolen amounts, troopsDestroyed, defenseReward and replayId.
        // Stars, rating deltas, levels and crests stay as boxed ints because the loaders unbox
        // them with direct casts.
        Dictionary<string, object> saveObject = new Dictionary<string, object>();
        saveObject["uniqueId"] = uniqueId;
        saveObject["attackeeName"] = attackee.name;
        saveObject["attackerName"] = attacker.name;
        saveObject["attackeeId"] = attackee.id;
        saveObject["attackeeAllianceName"] = attackeeAllianceName;
        saveObject["attackeeAllianceCrest"] = attackeeAllianceCrest;
        saveObject["attackerId"] = attacker.id;
        saveObject["attackerAllianceName"] = attackerAllianceName;
        saveObject["attackerAllianceCrest"] = attackerAllianceCrest;
        saveObject["attackerMessage"] = attackerMessage;
        saveObject["attackTime"] = attackTime.ToString();
        // These read through the properties, so the wrapped values are stored, not the wrappers.
        // For example, a record loaded with "250" gold saves "250".
        saveObject["goldStolen"] = goldStolen.ToString();
        saveObject["foodStolen"] = foodStolen.ToString();
        saveObject["oilStolen"] = oilStolen.ToString();
        saveObject["troopsDestroyed"] = troopsDestroyed.ToString();
        saveObject["defenseReward"] = defenseReward.ToString();
        saveObject["replayId"] = replayId.ToString();
        // Saved as a boxed int from starsWon, which is -1 on a record no loader has filled.
        saveObject["stars"] = starsWon;
        saveObject["ratingDelta"] = ratingDelta;
        saveObject["attackerRatingDelta"] = attackerRatingDelta;
        saveObject["defenderRatingDelta"] = defenderRatingDelta;
        saveObject["attackerLevel"] = attackerLevel;
        saveObject["attackeeLevel"] = attackeeLevel;

        // The array is sized to the list count and filled in list order, using each TroopModel's
        // own GetSaveObject; an empty list gives a zero-length array. LoadObjectWorldWar reads
        // this key back as a Dictionary<string, object>[].
        Dictionary<string, object>[] troops = new Dictionary<string, object>[troopsUsed.Count];
        int index = 0;
        foreach (TroopModel troop in troopsUsed)
        {
            troops[index] = troop.GetSaveObject();
            index++;
        }
        saveObject["troopsUsed"] = troops;
        // These four entries hold references to the live List and Dictionary fields, not copies,
        // so later changes to the record show up in the returned object. The loaders read
        // tacticsUsed, blessingsUsed and starTypesEarned as object[] of strings.
        saveObject["tacticsUsed"] = tacticsUsed;
        saveObject["tacticsUsedLevels"] = tacticsUsedLevels;
        saveObject["blessingsUsed"] = blessingsUsed;
        saveObject["starTypesEarned"] = starTypesEarned;
        saveObject["gameDataVersion"] = gameDataVersion;
        // Converted by Util.Convert2FastSerializableDictionaryInt rather than stored as the
        // TagEnum-keyed dictionary. The loaders expect a Dictionary<string, object> with boxed int
        // values here.
        saveObject["tradeGoodsStolen"] = Util.Convert2FastSerializableDictionaryInt(tradeGoodsStolen);
        saveObject["boost_storage_refund"] = boost_storage_refund.ToString();
        saveObject["isRevengeAttack"] = isRevengeAttack;
        saveObject["damage"] = damage.ToString();
        saveObject["attackLength"] = attackLength.ToString();
        saveObject["isWorldWar"] = isWorldWar;
        return saveObject;
    }


    public void GetSaveObject2()
    {
        if (__Hitfix0_GetSaveObject2 != null) 
        {
            __Hitfix0_GetSaveObject2(this);
            return;
        }
        
    }


    public  void LoadObject2(object data)
    {
        if (__Hitfix0_LoadObject2 != null) 
        {
            __Hitfix0_LoadObject2(this, data);
            return;
        }
        
        // Null or non-dictionary data returns here, before the try block, leaving every field
        // untouched.
        Dictionary<string, object> response = data as Dictionary<string, object>;
        if (response == null)
        {
            return;
        }

        try
        {
            // Must be a boxed int. A negative value, such as -1, returns before any field changes,
            // so uniqueId stays -1.
            int metadataVersion = (int)response["metadataVersion"];
            if (metadataVersion < 0)
            {
                return;
            }

            // The metadata string is JSON whose "ahd" entry is itself a JSON string. Reaching the
            // field dictionary therefore takes a second Deserialize on the following lines.
            string metadata = (string)response["metadata"];
            timestamp = response["timestamp"].ToString();
            Dictionary<string, object> metadataObject = JsonReader.Deserialize(metadata) as Dictionary<string, object>;
            // Read with as, so a missing or wrongly typed value becomes null. The first use then
            // throws, and the load ends in the catch block.
            Dictionary<string, object> attackerPlayer = response["attackerPlayer"] as Dictionary<string, object>;
            string ahdJson = (string)metadataObject["ahd"];
            Dictionary<string, object> ahd = JsonReader.Deserialize(ahdJson) as Dictionary<string, object>;

            // These three flags come from the outer response, not from ahd, and each one changes
            // only when its key is present.
            if (response.ContainsKey("hasClientSeen"))
            {
                seen = (bool)response["hasClientSeen"];
            }
            if (response.ContainsKey("redeemed"))
            {
                redeemed = (bool)response["redeemed"];
            }
            if (response.ContainsKey("revenged"))
            {
                revenged = (bool)response["revenged"];
            }

            // Required keys from here on throw KeyNotFoundException when absent and jump to the
            // catch block. Fields assigned before the failing key keep their new values, and later
            // ones keep their old values. For example, if "stars" is missing, gold and food are
            // set, while starsWon stays -1 and no lists are filled.
            attacker.id = (int)attackerPlayer["userId"];
            attacker.name = (string)attackerPlayer["name"];
            attackee.id = (int)ahd["attackeeId"];
            attackee.name = (string)ahd["attackeeName"];
            // The stolen amounts and attackTime must be strings; a boxed number fails the (string)
            // cast and ends the load.
            attackTime = double.Parse((string)ahd["attackTime"]);
            // Assigning through the properties stores each value with the wrapper's Set and its
            // matching coefficient set.
            foodStolen = int.Parse((string)ahd["foodStolen"]);
            goldStolen = int.Parse((string)ahd["goldStolen"]);
            // Optional keys keep their current value when absent, which is 0 on a fresh record.
            if (ahd.ContainsKey("oilStolen"))
            {
                oilStolen = int.Parse((string)ahd["oilStolen"]);
            }
            if (ahd.ContainsKey("defenseReward"))
            {
                defenseReward = int.Parse((string)ahd["defenseReward"]);
            }
            if (ahd.ContainsKey("boost_storage_refund"))
            {
                boost_storage_refund = int.Parse((string)ahd["boost_storage_refund"]);
            }
            if (ahd.ContainsKey("troopsDestroyed"))
            {
                troopsDestroyed = int.Parse((string)ahd["troopsDestroyed"]);
            }
            starsWon = (int)ahd["stars"];
            if (ahd.ContainsKey("ratingDelta"))
            {
                ratingDelta = (int)ahd["ratingDelta"];
            }
            if (ahd.ContainsKey("attackerRatingDelta"))
            {
                attackerRatingDelta = (int)ahd["attackerRatingDelta"];
            }
            if (ahd.ContainsKey("defenderRatingDelta"))
            {
                defenderRatingDelta = (int)ahd["defenderRatingDelta"];
            }
            if (ahd.ContainsKey("attackerLevel"))
            {
                attackerLevel = (int)ahd["attackerLevel"];
            }

            // The value is read with as, so anything but a Dictionary<string, object>[] leaves
            // troopsUsed unchanged. After LoadObject, entries whose troopType is 0 are dropped;
            // three entries with one zero type add two troops.
            if (ahd.ContainsKey("troopsUsed"))
            {
                if (troopsUsed == null)
                {
                    troopsUsed = new List<TroopModel>();
                }
                Dictionary<string, object>[] troops = ahd["troopsUsed"] as Dictionary<string, object>[];
                if (troops != null)
                {
                    foreach (Dictionary<string, object> troopData in troops)
                    {
                        TroopModel troop = new TroopModel();
                        troop.LoadObject(troopData);
                        if (troop.troopType != 0)
                        {
                            troopsUsed.Add(troop);
                        }
                    }
                }
            }

            if (ahd.ContainsKey("tacticsUsed"))
            {
                if (tacticsUsed == null)
                {
                    tacticsUsed = new List<TagEnum>();
                }
                // If the value is not an object[], as yields null and the foreach throws
                // NullReferenceException, which ends the load in the catch block. Each element
                // must be a string.
                foreach (object tactic in ahd["tacticsUsed"] as object[])
                {
                    tacticsUsed.Add(Tag.GetTagFromString((string)tactic));
                }
            }

            if (ahd.ContainsKey("tacticsUsedLevels"))
            {
                if (tacticsUsedLevels == null)
                {
                    tacticsUsedLevels = new Dictionary<TagEnum, int>();
                }
                foreach (KeyValuePair<string, object> entry in ahd["tacticsUsedLevels"] as Dictionary<string, object>)
                {
                    TagEnum tag = Tag.GetTagFromString(entry.Key);
                    // Convert.ToInt32 accepts a string or any numeric value, but Add throws if the
                    // tag is already in the dictionary.
                    tacticsUsedLevels.Add(tag, Convert.ToInt32(entry.Value));
                }
            }

            if (ahd.ContainsKey("blessingsUsed"))
            {
                if (blessingsUsed == null)
                {
                    blessingsUsed = new List<TagEnum>();
                }
                foreach (object blessing in ahd["blessingsUsed"] as object[])
                {
                    blessingsUsed.Add(Tag.GetTagFromString((string)blessing));
                }
            }

            if (ahd.ContainsKey("starTypesEarned"))
            {
                if (starTypesEarned == null)
                {
                    starTypesEarned = new List<TagEnum>();
                }
                foreach (object starType in ahd["starTypesEarned"] as object[])
                {
                    starTypesEarned.Add(Tag.GetTagFromString((string)starType));
                }
            }

            if (ahd.ContainsKey("tradeGoodsStolen"))
            {
                if (tradeGoodsStolen == null)
                {
                    tradeGoodsStolen = new Dictionary<TagEnum, int>();
                }
                Dictionary<string, object> tradeGoods = ahd["tradeGoodsStolen"] as Dictionary<string, object>;
                if (tradeGoods != null)
                {
                    foreach (KeyValuePair<string, object> entry in tradeGoods)
                    {
                        TagEnum tag = Tag.GetTagFromString(entry.Key);
                        // This is a direct unbox, so each value must be a boxed int. A tag that
                        // appears twice keeps the last value.
                        tradeGoodsStolen[tag] = (int)entry.Value;
                    }
                }
            }

            // Both of these keys are required, and replayId must be a string so that it can be
            // parsed as an int.
            uniqueId = (int)ahd["uniqueId"];
            replayId = int.Parse((string)ahd["replayId"]);
            // The replay URL and version come from the outer response and are required.
            replayUrl = (string)response["replayDataUrl"];
            replayVer = (int)response["replayDataVersion"];
            if (ahd.ContainsKey("gameDataVersion"))
            {
                gameDataVersion = (string)ahd["gameDataVersion"];
            }
            if (ahd.ContainsKey("attackeeAllianceName"))
            {
                attackeeAllianceName = (string)ahd["attackeeAllianceName"];
            }
            // The crest and level values are unboxed directly, so they must be boxed ints.
            if (ahd.ContainsKey("attackeeAllianceCrest"))
            {
                attackeeAllianceCrest = (int)ahd["attackeeAllianceCrest"];
            }
            if (ahd.ContainsKey("attackerAllianceName"))
            {
                attackerAllianceName = (string)ahd["attackerAllianceName"];
            }
            if (ahd.ContainsKey("attackerAllianceCrest"))
            {
                attackerAllianceCrest = (int)ahd["attackerAllianceCrest"];
            }
            if (ahd.ContainsKey("attackeeLevel"))
            {
                attackeeLevel = (int)ahd["attackeeLevel"];
            }
            if (ahd.ContainsKey("isRevengeAttack"))
            {
                isRevengeAttack = (bool)ahd["isRevengeAttack"];
            }
            if (ahd.ContainsKey("damage"))
            {
                // Unlike the direct casts above, Convert accepts strings or other numeric types,
                // so "1200" and 1200 both give 1200.
                damage = Convert.ToInt32(ahd["damage"]);
            }
            if (ahd.ContainsKey("attackLength"))
            {
                attackLength = Convert.ToDouble(ahd["attackLength"]);
            }
            if (ahd.ContainsKey("isWorldWar"))
            {
                isWorldWar = Convert.ToBoolean(ahd["isWorldWar"]);
            }
        }
        catch (Exception ex)
        {
            // Only the message is logged and nothing is rethrown. A caller can tell a failed load
            // only from the field values, which may be partly updated.
            DBG.Log("Exception loading AHD: " + ex.Message, DBG.LogSeverity.ERROR);
        }
    }


    public void LoadObjectWorldWar(object data, string replayURL, int replayDataVersion)
    {
        if (__Hitfix0_LoadObjectWorldWar != null) 
        {
            __Hitfix0_LoadObjectWorldWar(this, data, replayURL, replayDataVersion);
            return;
        }
        
        // There is no null check. Null or non-dictionary data makes the first index throw
        // NullReferenceException inside the try, which is caught and logged with no field changed.
        Dictionary<string, object> ahd = data as Dictionary<string, object>;
        try
        {
            // Unlike LoadObject2, this reads attacker id and name straight from ahd, and
            // attackerMessage is required. It never touches timestamp, seen, redeemed or revenged.
            attacker.id = (int)ahd["attackerId"];
            attacker.name = (string)ahd["attackerName"];
            attackee.id = (int)ahd["attackeeId"];
            attackee.name = (string)ahd["attackeeName"];
            attackerMessage = (string)ahd["attackerMessage"];
            attackTime = double.Parse((string)ahd["attackTime"]);
            foodStolen = int.Parse((string)ahd["foodStolen"]);
            goldStolen = int.Parse((string)ahd["goldStolen"]);
            if (ahd.ContainsKey("oilStolen"))
            {
                oilStolen = int.Parse((string)ahd["oilStolen"]);
            }
            if (ahd.ContainsKey("defenseReward"))
            {
                defenseReward = int.Parse((string)ahd["defenseReward"]);
            }
            if (ahd.ContainsKey("boost_storage_refund"))
            {
                boost_storage_refund = int.Parse((string)ahd["boost_storage_refund"]);
            }
            if (ahd.ContainsKey("troopsDestroyed"))
            {
                troopsDestroyed = int.Parse((string)ahd["troopsDestroyed"]);
            }
            // Required and unboxed directly as an int, which matches how GetSaveObject writes
            // "stars".
            starsWon = (int)ahd["stars"];
            if (ahd.ContainsKey("ratingDelta"))
            {
                ratingDelta = (int)ahd["ratingDelta"];
            }
            if (ahd.ContainsKey("attackerRatingDelta"))
            {
                attackerRatingDelta = (int)ahd["attackerRatingDelta"];
            }
            if (ahd.ContainsKey("defenderRatingDelta"))
            {
                defenderRatingDelta = (int)ahd["defenderRatingDelta"];
            }
            if (ahd.ContainsKey("attackerLevel"))
            {
                attackerLevel = (int)ahd["attackerLevel"];
            }

            // The same append-only rules apply as in LoadObject2: entries are added to the
            // existing collections, and zero troopType entries are skipped.
            if (ahd.ContainsKey("troopsUsed"))
            {
                if (troopsUsed == null)
                {
                    troopsUsed = new List<TroopModel>();
                }
                Dictionary<string, object>[] troops = ahd["troopsUsed"] as Dictionary<string, object>[];
                if (troops != null)
                {
                    foreach (Dictionary<string, object> troopData in troops)
                    {
                        TroopModel troop = new TroopModel();
                        troop.LoadObject(troopData);
                        if (troop.troopType != 0)
                        {
                            troopsUsed.Add(troop);
                        }
                    }
                }
            }

            if (ahd.ContainsKey("tacticsUsed"))
            {
                if (tacticsUsed == null)
                {
                    tacticsUsed = new List<TagEnum>();
                }
                foreach (object tactic in ahd["tacticsUsed"] as object[])
                {
                    tacticsUsed.Add(Tag.GetTagFromString((string)tactic));
                }
            }

            if (ahd.ContainsKey("tacticsUsedLevels"))
            {
                if (tacticsUsedLevels == null)
                {
                    tacticsUsedLevels = new Dictionary<TagEnum, int>();
                }
                foreach (KeyValuePair<string, object> entry in ahd["tacticsUsedLevels"] as Dictionary<string, object>)
                {
                    TagEnum tag = Tag.GetTagFromString(entry.Key);
                    tacticsUsedLevels.Add(tag, Convert.ToInt32(entry.Value));
                }
            }

            if (ahd.ContainsKey("blessingsUsed"))
            {
                if (blessingsUsed == null)
                {
                    blessingsUsed = new List<TagEnum>();
                }
                foreach (object blessing in ahd["blessingsUsed"] as object[])
                {
                    blessingsUsed.Add(Tag.GetTagFromString((string)blessing));
                }
            }

            if (ahd.ContainsKey("starTypesEarned"))
            {
                if (starTypesEarned == null)
                {
                    starTypesEarned = new List<TagEnum>();
                }
                foreach (object starType in ahd["starTypesEarned"] as object[])
                {
                    starTypesEarned.Add(Tag.GetTagFromString((string)starType));
                }
            }

            if (ahd.ContainsKey("tradeGoodsStolen"))
            {
                if (tradeGoodsStolen == null)
                {
                    tradeGoodsStolen = new Dictionary<TagEnum, int>();
                }
                Dictionary<string, object> tradeGoods = ahd["tradeGoodsStolen"] as Dictionary<string, object>;
                if (tradeGoods != null)
                {
                    foreach (KeyValuePair<string, object> entry in tradeGoods)
                    {
                        TagEnum tag = Tag.GetTagFromString(entry.Key);
                        tradeGoodsStolen[tag] = (int)entry.Value;
                    }
                }
            }

            uniqueId = (int)ahd["uniqueId"];
            replayId = int.Parse((string)ahd["replayId"]);
            // The replay details come from the parameters, and they are assigned only after
            // uniqueId and replayId succeed. A failure on an earlier key therefore leaves them
            // unchanged.
            replayUrl = replayURL;
            replayVer = replayDataVersion;
            if (ahd.ContainsKey("gameDataVersion"))
            {
                gameDataVersion = (string)ahd["gameDataVersion"];
            }
            if (ahd.ContainsKey("attackeeAllianceName"))
            {
                attackeeAllianceName = (string)ahd["attackeeAllianceName"];
            }
            if (ahd.ContainsKey("attackeeAllianceCrest"))
            {
                attackeeAllianceCrest = (int)ahd["attackeeAllianceCrest"];
            }
            if (ahd.ContainsKey("attackerAllianceName"))
            {
                attackerAllianceName = (string)ahd["attackerAllianceName"];
            }
            if (ahd.ContainsKey("attackerAllianceCrest"))
            {
                attackerAllianceCrest = (int)ahd["attackerAllianceCrest"];
            }
            if (ahd.ContainsKey("attackeeLevel"))
            {
                attackeeLevel = (int)ahd["attackeeLevel"];
            }
            if (ahd.ContainsKey("isRevengeAttack"))
            {
                isRevengeAttack = (bool)ahd["isRevengeAttack"];
            }
            if (ahd.ContainsKey("damage"))
            {
                damage = Convert.ToInt32(ahd["damage"]);
            }
            if (ahd.ContainsKey("attackLength"))
            {
                attackLength = Convert.ToDouble(ahd["attackLength"]);
            }
            if (ahd.ContainsKey("isWorldWar"))
            {
                isWorldWar = Convert.ToBoolean(ahd["isWorldWar"]);
            }
        }
        catch (Exception ex)
        {
            // The same log-and-continue handling as LoadObject2 applies here.
            DBG.Log("Exception loading AHD: " + ex.Message, DBG.LogSeverity.ERROR);
        }
    }


    /// <summary>
    /// Backed by m_refund and refundCoefficients. It is saved and loaded under the key
    /// "boost_storage_refund" as a string.
    /// </summary>
    public int boost_storage_refund
    {
        get
        {
            if (__Hitfix0_get_boost_storage_refund != null) 
            {
                return  __Hitfix0_get_boost_storage_refund(this);
            }
            
            // It must use the same coefficient set that m_refund was created with in its field
            // initializer.
            return m_refund.Get(ref refundCoefficients);
        }
        set
        {
            if (__Hitfix0_set_boost_storage_refund != null) 
            {
                __Hitfix0_set_boost_storage_refund(this, value);
                return;
            }
            
            m_refund.Set(ref refundCoefficients, value);
        }
    }

    /// <summary>
    /// Backed by m_defenseReward and defenseCoefficients, and read by the loaders only when
    /// "defenseReward" is present.
    /// </summary>
    public int defenseReward
    {
        get
        {
            if (__Hitfix0_get_defenseReward != null) 
            {
                return  __Hitfix0_get_defenseReward(this);
            }
            
            return m_defenseReward.Get(ref defenseCoefficients);
        }
        set
        {
            if (__Hitfix0_set_defenseReward != null) 
            {
                __Hitfix0_set_defenseReward(this, value);
                return;
            }
            
            m_defenseReward.Set(ref defenseCoefficients, value);
        }
    }

    /// <summary>
    /// Backed by m_foodStolen and foodCoefficients. Both loaders require "foodStolen".
    /// </summary>
    public int foodStolen
    {
        get
        {
            if (__Hitfix0_get_foodStolen != null) 
            {
                return  __Hitfix0_get_foodStolen(this);
            }
            
            return m_foodStolen.Get(ref foodCoefficients);
        }
        set
        {
            if (__Hitfix0_set_foodStolen != null) 
            {
                __Hitfix0_set_foodStolen(this, value);
                return;
            }
            
            m_foodStolen.Set(ref foodCoefficients, value);
        }
    }

    /// <summary>
    /// Backed by m_goldStolen and goldCoefficients. Both loaders require "goldStolen".
    /// </summary>
    public int goldStolen
    {
        get
        {
            if (__Hitfix0_get_goldStolen != null) 
            {
                return  __Hitfix0_get_goldStolen(this);
            }
            
            return m_goldStolen.Get(ref goldCoefficients);
        }
        set
        {
            if (__Hitfix0_set_goldStolen != null) 
            {
                __Hitfix0_set_goldStolen(this, value);
                return;
            }
            
            m_goldStolen.Set(ref goldCoefficients, value);
        }
    }

    /// <summary>
    /// Backed by m_oilStolen and oilCoefficients, and optional in both loaders.
    /// </summary>
    public int oilStolen
    {
        get
        {
            if (__Hitfix0_get_oilStolen != null) 
            {
                return  __Hitfix0_get_oilStolen(this);
            }
            
            return m_oilStolen.Get(ref oilCoefficients);
        }
        set
        {
            if (__Hitfix0_set_oilStolen != null) 
            {
                __Hitfix0_set_oilStolen(this, value);
                return;
            }
            
            m_oilStolen.Set(ref oilCoefficients, value);
        }
    }

    /// <summary>
    /// Backed by fuzzedStars and ahdCoefficients. It reads -1 until a loader sets it from the
    /// required "stars" key.
    /// </summary>
    public int starsWon
    {
        get
        {
            if (__Hitfix0_get_starsWon != null) 
            {
                return  __Hitfix0_get_starsWon(this);
            }
            
            return fuzzedStars.Get(ref ahdCoefficients);
        }
        set
        {
            if (__Hitfix0_set_starsWon != null) 
            {
                __Hitfix0_set_starsWon(this, value);
                return;
            }
            
            // A setter delegate, when present, replaces this write entirely, so the wrapper then
            // keeps its previous value.
            fuzzedStars.Set(ref ahdCoefficients, value);
        }
    }
}
