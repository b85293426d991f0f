/*
 * Summarises one finished alliance war for display, with the player's own alliance always placed
 * on the good side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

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

	public WorldWarHistoryData()
	{
	}

	/// <summary>
	/// Reads one war record as GetWorldWarHistory_c__AnonStorey11C does, seen from the player's alliance.
	/// </summary>
	public WorldWarHistoryData(Dictionary<string, object> war)
	{
		// warEndTimeMS is cut to whole seconds (5,999 ms gives 5) before it is subtracted from
		// Main.getUnwarpedTime(), so that value must also be in seconds.
		timeSinceBattle = Main.getUnwarpedTime() - Convert.ToInt64(war["warEndTimeMS"]) / 1000L;
		int alliance1Id = Convert.ToInt32(war["alliance1Id"]);
		bool isAlliance1 = Main.GetInstance().pm.GetClanId2() == alliance1Id;
		// True when the good side won: the player is in alliance1 and alliance1 won, or the player
		// is in alliance2 and the winner is not alliance1.
		bool goodWon = isAlliance1 == (Convert.ToInt32(war["winnerAllianceId"]) == alliance1Id);
		string good = isAlliance1 ? "alliance1" : "alliance2";
		string bad = isAlliance1 ? "alliance2" : "alliance1";
		goodAllianceTitle = (string)war[good + "Name"];
		// If a crest key is absent, the crest defaults to 1 for the good side and 2 for the bad
		// side.
		goodAllianceCrest = war.ContainsKey(good + "Crest") ? Convert.ToInt32(war[good + "Crest"]) : 1;
		badAllianceTitle = (string)war[bad + "Name"];
		badAllianceCrest = war.ContainsKey(bad + "Crest") ? Convert.ToInt32(war[bad + "Crest"]) : 2;
		goodAllianceStars = Convert.ToInt32(war[goodWon ? "winnerScore" : "loserScore"]);
		badAllianceStars = Convert.ToInt32(war[goodWon ? "loserScore" : "winnerScore"]);
		// Both sides take the same member count from count.
		goodAllianceMemberCount = badAllianceMemberCount = Convert.ToInt32(war["count"]);
	}
}
