/*
 * Holds the configuration of one troop type as read from XML, and a large set of static lookups
 * that turn that configuration into stat values for a given level, stage, nation and equipment.
 * GetManyByXml builds a dictionary keyed by entityId by calling GetByXml for each node, and the
 * static getters read their TroopConfig from Main.gameConfig.troops. Most stat getters add the
 * value from the matching level config, which GetLevelConfig chooses by preferring a
 * nation-specific entry over a DEFAULT one, to the value from the matching stage config, which
 * counts as 0 when none exists. Some getters also add sums over equipment, and the *WithBonuses
 * methods then apply player stats, first as a percentage and then as a flat amount. Overloads
 * without a nation argument take the nation from the current player model. Each TroopConfig method
 * first checks its own static delegate field and, when that field is set, returns the delegate's
 * result instead of running its body.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
				using XLua;
/// <summary>
/// One instance describes one troop type. Only GetByXml fills the instance fields, through an
/// object initializer, while every static method looks the instance up again by troop type on each
/// call.
/// </summary>
public class TroopConfig
{
    #region Variables
    /// <summary>
    /// Key under which GetManyByXml stores this config. It comes from the "name" attribute and is
    /// TagEnum.NULL when that attribute is missing.
    /// </summary>
    public TagEnum entityId;
    /// <summary>
    /// Read from the "type" attribute and returned by GetType. The *WithBonuses methods compare it
    /// against general, mercenary, defender and defender_heavytank to pick type-wide percentage
    /// bonuses.
    /// </summary>
    public TagEnum type;
    /// <summary>
    /// Read from the "category" attribute. GetTroopCategory returns it, and IsAir, IsCavalry,
    /// IsHealer, IsInfantry and IsSiege all branch on it.
    /// </summary>
    public TagEnum category;

    /// <summary>
    /// 0 when the attribute is missing. GetBuildCostAmount and GetBuildCostType clamp requested
    /// levels to it, and UnitAtMaxLevel compares the player's upgrade level against it.
    /// </summary>
    public int maxLevel;
    /// <summary>
    /// Used as the stage by the GetMaxLevel* methods, which combine it with maxLevel to read the
    /// strongest configured stats.
    /// </summary>
    public int maxStage;

    /// <summary>
    /// Maps a nation to a localisation text id, built with TagEnumComparer. GetDescriptionInstance
    /// falls back to the TagEnum.DEFAULT key when the requested nation has no entry.
    /// </summary>
    private Dictionary<TagEnum, int> descriptionIDs;

    /// <summary>
    /// Collected from the descInfo children of every desc node, in document order. It is one flat
    /// list and is not split by nation the way descriptionIDs is.
    /// </summary>
    public List<TroopDescInfo> descInfos;

    /// <summary>
    /// Can hold several entries for the same level, one per nation plus a DEFAULT one, and
    /// GetLevelConfig chooses among them. GetLevel and GetHeroLevelByXp walk this list in stored
    /// order, so XML order matters there.
    /// </summary>
    public List<TroopLevelConfig> troopLevelConfigs;
    /// <summary>
    /// GetStageConfig searches this list by each entry's stage field and nation, but
    /// GetNextStageUpLevel indexes it by list position.
    /// </summary>
    public List<TroopStageConfig> troopStageConfigs;

    public TagEnum activeSpell;
    /// <summary>
    /// Filled by splitting a comma-separated attribute. It stays an empty list, never null, for
    /// objects built by GetByXml.
    /// </summary>
    public List<TagEnum> passiveSpell;

    /// <summary>
    /// Maps needAge to level, built from troopLevelConfigs in list order, so a later entry with the
    /// same needAge replaces an earlier one. GetAgeLevel hands out this same dictionary object, so
    /// changes made by a caller show up in the config.
    /// </summary>
    Dictionary<int, int> ageLevel;
    #endregion
    #region Constructor
    /// <summary>
    /// Leaves every field at its default, so the lists and dictionaries are null until GetByXml's
    /// initializer sets them. An instance built any other way has no level or stage configs to look
    /// up.
    /// </summary>
    public TroopConfig()
    {
		if (_c__Hitfix0_ctor != null) { _c__Hitfix0_ctor(this); }
    }
    #endregion

    #region Xml Methods
    /// <summary>
    /// Scales a research cost down by the player's UNIT_UPGRADE_DISCOUNT stat, read as a
    /// percentage. With a cost of 1000 and a stat of 20, the multiplier is (100 - 20) / 100 = 0.8
    /// and the result is 800. A stat above 100 makes the multiplier negative, and so the result
    /// too.
    /// </summary>
    static int ApplyResearchCostDiscount(int researchCostAmount)
    {
		if (__Hitfix0_ApplyResearchCostDiscount != null) { return __Hitfix0_ApplyResearchCostDiscount(researchCostAmount); }
		float tech = Main.GetInstance().pm.GetTotalStat(TagEnum.UNIT_UPGRADE_DISCOUNT);
		float percentDiminish = (100 - tech) / 100.0f;
		// The work is done in float, so large costs can lose precision before the cast back to
		// int.
		float file = (float)researchCostAmount * percentDiminish;
		// The cast truncates toward zero. For example, 999 * 0.8 = 799.2 becomes 799, so odd
		// amounts round down.
		int convert = (int)file;
		return researchCostAmount = convert;
    }
    /// <summary>
    /// Returns null for a troop type that has no config. GetLevelConfig, GetStageConfig, GetLevel,
    /// GetTroopCategory and GetType index the dictionary directly instead, and so throw
    /// KeyNotFoundException for the same input. ValidateType lets a caller check first.
    /// </summary>
    public static TroopConfig Get(TagEnum troopType)
    {
		if (__Hitfix0_Get != null) { return __Hitfix0_Get(troopType); }
		if (Main.gameConfig.troops.ContainsKey(troopType)) 
			return Main.gameConfig.troops[troopType];

		return null;
    }
    
	/// <summary>
	/// Sums the level-config radius, the stage-config radius, the two tag-based tech range bonuses
	/// and the range of every piece of equipment, with the stage and level resolved for the current
	/// player's nation. For example, level 5, stage 2, tech 1, no archer tag and one item of range
	/// 0.5 give 5 + 2 + 1 + 0 + 0.5 = 8.5.
	/// </summary>
	public static float GetAttackRadius(TagEnum troopType, int level, int stage = 0, List<Equipment> eqs = null)
    {
		if (__Hitfix0_GetAttackRadius != null) { return __Hitfix0_GetAttackRadius(troopType, level, stage, eqs); }
		float tech = 0;
        float techArcher = 0;
        // The bonus is chosen by tag through HasTag and not by troop type, so any troop whose
        // entity config carries rangedsiege gets it. A troop that carries both rangedsiege and
        // archer gets both bonuses.
        if(HasTag(troopType, TagEnum.rangedsiege))
        {
            tech = Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_RANGE_BONUS_VALUE);
        }

        if (HasTag(troopType, TagEnum.archer))
        {
            techArcher = Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_ARCHER_RANGE_BONUS_VALUE);
        }

		float eqRadius = 0;

		// A null list adds nothing. Otherwise each item's GetRange is added, and duplicate items
		// count once per entry.
		if (eqs != null) 
		{
			for ( int i = 0; i < eqs.Count; i++ ) 
			{
				eqRadius += eqs[i].GetRange ();
			}
		}

        TroopStageConfig stageConfig = GetStageConfig(troopType, stage);
        // When no stage entry matches the stage, for this nation or DEFAULT, the stage adds 0
        // instead of failing.
        float stageRadius = (stageConfig != null ? stageConfig.attackRadius : 0);


        // GetLevelConfig returns null when no entry matches the level, and reading attackRadius
        // from null throws. Callers therefore need to pass a level that exists in the config.
        return GetLevelConfig(troopType, level).attackRadius + stageRadius + tech + techArcher + eqRadius;
    }

	/// <summary>
	/// Same sum as the overload above, but the level and stage are resolved for the given nation.
	/// The values are also written to LtDebugObject.LogSpell under the troop type.
	/// </summary>
	public static float GetAttackRadius(TagEnum troopType, TagEnum nation, int level, int stage = 0, List<Equipment> eqs = null)
    {
		if (__Hitfix1_GetAttackRadius != null) { return __Hitfix1_GetAttackRadius(troopType, nation, level, stage, eqs); }
		float tech = 0;
        float techArcher = 0;
        if(HasTag(troopType, TagEnum.rangedsiege))
        {
            tech = Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_RANGE_BONUS_VALUE);
        }

        if (HasTag(troopType, TagEnum.archer))
        {
            techArcher = Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_ARCHER_RANGE_BONUS_VALUE);
        }

		float eqRadius = 0;


		if (eqs != null) 
		{
			for ( int i = 0; i < eqs.Count; i++ ) 
			{
				eqRadius += eqs[i].GetRange ();
			}
		}

        TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageRadius = (stageConfig != null ? stageConfig.attackRadius : 0);


        // The logged values are worked out with their own GetLevelConfig calls, and each of those
        // calls scans the level list again, in addition to the scan made for the return value.
        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-attackRadious:{0} level:{1} stage:{2} tech:TECH_RANGEDSIEGE_RANGE_BONUS_VALUE:{3}", 
            GetLevelConfig(troopType, nation, level).attackRadius + stageRadius + tech, 
            GetLevelConfig(troopType, nation, level).attackRadius,
            stageRadius,
            tech));
        
        return GetLevelConfig(troopType, nation, level).attackRadius + stageRadius + tech + techArcher + eqRadius;
    }

	/// <summary>
	/// Returns the level-config attack speed plus the stage-config attack speed, both resolved for
	/// the current player's nation. A missing stage entry adds 0.
	/// </summary>
	public static float GetAttackSpeed(TagEnum troopType, int level, int stage = 0, List<Equipment> eq = null)
    {
		if (__Hitfix0_GetAttackSpeed != null) { return __Hitfix0_GetAttackSpeed(troopType, level, stage, eq); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, stage);
        float stageSpeed = (stageConfig != null ? stageConfig.attackSpeed : 0);
		float eqSpeed = 0;

		return GetLevelConfig(troopType, level).attackSpeed + stageSpeed + eqSpeed;
    }

	/// <summary>
	/// Same result as the overload above, but for an explicit nation, and it also logs the total
	/// and its parts through LtDebugObject.
	/// </summary>
	public static float GetAttackSpeed(TagEnum troopType, TagEnum nation, int level, int stage = 0, List<Equipment> eq = null)
    {
		if (__Hitfix1_GetAttackSpeed != null) { return __Hitfix1_GetAttackSpeed(troopType, nation, level, stage, eq); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageSpeed = (stageConfig != null ? stageConfig.attackSpeed : 0);
		float eqSpeed = 0;

		LtDebugObject.Instance.LogSpell (troopType, String.Format ("total-attackSpeed:{0} level:{1} stage:{2} eqipment:{3}", GetLevelConfig (troopType, nation, level).attackSpeed + stageSpeed + eqSpeed, GetLevelConfig (troopType, nation, level).attackSpeed, stageSpeed, eqSpeed));

		return GetLevelConfig(troopType, nation, level).attackSpeed + stageSpeed + eqSpeed;
    }

    /// <summary>
    /// Integer sum of the level and stage bombing distance. A missing stage entry adds 0, and the
    /// level entry must exist.
    /// </summary>
    public static int GetBombingDistance(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetBombingDistance != null) { return __Hitfix0_GetBombingDistance(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        int stageDistance = (stageConfig != null ? stageConfig.bombingDistance : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-bombingDistance:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).bombingDistance + stageDistance,
            GetLevelConfig(troopType, nation, level).bombingDistance,
            stageDistance));
        
        return GetLevelConfig(troopType, nation, level).bombingDistance + stageDistance;
    }

    /// <summary>
    /// Integer sum of the level and stage bombing run counts for the given nation. The breakdown is
    /// logged before the result is returned.
    /// </summary>
    public static int GetBombingRuns(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetBombingRuns != null) { return __Hitfix0_GetBombingRuns(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        int stageRuns = (stageConfig != null ? stageConfig.bombingRuns : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-bombingRuns:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).bombingRuns + stageRuns,
            GetLevelConfig(troopType, nation, level).bombingRuns,
            stageRuns));
        
        return GetLevelConfig(troopType, nation, level).bombingRuns + stageRuns;
    }

    /// <summary>
    /// Clamps the level to GetMaxLevel from above only. With maxLevel 10, a request for level 12
    /// reads level 10, while a level of 0 or below is passed on unchanged and has to match an entry
    /// to avoid a null.
    /// </summary>
    public static int GetBuildCostAmount(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetBuildCostAmount != null) { return __Hitfix0_GetBuildCostAmount(troopType, level); }
		int validLevel = level <= GetMaxLevel(troopType) ? level : GetMaxLevel(troopType);
		return GetLevelConfig(troopType, validLevel).buildCostAmount;
    }

    /// <summary>
    /// Uses the same upper clamp as GetBuildCostAmount, so the cost amount and the cost type always
    /// come from the same level entry.
    /// </summary>
    public static TagEnum GetBuildCostType(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetBuildCostType != null) { return __Hitfix0_GetBuildCostType(troopType, level); }
		int validLevel = level <= GetMaxLevel(troopType) ? level : GetMaxLevel(troopType);
		return GetLevelConfig(troopType, validLevel).buildCostType;
    }

    /// <summary>
    /// Reads the level-config value only, with no stage or equipment part, for the given nation.
    /// </summary>
    public static float GetBuildingSuppression(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix0_GetBuildingSuppression != null) { return __Hitfix0_GetBuildingSuppression(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).buildingSuppression;
    }

    /// <summary>
    /// Level plus stage suppression duration, in double. A missing stage entry adds 0.
    /// </summary>
    public static double GetBuildingSuppressionDuration(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetBuildingSuppressionDuration != null) { return __Hitfix0_GetBuildingSuppressionDuration(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        double stageBuildingSuppressionDuration = (stageConfig != null ? stageConfig.buildingSuppressionDuration : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-buildingSuppressionDuration:{0} level:{1} stage:{2}", 
            GetLevelConfig(troopType, nation, level).buildingSuppressionDuration + stageBuildingSuppressionDuration, 
            GetLevelConfig(troopType, nation, level).buildingSuppressionDuration, 
            stageBuildingSuppressionDuration));

        return GetLevelConfig(troopType, nation, level).buildingSuppressionDuration + stageBuildingSuppressionDuration;
    }

    /// <summary>
    /// Resolves the level config for the current player's nation. This overload skips the RailsMgr
    /// check that the nation overload makes.
    /// </summary>
    public static double GetBuildTime(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetBuildTime != null) { return __Hitfix0_GetBuildTime(troopType, level); }
		return GetLevelConfig(troopType, level).buildTime;
    }

    public static double GetBuildTime(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_GetBuildTime != null) { return __Hitfix1_GetBuildTime(troopType, nation, level); }
		// When both RailsMgr checks pass, every troop and level gets the same
		// GlobalVars.FTUETrainTime and the config is not read.
		if (RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.UseFTUETrainTime())
		{
			return GlobalVars.FTUETrainTime;
		}

		return GetLevelConfig(troopType, nation, level).buildTime;
    }

    /// <summary>
    /// Builds one TroopConfig from a troop XML node. Missing attributes fall back to NULL, 0 or
    /// empty values instead of failing. The node's desc, config and stageConfig children supply the
    /// descriptions, level entries and stage entries.
    /// </summary>
    public static TroopConfig GetByXml(BXmlNode node)
    {
		if (__Hitfix0_GetByXml != null) { return __Hitfix0_GetByXml(node); }
		TroopConfig tc = new TroopConfig
        {
            entityId = Util.XmlTagEnum(node, "name", TagEnum.NULL),
            type = Util.XmlTagEnum(node, "type", TagEnum.NULL),
            category = Util.XmlTagEnum(node, "category", TagEnum.NULL),
            maxLevel = Util.XmlInt(node, "maxLevel", 0),
            maxStage = Util.XmlInt(node, "maxStage", 0),
            descriptionIDs = new Dictionary<TagEnum, int>(TagEnumComparer.Instance),
			descInfos = new List<TroopDescInfo>(),
            ageLevel = new Dictionary<int, int>(),
            troopLevelConfigs = new List<TroopLevelConfig>(),
            troopStageConfigs = new List<TroopStageConfig>(),
            activeSpell = Util.XmlTagEnum(node, "activeSpell", TagEnum.NULL)
        };
        tc.passiveSpell = new List<TagEnum>();
        string passiveSpell = Util.XmlString(node, "passiveSpell", string.Empty);
        if (!string.IsNullOrEmpty(passiveSpell))
        {
            // The split does not trim, so an attribute such as "a, b" passes " b", with its
            // leading space, to Tag.GetTagFromString.
            string[] spells = passiveSpell.Split(',');
            for (int i = 0; i < spells.Length; ++i)
                tc.passiveSpell.Add(Tag.GetTagFromString(spells[i]));
        }

        // Each desc node supplies one nation's text id and any number of descInfo entries.
        foreach (BXmlNode descNode in node.FindChildren("desc"))
        {
            var nation = Util.XmlTagEnum(descNode, "nation", TagEnum.NULL);
            var textID = Util.XmlInt(descNode, "textID", 0);
            // Assigning by index instead of Add means that a second desc node for the same nation
            // replaces the earlier text id instead of throwing. A desc node without a nation
            // attribute is stored under TagEnum.NULL.
            tc.descriptionIDs[nation] = textID;

			foreach(BXmlNode descInfoNode in descNode.FindChildren("descInfo"))
			{
				string icon = Util.XmlString(descInfoNode, "icon", string.Empty);
				string tittle = Util.XmlString(descInfoNode, "tittle", string.Empty);
				string content = Util.XmlString(descInfoNode, "content", string.Empty);
				// The attribute is read as "tittle" and stored in a field of the same name, so the
				// XML key and the field have to keep this spelling.
				tc.descInfos.Add(new TroopDescInfo{icon = icon, tittle = tittle, content = content});
			}
        }
        // Replaces the empty lists made by the initializer with the parsed ones, and these lists
        // keep the order of the XML children.
        tc.troopLevelConfigs = TroopLevelConfig.GetManyByXml(node.FindChildren("config"));
        tc.troopStageConfigs = TroopStageConfig.GetManyByXml(node.FindChildren("stageConfig"));
        // Runs after the level list is parsed because it reads each entry's needAge and level.
        // Assigning by index lets a later entry with the same needAge win.
        for (int i = 0; i < tc.troopLevelConfigs.Count; i++)
            tc.ageLevel[tc.troopLevelConfigs[i].needAge] = tc.troopLevelConfigs[i].level;

        return tc;
    }
    #endregion

    #region Stat Getters

    /// <summary>
    /// Level plus stage damage for the current player's nation, plus the sum of GetAttack over the
    /// equipment list. A null list adds 0.
    /// </summary>
    public static float GetDamage(TagEnum troopType, int level, int stage = 0, List<Equipment> eq = null)
    {
		if (__Hitfix0_GetDamage != null) { return __Hitfix0_GetDamage(troopType, level, stage, eq); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, stage);
        float stageDmg = (stageConfig != null ? stageConfig.damage : 0);

		float eqDmg = 0;

		if (eq != null) 
		{
			for (int i = 0; i < eq.Count; i++) 
			{
				eqDmg += eq [i].GetAttack ();
			}
		}

		return GetLevelConfig(troopType, level).damage + stageDmg + eqDmg;
    }

    #region Description
    /// <summary>
    /// Treats the id as an integer localisation key. A null, empty or non-numeric id gives
    /// string.Empty without calling LocMgr.
    /// </summary>
    public string GetDescriptionName(string id)
    {
		if (__Hitfix0_GetDescriptionName != null) { return __Hitfix0_GetDescriptionName(this, id); }
		bool isInt = false;
        int itemNameId = 0;
        if (!string.IsNullOrEmpty(id))
        {
            // Int32.TryParse leaves itemNameId at 0 and returns false on failure, so isInt alone
            // decides whether a lookup happens.
            isInt = Int32.TryParse(id, out itemNameId);
        }

		if (isInt)
			return LocMgr.instance.Get(itemNameId);

		return string.Empty;
    }
    #endregion // Description

    /// <summary>
    /// Same sum as the overload above, but for an explicit nation, and it logs the total, the level
    /// part, the stage part and the equipment part.
    /// </summary>
    public static float GetDamage(TagEnum troopType, TagEnum nation, int level, int stage = 0, List<Equipment> eq = null)
    {
		if (__Hitfix1_GetDamage != null) { return __Hitfix1_GetDamage(troopType, nation, level, stage, eq); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageDmg = (stageConfig != null ? stageConfig.damage : 0);

		float eqDmg = 0;

		if (eq != null) 
		{
			for (int i = 0; i < eq.Count; i++) 
			{
				eqDmg += eq [i].GetAttack ();
			}
		}

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-damage:{0} level:{1} stage:{2} eqipment:{3}",
            GetLevelConfig(troopType, nation, level).damage + stageDmg + eqDmg,
            GetLevelConfig(troopType, nation, level).damage,
            stageDmg, eqDmg));

		return GetLevelConfig(troopType, nation, level).damage + stageDmg + eqDmg;
    }

    /// <summary>
    /// Uses the player's current upgrade level, which is at least 1, and the current player's
    /// nation through the level-only overload.
    /// </summary>
    public static string GetDamageBonusDesc(TagEnum troopType)
    {     
		if (__Hitfix0_GetDamageBonusDesc != null) { return __Hitfix0_GetDamageBonusDesc(troopType); }
		return GetDamageBonusDesc(troopType, GetUpgradeLevel(troopType));
    }
 
    /// <summary>
    /// Delegates the text to the chosen TroopLevelConfig. The entry for that level must exist for
    /// the current player's nation or DEFAULT.
    /// </summary>
    public static string GetDamageBonusDesc(TagEnum troopType, int level)
    {
		if (__Hitfix1_GetDamageBonusDesc != null) { return __Hitfix1_GetDamageBonusDesc(troopType, level); }
		return GetLevelConfig(troopType, level).GetDamageBonusDesc();
    }

    /// <summary>
    /// Takes the level from GetUpgradeLevel while the nation comes from the caller, so the level
    /// can belong to the local player while the nation belongs to someone else.
    /// </summary>
    public static string GetDamageBonusDesc(TagEnum troopType, TagEnum nation)
    {       
		if (__Hitfix2_GetDamageBonusDesc != null) { return __Hitfix2_GetDamageBonusDesc(troopType, nation); }
		return GetDamageBonusDesc(troopType, nation, GetUpgradeLevel(troopType));
    }

    /// <summary>
    /// Uses the entry resolved for this exact nation, falling back to DEFAULT, to produce the text.
    /// </summary>
    public static string GetDamageBonusDesc(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix3_GetDamageBonusDesc != null) { return __Hitfix3_GetDamageBonusDesc(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).GetDamageBonusDesc();
    }

    /// <summary>
    /// Level plus stage damage bonus modifier for the current player's nation. A missing stage
    /// entry adds 0.
    /// </summary>
    public static float GetDamageBonusModifier(TagEnum troopType, int level, int stage = 0)
    {
		if (__Hitfix0_GetDamageBonusModifier != null) { return __Hitfix0_GetDamageBonusModifier(troopType, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, stage);
        float stageBonusModifier = (stageConfig != null ? stageConfig.damageBonusModifier : 0);
        return GetLevelConfig(troopType, level).damageBonusModifier + stageBonusModifier;
    }

    /// <summary>
    /// Same sum for an explicit nation, with the breakdown logged before the return.
    /// </summary>
    public static float GetDamageBonusModifier(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix1_GetDamageBonusModifier != null) { return __Hitfix1_GetDamageBonusModifier(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageBonusModifier = (stageConfig != null ? stageConfig.damageBonusModifier : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-damageBonusModifier:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).damageBonusModifier + stageBonusModifier,
            GetLevelConfig(troopType, nation, level).damageBonusModifier,
            stageBonusModifier));

        return GetLevelConfig(troopType, nation, level).damageBonusModifier + stageBonusModifier;
    }

    /// <summary>
    /// The damage bonus target depends only on the level entry, so stage has no effect here.
    /// </summary>
    public static TagEnum GetDamageBonusTarget(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetDamageBonusTarget != null) { return __Hitfix0_GetDamageBonusTarget(troopType, level); }
		return GetLevelConfig(troopType, level).damageBonusTarget;
    }

    /// <summary>
    /// Nation-specific form. Whether the answer is the nation's own entry or the DEFAULT one
    /// follows GetLevelConfig's rules.
    /// </summary>
    public static TagEnum GetDamageBonusTarget(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_GetDamageBonusTarget != null) { return __Hitfix1_GetDamageBonusTarget(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).damageBonusTarget;
    }

    /// <summary>
    /// Returns the troop's shared ageLevel dictionary, the same object for every call. Get must
    /// find the troop, or the property read throws.
    /// </summary>
    public static Dictionary<int, int> GetAgeLevel(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetAgeLevel != null) { return __Hitfix0_GetAgeLevel(troopType, level); }
        return Get(troopType).ageLevel;
    }
    #endregion

    #region General Stats
    /// <summary>
    /// Counts every level entry whose levelUpXp is at most xp, over the whole list, including
    /// nation duplicates. With thresholds 0, 100 and 250, xp 150 gives 2. The result is a count and
    /// does not read each entry's level field, unlike GetLevel.
    /// </summary>
    public static int GetHeroLevelByXp(TagEnum generalName, int xp)
    {
		if (__Hitfix0_GetHeroLevelByXp != null) { return __Hitfix0_GetHeroLevelByXp(generalName, xp); }
		int lvl = 0;

        List<TroopLevelConfig> levelConfigs = Get(generalName).troopLevelConfigs;

        for (int i = 0; i < levelConfigs.Count; i++)
        {
            if (xp >= levelConfigs[i].levelUpXp)
                lvl++;
        }

        return lvl;
    }

    /// <summary>
    /// Returns levelUpXp from the first entry whose level matches, which is the first match in list
    /// order whatever its nation. It returns 0 when no entry has that level.
    /// </summary>
    public static int GetXpNeedByLevel(TagEnum generalName, int level)
    {
		if (__Hitfix0_GetXpNeedByLevel != null) { return __Hitfix0_GetXpNeedByLevel(generalName, level); }
		List<TroopLevelConfig> levelConfigs = Get(generalName).troopLevelConfigs;

        for (int i = 0; i < levelConfigs.Count; i++)
        {
            if (level == levelConfigs[i].level)
            {
                return levelConfigs[i].levelUpXp;
            }
        }

        return 0;
    }
    #endregion // General Stats

    /// <summary>
    /// Level plus stage damage delay for the given nation. Stage has no default here, so callers
    /// must always pass one.
    /// </summary>
    public static float GetDamageDelay(TagEnum troopType, TagEnum nation, int level, int stage)
    {
		if (__Hitfix0_GetDamageDelay != null) { return __Hitfix0_GetDamageDelay(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageDelay = (stageConfig != null ? stageConfig.damageDelay : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-damageDelay:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).damageDelay + stageDelay,
            GetLevelConfig(troopType, nation, level).damageDelay,
            stageDelay));
        
        return GetLevelConfig(troopType, nation, level).damageDelay + stageDelay;
    }

    /// <summary>
    /// Resolves the nation from the current player model and forwards to the nation overload, so
    /// both paths share one bonus table.
    /// </summary>
    public static float GetDamageWithBonuses(TagEnum troopType, int level, int stage = 0, List<Equipment> eqs = null)
    {
		if (__Hitfix0_GetDamageWithBonuses != null) { return __Hitfix0_GetDamageWithBonuses(troopType, level, stage, eqs); }
		TagEnum nation = Main.GetInstance().GetCurrentPlayerModel().GetNation();
        return GetDamageWithBonuses(troopType, nation, level, stage, eqs);
    }

    /// <summary>
    /// Computes base damage, which includes level, stage and equipment, then adds up the percentage
    /// bonuses that apply and scales by (bonus + 100) / 100 before adding the flat bonuses. The
    /// bonuses come from the local player's stats even when another nation is passed.
    /// </summary>
    public static float GetDamageWithBonuses(TagEnum troopType, TagEnum nation, int level, int stage = 0, List<Equipment> eqs = null)
    {
		if (__Hitfix1_GetDamageWithBonuses != null) { return __Hitfix1_GetDamageWithBonuses(troopType, nation, level, stage, eqs); }
		PlayerModel pm = Main.GetInstance().pm;

        float damage = GetDamage(troopType, nation, level, stage, eqs);

        // Percentage points from different stats add together rather than multiply. For example,
        // 10 and 15 give 25, not 26.5.
        float bonus = 0.0f;
        float flatBonus = 0.0f;

        // These checks do not exclude one another, so one troop can collect several bonuses. A
        // machinegun, for instance, gets both FACTORY_TROOP_ATTACK_BONUS and
        // TECH_MACHINE_GUNNER_ATTACK_BONUS.
        if (troopType == TagEnum.supplywagon)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_SUPPLYWAGON_HEAL_BONUS);
        }

        if (troopType == TagEnum.soldier)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS);
            flatBonus += pm.GetTotalStat(TagEnum.TECH_SOLDIER_DAMAGE_BONUS_VALUE);
        }
        if (troopType == TagEnum.archer)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_ARCHER_ATTACK_BONUS);
            flatBonus += pm.GetTotalStat(TagEnum.TECH_ARCHER_DAMAGE_BONUS_VALUE);
        }
        if (troopType == TagEnum.cavalry)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_CAVALRY_ATTACK_BONUS);
            flatBonus += pm.GetTotalStat(TagEnum.TECH_CAVALRY_DAMAGE_BONUS_VALUE);
        }
        if (troopType == TagEnum.rangedcav)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_RANGEDCAV_ATTACK_BONUS);
        }
        if (troopType == TagEnum.rangedsiege)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_ATTACK_BONUS);
            flatBonus += pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_DAMAGE_BONUS_VALUE);
        }
        if (troopType == TagEnum.batteringram)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_WALLBREAKER_ATTACK_BONUS);
        }
        // These checks read the config's type field through Get, which returns null for an unknown
        // troop. The troop must therefore be configured before this point.
        if (Get(troopType).type == TagEnum.general)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_GENERAL_ATTACK_BONUS);
        }
        if (Get(troopType).type == TagEnum.mercenary)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_MERCENARY_ATTACK_BONUS);
        }
        if (Get(troopType).type == TagEnum.defender)
        {
            bonus += pm.GetTotalStat(TagEnum.DEFENDER_ATTACK_BONUS);
        }
		if (Get(troopType).type == TagEnum.defender_heavytank)
		{
			bonus += pm.GetTotalStat(TagEnum.TECH_BUNKER_DEFENDER_ATTACK_BONUS);
		}
		if (troopType == TagEnum.fighter || troopType == TagEnum.bomber)
		{
			bonus += pm.GetTotalStat(TagEnum.AIRSTRIP_TROOP_ATTACK_BONUS);
		}
		if (troopType == TagEnum.machinegun || troopType == TagEnum.commando || troopType == TagEnum.heavytank)
		{
			bonus += pm.GetTotalStat(TagEnum.FACTORY_TROOP_ATTACK_BONUS);
		}
		if(troopType == TagEnum.machinegun)
		{
			bonus += pm.GetTotalStat(TagEnum.TECH_MACHINE_GUNNER_ATTACK_BONUS);
		}
		if(troopType == TagEnum.fighter)
		{
			bonus += pm.GetTotalStat(TagEnum.TECH_FIGHTER_ATTACK_BONUS);
		}
		if(troopType == TagEnum.bomber)
		{
			bonus += pm.GetTotalStat(TagEnum.TECH_BOMBER_ATTACK_BONUS);
		}

		// Tag-based like HasTag in GetAttackRadius. A troop that lacks an entity config logs an
		// error and gets no barracks bonus.
		if (HasTag(troopType, TagEnum.barracks_troop))
		{
			bonus += pm.GetTotalStat(TagEnum.boost_attack_damage);
			bonus += pm.GetTotalStat(TagEnum.TECH_BARRACKS_TROOP_ATTACK_BONUS);
		}

		// With damage 50, bonus 20 and flatBonus 5, the result is 50 * 1.2 + 5 = 65. A bonus of
		// -100 or less brings the scaled part to 0 or below.
		return damage * ((bonus + 100) / 100f) + flatBonus;
    }

    /// <summary>
    /// Level plus stage defense move speed multiplier. A missing stage entry adds 0, and the values
    /// are added, not multiplied.
    /// </summary>
    public static float GetDefenseMoveSpeedMultiplier(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetDefenseMoveSpeedMultiplier != null) { return __Hitfix0_GetDefenseMoveSpeedMultiplier(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float moveMulti = (stageConfig != null ? stageConfig.defenseMoveSpeedMultiplier : 0);

        return GetLevelConfig(troopType, nation, level).defenseMoveSpeedMultiplier + moveMulti;
    }

    #region Display Methods
    
    /// <summary>
    /// Uses the player's current upgrade level, and the nation used is the player's own.
    /// </summary>
    public static string GetDescription(TagEnum troopType)
    {      
		if (__Hitfix0_GetDescription != null) { return __Hitfix0_GetDescription(troopType); }
		return GetDescription(troopType, GetUpgradeLevel(troopType));
    }

    /// <summary>
    /// Passes the nation of the level entry that was found, which is either the player's nation or
    /// DEFAULT, so the text matches the entry that supplied the stats.
    /// </summary>
    public static string GetDescription(TagEnum troopType, int level)
    {
		if (__Hitfix1_GetDescription != null) { return __Hitfix1_GetDescription(troopType, level); }
		TagEnum nation = Main.GetInstance().pm.GetNation();
        TroopLevelConfig lvlConfig = GetLevelConfig(troopType, nation, level);

        return Get(troopType).GetDescriptionInstance(lvlConfig.nation);
    }

    /// <summary>
    /// Same as the overload above, but resolves the level entry for the given nation. A nation with
    /// no level entry for that level is shown the DEFAULT description.
    /// </summary>
    public static string GetDescription(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix2_GetDescription != null) { return __Hitfix2_GetDescription(troopType, nation, level); }
		TroopLevelConfig lvlConfig = GetLevelConfig(troopType, nation, level);
        
        return Get(troopType).GetDescriptionInstance(lvlConfig.nation);
    }

    /// <summary>
    /// Looks up the text id for the nation, or for TagEnum.DEFAULT when the nation has none, and
    /// asks LocMgr for the text.
    /// </summary>
    public string GetDescriptionInstance(TagEnum nation)
    {
		if (__Hitfix0_GetDescriptionInstance != null) { return __Hitfix0_GetDescriptionInstance(this, nation); }
		if (descriptionIDs.ContainsKey(nation))
		{   
			return LocMgr.instance.Get (descriptionIDs[nation]);
		}
		// When neither the nation nor DEFAULT has an entry, the dictionary indexer throws
		// KeyNotFoundException.
		return LocMgr.instance.Get (descriptionIDs[TagEnum.DEFAULT]);
    }
   
    /// <summary>
    /// Fills in the nation from the player model and the level from GetUpgradeLevel, then goes
    /// through the full overload.
    /// </summary>
    public static string GetDisplayName(TagEnum troopType)
    {
		if (__Hitfix0_GetDisplayName != null) { return __Hitfix0_GetDisplayName(troopType); }
		return GetDisplayName(troopType, Main.GetInstance().pm.GetNation(), GetUpgradeLevel(troopType));
    }

    /// <summary>
    /// Uses the player's nation with the given level.
    /// </summary>
    public static string GetDisplayName(TagEnum troopType, int level)
    {
		if (__Hitfix1_GetDisplayName != null) { return __Hitfix1_GetDisplayName(troopType, level); }
		return GetDisplayName(troopType, Main.GetInstance().pm.GetNation(), level);
    }

    /// <summary>
    /// Uses the given nation with the player's own upgrade level.
    /// </summary>
    public static string GetDisplayName(TagEnum troopType, TagEnum nation)
    {     
		if (__Hitfix2_GetDisplayName != null) { return __Hitfix2_GetDisplayName(troopType, nation); }
		return GetDisplayName(troopType, nation, GetUpgradeLevel(troopType));
    }

    /// <summary>
    /// The display name comes from the resolved level entry, so nations without their own entry
    /// share the DEFAULT name.
    /// </summary>
    public static string GetDisplayName(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix3_GetDisplayName != null) { return __Hitfix3_GetDisplayName(troopType, nation, level); }
		TroopLevelConfig lvlConfig = GetLevelConfig(troopType, nation, level);
        return lvlConfig.GetDisplayName();
    }

    /// <summary>
    /// Read straight from the level entry, with no stage part.
    /// </summary>
    public static bool GetDoesKnockback(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix0_GetDoesKnockback != null) { return __Hitfix0_GetDoesKnockback(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).doesKnockback;
    }

    /// <summary>
    /// Returns the level entry's own defenders list, not a copy, for the current player's nation.
    /// </summary>
    public static List<GeneralDefenderData> GetGeneralDefenders(TagEnum type, int level)
    {
		if (__Hitfix0_GetGeneralDefenders != null) { return __Hitfix0_GetGeneralDefenders(type, level); }
		return GetLevelConfig(type, level).defenders;
    }

    public static List<GeneralDefenderData> GetGeneralDefenders(TagEnum type, TagEnum nation, int level)
    {
		if (__Hitfix1_GetGeneralDefenders != null) { return __Hitfix1_GetGeneralDefenders(type, nation, level); }
		return GetLevelConfig(type, nation, level).defenders;
    }

    /// <summary>
    /// Uses GetCurrentPlayerModel for the nation and delegates the search to the nation overload.
    /// </summary>
    public static TroopLevelConfig GetLevelConfig(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetLevelConfig != null) { return __Hitfix0_GetLevelConfig(troopType, level); }
		TagEnum nation = Main.GetInstance().GetCurrentPlayerModel().GetNation();
        return GetLevelConfig(troopType, nation, level);
    }
    
    /// <summary>
    /// Scans the troop's level entries for the given level. An entry for exactly this nation is
    /// returned as soon as it is seen, otherwise the last DEFAULT entry for that level is returned.
    /// For example, with entries (3, DEFAULT) and (3, X), asking for level 3 with nation X gives
    /// the X entry, while any other nation gives DEFAULT.
    /// </summary>
    public static TroopLevelConfig GetLevelConfig(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_GetLevelConfig != null) { return __Hitfix1_GetLevelConfig(troopType, nation, level); }
		// Indexes the dictionary directly, so an unknown troop type throws KeyNotFoundException
		// here instead of returning null.
		TroopConfig troopConfig = Main.gameConfig.troops[troopType];

        TroopLevelConfig cfg = null;
        foreach (TroopLevelConfig levelConfig in troopConfig.troopLevelConfigs)
        {
            if (levelConfig.level == level)
            {
                if (levelConfig.nation == TagEnum.DEFAULT)
                {
                    cfg = levelConfig;
                    // Continuing after a DEFAULT match lets a nation entry later in the list still
                    // win. When there are several DEFAULT entries for one level, the last one is
                    // kept.
                    continue;
                }
                else if (levelConfig.nation == nation)
                {
                    return levelConfig;
                }
            }
        }

        // This is null when neither a nation entry nor a DEFAULT entry has this level. Most
        // callers read a field from it straight away.
        return cfg;
    }

    /// <summary>
    /// Stage counterpart of the level-only GetLevelConfig, using the current player model's nation.
    /// </summary>
    public static TroopStageConfig GetStageConfig(TagEnum troopType, int stage)
    {
		if (__Hitfix0_GetStageConfig != null) { return __Hitfix0_GetStageConfig(troopType, stage); }
		TagEnum nation = Main.GetInstance().GetCurrentPlayerModel().GetNation();
        return GetStageConfig(troopType, nation, stage);
    }

    /// <summary>
    /// Uses the same choice rule as GetLevelConfig, matching on the stage field: a nation entry is
    /// returned at once and otherwise the last DEFAULT entry is used. It returns null when no entry
    /// has this stage, which callers treat as a stage part of 0.
    /// </summary>
    public static TroopStageConfig GetStageConfig(TagEnum troopType, TagEnum nation, int stage)
    {
		if (__Hitfix1_GetStageConfig != null) { return __Hitfix1_GetStageConfig(troopType, nation, stage); }
		TroopConfig troopConfig = Main.gameConfig.troops[troopType];

        TroopStageConfig cfg = null;
        foreach (TroopStageConfig stageConfig in troopConfig.troopStageConfigs)
        {
            if (stageConfig.stage == stage)
            {
                if (stageConfig.nation == TagEnum.DEFAULT)
                {
                    cfg = stageConfig;
                    continue;
                }
                else if (stageConfig.nation == nation)
                {
                    return stageConfig;
                }
            }
        }

        return cfg;
    }

    /// <summary>
    /// Walks the level entries in stored order and keeps the level field of each one whose
    /// levelUpXp is at most xp, stopping at the first one that is higher. With thresholds 0, 100
    /// and 250 for levels 1, 2 and 3, xp 150 gives 2. An xp below the first threshold gives 0.
    /// </summary>
    public static int GetLevel(TagEnum troopType, int xp)
    {
		if (__Hitfix0_GetLevel != null) { return __Hitfix0_GetLevel(troopType, xp); }
		int lvl = 0;

        TroopConfig troopConfig = Main.gameConfig.troops[troopType];
        for (int i = 0; i < troopConfig.troopLevelConfigs.Count; i++)
        {
            if (xp >= troopConfig.troopLevelConfigs[i].levelUpXp)
            {
                lvl = troopConfig.troopLevelConfigs[i].level;
            }
            else
                break;
        }

        return lvl;
    }

    /// <summary>
    /// Returns the needLevel of the list entry at index stageNow, which is the stage after stageNow
    /// when entries are stored one per stage in order. With 3 entries, stageNow 1 reads index 1 and
    /// stageNow 3 gives 0. A stageNow of 0 or below also gives 0.
    /// </summary>
    public static int GetNextStageUpLevel(int stageNow, TagEnum troopType)
    {
		if (__Hitfix0_GetNextStageUpLevel != null) { return __Hitfix0_GetNextStageUpLevel(stageNow, troopType); }
		if (stageNow > 0)
        {
            TroopConfig troopConfig = Main.gameConfig.troops[troopType];
            int nextStage = stageNow + 1;
            // This is the same test as stageNow < Count, which keeps nextStage - 1 inside the
            // list.
            if (nextStage < (troopConfig.troopStageConfigs.Count + 1))
            {
                return troopConfig.troopStageConfigs[nextStage-1].needLevel;
            }
        }
        return 0;
    }

	/// <summary>
	/// Parses every troop node into one dictionary keyed by entityId, using TagEnumComparer.
	/// </summary>
	public static Dictionary<TagEnum, TroopConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
		if (__Hitfix0_GetManyByXml != null) { return __Hitfix0_GetManyByXml(nodes); }
		var dic = new Dictionary<TagEnum, TroopConfig>(TagEnumComparer.Instance);
        foreach (BXmlNode node in nodes)
        {
            var c = GetByXml(node);
            // Assigning by index means that a later node with the same name replaces an earlier
            // one, and nodes without a name all share the NULL key.
            dic[c.entityId] = c;
        }
            
        return dic;
    }

	/// <summary>
	/// Level plus stage max health for the current player's nation, plus GetBlood summed over the
	/// equipment. A null list adds 0.
	/// </summary>
	public static float GetMaxHealth(TagEnum troopType, int level, int stage = 0, List<Equipment> eq = null)
	{
		if (__Hitfix0_GetMaxHealth != null) { return __Hitfix0_GetMaxHealth(troopType, level, stage, eq); }
		TroopStageConfig stageConfig = GetStageConfig (troopType, stage);
		float stageMaxHealth = (stageConfig != null ? stageConfig.maxHealth : 0);

		float eqMaxHealth = 0;

		if (eq != null) 
		{
			for ( int i = 0; i < eq.Count; i++ ) 
			{
				eqMaxHealth += eq [i].GetBlood ();
			}
		}

		return GetLevelConfig(troopType, level).maxHealth + stageMaxHealth + eqMaxHealth;
	}

	/// <summary>
	/// Same sum for an explicit nation. The logged string includes the equipment part.
	/// </summary>
	public static float GetMaxHealth(TagEnum troopType, TagEnum nation, int level, int stage = 0, List<Equipment> eq = null)
    {
		if (__Hitfix1_GetMaxHealth != null) { return __Hitfix1_GetMaxHealth(troopType, nation, level, stage, eq); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageMaxHealth = (stageConfig != null ? stageConfig.maxHealth : 0);

		float eqMaxHealth = 0;

		if (eq != null) 
		{
			for ( int i = 0; i < eq.Count; i++ ) 
			{
				eqMaxHealth += eq [i].GetBlood ();
			}
		}

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-maxHealth:{0} level:{1} stage:{2} eqipment:{3}",
            GetLevelConfig(troopType, nation, level).maxHealth + stageMaxHealth + eqMaxHealth,
            GetLevelConfig(troopType, nation, level).maxHealth,
            stageMaxHealth, eqMaxHealth));
        
        return GetLevelConfig(troopType, nation, level).maxHealth + stageMaxHealth + eqMaxHealth;
    }

	/// <summary>
	/// Resolves the nation from the current player model and forwards, so both paths share the
	/// bonus list below.
	/// </summary>
	public static float GetMaxHealthWithBonuses(TagEnum troopType, int level, int stage = 0, List<Equipment> eqs = null)
    {
		if (__Hitfix0_GetMaxHealthWithBonuses != null) { return __Hitfix0_GetMaxHealthWithBonuses(troopType, level, stage, eqs); }
		TagEnum nation = Main.GetInstance().GetCurrentPlayerModel().GetNation();
        return GetMaxHealthWithBonuses(troopType,nation, level, stage, eqs);
    }

	/// <summary>
	/// Base max health, which includes level, stage and equipment, is scaled by the summed
	/// percentage bonuses and then the flat bonuses are added. As with damage, the bonuses come
	/// from the local player's stats whatever nation is passed.
	/// </summary>
	public static float GetMaxHealthWithBonuses(TagEnum troopType, TagEnum troopNation, int level, int stage = 0, List<Equipment> eqs = null )
    {
		if (__Hitfix1_GetMaxHealthWithBonuses != null) { return __Hitfix1_GetMaxHealthWithBonuses(troopType, troopNation, level, stage, eqs); }
		PlayerModel pm = Main.GetInstance().pm;

		float maxHealth = GetMaxHealth(troopType, troopNation, level, stage, eqs);

        float bonus = 0.0f;
        float flatBonus = 0.0f;

        // The checks do not exclude one another. A heavytank, for example, collects
        // TECH_HEAVY_TANK_HITPOINT_BONUS and TECH_FACTORY_TROOP_HITPOINT_BONUS, and a commando
        // collects the factory bonus and its own.
        if (troopType == TagEnum.soldier)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_SOLDIER_HITPOINT_BONUS);
            flatBonus += pm.GetTotalStat(TagEnum.TECH_SOLDIER_HITPOINT_BONUS_VALUE);
        }
        if (troopType == TagEnum.archer)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_ARCHER_HITPOINT_BONUS);
            flatBonus += pm.GetTotalStat(TagEnum.TECH_ARCHER_HITPOINT_BONUS_VALUE);
        }
        if (troopType == TagEnum.heavytank)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_HEAVY_TANK_HITPOINT_BONUS);
        }
        if (troopType == TagEnum.bomber)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_BOMBER_HITPOINT_BONUS);
        }
        if (troopType == TagEnum.cavalry)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_CAVALRY_HITPOINT_BONUS);
            flatBonus += pm.GetTotalStat(TagEnum.TECH_CAVALRY_HITPOINT_BONUS_VALUE);
        }
        if (troopType == TagEnum.rangedcav)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_RANGEDCAV_HITPOINT_BONUS);
        }
        if (troopType == TagEnum.rangedsiege)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_HITPOINT_BONUS);
            flatBonus += pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_HITPOINT_BONUS_VALUE);
        }
        if (troopType == TagEnum.batteringram)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_WALLBREAKER_HITPOINT_BONUS);
        }
        if (troopType == TagEnum.fighter)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_FIGHTER_HITPOINT_BONUS);
        }
        // Get must find the troop, since these checks read its type field.
        if (Get(troopType).type == TagEnum.general)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_GENERAL_HITPOINT_BONUS);
        }
        if (Get(troopType).type == TagEnum.mercenary)
        {
            bonus += pm.GetTotalStat(TagEnum.TECH_MERCENARY_HITPOINT_BONUS);
        }
		if (troopType == TagEnum.fighter || troopType == TagEnum.bomber)
		{
			bonus += pm.GetTotalStat(TagEnum.AIRSTRIP_TROOP_HEALTH_BONUS);
		}
		if (troopType == TagEnum.machinegun || troopType == TagEnum.commando || troopType == TagEnum.heavytank)
		{
			bonus += pm.GetTotalStat(TagEnum.TECH_FACTORY_TROOP_HITPOINT_BONUS);
		}
		if (troopType == TagEnum.commando) {
			bonus += pm.GetTotalStat (TagEnum.TECH_COMMANDO_HITPOINT_BONUS);
		}

		// This bonus is added for every troop type, with no condition.
		bonus += pm.GetTotalStat(TagEnum.TECH_TROOP_HITPOINT_BONUS);

		if (HasTag(troopType, TagEnum.barracks_troop))
		{
			bonus += pm.GetTotalStat(TagEnum.boost_attack_hitpoints);
			bonus += pm.GetTotalStat(TagEnum.TECH_BARRACKS_TROOP_HITPOINT_BONUS);
		}

		// With maxHealth 200, bonus 25 and flatBonus 10, this is 200 * 125 / 100 = 250, and 260 is
		// returned.
		float plusHealth = maxHealth * (bonus + 100) / 100f;

		return plusHealth + flatBonus;
    }

    /// <summary>
    /// Reads maxLevel through Get, so an unknown troop throws on the property read instead of
    /// returning 0.
    /// </summary>
    public static int GetMaxLevel(TagEnum troopType)
    {
		if (__Hitfix0_GetMaxLevel != null) { return __Hitfix0_GetMaxLevel(troopType); }
		return Get(troopType).maxLevel;
    }

    /// <summary>
    /// Same as GetMaxLevel but for maxStage, which stays 0 when the XML attribute is missing.
    /// </summary>
    public static int GetMaxStage(TagEnum troopType)
    {
		if (__Hitfix0_GetMaxStage != null) { return __Hitfix0_GetMaxStage(troopType); }
		return Get(troopType).maxStage;
    }

	/// <summary>
	/// Evaluates attack speed at the configured max level and max stage. A level or stage with no
	/// matching entry leads to the null and zero cases of GetAttackSpeed.
	/// </summary>
	public static float GetMaxLevelAttackSpeed(TagEnum troopType, TagEnum troopNation, List<Equipment> eqs = null)
    {
		if (__Hitfix0_GetMaxLevelAttackSpeed != null) { return __Hitfix0_GetMaxLevelAttackSpeed(troopType, troopNation, eqs); }
		int maxLvl = GetMaxLevel(troopType);
        int maxStage = GetMaxStage(troopType);
		return GetAttackSpeed (troopType, troopNation, maxLvl, maxStage, eqs);
    }

	/// <summary>
	/// Uses the current player model's nation and forwards to the nation overload.
	/// </summary>
	public static float GetMaxLevelDamageWithBonuses(TagEnum troopType, List<Equipment> eqs = null)
    {
		if (__Hitfix0_GetMaxLevelDamageWithBonuses != null) { return __Hitfix0_GetMaxLevelDamageWithBonuses(troopType, eqs); }
		TagEnum nation = Main.GetInstance().GetCurrentPlayerModel().GetNation();
        return GetMaxLevelDamageWithBonuses(troopType, nation, eqs);
    }

	/// <summary>
	/// Damage with bonuses at the configured max level and max stage, so the current tech stats
	/// still apply.
	/// </summary>
	public static float GetMaxLevelDamageWithBonuses(TagEnum troopType, TagEnum nation, List<Equipment> eqs = null)
    {
		if (__Hitfix1_GetMaxLevelDamageWithBonuses != null) { return __Hitfix1_GetMaxLevelDamageWithBonuses(troopType, nation, eqs); }
		int maxLvl = GetMaxLevel(troopType);
        int maxStage = GetMaxStage(troopType);
        return GetDamageWithBonuses(troopType, nation, maxLvl, maxStage, eqs);
    }

	/// <summary>
	/// Max health with bonuses at max level and max stage, for the current player's nation.
	/// </summary>
	public static float GetMaxLevelMaxHealthWithBonuses(TagEnum troopType, List<Equipment> eqs = null)
    {
		if (__Hitfix0_GetMaxLevelMaxHealthWithBonuses != null) { return __Hitfix0_GetMaxLevelMaxHealthWithBonuses(troopType, eqs); }
		int maxLvl = GetMaxLevel(troopType);
        int maxStage = GetMaxStage(troopType);
		return GetMaxHealthWithBonuses(troopType, maxLvl, maxStage, eqs);
    }
	/// <summary>
	/// Uses the troop's maxStage as the stage and the given nation for lookups. The bonuses still
	/// come from the local player's stats.
	/// </summary>
	public static float GetMaxLevelMaxHealthWithBonuses(TagEnum troopType, TagEnum troopNation, int stage = 0, List<Equipment> eqs = null)
	{
		if (__Hitfix1_GetMaxLevelMaxHealthWithBonuses != null) { return __Hitfix1_GetMaxLevelMaxHealthWithBonuses(troopType, troopNation, stage, eqs); }
		int maxLvl = GetMaxLevel(troopType);
		int maxStage = GetMaxStage(troopType);
		return GetMaxHealthWithBonuses(troopType, troopNation, maxLvl, maxStage, eqs);
	}

	/// <summary>
	/// Level plus stage melee attack radius for the given nation, with the breakdown logged.
	/// </summary>
	public static float GetMeleeAttackRadius(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetMeleeAttackRadius != null) { return __Hitfix0_GetMeleeAttackRadius(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageSpeed = (stageConfig != null ? stageConfig.meleeAttackRadius : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-meleeAttackRadius:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).meleeAttackRadius + stageSpeed,
            GetLevelConfig(troopType, nation, level).meleeAttackRadius,
            stageSpeed));
        
        return GetLevelConfig(troopType, nation, level).meleeAttackRadius + stageSpeed;
    }

    /// <summary>
    /// Level plus stage melee attack speed. The log label says stageMeleeAttackSpeed but the value
    /// logged first is the total.
    /// </summary>
    public static float GetMeleeAttackSpeed(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetMeleeAttackSpeed != null) { return __Hitfix0_GetMeleeAttackSpeed(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageSpeed = (stageConfig != null ? stageConfig.meleeAttackSpeed : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-stageMeleeAttackSpeed:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).meleeAttackSpeed + stageSpeed,
            GetLevelConfig(troopType, nation, level).meleeAttackSpeed,
            stageSpeed));
        
        return GetLevelConfig(troopType, nation, level).meleeAttackSpeed + stageSpeed;
    }

    /// <summary>
    /// Reads mercValue from the level entry for the current player's nation, with no stage or bonus
    /// part.
    /// </summary>
    public static int GetMercenaryCost(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetMercenaryCost != null) { return __Hitfix0_GetMercenaryCost(troopType, level); }
		return GetLevelConfig(troopType, level).mercValue;
    }

    /// <summary>
    /// Same value for an explicit nation.
    /// </summary>
    public static int GetMercenaryCost(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_GetMercenaryCost != null) { return __Hitfix1_GetMercenaryCost(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).mercValue;
    }

	/// <summary>
	/// Level plus stage move speed plus GetMoveSpeed summed over the equipment list. A null list
	/// adds 0.
	/// </summary>
	public static float GetMoveSpeed(TagEnum troopType, TagEnum nation, int level, int stage = 0, List<Equipment> eq = null)
    {
		if (__Hitfix0_GetMoveSpeed != null) { return __Hitfix0_GetMoveSpeed(troopType, nation, level, stage, eq); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageMoveSpeed = (stageConfig != null ? stageConfig.moveSpeed : 0);

		float eqMoveSpeed = 0;

		if (eq != null) 
		{
			for ( int i = 0; i < eq.Count; i++ ) 
			{
				eqMoveSpeed += eq [i].GetMoveSpeed ();
			}
		}

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-moveSpeed:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).moveSpeed + stageMoveSpeed,
            GetLevelConfig(troopType, nation, level).moveSpeed,
            stageMoveSpeed));
        
        return GetLevelConfig(troopType, nation, level).moveSpeed + stageMoveSpeed + eqMoveSpeed;
    }

    /// <summary>
    /// Tells a caller which nation's entry applies, either the requested nation or DEFAULT, by
    /// returning the resolved entry's own nation field.
    /// </summary>
    public static TagEnum GetNationConfigLookup(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix0_GetNationConfigLookup != null) { return __Hitfix0_GetNationConfigLookup(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).nation;
    }

    /// <summary>
    /// Returns the level the player would research next. At max level it repeats the current level,
    /// otherwise it is current + 1, and a locked troop gives 1. The max-level test runs first, so a
    /// locked troop whose stored level already reaches maxLevel returns that level instead of 1.
    /// </summary>
    public static int GetNextlevel(TagEnum troopType)
    {
		if (__Hitfix0_GetNextlevel != null) { return __Hitfix0_GetNextlevel(troopType); }
		if (UnitAtMaxLevel(troopType))
            return GetUpgradeLevel(troopType);

        int lvl = GetUpgradeLevel(troopType) + 1;

        if (!Main.GetInstance().pm.IsTroopUnlocked(troopType))
            lvl = 1;

        return lvl;
    }

    /// <summary>
    /// Preferred target from the level entry, using the current player's nation.
    /// </summary>
    public static TagEnum GetPreferredTarget(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetPreferredTarget != null) { return __Hitfix0_GetPreferredTarget(troopType, level); }
		return GetLevelConfig(troopType, level).preferredTarget;
    }

    /// <summary>
    /// Nation-specific preferred target, which falls back to the DEFAULT entry as in
    /// GetLevelConfig.
    /// </summary>
    public static TagEnum GetPreferredTarget(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_GetPreferredTarget != null) { return __Hitfix1_GetPreferredTarget(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).preferredTarget;
    }

    /// <summary>
    /// Uses the player's current upgrade level and nation to pick the description text.
    /// </summary>
    public static string GetPreferredTargetDesc(TagEnum troopType)
    {      
		if (__Hitfix0_GetPreferredTargetDesc != null) { return __Hitfix0_GetPreferredTargetDesc(troopType); }
		return GetPreferredTargetDesc(troopType, GetUpgradeLevel(troopType));
    }
 
    public static string GetPreferredTargetDesc(TagEnum troopType, int level)
    {
		if (__Hitfix1_GetPreferredTargetDesc != null) { return __Hitfix1_GetPreferredTargetDesc(troopType, level); }
		return GetLevelConfig(troopType, level).GetPreferredTargetDesc();
    }

    /// <summary>
    /// Uses the given nation with the local player's upgrade level.
    /// </summary>
    public static string GetPreferredTargetDesc(TagEnum troopType, TagEnum nation)
    {       
		if (__Hitfix2_GetPreferredTargetDesc != null) { return __Hitfix2_GetPreferredTargetDesc(troopType, nation); }
		return GetPreferredTargetDesc(troopType, nation, GetUpgradeLevel(troopType));
    }

    public static string GetPreferredTargetDesc(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix3_GetPreferredTargetDesc != null) { return __Hitfix3_GetPreferredTargetDesc(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).GetPreferredTargetDesc();
    }

    /// <summary>
    /// Projectile animation tag from the level entry for the current player's nation.
    /// </summary>
    public static TagEnum GetProjectileAnimation(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetProjectileAnimation != null) { return __Hitfix0_GetProjectileAnimation(troopType, level); }
		return GetLevelConfig(troopType, level).projectileAnimation;
    }

    public static TagEnum GetProjectileAnimation(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_GetProjectileAnimation != null) { return __Hitfix1_GetProjectileAnimation(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).projectileAnimation;
    }

    /// <summary>
    /// Subtracts the pop reductions for rangedsiege, supplywagon and heavytank from the level
    /// entry's popValue. With popValue 10 and a reduction of 2, the result is 8. No floor is
    /// applied, so a reduction larger than popValue gives a negative result.
    /// </summary>
    public static int GetQueueCost(TagEnum troopType, int level)
    {
		if (__Hitfix0_GetQueueCost != null) { return __Hitfix0_GetQueueCost(troopType, level); }
		int PopReduction = 0;

		if (troopType == TagEnum.rangedsiege)
		{
			PopReduction += Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_POP_BONUS);
		}

		if (troopType == TagEnum.supplywagon)
		{
			PopReduction += Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_SUPPLYWAGON_POP_BONUS);
		}

		if (troopType == TagEnum.heavytank)
		{
			PopReduction += Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_HEAVY_TANK_POP_BONUS);
		}

		return GetLevelConfig(troopType, level).popValue - PopReduction;
    }

    /// <summary>
    /// Same reduction rules as the overload above, with the level entry resolved for the given
    /// nation.
    /// </summary>
    public static int GetQueueCost(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_GetQueueCost != null) { return __Hitfix1_GetQueueCost(troopType, nation, level); }
		int PopReduction = 0;

		if (troopType == TagEnum.rangedsiege)
		{
			PopReduction += Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_RANGEDSIEGE_POP_BONUS);
		}

		if (troopType == TagEnum.supplywagon)
		{
			PopReduction += Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_SUPPLYWAGON_POP_BONUS);
		}

		if (troopType == TagEnum.heavytank)
		{
			PopReduction += Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_HEAVY_TANK_POP_BONUS);
		}

		return GetLevelConfig(troopType, nation, level).popValue - PopReduction;
    }

    /// <summary>
    /// Level plus stage ranged attack radius. The local variable is named stageSpeed but holds the
    /// stage radius.
    /// </summary>
    public static float GetRangedAttackRadius(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetRangedAttackRadius != null) { return __Hitfix0_GetRangedAttackRadius(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageSpeed = (stageConfig != null ? stageConfig.rangedAttackRadius : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-rangedAttackRadius:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).rangedAttackRadius + stageSpeed,
            GetLevelConfig(troopType, nation, level).rangedAttackRadius,
            stageSpeed));
        
        return GetLevelConfig(troopType, nation, level).rangedAttackRadius + stageSpeed;
    }

    /// <summary>
    /// Level plus stage ranged attack speed for the given nation, with the breakdown logged.
    /// </summary>
    public static float GetRangedAttackSpeed(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetRangedAttackSpeed != null) { return __Hitfix0_GetRangedAttackSpeed(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageSpeed = (stageConfig != null ? stageConfig.rangedAttackSpeed : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-rangedAttackSpeed:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).rangedAttackSpeed + stageSpeed,
            GetLevelConfig(troopType, nation, level).rangedAttackSpeed,
            stageSpeed));
        
        return GetLevelConfig(troopType, nation, level).rangedAttackSpeed + stageSpeed;
    }

    /// <summary>
    /// Ranged attack target from the level entry, with no stage part.
    /// </summary>
    public static TagEnum GetRangedAttackTarget(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix0_GetRangedAttackTarget != null) { return __Hitfix0_GetRangedAttackTarget(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).rangedAttackTarget;
    }

    /// <summary>
    /// Looks up the research cost of the level GetNextlevel returns, then applies
    /// ApplyResearchCostDiscount. At max level this is the cost entry of the current level.
    /// </summary>
    public static int GetResearchCostAmount(TagEnum troopType)
    {
		if (__Hitfix0_GetResearchCostAmount != null) { return __Hitfix0_GetResearchCostAmount(troopType); }
		return ApplyResearchCostDiscount(GetLevelConfig(troopType, GetNextlevel(troopType)).researchCostAmount);
    }

	/// <summary>
	/// Same as above for an explicit nation. The next level still comes from the local player's
	/// progress.
	/// </summary>
	public static int GetResearchCostAmount(TagEnum troopType, TagEnum nation)
    {
		if (__Hitfix1_GetResearchCostAmount != null) { return __Hitfix1_GetResearchCostAmount(troopType, nation); }
		return ApplyResearchCostDiscount(GetLevelConfig(troopType, nation, GetNextlevel(troopType)).researchCostAmount);
    }

    /// <summary>
    /// The cost type for the next level is not discounted, only the amount is.
    /// </summary>
    public static TagEnum GetResearchCostType(TagEnum troopType)
    {
		if (__Hitfix0_GetResearchCostType != null) { return __Hitfix0_GetResearchCostType(troopType); }
		return GetLevelConfig(troopType, GetNextlevel(troopType)).researchCostType;
    }

    public static TagEnum GetResearchCostType(TagEnum troopType, TagEnum nation)
    {
		if (__Hitfix1_GetResearchCostType != null) { return __Hitfix1_GetResearchCostType(troopType, nation); }
		return GetLevelConfig(troopType, nation, GetNextlevel(troopType)).researchCostType;
    }

    /// <summary>
    /// Returns 0 for an unlocked troop already at max level. Otherwise it reads the research time
    /// of the next level, or of level 1 for a locked troop. While a worker boost is active it is
    /// shortened by GetBlessAmount percent, so 600 with a bless amount of 25 gives 600 * 75 / 100 =
    /// 450.
    /// </summary>
    public static double GetResearchTime(TagEnum troopType)
    {
		if (__Hitfix0_GetResearchTime != null) { return __Hitfix0_GetResearchTime(troopType); }
		bool hasUnlocked = Main.GetInstance().pm.IsTroopUnlocked(troopType);

        // The max-level shortcut is only taken for unlocked troops, so a locked troop always
        // reports level 1's time.
        if (hasUnlocked)
        {
            if (UnitAtMaxLevel(troopType))
                return 0; 
        }
        
        int lvl = GetUpgradeLevel(troopType) + 1;

        if (!hasUnlocked)
            lvl = 1;

        if (IsBoostInSimulation())
            return GetLevelConfig(troopType, lvl).researchTime * (100 - GetBlessAmount()) / 100.0;

        return GetLevelConfig(troopType, lvl).researchTime;
    }

    /// <summary>
    /// Reads the event_boost_worker effect amount from the boost_blacksmith entity's boost helper
    /// config. It is used as a whole percentage in GetResearchTime.
    /// </summary>
    public static int GetBlessAmount()
    {
		if (__Hitfix0_GetBlessAmount != null) { return __Hitfix0_GetBlessAmount(); }
		return Main.gameConfig.entities[TagEnum.boost_blacksmith].boostHelperConfig.GetEffect(TagEnum.event_boost_worker).amount;
    }

    /// <summary>
    /// True as soon as any player_boost entity reports an event_boost_worker amount above 0. With
    /// no such entity, the loop does not run and the result is false.
    /// </summary>
    private static bool IsBoostInSimulation()
    {
		if (__Hitfix0_IsBoostInSimulation != null) { return __Hitfix0_IsBoostInSimulation(); }
		foreach (EntityController boostController in Main.GetInstance().tagQuery.Get(TagEnum.player_boost))
        {
            if (boostController.GetBoostAmount(TagEnum.event_boost_worker, TagEnum.NULL) > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Level plus stage splash radius for the current player's nation. A missing stage entry adds
    /// 0.
    /// </summary>
    public static float GetSplashRadius(TagEnum troopType, int level, int stage = 0)
    {
		if (__Hitfix0_GetSplashRadius != null) { return __Hitfix0_GetSplashRadius(troopType, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, stage);
        float stageSplashRadius = (stageConfig != null ? stageConfig.splashRadius : 0);

        return GetLevelConfig(troopType, level).splashRadius + stageSplashRadius;
    }

    /// <summary>
    /// Nation-specific splash radius, with no logging.
    /// </summary>
    public static float GetSplashRadius(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix1_GetSplashRadius != null) { return __Hitfix1_GetSplashRadius(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageSplashRadius = (stageConfig != null ? stageConfig.splashRadius : 0);

        return GetLevelConfig(troopType, nation, level).splashRadius + stageSplashRadius;
    }

    /// <summary>
    /// Integer sum of level and stage strafing distance for the given nation.
    /// </summary>
    public static int GetStrafingDistance(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetStrafingDistance != null) { return __Hitfix0_GetStrafingDistance(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        int stageDistance = (stageConfig != null ? stageConfig.strafingDistance : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-strafingDistance:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).strafingDistance + stageDistance,
            GetLevelConfig(troopType, nation, level).strafingDistance,
            stageDistance));
        
        return GetLevelConfig(troopType, nation, level).strafingDistance + stageDistance;
    }

    /// <summary>
    /// Integer sum of level and stage strafing runs. The breakdown is logged first.
    /// </summary>
    public static int GetStrafingRuns(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetStrafingRuns != null) { return __Hitfix0_GetStrafingRuns(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        int stageRuns = (stageConfig != null ? stageConfig.strafingRuns : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-strafingRuns:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).strafingRuns + stageRuns,
            GetLevelConfig(troopType, nation, level).strafingRuns,
            stageRuns));
        
        return GetLevelConfig(troopType, nation, level).strafingRuns + stageRuns;
    }

    /// <summary>
    /// Level plus stage suppression damage for the given nation.
    /// </summary>
    public static float GetSuppressionDamage(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetSuppressionDamage != null) { return __Hitfix0_GetSuppressionDamage(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageDamage = (stageConfig != null ? stageConfig.suppressionDamage : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-suppressionDamage:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).suppressionDamage + stageDamage,
            GetLevelConfig(troopType, nation, level).suppressionDamage,
            stageDamage));
        
        return GetLevelConfig(troopType, nation, level).suppressionDamage + stageDamage;
    }

    /// <summary>
    /// Level plus stage suppression speed for the given nation.
    /// </summary>
    public static float GetSuppressionSpeed(TagEnum troopType, TagEnum nation, int level, int stage = 0)
    {
		if (__Hitfix0_GetSuppressionSpeed != null) { return __Hitfix0_GetSuppressionSpeed(troopType, nation, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(troopType, nation, stage);
        float stageSpeed = (stageConfig != null ? stageConfig.suppressionSpeed : 0);

        LtDebugObject.Instance.LogSpell(troopType, String.Format("total-suppressionSpeed:{0} level:{1} stage:{2}",
            GetLevelConfig(troopType, nation, level).suppressionSpeed + stageSpeed,
            GetLevelConfig(troopType, nation, level).suppressionSpeed,
            stageSpeed));
        
        return GetLevelConfig(troopType, nation, level).suppressionSpeed + stageSpeed;
    }

    /// <summary>
    /// Indexes the dictionary directly, so an unknown name throws KeyNotFoundException. All the Is*
    /// category checks go through this method.
    /// </summary>
    public static TagEnum GetTroopCategory(TagEnum name)
    {
		if (__Hitfix0_GetTroopCategory != null) { return __Hitfix0_GetTroopCategory(name); }
		return Main.gameConfig.troops[name].category;
    }

    /// <summary>
    /// This is static and takes a TagEnum, so it sits beside object.GetType as a separate overload.
    /// Calls written as GetType() with no argument still reach the object method.
    /// </summary>
    public static TagEnum GetType(TagEnum entityId)
    {
		if (__Hitfix0_GetType != null) { return __Hitfix0_GetType(entityId); }
		return Main.gameConfig.troops[entityId].type;
    }

    /// <summary>
    /// The player model reports 0 for a troop that has no level yet, and this method turns that
    /// into 1. Every caller therefore sees at least level 1.
    /// </summary>
    public static int GetUpgradeLevel(TagEnum troopType)
    {
		if (__Hitfix0_GetUpgradeLevel != null) { return __Hitfix0_GetUpgradeLevel(troopType); }
		int troopLevel = Main.GetInstance().GetCurrentPlayerModel().GetTroopLevel(troopType);

        if (troopLevel == 0)
            troopLevel = 1;

        return troopLevel;
    }

	/// <summary>
	/// Level plus stage xp for the current player's nation. A missing stage entry adds 0.
	/// </summary>
	public static int GetUpgradeXP(TagEnum name, int level, int stage = 0)
    {
		if (__Hitfix0_GetUpgradeXP != null) { return __Hitfix0_GetUpgradeXP(name, level, stage); }
		TroopStageConfig stageConfig = GetStageConfig(name, stage);
        int stageXP = (stageConfig != null ? stageConfig.xp : 0);

		return GetLevelConfig(name, level).xp + stageXP;
    }

    /// <summary>
    /// The nation comes after the level in this overload's parameters, unlike most other overloads
    /// in this class.
    /// </summary>
    public static int GetUpgradeXP(TagEnum name, int level, TagEnum nation, int stage = 0)
    {
		if (__Hitfix1_GetUpgradeXP != null) { return __Hitfix1_GetUpgradeXP(name, level, nation, stage); }
		TroopStageConfig stageConfig = GetStageConfig(name, nation, stage);
        int stageXP = (stageConfig != null ? stageConfig.xp : 0);

        return GetLevelConfig(name, nation, level).xp + stageXP;
    }

    /// <summary>
    /// Uses the player's upgrade level and nation to produce the weakness text.
    /// </summary>
    public static string GetWeaknessDesc(TagEnum troopType)
    {       
		if (__Hitfix0_GetWeaknessDesc != null) { return __Hitfix0_GetWeaknessDesc(troopType); }
		return GetWeaknessDesc(troopType, GetUpgradeLevel(troopType));
    }
 
    public static string GetWeaknessDesc(TagEnum troopType, int level)
    {
		if (__Hitfix1_GetWeaknessDesc != null) { return __Hitfix1_GetWeaknessDesc(troopType, level); }
		return GetLevelConfig(troopType, level).GetWeaknessDesc();
    }

    /// <summary>
    /// Uses the given nation with the local player's upgrade level.
    /// </summary>
    public static string GetWeaknessDesc(TagEnum troopType, TagEnum nation)
    {       
		if (__Hitfix2_GetWeaknessDesc != null) { return __Hitfix2_GetWeaknessDesc(troopType, nation); }
		return GetWeaknessDesc(troopType, nation, GetUpgradeLevel(troopType));
    }

    /// <summary>
    /// Weakness text from the level entry for the given nation, falling back to DEFAULT.
    /// </summary>
    public static string GetWeaknessDesc(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix3_GetWeaknessDesc != null) { return __Hitfix3_GetWeaknessDesc(troopType, nation, level); }
		return GetLevelConfig(troopType,nation, level).GetWeaknessDesc();
    }

    /// <summary>
    /// True only when an entry for this level is tagged with exactly this nation. Unlike
    /// GetLevelConfig, it does not count a DEFAULT entry unless DEFAULT itself is the nation asked
    /// about.
    /// </summary>
    public static bool HasNation(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix0_HasNation != null) { return __Hitfix0_HasNation(troopType, nation, level); }
		TroopConfig troopConfig = Main.gameConfig.troops[troopType];
        foreach (TroopLevelConfig config in troopConfig.troopLevelConfigs)
        {
            if (config.level != level)
                continue;

            if (config.nation == nation)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Groups a troop tag, a level and a nation string. Unlike the rest of this class, it holds the
    /// nation as a string.
    /// </summary>
    private struct TroopLevelNation
    {
        public TagEnum tag;
        public int level;
        public string nation;

        /// <summary>
        /// The level defaults to 1 and the nation to null when they are left out.
        /// </summary>
        public TroopLevelNation(TagEnum tag, int level = 1, string nation = null)
        {
            this.tag = tag;
            this.level = level;
            this.nation = nation;
        }
    }

    /// <summary>
    /// Checks the troop's entity config, not its TroopConfig, for the tag. A troop with no entity
    /// config logs an error and is treated as not having any tag.
    /// </summary>
    public static bool HasTag(TagEnum troopType, TagEnum tagToCheck)
    {
		if (__Hitfix0_HasTag != null) { return __Hitfix0_HasTag(troopType, tagToCheck); }
		EntityConfig config = EntityConfig.Get(troopType);

        if (config == null)
        {
            DBG.Log("No valid entity found.", DBG.LogSeverity.ERROR);
            return false;
        }

        // The entity config holds tags as UInt16 values, so the TagEnum is converted before the
        // membership test.
        UInt16 convert = (UInt16)tagToCheck;

        return config.tagConfig.tags.Contains(convert);
    }

    /// <summary>
    /// True when the troop's category is type_air. An unknown troop throws through
    /// GetTroopCategory.
    /// </summary>
    public static bool IsAir(TagEnum name)
    {
		if (__Hitfix0_IsAir != null) { return __Hitfix0_IsAir(name); }
		return GetTroopCategory(name) == TagEnum.type_air;
    }

    /// <summary>
    /// True when the troop's category is type_cavalry.
    /// </summary>
    public static bool IsCavalry(TagEnum name)
    {
		if (__Hitfix0_IsCavalry != null) { return __Hitfix0_IsCavalry(name); }
		return GetTroopCategory(name) == TagEnum.type_cavalry;
    }

    /// <summary>
    /// Cone attack flag from the level entry for the given nation.
    /// </summary>
    public static bool IsConeAttack(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix0_IsConeAttack != null) { return __Hitfix0_IsConeAttack(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).isConeAttack;
    }

	/// <summary>
	/// Checks against a fixed list of troop types, without looking at the config. It is the same
	/// three types that get the FACTORY percentage bonuses in the *WithBonuses methods.
	/// </summary>
	public static bool IsFactoryUnit(TagEnum troopType)
	{
		if (__Hitfix0_IsFactoryUnit != null) { return __Hitfix0_IsFactoryUnit(troopType); }
		return troopType == TagEnum.machinegun || troopType == TagEnum.commando || troopType == TagEnum.heavytank;
	}

    /// <summary>
    /// True only for the healer category. IsSiege also returns true for healers.
    /// </summary>
    public static bool IsHealer(TagEnum name)
    {
		if (__Hitfix0_IsHealer != null) { return __Hitfix0_IsHealer(name); }
		return GetTroopCategory(name) == TagEnum.healer;
    }

    /// <summary>
    /// Hybrid flag from the level entry resolved for the given nation.
    /// </summary>
    public static bool IsHybrid(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix0_IsHybrid != null) { return __Hitfix0_IsHybrid(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).isHybrid;
    }

    /// <summary>
    /// True when the troop's category is type_infantry.
    /// </summary>
    public static bool IsInfantry(TagEnum name)
    {
		if (__Hitfix0_IsInfantry != null) { return __Hitfix0_IsInfantry(name); }
		return GetTroopCategory(name) == TagEnum.type_infantry;
    }

    /// <summary>
    /// Flag from the level entry for the current player's nation that marks whether the range is
    /// described as melee.
    /// </summary>
    public static bool IsMeleeRangeDescription(TagEnum troopType, int level)
    {
		if (__Hitfix0_IsMeleeRangeDescription != null) { return __Hitfix0_IsMeleeRangeDescription(troopType, level); }
		return GetLevelConfig(troopType, level).isMeleeRangeDescription;
    }

    public static bool IsMeleeRangeDescription(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_IsMeleeRangeDescription != null) { return __Hitfix1_IsMeleeRangeDescription(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).isMeleeRangeDescription;
    }

    /// <summary>
    /// Melee flag from the level entry for the current player's nation.
    /// </summary>
    public static bool IsMeleeUnit(TagEnum troopType, int level)
    {
		if (__Hitfix0_IsMeleeUnit != null) { return __Hitfix0_IsMeleeUnit(troopType, level); }
		return GetLevelConfig(troopType, level).isMeleeUnit;
    }
       
    /// <summary>
    /// Melee flag for an explicit nation.
    /// </summary>
    public static bool IsMeleeUnit(TagEnum troopType, TagEnum nation, int level)
    {
		if (__Hitfix1_IsMeleeUnit != null) { return __Hitfix1_IsMeleeUnit(troopType, nation, level); }
		return GetLevelConfig(troopType, nation, level).isMeleeUnit;
    }

    /// <summary>
    /// Treats both type_siege and healer categories as siege. Every other category returns false.
    /// </summary>
    public static bool IsSiege(TagEnum name)
    {
		if (__Hitfix0_IsSiege != null) { return __Hitfix0_IsSiege(name); }
		switch (GetTroopCategory(name))
        {
            case TagEnum.type_siege:
                return true;
            case TagEnum.healer:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the stealth flag at the player's current upgrade level and nation, so it can change as
    /// the troop is upgraded.
    /// </summary>
    public static bool IsStealth(TagEnum troopType)
    {
		if (__Hitfix0_IsStealth != null) { return __Hitfix0_IsStealth(troopType); }
		int currLevel = GetUpgradeLevel(troopType);
        return GetLevelConfig(troopType, currLevel).stealth;
    }

    /// <summary>
    /// True when the player's upgrade level, which is at least 1, has reached maxLevel. A troop
    /// whose maxLevel stayed 0 is therefore always at max level.
    /// </summary>
    public static bool UnitAtMaxLevel(TagEnum troopType)
    {
		if (__Hitfix0_UnitAtMaxLevel != null) { return __Hitfix0_UnitAtMaxLevel(troopType); }
		int currLevel = GetUpgradeLevel(troopType);
        int maxLevel = Get(troopType).maxLevel;
        return currLevel >= maxLevel;
    }

    /// <summary>
    /// A plain key check. Calling this before GetLevelConfig, GetTroopCategory or GetType avoids
    /// the KeyNotFoundException those methods throw for unknown troops.
    /// </summary>
    public static bool ValidateType(TagEnum troopType)
    {
		if (__Hitfix0_ValidateType != null) { return __Hitfix0_ValidateType(troopType); }
		return Main.gameConfig.troops.ContainsKey(troopType);
    }
    #endregion
    #region Hotfix
			/// <summary>
			/// One static delegate field per method. The number after __Hitfix separates overloads,
			/// matching the overload that checks that field. While a field is null, the method runs
			/// its own body. Once a field is set, the method passes it its arguments, plus the
			/// instance for instance methods, and returns whatever the delegate returns.
			/// </summary>
			private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
		private static XLua.__Gen_Hotfix_Delegate404 __Hitfix0_ApplyResearchCostDiscount;
		private static XLua.__Gen_Hotfix_Delegate405 __Hitfix0_Get;
		private static XLua.__Gen_Hotfix_Delegate406 __Hitfix0_GetAttackRadius;
		private static XLua.__Gen_Hotfix_Delegate407 __Hitfix1_GetAttackRadius;
		private static XLua.__Gen_Hotfix_Delegate406 __Hitfix0_GetAttackSpeed;
		private static XLua.__Gen_Hotfix_Delegate407 __Hitfix1_GetAttackSpeed;
		private static XLua.__Gen_Hotfix_Delegate408 __Hitfix0_GetBombingDistance;
		private static XLua.__Gen_Hotfix_Delegate408 __Hitfix0_GetBombingRuns;
		private static XLua.__Gen_Hotfix_Delegate409 __Hitfix0_GetBuildCostAmount;
		private static XLua.__Gen_Hotfix_Delegate410 __Hitfix0_GetBuildCostType;
		private static XLua.__Gen_Hotfix_Delegate411 __Hitfix0_GetBuildingSuppression;
		private static XLua.__Gen_Hotfix_Delegate412 __Hitfix0_GetBuildingSuppressionDuration;
		private static XLua.__Gen_Hotfix_Delegate413 __Hitfix0_GetBuildTime;
		private static XLua.__Gen_Hotfix_Delegate414 __Hitfix1_GetBuildTime;
		private static XLua.__Gen_Hotfix_Delegate415 __Hitfix0_GetByXml;
		private static XLua.__Gen_Hotfix_Delegate406 __Hitfix0_GetDamage;
		private static XLua.__Gen_Hotfix_Delegate80 __Hitfix0_GetDescriptionName;
		private static XLua.__Gen_Hotfix_Delegate407 __Hitfix1_GetDamage;
		private static XLua.__Gen_Hotfix_Delegate337 __Hitfix0_GetDamageBonusDesc;
		private static XLua.__Gen_Hotfix_Delegate416 __Hitfix1_GetDamageBonusDesc;
		private static XLua.__Gen_Hotfix_Delegate417 __Hitfix2_GetDamageBonusDesc;
		private static XLua.__Gen_Hotfix_Delegate418 __Hitfix3_GetDamageBonusDesc;
		private static XLua.__Gen_Hotfix_Delegate419 __Hitfix0_GetDamageBonusModifier;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix1_GetDamageBonusModifier;
		private static XLua.__Gen_Hotfix_Delegate410 __Hitfix0_GetDamageBonusTarget;
		private static XLua.__Gen_Hotfix_Delegate421 __Hitfix1_GetDamageBonusTarget;
		private static XLua.__Gen_Hotfix_Delegate422 __Hitfix0_GetAgeLevel;
		private static XLua.__Gen_Hotfix_Delegate409 __Hitfix0_GetHeroLevelByXp;
		private static XLua.__Gen_Hotfix_Delegate409 __Hitfix0_GetXpNeedByLevel;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix0_GetDamageDelay;
		private static XLua.__Gen_Hotfix_Delegate406 __Hitfix0_GetDamageWithBonuses;
		private static XLua.__Gen_Hotfix_Delegate407 __Hitfix1_GetDamageWithBonuses;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix0_GetDefenseMoveSpeedMultiplier;
		private static XLua.__Gen_Hotfix_Delegate337 __Hitfix0_GetDescription;
		private static XLua.__Gen_Hotfix_Delegate416 __Hitfix1_GetDescription;
		private static XLua.__Gen_Hotfix_Delegate418 __Hitfix2_GetDescription;
		private static XLua.__Gen_Hotfix_Delegate423 __Hitfix0_GetDescriptionInstance;
		private static XLua.__Gen_Hotfix_Delegate337 __Hitfix0_GetDisplayName;
		private static XLua.__Gen_Hotfix_Delegate416 __Hitfix1_GetDisplayName;
		private static XLua.__Gen_Hotfix_Delegate417 __Hitfix2_GetDisplayName;
		private static XLua.__Gen_Hotfix_Delegate418 __Hitfix3_GetDisplayName;
		private static XLua.__Gen_Hotfix_Delegate424 __Hitfix0_GetDoesKnockback;
		private static XLua.__Gen_Hotfix_Delegate425 __Hitfix0_GetGeneralDefenders;
		private static XLua.__Gen_Hotfix_Delegate426 __Hitfix1_GetGeneralDefenders;
		private static XLua.__Gen_Hotfix_Delegate427 __Hitfix0_GetLevelConfig;
		private static XLua.__Gen_Hotfix_Delegate428 __Hitfix1_GetLevelConfig;
		private static XLua.__Gen_Hotfix_Delegate429 __Hitfix0_GetStageConfig;
		private static XLua.__Gen_Hotfix_Delegate430 __Hitfix1_GetStageConfig;
		private static XLua.__Gen_Hotfix_Delegate409 __Hitfix0_GetLevel;
		private static XLua.__Gen_Hotfix_Delegate431 __Hitfix0_GetNextStageUpLevel;
		private static XLua.__Gen_Hotfix_Delegate432 __Hitfix0_GetManyByXml;
		private static XLua.__Gen_Hotfix_Delegate406 __Hitfix0_GetMaxHealth;
		private static XLua.__Gen_Hotfix_Delegate407 __Hitfix1_GetMaxHealth;
		private static XLua.__Gen_Hotfix_Delegate406 __Hitfix0_GetMaxHealthWithBonuses;
		private static XLua.__Gen_Hotfix_Delegate407 __Hitfix1_GetMaxHealthWithBonuses;
		private static XLua.__Gen_Hotfix_Delegate112 __Hitfix0_GetMaxLevel;
		private static XLua.__Gen_Hotfix_Delegate112 __Hitfix0_GetMaxStage;
		private static XLua.__Gen_Hotfix_Delegate433 __Hitfix0_GetMaxLevelAttackSpeed;
		private static XLua.__Gen_Hotfix_Delegate434 __Hitfix0_GetMaxLevelDamageWithBonuses;
		private static XLua.__Gen_Hotfix_Delegate433 __Hitfix1_GetMaxLevelDamageWithBonuses;
		private static XLua.__Gen_Hotfix_Delegate434 __Hitfix0_GetMaxLevelMaxHealthWithBonuses;
		private static XLua.__Gen_Hotfix_Delegate435 __Hitfix1_GetMaxLevelMaxHealthWithBonuses;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix0_GetMeleeAttackRadius;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix0_GetMeleeAttackSpeed;
		private static XLua.__Gen_Hotfix_Delegate409 __Hitfix0_GetMercenaryCost;
		private static XLua.__Gen_Hotfix_Delegate436 __Hitfix1_GetMercenaryCost;
		private static XLua.__Gen_Hotfix_Delegate407 __Hitfix0_GetMoveSpeed;
		private static XLua.__Gen_Hotfix_Delegate421 __Hitfix0_GetNationConfigLookup;
		private static XLua.__Gen_Hotfix_Delegate112 __Hitfix0_GetNextlevel;
		private static XLua.__Gen_Hotfix_Delegate410 __Hitfix0_GetPreferredTarget;
		private static XLua.__Gen_Hotfix_Delegate421 __Hitfix1_GetPreferredTarget;
		private static XLua.__Gen_Hotfix_Delegate337 __Hitfix0_GetPreferredTargetDesc;
		private static XLua.__Gen_Hotfix_Delegate416 __Hitfix1_GetPreferredTargetDesc;
		private static XLua.__Gen_Hotfix_Delegate417 __Hitfix2_GetPreferredTargetDesc;
		private static XLua.__Gen_Hotfix_Delegate418 __Hitfix3_GetPreferredTargetDesc;
		private static XLua.__Gen_Hotfix_Delegate410 __Hitfix0_GetProjectileAnimation;
		private static XLua.__Gen_Hotfix_Delegate421 __Hitfix1_GetProjectileAnimation;
		private static XLua.__Gen_Hotfix_Delegate409 __Hitfix0_GetQueueCost;
		private static XLua.__Gen_Hotfix_Delegate436 __Hitfix1_GetQueueCost;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix0_GetRangedAttackRadius;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix0_GetRangedAttackSpeed;
		private static XLua.__Gen_Hotfix_Delegate421 __Hitfix0_GetRangedAttackTarget;
		private static XLua.__Gen_Hotfix_Delegate112 __Hitfix0_GetResearchCostAmount;
		private static XLua.__Gen_Hotfix_Delegate437 __Hitfix1_GetResearchCostAmount;
		private static XLua.__Gen_Hotfix_Delegate438 __Hitfix0_GetResearchCostType;
		private static XLua.__Gen_Hotfix_Delegate439 __Hitfix1_GetResearchCostType;
		private static XLua.__Gen_Hotfix_Delegate440 __Hitfix0_GetResearchTime;
		private static XLua.__Gen_Hotfix_Delegate49 __Hitfix0_GetBlessAmount;
		private static XLua.__Gen_Hotfix_Delegate55 __Hitfix0_IsBoostInSimulation;
		private static XLua.__Gen_Hotfix_Delegate419 __Hitfix0_GetSplashRadius;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix1_GetSplashRadius;
		private static XLua.__Gen_Hotfix_Delegate408 __Hitfix0_GetStrafingDistance;
		private static XLua.__Gen_Hotfix_Delegate408 __Hitfix0_GetStrafingRuns;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix0_GetSuppressionDamage;
		private static XLua.__Gen_Hotfix_Delegate420 __Hitfix0_GetSuppressionSpeed;
		private static XLua.__Gen_Hotfix_Delegate438 __Hitfix0_GetTroopCategory;
		private static XLua.__Gen_Hotfix_Delegate438 __Hitfix0_GetType;
		private static XLua.__Gen_Hotfix_Delegate112 __Hitfix0_GetUpgradeLevel;
		private static XLua.__Gen_Hotfix_Delegate441 __Hitfix0_GetUpgradeXP;
		private static XLua.__Gen_Hotfix_Delegate442 __Hitfix1_GetUpgradeXP;
		private static XLua.__Gen_Hotfix_Delegate337 __Hitfix0_GetWeaknessDesc;
		private static XLua.__Gen_Hotfix_Delegate416 __Hitfix1_GetWeaknessDesc;
		private static XLua.__Gen_Hotfix_Delegate417 __Hitfix2_GetWeaknessDesc;
		private static XLua.__Gen_Hotfix_Delegate418 __Hitfix3_GetWeaknessDesc;
		private static XLua.__Gen_Hotfix_Delegate424 __Hitfix0_HasNation;
		private static XLua.__Gen_Hotfix_Delegate443 __Hitfix0_HasTag;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_IsAir;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_IsCavalry;
		private static XLua.__Gen_Hotfix_Delegate424 __Hitfix0_IsConeAttack;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_IsFactoryUnit;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_IsHealer;
		private static XLua.__Gen_Hotfix_Delegate424 __Hitfix0_IsHybrid;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_IsInfantry;
		private static XLua.__Gen_Hotfix_Delegate445 __Hitfix0_IsMeleeRangeDescription;
		private static XLua.__Gen_Hotfix_Delegate424 __Hitfix1_IsMeleeRangeDescription;
		private static XLua.__Gen_Hotfix_Delegate445 __Hitfix0_IsMeleeUnit;
		private static XLua.__Gen_Hotfix_Delegate424 __Hitfix1_IsMeleeUnit;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_IsSiege;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_IsStealth;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_UnitAtMaxLevel;
		private static XLua.__Gen_Hotfix_Delegate444 __Hitfix0_ValidateType;
		#endregion
}
