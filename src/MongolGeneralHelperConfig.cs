/// <summary>
/// Holds the spawn delay, aggro range and target type read from XML, defaulting to 0, 0 and
/// ground_unit.
/// </summary>
public class MongolGeneralHelperConfig
{
    public double initialDelay;
    public int aggroRange;
    public TagEnum targetType;

    public MongolGeneralHelperConfig(BXmlNode config)
    {
        initialDelay = Util.XmlDouble(config, "initialDelay", 0);
        aggroRange = Util.XmlInt(config, "aggroRange", 0);
        targetType = Util.XmlTagEnum(config, "targetType", TagEnum.ground_unit);
    }
}
