using System;
using System.Collections; //HashTable
using System.Collections.Generic; //List
using UnityEngine;

public class TradeGoodDropConfig {

	public TagEnum sourceKey; //Combat tags this MarbleLootTable uses ex) ada_tower or ada_castle. 
	public TagEnum[] tradeGoodKey;

	/* Each MarbleLootTable seems to have hard to read variables. To make it easier to work with I break individual rounds into their own list object. */ 
	public List<MarbleLootTableEntryConfig> marbleLootTableEntries;

	/// <summary>
	/// Returns the first drop config whose sourceKey matches, or null when none does.
	/// </summary>
	public static TradeGoodDropConfig Get(TagEnum sourceKey) {
		foreach (TradeGoodDropConfig config in Main.gameConfig.tradeGoodDrops) {
			if (config.sourceKey == sourceKey)  return config;
		}
		return null;
	}
	
	public static TradeGoodDropConfig GetByXml(BXmlNode node) {
		TradeGoodDropConfig tradeGoodDropConfig = new TradeGoodDropConfig {
			sourceKey               = Util.XmlTagEnumNoEdit(node, "sourceKey"),
			
			// Here to make it easier to read and understand. Decodes MBLT into individual parts to help narrow for Loot part for each round generated.
			marbleLootTableEntries  = MarbleLootTableEntryConfig.GetManyByXml(node.FindChildren("age"))
		};

		// Spaces are stripped and empty pieces dropped, so ",a" gives one key; an unknown name
		// makes Enum.Parse throw.
		string[] UniquePerUnitResources = Util.XmlString(node, "tradeGoodKey", string.Empty).Replace(" ", string.Empty).Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		if (UniquePerUnitResources.Length > 0) {
			tradeGoodDropConfig.tradeGoodKey = new TagEnum[UniquePerUnitResources.Length]; 
			for (int i = 0; i < UniquePerUnitResources.Length; i++) {
				tradeGoodDropConfig.tradeGoodKey[i] = (TagEnum) System.Enum.Parse(typeof(TagEnum), UniquePerUnitResources[i].ToString());
			}
		} else {
			// With no keys listed, the array holds a single default TagEnum value.
			tradeGoodDropConfig.tradeGoodKey = new TagEnum[1];
		}

		return tradeGoodDropConfig;
		
	}

	public static List<TradeGoodDropConfig> GetManyByXml(BXmlNodeIterator nodes) {
		List<TradeGoodDropConfig> tradeGoodDrops = new List<TradeGoodDropConfig>();
		foreach (BXmlNode node in nodes) {
			tradeGoodDrops.Add(TradeGoodDropConfig.GetByXml(node));
		}
		return tradeGoodDrops;
	}
	
	//Used to get Chance and Resource counts for Building and Pickup Drops
	public MarbleLootTableEntryConfig GetMarbleLootEntry(int num) {
		foreach (MarbleLootTableEntryConfig config in marbleLootTableEntries) {
			if (config.key == num) return config;
		}			
		return null;
	}
}
