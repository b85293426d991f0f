/// <summary>
/// Empty class with no fields or members, so it carries no settings.
/// </summary>
public class DamageHelperConfig
{
}
