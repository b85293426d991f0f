/*
 * Holds one friend entry, either read from a JSON dictionary or left at its defaults.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialFriend 
{
	public int userId;
	public string name;
	public string socialName;
	public string pictureURL;
	public int level;
	public int rating;
	public int allianceId;
	public string allianceName;

	public SocialFriend()
	{
		socialName = string.Empty;
		allianceId = -1;
		allianceName = string.Empty;
	}

	/// <summary>
	/// userId and name are required, so a missing key throws. The casts unbox directly, so numeric
	/// fields must arrive as boxed int.
	/// </summary>
	public SocialFriend(Dictionary<string, object> jsonFriend)
	{
		userId = (int)jsonFriend["userId"];
		name = (string)jsonFriend["name"];

		// Optional fields keep these defaults when absent; pictureURL stays null, and level and
		// rating stay 0.
		socialName = string.Empty;
		allianceId = -1;
		allianceName = string.Empty;

		if (jsonFriend.ContainsKey("socialName"))
		{
			socialName = (string)jsonFriend["socialName"];
		}

		if (jsonFriend.ContainsKey("pictureUrl"))
		{
			pictureURL = (string)jsonFriend["pictureUrl"];
		}

		if (jsonFriend.ContainsKey("level"))
		{
			level = (int)jsonFriend["level"];
		}

		if (jsonFriend.ContainsKey("rating"))
		{
			rating = (int)jsonFriend["rating"];
		}

		if (jsonFriend.ContainsKey("allianceId"))
		{
			allianceId = (int)jsonFriend["allianceId"];
		}

		if (jsonFriend.ContainsKey("allianceName"))
		{
			allianceName = (string)jsonFriend["allianceName"];
		}
	}
}
