/*
 * Holds the configuration of one troop stage. GetByXml fills it from an XML node, and GetManyByXml
 * fills a list by calling GetByXml once per node. Seventeen numeric stats are kept in FuzzedInt
 * and FuzzedLong wrappers that share the troopCoefficients value, so every read or write of those
 * properties goes through Get or Set with it. The remaining settings are plain fields. The
 * constructor must set troopCoefficients before it creates the wrappers. Each accessor and method
 * except the constructor first checks its static XLua hotfix delegate, and when one is assigned it
 * returns that delegate's result instead of running its own body.
 */
using System.Collections.Generic;
using UnityEngine;

public class TroopStageConfig
{
    /// <summary>
    /// Backing stores for the numeric properties below. Each one is created in the constructor
    /// holding 0 and is otherwise read or written only through Get and Set with troopCoefficients.
    /// </summary>
    private FuzzedInt fuzzedNeedLevel;
    private FuzzedLong fuzzedResearchTime;
    private FuzzedInt fuzzedResearchCostAmount;
    private FuzzedLong fuzzedBuildTime;
    private FuzzedInt fuzzedBuildCostAmount;
    private FuzzedInt fuzzedDamage;
    private FuzzedInt fuzzedLevelUpXp;
    private FuzzedInt fuzzedStage;
    private FuzzedInt fuzzedStageUpCostAmount;
    private FuzzedInt fuzzedMaxHealth;
    private FuzzedInt fuzzedPopValue;
    private FuzzedInt fuzzedMercValue;
    private FuzzedInt fuzzedXp;
    private FuzzedInt fuzzedStrafingRuns;
    private FuzzedInt fuzzedStrafingDistance;
    private FuzzedInt fuzzedBombingRuns;
    private FuzzedInt fuzzedBombingDistance;

    /// <summary>
    /// Shared by all seventeen wrappers and passed by ref to each Create, Get and Set call. The
    /// constructor fills it from the three constants below, so every instance starts from the same
    /// coefficients.
    /// </summary>
    private FuzzingCoefficients troopCoefficients;
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 3198490135;
    private const uint XOR2 = 1408950840;

    /// <summary>
    /// Static hotfix delegates, one per accessor or method. While a delegate is null, the built-in
    /// body runs. Once it is assigned, the matching member passes its arguments to the delegate and
    /// returns its result. The ctor delegate is the exception: it runs after the constructor body.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

    private static XLua.__Gen_Hotfix_Delegate468 __Hitfix0_GetByXml;

    private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetDamageBonusDesc;

    private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetDisplayName;

    private static XLua.__Gen_Hotfix_Delegate469 __Hitfix0_GetManyByXml;

    private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetPreferredTargetDesc;

    private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetWeaknessDesc;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_bombingDistance;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_bombingDistance;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_bombingRuns;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_bombingRuns;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_buildCostAmount;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_buildCostAmount;

    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_get_buildTime;

    private static XLua.__Gen_Hotfix_Delegate169 __Hitfix0_set_buildTime;

    private static XLua.__Gen_Hotfix_Delegate46 __Hitfix0_get_damage;

    private static XLua.__Gen_Hotfix_Delegate43 __Hitfix0_set_damage;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_stage;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_stage;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_levelUpXp;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_levelUpXp;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_needLevel;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_needLevel;

    private static XLua.__Gen_Hotfix_Delegate46 __Hitfix0_get_maxHealth;

    private static XLua.__Gen_Hotfix_Delegate43 __Hitfix0_set_maxHealth;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_mercValue;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_mercValue;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_popValue;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_popValue;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_researchCostAmount;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_researchCostAmount;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_stageUpCostAmount;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_stageUpCostAmount;

    private static XLua.__Gen_Hotfix_Delegate73 __Hitfix0_get_researchTime;

    private static XLua.__Gen_Hotfix_Delegate169 __Hitfix0_set_researchTime;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_strafingDistance;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_strafingDistance;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_strafingRuns;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_strafingRuns;

    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_xp;

    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_xp;

    /// <summary>
    /// Same pattern as every wrapped property below: an assigned get or set hotfix replaces the
    /// wrapper access entirely, so a hotfix setter leaves fuzzedNeedLevel unchanged.
    /// </summary>
    public int needLevel
    {
        get
        {
            if (__Hitfix0_get_needLevel != null)
            {
                return __Hitfix0_get_needLevel.Invoke(this);
            }
            return fuzzedNeedLevel.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_needLevel != null)
            {
                __Hitfix0_set_needLevel.Invoke(this, value);
                return;
            }
            fuzzedNeedLevel.Set(ref troopCoefficients, value);
        }
    }


    /// <summary>
    /// Exposed as double but stored in a FuzzedLong. The getter widens the stored long back to
    /// double. The setter's (long) cast truncates toward zero, so 12.7 reads back as 12 and -0.5 as
    /// 0.
    /// </summary>
    public double researchTime
    {
        get
        {
            if (__Hitfix0_get_researchTime != null)
            {
                return __Hitfix0_get_researchTime.Invoke(this);
            }
            return fuzzedResearchTime.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_researchTime != null)
            {
                __Hitfix0_set_researchTime.Invoke(this, value);
                return;
            }
            fuzzedResearchTime.Set(ref troopCoefficients, (long) value);
        }
    }

    /// <summary>
    /// A plain int over a FuzzedInt, so no conversion happens and the value set is the value read,
    /// unless a hotfix is assigned.
    /// </summary>
    public int researchCostAmount
    {
        get
        {
            if (__Hitfix0_get_researchCostAmount != null)
            {
                return __Hitfix0_get_researchCostAmount.Invoke(this);
            }
            return fuzzedResearchCostAmount.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_researchCostAmount != null)
            {
                __Hitfix0_set_researchCostAmount.Invoke(this, value);
                return;
            }
            fuzzedResearchCostAmount.Set(ref troopCoefficients, value);
        }
    }

    /// <summary>
    /// Uses the same double-over-long storage as researchTime, so setting 30.9 stores and returns
    /// 30.
    /// </summary>
    public double buildTime
    {
        get
        {
            if (__Hitfix0_get_buildTime != null)
            {
                return __Hitfix0_get_buildTime.Invoke(this);
            }
            return fuzzedBuildTime.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_buildTime != null)
            {
                __Hitfix0_set_buildTime.Invoke(this, value);
                return;
            }
            fuzzedBuildTime.Set(ref troopCoefficients, (long) value);
        }
    }

    public int buildCostAmount
    {
        get
        {
            if (__Hitfix0_get_buildCostAmount != null)
            {
                return __Hitfix0_get_buildCostAmount.Invoke(this);
            }
            return fuzzedBuildCostAmount.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_buildCostAmount != null)
            {
                __Hitfix0_set_buildCostAmount.Invoke(this, value);
                return;
            }
            fuzzedBuildCostAmount.Set(ref troopCoefficients, value);
        }
    }

    /// <summary>
    /// Exposed as float but stored in a FuzzedInt. The (int) cast in the setter truncates, so a
    /// damage of 7.8 from XML reads back as 7.0.
    /// </summary>
    public float damage
    {
        get
        {
            if (__Hitfix0_get_damage != null)
            {
                return __Hitfix0_get_damage.Invoke(this);
            }
            return fuzzedDamage.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_damage != null)
            {
                __Hitfix0_set_damage.Invoke(this, value);
                return;
            }
            fuzzedDamage.Set(ref troopCoefficients, (int) value);
        }
    }

    public int levelUpXp
    {
        get
        {
            if (__Hitfix0_get_levelUpXp != null)
            {
                return __Hitfix0_get_levelUpXp.Invoke(this);
            }
            return fuzzedLevelUpXp.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_levelUpXp != null)
            {
                __Hitfix0_set_levelUpXp.Invoke(this, value);
                return;
            }
            fuzzedLevelUpXp.Set(ref troopCoefficients, value);
        }
    }

    /// <summary>
    /// Read from the stage attribute in GetByXml, which defaults to 0 when the attribute is
    /// missing.
    /// </summary>
    public int stage
    {
        get
        {
            if (__Hitfix0_get_stage != null)
            {
                return __Hitfix0_get_stage.Invoke(this);
            }
            return fuzzedStage.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_stage != null)
            {
                __Hitfix0_set_stage.Invoke(this, value);
                return;
            }
            fuzzedStage.Set(ref troopCoefficients, value);
        }
    }

    public int stageUpCostAmount
    {
        get
        {
            if (__Hitfix0_get_stageUpCostAmount != null)
            {
                return __Hitfix0_get_stageUpCostAmount.Invoke(this);
            }
            return fuzzedStageUpCostAmount.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_stageUpCostAmount != null)
            {
                __Hitfix0_set_stageUpCostAmount.Invoke(this, value);
                return;
            }
            fuzzedStageUpCostAmount.Set(ref troopCoefficients, value);
        }
    }

    /// <summary>
    /// Float over int, like damage: 150.5 is stored and read back as 150.
    /// </summary>
    public float maxHealth
    {
        get
        {
            if (__Hitfix0_get_maxHealth != null)
            {
                return __Hitfix0_get_maxHealth.Invoke(this);
            }
            return fuzzedMaxHealth.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_maxHealth != null)
            {
                __Hitfix0_set_maxHealth.Invoke(this, value);
                return;
            }
            fuzzedMaxHealth.Set(ref troopCoefficients, (int) value);
        }
    }

    public int popValue
    {
        get
        {
            if (__Hitfix0_get_popValue != null)
            {
                return __Hitfix0_get_popValue.Invoke(this);
            }
            return fuzzedPopValue.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_popValue != null)
            {
                __Hitfix0_set_popValue.Invoke(this, value);
                return;
            }
            fuzzedPopValue.Set(ref troopCoefficients, value);
        }
    }

    public int mercValue
    {
        get
        {
            if (__Hitfix0_get_mercValue != null)
            {
                return __Hitfix0_get_mercValue.Invoke(this);
            }
            return fuzzedMercValue.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_mercValue != null)
            {
                __Hitfix0_set_mercValue.Invoke(this, value);
                return;
            }
            fuzzedMercValue.Set(ref troopCoefficients, value);
        }
    }

    /// <summary>
    /// GetByXml assigns xp last, after the defender list is built, but the assignment still goes
    /// through this setter.
    /// </summary>
    public int xp
    {
        get
        {
            if (__Hitfix0_get_xp != null)
            {
                return __Hitfix0_get_xp.Invoke(this);
            }
            return fuzzedXp.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_xp != null)
            {
                __Hitfix0_set_xp.Invoke(this, value);
                return;
            }
            fuzzedXp.Set(ref troopCoefficients, value);
        }
    }

    /// <summary>
    /// The four strafing and bombing counts are plain ints read by GetByXml, each defaulting to 0
    /// when its attribute is absent.
    /// </summary>
    public int strafingRuns
    {
        get
        {
            if (__Hitfix0_get_strafingRuns != null)
            {
                return __Hitfix0_get_strafingRuns.Invoke(this);
            }
            return fuzzedStrafingRuns.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_strafingRuns != null)
            {
                __Hitfix0_set_strafingRuns.Invoke(this, value);
                return;
            }
            fuzzedStrafingRuns.Set(ref troopCoefficients, value);
        }
    }

    public int strafingDistance
    {
        get
        {
            if (__Hitfix0_get_strafingDistance != null)
            {
                return __Hitfix0_get_strafingDistance.Invoke(this);
            }
            return fuzzedStrafingDistance.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_strafingDistance != null)
            {
                __Hitfix0_set_strafingDistance.Invoke(this, value);
                return;
            }
            fuzzedStrafingDistance.Set(ref troopCoefficients, value);
        }
    }

    public int bombingRuns
    {
        get
        {
            if (__Hitfix0_get_bombingRuns != null)
            {
                return __Hitfix0_get_bombingRuns.Invoke(this);
            }
            return fuzzedBombingRuns.Get(ref troopCoefficients);
        }
        
        set
        {
            if (__Hitfix0_set_bombingRuns != null)
            {
                __Hitfix0_set_bombingRuns.Invoke(this, value);
                return;
            }
            fuzzedBombingRuns.Set(ref troopCoefficients, value);
        }
    }

    public int bombingDistance
    {
        get
        {
            if (__Hitfix0_get_bombingDistance != null)
            {
                return __Hitfix0_get_bombingDistance.Invoke(this);
            }
            return fuzzedBombingDistance.Get(ref troopCoefficients);
        }

        set
        {
            if (__Hitfix0_set_bombingDistance != null)
            {
                __Hitfix0_set_bombingDistance.Invoke(this, value);
                return;
            }
            fuzzedBombingDistance.Set(ref troopCoefficients, value);
        }
    }

    /// <summary>
    /// Plain fields without wrappers. GetByXml assigns every one of them, using the default given
    /// to each Util reader when an attribute is missing.
    /// </summary>
    public TagEnum buildCostType;
    public int preferredTargetDescID;
    /// <summary>
    /// These three IDs are private, so other code reaches them only as text through GetDisplayName,
    /// GetDamageBonusDesc and GetWeaknessDesc.
    /// </summary>
    private int displayNameID;
    private int damageBonusDescID;
    private int weaknessDescID;
    public TagEnum researchCostType;
    public TagEnum stageUpCostType;
    public float attackSpeed;
    public float attackRadius;
    public float turningSpeed;
    public float flightSpeed;
    /// <summary>
    /// GetByXml never leaves this at 0: a missing or zero attribute becomes 1.
    /// </summary>
    public float damageBonusModifier;
    public TagEnum damageBonusTarget;
    public TagEnum projectileAnimation;
    public TagEnum nation;
    public float splashRadius;
    public bool isConeAttack;
    public TagEnum preferredTarget;
    public string pathingEvaluator;
    /// <summary>
    /// isMeleeRangeDescription defaults to true in GetByXml, while isMeleeUnit and the other flags
    /// default to false.
    /// </summary>
    public bool isMeleeUnit;
    public bool isMeleeRangeDescription;
    public bool stealth;
    /// <summary>
    /// GetByXml defaults both suppression values to -1 rather than 0 when their attributes are
    /// missing.
    /// </summary>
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
    /// <summary>
    /// Filled from the XML attribute forwardAttackParticleHeightOffset, not from an attribute with
    /// this field's name.
    /// </summary>
    public float forwardAttackParticleOffset;
    public float buildingSuppression;
    public double buildingSuppressionDuration;
    public bool doesKnockback;
    public float damageDelay;
    public float moveSpeed;
    public float defenseMoveSpeedMultiplier;

    /// <summary>
    /// GetByXml always sets this to a new list, with one entry per defender child in iteration
    /// order. The list stays empty when the defenders element has no defender children.
    /// </summary>
    public List<GeneralDefenderData> defenders;

    /// <summary>
    /// Builds the coefficients first, because every Create call below takes them by ref. Then it
    /// starts each wrapper at 0, so the wrapped properties read 0 until set. The ctor hotfix runs
    /// only after that, so it sees a fully initialised object and can overwrite any part of it.
    /// </summary>
    public TroopStageConfig()
    {
        troopCoefficients = new FuzzingCoefficients {
            random = FAKE_RANDOM,
            xor1 = XOR1,
            xor2 = XOR2
        };
        fuzzedNeedLevel = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedResearchTime = FuzzedLong.Create(ref troopCoefficients, 0L);
        fuzzedResearchCostAmount = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedBuildTime = FuzzedLong.Create(ref troopCoefficients, 0L);
        fuzzedBuildCostAmount = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedDamage = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedLevelUpXp = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedStage = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedStageUpCostAmount = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedMaxHealth = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedPopValue = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedMercValue = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedXp = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedStrafingRuns = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedStrafingDistance = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedBombingRuns = FuzzedInt.Create(ref troopCoefficients, 0);
        fuzzedBombingDistance = FuzzedInt.Create(ref troopCoefficients, 0);
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor.Invoke(this);
        }
    }

    /// <summary>
    /// Builds one config from the attributes of node. The object initializer runs after the
    /// constructor, so the wrapped properties are stored through their setters and wrappers. When a
    /// hotfix is assigned it returns its own object and skips all of this, including the defender
    /// list and xp.
    /// </summary>
    public static TroopStageConfig GetByXml(BXmlNode node)
    {
        if (__Hitfix0_GetByXml != null)
        {
            return __Hitfix0_GetByXml.Invoke(node);
        }
        // Each attribute falls back to the default passed to its reader. For example, a missing
        // nation gives TagEnum.DEFAULT and a missing buildCostType gives TagEnum.NULL.
        // stageUpCostType, researchCostType, projectileAnimation and forwardAttackParticle use
        // XmlTagEnumNoEdit, which takes no default. damageBonusModifier reads its attribute twice:
        // an absent value or 0 gives 1, while 1.5 gives 1.5.
        var config = new TroopStageConfig {
            needLevel = Util.XmlInt(node, "needLevel", 0),
            stage = Util.XmlInt(node, "stage", 0),
            levelUpXp = Util.XmlInt(node, "levelUpXp", 0),
            displayNameID = Util.XmlInt(node, "displayNameID", 0),
            preferredTargetDescID = Util.XmlInt(node, "preferredTargetDescID", 0),
            damageBonusDescID = Util.XmlInt(node, "damageBonusDescID", 0),
            weaknessDescID = Util.XmlInt(node, "weaknessDescID", 0),
            researchTime = Util.XmlDouble(node, "researchTime", 0),
            stageUpCostType = Util.XmlTagEnumNoEdit(node, "stageUpCostType"),
            stageUpCostAmount = Util.XmlInt(node, "stageUpCostAmount", 0),
            researchCostType = Util.XmlTagEnumNoEdit(node, "researchCostType"),
            researchCostAmount = Util.XmlInt(node, "researchCostAmount", 0),
            buildTime = Util.XmlDouble(node, "buildTime", 0),
            buildCostType = Util.XmlTagEnum(node, "buildCostType", TagEnum.NULL),
            buildCostAmount = Util.XmlInt(node, "buildCostAmount", 0),
            attackSpeed = Util.XmlFloat(node, "attackSpeed", 0),
            attackRadius = Util.XmlFloat(node, "attackRadius", 0),
            turningSpeed = Util.XmlFloat(node, "turningSpeed", 0),
            flightSpeed = Util.XmlFloat(node, "flightSpeed", 0),
            damage = Util.XmlFloat(node, "damage", 0),
            damageBonusTarget = Util.XmlTagEnum(node, "damageBonusTarget", TagEnum.NULL),
            damageBonusModifier = Util.XmlFloat(node, "damageBonusModifier", 0) != 0 ? Util.XmlFloat(node, "damageBonusModifier", 0) : 1,
            maxHealth = Util.XmlFloat(node, "maxHealth", 0),
            projectileAnimation = Util.XmlTagEnumNoEdit(node, "projectileAnimation"),
            popValue = Util.XmlInt(node, "popValue", 0),
            mercValue = Util.XmlInt(node, "mercValue", 0),
            nation = Util.XmlTagEnum(node, "nation", TagEnum.DEFAULT),
            splashRadius = Util.XmlFloat(node, "splashRadius", 0),
            isConeAttack = Util.XmlBool(node, "isConeAttack", false),
            preferredTarget = Util.XmlTagEnum(node, "preferredTarget", TagEnum.NULL),
            pathingEvaluator = Util.XmlString(node, "pathingEvaluator", string.Empty),
            isMeleeUnit = Util.XmlBool(node, "isMeleeUnit", false),
            isMeleeRangeDescription = Util.XmlBool(node, "isMeleeRangeDescription", true),
            stealth = Util.XmlBool(node, "stealth", false),
            suppressionDamage = Util.XmlFloat(node, "suppressionDamage", -1),
            suppressionSpeed = Util.XmlFloat(node, "suppressionSpeed", -1),
            minHeight = Util.XmlFloat(node, "minHeight", 0),
            maxHeight = Util.XmlFloat(node, "maxHeight", 0),
            airParticleFire = Util.XmlTagEnum(node, "airParticleFire", TagEnum.NULL),
            isHybrid = Util.XmlBool(node, "isHybrid", false),
            meleeAttackSpeed = Util.XmlFloat(node, "meleeAttackSpeed", 0),
            meleeAttackRadius = Util.XmlFloat(node, "meleeAttackRadius", 0),
            rangedAttackSpeed = Util.XmlFloat(node, "rangedAttackSpeed", 0),
            rangedAttackRadius = Util.XmlFloat(node, "rangedAttackRadius", 0),
            rangedAttackTarget = Util.XmlTagEnum(node, "rangedAttackTarget", TagEnum.NULL),
            forwardAttackParticle = Util.XmlTagEnumNoEdit(node, "forwardAttackParticle"),
            forwardAttackParticleOffset = Util.XmlFloat(node, "forwardAttackParticleHeightOffset", 0),
            strafingRuns = Util.XmlInt(node, "strafingRuns", 0),
            strafingDistance = Util.XmlInt(node, "strafingDistance", 0),
            buildingSuppression = Util.XmlFloat(node, "buildingSuppression", 0),
            buildingSuppressionDuration = Util.XmlDouble(node, "buildingSuppressionDuration", 0),
            bombingRuns = Util.XmlInt(node, "bombingRuns", 0),
            bombingDistance = Util.XmlInt(node, "bombingDistance", 0),
            doesKnockback = Util.XmlBool(node, "doesKnockback", false),
            damageDelay = Util.XmlFloat(node, "damageDelay", 0),
            moveSpeed = Util.XmlFloat(node, "moveSpeed", 0),
            defenseMoveSpeedMultiplier = Util.XmlFloat(node, "defenseMoveSpeedMultiplier", 0),
            defenders = new List<GeneralDefenderData>()
        };
        // Each defender child becomes one GeneralDefenderData, whose type comes from the name
        // attribute. For example, a child with level 3, amount 5 and no name gives type
        // TagEnum.NULL, level 3 and amount 5. A missing level or amount becomes 0.
        BXmlNode defenders = node.FindChild("defenders");
        BXmlNodeIterator defenderNodes = defenders.FindChildren("defender");
        // The iterator is walked by hand with MoveNext and Current, and each defender is appended
        // in that order.
        BXmlNodeIterator enumerator = defenderNodes.GetEnumerator();
        while (enumerator.MoveNext())
        {
            BXmlNode d = enumerator.Current;
            var defender = new GeneralDefenderData {
                type = Util.XmlTagEnum(d, "name", TagEnum.NULL),
                level = Util.XmlInt(d, "level", 0),
                amount = Util.XmlInt(d, "amount", 0)
            };
            config.defenders.Add( defender);
        }

        // Set outside the initializer but through the same property, so the value still reaches
        // fuzzedXp or the set_xp hotfix.
        config.xp = Util.XmlInt(node, "xp", 0);
        return config;
    }

    /// <summary>
    /// Looks up damageBonusDescID in LocMgr.instance. When the XML had no such attribute, the ID
    /// looked up is 0.
    /// </summary>
    public string GetDamageBonusDesc()
    {
        if (__Hitfix0_GetDamageBonusDesc != null)
        {
            return __Hitfix0_GetDamageBonusDesc.Invoke(this);
        }
        return LocMgr.instance.Get(damageBonusDescID);
    }

    /// <summary>
    /// Resolves displayNameID through LocMgr.instance. A missing attribute leaves the ID at 0.
    /// </summary>
    public string GetDisplayName()
    {
        if (__Hitfix0_GetDisplayName != null)
        {
            return __Hitfix0_GetDisplayName.Invoke(this);
        }
        return LocMgr.instance.Get(displayNameID);
    }

    /// <summary>
    /// Calls GetByXml for each node in iteration order, so an assigned GetByXml hotfix also builds
    /// every item. Without a hotfix of its own, an iterator with no nodes yields an empty list, not
    /// null.
    /// </summary>
    public static List<TroopStageConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        if (__Hitfix0_GetManyByXml != null)
        {
            return __Hitfix0_GetManyByXml.Invoke(nodes);
        }
        List<TroopStageConfig> list = new List<TroopStageConfig>();
        BXmlNodeIterator enumerator = nodes.GetEnumerator();
        while (enumerator.MoveNext())
        {
            BXmlNode node = enumerator.Current;
            TroopStageConfig item = GetByXml(node);
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Resolves preferredTargetDescID, the one public description ID, through LocMgr.instance.
    /// </summary>
    public string GetPreferredTargetDesc()
    {
        if (__Hitfix0_GetPreferredTargetDesc != null)
        {
            return __Hitfix0_GetPreferredTargetDesc.Invoke(this);
        }
        return LocMgr.instance.Get(preferredTargetDescID);
    }

    /// <summary>
    /// Resolves weaknessDescID through LocMgr.instance, using 0 when the XML omitted the attribute.
    /// </summary>
    public string GetWeaknessDesc()
    {
        if (__Hitfix0_GetWeaknessDesc != null)
        {
            return __Hitfix0_GetWeaknessDesc.Invoke(this);
        }
        return LocMgr.instance.Get(weaknessDescID);
    }
}
