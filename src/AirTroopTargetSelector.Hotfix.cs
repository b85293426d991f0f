/*
 * Picks the closest living attackable entity to a given position for an air troop. It reports that
 * entity through a callback, along with a one-point path to its position. Search stores the
 * callback and start position, PickTarget scans the attackable tag list, and SearchDone clears the
 * working flag and invokes the stored callback, all within the Search call. Each method first
 * checks its static XLua delegate; when one is set, it hands over its arguments and returns
 * instead of running the C# body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AirTroopTargetSelector {
	/// <summary>
	/// Set once in the constructor. ec is read from troop at that moment and is the entity whose
	/// current target PickTarget skips.
	/// </summary>
	public TroopHelper troop;
	public EntityController ec;
	/// <summary>
	/// Set by Search, called by SearchDone and nulled by Reset.
	/// </summary>
	private Action<EntityController, List<Vector3>> m_onComplete;
	private Vector3 m_startWorldPosition;
	private Vector3 m_fromPosition;
	private FloodSearcher m_searcher;
	private bool m_isWorking = false;
	
	/// <summary>
	/// Each delegate, when assigned, takes over the method it is named after. They all start null,
	/// so the C# bodies run.
	/// </summary>
	static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor = null;
	static XLua.__Gen_Hotfix_Delegate118 __Hitfix0_Cost_Default = null;
	static XLua.__Gen_Hotfix_Delegate118 __Hitfix0_GetFloodSearchGridCost = null;
	static XLua.__Gen_Hotfix_Delegate101 __Hitfix0_PickTarget = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset = null;
	static XLua.__Gen_Hotfix_Delegate161 __Hitfix0_Search = null;
	static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_SearchDone = null;
	
	public AirTroopTargetSelector(TroopHelper troop) {
		this.troop = troop;
		this.ec = troop.ec;
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this,troop);
			return;
		}
	}
	private int Cost_Default(FloodNode node,bool isDiagonal) {
		if (__Hitfix0_Cost_Default != null) {
			return __Hitfix0_Cost_Default(this,node,isDiagonal);
		}
		// The base step cost is 200. A diagonal step is scaled and truncated, so 200 * 1.1423 =
		// 228.46 becomes 228.
		int cost = 200;
		if (isDiagonal) {
			cost = (int)((float)cost * 1.1423f);
		}
		return cost;
	}
	public int GetFloodSearchGridCost(FloodNode node,bool isDiagonal) {
		if (__Hitfix0_GetFloodSearchGridCost != null) {
			return __Hitfix0_GetFloodSearchGridCost(this,node,isDiagonal);
		}
		return default(int);
	}
	private EntityController PickTarget() {
		if (__Hitfix0_PickTarget != null) {
			return __Hitfix0_PickTarget(this);
		}
		float nearestSqrDistance = float.MaxValue;
		EntityController nearest = null;
		List<EntityController> attackables = Main.GetInstance().tagQuery.Get(TagEnum.attackable);
		for (int i = 0; i < attackables.Count; i++) {
			if (!attackables[i].IsDead()) {
				// The entity ec is already targeting is excluded, so the result is a different
				// entity or null.
				if (attackables[i] != this.ec.GetCurrentTarget()) {
					float sqrDistance = Vector3.SqrMagnitude(attackables[i].isobody.position - this.m_fromPosition);
					// Strict less-than keeps the earlier of two equally distant entities. An empty
					// or fully excluded list leaves nearest null.
					if (sqrDistance < nearestSqrDistance) {
						nearestSqrDistance = sqrDistance;
						nearest = attackables[i];
					}
				}
			}
		}
		return nearest;
	}
	public void Reset() {
		if (__Hitfix0_Reset != null) {
			__Hitfix0_Reset(this);
			return;
		}
		this.m_isWorking = false;
		this.m_onComplete = null;
	}
	public void Search(Vector3 fromPosition,Action<EntityController, List<Vector3>> OnComplete) {
		if (__Hitfix0_Search != null) {
			__Hitfix0_Search(this,fromPosition,OnComplete);
			return;
		}
		this.m_isWorking = true;
		this.m_onComplete = OnComplete;
		// Must be stored before PickTarget runs, because PickTarget measures distances from it.
		this.m_fromPosition = fromPosition;
		EntityController target = this.PickTarget();
		if (target == null) {
			// With no target, the callback gets null and an empty list directly, without going
			// through SearchDone.
			OnComplete(null,new List<Vector3>());
			return;
		}
		// The path holds one point, the target's position at search time, and SearchDone runs
		// synchronously.
		List<Vector3> path = new List<Vector3>
		{
			target.isobody.position
		};
		this.SearchDone(target,path);
	}
	private void SearchDone(EntityController target,List<Vector3> path) {
		if (__Hitfix0_SearchDone != null) {
			__Hitfix0_SearchDone(this,target,path);
			return;
		}
		this.m_isWorking = false;
		if (this.m_onComplete != null) {
			this.m_onComplete(target,path);
		}
	}
}
