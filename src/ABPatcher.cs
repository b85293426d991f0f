/*
 * Applies a list of XML edits from a signed variant document to a source XML document in place.
 * Apply first calls IsValid. IsValid rebuilds a string from every Change node's action, xpath,
 * value and inner XML, hashes it with MD5 and compares the lowercase hex result with the Variant
 * element's signature attribute. Only on a match are the changes run, in document order, so a
 * later xpath sees the effect of earlier ones. Each change modifies an attribute value, appends a
 * copied node or removes a node in the source.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;

public static class ABPatcher
{
    /// <summary>
    /// One MD5 instance is created once and reused by every IsValid call.
    /// </summary>
    private static readonly MD5 MD5 = System.Security.Cryptography.MD5.Create();

    public static void Apply(XmlDocument xml, XmlDocument source)
    {
        
        UnityEngine.Debug.LogError("Come In and Please notice the change");

        // Validate the signature of xml before applying it.
        if (IsValid(xml))
        {            
            // Each Change element under the root Variant is one edit; an action other than modify,
            // add or remove falls through the switch and is ignored.
            XmlNodeList changes = xml.SelectNodes("/Variant/Change");
            DBG.Assert(changes != null, string.Empty);
            foreach (XmlNode change in changes)
            {                
                DBG.Assert(change.Attributes != null, string.Empty);
                DBG.Assert(change.Attributes["xpath"] != null, string.Empty);
                DBG.Assert(change.Attributes["action"] != null, string.Empty);

                string xpath = change.Attributes["xpath"].Value;
                switch (change.Attributes["action"].Value)
                {
                    case "modify":
                        // The xpath must select an attribute node itself, such as
                        // "/Root/Item/@count"; a match on an element fails the cast and only logs
                        // a warning.
                        XmlAttribute attribute = source.SelectSingleNode(xpath) as XmlAttribute;
                        string newValue = change.Attributes["value"].Value;
                        if (attribute == null || newValue == null)
                        {
                            DBG.Log(string.Format("{0} is not an attribute.", xpath), DBG.LogSeverity.WARN);
                        }
                        else
                        {
                            attribute.Value = newValue;
                        }
                        break;

                    case "add":
                        XmlNode node = source.SelectSingleNode(xpath);
                        XmlNode child = change.FirstChild;

                        if (node == null || child == null)
                        {
                            DBG.Log(string.Format("{0} is not a node.", xpath), DBG.LogSeverity.WARN);
                        }
                        else
                        {
                            // ImportNode deep-copies the Change's first child into the source
                            // document, since a node owned by another document can't be appended
                            // directly.
                            XmlNode newNode = node.OwnerDocument.ImportNode(child, true);
                            node.AppendChild(newNode);
                        }
                        break;

                    case "remove":
                        XmlNode nodeToBeRemoved = source.SelectSingleNode(xpath);
                        if (nodeToBeRemoved == null)
                        {
                            DBG.Log(string.Format("{0} is not a node.", xpath), DBG.LogSeverity.WARN);
                        }
                        else
                        {
                            // The matched node is detached from its parent, taking its descendants
                            // with it.
                            nodeToBeRemoved.ParentNode.RemoveChild(nodeToBeRemoved);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Asserts that the signature (a MD5 hash) of the xml matches its change nodes.
    /// </summary>
    /// <param name="xml">An XML document containing a signature attribute and change nodes.</param>
    private static bool IsValid(XmlDocument xml)
    {
        XmlNode variantNode = xml.SelectSingleNode("/Variant");
        XmlNodeList changeNodeList = xml.SelectNodes("/Variant/Change");
        XmlAttribute signature;

        // A missing Variant root or signature attribute makes the whole variant invalid, so Apply
        // changes nothing.
        if (variantNode == null || changeNodeList == null || variantNode.Attributes == null ||
            (signature = variantNode.Attributes["signature"]) == null)
        {
            DBG.Log(string.Format("{0} is improperly formatted", xml.OuterXml));
            return false;
        }

        string hash = signature.Value;

        StringBuilder valueBuilder = new StringBuilder();
        foreach (XmlNode changeNode in changeNodeList)
        {
            XmlAttribute xpathAttribute;
            XmlAttribute actionAttribute;
            XmlAttribute valueAttribute;
            // Every Change must carry xpath, action and value attributes, even for add and remove,
            // or validation fails.
            if (changeNode.Attributes == null ||
                (xpathAttribute = changeNode.Attributes["xpath"]) == null ||
                (actionAttribute = changeNode.Attributes["action"]) == null ||
                (valueAttribute = changeNode.Attributes["value"]) == null)
            {
                DBG.Log(string.Format("A node in {0} is missing an xpath, action or value attribute.", xml.OuterXml));
                return false;
            }

            string action = actionAttribute.Value;
            string xpath = xpathAttribute.Value;
            string value = valueAttribute.Value;
            string innerXml = changeNode.InnerXml;
            // Fields are wrapped in fixed marker text and appended per change in document order,
            // so reordering, adding or editing any change alters the hash.
            valueBuilder.AppendFormat("SNC{0}BHG{1}SNC{2}BHG{3}SNC", action, xpath, value, innerXml);
        }

        byte[] md5Hash = MD5.ComputeHash(Encoding.UTF8.GetBytes(valueBuilder.ToString()));
        StringBuilder md5Signature = new StringBuilder();
        foreach (var b in md5Hash)
        {
            // "x2" writes each byte as two lowercase hex digits, giving a 32-character string; the
            // later comparison is ordinal and case-sensitive, so the signature must be lowercase
            // too.
            md5Signature.Append(b.ToString("x2"));
        }
        string s = md5Signature.ToString();

        // Ensures experiment files have not been altered client-side
        if (s != hash)
        {
            DBG.Log(string.Format("WARNING: DETECTED CLIENT-SIDE MODIFICATION OF EXPERIMENT."), DBG.LogSeverity.WARN);
        }
        
        return s == hash;
    }

}
