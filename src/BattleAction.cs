/// <summary>
/// The attack action a troop performs, carried by TroopStartAttack and BattleActionData.
/// </summary>
public enum BattleAction
{
}
