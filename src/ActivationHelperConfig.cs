/// <summary>
/// Holds the resource type, read from XML, that ActivationHelper spends to fill.
/// </summary>
public class ActivationHelperConfig
{
    public TagEnum resourceKey;

    public ActivationHelperConfig(BXmlNode config)
    {
        resourceKey = Util.XmlTagEnumNoEdit(config, "resourceKey");
    }
}
