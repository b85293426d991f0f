/*
 * Builds an event's configuration either from a server dictionary or from an XML node, filling the
 * same public fields: image and icon names, a teaser title, four dates, per-tier sprite names and
 * recommended item tags sorted into a SuggestedType. Both factory methods classify tags by the
 * same ordered checks, and the Tech case relies on Main.gameConfig.techs already being loaded. On
 * the server path, a string field whose key is missing stays null and a missing date keeps
 * default(DateTime).
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using XLua;

[Hotfix]
public class EventConfig
{
	public enum SuggestedType
	{
		Upgrade,
		Blessing,
		Tech,
		Merc,
		None
	}
	
	public EventConfig()
	{
		recommendations = new Dictionary<string, SuggestedType>();
		tierSpriteNames = new Dictionary<int, string>();
	}
	
    public static EventConfig GetByServer(Dictionary<string, object > data)
	{
		object obj;
		EventConfig theConfig = new EventConfig();

		if (data.TryGetValue("splashURL", out obj))
			theConfig.splashURL = obj as string;

		if (data.TryGetValue("hudIconURL", out obj))
			theConfig.hudIconName = obj as string;

		if (data.TryGetValue("teaser", out obj))
			theConfig.teaserTitle = obj as string;

		// Server times are milliseconds after Main.epochStart, so a value of 86400000 gives a date
		// one day after it; the unboxing cast requires the boxed value to be exactly a long.
		if (data.TryGetValue("activation", out obj))
			theConfig.preDate = Main.epochStart.AddMilliseconds((long)obj);

		if (data.TryGetValue("start", out obj))
			theConfig.startDate = Main.epochStart.AddMilliseconds((long)obj);

		if (data.TryGetValue("end", out obj))
			theConfig.endDate = Main.epochStart.AddMilliseconds((long)obj);

		if (data.TryGetValue("rewardEnd", out obj))
			theConfig.rewardDate = Main.epochStart.AddMilliseconds((long)obj);

		if (data.TryGetValue("eventAgeData", out obj))
		{
			var epochdata = obj as Dictionary<string, object>;

			object subobj;
			if(epochdata.TryGetValue("tiers", out subobj))
			{
				var subnodes = subobj as Dictionary<string, object>[];
				// Tier keys are array positions, so the first tiers entry maps to key 0, and an
				// entry without tierIcon adds no key.
				for(var i=0; i<subnodes.Length; i++)
				{
					object subsubobj;
					if(subnodes[i].TryGetValue("tierIcon", out subsubobj))
						theConfig.tierSpriteNames[i] = subsubobj as string;
				}
			}

			object recObj;
			// Without suggestedGear the config is returned here, with the tier sprites already
			// filled.
			if(!epochdata.TryGetValue("suggestedGear", out recObj))
				return theConfig;
			var items = recObj as string[];
			foreach(var item in items)
			{
				// Checks run in order, so a tag containing both boost and merc_ becomes Blessing;
				// merc_archer becomes Merc, a key found in techs becomes Tech, and anything else
				// becomes Upgrade.
				if(item.Contains("boost"))
					theConfig.recommendations[item] = SuggestedType.Blessing;
				else if(item.Contains("merc_"))
					theConfig.recommendations[item] = SuggestedType.Merc;
				else if(Main.gameConfig.techs.ContainsKey(item))
					theConfig.recommendations[item] = SuggestedType.Tech;
				else
					theConfig.recommendations[item] = SuggestedType.Upgrade;
			}
		}
		
		return theConfig;
	}

	public static EventConfig GetByXml(BXmlNode node)
	{
		var theConfig = new EventConfig
		{
			splashURL = Util.XmlString(node, "imageURL", String.Empty),
			hudIconName = Util.XmlString(node, "hudIconName", String.Empty),

			preDate = Util.XmlDateTime(node, "preDate"),
			startDate = Util.XmlDateTime(node, "startDate"),
			endDate = Util.XmlDateTime(node, "endDate"),
			rewardDate = Util.XmlDateTime(node, "rewardDate"),
			teaserTitle = Util.XmlString(node, "teaser", String.Empty)
		};

		// Uses the same classification as the server path, applied to each recommended child's tag
		// attribute.
		foreach (BXmlNode r in node.FindChildren("recommended"))
		{
			string tag = Util.XmlString(r, "tag", String.Empty);
			if(tag.Contains("boost"))
				theConfig.recommendations[tag] = SuggestedType.Blessing;
			else if(tag.Contains("merc_"))
				theConfig.recommendations[tag] = SuggestedType.Merc;
			else if(Main.gameConfig.techs.ContainsKey(tag))
				theConfig.recommendations[tag] = SuggestedType.Tech;
			else
				theConfig.recommendations[tag] = SuggestedType.Upgrade;
		}

		foreach (BXmlNode s in node.FindChildren("sprite"))
		{
			// The tier attribute falls back to 0, so sprites without a tier, or with the same
			// tier, overwrite each other and the last child wins.
			theConfig.tierSpriteNames[Util.XmlInt(s, "tier", 0)] = Util.XmlString(s, "name", String.Empty);
		}
		return theConfig;
	}
	
	public string splashURL;
	public string hudIconName;
	public string teaserTitle;
	
	public DateTime preDate;
	public DateTime startDate;
	public DateTime endDate;
	public DateTime rewardDate;
	
	public Dictionary<string, SuggestedType> recommendations;
	public Dictionary<int, string> tierSpriteNames;
}
