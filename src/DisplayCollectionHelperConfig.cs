using System.Collections.Generic;

/// <summary>
/// Named collections of display assets, read like a nation's display collections.
/// </summary>
public class DisplayCollectionHelperConfig
{
	public Dictionary<string, List<DisplayAssetConfig>> assetConfigs;

	public DisplayCollectionHelperConfig(BXmlNode config)
	{
		this.assetConfigs = NationConfig.GetManyMapInfoByXml(config.FindChildren("collection"));
	}
}
