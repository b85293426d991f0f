/*
 * Turns one troop level's XML node into a TroopLevelConfig and turns a node iterator into a list
 * of them, reading every attribute with a default for when it is absent. Seventeen numeric stats
 * (level, costs, times, damage, health, XP and the strafing and bombing values) are not held as
 * plain fields: each one lives in a FuzzedInt or FuzzedLong wrapper that reads and writes through
 * one shared troopCoefficients value. The constructor fills in those coefficients before it
 * creates any wrapper, so a config made any other way than through the constructor cannot use
 * these properties. The other stats are plain public fields, and the description getters turn the
 * stored IDs into text through LocMgr.
 */
using System.Collections.Generic;

/// <summary>
/// Represents the LevelConfig for a troop.
/// </summary>
public class TroopLevelConfig
{
	/// <summary>
	/// Every instance uses these same three values as its coefficients; the constructor copies them
	/// into troopCoefficients.
	/// </summary>
	private const int FAKE_RANDOM = 0x75BCD15;
	private const uint XOR1 = 0xBEA51617;
	private const uint XOR2 = 0x53FAE238;

	/// <summary>
	/// Shared by all seventeen wrapped stats and passed by ref to each Create, Get and Set call, so
	/// a wrapped value is only read back with the same coefficients that it was created and set
	/// with.
	/// </summary>
	private FuzzingCoefficients troopCoefficients;

    /// <summary>
    /// Parses an xml configuration to turn it into a TroopLevelConfig.
    /// </summary>
    public static TroopLevelConfig GetByXml(BXmlNode node)
    {
        // The object initializer runs after the parameterless constructor, so troopCoefficients
        // and every wrapper already exist when the wrapped property setters below run. Reordering
        // these assignments would not change that.
        TroopLevelConfig troopLevelConfig = new TroopLevelConfig
        {
            level = Util.XmlInt(node, "level", 0),
			needAge = Util.XmlInt(node, "needAge", 0),
            levelUpXp = Util.XmlInt(node, "levelUpXp", 0),
            displayNameID = Util.XmlInt(node, "displayNameID", 0),
            preferredTargetDescID = Util.XmlInt(node, "preferredTargetDescID", 0),
            damageBonusDescID = Util.XmlInt(node, "damageBonusDescID", 0),
            weaknessDescID = Util.XmlInt(node, "weaknessDescID", 0),
            researchTime = Util.XmlDouble(node, "researchTime", 0.0),
			stageUpCostType = Util.XmlTagEnumNoEdit(node, "stageUpCostType"),
            stageUpCostAmount = Util.XmlInt(node, "stageUpCostAmount", 0),
            researchCostType = Util.XmlTagEnumNoEdit(node, "researchCostType"),
            researchCostAmount = Util.XmlInt(node, "researchCostAmount", 0),
            buildTime = Util.XmlDouble(node, "buildTime", 0.0),
            buildCostType = Util.XmlTagEnum(node, "buildCostType", TagEnum.NULL),
            buildCostAmount = Util.XmlInt(node, "buildCostAmount", 0),
            attackSpeed = Util.XmlFloat(node, "attackSpeed", 0.0f),
            attackRadius = Util.XmlFloat(node, "attackRadius", 0.0f),
            turningSpeed = Util.XmlFloat(node, "turningSpeed", 0.0f),
            flightSpeed = Util.XmlFloat(node, "flightSpeed", 0.0f),
            damage = Util.XmlFloat(node, "damage", 0.0f),
            damageBonusTarget = Util.XmlTagEnum(node, "damageBonusTarget", TagEnum.NULL),
            damageBonusModifier = Util.XmlFloat(node, "damageBonusModifier", 0.0f) != 0.0f ? Util.XmlFloat(node, "damageBonusModifier", 0.0f) : 1.0f,
            maxHealth = Util.XmlFloat(node, "maxHealth", 0.0f), 
            projectileAnimation = Util.XmlTagEnumNoEdit(node, "projectileAnimation"),
            popValue = Util.XmlInt(node, "popValue", 0),
            mercValue = Util.XmlInt(node, "mercValue", 0),
            nation = Util.XmlTagEnum(node, "nation", TagEnum.DEFAULT),
            splashRadius = Util.XmlFloat(node, "splashRadius", 0.0f),
            isConeAttack = Util.XmlBool(node, "isConeAttack", false),
            preferredTarget = Util.XmlTagEnum(node, "preferredTarget", TagEnum.NULL),
            pathingEvaluator = Util.XmlString(node, "pathingEvaluator", string.Empty),
            isMeleeUnit = Util.XmlBool(node, "isMeleeUnit", false),
            isMeleeRangeDescription = Util.XmlBool(node, "isMeleeRangeDescription", true),
			stealth = Util.XmlBool(node, "stealth", false),
            suppressionDamage = Util.XmlFloat(node, "suppressionDamage", -1),
            suppressionSpeed = Util.XmlFloat(node, "suppressionSpeed", -1),
            minHeight = Util.XmlFloat(node, "minHeight", 0.0f),
            maxHeight = Util.XmlFloat(node, "maxHeight", 0.0f),
            airParticleFire = Util.XmlTagEnum(node, "airParticleFire", TagEnum.NULL),
            isHybrid = Util.XmlBool(node, "isHybrid", false),
            meleeAttackSpeed = Util.XmlFloat(node, "meleeAttackSpeed", 0.0f),
            meleeAttackRadius = Util.XmlFloat(node, "meleeAttackRadius", 0.0f),
            rangedAttackSpeed = Util.XmlFloat(node, "rangedAttackSpeed", 0.0f),
            rangedAttackRadius = Util.XmlFloat(node, "rangedAttackRadius", 0.0f),
            rangedAttackTarget = Util.XmlTagEnum(node, "rangedAttackTarget", TagEnum.NULL),
            forwardAttackParticle = Util.XmlTagEnumNoEdit(node, "forwardAttackParticle"),
            forwardAttackParticleOffset = Util.XmlFloat(node, "forwardAttackParticleHeightOffset", 0.0f),
            strafingRuns = Util.XmlInt(node, "strafingRuns", 0),
            strafingDistance = Util.XmlInt(node, "strafingDistance", 0),
            buildingSuppression = Util.XmlFloat(node, "buildingSuppression", 0),
            buildingSuppressionDuration = Util.XmlDouble(node, "buildingSuppressionDuration", 0.0),
            bombingRuns = Util.XmlInt(node, "bombingRuns", 0),
            bombingDistance = Util.XmlInt(node, "bombingDistance", 0),
            doesKnockback = Util.XmlBool(node, "doesKnockback", false),
            damageDelay = Util.XmlFloat(node, "damageDelay", 0.0f),
			moveSpeed = Util.XmlFloat(node, "moveSpeed", 0.0f),
			defenseMoveSpeedMultiplier = Util.XmlFloat(node, "defenseMoveSpeedMultiplier", 0.0f),
			defenders = new List<GeneralDefenderData>(),
        };
        // Defender entries come from defender children of a nested defenders element, not from
        // attributes. Each child becomes one GeneralDefenderData, appended in document order.
        BXmlNode defendersNode = node.FindChild("defenders");
        BXmlNodeIterator defenders = defendersNode.FindChildren("defender");
        foreach (BXmlNode defender in defenders)
        {
            GeneralDefenderData def = new GeneralDefenderData
            {
                type = Util.XmlTagEnum(defender, "name", TagEnum.NULL),
                level = Util.XmlInt(defender, "level", 0),
                amount = Util.XmlInt(defender, "amount", 0)
            };
            troopLevelConfig.defenders.Add(def);
        }

        // xp is read from the same node after the defenders, outside the initializer, but it still
        // goes through its wrapper like the other wrapped stats.
        troopLevelConfig.xp = Util.XmlInt(node, "xp", 0);

        return troopLevelConfig;
    }

    /// <summary>
    /// Each of these properties stores its value in the matching wrapper field below, through the
    /// shared coefficients, instead of in a field of its own.
    /// </summary>
    public int level { get { return fuzzedLevel.Get(ref troopCoefficients); } set { fuzzedLevel.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedLevel;

    /// <summary>
    /// The setter casts to long, so the fraction is dropped: a researchTime of 12.7 is stored and
    /// read back as 12. buildTime behaves the same way.
    /// </summary>
    public double researchTime { get { return fuzzedResearchTime.Get(ref troopCoefficients); } set { fuzzedResearchTime.Set(ref troopCoefficients, (long)value); } }
    private FuzzedLong fuzzedResearchTime;

    public int researchCostAmount { get { return fuzzedResearchCostAmount.Get(ref troopCoefficients); } set { fuzzedResearchCostAmount.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedResearchCostAmount;

    public double buildTime { get { return fuzzedBuildTime.Get(ref troopCoefficients); } set { fuzzedBuildTime.Set(ref troopCoefficients, (long)value); } }
    private FuzzedLong fuzzedBuildTime;

    public int buildCostAmount { get { return fuzzedBuildCostAmount.Get(ref troopCoefficients); } set { fuzzedBuildCostAmount.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedBuildCostAmount;

    /// <summary>
    /// damage and maxHealth are floats on the outside but are cast to int when set, so 10.9 is
    /// stored as 10.
    /// </summary>
    public float damage { get { return fuzzedDamage.Get(ref troopCoefficients); } set { fuzzedDamage.Set(ref troopCoefficients, (int)value); } }
    private FuzzedInt fuzzedDamage;

    public int levelUpXp { get { return fuzzedLevelUpXp.Get(ref troopCoefficients); } set { fuzzedLevelUpXp.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedLevelUpXp;

    public int needAge { get { return fuzzedNeedAge.Get(ref troopCoefficients); } set { fuzzedNeedAge.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedNeedAge;

    public int stageUpCostAmount { get { return fuzzedStageUpCostAmount.Get(ref troopCoefficients); } set { fuzzedStageUpCostAmount.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedStageUpCostAmount;

	public float maxHealth { get { return fuzzedMaxHealth.Get(ref troopCoefficients); } set { fuzzedMaxHealth.Set(ref troopCoefficients, (int)value); } }
    private FuzzedInt fuzzedMaxHealth;

    public int popValue { get { return fuzzedPopValue.Get(ref troopCoefficients); } set { fuzzedPopValue.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedPopValue;

    public int mercValue { get { return fuzzedMercValue.Get(ref troopCoefficients); } set { fuzzedMercValue.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedMercValue;

    public int xp { get { return fuzzedXp.Get(ref troopCoefficients); } set { fuzzedXp.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedXp;

    public int strafingRuns { get { return fuzzedStrafingRuns.Get(ref troopCoefficients); } set { fuzzedStrafingRuns.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedStrafingRuns;

    public int strafingDistance { get { return fuzzedStrafingDistance.Get(ref troopCoefficients); } set { fuzzedStrafingDistance.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedStrafingDistance;

    public int bombingRuns { get { return fuzzedBombingRuns.Get(ref troopCoefficients); } set { fuzzedBombingRuns.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedBombingRuns;

    public int bombingDistance { get { return fuzzedBombingDistance.Get(ref troopCoefficients); } set { fuzzedBombingDistance.Set(ref troopCoefficients, value); } }
    private FuzzedInt fuzzedBombingDistance;

	/// <summary>
	/// The coefficients must be assigned before the Create calls, because each wrapper is created
	/// with them by ref. Every wrapper starts from 0 (0L for the two long ones) until GetByXml or a
	/// setter assigns a value.
	/// </summary>
	public TroopLevelConfig() {
		troopCoefficients = new FuzzingCoefficients();
		troopCoefficients.random = FAKE_RANDOM;
		troopCoefficients.xor1 = XOR1;
		troopCoefficients.xor2 = XOR2;
		fuzzedLevel = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedResearchTime = FuzzedLong.Create(ref troopCoefficients, 0L);
		fuzzedResearchCostAmount = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedBuildTime = FuzzedLong.Create(ref troopCoefficients, 0L);
		fuzzedBuildCostAmount = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedDamage = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedLevelUpXp = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedNeedAge = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedStageUpCostAmount = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedMaxHealth = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedPopValue = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedMercValue = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedXp = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedStrafingRuns = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedStrafingDistance = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedBombingRuns = FuzzedInt.Create(ref troopCoefficients, 0);
		fuzzedBombingDistance = FuzzedInt.Create(ref troopCoefficients, 0);
	}

    /// <summary>
    /// Parses several xml configurations and makes a List of TroopLevelConfig.
    /// </summary>
    public static List<TroopLevelConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        // The list keeps node order. An empty iterator yields an empty list.
        var clcs = new List<TroopLevelConfig>();
        foreach (BXmlNode node in nodes)
        {
            TroopLevelConfig clc = TroopLevelConfig.GetByXml(node);
            clcs.Add(clc);
        }

        return clcs;
    }

    /// <summary>
    /// Gets the string desc text for the preffered target.
    /// </summary>
    public string GetPreferredTargetDesc()
    {
        // This ID and the other three description IDs default to 0 when their attribute is absent,
        // so the lookup then uses ID 0.
        return LocMgr.instance.Get(preferredTargetDescID);
    }

    /// <summary>
    /// Gets the string desc text for damage bonus.
    /// </summary>
    public string GetDamageBonusDesc()
    {
        return LocMgr.instance.Get(damageBonusDescID);
    }

    /// <summary>
    /// Gets the string desc text for weakness.
    /// </summary>
    public string GetWeaknessDesc()
    {
        return LocMgr.instance.Get(weaknessDescID);
    }

    /// <summary>
    /// Gets the display name of the unit.
    /// </summary>
    /// <returns>The display name.</returns>
    public string GetDisplayName()
    {
        return LocMgr.instance.Get(displayNameID);
    }

    /// <summary>
    /// Name ID of the unit.
    /// </summary>
    private int displayNameID;

    /// <summary>
    /// ID of the preferred target to be displayed on the unit upgrade screen.
    /// </summary>
    public int preferredTargetDescID;

    /// <summary>
    /// ID for damage bonus to be displayed on the unit upgrade screen.
    /// </summary>
    private int damageBonusDescID;

    /// <summary>
    /// ID of the weakness to be displayed on the unit upgrade screen.
    /// </summary>
    private int weaknessDescID;

    /// <summary>
    /// The plain fields below are read straight from XML attributes in GetByXml and are not
    /// wrapped.
    /// </summary>
    public TagEnum nation;

    public TagEnum stageUpCostType;
    public TagEnum researchCostType;
    public TagEnum buildCostType;
    public float attackSpeed;
    public float attackRadius;
    public float turningSpeed;
    public float flightSpeed;
    public TagEnum damageBonusTarget;
    public float damageBonusModifier;
    public TagEnum projectileAnimation;
    public float splashRadius;
    public bool isConeAttack;
    public TagEnum preferredTarget;
    public string pathingEvaluator;
    public bool isMeleeUnit;
    public bool isMeleeRangeDescription;
    public bool stealth;
    public float suppressionDamage;
    public float suppressionSpeed;
    public float minHeight;
    public float maxHeight;
    public TagEnum airParticleFire;
    public bool isHybrid;
    public float meleeAttackSpeed;
    public float meleeAttackRadius;
    public float rangedAttackSpeed;
    public float rangedAttackRadius;
    public TagEnum rangedAttackTarget;
    public TagEnum forwardAttackParticle;
    public float forwardAttackParticleOffset;
    public float buildingSuppression;
    public double buildingSuppressionDuration;
    public bool doesKnockback;
    public float damageDelay;
    public float moveSpeed;
    public float defenseMoveSpeedMultiplier;
    /// <summary>
    /// GetByXml always creates this list, possibly empty, before filling it from the defenders
    /// element.
    /// </summary>
    public List<GeneralDefenderData> defenders;
}
