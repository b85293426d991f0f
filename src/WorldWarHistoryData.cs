using UnityEngine;

/// <summary>
/// Summary of one past war between two alliances: titles, crests, stars and member counts for each
/// side.
/// </summary>
public class WorldWarHistoryData
{
	public double timeSinceBattle;

	public string goodAllianceTitle;

	public int goodAllianceCrest;

	public string badAllianceTitle;

	public int badAllianceCrest;

	public int goodAllianceStars;

	public int badAllianceStars;

	public int goodAllianceMemberCount;

	public int badAllianceMemberCount;
}
