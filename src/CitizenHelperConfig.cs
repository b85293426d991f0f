/// <summary>
/// Holds two settings read from an XML node, each defaulting when absent.
/// </summary>
public class CitizenHelperConfig
{
	public int nationLevel;

	public bool nationSpecific;

	public CitizenHelperConfig(BXmlNode config)
	{
		nationLevel = Util.XmlInt(config, "nationLevel", 0);
		nationSpecific = Util.XmlBool(config, "nationSpecific", false);
	}
}
