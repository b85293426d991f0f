/// <summary>
/// The kinds of load the loading bar is registered for.
/// </summary>
public static class LoadMgr
{
    public enum LoadMgrType
    {
        BATTLE_VILLAGE_OTHER_PARAM
    }
}
