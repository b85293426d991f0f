using System.Xml;
using UnityEngine;

/// <summary>
/// Named key/value settings, read from the XML text resource of that name ("attrib" elements
/// with "name" and "value"); a missing resource gives empty settings.
/// </summary>
public static class SettingsMgr
{
    public static SimpleAttribs GetSettings(string name)
    {
        SimpleAttribs settings = new SimpleAttribs();
        TextAsset asset = Resources.Load<TextAsset>(name);
        if (asset != null)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(asset.text);
            settings.StaticXmlConfig(document.DocumentElement);
        }
        return settings;
    }
}
