/// <summary>
/// Has no fields or behaviour beyond a public parameterless constructor.
/// </summary>
public class TendHelperConfig
{
	public TendHelperConfig()
	{
	}
}
