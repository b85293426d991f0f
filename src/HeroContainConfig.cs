/// <summary>
/// Holds capStat; the constructor ignores its node, leaving capStat at default.
/// </summary>
public class HeroContainConfig
{
	public HeroContainConfig(BXmlNode config)
	{
	}

	public TagEnum capStat;
}
