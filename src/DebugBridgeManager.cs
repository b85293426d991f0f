/*
 * Component whose constructor only forwards the new instance to the XLua constructor hook when one
 * is set.
 */
using UnityEngine;

public class DebugBridgeManager : MonoBehaviour
{
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

    public DebugBridgeManager()
    {
        // Hotfix: [Start] 自动增加构造函数赋值[2015-12-26 18:55:55]
        if (_c__Hitfix0_ctor != null) _c__Hitfix0_ctor(this);
        // Hotfix: [End] 自动增加构造函数赋值[2015-12-26 18:55:55]
    }
}
