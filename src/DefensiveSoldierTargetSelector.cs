using UnityEngine;
using System.Collections.Generic;

//this classes exists for defensive soldier since if you use search player troop in combat mananger to get the building you want to attack
//it only care about the closest tile to the start not the one that reach the wall first, so this is created to fixed the search issue
public class DefensiveSoldierTargetSelector
{
	public TroopHelper troop;
	public EntityController ec;
	System.Action<TargetSelectorSearchResult> m_onComplete;
	World m_world;
	Vector3 m_possibleNextDestination;
	EntityController m_possibleNextTarget;
	Vector3 m_startWorldPosition;
	Vector3 m_fromPosition;
	FloodSearcher m_searcher;
	Vector3 m_targetWorldPosition;

	public DefensiveSoldierTargetSelector(TroopHelper troop)
	{
		m_world = Main.GetInstance().GetWorld();
		this.troop = troop;
		ec = troop.ec;
	}

	private void EvaluateIfWallOnPath(FloodSearcher searcher, FloodNode targetNode)
	{
		//check if anywall is on the path
		if(m_possibleNextTarget.IsDead()){
			SearchDone(TargetSelectorSearchResult.GetOne());
			return;
		}

		List<FloodNode> nodeList = new List<FloodNode>();

		for(FloodNode node = targetNode; node != null; node = node.parent)
		{
			nodeList.Add(node);
		}
		nodeList.Reverse();

		foreach(FloodNode node in nodeList)
		{
			if(node.wall && !node.gate)
			{
				SearchDone(TargetSelectorSearchResult.GetOne());
				return;
			}
		}

		OnPathFoundWithNoWall(searcher, nodeList);
	}

	private void EvaluatePathToNewTarget(FloodSearcher searcher, FloodNode node)
	{
		m_searcher = searcher;

		if(m_possibleNextTarget.IsDead()){
			SearchDone(TargetSelectorSearchResult.GetOne());
			return;
		}

		Vector3 myPosition = ec.isobody.position;
		Vector3 targetPosition = m_possibleNextTarget.isobody.position;

		float dist = 0f;
		bool useAnyway = false;
		if(node != null)
		{
			dist = Vector3.Distance(targetPosition, Util.WorldToGame(node.worldX, node.worldY));
		}
		else
		{
			useAnyway = true;
			Debug.Log(">>>>node is null");
            
		}

		float inRange = Vector3.Distance(targetPosition, myPosition);

		//is close enough already to attack it
		if(inRange < troop.attackRadius)
		{
			if(ec.IsRangedUnit())
			{
				useAnyway = true;
			}
			else if(Util.HasLineOfSight(ec.isobody.position, m_possibleNextTarget))
			{
				useAnyway = true;
			}
		}
		if(useAnyway)
		{
			SearchDone(TargetSelectorSearchResult.GetOne(m_possibleNextTarget));
			return;
		}

		//if its a ranged unit use it anyway if its inside the attack range from the tile you're searching
		if(ec.IsRangedUnit() && dist < troop.attackRadius)
		{
			GetFloodSearchGridCost(node, false);
			m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y, node.worldX, node.worldY, EvaluateIfWallOnPath, true);
			return;
		}

		//get buildings in the square and do a double check if the building belongs to the entity
		List<EntityController> buildings = m_world.GetUnitsOfType(node.worldX, node.worldY, TagEnum.player_troop, TagEnum.ground_unit);
		foreach(EntityController building in buildings)
		{
			if(building == m_possibleNextTarget)
			{

				m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y, node.worldX, node.worldY, EvaluateIfWallOnPath, true);
				break;
			}
		}
	}
    
    
    #if USE_NUNIT
    public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
    #else
	public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
    #endif
	{
		int code = m_world.GetCodes(node.worldX, node.worldY);

		int cost = GlobalVars.BASE_MOVE_COST;
		if(World.CheckCodeBit(code, World.GridCode.Expansion))
		{
			node.expansion = true;
			cost *= 3;
		}
		else if(World.CheckCodeBit(code, World.GridCode.Gate))
		{
			cost *= 1;
			node.wall = false;
			node.gate = true;
		}
		else if(World.CheckCodeBit(code, World.GridCode.Wall))
		{
			cost *= 5000;
			node.wall = true;
		}
		else if(World.CheckCodeBit(code, World.GridCode.Building))
		{
			node.building = true;
			//destruible walls are wall and buildings at the same time but we dont want a double penalty
			if(World.CheckCodeBit(code, World.GridCode.PartialBlocked))
			{
				cost *= 1;
				node.partial = true;
			}
			else
			{
				cost *= 50;
			}
		}
		else
		{
			cost *= 1;
		}

		if(!isDiagonal)
		{
			return cost;
		}
		if(node.partial)
		{
			return(int)(cost * 1.1423f * 2f);

		}
		else
		{
			return(int)(cost * 1.1423f);
		}
	}

	private void OnPathFoundWithNoWall(FloodSearcher searcher, List<FloodNode> nodeList)
	{
		if(m_possibleNextTarget.IsDead()){
			SearchDone(TargetSelectorSearchResult.GetOne());
			return;
		}

		List<Vector3> path = new List<Vector3>();
		List<EntityController> gatesOnPath = new List<EntityController>();

		foreach(FloodNode node in nodeList)
		{
			Vector3 currentNodePosition = Util.WorldToGame(node.worldX, node.worldY);
			bool done = false;
			//path found close enough to attack
			if(Vector3.Distance(currentNodePosition, m_possibleNextTarget.isobody.position) <= troop.attackRadius)
			{
				//asume ranged units dont need line of sight,
				//melee units need a line of sight for checking if one way to get to target and if target can be reached
				if(troop.isMeleeUnit)
				{
					if(Util.HasLineOfSight(currentNodePosition, m_possibleNextTarget))
					{
						done = true;
					}
				}
				else //is ranged unit
				{
					done = true;
				}
			}

			if(done)
			{
				break;
			}

			//partial blocked position calculation
			if(node.partial)
			{
				float x, y;
				Util.GetPositionOffset(node.worldX, node.worldY, out x, out y);

				if(x != 0f || y != 0f)
				{
					currentNodePosition.x += x;
					currentNodePosition.y += y;
				}
			}
			if(node.gate)
			{
				List<EntityController> gates = Main.GetInstance().GetWorld().GetBuildsOfType(node.worldX, node.worldY, TagEnum.gate_base);
				//there may be no gate in the node if its not reversed properly
				if(gates.Count > 0)
				{
					gatesOnPath.Add(gates[0]);
				}
				else
				{
					Debug.LogError("Missing gate");
				}
			}

			if(!node.wall)
			{
				path.Add(currentNodePosition);
			}
		}

		SearchDone(TargetSelectorSearchResult.GetOne(m_possibleNextTarget, path, gatesOnPath));
	}

	#if USE_NUNIT
	public void Reset()
	#else
	public void Reset()
    #endif
	{
		m_onComplete = null;

		FloodSearchManager.ClearEntityRequests(ec);
	}


	#if USE_NUNIT
	public void Search(EntityController target, System.Action<TargetSelectorSearchResult> OnComplete)
	#else
	public void Search(EntityController target, System.Action<TargetSelectorSearchResult> OnComplete)
	#endif
	{
		m_onComplete = OnComplete;

		m_fromPosition = ec.isobody.position;
		m_possibleNextTarget = target;
		Vector3 targetPosition = Util.GetWorldCoordinatesOfPosition(target.isobody.position);
		//must use world coordinates since the search will use those coordinates
		m_startWorldPosition = Util.GetWorldCoordinatesOfPosition(m_fromPosition);

		//if the start position is a wall set a new starting position
		if(World.CheckCodeBit(m_world.GetCodes((int)m_startWorldPosition.x, (int)m_startWorldPosition.y), World.GridCode.Wall))
		{
			m_startWorldPosition = Util.FindClosestNonDiagonalGridSquare(ec, m_startWorldPosition);
		}

		FloodSearchManager.Search(ec, (int)m_startWorldPosition.x, (int)m_startWorldPosition.y, (int)targetPosition.x, (int)targetPosition.y, EvaluatePathToNewTarget);
	}

    #if USE_NUNIT
	private void SearchDone(TargetSelectorSearchResult searchResult)
	#else
	private void SearchDone(TargetSelectorSearchResult searchResult)
	#endif
	{
		m_searcher.StopSearch();
		FloodSearcher.PutOneBack(m_searcher);
		m_searcher = null;

		if(m_onComplete != null)
		{
			m_onComplete(searchResult);
		}
	}
}
