/*
 * A value handle that pairs a node table with a node id, where id 0 is the null node. Every query
 * checks the id before it forwards to the owner table. On NullNode the calls therefore return an
 * empty name, false, NullNode or a null iterator without touching any table. The tree is navigated
 * through first-child and next-sibling links, which is how the helpers and iterators walk it.
 * Handles copy cheaply, so two handles with the same id refer to the same stored node and see each
 * other's appends.
 */
using System.Collections;
using System.Collections.Generic;

public struct BXmlNode
{
    /// <summary>
    /// The default value, with no owner and id 0, is returned wherever this type has no node to
    /// give back.
    /// </summary>
    static public BXmlNode NullNode;

    private BXmlNodeTable owner;
    private int id;

    public BXmlNode(BXmlNodeTable owner, int id)
    {
        this.owner = owner;
        this.id = id;
    }

    public bool IsNull
    {
        get { return id == 0; }
    }
    public bool IsValid
    {
        get { return id != 0; }
    }

    public bool IsTextNode
    {
        // The IsValid check comes first, so NullNode reports false without asking the table.
        get { return IsValid && owner.GetNodeIsTextNode(id); }
    }

    public string Name
    {
        get { return !IsValid ? string.Empty : owner.GetNodeName(id); }
    }

    public bool HasChildren
    {
        get { return IsValid && owner.GetNodeHasChildren(id); }
    }

    public bool HasAttributes
    {
        get { return IsValid && owner.GetNodeHasAttributes(id); }
    }

    public BXmlNode FirstChild
    {
        get { return !IsValid ? NullNode : owner.GetNodeFirstChild(id); }
    }

    public BXmlNode LastChild
    {
        get { return !IsValid ? NullNode : owner.GetNodeLastChild(id); }
    }

    public BXmlNode NextSibling
    {
        get { return !IsValid ? NullNode : owner.GetNodeNextSibling(id); }
    }

    public BXmlAttribute FirstAttribute
    {
        get { return !IsValid ? BXmlAttribute.NullAttribute : owner.GetNodeFirstAttribute(id); }
    }

    public BXmlAttribute LastAttribute
    {
        get { return !IsValid ? BXmlAttribute.NullAttribute : owner.GetNodeLastAttribute(id); }
    }

    public BXmlNodeIterator Children
    {
        // Passing null as the search name makes the iterator visit every child instead of
        // filtering by name.
        get { return !IsValid ? BXmlNodeIterator.NullIterator : new BXmlNodeIterator(owner, id, null); }
    }

    public BXmlAttributeIterator Attributes
    {
        get { return !IsValid ? BXmlAttributeIterator.NullIterator : new BXmlAttributeIterator(owner, id); }
    }

    public IEnumerable<BXmlNode> AllDescendents
    {
        // A null node returns the shared empty array, so no new list is allocated.
        get { return !IsValid ? BXmlEmptyEnumerable<BXmlNode>.Instance : owner.GetNodeDescendents(id); }
    }

    public BXmlNode FindChild(string name)
    {
        return !IsValid ? NullNode : owner.FindNodeChild(id, name);
    }

    public BXmlNode FindSibling(string name)
    {
        return !IsValid ? NullNode : owner.FindNodeSibling(id, name);
    }

    public BXmlNodeIterator FindChildren(string name)
    {
        return !IsValid ? BXmlNodeIterator.NullIterator : new BXmlNodeIterator(owner, id, name);
    }

    public BXmlAttribute FindAttribute(string name)
    {
        return !IsValid ? BXmlAttribute.NullAttribute : owner.FindNodeAttribute(id, name);
    }

    /// <summary>
    /// Returns the new child's handle so callers can fill it, as LoadXmlNodeRecursive does. On a
    /// null node it adds nothing and returns NullNode.
    /// </summary>
    public BXmlNode AppendChild(string nodeName, bool isTextNode)
    {
        return !IsValid ? NullNode : owner.AppendNodeChild(id, nodeName, isTextNode);
    }

    /// <summary>
    /// On a null node the call is ignored without any error.
    /// </summary>
    public void AppendAttribute(string attributeName, string attributeValue)
    {
        if (IsValid)
        {
            owner.AppendNodeAttribute(id, attributeName, attributeValue);
        }
    }

    public override string ToString()
    {
        return !IsNull ? Name : "null";
    }
}
