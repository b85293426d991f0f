/// <summary>
/// Reads a defender type and a target type from an XML node; the target type defaults to
/// ground_unit.
/// </summary>
public class TrapHelperConfig
{
	public TagEnum defenderType; 
	public TagEnum targetType;

	public TrapHelperConfig(BXmlNode config)
	{
		this.defenderType = Util.XmlTagEnumNoEdit(config, "defenderType");
		this.targetType = Util.XmlTagEnum(config, "targetType", TagEnum.ground_unit);
	}
}
