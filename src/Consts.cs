/// <summary>
/// The shared success status of the world-war calls, and localised texts by key.
/// </summary>
public static class Consts
{
    public const int SUCCESS = 0;

    public static string Get(string key)
    {
        return Main.GetInstance().miscMessagesMgr.GetWithLoc(key);
    }
}
