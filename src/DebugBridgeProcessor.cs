/// <summary>
/// Has no behaviour beyond letting a Lua hotfix hook run on construction.
/// </summary>
public class DebugBridgeProcessor
{
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

    public DebugBridgeProcessor()
    {
        // Hotfix: [Start] 自动增加构造函数赋值[2015-12-26 18:55:55]
        if (_c__Hitfix0_ctor != null) _c__Hitfix0_ctor(this);
        // Hotfix: [End] 自动增加构造函数赋值[2015-12-26 18:55:55]
    }
}
