/*
 * Constructor does nothing unless its XLua hotfix delegate is set.
 */
using XLua;
public class TownHallHelperConfig
{
	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor = null;
	public TownHallHelperConfig()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this);
			return;
		}
	}
}
