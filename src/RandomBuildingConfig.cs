/// <summary>
/// Builds one random-building rule from an XML node: building type, category, size, and
/// inclusive-looking min/max pairs for level, count and khan level, each read by a Util helper with
/// a default supplied.
/// </summary>
public class RandomBuildingConfig
{
    public TagEnum buildingType;
    public TagEnum category;

    public int size;

    public int minLevel;
    public int maxLevel;

    public int minNumber;
    public int maxNumber;

    public int minKhanLevel;
    public int maxKhanLevel;

    /// <summary>
    /// The count fields read the attributes "minNum" and "maxNum", not the field names; defaults
    /// are NULL for the tags, 0 for size and 1 for every bound.
    /// </summary>
    public static RandomBuildingConfig GetByXml(BXmlNode node)
    {
        return new RandomBuildingConfig
        {
            buildingType = Util.XmlTagEnum(node, "type", TagEnum.NULL),
            category = Util.XmlTagEnum(node, "category", TagEnum.NULL),
            size = Util.XmlInt(node, "size", 0),
            minLevel = Util.XmlInt(node, "minLevel", 1),
            maxLevel = Util.XmlInt(node, "maxLevel", 1),
            minNumber = Util.XmlInt(node, "minNum", 1),
            maxNumber = Util.XmlInt(node, "maxNum", 1),
            minKhanLevel = Util.XmlInt(node, "minKhanLevel", 1),
            maxKhanLevel = Util.XmlInt(node, "maxKhanLevel", 1),
        };
    }
}
