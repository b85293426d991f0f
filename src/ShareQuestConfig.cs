/*
 * Holds share settings loaded from XML: a public TagEnum key, two localization IDs and two URLs,
 * with the last four reachable only through getters. Title and description are looked up through
 * LocMgr on every getter call, so they are localized at read time, not at load.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShareQuestConfig {
  public TagEnum key;
  private string contentUrl;
  private string imageUrl;
  private int contentTitleID;
  private int contentDescriptionID;

  public ShareQuestConfig() {
  }

  public static List<ShareQuestConfig> GetManyByXml(BXmlNodeIterator xmlNodeList) {
    List<ShareQuestConfig> question_list = new List<ShareQuestConfig>();

    // Each node becomes one entry in order; an empty iterator gives an empty list.
    foreach (BXmlNode xmlNode in xmlNodeList) {
      ShareQuestConfig question = GetByXml(xmlNode);
      question_list.Add(question);
    }

    return question_list;
  }

  static ShareQuestConfig GetByXml(BXmlNode node) {
    // When an attribute is missing from the node, the fallbacks passed are TagEnum.NULL for the
    // key, 0 for both IDs and string.Empty for both URLs.
    ShareQuestConfig q = new ShareQuestConfig 
    {
        key = Util.XmlTagEnum(node, "key", TagEnum.NULL),
        contentTitleID = Util.XmlInt(node, "ContentTitleID", 0),
        contentDescriptionID = Util.XmlInt(node, "ContentDescriptionID", 0),
        contentUrl = Util.XmlString(node, "ContentUrl", string.Empty),
        imageUrl = Util.XmlString(node, "ImageUrl", string.Empty)
    };
    return q;
  }

  public string GetContentTitle() {
    return LocMgr.instance.Get(contentTitleID);
  }

  public string GetContentDescription() {
    return LocMgr.instance.Get(contentDescriptionID);

  }

  public string GetContentUrl() {
    return contentUrl;
  }

  public string GetImageUrl() {
    return imageUrl;
  }
}
