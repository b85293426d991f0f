/*
 * Records league membership with the player: one id and division pair for the old league, one for
 * the new, and a season, with -1 marking each value as unset. GetSaveObject and LoadObject use the
 * same keys.
 */
using System;
using System.Collections.Generic;
using XLua;

[Hotfix]
public class LeagueObj
{
	public int oldId;

	public int oldDivision;

	public int id;

	public int division;

	public int season;

	public LeagueObj()
	{
		Reset();
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// The old pair is saved under "id" and "division" and the new pair under "newId" and
		// "newDivision".
		dictionary["id"] = oldId;
		dictionary["division"] = oldDivision;
		dictionary["season"] = season;
		dictionary["newId"] = id;
		dictionary["newDivision"] = division;
		return dictionary;
	}

	public void LoadObject(object obj)
	{
		// Convert.ToInt32 accepts any boxed numeric type; missing keys keep the -1 set by the
		// constructor or any earlier values.
		Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
		if (dictionary.ContainsKey("id"))
		{
			oldId = Convert.ToInt32(dictionary["id"]);
		}
		if (dictionary.ContainsKey("division"))
		{
			oldDivision = Convert.ToInt32(dictionary["division"]);
		}
		if (dictionary.ContainsKey("season"))
		{
			season = Convert.ToInt32(dictionary["season"]);
		}
		if (dictionary.ContainsKey("newId"))
		{
			id = Convert.ToInt32(dictionary["newId"]);
		}
		if (dictionary.ContainsKey("newDivision"))
		{
			division = Convert.ToInt32(dictionary["newDivision"]);
		}
	}

	public void Reset()
	{
		oldId = -1;
		oldDivision = -1;
		id = -1;
		division = -1;
		season = -1;
	}

	public void ResetOld()
	{
		oldId = -1;
		oldDivision = -1;
		// The season is cleared together with the old pair, while ResetNew leaves it untouched.
		season = -1;
	}

	public void ResetNew()
	{
		id = -1;
		division = -1;
	}
}
