/*
 * Defines the overridable troop behaviour surface: targeting, pathing, rallying, attacking and
 * lifecycle callbacks. Every method is virtual, and its body only forwards to the matching static
 * XLua delegate when one is set. Otherwise void methods do nothing and the rest return null, 0 or
 * false. Concrete behaviour therefore comes from subclass overrides or from assigned delegates.
 */
using System;
using UnityEngine;
public class TroopAI {
	/// <summary>
	/// All delegates start null, so a plain TroopAI does nothing until a subclass overrides its
	/// methods or a delegate is assigned.
	/// </summary>
	static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor = null;
	static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_ApproachTarget = null;
	static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_AttackType = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CancelPathing = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate = null;
	static XLua.__Gen_Hotfix_Delegate101 __Hitfix0_GetCurrentTarget = null;
	static XLua.__Gen_Hotfix_Delegate118 __Hitfix0_GetFloodSearchGridCost = null;
	static XLua.__Gen_Hotfix_Delegate93 __Hitfix0_IsAttacking = null;
	static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsDead = null;
	static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsRallying = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnAddedToSimulation = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnDeath = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnKnockbackWakeup = null;
	static XLua.__Gen_Hotfix_Delegate161 __Hitfix0_PathTo = null;
	static XLua.__Gen_Hotfix_Delegate102 __Hitfix0_Rally = null;
	/// <summary>
	/// The two Rally overloads use separate delegates: __Hitfix0_Rally for the position form and
	/// __Hitfix1_Rally for the entity-and-callback form.
	/// </summary>
	static XLua.__Gen_Hotfix_Delegate163 __Hitfix1_Rally = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset = null;
	static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_SetAttackTarget = null;
	static XLua.__Gen_Hotfix_Delegate102 __Hitfix0_SetTargetLocation = null;
	static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_ShootAtTarget = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ShowBlessingBuffEffects = null;
	
	public TroopAI() {
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this);
			return;
		}
	}
	/// <summary>
	/// OnComplete is passed only to the delegate and the base body never calls it, so a caller
	/// waiting on it relies on an override or a delegate.
	/// </summary>
	public virtual void ApproachTarget(EntityController go,Action OnComplete) {
		if (__Hitfix0_ApproachTarget != null) {
			__Hitfix0_ApproachTarget(this,go,OnComplete);
			return;
		}
	}
	public virtual void AttackType(TagEnum pref) {
		if (__Hitfix0_AttackType != null) {
			__Hitfix0_AttackType(this,pref);
			return;
		}
	}
	public virtual void CancelPathing() {
		if (__Hitfix0_CancelPathing != null) {
			__Hitfix0_CancelPathing(this);
			return;
		}
	}
	public virtual void FixedUpdate() {
		if (__Hitfix0_FixedUpdate != null) {
			__Hitfix0_FixedUpdate(this);
			return;
		}
	}
	/// <summary>
	/// Returns null by default, meaning no target.
	/// </summary>
	public virtual EntityController GetCurrentTarget() {
		if (__Hitfix0_GetCurrentTarget != null) {
			return __Hitfix0_GetCurrentTarget(this);
		}
		return default(EntityController);
	}
	/// <summary>
	/// Same signature as AirTroopTargetSelector.GetFloodSearchGridCost; here the base cost is 0 for
	/// every node.
	/// </summary>
	public virtual int GetFloodSearchGridCost(FloodNode node,bool isDiagonal) {
		if (__Hitfix0_GetFloodSearchGridCost != null) {
			return __Hitfix0_GetFloodSearchGridCost(this,node,isDiagonal);
		}
		return default(int);
	}
	public virtual bool IsAttacking(TagEnum tag) {
		if (__Hitfix0_IsAttacking != null) {
			return __Hitfix0_IsAttacking(this,tag);
		}
		return default(bool);
	}
	/// <summary>
	/// Defaults to false, so a base TroopAI never reports itself dead.
	/// </summary>
	public virtual bool IsDead() {
		if (__Hitfix0_IsDead != null) {
			return __Hitfix0_IsDead(this);
		}
		return default(bool);
	}
	public virtual bool IsRallying() {
		if (__Hitfix0_IsRallying != null) {
			return __Hitfix0_IsRallying(this);
		}
		return default(bool);
	}
	/// <summary>
	/// Lifecycle hooks: without a delegate or override, being added to the simulation, dying and
	/// waking from knockback cause no reaction here.
	/// </summary>
	public virtual void OnAddedToSimulation() {
		if (__Hitfix0_OnAddedToSimulation != null) {
			__Hitfix0_OnAddedToSimulation(this);
			return;
		}
	}
	public virtual void OnDeath() {
		if (__Hitfix0_OnDeath != null) {
			__Hitfix0_OnDeath(this);
			return;
		}
	}
	public virtual void OnKnockbackWakeup() {
		if (__Hitfix0_OnKnockbackWakeup != null) {
			__Hitfix0_OnKnockbackWakeup(this);
			return;
		}
	}
	/// <summary>
	/// OnComplete defaults to null and, as in ApproachTarget, the base body never invokes it.
	/// </summary>
	public virtual void PathTo(Vector3 location,Action OnComplete = null) {
		if (__Hitfix0_PathTo != null) {
			__Hitfix0_PathTo(this,location,OnComplete);
			return;
		}
	}
	public virtual void Rally(Vector3 target) {
		if (__Hitfix0_Rally != null) {
			__Hitfix0_Rally(this,target);
			return;
		}
	}
	public virtual void Rally(EntityController target,Action OnComplete) {
		if (__Hitfix1_Rally != null) {
			__Hitfix1_Rally(this,target,OnComplete);
			return;
		}
	}
	public virtual void Reset() {
		if (__Hitfix0_Reset != null) {
			__Hitfix0_Reset(this);
			return;
		}
	}
	/// <summary>
	/// The base body stores nothing, so GetCurrentTarget still returns null afterwards.
	/// </summary>
	public virtual void SetAttackTarget(EntityController target) {
		if (__Hitfix0_SetAttackTarget != null) {
			__Hitfix0_SetAttackTarget(this,target);
			return;
		}
	}
	public virtual void SetTargetLocation(Vector3 target) {
		if (__Hitfix0_SetTargetLocation != null) {
			__Hitfix0_SetTargetLocation(this,target);
			return;
		}
	}
	public virtual void ShootAtTarget(EntityController target) {
		if (__Hitfix0_ShootAtTarget != null) {
			__Hitfix0_ShootAtTarget(this,target);
			return;
		}
	}
	public virtual void ShowBlessingBuffEffects() {
		if (__Hitfix0_ShowBlessingBuffEffects != null) {
			__Hitfix0_ShowBlessingBuffEffects(this);
			return;
		}
	}
}
