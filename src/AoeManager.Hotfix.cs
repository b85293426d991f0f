/*
 * Tracks area-of-effect emitters and the entities currently within their reach. RegisterAoeSource
 * takes a pooled or new AoeSource record, stores it per emitting entity and marks valid world
 * cells in a square around the emitter through World.AddAoe. RegisterAoeReceiver and
 * UnregisterAoeReceiver add and remove entities that pass the target flags and range check,
 * keeping two sorted lists per source in step. GetClosestReceiver and GetReceiversInRange read
 * those lists, and UnregisterAoeSource clears the cells and returns the record to the pool. Each
 * method defers to its static XLua delegate or LuaFunction when one is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AoeManager {
	/// <summary>
	/// Holds one record per emitting entity. Looking up an unregistered entity throws
	/// KeyNotFoundException in GetClosestReceiver, GetReceiversInRange and UnregisterAoeReceiver.
	/// </summary>
	private Dictionary<EntityController, AoeManager.AoeSource> m_Sources;
	/// <summary>
	/// Released records waiting for reuse by GetNewSourceObject; ReleaseSource and Reset fill it.
	/// </summary>
	private Queue<AoeManager.AoeSource> m_availableSources;
	/// <summary>
	/// Returned by every GetReceiversInRange call, so each call overwrites what the previous caller
	/// received.
	/// </summary>
	private List<EntityController> m_sharedReturnEntityList;
	
	static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor = null;
	static XLua.LuaFunction __Hitfix0_AddToWorld = null;
	static XLua.__Gen_Hotfix_Delegate394 __Hitfix0_GetClosestReceiver = null;
	static XLua.LuaFunction __Hitfix0_GetNewSourceObject = null;
	static XLua.__Gen_Hotfix_Delegate395 __Hitfix0_GetPossibleTargetFlags = null;
	static XLua.__Gen_Hotfix_Delegate23 __Hitfix0_GetReceiversInRange = null;
	static XLua.__Gen_Hotfix_Delegate396 __Hitfix0_IsValidTarget = null;
	static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_RegisterAoeReceiver = null;
	static XLua.__Gen_Hotfix_Delegate397 __Hitfix0_RegisterAoeSource = null;
	static XLua.LuaFunction __Hitfix0_ReleaseSource = null;
	static XLua.LuaFunction __Hitfix0_RemoveFromWorld = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset = null;
	static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Tick = null;
	static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_UnregisterAoeReceiver = null;
	static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_UnregisterAoeSource = null;
	
	public AoeManager() {
		this.m_Sources = new Dictionary<EntityController, AoeManager.AoeSource>();
		this.m_availableSources = new Queue<AoeManager.AoeSource>();
		this.m_sharedReturnEntityList = new List<EntityController>();
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this);
			return;
		}
	}
	private void AddToWorld(AoeManager.AoeSource source) {
		if (__Hitfix0_AddToWorld != null) {
			// The LuaFunction form pushes this and each argument after InvokeSessionStart. Invoke
			// is given 0 here and 1 in GetNewSourceObject, which reads a result back.
			__Hitfix0_AddToWorld.InvokeSessionStart();
			__Hitfix0_AddToWorld.InParam<AoeManager>(this);
			__Hitfix0_AddToWorld.InParam<AoeManager.AoeSource>(source);
			__Hitfix0_AddToWorld.Invoke(0);
			__Hitfix0_AddToWorld.InvokeSessionEnd();
			return;
		}
		World world = Main.GetInstance().m_world;
		Vector3 position = source.obj.isobody.position;
		int cellX = world.GamePosToWorldPosX(position);
		int cellY = world.GamePosToWorldPosY(position);
		// The marked square spans halfWidth cells each way from the emitter's cell. For max_range
		// 3.7, halfWidth is (int)3.7 + 1 = 4, giving a 9 by 9 block.
		int halfWidth = (int)source.max_range + 1;
		for (int i = cellY - halfWidth; i <= cellY + halfWidth; i++) {
			for (int j = cellX - halfWidth; j <= cellX + halfWidth; j++) {
				// Cells off the world grid are skipped, so an emitter near an edge marks a clipped
				// block.
				if (world.IsValid(j, i)) {
					world.AddAoe(j, i, source.obj);
				}
			}
		}
	}
	/// <summary>
	/// Throws KeyNotFoundException if sourceObj was never registered as a source. Receivers are walked in
	/// key order, which is nearest first, so the first living hit is the closest. When
	/// ignoreStealth is true, stealthed receivers are skipped. Returns null when none qualify.
	/// </summary>
	public EntityController GetClosestReceiver(EntityController sourceObj,bool ignoreStealth = false) {
		if (__Hitfix0_GetClosestReceiver != null) {
			return __Hitfix0_GetClosestReceiver(this,sourceObj,ignoreStealth);
		}
		AoeManager.AoeSource aoeSource = this.m_Sources[sourceObj];
		for (int i = 0; i < aoeSource.receivers.Count; i++) {
			EntityController receiver = aoeSource.receivers.Values[i];
			if (!receiver.IsDead()) {
				if (!ignoreStealth || !receiver.IsStealth()) {
					return receiver;
				}
			}
		}
		return null;
	}
	private AoeManager.AoeSource GetNewSourceObject() {
		if (__Hitfix0_GetNewSourceObject != null) {
			__Hitfix0_GetNewSourceObject.InvokeSessionStart();
			__Hitfix0_GetNewSourceObject.InParam<AoeManager>(this);
			__Hitfix0_GetNewSourceObject.Invoke(1);
			return __Hitfix0_GetNewSourceObject.InvokeSessionEndWithResult<AoeManager.AoeSource>();
		}
		// A pooled record keeps its old receivers until they are cleared here. targets, obj and
		// both ranges are overwritten by RegisterAoeSource.
		if (this.m_availableSources.Count > 0) {
			AoeManager.AoeSource aoeSource = this.m_availableSources.Dequeue();
			aoeSource.receivers.Clear();
			aoeSource.receiverList.Clear();
			return aoeSource;
		}
		return new AoeManager.AoeSource();
	}
	public static AoeManager.PossibleTargets GetPossibleTargetFlags(TagEnum targetType) {
		if (__Hitfix0_GetPossibleTargetFlags != null) {
			return __Hitfix0_GetPossibleTargetFlags(targetType);
		}
		// Any tag other than the two checked below maps to PlayerGround (PlayerTroop | Ground).
		// air_unit gives PlayerAir and ground_and_air_units gives PlayerAll.
		AoeManager.PossibleTargets result = AoeManager.PossibleTargets.PlayerGround;
		if (targetType == TagEnum.air_unit) {
			result = AoeManager.PossibleTargets.PlayerAir;
		}
		if (targetType == TagEnum.ground_and_air_units) {
			result = AoeManager.PossibleTargets.PlayerAll;
		}
		return result;
	}
	public List<EntityController> GetReceiversInRange(EntityController source) {
		if (__Hitfix0_GetReceiversInRange != null) {
			return __Hitfix0_GetReceiversInRange(this,source);
		}
		AoeManager.AoeSource aoeSource = this.m_Sources[source];
		// Results come out in uniqueId order, because receiverList is keyed by uniqueId rather
		// than by distance.
		this.m_sharedReturnEntityList.Clear();
		foreach (AoeManager.ReceiverData receiverData in aoeSource.receiverList.Values) {
			this.m_sharedReturnEntityList.Add(receiverData.obj);
		}
		return this.m_sharedReturnEntityList;
	}
	private bool IsValidTarget(AoeManager.PossibleTargets targets,EntityController aoeReceiver) {
		if (__Hitfix0_IsValidTarget != null) {
			return __Hitfix0_IsValidTarget(this,targets,aoeReceiver);
		}
		// A receiver passes only when a side flag and a layer flag both match its tags. With
		// PlayerAir (1 | 8), a player_troop tagged air_unit passes, while a defender or a player
		// ground unit does not.
		bool result = false;
		if ((targets & AoeManager.PossibleTargets.PlayerTroop) == AoeManager.PossibleTargets.PlayerTroop && aoeReceiver.HasTag(TagEnum.player_troop)) {
			if ((targets & AoeManager.PossibleTargets.Ground) == AoeManager.PossibleTargets.Ground && aoeReceiver.HasTag(TagEnum.ground_unit)) {
				result = true;
			}
			if ((targets & AoeManager.PossibleTargets.Air) == AoeManager.PossibleTargets.Air && aoeReceiver.HasTag(TagEnum.air_unit)) {
				result = true;
			}
		}
		if ((targets & AoeManager.PossibleTargets.Defender) == AoeManager.PossibleTargets.Defender && aoeReceiver.HasTag(TagEnum.defender)) {
			if ((targets & AoeManager.PossibleTargets.Ground) == AoeManager.PossibleTargets.Ground && aoeReceiver.HasTag(TagEnum.ground_unit)) {
				result = true;
			}
			if ((targets & AoeManager.PossibleTargets.Air) == AoeManager.PossibleTargets.Air && aoeReceiver.HasTag(TagEnum.air_unit)) {
				result = true;
			}
		}
		return result;
	}
	public void RegisterAoeReceiver(EntityController sourceObj,EntityController aoeReceiver) {
		if (__Hitfix0_RegisterAoeReceiver != null) {
			__Hitfix0_RegisterAoeReceiver(this,sourceObj,aoeReceiver);
			return;
		}
		// An unregistered sourceObj, or a receiver whose key is already in a list, makes a lookup
		// or Add throw. The exception is logged rather than passed to the caller.
		try {
			AoeManager.AoeSource aoeSource = this.m_Sources[sourceObj];
			if (this.IsValidTarget(aoeSource.targets,aoeReceiver)) {
				float distance = Vector3.Distance(aoeReceiver.isobody.position,sourceObj.isobody.position);
				// The bound comes from the emitter's GetRange(), not from the stored max_range.
				if (distance <= aoeSource.obj.GetRange()) {
					// Distance in thousandths fills the high 16 bits and uniqueId the low bits, so
					// receivers sort nearest first. For example, distance 2.5 with uniqueId 7
					// gives (2500 << 16) + 7 = 163840007. The order holds only while distance
					// stays below 65.536 and uniqueId below 65536.
					uint sortKey = ((uint)(distance * 1000f) << 16) + (uint)aoeReceiver.uniqueId;
					AoeManager.ReceiverData receiverData = new AoeManager.ReceiverData();
					receiverData.obj = aoeReceiver;
					// The key is stored so UnregisterAoeReceiver can remove this entry without
					// recomputing a distance that may have changed.
					receiverData.last_used_dist = sortKey;
					this.m_Sources[sourceObj].receiverList.Add(aoeReceiver.uniqueId,receiverData);
					this.m_Sources[sourceObj].receivers.Add(sortKey,aoeReceiver);
				}
			}
		}
		catch(Exception e) {
			DBG.Log(e.ToString() + " AOE ERROR",DBG.LogSeverity.ERROR);
		}
	}
	public void RegisterAoeSource(EntityController sourceObj,AoeManager.PossibleTargets targetTags,float min_range,float max_range) {
		if (__Hitfix0_RegisterAoeSource != null) {
			__Hitfix0_RegisterAoeSource(this,sourceObj,targetTags,min_range,max_range);
			return;
		}
		// A second registration for the same entity is ignored, and the first targets and ranges
		// stay in effect.
		if (!this.m_Sources.ContainsKey(sourceObj)) {
			AoeManager.AoeSource newSourceObject = this.GetNewSourceObject();
			newSourceObject.targets = targetTags;
			newSourceObject.obj = sourceObj;
			newSourceObject.min_range = min_range;
			newSourceObject.max_range = max_range;
			this.m_Sources.Add(sourceObj,newSourceObject);
			// Cells are marked from the emitter's position at registration time.
			this.AddToWorld(newSourceObject);
			return;
		}
	}
	private void ReleaseSource(AoeManager.AoeSource source) {
		if (__Hitfix0_ReleaseSource != null) {
			__Hitfix0_ReleaseSource.InvokeSessionStart();
			__Hitfix0_ReleaseSource.InParam<AoeManager>(this);
			__Hitfix0_ReleaseSource.InParam<AoeManager.AoeSource>(source);
			__Hitfix0_ReleaseSource.Invoke(0);
			__Hitfix0_ReleaseSource.InvokeSessionEnd();
			return;
		}
		// The record keeps its obj and ranges until reused; GetNewSourceObject clears only its
		// receiver lists.
		this.m_availableSources.Enqueue(source);
		this.m_Sources.Remove(source.obj);
	}
	private void RemoveFromWorld(AoeManager.AoeSource source) {
		if (__Hitfix0_RemoveFromWorld != null) {
			__Hitfix0_RemoveFromWorld.InvokeSessionStart();
			__Hitfix0_RemoveFromWorld.InParam<AoeManager>(this);
			__Hitfix0_RemoveFromWorld.InParam<AoeManager.AoeSource>(source);
			__Hitfix0_RemoveFromWorld.Invoke(0);
			__Hitfix0_RemoveFromWorld.InvokeSessionEnd();
			return;
		}
		World world = Main.GetInstance().m_world;
		Vector3 position = source.obj.isobody.position;
		int cellX = world.GamePosToWorldPosX(position);
		int cellY = world.GamePosToWorldPosY(position);
		// The square is recomputed from the current position and max_range. It matches the cells
		// AddToWorld marked only if the emitter has stayed in the same cell and its max_range is
		// unchanged.
		int halfWidth = (int)source.max_range + 1;
		for (int i = cellY - halfWidth; i <= cellY + halfWidth; i++) {
			for (int j = cellX - halfWidth; j <= cellX + halfWidth; j++) {
				if (world.IsValid(j, i)) {
					world.RemoveAoe(j, i, source.obj);
				}
			}
		}
	}
	public void Reset() {
		if (__Hitfix0_Reset != null) {
			__Hitfix0_Reset(this);
			return;
		}
		// Every record goes back to the pool without RemoveFromWorld, so cells marked in the world
		// are not cleared here.
		foreach (KeyValuePair<EntityController, AoeManager.AoeSource> entry in this.m_Sources) {
			this.m_availableSources.Enqueue(entry.Value);
		}
		this.m_Sources.Clear();
	}
	/// <summary>
	/// Without a delegate this does nothing.
	/// </summary>
	public void Tick() {
		if (__Hitfix0_Tick != null) {
			__Hitfix0_Tick(this);
			return;
		}
	}
	public void UnregisterAoeReceiver(EntityController sourceObj,EntityController aoeReceiver) {
		if (__Hitfix0_UnregisterAoeReceiver != null) {
			__Hitfix0_UnregisterAoeReceiver(this,sourceObj,aoeReceiver);
			return;
		}
		AoeManager.AoeSource aoeSource = this.m_Sources[sourceObj];
		// A receiver that was never registered, or that RegisterAoeReceiver rejected, is ignored.
		if (aoeSource.receiverList.ContainsKey(aoeReceiver.uniqueId)) {
			AoeManager.ReceiverData receiverData = aoeSource.receiverList[aoeReceiver.uniqueId];
			// The stored key is used because a key recomputed from the current distance would not
			// match the entry if either entity had moved.
			aoeSource.receivers.Remove(receiverData.last_used_dist);
			aoeSource.receiverList.Remove(aoeReceiver.uniqueId);
		}
	}
	public void UnregisterAoeSource(EntityController sourceObj) {
		if (__Hitfix0_UnregisterAoeSource != null) {
			__Hitfix0_UnregisterAoeSource(this,sourceObj);
			return;
		}
		// An untracked source is logged and ignored instead of throwing.
		if (!this.m_Sources.ContainsKey(sourceObj)) {
			DBG.Log("Attempting to remove an AOE source that is not tracked: " + sourceObj.name,DBG.LogSeverity.ERROR,DBG.Category.System);
			return;
		}
		AoeManager.AoeSource aoeSource = this.m_Sources[sourceObj];
		// Cells are cleared while the record still holds obj and max_range; only then does the
		// record go to the pool.
		this.RemoveFromWorld(aoeSource);
		this.ReleaseSource(aoeSource);
		this.m_Sources.Remove(sourceObj);
	}
	/// <summary>
	/// Per-emitter record holding the target flags, the ranges, the emitting entity and two views
	/// of the same receivers.
	/// </summary>
	private class AoeSource {
		public float max_range;
		public float min_range;
		public EntityController obj;
		public AoeManager.PossibleTargets targets;
		/// <summary>
		/// receiverList is keyed by uniqueId for lookup and removal, and receivers by the distance
		/// sort key for nearest-first walks. Both reject duplicate keys.
		/// </summary>
		public SortedList<int, AoeManager.ReceiverData> receiverList = new SortedList<int, AoeManager.ReceiverData>();
		public SortedList<uint, EntityController> receivers = new SortedList<uint, EntityController>();
	}
	private class ReceiverData {
		/// <summary>
		/// Holds the sort key built by RegisterAoeReceiver, not a raw distance.
		/// </summary>
		public uint last_used_dist;
		public EntityController obj;
	}
	/// <summary>
	/// Bits 1 and 2 pick the side and bits 4 and 8 pick the layer. The remaining values are unions,
	/// such as DefenderAll = 2 | 4 | 8 = 14 and Everything = 15.
	/// </summary>
	[Flags]
	public enum PossibleTargets {
		PlayerTroop = 1,
		Defender = 2,
		Ground = 4,
		PlayerGround = 5,
		DefenderGround = 6,
		Air = 8,
		PlayerAir = 9,
		DefenderAir = 10,
		PlayerAll = 13,
		DefenderAll = 14,
		Everything = 15
	}
}
