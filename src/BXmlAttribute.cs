/// <summary>
/// Small value handle to one attribute in a BXmlNodeTable, where id 0 means no attribute. Every
/// accessor checks for id 0 before it uses owner. The default NullAttribute therefore gives empty
/// strings and another NullAttribute, and SetValue on it does nothing.
/// </summary>
public struct BXmlAttribute
{
    static public BXmlAttribute NullAttribute;

    private BXmlNodeTable owner;
    private int id;

    public BXmlAttribute(BXmlNodeTable owner, int id)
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

    public string Name
    {
        get { return id == 0 ? string.Empty : owner.GetAttributeName(id); }
    }

    public string Value
    {
        get { return id == 0 ? string.Empty : owner.GetAttributeValue(id); }
    }

    public BXmlAttribute NextAttribute
    {
        get { return id == 0 ? NullAttribute : owner.GetAttributeNextAttribute(id); }
    }

    public void SetValue(string value)
    {
        if (IsValid)
        {
            owner.SetAttributeValue(id, value);
        }
    }

    public override string ToString()
    {
        return !IsNull ? Name + "=" + Value : "null";
    }
}
