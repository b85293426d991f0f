/*
 * Keeps a road tile's sprite matched to which of its four grid neighbours are also live roads, and
 * keeps every road at one shared level. Redraws are usually deferred: UpdateDisplay, the delayed
 * coroutine and OnMoveComplete set a dirty flag, and FixedUpdate clears it and rebuilds the state
 * name from neighbour lookups, while ForcedUpdateDisplay rebuilds at once. Moving shows the
 * unconnected sprite, then on completion refreshes roads around both the old and new spots and
 * checks town hall connections a frame later. Each world lookup by location is followed by
 * releasing the world's last list.
 */
using BgAnalysis;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadHelper : IHelper
{
	private EntityController ec;

	/// <summary>
	/// Consumed at most once per FixedUpdate, so several redraw requests within one step collapse
	/// into a single recompute.
	/// </summary>
	private bool m_dirty;

	/// <summary>
	/// Captured in OnMoveStart so OnMoveComplete can refresh the roads around the tile that was
	/// left.
	/// </summary>
	private Vector3 m_moveStartLocation;

	private bool m_occupied;

	/// <summary>
	/// Non-null only between StartRoadBuffMode and EndRoadBuffMode; it comes from and returns to
	/// the "road_glow" sprite pool.
	/// </summary>
	private GameObject roadBuffSprite;

	private List<EntityController> m_adjacentObjects;

	/// <summary>
	/// Makes OnLevelUp return at once if this helper enters it again before its loop has finished.
	/// </summary>
	private bool m_levelingUp;

	/// <summary>
	/// Static, so it is shared by all road helpers: while one helper's level-up loop runs, others
	/// entering OnLevelUp skip recording the level and saving.
	/// </summary>
	private static bool m_firstOnLevelUp;

	public RoadHelper(EntityController ec)
	{
		this.ec = ec;
	}

	/// <summary>
	/// Waits half a second, then only marks the tile dirty, so the redraw happens on the first
	/// FixedUpdate after the delay.
	/// </summary>
	private IEnumerator _DelayedUpdateDisplay()
	{
		yield return new WaitForSeconds(0.5f);
		this.m_dirty = true;
		yield break;
	}

	private void _UpdateDisplayRoad()
	{
		// Offsets are in whole tiles: (1,0) is ne, (-1,0) sw, (0,1) nw and (0,-1) se.
		bool ne = this.GetAdjacentRoad(1, 0) != null;
		bool sw = this.GetAdjacentRoad(-1, 0) != null;
		bool nw = this.GetAdjacentRoad(0, 1) != null;
		bool se = this.GetAdjacentRoad(0, -1) != null;
		// Levels below 1 are drawn as level 1, so state names never contain 0 or a negative level.
		int level = (this.ec.GetLevel() < 1) ? 1 : this.ec.GetLevel();
		string statePrefix = "level_" + level + "_";
		// The sixteen branches cover every combination of the four flags; present directions are
		// joined in the fixed order ne, nw, se, sw, so level 2 with only ne and sw gives
		// "level_2_ne_sw" and no neighbours gives "level_2_none".
		if (ne && nw && se && sw)
		{
			this.ec.display.changeState(statePrefix + "ne_nw_se_sw");
		}
		else if (ne && nw && se && !sw)
		{
			this.ec.display.changeState(statePrefix + "ne_nw_se");
		}
		else if (ne && nw && !se && sw)
		{
			this.ec.display.changeState(statePrefix + "ne_nw_sw");
		}
		else if (ne && nw && !se && !sw)
		{
			this.ec.display.changeState(statePrefix + "ne_nw");
		}
		else if (ne && !nw && se && sw)
		{
			this.ec.display.changeState(statePrefix + "ne_se_sw");
		}
		else if (ne && !nw && se && !sw)
		{
			this.ec.display.changeState(statePrefix + "ne_se");
		}
		else if (ne && !nw && !se && sw)
		{
			this.ec.display.changeState(statePrefix + "ne_sw");
		}
		else if (ne && !nw && !se && !sw)
		{
			this.ec.display.changeState(statePrefix + "ne");
		}
		else if (!ne && nw && se && sw)
		{
			this.ec.display.changeState(statePrefix + "nw_se_sw");
		}
		else if (!ne && nw && se && !sw)
		{
			this.ec.display.changeState(statePrefix + "nw_se");
		}
		else if (!ne && nw && !se && sw)
		{
			this.ec.display.changeState(statePrefix + "nw_sw");
		}
		else if (!ne && nw && !se && !sw)
		{
			this.ec.display.changeState(statePrefix + "nw");
		}
		else if (!ne && !nw && se && sw)
		{
			this.ec.display.changeState(statePrefix + "se_sw");
		}
		else if (!ne && !nw && se && !sw)
		{
			this.ec.display.changeState(statePrefix + "se");
		}
		else if (!ne && !nw && !se && sw)
		{
			this.ec.display.changeState(statePrefix + "sw");
		}
		else if (!ne && !nw && !se && !sw)
		{
			this.ec.display.changeState(statePrefix + "none");
		}
	}

	public void DelayedUpdateDisplay()
	{
		// The coroutine is hosted by the Main instance.
		Main.GetInstance().StartCoroutine(this._DelayedUpdateDisplay());
	}

	public void EndRoadBuffMode()
	{
		if (this.roadBuffSprite != null)
		{
			GameObjectFactory.AddToSpritePool("road_glow", this.roadBuffSprite);
			// Cleared so a later StartRoadBuffMode creates a fresh sprite instead of reusing the
			// pooled one.
			this.roadBuffSprite = null;
		}
	}

	public void FixedUpdate()
	{
		if (this.m_dirty)
		{
			this.m_dirty = false;
			this._UpdateDisplayRoad();
		}
	}

	public void ForcedUpdateDisplay(bool updateAdjacentTiles = false)
	{
		this._UpdateDisplayRoad();
		if (updateAdjacentTiles)
		{
			// Neighbours are asked through ForcedUpdateDisplay rather than the deferred
			// UpdateDisplay.
			bool forceUpdate = true;
			this.UpdateAllAdjacentTiles(forceUpdate);
		}
	}

	/// <summary>
	/// Returns the first road found exactly at the neighbouring tile, or null when there is none or
	/// it is dead.
	/// </summary>
	private EntityController GetAdjacentRoad(int posX, int posY)
	{
		EntityController road = null;
		Vector3 position = this.ec.isobody.position;
		// Offset is scaled by the tile box size: with box.x of 2, posX 1 moves x by 2.
		position.x += (float)posX * this.ec.isobody.box.x;
		position.y += (float)posY * this.ec.isobody.box.y;
		List<EntityController> buildsByTagByLocation = Util.GetBuildsByTagByLocation(TagEnum.road, position, 0f);
		if (buildsByTagByLocation.Count > 0)
		{
			road = buildsByTagByLocation[0];
		}
		// The entity is taken from the list before it is released.
		Main.GetInstance().GetWorld().ReleaseLastList();
		if (road != null && Util.IsDead(road, false))
		{
			road = null;
		}
		return road;
	}

	public bool IsOccupied()
	{
		return this.m_occupied;
	}

	private bool IsRoadAt(int posX, int posY)
	{
		Vector3 origin = this.ec.isobody.GetBaseCenter();
		return this.IsRoadAt(posX, posY, origin);
	}

	private bool IsRoadAt(int posX, int posY, Vector3 origin)
	{
		Vector3 position = origin;
		position.x += (float)posX * this.ec.isobody.box.x;
		position.y += (float)posY * this.ec.isobody.box.y;
		List<EntityController> buildsByTagByLocation = Util.GetBuildsByTagByLocation(TagEnum.road, position, 0f);
		Main.GetInstance().GetWorld().ReleaseLastList();
		return buildsByTagByLocation.Count > 0;
	}

	public void OnAddedToSimulation()
	{
		// Shows the unconnected sprite now; the real connection state follows on the next
		// FixedUpdate.
		string stateName = "level_" + ((this.ec.GetLevel() >= 1) ? this.ec.GetLevel() : 1) + "_none";
		this.ec.display.changeState(stateName);
		this.UpdateDisplay();
	}

	public void OnLevelUp()
	{
		if (this.m_levelingUp)
		{
			return;
		}
		int newLevel = this.ec.GetLevel();
		// The first helper in records this road's level as the player's road_level, resets the
		// toll harvest time and saves the player model.
		if (!RoadHelper.m_firstOnLevelUp)
		{
			RoadHelper.m_firstOnLevelUp = true;
			this.ec.pm.attribs.attribs["road_level"] = newLevel.ToString();
			TollMgr.instance.ResetHarvestTime();
			Main.GetInstance().SavePlayerModel();
		}
		this.m_levelingUp = true;
		List<EntityController> entitiesByTag = Main.GetInstance().tagQuery.Get(TagEnum.road);
		foreach (EntityController road in entitiesByTag)
		{
			// Roads below the recorded level are upgraded; roads above it are logged and set back;
			// equal ones are left alone, so with road_level 3 a level-2 road upgrades and a
			// level-4 road drops to 3.
			int roadLevel = int.Parse(this.ec.pm.attribs.attribs["road_level"]);
			int level = road.GetLevel();
			if (level < roadLevel)
			{
				road.InstantUpgrade();
			}
			else if (level > roadLevel)
			{
				DBG.Log("road_level_mismatch road=" + level.ToString() + " player=" + roadLevel.ToString());
				road.SetLevel(roadLevel);
			}
		}
		// Both flags reset after the loop so the next level-up runs in full.
		RoadHelper.m_firstOnLevelUp = false;
		this.m_levelingUp = false;
	}

	public void OnMoveComplete(bool hideRoadCircuit, bool saveEntity, bool showMessages = true)
	{
		// Roads around the old spot lose this connection and those around the new spot gain it;
		// both are refreshed through the deferred path.
		this.UpdateAllAdjacentTiles(this.m_moveStartLocation, false);
		this.UpdateAllAdjacentTiles(this.ec.isobody.position, false);
		if (hideRoadCircuit)
		{
			Util.HideRoadCircuit();
		}
		// In the map editor this tile and its neighbours redraw immediately; otherwise the redraw
		// is deferred.
		if (GlobalVars.inMapEditorMode)
		{
			this.ForcedUpdateDisplay(true);
		}
		else
		{
			this.UpdateDisplay();
		}
		if (saveEntity)
		{
			Main.GetInstance().UpdateEntity(this.ec);
		}
		// Set after either branch, so one more recompute always follows on the next FixedUpdate.
		this.m_dirty = true;
		// The town hall connection check waits one frame and is skipped when there is no town
		// hall.
		Util.WaitForNextFrame(delegate
		{
			if (Util.GetCurrentWorldTownHall() != null)
			{
				Util.GetCurrentWorldTownHall().CheckTownHallConnections(true);
			}
		});
	}

	public void OnMoveStart(bool showRoadCircuit)
	{
		string stateName = "level_" + ((this.ec.GetLevel() >= 1) ? this.ec.GetLevel() : 1) + "_none";
		this.ec.display.changeState(stateName);
		this.m_moveStartLocation = this.ec.isobody.position;
		if (showRoadCircuit)
		{
			Util.ShowRoadCircuit();
		}
	}

	public void OnRemovedFromSimulation()
	{
		this.EndRoadBuffMode();
	}

	public void Select()
	{
		Util.ShowRoadCircuit();
	}

	public void SetOccupied(bool occupied)
	{
		this.m_occupied = occupied;
	}

	public void StartPurchaseMode()
	{
		string stateName = "level_" + ((this.ec.GetLevel() >= 1) ? this.ec.GetLevel() : 1) + "_none";
		this.ec.display.changeState(stateName);
	}

	public void StartRoadBuffMode()
	{
		// Created at most once per buff, and only while the road's game object is active.
		if (this.roadBuffSprite == null && this.ec.gameObject.activeSelf)
		{
			this.roadBuffSprite = GameObjectFactory.createSpriteByConfig("road_glow");
			this.roadBuffSprite.SetActive(true);
			Vector3 glowPosition = IsoTransform.iso2Screen(this.ec.isobody.position);
			// Z is zeroed after the iso-to-screen conversion.
			glowPosition.z = 0f;
			this.roadBuffSprite.transform.localPosition = glowPosition;
		}
	}

	public void Unselect()
	{
		Util.HideRoadCircuit();
	}

	public void UpdateAllAdjacentTiles(bool forceUpdate = false)
	{
		this.UpdateAllAdjacentTiles(this.ec.isobody.position, forceUpdate);
	}

	/// <summary>
	/// Refreshes the road at the centre point plus its four direct neighbours; diagonals are not
	/// touched.
	/// </summary>
	private void UpdateAllAdjacentTiles(Vector3 position, bool forceUpdate = false)
	{
		this.UpdateRoadAt(0, 0, position, forceUpdate);
		this.UpdateRoadAt(1, 0, position, forceUpdate);
		this.UpdateRoadAt(0, 1, position, forceUpdate);
		this.UpdateRoadAt(-1, 0, position, forceUpdate);
		this.UpdateRoadAt(0, -1, position, forceUpdate);
	}

	public void UpdateDisplay()
	{
		this.m_dirty = true;
	}

	private void UpdateRoadAt(int posX, int posY)
	{
		this.UpdateRoadAt(posX, posY, this.ec.isobody.GetBaseCenter(), false);
	}

	private void UpdateRoadAt(int posX, int posY, Vector3 origin, bool forceUpdate = false)
	{
		World world = Main.GetInstance().GetWorld();
		Vector3 position = origin;
		position.x += (float)posX * this.ec.isobody.box.x;
		position.y += (float)posY * this.ec.isobody.box.y;
		// Every road found at the point is refreshed, not just the first, and the list is released
		// after iterating.
		foreach (EntityController road in Util.GetBuildsByTagByLocation(TagEnum.road, position, 0f))
		{
			if (forceUpdate)
			{
				road.ForcedUpdateDisplay();
			}
			else
			{
				road.UpdateDisplay();
			}
		}
		world.ReleaseLastList();
	}
}
