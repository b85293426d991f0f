/*
 * Runs the per-tick behaviour of a defending troop. FixedUpdate handles death, interrupts,
 * knockback and the attack cooldown, then hands off to FixedUpdate_Default. That method picks the
 * nearest living player ground troop and asks DefensiveSoldierTargetSelector for a path through a
 * callback. It then follows the waypoints and attacks once in range, searching again when the
 * target dies, escapes or moves well away from where it was found. Generals also run a separate
 * spell timer that scans nearby units and queues their active spell when a configured strategy
 * matches. Reset clears all target and movement state, and m_searchingForCurrentTarget keeps new
 * target searches from starting while one is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefensiveSoldierTroopAI : TroopAI
{
    /// <summary>
    /// Seconds to wait before searching again after a search finds nothing; m_searchCooldown counts
    /// it down in fixedDeltaTime steps.
    /// </summary>
    private const float SEARCH_AGAIN_COOLDOWN = 2f;

    private bool m_isDead;
    private bool m_isMoving;
    private bool m_isAttacking;
    private TroopAttackHelper attackHelper;
    private WaypointHelper m_waypointer;
    private EntityController ec;
    /// <summary>
    /// Null while the troop has no target; FixedUpdate_Default starts a new search only in that
    /// case.
    /// </summary>
    private EntityController m_currentTarget;
    private TroopHelper troop;
    /// <summary>
    /// Seconds until the next attack. It only counts down on ticks that are not interrupted or
    /// knocked back, and it stops once below zero, so it settles slightly negative.
    /// </summary>
    private float attackCooldown;
    /// <summary>
    /// Set to one second by ShootAtTarget; while positive, the movement and attack logic is
    /// skipped.
    /// </summary>
    private float m_interruptTime;
    /// <summary>
    /// Target position and direction captured in OnTargetFound, used later to detect that the
    /// target has moved far enough to need a new path.
    /// </summary>
    private Vector3 m_targetStartingLocation;
    private Vector3 m_targetStartingDirection;
    private float m_cachedSpeed;
    private bool m_cachedSpeedValid;
    /// <summary>
    /// Time left before the cached speed is thrown away; GetSpeed restarts it at 2 seconds each
    /// time it recomputes.
    /// </summary>
    private float m_cachedSpeedInvalidationCooldown = 2f;

    private DefensiveSoldierTargetSelector m_targetSelector;
    /// <summary>
    /// True while a selector search is pending, so the no-target branch does not start another one.
    /// </summary>
    private bool m_searchingForCurrentTarget;
    /// <summary>
    /// Set by SetAttackTarget so later forced targets are ignored until Reset clears it.
    /// </summary>
    private bool m_setAttackTarget;
    private bool m_usesCommandoAI;
    private float m_attackSpeed;
    private float m_searchCooldown;

    /// <summary>
    /// Spell timers for generals: waitForCastTime holds the cooldown after a cast, waitForCheckTime
    /// holds the spacing between location checks, and castSpellTime counts casts against
    /// maxTimeUse.
    /// </summary>
    private float waitForCastTime;
    private float waitForCheckTime;
    private int castSpellTime;
    private bool useNormalAI;
    private SpellAIConfig defenderSpellAI;

    public DefensiveSoldierTroopAI(TroopHelper troop, TroopAttackHelper attackHelper)
    {
        this.troop = troop;
        this.ec = troop.ec;
        this.attackHelper = attackHelper;
        m_targetSelector = new DefensiveSoldierTargetSelector(this.troop);
        m_waypointer = new WaypointHelper(this.ec);
        defenderSpellAI = null;

        waitForCheckTime = 0f;
        waitForCastTime = 0f;
        castSpellTime = 0;

        // Reset calls m_targetSelector.Reset and m_waypointer.ClearWaypoints, so both must be
        // created above before this call.
        this.Reset();
    }

    /// <summary>
    /// Coroutine that shows one effect per active attack blessing, spaced 0.75 seconds apart; with
    /// three blessings the last appears 1.5 seconds after the first.
    /// </summary>
    private IEnumerator _ShowBlessingBuffEffects()
    {
        List<TagEnum>.Enumerator enumerator = Main.GetInstance().battleMgr.GetAttackerModel().GetActiveTroopAttackBlessingBuffs().GetEnumerator();
        while (enumerator.MoveNext())
        {
            TagEnum activeBlessing = enumerator.Current;
            Util.ShowBuffEffect(this.ec, activeBlessing);

            // We could optimize this to all occur at once, but honestly haven't seen the need yet.
            yield return new WaitForSeconds(0.75f);
        }
    }

    public override void FixedUpdate()
    {
        if (!m_isDead)
        {
            // Death is handled before anything else, so a troop that dies this tick neither moves
            // nor attacks.
            if (ec.IsDead())
            {
                m_isDead = true;
                ec.OnDeath();
            }
            else if (m_interruptTime > 0f)
            {
                m_interruptTime -= Time.fixedDeltaTime;
            }
            else if (!troop.IsBeingKnockedBack())
            {
                // Because of the >= 0 check, the cooldown stops decrementing once negative. For
                // example, 0.01 left with a 0.02 step ends at -0.01. The movement check in
                // FixedUpdate_Default needs that strictly negative value.
                if (attackCooldown >= 0f)
                {
                    attackCooldown -= Time.fixedDeltaTime;
                }

                UpdateSpeed();
                FixedUpdate_Default();
            }

            // The general's spell timer sits outside the interrupt and knockback branches, so it
            // keeps running while those pause the rest of the AI. It is skipped during replays and
            // combat tests.
            if (ec.IsGeneral() && Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Replay && !GlobalVars.isDoingCombatTest)
                generalCastSpellUpdate();
        }
    }

    /// <summary>
    /// Returns false when any of the troop's passive spells is a general_passive_cast_spell with a
    /// defender level above zero; the caller then uses the fortified strategy set instead of the
    /// normal one.
    /// </summary>
    private bool checkUseNormalAI()
    {
        List<TagEnum> allSpells = TroopConfig.Get(ec.entityId).passiveSpell;

        for (int i = 0; i < allSpells.Count; i++)
        {
            SpellConfig spellCfg = SpellConfig.Get(allSpells[i]);
            if (spellCfg == null)
                continue;

            if (spellCfg.passiveConfig == null)
                continue;

            if (spellCfg.passiveConfig.type != TagEnum.general_passive_cast_spell)
                continue;

            if (SpellMgr.instance.GetDefenderSpellLevel(allSpells[i]) > 0)
                return false;
        }

        return true;
    }

    private void generalCastSpellUpdate()
    {
        // On the first call this only loads the config and primes the timers; the countdowns begin
        // on the next tick.
        if (defenderSpellAI == null)
        {
            SpellConfig spellD = SpellConfig.Get(TroopConfig.Get(ec.entityId).activeSpell);

            if (spellD == null || spellD.defenderSpellAI == null)
                return;

            defenderSpellAI = spellD.defenderSpellAI;

            if (defenderSpellAI == null)
                return;

            castSpellTime = 0;
            // The first check happens after startCoolDown plus checkInterval. For example, with 3
            // and 1 the first check comes at 4 seconds.
            waitForCastTime = defenderSpellAI.startCoolDown;
            waitForCheckTime = defenderSpellAI.checkInterval;

            useNormalAI = checkUseNormalAI();
        }
        else
        {
            // Once maxTimeUse casts have been made, the general never casts again.
            if (castSpellTime >= defenderSpellAI.maxTimeUse)
                return;

            if (waitForCastTime > 0f)
            {
                waitForCastTime -= Time.fixedDeltaTime;
                return;
            }

            if (waitForCheckTime > 0f)
            {
                waitForCheckTime -= Time.fixedDeltaTime;
                return;
            }

            if (checkCastSpellLocation(useNormalAI ? defenderSpellAI.normal : defenderSpellAI.fortified))
            {
                castSpellTime++;

                // After a successful cast, the next check waits coolDown plus checkInterval; after
                // a failed check it waits only checkInterval.
                waitForCastTime = defenderSpellAI.coolDown;
                waitForCheckTime = defenderSpellAI.checkInterval;
            }
            else
            {
                waitForCheckTime = defenderSpellAI.checkInterval;
            }
        }
    }

    /// <summary>
    /// Returns true only when a cast was queued. It gathers units around the troop, keeps possible
    /// cast centres inside the level's ring and carrying a wanted tag, and then tries each strategy
    /// against every centre.
    /// </summary>
    private bool checkCastSpellLocation(SpellAIStateConfig config)
    {
        SpellConfig spell = SpellConfig.Get(TroopConfig.Get(ec.entityId).activeSpell);
        int spellLevel = SpellMgr.instance.GetDefenderSpellLevel(TroopConfig.Get(ec.entityId).activeSpell);
        SpellLevelConfig levelConfig = spell.GetSpellLevel(spellLevel);

        List<EntityController> entities = new List<EntityController>();

        // The query radius adds spell.radius to maxRadius so that units caught by a blast centred
        // at the edge of the range are included in later targetList checks.
        foreach (EntityController e in Util.GetUnitsByTagByLocation(TagEnum.NULL, this.ec.isobody.position, levelConfig.maxRadius + spell.radius))
        {
            entities.Add(e);
        }
        // Results are copied into entities before ReleaseLastList, so the later loops iterate over
        // a list this method owns.
        Main.GetInstance().GetWorld().ReleaseLastList();

        List<EntityController> potentialTarget = new List<EntityController>();
        foreach (EntityController tempEntity in entities)
        {
            if (!Util.RangeCheck(levelConfig.maxRadius, this.ec.isobody.position, tempEntity))
                continue;

            // A negative minRadius turns off the inner exclusion; otherwise units that RangeCheck
            // places within minRadius cannot be centres.
            if (levelConfig.minRadius >= 0 && Util.RangeCheck(levelConfig.minRadius, this.ec.isobody.position, tempEntity))
                continue;

            potentialTarget.Add(tempEntity);
        }

        List<EntityController> castCentres = new List<EntityController>();

        for (int i = 0; i < potentialTarget.Count; i++)
        {
            for (int j = 0; j < config.targetTags.Count; j++)
            {
                // The break and the Contains check add each entity at most once, even when it
                // matches several target tags.
                if (potentialTarget[i].HasTags(config.targetTags[j]) && !castCentres.Contains(potentialTarget[i]))
                {
                    castCentres.Add(potentialTarget[i]);
                    break;
                }
            }
        }

        // canTargetSelf decides whether the troop's own position is a candidate centre, whether or
        // not its tags matched.
        if (castCentres.Contains(this.ec) && !config.canTargetSelf)
            castCentres.Remove(this.ec);
        else if (!castCentres.Contains(this.ec) && config.canTargetSelf)
            castCentres.Add(this.ec);

        // Strategies take priority over centres: the first strategy is tried at every centre
        // before the second strategy is considered.
        for (int k = 0; k < config.strategies.Count; k++)
        {
            for (int l = 0; l < castCentres.Count; l++)
            {
                List<EntityController> targetList = new List<EntityController>();

                foreach (EntityController e in entities)
                {
                    // Only units from the widened entities list are counted, so every unit within
                    // spell.radius of any valid centre is available.
                    if (Util.RangeCheck(spell.radius, castCentres[l].isobody.position, e))
                        targetList.Add(e);
                }

                if (checkSpellConditionMatch(config.strategies[k].conditions, targetList))
                {
                    Main.GetInstance().QueueSpellCast(TroopConfig.Get(ec.entityId).activeSpell, castCentres[l].isobody.position, this.ec, false, false, this.ec.entityId, false, false);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Conditions are alternatives, so the first satisfied one returns true. A unit counts when it
    /// matches the exact entityId (or the tag when target is NULL) and has lost more than both the
    /// HP and percentage thresholds.
    /// </summary>
    private bool checkSpellConditionMatch(List<SpellStrategyConditionConfig> conditions, List<EntityController> targetList)
    {
        for (int i = 0; i < conditions.Count; i++)
        {
            SpellStrategyConditionConfig condition = conditions[i];

            // This shortcut skips conditions that cannot reach minNum even if every unit in range
            // qualified.
            if (targetList.Count < condition.minNum)
                continue;

            int validNum = 0;
            for (int k = 0; k < targetList.Count; k++)
            {
                if (condition.target != TagEnum.NULL && targetList[k].entityId != condition.target)
                    continue;

                if (condition.target == TagEnum.NULL && !targetList[k].HasTag(condition.targetTag))
                    continue;

                // Example: max 200 and health 150 means 50 HP lost (25%). The unit counts with
                // lostBloodValue 40 and lostBloodPecent 20, but not with lostBloodValue 50,
                // because the comparison is <=.
                if (targetList[k].GetMaxHealth() - targetList[k].GetHealth() <= (float)condition.lostBloodValue)
                    continue;

                if ((1f - targetList[k].GetHealth() / targetList[k].GetMaxHealth()) * 100f <= condition.lostBloodPecent)
                    continue;

                validNum++;
            }

            // A maxNum of zero or less means no upper limit on qualifying units.
            if (validNum >= condition.minNum && (condition.maxNum <= 0 || validNum <= condition.maxNum))
                return true;
        }

        return false;
    }

    /// <summary>
    /// The whole targeting, attack and movement pass only runs once the attack cooldown has
    /// expired.
    /// </summary>
    private void FixedUpdate_Default()
    {
        if (attackCooldown <= 0f)
        {
            m_searchCooldown -= Time.fixedDeltaTime;

            if (m_currentTarget == null)
            {
                if (!m_searchingForCurrentTarget && m_searchCooldown <= 0f)
                {
                    m_searchingForCurrentTarget = true;
                    // PickTarget only nominates the nearest ground troop; the selector search
                    // decides the final target and path, which OnTargetFound applies.
                    EntityController target = PickTarget();
                    if (target == null)
                    {
                        m_searchCooldown = SEARCH_AGAIN_COOLDOWN;
                        m_searchingForCurrentTarget = false;
                    }
                    else
                    {
                        // The flag is cleared inside the callback, so no new search begins until
                        // the selector reports back.
                        m_targetSelector.Search(target, delegate (TargetSelectorSearchResult result) {
                            if (result.target == null)
                            {
                                m_searchCooldown = SEARCH_AGAIN_COOLDOWN;
                            }
                            else
                            {
                                OnTargetFound(result);
                            }

                            m_searchingForCurrentTarget = false;
                        });
                    }
                }
            }
            else
            {
                // Returning after Reset skips movement and attacks for this tick; the search
                // starts on the next tick.
                if (m_currentTarget.IsDead())
                {
                    Reset();
                    return;
                }

                Vector3 currentTargetDirection = m_currentTarget.isobody.position - ec.isobody.position;
                currentTargetDirection.Normalize();
                float directionDot = Vector3.Dot(currentTargetDirection, m_targetStartingDirection);

                // The path is recomputed only when both hold: the target is at least 2 units from
                // where it was found, and the bearing to it has turned, since a dot below 0.95
                // means roughly more than 18 degrees.
                if (Vector3.Distance(m_currentTarget.isobody.position, m_targetStartingLocation) >= 2f &&
                    directionDot < 0.95f)
                {
                    m_targetSelector.Reset();
                    m_waypointer.ClearWaypoints();
                    m_searchingForCurrentTarget = true;
                    m_targetSelector.Search(m_currentTarget, delegate (TargetSelectorSearchResult result) {
                        if (result.target == null)
                        {
                            // When the re-search fails, the flag stays set for
                            // SEARCH_AGAIN_COOLDOWN seconds, and the old target is kept.
                            Util.WaitSecondsDeterministic(SEARCH_AGAIN_COOLDOWN, delegate () {

                                if (m_searchingForCurrentTarget)
                                    m_searchingForCurrentTarget = false;
                            });
                        }
                        else
                        {
                            m_searchingForCurrentTarget = false;
                            OnTargetFound(result);
                        }
                    });
                }
            }

            // Stop or continue moving forward
            bool finalDestinationReached = m_waypointer.IsFinalDestinationReached();


            bool ableToAttack = false;
            // Get current state
            if (attackCooldown <= 0f &&
                m_currentTarget != null &&
                !m_currentTarget.IsDead())
            {
                // With the path finished and the troop standing still, a target beyond
                // attackRadius + 1 means the path no longer reaches it. For example, with
                // attackRadius 3 a target at 4.5 triggers Reset and a fresh search.
                if (finalDestinationReached && !m_isMoving)
                {
                    // Is there target within attack range
                    if (Vector3.Distance(m_currentTarget.isobody.position, ec.isobody.position) > troop.attackRadius + 1f)
                    {
                        Reset();
                        return;
                    }

                    ableToAttack = true;
                }
                else if (Vector3.Distance(m_currentTarget.isobody.position, ec.isobody.position) <= troop.attackRadius + 1f)
                {
                    // While still walking, the troop can attack early once within attackRadius +
                    // 1; melee units also need line of sight.
                    if (troop.IsRangedUnit())
                    {
                        // Ranged units don't care if they have line of sight.
                        ableToAttack = true;
                    }
                    else if (Util.HasLineOfSight(ec.isobody.position, m_currentTarget.isobody.position))
                    {
                        ableToAttack = true;
                    }
                }
            }

            // Attack
            if (ableToAttack)
            {
                // m_isAttacking stays true until the attack callback runs. That callback resets
                // the AI if a moving target has left the padded range, forcing a new search.
                m_isAttacking = true;
                attackHelper.attackTarget = m_currentTarget;
                attackHelper.Attack(delegate () {
                    m_isAttacking = false;

                    if (m_currentTarget != null &&
                        !m_currentTarget.IsDead() &&
                        m_currentTarget.Moves() &&
                        !Util.AttackerRangeCheck(m_currentTarget, ec, troop.attackRadius * GlobalVars.ATTACK_RANGE_PADDING))
                    {
                        // Re-aquire target since the old target got away.
                        Reset();
                    }
                });
                // The cooldown starts from m_attackSpeed and is then scaled. For example, 1.5 with
                // a convert reduction of 0.2 becomes 1.5 × 1.2 = 1.8 seconds.
                attackCooldown = m_attackSpeed;

                if (ec.IsBerserk())
                {
                    attackCooldown = attackCooldown * ec.BerserkAttackSpeedBonus();
                }

                if (ec.ConvertReduction() > 0.0f)
                {
                    attackCooldown = attackCooldown * (1.0f + ec.ConvertReduction());
                }
            }

            // Animations
            bool wantToMove = false;
            // Walking happens only on ticks with no attack, a strictly negative cooldown, a target
            // and waypoints left to follow.
            if (attackCooldown < 0f && !ableToAttack)
            {
                if (finalDestinationReached)
                {
                    wantToMove = false;
                }
                else if (m_currentTarget != null)
                {
                    wantToMove = true;
                }
                else
                {
                    wantToMove = false;
                }
            }

            if (wantToMove)
            {
                if (!m_isMoving)
                {
                    StartMoveAnimation();
                    m_isMoving = true;
                }

                // Move
                m_waypointer.Update(this.ec, this.GetSpeed());
            }
            else if (m_isMoving && !m_isAttacking)
            {
                // The idle state is not set while an attack is in progress, so the attack is not
                // replaced by idle.
                StartIdleAnimation();
                m_isMoving = false;
            }
        }
    }

    /// <summary>
    /// Builds a SoldierTroopAI that shares this troop and attack helper.
    /// </summary>
    public TroopAI GetConvertAI()
    {
        return new SoldierTroopAI(this.troop, this.attackHelper);
    }

    public override EntityController GetCurrentTarget()
    {
        return m_currentTarget;
    }

    public override int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
    {
        return m_targetSelector.GetFloodSearchGridCost(node, isDiagonal);
    }

    /// <summary>
    /// Multiplies the body speed by the tech bonus percentage (for example, speed 2 with bonus 25
    /// gives 2.5). It then applies the general's multiplier when positive, plus quick march and
    /// suppression. The result is floored at 0.1 and cached.
    /// </summary>
    private float GetSpeed()
    {
        if (!m_cachedSpeedValid)
        {
            float speed = ec.isobody.speed;
            if (ec.GetTagComponent().HasTag(TagEnum.soldier))
            {
                speed *= (100f + ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_SPEED_BONUS)) / 100f;
            }

            if (ec.IsGeneral())
            {
                float multiplier = TroopConfig.GetDefenseMoveSpeedMultiplier(ec.entityId, ec.GetNation(), ec.GetLevel());

                if (multiplier > 0.0f)
                {
                    speed = speed * multiplier;
                }
            }

            if (ec.IsQuickMarch())
            {
                speed = speed * ec.GetQuickMarchBonus();
            }

            if (ec.IsSuppressed())
            {
                speed = speed * ec.GetSuppressionSpeed();
            }

            if (speed < 0.1f)
            {
                speed = 0.1f;
            }

            m_cachedSpeed = speed;
            m_cachedSpeedValid = true;
            m_cachedSpeedInvalidationCooldown = 2f;
        }

        return m_cachedSpeed;
    }

    public WaypointHelper GetWaypointer()
    {
        return this.m_waypointer;
    }

    public override bool IsAttacking(TagEnum tag)
    {
        return m_currentTarget != null && m_currentTarget.HasTag(tag);
    }

    public override bool IsDead()
    {
        // At the peaceful home this always reports alive, regardless of m_isDead.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            return false;
        }

        return m_isDead;
    }

    public override void OnAddedToSimulation()
    {
        m_setAttackTarget = false;
        attackCooldown = 0f;
        // Zero keeps UpdateSpeed from counting down until GetSpeed first recomputes and sets it to
        // 2.
        m_cachedSpeedInvalidationCooldown = 0f;
        m_searchCooldown = 0f;

        m_usesCommandoAI = ec.HasTag(TagEnum.uses_commando_AI);

        m_attackSpeed = troop.attackSpeed;

        StartIdleAnimation();
    }

    public override void OnDeath()
    {
    }

    public override void OnKnockbackWakeup()
    {
        // After knockback, the troop resumes an attack on a live target that is now out of range.
        // SetAttackTarget does nothing if a forced target is already set.
        if (m_isAttacking && m_currentTarget != null && !m_currentTarget.IsDead() && !Util.AttackerRangeCheck(m_currentTarget, ec, troop.attackRadius))
        {
            // Resume combat.
            SetAttackTarget(m_currentTarget);
        }
        // Clearing m_isMoving makes the next walking tick restart the walk animation.
        m_isMoving = false;
    }

    /// <summary>
    /// Replaces any previous path with the selector's path and records the target's start position
    /// and direction for the re-path check. Commando units get an attack speed based on the target.
    /// </summary>
    private void OnTargetFound(TargetSelectorSearchResult result)
    {
        if (result.target == null || result.target.IsDead())
        {
            Reset();
            return;
        }
        m_currentTarget = result.target;
        m_targetSelector.Reset();
        m_waypointer.ClearWaypoints();
        Util.PostProcessWaypoints(this.troop.ec, result.target, ref result.path);
        m_waypointer.AddAllWaypointsForPath(result.path);
        this.ec.AddGatesForPath(result.gatesOnPath);
        Vector3 orientation = result.target.isobody.position - ec.isobody.position;
        m_targetStartingDirection = orientation.normalized;
        m_targetStartingLocation = result.target.isobody.position;

        // Set attack speed.
        m_attackSpeed = troop.attackSpeed;
        if (m_usesCommandoAI)
        {
            m_attackSpeed = troop.GetCommandoAttackSpeed(m_currentTarget);
        }
    }

    /// <summary>
    /// Returns the nearest living player ground troop, skipping the one ec already reports as its
    /// target. Squared distances avoid square roots, and on a tie the first candidate wins because
    /// the comparison is strict.
    /// </summary>
    private EntityController PickTarget()
    {
        float nearestSqrDistance = float.MaxValue;
        EntityController result = null;
        List<EntityController> groundTroops = new List<EntityController>();
        var tagNode = Main.GetInstance().tagQuery.Get(TagEnum.player_troop);
        foreach (EntityController playerTroop in tagNode)
        {
            if (playerTroop.HasTag(TagEnum.ground_unit))
            {
                groundTroops.Add(playerTroop);
            }
        }
        foreach (EntityController candidate in groundTroops)
        {
            if (!candidate.IsDead() && candidate != this.ec.GetCurrentTarget())
            {
                float sqrDistance = Vector3.SqrMagnitude(candidate.isobody.position - this.ec.isobody.position);
                if (sqrDistance < nearestSqrDistance)
                {
                    nearestSqrDistance = sqrDistance;
                    result = candidate;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Clears target, movement and search state. The attack cooldown is left alone, so a reset
    /// cannot skip it.
    /// </summary>
    public override void Reset()
    {
        if (m_isMoving)
        {
            StartIdleAnimation();
        }

        // A wall target keeps a count of its attackers; dropping the wall here lowers that count.
        if (m_currentTarget != null && m_currentTarget.IsWall())
        {
            m_currentTarget.wallAttackerCount--;
        }

        m_setAttackTarget = false;
        m_searchCooldown = 0f;
        m_searchingForCurrentTarget = false;
        m_targetSelector.Reset();
        m_isDead = false;
        m_isMoving = false;
        m_isAttacking = false;
        m_cachedSpeedValid = false;
        m_interruptTime = 0f;
        m_currentTarget = null;
        m_usesCommandoAI = ec.HasTag(TagEnum.uses_commando_AI);
        // The attack speed stays zero until OnTargetFound sets it for the next target.
        m_attackSpeed = 0f;
        m_waypointer.ClearWaypoints();
    }

    /// <summary>
    /// Forces a search toward the given target. The search still goes through the selector, which
    /// may return a different entity; the code logs that case but accepts it.
    /// </summary>
    public override void SetAttackTarget(EntityController target)
    {
        if (target != null && !target.IsDead() && !m_setAttackTarget)
        {
            Reset();
            m_setAttackTarget = true;
            m_searchingForCurrentTarget = true;
            m_targetSelector.Search(target, delegate (TargetSelectorSearchResult result) {
                if (result.target != null)
                {
                    if (result.target != target)
                    {
                        Debug.Log("not attacking proper target ec: " + ec.debugC + " fc: " + Main.GetInstance().GetFixedUpdateCount());
                    }
                    OnTargetFound(result);
                }
                m_searchingForCurrentTarget = false;
            });
        }
    }

    public override void ShootAtTarget(EntityController target)
    {
        // Pauses the normal loop for one second. The cooldown is added to, not replaced, so shots
        // fired in quick succession stack their delays.
        m_interruptTime = 1f;
        attackHelper.attackTarget = target;
        attackHelper.Attack();
        if (m_usesCommandoAI)
        {
            this.attackCooldown += troop.GetCommandoAttackSpeed(target);
        }
        else
        {
            this.attackCooldown += troop.attackSpeed;
        }
    }

    public override void ShowBlessingBuffEffects()
    {
        Main.GetInstance().StartCoroutine(_ShowBlessingBuffEffects());
    }

    private void StartIdleAnimation()
    {
        ec.ChangeDisplayState(TagEnum.idle);
    }

    private void StartMoveAnimation()
    {
        ec.ChangeDisplayState(TagEnum.walk);
    }

    /// <summary>
    /// Called on every tick that is not interrupted or knocked back. Once 2 seconds of cached use
    /// pass (100 steps at 0.02 seconds each), the cache is dropped and GetSpeed recomputes the
    /// speed on its next call.
    /// </summary>
    private void UpdateSpeed()
    {
        // Delay processing of all transient bonuses, like go mode, skill gems, and suppression.
        // Each decrement of time represents that bonus causing new speed to be re-calculated.
        if (m_cachedSpeedValid && m_cachedSpeedInvalidationCooldown > 0f)
        {
            m_cachedSpeedInvalidationCooldown -= Time.fixedDeltaTime;
            if (m_cachedSpeedInvalidationCooldown <= 0f)
            {
                m_cachedSpeedValid = false;
            }
        }
    }
}
