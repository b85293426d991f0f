/*
 * Runs a best-first flood search over a 60 by 60 grid of FloodNodes, ranking open nodes by cost
 * from start plus an EntityController estimate of the cost to the target. Each Epoch pops the
 * cheapest open node, marks it visited, hands it to the result callback and relaxes its eight
 * neighbours. StartSearch repeats Epoch until m_searchFinished is set, and Epoch never sets that
 * flag itself, so the callback has to end the search, for example through StopSearch or
 * PutOneBack. Searchers are pooled, each owns its own graph and queue, and Reset clears them
 * between uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
[Hotfix]
public class FloodSearcher
{
	private EntityController ec;

	private FloodGraph m_floodGraph;

	private APriorityQueue m_priorityQueue;

	private bool m_searchFinished;

	private Action<FloodSearcher, FloodNode> m_onSearchResultReady;

	private int m_startX;

	private int m_startY;

	private int m_endX;

	private int m_endY;

	private bool m_stopAtDestination;

	public static int maxDebugCounter = 0;

	public static int debugCounter = 0;

	private static Stack<FloodSearcher> m_searcherPool = new Stack<FloodSearcher>();

	[XLua.BlackList]
	public FloodSearcher()
	{
		this.m_floodGraph = FloodGraph.GetOne();
		this.m_priorityQueue = BinaryTreePriorityQueue.GetOne();
		this.m_searchFinished = true;
	}

	private void AddToOpen(FloodNode node)
	{
		this.m_priorityQueue.Add(node);
	}

	/// <summary>
	/// Reports every popped node, not just the destination, and sets isFinalDestination when the
	/// node matches the end cell; when the open queue is empty it reports null instead.
	/// </summary>
	private void Epoch()
	{
		if (!this.m_searchFinished)
		{
			FloodNode floodNode = null;
			if (this.m_priorityQueue.Count() > 0)
			{
				floodNode = this.GetBestFromOpen();
				if (floodNode.worldX == this.m_endX && floodNode.worldY == this.m_endY)
				{
					floodNode.isFinalDestination = true;
					this.m_onSearchResultReady(this, floodNode);
				}
				else
				{
					this.m_onSearchResultReady(this, floodNode);
				}
				FloodNode neighbour = null;
				bool isDiagonal = false;
				int stepCost = 0;
				int x = 0;
				int y = 0;
				for (int dx = -1; dx < 2; dx++)
				{
					x = floodNode.worldX + dx;
					if (x >= 0 && 60 > x)
					{
						for (int dy = -1; dy < 2; dy++)
						{
							y = floodNode.worldY + dy;
							if (y >= 0 && 60 > y)
							{
								// Skips the centre cell, leaving up to eight neighbours, fewer at
								// the grid edge; visited nodes are final and never reconsidered.
								if (dx != 0 || dy != 0)
								{
									neighbour = this.m_floodGraph.GetNode(x, y);
									if (!neighbour.visited)
									{
										if (dx != 0 && dy != 0)
										{
											isDiagonal = true;
										}
										else
										{
											isDiagonal = false;
										}
										stepCost = this.ec.GetFloodSearchGridCost(neighbour, isDiagonal);
										int costFromStart = floodNode.costFromStart + stepCost;
										// A neighbour is updated only on a strictly cheaper path.
										// For example, a current cost of 10, a step cost of 14 and
										// an estimate of 30 give costFromStart 24 and queue weight
										// 54.
										if (neighbour.costFromStart > costFromStart)
										{
											int totalCost = costFromStart + this.ec.ApproximateCostToTarget(neighbour, this.m_endX, this.m_endY);
											this.m_priorityQueue.UpdateOrAdd(neighbour, totalCost);
											neighbour.costFromStart = costFromStart;
											neighbour.costToEnd = totalCost;
											neighbour.parent = floodNode;
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				this.m_onSearchResultReady(this, floodNode);
			}
		}
	}

	private FloodNode GetBestFromOpen()
	{
		FloodNode floodNode = this.m_priorityQueue.PopBest() as FloodNode;
		floodNode.visited = true;
		return floodNode;
	}

	/// <summary>
	/// Reuses a pooled searcher when one exists; either way it binds ec and calls Reset, so graph,
	/// queue and callback start empty.
	/// </summary>
	public static FloodSearcher GetOne(EntityController ec)
	{
		FloodSearcher floodSearcher;
		if (FloodSearcher.m_searcherPool.Count == 0)
		{
			floodSearcher = new FloodSearcher();
			FloodSearcher.debugCounter++;
		}
		else
		{
			floodSearcher = FloodSearcher.m_searcherPool.Pop();
		}
		floodSearcher.ec = ec;
		floodSearcher.Reset();
		return floodSearcher;
	}

	public static void InitPool(int num)
	{
		for (int i = 0; i < num; i++)
		{
			FloodSearcher.m_searcherPool.Push(new FloodSearcher());
		}
	}

	public static void PutOneBack(FloodSearcher searcher)
	{
		searcher.StopSearch();
		FloodSearcher.m_searcherPool.Push(searcher);
	}

	public void Reset()
	{
		this.m_searchFinished = true;
		this.m_stopAtDestination = false;
		this.m_floodGraph.Clear();
		this.m_priorityQueue.Clear();
		this.m_onSearchResultReady = null;
	}

	/// <summary>
	/// Reuses the start and end cells set by an earlier call, since it does not assign them.
	/// </summary>
	public void Search(Action<FloodSearcher, FloodNode> OnSearchResultReady)
	{
		this.m_stopAtDestination = false;
		this.m_onSearchResultReady = OnSearchResultReady;
		this.StartSearch();
	}

	public void Search(int startX, int startY, int endX, int endY, Action<FloodSearcher, FloodNode> OnSearchResultReady, bool immediate = true)
	{
		// An invalid end cell returns without ever calling the callback.
		if (!Main.GetInstance().GetWorld().IsValid(endX, endY))
		{
			return;
		}
		this.m_endX = endX;
		this.m_endY = endY;
		this.m_startX = startX;
		this.m_startY = startY;
		this.m_stopAtDestination = true;
		this.m_onSearchResultReady = OnSearchResultReady;
		FloodNode node = this.m_floodGraph.GetNode(this.m_endX, this.m_endY);
		// If an earlier flood on this graph already visited the end cell, the result is reported
		// at once without searching; if a search is still running, nothing new starts.
		if (node.visited)
		{
			this.m_onSearchResultReady(this, node);
		}
		else if (this.m_searchFinished)
		{
			if (immediate)
			{
				this.StartSearch();
			}
			else
			{
				Main.GetInstance().battleCoroutines.StartCoroutine(this.StartSearchDebug());
			}
		}
	}

	public bool ShowDebug()
	{
		return this.ec.debugC == 392 && Main.GetInstance().GetFixedUpdateCount() > 500;
	}

	private void StartSearch()
	{
		this.m_searchFinished = false;
		int worldX = this.m_startX;
		int worldY = this.m_startY;
		FloodNode node = this.m_floodGraph.GetNode(worldX, worldY);
		node.costFromStart = 0;
		if (this.m_stopAtDestination)
		{
			node.costToEnd = this.ec.ApproximateCostToTarget(node, this.m_endX, this.m_endY);
		}
		this.AddToOpen(node);
		do
		{
			this.Epoch();
		}
		while (!this.m_searchFinished);
	}

	private IEnumerator StartSearchDebug()
	{
		this.m_searchFinished = false;
		int worldX = this.m_startX;
		int worldY = this.m_startY;
		FloodNode node = this.m_floodGraph.GetNode(worldX, worldY);
		node.costFromStart = 0;
		if (this.m_stopAtDestination)
		{
			node.costFromStart += this.ec.ApproximateCostToTarget(node, this.m_endX, this.m_endY);
		}
		this.AddToOpen(node);
		while (true)
		{
			for (int i = 0; i < 2; i++)
			{
				this.Epoch();
				if (this.m_searchFinished)
				{
					yield break;
				}
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public void StopSearch()
	{
		this.m_searchFinished = true;
	}
}
