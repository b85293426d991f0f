/*
 * Stores an XML tree compactly as a string table plus a node table that refers to strings by id.
 * It converts that tree to and from System.Xml documents and a versioned binary stream. Reset puts
 * an empty entry at the front of each table and creates an empty node before the root node. This
 * matches the handles' use of id 0 as null and Root's use of node id 1. The binary form is an
 * int32 version, then the strings, then the nodes, and it is read back in that same order.
 */
using System;
using System.IO;
using System.Xml;

public class BXmlDocument {
    const int cROOT_ID = 1;
    const int cVERSION = 1;

    private BXmlNodeTable nodeTable;
    private BXmlStringTable stringTable;

    public BXmlDocument()
    {
        Reset("Root");
    }

    public void EnsureCapacity(int nodeCount, int attributeCount)
    {
        nodeTable.EnsureCapacity(nodeCount, attributeCount);
    }

    /// <summary>
    /// Returns false for a version other than 1, and for any exception thrown while reading,
    /// instead of passing the exception on.
    /// </summary>
    public bool Load(Stream input)
    {
        bool success = false;
        try
        {
            BXmlBinaryReader reader = new BXmlBinaryReader(input);

            int version = reader.ReadInt32();
            if (version == 1)
            {
                stringTable.Read(reader);

                nodeTable.Read(reader);

                success = true;
            }
        }
        catch (Exception)
        {
            success = false;
        }

        return success;
    }

    public void Load(XmlDocument source)
    {
        // Starts from fresh tables named after the source root element, so loading replaces any
        // earlier content.
        Reset(source.DocumentElement.Name);

        int totalNodeCount = 0;
        int totalAttributeCount = 0;
        // Text nodes are stored as nodes too
        BXmlHelper.XmlStats(source.DocumentElement, ref totalNodeCount, ref totalAttributeCount, ref totalNodeCount);

        // As an example, 50 elements, 20 text nodes and 30 attributes reserve 80 nodes and 40
        // attributes.
        nodeTable.EnsureCapacity(totalNodeCount + 10, totalAttributeCount + 10);       // Fudge to make sure the xml doc loads in one go

        BXmlHelper.LoadXmlNodeRecursive(Root, source.DocumentElement);

        nodeTable.VerifySizes();
    }

    public void Reset(string rootName)
    {
        stringTable = new BXmlStringTable();
        nodeTable = new BXmlNodeTable(stringTable);

        // Each table first gets an empty-named entry, ahead of the root node that Root later reads
        // as node 1.
        stringTable.AddString(string.Empty);
        nodeTable.CreateNode(string.Empty, false);
        nodeTable.CreateNode(rootName, false);
        nodeTable.CreateAttribute(string.Empty, string.Empty);
    }

    /// <summary>
    /// Collects per-section stats. Strings are written before nodes because the string writer
    /// returns the remap array that the node writer needs to translate string ids.
    /// </summary>
    public BXmlStats Save(Stream output)
    {
        BXmlStats stats = new BXmlStats();

        using (BXmlScopedStat scopeStatTotal = new BXmlScopedStat(stats, "Total", output))
        {
            BXmlBinaryWriter writer = new BXmlBinaryWriter(output);

            writer.Write(cVERSION);

            int[] stringRemap = null;
            using (BXmlScopedStat scopeStatStrings = new BXmlScopedStat(stats, "WriteStrings", output))
            {
                stringRemap = stringTable.Write(writer, nodeTable);
            }

            using (BXmlScopedStat scopeStatNodes = new BXmlScopedStat(stats, "WriteNodes", output))
            {
                nodeTable.Write(writer, stringRemap);
            }
        }

        return stats;
    }

    /// <summary>
    /// Appends the root element directly to the given document, which System.Xml allows only while
    /// the document has no document element yet.
    /// </summary>
    public void Save(XmlDocument output)
    {
        BXmlHelper.SaveXmlNodeRecursive(Root, output, output);

        nodeTable.VerifySizes();
    }

    public int AttributeCount
    {
        get { return nodeTable.AttributeCount; }
    }

    public int NodeCount
    {
        get { return nodeTable.NodeCount; }
    }

    public BXmlNode Root
    {
        get { return nodeTable.GetNode(cROOT_ID); }
    }

    public int StringCount
    {
        get { return stringTable.StringCount; }
    }
}
