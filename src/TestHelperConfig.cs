/*
 * Constructor ignores config unless its XLua hotfix delegate is set, which then receives it.
 */
using UnityEngine;
using XLua;
public class TestHelperConfig
{
	[CSharpCallLua]
	private static XLua.__Gen_Hotfix_Delegate84 _c__Hitfix0_ctor = null;
	public TestHelperConfig(BXmlNode config)
	{

		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor(this, config);
			return;
		}
	}
}
