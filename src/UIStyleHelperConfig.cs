/*
 * Reads UI style settings from an XML node: text and background colour strings, a corner mode,
 * visibility flags and a position. Missing strings become empty, the flags default to false, and
 * the numbers default to 0 except cornerMode.
 */
using UnityEngine;

public class UIStyleHelperConfig
{
	public string tittleTextColor;

	public int cornerMode;

	public string cornerTextColor;

	public string contentTextColor;

	public string bgColor;

	public bool hideSelf;

	public bool hideCorner;

	public int position;

	public UIStyleHelperConfig(BXmlNode config)
	{
		this.tittleTextColor = Util.XmlString(config, "tittleTextColor", string.Empty); 
		this.cornerTextColor = Util.XmlString(config, "cornerTextColor", string.Empty);
		this.contentTextColor = Util.XmlString(config, "contentTextColor", string.Empty);
		// cornerMode defaults to 1, unlike position, which defaults to 0.
		this.cornerMode = Util.XmlInt(config, "cornerMode", 1);
		this.bgColor = Util.XmlString(config, "bgColor", string.Empty);
		this.hideSelf = Util.XmlBool(config, "hideSelf", false);
		this.hideCorner = Util.XmlBool(config, "hideCorner", false);
		this.position = Util.XmlInt(config, "position", 0);
	}
}
