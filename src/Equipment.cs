/*
 * Represents one piece of equipment: its level, equip and research state, and the hero wearing it.
 * Most getters work this out from a config record looked up by tag. An item is built either from a
 * saved dictionary, which GetExtraMsg writes back under the same keys, or fresh from a config at
 * level 1. Much of the display data goes through Step(), which the config derives from level, so
 * levelling up can change the name, icon and priority. GetInoBarAllData builds the info-bar card
 * list by calling SwitchTemplate once per card, after first setting the shared isflag field.
 */
using System.Collections.Generic;
using EquipmentSystem;
using System;
using UnityEngine;

public class Equipment : ItemBase
{
    public int level;

    public State state = State.unequipped;
    public TagEnum option;
    /// <summary>
    /// Config record for this item's tag. Only the dictionary and config constructors set it, and
    /// most members below read it.
    /// </summary>
    EquipmentConfig m_config;
    /// <summary>
    /// Saved and loaded under the key researchRemainTime. This class only stores the value; the
    /// research timer is checked through EquipmentManger.GetResearchTimeLeft(this).
    /// </summary>
    public double researchStartTime;
    public ResearchState nowState;
    /// <summary>
    /// GetExtraMsg does not save this, so both filling constructors reset it to Normal on every
    /// load.
    /// </summary>
    public LocateState locateState;
    /// <summary>
    /// The hero shown on the equipped card (case 11). GetInoBarAllData compares it with HeroID() to
    /// choose between skill card 9 and card 5.
    /// </summary>
    public TagEnum heroID = TagEnum.NULL;
    /// <summary>
    /// Set at the start of each GetInoBarAllData call to the negation of isBase, and read by stat
    /// cards 0 to 3. True means those cards show the per-level gain.
    /// </summary>
    bool isflag;

    public Equipment(Dictionary<string, object> data) : base(data)
    {
        // level and option are read with no ContainsKey check. equipState, heroID,
        // researchRemainTime and nowState fall back instead: to State value 0, TagEnum.NULL, 0 and
        // Idle.
        level = int.Parse(extraMsg["level"].ToString());
        // GetExtraMsg saves this as a numeric string; Convert.ToInt32 reads it back whether it
        // arrives as a string or a number.
        state = (State)(extraMsg.ContainsKey("equipState") ? Convert.ToInt32(extraMsg["equipState"]) : 0);
        option = Tag.GetTagFromString(extraMsg["option"].ToString());
        heroID = extraMsg.ContainsKey("heroID") ? Tag.GetTagFromString(extraMsg["heroID"].ToString()) : TagEnum.NULL;
        // Must stay above the research check below, because the timer query receives this instance
        // and the config is needed for level-based data.
        m_config = EquipmentConfig.GetSingleEquipment(tag);
        researchStartTime = extraMsg.ContainsKey("researchRemainTime") ? Convert.ToDouble(extraMsg["researchRemainTime"]) : 0;
        // GetExtraMsg saves nowState as the enum value itself, so ToString gives its member name,
        // for example "Studying", and Enum.Parse turns that name back into the same value.
        var calcState = extraMsg.ContainsKey("nowState") ? (ResearchState)Enum.Parse(typeof(ResearchState), extraMsg["nowState"].ToString()) : ResearchState.Idle;
        // Runs while nowState and locateState are still unassigned; only level, option, heroID,
        // m_config and researchStartTime are set so far.
        bool finished = EquipmentManger.GetInstance.GetResearchTimeLeft(this) <= 0;
        if (calcState == ResearchState.Studying && finished)
        {
            // A study whose time ran out while the game was closed is applied on load. For
            // example, a saved level 3 marked Studying with no time left loads as level 4.
            level += 1;
        }
        // The timer read before the level bump decides, so an elapsed study always loads as Idle
        // (the next level's longer time would leave it Studying and count it twice), and a stored
        // Studying state survives only while time is left.
        nowState = finished ? ResearchState.Idle : calcState;
        locateState = LocateState.Normal;
    }

    public Equipment(EquipmentConfig cf)
    {
        // Fresh item from config: level 1, count 1, unequipped, not studying and worn by no hero.
        // defineID comes from the config's defaultID.
        defineID = cf.defaultID;
        level = 1;
        num = 1;
        type = TagEnum.bagEquip;
        tag = cf.id;
        option = cf.tag;
        m_config = cf;
        state = State.unequipped;
        researchStartTime = 0;
        nowState = ResearchState.Idle;
        heroID = TagEnum.NULL;
        locateState=LocateState.Normal;
    }
    /// <summary>
    /// Assigns nothing here, so m_config stays unset. The accessors below that read it depend on
    /// the other two constructors.
    /// </summary>
    public Equipment()
    { }

    #region basedata
    /// <summary>
    /// 获取额外消息
    /// </summary>
    /// <returns></returns>
    public override Dictionary<string, object> GetExtraMsg()
    {
        // Writes the same keys the dictionary constructor reads, so saving and then loading keeps
        // level, state, option, the research value, nowState and heroID. locateState is not
        // written.
        var item = new Dictionary<string, object>();
        item["level"] = level;
        item["equipState"] = ((int)state).ToString();
        item["option"] = option.ToString();
        item["researchRemainTime"] = researchStartTime.ToString();
        item["nowState"] = nowState;
        item["heroID"] = heroID;
        return item;
    }
    /// <summary>
    /// 获取装备名
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        return m_config.equipmentDesData.GetName(Step());
    }
    /// <summary>
    /// 是否是已装备文本
    /// </summary>
    /// <returns></returns>
    public override string IsEquip()
    {
        // The localized label is looked up on every call. It is returned only when state is
        // equipped; otherwise the result is an empty string.
        string temp = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text + "_isEquip");
        return state == State.equipped ? temp : string.Empty;
    }
    /// <summary>
    /// 获取描述
    /// </summary>
    /// <returns></returns>
    public override string Description()
    {
        return m_config.equipmentDesData.GetDescription(Step());
    }

    /// <summary>
    /// 获取转换后的描述
    /// </summary>
    /// <returns></returns>
    public override List<InfoBarData> DescriptionToInfoBar()
    {
        // Base mode with no forge time: isflag becomes false, so stat cards hide their gain and
        // card 10 is left out.
        return GetInoBarAllData(true);
    }
    public string Story()
    {
        return m_config.equipmentDesData.GetStory(Step());
    }
    #endregion

    #region 属性数据
    /// <summary>
    /// 装备数量或等级
    /// </summary>
    /// <returns></returns>
    public override string NumOrGrade()
    {
        return level.ToString();
    }
    /// <summary>
    /// 装备等级
    /// </summary>
    /// <returns></returns>
    public override string EquipmentLevelLabel()
    {
        return level.ToString();
    }
    /// <summary>
    /// 获取品质
    /// </summary>
    /// <returns></returns>
    public override int GetQuality()
    {
        return m_config.priorityCategory;
    }
    /// <summary>
    /// 比较规则
    /// </summary>
    /// <param name="otherItem"></param>
    /// <returns></returns>
    public override int compareItem(ItemBase otherItem)
    {
        // Sort key order: locateState, then nowState, then state, all by underlying enum value and
        // negated so higher values come first. Ties fall to Priority ascending, then level
        // descending, then defineID descending.
        Equipment equipment1 = this;
        Equipment equipment2 = otherItem as Equipment;

        if (equipment1.locateState.CompareTo(equipment2.locateState) == 0)
        {
            if (equipment1.nowState.CompareTo(equipment2.nowState) == 0)
            {
                if (equipment1.state.CompareTo(equipment2.state) == 0)
                {
                    if (equipment1.Priority().CompareTo(equipment2.Priority()) == 0)
                    {
                        if (equipment1.level.CompareTo(equipment2.level) == 0)
                        {
                            return -equipment1.defineID.CompareTo(equipment2.defineID);
                        }
                        return -equipment1.level.CompareTo(equipment2.level);
                    }
                    // Priority is the only key that is not negated. For example, priorities 2 and
                    // 5 return a negative value, so the priority-2 item sorts first; levels 3 and
                    // 7 return -(-1) = 1, so level 7 comes first.
                    return equipment1.Priority().CompareTo(equipment2.Priority());
                }
                return -equipment1.state.CompareTo(equipment2.state);
            }
            return -equipment1.nowState.CompareTo(equipment2.nowState);
        }
        return -equipment1.locateState.CompareTo(equipment2.locateState);
    }
    /// <summary>
    /// 获取装备最大等级
    /// </summary>
    /// <returns></returns>
    public override int MaxLevel()
    {
        return m_config.equipmentDesData.maxLevel;
    }
    /// <summary>
    /// 获取装备优先级
    /// </summary>
    /// <returns></returns>
    public int Priority()
    {
        return m_config.equipmentDesData.Priority(Step());
    }
    /// <summary>
    /// 获取装备的hp属性
    /// </summary>
    /// <returns></returns>
    public int GetBlood()
    {
        // Total and Additions values are read at the current level, while the Base getters take no
        // level. The other stat getters below follow the same three-part pattern.
        return m_config.TotalValues(TagEnum.equipment_hitpoints, level);
    }

    /// <summary>
    /// 获取装备基础hp属性
    /// </summary>
    /// <returns></returns>
    public int GetBaseBlood()
    {
        return m_config.BaseValues(TagEnum.equipment_hitpoints);
    }

    /// <summary>
    /// 获取装备hp属性提升
    /// </summary>
    /// <returns></returns>
    public int GetAdditionsBlood()
    {
        return m_config.AdditionsValues(TagEnum.equipment_hitpoints, level);
    }

    /// <summary>
    /// 获取装备Movement属性
    /// </summary>
    /// <returns></returns>
    public int GetMoveSpeed()
    {
        return m_config.TotalValues(TagEnum.equipment_move_speed, level);
    }

    /// <summary>
    /// 获取装备基础Movement属性
    /// </summary>
    /// <returns></returns>
    public int GetBaseMoveSpeed()
    {
        return m_config.BaseValues(TagEnum.equipment_move_speed);
    }

    /// <summary>
    /// 获取装备Movement属性提升
    /// </summary>
    /// <returns></returns>
    public int GetAdditionsMoveSpeed()
    {
        return m_config.AdditionsValues(TagEnum.equipment_move_speed, level);
    }
    /// <summary>
    /// 获取装备damage属性
    /// </summary>
    /// <returns></returns>
    public int GetAttack()
    {
        return m_config.TotalValues(TagEnum.equipment_damage, level);
    }

    /// <summary>
    /// 获取装备基础damage属性
    /// </summary>
    /// <returns></returns>
    public int GetBaseAttack()
    {
        return m_config.BaseValues(TagEnum.equipment_damage);
    }

    /// <summary>
    /// 获取装备damage属性提升
    /// </summary>
    /// <returns></returns>
    public int GetAdditionsAttack()
    {
        return m_config.AdditionsValues(TagEnum.equipment_damage, level);
    }
    /// <summary>
    /// 获取装备range属性
    /// </summary>
    /// <returns></returns>
    public int GetRange()
    {
        return m_config.TotalValues(TagEnum.equipment_range, level);
    }

    /// <summary>
    /// 获取装备基础range属性
    /// </summary>
    /// <returns></returns>
    public int GetBaseRange()
    {
        return m_config.BaseValues(TagEnum.equipment_range);
    }
    /// <summary>
    /// 获取装备range属性提升
    /// </summary>
    /// <returns></returns>
    public int GetAdditionsRang()
    {
        return m_config.AdditionsValues(TagEnum.equipment_range, level);
    }

    /// <summary>
    /// 获取显示属性列表
    /// </summary>
    /// <returns></returns>
    public List<TagEnum> GetDataType()
    {
        // The stat types listed here decide which stat cards GetInoBarAllData builds, after being
        // matched by name through the manager's switch map.
        return m_config.GetEquipmentDataType(level);
    }
    /// <summary>
    /// 获取按钮描述
    /// </summary>
    /// <returns></returns>
    public string GetButtonString()
    {
        return m_config.ButtonString(level);
    }

    /// <summary>
    /// 投放消耗资源Key
    /// </summary>
    /// <returns></returns>
    public TagEnum GetResourceKey()
    {
        return m_config.ResourceKey(level);
    }
    /// <summary>
    /// 投放消耗资源数
    /// </summary>
    /// <returns></returns>
    public int GetResourceCount()
    {
        return m_config.ResourceCount(level);
    }
    /// <summary>
    /// 投放消耗物件
    /// </summary>
    /// <returns></returns>
    public List<ForgeItem> GetCostItems()
    {
        return m_config.GetCostItems(level);
    }

    /// <summary>
    /// 材料类型
    /// </summary>
    /// <returns></returns>
    public List<TagEnum> GetCostMaterials()
    {
        return m_config.GetCostMaterials(level);
    }
    /// <summary>
    /// 材料数量
    /// </summary>
    /// <returns></returns>
    public List<int> GetCostMaterialsCount()
    {
        return m_config.CostMaterialsCount(level);
    }
    #endregion

    #region 铁匠铺数据读取
    /// <summary>
    /// 投放消耗资源Key
    /// </summary>
    /// <returns></returns>
    public TagEnum GetForgeResourceKey()
    {
        // The forge getters read forgeDesData directly, so they do not change with level. The
        // technology and build-cost getters below are level-dependent.
        return m_config.forgeDesData.rescorceKey;
    }
    /// <summary>
    /// 投放消耗资源数
    /// </summary>
    /// <returns></returns>
    public int GetForgeResourceAmount()
    {
        // The (int) cast truncates any fractional product toward zero, so an amount of 101 scaled
        // by 0.5 gives 50.
        return (int)(m_config.forgeDesData.resourceAmount * GlobalVars.resorcePercent);
    }
    /// <summary>
    /// 生产物品
    /// </summary>
    /// <returns></returns>
    public List<ForgeItem> GetForgeMaterials()
    {
        return m_config.forgeDesData.m_forgeItemList;
    }
    /// <summary>
    /// 升级科技，类型
    /// </summary>
    /// <returns></returns>
    public TagEnum GetCostTechnology()
    {
        return m_config.CostTechnology(level);
    }

    /// <summary>
    /// 科研消耗资源Key
    /// </summary>
    /// <returns></returns>
    public TagEnum BuildCostKey()
    {
        return m_config.BuildCostKey(level);
    }
    /// <summary>
    /// 科研消耗资源数
    /// </summary>
    /// <returns></returns>
    public int BuildCostAmount()
    {
        return m_config.BuildCostAmount(level);
    }

    /// <summary>
    /// 是不是最大等级
    /// </summary>
    /// <returns></returns>
    public bool IsMaxLevel()
    {
        // Uses >=, so a level above the configured maximum also counts as maxed.
        return level >= MaxLevel();
    }
    /// <summary>
    /// 根据类型获取装备名字
    /// </summary>
    /// <returns></returns>
    public string TagName()
    {
        // Looks up by option rather than by tag, so the name comes from the option's own config.
        return EquipmentOptionsConfig.GetSingleOptions(option).GetName();
    }
    /// <summary>
    /// 显示装备信息窗口
    /// </summary>
    public override void ShowInforWin()
    {
        WinMgr.GetInstance().ShowEquipmentInfoWin(this);
    }
    #endregion

    #region 英雄相关
    public TagEnum SkillID()
    {
        return m_config.equipmentDesData.PassiveSkillTag(Step());
    }
    /// <summary>
    /// 获取该装备的动态英雄ID
    /// </summary>
    /// <returns></returns>
    public TagEnum HeroID()
    {
        // The hero the config ties to this item at its current step, which is separate from the
        // heroID field. TagEnum.NULL here sends GetInoBarAllData down the suit branch instead.
        return m_config.equipmentDesData.GetHeroID(Step());
    }

    public string HeroName()
    {
        return EntityConfig.Get(HeroID()).GetDisplayName();
    }

    public string WearHeroName()
    {
        return EntityConfig.Get(heroID).GetDisplayName();
    }
    /// <summary>
    /// icon名字
    /// </summary>
    /// <returns></returns>
    public override string IconName()
    {
        return m_config.equipmentDesData.GetIcon(Step());
    }
    /// <summary>
    /// 角标
    /// </summary>
    /// <returns></returns>
    public override string EquipmentCornerMark()
    {
        return m_config.equipmentDesData.GetConerIcon(Step());
    }
    /// <summary>
    /// 背景
    /// </summary>
    /// <returns></returns>
    public override string EquipmentBackground()
    {
        return m_config.equipmentDesData.GetBgIcon(Step());
    }

    public Color GetRGB()
    {
        return m_config.equipmentDesData.GetRGB(Step());
    }
    #endregion

    /// <summary>
    /// 计算阶数
    /// </summary>
    /// <returns></returns>
    public int Step()
    {
        // Level is mapped to a step through the config. Name, description, story, icon, corner
        // mark, background, colour, priority, skill and hero all use this step rather than the raw
        // level.
        return m_config.GetStep(level);
    }
    /// <summary>
    /// 获取时间
    /// </summary>
    /// <returns></returns>
    public double GetTime()
    {
        // Level-based time from the config. Forge card 10 shows forgeDesData.time instead.
        return m_config.GetTime(level);
    }

    /// <summary>
    /// Non-base mode: isflag becomes true, so stat cards show their gain wherever it is non-zero.
    /// No forge time card is added.
    /// </summary>
    public List<InfoBarData> GetInoBarAllData()
    {
        return GetInoBarAllData(false);
    }

    /// <summary>
    /// Base mode with the forge time card added at the end.
    /// </summary>
    public List<InfoBarData> GetInoBarBaseAllData()
    {
        return GetInoBarAllData(true, true);
    }

    List<InfoBarData> GetInoBarAllData(bool isBase, bool showTime = false)
    {
        // Must run before any card is built, because cards 0 to 3 read isflag. Its value stays set
        // after this call returns.
        isflag = !isBase;
        List<InfoBarData> temp = new List<InfoBarData>();
        // Card order in the result: the equipped card, then stat cards in GetDataType order, then
        // either the hero cards or the suit cards, then the forge time.
        if (state == State.equipped)
        {
            SwitchTemplate(11, ref temp);
        }
        // Keys are TagEnum names as strings and values are card numbers for SwitchTemplate. A stat
        // type with no entry adds no card.
        Dictionary<string, int> switchMap = EquipmentManger.GetInstance.SwitchMapDic();
        List<TagEnum> list = GetDataType();
        #region 获取显示属性
        for (int i = 0; i < list.Count; i++)
        {
            int index = 0;

            if (switchMap.TryGetValue(list[i].ToString(), out index))
            {
                SwitchTemplate(index, ref temp);
            }
        }
        // With a config hero, the skill card is highlighted (card 9) only when the wearing heroID
        // matches it, and plain (card 5) otherwise. The hero name card 4 always follows.
        if (HeroID() != TagEnum.NULL)
        {
            if (heroID == HeroID())
            {
                SwitchTemplate(9, ref temp);
            }
            else
            {
                SwitchTemplate(5, ref temp);
            }
            SwitchTemplate(4, ref temp);
        }
        else
        {
            // Without a config hero, one card is added per suit containing this tag at the current
            // step: card 8, which is flagged, when the manager reports the suit active, and card 7
            // otherwise.
            List<EquipmentGroupsConfig> listGroups = GetEquipmentSuitIDs(tag);
            for (int i = 0; i < listGroups.Count; i++)
            {
                EquipmentGroupsConfig group = listGroups[i];
                bool flag = EquipmentManger.GetInstance.CheckSuitIsActive(group, this);
                if (flag)
                {
                    SwitchTemplate(8, ref temp, group);
                }
                else
                {
                    SwitchTemplate(7, ref temp, group);
                }
            }
        }
        #endregion

        #region 铁匠铺显示属性
        // Only GetInoBarBaseAllData passes showTime as true.
        if (showTime)
        {
            SwitchTemplate(10, ref temp);
        }
        #endregion
        return temp;
    }

    /// <summary>
    /// 根据装备ID，获取该装备所属的所有装备套
    /// </summary>
    /// <param name="id">装备ID</param>
    /// <returns></returns>
    public List<EquipmentGroupsConfig> GetEquipmentSuitIDs(TagEnum id)
    {
        // Each group is checked once and added at most once, so there are no duplicates. If
        // nothing matches, the list is empty.
        List<EquipmentGroupsConfig> list = new List<EquipmentGroupsConfig>();
        List<EquipmentGroupsConfig> tempList = Main.gameConfig.equipmentGroupsConfig;
        for (int i = 0; i < tempList.Count; i++)
        {
            List<GroupEquipment> groups = tempList[i].m_groupEquipments;
            // A member matches only if both its tag and its step are equal. The same equipment at
            // another step does not count, so levelling into a new step can change the suits
            // returned.
            if (groups.Exists(x => x.tag == id && x.step == Step()))
            {
                list.Add(tempList[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Adds at most one card per call. Cases 5, 7, 8 and 9 add nothing when their spell id is NULL,
    /// and unknown numbers fall to default and also add nothing. Cases 7 and 8 dereference group,
    /// so callers pass one for those.
    /// </summary>
    void SwitchTemplate(int num, ref List<InfoBarData> list, EquipmentGroupsConfig group = null)
    {
        switch (num)
        {
            case 0:
                {
                    InfoBarData tempInfo = new InfoBarData();
                    tempInfo.max = 1;
                    tempInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_attacks_label");
                    tempInfo.title = GetAttack().ToString();
                    // With isflag true and an attack gain of 12, the card shows "12" with
                    // hideChange 0. A gain of 0 shows "0" with hideChange 1. With isflag false, it
                    // shows "0" and hideChange is always 1.
                    tempInfo.changedAmount = isflag ? GetAdditionsAttack().ToString() : "0";
                    tempInfo.hideChange = (byte)(isflag ? (GetAdditionsAttack() == 0 ? 1 : 0) : 1);
                    tempInfo.spriteId = "icon_action_damage";
                    list.Add(tempInfo);
                }
                break;
            case 1:
                {
                    InfoBarData tempInfo = new InfoBarData();
                    tempInfo.max = 1;
                    tempInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_hitpoint");
                    tempInfo.title = GetBlood().ToString();
                    tempInfo.changedAmount = isflag ? GetAdditionsBlood().ToString() : "0";
                    tempInfo.hideChange = (byte)(isflag ? (GetAdditionsBlood() == 0 ? 1 : 0) : 1);
                    tempInfo.spriteId = "icon_action_heals";
                    list.Add(tempInfo);
                }
                break;
            case 2:
                {
                    InfoBarData tempInfo = new InfoBarData();
                    tempInfo.max = 1;
                    tempInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_movement_speed");
                    tempInfo.title = GetMoveSpeed().ToString();
                    tempInfo.changedAmount = isflag ? GetAdditionsMoveSpeed().ToString() : "0";
                    tempInfo.hideChange = (byte)(isflag ? (GetAdditionsMoveSpeed() == 0 ? 1 : 0) : 1);
                    tempInfo.spriteId = "icon_action_summons";
                    list.Add(tempInfo);
                }
                break;
            case 3:
                {
                    InfoBarData tempInfo = new InfoBarData();
                    tempInfo.max = 1;
                    tempInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_range");
                    tempInfo.title = GetRange().ToString();
                    tempInfo.changedAmount = isflag ? GetAdditionsRang().ToString() : "0";
                    tempInfo.hideChange = (byte)(isflag ? (GetAdditionsRang() == 0 ? 1 : 0) : 1);
                    tempInfo.spriteId = "icon_action_radius";
                    list.Add(tempInfo);
                }
                break;
            case 4:
                {
                    InfoBarData tempInfo = new InfoBarData();
                    tempInfo.max = 1;
                    tempInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_Hero");
                    tempInfo.title = HeroName();
                    tempInfo.changedAmount = string.Empty;
                    tempInfo.hideChange = 1;
                    tempInfo.spriteId = "icon_equipment_Hero";
                    list.Add(tempInfo);
                }
                break;
            case 5:
                {
                    // Cases 5 and 9 build the same skill card; only 9 sets flag to true.
                    TagEnum id = SkillID();
                    if (id == TagEnum.NULL)
                    {
                        return;
                    }
                    SpellConfig skill = SpellConfig.Get(id);
                    InfoBarData skillInfo = new InfoBarData();
                    skillInfo.max = 1;
                    skillInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_passiveSkill");
                    skillInfo.title = skill.GetDescription();
                    skillInfo.changedAmount = string.Empty;
                    skillInfo.hideChange = 1;
                    skillInfo.spriteId = "icon_equipment_Heroskill";
                    list.Add(skillInfo);
                }
                break;
            case 6:
                {
                    InfoBarData skillInfo = new InfoBarData();
                    skillInfo.max = 1;
                    skillInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_groups_spell");
                    skillInfo.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_groups");
                    skillInfo.changedAmount = string.Empty;
                    skillInfo.hideChange = 1;
                    list.Add(skillInfo);
                }
                break;
            case 7:
                {
                    // Cases 7 and 8 differ only in flag. group.category fills both format strings,
                    // so category 2 gives subtitle key equipment_groups_spell_2 and sprite
                    // icon_equipment_passiveSkill_2.
                    TagEnum id = group.spellID;
                    if (id == TagEnum.NULL)
                    {
                        return;
                    }
                    SpellConfig skill = SpellConfig.Get(id);
                    string subtitle = "equipment_groups_spell_{0}";
                    string spriteString = "icon_equipment_passiveSkill_{0}";

                    InfoBarData skillInfo = new InfoBarData();
                    skillInfo.max = 1;
                    skillInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc(string.Format(subtitle, group.category));
                    skillInfo.title = skill.GetDescription();
                    skillInfo.changedAmount = string.Empty;
                    skillInfo.hideChange = 1;
                    skillInfo.spriteId = string.Format(spriteString, group.category);

                    list.Add(skillInfo);
                }
                break;
            case 8:
                {
                    TagEnum id = group.spellID;
                    if (id == TagEnum.NULL)
                    {
                        return;
                    }
                    SpellConfig skill = SpellConfig.Get(id);
                    string subtitle = "equipment_groups_spell_{0}";
                    string spriteString = "icon_equipment_passiveSkill_{0}";

                    InfoBarData skillInfo = new InfoBarData();
                    skillInfo.max = 1;
                    skillInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc(string.Format(subtitle, group.category));
                    skillInfo.title = skill.GetDescription();
                    skillInfo.changedAmount = string.Empty;
                    skillInfo.hideChange = 1;
                    skillInfo.spriteId = string.Format(spriteString, group.category);
                    // flag marks the active-suit version of this card, since GetInoBarAllData
                    // chooses case 8 only when the manager reports the suit active.
                    skillInfo.flag = true;

                    list.Add(skillInfo);
                }
                break;
            case 9:
                {
                    TagEnum id = SkillID();
                    if (id == TagEnum.NULL)
                    {
                        return;
                    }
                    SpellConfig skill = SpellConfig.Get(id);
                    InfoBarData skillInfo = new InfoBarData();
                    skillInfo.max = 1;
                    skillInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("equipment_passiveSkill");
                    skillInfo.title = skill.GetDescription();
                    skillInfo.changedAmount = string.Empty;
                    skillInfo.hideChange = 1;
                    skillInfo.spriteId = "icon_equipment_Heroskill";
                    skillInfo.flag = true;
                    list.Add(skillInfo);
                }
                break;
            case 10:
                {
                    InfoBarData info = new InfoBarData();
                    info.max = 1;
                    info.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("forge_time");
                    // Uses the forge time from forgeDesData, not GetTime(level), so the value does
                    // not change with level.
                    info.title = UIMarkup.GetTimeString(m_config.forgeDesData.time);
                    info.changedAmount = string.Empty;
                    info.hideChange = 1;
                    info.spriteId = "icon_action_duration";
                    list.Add(info);
                }
                break;
            case 11:
                {
                    InfoBarData tempInfo = new InfoBarData();
                    tempInfo.max = 1;
                    tempInfo.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_current_equip");
                    // Shows the hero named by the heroID field; GetInoBarAllData asks for this
                    // card only when state is equipped.
                    tempInfo.title = WearHeroName();
                    tempInfo.changedAmount = string.Empty;
                    tempInfo.hideChange = 1;
                    tempInfo.spriteId = "hero_equiped";
                    tempInfo.flag = true;
                    list.Add(tempInfo);
                }

                break;
                // A card number from the switch map that matches no case is dropped silently.
                default:
                break;
        }
    }
}
