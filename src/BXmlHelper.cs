/*
 * Static helpers shared by the BXml types: GZip stream copying, conversion between System.Xml
 * trees and BXml nodes, counting passes over either kind of tree, and the list encodings of the
 * binary format. The list writers and readers work in pairs. Each writer puts a 7-bit count and
 * then one value per element, and the matching reader must be called at the same point in the
 * stream. The delta and index-offset lists store 0 unchanged, so null ids stay zero while other
 * values shrink toward small varints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.GZip;

public static class BXmlHelper
{
    /// <summary>
    /// Reads source from its current position to the end. Finish writes the GZip trailer without
    /// closing destination, so the caller still owns that stream.
    /// </summary>
    public static void CompressGZIP(Stream source, Stream destination)
    {
        GZipOutputStream gzipStream = new GZipOutputStream(destination);
        // The 4096-byte array is only the copy buffer; it does not limit how much data is copied.
        StreamUtils.Copy(source, gzipStream, new byte[4096]);
        gzipStream.Finish();
    }

    /// <summary>
    /// Copies until the compressed data ends. Nothing here closes the GZipInputStream, so source is
    /// left to the caller.
    /// </summary>
    public static void DecompressGZIP(Stream source, Stream destination)
    {
        GZipInputStream gzipStream = new GZipInputStream(source);
        StreamUtils.Copy(gzipStream, destination, new byte[4096]);
    }

    /// <summary>
    /// Copies the attributes first, then walks the children in document order. Elements are
    /// recursed into, and text becomes text nodes whose name holds the text. Comments are dropped.
    /// Every other kind, such as CDATA, is logged and skipped.
    /// </summary>
    public static void LoadXmlNodeRecursive(BXmlNode node, XmlNode source)
    {
        XmlAttributeCollection attributes = source.Attributes;
        // Only elements are passed in here, and elements always have an attribute collection.
        Debug.Assert(attributes != null);
        if (attributes != null)
        {
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute xmlAttribute = attributes[i];
                node.AppendAttribute(xmlAttribute.Name, xmlAttribute.Value);
            }
        }

        for (XmlNode xmlNode = source.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
        {
            switch (xmlNode.NodeType)
            {
                case XmlNodeType.Element: // Passthrough
                    // AppendChild returns the new child's handle, which becomes the parent for the
                    // recursive call.
                    LoadXmlNodeRecursive(node.AppendChild(xmlNode.Name, false), xmlNode);
                    break;

                case XmlNodeType.Text: // Passthrough
                    // The text is kept as the node's name. This node gets no attributes or
                    // children.
                    node.AppendChild(xmlNode.Value, true);
                    break;

                case XmlNodeType.Comment:
                    // Ignore
                    break;

                default:
                    // When BXmlDocument.Load runs, XmlStats has already logged the same node once,
                    // so it appears twice in the log.
                    Debug.LogWarning(string.Concat(new object[]
					{
						"SKIPPING NODE WITH TYPE: ",
						xmlNode.NodeType,
						" OUTERXML: ",
						xmlNode.OuterXml
					}));
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the count written by WriteBoolList, then one byte per value.
    /// </summary>
    public static List<bool> ReadBoolList(BXmlBinaryReader reader)
    {
        int count = reader.Read7BitEncoded();
        List<bool> result = new List<bool>(count);
        for (int i = 0; i < count; i++)
        {
            result.Add(reader.ReadBoolean());
        }
        return result;
    }

    /// <summary>
    /// Undoes WriteDeltaOffsetList by keeping a running total of the nonzero values. A zero stays
    /// zero and leaves the total unchanged, so stored 5, 0, 3 decodes to 5, 0, 8.
    /// </summary>
    public static List<int> ReadDeltaOffsetList(BXmlBinaryReader reader)
    {
        int count = reader.Read7BitEncoded();
        List<int> result = new List<int>(count);

        int offset = 0;
        for (int i = 0; i < count; i++)
        {
            int element = reader.Read7BitEncoded();

            if (element != 0)
            {
                element = element + offset;
                offset = element;
            }

            result.Add(element);
        }
        return result;
    }

    /// <summary>
    /// Undoes WriteIndexOffsetList by adding back each nonzero value's position. Stored 0, 3, 1 at
    /// positions 0, 1, 2 decodes to 0, 4, 3.
    /// </summary>
    public static List<int> ReadIndexOffsetList(BXmlBinaryReader reader)
    {
        int count = reader.Read7BitEncoded();
        List<int> list = new List<int>(count);
        for (int i = 0; i < count; i++)
        {
            int element = reader.Read7BitEncoded();
            if (element != 0)
            {
                element += i;
            }
            list.Add(element);
        }
        return list;
    }

    /// <summary>
    /// Returns the ids exactly as stored. The remap that WriteStringIDList applied is not undone
    /// here.
    /// </summary>
    public static List<int> ReadStringIDList(BXmlBinaryReader reader)
    {
        int count = reader.Read7BitEncoded();
        List<int> result = new List<int>(count);
        for (int i = 0; i < count; i++)
        {
            result.Add(reader.Read7BitEncoded());
        }
        return result;
    }

    /// <summary>
    /// A text node becomes XmlText built from its name. An element copies its attributes, is
    /// appended, and then recurses, so its children attach under the newly added element.
    /// </summary>
    public static void SaveXmlNodeRecursive(BXmlNode node, XmlDocument outputDocument, XmlNode parent)
    {
        if (node.IsTextNode)
        {
            XmlText childElement = outputDocument.CreateTextNode(node.Name);
            parent.AppendChild(childElement);
        }
        else
        {
            XmlElement element = outputDocument.CreateElement(node.Name);
            for (BXmlAttribute attribute = node.FirstAttribute; !attribute.IsNull; attribute = attribute.NextAttribute)
            {
                element.SetAttribute(attribute.Name, attribute.Value);
            }

            XmlNode addedChildElement = parent.AppendChild(element);

            for (BXmlNode child = node.FirstChild; !child.IsNull; child = child.NextSibling)
            {
                SaveXmlNodeRecursive(child, outputDocument, addedChildElement);
            }
        }
    }

    /// <summary>
    /// A separate overload is needed because the struct iterator is not an IEnumerable. foreach
    /// uses its GetEnumerator and MoveNext directly, which gives text such as {a=1, b=2}.
    /// </summary>
    public static string ToStringEnumerable(BXmlAttributeIterator lhs)
    {
        StringBuilder s = new StringBuilder();
        s.Append("{");

        bool first = true;
        foreach (BXmlAttribute t in lhs)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                s.Append(", ");
            }
            s.Append(t);
        }

        s.Append("}");
        return s.ToString();
    }

    public static string ToStringEnumerable<T>(IEnumerable<T> lhs)
    {
        // A null sequence gives the text null, and an empty one gives {}.
        if (lhs == null)
        {
            return "null";
        }

        StringBuilder s = new StringBuilder();
        s.Append("{");

        bool first = true;
        foreach (T t in lhs)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                s.Append(", ");
            }
            s.Append(t);
        }

        s.Append("}");
        return s.ToString();
    }

    /// <summary>
    /// Counts elements, attributes and text nodes under a BXml node by following the first-child
    /// and next-sibling links. A text node only adds to textCount and is not descended into.
    /// </summary>
    public static void TraversalStats(BXmlNode node, ref int nodeCount, ref int attributeCount, ref int textCount)
    {
        if (node.IsTextNode)
        {
            textCount++;    // The text node has a name attribute
        }
        else
        {
            nodeCount++;

            for (BXmlAttribute attribute = node.FirstAttribute; !attribute.IsNull; attribute = attribute.NextAttribute)
            {
                attributeCount++;
            }

            for (BXmlNode child = node.FirstChild; !child.IsNull; child = child.NextSibling)
            {
                TraversalStats(child, ref nodeCount, ref attributeCount, ref textCount);
            }
        }
    }

    /// <summary>
    /// Counts over a System.Xml tree the same way XmlStats does. It visits element and text
    /// children, skips comments and logs every other kind.
    /// </summary>
    public static void TraversalStats(XmlNode node, ref int nodeCount, ref int attributeCount, ref int textCount)
    {
        if (node.NodeType == XmlNodeType.Text)
        {
            textCount++;    // The text node has a name attribute
        }
        else
        {
            nodeCount++;
        }

        XmlAttributeCollection attributes = node.Attributes;
        Debug.Assert(attributes != null);
        if (attributes != null)
        {
            for (int i = 0; i < attributes.Count; i++)
            {
                attributeCount++;
                XmlAttribute xmlAttribute = attributes[i];
            }
        }

        for (XmlNode xmlNode = node.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
        {
            switch (xmlNode.NodeType)
            {
                case XmlNodeType.Element: // Passthrough
                case XmlNodeType.Text: // Passthrough
                    TraversalStats(xmlNode, ref nodeCount, ref attributeCount, ref textCount);
                    break;

                case XmlNodeType.Comment:
                    // Ignore
                    break;

                default:
                    Debug.LogWarning(string.Concat(new object[]
					{
						"SKIPPING NODE WITH TYPE: ",
						xmlNode.NodeType,
						" OUTERXML: ",
						xmlNode.OuterXml
					}));
                    break;
            }
        }
    }

    /// <summary>
    /// Writes a 7-bit count, then one byte per bool through BinaryWriter.Write(bool).
    /// </summary>
    public static void WriteBoolList(BXmlBinaryWriter writer, List<bool> values)
    {
        writer.Write7BitEncoded(values.Count);
        values.ForEach(x => writer.Write(x));
    }

    /// <summary>
    /// Stores each nonzero value as its difference from the previous nonzero value, and writes a
    /// zero as 0, so 5, 0, 8 is written as 5, 0, 3. Rising values keep the differences small. A
    /// drop gives a negative difference, which the 7-bit encoding writes in five bytes.
    /// </summary>
    public static void WriteDeltaOffsetList(BXmlBinaryWriter writer, List<int> values)
    {
        writer.Write7BitEncoded(values.Count);

        int previousOffset = 0;
        for (int i = 0; i < values.Count; i++)
        {
            int element = 0;

            if (values[i] != 0)
            {
                element = values[i] - previousOffset;
                previousOffset = values[i];
            }

            writer.Write7BitEncoded(element);
        }
    }

    /// <summary>
    /// Stores each nonzero value relative to its own position, and writes a zero as 0, so 4 at
    /// position 1 is written as 3. Values that point just past their index stay small.
    /// </summary>
    public static void WriteIndexOffsetList(BXmlBinaryWriter writer, List<int> values)
    {
        writer.Write7BitEncoded(values.Count);

        for (int i = 0; i < values.Count; i++)
        {
            int element = 0;
            if (values[i] != 0)
            {
                element = values[i] - i;
            }
            writer.Write7BitEncoded(element);
        }
    }

    public static void WriteStringIDList(BXmlBinaryWriter writer, List<int> values, int[] stringRemap)
    {
        writer.Write7BitEncoded(values.Count);
        // Every id in values must be a valid index into stringRemap, and what gets written is the
        // remapped id.
        values.ForEach(x => writer.Write7BitEncoded(stringRemap[x]));
    }

    /// <summary>
    /// Counts elements, text nodes and attributes before a load so BXmlDocument can reserve
    /// capacity. Here the whole attribute collection is added in one step.
    /// </summary>
    public static void XmlStats(XmlNode node, ref int nodeCount, ref int attributeCount, ref int textCount)
    {
        if (node.NodeType == XmlNodeType.Text)
        {
            textCount++;
        }
        else
        {
            nodeCount++;
        }

        XmlAttributeCollection attributes = node.Attributes;
        Debug.Assert(attributes != null);
        if (attributes != null)
        {
            attributeCount += attributes.Count;
        }

        for (XmlNode xmlNode = node.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
        {
            switch (xmlNode.NodeType)
            {
                case XmlNodeType.Element: // Passthrough
                case XmlNodeType.Text: // Passthrough
                    XmlStats(xmlNode, ref nodeCount, ref attributeCount, ref textCount);
                    break;

                case XmlNodeType.Comment:
                    // Ignore
                    break;

                default:
                    Debug.LogWarning(string.Concat(new object[]
					{
						"SKIPPING NODE WITH TYPE: ",
						xmlNode.NodeType,
						" OUTERXML: ",
						xmlNode.OuterXml
					}));
                    break;
            }
        }
    }
}
