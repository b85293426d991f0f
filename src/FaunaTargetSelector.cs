using UnityEngine;
using System.Collections.Generic;

public class FaunaTargetSelector
{
	System.Action<EntityController, List<Vector3>> m_onComplete;
	World m_world;
	Vector3 m_possibleNextDestination;
	public EntityController ec;
	Vector3 m_targetWorldPosition;
	Vector3 m_startWorldPosition;
	Vector3 m_fromPosition;

	FloodSearcher m_searcher;

	System.Action<Vector3> m_onFindPathComplete;

	public FaunaTargetSelector(EntityController ec)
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

		int cost = 200;//bigger cost to guarantee small number of pixels needed to make 1 move
		if(World.CheckCodeBit(code, World.GridCode.PartialExpansion))
		{
			cost /= 2;
		}
		else if(World.CheckCodeBit(code, World.GridCode.Expansion))
		{
			cost *= 3;
		}
		else if(World.CheckCodeBit(code, World.GridCode.Gate))
		{
			cost *= 500;
		}
		else if(World.CheckCodeBit(code, World.GridCode.Wall))
		{
			cost *= 500;
		}
		else if(World.CheckCodeBit(code, World.GridCode.Building))
		{
			cost *= 500;
		}
		else
		{
			cost *= 1;
		}

		if(isDiagonal)
		{
			cost = (int)(cost * 1.1423f);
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
			path.Add(currentNodePosition);
		}

		SearchDone(null, path);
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
	public void Search(Vector3 fromPosition, Vector3 toPosition, System.Action<EntityController, List<Vector3>> OnComplete)
	#else
	public void Search(Vector3 fromPosition, Vector3 toPosition, System.Action<EntityController, List<Vector3>> OnComplete)
    #endif
	{
		Search(fromPosition, toPosition, OnComplete, false);
	}

	#if USE_NUNIT
	public void Search(Vector3 fromPosition, Vector3 toPosition, System.Action<EntityController, List<Vector3>> OnComplete, bool forceTarget)
	#else
	public void Search(Vector3 fromPosition, Vector3 toPosition, System.Action<EntityController, List<Vector3>> OnComplete, bool forceTarget)
    #endif
	{
		m_onComplete = OnComplete;

		m_fromPosition = fromPosition;
		m_targetWorldPosition = Util.GetWorldCoordinatesOfPosition(toPosition);
		//must use world coordinates
		m_startWorldPosition = Util.GetWorldCoordinatesOfPosition(m_fromPosition);

		FloodSearcher.GetOne(ec).Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y, (int)m_targetWorldPosition.x, (int)m_targetWorldPosition.y, EvaluatePathToPosition, true);
	}

	private void SearchDone(EntityController target, List<Vector3> path)
	{
		m_searcher.StopSearch();
		FloodSearcher.PutOneBack(m_searcher);
		m_searcher = null;

		if(m_onComplete != null)
		{
			m_onComplete(target, path);
		}
	}
}
