/*
 * Reads the settings of one spell level from an XML node and keeps its numeric costs, times,
 * level, stage, XP and spell points in FuzzedInt and FuzzedLong wrappers instead of plain fields.
 * GetManyByXml builds one config per node through GetByXml. GetByXml fills the wrappers through
 * the public properties and builds the list fields through GetTagAdd, GetManyTechByXml and
 * GeSpellAdditon. Every wrapper is created, read and written with the one static
 * spellLevelConfigCoefficients passed by ref, and the static constructor sets that field before
 * any wrapper exists.
 */
using System.Collections.Generic;
using System.Xml;

//-----------------------------------------------------------------------------
// SpellLevelConfig
//-----------------------------------------------------------------------------
public class SpellLevelConfig
{
    const int FAKE_RANDOM = 123456789;
    const uint TIER_XOR1 = 1705234359;
    const uint TIER_XOR2 = 1119970219;

    /// <summary>
    /// Shared by every instance and passed by ref to every wrapper call in this class, so each
    /// value is written and read back through this same field.
    /// </summary>
    public static FuzzingCoefficients spellLevelConfigCoefficients;

    private FuzzedInt fuzzedLevel;                          // the level of the spell
    public List<SpellEffectConfig> effects;                // the effects for this spell level

    public TagEnum buildCostKey;                    // the build cost resource (TagEnum)
    public TagEnum unLockCostKey;                   // the cost to unlock the spell
    private FuzzedInt fuzzedBuildCostAmount;                // the build cost 
    private FuzzedInt fuzzedNeedStage;                      // the stage required
    private FuzzedLong fuzzedBuildTime;                     // the build time
    private FuzzedInt fuzzedUnLockCostAmount;               // the cost to unlock the spell

    private FuzzedInt fuzzedXP;                             // the amount of experience
    public TagEnum upgradeCostKey;                  // the upgrade cost resource (TagEnum)
    private FuzzedInt fuzzedUpgradeCostAmount;              // the upgrade cost
    private FuzzedLong fuzzedUpgradeTime;                   // the upgrade time
    public TagEnum particleNameOverride;

    private FuzzedInt fuzzedSpellPoint;                     // the spell points
    
    private FuzzedLong fuzzedCoolDownStartTime;             // the cool down start time                              
    private FuzzedLong fuzzedCoolDownTime;                  // the cool down time
    public List<TagEnum> tagAdd;

    public List<SimpleKeyPair> tech;

    public List<SpellAdditon> specialTarget;        // additional damage against specific targets

    float specialTargetDamage;

    public int maxRadius;

    public int minRadius;

    /// <summary>
    /// Creates each wrapper with the value 0 through the shared coefficients; the static
    /// constructor has already run here, since C# runs it before the first instance is created.
    /// </summary>
    public SpellLevelConfig()
    {
        fuzzedLevel = FuzzedInt.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedBuildCostAmount = FuzzedInt.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedNeedStage = FuzzedInt.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedBuildTime = FuzzedLong.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedUnLockCostAmount = FuzzedInt.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedXP = FuzzedInt.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedUpgradeCostAmount = FuzzedInt.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedUpgradeTime = FuzzedLong.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedSpellPoint = FuzzedInt.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedCoolDownStartTime = FuzzedLong.Create(ref spellLevelConfigCoefficients, 0);
        fuzzedCoolDownTime = FuzzedLong.Create(ref spellLevelConfigCoefficients, 0);

    }

	/// <summary>
	/// Stores the three constants in the shared field before any static member is touched or any
	/// instance is built.
	/// </summary>
	static SpellLevelConfig()
	{
		FuzzingCoefficients coefficients = new FuzzingCoefficients();
		{
			// Edits go to a local copy that is written back, which gives the same result whether
			// FuzzingCoefficients is a class or a struct.
			FuzzingCoefficients tmp = coefficients;
			tmp.random = FAKE_RANDOM;
			tmp.xor1 = TIER_XOR1;
			tmp.xor2 = TIER_XOR2;
			coefficients = tmp;
		}
		spellLevelConfigCoefficients = coefficients;
	}

    /// <summary>
    /// Scalar values pass through the property setters into the wrappers, and repeated child
    /// elements (effect, tagAdd, tech, addition) become lists; each numeric or tag read passes 0 or
    /// TagEnum.NULL as its fallback argument.
    /// </summary>
    public static SpellLevelConfig GetByXml(BXmlNode node)
    {
        SpellLevelConfig config = new SpellLevelConfig();
        config.level = Util.XmlInt(node, "level", 0);
        config.effects = SpellEffectConfig.GetManyByXml(node.FindChildren("effect"));
        config.buildCostKey = Util.XmlTagEnum(node, "buildCostKey", TagEnum.NULL);
        config.buildCostAmount = Util.XmlInt(node, "buildCostAmount", 0);
        config.needStage = Util.XmlInt(node, "needStage", 0);
        // Read as a double, but the setter casts to long, so 2.5 is stored and read back as 2.0;
        // upgradeTime and both cooldown values work the same way.
        config.buildTime = Util.XmlDouble(node, "buildTime", 0);
        config.unLockCostKey = Util.XmlTagEnum(node, "unLockCostKey", TagEnum.NULL);
        config.unLockCostAmount = Util.XmlInt(node, "unLockCostAmount", 0);
        config.xp = Util.XmlInt(node, "xp", 0);
        config.upgradeCostKey = Util.XmlTagEnum(node, "upgradeCostKey", TagEnum.NULL);
        config.upgradeCostAmount = Util.XmlInt(node, "upgradeCostAmount", 0);
        config.upgradeTime = Util.XmlDouble(node, "upgradeTime", 0);
        // Uses a different helper that takes no fallback argument, unlike the other tag reads.
        config.particleNameOverride = Util.XmlTagEnumNoEdit(node, "particleNameOverride");

        config.spellPoint = Util.XmlInt(node, "spellPoint", 0);
        config.coolDownTime = Util.XmlDouble(node, "coolDownTime", 0);
        config.coolDownStartTime = Util.XmlDouble(node, "coolDownStartTime", 0);
        // These three helpers each build a new list, so a node with no matching children gets an
        // empty list, not null.
        config.tagAdd = GetTagAdd(node.FindChildren("tagAdd"));
        config.tech = GetManyTechByXml(node.FindChildren("tech"));
        config.specialTarget = GeSpellAdditon(node.FindChildren("addition"));

        // The XML names radiusMax and radiusMin differ from the field names.
        config.maxRadius = Util.XmlInt(node, "radiusMax", 0);
        config.minRadius = Util.XmlInt(node, "radiusMin", 0);
        return config;
    }

    /// <summary>
    /// One entry per node in document order, duplicates kept, with TagEnum.NULL passed as the
    /// fallback for name.
    /// </summary>
    public static List<TagEnum> GetTagAdd(BXmlNodeIterator nodes)
    {
        List<TagEnum> res = new List<TagEnum>();
        foreach (var node in nodes)
        {
            TagEnum name = Util.XmlTagEnum(node, "name", TagEnum.NULL);
            res.Add(name);
        }
        return res;
    }

    /// <summary>
    /// Pairs each node's name tag with its amount, one SimpleKeyPair per node in order.
    /// </summary>
    public static List<SimpleKeyPair> GetManyTechByXml(BXmlNodeIterator nodes)
    {
        List<SimpleKeyPair> res = new List<SimpleKeyPair>();
        foreach (var node in nodes)
        {
            TagEnum name = Util.XmlTagEnum(node, "name", TagEnum.NULL);
            int amount = Util.XmlInt(node, "amount", 0); ;
            SimpleKeyPair skp = new SimpleKeyPair(name, amount);
            res.Add(skp);
        }
        return res;
    }

    /// <summary>
    /// Takes an XmlNodeList, unlike the other helpers, and collects each node's name string with
    /// string.Empty as fallback.
    /// </summary>
    public static List<string> GetStringAdd(XmlNodeList nodes)
    {
        List<string> res = new List<string>();
        foreach (BXmlNode node in nodes)
        {
            var name = Util.XmlString(node, "name", string.Empty);
            res.Add(name);
        }
        return res;
    }

    /// <summary>
    /// SpellAdditon's constructor takes attacker before target, the same order the attributes are
    /// read here.
    /// </summary>
    public static List<SpellAdditon> GeSpellAdditon(BXmlNodeIterator nodes)
    {
        List<SpellAdditon> res = new List<SpellAdditon>();
        foreach (var node in nodes)
        {
            TagEnum attacker = Util.XmlTagEnum(node, "attacker", TagEnum.NULL);
            TagEnum target = Util.XmlTagEnum(node, "target", TagEnum.NULL);
            int damage = Util.XmlInt(node, "damage", 0);
            res.Add(new SpellAdditon(attacker, target, damage));
        }
        return res;
    }

    /// <summary>
    /// Calls GetByXml once per node, so the result keeps the iterator's count and order.
    /// </summary>
    public static List<SpellLevelConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        List<SpellLevelConfig> configs = new List<SpellLevelConfig>();

        foreach (BXmlNode node in nodes)
        {
            configs.Add(SpellLevelConfig.GetByXml(node));
        }
        return configs;
    }



    public int buildCostAmount
    {
        get
        {
            return fuzzedBuildCostAmount.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedBuildCostAmount.Set(ref spellLevelConfigCoefficients, value);
        }
    }

    public int needStage
    {
        get
        {
            return fuzzedNeedStage.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedNeedStage.Set(ref spellLevelConfigCoefficients, value);
        }
    }

    public int unLockCostAmount
    {
        get
        {
            return fuzzedUnLockCostAmount.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedUnLockCostAmount.Set(ref spellLevelConfigCoefficients, value);
        }
    }

    /// <summary>
    /// Get yields a long that widens to double; Set truncates toward zero, so -1.7 becomes -1.
    /// </summary>
    public double buildTime
    {
        get
        {
            return fuzzedBuildTime.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedBuildTime.Set(ref spellLevelConfigCoefficients, (long)value);
        }
    }

    public int level
    {
        get
        {
            return fuzzedLevel.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedLevel.Set(ref spellLevelConfigCoefficients, value);
        }
    }

    public int upgradeCostAmount
    {
        get
        {
            return fuzzedUpgradeCostAmount.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedUpgradeCostAmount.Set(ref spellLevelConfigCoefficients, value);
        }
    }

    public double upgradeTime
    {
        get
        {
            return fuzzedUpgradeTime.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedUpgradeTime.Set(ref spellLevelConfigCoefficients, (long)value);
        }
    }

    public int xp
    {
        get
        {
            return fuzzedXP.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedXP.Set(ref spellLevelConfigCoefficients, value);
        }
    }

    public int spellPoint
    {
        get
        {
            return fuzzedSpellPoint.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedSpellPoint.Set(ref spellLevelConfigCoefficients, value);
        }
    }

    public double coolDownStartTime
    {
        get
        {
            return fuzzedCoolDownStartTime.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedCoolDownStartTime.Set(ref spellLevelConfigCoefficients, (long)value);
        }
    }

    /// <summary>
    /// Same truncation as buildTime: a coolDownTime of 0.9 is stored as 0.
    /// </summary>
    public double coolDownTime
    {
        get
        {
            return fuzzedCoolDownTime.Get(ref spellLevelConfigCoefficients);
        }
        set
        {
            fuzzedCoolDownTime.Set(ref spellLevelConfigCoefficients, (long)value);
        }
    }



}

/// <summary>
/// Pairs an attacker tag and a target tag with a damage integer; GeSpellAdditon creates one per
/// addition node.
/// </summary>
public class SpellAdditon
{
    public TagEnum target;

    public TagEnum attacker;

    public int damage;

    public SpellAdditon(TagEnum _attacker, TagEnum _target, int _damage)
    {
        target = _target;
        damage = _damage;
        attacker = _attacker;
    }
}
