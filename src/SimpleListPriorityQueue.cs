/*
 * Implements the priority queue as an unordered list. Adding appends to the list, and finding the
 * best scans every element for the lowest weight, so peeks and pops take time linear in the count.
 * Queues are pooled through GetOne and PutOneBack.
 */
using System;
using System.Collections.Generic;
using XLua;
[Hotfix]
public class SimpleListPriorityQueue : APriorityQueue
{
	private List<IWeightedObject> m_objects;

	private static Stack<SimpleListPriorityQueue> m_pool = new Stack<SimpleListPriorityQueue>();

	[XLua.BlackList]
	public SimpleListPriorityQueue()
	{
		this.m_objects = new List<IWeightedObject>();
	}

	public override void Add(IWeightedObject obj)
	{
		this.m_objects.Add(obj);
	}

	public override void Clear()
	{
		this.m_objects.Clear();
	}

	public override bool Contains(IWeightedObject weightedObj)
	{
		foreach (IWeightedObject current in this.m_objects)
		{
			if (current == weightedObj)
			{
				return true;
			}
		}
		return false;
	}

	public override int Count()
	{
		return this.m_objects.Count;
	}

	public static SimpleListPriorityQueue GetOne()
	{
		if (SimpleListPriorityQueue.m_pool.Count == 0)
		{
			return new SimpleListPriorityQueue();
		}
		SimpleListPriorityQueue simpleListPriorityQueue = SimpleListPriorityQueue.m_pool.Pop();
		simpleListPriorityQueue.Clear();
		return simpleListPriorityQueue;
	}

	/// <summary>
	/// Strict less-than keeps the earliest of equal weights; an empty list returns null.
	/// </summary>
	public override IWeightedObject PeekBest()
	{
		float bestWeight = float.MaxValue;
		IWeightedObject result = null;
		foreach (IWeightedObject current in this.m_objects)
		{
			float weight = (float)current.GetWeight();
			if (weight < bestWeight)
			{
				result = current;
				bestWeight = weight;
			}
		}
		return result;
	}

	/// <summary>
	/// On an empty queue PeekBest gives null, which is not in the list, so null is returned and
	/// nothing changes.
	/// </summary>
	public override IWeightedObject PopBest()
	{
		IWeightedObject weightedObject = this.PeekBest();
		this.TryRemove(weightedObject);
		return weightedObject;
	}

	public static void PutOneBack(SimpleListPriorityQueue queue)
	{
		SimpleListPriorityQueue.m_pool.Push(queue);
	}

	/// <summary>
	/// Throws when any popped weight is smaller than the one before it, then returns the queue to
	/// the pool.
	/// </summary>
	public static void Test(int num)
	{
		SimpleListPriorityQueue queue = SimpleListPriorityQueue.GetOne();
		for (int i = 0; i < num; i++)
		{
			queue.Add(new TestWeightedNode(Util.RandomRangeForBattle(0, 10000)));
		}
		IWeightedObject previous = queue.PopBest();
		while (queue.Count() > 0)
		{
			IWeightedObject next = queue.PopBest();
			if (previous.GetWeight() > next.GetWeight())
			{
				throw new Exception("Sort error");
			}
			previous = next;
		}
		SimpleListPriorityQueue.PutOneBack(queue);
	}

	public bool TryRemove(IWeightedObject obj)
	{
		if (!this.m_objects.Contains(obj))
		{
			return false;
		}
		this.m_objects.Remove(obj);
		return true;
	}

	/// <summary>
	/// Removing and re-appending moves the object to the end of the list, which changes which
	/// object wins a tie in PeekBest.
	/// </summary>
	public override void UpdateOrAdd(IWeightedObject obj, int newWeight)
	{
		if (this.m_objects.Contains(obj))
		{
			this.m_objects.Remove(obj);
		}
		obj.SetWeight(newWeight);
		this.m_objects.Add(obj);
	}
}
