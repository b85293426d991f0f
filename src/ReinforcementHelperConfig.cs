/// <summary>
/// Empty settings type for ReinforcementHelper; it holds no fields.
/// </summary>
public class ReinforcementHelperConfig
{
	public ReinforcementHelperConfig()
	{
	}
}
