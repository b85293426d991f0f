/// <summary>
/// Configuration class with no settings; it has only an empty constructor.
/// </summary>
public class EmissaryGuardHelperConfig : object
{
    public EmissaryGuardHelperConfig() : base()
    {
        return;
    }
}
