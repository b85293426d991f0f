/// <summary>
/// How a bag item changed; bag listeners get it with the item.
/// </summary>
public enum BagState
{
	None,
	Add,
	Remove,
	Change,
	bagNil,
}
