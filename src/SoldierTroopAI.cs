/*
 * Runs one attacking soldier each fixed physics step: it detects death, waits out interrupts and
 * knockback, counts down the attack cooldown, then picks targets, paths, attacks and animates.
 * Targets and paths come back from a SoldierTargetSelector through callbacks that all end in
 * OnTargetFound, which fills the WaypointHelper that moves the unit. Rally, PathTo and
 * SetAttackTarget begin new pathing through ResetForNewPathing, while Reset also drops rally state
 * and sends the unit back to searching. Movement speed is cached for two seconds, and an optional
 * spell routine casts the troop's active spell when configured strategies match nearby units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoldierTroopAI : TroopAI
{
    private bool m_isDead;
    private bool m_isMoving;
    private bool m_isAttacking;
    /// <summary>
    /// Set once AttackLimiter.ReportStartAttack has been called for the current moving target, so
    /// the report is made only once per targeting; both resets clear it.
    /// </summary>
    private bool m_attackLimiterSet;
    private TroopAttackHelper attackHelper;
    private WaypointHelper m_waypointer;
    private TroopHelper troop;
    private EntityController ec;
    private EntityController m_currentTarget;
    /// <summary>
    /// The real target behind a wall when the current target is that wall; if it dies, the wall is
    /// abandoned as well.
    /// </summary>
    private EntityController m_originalNonWallTarget;
    /// <summary>
    /// Seconds until the next attack. It counts down only when the unit is not interrupted or
    /// knocked back, and movement is gated on it being below zero.
    /// </summary>
    private float attackCooldown;
    /// <summary>
    /// While positive, FixedUpdate does nothing but count this down, so the cooldown is frozen too;
    /// ShootAtTarget sets it to one second.
    /// </summary>
    private float m_interruptTime;
    /// <summary>
    /// Blocks repeated SetAttackTarget calls until a reset or knockback wakeup clears it.
    /// </summary>
    private bool m_attackTargetSet;
    private bool m_firstTarget;
    private bool m_isRallying;
    private EntityController m_rallyTarget;
    private Vector3 m_rallyLocation;
    /// <summary>
    /// Target position and unit-to-target bearing recorded when a target is found, used to notice a
    /// moving target drifting away.
    /// </summary>
    private  Vector3 m_targetStartingLocation;
    private Vector3 m_targetStartingDirection;
    private float m_cachedSpeed;
    private bool m_cachedSpeedValid;
    /// <summary>
    /// Seconds left before the cached speed is thrown away; GetSpeed sets it to two on every
    /// recompute.
    /// </summary>
    private float m_cachedSpeedInvalidationCooldown = 2f;
    private bool m_playedTargetFoundAnimation;
    private SoldierTargetSelector m_targetSelector;
    /// <summary>
    /// After a search that finds no target this is set to two seconds, so a new search waits that
    /// long.
    /// </summary>
    private float m_searchCooldown;
    /// <summary>
    /// Limits the defender scan done while attacking a static target to once every three seconds.
    /// </summary>
    private float m_scanForDefendersCooldown;
    private bool m_shouldScanForDefenders;
    private float waitForCastTime;
    /// <summary>
    /// Spell timing: waitForCastTime is the cooldown after a cast, waitForCheckTime is the gap
    /// between location checks, and castSpellTime counts casts against maxTimeUse.
    /// </summary>
    private float waitForCheckTime;
    private int castSpellTime;
    private SpellAIConfig defenderSpellAI;

    public SoldierTroopAI(TroopHelper troop, TroopAttackHelper attackHelper)
    {
        this.troop = troop;
        this.ec = troop.ec;
        this.attackHelper = attackHelper;
        this.m_targetSelector = new SoldierTargetSelector(this.troop);
        this.m_waypointer = new WaypointHelper(this.ec);
        this.m_shouldScanForDefenders = false;
        // Only archers, machine guns or units tagged scan_for_defenders will drop a static target
        // for a nearby defender.
        if (this.ec.entityId == TagEnum.archer || this.ec.entityId == TagEnum.machinegun || this.ec.HasTag(TagEnum.scan_for_defenders))
        {
            this.m_shouldScanForDefenders = true;
        }
        this.defenderSpellAI = null;
        this.waitForCheckTime = 0f;
        this.waitForCastTime = 0f;
        this.castSpellTime = 0;
        // Starts from a clean idle state, with no target, no rally and an empty path.
        this.Reset();
    }

    /// <summary>
    /// Builds the defensive AI for this unit, passing it the same troop and attack helpers.
    /// </summary>
    public TroopAI GetConvertAI()
    {
        return new DefensiveSoldierTroopAI(troop, attackHelper);
    }

    /// <summary>
    /// Coroutine that shows each active attacker blessing buff on this unit, 0.75 seconds apart.
    /// Oil barracks troops skip the attack damage and hitpoints buffs without waiting for them.
    /// </summary>
    private IEnumerator _ShowBlessingBuffEffects()
    {
        using (List<TagEnum>.Enumerator enumerator = Main.GetInstance().battleMgr.GetAttackerModel().GetActiveTroopAttackBlessingBuffs().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                TagEnum activeBlessing = enumerator.Current;
                if (this.ec.HasTag(TagEnum.oil_barracks_troop))
                {
                    if (activeBlessing == TagEnum.boost_attack_damage || activeBlessing == TagEnum.boost_attack_hitpoints)
                    {
                        continue;
                    }
                    Util.ShowBuffEffect(this.ec, activeBlessing);
                    yield return new WaitForSeconds(0.75f);
                }
                else
                {
                    Util.ShowBuffEffect(this.ec, activeBlessing);
                    yield return new WaitForSeconds(0.75f);
                }
            }
        }
    }

    override public void CancelPathing()
    {
        
    }

    /// <summary>
    /// The first call loads the defender spell AI from the troop's active spell and returns without
    /// casting. Later calls count down the cast cooldown first, then the check interval. For
    /// example, with startCoolDown 3 and checkInterval 1 the first location check runs about four
    /// seconds of fixed steps later. A cast resets both timers; a failed check resets only the
    /// interval.
    /// </summary>
    private void generalCastSpellUpdate()
    {
        if (this.defenderSpellAI == null)
        {
            SpellConfig spellConfig = SpellConfig.Get(TroopConfig.Get(this.ec.entityId).activeSpell);
            if (spellConfig == null || spellConfig.defenderSpellAI == null)
            {
                return;
            }
            this.defenderSpellAI = spellConfig.defenderSpellAI;
            this.castSpellTime = 0;
            this.waitForCastTime = this.defenderSpellAI.startCoolDown;
            this.waitForCheckTime = this.defenderSpellAI.checkInterval;
        }
        else if (this.castSpellTime < this.defenderSpellAI.maxTimeUse)
        {
            if (this.waitForCastTime > 0f)
            {
                this.waitForCastTime -= Time.fixedDeltaTime;
                return;
            }
            if (this.waitForCheckTime > 0f)
            {
                this.waitForCheckTime -= Time.fixedDeltaTime;
                return;
            }
            if (this.checkCastSpellLocation(this.defenderSpellAI.normal))
            {
                this.castSpellTime++;
                this.waitForCastTime = this.defenderSpellAI.coolDown;
                this.waitForCheckTime = this.defenderSpellAI.checkInterval;
            }
            else
            {
                this.waitForCheckTime = this.defenderSpellAI.checkInterval;
            }
        }
    }

    /// <summary>
    /// Picks a cast point and queues the cast. It returns true only when a cast was queued.
    /// </summary>
    private bool checkCastSpellLocation(SpellAIStateConfig config)
    {
        SpellConfig spellConfig = SpellConfig.Get(TroopConfig.Get(this.ec.entityId).activeSpell);
        int spellLevel = SpellMgr.instance.GetSpellLevel(TroopConfig.Get(this.ec.entityId).activeSpell);
        SpellLevelConfig spellLevelConfig = spellConfig.GetSpellLevel(spellLevel);
        List<EntityController> nearbyUnits = new List<EntityController>();
        // The query reaches maxRadius plus the spell radius, so units caught by the splash of a
        // candidate at the edge of the ring are in the list too.
        IList<EntityController> unitsByTagByLocation = Util.GetUnitsByTagByLocation(TagEnum.NULL, this.ec.isobody.position, (float)(spellLevelConfig.maxRadius + spellConfig.radius));
        using (IEnumerator<EntityController> enumerator = unitsByTagByLocation.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                EntityController unit = enumerator.Current;
                nearbyUnits.Add(unit);
            }
        }
        // The query results are copied into nearbyUnits before ReleaseLastList is called, and only
        // the copy is read after that.
        Main.GetInstance().GetWorld().ReleaseLastList();
        List<EntityController> inRing = new List<EntityController>();
        foreach (EntityController unit in nearbyUnits)
        {
            if (!Util.RangeCheck((float)spellLevelConfig.maxRadius, this.ec.isobody.position, unit))
            {
                break;
            }
            // A negative minRadius means there is no inner bound. Otherwise, units inside
            // minRadius are left out, so with maxRadius 6 and minRadius 2 a unit 4 away is kept
            // and one 1 away is not.
            if (spellLevelConfig.minRadius < 0 || !Util.RangeCheck((float)spellLevelConfig.minRadius, this.ec.isobody.position, unit))
            {
                inRing.Add(unit);
            }
        }
        // A unit in the ring becomes a candidate if it has any one of the target tag sets, and it
        // is added only once.
        List<EntityController> candidates = new List<EntityController>();
        for (int i = 0; i < inRing.Count; i++)
        {
            for (int j = 0; j < config.targetTags.Count; j++)
            {
                if (inRing[i].HasTags(config.targetTags[j]) && !candidates.Contains(inRing[i]))
                {
                    candidates.Add(inRing[i]);
                    break;
                }
            }
        }
        // canTargetSelf alone decides whether this unit is a candidate, whatever its tags or the
        // ring.
        if (candidates.Contains(this.ec) && !config.canTargetSelf)
        {
            candidates.Remove(this.ec);
        }
        else if (!candidates.Contains(this.ec) && config.canTargetSelf)
        {
            candidates.Add(this.ec);
        }
        // Strategies are tried in config order and candidates in list order, so the first strategy
        // with any matching candidate wins. The cast is centred on that candidate's position.
        for (int k = 0; k < config.strategies.Count; k++)
        {
            for (int l = 0; l < candidates.Count; l++)
            {
                List<EntityController> unitsInRadius = new List<EntityController>();
                foreach (EntityController unit in nearbyUnits)
                {
                    if (Util.RangeCheck((float)spellConfig.radius, candidates[l].isobody.position, unit))
                    {
                        unitsInRadius.Add(unit);
                    }
                }
                if (this.checkSpellConditionMatch(config.strategies[k].conditions, unitsInRadius))
                {
                    Main.GetInstance().QueueSpellCast(TroopConfig.Get(this.ec.entityId).activeSpell, candidates[l].isobody.position, this.ec, false, false, this.ec.entityId, false, false);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Conditions are alternatives, and the first one satisfied returns true. A unit counts when it
    /// has lost more than lostBloodValue health and more than lostBloodPecent percent. For example,
    /// max 200 and health 120 means 80 lost and 40 percent, which passes limits of 50 and 20. A
    /// maxNum of zero or less means there is no upper limit.
    /// </summary>
    private bool checkSpellConditionMatch(List<SpellStrategyConditionConfig> conditions, List<EntityController> units)
    {
        for (int i = 0; i < conditions.Count; i++)
        {
            SpellStrategyConditionConfig spellStrategyConditionConfig = conditions[i];
            // When there are fewer units than this condition's minNum, no later condition is tried
            // and the result is false.
            if (units.Count < spellStrategyConditionConfig.minNum)
            {
                break;
            }
            int matchCount = 0;
            for (int j = 0; j < units.Count; j++)
            {
                // A non-NULL target matches by exact entity id; otherwise the unit must have
                // targetTag.
                if ((spellStrategyConditionConfig.target != TagEnum.NULL && units[j].entityId != spellStrategyConditionConfig.target) || (spellStrategyConditionConfig.target == TagEnum.NULL && !units[j].HasTag(spellStrategyConditionConfig.targetTag)))
                {
                    // A unit that is not the wanted type is skipped; units after it are still
                    // counted.
                    continue;
                }
                if (units[j].GetMaxHealth() - units[j].GetHealth() > spellStrategyConditionConfig.lostBloodValue && (1f - units[j].GetHealth() / units[j].GetMaxHealth()) * 100f > spellStrategyConditionConfig.lostBloodPecent)
                {
                    matchCount++;
                }
            }
            if (matchCount >= spellStrategyConditionConfig.minNum)
            {
                if (spellStrategyConditionConfig.maxNum <= 0 || matchCount <= spellStrategyConditionConfig.maxNum)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks run in priority order: death, then interrupt, then knockback, and only after those
    /// the cooldown and behaviour. m_isDead makes OnDeath run once per death.
    /// </summary>
    public override void FixedUpdate()
    {
        if (!this.m_isDead)
        {
            if (this.ec.IsDead())
            {
                this.m_isDead = true;
                this.ec.OnDeath();
            }
            else if (this.m_interruptTime > 0f)
            {
                this.m_interruptTime -= Time.fixedDeltaTime;
            }
            else if (!this.troop.IsBeingKnockedBack())
            {
                if (this.attackCooldown >= 0f)
                {
                    this.attackCooldown -= Time.fixedDeltaTime;
                }
                this.UpdateSpeed();
                this.FixedUpdate_Default();
            }
        }
    }

    private void FixedUpdate_Default()
    {
        // During attack cooldown a unit that is not rallying neither searches nor moves; it only
        // waits.
        if (this.m_isRallying || this.attackCooldown <= 0f)
        {
            this.m_scanForDefendersCooldown -= Time.fixedDeltaTime;
            this.m_searchCooldown -= Time.fixedDeltaTime;
            if (this.m_currentTarget == null)
            {
                if (!this.m_targetSelector.IsSearching() && this.m_searchCooldown <= 0f && !this.m_isRallying)
                {
                    // The search is asynchronous, and IsSearching stops a second one from starting
                    // while it runs. A null result starts the two-second search wait.
                    this.m_targetSelector.Search(delegate(TargetSelectorSearchResult searchResult)
                    {
                        if (searchResult.target == null)
                        {
                            this.m_searchCooldown = 2f;
                        }
                        else
                        {
                            this.OnTargetFound(searchResult);
                        }
                    });
                }
            }
            else
            {
                // The current target may be a wall in the way of the real target; that wall is
                // dropped once the real target is dead.
                bool realTargetDied = this.m_originalNonWallTarget != null && this.m_originalNonWallTarget.IsDead();
                if (this.m_currentTarget.IsDead() || realTargetDied)
                {
                    // When a wall in a rally path falls, the unit resumes the rally after 0.1
                    // seconds toward a living rally target. It resets if that target is dead, and
                    // re-paths to the rally location when there is no rally target.
                    if (this.m_isRallying)
                    {
                        if (this.m_currentTarget.IsWall())
                        {
                            if (this.m_rallyTarget != null)
                            {
                                if (!this.m_rallyTarget.IsDead())
                                {
                                    Util.WaitSecondsDeterministic(0.1f, delegate
                                    {
                                        this.Rally(this.m_rallyTarget, delegate
                                        {
                                        });
                                    });
                                }
                                else
                                {
                                    this.Reset();
                                }
                            }
                            else
                            {
                                this.PathTo(this.m_rallyLocation, null);
                            }
                        }
                        else if (this.m_rallyTarget == this.m_currentTarget)
                        {
                            this.Reset();
                        }
                    }
                    else
                    {
                        this.Reset();
                    }
                    return;
                }
                // A moving target is dropped when it has moved at least 2 units from where it was
                // found and its bearing has turned by more than about 18 degrees. The 18 degrees
                // comes from a dot product below 0.95, and both tests are used only once the
                // search wait is over.
                if (this.m_currentTarget.Moves())
                {
                    Vector3 toTarget = this.m_currentTarget.isobody.position - this.ec.isobody.position;
                    toTarget.Normalize();
                    float bearingDot = Vector3.Dot(toTarget, this.m_targetStartingDirection);
                    if (Vector3.Distance(this.m_currentTarget.isobody.position, this.m_targetStartingLocation) >= 2f && bearingDot < 0.95f && this.m_searchCooldown <= 0f)
                    {
                        this.Reset();
                        return;
                    }
                }
            }
            // At the path end a static target is always attacked. A moving one is attacked only
            // within attackRadius, and the unit retargets otherwise.
            bool atPathEnd = this.m_waypointer.IsFinalDestinationReached();
            bool shouldAttack = false;
            if (this.attackCooldown <= 0f && this.m_currentTarget != null && !this.m_currentTarget.IsDead())
            {
                if (atPathEnd && !this.m_isMoving)
                {
                    if (this.m_currentTarget.Moves())
                    {
                        if (Vector3.Distance(this.m_currentTarget.isobody.position, this.ec.isobody.position) > this.troop.attackRadius)
                        {
                            this.Reset();
                            return;
                        }
                        shouldAttack = true;
                    }
                    else
                    {
                        shouldAttack = true;
                    }
                }
                else if (this.m_currentTarget.Moves() && Vector3.Distance(this.m_currentTarget.isobody.position, this.ec.isobody.position) <= this.troop.attackRadius)
                {
                    if (this.troop.IsRangedUnit())
                    {
                        shouldAttack = true;
                    }
                    else if (Util.HasLineOfSight(this.ec.isobody.position, this.m_currentTarget.isobody.position))
                    {
                        shouldAttack = true;
                    }
                }
            }
            if (shouldAttack)
            {
                // Before hitting a static target, scanning units look for defenders within the
                // scaled attack range. If AttackLimiter allows attacking any of them, the current
                // target is dropped and a new search follows.
                if (this.m_shouldScanForDefenders && this.m_scanForDefendersCooldown < 0f && !this.m_currentTarget.Moves() && !this.m_isRallying)
                {
                    this.m_scanForDefendersCooldown = 3f;
                    foreach (EntityController defender in Util.GetUnitsByTagByLocation(TagEnum.defender, this.ec.isobody.position, this.troop.attackRadius * GlobalVars.RANGE_SCAN_COEFFICIENT))
                    {
                        if (AttackLimiter.ShouldAttack(this.ec, defender))
                        {
                            this.Reset();
                            return;
                        }
                    }
                }
                this.m_isAttacking = true;
                this.attackHelper.attackTarget = this.m_currentTarget;
                // The attack finishes later in a callback, which clears m_isAttacking. If a moving
                // target is then outside the padded attack range, the unit retargets.
                this.attackHelper.Attack(delegate
                {
                    this.m_isAttacking = false;
                    if (this.m_currentTarget != null && !this.m_currentTarget.IsDead() && this.m_currentTarget.Moves() && !Util.AttackerRangeCheck(this.m_currentTarget, this.ec, this.troop.attackRadius * GlobalVars.ATTACK_RANGE_PADDING))
                    {
                        this.Reset();
                    }
                });
                // For example, attackSpeed 1.5 with a berserk bonus of 0.5 gives 0.75, and a
                // convert reduction of 0.2 then gives 0.9 seconds.
                this.attackCooldown = this.troop.attackSpeed;
                if (this.ec.IsBerserk())
                {
                    this.attackCooldown *= this.ec.BerserkAttackSpeedBonus();
                }
                if (this.ec.ConvertReduction() > 0f)
                {
                    this.attackCooldown *= 1f + this.ec.ConvertReduction();
                }
            }
            bool shouldMove = false;
            // After an attack the cooldown was just reset, so the unit moves only when not
            // attacking and not at the path end. It also needs a target or an active rally.
            if (this.m_isRallying || this.attackCooldown < 0f)
            {
                if (!shouldAttack)
                {
                    if (atPathEnd)
                    {
                        shouldMove = false;
                    }
                    else if (this.m_currentTarget != null || this.m_isRallying)
                    {
                        shouldMove = true;
                    }
                    else if (this.m_isRallying && !atPathEnd)
                    {
                        shouldMove = true;
                    }
                    else
                    {
                        shouldMove = false;
                    }
                }
            }
            // Animation changes only on transitions. An attack in progress keeps its own animation
            // instead of being switched to idle.
            if (shouldMove)
            {
                if (!this.m_isMoving)
                {
                    this.StartMoveAnimation();
                    this.m_isMoving = true;
                }
                this.m_waypointer.Update(this.ec, this.GetSpeed());
            }
            else if (this.m_isMoving && !this.m_isAttacking)
            {
                this.StartIdleAnimation();
                this.m_isMoving = false;
            }
            // A rally to a bare location, with no target, ends with a reset once the waypoints are
            // done.
            if (this.m_isRallying && this.m_waypointer.IsRunning() && this.m_waypointer.IsFinalDestinationReached() && this.m_currentTarget == null)
            {
                this.Reset();
            }
        }
    }

    override public EntityController GetCurrentTarget()
    {
        return this.m_currentTarget;
    }

    override public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
    {
        return this.m_targetSelector.GetFloodSearchGridCost(node, isDiagonal);
    }

    /// <summary>
    /// Each multiplier is applied in turn. For example, base 2 with a 10 percent tech bonus gives
    /// 2.2, and a 30 percent slow trap then gives 1.54. The result is never below 0.1 and is reused
    /// until UpdateSpeed or a reset invalidates it.
    /// </summary>
    private float GetSpeed()
    {
        if (this.m_cachedSpeedValid)
        {
            return this.m_cachedSpeed;
        }
        float speed = this.ec.isobody.speed;
        if (this.ec.GetTagComponent().HasTag(TagEnum.soldier))
        {
            speed *= (100f + this.ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_SPEED_BONUS)) / 100f;
        }
        if (this.ec.IsQuickMarch())
        {
            speed *= this.ec.GetQuickMarchBonus();
        }
        if (this.ec.IsSuppressed())
        {
            speed *= this.ec.GetSuppressionSpeed();
        }
        if (this.ec.GetTagComponent().HasTag(TagEnum.player_troop))
        {
            using (IEnumerator<EntityController> enumerator = Main.GetInstance().tagQuery.Get(TagEnum.trap_slow).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    EntityController slowTrap = enumerator.Current;
                    // Only the first slow trap in range that is slowing applies; traps do not
                    // stack.
                    if (Util.AttackerRangeCheck(this.ec, slowTrap, slowTrap.GetRange()) && slowTrap.ShouldSlow())
                    {
                        speed *= (100f - slowTrap.GetSlow()) / 100f;
                        break;
                    }
                }
            }
        }
        if (speed < 0.1f)
        {
            speed = 0.1f;
        }
        this.m_cachedSpeed = speed;
        this.m_cachedSpeedValid = true;
        this.m_cachedSpeedInvalidationCooldown = 2f;
        return this.m_cachedSpeed;
    }

    public WaypointHelper GetWaypointer()
    {
        return this.m_waypointer;
    }

    override public bool IsAttacking(TagEnum tag)
    {
        return this.m_currentTarget != null && this.m_currentTarget.HasTag(tag);
    }

    /// <summary>
    /// At the peaceful home the unit is never reported dead.
    /// </summary>
    override public bool IsDead()
    {
        return !Main.GetInstance().IsAtPeacefulHome() && this.m_isDead;
    }

    override public bool IsRallying()
    {
        return this.m_isRallying;
    }

    /// <summary>
    /// Sets the timers to zero so the unit searches and can attack at once. It marks the coming
    /// target as the first one and shows blessing effects only for the attacker's troops, in attack
    /// or replay.
    /// </summary>
    override public void OnAddedToSimulation()
    {
        this.m_scanForDefendersCooldown = 0f;
        this.m_attackLimiterSet = false;
        this.attackCooldown = 0f;
        this.m_searchCooldown = 0f;
        this.m_playedTargetFoundAnimation = false;
        this.m_cachedSpeedInvalidationCooldown = 0f;
        this.m_firstTarget = true;
        if (Main.GetInstance().IsInAttackState() || Main.GetInstance().IsInReplay())
        {
            if (this.ec.pm == Main.GetInstance().battleMgr.GetAttackerModel())
            {
                this.ShowBlessingBuffEffects();
            }
        }
    }

    override public void OnDeath()
    {
        
    }

    /// <summary>
    /// If the knockback pushed an attacking unit out of range of a living target, the unit paths
    /// back to that same target. The guard flag is cleared first, because otherwise SetAttackTarget
    /// would refuse.
    /// </summary>
    override public void OnKnockbackWakeup()
    {
        if (this.m_isAttacking && this.m_currentTarget != null && !this.m_currentTarget.IsDead() && !Util.AttackerRangeCheck(this.m_currentTarget, this.ec, this.troop.attackRadius))
        {
            this.m_attackTargetSet = false;
            this.SetAttackTarget(this.m_currentTarget);
        }
        this.m_isMoving = false;
    }

    /// <summary>
    /// This is the shared end point of searches, location paths, rallies and explicit targets. A
    /// null target is accepted only while rallying, and then the path is just smoothed. Any earlier
    /// waypoints are replaced.
    /// </summary>
    private void OnTargetFound(TargetSelectorSearchResult result)
    {
        EntityController target = result.target;
        List<Vector3> path = result.path;
        if (!this.m_isRallying && (target == null || target.IsDead()))
        {
            this.Reset();
            return;
        }
        this.m_originalNonWallTarget = result.originalNonWallTarget;
        if (target != null)
        {
            this.m_currentTarget = target;
            // The flag is cleared only in OnAddedToSimulation, so the target marker plays once per
            // entry into the simulation.
            if (!this.m_playedTargetFoundAnimation)
            {
                this.m_playedTargetFoundAnimation = true;
                ParticleEffectsMgr.instance.Play(TagEnum.troop_target, target);
            }
            if (!this.m_attackLimiterSet && this.m_currentTarget.Moves())
            {
                this.m_attackLimiterSet = true;
                AttackLimiter.ReportStartAttack(this.ec, this.m_currentTarget);
            }
            Util.PostProcessWaypoints(this.troop.ec, target, ref path);
            if (this.m_currentTarget.IsWall())
            {
                // Wall targets count their attackers. Each Rally call takes one away before
                // switching.
                this.m_currentTarget.wallAttackerCount++;
            }
            // This is the baseline for the moving-target drift check in FixedUpdate_Default.
            Vector3 toTarget = target.isobody.position - this.ec.isobody.position;
            this.m_targetStartingDirection = toTarget.normalized;
            this.m_targetStartingLocation = target.isobody.position;
        }
        else
        {
            path = Util.SmoothWaypoints(path, false);
        }
        this.m_waypointer.ClearWaypoints();
        this.m_waypointer.AddAllWaypointsForPath(path);
    }

    override public void PathTo(Vector3 location, System.Action OnComplete = null)
    {
        this.ResetForNewPathing();
        // The new path goes through OnTargetFound with no target, so the unit walks without
        // attacking.
        this.m_targetSelector.FindPath(location, delegate(TargetSelectorSearchResult result)
        {
            this.OnTargetFound(result);
        });
    }

    /// <summary>
    /// Rally state is set before PathTo, whose reset leaves m_isRallying and m_rallyTarget
    /// untouched.
    /// </summary>
    override public void Rally(Vector3 target)
    {
        if (this.m_currentTarget != null && this.m_currentTarget.IsWall())
        {
            this.m_currentTarget.wallAttackerCount--;
        }
        this.m_isRallying = true;
        this.m_rallyLocation = target;
        this.PathTo(target, null);
    }

    override public void Rally(EntityController target, Action OnComplete)
    {
        if (this.m_currentTarget != null && this.m_currentTarget.IsWall())
        {
            this.m_currentTarget.wallAttackerCount--;
        }
        // A dead rally target becomes a rally to its position. OnComplete is invoked right away in
        // this case.
        if (target.IsDead())
        {
            this.Rally(target.isobody.position);
            OnComplete.Invoke();
            return;
        }
        this.m_isRallying = true;
        this.m_rallyTarget = target;
        this.ResetForNewPathing();
        this.m_targetSelector.FindPathToTarget(target, delegate(TargetSelectorSearchResult result)
        {
            this.OnTargetFound(result);
        });
    }

    /// <summary>
    /// This is the full reset. Unlike ResetForNewPathing it also ends any rally and clears the
    /// rally target, but it does not play the idle animation.
    /// </summary>
    override public void Reset()
    {
        this.m_attackTargetSet = false;
        this.m_attackLimiterSet = false;
        this.m_rallyTarget = null;
        this.m_targetSelector.Reset();
        this.m_originalNonWallTarget = null;
        this.m_isDead = false;
        this.m_isMoving = false;
        this.m_isAttacking = false;
        this.m_searchCooldown = 0f;
        this.m_firstTarget = false;
        this.m_cachedSpeedValid = false;
        this.m_interruptTime = 0f;
        this.m_currentTarget = null;
        this.m_isRallying = false;
        this.m_waypointer.ClearWaypoints();
    }

    /// <summary>
    /// Clears target, path and flags so a fresh path request can start, but it keeps the rally
    /// state. It switches the unit to idle if it was walking.
    /// </summary>
    private void ResetForNewPathing()
    {
        this.m_targetSelector.Reset();
        if (this.m_isMoving)
        {
            this.StartIdleAnimation();
        }
        this.m_attackTargetSet = false;
        this.m_attackLimiterSet = false;
        this.m_isDead = false;
        this.m_isMoving = false;
        this.m_isAttacking = false;
        this.m_searchCooldown = 0f;
        this.m_firstTarget = false;
        this.m_cachedSpeedValid = false;
        this.m_interruptTime = 0f;
        this.m_currentTarget = null;
        this.m_originalNonWallTarget = null;
        this.m_waypointer.ClearWaypoints();
    }

    override public void SetAttackTarget(EntityController target)
    {
        // This is ignored while rallying, for dead or null targets, and when a target was already
        // set since the last reset.
        if (target != null && !target.IsDead() && !this.m_isRallying && !this.m_attackTargetSet)
        {
            this.ResetForNewPathing();
            this.m_attackTargetSet = true;
            if (target.Moves())
            {
                this.m_attackLimiterSet = true;
                AttackLimiter.ReportStartAttack(this.ec, target);
            }
            this.m_targetSelector.FindPathToTarget(target, new Action<TargetSelectorSearchResult>(this.OnTargetFound));
        }
    }

    /// <summary>
    /// This is a forced shot outside the normal loop. It pauses the AI for one second and adds one
    /// attack interval to the cooldown.
    /// </summary>
    override public void ShootAtTarget(EntityController target)
    {
        this.m_interruptTime = 1f;
        this.attackHelper.attackTarget = target;
        this.attackHelper.Attack();
        this.attackCooldown += this.troop.attackSpeed;
    }

    override public void ShowBlessingBuffEffects()
    {
        Main.GetInstance().StartCoroutine(this._ShowBlessingBuffEffects());
    }

    private void StartIdleAnimation()
    {
        this.ec.ChangeDisplayState(TagEnum.idle, TagEnum.n);
    }

    private void StartMoveAnimation()
    {
        this.ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
    }

    /// <summary>
    /// The cache expires two seconds of unblocked steps after it was filled. The countdown does not
    /// run during interrupts or knockback.
    /// </summary>
    private void UpdateSpeed()
    {
        if (this.m_cachedSpeedValid && this.m_cachedSpeedInvalidationCooldown > 0f)
        {
            this.m_cachedSpeedInvalidationCooldown -= Time.fixedDeltaTime;
            if (this.m_cachedSpeedInvalidationCooldown <= 0f)
            {
                this.m_cachedSpeedValid = false;
            }
        }
    }

    /// <summary>
    /// Set to true when the unit enters the simulation and cleared by either reset.
    /// </summary>
    public bool firstTarget
    {
        get
        {
            return this.m_firstTarget;
        }
        set
        {
            this.m_firstTarget = value;
        }
    }
}
