/*
 * Hands out reusable search results, each holding a target, an optional original non-wall target,
 * a path of points and the gates along it. Instances are popped from a static stack when one is
 * available, or else built with fresh lists, and are reset before the overloads fill their fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetSelectorSearchResult
{
	public EntityController originalNonWallTarget;

	public EntityController target;

	public List<Vector3> path;

	public List<EntityController> gatesOnPath;

	/// <summary>
	/// Shared by every caller; GetOne only pops from it.
	/// </summary>
	private static Stack<TargetSelectorSearchResult> m_pool = new Stack<TargetSelectorSearchResult>();

	public static TargetSelectorSearchResult GetOne()
	{
		TargetSelectorSearchResult targetSelectorSearchResult;
		if (m_pool.Count > 0)
		{
			targetSelectorSearchResult = m_pool.Pop();
		}
		else
		{
			targetSelectorSearchResult = new TargetSelectorSearchResult();
			// Runs only for new instances, so Reset always finds lists to clear.
			targetSelectorSearchResult.Init();
		}
		targetSelectorSearchResult.Reset();
		return targetSelectorSearchResult;
	}

	public static TargetSelectorSearchResult GetOne(EntityController target)
	{
		TargetSelectorSearchResult one = GetOne();
		one.target = target;
		return one;
	}

	public static TargetSelectorSearchResult GetOne(EntityController target, List<Vector3> path, List<EntityController> gates)
	{
		TargetSelectorSearchResult one = GetOne();
		one.target = target;
		// The caller's list replaces the held one rather than being copied, so a later Reset
		// clears the caller's list.
		one.path = path;
		one.gatesOnPath = gates;
		return one;
	}

	public static TargetSelectorSearchResult GetOne(EntityController originalNonWallTarget, EntityController target, List<Vector3> path, List<EntityController> gates)
	{
		TargetSelectorSearchResult one = GetOne();
		one.originalNonWallTarget = originalNonWallTarget;
		one.target = target;
		one.path = path;
		one.gatesOnPath = gates;
		return one;
	}

	public void Init()
	{
		path = new List<Vector3>();
		gatesOnPath = new List<EntityController>();
	}

	public void Reset()
	{
		originalNonWallTarget = null;
		target = null;
		// Throws if path or gatesOnPath was set to null.
		path.Clear();
		gatesOnPath.Clear();
	}
}
