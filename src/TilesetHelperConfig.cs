/*
 * Constructor does nothing unless its XLua hotfix delegate is set.
 */
using XLua;
public class TilesetHelperConfig
{
	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor = null;
	public TilesetHelperConfig()
	{
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this);
			return;
		}
	}
}
