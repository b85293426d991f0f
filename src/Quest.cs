/*
 * Tracks one quest's progress toward a goal, using a QuestConfig supplied through Init or looked
 * up by name in LoadData. The starting, current, total, goal and completed-in-time values are held
 * in FuzzedInt fields. Each field is read and written only through its own static coefficient set,
 * which the static constructor fills before any instance exists. When the game is at peaceful
 * home, Update picks a refresh routine from the quest type string, and completion means the
 * current amount has reached the total. PopulateStartingAmounts sets the baseline and total, while
 * GetSaveData and LoadData round-trip the state as a string-keyed dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Quest
{
    /// <summary>
    /// The static constructor builds all five coefficient sets from these same three values.
    /// </summary>
    const int FAKE_RANDOM = 123456789;
    const uint QUEST_XOR1 = 0x12b3e441;
    const uint QUEST_XOR2 = 0xbdb3c4de;

    //Quest Types
    public const string QUEST_TYPE_NUM_BUILT = "num_built";
    public const string QUEST_TYPE_NUM_PLACED = "num_placed";
    public const string QUEST_TYPE_UPGRADE_COUNT = "upgrade_count";
    public const string QUEST_TYPE_UNIT_UNLOCKED = "unit_unlocked";
    public const string QUEST_TYPE_UNIT_UPGRADE = "unit_upgrade";
    public const string QUEST_TYPE_UNIT_COUNT = "unit_count";
    public const string QUEST_TYPE_TOTAL_UNIT_COUNT = "total_unit_count";
    public const string QUEST_TYPE_TROOP_AT_CAPACITY_CHECK = "troop_at_capacity_check";
    public const string QUEST_TYPE_LIFETIME_STAT_ABSOLUTE = "lifetime_stat_absolute";
    public const string QUEST_TYPE_LIFETIME_STAT_DELTA = "lifetime_stat_delta";
    public const string QUEST_TYPE_LIFETIME_STAT_ZEROED = "lifetime_stat_zeroed";
    public const string QUEST_TYPE_SPELL_LEVEL = "spell_level";
    public const string QUEST_TYPE_GENERAL_LEVEL = "general_level";

    /// <summary>
    /// These are shared by every Quest instance and passed by ref to every Get, Set and Add below,
    /// as well as to the field initializers.
    /// </summary>
    public static FuzzingCoefficients startingAmountCoefficients;
    public static FuzzingCoefficients currentAmountCoefficients;
    public static FuzzingCoefficients totalAmountCoefficients;
    public static FuzzingCoefficients goalAmountCoefficients;
    public static FuzzingCoefficients completedInTimeCoefficients;

    //Interior Variables
    List<TagEnum> m_tags = new List<TagEnum>();
    /// <summary>
    /// Every value starts at 0, so a quest with no loaded data and no PopulateStartingAmounts call
    /// has a remaining amount of 0 - 0 = 0 and already counts as complete.
    /// </summary>
    FuzzedInt m_startingAmount = FuzzedInt.Create(ref startingAmountCoefficients, 0);
    FuzzedInt m_currentAmount = FuzzedInt.Create(ref currentAmountCoefficients, 0);
    FuzzedInt m_totalAmount = FuzzedInt.Create(ref totalAmountCoefficients, 0);
    FuzzedInt m_goalAmount = FuzzedInt.Create(ref goalAmountCoefficients, 0);
    FuzzedInt m_completedInTime = FuzzedInt.Create(ref completedInTimeCoefficients, 0);
    /// <summary>
    /// Holds the game time from Main.getTime set by SetStartTimeAndGetEndTime, or the loaded value;
    /// GetTimeRemaining adds config.availableTime to it.
    /// </summary>
    double m_startTime;

    //Passed by Constructor
    public QuestConfig config;

    /// <summary>
    /// Assigns each of the five coefficient statics its own newly constructed FuzzingCoefficients,
    /// each filled with the same random, xor1 and xor2 values.
    /// </summary>
    static Quest()
    {
        FuzzingCoefficients spamSafe;

        spamSafe = new FuzzingCoefficients();
        spamSafe.random = FAKE_RANDOM;
        spamSafe.xor1 = QUEST_XOR1;
        spamSafe.xor2 = QUEST_XOR2;
        startingAmountCoefficients = spamSafe;
        spamSafe = new FuzzingCoefficients();
        spamSafe.random = FAKE_RANDOM;
        spamSafe.xor1 = QUEST_XOR1;
        spamSafe.xor2 = QUEST_XOR2;
        currentAmountCoefficients = spamSafe;
        spamSafe = new FuzzingCoefficients();
        spamSafe.random = FAKE_RANDOM;
        spamSafe.xor1 = QUEST_XOR1;
        spamSafe.xor2 = QUEST_XOR2;
        totalAmountCoefficients = spamSafe;
        spamSafe = new FuzzingCoefficients();
        spamSafe.random = FAKE_RANDOM;
        spamSafe.xor1 = QUEST_XOR1;
        spamSafe.xor2 = QUEST_XOR2;
        goalAmountCoefficients = spamSafe;
        spamSafe = new FuzzingCoefficients();
        spamSafe.random = FAKE_RANDOM;
        spamSafe.xor1 = QUEST_XOR1;
        spamSafe.xor2 = QUEST_XOR2;
        completedInTimeCoefficients = spamSafe;
    }

    public bool CanClaimReward()
    {
        return IsComplete();
    }

    public bool CanShowShareBtn() { return config.GetShareBtnState(); }

    /// <summary>
    /// Fills the goal lazily and caches it. A stored goal above zero is returned unchanged.
    /// Otherwise the goal comes from troop capacity, or from the timed objective amount, or from
    /// config.amount. Because the cache is only skipped for values of 0 or less, a config.amount of
    /// 0 is read again on every call.
    /// </summary>
    public int GetAppropriateGoalAmount()
    {
        if(m_goalAmount.Get(ref goalAmountCoefficients) <= 0)
        {
            if(config.requiresTroopSpace)
            {
                // Troop space is tested before availableTime, so a timed quest that also requires
                // troop space takes its goal from capacity.
                m_goalAmount.Set(ref goalAmountCoefficients, Main.GetInstance().troopMgr.GetTroopCapacityNoWarning(TagEnum.TROOPS));
                return m_goalAmount.Get(ref goalAmountCoefficients);
            }
            else if(config.availableTime > 0)
            {
                int amount = config.GetTimedQuestObjectiveAmount();
                
                m_goalAmount.Set(ref goalAmountCoefficients, amount);
                return m_goalAmount.Get(ref goalAmountCoefficients);
            }
            else
            {
                m_goalAmount.Set(ref goalAmountCoefficients, config.amount);
            }
        }

        return m_goalAmount.Get(ref goalAmountCoefficients);
    }

    public TagEnum GetCategory()
    {
        return config.category;
    }

    /// <summary>
    /// Example: a delta quest with a starting amount of 40 and a current amount of 55 reports 15,
    /// while any other type reports the raw current amount.
    /// </summary>
    public int GetCurrentAmount()
    {
        //For lifetime stats that had a high number and need the delta, we do the subtraction, otherwise set 0 and add one by one
        if(IsLifetimeStatDeltaQuest() || IsLifetimeStatZeroedQuest())
            return m_currentAmount.Get(ref currentAmountCoefficients) - m_startingAmount.Get(ref startingAmountCoefficients);
        else
            return m_currentAmount.Get(ref currentAmountCoefficients);
    }

    /// <summary>
    /// The config text is a format string. {0} receives GetTotalAmount with delimiters, so delta
    /// and zeroed quests show the goal span rather than the raw stat, and {1} receives
    /// config.level.
    /// </summary>
    public string GetDescription()
    {
        if (string.IsNullOrEmpty(config.GetDescription()))
        {
            return string.Empty;
        }
        else
        {
            return string.Format(config.GetDescription(),
                            NumericFormatter.ToDelimitedString(GetTotalAmount()),
                            config.level);
        }
    }

    /// <summary>
    /// Formats the failure text the same way GetDescription formats the description.
    /// </summary>
    public string GetFailed()
    {
        if (string.IsNullOrEmpty(config.GetFailed()))
        {
            return string.Empty;
        }
        else
        {
            return string.Format(config.GetFailed(),
                            NumericFormatter.ToDelimitedString(GetTotalAmount()),
                            config.level);
        }
    }

    public TagEnum GetLifetimeStatId()
    {
        return config.lifetimeStatId;
    }

    public TagEnum GetQuestDifficulty()
    {
        return config.difficulty;
    }

    public string GetQuestType()
    {
        return config.quest_type;
    }

    /// <summary>
    /// Uses the raw total and current without removing the starting amount, so for delta and zeroed
    /// quests the baseline cancels out. Example: a total of 140 (start 40 + goal 100) minus a
    /// current of 95 leaves 45. The result goes negative once current passes total.
    /// </summary>
    public int GetRemainingAmount()
    {
        return m_totalAmount.Get(ref totalAmountCoefficients) - m_currentAmount.Get(ref currentAmountCoefficients);
    }

    /// <summary>
    /// Builds a dictionary whose keys LoadData reads back; the amounts are stored as plain ints.
    /// </summary>
    public object GetSaveData()
    {
        Dictionary<string, object> objData = new Dictionary<string, object>();
        objData["startingAmount"] = m_startingAmount.Get(ref startingAmountCoefficients);
        objData["currentAmount"] = m_currentAmount.Get(ref currentAmountCoefficients);
        objData["totalAmount"] = m_totalAmount.Get(ref totalAmountCoefficients);

        // With a null config, neither goalAmount nor name is written. Quests that don't need troop
        // space rebuild their goal through GetAppropriateGoalAmount after loading, because it
        // starts at 0.
        if(config != null)
        {
            if (config.requiresTroopSpace) //Only need this for timed quests
                objData["goalAmount"] = m_goalAmount.Get(ref goalAmountCoefficients);

            objData["name"] = config.name.ToString();
        }
        // Written as a bool; LoadData turns it back into 1 or 0.
        objData["completedInTime"] = (m_completedInTime.Get(ref completedInTimeCoefficients) > 0);

        //Fix casting startTime
        TryToFixCastedDouble();

        // A start time of 0 or less is written as -1.001. Like a shifted positive time, this value
        // has a fraction, and it loads back still negative.
        if (m_startTime > 0)
            objData["startTime"] = m_startTime;
        else
            objData["startTime"] = -1.001;

        return objData;
    }

    public string GetSummary()
    {
        if (string.IsNullOrEmpty(config.GetSummary()))
        {
            return string.Empty;
        }
        else
        {
            return string.Format(config.GetSummary(),
                            NumericFormatter.ToDelimitedString(GetTotalAmount()),
                            config.level);
        }
    }

    /// <summary>
    /// Returns the live list itself, so changes a caller makes to it are changes to this quest's
    /// tags.
    /// </summary>
    public List<TagEnum> GetTags()
    {
        return m_tags;
    }

    /// <summary>
    /// Example: a start of 1000, availableTime of 3600 and a current time of 4000 give 600; any
    /// time past 4600 clamps the result to 0.
    /// </summary>
    public double GetTimeRemaining()
    {
        double endTime = m_startTime + config.availableTime;
        double result = endTime - Main.getTime ();
        if (result < 0) {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Example: a zeroed quest with a start of 40 and a total of 140 reports 100.
    /// </summary>
    public int GetTotalAmount()
    {
        //For lifetime stats that had a high number and need the delta, we do the subtraction, otherwise set 0
        if (IsLifetimeStatDeltaQuest() || IsLifetimeStatZeroedQuest())
            return m_totalAmount.Get(ref totalAmountCoefficients) - m_startingAmount.Get(ref startingAmountCoefficients);
        else
            return m_totalAmount.Get(ref totalAmountCoefficients);
    }

    /// <summary>
    /// Returns this so the call can be chained. No amounts are touched, so the baseline and total
    /// still come from PopulateStartingAmounts or LoadData.
    /// </summary>
    public Quest Init(QuestConfig config)
    {
        this.config = config;
        return this;
    }

    /// <summary>
    /// True once the current amount reaches or passes the total; see GetRemainingAmount.
    /// </summary>
    public bool IsComplete()
    {
        return GetRemainingAmount() <= 0;
    }

    /// <summary>
    /// Both event_main and event_quest categories count as event quests.
    /// </summary>
    public bool IsEventQuest()
    {
        if (GetCategory() == TagEnum.event_main || GetCategory() == TagEnum.event_quest)
            return true;
        return false;
    }

    bool IsLifetimeStatAbsoluteQuest()
    {
        return GetQuestType() == QUEST_TYPE_LIFETIME_STAT_ABSOLUTE;
    }

    bool IsLifetimeStatDeltaQuest()
    {
        return GetQuestType() == QUEST_TYPE_LIFETIME_STAT_DELTA;
    }

    bool IsLifetimeStatZeroedQuest()
    {
        return GetQuestType() == QUEST_TYPE_LIFETIME_STAT_ZEROED;
    }

    public bool IsTimedQuest()
    {
        return GetCategory() == TagEnum.timed_quest;
    }

    /// <summary>
    /// Picks the config from the saved name, trying standard quests first and then timed ones. A
    /// name that matches neither is accepted only if its string contains "event", and in that case
    /// config keeps its previous value. A missing key leaves its value unchanged. The direct casts
    /// need stored values of exactly int, bool and double, and any cast or lookup failure jumps to
    /// the catch.
    /// </summary>
    public void LoadData(object objData)
    {
        try
        {
            //Keep the below class check for safety
            Dictionary<string, object> dict = objData as Dictionary<string, object>;
            if (dict != null)
            {
                TagEnum name = Tag.GetTagFromString((string)dict["name"]);
                if (QuestMgr.instance.IsQuestValid(name))
                {
                    config = QuestConfig.GetStandard(name);
                }
                else if (TimedQuestMgr.instance.IsTimedQuestValid(name))
                {
                    config = QuestConfig.GetTimed( name );
                }
                else
                {
                    if(!Tag.GetStringFromTag(name).Contains("event") )
                    {
                        DBG.Log("Tried to load a quest that was neither standard nor timed.", DBG.LogSeverity.ERROR);
                        // Returning here leaves all counters and the start time as they were.
                        return;
                    }
                }

                if(dict.ContainsKey("startingAmount"))
                    m_startingAmount.Set(ref startingAmountCoefficients, (int)dict["startingAmount"]);

                if(dict.ContainsKey("currentAmount"))
                    m_currentAmount.Set(ref currentAmountCoefficients, (int)dict["currentAmount"]);

                if(dict.ContainsKey("totalAmount"))
                    m_totalAmount.Set(ref totalAmountCoefficients, (int)dict["totalAmount"]);

                if(dict.ContainsKey("goalAmount"))
                    m_goalAmount.Set(ref goalAmountCoefficients, (int)dict["goalAmount"]);

                if(dict.ContainsKey("completedInTime"))
                    m_completedInTime.Set (ref completedInTimeCoefficients, (bool)dict["completedInTime"] == true ? 1 : 0);

                if(dict.ContainsKey("startTime"))
                    m_startTime = (double)dict["startTime"];
            }
        }
        catch (Exception e)
        {
            // Retries the load with Convert, which also accepts other numeric types such as long
            // or double. Values set before the exception are set again from the same keys. A debug
            // snapshot is then saved and the exception is logged.
            LoadDataFix(objData);
            Main.GetInstance().DebugSavePlayerState();
            DBG.Log(e.ToString(), DBG.LogSeverity.SEVERE);
        }
    }

    /// <summary>
    /// Follows LoadData step for step but converts each value with Convert. Convert.ToInt32 rounds
    /// a double half to even, so 2.5 gives 2 and 3.5 gives 4. This method has no catch of its own,
    /// so an exception here leaves LoadData's catch block.
    /// </summary>
    void LoadDataFix(object objData)
    {
        //Keep the below class check for safety
        Dictionary<string, object> dict = objData as Dictionary<string, object>;
        if (dict != null)
        {
            TagEnum name = Tag.GetTagFromString((string)dict["name"]);
            if (QuestMgr.instance.IsQuestValid(name))
            {
                config = QuestConfig.GetStandard(name);
            }
            else if (TimedQuestMgr.instance.IsTimedQuestValid(name))
            {
                config = QuestConfig.GetTimed(name);
            }
            else
            {
                if (!Tag.GetStringFromTag(name).Contains("event"))
                {
                    DBG.Log("Tried to load a quest that was neither standard nor timed.", DBG.LogSeverity.ERROR);
                    return;
                }
            }

            if (dict.ContainsKey("startingAmount"))
                m_startingAmount.Set(ref startingAmountCoefficients, Convert.ToInt32(dict["startingAmount"]));

            if (dict.ContainsKey("currentAmount"))
                m_currentAmount.Set(ref currentAmountCoefficients, Convert.ToInt32(dict["currentAmount"]));

            if (dict.ContainsKey("totalAmount"))
                m_totalAmount.Set(ref totalAmountCoefficients, Convert.ToInt32(dict["totalAmount"]));

            if (dict.ContainsKey("goalAmount"))
                m_goalAmount.Set(ref goalAmountCoefficients, Convert.ToInt32(dict["goalAmount"]));

            if (dict.ContainsKey("completedInTime"))
                m_completedInTime.Set(ref completedInTimeCoefficients, Convert.ToBoolean(dict["completedInTime"]) ? 1 : 0);

            if (dict.ContainsKey("startTime"))
                m_startTime = Convert.ToDouble(dict["startTime"]);
        }
    }


    //This is used by lifetime stat quests. If the quest must only add to the stat
    //from the starting value of the stat, we call this method.
    //If the quest triggers when a lifetime stat is at least at a certain value, we call this method.
    public void PopulateStartingAmounts()
    {
        // Zeroed quests take the live lifetime stat as their baseline and start current at that
        // same value, so progress begins at 0. The total is the baseline plus the goal; for
        // example, a stat of 40 and a goal of 100 give 140.
        if(IsLifetimeStatZeroedQuest())
        {
            m_currentAmount.Set(ref currentAmountCoefficients, Main.GetInstance().pm.GetLifetimeQuestStat(GetLifetimeStatId()));
            m_startingAmount.Set(ref startingAmountCoefficients, Main.GetInstance().pm.GetLifetimeQuestStat(GetLifetimeStatId()));
            m_totalAmount.Set(ref totalAmountCoefficients, m_startingAmount.Get(ref startingAmountCoefficients) + GetAppropriateGoalAmount());
        }
        else if(IsLifetimeStatDeltaQuest())
        {
            // Delta quests take their baseline from the value QuestMgr keeps for this quest name
            // rather than from the live stat. Update later overwrites current with the live stat.
            m_currentAmount.Set(ref currentAmountCoefficients, QuestMgr.instance.GetLifetimeStatDeltaFromValue(config.name));
            m_startingAmount.Set(ref startingAmountCoefficients, QuestMgr.instance.GetLifetimeStatDeltaFromValue(config.name) );
            m_totalAmount.Set(ref totalAmountCoefficients, m_startingAmount.Get(ref startingAmountCoefficients) + GetAppropriateGoalAmount());
        }
        else
        {
            // Other types, including absolute lifetime quests, keep their current amount and use
            // the goal itself as the total. So an absolute quest's raw stat must reach the goal.
            m_startingAmount.Set(ref startingAmountCoefficients, 0);
            m_totalAmount.Set(ref totalAmountCoefficients, GetAppropriateGoalAmount() );
        }
    }

    /// <summary>
    /// Acts only when the quest tracks tq_trophy_gain, storing the player's current rating,
    /// converted to int, as that lifetime stat.
    /// </summary>
    public void ResetMedalStartCount()
    {
        if(config.lifetimeStatId == TagEnum.tq_trophy_gain)
        {
            QuestMgr.SetLifetimeStat( TagEnum.tq_trophy_gain, (int) Main.GetInstance().psm.rating );
        }
    }

    /// <summary>
    /// Overwrites the current amount, whereas UpdateProgress adds to it. For types that Update
    /// recomputes, the next Update replaces either value.
    /// </summary>
    public void SetProgress(int val)
    {
        m_currentAmount.Set(ref currentAmountCoefficients, val);
    }

    /// <summary>
    /// Records the current time as the start and returns the end of the cooldown for the quest's
    /// difficulty. The time difficulty and any other unlisted difficulty return the start time
    /// unchanged.
    /// </summary>
    public double SetStartTimeAndGetEndTime()
    {
        m_startTime = Main.getTime();
        double timedQuestCooldown = m_startTime;
        switch (GetQuestDifficulty())
        {
            case TagEnum.easy_quest:
                return timedQuestCooldown + GlobalVars.EasyTimedQuestCooldown;
            case TagEnum.time:
                return timedQuestCooldown;
            case TagEnum.medium_quest:
                return timedQuestCooldown + GlobalVars.MediumTimedQuestCooldown;
            case TagEnum.hard_quest:
                return timedQuestCooldown + GlobalVars.HardTimedQuestCooldown;
            default:
                return timedQuestCooldown;
        }
    }

    /// <summary>
    /// A start time on a whole second is moved by 0.5, so that it is saved with a fraction and
    /// loads back as a double.
    /// </summary>
    private void TryToFixCastedDouble()
    {
        // Convert.ToInt32 rounds to the nearest whole number, so this matches times within 0.01 of
        // an integer. For example, 1000.004 becomes 1000.504. A shifted value then sits about 0.5
        // away from any integer, so later saves do not shift it again.
        if (m_startTime > 0 && Math.Abs(Convert.ToInt32(m_startTime) - m_startTime) < 0.01f) //Worried about a bug with double -> int?
        {
            m_startTime += 0.5;
        }
    }

	/// <summary>
	/// Does nothing unless the player is at peaceful home. All three kinds of lifetime-stat quest
	/// copy the live stat into current, so delta quests compare the live stat against QuestMgr's
	/// baseline. Types that match no branch keep the current amount last set by SetProgress,
	/// UpdateProgress, ShareQuest or LoadData.
	/// </summary>
	public void Update()
    {
        //Handle things like NumBuilt and NumUpgraded?
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            if (IsLifetimeStatAbsoluteQuest() || IsLifetimeStatDeltaQuest() || IsLifetimeStatZeroedQuest())
            {
                m_currentAmount.Set(ref currentAmountCoefficients, Main.GetInstance().pm.GetLifetimeQuestStat( GetLifetimeStatId() ) );
            }
            else if (GetQuestType() == QUEST_TYPE_UPGRADE_COUNT)
            {
                //Special Case - used for Builder Quest
                UpdateUpgradeCountQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_NUM_BUILT)
            {
                UpdateBuiltQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_NUM_PLACED)
            {
                UpdatePlacedQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_UNIT_UNLOCKED)
            {
                UpdateUnitUnlockedQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_UNIT_UPGRADE)
            {
                UpdateUnitUpgradeQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_TROOP_AT_CAPACITY_CHECK)
            {
                UpdateTroopAtCapacityCheckQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_UNIT_COUNT)
            {
                UpdateUnitCountQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_TOTAL_UNIT_COUNT)
            {
                UpdateTotalUnitCountQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_SPELL_LEVEL)
            {
                UpdateSpellLevelQuest();
            }
            else if(GetQuestType() == QUEST_TYPE_GENERAL_LEVEL)
            {
                UpdateGeneralLevelQuest();
            }
            else if(GetQuestType() == "normal_num")
            {
                UpdateNormalQuest();
            }

            // Sets completedInTime to 1 on the first Update that sees the quest complete with time
            // remaining; Update never sets it back to 0.
            if(WasCompletedInTime() == false && IsComplete() && GetTimeRemaining() > 0)
            {
                //Quest completed in time
                m_completedInTime.Set (ref completedInTimeCoefficients, 1);
            }

            //Update the UI if it was opened before
            if (WinMgr.GetInstance ().HasQuestWinBeenOpen ()) {
                // The quest window is refreshed only if it has been opened before.
                WinMgr.GetInstance ().questWin.UpdateUI ();
            }
        }
    }

    /// <summary>
    /// Sets the current amount to the given value, just as SetProgress does.
    /// </summary>
    public void ShareQuest(int amount) 
    { 
        m_currentAmount.Set(ref currentAmountCoefficients, amount);

    }

    public void UpdateNormalQuest()
    {
        // Progress is 1 for a bound account and 0 otherwise, so a goal of 1 completes on binding.
        int bound = Main.GetInstance().IsBoundAccount ? 1 : 0;
        m_currentAmount.Set (ref currentAmountCoefficients, bound);
    }

    /// <summary>
    /// Counts entities with the quest's tag that are built. A wonder counts once it is constructed,
    /// and a caravan counts when constructed or above level 1. Anything else counts at level 1 or
    /// higher.
    /// </summary>
    public void UpdateBuiltQuest()
    {
        IList<EntityController> entities = Main.GetInstance().tagQuery.Get(config.tag);
        int num = 0;
        foreach (EntityController entity in entities)
        {
            if (Tag.HasTag(entity, TagEnum.wonder))
            {
                if (entity.IsConstructed())
                {
                    num++;
                }
            }
            else if(Tag.HasTag (entity, TagEnum.caravan)) {
                if (entity.IsConstructed () || entity.GetLevel () > 1) {
                    num++;
                }
            }
            else
            {
                //Other stuff like Farms.
                if (entity.GetLevel() > 0)
                {
                    num++;
                }
            }
        }

        //Special case for generals - count active generals as "built"
        if (config.tag == TagEnum.general)
        {
            // General quests gain at most one extra count, when the castle has at least one active
            // general, however many are active.
            EntityController castle = Main.GetInstance().tagQuery.GetOne(TagEnum.castle);
            if (castle != null)
            {
                if (castle.GetActiveGenerals().Count > 0)
                {
                    num++;
                }
            }
        }

        m_currentAmount.Set (ref currentAmountCoefficients, num);
    }

	/// <summary>
	/// Starts at 1, so with no unlocked general above level 1 the result is still 1.
	/// </summary>
	public void UpdateGeneralLevelQuest()
	{
		//Find most powerful general and set to that level
		int level = 1;
		foreach (TagEnum generalType in GlobalVars.generalTypes) {
			if (Main.GetInstance ().pm.IsTroopUnlocked (generalType)) {
				int generalLevel = Main.GetInstance ().pm.GetTroopLevel (generalType);
				if (generalLevel > level) {
					level = generalLevel;
				}
			}
		}

        m_currentAmount.Set (ref currentAmountCoefficients, level);
	}

    /// <summary>
    /// Counts every entity with the tag, whatever its level or construction state.
    /// </summary>
    public void UpdatePlacedQuest()
    {
        TagEnum tag = config.tag;
        IList<EntityController> entities = Main.GetInstance().tagQuery.Get(tag);
        m_currentAmount.Set (ref currentAmountCoefficients, entities.Count);
    }

    /// <summary>
    /// Adds val to the current amount; a negative val lowers it.
    /// </summary>
    public void UpdateProgress(int val)
    {
        m_currentAmount.Add(ref currentAmountCoefficients, val);
    }

	/// <summary>
	/// Starts at 0. The spell tag means the highest level across all configured spells, and any
	/// other tag means that single spell's level.
	/// </summary>
	public void UpdateSpellLevelQuest()
	{
        int level = 0;

		TagEnum tag = config.tag;
		if (tag == TagEnum.spell) {
			//They want the max spell level
			foreach (SpellConfig spellConfig in Main.gameConfig.spells) {
				int spellLevel = SpellMgr.instance.GetSpellLevel (spellConfig.name);
				if (spellLevel > level) {
					level = spellLevel;
				}
			}
		} else {
			level = SpellMgr.instance.GetSpellLevel( tag );
		}

        m_currentAmount.Set (ref currentAmountCoefficients, level);
	}

    /// <summary>
    /// Counts every troop-tagged entity and ignores config.tag.
    /// </summary>
    public void UpdateTotalUnitCountQuest()
    {
        IList<EntityController> entities = Main.GetInstance().tagQuery.Get(TagEnum.troop);
        m_currentAmount.Set (ref currentAmountCoefficients, entities.Count);
    }

    /// <summary>
    /// Sets both goal and total to troop capacity on each run, so the quest completes once
    /// population reaches capacity. GetAppropriateGoalAmount then sees a positive goal and keeps
    /// it.
    /// </summary>
    public void UpdateTroopAtCapacityCheckQuest()
    {
        //Current
        int current = Main.GetInstance().troopMgr.GetTotalTroopPopulation( TagEnum.TROOPS );
        m_currentAmount.Set (ref currentAmountCoefficients, current);

        //Goal
        int goal = Main.GetInstance().troopMgr.GetTroopCapacityNoWarning(TagEnum.TROOPS); ;
        m_goalAmount.Set (ref goalAmountCoefficients, goal);

        //Total
        int total = Main.GetInstance().troopMgr.GetTroopCapacityNoWarning(TagEnum.TROOPS); ;
        m_totalAmount.Set (ref totalAmountCoefficients, total);
    }

    public void UpdateUnitCountQuest()
    {
        TagEnum tag = config.tag;
        IList<EntityController> entities = Main.GetInstance().tagQuery.Get(tag);
        m_currentAmount.Set (ref currentAmountCoefficients, entities.Count);
    }

    public void UpdateUnitUnlockedQuest()
    {
        TagEnum tag = config.tag;
        // Current becomes 1 if the troop is unlocked and 0 otherwise, so a goal of 1 completes
        // when the troop unlocks.
        if( Main.GetInstance().pm.IsTroopUnlocked(tag) ) {
            m_currentAmount.Set (ref currentAmountCoefficients, 1);
        } else {
            m_currentAmount.Set (ref currentAmountCoefficients, 0);
        }
    }

    public void UpdateUnitUpgradeQuest()
    {
        TagEnum tag = config.tag;
        // The level comes from TroopConfig.GetUpgradeLevel for the quest's tag.
        int level = TroopConfig.GetUpgradeLevel(tag);
        m_currentAmount.Set (ref currentAmountCoefficients, level);
    }

    /// <summary>
    /// Counts tagged entities at or above config.level. Example: levels 2, 3 and 5 with a
    /// config.level of 3 give 2.
    /// </summary>
    public void UpdateUpgradeCountQuest()
    {
        int count = 0;
        foreach (EntityController entity in Main.GetInstance().tagQuery.Get(config.tag))
        {
            if (entity.GetLevel() >= config.level)
            {
                count++;
            }
        }
        m_currentAmount.Set (ref currentAmountCoefficients, count);
    }

    /// <summary>
    /// True when the stored flag is above 0, which Update or LoadData sets to 1.
    /// </summary>
    public bool WasCompletedInTime()
    {
        return (m_completedInTime.Get(ref completedInTimeCoefficients) > 0);
    }
}
