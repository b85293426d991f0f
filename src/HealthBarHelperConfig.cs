/*
 * Carries no settings; constructing it only runs the hotfix delegate if one is assigned.
 */
using UnityEngine;

public class HealthBarHelperConfig
{
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

    public HealthBarHelperConfig()
    {
		if (_c__Hitfix0_ctor != null) 
        {
            _c__Hitfix0_ctor(this);
        }
    }
}
