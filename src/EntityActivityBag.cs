/// <summary>
/// The entity an activity content entry rewards or asks for, and the market tab that sells it.
/// </summary>
public class EntityActivityBag
{
    public TagEnum entityId;
    public int entityCount;
    public TagEnum entityType;
    public Main.MarketTabType marketType;
}
