/// <summary>
/// Rank in an alliance, lowest first: promotion adds 1, demotion subtracts 1, and the server sends
/// it as this number. ALLY is the rank of a player outside any alliance.
/// </summary>
public enum AllianceRank
{
	ALLY,
	MEMBER,
	COLEADER,
	LEADER,
}
