/// <summary>
/// An empty configuration class; it declares no fields or members.
/// </summary>
public class EntityColorHelperConfig
{
}
