/// <summary>
/// Tab of the bag window.
/// </summary>
public enum BagTag
{
	none,
	all,
	materials,
	equip,
	gift,
	culture,
}
