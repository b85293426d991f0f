/// <summary>
/// Settings shared by all buildings.
/// </summary>
public static class Buildings
{
    public static SimpleAttribs settings;
}
