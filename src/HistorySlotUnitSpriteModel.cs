/// <summary>
/// One troop icon in an attack history slot: the sprite, how many troops share it and the first
/// troop model seen for it.
/// </summary>
public class HistorySlotUnitSpriteModel
{
    public string spriteName;
    public int amount;
    public TroopModel troopModel;
}
