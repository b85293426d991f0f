/*
 * Runs a garrisoned general's defense on one entity. While a general is active, each fixed step
 * advances a state machine. It searches for a nearby living receiver without the defender tag,
 * then waits a configured delay while a progress bar fills. It then spawns one defender of the
 * general's type on the entity's bounds edge and goes inactive. Lockdown freezes the spawn timer
 * and blocks searching and spawning until its duration passes. InitOnceOnCreateNew must run before
 * FixedUpdate or Reset, since both use the state machine it builds.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/******************************
 * Functionality for mongol generals who make defenders
 * *****************************/

public class MongolGeneralHelper : IHelper
{
    public const bool MAKE_DEFENDERS = true;
    private EntityController ec;
    private StateMachine m_stateMachine;
    private static string STATE_SEARCH_FOR_ENEMY = "search_for_enemy";
    private static string STATE_SPAWN_DEFENDER = "spawn_defender";
    private static string STATE_INACTIVE = "inactive";

    public bool init;  // whether or not Mongol helper was properly initialized (used in EntityController)
    
    /// <summary>
    /// Seconds spent in the spawn state, zeroed on entering it and advanced only while not in
    /// lockdown.
    /// </summary>
    private double m_spawnCooldownTimeElapsed;
    /// <summary>
    /// Defenders spawned since the spawn state was last entered, compared against DefenderWaveSize
    /// to stop after one.
    /// </summary>
    private int m_defendersCreated;

    private List<EntityController> m_tempList;
    /// <summary>
    /// Guard that is true only while _LookForEnemy is scanning, so LookForEnemy does not start a
    /// second scan.
    /// </summary>
    private bool m_lookingForEnemy;

    /// <summary>
    /// Every defender spawned since the last Reset; GetTotalDamageDealt sums over it.
    /// </summary>
    private List<EntityController> m_spawnedDefenders;
    private StatsHelper2 m_stats;
    private bool m_lockdown;
    private double m_durationLockdown;
    private double m_lockdownTimeElapsed;
    /// <summary>
    /// Set on entering the spawn state and cleared by Reset; progress bar updates in SpawnTick run
    /// only while it is set.
    /// </summary>
    private bool m_overlayInitialized;

    /// <summary>
    /// TagEnum.NULL means no general; FixedUpdate then does nothing. Otherwise it is also the
    /// entity config used to spawn the defender.
    /// </summary>
    private TagEnum m_activeGeneral;
    private bool m_force;

    /// <summary>
    /// Queue of defender types consumed from its head by CreateDefenders, with levels looked up in
    /// m_defenderLevels.
    /// </summary>
    private List<TagEnum> m_defenders;
    private Dictionary<TagEnum, int> m_defenderLevels;

    public MongolGeneralHelper(EntityController ec) { 
        this.ec = ec;
        this.m_stats = ec.GetStats();
        m_spawnedDefenders = new List<EntityController>();
    }

    #region General
    /// <summary>
    /// The scan stops at the first receiver in range that is not this entity, lacks the defender
    /// tag and is alive, then requests the spawn state. With no match the machine stays in search
    /// and scans again next tick.
    /// </summary>
    private void _LookForEnemy()
    {
        bool enemyFound = false;
        m_lookingForEnemy = true;
        m_tempList = Main.GetInstance().aoeManager.GetReceiversInRange(ec);
        
        foreach (EntityController aoeEntityNode in m_tempList)
        {
            if (aoeEntityNode != ec.gameObject && !aoeEntityNode.GetTagComponent().HasTag(TagEnum.defender) 
                && !Util.IsDead(aoeEntityNode))
            {
                enemyFound = true;
                break;
            }
        }

        if (enemyFound)
        {
            m_stateMachine.nextState = STATE_SPAWN_DEFENDER;
        }
        m_lookingForEnemy = false;
    }

    private bool CanCreateDefenders()
    {
        return !m_lockdown && m_defendersCreated < DefenderWaveSize();
    }

    public MongolGeneralHelperConfig Config()
    {
        return ec.c.mongolGeneralHelperConfig;
    }


    #region Coroutines

    /// <summary>
    /// Spawns the queued defenders one at a time. The head entry is removed only after its entity
    /// reports InSimulation, waiting one fixed update per check, so the next one is not created
    /// before the previous is added.
    /// </summary>
    private IEnumerator CreateDefenders ()
    {
        while (m_defenders.Count > 0)
        {
            TagEnum defenderType = m_defenders[0];
            EntityController defender = GameObjectFactory.CreateEntityByConfig(defenderType, ec.pm);
            defender.SetLevel(m_defenderLevels[defenderType]);
            defender.SetAttackMode(true);
            defender.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(ec.isobody.GetBounds()));
            Main.GetInstance().AddToSimulation(defender);
            Main.GetInstance().battleMgr.RecordDefenderCreation();

            while (!defender.InSimulation)
            {
                yield return new WaitForFixedUpdate();
            }
            m_defenders.RemoveAt(0);
        }
    }

    #endregion

    public void DeactivateGeneral()
    {
        m_activeGeneral = TagEnum.NULL;
    }

    private int DefenderWaveSize()
    {
        return 1;
    }

    public void FixedUpdate()
    {
        // With no active general the state machine and both timers stay frozen.
        if (m_activeGeneral != TagEnum.NULL)
        {
            // IsInactive also checks the pending state, so the inactive transition is requested
            // only once.
            if (ec.IsDead() && !IsInactive())
            {
                m_stateMachine.nextState = STATE_INACTIVE;
            }
            if (m_lockdown)
            {
                m_lockdownTimeElapsed += Time.fixedDeltaTime;
                // Lockdown ends once its elapsed time reaches the duration; the spawn timer
                // resumes on the next step.
                if (m_lockdownTimeElapsed >= m_durationLockdown)
                {
                    m_lockdown = false;
                }
            }
            else
            {
                m_spawnCooldownTimeElapsed += Time.fixedDeltaTime;
            }
            m_stateMachine.Tick();
        }
    }

    public TagEnum GetActiveMongolGeneral()
    {
        return m_activeGeneral;
    }

    private int GetDefenderLevel()
    {
        return ec.pm.GetTroopLevel(m_activeGeneral);
    }

    public int GetRange()
    {
        Bounds b = ec.GetAttackBounds();
        // The aggro range is widened by the attack bounds' half width, rounded up. For example
        // aggroRange 10 with extents.x 2.3 gives 10 + 3 = 13.
        return Config().aggroRange + (int)System.Math.Ceiling(b.extents.x);
    }

    /// <summary>
    /// for offline mode
    /// </summary>
    public object GetSaveObject()
    {
        // Only the active general is saved, as its tag string; timers, state and spawned defenders
        // are not.
        Dictionary<string, object> saveObject = new Dictionary<string, object>();
        saveObject["m_activeGeneral"] = Tag.GetStringFromTag(this.m_activeGeneral);
        return saveObject;
    }

    public float GetTotalDamageDealt()
    {
        float totalDamage = 0;
        foreach (EntityController defender in m_spawnedDefenders)
        {
            totalDamage += defender.GetTotalDamageDealt();
        }
        return totalDamage;
    }

    public void InitOnceOnCreateNew()
    {
        // Overlay
        ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
        ec.GetOverlayComponent().progressBar.GetComponent<UISlider>().value = 0;

        // Search has only a tick handler, spawn has enter and tick handlers, and inactive has only
        // an enter handler, so nothing runs per tick once inactive.
        m_stateMachine = new StateMachine();
        m_stateMachine.register(STATE_SEARCH_FOR_ENEMY, StateMachine.ON_TICK, () => { SearchForEnemyTick(); });
        m_stateMachine.register(STATE_SPAWN_DEFENDER, StateMachine.ON_ENTER, () => { SpawnDefenderEnter(); });
        m_stateMachine.register(STATE_SPAWN_DEFENDER, StateMachine.ON_TICK, () => { SpawnDefenderTick(); });
        m_stateMachine.register(STATE_INACTIVE, StateMachine.ON_ENTER, () => { InactiveEnter(); });
    }

    private bool IsInactive()
    {
        return m_stateMachine.currentState == STATE_INACTIVE || m_stateMachine.nextState == STATE_INACTIVE;
    }

    public bool IsLockdown()
    {
        return m_lockdown;
    }

    public void LoadObject(object obj)
    {
        // obj is expected to be the dictionary built by GetSaveObject; a missing key leaves the
        // current general unchanged.
        Dictionary<string, object> loadObject = obj as Dictionary<string, object>;

        if (loadObject.ContainsKey("m_activeGeneral"))
            m_activeGeneral = Tag.GetTagFromString((string)loadObject["m_activeGeneral"]);
    }

    private void LookForEnemy()
    {
        if (!m_lookingForEnemy)
        {
            _LookForEnemy();
        }
    }


    public void OnAddedToSimulation()
    {
        AoeManager.PossibleTargets targetFlags = AoeManager.GetPossibleTargetFlags(Config().targetType);

        // The range is fixed when the entity is added, so changes to bounds or config after that
        // do not affect it.
        Main.GetInstance().aoeManager.RegisterAoeSource(ec, targetFlags, 0, GetRange());
    }

    private void PopulateDefenders ()
    {
        // Note: These lists are a duplicate of m_spawnedDefenders
        // We need them to spawn the defender GameObjects separately of the logic
        if (m_defenders == null)
        {
            m_defenders = new List<TagEnum>();
        }
        else
        {
            m_defenders.Clear();
        }

        if (m_defenderLevels == null)
        {
            m_defenderLevels = new Dictionary<TagEnum, int>();
        }
        else
        {
            m_defenderLevels.Clear();
        }


    }


    public void Reset()
    {
        m_stats.Reset();
        // Clearing this list also drops those defenders from GetTotalDamageDealt.
        m_spawnedDefenders.Clear();

        m_activeGeneral = TagEnum.NULL;

        m_overlayInitialized = false;  // whether overlay has been initialized to progress 0
        m_lookingForEnemy = false;
        m_lockdown = false;
        // Both current and pending state are set so the machine resumes searching.
        m_stateMachine.nextState = STATE_SEARCH_FOR_ENEMY;
        m_stateMachine.currentState = STATE_SEARCH_FOR_ENEMY;
        ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
    }


    public void SetActiveGeneral(TagEnum general)
    {
        m_activeGeneral = general;
        Main.GetInstance().UpdateEntity(ec);
    }

    public void SetLockdown(bool onoff, double duration)
    {
        // Turning lockdown on restarts its timer with the new duration; turning it off ends it at
        // once and ignores duration.
        if (onoff)
        {
            m_durationLockdown = duration;
            m_lockdownTimeElapsed = 0;
        }
        m_lockdown = onoff;
    }

    #region NEW
    private void SpawnDefender()
    {
        EntityController defender = GameObjectFactory.CreateEntityByConfig(m_activeGeneral, ec.pm);

        // The defender is placed at a random point on the edge of this entity's bounds, at the
        // troop level the owner has for this general.
        defender.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(ec.isobody.GetBounds()));
        defender.SetLevel(GetDefenderLevel());

        List<Equipment> equipment = null;
        int stage = 0;
        ec.pm.GetHero().GetStageAndEquipment(this.m_activeGeneral, ref stage, ref equipment);
        defender.SetStage(stage);
        defender.SetEquipMent(equipment);

        defender.SetAttackMode(true);
        defender.SwitchToDefense();
        // Tracked before it is added to the simulation, so its damage counts toward
        // GetTotalDamageDealt.
        m_spawnedDefenders.Add(defender);
        Main.GetInstance().AddToSimulation(defender);
        // Incrementing here makes CanCreateDefenders false, so the spawn state creates no second
        // defender.
        m_defendersCreated++;
        Main.GetInstance().battleMgr.RecordDefenderCreation();

        PopulateDefenders();
        Main.GetInstance().StartCoroutine(CreateDefenders());
        Main.GetInstance().battleMgr.RecordGeneralDefenseActivation(defender);

        // Done last, because the earlier steps still read m_activeGeneral for level, stage and
        // equipment.
        ec.RemoveGarrisonedGeneral(m_activeGeneral);
    }

    private void SpawnTick()
    {
        if (ec.IsDead())
        {
            m_stateMachine.nextState = STATE_INACTIVE;
            return;
        }

        // A zero delay skips the progress branch and spawns on the first tick of the spawn state.
        double delayTime = Config().initialDelay;

        if (m_spawnCooldownTimeElapsed < delayTime)
        {
            double remainingTime = delayTime - m_spawnCooldownTimeElapsed;

            if (m_overlayInitialized)
            {
                Overlay overlay = ec.GetOverlayComponent();
                string defenderSprite = Util.GetUnitSpriteName(m_activeGeneral, GetDefenderLevel());
                overlay.SetProgressBarIcon(defenderSprite, "isSpriteMedium");
                // The bar fills with elapsed time. For example, with delay 5 and 2 elapsed,
                // remaining is 3 and the value is 1 - 3/5 = 0.4.
                overlay.progressBar.GetComponent<UISlider>().value = Mathf.Max(0, (float)(1 - remainingTime / delayTime));
            }
        }
        else if (CanCreateDefenders())
        {
            SpawnDefender();
        }

        // Spawn defenders only once
        if (m_spawnCooldownTimeElapsed > delayTime && m_defendersCreated >= DefenderWaveSize())
        {
            m_stateMachine.nextState = STATE_INACTIVE;
        }
    }

    private void SearchForEnemyTick()
    {
        if (ec.IsDead())
        {
            m_stateMachine.nextState = STATE_INACTIVE;
        }
        else
        {
            // Searching pauses during lockdown; the machine stays in search until lockdown ends
            // and an enemy is found.
            if (!m_lockdown && !m_lookingForEnemy)
            {
                LookForEnemy();
            }
        }

    }

    private void InactiveEnter()
    {
        // Overlay 
        if (ec.GetOverlayComponent().progressBar != null && ec.GetOverlayComponent().progressBar.activeSelf)
        {
            ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_defender);
        }

    }

    private void SpawnDefenderEnter()
    {
        // Each entry into the spawn state restarts the delay and the spawn count and shows the
        // progress bar.
        m_defendersCreated = 0;
        m_spawnCooldownTimeElapsed = 0;
        ec.GetOverlayComponent().SetProgressBarActive(true, TagEnum.progress_bar_defender);
        m_overlayInitialized = true;
    }

    private void SpawnDefenderTick()
    {
        SpawnTick();

    }

    #endregion
    #endregion
}
