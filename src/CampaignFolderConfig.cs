/*
 * Maps a map-file prefix to a folder name. GetManyByXml reads prefix and folder pairs, and
 * GetFolderName scans the loaded list for the first exact prefix match. GetFolderName returns null
 * when nothing matches; a null prefix throws when Equals is called on it.
 */
using System;
using System.Collections.Generic;
using XLua;

public class CampaignFolderConfig {

	private string mapPrefix;
	private string folderName;

	public static List<CampaignFolderConfig> GetManyByXml(BXmlNodeIterator nodes) {
		List<CampaignFolderConfig> configs = new List<CampaignFolderConfig>();
		foreach (BXmlNode node in nodes) {
			CampaignFolderConfig config = new CampaignFolderConfig();
			config.mapPrefix = Util.XmlString(node, "mapPrefix", string.Empty);
			config.folderName = Util.XmlString(node, "folderName", string.Empty);
			configs.Add(config);
		}
		return configs;
	}

	public static string GetFolderName(string prefix) {
		for (int i=0; i<Main.gameConfig.campaignFolderNames.Count; i++) {
			if ( prefix.Equals(Main.gameConfig.campaignFolderNames[i].mapPrefix) ) {
				return Main.gameConfig.campaignFolderNames[i].folderName;
			}
		}

		return null;
	}
}
