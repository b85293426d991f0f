/*
 * Reads a cannon's settings from an XML node: the projectile for each level, an optional required
 * tech, the target type, and an optional damage bonus against one tag.
 */
using System.Collections.Generic;

public class CannonHelperConfig
{
	public Dictionary<int,TagEnum> projectilesByLevel;

	public TagEnum requiresTech;
	public TagEnum targetType;

	public TagEnum damageBonusTarget;
	public float damageBonusAmount;
	
	public CannonHelperConfig(BXmlNode config)
	{
		projectilesByLevel = new Dictionary<int,TagEnum>();
		
		foreach(BXmlNode projectileNode in config.FindChildren ("projectile"))
		{
			// A missing level attribute yields 0, which GetProjectile never selects; a duplicate
			// level keeps the last projectile listed.
			int level = Util.XmlInt(projectileNode, "level", 0);

			TagEnum tag = Util.XmlTagEnumNoEdit(projectileNode, "name");
			
			projectilesByLevel[level] = tag;			
		}
			
		requiresTech = Util.XmlTagEnumNoEdit(config, "requiresTech");
		// The target type defaults to ground units when absent.
		targetType = Util.XmlTagEnum(config, "targetType", TagEnum.ground_unit);

		damageBonusTarget = Util.XmlTagEnum(config, "damageBonusTarget", TagEnum.NULL);
		// The amount defaults to 0, which turns the bonus off.
		damageBonusAmount = Util.XmlFloat(config, "damageBonusAmount", 0.0f);
	}
}
