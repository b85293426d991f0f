/// <summary>
/// Reads the replacement entity type from the "replaceType" element.
/// </summary>
public class ReplaceOnBuiltHelperConfig
{
	public TagEnum replaceType;

	public ReplaceOnBuiltHelperConfig(BXmlNode config)
	{
		this.replaceType = Util.XmlTagEnumNoEdit(config, "replaceType");
	}
}
