/// <summary>
/// Declares an empty configuration type with no fields or behavior.
/// </summary>
public class TollCollectorHelperConfig
{
}
