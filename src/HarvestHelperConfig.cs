/*
 * Reads a resource tag from an XML config node, plus maximum-resource and rate tags that take
 * TagEnum.NULL as their default; if a hotfix delegate is assigned, it runs after these reads.
 */
using UnityEngine;

public class HarvestHelperConfig
{
    public TagEnum resourceKey;
    public TagEnum maxResourceKey;
    public TagEnum resourceRate;

	
	private static XLua.__Gen_Hotfix_Delegate84 _c__Hitfix0_ctor;

	public HarvestHelperConfig(BXmlNode config)
	{
		resourceKey = Util.XmlTagEnumNoEdit(config, "resource");
        maxResourceKey = Util.XmlTagEnum(config, "maxResource", TagEnum.NULL);
        resourceRate = Util.XmlTagEnum(config, "resourceRate", TagEnum.NULL);

		if (_c__Hitfix0_ctor != null) 
        {
            _c__Hitfix0_ctor(this, config);
        }
	}
}
