/*
 * Snapshots the local player's profile and base progress so it can be saved as a string-keyed
 * dictionary and later restored for display. GeneratePlayerInfo reads from the running game's
 * managers and tag query, while GetSaveObject and LoadObject convert the fields to and from a
 * dictionary using the same keys. Each progress ratio divides the summed levels of the player's
 * entities by the largest sum those tags allow, using the private Current and Total helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfoData
{
	public string name = string.Empty;
	public string allianceName = string.Empty;
	public string allianceCrestString = string.Empty;
	public TagEnum nation = TagEnum.DEFAULT;
	public int age;
	public int league;
	public int division;
	public int level;
	public int xpTowardsNextLevel;
	public int xpForNextLevel;
	public int medals;
	
	// 0.0 - 1.0
	public float army;
	public float economy;
	public float defense;
	
	public List<TagEnum> wonders = new List<TagEnum>();
	
	public void GeneratePlayerInfo()
	{
		name = Main.GetInstance().pm.id.name;
		allianceName = Main.GetInstance().pm.GetAllianceName();
		allianceCrestString = Main.GetInstance().pm.GetAllianceCrestIcon();
		nation = Main.GetInstance().pm.GetNation();
		age = Main.GetInstance().pm.GetAge();
		league = Main.GetInstance().pm.GetLeague().id;
		division = Main.GetInstance().pm.GetLeague().division;
		level = Main.GetInstance().pm.GetLevel();
		xpTowardsNextLevel = Main.GetInstance().pm.GetXPTowardsNextLevel();
		xpForNextLevel = Main.GetInstance().pm.GetXPForNextLevel();
		medals = (int)Main.GetInstance().psm.rating;
		// Each ratio is current over maximum. For example, if the army tags allow 2 buildings of
		// max level 10, the total is 20; entities at levels 3 and 2 sum to 5, so army is 0.25. The
		// float casts keep the division from truncating to 0.
		army = (float)CurrentArmy()/(float)TotalArmy();
		economy = (float)CurrentEconomy()/(float)TotalEconomy();
		defense = (float)CurrentDefense()/(float)TotalDefense();
		
		// Clearing first stops repeated calls from piling up duplicate entries, and each entity
		// tagged as a wonder adds its entityId.
		wonders.Clear();
		foreach(EntityController entity in Main.GetInstance().tagQuery.Get(TagEnum.wonder))
		{
			wonders.Add(entity.entityId);
		}
	}
	
	public object GetSaveObject()
	{
		Dictionary<string, object> retVal = new Dictionary<string, object>();
		
		// Names are escaped here and unescaped in LoadObject, so the two must stay in step; the
		// crest string is stored as is.
		retVal["name"] = Util.TotallyEscape(name);
		retVal["allianceName"] = Util.TotallyEscape(allianceName);
		retVal["allianceCrestString"] = allianceCrestString;
		retVal["nation"] = nation.ToString();
		retVal["age"] = age;
		retVal["league"] = league;
		retVal["division"] = division;
		retVal["level"] = level;
		retVal["xpTowardsNextLevel"] = xpTowardsNextLevel;
		retVal["xpForNextLevel"] = xpForNextLevel;
		retVal["medals"] = medals;
		retVal["army"] = army;
		retVal["economy"] = economy;
		retVal["defense"] = defense;
		retVal["wonders"] = Util.Convert2FastSerializableList(wonders);
		
		return retVal;
	}
	
	public void LoadObject(object data)
	{
		Dictionary<string, object> dictData = data as Dictionary<string, object>;
		
		if(dictData != null)
		{
			// A missing key or failed cast throws into the catch, which only logs. Fields assigned
			// before the failing key keep their loaded values, and the rest keep what they had.
			try
			{
				name = Util.TotallyUnEscape((string)dictData["name"]);
				allianceName = Util.TotallyUnEscape((string)dictData["allianceName"]);
				allianceCrestString = (string)dictData["allianceCrestString"];
				nation = Tag.GetTagFromString((string)dictData["nation"]);
				age = Convert.ToInt32(dictData["age"]);
				league = Convert.ToInt32(dictData["league"]);
				division = Convert.ToInt32(dictData["division"]);
				level = Convert.ToInt32(dictData["level"]);
				xpTowardsNextLevel = Convert.ToInt32(dictData["xpTowardsNextLevel"]);
				xpForNextLevel = Convert.ToInt32(dictData["xpForNextLevel"]);
				medals = Convert.ToInt32(dictData["medals"]);
				army = Convert.ToSingle(dictData["army"]);
				economy = Convert.ToSingle(dictData["economy"]);
				defense = Convert.ToSingle(dictData["defense"]);
				
				// Wonders are optional: they load only when stored as a string array, strings that
				// map to TagEnum.DEFAULT are dropped, and entries are appended to the existing
				// list.
				if(dictData.ContainsKey("wonders") && dictData["wonders"] is string[])
				{
					string[] wonderData = dictData["wonders"] as string[];
					foreach(string t in wonderData)
					{
						TagEnum tag = Tag.GetTagFromString(t);
						if(tag != TagEnum.DEFAULT)
							wonders.Add(tag);
					}
				}
			}
			catch (Exception e)
			{
				DBG.Log("Exception loading PID: " + e.Message, DBG.LogSeverity.ERROR);
			}
		}
	}
	
	/// <summary>
	/// Sums GetLevel over every entity carrying any tag in the army list; CurrentDefense and
	/// CurrentEconomy do the same over their own lists.
	/// </summary>
	int CurrentArmy()
	{
		int retVal = 0;
		foreach(TagEnum tag in GlobalVars.player_info_army)
		{
			foreach(EntityController e in Main.GetInstance().tagQuery.Get(tag))
			{
				retVal += e.GetLevel();
			}
		}
		return retVal;
	}
	int CurrentDefense()
	{
		int retVal = 0;
		foreach(TagEnum tag in GlobalVars.player_info_defense)
		{
			foreach(EntityController e in Main.GetInstance().tagQuery.Get(tag))
			{
				retVal += e.GetLevel();
			}
		}
		return retVal;
	}
	int CurrentEconomy()
	{
		int retVal = 0;
		foreach(TagEnum tag in GlobalVars.player_info_economy)
		{
			foreach(EntityController e in Main.GetInstance().tagQuery.Get(tag))
			{
				retVal += e.GetLevel();
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// For each army tag, adds the highest building level times the number of that building
	/// allowed. It walks the same tag list as CurrentArmy so the two sums stay comparable.
	/// </summary>
	int TotalArmy()
	{
		int retVal = 0;
		foreach(TagEnum tag in GlobalVars.player_info_army)
		{
			retVal += Util.GetMaxBuildingLevel(tag) * Util.GetMaxBuildingLimit(tag);
		}
		return retVal;
	}
	int TotalDefense()
	{
		int retVal = 0;
		foreach(TagEnum tag in GlobalVars.player_info_defense)
		{
			retVal += Util.GetMaxBuildingLevel(tag) * Util.GetMaxBuildingLimit(tag);
		}
		return retVal;
	}
	int TotalEconomy()
	{
		int retVal = 0;
		foreach(TagEnum tag in GlobalVars.player_info_economy)
		{
			retVal += Util.GetMaxBuildingLevel(tag) * Util.GetMaxBuildingLimit(tag);
		}
		return retVal;
	}
}
