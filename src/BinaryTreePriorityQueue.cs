/*
 * Implements a min-heap priority queue over a fixed array of 3601 pre-allocated node slots. Slot 0
 * is the root, m_nextIndex is both the count and the next free slot, and lower weight means
 * better. Add places an object at the end and sifts it up, PopBest moves the last object to the
 * root and sifts it down, and UpdateOrAdd finds the object by a linear scan and sifts it whichever
 * way its new weight moved. Slots never move; only their weightedObj references do. Init must run
 * first because it creates m_nodes, and GetOne does this for new queues.
 */
using System.Collections.Generic;
using XLua;
[Hotfix]
public class BinaryTreePriorityQueue : APriorityQueue
{
	private int m_nextIndex;

	private int m_maxIndex;

	private BinaryTreeNode[] m_nodes;

	private static Stack<BinaryTreePriorityQueue> m_pool = new Stack<BinaryTreePriorityQueue>();

	[XLua.BlackList]
	public BinaryTreePriorityQueue()
	{
	}

	/// <summary>
	/// The array is never grown, so adding a 3602nd object throws IndexOutOfRangeException.
	/// </summary>
	public override void Add(IWeightedObject obj)
	{
		this.m_nodes[this.m_nextIndex].weightedObj = obj;
		this.PerformUpHeap(this.m_nextIndex);
		this.m_nextIndex++;
		this.m_maxIndex = ((this.m_nextIndex <= this.m_maxIndex) ? this.m_maxIndex : this.m_nextIndex);
	}

	public override void Clear()
	{
		for (int i = 0; i < this.m_nextIndex; i++)
		{
			this.m_nodes[i].Reset();
		}
		this.m_nextIndex = 0;
		this.m_maxIndex = 0;
	}

	public override bool Contains(IWeightedObject obj)
	{
		for (int i = 0; i < this.m_nextIndex; i++)
		{
			if (this.m_nodes[i].weightedObj == obj)
			{
				return true;
			}
		}
		return false;
	}

	public override int Count()
	{
		return this.m_nextIndex;
	}

	private int GetLeftChild(int index)
	{
		return index * 2;
	}

	/// <summary>
	/// Returns the lighter of the two children of index, or -1 when the left child lies beyond
	/// m_nextIndex, and never picks an empty slot (null object) as the right child. Children are
	/// index*2 and index*2+1, so index 0 counts itself as its left child and slot 1 as its right.
	/// For example, with weight 5 at slot 0 and 3 at slot 1 it returns 1.
	/// </summary>
	private int GetMinChild(int index)
	{
		int leftChild = this.GetLeftChild(index);
		int rightChild = leftChild + 1;
		if (leftChild > this.m_nextIndex)
		{
			return -1;
		}
		if (rightChild <= this.m_nextIndex && this.m_nodes[rightChild].weightedObj != null && this.m_nodes[rightChild].GetWeight() < this.m_nodes[leftChild].GetWeight())
		{
			return rightChild;
		}
		return leftChild;
	}

	public static BinaryTreePriorityQueue GetOne()
	{
		if (BinaryTreePriorityQueue.m_pool.Count == 0)
		{
			BinaryTreePriorityQueue binaryTreePriorityQueue = new BinaryTreePriorityQueue();
			binaryTreePriorityQueue.Init();
			return binaryTreePriorityQueue;
		}
		BinaryTreePriorityQueue binaryTreePriorityQueue2 = BinaryTreePriorityQueue.m_pool.Pop();
		binaryTreePriorityQueue2.Clear();
		return binaryTreePriorityQueue2;
	}

	private int GetParent(int index)
	{
		if (index == 0)
		{
			return -1;
		}
		return index / 2;
	}

	private int GetRightChild(int index)
	{
		return index * 2 + 1;
	}

	public void Init()
	{
		this.m_nodes = new BinaryTreeNode[3601];
		for (int i = 0; i < 3601; i++)
		{
			this.m_nodes[i] = new BinaryTreeNode();
		}
		this.m_nextIndex = 0;
	}

	public override IWeightedObject PeekBest()
	{
		return this.m_nodes[0].weightedObj;
	}

	private void PerformDownHeap(int index)
	{
		IWeightedObject weightedObj = this.m_nodes[index].weightedObj;
		for (int child = this.GetMinChild(index); child != -1; child = this.GetMinChild(child))
		{
			if (this.m_nodes[child].weightedObj == null || this.m_nodes[child].GetWeight() >= weightedObj.GetWeight())
			{
				break;
			}
			this.m_nodes[index].weightedObj = this.m_nodes[child].weightedObj;
			index = child;
		}
		this.m_nodes[index].weightedObj = weightedObj;
	}

	private void PerformUpHeap(int index)
	{
		IWeightedObject weightedObj = this.m_nodes[index].weightedObj;
		for (int parent = this.GetParent(index); parent != -1; parent = this.GetParent(parent))
		{
			if (weightedObj.GetWeight() >= this.m_nodes[parent].GetWeight())
			{
				break;
			}
			this.m_nodes[index].weightedObj = this.m_nodes[parent].weightedObj;
			index = parent;
		}
		this.m_nodes[index].weightedObj = weightedObj;
	}

	/// <summary>
	/// Needs a non-empty queue: at Count 0 the index m_nextIndex - 1 is -1 and the array access
	/// throws.
	/// </summary>
	public override IWeightedObject PopBest()
	{
		IWeightedObject weightedObj = this.m_nodes[0].weightedObj;
		this.m_nodes[0].weightedObj = this.m_nodes[this.m_nextIndex - 1].weightedObj;
		this.m_nodes[this.m_nextIndex - 1].Reset();
		this.m_nextIndex--;
		this.PerformDownHeap(0);
		return weightedObj;
	}

	public override void UpdateOrAdd(IWeightedObject searchObj, int newWeight)
	{
		for (int i = 0; i < this.m_nextIndex; i++)
		{
			if (this.m_nodes[i].weightedObj == searchObj)
			{
				if (newWeight > searchObj.GetWeight())
				{
					searchObj.SetWeight(newWeight);
					this.PerformDownHeap(i);
				}
				else
				{
					searchObj.SetWeight(newWeight);
					this.PerformUpHeap(i);
				}
				return;
			}
		}
		searchObj.SetWeight(newWeight);
		this.Add(searchObj);
	}
}
