using System;
using System.Collections.Generic;

/// <summary>
/// An activity buffer from the "bufferhelpconfigs" section: while the activity with activityId
/// runs, the buffer type of the entity is changed by percent.
/// </summary>
public class BufferConfig
{
    public TagEnum entityId;
    public BufferType type;
    public int percent;
    public string activityId;

    public static BufferConfig GetByXml(BXmlNode node)
    {
        return new BufferConfig()
        {
            entityId   = Util.XmlTagEnumNoEdit(node, "entityId"),
            type       = (BufferType)Enum.Parse(typeof(BufferType), Util.XmlString(node, "type", BufferType.resource.ToString()), true),
            percent    = Util.XmlInt(node, "percent", 0),
            activityId = Util.XmlString(node, "activityId", String.Empty),
        };
    }

    /// <summary>
    /// Reads every "buffer" child of the section, in document order.
    /// </summary>
    public static List<BufferConfig> GetManyByXml(BXmlNode section)
    {
        List<BufferConfig> list = new List<BufferConfig>();
        foreach (BXmlNode node in section.FindChildren("buffer"))
        {
            list.Add(GetByXml(node));
        }
        return list;
    }
}
