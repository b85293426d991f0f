/// <summary>
/// Holds no data; its parameterless constructor does nothing.
/// </summary>
public class SummonAnimalsHelperConfig
{
    public SummonAnimalsHelperConfig()
    {
    }
}
