/*
 * A reusable slot that holds one weighted object for a heap array; a static stack, filled by
 * InitPool and PutOneBack, serves as the pool.
 */
using System.Collections.Generic;
using XLua;
[Hotfix]
public class BinaryTreeNode
{
	public IWeightedObject weightedObj;

	public static Stack<BinaryTreeNode> m_nodePool = new Stack<BinaryTreeNode>();

	public static int debugCounter = 0;

	[XLua.BlackList]
	public BinaryTreeNode()
	{
	}

	/// <summary>
	/// Delegates to the held object, so it throws once the slot has been Reset to null.
	/// </summary>
	public int GetWeight()
	{
		return this.weightedObj.GetWeight();
	}

	public static void InitPool(int num)
	{
		for (int i = 0; i < num; i++)
		{
			BinaryTreeNode.m_nodePool.Push(new BinaryTreeNode());
		}
	}

	public static void PutOneBack(BinaryTreeNode node)
	{
		BinaryTreeNode.m_nodePool.Push(node);
	}

	public void Reset()
	{
		this.weightedObj = null;
	}

	public void SetWeight(int newWeight)
	{
		this.weightedObj.SetWeight(newWeight);
	}
}
