/*
 * Drives a troop at its home base. PathTo asks the target selector for a route, trims it near
 * home, smooths it and loads it into the waypoint helper. FixedUpdate advances along the
 * waypoints, reports arrival through the stored callback and, while a ground troop stands still,
 * alternates idle animations on a random timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[System.Serializable]
public class TroopHelper_HomeHelper : ITroopHelperHelper
{
	public TroopHelper_HomeHelper(TroopHelper troop) 
	{
		this.m_troop = troop;
		this.ec = m_troop.ec;
		this.m_waypointer = new WaypointHelper(ec);
		this.m_targetSelector = new HomeUnitTargetSelector(ec);
	}
	
	private HomeUnitTargetSelector m_targetSelector;
	private WaypointHelper m_waypointer;
	private UnityEngine.Vector3 m_positionInFormation;
	private EntityController ec;
	private float m_idleCooldown;
	private bool m_playingAnimations;
	private bool m_isMoving;

	private EntityController home;
	
	private TroopHelper m_troop;
	private System.Action m_onPathToComplete;

	public void CancelPathing()
	{
		m_waypointer.ClearWaypoints();
		if(!ec.IsAirUnit())
		{
			ec.ChangeDisplayState(TagEnum.idle);
		}
	}

	public bool CanSalute()
	{
		return ec.HasTag(TagEnum.salutes);
	}

	public void FixedUpdate()
	{
		// Arrival is checked before the waypointer advances; the callback is cleared after
		// running, so each PathTo completes at most once.
		if(m_waypointer.IsFinalDestinationReached() && m_isMoving)
		{
			m_isMoving = false;
			ec.ChangeDisplayState(TagEnum.idle);
			ec.isobody.direction = new Vector3(0, -1, 0);
			if(m_onPathToComplete != null)
			{
				m_onPathToComplete();
				m_onPathToComplete = null;
			}
		}
		m_waypointer.Update(ec, ec.isobody.speed);
		
		if (!m_isMoving && !ec.IsAirUnit())
		{
			// Each time the cooldown runs out the animations flip between playing and stopped, so
			// a standing troop alternates every 3 to 8 seconds.
			if (m_idleCooldown <= 0f) 
			{
				if (m_playingAnimations)
				{
					ec.isobody.direction = UnityEngine.Vector3.down; 
					ec.ChangeDisplayState(TagEnum.idle);
					ec.display.StopAnimations();
					m_playingAnimations = false;
				}
				else
				{
					ec.isobody.direction = UnityEngine.Vector3.down; 
					ec.ChangeDisplayState(TagEnum.idle);
					ec.display.PlayAnimations();
					m_playingAnimations = true;
				}
				m_idleCooldown = Util.RandomFloatBetween(3f, 8f);
			}
			m_idleCooldown -= UnityEngine.Time.deltaTime;		
		}
		else
		{
			// Held at zero while moving or airborne, so the first idle frame after stopping
			// toggles at once.
			m_idleCooldown = 0;
		}
	}

	public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
	{
		int worldCode = Main.GetInstance().GetWorld().GetCodes(node.worldX, node.worldY);
		// Expansion tiles, gates and partly blocked buildings cost the base amount, and solid
		// walls and buildings cost ten times it. On a diagonal only partial nodes double, so a
		// diagonal partial-building step costs 2 × BASE_MOVE_COST.
		int cost = GlobalVars.BASE_MOVE_COST;
		
		if (World.CheckCodeBit(worldCode, World.GridCode.Expansion) == true)
		{
			cost *= 1;
		}
		else if (World.CheckCodeBit(worldCode, World.GridCode.Wall) == true)
		{
			if (World.CheckCodeBit(worldCode, World.GridCode.Gate) == true)
			{
				cost *= 1;
				node.gate = true;
			}
			else
			{
				cost *= 10;
			}
		}
		else if (World.CheckCodeBit(worldCode, World.GridCode.Building) == true)
		{
			if (World.CheckCodeBit(worldCode, World.GridCode.PartialBlocked))
			{
				cost *= 1;
				node.partial = true;
			}
			else
			{
				cost *= 10;
			}
		}
		
		if(isDiagonal)
		{
			if(node.partial)
			{
				return cost * 2;
			}
			else
			{
				return cost * 1;	
			}
		}
		return cost;
	}

	public EntityController GetTroopHome()
	{
		return home;
	}

	public void PathTo(UnityEngine.Vector3 location, System.Action onComplete)
	{
		// Stored before the search, so a later PathTo replaces a still-pending callback.
		m_onPathToComplete = onComplete;
		m_waypointer.ClearWaypoints();
		m_targetSelector.Search 
		(
			ec.isobody.position, location,
			delegate (TargetSelectorSearchResult result)
			{
				if(ec.currentDisplayAction == TagEnum.salute)
				{
					ec.CancelInterruptingAnimation_EndWithCurrentAction();
				}

				ec.ChangeDisplayState(TagEnum.walk);
				m_isMoving = true;
				
				// Appending the destination keeps the list non-empty for ProcessPath, which reads
				// its last element.
				result.path.Add (location);				
				m_waypointer.AddAllWaypointsForPath(Util.SmoothWaypoints(ProcessPath(result.path), false));
				ec.AddGatesForPath(result.gatesOnPath);
				
			}
		);
	}

	private List<Vector3> ProcessPath(List<Vector3> path)
	{
		//Remove all waypoints that are within 2 tiles of the home building
		List<Vector3> newPath = new List<Vector3>();
		if(home == null)
		{
			return path;
		}
		foreach(Vector3 waypoint in path)
		{
			if(Util.GetDistanceFromObjectBoundry(home, waypoint) > 2f)
			{
				newPath.Add(waypoint);
			}
		}
		// The final point is re-added so the destination survives trimming even when it lies
		// within two tiles of home.
		newPath.Add(path[path.Count-1]); 
		return newPath;
	}
	
	public void Reset()
	{
		m_isMoving = false;
		m_idleCooldown = Util.RandomFloatBetween(3f, 8f);
		// A random starting phase decides whether each troop's first toggle starts or stops
		// animations.
		m_playingAnimations  = Util.RandomFloatBetween(0f, 1f) > 0.5f ? true : false; 
		m_waypointer.ClearWaypoints();
	}

	public void SetTroopHome(EntityController home)
	{
		this.home = home;
	}
}
