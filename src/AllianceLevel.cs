/// <summary>
/// Alliance level; INITIATE is the only value and also the zero default.
/// </summary>
public enum AllianceLevel
{
	INITIATE,
}
