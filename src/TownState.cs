/// <summary>
/// Town ages as numbers, compared with the player's age.
/// </summary>
public enum TownState
{
	Age3 = 3,
}
