/// <summary>
/// Reads AgeDisplayHelper settings from XML: whether nation-specific art applies and from which age
/// level, and how many random asset variants exist, defaulting to false and 0.
/// </summary>
public class AgeDisplayHelperConfig
{
    public int nationLevel;
    public bool nationSpecific;
    public int randomAssetNumber;

    public AgeDisplayHelperConfig(BXmlNode config)
    {
        nationSpecific = Util.XmlBool(config, "nationSpecific", false);
        nationLevel = Util.XmlInt(config, "nationLevel", 0);
        randomAssetNumber = Util.XmlInt(config, "randomAssetNumber", 0);
    }
}
