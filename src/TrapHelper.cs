/*
 * Drives a trap entity through an idle, fire and spent cycle using a StateMachine. While idle in
 * attack mode, the trap scans the AoE receivers in its range. The first live receiver switches it
 * to fire, which applies ambush, damage, slow and damage-reduction effects according to its stats.
 * While the trap is spent at home, a shared rearm total (the summed rearm cost of all spent traps)
 * drives a rearm guitar pick and a "rearm all" action that charges the player per trap.
 * InitOnceOnCreateNew and InitRangeRadiusGraphic must run before ticking, saving, loading,
 * selecting or adding the trap to the simulation, because they create the state machine, display
 * and range graphic.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapHelper : IHelper
{
    /// <summary>
    /// Coefficients passed by ref to every FuzzedInt Get, Set and Add on m_rearmCostTotal; the
    /// stored total is read and written only through them.
    /// </summary>
    private const int FAKE_RANDOM = 0x75BCD15;
    private const uint XOR1 = 0xFBA546A1;
    private const uint XOR2 = 0xA5C334F2;
    public static FuzzingCoefficients rearmCostCoefficients = new FuzzingCoefficients()
    {
        random = FAKE_RANDOM,
        xor1 = XOR1,
        xor2 = XOR2,
    }; 
    
    /// <summary>
    /// State names for the state machine; they are also written into save data, so LoadObject and
    /// GetSaveObject depend on these exact strings.
    /// </summary>
    public static string STATE_IDLE = "idle";
    public static string STATE_FIRE = "fire";
    public static string STATE_SPENT = "spent";

    EntityController ec;

    /// <summary>
    /// First live receiver found by SearchForEnemy; FireTrap applies effects only when this is set.
    /// </summary>
    EntityController m_currentTarget;
    GameObject m_rangeRadiusGraphic;

    private Display m_display;

    StatsHelper2 m_stats = null;

    StateMachine m_stateMachine = null;

    /// <summary>
    /// Flags raised when the trap fires and cleared in OnAddedToSimulation; they are exposed
    /// through ShouldSlow and ShouldDamageReduction rather than applied here.
    /// </summary>
    private bool m_shouldSlow = false;
    private bool m_shouldDamageReduction = false;

    /// <summary>
    /// Defenders created by ambushes, kept so their damage can be added into GetTotalDamageDealt;
    /// cleared by Reset.
    /// </summary>
    List<EntityController> m_spawnedDefenders = null;
    float m_totalDamageDealt = 0.0f;

    System.Xml.XmlNode m_config = null;

    private GuitarPickController m_guitarPick = null;

    /// <summary>
    /// Summed rearm cost of all spent traps, not just this one; RecalculateRearmCost fills it, and
    /// ResetRearmCost and Reset zero it.
    /// </summary>
    FuzzedInt m_rearmCostTotal = null;

    /// <summary>
    /// Static, so it is shared by all TrapHelper instances rather than kept per trap.
    /// </summary>
    static bool m_guitarPickVisible = false;

    /// <summary>
    /// Only wires up stats, the defender list and a zeroed rearm total; the state machine and
    /// display stay null until InitOnceOnCreateNew.
    /// </summary>
    public TrapHelper(EntityController ec)
    {
        this.ec = ec;

        m_stats = ec.m_stats;

        m_spawnedDefenders = new List<EntityController>();

        m_rearmCostTotal = FuzzedInt.Create(ref rearmCostCoefficients, 0);
    }

    public bool CanBeSelected()
    {
        return true;
    }

    public bool CanHarvest()
    {
        return false;
    }

    private TrapHelperConfig Config()
    {
        return ec.c.trapHelperConfig;
    }

    /// <summary>
    /// Spawns one defender per point of the AMBUSH stat, so a stat of 0 spawns none.
    /// </summary>
    private void DoAmbush()
    {
        int numDefenders = GetAmbush();

        for (int i = 0; i < numDefenders; i++)
        {
            SpawnDefender();
        }
    }

    /// <summary>
    /// Damage dealt is counted as the drop in clamped health, so overkill is not counted: if
    /// clamped health goes from 30 to 0 under 50 damage, only 30 is added.
    /// </summary>
    private void DoDamage()
    {
        foreach (EntityController receiver in Main.GetInstance().aoeManager.GetReceiversInRange(ec))
        {
            float targetHealthBefore = receiver.GetClampedHealth();

            receiver.UpdateHealth(-1.0f * (float)GetDamage());

            m_totalDamageDealt += targetHealthBefore - receiver.GetClampedHealth();
        }

        // The explosion effect plays once at the trap's screen position, sized by range, even when
        // no receiver was hit.
        Main.GetInstance().ParticleGroundExplosion(IsoTransform.iso2Screen(ec.isobody.position), GetRange());
    }

    private void DoDamageReduction()
    {
        m_shouldDamageReduction = true;
    }

    private void DoSlow()
    {
        m_shouldSlow = true;
    }

    /// <summary>
    /// Creates the rearm guitar pick lazily, only the first time it is needed, and reuses it
    /// afterwards.
    /// </summary>
    private void EnsureGuitarPick()
    {
        if (m_guitarPick == null)
        {
            GuitarPick.Icon icon = GuitarPick.Icon.RearmTrap;
            m_guitarPick = Util.AttachGuitarpickToGameObject(this.ec, icon);
        }
    }

    /// <summary>
    /// Offers "rearm all" only when the trap is not upgrading, is above level 0, and the shared
    /// rearm total is positive.
    /// </summary>
    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        if (!ec.IsUpgrading() && ec.GetLevel() != 0 && m_rearmCostTotal.Get(ref rearmCostCoefficients) > 0)
        {
            ActionIconData data = new ActionIconData()
            {
                id = "action_rearm_all",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_rearm_all"),
                cost = m_rearmCostTotal.Get(ref rearmCostCoefficients),
                costType = ec.GetRearmKey(),
                icon = "rearmall",
                action = OnRearmAllAction
            };
            actionIconDataList.Add(data);
        }
    }

    /// <summary>
    /// Compares the rearm total with the player's stock of the rearm resource: a total of 500
    /// against 320 held gives a shortfall of 180, which opens the buy popup with RearmAllTraps as
    /// its callback; otherwise it rearms at once.
    /// </summary>
    private void OnRearmAllAction()
    {
        int shortfall = m_rearmCostTotal.Get(ref rearmCostCoefficients) - ec.pm.GetTotalStat(ec.GetRearmKey());

        if (shortfall > 0)
        {
            WinMgr.GetInstance().ShowResourceBuyPopup(shortfall, ec.GetRearmKey(), "trap", "rearm_all_traps", 0, RearmAllTraps);
        }
        else
        {
            RearmAllTraps();
        }
    }

    /// <summary>
    /// Adds one info bar per active effect; an ambush adds two bars (defender type and count), and
    /// effects whose stat is 0 add none.
    /// </summary>
    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        if (GetDamage() > 0)
        {
            InfoBarData data = new InfoBarData
            {
                current = GetDamage(),
                max = GetDamage(),
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_damage"),
                title = NumericFormatter.ToDelimitedString(GetDamage()),
                spriteId = "icon_action_damage"
            };

            infoBarDataList.Add(data);
        }

        if (GetAmbush() > 0)
        {
            InfoBarData infoAmbusherType = new InfoBarData
            {
                current = 1,
                max = 1,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_ambush_type"),
                title = TroopConfig.GetDisplayName(this.Config().defenderType, this.ec.GetNation(), this.GetAmbusherLevel()),
                spriteId = "icon_action_ambush_type"
            };
            infoBarDataList.Add(infoAmbusherType);

            InfoBarData infoAmbushNum = new InfoBarData
            {
                current = 1,
                max = 1,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_num_ambush"),
                title = NumericFormatter.ToDelimitedString(this.GetAmbush()),
                spriteId = "icon_action_num_ambush"
            };
            infoBarDataList.Add(infoAmbushNum);
        }//if(ambush)

        if (GetSlow() > 0)
        {
            InfoBarData slowData = new InfoBarData
            {
                current = 1,
                max = 1,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_slows"),
                title = NumericFormatter.ToDelimitedString(GetSlow()) + "%",
                spriteId = "icon_action_slows"
            };

            infoBarDataList.Add(slowData);
        }

        if (GetDamageReduction() > 0)
        {
            InfoBarData damageReductionData = new InfoBarData
            {
                current = GetDamageReduction(),
                max = GetDamageReduction(),
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_damage_reduction"),
                title = NumericFormatter.ToDelimitedString(GetDamageReduction()) + "%",
                spriteId = "icon_action_damage"
            };

            infoBarDataList.Add(damageReductionData);
        }
    }

    /// <summary>
    /// Builds upgrade-preview bars in which max is the stat at max level and changedAmount is the
    /// next level's increment, shown only when that increment is positive.
    /// </summary>
    public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
    {
        if (GetDamage() > 0)
        {
            int amount = GetDamage();
            int change = ec.GetNextLevelAmount(TagEnum.DAMAGE);
            int maxAmount = ec.GetMaxLevelAmount(TagEnum.DAMAGE);

            InfoBarData data = new InfoBarData
            {
                current = amount,
                max = maxAmount,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_damage"),
                title = NumericFormatter.ToDelimitedString(amount),
            };

            if (change > 0)
            {
                data.changedAmount = change.ToString();
            }

            data.spriteId = "icon_action_damage";

            infoBarDataList.Add(data);
        }

        if (GetAmbush() > 0)
        {
            int ambState = GetAmbusherLevel();
            // The defender level is shown as a troop name, so the next level is the current level
            // plus the increment: level 2 with an increment of 1 previews the level-3 name.
            int nextAmbState = ambState + ec.GetNextLevelAmount(TagEnum.DEFENDER_LEVEL);
            int maxAmbState = ec.GetMaxLevelAmount(TagEnum.DEFENDER_LEVEL);
            InfoBarData infoAmbushType = new InfoBarData
            {
                current = ambState,
                max = maxAmbState,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_ambush_type"),
                title = TroopConfig.GetDisplayName(this.Config().defenderType, this.ec.GetNation(), ambState)
            };

            if (nextAmbState > 0)
            {
                infoAmbushType.negativeChange = 1;
                infoAmbushType.changedAmount = TroopConfig.GetDisplayName(this.Config().defenderType, this.ec.GetNation(), nextAmbState);
            }

            infoAmbushType.spriteId = "icon_action_ambush_type";
            infoBarDataList.Add(infoAmbushType);

            int ambushNum = GetAmbush();
            int nextAmbushNum = ec.GetNextLevelAmount(TagEnum.AMBUSH);
            int maxAmbushNum = ec.GetMaxLevelAmount(TagEnum.AMBUSH);

            InfoBarData infoAmbushNum = new InfoBarData
            {
                current = ambushNum,
                max = maxAmbushNum,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_num_ambush"),
                title = ambushNum.ToString()
            };

            if (nextAmbushNum > 0)
            {
                infoAmbushNum.changedAmount = nextAmbushNum.ToString();
            }

            infoAmbushNum.spriteId = "icon_action_num_ambush";
            infoBarDataList.Add(infoAmbushNum);
        }

        if (GetSlow() > 0)
        {
            int slow = GetSlow();
            int nextSlow = ec.GetNextLevelAmount(TagEnum.SLOW);
            int maxSlow = ec.GetMaxLevelAmount(TagEnum.SLOW);

            InfoBarData data = new InfoBarData
            {
                current = slow,
                max = maxSlow,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_slows"),
                title = NumericFormatter.ToDelimitedString(slow),
            };

            if (nextSlow > 0)
            {
                data.changedAmount = nextSlow.ToString() + "%";
            }

            data.spriteId = "icon_action_slows";

            infoBarDataList.Add(data);
        }

        if (GetDamageReduction() > 0)
        {
            int damageReduction = GetDamageReduction();
            int nextDamageReduction = ec.GetNextLevelAmount(TagEnum.DAMAGE_REDUCTION);
            int maxDamageReduction = ec.GetMaxLevelAmount(TagEnum.DAMAGE_REDUCTION);

            InfoBarData data = new InfoBarData
            {
                current = damageReduction,
                max = maxDamageReduction,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_damage_reduction"),
                title = NumericFormatter.ToDelimitedString(damageReduction),
            };

            if (nextDamageReduction > 0)
            {
                data.changedAmount = nextDamageReduction.ToString() + "%";
            }

            data.spriteId = "icon_action_damage";

            infoBarDataList.Add(data);
        }
    }

    /// <summary>
    /// Effects run only if SearchForEnemy found a target; the entity update afterwards runs in any
    /// case when attacking a real player outside a replay.
    /// </summary>
    private void FireTrap()
    {
        if (m_currentTarget != null)
        {
            AudioMgr.Play(ec.entityId, AudioClipAction.Activate);

            if (GetAmbush() > 0)
            {
                DoAmbush();
            }

            if (GetDamage() > 0)
            {
                DoDamage();
            }

            if (GetSlow() > 0)
            {
                DoSlow();
            }

            if (GetDamageReduction() > 0)
            {
                DoDamageReduction();
            }

            BubbleText.Fire(ec.GetDisplayName() + "!", ec);
        }

        if (Main.GetInstance().IsAttackingRealPerson() && !Main.GetInstance().IsInReplay())
        {
            Main.GetInstance().UpdateEntity(ec);
        }
    }

    /// <summary>
    /// The state machine advances only in attack mode, so traps never fire at home.
    /// </summary>
    public void FixedUpdate()
    {
        if (ec.IsInAttackMode())
        {
            m_stateMachine.Tick();
        }

        //rearm guitar pick
        if (Main.GetInstance().IsAtPeacefulHome() && this.IsTrapSpent() && !ec.IsUpgrading() && m_rearmCostTotal.Get(ref rearmCostCoefficients) > 0)
        {
            if (m_guitarPickVisible == false)
            {
                this.EnsureGuitarPick();
                Util.EnableGameObject(m_guitarPick.gameObject);
                m_guitarPickVisible = true;
            }
        }
        else if (m_guitarPick != null && m_guitarPick.gameObject.activeSelf) 
        {
            // Hides the pick once the trap is no longer spent or starts upgrading; it stays
            // visible if only the home or rearm-total conditions stop holding.
            if (!this.IsTrapSpent() || ec.IsUpgrading())
            {
                Util.DisableGameObject(m_guitarPick.gameObject);
                m_guitarPickVisible = false;
            }
        }
    }

    int GetAmbush()
    {
        return m_stats.Get(TagEnum.AMBUSH);
    }

    int GetAmbusherLevel()
    {
        return m_stats.Get(TagEnum.DEFENDER_LEVEL);
    }

    int GetDamage()
    {
        return m_stats.Get(TagEnum.DAMAGE);
    }

    public int GetDamageReduction()
    {
        return m_stats.Get(TagEnum.DAMAGE_REDUCTION);
    }

    public int GetRange()
    {
        return m_stats.Get(TagEnum.RANGE);
    }

    public int GetRearmCost()
    {
        return m_stats.Get(TagEnum.REARM_AMOUNT);
    }

    public TagEnum GetRearmKey()
    {
        return GlobalVars.TrapRearmCostKey;
    }

    /// <summary>
    /// Saves nextState, not currentState. A trap that is still firing is saved as spent, or as idle
    /// during a world war, so reloading never fires it again.
    /// </summary>
    public object GetSaveObject()
    {
        Dictionary<string, object> obj = new Dictionary<string, object>();
        obj["nextState"] = m_stateMachine.nextState;

        if (this.IsTrapFired())
        {
            if(Main.GetInstance().battleMgr.IsWorldWar())
            {
                obj["nextState"] = STATE_IDLE;
                return obj;
            }

            obj["nextState"] = STATE_SPENT;
        }

        return obj;
    }

    public int GetSlow()
    {
        return m_stats.Get(TagEnum.SLOW);
    }

    /// <summary>
    /// Adds the damage recorded by every defender this trap spawned to its own direct explosion
    /// damage.
    /// </summary>
    public float GetTotalDamageDealt()
    {
        float total = m_totalDamageDealt;

        foreach (EntityController defender in m_spawnedDefenders)
        {
            total += defender.GetTotalDamageDealt();
        }

        return total;
    }

    /// <summary>
    /// Must run before FixedUpdate, GetSaveObject, LoadObject or Reset, because all of them use
    /// m_stateMachine.
    /// </summary>
    public void InitOnceOnCreateNew()
    {
        InitStateMachine();
        m_display = ec.display;
    }

    public void InitRangeRadiusGraphic()
    {
        m_rangeRadiusGraphic = Util.AttachRangeRadiusToGameObject(this.ec);
        m_rangeRadiusGraphic.SetActive(false);
    }

    /// <summary>
    /// Both current and next state start as idle. Only idle has a tick handler, so fire and spent
    /// act only on entry and never leave by themselves. RearmTrap, Reset and LoadObject are what
    /// move the trap back to idle.
    /// </summary>
    private void InitStateMachine()
    {
        m_stateMachine = new StateMachine();

        m_stateMachine.profilerId = this.GetType().ToString();

        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;

        m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, delegate()
        {
            ec.UpdateDisplay();
        });

        // Scans only away from home and while not upgrading, so an upgrading trap cannot fire.
        m_stateMachine.register(STATE_IDLE, StateMachine.ON_TICK, delegate()
        {
            if (!Main.GetInstance().IsAtPeacefulHome())
            {
                if (!ec.IsUpgrading())
                {
                    SearchForEnemy();
                }
            }
        });

        m_stateMachine.register(STATE_FIRE, StateMachine.ON_ENTER, delegate()
        {
            FireTrap();
            ec.display.Show();
            ec.UpdateDisplay();
        });

        m_stateMachine.register(STATE_SPENT, StateMachine.ON_ENTER, delegate()
        {
            ec.display.Show();
            ec.UpdateDisplay();
        });
    }

    public bool IsTrapFired()
    {
        return m_stateMachine.nextState == STATE_FIRE;
    }

    public bool IsTrapSpent()
    {
        return m_stateMachine.nextState == STATE_SPENT;
    }

    /// <summary>
    /// Expects the dictionary written by GetSaveObject. Away from home in a world war the saved
    /// state is dropped in favour of idle, and a saved "empty" also maps to idle before the state
    /// is re-entered.
    /// </summary>
    public void LoadObject(object obj)
    {
        Dictionary<string, object> o = obj as Dictionary<string, object>;
        m_stateMachine.nextState = (string)o["nextState"];

        // We don't need to remember the trap state over a worldwar because
        // weapons are reset at the end anyways. 
        if (!Main.GetInstance().IsAtPeacefulHome() && Main.GetInstance().battleMgr.IsWorldWar())
        {
            m_stateMachine.nextState = STATE_IDLE;
        }

        if (m_stateMachine.nextState == "empty")
        {
            m_stateMachine.nextState = STATE_IDLE;
        }

        m_stateMachine.ReenterCurrentState();
    }

    /// <summary>
    /// Clears the effect flags on each addition and shows the trap at home, hiding it elsewhere. It
    /// then registers the trap as an AoE source over its range, so GetReceiversInRange can find
    /// targets.
    /// </summary>
    public void OnAddedToSimulation()
    {
        m_shouldSlow = false;
        m_shouldDamageReduction = false;

        // Range is scaled by 1/3.5 for the graphic: a range of 7 gives a scale of 2. Select uses
        // the same formula.
        m_rangeRadiusGraphic.transform.localScale = new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1.0f);

        if (Main.GetInstance().IsAtPeacefulHome())
        {
            ec.display.Show();
        }
        else
        {
            ec.display.Hide();
        }

        AoeManager.PossibleTargets possibleTargets = AoeManager.GetPossibleTargetFlags(this.Config().targetType);
        Main.GetInstance().aoeManager.RegisterAoeSource(ec, possibleTargets, 0.0f, GetRange());
    }

    public void OnNewWorldWakeup()
    {
        RecalculateRearmCost();
    }

    /// <summary>
    /// Unregisters only when the entity is still an AoE source, which pairs with the registration
    /// made in OnAddedToSimulation.
    /// </summary>
    public void OnRemovedFromSimulation()
    {
        if (ec.IsAoeSource())
        {
            Main.GetInstance().aoeManager.UnregisterAoeSource(ec);
        }
    }

    /// <summary>
    /// Every trap's rearm total is zeroed, not only the spent ones, because each trap holds a copy
    /// of the same shared sum. The loop runs inside a DeferSavePlayerStateObject scope that is
    /// disposed after the last trap.
    /// </summary>
    public void RearmAllTraps()
    {
        IList<EntityController> traps = Main.GetInstance().tagQuery.Get(TagEnum.trap);

        using (new DeferSavePlayerStateObject())
        {
            foreach (EntityController trap in traps)
            {
                if (trap.IsTrapSpent())
                {
                    trap.RearmTrap();
                }

                trap.ResetRearmCost();
            }
        }
    }

    /// <summary>
    /// Logs the spend, deducts the trap's rearm cost from the player's resource, and returns the
    /// trap to idle. It does not check the balance itself, because OnRearmAllAction handles any
    /// shortfall first.
    /// </summary>
    public void RearmTrap()
    {
        Analytics.Platform.SpendEvent(
            "rearm",            // eventPrefix
            "trap", // category
            string.Empty,       // domain
            ec.GetRearmKey(),             // item
            ec.GetRearmCost(),            // price
            Tag.GetStringFromTag(ec.entityId),          // name
            ec.GetLevel(),            // level
            1,                  // count
            ec.pm.GetTotalStat(ec.GetRearmKey()),         // resourceCurrent
            ec.pm.GetTotalMaxStat(ec.GetRearmKey()),      // resourceMax
            null);

        ec.pm.SimSubtract(ec.GetRearmKey(), ec.GetRearmCost());
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(ec.GetRearmKey(), ec.GetRearmCost(), BgAnalysis.ChangeReason.TRAP_CD);
        m_stateMachine.nextState = STATE_IDLE;
        ec.UpdateDisplay();
        Main.GetInstance().UpdateEntity(ec);
        Main.GetInstance().SavePlayerState();
    }

    /// <summary>
    /// Each trap recomputes the same sum over all traps, so every trap ends up holding the
    /// identical total.
    /// </summary>
    public void RecalculateAllRearmCost()
    {
        IList<EntityController> traps = Main.GetInstance().tagQuery.Get(TagEnum.trap);
        foreach (EntityController trap in traps)
        {
            trap.RecalculateRearmCost();
        }
    }

    /// <summary>
    /// Starts from zero and adds the REARM_AMOUNT of each spent trap: two spent traps costing 100
    /// and 150 give 250.
    /// </summary>
    public void RecalculateRearmCost()
    {
        m_rearmCostTotal.Set(ref rearmCostCoefficients, 0);
        IList<EntityController> traps = Main.GetInstance().tagQuery.Get(TagEnum.trap);
        foreach (EntityController trap in traps)
        {
            if (trap.IsTrapSpent())
            {
                m_rearmCostTotal.Add(ref rearmCostCoefficients, trap.GetRearmCost());
            }
        }
    }

    /// <summary>
    /// Forces both states to idle and re-enters it, then drops the spawned defenders, the damage
    /// tally and the rearm total.
    /// </summary>
    public void Reset()
    {
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        m_stateMachine.ReenterCurrentState();

        m_spawnedDefenders.Clear();
        m_totalDamageDealt = 0.0f;
        m_rearmCostTotal.Set(ref rearmCostCoefficients, 0);
    }

    public void ResetRearmCost()
    {
        m_rearmCostTotal.Set(ref rearmCostCoefficients, 0);
    }

    /// <summary>
    /// Locks onto the first receiver in range that is not dead, then stops scanning; the switch to
    /// fire takes effect through nextState.
    /// </summary>
    private void SearchForEnemy()
    {
        foreach (EntityController receiver in Main.GetInstance().aoeManager.GetReceiversInRange(ec))
        {
            if (Util.IsDead(receiver) == false)
            {
                m_currentTarget = receiver;
                m_stateMachine.nextState = STATE_FIRE;
                break;
            }
        }
    }

    /// <summary>
    /// Plays the range graphic's grow animation from 0.1 to the full scale over 0.25 seconds.
    /// </summary>
    public void Select()
    {
        m_rangeRadiusGraphic.transform.localScale = new Vector3(0.10f, 0.10f, 1.0f);
        Holoville.HOTween.HOTween.To(m_rangeRadiusGraphic.transform, 0.25f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1.0f)));
        m_rangeRadiusGraphic.SetActive(true);

        // The rearm tutorial runs only for a spent trap and only while the player's tutorial stat
        // is below 1. Incrementing the stat and saving the model keeps it from running again.
        if ((IsTrapSpent() && ec.pm.GetTotalStat(TagEnum.STAT_FTUE_TRAP_REARM) < 1))
        {
            //first time
            RailsMgr.Instance.Go("trap_rearm", true);
            ec.pm.SimAdd(TagEnum.STAT_FTUE_TRAP_REARM, 1);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_TRAP_REARM, 1, BgAnalysis.GETRESON.NONE);
            Main.GetInstance().SavePlayerModel();
        }
    }

    public bool ShouldDamageReduction()
    {
        return m_shouldDamageReduction;
    }

    public bool ShouldHarvestOnTap()
    {
        return false;
    }

    public bool ShouldSlow()
    {
        return m_shouldSlow;
    }

    /// <summary>
    /// The defender gets its stage and equipment from the hero's data for the configured defender
    /// type, then a random spot on the edge of the trap's bounds and the trap's ambusher level.
    /// Only after that setup is it added to the simulation and tracked.
    /// </summary>
    private void SpawnDefender()
    {
        EntityController defender = GameObjectFactory.CreateEntityByConfig(this.Config().defenderType, ec.pm);
        List<Equipment> equip = null;
        int stage = 0;
        ec.pm.GetHero().GetStageAndEquipment(this.Config().defenderType, ref stage, ref equip);
        defender.SetStage(stage);
        defender.SetEquipMent(equip);
        defender.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(ec.isobody.GetBounds(), false));
        defender.SetLevel(GetAmbusherLevel());
        defender.SetAttackMode(true);

        Main.GetInstance().battleMgr.RecordDefenderCreation();
        Main.GetInstance().AddToSimulation(defender);

        m_spawnedDefenders.Add(defender);
    }

    public void Unselect()
    {
        m_rangeRadiusGraphic.SetActive(false);
    }

    /// <summary>
    /// Builds a display state name from level and phase: a spent level-3 trap gives
    /// "level_3_sprung" and a firing one gives "level_3_fire". The display changes only when it
    /// defines that state.
    /// </summary>
    public void UpdateDisplay()
    {
        int level = ec.GetLevel();
        string newState = "level_" + level;
        if (ec.IsTrapSpent())
        {
            newState += "_sprung";
        }
        if (ec.IsTrapFired())
        {
            newState += "_fire";
        }
        if (m_display.HasState(newState))
        {
            m_display.changeState(newState, false, true);
        }
    }
}
