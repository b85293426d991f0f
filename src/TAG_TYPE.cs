/// <summary>
/// Tag kinds with explicit values 0 to 4; NONE is the default.
/// </summary>
public enum TAG_TYPE
{
	NONE        = 0,
	DAILY_WELFARE = 1,
	DISCOUNT_SALE = 2,
	TAG_TYPE3   = 3,
	TAG_TYPE4   = 4,
}
