/// <summary>
/// What killed a troop; NULL (0) for a troop that has not been killed.
/// </summary>
public enum TroopKillSource
{
    NULL,
}
