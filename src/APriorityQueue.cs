/*
 * Defines the operations of a weighted priority queue. The shown implementations back it with a
 * binary heap or a plain list, and both treat the lowest weight as best.
 */
using System;
using UnityEngine;

public abstract class APriorityQueue
{
	public abstract void Add(IWeightedObject obj);

	public abstract void Clear();

	public abstract bool Contains(IWeightedObject obj);

	public abstract int Count();

	public abstract IWeightedObject PeekBest();

	public abstract IWeightedObject PopBest();

	public abstract void UpdateOrAdd(IWeightedObject obj, int newWeight);

	/// <summary>
	/// Fills the queue with num random weights, then reweights the current best num times through
	/// UpdateOrAdd, then pops everything, logging each step so the order can be checked by eye.
	/// </summary>
	public static void Test(APriorityQueue queue, int num)
	{
		for (int i = 0; i < num; i++)
		{
			int value = Util.RandomRangeForBattle(0, 10000);
			UnityEngine.Debug.Log("val: " + value.ToString());
			queue.Add(TestWeightedNode.GetOne(value));
		}
		for (int j = 0; j < num; j++)
		{
			IWeightedObject weightedObject = queue.PeekBest();
			UnityEngine.Debug.Log("best: " + weightedObject.GetWeight().ToString());
			int newValue = Util.RandomRangeForBattle(0, 10000);
			UnityEngine.Debug.Log("newval: " + newValue.ToString());
			queue.UpdateOrAdd(weightedObject, newValue);
		}
		while (queue.Count() > 0)
		{
			UnityEngine.Debug.Log(queue.PopBest().GetWeight().ToString());
		}
	}
}
