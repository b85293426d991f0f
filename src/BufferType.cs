/// <summary>
/// What an activity buffer changes: a resource cost, a production amount or a time.
/// </summary>
public enum BufferType
{
	resource,
	production,
	time,
}
