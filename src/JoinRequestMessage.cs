/// <summary>
/// A player's request to join the alliance, shown to its officers.
/// </summary>
public class JoinRequestMessage : StandardMessage
{
}
