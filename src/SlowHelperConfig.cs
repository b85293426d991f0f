/*
 * Reads a slow helper's settings from an XML node: defenderType with no default, and targetType
 * defaulting to ground_unit, then runs the constructor hotfix if one is set.
 */
using XLua;

public class SlowHelperConfig
{
	public TagEnum defenderType;

	public TagEnum targetType;

	public SlowHelperConfig(BXmlNode config)
	{
		this.defenderType = Util.XmlTagEnumNoEdit(config, "defenderType");
		this.targetType = Util.XmlTagEnum(config, "targetType", TagEnum.ground_unit);
		if (SlowHelperConfig._c__Hitfix0_ctor != null)
		{
			SlowHelperConfig._c__Hitfix0_ctor(this, config);
		}
	}

	// Hotfix delegates

	private static __Gen_Hotfix_Delegate84 _c__Hitfix0_ctor;
}
