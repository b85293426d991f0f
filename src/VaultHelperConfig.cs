/// <summary>
/// Empty vault configuration type with no fields and an empty constructor.
/// </summary>
public class VaultHelperConfig
{
	public VaultHelperConfig()
	{
	}
}
