/// <summary>
/// Currency of a sale price. The config gives it as a number, and a missing price reads 0, so
/// NONE is 0.
/// </summary>
public enum BUY_TYPE
{
	NONE,
	RMB,
	GEM,
	FOOD,
	GOLD,
	OIL,
}
