using System;
using System.Collections.Generic;

/// <summary>
/// A local notification text from the "notifications" section: its id and the localisation keys
/// of its title and body.
/// </summary>
public class NotificationConfig
{
    public string id;
    public string titleKey;
    public string bodyKey;

    public static NotificationConfig GetByXml(BXmlNode node)
    {
        return new NotificationConfig()
        {
            id       = Util.XmlString(node, "id", String.Empty),
            titleKey = Util.XmlString(node, "title", String.Empty),
            bodyKey  = Util.XmlString(node, "body", String.Empty),
        };
    }

    /// <summary>
    /// Reads every "notification" child of the section, in document order.
    /// </summary>
    public static List<NotificationConfig> GetManyByXml(BXmlNode section)
    {
        List<NotificationConfig> list = new List<NotificationConfig>();
        foreach (BXmlNode node in section.FindChildren("notification"))
        {
            list.Add(GetByXml(node));
        }
        return list;
    }
}
