/// <summary>
/// Names which currency an amount counts in: coins, gems or torches.
/// </summary>
public enum CurrencyType
{
	Coins,
	Gems,
	Torches,
}
