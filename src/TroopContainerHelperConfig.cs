/*
 * Empty config class whose constructor only calls its XLua hotfix hook when one is assigned.
 */
using System.Xml.Serialization;

public class TroopContainerHelperConfig
{
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

    public TroopContainerHelperConfig()
    {
        if (_c__Hitfix0_ctor != null) { _c__Hitfix0_ctor(this); } ;
    }
}
