/*
 * Supplies flood-search step costs for an entity and runs a flood search when its movement
 * completes. Each public method first checks its static XLua hotfix delegate and, when one is set,
 * passes the call to it and returns without running the C# body. InitOnceOnCreateNew must run
 * before OnMoveComplete, because it fetches the searcher that OnMoveComplete uses.
 */
using System;
using UnityEngine;
using XLua;
public class TestHelper : IHelper
{
	private EntityController ec;
	private FloodSearcher m_floodSearcher;

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor = null;
	public TestHelper(EntityController ec)
	{
		this.ec = ec;

		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this, ec);
			return;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate118 __Hitfix0_GetFloodSearchGridCost = null;
	/// <summary>
	/// Maps the grid codes at the node to a cost. Open ground costs 10. A blocked cell costs 15 if
	/// partially blocked, 40 if a wall, and 500 otherwise. A road bit overrides all of these with
	/// 1, or with 10 on a diagonal step.
	/// </summary>
	public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
	{
		if (__Hitfix0_GetFloodSearchGridCost != null)
		{
			return __Hitfix0_GetFloodSearchGridCost(this, node, isDiagonal);
		}

		{
			int codes = Main.GetInstance().GetWorld().GetCodes(node.worldX, node.worldY);
			int result = 0;
			bool isRoad = World.CheckCodeBit(codes, World.GridCode.Road);
			if (World.CheckCodeBit(codes, World.GridCode.Blocked))
			{
				if (World.CheckCodeBit(codes, World.GridCode.PartialBlocked))
				{
					result = 15;
				}
				else
				{
					if (World.CheckCodeBit(codes, World.GridCode.Wall))
					{
						result = 40;
					}
					else
					{
						result = 500;
					}
				}
			}
			else
			{
				result = 10;
			}
			if (isRoad)
			{
				if (isDiagonal)
				{
					result = 10;
				}
				else
				{
					result = 1;
				}
			}
			// Diagonal costs are scaled by about the square root of two and truncated: 10 gives
			// 14, 15 gives 21, 40 gives 56 and 500 gives 707.
			if (isDiagonal)
			{
				result = (int)((float)result * 1.41423f);
			}
			return result;
		}
	}

	static private System.Action<FloodSearcher, FloodNode> apo;
	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitOnceOnCreateNew = null;
	public void InitOnceOnCreateNew()
	{
		if (__Hitfix0_InitOnceOnCreateNew != null)
		{
			__Hitfix0_InitOnceOnCreateNew(this);
			return;
		}

		m_floodSearcher = FloodSearcher.GetOne(ec);
		m_floodSearcher.Reset();
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnFixedUpdate = null;
	public void OnFixedUpdate()
	{
		if (__Hitfix0_OnFixedUpdate != null)
		{
			__Hitfix0_OnFixedUpdate(this);
			return;
		}
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate17 app;
	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnMoveComplete = null;
	public void OnMoveComplete()
	{
		if (__Hitfix0_OnMoveComplete != null)
		{
			__Hitfix0_OnMoveComplete(this);
			return;
		}

		// The callback does no work in C#; for each node it only forwards to the static app
		// delegate when that delegate is set.
		m_floodSearcher.Search(delegate(FloodSearcher searcher, FloodNode searchNode)
		{
			if (app != null)
			{
				app(searcher, searchNode);
				return;
			}
		});
	}

	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate102 __Hitfix0_OnMoving = null;
	public void OnMoving(UnityEngine.Vector3 position)
	{
		if (__Hitfix0_OnMoving != null)
		{
			__Hitfix0_OnMoving(this, position);
			return;
		}
	}
}
