/*
 * Reads one helper's settings from an XML node when it is built and keeps them as public fields:
 * projectiles keyed by level, plus targeting, bonus damage and garrison settings.
 */
using System.Collections.Generic;
using XLua;

[LuaCallCSharp]
public class DoDamageAoEHelperConfig {
    public Dictionary<int, TagEnum> projectilesByLevel;
    public TagEnum targetType;
    public TagEnum damageBonusTarget;
    public float damageBonusAmount;
    
    public int garrisonedLevel;
    public TagEnum garrisonedProjectile;
    public float garrisonedOffset;

    public DoDamageAoEHelperConfig(BXmlNode config) {
        projectilesByLevel = new Dictionary<int, TagEnum>();
        foreach(BXmlNode node in config.FindChildren("projectile")) {
            int level = Util.XmlInt(node, "level", 0);
            TagEnum name = Util.XmlTagEnum(node, "name", TagEnum.NULL);
            // Because this assigns through the indexer, a repeated level keeps the last projectile
            // listed, and a node without a level attribute is stored under key 0.
            projectilesByLevel[level] = name;
        }
        this.targetType = Util.XmlTagEnum(config, "targetType", TagEnum.ground_unit);
        this.damageBonusTarget = Util.XmlTagEnum(config, "damageBonusTarget", TagEnum.NULL);
        // DoDamageAoEHelper multiplies damage by this only when it is above zero, so the default
        // of 0 leaves damage unchanged.
        this.damageBonusAmount = Util.XmlFloat(config, "damageBonusAmount", 0f);
        this.garrisonedLevel = Util.XmlInt(config, "garrisonedLevel", 99);
        this.garrisonedProjectile = Util.XmlTagEnum(config, "garrisonedProjectile", TagEnum.NULL);
        this.garrisonedOffset = Util.XmlFloat(config, "garrisonedOffset", 0f);   
    }
}
