/// <summary>
/// Holds no settings, and its constructor takes no config.
/// </summary>
public class DecorationHelperConfig
{
	public DecorationHelperConfig()
	{
	}
}
