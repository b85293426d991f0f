/*
 * Reads per-level event settings from XML: event id, level, age, start and reset times and a
 * duration in minutes. GetManyByXml builds one entry per node through GetByXml, keeping XML order.
 * The lookups search the list already loaded into Main.gameConfig.ctwEventLevels, either by level
 * or by event id.
 */
using System;
using System.Collections.Generic;
using XLua;
using UnityEngine;
 
public class CTWEventLevelConfig
{
	public TagEnum ctwEventId;
	public int level;
	public int age;

    public DateTime startTime;
    public DateTime resetTime;
    public double durationInMinutes;
 
	public static CTWEventLevelConfig GetByXml(BXmlNode node)
	{
		// Numeric fields pass 0 as their default; the two time fields pass none.
		return new CTWEventLevelConfig
		{
			ctwEventId = Util.XmlTagEnumNoEdit(node, "id")
			, level = Util.XmlInt(node, "level", 0)
			, age = Util.XmlInt(node, "age", 0)
			, startTime = Util.XmlDateTime(node, "startTime")
			, resetTime = Util.XmlDateTime(node, "resetTime")
			, durationInMinutes = Util.XmlDouble(node, "durationInMinutes", 0)
		};
	}

	/// <summary>
	/// Returns the first entry whose level matches, or null; if two entries share a level, the
	/// later one is never found here.
	/// </summary>
	public static CTWEventLevelConfig GetCTWEventLevelConfig(int level) {

		foreach (CTWEventLevelConfig ctwEventLevelConfig in Main.gameConfig.ctwEventLevels) {
			if (ctwEventLevelConfig.level == level)
				return ctwEventLevelConfig;
		}

		return null;
	}

	/// <summary>
	/// Same scan keyed on event id; the first match in list order wins, and null means none.
	/// </summary>
	public static CTWEventLevelConfig GetCTWEventLevelConfig(TagEnum ctwEventId) {

		foreach (CTWEventLevelConfig ctwEventLevelConfig in Main.gameConfig.ctwEventLevels) {
			if (ctwEventLevelConfig.ctwEventId == ctwEventId)
				return ctwEventLevelConfig;
		}

		return null;
	}
        
	public static List<CTWEventLevelConfig> GetManyByXml(BXmlNodeIterator xmlNodeList)
	{
		List<CTWEventLevelConfig> list = new List<CTWEventLevelConfig>();
		foreach (BXmlNode node in xmlNodeList)
		{
			CTWEventLevelConfig config = GetByXml(node);
			list.Add(config);
		}
		return list;
	}
}
