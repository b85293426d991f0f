/*
 * Parses nation flags and an ordered list of upgrade entries from XML, and looks entries up by
 * level. The static method scans the fort entity's upgrade entries for the level that unlocks a
 * given tag.
 */
using System;
using System.Collections.Generic;

public class UpgradeHelperConfig
{
	public static int GetUpgradeLevelRequirement(TagEnum general)
	{
		int result = -1;
		// A tag whose string is "x" is matched against the tag for "UNLOCK_X".
		TagEnum tagFromString = Tag.GetTagFromString("UNLOCK_" + Tag.GetStringFromTag(general).ToUpper());
		foreach (UpgradeConfig upgradeConfig in EntityConfig.Get(TagEnum.fort).upgradeHelperConfig.upgradeConfigs)
		{
			int level = upgradeConfig.level;
			foreach (DeltaConfig deltaConfig in upgradeConfig.nonPersistentItemDeltas)
			{
				if (deltaConfig.tag == tagFromString)
				{
					result = level;
					// Only the inner loop stops, so the last matching level is returned, or -1
					// when none matches.
					break;
				}
			}
		}
		return result;
	}

	public bool TryGetUpgradeConfigLevel(int level, out UpgradeConfig uc)
	{
		// The level is a zero-based list index.
		if (this.upgradeConfigs.Count >= level + 1)
		{
			uc = this.upgradeConfigs[level];
			return true;
		}
		uc = null;
		return false;
	}

	public List<UpgradeConfig> upgradeConfigs;

	public bool nationSpecific;

	public int nationLevel;

	public UpgradeHelperConfig(BXmlNode config)
	{
		nationSpecific = Util.XmlBool(config, "nationSpecific", false);
		nationLevel = Util.XmlInt(config, "nationLevel", 0);
		upgradeConfigs = new List<UpgradeConfig>();
		// List order follows the XML order of the upgrade children.
		foreach (BXmlNode node in config.FindChildren("upgrade"))
		{
			upgradeConfigs.Add(UpgradeConfig.GetFromXml(node));
		}
	}
}
