/*
 * Keeps a running estimate of the damage already committed against each target, so attackers can
 * pass over targets that are about to die. ReportStartAttack adds an attacker's estimated damage
 * to its target's total and records the pairing. ReportEndAttack and ReportTargetDeath take that
 * damage back out. ShouldAttack compares the total plus a new attacker's estimate with the
 * target's health scaled by GlobalVars.TROOP_OVERKILL_COEFFICIENT. All state lives in static
 * dictionaries shared by every instance until Reset clears both, and each method defers to its
 * static XLua delegate when one is set.
 */
using System.Collections.Generic;
using UnityEngine;
public class AttackLimiter {
	/// <summary>
	/// Summed damage estimates keyed by target. An entry is created on the first ReportStartAttack
	/// against a target and deleted by ReportTargetDeath.
	/// </summary>
	private static Dictionary<EntityController, float> m_totalDamageOnTarget = new Dictionary<EntityController, float>();
	/// <summary>
	/// Each attacker's current target, used to withdraw its estimate when it switches targets,
	/// stops or dies.
	/// </summary>
	private static Dictionary<EntityController, EntityController> m_attackerTargets = new Dictionary<EntityController, EntityController>();
	public static int counter = 0;
	static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor = null;
	static XLua.__Gen_Hotfix_Delegate398 __Hitfix0_GetDebugInfo = null;
	static XLua.__Gen_Hotfix_Delegate49 __Hitfix0_GetTestInt = null;
	static XLua.__Gen_Hotfix_Delegate46 __Hitfix0_GetTotalDamageOnTarget = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ReportEndAttack = null;
	static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_ReportStartAttack = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ReportTargetDeath = null;
	static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_Reset = null;
	static XLua.__Gen_Hotfix_Delegate26 __Hitfix0_ShouldAttack = null;
	
	public AttackLimiter() {
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this);
			return;
		}
	}
	/// <summary>
	/// Produces the fixed-update count followed by the sizes of the attacker map and the target
	/// map, as in "120 at: 3 tt: 2".
	/// </summary>
	public static string GetDebugInfo() {
		if (__Hitfix0_GetDebugInfo != null) {
			return __Hitfix0_GetDebugInfo();
		}
		string[] array = new string[5];
		array[0] = Main.GetInstance().GetFixedUpdateCount().ToString();
		array[1] = " at: ";
		array[2] = AttackLimiter.m_attackerTargets.Count.ToString();
		array[3] = " tt: ";
		array[4] = AttackLimiter.m_totalDamageOnTarget.Count.ToString();
		return string.Concat(array);
	}
	public static int GetTestInt() {
		if (__Hitfix0_GetTestInt != null) {
			return __Hitfix0_GetTestInt();
		}
		return AttackLimiter.m_totalDamageOnTarget.Count + AttackLimiter.m_attackerTargets.Count;
	}
	public static float GetTotalDamageOnTarget(EntityController target) {
		if (__Hitfix0_GetTotalDamageOnTarget != null) {
			return __Hitfix0_GetTotalDamageOnTarget(target);
		}
		float result = 0f;
		// An untracked target reads as 0.
		if (!AttackLimiter.m_totalDamageOnTarget.TryGetValue(target,out result)) {
			result = 0f;
		}
		return result;
	}
	/// <summary>
	/// Withdraws this attacker's estimate from its target's total. The estimate is recomputed now,
	/// so the total only returns to its earlier value if the estimate has not changed since the
	/// attack started. The attacker is no longer mapped to its target afterwards.
	/// </summary>
	public static void ReportEndAttack(EntityController attacker) {
		if (__Hitfix0_ReportEndAttack != null) {
			__Hitfix0_ReportEndAttack(attacker);
			return;
		}
		// A dead attacker returns here with its pairing left in place; ReportTargetDeath on that
		// attacker is the call that withdraws it.
		if (attacker.IsDead()) {
			return;
		}
		if (!AttackLimiter.m_attackerTargets.ContainsKey(attacker)) {
			return;
		}
		EntityController entityController = AttackLimiter.m_attackerTargets[attacker];
		AttackLimiter.m_attackerTargets.Remove(attacker);
		// The pairing is dropped before this check, so a dead target's total is left for
		// ReportTargetDeath to delete.
		if (entityController.IsDead()) {
			return;
		}
		if (!AttackLimiter.m_totalDamageOnTarget.ContainsKey(entityController)) {
			return;
		}
		AttackLimiter.m_totalDamageOnTarget[entityController] = AttackLimiter.m_totalDamageOnTarget[entityController] - attacker.GetApproximateDamageDoneToTarget_FAST(entityController);
	}
	public static void ReportStartAttack(EntityController attacker,EntityController target) {
		if (__Hitfix0_ReportStartAttack != null) {
			__Hitfix0_ReportStartAttack(attacker,target);
			return;
		}
		// Nothing is recorded when either side is already dead.
		if (attacker.IsDead() || target.IsDead()) {
			return;
		}
		// Switching targets first withdraws the attacker's estimate from the previous target.
		// Re-reporting the same target withdraws and re-adds it, so its share is refreshed rather
		// than counted twice.
		if (AttackLimiter.m_attackerTargets.ContainsKey(attacker)) {
			EntityController entityController = AttackLimiter.m_attackerTargets[attacker];
			if (!entityController.IsDead() && AttackLimiter.m_totalDamageOnTarget.ContainsKey(entityController)) {
				AttackLimiter.m_totalDamageOnTarget[entityController] = AttackLimiter.m_totalDamageOnTarget[entityController] - attacker.GetApproximateDamageDoneToTarget_FAST(entityController);
			}
		}
		if (!AttackLimiter.m_totalDamageOnTarget.ContainsKey(target)) {
			AttackLimiter.m_totalDamageOnTarget[target] = 0f;
		}
		AttackLimiter.m_totalDamageOnTarget[target] = AttackLimiter.m_totalDamageOnTarget[target] + attacker.GetApproximateDamageDoneToTarget_FAST(target);
		AttackLimiter.m_attackerTargets[attacker] = target;
	}
	public static void ReportTargetDeath(EntityController deadTarget) {
		if (__Hitfix0_ReportTargetDeath != null) {
			__Hitfix0_ReportTargetDeath(deadTarget);
			return;
		}
		// A dying entity may itself be an attacker, so its estimate is taken off whatever it was
		// attacking.
		if (AttackLimiter.m_attackerTargets.ContainsKey(deadTarget)) {
			EntityController entityController = AttackLimiter.m_attackerTargets[deadTarget];
			if (AttackLimiter.m_totalDamageOnTarget.ContainsKey(entityController)) {
				AttackLimiter.m_totalDamageOnTarget[entityController] = AttackLimiter.m_totalDamageOnTarget[entityController] - deadTarget.GetApproximateDamageDoneToTarget_FAST(entityController);
			}
			AttackLimiter.m_attackerTargets.Remove(deadTarget);
		}
		// Deleting the dead target's total leaves attackers still mapped to it. ReportEndAttack
		// and ReportStartAttack then skip the subtraction because that target is dead.
		if (AttackLimiter.m_totalDamageOnTarget.ContainsKey(deadTarget)) {
			AttackLimiter.m_totalDamageOnTarget.Remove(deadTarget);
		}
	}
	public static void Reset() {
		if (__Hitfix0_Reset != null) {
			__Hitfix0_Reset();
			return;
		}
		AttackLimiter.m_totalDamageOnTarget.Clear();
		AttackLimiter.m_attackerTargets.Clear();
	}
	public static bool ShouldAttack(EntityController attacker,EntityController target) {
		if (__Hitfix0_ShouldAttack != null) {
			return __Hitfix0_ShouldAttack(attacker,target);
		}
		bool result = true;
		// A target with no total is always worth attacking. Otherwise, with health 100 and a
		// coefficient of 1.2 the cap is 120: a committed 90 plus an estimate of 20 gives 110 < 120
		// (true), while an estimate of 40 gives 130 (false).
		float num = target.GetHealth() * GlobalVars.TROOP_OVERKILL_COEFFICIENT;
		if (AttackLimiter.m_totalDamageOnTarget.ContainsKey(target)) {
			result = (AttackLimiter.m_totalDamageOnTarget[target] + attacker.GetApproximateDamageDoneToTarget_FAST(target) < num);
		}
		return result;
	}
}
