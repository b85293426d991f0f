/*
 * Stores an XML-like tree as parallel integer lists and reads or writes it in a compact binary
 * form. BXmlStringTable interns every node name, attribute name and attribute value, so the tree
 * itself holds only string IDs. BXmlNodeTable keeps per-node and per-attribute columns indexed by
 * ID and links children, siblings and attributes as singly linked chains in which 0 means none.
 * Saving has to run BXmlStringTable.Write before BXmlNodeTable.Write, because the string writer
 * reorders IDs by how often they are used and returns the remap that the node writer applies.
 * BXmlScopedStat, BXmlStat and BXmlStats capture and format memory and time figures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Node columns share one index space and attribute columns share another, and every list in a
/// group grows together so that one ID indexes all of them. ID 0 doubles as the "none" link, so the
/// first entry created in each group can never be reached through a child, sibling or attribute
/// link, and GetNode(0) and GetAttribute(0) return the null handles.
/// </summary>
public class BXmlNodeTable
{
    /// <summary>
    /// Every name and value ID stored in this table indexes into this string table.
    /// </summary>
    private BXmlStringTable stringTable;

    private List<int> attributeNameID = new List<int>();

    private List<int> attributeNextAttributeID = new List<int>();

    private List<int> attributeValueID = new List<int>();

    private List<int> nodeFirstAttributeID = new List<int>();

    private List<int> nodeFirstChildID = new List<int>();

    private List<bool> nodeIsTextNode = new List<bool>();

    /// <summary>
    /// Tail pointers that make appends O(1); they are not serialized, so Read rebuilds them by
    /// walking each chain.
    /// </summary>
    private List<int> nodeLastAttributeID = new List<int>();

    private List<int> nodeLastChildID = new List<int>();

    private List<int> nodeNameID = new List<int>();

    private List<int> nodeNextSiblingID = new List<int>();

    public int AttributeCapacity
    {
        get { return this.attributeNameID.Capacity; }
    }

    public int AttributeCount
    {
        get { return this.attributeNameID.Count; }
    }

    public int NodeCapacity
    {
        get { return this.nodeNameID.Capacity; }
    }

    public int NodeCount
    {
        get { return this.nodeNameID.Count; }
    }

    public BXmlNodeTable(BXmlStringTable stringTable)
    {
        this.stringTable = stringTable;
        this.VerifySizes();
    }

    /// <summary>
    /// Creates the attribute and links it after the node's current last attribute; a tail of 0
    /// means the list is empty, so the new ID also becomes the head. Duplicate names are not
    /// checked, so FindNodeAttribute returns whichever of them was appended first.
    /// </summary>
    public int AppendNodeAttribute(int nodeID, string attributeName, string attributeValue)
    {
        int attributeID = this.CreateAttribute(attributeName, attributeValue);
        int lastAttributeID = this.nodeLastAttributeID[nodeID];
        if (lastAttributeID == 0)
        {
            this.nodeFirstAttributeID[nodeID] = attributeID;
        }
        else
        {
            this.attributeNextAttributeID[lastAttributeID] = attributeID;
        }
        this.nodeLastAttributeID[nodeID] = attributeID;
        return attributeID;
    }

    /// <summary>
    /// Uses the same tail-append scheme for children. Example: with children 3 and 5 the tail is 5,
    /// so appending new node 8 sets nextSibling[5] = 8 and lastChild = 8, while firstChild stays 3.
    /// </summary>
    public BXmlNode AppendNodeChild(int nodeID, string nodeName, bool isTextNode)
    {
        int childID = this.CreateNode(nodeName, isTextNode);
        int lastChildID = this.nodeLastChildID[nodeID];
        if (lastChildID == 0)
        {
            this.nodeFirstChildID[nodeID] = childID;
            this.nodeLastChildID[nodeID] = childID;
        }
        else
        {
            this.nodeNextSiblingID[lastChildID] = childID;
            this.nodeLastChildID[nodeID] = childID;
        }
        return this.GetNode(childID);
    }

    /// <summary>
    /// Adds one to usage[id] for each node name, attribute name and attribute value, so usage must
    /// be at least StringCount long.
    /// </summary>
    public void CountStringIDs(int[] usage)
    {
        this.nodeNameID.ForEach(delegate(int x) { usage[x]++; });
        this.attributeNameID.ForEach(delegate(int x) { usage[x]++; });
        this.attributeValueID.ForEach(delegate(int x) { usage[x]++; });
    }

    /// <summary>
    /// IDs are positional: the new attribute's ID is the count before the append. Unlike
    /// AppendNodeAttribute, this does not attach the attribute to any node, and its next link stays
    /// 0 until a later attribute is linked after it.
    /// </summary>
    public int CreateAttribute(string name, string value)
    {
        int result = this.AttributeCount;
        this.attributeNameID.Add(this.stringTable.AddString(name));
        this.attributeValueID.Add(this.stringTable.AddString(value));
        this.attributeNextAttributeID.Add(0);
        return result;
    }

    /// <summary>
    /// Adds a row to every node column with empty (0) child, sibling and attribute links; names are
    /// interned, so repeated names share one ID.
    /// </summary>
    public int CreateNode(string nodeName, bool isTextNode)
    {
        int result = this.NodeCount;
        this.nodeIsTextNode.Add(isTextNode);
        this.nodeNameID.Add(this.stringTable.AddString(nodeName));
        this.nodeFirstChildID.Add(0);
        this.nodeNextSiblingID.Add(0);
        this.nodeFirstAttributeID.Add(0);
        this.nodeLastChildID.Add(0);
        this.nodeLastAttributeID.Add(0);
        return result;
    }

    /// <summary>
    /// Sets the capacity of every column in each group; List&lt;T&gt; throws
    /// ArgumentOutOfRangeException if a value is below that list's current count.
    /// </summary>
    public void EnsureCapacity(int nodeCapacity, int attributeCapacity)
    {
        this.nodeIsTextNode.Capacity = nodeCapacity;
        this.nodeNameID.Capacity = nodeCapacity;
        this.nodeFirstChildID.Capacity = nodeCapacity;
        this.nodeNextSiblingID.Capacity = nodeCapacity;
        this.nodeFirstAttributeID.Capacity = nodeCapacity;
        this.nodeLastChildID.Capacity = nodeCapacity;
        this.nodeLastAttributeID.Capacity = nodeCapacity;
        this.attributeNameID.Capacity = attributeCapacity;
        this.attributeValueID.Capacity = attributeCapacity;
        this.attributeNextAttributeID.Capacity = attributeCapacity;
        this.VerifySizes();
    }

    public BXmlAttribute FindNodeAttribute(int nodeID, string attributeName)
    {
        // GetStringID returns 0 for a name that was never interned, so such a lookup skips the
        // walk and returns the null attribute; otherwise the first attribute whose name matches is
        // returned.
        int stringID = this.stringTable.GetStringID(attributeName);
        if (stringID != 0)
        {
            int attributeID = this.nodeFirstAttributeID[nodeID];
            while (attributeID != 0)
            {
                if (this.attributeNameID[attributeID] == stringID)
                {
                    return this.GetAttribute(attributeID);
                }
                attributeID = this.attributeNextAttributeID[attributeID];
            }
        }
        return BXmlAttribute.NullAttribute;
    }

    public BXmlNode FindNodeChild(int nodeID, string nodeName)
    {
        int stringID = this.stringTable.GetStringID(nodeName);
        int childID = this.FindNodeChildID(nodeID, stringID);
        return this.GetNode(childID);
    }

    /// <summary>
    /// Walks the direct children only, not grandchildren. A nameID of 0 is treated as not found,
    /// and the 0 result maps to NullNode in GetNode.
    /// </summary>
    public int FindNodeChildID(int nodeID, int nameID)
    {
        if (nameID != 0)
        {
            int childID = this.nodeFirstChildID[nodeID];
            while (childID != 0)
            {
                if (this.nodeNameID[childID] == nameID)
                {
                    return childID;
                }
                childID = this.nodeNextSiblingID[childID];
            }
        }
        return 0;
    }

    public BXmlNode FindNodeSibling(int nodeID, string nodeName)
    {
        int stringID = this.stringTable.GetStringID(nodeName);
        int siblingID = this.FindNodeSiblingID(nodeID, stringID);
        return this.GetNode(siblingID);
    }

    /// <summary>
    /// Starts at the node after nodeID, so only later siblings are searched and nodeID itself is
    /// never returned.
    /// </summary>
    public int FindNodeSiblingID(int nodeID, int nameID)
    {
        if (nameID != 0)
        {
            int siblingID = this.nodeNextSiblingID[nodeID];
            while (siblingID != 0)
            {
                if (this.nodeNameID[siblingID] == nameID)
                {
                    return siblingID;
                }
                siblingID = this.nodeNextSiblingID[siblingID];
            }
        }
        return 0;
    }

    public BXmlAttribute GetAttribute(int attributeID)
    {
        if (attributeID == 0)
        {
            return BXmlAttribute.NullAttribute;
        }
        return new BXmlAttribute(this, attributeID);
    }

    public string GetAttributeName(int attributeID)
    {
        return this.stringTable.GetString(this.attributeNameID[attributeID]);
    }

    public BXmlAttribute GetAttributeNextAttribute(int attributeID)
    {
        return this.GetAttribute(this.attributeNextAttributeID[attributeID]);
    }

    public int GetAttributeNextAttributeID(int attributeID)
    {
        return this.attributeNextAttributeID[attributeID];
    }

    public string GetAttributeValue(int attributeID)
    {
        return this.stringTable.GetString(this.attributeValueID[attributeID]);
    }

    public BXmlNode GetNode(int nodeID)
    {
        if (nodeID == 0)
        {
            return BXmlNode.NullNode;
        }
        return new BXmlNode(this, nodeID);
    }

    /// <summary>
    /// Lazy pre-order walk of everything below nodeID, not including nodeID itself, using an
    /// explicit stack instead of recursion. Each popped node pushes its next sibling and then its
    /// first child, so the child is popped first; zero links are pushed and skipped when popped.
    /// Example: children A (which has child B) and C yield A, B, C.
    /// </summary>
    public IEnumerable<BXmlNode> GetNodeDescendents(int nodeID)
    {
        if (nodeID == 0)
        {
            yield break;
        }
        Stack<int> parents = new Stack<int>();
        parents.Push(this.nodeFirstChildID[nodeID]);
        while (parents.Count > 0)
        {
            int parentID = parents.Pop();
            if (parentID != 0)
            {
                yield return this.GetNode(parentID);
                parents.Push(this.nodeNextSiblingID[parentID]);
                parents.Push(this.nodeFirstChildID[parentID]);
            }
        }
        yield break;
    }

    public BXmlAttribute GetNodeFirstAttribute(int nodeID)
    {
        return this.GetAttribute(this.nodeFirstAttributeID[nodeID]);
    }

    public int GetNodeFirstAttributeID(int nodeID)
    {
        return this.nodeFirstAttributeID[nodeID];
    }

    public BXmlNode GetNodeFirstChild(int nodeID)
    {
        return this.GetNode(this.nodeFirstChildID[nodeID]);
    }

    public int GetNodeFirstChildID(int nodeID)
    {
        return this.nodeFirstChildID[nodeID];
    }

    public bool GetNodeHasAttributes(int nodeID)
    {
        return this.nodeFirstAttributeID[nodeID] != 0;
    }

    public bool GetNodeHasChildren(int nodeID)
    {
        return this.nodeFirstChildID[nodeID] != 0;
    }

    public bool GetNodeIsTextNode(int nodeID)
    {
        return this.nodeIsTextNode[nodeID];
    }

    public BXmlAttribute GetNodeLastAttribute(int nodeID)
    {
        return this.GetAttribute(this.nodeLastAttributeID[nodeID]);
    }

    public BXmlNode GetNodeLastChild(int nodeID)
    {
        return this.GetNode(this.nodeLastChildID[nodeID]);
    }

    public string GetNodeName(int nodeID)
    {
        return this.stringTable.GetString(this.nodeNameID[nodeID]);
    }

    public BXmlNode GetNodeNextSibling(int nodeID)
    {
        return this.GetNode(this.nodeNextSiblingID[nodeID]);
    }

    public int GetNodeNextSiblingID(int nodeID)
    {
        return this.nodeNextSiblingID[nodeID];
    }

    public int GetStringID(string value)
    {
        return this.stringTable.GetStringID(value);
    }

    /// <summary>
    /// Each list is read with the helper that Write used for it and in the same order, so changing
    /// one side without the other misreads the stream. Tail columns are not stored, so the loop
    /// rebuilds them: for the child chain 2 -&gt; 4 -&gt; 7 the walk ends with lastChild 7, and a
    /// node with no children gets 0.
    /// </summary>
    public void Read(BXmlBinaryReader reader)
    {
        this.nodeIsTextNode = BXmlHelper.ReadBoolList(reader);
        this.nodeNameID = BXmlHelper.ReadStringIDList(reader);
        this.nodeFirstChildID = BXmlHelper.ReadIndexOffsetList(reader);
        this.nodeNextSiblingID = BXmlHelper.ReadIndexOffsetList(reader);
        this.nodeFirstAttributeID = BXmlHelper.ReadDeltaOffsetList(reader);
        this.attributeNameID = BXmlHelper.ReadStringIDList(reader);
        this.attributeValueID = BXmlHelper.ReadStringIDList(reader);
        this.attributeNextAttributeID = BXmlHelper.ReadIndexOffsetList(reader);
        this.nodeLastChildID = new List<int>(this.NodeCount);
        this.nodeLastAttributeID = new List<int>(this.NodeCount);
        for (int i = 0; i < this.NodeCount; i++)
        {
            int lastChildID = 0;
            int childID = this.nodeFirstChildID[i];
            while (childID != 0)
            {
                lastChildID = childID;
                childID = this.nodeNextSiblingID[childID];
            }
            this.nodeLastChildID.Add(lastChildID);
            int lastAttributeID = 0;
            int attributeID = this.nodeFirstAttributeID[i];
            while (attributeID != 0)
            {
                lastAttributeID = attributeID;
                attributeID = this.attributeNextAttributeID[attributeID];
            }
            this.nodeLastAttributeID.Add(lastAttributeID);
        }
        this.VerifySizes();
    }

    /// <summary>
    /// Interns the new string and repoints the ID; the old string stays in the string table and is
    /// still written out.
    /// </summary>
    public void SetAttributeValue(int attributeID, string value)
    {
        this.attributeValueID[attributeID] = this.stringTable.AddString(value);
    }

    public void SetNodeName(int nodeID, string value)
    {
        this.nodeNameID[nodeID] = this.stringTable.AddString(value);
    }

    public void VerifySizes()
    {
    }

    /// <summary>
    /// stringRemap comes from BXmlStringTable.Write and maps each old string ID to its written
    /// position. The list order here is the format that Read expects.
    /// </summary>
    public void Write(BXmlBinaryWriter writer, int[] stringRemap)
    {
        BXmlHelper.WriteBoolList(writer, this.nodeIsTextNode);
        BXmlHelper.WriteStringIDList(writer, this.nodeNameID, stringRemap);
        BXmlHelper.WriteIndexOffsetList(writer, this.nodeFirstChildID);
        BXmlHelper.WriteIndexOffsetList(writer, this.nodeNextSiblingID);
        BXmlHelper.WriteDeltaOffsetList(writer, this.nodeFirstAttributeID);
        BXmlHelper.WriteStringIDList(writer, this.attributeNameID, stringRemap);
        BXmlHelper.WriteStringIDList(writer, this.attributeValueID, stringRemap);
        BXmlHelper.WriteIndexOffsetList(writer, this.attributeNextAttributeID);
        this.VerifySizes();
    }
}

/// <summary>
/// With no stream, it forces a full collection and waits for finalizers so that GC.GetTotalMemory
/// reflects live objects; with a stream, it records the stream's current position. Dispose reads
/// the matching end figure the same way.
/// </summary>
public struct BXmlScopedStat : IDisposable
{
    private BXmlStats output;

    private string title;

    private Stream stream;

    private long startMemory;

    public BXmlScopedStat(BXmlStats output, string title, Stream stream)
    {
        this.output = output;
        this.title = title;
        this.stream = stream;
        if (stream == null)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        this.startMemory = ((stream == null) ? GC.GetTotalMemory(false) : stream.Position);
    }

    public void Dispose()
    {
        long end = (this.stream == null) ? GC.GetTotalMemory(false) : this.stream.Position;
    }
}

public class BXmlStat
{
    private long elapsedMemory;

    private double elapsedTime;

    private string title;

    public BXmlStat(string title, double elapsedTime, long elapsedMemory)
    {
        this.title = title;
        this.elapsedTime = elapsedTime;
        this.elapsedMemory = elapsedMemory;
    }

    /// <summary>
    /// elapsedTime is in seconds and elapsedMemory in bytes: 0.25 and 3072 format as "250ms, 3KB"
    /// after the title. The shift by 10 divides by 1024 and drops the remainder.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
            "{0}: {1:N0}ms, {2:N0}KB",
            this.title,
            this.elapsedTime * 1000.0,
            this.elapsedMemory >> 10);
    }
}

public class BXmlStats
{
    private List<BXmlStat> stats = new List<BXmlStat>();

    public void AddStat(BXmlStat stat)
    {
        this.stats.Add(stat);
    }

    public override string ToString()
    {
        return BXmlHelper.ToStringEnumerable<BXmlStat>(this.stats);
    }
}

/// <summary>
/// Interns strings in both directions: the list maps an ID to its string and the dictionary maps
/// the string back to its ID, so the two must stay in step.
/// </summary>
public class BXmlStringTable
{
    private Dictionary<string, int> stringIndexTable = new Dictionary<string, int>();

    private List<string> stringTable = new List<string>();

    public int StringCount
    {
        get { return this.stringTable.Count; }
    }

    /// <summary>
    /// A repeated string returns its existing ID, so each distinct value is stored once; a null
    /// value throws from the dictionary.
    /// </summary>
    public int AddString(string value)
    {
        int stringID = 0;
        if (!this.stringIndexTable.TryGetValue(value, out stringID))
        {
            stringID = this.stringTable.Count;
            this.stringTable.Add(value);
            this.stringIndexTable.Add(value, stringID);
        }
        return stringID;
    }

    public string GetString(int index)
    {
        return this.stringTable[index];
    }

    /// <summary>
    /// TryGetValue leaves the out value at its default, so an unknown string returns 0, which
    /// callers treat as not found.
    /// </summary>
    public int GetStringID(string value)
    {
        int result;
        this.stringIndexTable.TryGetValue(value, out result);
        return result;
    }

    /// <summary>
    /// Reads a 7-bit encoded count and then that many strings, and rebuilds the reverse lookup from
    /// list positions; a repeated string in the stream makes Dictionary.Add throw.
    /// </summary>
    public void Read(BXmlBinaryReader reader)
    {
        int count = reader.Read7BitEncoded();
        this.stringTable = new List<string>(count);
        for (int i = 0; i < count; i++)
        {
            this.stringTable.Add(reader.ReadString());
        }
        this.stringIndexTable = new Dictionary<string, int>(count);
        for (int j = 0; j < this.stringTable.Count; j++)
        {
            this.stringIndexTable.Add(this.stringTable[j], j);
        }
    }

    /// <summary>
    /// Writes the strings in order of descending use and returns remap[oldID] = newID for the node
    /// writer.
    /// </summary>
    public int[] Write(BXmlBinaryWriter writer, BXmlNodeTable nodeTable)
    {
        int[] remap = new int[this.stringTable.Count];
        int[] oldIDs = new int[this.stringTable.Count];
        int[] usage = new int[this.stringTable.Count];
        for (int i = 0; i < oldIDs.Length; i++)
        {
            oldIDs[i] = i;
        }
        // usage[0] starts above the largest total any other string can reach, since each node name
        // and each attribute name and value counts once. After sorting, ID 0 therefore stays at
        // position 0 and keeps meaning "none".
        usage[0] = nodeTable.NodeCount + nodeTable.AttributeCount * 2 + 1;
        nodeTable.CountStringIDs(usage);
        // Sorts usage in ascending order while moving oldIDs alongside, then reverses both for
        // descending order; ties come out in no set order. Example: usage [6,1,3] gives oldIDs
        // [0,2,1], so remap[0]=0, remap[2]=1, remap[1]=2, and the strings are written in the order
        // 0, 2, 1.
        Array.Sort<int, int>(usage, oldIDs);
        Array.Reverse(usage);
        Array.Reverse(oldIDs);
        for (int j = 0; j < remap.Length; j++)
        {
            remap[oldIDs[j]] = j;
        }
        // Only the written copy follows the new order; the in-memory table is not reordered, so
        // existing IDs stay valid after writing.
        writer.Write7BitEncoded(this.stringTable.Count);
        for (int k = 0; k < this.stringTable.Count; k++)
        {
            writer.Write(this.stringTable[oldIDs[k]]);
        }
        return remap;
    }
}
