/*
 * One forward link of a skip-list node, pointing back to its owner.
 */
using XLua;
[Hotfix]
public class SkipListLinkedListNode
{
	public SkipListLinkedListNode next;

	public SkipListNode owner;

	[XLua.BlackList]
	public SkipListLinkedListNode()
	{
	}
}
