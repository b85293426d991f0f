/*
 * Builds a per-age table of huntable configs from "huntable" XML children: age N fills slot N-1,
 * entries with age 0 or no age are skipped, and each age with no entry inherits the previous age's
 * config.
 */
using UnityEngine;

public class HuntableHelperConfig
{
	public HuntableConfig[] configsByAge;

	public HuntableHelperConfig(BXmlNode config)
	{
		configsByAge = new HuntableConfig[GlobalVars.NUM_AGES];
		BXmlNodeIterator enumerator = config.FindChildren("huntable").GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				BXmlNode current = enumerator.Current;
				int num = Util.XmlInt(current, "age", 0);
				if (num > 0)
				{
					configsByAge[num - 1] = HuntableConfig.GetByXml(current);
				}
			}
		}
		finally
		{
		}
		// Starts at 1, so slot 0 stays null when no age-1 entry exists.
		for (int i = 1; i < GlobalVars.NUM_AGES; i++)
		{
			if (configsByAge[i] == null)
			{
				configsByAge[i] = configsByAge[i - 1];
			}
		}
	}

}
