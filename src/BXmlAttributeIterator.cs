/// <summary>
/// Walks a node's attributes through the owner table. The first MoveNext asks for the node's first
/// attribute id, each later call follows the next-attribute id, and the walk stops when id 0 comes
/// back. Current means something only after MoveNext has returned true. GetEnumerator returns a
/// copy of this struct, so a foreach does not advance the original. Count walks the same chain on
/// its own from the start. The default NullIterator has no owner and node 0, so it yields nothing
/// and counts zero.
/// </summary>
public struct BXmlAttributeIterator {
    static public BXmlAttributeIterator NullIterator;

    private BXmlNodeTable owner;

    private int nodeID;
    private int currentAttributeID;
    private bool firstMove;

    public BXmlAttributeIterator(BXmlNodeTable owner, int nodeID) {
        this.owner = owner;

        this.nodeID = nodeID;
        this.currentAttributeID = 0;
        this.firstMove = true;
    }

    public BXmlAttribute Current
    {
        get { return owner.GetAttribute(currentAttributeID); }
    }

    public bool IsNull
    {
        get { return owner == null; }
    }

    public bool IsValid
    {
        get { return owner != null; }
    }

    public bool MoveNext()
    {
        if (nodeID == 0 || owner == null)
        {
            return false;
        }
        currentAttributeID = !firstMove ? owner.GetAttributeNextAttributeID(currentAttributeID) : owner.GetNodeFirstAttributeID(nodeID);
        firstMove = false;
        return currentAttributeID != 0;
    }

    public BXmlAttributeIterator GetEnumerator()
    {
        return this;
    }

    public int Count()
    {
        if (nodeID == 0 || owner == null)
        {
            return 0;
        }

        int count = 0;
        int attributeID = owner.GetNodeFirstAttributeID(nodeID);
        while (attributeID != 0)
        {
            count++;
            attributeID = owner.GetAttributeNextAttributeID(attributeID);
        }
        return count;
    }

    public override string ToString()
    {
        return BXmlHelper.ToStringEnumerable(this);
    }
}
