/// <summary>
/// Lists a node's children, either all of them or only those whose name matches a string id looked
/// up once at construction. The first MoveNext moves from the parent to its first child, or first
/// matching child, and each later call steps to the next sibling, or next matching sibling. The
/// walk ends when the table returns id 0. If the search name is not in the string table, the
/// iterator starts at id 0 and yields nothing without scanning. Reset goes back to the parent.
/// Count starts from the current id, which is the parent only before the first MoveNext.
/// </summary>
public struct BXmlNodeIterator : System.Collections.Generic.IEnumerator<BXmlNode> {
    static public BXmlNodeIterator NullIterator;

    private BXmlNodeTable owner;

    private int currentID;
    private int startID;
    private int searchNameID;
    private bool firstMove;

    public BXmlNodeIterator(BXmlNodeTable owner, int id, string searchName)
    {
        this.owner = owner;
        this.currentID = id;
        this.searchNameID = 0;

        if (searchName != null)
        {
            this.searchNameID = owner.GetStringID(searchName);
            if (this.searchNameID == 0)
            {
                this.currentID = 0;
            }
        }

        this.startID = this.currentID;
        this.firstMove = true;
    }

    public BXmlNode Current
    {
        get { return owner.GetNode(currentID); }
    }

    object System.Collections.IEnumerator.Current
    {
        get { return Current; }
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
        if (currentID == 0 || owner == null)
        {
            return false;
        }

        if (searchNameID == 0)
        {
            currentID = !firstMove ? owner.GetNodeNextSiblingID(currentID) : owner.GetNodeFirstChildID(currentID);
            firstMove = false;
        }
        else
        {
            currentID = !firstMove ? owner.FindNodeSiblingID(currentID, searchNameID) : owner.FindNodeChildID(currentID, searchNameID);
            firstMove = false;
        }

        return currentID != 0;
    }

    public void Reset()
    {
        currentID = startID;
        firstMove = true;
    }

    public void Dispose()
    {
    }

    public BXmlNodeIterator GetEnumerator()
    {
        return this;
    }

    public int Count()
    {
        if (currentID == 0 || owner == null)
        {
            return 0;
        }

        int count = 0;
        if (searchNameID == 0)
        {
            int siblingID = owner.GetNodeFirstChildID(currentID);
            while (siblingID != 0)
            {
                count++;
                siblingID = owner.GetNodeNextSiblingID(siblingID);
            }
            return count;
        }
        else
        {
            int siblingID = owner.FindNodeChildID(currentID, searchNameID);
            while (siblingID != 0)
            {
                count++;
                siblingID = owner.FindNodeSiblingID(siblingID, searchNameID);
            }
            return count;
        }
    }
}
