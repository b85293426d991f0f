using System;
using System.Collections; //HashTable
using System.Collections.Generic; //List
using UnityEngine;

public class LeagueIconDropConfig {

	public TagEnum sourceKey; //Combat tags this MarbleLootTable uses ex) ada_tower or ada_castle. 
	public TagEnum[] leagueIconKey;

	/* Each MarbleLootTable seems to have hard to read variables. To make it easier to work with I break individual rounds into their own list object. */ 
	public List<MarbleLootTableEntryConfig> marbleLootTableEntries;

	/// <summary>
	/// Linear scan of the loaded league icon drops; returns the first match on sourceKey, or null
	/// when none matches.
	/// </summary>
	public static LeagueIconDropConfig Get(TagEnum sourceKey) {
		foreach (LeagueIconDropConfig config in Main.gameConfig.leagueIconDrops) {
			if (config.sourceKey == sourceKey)  return config;
		}
		return null;
	}
	
	public static LeagueIconDropConfig GetByXml(BXmlNode node) {
		LeagueIconDropConfig leagueIconDrop = new LeagueIconDropConfig {
			sourceKey        = Util.XmlTagEnumNoEdit(node, "combat"),
			marbleLootTableEntries  = MarbleLootTableEntryConfig.GetManyByXml(node.FindChildren("league"))
		};

		// Spaces are stripped and empty pieces dropped, so "a, b,,c" yields three keys; a name not
		// in TagEnum makes Enum.Parse throw.
		string[] UniquePerUnitResources = Util.XmlString(node, "leagueIconKey", string.Empty).Replace(" ", string.Empty).Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		if (UniquePerUnitResources.Length > 0) {
			leagueIconDrop.leagueIconKey = new TagEnum[UniquePerUnitResources.Length]; 
			for (int i = 0; i < UniquePerUnitResources.Length; i++) {
				leagueIconDrop.leagueIconKey[i] = (TagEnum) System.Enum.Parse(typeof(TagEnum), UniquePerUnitResources[i].ToString());
			}
		} else {
			// With no keys listed, the array still holds one element, the default TagEnum value,
			// so it is never empty.
			leagueIconDrop.leagueIconKey = new TagEnum[1];
		}

		return leagueIconDrop;
	}

	public static List<LeagueIconDropConfig> GetManyByXml(BXmlNodeIterator nodes) {
		List<LeagueIconDropConfig> leagueIconDrops = new List<LeagueIconDropConfig>();
		foreach (BXmlNode node in nodes) {
			leagueIconDrops.Add(LeagueIconDropConfig.GetByXml(node));
		}
		return leagueIconDrops;
	}
	
	//Used to get Chance and Resource counts for Building and Pickup Drops
	public MarbleLootTableEntryConfig GetMarbleLootEntry(string _leaguRankKey) {
		foreach (MarbleLootTableEntryConfig config in marbleLootTableEntries) {
			if (config.leaguRankKey == _leaguRankKey) return config;
		}			
		return null;
	}
}
