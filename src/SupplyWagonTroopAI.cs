/*
 * Drives a support troop that heals wounded friendly units instead of attacking. A coroutine
 * started when the troop joins the simulation scores friendly units by missing health and
 * distance. It stores the best one in m_bestHealingCandidate. Each physics step, FixedUpdate ticks
 * the cooldowns and the speed cache, then FixedUpdate_Healer asks the target selector for a path
 * to that candidate, adopts it as the current target, walks the waypoints and heals through the
 * attack helper when in range and off cooldown. Rallying overrides healing until the rally point
 * is reached, and Reset clears the targeting and movement state all of these paths share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SupplyWagonTroopAI : TroopAI
{
    /// <summary>
    /// Latched once ec reports death, so FixedUpdate stops running troop logic and ec.OnDeath fires
    /// once, until Reset clears it.
    /// </summary>
    private bool m_isDead;
    private bool m_isMoving;
    private bool m_isAttacking;

    private TroopAttackHelper attackHelper;
    private WaypointHelper m_waypointer;
    private SoldierTargetSelector m_targetSelector;
    private EntityController ec;
    private EntityController m_currentTarget;
    /// <summary>
    /// Seconds until the next heal. It counts down only while &gt;= 0, so it can end slightly
    /// negative; adding troop.attackSpeed then shortens the next wait (with -0.02 and an
    /// attackSpeed of 1, the next wait is 0.98).
    /// </summary>
    private float attackCooldown;
    /// <summary>
    /// While positive, FixedUpdate only counts this down and skips cooldowns, movement and healing.
    /// </summary>
    private float m_interruptTime;
    private bool m_isRallying;
    /// <summary>
    /// GetSpeed's result is reused until m_cachedSpeedInvalidationCooldown runs out in UpdateSpeed,
    /// then recomputed.
    /// </summary>
    private float m_cachedSpeed;
    private bool m_cachedSpeedValid;
    private float m_cachedSpeedInvalidationCooldown = 2f;
    private TroopHelper troop;

    /// <summary>
    /// Written by the search coroutine and read by FixedUpdate_Healer; null when no friendly
    /// qualified.
    /// </summary>
    private EntityController m_bestHealingCandidate;
    private EntityController m_buildingTarget;
    /// <summary>
    /// Where the current target stood when adopted; if it drifts more than 2 units from here, the
    /// healer resets and re-targets.
    /// </summary>
    private Vector3 m_targetStartingLocation;

    private World m_world;
    /// <summary>
    /// Set once the current target was checked for healing while in range; while false, the search
    /// coroutine keeps that target instead of rescanning.
    /// </summary>
    private bool m_healed_target;

    public SupplyWagonTroopAI(TroopHelper troop, TroopAttackHelper attackHelper)
    {
        this.troop = troop;
        this.ec = troop.ec;
        this.attackHelper = attackHelper;
        // Cached for the grid-code lookups in GetFloodSearchGridCost.
        m_world = Main.GetInstance().GetWorld();
        InitPathingStuff();
    }

    /// <summary>
    /// Shows each active attacker blessing buff on this entity, one every 0.75 seconds.
    /// </summary>
    IEnumerator _ShowBlessingBuffEffects()
    {
        foreach (TagEnum activeBlessing in Main.GetInstance().battleMgr.GetAttackerModel().GetActiveTroopAttackBlessingBuffs())
        {
            Util.ShowBuffEffect(this.ec, activeBlessing);
            yield return new WaitForSeconds(0.75f);
        }
    }

    bool m_isSearching = false; // Here to prevent multiple searches from happening at the same time.

    /// <summary>
    /// Runs until the troop dies, publishing a new healing candidate roughly once per full scan,
    /// spread over several fixed steps.
    /// </summary>
    private IEnumerator _StartSearchingForWoundedTargets()
    {
        int troopSearchPerTick = 10; // This is how many things it'll search over before yielding.
        float distanceFactor = 0.2f;

        while (!m_isDead)
        {
            // Defenders look for units tagged heals_defenders; every other healer looks for
            // heals_players.
            TagEnum targetType = this.ec.GetTagComponent().HasTag(TagEnum.defender) ? TagEnum.heals_defenders : TagEnum.heals_players;
            // The query result is copied into a new list that is then iterated across yields.
            List<EntityController> friendlyTroops = new List<EntityController>();
            friendlyTroops.AddRange(Main.GetInstance().tagQuery.Get(targetType));

            EntityController bestHealingCandidate = null;
            float bestHealingWeight = 0;

            int counter = 0;

            // First, check whether the current target is the same, if so then we'll keep on healing it.
            if (m_currentTarget != null && !m_currentTarget.IsDead() && !m_healed_target)
            {
                // While the current target lives and hasn't been healed yet, the scan is skipped
                // and it stays the candidate; continue repeats this check every fixed step.
                if (m_currentTarget != null && !m_currentTarget.IsDead())
                {
                    if (!m_healed_target)
                    {
                        bestHealingCandidate = m_currentTarget;
                    }
                    m_bestHealingCandidate = bestHealingCandidate;
                    yield return new WaitForFixedUpdate();

                    continue;
                }
            }

            foreach (EntityController friendly in friendlyTroops)
            {
                // Dead units, other healers and air units are never candidates.
                if (!friendly.IsDead() && !friendly.IsHealer() && !friendly.IsAirUnit())
                {
                    // Example: health 40 of 100 gives percentLeft 0.3999 and percentMissing about
                    // 0.6; at 5 units away the squared distance is 25, so the weight is 0.6 / (1 +
                    // 25 * 0.2) = 0.1. The 0.01 offset leaves a full-health unit a tiny positive
                    // weight, so it can still win over the initial 0.
                    float percentLeft = (friendly.GetHealth() - 0.01f) / friendly.GetMaxHealth();
                    float percentMissing = 1f - percentLeft;

                    float distance = Vector3.SqrMagnitude(friendly.isobody.position - this.ec.isobody.position);
                    float healingWeight = percentMissing / (1f + distance * distanceFactor);

                    if (healingWeight > bestHealingWeight)
                    {
                        bestHealingWeight = healingWeight;
                        bestHealingCandidate = friendly;
                    }
                }

                // Every 10 friendlies examined, qualifying or not, the scan yields to the next
                // fixed step.
                if ((++counter % troopSearchPerTick) == 0)
                {
                    yield return new WaitForFixedUpdate();
                }
            }

            m_bestHealingCandidate = bestHealingCandidate;
            yield return new WaitForFixedUpdate();
        }

    }

    /// <summary>
    /// Only logs an error for a null or dead target; otherwise does nothing.
    /// </summary>
    public override void ApproachTarget(EntityController go, System.Action OnComplete)
    {
        if (go == null || go.IsDead())
        {
            DBG.Log("Approaching dead or non existint target", DBG.LogSeverity.ERROR);
        }
    }

    public override void AttackType(TagEnum type)
    {
    }

    public override void CancelPathing()
    {
    }

    /// <summary>
    /// Each step takes one branch in priority order: death detection, interrupt countdown, then
    /// normal logic unless a knockback is in progress.
    /// </summary>
    public override void FixedUpdate()
    {
        if (!m_isDead)
        {
            if (ec.IsDead())
            {
                m_isDead = true;
                ec.OnDeath();
            }
            else if (m_interruptTime > 0)
            {
                m_interruptTime -= Time.fixedDeltaTime;
            }
            else if (!troop.IsBeingKnockedBack())
            {
                if (attackCooldown >= 0)
                {
                    attackCooldown -= Time.fixedDeltaTime;
                }

                // Ages the speed cache before the healer logic calls GetSpeed.
                UpdateSpeed();

                FixedUpdate_Healer();
            }
        }
    }

    private void FixedUpdate_Healer()
    {
        // A rally takes precedence: the troop walks its waypoints and returns early; on arrival
        // rallying ends and the selector is reset so healing resumes.
        if (IsRallying())
        {
            if (!m_waypointer.IsFinalDestinationReached())
            {
                if (!m_isMoving)
                {
                    StartMoveAnimation();
                    m_isMoving = true;
                }
                m_waypointer.Update(ec, GetSpeed());
                return;
            }
            else
            {
                m_isRallying = false;
                m_targetSelector.Reset();
            }
        }

        // Nothing happens until the search coroutine has published a candidate.
        if (m_bestHealingCandidate != null)
        {
            bool inRangeOfTarget = false;

            if (m_currentTarget != null)
            {
                // Range is measured before the drift and death checks, so a target that dies this
                // step may still count as in range for path adoption below.
                inRangeOfTarget = Util.RangeCheck(troop.attackRadius, ec.isobody.position, m_currentTarget);

                // A large drift triggers a full Reset, which also clears the candidate and
                // waypoints, so the troop waits for a fresh candidate.
                if (Vector3.Distance(m_targetStartingLocation, m_currentTarget.isobody.position) > 2f)
                {
                    Reset();
                    return;
                }

                if (m_currentTarget.IsDead())
                {
                    m_currentTarget = null;
                }
            }

            if (attackCooldown <= 0)
            {
                // m_healed_target is set even when the target is already at full health, letting
                // the coroutine rescan; the cooldown is charged only when a heal is actually
                // triggered.
                if (m_currentTarget != null && !m_currentTarget.IsDead() && inRangeOfTarget)
                {
                    m_healed_target = true;
                    if (m_currentTarget.GetHealth() < m_currentTarget.GetMaxHealth())
                    {
                        attackHelper.attackTarget = m_currentTarget;
                        attackHelper.Attack();

                        attackCooldown += troop.attackSpeed;
                    }
                }
            }

            // The outer check guarantees a candidate, so a path request goes out whenever none is
            // in flight; m_isSearching keeps it to one outstanding request.
            if (m_currentTarget == null || m_bestHealingCandidate != null)
            {
                // We don't have a target, we need to go target something.
                if (m_isSearching == false)
                {
                    if (m_bestHealingCandidate != null)
                    {
                        if (!m_bestHealingCandidate.IsDead())
                        {
                            m_isSearching = true;

                            m_targetSelector.FindPathToTarget(m_bestHealingCandidate, delegate(TargetSelectorSearchResult searchResult)
                            {
                                // Cleared first so the next step may issue another request,
                                // whatever this result is.
                                m_isSearching = false;

                                EntityController target = searchResult.target;

                                // An unusable result (missing, dead or a wall) resets the whole
                                // AI.
                                if (target == null || target.IsDead() || target.IsWall())
                                {
                                    Reset();
                                }
                                else
                                {
                                    Util.PostProcessWaypoints(this.ec, this.m_currentTarget, ref searchResult.path);

                                    // A new path is adopted only when there is no current target,
                                    // or the current one is already in range or its path is
                                    // finished; otherwise the troop keeps following its existing
                                    // path. inRangeOfTarget is the value captured when the request
                                    // was made.
                                    bool shouldCancelSearch = (this.m_currentTarget != null && (inRangeOfTarget || this.m_waypointer.IsFinalDestinationReached())) ||
                                                              (this.m_currentTarget == null);

                                    if (shouldCancelSearch)
                                    {
                                        // The healed flag is kept when the same target is
                                        // re-adopted, so it isn't treated as unhealed.
                                        if (target != this.m_currentTarget)
                                        {
                                            this.m_healed_target = false;
                                        }

                                        this.m_targetStartingLocation = target.isobody.position;
                                        this.m_currentTarget = target;
                                        this.m_waypointer.ClearWaypoints();
                                        this.m_waypointer.AddAllWaypointsForPath(searchResult.path);
                                    }
                                }
                            });
                        }
                    }
                }
            }

            // Stops and idles when in range or at the end of the path; otherwise walks, switching
            // animation only on a state change.
            if (inRangeOfTarget || m_waypointer.IsFinalDestinationReached())
            {
                if (m_isMoving)
                {
                    StartIdleAnimation();
                    m_isMoving = false;
                }
            }
            else
            {
                if (!m_isMoving)
                {
                    StartMoveAnimation();
                    m_isMoving = true;
                }
                m_waypointer.Update(ec, GetSpeed());
            }
        }
    }

    public override EntityController GetCurrentTarget()
    {
        return m_currentTarget;
    }

    /// <summary>
    /// Move cost for flood pathfinding. The categories are exclusive and checked in order Expansion
    /// (5x), Wall (100x), Building (2x if partly blocked, else 20x), otherwise 1x; Blocked only
    /// flags the node. With a base of 10, a diagonal wall step costs (int)(1000 * 1.15) = 1150 and
    /// a plain diagonal step costs 11.
    /// </summary>
    public override int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
    {
        int nodeCodes = m_world.GetCodes(node.worldX, node.worldY);
        int moveCost = GlobalVars.BASE_MOVE_COST;

        if (World.CheckCodeBit(nodeCodes, World.GridCode.Blocked))
        {
            node.blocked = true;
        }

        if (World.CheckCodeBit(nodeCodes, World.GridCode.Expansion))
        {
            moveCost *= 5;
        }
        else if (World.CheckCodeBit(nodeCodes, World.GridCode.Wall))
        {
            moveCost *= 100;
            node.wall = true;
        }
        else if (World.CheckCodeBit(nodeCodes, World.GridCode.Building))
        {
            node.building = true;

            if (World.CheckCodeBit(nodeCodes, World.GridCode.PartialBlocked))
            {
                moveCost *= 2;
                node.partial = true;
            }
            else
            {
                moveCost *= 20;
            }

        }
        else
        {
            moveCost *= 1;
        }

        if (isDiagonal)
        {
            moveCost = (int)(moveCost * 1.15f);
        }

        return moveCost;
    } 

    /// <summary>
    /// Applies, in order, the soldier tech percentage bonus, the quick-march multiplier and, for
    /// player troops, the first active slow trap in range, then floors the result. Example: base 2,
    /// bonus 10 gives 2.2; a 30 slow gives 1.54. Each recompute restarts the 2-second cache timer.
    /// </summary>
    private float GetSpeed()
    {
        if (m_cachedSpeedValid)
        {
            return m_cachedSpeed;
        }

        float speed = ec.isobody.speed;
        if (ec.GetTagComponent().HasTag(TagEnum.soldier))
        {
            speed *= (100f + ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_SPEED_BONUS)) / 100f;
        }

        if (ec.IsQuickMarch())
        {
            speed *= ec.GetQuickMarchBonus();
        }

        if (ec.GetTagComponent().HasTag(TagEnum.player_troop))
        {
            foreach (EntityController slowVolume in Main.GetInstance().tagQuery.Get(TagEnum.trap_slow))
            {
                if (Util.AttackerRangeCheck(ec, slowVolume, slowVolume.GetRange()))
                {
                    if (slowVolume.ShouldSlow())
                    {
                        speed *= ((100f - slowVolume.GetSlow()) / 100f);
                        // Only the first in-range slowing trap applies; slows don't stack.
                        break;
                    }
                }
            }
        }

        // The floor keeps movement from ever reaching zero or going negative.
        if (speed < .1f)
        {
            speed = .1f;
        }

        m_cachedSpeed = speed;
        m_cachedSpeedValid = true;
        m_cachedSpeedInvalidationCooldown = 2f;

        return m_cachedSpeed;
    }

    /// <summary>
    /// Both helpers must exist before FixedUpdate, Reset or any pathing call, hence creation in the
    /// constructor.
    /// </summary>
    private void InitPathingStuff()
    {
        m_waypointer = new WaypointHelper(this.ec);
        m_targetSelector = new SoldierTargetSelector(this.troop);
    }

    public override bool IsAttacking(TagEnum tag)
    {
        return (m_currentTarget != null) && m_currentTarget.HasTag(tag);
    }

    public override bool IsDead()
    {
        // At the peaceful home the troop always reports alive.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            return false;
        }

        return m_isDead;
    }

    public override bool IsRallying()
    {
        return m_isRallying;
    }

    /// <summary>
    /// Blessing effects show only for the attacker's own troops during an attack or replay; the
    /// wounded search never starts at the peaceful home.
    /// </summary>
    public override void OnAddedToSimulation()
    {
        if (Main.GetInstance().IsInAttackState() || Main.GetInstance().IsInReplay())
        {
            if (ec.pm == Main.GetInstance().battleMgr.GetAttackerModel())
            {
                ShowBlessingBuffEffects();
            }
        }

        if (!Main.GetInstance().IsAtPeacefulHome())
        {
            StartSearchingForWoundedTargets();
        }

        m_healed_target = false;
    }

    public override void OnDeath()
    {
    }

    public override void OnKnockbackWakeup()
    {
        if (m_isAttacking && (m_currentTarget != null) && !m_currentTarget.IsDead())
        {
            if (!Util.AttackerRangeCheck(m_currentTarget, this.ec, troop.attackRadius))
            {
                ApproachTarget(m_currentTarget, new System.Action(delegate
                {
                    
                }));
            }
        }
        // Cleared so the next step restarts the walk animation after the knockback.
        m_isMoving = false;
    }

    public override void PathTo(Vector3 location, System.Action OnComplete = null)
    {
        m_currentTarget = null;
        // Waypoints are appended, not replaced; Rally(Vector3) clears them first through Reset.
        m_targetSelector.FindPath(location, delegate(TargetSelectorSearchResult result)
        {
            Util.PostProcessWaypoints(this.troop.ec, result.target, ref result.path);
            m_waypointer.AddAllWaypointsForPath(result.path);
        });
    }

    /// <summary>
    /// Picks a random spot near the final waypoint before noise and smoothing, then pins the first
    /// waypoint to the current position. Melee troops aiming at a non-wall target end at that
    /// random spot.
    /// </summary>
    private void PostProcessWaypoints(EntityController target, ref List<Vector3> waypoints)
    {
        if (waypoints.Count != 0)
        {
            Vector3 lastPosition = Vector3.zero;
            lastPosition = Util.RandomSpotCloseToForBattle(waypoints[waypoints.Count - 1]);

            // Add noise before smoothing.
            waypoints = Util.AddNoiseToPath(waypoints, true);

            // Smoothing
            waypoints = Util.SmoothWaypoints(waypoints, false);

            waypoints[0] = ec.isobody.position;

            if (troop.isMeleeUnit && !target.IsWall())
            {
                waypoints[waypoints.Count - 1] = lastPosition;
            }
        }
    }

    public override void Rally(Vector3 target)
    {
        // Reset first clears the old target, waypoints and rally state before the new path is
        // requested.
        this.Reset();
        m_isRallying = true;
        PathTo(target, null);
    }

    public override void Rally(EntityController target, System.Action OnComplete)
    {
        // A dead target falls back to rallying to where it stands, and OnComplete runs at once.
        if (target.IsDead())
        {
            Rally(target.isobody.position);
            OnComplete();
            return;
        }
        m_isRallying = true;
        m_currentTarget = target;
    }

    /// <summary>
    /// Returns to a fresh state, including m_isDead, but leaves m_healed_target and
    /// m_targetStartingLocation as they were.
    /// </summary>
    public override void Reset()
    {
        m_isSearching = false;
        m_isDead = false;
        m_isMoving = false;
        m_isAttacking = false;
        m_cachedSpeedValid = false;
        attackCooldown = 0;
        m_interruptTime = 0;
        m_currentTarget = null;
        m_isRallying = false;
        m_waypointer.ClearWaypoints();
        m_targetSelector.Reset();

        m_bestHealingCandidate = null;
        Main.GetInstance().battleCoroutines.StopCoroutine("_StartSearchingForWoundedTargets");
    }

    public override void SetAttackTarget(EntityController target)
    {
    }

    public override void ShootAtTarget(EntityController target)
    {
    }

    public override void ShowBlessingBuffEffects()
    {
        Main.GetInstance().StartCoroutine(_ShowBlessingBuffEffects());
    }

    private void StartIdleAnimation()
    {
        ec.ChangeDisplayState(TagEnum.idle, TagEnum.n);
    }

    private void StartMoveAnimation()
    {
        ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
    }

    private void StartSearchingForWoundedTargets()
    {
        Main.GetInstance().battleCoroutines.StartCoroutine(_StartSearchingForWoundedTargets());
    }

    private void UpdateSpeed()
    {
        // The countdown runs only while the cache is valid. With a 0.02-second fixed step the
        // 2-second window lasts 100 steps, after which GetSpeed recomputes.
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
