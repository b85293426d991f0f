/// <summary>
/// Builds a per-age gatherable config table from XML, indexed by age minus one; ages without their
/// own entry reuse the previous age's config.
/// </summary>
public class GatherableHelperConfig
{
	public GatherableConfig[] configsByAge;

	public GatherableHelperConfig(BXmlNode config)
	{
		configsByAge = new GatherableConfig[GlobalVars.NUM_AGES];
		foreach (BXmlNode item in config.FindChildren("gatherable"))
		{
			int num = Util.XmlInt(item, "age", 1);
			if (num > 0)
			{
				configsByAge[num - 1] = GatherableConfig.GetByXml(item);
			}
		}
		// Forward fill: with only ages 1 and 3 given, index 1 copies index 0.
		for (int i = 1; i < GlobalVars.NUM_AGES; i++)
		{
			if (configsByAge[i] == null)
			{
				configsByAge[i] = configsByAge[i - 1];
			}
		}
	}
}
