/*
 * Drives one troop each fixed step: it gets a target from a target selector, a tag order or a
 * rally order, follows waypoints toward it, and passes attacks to an attack helper on a cooldown.
 * FixedUpdate handles death, interrupts and knockback, ticks the cooldown and the speed cache, and
 * then FixedUpdate_Default chooses between attacking, moving and idling. Selector callbacks arrive
 * at OnTargetSelectionComplete, which sets the target and loads its path into the waypointer.
 * SetCurrentTarget caches per-target attack radius and attack speed, plus where the target stood,
 * so a moving target that drifts away triggers a new search. Walking speed is computed from
 * modifiers and cached for two seconds of fixed time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommandoTroopAI : TroopAI {
  private bool m_isDead;

  private bool m_isMoving;

  private bool m_isAttacking;

  private World m_world;

  private TroopAttackHelper attackHelper;

  private SoldierTargetSelector m_targetSelector;

  private WaypointHelper m_waypointer;

  private EntityController ec;

  private EntityController m_currentTarget;

  /// <summary>
  /// Reduced by the fixed step in FixedUpdate. Attacks are allowed at zero or below, and movement
  /// only once it is negative.
  /// </summary>
  private float attackCooldown;

  /// <summary>
  /// Set to one second by ShootAtTarget. While it is positive, FixedUpdate skips all logic, so the
  /// cooldown is frozen as well.
  /// </summary>
  private float m_interruptTime;

  private Vector3 m_positionAroundTarget;

  private bool m_firstTarget;

  private bool m_isRallying;

  /// <summary>
  /// Captured in SetCurrentTarget. Together with the direction below, it is the reference for the
  /// drift check against moving targets.
  /// </summary>
  private Vector3 m_targetStartingLocation;

  private Vector3 m_targetStartingDirection;

  private float m_cachedSpeed;

  private bool m_cachedSpeedValid;

  /// <summary>
  /// Seconds the cached speed stays valid. UpdateSpeed counts it down and GetSpeed restores it to
  /// 2.
  /// </summary>
  private float m_cachedSpeedInvalidationCooldown;

  private TroopHelper troop;

  private EntityController m_buildingTarget;

  private bool m_targetIsCommandoRangedUnit;

  private float m_commandoAttackRadius;

  private float m_attackSpeed;

  public bool firstTarget {
    get {
      return this.m_firstTarget;
    }
    set {
      this.m_firstTarget = value;
    }
  }

  public CommandoTroopAI(TroopHelper troop, TroopAttackHelper attackHelper) {
    this.m_world = Main.GetInstance().GetWorld();
    this.m_cachedSpeedInvalidationCooldown = 2f;
    this.troop = troop;
    this.ec = troop.ec;
    this.attackHelper = attackHelper;
    this.m_waypointer = new WaypointHelper(this.ec);
    this.m_targetSelector = new SoldierTargetSelector(troop);
  }

  private IEnumerator _ShowBlessingBuffEffects() {
    foreach (TagEnum activeBlessing in Main.GetInstance().battleMgr.GetAttackerModel().GetActiveTroopAttackBlessingBuffs()) {
      // Damage and hitpoint blessings get no effect. Every other blessing shows one, then waits
      // 0.75 s so the effects play one after another.
      if (activeBlessing != TagEnum.boost_attack_damage && activeBlessing != TagEnum.boost_attack_hitpoints) {
        Util.ShowBuffEffect(this.ec, activeBlessing);
        yield return (object)new WaitForSeconds(0.75f);
      }
    }
  }

  /// <summary>
  /// Sets rallying so FixedUpdate_Default neither searches nor attacks until the waypointer reports
  /// arrival. Unlike SetCurrentTarget, it does not record the target's starting position or
  /// direction.
  /// </summary>
  public override void AttackType(TagEnum pref) {
    EntityController entityController = this.FindNearestAliveByTag(pref);
    if (!(entityController != null)) {
      return;
    }
    if (entityController.IsDead()) {
      this.Reset();
    }
    else {
      this.m_isRallying = true;
      this.m_waypointer.ClearWaypoints();
      this.m_currentTarget = entityController;
      this.m_targetIsCommandoRangedUnit = this.ec.IsCommandoRangedUnit(this.m_currentTarget);
      this.m_commandoAttackRadius = this.troop.GetCommandoAttackRadius(this.m_currentTarget);
      this.m_attackSpeed = this.troop.GetCommandoAttackSpeed(this.m_currentTarget);
      this.ApproachTarget(this.m_currentTarget, delegate {
      });
    }
  }

  public override void CancelPathing() {
  }

  /// <summary>
  /// Returns null when nothing tagged qualifies. Otherwise it returns the candidate closest by
  /// straight-line distance; on ties the earlier one in the list wins.
  /// </summary>
  private EntityController FindNearestAliveByTag(TagEnum targetType) {
    Vector3 position = this.ec.isobody.position;
    float nearestDistance = float.MaxValue;
    EntityController result = null;
    IList<EntityController> tagged = Main.GetInstance().tagQuery.Get(targetType);
    if (tagged.Count > 0) {
      // Iterates a local copy of the tagged list rather than the query result itself.
      List<EntityController> candidates = new List<EntityController>();
      using (IEnumerator<EntityController> enumerator = tagged.GetEnumerator()) {
        while (enumerator.MoveNext()) {
          EntityController entity = enumerator.Current;
          candidates.Add(entity);
        }
      }
      using (List<EntityController>.Enumerator enumerator2 = candidates.GetEnumerator()) {
        while (enumerator2.MoveNext()) {
          EntityController entityController = enumerator2.Current;
          bool allowed = AttackLimiter.ShouldAttack(this.ec, entityController);
          // A candidate must be alive, be allowed by AttackLimiter for this troop, and carry the
          // attackable tag.
          if (!entityController.IsDead() && allowed && entityController.GetTagComponent().HasTag(TagEnum.attackable)) {
            Vector3 rhs = entityController.isobody.position - position;
            float magnitude = rhs.magnitude;
            if (magnitude < nearestDistance) {
              result = entityController;
              nearestDistance = magnitude;
            }
          }
        }
      }
      return result;
    }
    return result;
  }

  public override void FixedUpdate() {
    if (this.m_isDead) {
      return;
    }
    // Only the first step that sees the entity dead sets the flag and calls OnDeath. Later steps
    // return at the check above.
    if (this.ec.IsDead()) {
      this.m_isDead = true;
      this.ec.OnDeath();
      return;
    }
    if (this.m_interruptTime > 0f) {
      this.m_interruptTime -= Time.fixedDeltaTime;
      return;
    }
    if (this.troop.IsBeingKnockedBack()) {
      return;
    }
    // Counting stops once the cooldown is negative. For example, 0.01 with a 0.02 step becomes
    // -0.01 and stays there until an attack sets it again.
    if (this.attackCooldown >= 0f) {
      this.attackCooldown -= Time.fixedDeltaTime;
    }
    this.UpdateSpeed();
    this.FixedUpdate_Default();
  }

  private void FixedUpdate_Default() {
    if (this.m_currentTarget == null) {
      // Searches only when there is no target, no rally is in progress, and no search is already
      // pending, so at most one search is outstanding.
      if (!this.m_isRallying && !this.m_targetSelector.IsSearching()) {
        this.m_targetSelector.Search(new Action<TargetSelectorSearchResult>(this.OnTargetSelectionComplete));
      }
    }
    else {
      if (this.m_currentTarget.IsDead()) {
        this.Reset();
        return;
      }
      if (this.m_currentTarget.Moves()) {
        Vector3 lhs = this.m_currentTarget.isobody.position - this.ec.isobody.position;
        lhs.Normalize();
        float directionDot = Vector3.Dot(lhs, this.m_targetStartingDirection);
        float drift = Vector3.Distance(this.m_currentTarget.isobody.position, this.m_targetStartingLocation);
        // Retargets when the target's bearing has turned more than about 41 degrees from the
        // original (the dot product is below 0.75) and the target has moved at least 3 units. For
        // example, a target that stepped 4 units sideways, giving a dot of 0.6, triggers a new
        // FindTargetAndPath.
        if (directionDot < 0.75f && drift >= 3f) {
          this.m_targetSelector.Reset();
          this.m_waypointer.ClearWaypoints();
          this.m_targetSelector.UseDefaultStrategy();
          this.m_targetSelector.FindTargetAndPath(this.m_currentTarget, new Action<TargetSelectorSearchResult>(this.OnTargetSelectionComplete));
        }
      }
    }
    // Conditions are checked in priority order: cooldown, then rallying, then arrived at the final
    // waypoint, then a moving target caught while still en route.
    bool shouldAttack = false;
    if (this.attackCooldown > 0f) {
      shouldAttack = false;
    }
    else if (this.m_isRallying) {
      shouldAttack = false;
    }
    else if (this.m_waypointer.IsFinalDestinationReached() && !this.m_isMoving && this.m_currentTarget != null && !this.m_currentTarget.IsDead()) {
      if (this.m_currentTarget.Moves()) {
        // A moving target at the destination gets 3 units of slack beyond the attack radius.
        if (Util.AttackerRangeCheck(this.m_currentTarget, this.ec, this.m_commandoAttackRadius + 3f)) {
          shouldAttack = true;
        }
        else {
          shouldAttack = false;
        }
      }
      else {
        shouldAttack = true;
      }
    }
    else if (this.m_currentTarget != null && this.m_currentTarget.Moves() && Vector3.Distance(this.m_currentTarget.isobody.position, this.ec.isobody.position) <= this.m_commandoAttackRadius + 1) {
      if (this.m_targetIsCommandoRangedUnit) {
        shouldAttack = true;
      }
      else if (Util.HasLineOfSight(this.ec.isobody.position, this.m_currentTarget.isobody.position)) {
        shouldAttack = true;
      }
    }
    if (shouldAttack) {
      this.m_isAttacking = true;
      this.attackHelper.attackTarget = this.m_currentTarget;
      if (this.m_targetIsCommandoRangedUnit) {
        this.attackHelper.Attack(delegate {
          this.m_isAttacking = false;
          // After a ranged attack finishes, the troop re-approaches a live moving target that is
          // now beyond 1.25 times the attack radius.
          if (this.m_currentTarget != null && !this.m_currentTarget.IsDead() && this.m_currentTarget.Moves() && !Util.AttackerRangeCheck(this.m_currentTarget, this.ec, this.m_commandoAttackRadius * 1.25f)) {
            this.ApproachTarget(this.m_currentTarget, delegate {
            });
          }
        });
      }
      else {
        this.attackHelper.CommandoBuilding();
      }
      // The cooldown is the per-target attack speed, scaled by the berserk multiplier and by (1 +
      // convert reduction). For example, 1.0 with a reduction of 0.2 gives 1.2.
      this.attackCooldown = this.m_attackSpeed;
      if (this.ec.IsBerserk()) {
        this.attackCooldown *= this.ec.BerserkAttackSpeedBonus();
      }
      if (this.ec.ConvertReduction() > 0f) {
        this.attackCooldown *= 1f + this.ec.ConvertReduction();
      }
    }
    // Movement waits until the cooldown is negative. Reaching the final waypoint ends a rally,
    // which unblocks searching and attacking.
    bool shouldMove = false;
    if (this.attackCooldown < 0f) {
      if (this.m_waypointer.IsFinalDestinationReached()) {
        this.m_isRallying = false;
        shouldMove = false;
      }
      else if (this.m_currentTarget != null) {
        shouldMove = true;
      }
      else {
        shouldMove = true;
      }
    }
    // Steps along the path only when not attacking this step. The walk animation starts once, on
    // the transition into moving.
    if (shouldMove && !shouldAttack) {
      if (!this.m_isMoving) {
        this.StartMoveAnimation();
        this.m_isMoving = true;
      }
      this.m_waypointer.Update(this.ec, this.GetSpeed());
    }
    else if (this.m_isMoving && !this.m_isAttacking) {
      this.StartIdleAnimation();
      this.m_isMoving = false;
    }
  }

  public override EntityController GetCurrentTarget() {
    return this.m_currentTarget;
  }

  /// <summary>
  /// The blocked flag is set independently of cost. The multipliers are: expansion ×3, gate ×1
  /// (which also clears the wall flag), wall ×50, other buildings ×10, partially blocked buildings
  /// ×3, and the troop's current target building ×1, which is not marked as a building.
  /// </summary>
  public override int GetFloodSearchGridCost(FloodNode node, bool isDiagonal) {
    int codes = this.m_world.GetCodes(node.worldX, node.worldY);
    int cost = GlobalVars.BASE_MOVE_COST;
    if (World.CheckCodeBit(codes, World.GridCode.Blocked)) {
      node.blocked = true;
    }
    if (World.CheckCodeBit(codes, World.GridCode.Expansion)) {
      node.expansion = true;
      cost *= 3;
    }
    else if (World.CheckCodeBit(codes, World.GridCode.Gate)) {
      cost *= 1;
      node.gate = true;
      node.wall = false;
    }
    else if (World.CheckCodeBit(codes, World.GridCode.Wall)) {
      cost *= 50;
      node.wall = true;
    }
    else if (World.CheckCodeBit(codes, World.GridCode.Building)) {
      node.building = true;
      // Takes the first building reported for the cell.
      EntityController entityController = this.m_world.GetBuildsOfType(node.worldX, node.worldY, TagEnum.building)[0];
      if (entityController == this.troop.GetCurrentTarget()) {
        cost *= 1;
        node.building = false;
      }
      else if (World.CheckCodeBit(codes, World.GridCode.PartialBlocked)) {
        cost *= 3;
        node.@partial = true;
      }
      else {
        cost *= 10;
      }
    }
    else {
      cost *= 1;
    }
    if (isDiagonal) {
      // Diagonal steps are scaled by 1.1423 and truncated. For example, a cost of 500 becomes 571.
      cost = (int)((float)cost * 1.1423f);
    }
    return cost;
  }

  /// <summary>
  /// Applies the soldier tech bonus as a percentage (20 gives ×1.2), then quick march, then
  /// suppression, then the first in-range active slow trap only. The result is floored at 0.1 and
  /// cached.
  /// </summary>
  private float GetSpeed() {
    if (this.m_cachedSpeedValid) {
      return this.m_cachedSpeed;
    }
    float speed = this.ec.isobody.speed;
    if (this.ec.GetTagComponent().HasTag(TagEnum.soldier)) {
      speed *= (100f + this.ec.pm.GetTotalStat(TagEnum.TECH_SOLDIER_SPEED_BONUS)) / 100f;
    }
    if (this.ec.IsQuickMarch()) {
      speed *= this.ec.GetQuickMarchBonus();
    }
    if (this.ec.IsSuppressed()) {
      speed *= this.ec.GetSuppressionSpeed();
    }
    if (this.ec.GetTagComponent().HasTag(TagEnum.player_troop)) {
      using (IEnumerator<EntityController> enumerator = Main.GetInstance().tagQuery.Get(TagEnum.trap_slow).GetEnumerator()) {
        while (enumerator.MoveNext()) {
          EntityController trap = enumerator.Current;
          if (Util.AttackerRangeCheck(this.ec, trap, trap.GetRange()) && trap.ShouldSlow()) {
            speed *= (100f - trap.GetSlow()) / 100f;
            break;
          }
        }
      }
    }
    if (speed < 0.1f) {
      speed = 0.1f;
    }
    this.m_cachedSpeed = speed;
    this.m_cachedSpeedValid = true;
    this.m_cachedSpeedInvalidationCooldown = 2f;
    return this.m_cachedSpeed;
  }

  public WaypointHelper GetWaypointer() {
    return this.m_waypointer;
  }

  public override bool IsAttacking(TagEnum tag) {
    return this.m_currentTarget != null && this.m_currentTarget.HasTag(tag);
  }

  /// <summary>
  /// Always reports alive while at the peaceful home, whatever the flag says.
  /// </summary>
  public override bool IsDead() {
    return !Main.GetInstance().IsAtPeacefulHome() && this.m_isDead;
  }

  public override bool IsRallying() {
    return this.m_isRallying;
  }

  public override void OnAddedToSimulation() {
    // A zero cooldown lets the first attack happen as soon as conditions allow.
    this.attackCooldown = 0f;
    this.m_attackSpeed = 0f;
    this.m_firstTarget = true;
    if (Main.GetInstance().IsInAttackState() || Main.GetInstance().IsInReplay()) {
      if (this.ec.pm == Main.GetInstance().battleMgr.GetAttackerModel()) {
        this.ShowBlessingBuffEffects();
      }
    }
  }

  public override void OnDeath() {
  }

  /// <summary>
  /// Re-approaches only if the troop was attacking and the knockback left it outside the plain
  /// attack radius. Clearing the moving flag makes the next step restart the walk animation.
  /// </summary>
  public override void OnKnockbackWakeup() {
    if (this.m_isAttacking && this.m_currentTarget != null && !this.m_currentTarget.IsDead() && !Util.AttackerRangeCheck(this.m_currentTarget, this.ec, this.m_commandoAttackRadius)) {
      this.ApproachTarget(this.m_currentTarget, delegate {
      });
    }
    this.m_isMoving = false;
  }

  /// <summary>
  /// Waypoints are loaded even when no target is returned, which is how a location-only PathTo
  /// moves the troop.
  /// </summary>
  private void OnTargetSelectionComplete(TargetSelectorSearchResult searchResult) {
    if (searchResult.target != null) {
      this.SetCurrentTarget(searchResult.target);
      ParticleEffectsMgr.instance.Play(TagEnum.troop_target, searchResult.target);
    }
    Util.PostProcessWaypoints(this.troop.ec, searchResult.target, ref searchResult.path);
    this.ec.AddGatesForPath(searchResult.gatesOnPath);
    this.m_waypointer.AddAllWaypointsForPath(searchResult.path);
  }

  public override void PathTo(Vector3 location, Action OnComplete = null) {
    this.ResetForPathing();
    this.m_targetSelector.FindPath(location, new Action<TargetSelectorSearchResult>(this.OnTargetSelectionComplete));
  }

  /// <summary>
  /// The rally flag is set before PathTo because ResetForPathing leaves it untouched.
  /// </summary>
  public override void Rally(Vector3 target) {
    this.m_isRallying = true;
    this.PathTo(target, null);
  }

  public override void Rally(EntityController target, Action OnComplete) {
    if (target.IsDead()) {
      this.Rally(target.isobody.position);
      // For a dead target, the completion callback runs immediately after pathing to where the
      // target stood.
      OnComplete();
    }
    else {
      this.m_isRallying = true;
      this.SetAttackTarget(target);
    }
  }

  public override void Reset() {
    // Releases the target's bookkeeping: the wall attacker count and the AttackLimiter record.
    if (this.m_currentTarget != null) {
      if (this.m_currentTarget.IsWall()) {
        m_currentTarget.wallAttackerCount--;
      }
      AttackLimiter.ReportEndAttack(ec);
    }
    this.m_targetSelector.Reset();
    this.m_isDead = false;
    this.m_isMoving = false;
    this.m_isAttacking = false;
    this.m_firstTarget = false;
    this.m_cachedSpeedValid = false;
    this.m_interruptTime = 0f;
    this.m_targetIsCommandoRangedUnit = false;
    this.m_commandoAttackRadius = 0f;
    this.m_attackSpeed = 0f;
    this.m_currentTarget = null;
    this.m_isRallying = false;
    this.m_waypointer.ClearWaypoints();
    this.ec.StopTargetedParticle();
  }

  /// <summary>
  /// Unlike Reset, this leaves the rally flag, the cached radius, the attack speed and the ranged
  /// flag in place, and does not report to AttackLimiter.
  /// </summary>
  private void ResetForPathing() {
    if (this.m_currentTarget != null && this.m_currentTarget.IsWall()) {
      this.m_currentTarget.wallAttackerCount--;
    }
    this.m_targetSelector.Reset();
    if (this.m_isMoving) {
      this.StartIdleAnimation();
    }
    this.m_isDead = false;
    this.m_isMoving = false;
    this.m_isAttacking = false;
    this.m_firstTarget = false;
    this.m_cachedSpeedValid = false;
    this.m_interruptTime = 0f;
    this.m_currentTarget = null;
    this.m_waypointer.ClearWaypoints();
  }

  public override void SetAttackTarget(EntityController target) {
    // Null or dead targets are ignored. Otherwise all state is cleared before the selector looks
    // for a path.
    if (target != null && !target.IsDead()) {
      this.Reset();
      this.m_targetSelector.FindPathToTarget(target, new Action<TargetSelectorSearchResult>(this.OnTargetSelectionComplete));
    }
  }

  public void SetCurrentTarget(EntityController target) {
    this.SetCurrentTarget(target, delegate {
    });
  }

  private void SetCurrentTarget(EntityController target, Action OnComplete) {
    if (target.IsDead()) {
      this.Reset();
    }
    else {
      this.m_currentTarget = target;
      this.m_targetIsCommandoRangedUnit = this.ec.IsCommandoRangedUnit(this.m_currentTarget);
      this.m_commandoAttackRadius = this.troop.GetCommandoAttackRadius(this.m_currentTarget);
      this.m_attackSpeed = this.troop.GetCommandoAttackSpeed(this.m_currentTarget);
      this.m_waypointer.ClearWaypoints();
      // The position and direction recorded here are what FixedUpdate_Default compares against to
      // detect drift.
      this.m_targetStartingLocation = target.isobody.position;
      this.m_targetStartingDirection = this.m_targetStartingLocation - this.ec.isobody.position;
      this.m_targetStartingDirection.Normalize();
    }
  }

  /// <summary>
  /// The one-second interrupt pauses normal logic, and the attack time is added to any remaining
  /// cooldown rather than replacing it.
  /// </summary>
  public override void ShootAtTarget(EntityController target) {
    this.m_interruptTime = 1f;
    this.attackHelper.attackTarget = target;
    this.attackHelper.Attack();
    this.attackCooldown += this.troop.GetCommandoAttackSpeed(target);
  }

  public override void ShowBlessingBuffEffects() {
    Main.GetInstance().StartCoroutine(this._ShowBlessingBuffEffects());
  }

  private void StartIdleAnimation() {
    this.ec.ChangeDisplayState(TagEnum.idle, TagEnum.n);
  }

  private void StartMoveAnimation() {
    this.ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
  }

  /// <summary>
  /// The countdown runs only while the cache is valid. When it reaches zero, the next GetSpeed call
  /// recomputes the speed.
  /// </summary>
  private void UpdateSpeed() {
    if (this.m_cachedSpeedValid && this.m_cachedSpeedInvalidationCooldown > 0f) {
      this.m_cachedSpeedInvalidationCooldown -= Time.fixedDeltaTime;
      if (this.m_cachedSpeedInvalidationCooldown <= 0f) {
        this.m_cachedSpeedValid = false;
      }
    }
  }
}
