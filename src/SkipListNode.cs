/*
 * A pooled skip-list element holding a weighted object and five level links. The constructor
 * creates each link once and points its owner back at this node.
 */
using System.Collections.Generic;
using XLua;
[Hotfix]
public class SkipListNode
{
	public IWeightedObject weightedObj;

	public SkipListLinkedListNode[] linkedListLevels;

	public static Stack<SkipListNode> m_nodePool = new Stack<SkipListNode>();

	public static int debugCounter = 0;

	[XLua.BlackList]
	public SkipListNode()
	{
		this.linkedListLevels = new SkipListLinkedListNode[5];
		for (int i = 0; i < 5; i++)
		{
			this.linkedListLevels[i] = new SkipListLinkedListNode();
			this.linkedListLevels[i].owner = this;
		}
	}

	/// <summary>
	/// Takes a node from the pool or creates one, counting creations in debugCounter, then clears
	/// all forward links and attaches weightedObj.
	/// </summary>
	public static SkipListNode GetOne(IWeightedObject weightedObj)
	{
		SkipListNode skipListNode = null;
		if (SkipListNode.m_nodePool.Count == 0)
		{
			skipListNode = new SkipListNode();
			SkipListNode.debugCounter++;
		}
		else
		{
			skipListNode = SkipListNode.m_nodePool.Pop();
		}
		skipListNode.Reset();
		skipListNode.weightedObj = weightedObj;
		return skipListNode;
	}

	public int GetWeight()
	{
		return this.weightedObj.GetWeight();
	}

	public static void InitPool(int num)
	{
		for (int i = 0; i < num; i++)
		{
			SkipListNode.m_nodePool.Push(new SkipListNode());
		}
	}

	/// <summary>
	/// Pushes without clearing; GetOne resets the links and replaces the object on reuse.
	/// </summary>
	public static void PutOneBack(SkipListNode node)
	{
		SkipListNode.m_nodePool.Push(node);
	}

	public void Reset()
	{
		for (int i = 0; i < 5; i++)
		{
			this.linkedListLevels[i].next = null;
		}
	}

	public void SetWeight(int newWeight)
	{
		this.weightedObj.SetWeight(newWeight);
	}
}
