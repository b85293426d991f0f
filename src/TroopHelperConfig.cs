/// <summary>
/// Holds troop settings read from an XML node, with defaults of false and 0 when nationSpecific,
/// nationLevel or attackAnimations are absent.
/// </summary>
public class TroopHelperConfig
{
	public TroopHelperConfig (BXmlNode config)
	{
		nationSpecific = Util.XmlBool(config, "nationSpecific", false);
		nationLevel = Util.XmlInt(config, "nationLevel", 0);
		attackAnimations = Util.XmlInt(config, "attackAnimations", 0);
		ai = Util.XmlTagEnumNoEdit(config, "ai");
	}

	public bool nationSpecific;
	public int nationLevel;
	public int attackAnimations;
	public TagEnum ai;
}
