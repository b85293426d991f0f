using System.Collections;

/// <summary>
/// Builds the parameter tables passed with messages.
/// </summary>
public static class Hash
{
    public static Hashtable Create()
    {
        return new Hashtable();
    }
}
