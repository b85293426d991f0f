using UnityEngine;
using System.Collections.Generic;

//this classes exists for home units to guarantee that they dont make wrong suposeClosest that would take them out of the player's home base
public class HomeUnitTargetSelector
{
	System.Action<TargetSelectorSearchResult> m_onComplete;
	World m_world;
	Vector3 m_possibleNextDestination;
	public EntityController ec;
	Vector3 m_targetWorldPosition;
	Vector3 m_startWorldPosition;
	Vector3 m_fromPosition;

	FloodSearcher m_searcher;

	System.Action<Vector3> m_onFindPathComplete;

	public HomeUnitTargetSelector(EntityController ec)
	{
		this.ec = ec;
		m_world = Main.GetInstance().GetWorld();
	}

	private void EvaluatePathToPosition(FloodSearcher searcher, FloodNode node)
	{
		m_searcher = searcher;
		
		if(node.worldX == (int)m_targetWorldPosition.x && node.worldY == (int)m_targetWorldPosition.y)
		{
			m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y, node.worldX, node.worldY, OnPathFoundWithNoWall, true);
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
		if(ec.IsHuntable())
		{
			//use up one energy extra if inside the danger zone
			if(World.CheckCodeBit(code, World.GridCode.NoTroopZone))
			{
				cost *= 3;
			}
			if(World.CheckCodeBit(code, World.GridCode.Expansion))
			{
				cost /= 3;
			}
		}

		if(World.CheckCodeBit(code, World.GridCode.Gate))
		{
			node.gate = true;
			cost *= 1;
		}
		else if(World.CheckCodeBit(code, World.GridCode.Wall))
		{
			node.wall = true;
			cost *= 100;
		}


		if(World.CheckCodeBit(code, World.GridCode.PartialBlocked))
		{
			node.partial = true;
			//little cost extra when a caravan goes through a broken building
			if(ec.entityId == TagEnum.caravan)
			{
				cost *= 3;
			}
			else
			{
				cost *= 1;
			}
		}
		else if(World.CheckCodeBit(code, World.GridCode.Building))
		{
			cost *= 100;
		}
		else
		{
			cost *= 1;
		}

		if(ec.entityId == TagEnum.caravan && World.CheckCodeBit(code, World.GridCode.Road))
		{
			node.road = true;
			cost /= 5;
		}
		if(isDiagonal)
		{
			if(node.road)
			{
				return cost * 10;
			}
			return(int)(cost * 2.2f);
		}
		return cost;
	}

	private void OnPathFoundWithNoWall(FloodSearcher searcher, FloodNode targetNode)
	{
		List<Vector3> path = new List<Vector3>();
		List<FloodNode> nodeList = new List<FloodNode>();

		for(FloodNode node = targetNode; node != null; node = node.parent)
		{
			nodeList.Add(node);
		}
		nodeList.Reverse();
		List<EntityController> gatesOnPath = new List<EntityController>();
		foreach(FloodNode node in nodeList)
		{

			Vector3 currentNodePosition = Util.WorldToGame(node.worldX, node.worldY);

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
			path.Add(currentNodePosition);
		}

        
        

        
		//previously we used the search done that starts other search with only one way to search
		//this is better for the new structure
		TargetSelectorSearchResult searchResult = TargetSelectorSearchResult.GetOne();
		searchResult.target = null;
		searchResult.path = path;
		searchResult.gatesOnPath = gatesOnPath;

		SearchDone(searchResult);



	}

    #if USE_NUNIT
	public void Reset()
	#else
	public void Reset()
    #endif
	{
		m_onComplete = null;
	}

    #if USE_NUNIT
	public void Search(Vector3 fromPosition, Vector3 toPosition, System.Action<TargetSelectorSearchResult> OnComplete)
	#else
	public void Search(Vector3 fromPosition, Vector3 toPosition, System.Action<TargetSelectorSearchResult> OnComplete)
    #endif
	{
		Search(fromPosition, toPosition, OnComplete, false);
	}

    #if USE_NUNIT
	public void Search(Vector3 fromPosition, Vector3 toPosition, System.Action<TargetSelectorSearchResult> OnComplete, bool forceTarget)
	#else
	public void Search(Vector3 fromPosition, Vector3 toPosition, System.Action<TargetSelectorSearchResult> OnComplete, bool forceTarget)
    #endif
	{
		m_onComplete = OnComplete;

		m_fromPosition = fromPosition;
		m_targetWorldPosition = Util.GetWorldCoordinatesOfPosition(toPosition);
		//must use world coordinates since search is based on world position
		m_startWorldPosition = Util.GetWorldCoordinatesOfPosition(m_fromPosition);

		FloodSearcher.GetOne(ec).Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y, (int)m_targetWorldPosition.x, (int)m_targetWorldPosition.y, EvaluatePathToPosition, true);
	}

    #if USE_NUNIT
	private void SearchDone(TargetSelectorSearchResult result)
	#else
	private void SearchDone(TargetSelectorSearchResult result)
    #endif
	{
		m_searcher.StopSearch();
		FloodSearcher.PutOneBack(m_searcher);
		m_searcher = null;

		if(m_onComplete != null)
		{
			m_onComplete(result);
		}
	}

	//combatManager
    #if USE_NUNIT
	public void SearchForBattle(Vector3 fromPosition, Vector3 toPosition, System.Action<TargetSelectorSearchResult> OnComplete, bool forceTarget)
	#else
	public void SearchForBattle(Vector3 fromPosition, Vector3 toPosition, System.Action<TargetSelectorSearchResult> OnComplete, bool forceTarget)
    #endif
	{
		m_onComplete = OnComplete;

		m_fromPosition = fromPosition;
		m_targetWorldPosition = Util.GetWorldCoordinatesOfPosition(toPosition);
		//must use world coordinates since search is based on world position
		m_startWorldPosition = Util.GetWorldCoordinatesOfPosition(m_fromPosition);

		FloodSearchManager.Search(ec, (int)m_startWorldPosition.x, (int)m_startWorldPosition.y, (int)m_targetWorldPosition.x, (int)m_targetWorldPosition.y, EvaluatePathToPosition);
	}
}
