/// <summary>
/// Common type of the automatic attack strategies (StrategyWinFirst, StrategyResourcesFirst,
/// StrategyFeakAttack).
/// </summary>
public interface IAttackMode
{
}
