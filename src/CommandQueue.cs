/// <summary>
/// Queue that the map editor's build menu sends its commands through.
/// </summary>
public class CommandQueue
{
}
