/*
 * Gathers buildings of the same type as the owning entity ec into one group that grows outward
 * ring by ring, then moves, rotates, upgrades or stashes that group as a unit. The first expand
 * probes the four cells next to ec and remembers which directions held a matching building; each
 * later expand adds the neighbours of every member along those remembered directions only. Most
 * public methods do nothing or return false until m_selectionExpanded is set. Moves follow a fixed
 * order: OnMoveStart records positions, MoveSelection or OnMoving shifts members, then
 * MoveSelectionBack, OnMoveComplete or UpdateSelectedWorldLocations read the recorded positions
 * back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpandSelectionHelper : IHelper
{
	private bool m_isChild;

	/// <summary>
	/// Set only when the first expand finds at least one neighbour; cleared by Stash and Unselect.
	/// </summary>
	private bool m_selectionExpanded;

	/// <summary>
	/// Members of the group; once expanded it also holds ec, but only the added neighbours are
	/// flagged as expand-selection children.
	/// </summary>
	private HashSet<EntityController> m_selected;

	/// <summary>
	/// Keyed by uniqueId; stays null until the first OnMoveStart that runs while expanded.
	/// </summary>
	private Dictionary<int, Vector3> m_previousPositions;

	/// <summary>
	/// Unit offsets where ec had a matching neighbour on the first expand; for a horizontal row
	/// only left and right are stored, so later expands never spread up or down.
	/// </summary>
	private List<Vector3> m_directions;

	private EntityController ec;

	public bool IsChild
	{
		get
		{
			return this.m_isChild;
		}
		set
		{
			this.m_isChild = value;
		}
	}

	public ExpandSelectionHelper(EntityController ec)
	{
		this.ec = ec;
		this.m_selected = new HashSet<EntityController>();
		this.m_directions = new List<Vector3>();
	}

	/// <summary>
	/// Checks every member's placement against the whole group, then tints every footprint green or
	/// red by the combined result; returns false with no tinting when not expanded.
	/// </summary>
	public bool CanPlaceSelection()
	{
		bool result;
		if (!this.m_selectionExpanded)
		{
			result = false;
		}
		else
		{
			bool canPlace = true;
			using (HashSet<EntityController>.Enumerator enumerator = this.m_selected.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EntityController member = enumerator.Current;
					// The whole group is passed along with the member, and one failure is enough
					// to mark the group unplaceable.
					if (!Util.BuildingPlacementAllowed(member, this.m_selected))
					{
						canPlace = false;
					}
				}
			}
			Color color;
			if (!canPlace)
			{
				color = Color.red;
			}
			else
			{
				color = Color.green;
			}
			using (HashSet<EntityController>.Enumerator enumerator = this.m_selected.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EntityController member = enumerator.Current;
					member.display.SetFootprintColor(color);
				}
			}
			result = canPlace;
		}
		return result;
	}

	/// <summary>
	/// True only when expanded, ec is not at its upgrade cap, and every member is at exactly ec's
	/// level; the first mismatch returns false at once.
	/// </summary>
	public bool CanShowUpgradeSelection()
	{
		bool result;
		if (!this.m_selectionExpanded)
		{
			result = false;
		}
		else if (this.ec.AtMaxUpgrades())
		{
			result = false;
		}
		else
		{
			using (HashSet<EntityController>.Enumerator enumerator = this.m_selected.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EntityController member = enumerator.Current;
					if (member.GetLevel() != this.ec.GetLevel())
					{
						result = false;
						return result;
					}
				}
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Citizens are compared with ec's own consumption count, while the resource stat is compared
	/// with the summed cost of the lowest-level members.
	/// </summary>
	public bool CanUpgradeSelection()
	{
		return Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= this.ec.NumCitizensConsumed() && this.ec.pm.GetTotalStat(this.ec.GetUpgradeType()) >= (float)this.GetUpgradeSelectionAmount();
	}

	public void DoDoubleTapAction()
	{
		this.ExpandSelection();
	}

	/// <summary>
	/// First call seeds the group from ec's direct neighbours; each later call adds one more ring,
	/// with newNeighbors keeping an entity that borders two members from being added twice.
	/// </summary>
	private void ExpandSelection()
	{
		if (!this.m_selectionExpanded)
		{
			this.SetExpandDirections();
			if (this.m_selected.Count > 0)
			{
				// ec joins only when a neighbour was found; with none, the selection stays empty
				// and unexpanded, so the next call probes again.
				this.m_selected.Add(this.ec);
				MovableArrows.HideArrows(this.ec);
				this.m_selectionExpanded = true;
			}
		}
		else
		{
			// New finds go into a separate set and are merged after the loop, because m_selected
			// cannot change while it is being enumerated.
			HashSet<EntityController> newNeighbors = new HashSet<EntityController>();
			foreach (EntityController member in this.m_selected)
			{
				foreach (EntityController neighbor in this.GetNeighbors(member))
				{
					if (!this.m_selected.Contains(neighbor) && !newNeighbors.Contains(neighbor))
					{
						neighbor.SetIsExpandSelectionChild(true);
						neighbor.display.SetSelectMode(true);
						newNeighbors.Add(neighbor);
					}
				}
			}
			this.m_selected.UnionWith(newNeighbors);
		}
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		if (this.ec.GetLevel() > 0)
		{
			actionIconDataList.Add(new ActionIconData
			{
				id = "action_select_more",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_select_more"),
				icon = "expandselection",
				action = delegate
				{
					this.ExpandSelection();
				}
			});
			// Rotate is listed when there is a selection, when ec is a wall or in map-editor mode,
			// but its canDo only lets it run once the selection is expanded.
			if (this.m_selected.Count > 0 || this.ec.entityId == TagEnum.wall || GlobalVars.inMapEditorMode)
			{
				actionIconDataList.Add(new ActionIconData
				{
					id = "action_rotate",
					title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_rotate"),
					icon = "rotate",
					showOnMove = true,
					action = delegate
					{
						this.RotateSelection();
					},
					canDo = new CanDoDelegate(() => this.m_selectionExpanded)
				});
			}
		}
	}

	public void FillSecondaryActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		// The upgrade icon shows the cost from GetUpgradeSelectionAmount, so its price covers the
		// lowest-level members rather than ec alone.
		if (this.ec.GetLevel() > 0 && this.ec.HasNextUpgradeLevel() && this.m_selectionExpanded)
		{
			ActionIconData upgradeIcon = new ActionIconData
			{
				id = "action_upgrade",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_upgrade"),
				icon = "upgrade",
				costType = this.ec.GetUpgradeType(),
				cost = this.GetUpgradeSelectionAmount(),
				citizensConsumed = this.ec.NumCitizensConsumed(),
				action = delegate
				{
					WinMgr.GetInstance().ShowUpgradeWin(this.m_selected, this.ec);
				}
			};
			actionIconDataList.Add(upgradeIcon);
		}
	}

	public HashSet<EntityController> GetAllSelected()
	{
		// Returns the live set, so a caller that changes it changes this helper's selection.
		return this.m_selected;
	}

	public List<EntityController> GetEntitiesInSelection()
	{
		// Copies into a new list, so callers can keep or change it without touching m_selected.
		List<EntityController> entities = new List<EntityController>();
		foreach (EntityController member in this.m_selected)
		{
			entities.Add(member);
		}
		return entities;
	}

	public List<EntityController> GetLowestEntitiesInSelection()
	{
		int lowestLevelInSelection = this.GetLowestLevelInSelection();
		List<EntityController> lowestEntities = new List<EntityController>();
		foreach (EntityController member in this.m_selected)
		{
			if (member.GetLevel() == lowestLevelInSelection)
			{
				lowestEntities.Add(member);
			}
		}
		return lowestEntities;
	}

	public int GetLowestLevelInSelection()
	{
		// Starts at 100: members at levels 3, 2 and 5 give 2, while an empty selection returns
		// 100.
		int lowestLevel = 100;
		foreach (EntityController member in this.m_selected)
		{
			if (member.GetLevel() < lowestLevel)
			{
				lowestLevel = member.GetLevel();
			}
		}
		return lowestLevel;
	}

	private List<EntityController> GetNeighbors(EntityController selected)
	{
		List<EntityController> neighbors = new List<EntityController>();
		foreach (Vector3 direction in this.m_directions)
		{
			IList<EntityController> buildsAtSpot;
			// A gate_base looks for walls around it instead of other gates.
			if (selected.entityId == TagEnum.gate_base)
			{
				buildsAtSpot = Util.GetBuildsByTagByLocation(TagEnum.wall, selected.isobody.position + direction, 0f);
			}
			else
			{
				buildsAtSpot = Util.GetBuildsByTagByLocation(selected.entityId, selected.isobody.position + direction, 0f);
			}
			Main.GetInstance().GetWorld().ReleaseLastList();
			if (buildsAtSpot.Count > 0)
			{
				// Only the first build found at a spot counts as that direction's neighbour.
				neighbors.Add(buildsAtSpot[0]);
			}
		}
		return neighbors;
	}

	public int GetUpgradeSelectionAmount()
	{
		int lowestLevelInSelection = this.GetLowestLevelInSelection();
		int total = 0;
		int result;
		// An empty selection falls back to ec's own cost. Example: three level-2 members costing
		// 50 each and one level-3 member sum to 150; each cost already has the activity buffer.
		if (this.m_selected.Count < 1)
		{
			result = this.ec.GetUpgradeAmount();
		}
		else
		{
			foreach (EntityController member in this.m_selected)
			{
				if (member.GetLevel() == lowestLevelInSelection)
				{
					total += member.GetUpgradeAmount();
				}
			}
			result = total;
		}
		return result;
	}

	public bool IsInExpandedSelection(EntityController entity)
	{
		return this.m_selected.Contains(entity);
	}

	public bool IsSelectionExpanded()
	{
		return this.m_selectionExpanded;
	}

	public void MoveSelection(Vector3 start, Vector3 end)
	{
		if (this.m_selectionExpanded)
		{
			// Every member, ec included, gets the same offset: start (1,1,0) and end (3,0,0) move
			// each by (2,-1,0).
			Vector3 offset = end - start;
			foreach (EntityController member in this.m_selected)
			{
				member.SetPosition(member.isobody.position + offset);
			}
		}
	}

	public void MoveSelectionBack()
	{
		if (this.m_selectionExpanded && this.m_previousPositions != null)
		{
			foreach (EntityController member in this.m_selected)
			{
				// Relies on OnMoveStart having stored an entry for each current member; a missing
				// uniqueId throws KeyNotFoundException.
				member.SetPosition(this.m_previousPositions[member.uniqueId]);
			}
		}
	}

	public void OnMoveComplete(bool saveEntity)
	{
		if (this.m_selectionExpanded)
		{
			List<EntityController> movedMembers = new List<EntityController>();
			foreach (EntityController member in this.m_selected)
			{
				// ec itself is skipped here and in OnMoveStart, OnMoving and Stash.
				if (member != this.ec)
				{
					member.display.EndFullFrontal();
					member.OnMoveComplete(false, saveEntity, true, true, TroopCampHelper.MethodToFormation.MOVE);
					member.display.OnMoveComplete();
					member.display.SetMoveMode(false);
					movedMembers.Add(member);
				}
			}
		}
	}

	public void OnMoveStart()
	{
		// Positions are recorded only while no move has happened yet, so later calls during the
		// same gesture do not overwrite the start positions.
		if (this.m_selectionExpanded && !Main.GetInstance().GameInput.GetMoveHappened())
		{
			// The dictionary is cleared before reuse because Dictionary.Add throws on a uniqueId
			// that is already present.
			if (this.m_previousPositions == null)
			{
				this.m_previousPositions = new Dictionary<int, Vector3>();
			}
			else
			{
				this.m_previousPositions.Clear();
			}
			foreach (EntityController member in this.m_selected)
			{
				if (member != this.ec)
				{
					member.display.SetMoveMode(true);
					member.display.OnMoveStart();
					member.OnMoveStart(false);
				}
				// ec's position is recorded too, unlike the move calls above, so MoveSelectionBack
				// can also return ec.
				this.m_previousPositions.Add(member.uniqueId, member.isobody.position);
			}
		}
	}

	public void OnMoving(Vector3 endPosition)
	{
		if (this.m_selectionExpanded)
		{
			using (HashSet<EntityController>.Enumerator enumerator = this.m_selected.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EntityController member = enumerator.Current;
					if (member != this.ec)
					{
						member.OnMoving(endPosition);
					}
				}
			}
		}
	}

	private void RotateSelection()
	{
		if (this.m_selectionExpanded)
		{
			// Starts ec's own move only on the first action of a gesture, the same guard
			// OnMoveStart uses.
			if (!Main.GetInstance().GameInput.GetMoveHappened())
			{
				this.ec.OnMoveStart(true);
				this.ec.display.SetMoveMode(true);
				this.ec.display.OnMoveStart();
			}
			Vector2 centerOfMass = Util.GetCenterOfMass(this.m_selected);
			foreach (EntityController member in this.m_selected)
			{
				Vector3 position = member.isobody.position;
				// Turns each member a quarter turn about the group centre: an offset (dx,dy) from
				// centre becomes (dy,-dx), so with centre (2,2) a member at (3,2) goes to (2,1).
				Util.DoDirectMove(member, new Vector3(position.y + centerOfMass.x - centerOfMass.y, -position.x + centerOfMass.x + centerOfMass.y, position.z), this.m_selected);
				member.Rotate();
			}
			Main.GetInstance().GameInput.SetMoveHappened(true);
			// CanPlaceSelection also recolours every footprint for the rotated layout.
			Main.GetInstance().GameInput.SetValidMoveLocation(this.CanPlaceSelection());
		}
	}

	private void SetExpandDirections()
	{
		World world = Main.GetInstance().GetWorld();
		// Left, right, up and down are probed in that order, and each hit is added to
		// m_directions, marked as selected and put in the group.
		IList<EntityController> buildsByTagByLocation = Util.GetBuildsByTagByLocation(this.ec.entityId, this.ec.isobody.position + Vector3.left, 0f);
		world.ReleaseLastList();
		if (buildsByTagByLocation.Count > 0)
		{
			this.m_directions.Add(Vector3.left);
			buildsByTagByLocation[0].display.SetSelectMode(true);
			buildsByTagByLocation[0].SetIsExpandSelectionChild(true);
			this.m_selected.Add(buildsByTagByLocation[0]);
		}
		buildsByTagByLocation = Util.GetBuildsByTagByLocation(this.ec.entityId, this.ec.isobody.position + Vector3.right, 0f);
		world.ReleaseLastList();
		if (buildsByTagByLocation.Count > 0)
		{
			this.m_directions.Add(Vector3.right);
			buildsByTagByLocation[0].display.SetSelectMode(true);
			buildsByTagByLocation[0].SetIsExpandSelectionChild(true);
			this.m_selected.Add(buildsByTagByLocation[0]);
		}
		buildsByTagByLocation = Util.GetBuildsByTagByLocation(this.ec.entityId, this.ec.isobody.position + Vector3.up, 0f);
		world.ReleaseLastList();
		if (buildsByTagByLocation.Count > 0)
		{
			this.m_directions.Add(Vector3.up);
			buildsByTagByLocation[0].display.SetSelectMode(true);
			buildsByTagByLocation[0].SetIsExpandSelectionChild(true);
			this.m_selected.Add(buildsByTagByLocation[0]);
		}
		buildsByTagByLocation = Util.GetBuildsByTagByLocation(this.ec.entityId, this.ec.isobody.position + Vector3.down, 0f);
		world.ReleaseLastList();
		if (buildsByTagByLocation.Count > 0)
		{
			this.m_directions.Add(Vector3.down);
			buildsByTagByLocation[0].display.SetSelectMode(true);
			buildsByTagByLocation[0].SetIsExpandSelectionChild(true);
			this.m_selected.Add(buildsByTagByLocation[0]);
		}
	}

	/// <summary>
	/// Stashes every member except ec, saves player state once, then resets the selection so it is
	/// no longer expanded.
	/// </summary>
	public void Stash()
	{
		if (this.m_selectionExpanded)
		{
			foreach (EntityController member in this.m_selected)
			{
				if (member != this.ec)
				{
					member.display.SetMoveMode(false);
					member.display.SetSelectMode(false);
					member.Stash(false, false);
				}
			}
			Main.GetInstance().SavePlayerState();
			this.m_selectionExpanded = false;
			this.m_selected.Clear();
			this.m_directions.Clear();
		}
	}

	/// <summary>
	/// Unlike Stash, this runs even when not expanded and clears the child flag and select mode on
	/// every member, ec included.
	/// </summary>
	public void Unselect()
	{
		this.m_selectionExpanded = false;
		foreach (EntityController member in this.m_selected)
		{
			member.SetIsExpandSelectionChild(false);
			member.display.SetSelectMode(false);
		}
		this.m_selected.Clear();
		this.m_directions.Clear();
	}

	public void UpdateSelectedWorldLocations(Vector3 size)
	{
		if (this.m_selectionExpanded)
		{
			// All old cells are removed before any member is placed at its new cell, so no removal
			// runs after a placement when one member moves onto another's old spot.
			foreach (EntityController member in this.m_selected)
			{
				Main.GetInstance().m_world.RemoveObjectBuildingFromLocation(member, this.m_previousPositions[member.uniqueId]);
			}
			foreach (EntityController member in this.m_selected)
			{
				Main.GetInstance().m_world.StartObjectBuilding(member);
				Main.GetInstance().m_world.CompleteObjectBuilding(member);
			}
			// Each member asks for a nav-grid update over both its old and its new bounds of the
			// given size.
			foreach (EntityController member in this.m_selected)
			{
				Main.GetInstance().RequestDelayedNavGridUpdate(new Bounds(this.m_previousPositions[member.uniqueId], size));
				Main.GetInstance().RequestDelayedNavGridUpdate(new Bounds(member.isobody.position, size));
			}
		}
	}
}
