/*
 * Queues spells for a building, turns them into spells over time, and lets the player pay gems to
 * finish the queue at once. Queued spells are kept as an ordered list of SpellBucket entries, each
 * a type with a count. Only the head bucket is worked on, and one stored timestamp marks when its
 * current unit began. A StateMachine built in InitOnceOnCreateNew and ticked from FixedUpdate
 * switches between idle and busy; busy ticks draw the progress bar and call FinishSpellTick, which
 * adds one spell each time a build time has passed. Every method and property first checks a
 * matching static delegate and, when it is set, runs it in place of its own body; the constructor
 * runs its delegate after its own setup.
 */
using System;
using UnityEngine;

[Serializable]
public class SpellFactoryHelper : IHelper
{
    /// <summary>
    /// Shared by all instances and passed by ref to every FuzzedLong call that creates, reads or
    /// writes the timestamp. The constants it uses are compile-time values, so it can be
    /// initialized from consts declared further down.
    /// </summary>
    public static FuzzingCoefficients spellFactoryCoefficients =
        new FuzzingCoefficients
        {
            random = FAKE_RANDOM,
            xor1 = XOR1,
            xor2 = XOR2
        };

    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 0x1da432ba;
    private const uint XOR2 = 0x3355ea69;

    /// <summary>
    /// State names registered in InitOnceOnCreateNew and forced directly by Reset and
    /// FinishAllSpells.
    /// </summary>
    private const string STATE_IDLE = "idle";
    private const string STATE_BUSY = "busy";
    /// <summary>
    /// The constructor does not create this; InitOnceOnCreateNew builds it. FixedUpdate, Reset and
    /// FinishAllSpells use it without a null check.
    /// </summary>
    [SerializeField]
    private StateMachine m_stateMachine;
	/// <summary>
	/// The EntityController passed to the constructor; stats, capacity and overlay calls all go
	/// through it.
	/// </summary>
	private EntityController ec;
    /// <summary>
    /// Reminder clock: a bubble may fire once the current time is more than m_reminderInterval past
    /// m_reminderStartTime.
    /// </summary>
    private double m_reminderStartTime;
    private double m_reminderInterval;
    /// <summary>
    /// Set after a reminder roll fails, so the next eligible check shows the bubble without
    /// rolling.
    /// </summary>
    private bool m_force;

    /// <summary>
    /// Backing store for m_lastProcessedTimestamp. The setter casts to long, so fractional seconds
    /// are dropped on every write.
    /// </summary>
    private FuzzedLong fuzzedLastProcessedTimestamp;

    /// <summary>
    /// Ordered production queue. Index 0 is the bucket being built; EnqueueSpell merges by type, so
    /// each type appears in only one bucket.
    /// </summary>
    [SerializeField]
    private System.Collections.Generic.List<SpellBucket> m_spellBuckets;

    /// <summary>
    /// Each of these static delegates, when non-null, replaces the body of the member it is paired
    /// with.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanBuyThrough;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanCreateAnySpell;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanCreateSpells;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanFinish;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanRetrain;
    private static XLua.__Gen_Hotfix_Delegate1010 __Hitfix0_Config;
    private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_DequeueSpell;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_DoBuyThrough;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DoDoubleTapAction;
    private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_EnqueueSpell;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillActionIconDataList;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillInfoBarDataList;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_FillNextLevelDataList;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FinishAllSpells;
    private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_FinishSpellTick;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate;
    private static XLua.__Gen_Hotfix_Delegate440 __Hitfix0_GetBuildTime;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetBuyThroughCost;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetEnqueuedSpellCount;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_GetQueueCapacity;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_GetRemainingTimeInQueues;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_GetRemainingTimeInQueuesTilCapacity;
    private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject;
    private static XLua.__Gen_Hotfix_Delegate140 __Hitfix0_GetSpellBuckets;
    private static XLua.__Gen_Hotfix_Delegate105 __Hitfix0_GetSpellTypes;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitOnceOnCreateNew;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsAtSpellCapacity;
    private static XLua.__Gen_Hotfix_Delegate93 __Hitfix0_IsSpellUnlocked;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoadObject;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_get_m_lastProcessedTimestamp;
    private static XLua.__Gen_Hotfix_Delegate169 __Hitfix0_set_m_lastProcessedTimestamp;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_get_QueueTime;
    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_get_RemainingTimeInQueue;

    /// <summary>
    /// The timestamp starts at 0 and m_stateMachine stays unset until InitOnceOnCreateNew runs.
    /// </summary>
    public SpellFactoryHelper(EntityController containerController)
    {
        fuzzedLastProcessedTimestamp = FuzzedLong.Create(ref spellFactoryCoefficients, 0);
        ec = containerController;
        m_spellBuckets = new System.Collections.Generic.List<SpellBucket>();
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor.Invoke(this, containerController);
        }
    }

    /// <summary>
    /// True only when the head unit still has time left, held plus queued spells fit within
    /// capacity, and the gem stat covers the cost. Example: capacity 10 with 3 queued and 5 held
    /// gives 8, which fits; a queue whose head is overdue (negative remaining time) fails.
    /// </summary>
    public bool CanBuyThrough()
    {
        if (__Hitfix0_CanBuyThrough != null) {
            return __Hitfix0_CanBuyThrough.Invoke(this);
        }
        int heldAndQueued = GetEnqueuedSpellCount() + SpellMgr.instance.GetTotalSpellCount();
        bool hasRoom = GetQueueCapacity() >= heldAndQueued;
        return RemainingTimeInQueue > 0 && hasRoom && GetBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS);
    }

    /// <summary>
    /// Used by FixedUpdate to decide whether a reminder is worth showing. It needs free room and at
    /// least one unlocked type whose current-level build cost is strictly below the held amount of
    /// its cost resource. For example, a cost of 100 against a held amount of 100 does not count.
    /// </summary>
    private bool CanCreateAnySpell()
    {
        if (__Hitfix0_CanCreateAnySpell != null) {
            return __Hitfix0_CanCreateAnySpell.Invoke(this);
        }
        if (SpellMgr.instance.GetTotalSpellCount() + ec.GetEnqueuedSpellCount() < ec.GetQueueCapacity())
        {
            foreach (TagEnum spellType in GetSpellTypes())
            {
                if (IsSpellUnlocked(spellType))
                {
                    int spellLevel = SpellMgr.instance.GetSpellLevel(spellType);
                    TagEnum buildCostKey = SpellConfig.Get(spellType).GetSpellLevel(spellLevel).buildCostKey;
                    int buildCostAmount = SpellConfig.Get(spellType).GetSpellLevel(spellLevel).buildCostAmount;
                    int totalStat = ec.pm.GetTotalStat(buildCostKey);
                    if (buildCostAmount < totalStat)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Gate for every production step. The capacity check counts only held spells, not queued ones,
    /// so production pauses once held spells fill capacity. It also needs a non-empty queue, which
    /// lets callers index m_spellBuckets[0] after it passes.
    /// </summary>
    private bool CanCreateSpells()
    {
        if (__Hitfix0_CanCreateSpells != null) {
            return __Hitfix0_CanCreateSpells.Invoke(this);
        }
        return Main.GetInstance().IsAtPeacefulHome() && m_spellBuckets.Count > 0 && SpellMgr.instance.GetTotalSpellCount() < GetQueueCapacity() && !ec.IsUpgrading();
    }

    /// <summary>
    /// Sums the job buy-through cost of every troop and spell factory that is not upgrading, and
    /// reports whether anything is left to finish. It does not compare the sum with the player's
    /// gems.
    /// </summary>
    private bool CanFinish()
    {
        if (__Hitfix0_CanFinish != null) {
            return __Hitfix0_CanFinish.Invoke(this);
        }
        System.Collections.Generic.IList<EntityController> troopFactories = Main.GetInstance().tagQuery.Get(TagEnum.troop_factory);
        System.Collections.Generic.IList<EntityController> spellFactories = Main.GetInstance().tagQuery.Get(TagEnum.spell_factory);
        int finishCost = 0;
        foreach (EntityController troopFactory in troopFactories)
        {
            if (!troopFactory.IsUpgrading())
            {
                finishCost += troopFactory.GetJobBuyThroughCost();
            }
        }
        foreach (EntityController spellFactory in spellFactories)
        {
            if (!spellFactory.IsUpgrading())
            {
                finishCost += spellFactory.GetJobBuyThroughCost();
            }
        }
        return finishCost > 0;
    }

    /// <summary>
    /// The first group needs age at least 4 and at least one non-empty retrain list. The second
    /// group allows event_ninja in the army retrain list only when at least one event_ninja_camp
    /// exists.
    /// </summary>
    private bool CanRetrain()
    {
        if (__Hitfix0_CanRetrain != null) {
            return __Hitfix0_CanRetrain.Invoke(this);
        }
        return ((int)ec.pm.GetAge() >= 4 && (Main.GetInstance().troopMgr.GetRetrainArmy().Count > 0 || Main.GetInstance().troopMgr.GetRetrainMercenaries().Count > 0 || Main.GetInstance().troopMgr.GetRetrainGenerals().Count > 0 || Main.GetInstance().troopMgr.GetRetrainSpells().Count > 0)) && (!Main.GetInstance().troopMgr.GetRetrainArmy().ContainsKey(TagEnum.event_ninja) || Main.GetInstance().tagQuery.Get(TagEnum.event_ninja_camp).Count >= 1);
    }

    public SpellFactoryHelperConfig Config()
    {
        if (__Hitfix0_Config != null) {
            return __Hitfix0_Config.Invoke(this);
        }
        return this.ec.c.spellFactoryHelperConfig;
    }

    /// <summary>
    /// Removes one unit of the given type. A bucket is dropped when its count reaches zero. If the
    /// dropped bucket was the head, the timestamp is reset so the next bucket's timer starts now.
    /// Example: with [A×2, B×1], dequeuing B leaves the timer alone; dequeuing A twice removes
    /// index 0 and restarts it. When no bucket matches, the entity is still refreshed.
    /// </summary>
    public void DequeueSpell(TagEnum spellType)
    {
        if (__Hitfix0_DequeueSpell != null) {
            __Hitfix0_DequeueSpell.Invoke(this, spellType);
            return;
        }
        for (int i = 0; i < m_spellBuckets.Count; i++)
        {
            SpellBucket spellBucket = m_spellBuckets[i];
            if (spellBucket.spellType == spellType)
            {
                spellBucket.count--;
                if (spellBucket.count <= 0)
                {
                    m_spellBuckets.RemoveAt(i);
                    Main.GetInstance().UpdateEntity(ec);
                    if (i == 0)
                    {
                        m_lastProcessedTimestamp = Main.getTime();
                    }
                    return;
                }
            }
        }
        Main.GetInstance().UpdateEntity(ec);
    }

    /// <summary>
    /// Does not check gems itself; callers gate on CanBuyThrough or their own sum.
    /// GetBuyThroughCost is read before FinishAllSpells because the cost depends on the queue that
    /// FinishAllSpells clears.
    /// </summary>
    public void DoBuyThrough(string classification = "")
    {
        if (__Hitfix0_DoBuyThrough != null) {
            __Hitfix0_DoBuyThrough.Invoke(this, classification);
            return;
        }
        // Builds an analytics label such as "a_b_", one name per bucket, each with a trailing
        // underscore.
        string spellNames = string.Empty;
        foreach (SpellBucket bucket in m_spellBuckets)
        {
            spellNames = spellNames + Tag.GetStringFromTag(bucket.spellType) + "_";
        }
        int totalStat = ec.pm.GetTotalStat(TagEnum.GEMS);
        Analytics.Platform.SpendEvent("finish", "spells", classification, TagEnum.GEMS, GetBuyThroughCost(), spellNames, 0, 1, totalStat, 0, null);
        ec.pm.SimSubtract(TagEnum.GEMS, GetBuyThroughCost());
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, GetBuyThroughCost(), TagEnum.time);
        FinishAllSpells();
    }

    /// <summary>
    /// Opens the training window and restarts the reminder clock at the base interval, with 0 to 15
    /// seconds of random delay.
    /// </summary>
    public void DoDoubleTapAction()
    {
        if (__Hitfix0_DoDoubleTapAction != null) {
            __Hitfix0_DoDoubleTapAction.Invoke(this);
            return;
        }
        if (!ec.IsUpgrading())
        {
            WinMgr.GetInstance().ShowTrainSpells(ec, false);
            m_reminderInterval = GlobalVars.ReminderTime;
            m_reminderStartTime = Main.getTime() + (double)Util.RandomFloatBetween(0f, 15f);
        }
    }

    /// <summary>
    /// When the queue is empty, the timer restarts now so the first unit's build time counts from
    /// this moment. Units merge into an existing bucket of the same type. Enqueuing A, B, A gives
    /// [A×2, B×1], so the second A is built before B.
    /// </summary>
    public void EnqueueSpell(TagEnum spellType)
    {
        if (__Hitfix0_EnqueueSpell != null) {
            __Hitfix0_EnqueueSpell.Invoke(this, spellType);
            return;
        }
        if (GetEnqueuedSpellCount() == 0)
        {
            m_lastProcessedTimestamp = Main.getTime();
        }
        foreach (SpellBucket bucket in m_spellBuckets)
        {
            if (bucket.spellType == spellType)
            {
                bucket.count++;
                Main.GetInstance().UpdateEntity(ec);
                return;
            }
        }
        SpellBucket newBucket = new SpellBucket(spellType, 1);
        m_spellBuckets.Add(newBucket);
        Main.GetInstance().UpdateEntity(ec);
    }

    /// <summary>
    /// Adds up to three icons, all skipped while upgrading: open the spell window, finish all
    /// training across factories, and retrain.
    /// </summary>
    public void FillActionIconDataList(System.Collections.Generic.List<ActionIconData> actionIconDataList)
    {
        if (__Hitfix0_FillActionIconDataList != null) {
            __Hitfix0_FillActionIconDataList.Invoke(this, actionIconDataList);
            return;
        }
        if (!ec.IsUpgrading())
        {
            ActionIconData spellsIcon = new ActionIconData
            {
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("spell_factory_powers_button"),
                icon = "tactics",
                action = delegate()
                {
                    WinMgr.GetInstance().ShowTrainSpells(ec, false);
                    m_reminderInterval = GlobalVars.ReminderTime;
                    m_reminderStartTime = Main.getTime() + (double)Util.RandomFloatBetween(0f, 15f);
                }
            };
            actionIconDataList.Add(spellsIcon);
            // This finishCost is only the figure shown on the icon. It is summed when the list is
            // filled and is not updated afterwards.
            if (CanFinish())
            {
                // The closures below keep these list references. They sum the costs again when the
                // icon is clicked and once more on confirm, because jobs keep progressing in
                // between.
                System.Collections.Generic.IList<EntityController> troopFactories = Main.GetInstance().tagQuery.Get(TagEnum.troop_factory);
                System.Collections.Generic.IList<EntityController> spellFactories = Main.GetInstance().tagQuery.Get(TagEnum.spell_factory);
                int finishCost = 0;
                foreach (EntityController troopFactory in troopFactories)
                {
                    if (!troopFactory.IsUpgrading())
                    {
                        finishCost += troopFactory.GetJobBuyThroughCost();
                    }
                }
                foreach (EntityController spellFactory in spellFactories)
                {
                    if (!spellFactory.IsUpgrading())
                    {
                        finishCost += spellFactory.GetJobBuyThroughCost();
                    }
                }
                ActionIconData actionIconData = new ActionIconData
                {
                    id = "action_finish_train",
                    title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish"),
                    icon = "finish_train",
                    cost = finishCost,
                    costType = TagEnum.GEMS,
                    action = delegate()
                    {
                        int totalCost = 0;
                        foreach (EntityController troopFactory in troopFactories)
                        {
                            if (!troopFactory.IsUpgrading())
                            {
                                totalCost += troopFactory.GetJobBuyThroughCost();
                            }
                        }
                        foreach (EntityController spellFactory in spellFactories)
                        {
                            if (!spellFactory.IsUpgrading())
                            {
                                totalCost += spellFactory.GetJobBuyThroughCost();
                            }
                        }
                        string titleLoc = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish_all_training_title");
                        string messageLoc = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish_all_training_body"), NumericFormatter.ToDelimitedString(totalCost), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
                        WinMgr.GetInstance().ShowYesNoPopup(titleLoc, messageLoc, false, 0f, delegate
                        {
                            int confirmedCost = 0;
                            foreach (EntityController troopFactory in troopFactories)
                            {
                                if (!troopFactory.IsUpgrading())
                                {
                                    confirmedCost += troopFactory.GetJobBuyThroughCost();
                                }
                            }
                            foreach (EntityController spellFactory in spellFactories)
                            {
                                if (!spellFactory.IsUpgrading())
                                {
                                    confirmedCost += spellFactory.GetJobBuyThroughCost();
                                }
                            }
                            // The confirmed total is checked against gems before any factory is
                            // finished, so either every eligible factory finishes or none does.
                            if (confirmedCost > this.ec.pm.GetTotalStat(TagEnum.GEMS))
                            {
                                WinMgr.GetInstance().NotEnoughCrowns();
                                return;
                            }
                            // Only factories with a positive cost are finished, and each one's
                            // DoBuyThrough subtracts its own cost.
                            foreach (EntityController troopFactory in troopFactories)
                            {
                                if (!troopFactory.IsUpgrading() && troopFactory.GetJobBuyThroughCost() > 0)
                                {
                                    troopFactory.GetTroopFactoryHelper().DoBuyThrough("tactics_finish_army");
                                }
                            }
                            foreach (EntityController spellFactory in spellFactories)
                            {
                                if (!spellFactory.IsUpgrading() && spellFactory.GetJobBuyThroughCost() > 0)
                                {
                                    spellFactory.GetSpellFactoryHelper().DoBuyThrough("tactics_finish_army");
                                }
                            }
                        });
                    }
                };
                actionIconDataList.Add(actionIconData);
            }
            if (GlobalVars.EnableRetrainWin && CanRetrain())
            {
                ActionIconData retrainIcon = new ActionIconData
                {
                    id = "action_retrain",
                    title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_retrain"),
                    icon = "retrain",
                    action = delegate()
                    {
                        WinMgr.GetInstance().ShowRetrainArmyWin();
                    }
                };
                actionIconDataList.Add(retrainIcon);
            }
        }
    }

    /// <summary>
    /// The capacity row shows queued plus held against capacity; 3 queued and 5 held at capacity 10
    /// reads "8 / 10". A second row is added only when BONUS_SPELLS is positive.
    /// </summary>
    public void FillInfoBarDataList(System.Collections.Generic.List<InfoBarData> infoBarDataList)
    {
        if (__Hitfix0_FillInfoBarDataList != null) {
            __Hitfix0_FillInfoBarDataList.Invoke(this, infoBarDataList);
            return;
        }
        int enqueuedSpellCount = ec.GetEnqueuedSpellCount();
        int queueCapacity = ec.GetQueueCapacity();
        int usedCapacity = enqueuedSpellCount + SpellMgr.instance.GetTotalSpellCount();
        InfoBarData capacityRow = new InfoBarData
        {
            current = usedCapacity,
            max = queueCapacity,
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_spell_capacity"),
            title = NumericFormatter.ToDelimitedString(usedCapacity) + " / " + NumericFormatter.ToDelimitedString(queueCapacity),
            spriteId = "icon_action_spell_capacity"
        };
        infoBarDataList.Add(capacityRow);
        if (ec.pm.GetTotalStat(TagEnum.BONUS_SPELLS) > 0)
        {
            InfoBarData bonusRow = new InfoBarData
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_title"),
                title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_bonus_korea_spells"), ec.pm.GetTotalStat(TagEnum.BONUS_SPELLS)),
                spriteId = "icon_action_spell_capacity"
            };
            infoBarDataList.Add(bonusRow);
        }
    }

    /// <summary>
    /// The row's current value is today's capacity, bonus included. Its max is the max-level amount
    /// plus the same bonus, so both sides include the bonus. changedAmount is filled only when the
    /// next level adds a positive amount.
    /// </summary>
    public void FillNextLevelDataList(System.Collections.Generic.List<InfoBarData> infoBarDataList)
    {
        if (__Hitfix0_FillNextLevelDataList != null) {
            __Hitfix0_FillNextLevelDataList.Invoke(this, infoBarDataList);
            return;
        }
        int queueCapacity = GetQueueCapacity();
        InfoBarData capacityRow = new InfoBarData
        {
            current = queueCapacity,
            max = ec.GetMaxLevelAmount(TagEnum.SPELLS) + ec.pm.GetTotalStat(TagEnum.BONUS_SPELLS),
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_spell_capacity"),
            spriteId = "icon_action_spell_capacity",
            title = NumericFormatter.ToDelimitedString(queueCapacity)
        };
        int nextLevelAmount = ec.GetNextLevelAmount(TagEnum.SPELLS);
        if (nextLevelAmount > 0)
        {
            capacityRow.changedAmount = nextLevelAmount.ToString();
        }
        infoBarDataList.Add(capacityRow);
    }

    /// <summary>
    /// Adds every queued unit to the inventory at once, without checking capacity; [A×2, B×1] adds
    /// three spells. It then clears the queue, restarts the timer, sends the machine to idle, and
    /// saves player state.
    /// </summary>
    private void FinishAllSpells()
    {
        if (__Hitfix0_FinishAllSpells != null) {
            __Hitfix0_FinishAllSpells.Invoke(this);
            return;
        }
        foreach (SpellBucket bucket in m_spellBuckets)
        {
            for (int i = 0; i < bucket.count; i++)
            {
                SpellMgr.instance.AddToSpellInventory(bucket.spellType);
            }
        }
        m_spellBuckets.Clear();
        m_lastProcessedTimestamp = Main.getTime();
        m_stateMachine.nextState = STATE_IDLE;
        Main.GetInstance().UpdateEntity(ec);
        Main.GetInstance().SavePlayerState();
    }

    /// <summary>
    /// Builds at most one unit per call. An empty head bucket is removed and the call ends there. A
    /// unit is added only when the time since the timestamp reaches the head type's build time.
    /// </summary>
    private void FinishSpellTick(bool fromPersistence = false)
    {
        if (__Hitfix0_FinishSpellTick != null) {
            __Hitfix0_FinishSpellTick.Invoke(this, fromPersistence);
            return;
        }
        if (CanCreateSpells())
        {
            SpellBucket spellBucket = m_spellBuckets[0];
            if (spellBucket.count <= 0)
            {
                m_spellBuckets.RemoveAt(0);
                Main.GetInstance().UpdateEntity(ec);
                return;
            }
            double elapsed = Main.getTime() - m_lastProcessedTimestamp;
            double buildTime = GetBuildTime(spellBucket.spellType);
            if (elapsed >= buildTime && CanCreateSpells())
            {
                // The timestamp moves forward by the build time rather than jumping to now, so
                // leftover time carries into the next unit. With a build time of 30 and 45
                // elapsed, the next unit starts 15 seconds in.
                m_lastProcessedTimestamp += buildTime;
                SpellMgr.instance.AddToSpellInventory(spellBucket.spellType);
                spellBucket.count--;
                // Once held spells reach capacity, the timer restarts now, so time spent blocked
                // is not credited to the next unit.
                if (SpellMgr.instance.GetTotalSpellCount() >= GetQueueCapacity())
                {
                    m_lastProcessedTimestamp = Main.getTime();
                }
                Main.GetInstance().UpdateEntity(ec);
                Main.GetInstance().SavePlayerModel();
            }
        }
    }

    /// <summary>
    /// Works only at peaceful home: it ticks the state machine, then handles the reminder on a
    /// built level that is not upgrading.
    /// </summary>
    public void FixedUpdate()
    {
        if (__Hitfix0_FixedUpdate != null) {
            __Hitfix0_FixedUpdate.Invoke(this);
            return;
        }
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            m_stateMachine.Tick();
            if (ec.GetLevel() > 0 && !ec.IsUpgrading() && Main.getTime() - m_reminderStartTime > m_reminderInterval)
            {
                if (CanCreateAnySpell())
                {
                    // A roll below 60 shows the bubble. On a miss, m_force makes the next eligible
                    // check show it without rolling.
                    int roll = Util.RandomRange(0, 100);
                    if (m_force || roll < 60)
                    {
                        BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_tactics"), ec, Color.cyan);
                        m_force = false;
                    }
                    else
                    {
                        m_force = true;
                    }
                }
                // The interval grows by the base time on every check, while the start time resets
                // to now. With base R, the waits are R, then 2R, then 3R, until a double tap
                // resets the interval to R.
                m_reminderInterval += GlobalVars.ReminderTime;
                m_reminderStartTime = Main.getTime() + (double)Util.RandomFloatBetween(0f, 15f);
            }
        }
    }

    private static double GetBuildTime(TagEnum spellType)
    {
        if (__Hitfix0_GetBuildTime != null) {
            return __Hitfix0_GetBuildTime.Invoke(spellType);
        }
        return SpellMgr.instance.GetBuildTime(spellType);
    }

    /// <summary>
    /// Converts the remaining queue time, less the head unit's elapsed part, into gems.
    /// </summary>
    public int GetBuyThroughCost()
    {
        if (__Hitfix0_GetBuyThroughCost != null) {
            return __Hitfix0_GetBuyThroughCost.Invoke(this);
        }
        return BuyoutCalculator.ConvertTimeToGems(GetRemainingTimeInQueuesTilCapacity(), false);
    }

    /// <summary>
    /// Total units over all buckets; an empty queue gives 0.
    /// </summary>
    public int GetEnqueuedSpellCount()
    {
        if (__Hitfix0_GetEnqueuedSpellCount != null) {
            return __Hitfix0_GetEnqueuedSpellCount.Invoke(this);
        }
        int count = 0;
        foreach (SpellBucket bucket in m_spellBuckets)
        {
            count += bucket.count;
        }
        return count;
    }

    /// <summary>
    /// Capacity is the SPELLS stat plus the BONUS_SPELLS stat.
    /// </summary>
    public int GetQueueCapacity()
    {
        if (__Hitfix0_GetQueueCapacity != null) {
            return __Hitfix0_GetQueueCapacity.Invoke(this);
        }
        return ec.pm.GetTotalStat(TagEnum.SPELLS) + ec.pm.GetTotalStat(TagEnum.BONUS_SPELLS);
    }

    /// <summary>
    /// Sums count times build time over all buckets, counting the head unit in full.
    /// </summary>
    public double GetRemainingTimeInQueues()
    {
        if (__Hitfix0_GetRemainingTimeInQueues != null) {
            return __Hitfix0_GetRemainingTimeInQueues.Invoke(this);
        }
        double totalTime = 0.0;
        foreach (SpellBucket bucket in m_spellBuckets)
        {
            totalTime += (double)bucket.count * GetBuildTime(bucket.spellType);
        }
        return totalTime;
    }

    /// <summary>
    /// Subtracts the part of the head unit already elapsed, calling these getters through ec.
    /// Example: with [A×2] at 30 seconds each and the head started 10 seconds ago, 60 − (30 − 20)
    /// gives 50.
    /// </summary>
    public double GetRemainingTimeInQueuesTilCapacity()
    {
        if (__Hitfix0_GetRemainingTimeInQueuesTilCapacity != null) {
            return __Hitfix0_GetRemainingTimeInQueuesTilCapacity.Invoke(this);
        }
        return ec.GetRemainingTimeInQueues() - (ec.GetQueueTime() - ec.GetRemainingTimeInQueue());
    }

    /// <summary>
    /// Stores the buckets and the timestamp; the timestamp is written as an invariant-culture
    /// string.
    /// </summary>
    public object GetSaveObject()
    {
        if (__Hitfix0_GetSaveObject != null) {
            return __Hitfix0_GetSaveObject.Invoke(this);
        }
        System.Collections.Generic.Dictionary<string, object> saveData = new System.Collections.Generic.Dictionary<string, object>();
        saveData["m_spellBuckets"] = SpellBucket.GetSaveObject(m_spellBuckets);
        saveData["m_lastProcessedTimestamp"] = m_lastProcessedTimestamp.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        return saveData;
    }

    /// <summary>
    /// Returns the live list itself, so changes made by a caller alter the queue directly.
    /// </summary>
    public System.Collections.Generic.List<SpellBucket> GetSpellBuckets()
    {
        if (__Hitfix0_GetSpellBuckets != null) {
            return __Hitfix0_GetSpellBuckets.Invoke(this);
        }
        return m_spellBuckets;
    }

    public System.Collections.Generic.List<TagEnum> GetSpellTypes()
    {
        if (__Hitfix0_GetSpellTypes != null) {
            return __Hitfix0_GetSpellTypes.Invoke(this);
        }
        return Config().spellTypes;
    }

    /// <summary>
    /// Builds the queue and the state machine for a new building and starts the reminder clock.
    /// Idle moves to busy when production is possible and something is queued. Entering busy shows
    /// the progress bar and leaving busy hides it.
    /// </summary>
    public void InitOnceOnCreateNew()
    {
        if (__Hitfix0_InitOnceOnCreateNew != null) {
            __Hitfix0_InitOnceOnCreateNew.Invoke(this);
            return;
        }
        m_spellBuckets = new System.Collections.Generic.List<SpellBucket>();
        m_stateMachine = new StateMachine
        {
            nextState = STATE_IDLE
        };
        m_stateMachine.register(STATE_IDLE, StateMachine.ON_TICK, delegate
        {
            if (this.CanCreateSpells() && this.GetEnqueuedSpellCount() > 0)
            {
                m_stateMachine.nextState = STATE_BUSY;
                Main.GetInstance().UpdateEntity(ec);
            }
        });
        m_stateMachine.register(STATE_BUSY, StateMachine.ON_ENTER, delegate
        {
            ec.GetOverlayComponent().SetProgressBarActive(true, TagEnum.progress_bar_troop);
        });
        m_stateMachine.register(STATE_BUSY, StateMachine.ON_TICK, delegate
        {
            if (this.CanCreateSpells())
            {
                // Stops before the slider division below when the build time is not positive; it
                // also skips the idle check at the end of this delegate for that tick.
                if (QueueTime <= 0.0)
                {
                    return;
                }
                Overlay overlayComponent = ec.GetOverlayComponent();
                if (overlayComponent.progressBar == null)
                {
                    overlayComponent.SetProgressBarActive(true, TagEnum.progress_bar_troop);
                }
                if (overlayComponent.progressBar.GetComponent<UISlider>() != null)
                {
                    overlayComponent.SetProgressBarIcon(m_spellBuckets[0].spellType, "isSpriteSpell");
                    // The slider shows the elapsed fraction of the head unit: with a build time of
                    // 30 and 12 seconds remaining, it reads 0.6.
                    overlayComponent.progressBar.GetComponent<UISlider>().value = (float)(1.0 - RemainingTimeInQueue / QueueTime);
                }
                string progressText = UIMarkup.GetTimeString(Math.Round(RemainingTimeInQueue));
                // Remaining time goes negative when a unit is overdue, for example while
                // production is blocked at capacity, and the label then reads "Stopped".
                if (RemainingTimeInQueue < 0.0)
                {
                    progressText = "Stopped";
                }
                overlayComponent.progressBar.transform.FindChild("Label").GetComponent<UILabel>().text = progressText;
                FinishSpellTick(false);
            }
            // An empty queue gives a QueueTime of 0, which also sends the machine back to idle.
            if (!CanCreateSpells() || QueueTime < 1.0)
            {
                m_stateMachine.nextState = STATE_IDLE;
                Main.GetInstance().UpdateEntity(ec);
            }
        });
        m_stateMachine.register(STATE_BUSY, StateMachine.ON_EXIT, delegate
        {
            ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_troop);
        });
        m_reminderInterval = GlobalVars.ReminderTime;
        m_reminderStartTime = Main.getTime() + (double)Util.RandomFloatBetween(0f, 15f);
    }

    /// <summary>
    /// Counts only held spells; queued units are not included.
    /// </summary>
    public bool IsAtSpellCapacity()
    {
        if (__Hitfix0_IsAtSpellCapacity != null) {
            return __Hitfix0_IsAtSpellCapacity.Invoke(this);
        }
        return SpellMgr.instance.GetTotalSpellCount() >= GetQueueCapacity();
    }
    
    /// <summary>
    /// Builds a stat tag from "UNLOCK_" plus the upper-cased tag name; a type whose tag string is
    /// "fire" is looked up as "UNLOCK_FIRE" and counts as unlocked at a value of 1 or more.
    /// </summary>
    public bool IsSpellUnlocked(TagEnum spellType)
    {
        if (__Hitfix0_IsSpellUnlocked != null) {
            return __Hitfix0_IsSpellUnlocked.Invoke(this, spellType);
        }
        string stringFromTag = Tag.GetStringFromTag(spellType);
        return ec.GetStats().Get(Tag.GetTagFromString("UNLOCK_" + stringFromTag.ToUpper())) >= 1;
    }

    /// <summary>
    /// Input that is not a string-keyed dictionary is ignored. The dictionary indexer throws if
    /// either key is missing.
    /// </summary>
    public void LoadObject(object obj)
    {
        if (__Hitfix0_LoadObject != null) {
            __Hitfix0_LoadObject.Invoke(this, obj);
            return;
        }
        System.Collections.Generic.Dictionary<string, object> saveData = obj as System.Collections.Generic.Dictionary<string, object>;
        if (saveData != null)
        {
            SpellBucket.LoadObject(m_spellBuckets, saveData["m_spellBuckets"] as object[]);
            m_lastProcessedTimestamp = double.Parse((string)saveData["m_lastProcessedTimestamp"]);
        }
    }

    /// <summary>
    /// Empties the queue and sets both the current and the next state to idle at once, without
    /// waiting for a tick. It restarts the timer and hides the progress bar here as well.
    /// </summary>
    public void Reset()
    {
        if (__Hitfix0_Reset != null) {
            __Hitfix0_Reset.Invoke(this);
            return;
        }
        if (m_spellBuckets != null)
        {
            m_spellBuckets.Clear();
        }
        m_stateMachine.currentState = (m_stateMachine.nextState = STATE_IDLE);
        m_lastProcessedTimestamp = Main.getTime();
        if (ec.GetOverlayComponent() != null)
        {
            ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_troop);
        }
    }

    /// <summary>
    /// Seconds value read from and written to the FuzzedLong. Reads widen the long, and writes
    /// truncate toward zero.
    /// </summary>
    private double m_lastProcessedTimestamp
    {
        get {
            if (__Hitfix0_get_m_lastProcessedTimestamp != null) {
                return __Hitfix0_get_m_lastProcessedTimestamp.Invoke(this);
            }
            return fuzzedLastProcessedTimestamp.Get(ref spellFactoryCoefficients);
        }
        set {
            if (__Hitfix0_set_m_lastProcessedTimestamp != null) {
                __Hitfix0_set_m_lastProcessedTimestamp.Invoke(this, value);
                return;
            }
            fuzzedLastProcessedTimestamp.Set(ref spellFactoryCoefficients, (long)value);
        }
    }

    /// <summary>
    /// Build time of the head bucket's type, or 0 when the queue is empty.
    /// </summary>
    public double QueueTime
    {
        get {
            if (__Hitfix0_get_QueueTime != null) {
                return __Hitfix0_get_QueueTime.Invoke(this);
            }
            if (m_spellBuckets.Count <= 0)
            {
                return 0.0;
            }
            return GetBuildTime(m_spellBuckets[0].spellType);
        }
    }

    /// <summary>
    /// Build time minus the time since the timestamp. With a build time of 30 and 40 seconds
    /// elapsed, it returns −10; an empty queue gives 0.
    /// </summary>
    public double RemainingTimeInQueue
    {
        get {
            if (__Hitfix0_get_RemainingTimeInQueue != null) {
                return __Hitfix0_get_RemainingTimeInQueue.Invoke(this);
            }
            if (m_spellBuckets.Count <= 0)
            {
                return 0.0;
            }
            return QueueTime - (Main.getTime() - m_lastProcessedTimestamp);
        }
    }
}
