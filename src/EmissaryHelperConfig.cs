using System.Collections.Generic;

/// <summary>
/// What an emissary drops when it is met: the "delta" nodes under "rewards".
/// </summary>
public class EmissaryHelperConfig
{
	public List<DeltaConfig> rewards;

	public EmissaryHelperConfig(BXmlNode config)
	{
		this.rewards = DeltaConfig.GetManyByXml(config.FindChild("rewards").FindChildren("delta"));
	}
}
