/*
 * Flies a fighter or bomber troop through one sortie. Each fixed step moves the plane along its
 * waypoints, then takes one branch: begin or finish the return to the tray, search for a target,
 * drop a dead target, or re-aim at a target that has moved. The waypoint helper's approach and
 * depart callbacks fire the plane attacks and count them. When the count reaches the troop's
 * strafing runs (fighter) or BOMBER_ATTACKS (bomber), the plane flies to an exit point derived
 * from where it spawned, fades out and leaves the simulation. OnAddedToSimulation resets this
 * state for each sortie.
 */
using UnityEngine;
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;

public class AirTroopAI : TroopAI
{
    /// <summary>
    /// Number of attacks a bomber makes before ShouldReturnToTray turns true.
    /// </summary>
    public const int BOMBER_ATTACKS = 5;

	/// <summary>
	/// Marker for "no rally location"; m_rallyTargetLoc is compared against it rather than against
	/// null.
	/// </summary>
	private Vector3 no_target_loc = new Vector3(99, 99, 99);
	private bool m_isDead;
	private TroopAttackHelper attackHelper;
	private AirTroopTargetSelector m_targetSelector;
	private WaypointHelper m_waypointer;
	private Vector3 m_exitLocation;
	private EntityController ec;
	private EntityController m_currentTarget;
	private Vector3 m_rallyTargetLoc;
	private bool m_isRallying;
	/// <summary>
	/// Counts down each fixed step while it is at least zero, so it can end slightly below zero;
	/// attacks only fire once it is at or below zero.
	/// </summary>
	private float attackCooldown;
	/// <summary>
	/// Target position and unit direction captured in SetCurrentTarget; IfTargetMoves_FixedUpdate
	/// measures drift against them.
	/// </summary>
	private Vector3 m_targetStartingLocation;
	private Vector3 m_targetStartingDirection;
	private Vector3 m_targetLocation;
	private TroopHelper troop;
	private bool m_returningToTray;
	private bool m_finishingReturnToTray;
	private int m_attackCount;
	private TroopLevelConfig m_config;
	/// <summary>
	/// Spawn position captured in OnAddedToSimulation before the height offset is applied;
	/// StartReturnToTray derives the exit point from it.
	/// </summary>
	private Vector3 m_initialStartingLocation;
	/// <summary>
	/// Latches once the first bomb is dropped, so later bombs no longer need the bombing-distance
	/// check.
	/// </summary>
	private bool m_startBombing;

	public EntityController CurrentTarget
	{
		get
		{
			return this.m_currentTarget;
		}
		set
		{
			this.m_currentTarget = value;
		}
	}


	/// <summary>
	/// Hooks the waypoint helper's approach, depart and start callbacks to this AI and loads the
	/// level config for the plane's turning speed, flight speed and height range.
	/// </summary>
	public AirTroopAI(TroopHelper troop, TroopAttackHelper attackHelper)
	{
		this.troop = troop;
		ec = troop.ec;
		this.attackHelper = attackHelper;
		this.m_targetSelector = new AirTroopTargetSelector(troop);
		this.m_waypointer = new WaypointHelper(ec);
		this.m_waypointer.usesPlaneAI = true;
		this.m_waypointer.OnTargetDepart = new Action(this.OnTargetDepart);
		this.m_waypointer.OnTargetApproach = new Action(this.OnTargetApproach);
		this.m_waypointer.StartTargetApproach = new Action(this.StartWaypointTargetApproach);
		TroopLevelConfig planeInfo = TroopConfig.GetLevelConfig(ec.entityId, troop.level);
		this.m_waypointer.InitPlaneParams(planeInfo.turningSpeed, planeInfo.flightSpeed, planeInfo.minHeight, planeInfo.maxHeight);
		this.m_config = planeInfo;
	}

	/// <summary>
	/// Shows one buff effect every 0.75 seconds for each active attack blessing, skipping the
	/// damage and hitpoint boosts.
	/// </summary>
	private IEnumerator _ShowBlessingBuffEffects()
	{
		foreach (TagEnum activeBlessing in Main.GetInstance().battleMgr.GetAttackerModel().GetActiveTroopAttackBlessingBuffs())
		{
			if (activeBlessing != TagEnum.boost_attack_damage && activeBlessing != TagEnum.boost_attack_hitpoints)
			{
				Util.ShowBuffEffect(this.ec, activeBlessing);
				yield return new WaitForSeconds(0.75f);
			}
		}
	}

	public override void AttackType(TagEnum pref)
	{
	}

	public override void CancelPathing()
	{
	}

	private void FinishReturnToTray()
	{
		// Set first so FixedUpdate neither treats the fading plane as dead nor calls this again
		// while the one-second wait runs.
		this.m_finishingReturnToTray = true;
		this.ec.display.FadeOut(delegate
		{
		});
		Util.WaitSecondsDeterministic(1f, delegate
		{
			// The tray is only notified if the battle manager still lists the entity as a troop;
			// removal from the simulation happens either way.
			if (Main.GetInstance().battleMgr.eneityContainInTroop(this.ec))
			{
				Main.GetInstance().battleMgr.OnUnitReturnsToTray(this.ec);
			}
			Main.GetInstance().RemoveFromSimulation(this.ec);
		});
	}

	public override void FixedUpdate()
	{
		// Once m_isDead is set, this AI does nothing more in FixedUpdate.
		if (!this.m_isDead)
		{
			if (this.ec.IsDead() && !this.m_finishingReturnToTray)
			{
				this.m_isDead = true;
				this.ec.OnDeath();
			}
			else
			{
				// With attackSpeed 1.0 and a fixedDeltaTime of 0.02, an attack is ready again
				// after 50 fixed steps.
				if (this.attackCooldown >= 0f)
				{
					this.attackCooldown -= Time.fixedDeltaTime;
				}
				this.FixedUpdate_Default();
			}
		}
	}

	public override void SetAttackTarget(EntityController target)
	{
		if (target != null && !target.IsDead())
		{
			this.SetCurrentTarget(target);
			this.CurrentTarget.PlayParticle(TagEnum.air_target);
		}
	}

	private void FixedUpdate_Default()
	{
		// The waypointer runs first, so any approach or depart attack this step is already counted
		// when ShouldReturnToTray is checked.
		this.m_waypointer.Update(this.ec, this.GetSpeed());
		if (this.ShouldReturnToTray() && !this.m_returningToTray)
		{
			if (this.ec.entityId == TagEnum.fighter)
			{
				// The flag is set at once so the 0.75 s delayed return is scheduled only one time.
				this.m_returningToTray = true;
				Util.WaitSecondsDeterministic(0.75f, new Action(this.StartReturnToTray));
			}
			else
			{
				this.StartReturnToTray();
			}
		}
		else if (this.m_returningToTray)
		{
			// Height is dropped before the distance check, so the plane counts as arrived within
			// 0.8 units of the exit whatever its altitude.
			Vector3 point = new Vector3(this.ec.isobody.position.x, this.ec.isobody.position.y, 0f);
			if (Vector3.Distance(this.m_exitLocation, point) <= 0.8f && !this.m_finishingReturnToTray)
			{
				this.FinishReturnToTray();
			}
		}
		else if (this.CurrentTarget == null)
		{
			this.IfNullTarget_FixedUpdate();
		}
		else if (this.CurrentTarget.IsDead() && !this.m_returningToTray)
		{
			this.IfTargetDead_FixedUpdate();
		}
		else if (this.CurrentTarget.Moves())
		{
			this.IfTargetMoves_FixedUpdate();
		}
	}

	public override EntityController GetCurrentTarget()
	{
		return this.CurrentTarget;
	}

	private float GetSpeed()
	{
		return this.ec.isobody.speed;
	}

	private void IfNullTarget_FixedUpdate()
	{
		if (!this.m_isRallying)
		{
			// Searches from the location given to SetTargetLocation. If no target is found, the
			// plane heads home.
			this.m_targetSelector.Search(this.m_targetLocation, delegate(EntityController target, List<Vector3> path)
			{
				if (target != null)
				{
					this.SetCurrentTarget(target);
					this.CurrentTarget.PlayParticle(TagEnum.air_target);
				}
				else
				{
					this.StartReturnToTray();
				}
			});
		}
		else if (this.m_rallyTargetLoc != this.no_target_loc && Util.RangeCheck(this.troop.attackRadius, this.m_rallyTargetLoc, this.ec))
		{
			this.Reset();
			this.attackCooldown = 0f;
		}
	}

	private void IfTargetDead_FixedUpdate()
	{
		// A bomber keeps its dead target and goes on along the same path, so its bomb count still
		// advances. Other planes reset and search again on the next step.
		if (this.ec.entityId != TagEnum.bomber)
		{
			this.Reset();
		}
	}

	/// <summary>
	/// Re-aims only when the target has both turned away and moved. A fighter needs a dot below
	/// 0.75 (more than about 41 degrees off) and at least 3 units of drift. A bomber needs below
	/// 0.9 (about 26 degrees) and 1 unit. Reset clears the target, and SetCurrentTarget then
	/// restores it with a fresh start location, direction and waypoint.
	/// </summary>
	private void IfTargetMoves_FixedUpdate()
	{
		Vector3 v = this.CurrentTarget.isobody.position - this.ec.isobody.position;
		v.Normalize();
		float directionDot = Vector3.Dot(v, this.m_targetStartingDirection);
		float drift = Vector3.Distance(this.CurrentTarget.isobody.position, this.m_targetStartingLocation);
		bool shouldRetarget = false;
		if (this.ec.entityId == TagEnum.fighter)
		{
			if (directionDot < 0.75f && drift >= 3f)
			{
				shouldRetarget = true;
			}
		}
		else if (this.ec.entityId == TagEnum.bomber && directionDot < 0.9f && drift >= 1f)
		{
			shouldRetarget = true;
		}
		if (!shouldRetarget)
		{
			return;
		}
		EntityController target = this.CurrentTarget;
		this.Reset();
		this.SetCurrentTarget(target, delegate
		{
		});
	}

	public override bool IsAttacking(TagEnum tag)
	{
		return this.CurrentTarget != null && this.CurrentTarget.HasTag(tag);
	}

	public override bool IsDead()
	{
		// Always reports alive at the peaceful home, even if the flag is set.
		return !Main.GetInstance().IsAtPeacefulHome() && this.m_isDead;
	}

	public override bool IsRallying()
	{
		return this.m_isRallying;
	}

	public override void OnAddedToSimulation()
	{
		this.m_isDead = false;
		this.m_rallyTargetLoc = this.no_target_loc;
		this.m_targetSelector.Reset();
		this.m_startBombing = false;
		this.m_initialStartingLocation = this.ec.isobody.position;
		this.m_attackCount = 0;
		this.m_returningToTray = false;
		this.m_finishingReturnToTray = false;
		this.attackCooldown = 0f;
		this.m_waypointer.Reset();
		this.m_waypointer.ResetPlaneState();
		this.m_isRallying = false;
		this.CurrentTarget = null;

		// Blessing effects appear only for the attacker's own planes, in a live attack or a
		// replay.
		if ( (Main.GetInstance().IsInAttackState() || Main.GetInstance().IsInReplay()) &&
			this.ec.pm == Main.GetInstance().battleMgr.GetAttackerModel()
			) {
			this.ShowBlessingBuffEffects();
		}
		if ((!Main.GetInstance().IsAtPeacefulHome()) && (!Main.GetInstance().IsVisiting()))
		{
			// Outside home and visiting, the plane is lowered by the config's minHeight along z
			// and faced toward the world origin.
			this.ec.ForcePosition(this.ec.isobody.position - new Vector3(0f, 0f, this.m_config.minHeight));
			this.ec.ForceDirection(-this.ec.isobody.position);
			this.ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
		}

		this.ec.display.DoFighterFlippedSpriteWorkAround();
	}

	public override void OnDeath()
	{
	}

	public override void OnKnockbackWakeup()
	{
	}

	private void OnTargetApproach()
	{
		this.OnTargetApproachDepart();
	}

	/// <summary>
	/// Planes with strafing runs attack when the cooldown is over and the target is in range.
	/// Otherwise bombing runs need the cooldown over and the sortie not yet finished. The first
	/// bomb also needs the target within bombingDistance of the plane's position passed through
	/// Util.V2D.
	/// </summary>
	private void OnTargetApproachDepart()
	{
		if (this.CurrentTarget != null)
		{
			if (this.troop.strafingRuns > 0)
			{
				if (this.attackCooldown <= 0f && Util.AttackerRangeCheck(this.CurrentTarget, this.ec, this.troop.attackRadius, true))
				{
					this.attackCooldown = this.troop.attackSpeed;
					this.attackHelper.attackTarget = this.CurrentTarget;
					this.m_attackCount++;
					this.attackHelper.PlaneAttack(delegate(EntityController attackTarget)
					{
					});
				}
			}
			else if (this.troop.bombingRuns > 0 && this.CurrentTarget != null && this.attackCooldown <= 0f && !this.ShouldReturnToTray())
			{
				float groundDistance = Vector3.Distance(this.CurrentTarget.isobody.position, Util.V2D(this.ec.isobody.position));
				if (groundDistance <= this.troop.bombingDistance || this.m_startBombing)
				{
					if (!this.m_startBombing)
					{
						this.m_startBombing = true;
					}
					this.m_attackCount++;
					this.attackCooldown = this.troop.attackSpeed;
					this.attackHelper.attackTarget = this.CurrentTarget;
					this.attackHelper.PlaneAttack(delegate(EntityController attackTarget)
					{
					});
				}
			}
		}
	}

	private void OnTargetDepart()
	{
		// Only bombers also attack on departure, which gives them an attack chance at both ends of
		// each pass.
		if (this.ec.entityId == TagEnum.bomber)
		{
			this.OnTargetApproachDepart();
		}
	}

	public override void PathTo(Vector3 location, Action OnComplete = null)
	{
		// Replaces the current waypoints with a straight leg from the plane's position to the
		// location.
		this.m_waypointer.ClearWaypoints();
		this.m_waypointer.AddAllWaypointsForPath(new List<Vector3>
		{
			this.ec.isobody.position,
			location
		});
	}

	public override void Rally(Vector3 target)
	{
	}

	public override void Rally(EntityController target, Action OnComplete)
	{
	}

	/// <summary>
	/// Attack count, cooldown and return flags are not touched, so progress through the sortie
	/// survives a retarget.
	/// </summary>
	public override void Reset()
	{
		this.m_isDead = false;
		this.CurrentTarget = null;
		this.m_rallyTargetLoc = this.no_target_loc;
		this.m_isRallying = false;
		this.m_waypointer.Reset();
		this.m_targetSelector.Reset();
	}

	private void SetCurrentTarget(EntityController target)
	{
		this.SetCurrentTarget(target, delegate
		{
		});
	}

	private void SetCurrentTarget(EntityController target, Action OnComplete)
	{
		// A target that is already dead clears targeting instead of being set.
		if (target.IsDead())
		{
			this.Reset();
		}
		else
		{
			this.CurrentTarget = target;
			this.m_waypointer.ClearWaypoints();
			this.m_targetStartingLocation = target.isobody.position;
			this.m_targetStartingDirection = this.m_targetStartingLocation - this.ec.isobody.position;
			this.m_targetStartingDirection.Normalize();
			this.m_waypointer.AddAllWaypointsForPath(new List<Vector3>
			{
				target.isobody.position
			});
		}
	}

	public override void SetTargetLocation(Vector3 targetLocation)
	{
		this.m_targetLocation = targetLocation;
	}

	public override void ShootAtTarget(EntityController target)
	{
		this.attackHelper.attackTarget = target;
		this.attackHelper.Attack();
		// Adds to the cooldown rather than setting it, so any time still remaining carries over.
		this.attackCooldown += this.troop.attackSpeed;
	}

	/// <summary>
	/// Fighters and bombers are found here by tag, elsewhere by entityId. An entity with neither
	/// tag returns at once. A fighter with 3 strafing runs returns after its third attack.
	/// </summary>
	private bool ShouldReturnToTray()
	{
		if (this.ec.HasTag(TagEnum.fighter))
		{
			return this.m_attackCount >= this.troop.strafingRuns;
		}
		if (this.ec.HasTag(TagEnum.bomber))
		{
			return this.m_attackCount >= BOMBER_ATTACKS;
		}
		return true;
	}

	public override void ShowBlessingBuffEffects()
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

	private void StartReturnToTray()
	{
		this.m_rallyTargetLoc = this.no_target_loc;
		this.m_isRallying = false;
		this.m_waypointer.ClearWaypoints();
		// The exit is computed from the spawn location, not the current position, and becomes the
		// only waypoint.
		this.m_exitLocation = Util.GetPlaneDestination(this.m_initialStartingLocation, true);
		this.m_waypointer.AddAllWaypointsForPath(new List<Vector3>
		{
			this.m_exitLocation
		});
		this.m_returningToTray = true;
	}

	private void StartWaypointTargetApproach()
	{
	}
}
