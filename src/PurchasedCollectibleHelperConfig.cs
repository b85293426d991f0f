/// <summary>
/// Reads the cost type and amount from the config's "resource" child, defaulting to NULL and 0.
/// </summary>
public class PurchasedCollectibleHelperConfig
{
    public TagEnum costType;
    public int costAmount;

    public PurchasedCollectibleHelperConfig(BXmlNode config)
    {
        BXmlNode resourceNode = config.FindChild("resource");
        costType = Util.XmlTagEnum(resourceNode, "costType", TagEnum.NULL);
        costAmount = Util.XmlInt(resourceNode, "costAmount", 0);
    }
}
