/*
 * Reads an isometric body's box size, speed and touch-area tuning values from an XML node, and
 * each value falls back to zero when its attribute is absent.
 */
using UnityEngine;

public class IsoBodyConfig
{
	public Vector3 box;
	public float speed;
	public float touchExtraPadding;
	public float touchExtraCornerRadius;
	public float touchUpOffset;
	
	public IsoBodyConfig(BXmlNode config)
	{
		// A missing x, y or z attribute reads as 0 before the clamp is applied.
		box = Util.ClampV3(new Vector3(Util.XmlFloat(config, "x", 0f),
		                               Util.XmlFloat(config, "y", 0f),
		                               Util.XmlFloat(config, "z", 0f)),
		                   0.5f);
		speed = Util.XmlFloat(config, "speed", 0f);
		touchExtraPadding = Util.XmlFloat(config, "touchExtraPadding", 0f);
		touchExtraCornerRadius = Util.XmlFloat(config, "touchExtraCornerRadius", 0f);
		touchUpOffset = Util.XmlFloat(config, "touchUpOffset", 0f);
	}
}
