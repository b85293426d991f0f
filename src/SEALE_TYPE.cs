/// <summary>
/// Sale kinds with explicit values; NONE is 0 and therefore the default.
/// </summary>
public enum SEALE_TYPE
{
	NONE       = 0,
	DISCOUNT   = 1,
	PROMOTION  = 2,
}
