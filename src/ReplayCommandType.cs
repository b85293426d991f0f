/// <summary>
/// Replay command kinds: TROOP_REQUEST is 0 and TROOP_SPELL is 1.
/// </summary>
public enum ReplayCommandType
{
	TROOP_REQUEST,
	TROOP_SPELL,
}
