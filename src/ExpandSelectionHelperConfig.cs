/// <summary>
/// Carries no settings; its constructor does nothing.
/// </summary>
public class ExpandSelectionHelperConfig
{
	public ExpandSelectionHelperConfig()
	{
	}
}
