/// <summary>
/// Holds no settings and is built without arguments for the ammo bar helper.
/// </summary>
public class AmmoBarHelperConfig
{
    public AmmoBarHelperConfig()
    {
    }
}
