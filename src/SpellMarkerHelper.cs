/*
 * Runs a timed healing marker: once in the simulation it heals nearby ground units, and on one
 * side also buildings, each pulse until its duration passes or its parent dies, and then removes
 * itself. InitOnceOnCreateNew must run first, since FixedUpdate, OnAddedToSimulation and Reset all
 * use the state machine it builds. FixedUpdate advances m_battleTimer and ticks the machine
 * through idle, active and cleaning_up.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellMarkerHelper : IHelper
{
    static string STATE_IDLE = "idle";
    static string STATE_ACTIVE = "active";
    static string STATE_CLEANING_UP = "cleaning_up";

    EntityController ec;
    TagEnum markerType;
    int amount;
    double duration;
    double /* in sec */ pulse;
    float range;
    bool attacker;
    StateMachine m_stateMachine;
    /// <summary>
    /// Grows in every state from zero or Reset, so duration is a point on this clock rather than a
    /// span counted from activation.
    /// </summary>
    double /* in sec */ m_battleTimer;
    double /* in sec */ m_pulseStart;

    EntityController parent;

    public SpellMarkerHelper(EntityController ec)
    {
        this.ec = ec;
    }

    /// <summary>
    /// Heals a percentage of max health raised by the owner's tactic stat: amount 10 with stat 20
    /// gives 12 percent, so 60 HP on a 500 max target. Full or dead targets are skipped.
    /// </summary>
    void DoHeal(EntityController target)
    {
        float curTargetHPpercentage = target.GetHealth() / target.GetMaxHealth();
        bool isTargetFullHP = curTargetHPpercentage >= 1.0f;
        int tacticStat = ec.pm.GetTotalStat(TagEnum.TECH_TACTIC_DAMAGE);
        float healAmount = (float)this.amount * ((100f + tacticStat) / 100f);
        healAmount = healAmount / 100f * target.GetMaxHealth();

        if (!isTargetFullHP && !target.IsDead())
	    {
            target.UpdateHealth(healAmount);
            Util.ShowHealAnimation(target);
	    }
    }

    public void FixedUpdate()
    {
        m_battleTimer += Time.fixedDeltaTime;
        m_stateMachine.Tick();

        if (parent != null)
        {
            ec.isobody.position = parent.isobody.position;
        }
    }

    public float GetRange()
    {
        return range;
    }

    /// <summary>
    /// The state is left unchanged, so healing starts only once OnAddedToSimulation selects active.
    /// </summary>
    public void InitMarker(TagEnum type, int amount, double duration, double pulse, float range, bool attacker, EntityController parent)
    {
        this.markerType = type;
        this.amount = amount;
        this.duration = duration;
        this.pulse = pulse;
        this.range = range;
        this.attacker = attacker;
        this.parent = parent;

        UpdateDisplay();
    }

    public void InitOnceOnCreateNew()
    {
        InitStateMachine();
    }

    void InitStateMachine()
    {
        m_stateMachine = new StateMachine();
        m_stateMachine.profilerId = this.GetType().ToString();

        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        m_stateMachine.register(STATE_IDLE);
        m_stateMachine.register(STATE_ACTIVE, StateMachine.ON_TICK, () => {
            // With pulse 1 and m_pulseStart 0, healing happens on the first tick where the clock
            // exceeds 1.0.
            if (m_pulseStart + pulse < m_battleTimer)
            {
                // Checked only when a pulse is due, so a dead parent ends the marker with no
                // further heal.
                if (parent != null && parent.IsDead())
                {
                    m_stateMachine.nextState = STATE_CLEANING_UP;
                    return;
                }

                Vector3 worldPos = Util.GetWorldCoordinatesOfPosition(ec.isobody.position);

                if (attacker)
                {
                    List<EntityController> units = Main.GetInstance().GetWorld().GetUnitsInAreaOfType((int)worldPos.x, (int)worldPos.y, (int)range, TagEnum.player_troop);

                    foreach (EntityController ecResult in units)
                    {
                        if (!ecResult.IsAirUnit())
                        {
                            DoHeal(ecResult);
                        }
                    }
                }
                else
                {
                    List<EntityController> units = Main.GetInstance().GetWorld().GetUnitsInAreaOfType((int)worldPos.x, (int)worldPos.y, (int)range, TagEnum.NULL);

                    foreach (EntityController ecResult in units)
                    {
                        if (!ecResult.IsAirUnit() && !ecResult.GetTagComponent().HasTag(TagEnum.player_troop))
                        {
                            DoHeal(ecResult);
                        }
                    }

                    // Releases the unit list before the building query; the call after the branch
                    // releases the building list, or the single unit list when attacker is true.
                    Main.GetInstance().GetWorld().ReleaseLastList();

                    List<EntityController> buildings = Main.GetInstance().GetWorld().GetStaticObjectsInAreaofType(
                        (int)worldPos.x,
                        (int)worldPos.y,
                        (int)range,
                        TagEnum.NULL);

                    foreach (EntityController building in buildings)
                    {
                        if (building.CanBeAttacked(null))
                        {
                            if (!building.GetTagComponent().HasTag(TagEnum.no_target) &&
                                !building.GetTagComponent().HasTag(TagEnum.player_troop))
                            {
                                DoHeal(building);
                            }
                        }
                    }
                }

                Main.GetInstance().GetWorld().ReleaseLastList();

                // Timing restarts from this tick, not from the due time, so a late tick pushes
                // later pulses back.
                m_pulseStart = m_battleTimer;
            }

            // Checked on every active tick, pulse or not.
            if (m_battleTimer > duration)
            {
                m_stateMachine.nextState = STATE_CLEANING_UP;
            }
        });
      
        m_stateMachine.register(STATE_CLEANING_UP, StateMachine.ON_ENTER, () => {
            Main.GetInstance().RemoveFromSimulation(ec);
        });
    }

    public void OnAddedToSimulation()
    {
        m_stateMachine.nextState = STATE_ACTIVE;
		Main.GetInstance().aoeManager.RegisterAoeSource(ec, AoeManager.PossibleTargets.PlayerGround, 0f, GetRange());
        ec.SetEntityColor(Util.GetAttackerColor());
    }

    public void OnRemovedFromSimulation()
    {
        Main.GetInstance().aoeManager.UnregisterAoeSource(ec);
    }

    /// <summary>
    /// Leaves attacker and parent as they were; InitMarker sets them again.
    /// </summary>
    public void Reset()
    {
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        markerType = TagEnum.NULL;
        duration = 0;
        pulse = 0;
        amount = 0;
        range = 0;
        m_battleTimer = 0;
        m_pulseStart = 0;
    }

    void UpdateDisplay()
    {
        if (markerType == TagEnum.heal)
        {
            ec.display.changeState(TagEnum.heal.ToString(), false, true);
        }
    }
}

public class SpellMarkerHelperConfig
{

}
