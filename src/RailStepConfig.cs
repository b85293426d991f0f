/*
 * Holds one rails step's tag list and its name-to-value attribute strings, built from XML nodes
 * that have tags/tag and attribs/attrib children.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RailStepConfig
{
  public List<TagEnum> tags;
  public Dictionary<string, string> attribs;

  /// <summary>
  /// Convert.ToInt32 turns a missing key's null into 0 and throws FormatException on non-numeric
  /// text.
  /// </summary>
  public int GetAttribInt(string key)
  {
    return System.Convert.ToInt32(GetAttribValue(key));
  }

  public string GetAttribValue(string key)
  {
    string value;

    // Expects attribs to have been filled in by GetByXml first.
    if (attribs.TryGetValue(key, out value))
      return value;

    return null;
  }

  public static RailStepConfig GetByXml(BXmlNode node)
  {
    var config = new RailStepConfig();

    //tags
    config.tags = new List<TagEnum>();
    foreach (var tagNode in node.FindChild("tags").FindChildren("tag"))
    {
      var tag = Util.XmlTagEnumNoEdit(tagNode, "value");
      config.tags.Add(tag);
    }

    //attribs
    config.attribs = new Dictionary<string, string>();
    foreach (var attribNode in node.FindChild("attribs").FindChildren("attrib"))
    {
      var name = Util.XmlString(attribNode, "name", string.Empty);
      // A later attrib with the same name overwrites the earlier one, and a missing name or value
      // becomes an empty string.
      config.attribs[name] = Util.XmlString(attribNode, "value", string.Empty);

      // Talking-head text also stores its valueID attribute under TALKING_HEAD_TEXT_ID.
      if (name == RailStep.ATTRIB_TALKING_HEAD_TEXT)
      {
        config.attribs[RailStep.ATTRIB_TALKING_HEAD_TEXT_ID] = Util.XmlString(attribNode, "valueID", string.Empty);
      }
    }

    return config;
  }

  public static List<RailStepConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
  {
    var list = new List<RailStepConfig>();

    foreach (var node in xmlNodeList)
    {
      var config = RailStepConfig.GetByXml(node);
      list.Add(config);
    }

    return list;
  }
}
