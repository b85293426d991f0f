/*
 * Holds the runtime state of one troop owned by an EntityController: its combat stats, timed
 * buffs, and two state-machine helpers, one for home behaviour and one for battle. Most stats are
 * stored through FuzzedInt fields that share one coefficient set. Float stats are split into a
 * whole part and a hundredths part. OnAddedToSimulation pulls each stat from TroopConfig for the
 * troop's id, nation, level, stage and equipment, and it sets the in-simulation flag that
 * FixedUpdate and UpdateHealth wait for. FixedUpdate then advances a private battle clock that
 * drives lockdown and buff expiry, and it ticks whichever helper is current. Targeting, pathing
 * and rallying go to the helpers or to TroopAttackHelper, health changes go through UpdateHealth,
 * death through OnDeath, and Reset returns the object to its starting state.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using System;
using XLua;

/* Helper class that encapsulates a significant amount of Troop logic. Will generally be instantiated from EntityController */
[System.Serializable]
[Hotfix]
public class TroopHelper : IHelper
{

    public const bool DIES = true;
    public const bool DOES_DAMAGE = true;

    //general troop constants
    private const int FAKE_RANDOM = 123456789;
    /// <summary>
    /// Seed values copied into troopCoefficients in the constructor, before any FuzzedInt is
    /// created against that coefficient set.
    /// </summary>
    private const uint XOR1 = 0xACD517A4;
    private const uint XOR2 = 0x5395E6EA;

    //public members
    public float damageDelay;
    public bool debugMe = false; // this is useful for debugging a particular type of troop
    public bool doesKnockback;
    public EntityController ec;
    public TagEnum forwardAttackParticle;
    public float forwardAttackParticleOffset = 0;
    public bool isBatteringRam;
    public bool isConeAttack;
    public bool isHealer;
    public bool isHybrid;
    public bool isMeleeRangeDescription;
    public bool isOnDefense;
    public bool isOnOffense;
    public bool isMeleeUnit;

    /// <summary>
    /// Used by GetCommandoAttackRadius when the target lacks the rangedAttackTarget tag. When it is
    /// positive, OnAddedToSimulation also uses it as spreadRadius in place of attackRadius.
    /// </summary>
    public float meleeAttackRadius = 1f;
    public float meleeAttackSpeed = 1f;
    public int nationLevel;
    public bool nationSpecific;

    /// <summary>
    /// Chosen by GetCommandoAttackRadius only when a target is given and carries the
    /// rangedAttackTarget tag.
    /// </summary>
    public float rangedAttackRadius = 5f;
    public float rangedAttackSpeed = 1f;
    public TagEnum rangedAttackTarget;

    /// <summary>
    /// Set in OnAddedToSimulation to attackRadius, or to meleeAttackRadius when that is positive.
    /// </summary>
    public float spreadRadius = 1f;
    public float suppressionDamage;
    public float suppressionSpeed;
    public bool usesPlaneAI;

    //private members
    private TroopAttackHelper m_attackHelper = null;
    private float m_attackSpeedBonusBerkerk = 0;
    [SerializeField] private TroopHelper_AwayHelper m_attackStateMachineHelper = null;
    /// <summary>
    /// Battle clock in seconds, advanced by fixedDeltaTime only while in simulation and not paused.
    /// Every buff and lockdown start time is a reading of this clock, so all their timers stand
    /// still whenever FixedUpdate does not advance it.
    /// </summary>
    private double m_attackTime = 0;
    private bool m_berserk = false;
    private bool m_canSurvive = false;
    private float m_convertReduction = 0;
    /// <summary>
    /// Points at either the home or the attack helper. FixedUpdate, PathTo, CancelPathing and
    /// GetFloodSearchGridCost all go to whichever one is current.
    /// </summary>
    [SerializeField] private ITroopHelperHelper m_currentStateMachineHelper;
    private float m_damageBonusBerkerk = 0;
    private double m_durationBerserk = 0;
    private double m_durationInvulnerable = 0;
    private double m_durationProtection = 0;
    private double m_durationSuppression = 0;
    private GameObject m_fxDisplay = null;
    /// <summary>
    /// Step and next report level, in percent of max health, for saving a general's health. Reset
    /// sets the threshold to 100, and UpdateHealth lowers it by one step after each report.
    /// </summary>
    private int m_generalHealthUpdateDelta = 25;
    private int m_generalHealthUpdateThreshold = 0;

    [SerializeField] private TroopHelper_HomeHelper m_homeStateMachineHelper = null;
    private bool m_inSimulation = false;
    private bool m_invulnerable = false;

    private bool m_isAirBarracksTroop = false;
    private bool m_isBarracksTroop = false;
    /// <summary>
    /// True for the 0.3 deterministic seconds after Knockback starts. While it is set, FixedUpdate
    /// skips the current helper's tick unless the troop is dead, and further knockbacks are
    /// ignored.
    /// </summary>
    [SerializeField] private bool m_isBeingKnockedBack = false;
    private bool m_isGeneral = false;
    private bool m_isMercenaryTroop = false;

    private bool m_isOilBarracksTroop = false;
    private int m_level = 1;
    private int m_stage = 1;

    private List<Equipment> m_equipments = new List<Equipment>();
    private bool m_pauseUpdates = false;
    private TagEnum m_preferredTarget;
    private bool m_protection = false;
    /// <summary>
    /// Fraction of incoming damage removed while protection is active. UpdateHealth multiplies
    /// negative deltas by one minus this value, so 0.25 turns a hit of 40 into 30.
    /// </summary>
    private float m_protectionValue = 0.0f;
    private bool m_quickMarch = false;
    private double m_quickMarchDuration = 0;
    private float m_quickMarchSpeedBonus = 0f;
    private double m_quickMarchStartTime = 0;
    /// <summary>
    /// Created on the first Select and kept for reuse. Unselect only disables its GameObject.
    /// </summary>
    private GuitarPickController m_readyToFirePick = null;

    private double m_startBerserkTime = 0;
    private double m_startInvulnerableTime = 0;
    private double m_startProtectionTime = 0;
    private double m_startSuppressionTime = 0;
    private bool m_suppression = false;
    private float m_suppressionDamage = 0;
    private float m_suppressionSpeed = 0;
    private int m_upgradeLevel = 0;
    private int m_upgradeStage = 0;
    private bool m_usedBatteringRamSkill = false;

    //fuzzing coefficients
    private FuzzingCoefficients troopCoefficients;
    /// <summary>
    /// While true, FixedUpdate returns before ticking the helper or checking buff timers. This
    /// lasts until the battle clock passes the start time plus the duration.
    /// </summary>
    private bool m_lockdown = false;
    private double m_durationLockdown = 0;
    private double m_startLockdownTime = 0;

    /// <summary>
    /// Created only for generals, by InitRangeRadiusGraphic. The minimum-range graphic exists only
    /// if the spell had a positive minimum radius when that ran.
    /// </summary>
    private GameObject m_rangeRadiusGraphic;
    private GameObject m_minRangeRadiusGraphic;

    /// <summary>
    /// FuzzedInt stores only integers, so each float stat is held as two of them: the whole part
    /// and the hundredths.
    /// </summary>
    private FuzzedInt fuzzedAttackRadiusMantissa;
    private FuzzedInt fuzzedAttackRadiusNumber;
    private FuzzedInt fuzzedAttackSpeedMantissa;
    private FuzzedInt fuzzedAttackSpeedNumber;
    private FuzzedInt fuzzedBombingDistance;

    private FuzzedInt fuzzedBombingRuns;
    private FuzzedInt fuzzedBuildingSuppression;
    private FuzzedInt fuzzedBuildingSuppressionDuration;
    /// <summary>
    /// Single-int stats: the float and double properties built on these truncate any fraction on
    /// write.
    /// </summary>
    private FuzzedInt fuzzedDamage;
    private FuzzedInt fuzzedDamageBonusModiferMantissa;
    private FuzzedInt fuzzedDamageBonusModiferNumber;

    private FuzzedInt fuzzedHealth;
    private FuzzedInt fuzzedMaxHealth;
    private FuzzedInt fuzzedSplashRadius;
    private FuzzedInt fuzzedStrafingDistance;
    private FuzzedInt fuzzedStrafingRuns;

    #region property .................
    public float attackRadius {
        // The value reads back as the whole part plus hundredths divided by 100, and a write
        // truncates. For example, 2.5 stores 2 and 50 and reads back 2.5, while 1.239 stores 1 and
        // 23 and reads back 1.23. Truncation goes toward zero, so -1.25 stores -1 and -25 and
        // still sums to -1.25.
        get { return fuzzedAttackRadiusNumber.Get(ref troopCoefficients) + fuzzedAttackRadiusMantissa.Get(ref troopCoefficients) / 100f; }
        set
        {
            fuzzedAttackRadiusNumber.Set(ref troopCoefficients, (int)value);
            fuzzedAttackRadiusMantissa.Set(ref troopCoefficients, (int)((value - (int)value) * 100f));
        }
    }

    public float attackSpeed {
        // Uses the same split as attackRadius, so attack speed keeps at most two decimal places.
        get { return fuzzedAttackSpeedNumber.Get(ref troopCoefficients) + fuzzedAttackSpeedMantissa.Get(ref troopCoefficients) / 100f; }
        set
        {
            fuzzedAttackSpeedNumber.Set(ref troopCoefficients, (int)value);
            fuzzedAttackSpeedMantissa.Set(ref troopCoefficients, (int)((value - (int)value) * 100f));
        }
    }

    public int bombingDistance {
        get { return fuzzedBombingDistance.Get(ref troopCoefficients); }
        set { fuzzedBombingDistance.Set(ref troopCoefficients, value); }
    }

    public int bombingRuns {
        get { return fuzzedBombingRuns.Get(ref troopCoefficients); }
        set { fuzzedBombingRuns.Set(ref troopCoefficients, value); }
    }

    public float buildingSuppression {
        // A float in the API but stored as an int, so writing 2.7 reads back as 2.
        get { return fuzzedBuildingSuppression.Get(ref troopCoefficients); }
        set { fuzzedBuildingSuppression.Set(ref troopCoefficients, (int)value); }
    }

    public double buildingSuppressionDuration {
        // A double in the API but stored as an int, so fractional seconds are dropped on write.
        get { return fuzzedBuildingSuppressionDuration.Get(ref troopCoefficients); }
        set { fuzzedBuildingSuppressionDuration.Set(ref troopCoefficients, (int)value); }
    }

    public float damage {
        // Fractions are dropped on write, so 12.9 damage is stored as 12.
        get { return fuzzedDamage.Get(ref troopCoefficients); }
        set { fuzzedDamage.Set(ref troopCoefficients, (int)value); }
    }

    public float damageBonusModifer {
        get { return fuzzedDamageBonusModiferNumber.Get(ref troopCoefficients) + fuzzedDamageBonusModiferMantissa.Get(ref troopCoefficients) / 100f; }
        set
        {
            fuzzedDamageBonusModiferNumber.Set(ref troopCoefficients, (int)value);
            fuzzedDamageBonusModiferMantissa.Set(ref troopCoefficients, (int)((value - (int)value) * 100f));
        }
    }

    public float health {
        // Stored as a whole number, and every write truncates. UpdateHealth adding -0.6 to 100
        // leaves 99, and a heal of 0.4 on 99 leaves it at 99.
        get { return fuzzedHealth.Get(ref troopCoefficients); }
        set { fuzzedHealth.Set(ref troopCoefficients, (int)value); }
    }

    public int level {
        get { return m_level; }
        set { m_level = value; }
    }

    public List<Equipment> Equipments {
        get { return m_equipments; }
        set { m_equipments = value; }
    }

    public int stage {
        get { return m_stage; }
        set { m_stage = value; }
    }

    public float maxHealth {
        // Base value from TroopConfig, before bonuses. GetMaxHealth applies the research and boost
        // bonuses on top of it.
        get { return fuzzedMaxHealth.Get(ref troopCoefficients); }
        set { fuzzedMaxHealth.Set(ref troopCoefficients, (int)value); }
    }

    public float splashRadius {
        get { return fuzzedSplashRadius.Get(ref troopCoefficients); }
        set { fuzzedSplashRadius.Set(ref troopCoefficients, (int)value); }
    }

    public int strafingDistance {
        get { return fuzzedStrafingDistance.Get(ref troopCoefficients); }
        set { fuzzedStrafingDistance.Set(ref troopCoefficients, value); }
    }

    public int strafingRuns {
        get { return fuzzedStrafingRuns.Get(ref troopCoefficients); }
        set { fuzzedStrafingRuns.Set(ref troopCoefficients, value); }
    }

    public int upgradeLevel {
        get { return m_upgradeLevel; }
        set { m_upgradeLevel = value; }
    }

    public int upgradeStage {
        get { return m_upgradeStage; }
        set { m_upgradeStage = value; }
    }
    #endregion

    #region .................
    /// <summary>
    /// Builds both state-machine helpers around one shared TroopAttackHelper and starts on the home
    /// helper. troopCoefficients is filled before the first FuzzedInt.Create because each fuzzed
    /// stat is created against it.
    /// </summary>
    public TroopHelper(EntityController ec)
    {
        //setup some initial values
        this.ec = ec;

        m_attackHelper = new TroopAttackHelper(this);

        m_homeStateMachineHelper = new TroopHelper_HomeHelper(this);
        m_attackStateMachineHelper = new TroopHelper_AwayHelper(this, m_attackHelper);
        m_currentStateMachineHelper = m_homeStateMachineHelper;

        //setup fuzzed values
        this.troopCoefficients = new FuzzingCoefficients();
        this.troopCoefficients.random = FAKE_RANDOM;
        this.troopCoefficients.xor1 = XOR1;
        this.troopCoefficients.xor2 = XOR2;

        fuzzedDamage = FuzzedInt.Create(ref troopCoefficients);
        fuzzedHealth = FuzzedInt.Create(ref troopCoefficients);
        fuzzedMaxHealth = FuzzedInt.Create(ref troopCoefficients);
        fuzzedAttackSpeedNumber = FuzzedInt.Create(ref troopCoefficients);
        fuzzedAttackSpeedMantissa = FuzzedInt.Create(ref troopCoefficients);
        fuzzedSplashRadius = FuzzedInt.Create(ref troopCoefficients);
        fuzzedDamageBonusModiferNumber = FuzzedInt.Create(ref troopCoefficients);
        fuzzedDamageBonusModiferMantissa = FuzzedInt.Create(ref troopCoefficients);

        fuzzedStrafingRuns = FuzzedInt.Create(ref troopCoefficients);
        fuzzedStrafingDistance = FuzzedInt.Create(ref troopCoefficients);
        fuzzedBuildingSuppression = FuzzedInt.Create(ref troopCoefficients);
        fuzzedBuildingSuppressionDuration = FuzzedInt.Create(ref troopCoefficients);
        fuzzedBombingRuns = FuzzedInt.Create(ref troopCoefficients);
        fuzzedBombingDistance = FuzzedInt.Create(ref troopCoefficients);

        fuzzedAttackRadiusNumber = FuzzedInt.Create(ref troopCoefficients);
        fuzzedAttackRadiusMantissa = FuzzedInt.Create(ref troopCoefficients);
    }

    public void ResetRangeRadiusInfo()
    {
        // Only generals carry range data. The radii come from the level entry of the troop's
        // active spell at the player's current level for that spell, and if that level has no
        // entry the previous radii are kept.
        if (!ec.HasTag(TagEnum.general))
            return;

        var spell = SpellConfig.Get(TroopConfig.Get(ec.entityId).activeSpell);
        int spellLevel = SpellMgr.instance.GetSpellLevel(TroopConfig.Get(ec.entityId).activeSpell);
        var sl = spell.GetSpellLevel(spellLevel);
        if (sl == null)
            return;

        spellMinRadius = sl.minRadius;
        spellMaxRadius = sl.maxRadius;
    }

    /// <summary>
    /// Both stay 0 for non-generals and until ResetRangeRadiusInfo finds a spell level, so GetRange
    /// and GetMinRange return 0 in those cases.
    /// </summary>
    int spellMinRadius = 0;
    int spellMaxRadius = 0;

    public void InitRangeRadiusGraphic()
    {
        // Both circles start hidden. The red inner circle is created only when the minimum radius
        // is positive, and GeneraOnSelect and GeneralUnselect use the same test before touching
        // it.
        if (!ec.HasTag(TagEnum.general))
            return;
        m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(ec);
        m_rangeRadiusGraphic.SetActive(false);
        ResetRangeRadiusInfo();
        if (spellMinRadius > 0)
        {
            m_minRangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(ec);
            m_minRangeRadiusGraphic.SetActive(false);
            m_minRangeRadiusGraphic.GetComponent<tk2dSprite>().color = Color.red;
        }
    }

    public float GetRange()
    {
        return spellMaxRadius;
    }
    public float GetMinRange()
    {
        return spellMinRadius;
    }

    public void GeneraOnSelect()
    {
        // Grows each circle from a scale of 0.1 to range divided by 3.5 over 0.25 seconds, so a
        // range of 7 ends at scale 2. InitRangeRadiusGraphic must have run first so the graphics
        // exist.
        m_rangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        HOTween.To(m_rangeRadiusGraphic.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1f)));
        m_rangeRadiusGraphic.SetActive(true);
        if (spellMinRadius > 0)
        {
            m_minRangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
            HOTween.To(m_minRangeRadiusGraphic.transform, 0.25f, new TweenParms().Prop("localScale", new Vector3(GetMinRange() / 3.5f, GetMinRange() / 3.5f, 1f)));
            m_minRangeRadiusGraphic.SetActive(true);
        }
    }

    public void GeneralUnselect()
    {
        m_rangeRadiusGraphic.SetActive(false);
        if (spellMinRadius > 0)
        {
            m_minRangeRadiusGraphic.SetActive(false);
        }
    }

    private IEnumerator _RetargetAttackers()
    {
        // Player troops and defenders are copied into one list first, so the per-step yields below
        // walk this fixed snapshot rather than enumerating the tag query across frames.
        List<EntityController> playerTroops = new List<EntityController>();
        foreach (var playerTroop in Main.GetInstance().tagQuery.Get(TagEnum.player_troop))
        {
            playerTroops.Add(playerTroop);
        }
        foreach (var playerTroop in Main.GetInstance().tagQuery.Get(TagEnum.defender))
        {
            playerTroops.Add(playerTroop);
        }
        foreach (var playerTroop in playerTroops)
        {
            // Only troops currently targeting this entity lose their target. The others are left
            // alone.
            if (playerTroop.GetCurrentTarget() == ec)
            {
                playerTroop.ClearTarget();
            }
            // Yields once per troop, not once per cleared troop, so 30 troops take 30 fixed
            // updates to process.
            yield return new WaitForFixedUpdate();
        }
    }

    public void AttackType(TagEnum pref)
    {
        m_attackStateMachineHelper.AttackType(pref);
    }

    public float BerserkAttackSpeedBonus()
    {
        return m_attackSpeedBonusBerkerk;
    }

    public float BerserkDamageBonus()
    {
        return m_damageBonusBerkerk;
    }

    public bool CanBeAttacked()
    {
        return true;
    }

    public bool CanBeSelected()
    {
        // God mode always allows selection. Otherwise troops are selectable only when not at
        // peaceful home.
        return Main.godMode ? true : !Main.GetInstance().IsAtPeacefulHome();
    }

    public bool CanBeTaunted()
    {
        return true;
    }

    // cancel any attack or approach behavior
    public void CancelPathing()
    {
        m_currentStateMachineHelper.CancelPathing();
    }

    public bool CanSalute()
    {
        // Always asks the home helper, whichever helper is current.
        return m_homeStateMachineHelper.CanSalute();
    }

    public bool CanSurvive()
    {
        return m_canSurvive;
    }

    // called when a troop is killed during battle. we need to turn off any special abilities
    // that are on so the next time the troop comes out, it will be in a known state
    private void CheckAndStopAllBuffs()
    {
        // Each Stop call runs only when its flag is set, so a buff effect is hidden only if it was
        // shown.
        if (m_protection)
            StopProtection();
        if (m_invulnerable)
            StopInvulnerable();
        if (m_berserk)
            StopBerserk();
        if (m_quickMarch)
            StopQuickMarch();
        if (m_suppression)
            StopSuppression();
    }

    public void ClearTarget()
    {
        // Delegates to the attack helper's Reset, so whatever else that reset covers is cleared
        // along with the target.
        m_attackStateMachineHelper.Reset();
    }

    public float ConvertReduction()
    {
        return m_convertReduction;
    }

    public void DoConvert_Defender(float convertReduction)
    {
        // Turns a player troop into a defender. The entity leaves the tag query before its tags
        // change and is added back afterwards, so the query holds it under the new tag set.
        // rally_speed_high maps to defender_infantry and rally_speed_low to defender_cavalry, then
        // defense mode, the defender player model and the defender colour are applied.
        ec.isobody.SyncLayouts();
        Main.GetInstance().tagQuery.RemoveTag(ec.GetTagComponent());
        m_convertReduction = convertReduction;
        ec.GetTagComponent().AddTag(TagEnum.defender);
        ec.GetTagComponent().AddTag(TagEnum.attackable);
        ec.GetTagComponent().RemoveTag(TagEnum.player_troop);
        ec.GetTagComponent().RemoveTag(TagEnum.can_rally);
        ec.GetTagComponent().RemoveTag(TagEnum.retarget_to_attacking_defender);
        if (ec.GetTagComponent().HasTag(TagEnum.rally_speed_high))
        {
            ec.GetTagComponent().AddTag(TagEnum.defender_infantry);
            ec.GetTagComponent().RemoveTag(TagEnum.rally_speed_high);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.rally_speed_low))
        {
            ec.GetTagComponent().AddTag(TagEnum.defender_cavalry);
            ec.GetTagComponent().RemoveTag(TagEnum.rally_speed_low);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.defender_soldier) || ec.GetTagComponent().HasTag(TagEnum.defender_archer))
        {
            if (ec.GetTagComponent().HasTag(TagEnum.rally_speed_high))
            {
                ec.GetTagComponent().RemoveTag(TagEnum.rally_speed_high);
            }
        }
        // Because && binds tighter than ||, defender_cavalry alone qualifies, while
        // defender_rangedcav also needs rally_speed_low to be present.
        if (ec.GetTagComponent().HasTag(TagEnum.defender_cavalry) || ec.GetTagComponent().HasTag(TagEnum.defender_rangedcav) && ec.GetTagComponent().HasTag(TagEnum.rally_speed_low))
        {
            ec.GetTagComponent().RemoveTag(TagEnum.rally_speed_low);
        }

        ec.SwitchToDefense();
        Main.GetInstance().tagQuery.AddTag(ec.GetTagComponent());

        if (Main.GetInstance().IsInReplay())
        {
            ec.pm = Main.GetInstance().battleMgr.GetDefenderModel();
        }
        else
        {
            ec.pm = Main.GetInstance().battleMgr.GetDefenderModel();
        }

        ec.SetEntityColor(Util.GetDefenderColor());
    }

    public void DoConvert(float convertReduction)
    {
        // Inverse of DoConvert_Defender, using the same remove-then-re-add of the tag query.
        // Defender tags are removed, player_troop and the rallying and retarget tags are added,
        // defender_infantry maps back to rally_speed_high and defender_cavalry back to
        // rally_speed_low. In replays the model is the battle manager's attacker model; live, it
        // is the local player's model.
        ec.isobody.SyncLayouts();
        Main.GetInstance().tagQuery.RemoveTag(ec.GetTagComponent());
        m_convertReduction = convertReduction;
        ec.GetTagComponent().RemoveTag(TagEnum.defender);
        ec.GetTagComponent().RemoveTag(TagEnum.attackable);
        ec.GetTagComponent().AddTag(TagEnum.player_troop);
        ec.GetTagComponent().AddTag(TagEnum.can_rally);
        ec.GetTagComponent().AddTag(TagEnum.retarget_to_attacking_defender);
        m_attackStateMachineHelper.DoConvert();
        if (ec.GetTagComponent().HasTag(TagEnum.defender_infantry))
        {
            ec.GetTagComponent().RemoveTag(TagEnum.defender_infantry);
            ec.GetTagComponent().AddTag(TagEnum.rally_speed_high);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.defender_cavalry))
        {
            ec.GetTagComponent().RemoveTag(TagEnum.defender_cavalry);
            ec.GetTagComponent().AddTag(TagEnum.rally_speed_low);
        }
        // Foot and siege types get the high rally speed tag and mounted types the low one, on top
        // of any tag mapped above.
        if (ec.GetTagComponent().HasTag(TagEnum.soldier) || ec.GetTagComponent().HasTag(TagEnum.archer) || ec.GetTagComponent().HasTag(TagEnum.batteringram) || ec.GetTagComponent().HasTag(TagEnum.rangedsiege) || ec.GetTagComponent().HasTag(TagEnum.supplywagon))
        {
            ec.GetTagComponent().AddTag(TagEnum.rally_speed_high);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.cavalry) || ec.GetTagComponent().HasTag(TagEnum.rangedcav))
        {
            ec.GetTagComponent().AddTag(TagEnum.rally_speed_low);
        }

        Main.GetInstance().tagQuery.AddTag(ec.GetTagComponent());

        if (Main.GetInstance().IsInReplay())
        {
            ec.pm = Main.GetInstance().battleMgr.GetAttackerModel();
        }
        else
        {
            ec.pm = Main.GetInstance().pm;
        }

        ec.SetEntityColor(Util.GetAttackerColor());
    }

    public bool IsLockdown()
    {
        return m_lockdown;
    }

    public void SetLockdown(bool onoff, double duration)
    {
        // The start time is read from the battle clock, so lockdown lasts duration seconds of
        // simulated time. Turning it off clears the flag at once and leaves the stored duration
        // untouched.
        if (onoff)
        {
            m_durationLockdown = duration;
            m_startLockdownTime = m_attackTime;
        }
        m_lockdown = onoff;
    }

    /* call every physics iteration. non-zero fixed delta time will be time between physics frames */
    public void FixedUpdate()
    {
        // Nothing runs, not even the clock, until OnAddedToSimulation or Reset sets
        // m_inSimulation.
        if (m_inSimulation && !m_pauseUpdates)
        {
            m_attackTime += Time.fixedDeltaTime;
            var isDead = IsDead();
            // A dead troop ignores lockdown. While lockdown holds, the early return skips the
            // helper tick and every buff expiry check, so a buff whose time runs out during
            // lockdown ends on the first tick after lockdown lifts. For example, a lockdown
            // started at 10.0 with duration 2 clears on the tick where the clock reaches 12.0, and
            // that tick carries on.
            if (m_lockdown && !isDead)
            {
                if (m_attackTime - m_startLockdownTime >= m_durationLockdown)
                    m_lockdown = false;
                else
                    return;
            }
            // Knockback holds back the helper's tick, but a dead troop is ticked even while the
            // knockback flag is set.
            if (!m_isBeingKnockedBack || isDead)
            {
                m_currentStateMachineHelper.FixedUpdate();
            }
            //update any timers that need to be kept track of:
            if (m_invulnerable && m_attackTime - m_startInvulnerableTime >= m_durationInvulnerable)
            {
                StopInvulnerable();
            }
            if (m_protection && m_attackTime - m_startProtectionTime >= m_durationProtection)
            {
                StopProtection();
            }
            if (m_berserk && m_attackTime - m_startBerserkTime >= m_durationBerserk)
            {
                StopBerserk();
            }
            if (m_quickMarch && m_attackTime - m_quickMarchStartTime >= m_quickMarchDuration)
            {
                StopQuickMarch();
            }
            if (m_suppression && m_attackTime - m_startSuppressionTime >= m_durationSuppression)
            {
                StopSuppression();
            }

        }
    }

    public float GetApproximateDamageDoneToTarget_FAST(EntityController target)
    {
        return m_attackHelper.GetApproximateDamageDoneToTarget_FAST(target);
    }

    public float GetAttackRadius()
    {
        return attackRadius;
    }

    public float GetAttackSpeed()
    {
        return attackSpeed;
    }

    public float GetCommandoAttackRadius(EntityController target = null)
    {
        // Uses the ranged radius only when a target is given and carries the rangedAttackTarget
        // tag; a null target gets the melee radius. GetCommandoAttackSpeed and
        // IsCommandoRangedUnit make the same choice.
        if (target != null && target.HasTag(rangedAttackTarget))
        {
            return rangedAttackRadius;
        }
        return meleeAttackRadius;
    }

    public float GetCommandoAttackSpeed(EntityController target = null)
    {
        if (target != null && target.HasTag(rangedAttackTarget))
        {
            return rangedAttackSpeed;
        }
        return meleeAttackSpeed;
    }

    public EntityController GetCurrentTarget()
    {
        return m_attackStateMachineHelper.GetCurrentTarget();
    }

    public float GetDamageDoneToTarget(EntityController target)
    {
        return m_attackHelper.GetDamageDoneToTarget(target);
    }

    public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
    {
        // Path cost per grid node comes from whichever helper is current, so flood search costs
        // follow the last mode switch.
        return m_currentStateMachineHelper.GetFloodSearchGridCost(node, isDiagonal);
    }

    public int GetHealth()
    {
        return (int)health;
    }

    public float GetMaxHealth()
    {
        // Adds a percentage bonus for every matching troop tag, so a troop with several type tags
        // gets each one, plus the bonus every troop gets. It then scales the base and adds flat
        // bonuses. For example, base 200 with a percent total of 15 and a flat total of 10 gives
        // 200 * 115 / 100 + 10 = 240. Only the soldier, archer, cavalry and ranged siege tags
        // contribute flat bonuses.
        float bonusTotal = 0;
        float flatBonusTotal = 0;
        if (ec.GetTagComponent().HasTag(TagEnum.soldier))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_HITPOINT_BONUS);
            flatBonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_HITPOINT_BONUS_VALUE);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.archer))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_ARCHER_HITPOINT_BONUS);
            flatBonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_ARCHER_HITPOINT_BONUS_VALUE);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.heavytank))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_HEAVY_TANK_HITPOINT_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.cavalry))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_CAVALRY_HITPOINT_BONUS);
            flatBonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_CAVALRY_HITPOINT_BONUS_VALUE);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.rangedcav))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_RANGEDCAV_HITPOINT_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.batteringram))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_WALLBREAKER_HITPOINT_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.rangedsiege))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_HITPOINT_BONUS);
            flatBonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_HITPOINT_BONUS_VALUE);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.fighter))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_FIGHTER_HITPOINT_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.bomber))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_BOMBER_HITPOINT_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.general))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_GENERAL_HITPOINT_BONUS);

            // The defensive hero HP boost counts only during home defence, and only if some entity
            // carries boost_def_hero_hp. GetOne supplies a single such entity.
            var generals = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_def_hero_hp);
            if (generals != null && Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Home_Defense)
            {
                bonusTotal += generals.GetBoostAmount(TagEnum.boost_def_hero_hp, TagEnum.NULL);
            }
            LtDebugObject.Instance.LogSpell(ec.entityId, "TECH_GENERAL_HITPOINT_BONUS:" + ec.pm.GetTotalStat(TagEnum.TECH_GENERAL_HITPOINT_BONUS));
        }
        if (ec.GetTagComponent().HasTag(TagEnum.mercenary))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_MERCENARY_HITPOINT_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.defender))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.DEFENDER_HEALTH_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.defender_infantry))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_DEFENDER_INFANTRY_HITPOINT_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.commando))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_COMMANDO_HITPOINT_BONUS);
        }
        if (ec.GetTagComponent().HasTag(TagEnum.oil_barracks_troop))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.FACTORY_TROOP_HEALTH_BONUS);
        }
        if (ec.HasTag(TagEnum.air_barracks_troop))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.AIRSTRIP_TROOP_HEALTH_BONUS);
        }

        bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_TROOP_HITPOINT_BONUS);
        // Barracks troops get two more percentage bonuses on top of the shared troop bonus.
        if (ec.HasTag(TagEnum.barracks_troop))
        {
            bonusTotal += ec.pm.GetTotalStat(TagEnum.boost_attack_hitpoints);
            bonusTotal += ec.pm.GetTotalStat(TagEnum.TECH_BARRACKS_TROOP_HITPOINT_BONUS);
        }

        LtDebugObject.Instance.LogSpell(ec.entityId, string.Format("total-maxHealth-after bouns(0):{1} ", bonusTotal, maxHealth * (bonusTotal + 100) / 100f));

        // The flat bonus is added after scaling, so the percentage does not multiply it.
        return maxHealth * (bonusTotal + 100) / 100f + flatBonusTotal;
    }

    public TagEnum GetPreferredTarget()
    {
        return m_preferredTarget;
    }

    public float GetQuickMarchBonus()
    {
        return m_quickMarchSpeedBonus;
    }

    // this is how to determine the true splash damage (changes based on research bonuses)
    public float GetSplashDamageRadius()
    {
        // Starts from the configured splash radius for this upgrade level and adds the heavy tank
        // research bonus. OnAddedToSimulation stores the result in splashRadius, where it is
        // truncated to a whole number.
        float retVal = TroopConfig.GetSplashRadius(ec.entityId, ec.GetNation(), upgradeLevel);
        //check for research bonuses:
        if (ec.HasTag(TagEnum.heavytank))
        {
            retVal += ec.pm.GetTotalStat(TagEnum.TECH_HEAVY_TANK_SPLASH_DAMAGE_RADIUS_BONUS);
        }
        return retVal;
    }

    public float GetSpreadRadius()
    {
        return spreadRadius;
    }

    public float GetSuppressionDamage()
    {
        return m_suppressionDamage;
    }

    public float GetSuppressionSpeed()
    {
        return m_suppressionSpeed;
    }

    public float GetTotalDamageDealt()
    {
        return m_attackHelper.totalDamageDealt;
    }

    public bool HasUsedBatteringRamSkill()
    {
        return m_usedBatteringRamSkill;
    }

    // things which only need to be done once at start (happens once per scene, thank you very much.)
    public void InitOnceOnCreateNew()
    {
        // Caches type tags into flags so later Is... calls read a flag instead of the tags. A tag
        // that changes after this call is not reflected in these flags.
        m_isAirBarracksTroop = Tag.HasTag(ec, TagEnum.air_barracks_troop);
        m_isBarracksTroop = Tag.HasTag(ec, TagEnum.barracks_troop);
        m_isOilBarracksTroop = Tag.HasTag(ec, TagEnum.oil_barracks_troop);
        m_isMercenaryTroop = Tag.HasTag(ec, TagEnum.mercenary);
        m_isGeneral = Tag.HasTag(ec, TagEnum.general);
        isHealer = ec.HasTag(TagEnum.healer);
    }

    public bool IsAirBarracksTroop()
    {
        return m_isAirBarracksTroop;
    }

    public bool IsAttacking(TagEnum tag)
    {
        return m_attackStateMachineHelper.IsAttacking(tag);
    }

    public bool IsBarracksTroop()
    {
        return m_isBarracksTroop;
    }

    public bool IsBeingKnockedBack()
    {
        return m_isBeingKnockedBack;
    }

    public bool IsBerserk()
    {
        return m_berserk;
    }

    public bool IsCommandoRangedUnit(EntityController target = null)
    {
        return target != null && target.HasTag(rangedAttackTarget);
    }

    public bool IsDead()
    {
        // True at zero or below. Health is an integer, so any value under 1 after truncation
        // counts as dead.
        return health <= 0;
    }

    public bool IsGeneral()
    {
        return m_isGeneral;
    }

    public bool IsMercenary()
    {
        return m_isMercenaryTroop;
    }

    public bool IsOilBarracksTroop()
    {
        return m_isOilBarracksTroop;
    }

    public bool IsQuickMarch()
    {
        return m_quickMarch;
    }

    public bool IsRallying()
    {
        return m_attackStateMachineHelper.IsRallying();
    }

    public bool IsRangedUnit()
    {
        return !isMeleeUnit;
    }

    public bool IsStealth()
    {
        return TroopConfig.IsStealth(ec.entityId);
    }

    public bool IsSuppressed()
    {
        return m_suppression;
    }

    public void KillTroop()
    {
        // Sets health straight to zero, bypassing the invulnerability and protection checks and
        // the general health reporting in UpdateHealth.
        health = 0;
    }

    public void Knockback(Vector3 sourceLocation)
    {
        // Ignored while already knocked back or dead. The troop goes idle, and after 0.3
        // deterministic seconds the flag clears and the attack helper is told to wake up.
        if (!m_isBeingKnockedBack && !ec.IsDead())
        {
            m_isBeingKnockedBack = true;
            ec.ChangeDisplayState(TagEnum.idle);
            Util.WaitSecondsDeterministic(0.3f, () =>
            {
                m_isBeingKnockedBack = false;
                m_attackStateMachineHelper.OnKnockbackWakeup();
            });
            Vector3 forceVector;
            // The push is directed away from the source. When the troop stands on the source, the
            // fixed diagonal (1,1,0) is used, so normalising never sees a zero vector.
            float distance = Vector3.Distance(ec.isobody.position, sourceLocation);
            if (distance <= 0.01f)
            {
                forceVector = new Vector3(1f, 1f, 0);
            }
            else
            {
                forceVector = ec.isobody.position - sourceLocation;
            }
            forceVector.Normalize();
            // Adjust it based on distance from source
            forceVector *= (1f - (1 - 1f / (distance + 1)));
            Vector3 knockPos = ec.isobody.position + forceVector;
            // The troop moves only into a completely open grid square. Otherwise it stays put, but
            // it still waits out the 0.3 seconds before acting.
            if (Util.IsCompletelyOpenGridSquare(knockPos))
            {
                ec.SetPosition(knockPos);
            }
        }
    }

    public void OnAddedToSimulation()
    {
        // Order matters below. upgradeLevel and upgradeStage are set before the TroopConfig
        // lookups that use them, and the base maxHealth is set before health, because GetMaxHealth
        // scales that base. A fresh troop therefore starts at full bonused health.
        if (IsGeneral() && ec.attackMode)
        {
            ec.transform.localPosition = Vector3.zero;
            ParticleEffectsMgr.instance.Play(TagEnum.general_summon, ec);
            ec.display.ShowGeneralGlow();
            ec.display.ShowGeneralLevel(ec.GetLevel());
        }
        isOnDefense = ec.HasTag(TagEnum.defender); // select troops given final tags
        isOnOffense = ec.HasTag(TagEnum.player_troop);
        List<Equipment> equipments = ec.GetEquipMents();
        int stage = ec.GetStage();
        this.upgradeStage = stage;
        isBatteringRam = ec.entityId == TagEnum.batteringram;
        upgradeLevel = ec.GetLevel();
        isMeleeUnit = TroopConfig.IsMeleeUnit(ec.entityId, ec.GetNation(), upgradeLevel);
        isMeleeRangeDescription = TroopConfig.IsMeleeRangeDescription(ec.entityId, ec.GetNation(), upgradeLevel);
        attackRadius = TroopConfig.GetAttackRadius(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage, equipments);
        attackSpeed = TroopConfig.GetAttackSpeed(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage, equipments);
        maxHealth = TroopConfig.GetMaxHealth(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage, equipments);
        usesPlaneAI = ec.HasTag(TagEnum.plane_ai);
        health = GetMaxHealth();

        damage = TroopConfig.GetDamage(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage, equipments);
        splashRadius = GetSplashDamageRadius();
        isConeAttack = TroopConfig.IsConeAttack(ec.entityId, ec.GetNation(), upgradeLevel);
        damageBonusModifer = TroopConfig.GetDamageBonusModifier(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        suppressionDamage = TroopConfig.GetSuppressionDamage(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        suppressionSpeed = TroopConfig.GetSuppressionSpeed(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        isHybrid = TroopConfig.IsHybrid(ec.entityId, ec.GetNation(), upgradeLevel);

        meleeAttackSpeed = TroopConfig.GetMeleeAttackSpeed(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        meleeAttackRadius = TroopConfig.GetMeleeAttackRadius(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        rangedAttackSpeed = TroopConfig.GetRangedAttackSpeed(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        rangedAttackRadius = TroopConfig.GetRangedAttackRadius(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        rangedAttackTarget = TroopConfig.GetRangedAttackTarget(ec.entityId, ec.GetNation(), upgradeLevel);

        strafingRuns = TroopConfig.GetStrafingRuns(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        strafingDistance = TroopConfig.GetStrafingDistance(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        buildingSuppression = TroopConfig.GetBuildingSuppression(ec.entityId, ec.GetNation(), upgradeLevel);
        buildingSuppressionDuration = TroopConfig.GetBuildingSuppressionDuration(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        bombingRuns = TroopConfig.GetBombingRuns(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);
        bombingDistance = TroopConfig.GetBombingDistance(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);

        doesKnockback = TroopConfig.GetDoesKnockback(ec.entityId, ec.GetNation(), upgradeLevel);
        damageDelay = TroopConfig.GetDamageDelay(ec.entityId, ec.GetNation(), upgradeLevel, upgradeStage);

        // The attack helper is prepared before the state machine, then prepared again after
        // m_inSimulation is set.
        m_attackHelper.OnAddedToSimulation();
        m_attackStateMachineHelper.OnAddedToSimulation();

        //now stuff thats only needed during battle situations. there's got to be a better way to detect this.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            ec.SetEntityColor(GlobalVars.GoodGuyColor);
        }
        else
        {
            // In battle the colour follows the defender tag, and the forward attack particle and
            // its offset come from this troop's level config.
            if (ec.HasTag(TagEnum.defender))
            {
                ec.SetEntityColor(Util.GetDefenderColor());
            }
            else
            {
                ec.SetEntityColor(Util.GetAttackerColor());
            }

            var lc = TroopConfig.GetLevelConfig(ec.entityId, ec.GetLevel());
            forwardAttackParticle = lc.forwardAttackParticle;
            forwardAttackParticleOffset = lc.forwardAttackParticleOffset;
        }
        m_inSimulation = true;
        m_attackHelper.OnAddedToSimulation();
        // Preferred target and move speed are looked up with the level property rather than with
        // upgradeLevel.
        m_preferredTarget = TroopConfig.GetPreferredTarget(ec.entityId, ec.GetNation(), level);
        float moveSpeed = TroopConfig.GetMoveSpeed(ec.entityId, ec.GetNation(), level, upgradeStage, equipments);

        // Only a positive configured speed replaces the body's speed, so a configured 0 keeps the
        // body's existing speed.
        if ((moveSpeed > 0.0f) && (moveSpeed != ec.isobody.speed))
        {
            ec.isobody.speed = moveSpeed;
        }
        // Spread radius defaults to the attack radius and is replaced by the melee radius whenever
        // that is positive.
        spreadRadius = attackRadius;
        if (meleeAttackRadius > 0)
            spreadRadius = meleeAttackRadius;

        Main.GetInstance().battleMgr.UpdateReturnedUnitHealth(ec);

        ec.display.ShowShadow();
    }

    public void OnDeath()
    {
        // Plays the die animation and removes the entity from simulation after 3 deterministic
        // seconds, leaving time for the animation to show.
        ec.ChangeDisplayState(TagEnum.die);
        Util.WaitSecondsDeterministic(3, () =>
        {
            Main.GetInstance().RemoveFromSimulation(ec);
        });

        // For a hero, each of its spells whose passive type is enable_strategy_4 is withdrawn at
        // its level. The equipment skill check then runs for that passive type.
        if (ec.pm.GetHero().GetHerosDic().ContainsKey(ec.entityId))
        {
            HeroData data = ec.pm.GetHero().GetHerosDic()[ec.entityId];
            foreach (var s in data.Spells)
            {
                var spell = SpellConfig.Get(s.Key);
                if (spell != null)
                {
                    if (spell.passiveConfig != null && spell.passiveConfig.type == TagEnum.passiveSpell_enable_strategy_4)
                        ec.pm.DownSpellAllTeach(s.Key, s.Value.Level);
                }
            }

            EquipmentSystem.EquipmentManger.GetInstance.CheckSkillIsActive(data.equipsID, TagEnum.passiveSpell_enable_strategy_4, true, ec.pm);

        }

        if (ec.HasTag(TagEnum.defender))
        {
            // A defender spawned by a factory notifies that factory before the battle manager
            // records the death.
            if (ec.GetCreatingFactory() != null)
            {
                ec.GetCreatingFactory().OnDefenderDeath(this.ec);
            }
            Main.GetInstance().battleMgr.RecordDefenderDeath(ec);
        }

        if (ec.HasTag(TagEnum.player_troop))
        {
            Main.GetInstance().battleMgr.RecordTroopDeath(ec);
        }

        if (ec.HasTag(TagEnum.general))
        {
            // Generals cast by entity id and position. Other troops pass themselves, with the flag
            // set when they are not player troops.
            Main.GetInstance().battleMgr.castPassiveSpell(ec.entityId, false, ec.HasTag(TagEnum.player_troop), ec.isobody.position);
        }
        else
        {
            Main.GetInstance().battleMgr.castPassiveSpell(ec, !ec.HasTag(TagEnum.player_troop));
        }

        m_attackStateMachineHelper.OnDeath();

        if (IsGeneral())
        {
            this.ec.UnSelectGeneral();
        }
    }

    public void OnRemovedFromSimulation()
    {
        // Clears active buffs and their effects before hiding the object, so the troop does not
        // carry them into its next use.
        CheckAndStopAllBuffs();
        if (IsGeneral())
        {
            this.ec.UnSelectGeneral();
        }
        ec.gameObject.SetActive(false);
    }

    public void PathTo(Vector3 location, Action onComplete = null)
    {
        m_currentStateMachineHelper.PathTo(location, onComplete);
    }

    public void RallyToLocation(Vector3 target)
    {
        m_attackStateMachineHelper.Rally(target);
    }

    public void RallyToTarget(EntityController target, Action OnComplete)
    {
        m_attackStateMachineHelper.Rally(target, OnComplete);
    }

    public void Reset()
    {
        // Returns the troop to its starting state: buffs, knockback and lockdown off, timers and
        // battle clock back to 0, all three helpers reset and the home helper current.
        // m_inSimulation is set true here, and the general health report threshold restarts at 100
        // percent.
        m_preferredTarget = TagEnum.NULL;
        m_durationInvulnerable = 0;
        m_startInvulnerableTime = 0;
        m_durationProtection = 0;
        m_startProtectionTime = 0;
        m_protectionValue = 0;
        m_damageBonusBerkerk = 0;
        m_attackSpeedBonusBerkerk = 0;
        m_durationBerserk = 0;
        m_startBerserkTime = 0;
        m_quickMarchSpeedBonus = 0;
        m_quickMarchDuration = 0;
        m_quickMarchStartTime = 0;
        m_convertReduction = 0;
        m_isBeingKnockedBack = false;
        this.level = 1;
        m_inSimulation = true;
        m_pauseUpdates = false;
        m_canSurvive = false;
        m_usedBatteringRamSkill = false;
        m_invulnerable = false;
        m_protection = false;
        m_berserk = false;
        m_quickMarch = false;
        m_suppression = false;
        m_attackStateMachineHelper.Reset();
        m_homeStateMachineHelper.Reset();
        m_attackHelper.Reset();
        m_currentStateMachineHelper = m_homeStateMachineHelper;
        m_attackTime = 0;
        m_generalHealthUpdateThreshold = 100;
        m_lockdown = false;
    }

    public void RetargetAttackers()
    {
        // Runs on the entity's MonoBehaviour, so Unity stops the coroutine if that GameObject is
        // deactivated partway through.
        ec.StartCoroutine(_RetargetAttackers());
    }

    public void Salute(bool freeze = false)
    {
        // Only an active, salute-tagged troop that the home helper allows and that is not already
        // saluting will salute. freeze holds the last frame of the animation.
        if (ec.gameObject.activeSelf && ec.GetTagComponent().HasTag(TagEnum.salutes) && CanSalute() && ec.currentDisplayAction != TagEnum.salute)
        {
            if (freeze)
            {
                ec.DoInteruptingAnimation_FreezeAtEnd(TagEnum.salute, 1f);
            }
            else
            {
                ec.DoInteruptingAnimation(TagEnum.salute, 1f);
            }
        }
    }

    public void Select()
    {
        if (m_readyToFirePick == null)
        {
            m_readyToFirePick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Battle);
        }
    }

    public void SetAttackMode(bool onOff)
    {
        // Switching on cancels the current helper's path first, so a home path does not carry into
        // battle. Switching off swaps back without cancelling anything.
        if (onOff)
        {
            m_currentStateMachineHelper.CancelPathing();
            m_currentStateMachineHelper = m_attackStateMachineHelper;
        }
        else
        {
            m_currentStateMachineHelper = m_homeStateMachineHelper;
        }
    }

    public void SetAttackTarget(EntityController target)
    {
        m_attackStateMachineHelper.SetAttackTarget(target);
    }

    public void SetBerserk(bool onoff, double duration, float damageBonus, float attackSpeedBonus)
    {
        // Only turning on stamps the start time and shows the empower effect. Both bonuses are
        // overwritten on every call, so turning off with zeros clears them and the flag, while the
        // effect stays until StopBerserk hides it.
        if (onoff)
        {
            m_durationBerserk = duration;
            m_startBerserkTime = m_attackTime;
            Util.ShowBuffEffect(ec, TagEnum.empower);
        }
        m_berserk = onoff;
        m_damageBonusBerkerk = damageBonus;
        m_attackSpeedBonusBerkerk = attackSpeedBonus;
    }

    public void SetCanSurvive(bool canSurvive)
    {
        m_canSurvive = canSurvive;
    }

    public void SetDefendMode()
    {
        m_attackStateMachineHelper.SetDefendMode();
    }

    public void SetHomeMode(bool onOff)
    {
        // Passing false does nothing. Only true cancels pathing and switches to the home helper.
        if (onOff)
        {
            m_currentStateMachineHelper.CancelPathing();
            m_currentStateMachineHelper = m_homeStateMachineHelper;
        }
    }

    public void SetIdle()
    {
        if (ec.GetLastDisplayStateAction() != TagEnum.idle && ec.GetLastDisplayStateAction() != TagEnum.idle_castle)
        {
            ec.ChangeDisplayState(TagEnum.idle);
        }
    }

    public void SetInvulnerable(bool onoff, double duration)
    {
        // Only turning on records the start time and shows the effect. Turning off clears the flag
        // without hiding the effect.
        if (onoff)
        {
            m_durationInvulnerable = duration;
            m_startInvulnerableTime = m_attackTime;
            Util.ShowBuffEffect(ec, TagEnum.invulnerable);
        }
        m_invulnerable = onoff;
    }

    public void SetMaxHealth(int amount)
    {
        maxHealth = amount;
    }

    public void SetTarget(EntityController target)
    {
        // Approaches the target with an empty completion callback.
        m_attackStateMachineHelper.ApproachTarget(target, () =>
        {
        });
    }

    public void SetTargetLocation(Vector3 target)
    {
        m_attackStateMachineHelper.SetTargetLocation(target);
    }

    public void SetTroopHome(EntityController home)
    {
        m_homeStateMachineHelper.SetTroopHome(home);
    }

    public void SetUsedBatteringRamSkill()
    {
        m_usedBatteringRamSkill = true;
    }

    public void ShootAtTarget(EntityController target)
    {
        m_attackStateMachineHelper.ShootAtTarget(target);
    }

    public void StartProtection(double duration, float protection)
    {
        // Calling again while active restarts the timer from now with the new protection value.
        m_durationProtection = duration;
        m_protectionValue = protection;
        m_startProtectionTime = m_attackTime;
        Util.ShowBuffEffect(ec, TagEnum.protection);
        m_protection = true;
    }

    public void StartQuickMarch(double duration, float speedBonus)
    {
        m_quickMarch = true;
        m_quickMarchDuration = duration;
        m_quickMarchStartTime = m_attackTime;
        m_quickMarchSpeedBonus = speedBonus;
        Util.ShowBuffEffect(ec, TagEnum.quick_march);
    }

    public void StartSuppression(double duration, float damage, float speed)
    {
        // Suppression shows no buff effect, so StopSuppression has nothing to hide.
        m_durationSuppression = duration;
        m_startSuppressionTime = m_attackTime;
        m_suppression = true;
        m_suppressionDamage = damage;
        m_suppressionSpeed = speed;
    }

    public void StopBerserk()
    {
        m_berserk = false;
        Util.HideBuffEffect(ec, TagEnum.empower);
    }

    public void StopInvulnerable()
    {
        m_invulnerable = false;
        Util.HideBuffEffect(ec, TagEnum.invulnerable);
    }

    public void StopProtection()
    {
        m_protection = false;
        Util.HideBuffEffect(ec, TagEnum.protection);
    }

    public void StopQuickMarch()
    {
        m_quickMarch = false;
        Util.HideBuffEffect(ec, TagEnum.quick_march);
    }

    public void StopSuppression()
    {
        m_suppression = false;
    }

    public void SwitchToDefense()
    {
        m_attackStateMachineHelper.SwitchToDefense();
    }

    public void Taunt(EntityController taunter)
    {
        m_attackHelper.Taunt(taunter);
    }

    public void Unselect()
    {
        // Select must have run first, so that the pick exists.
        Util.DisableGameObject(m_readyToFirePick.gameObject);
    }

    public void UpdateHealth(float delta)
    {
        // A negative delta is damage and a positive one is healing. Nothing changes outside
        // simulation or while invulnerable. Protection scales damage only, so -100 with protection
        // 0.3 becomes -70. Only the upper bound is enforced here, at the bonused maximum from
        // GetMaxHealth.
        if (m_inSimulation && !m_invulnerable)
        {
            float actualDelta = delta;
            if (m_protection && delta < 0)
            {
                actualDelta *= (1.0f - m_protectionValue);
            }
            /* clamp healths between 0 and max health */
            if (health + actualDelta > GetMaxHealth())
            {
                health = GetMaxHealth();
            }
            else
            {
                health += actualDelta;
            }
            /* because this occurs potentially *many* times per second, only fire off once per 25 percent health lost (4 times).
             * do not report during replays, as during replays we don't need to report this*/
            if (ec.IsGeneral())
            {
                // A general reports once each time its health percent drops below the threshold,
                // which then falls by 25; one call lowers it by one step only. For example, a hit
                // from 100 to 40 percent reports 40 and sets the threshold to 75, and the next hit
                // to 39 percent reports again and sets it to 50. Each report saves the player
                // model, and replays skip reporting.
                var percent = (int)((float)ec.GetHealth() / (float)ec.GetMaxHealth() * 100);
                if (!Main.GetInstance().IsInReplay())
                {
                    if (percent < m_generalHealthUpdateThreshold || IsDead())
                    {
                        m_generalHealthUpdateThreshold -= m_generalHealthUpdateDelta;
                        ec.pm.battleConsumptionHistory.UpdateGeneralHealthPercents(ec.entityId, percent);
                        Main.GetInstance().SavePlayerModel();
                    }
                }
            }

            // Death is reported to AttackLimiter on every call that passes the checks above and
            // leaves health at or below zero, not only the first such call.
            if (IsDead())
                AttackLimiter.ReportTargetDeath(ec);
        }
    }

    #endregion
}
