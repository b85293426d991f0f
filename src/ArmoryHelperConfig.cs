using System.Collections.Generic;

/// <summary>
/// The unit types an armory holds, one list per kind, each read from the child of that name.
/// </summary>
public class ArmoryHelperConfig
{
	public List<TagEnum> troopTypes;
	public List<TagEnum> spellTypes;
	public List<TagEnum> generalTypes;
	public List<TagEnum> factoryTypes;
	public List<TagEnum> aircraftTypes;

	public ArmoryHelperConfig(BXmlNode config)
	{
		this.troopTypes = Util.Xml2StatList(config.FindChild("troopTypes"));
		this.spellTypes = Util.Xml2StatList(config.FindChild("spellTypes"));
		this.generalTypes = Util.Xml2StatList(config.FindChild("generalTypes"));
		this.factoryTypes = Util.Xml2StatList(config.FindChild("factoryTypes"));
		this.aircraftTypes = Util.Xml2StatList(config.FindChild("aircraftTypes"));
	}
}
