/// <summary>
/// A request for alliance help to speed up one building, known by its unique id.
/// </summary>
public class SpeedUpRequestMessage : StandardMessage
{
    public int uniqueEntityId;
    public int capacity;
}
