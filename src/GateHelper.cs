/*
 * Controls a gate set into a wall line: it picks one of two orientations from the walls beside it,
 * shows the matching object group, and tracks how many open requests are active. Redraws are
 * deferred, because UpdateDisplay only sets a flag that FixedUpdate consumes, while
 * ForcedUpdateDisplay redraws at once. Moving or killing the gate refreshes the walls around the
 * affected tiles so they redraw against it. OnMoveStart, or StartPurchaseMode, must run before
 * OnMoveComplete so that the start tile is recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class GateHelper : IHelper {
	EntityController ec;

	/// <summary>
	/// Set by UpdateDisplay and cleared by FixedUpdate, so several requests within one physics step
	/// produce a single redraw.
	/// </summary>
	bool m_dirty;
	Vector3 m_moveStartLocation;
	/// <summary>
	/// Number of active open requests; the gate counts as open while this is above zero.
	/// </summary>
	int m_openCount;
	World m_world;
	/// <summary>
	/// Reused buffer that holds a copy of a wall query, so the results can be walked after
	/// ReleaseLastList.
	/// </summary>
	List<EntityController> m_tempList;
	WallType m_wallType;

	public GateHelper (EntityController ec)
	{
		this.ec = ec;
		m_world = Main.GetInstance ().GetWorld ();
		m_tempList = new List<EntityController> ();
	}

	void _UpdateDisplay(){
		_UpdateDisplayWall ();
	}

	/// <summary>
	/// A wall at offset (1,0) or (-1,0) selects NE and group1. Any other case, including no
	/// adjacent wall, selects NW and group2. The gate sprites are then matched to the open state.
	/// </summary>
	void _UpdateDisplayWall(){
		if (!ec.IsDead ()) {
			EntityController northWall = GetAdjacentWall (1, 0);
			EntityController southWall = GetAdjacentWall (0, 1);
			EntityController westWall = GetAdjacentWall (-1, 0);
			EntityController eastWall = GetAdjacentWall (0, -1);

			if (northWall != null || westWall != null) {
				m_wallType = WallType.NE;
				ec.HideGroupObjects ("group2");
				ec.ShowGroupObjects ("group1");
				UpdateGateDisplays ();
			}
			else if (southWall != null || eastWall != null) {
				m_wallType = WallType.NW;
				ec.HideGroupObjects ("group1");
				ec.ShowGroupObjects ("group2");
				UpdateGateDisplays ();
			}
			else {
				m_wallType = WallType.NW;
				ec.HideGroupObjects ("group1");
				ec.ShowGroupObjects ("group2");
				UpdateGateDisplays ();
			}

			ec.UpdateGroupPositions ();
		}
	}

	public void CancelPurchase(){
		ec.HideGroupObjects ("group2");
	}

	public void FixedUpdate(){
		if (m_dirty) {
			m_dirty = false;
			_UpdateDisplay ();
		}
	}

	public void ForcedUpdateDisplay(){
		_UpdateDisplay ();
	}

	/// <summary>
	/// Offsets are in tiles, scaled by the body's box size: with a box.x of 2, (1,0) probes two
	/// units along x. Returns the first wall found, or null when none is there or that wall is
	/// dead.
	/// </summary>
	EntityController GetAdjacentWall(int posX, int posY){
		EntityController wall = null;

		Vector3 pos = ec.isobody.position;
		pos.x += posX * ec.isobody.box.x;
		pos.y += posY * ec.isobody.box.y;

		List<EntityController> walls = Util.GetBuildsByTagByLocation (TagEnum.wall, pos, 0f);
		if (walls.Count > 0) {
			wall = walls [0];
		}
		m_world.ReleaseLastList ();
		if (wall != null && Util.IsDead (wall)) {
			wall = null;
		}
		return wall;
	}

	public WallType GetWallType(){
		return m_wallType;
	}

	public bool IsGate(){
		return true;
	}

	public bool IsGateOpen(){
		return m_openCount > 0;
	}

	bool IsWallAt(int posX, int posY){
		return IsWallAt (posX, posY, ec.isobody.GetBaseCenter ());
	}

	bool IsWallAt(int posX, int posY, Vector3 origin){
		Vector3 pos = origin;
		pos.x += posX * ec.isobody.box.x;
		pos.y += posY * ec.isobody.box.y;

		List<EntityController> walls = Util.GetBuildsByTagByLocation (TagEnum.wall, pos, 0f);
		m_world.ReleaseLastList ();
		return (walls.Count > 0);
	}

	public void LevelUp(){
		UpdateGateDisplays ();
	}

	public void OnAddedToSimulation(){
		m_wallType = WallType.NW;
		UpdateGateDisplays ();
		ec.display.display.SetActive (true);
	}

	public void OnKilled(){
		UpdateAllAdjacentTiles ();
		UpdateDisplay ();
		Main.GetInstance ().RemoveFromSimulation (ec);
	}

	/// <summary>
	/// Refreshes the walls around both the start and end tiles, so the neighbours of the vacated
	/// spot also redraw.
	/// </summary>
	public void OnMoveComplete(bool saveEntity){
		UpdateAllAdjacentTiles (m_moveStartLocation);
		UpdateAllAdjacentTiles (ec.isobody.position);
		UpdateDisplay ();
		if (saveEntity) {
			Main.GetInstance().UpdateEntity(ec); 
		}
	}

	public void OnMoveStart(){
		m_moveStartLocation = ec.isobody.position;
	}

	public void OnNewWorldWakeup(){
		m_openCount = 0;
		UpdateGateDisplays ();
	}

	/// <summary>
	/// Reference counted: two opens leave the count at 2 with a single display and grid change. The
	/// gate closes only when the same number of closes brings the count back to 0. A close at 0
	/// leaves it at 0 and reapplies the closed state.
	/// </summary>
	public void OpenGate(bool onOff){
		Vector3 pos = ec.isobody.position;
		if (onOff) {
			m_openCount++;
			if (m_openCount == 1) {
				ec.ChangeGateDisplaysToOpen();
				Main.GetInstance ().m_world.SetCode (pos, World.GridCode.OpenGate, onOff);
			}
		}
		else {
			if (m_openCount > 0) {
				m_openCount--;
			}
			if (m_openCount == 0) {
				ec.ChangeGateDisplaysToClose();
				Main.GetInstance ().m_world.SetCode (pos, World.GridCode.OpenGate, onOff);
			}
		}
	}

	/// <summary>
	/// Rejects placement when walls sit on two neighbouring sides of the ring
	/// (1,0),(0,1),(-1,0),(0,-1), forming a corner. Walls at only (1,0) and (-1,0) form a straight
	/// run and are allowed. The gate itself is ignored if the query finds it.
	/// </summary>
	public bool PlacementAllowed(){
		EntityController northWall = GetAdjacentWall (1, 0);
		EntityController southWall = GetAdjacentWall (0, 1);
		EntityController westWall = GetAdjacentWall (-1, 0);
		EntityController eastWall = GetAdjacentWall (0, -1);

		bool nsf = northWall != null && northWall != this.ec;
		bool ewf = southWall != null && southWall != this.ec;
		bool swf = westWall != null && westWall != this.ec;
		bool wef = eastWall != null && eastWall != this.ec;
		
		return !((nsf && ewf) || (ewf && swf) || (swf && wef) || (wef && nsf));
	}

	public void RotateGate(){
		if (m_wallType == WallType.NE) {
			m_wallType = WallType.NW;
			ec.HideGroupObjects ("group1");
			ec.ShowGroupObjects ("group2");
			UpdateGateDisplays ();
		}
		else {
			m_wallType = WallType.NE;
			ec.HideGroupObjects ("group2");
			ec.ShowGroupObjects ("group1");
			UpdateGateDisplays ();
		}
		ec.UpdateGroupPositions ();
	}

	public void StartPurchaseMode(){
		OnMoveStart ();
		m_wallType = WallType.NW;
		ec.HideGroupObjects ("group1");
		ec.ShowGroupObjects ("group2");
		UpdateGateDisplays ();
		ec.display.display.SetActive (true);
	}

	public void Stash(){
		ec.HideGroupObjects ("group2");
	}

	public void UpdateAllAdjacentTiles(){
		UpdateAllAdjacentTiles (ec.isobody.position);
	}

	/// <summary>
	/// Redraws the walls on the given tile and on its four orthogonal neighbours.
	/// </summary>
	void UpdateAllAdjacentTiles(Vector3 position){
		UpdateWallAt (0, 0, position);
		UpdateWallAt (1, 0, position);
		UpdateWallAt (0, 1, position);
		UpdateWallAt (-1, 0, position);
		UpdateWallAt (0, -1, position);
	}

	public void UpdateDisplay(){
		m_dirty = true;
	}

	void UpdateGateDisplays(){
		if (IsGateOpen ()) {
			ec.ChangeGateDisplaysToOpen();
		}
		else {
			ec.ChangeGateDisplaysToClose();
		}
	}

	void UpdateWallAt(int posX, int posY){
		UpdateWallAt (posX, posY, ec.isobody.GetBaseCenter ());
	}

	void UpdateWallAt(int posX, int posY, Vector3 origin){
		Vector3 pos = origin;
		pos.x += posX * ec.isobody.box.x;
		pos.y += posY * ec.isobody.box.y;

		List<EntityController> walls = Util.GetBuildsByTagByLocation (TagEnum.wall, pos, 0f);
		m_tempList.Clear ();
		m_tempList.AddRange (walls);
		m_world.ReleaseLastList ();
		for (int i = 0; i < m_tempList.Count; i++) {
			m_tempList [i].UpdateDisplay ();
		}
	}
}
