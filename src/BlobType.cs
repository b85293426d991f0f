/// <summary>
/// The kinds of saved player data block; ServerDefines.BlobTypeToString gives each its server key.
/// </summary>
public enum BlobType
{
    WORLD,
    INVENTORY,
    CAMPAIGN,
    NATION,
    ACHIEVEMENTS,
    ENTITIES,
    COMPONENTS
}
