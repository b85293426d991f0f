/*
 * Keeps a player's heroes, their spell levels, equipment lists and general cooldowns, and moves
 * them to and from the save dictionary. Init must run before anything else, because the empty
 * constructor leaves every collection null. LoadObject fills state from server data; GetSaveObject
 * writes it back under the same three keys; PrepareHeros and CheckHeroUpgrade build or repair hero
 * entries from TroopConfig and SpellConfig. Spell and equipment changes pass through
 * IsHeroInDeployed and IsPassiveSpellBelongToDefine to decide whether passive effects are pushed
 * into the PlayerModel. Most mutators finish with Main.SavePlayerModel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using EquipmentSystem;
[XLua.Hotfix]
public class HeroMgr
{
    /// <summary>
    /// Hero records keyed by hero tag; LoadObject, SetHero and PrepareHeros fill it, and most
    /// lookups index it directly.
    /// </summary>
    Dictionary<TagEnum, HeroData> heros;
    /// <summary>
    /// Player model that passive spell effects are written to, and whose id GetStageAndEquipment
    /// compares with the main player's.
    /// </summary>
    public PlayerModel m_pm;

    /// <summary>
    /// Generals whose cooldown StartGeneralCooldown began; LoadObject does not overwrite the loaded
    /// cooldowns of these generals. The list is never cleared and can hold repeats.
    /// </summary>
    List<TagEnum> m_startCooldown;
    //<generalheroname, lastDeployTime>
    Dictionary<TagEnum, double> m_generalCooldowns;
    /// <summary>
    /// Full cooldown length per general, fixed when the cooldown starts; IsGeneralCoolDown scales
    /// it by the respawn tech bonus.
    /// </summary>
    Dictionary<TagEnum, double> m_generalMaxCooldowns;
    public HeroMgr()
    {
        
    }

    /// <summary>
    /// Creates the collections; without this call the other members fail on null. Calling it again
    /// drops all heroes and cooldowns.
    /// </summary>
    public void Init(PlayerModel pm)
    {
        m_pm = pm;
        heros = new Dictionary<TagEnum, HeroData>();
        m_generalCooldowns = new Dictionary<TagEnum, double>();
        m_generalMaxCooldowns = new Dictionary<TagEnum, double>();
        m_startCooldown = new List<TagEnum>();
    }
    /// <summary>
    /// Only heroes are cleared; cooldowns and m_startCooldown keep their values.
    /// </summary>
    public void Reset()
    {
        heros.Clear();
    }

    public void LoadObject(object obj)
    {
        // A non-dictionary obj gives null here, and the following ContainsKey then throws.
        Dictionary<string, object> dicObj = obj as Dictionary<string, object>;  //服务器返回数据

        Dictionary<string, object> heroDic = dicObj.ContainsKey("allHeros") ? dicObj["allHeros"] as Dictionary<string, object> : null;
        if (obj != null && heroDic != null)
        {
            foreach (KeyValuePair<string, object> strH in heroDic)
            {
                HeroData hero = new HeroData();
                hero.LoadObject(strH.Value);
                hero.HeroName = Tag.GetTagFromString(strH.Key);
                // Add throws on a hero already present, so loading twice needs Reset first.
                heros.Add(hero.HeroName, hero);
            }    
        }

        if (dicObj.ContainsKey("m_generalCooldowns"))
        {
            var dic = dicObj["m_generalCooldowns"] as Dictionary<string, object>;
            if (dic != null)
            {
                foreach (string heroString in dic.Keys)
                {
                    TagEnum hero = Tag.GetTagFromString(heroString);
                    // Cooldowns for generals in the main player's StartCooldown list are skipped,
                    // so a value set locally by StartGeneralCooldown is kept.
                    if (!Main.GetInstance().pm.GetHero().StartCooldown.Contains(hero))
                    {
                        m_generalCooldowns[hero] = Convert.ToDouble(dic[heroString]);
                    }
                }
            }
        }

        if (dicObj.ContainsKey("m_generalMaxCooldowns"))
        {
            var dic = dicObj["m_generalMaxCooldowns"] as Dictionary<string, object>;
            if (dic != null)
            {
                foreach (string heroString in dic.Keys)
                {
                    TagEnum hero = Tag.GetTagFromString(heroString);
                    if (!Main.GetInstance().pm.GetHero().StartCooldown.Contains(hero))
                    {
                        m_generalMaxCooldowns[hero] = Convert.ToDouble(dic[heroString]);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Writes the keys LoadObject reads: heroes by tag string, plus the two cooldown dictionaries
    /// stored as they are.
    /// </summary>
    public object GetSaveObject()
    {
        Dictionary<string, object> obj = new Dictionary<string, object>();
        Dictionary<string, object> heroDic = new Dictionary<string, object>();
        if (heros != null)
        {
            foreach (var item in heros)
            {
                var heroData = item.Value.GetSaveObject();
                heroDic.Add(item.Value.HeroName.ToString(), heroData);
            }          
        }
       
        obj.Add("allHeros", heroDic);

        obj["m_generalCooldowns"] = m_generalCooldowns;
        obj["m_generalMaxCooldowns"] = m_generalMaxCooldowns;
        return obj;
    }

    /// <summary>
    /// Updates a changed hero to a new object
    /// </summary>
    /// <param name="updateHero">hero data</param>
    public void UpdateHero(HeroData updateHero)
    {
        // A new HeroData is built rather than storing updateHero itself. Spells get fresh
        // HeroSpellData objects, but equipsID is assigned, so both heroes share that list.
        HeroData hero = new HeroData();
        hero.HeroName = updateHero.HeroName;
        hero.Stage = updateHero.Stage;
        hero.equipsID = updateHero.equipsID;
        hero.Xp = updateHero.Xp;
        hero.IsHeroLock = updateHero.IsHeroLock;
        Dictionary<TagEnum, HeroSpellData> spells = new Dictionary<TagEnum, HeroSpellData>();
        foreach (var spell in updateHero.Spells)
        {
            HeroSpellData heroSpell = new HeroSpellData();
            heroSpell.SpellID = spell.Value.SpellID;
            heroSpell.Level = spell.Value.Level;
            heroSpell.IsSpellLock = spell.Value.IsSpellLock;
            spells.Add(heroSpell.SpellID, heroSpell);
        }
        hero.Spells = spells;
        // Indexer assignment, so an unknown hero is added and a known one replaced.
        heros[updateHero.HeroName] = hero;
    }
    /// <summary>
    /// Throws if the hero is absent; locking also resets progress to stage 1 with no Xp.
    /// </summary>
    public void SetHeroLock(TagEnum hero)
    {
        heros[hero].IsHeroLock = true;
        heros[hero].Xp = 0;
        heros[hero].Stage = 1;
    }
    /// <summary>
    /// Same reset as SetHeroLock, but clears the lock flag.
    /// </summary>
    public void SetHeroUnLock(TagEnum hero)
    {
        heros[hero].IsHeroLock = false;
        heros[hero].Xp = 0;
        heros[hero].Stage = 1;
    }
    /// <summary>
    /// Stores the start time, not the end. Example: max 600 and basePercent 25 store now − 150, so
    /// 150 seconds count as already passed.
    /// </summary>
    public void StartGeneralCooldown(TagEnum general, int basePercent)
    {
        int percent = basePercent;
        m_startCooldown.Add(general);
        double time = Main.getUnwarpedTime();
        // Peaceful home uses the offense length; elsewhere the defense length applies.
        if (Main.GetInstance().IsAtPeacefulHome() == true)
        {
            m_generalMaxCooldowns[general] = GlobalVars.generalCooldownOffense;
        }
        else
        {
            m_generalMaxCooldowns[general] = GlobalVars.generalCooldownDefense;
        }
        if (percent > 0)
        {
            time -= (m_generalMaxCooldowns[general] * percent) / 100d;
        }
        m_generalCooldowns[general] = time;

        // Persists at once; the empty callback is passed because SaveHeros needs an Action.
        SaveHeros(delegate () { });
    }

    public double GetGeneralMaxCooldown(TagEnum general)
    {
        if (m_generalMaxCooldowns.ContainsKey(general))
        {
            return m_generalMaxCooldowns[general];
        }
        else
        {
            // Generals never started report the defense length.
            return GlobalVars.generalCooldownDefense;
        }
    }

    public double GetGeneralCooldown(TagEnum general)
    {
        if (m_generalCooldowns.ContainsKey(general))
        {
            return m_generalCooldowns[general];
        }
        else
        {
            // A start time of 0 means no recorded cooldown.
            return 0;
        }

    }


    public void FinishGeneralCooldown(TagEnum general)
    {
        // Moves the start to time zero, so IsGeneralCoolDown is false once unwarped time passes
        // the scaled length.
        m_generalCooldowns[general] = 0;
    }

    /// <summary>
    /// Returns the live dictionary; changes made by callers change this manager.
    /// </summary>
    public Dictionary<TagEnum, HeroData> GetHerosDic()
    {
        return heros;
    }

    public List<HeroData> GetHerosLst()
    {
        List<HeroData> lst = new List<HeroData>();
        foreach (var item in heros)
        {
            lst.Add(item.Value);
        }
        return lst;
    }

    /// <summary>
    /// Replaces the whole dictionary; two entries with the same HeroName make Add throw.
    /// </summary>
    public void SetHero(List<HeroData> lst)
    {
        heros = new Dictionary<TagEnum, HeroData>();
        for (int i = 0; i < lst.Count; i++)
        {
            heros.Add(lst[i].HeroName, lst[i]);
        }
    }

    public void AddHeroXp(TagEnum tag, int addXp)
    {
        // Xp grows only while the hero exists and is below TroopConfig's maxLevel; otherwise the
        // call does nothing.
        if (heros.ContainsKey(tag) && heros[tag].Level < TroopConfig.Get(tag).maxLevel)
        {
            heros[tag].Xp += addXp;
        }
    }
    public int GetStage(TagEnum tag)
    {
        return heros.ContainsKey(tag) ? heros[tag].Stage : 0;
    }
    public void AddHeroStage(TagEnum tag, int addStage)
    {
        if (heros.ContainsKey(tag))
        {
            heros[tag].Stage += addStage;
        }
    }

    /// <summary>
    /// Throws if the hero lacks the spell. If the hero is deployed, the new level is pushed through
    /// strategy_7 and then strategy_5 for attack or strategy_6 for defense.
    /// </summary>
    public void LevelUpSpell(TagEnum _spell, TagEnum _hero)
    {
        if (heros.ContainsKey(_hero))
        {
            //确认当前英雄是否上阵
            bool isApply = false;
            bool isAttack = false;
            EntityController ec = Util.GetDeployedBuild(_hero);
            if (ec != null )
            {
                // The return value is ignored; only isAttack is used, and a found building counts
                // as deployment.
                ec.IsHeroInDeployed(_hero,ref isAttack);
                isApply = true;
            }
           
            heros[_hero].Spells[_spell].Level++;
            if (isApply == true)
            {
                // Goes through the main player's HeroMgr, not necessarily this instance.
                Main.GetInstance().pm.GetHero().ApplyHeroSpellLevelUp(_spell, heros[_hero].Spells[_spell].Level, _hero,
                                                  TagEnum.passiveSpell_enable_strategy_7);
                Main.GetInstance().pm.GetHero().ApplyHeroSpellLevelUp(_spell, heros[_hero].Spells[_spell].Level, _hero,
                                                    isAttack == true? TagEnum.passiveSpell_enable_strategy_5: TagEnum.passiveSpell_enable_strategy_6);
            }
            
            // A spell already known to SpellMgr is set to 1 and given the new level.
            if (SpellMgr.instance.ContainSpell(_spell))
            {
                SpellMgr.instance.SetSpell(_spell, 1);
                SpellMgr.instance.SetSpellLevel(_spell, heros[_hero].Spells[_spell].Level);
            }
        }
    }

    /// <summary>
    /// Throws if the general is absent; saves the player model right away.
    /// </summary>
    public void ClearEq(TagEnum general)
    {
        heros[general].equipsID.Clear();
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// -1 means no item. Set to equip: old -1, new item. Swap: both set. Unequip: old item, new -1.
    /// Both -1 changes nothing but still saves. Set is called before the list changes, so it sees
    /// the old list.
    /// </summary>
    public void ChangeHeroEquipment(TagEnum _hero, int oldEq, int nowEq)
    {
        if (oldEq == -1 && nowEq != -1)
        {
            //因为没有原来的装备可改变
            //只需增加要改变的装备
            EquipmentManger.GetInstance.Set(_hero,heros[_hero].equipsID, nowEq, -1);
            heros[_hero].equipsID.Add(nowEq);
        }
        else if (oldEq != -1 && nowEq != -1)
        {
            //将英雄装备改变
            for (int j = 0; j < heros[_hero].equipsID.Count; j++)
            {
                if (heros[_hero].equipsID[j] == oldEq)
                {
                    EquipmentManger.GetInstance.Set(_hero, heros[_hero].equipsID, nowEq, oldEq);
                    // The slot is replaced in place, so the item keeps its position.
                    heros[_hero].equipsID[j] = nowEq;
                    break;
                }
            }

        }
        else if (oldEq != -1 && nowEq == -1)
        {
            //将英雄装备卸下
            for (int j = 0; j < heros[_hero].equipsID.Count; j++)
            {
                if (heros[_hero].equipsID[j] == oldEq)
                {
                    EquipmentManger.GetInstance.Set(_hero, heros[_hero].equipsID, -1, oldEq);
                    // Remove takes the first equal value, which is index j because the loop stops
                    // at the first match.
                    heros[_hero].equipsID.Remove(heros[_hero].equipsID[j]);
                    break;
                }
            }
        }
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// Only saves the player model; OnComplete is not invoked here.
    /// </summary>
    public void SaveHeros(Action OnComplete)
    {
        //存储英雄数据
        Main.GetInstance().SavePlayerModel();
       
    }

    /// <summary>
    /// Returns levels gained, or -1 once the hero is at or above max level. Example: level 3 before
    /// and 5 after, below max, gives 2.
    /// </summary>
    public int BattleResult(TagEnum hero, int exp)
    {
        int presentLevel = heros[hero].Level;
        AddHeroXp(hero, exp);
        int heroNow = heros[hero].Level;
        int upgradeLevel = heroNow - presentLevel;
        if (heroNow >= TroopConfig.Get(hero).maxLevel)
        {
            return -1;
        }

        return upgradeLevel;
    }

    /// <summary>
    /// Rebuilds all heroes from GlobalVars.availableHeros as locked, stage 0, Xp 0, with each
    /// passive spell and then the active spell at level 0 and locked. A spell listed twice makes
    /// Add throw.
    /// </summary>
    public void PrepareHeros()
    {
        List<TagEnum> availables = GlobalVars.availableHeros;
        Dictionary<TagEnum, HeroData> localHeros = GetHerosDic();
        List<HeroData> lst = new List<HeroData>();
        for (int i = 0; i < availables.Count; i++)
        {

            TroopConfig availableConfig = TroopConfig.Get(availables[i]);
            List<TagEnum> spells = new List<TagEnum>();
            foreach (var item in availableConfig.passiveSpell)
            {
                spells.Add(item);
            }
            spells.Add(availableConfig.activeSpell);
            HeroData heroData = new HeroData();
            heroData.HeroName = availables[i];
            heroData.Stage = 0;
            heroData.Xp = 0;

            for (int j = 0; j < spells.Count; j++)
            {
                HeroSpellData heroSpell = new HeroSpellData();
                heroSpell.Level = 0;
                heroSpell.IsSpellLock = true;
                heroSpell.SpellID = spells[j];
                heroData.Spells.Add(spells[j], heroSpell);//给每个英雄的技能数据赋值
            }
            heroData.IsHeroLock = true;
            lst.Add(heroData);
        }
        SetHero(lst);
    }

    /// <summary>
    /// Runs only at peaceful home: adds locked default heroes for missing or null entries, syncs
    /// each hero's spells with config, and saves once if anything changed.
    /// </summary>
    public void CheckHeroUpgrade()
    {
        if (Main.GetInstance().IsAtPeacefulHome() == false)
        {
            return;
        }
        bool change = false;
        for (int i = 0; i < GlobalVars.availableHeros.Count; i++)
        {
            if (!heros.ContainsKey(GlobalVars.availableHeros[i]) || heros[GlobalVars.availableHeros[i]] == null)
            {
                HeroData defaultHero = new HeroData();
                defaultHero.HeroName = GlobalVars.availableHeros[i];
                defaultHero.Stage = 0;
                defaultHero.Xp = 0;
                defaultHero.IsHeroLock = true;
                heros[defaultHero.HeroName] = defaultHero;
                change = true;
            }
            change |= CheckHeroSpell(heros[GlobalVars.availableHeros[i]]);
        }
        if (change == true)
        {
            SaveHeros(delegate () { });
        }
    }


    /// <summary>
    /// Makes the hero's spell set match config: adds missing active and passive spells and removes
    /// spells config no longer lists. Returns whether anything changed.
    /// </summary>
    bool CheckHeroSpell(HeroData _hero)
    {
        //返回布尔 英雄技能是否有改动
        bool change = false;
        List<HeroSpellData> heroSpell = new List<HeroSpellData>();

        TroopConfig config = TroopConfig.Get(_hero.HeroName);
        List<TagEnum> realSpells = new List<TagEnum>();
        realSpells.Add(config.activeSpell);
        foreach (var item in config.passiveSpell)
        {
            realSpells.Add(item);
        }

        for (int i = 0; i < realSpells.Count; i++)
        {
            if (_hero.Spells.ContainsKey(realSpells[i]))
            {
                continue;
            }

            if (realSpells[i] != TagEnum.NONE)
            {
                HeroSpellData spellData = new HeroSpellData();

                // A spell with no level-1 upgrade cost starts at level 1; one with a cost starts
                // at 0.
                if (SpellConfig.Get(realSpells[i]).GetSpellLevel(1).upgradeCostKey == TagEnum.NONE)
                {
                    spellData.Level = 1;
                }
                else
                {
                    spellData.Level = 0;
                }
                spellData.IsSpellLock = true;
                spellData.SpellID = realSpells[i];

                _hero.Spells.Add(realSpells[i], spellData);
                change = true;
            }
        }

        // Removal is deferred to a second loop because changing a dictionary while enumerating it
        // throws.
        List<TagEnum> invalidSpells = new List<TagEnum>();

        foreach (var item in _hero.Spells)
        {
            if (realSpells.Contains(item.Key) == true)
            {
                //item is valid spell
                continue;
            }
            else
            {
                invalidSpells.Add(item.Key);
            }
        }
        for (int i = 0; i < invalidSpells.Count; i++)
        {
            _hero.Spells.Remove(invalidSpells[i]);
            change = true;
        }

        return change;
    }

    /// <summary>
    /// _stage and _eq are set only when the hero exists; _eq is replaced only if at least one
    /// equipped item is found in the bag.
    /// </summary>
    public void GetStageAndEquipment(TagEnum _type, ref int _stage, ref List<Equipment> _eq)
    {
        HeroData heroData = null;
        Dictionary<TagEnum, HeroData> heroDic = heros;
        if (heroDic.ContainsKey(_type))
        {
            heroData = heros[_type];
        }

        if (heroData != null)
        {
            _stage = heroData.Stage;
            // The flag is true when m_pm is not the main player's model.
            List<ItemBase> equipmentIbLst = KnapsackAPI.Instance.GetBagGoods(TagEnum.bagEquip, !(Main.GetInstance().pm.id.id == m_pm.id.id));
            List<Equipment> equipmentLst = new List<Equipment>();
            for (int i = 0; i < equipmentIbLst.Count; i++)
            {
                // The cast throws if the equipment bag holds an item that is not Equipment.
                equipmentLst.Add((Equipment)equipmentIbLst[i]);
            }

            List<Equipment> showEquips = new List<Equipment>();

            // Items follow equipsID order; each id takes the first bag item with that defineID,
            // and ids not in the bag are skipped.
            for (int i = 0; i < heroData.equipsID.Count; i++)
            {
                for (int j = 0; j < equipmentLst.Count; j++)
                {

                    if (equipmentLst[j].defineID == heroData.equipsID[i])
                    {
                        showEquips.Add(equipmentLst[j]);
                        break;
                    }
                }
            }

            if (showEquips.Count > 0)
            {
                _eq = showEquips;
            }
        }
    }


    /// <summary>
    /// Reapplies effects that are not saved: for each unlocked, deployed hero, every passive spell
    /// above level 0 goes through strategy_7 and then 5 or 6 by attack side, followed by an
    /// equipment skill check with the same triggers.
    /// </summary>
    public void UpdataHeroSpellNonPersistentData()
    {
        foreach (var item in heros)
        {
            if (item.Value.IsHeroLock == true)
            {
                continue;
            }
            bool isApply = false;
            bool isAttack = false;
            EntityController ec = Util.GetDeployedBuild(item.Key);
            if (ec != null)
            {
                ec.IsHeroInDeployed(item.Key, ref isAttack);
                isApply = true;
            }
            foreach (var spell in item.Value.Spells)
            {
                if (spell.Value.Level > 0)
                {
                    SpellConfig config = SpellConfig.Get(spell.Key);
                    if (config.IsPassiveConfig())
                    {
                        TagEnum type = config.passiveConfig.type;
                        if (isApply == true)
                        {
                            ApplyHeroSpell(spell.Key, spell.Value.Level, item.Key, TagEnum.passiveSpell_enable_strategy_7);
                            ApplyHeroSpell(spell.Key, spell.Value.Level, item.Key, isAttack == true ? TagEnum.passiveSpell_enable_strategy_5 : TagEnum.passiveSpell_enable_strategy_6);
                        }
                    }
                }
            }
            if (isApply == true)
            {
                EquipmentManger.GetInstance.CheckSkillIsActive(item.Value.equipsID, TagEnum.passiveSpell_enable_strategy_7, false, m_pm);
                EquipmentManger.GetInstance.CheckSkillIsActive(item.Value.equipsID, isAttack == true ? TagEnum.passiveSpell_enable_strategy_5 : TagEnum.passiveSpell_enable_strategy_6, false, m_pm);
            }
        }
    }

    //当存储英雄等级被存储后,现有英雄如果被配置则需更新
    public void ApplyHeroSpellLevelUp(TagEnum spellId, int level, TagEnum hero, TagEnum trigger)
    {
        SpellConfig config = SpellConfig.Get(spellId);
        if (config.IsPassiveConfig())
        {
            TagEnum type = config.passiveConfig.type;
            if (trigger == type)
            {
                bool deployedTogether = false;
                deployedTogether = IsPassiveSpellBelongToDefine(type, hero);
                if (deployedTogether == true)
                {
                    m_pm.AddLevelTeach(spellId, level);
                }

            }
        }
    }

    //判断英雄是不是处于冷却之中
    public bool IsGeneralCoolDown(TagEnum hero)
    {
        // Example: max 600 and a 20 respawn bonus give 480, so the general cools down until start
        // time + 480.
        double cd = GetGeneralMaxCooldown(hero) * (100 - m_pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
        return Main.getUnwarpedTime() < GetGeneralCooldown(hero) + cd;
    }

    public void ApplyHeroSpell(TagEnum spellId, int level, TagEnum hero, TagEnum trigger)
    {
        SpellConfig config = SpellConfig.Get(spellId);
        if (config.IsPassiveConfig())
        {
            TagEnum type = config.passiveConfig.type;
            if (type == trigger)
            {
                bool deployedTogether = false;
                deployedTogether = IsPassiveSpellBelongToDefine(type, hero);
                if (deployedTogether == true)
                {
                    m_pm.AddAllLevelTeach(spellId, level);
                }

            }
        }
    }
    /// <summary>
    /// Reverse of ApplyHeroSpell, using the same trigger and type checks.
    /// </summary>
    public void UnLoadHeroSpell(TagEnum spellId, int level, TagEnum hero, TagEnum trigger)
    {
        SpellConfig config = SpellConfig.Get(spellId);
        if (config.IsPassiveConfig())
        {
            TagEnum type = config.passiveConfig.type;
            if (type == trigger)
            {
                bool deployedTogether = false;
                deployedTogether = IsPassiveSpellBelongToDefine(type, hero);
                if (deployedTogether == true)
                {
                    m_pm.DownSpellAllTeach(spellId, level);
                }

            }
        }
    }
    /// <summary>
    /// strategy_1 always applies; strategy_2 needs the hero deployed on attack, strategy_3 on
    /// defense, strategy_7 deployed either way. Any other type, including strategy_5 and
    /// strategy_6, gives false.
    /// </summary>
    public bool IsPassiveSpellBelongToDefine(TagEnum passiveType, TagEnum hero)
    {
        bool define = false;
        if (passiveType == TagEnum.passiveSpell_enable_strategy_1)
        {
            define = true;
        }
        else if (passiveType == TagEnum.passiveSpell_enable_strategy_2)
        {
            bool isAttack = false;
            if (IsHeroInDeployed(hero, ref isAttack) == true && isAttack == true)
            {
                define = true;
            }
        }
        else if (passiveType == TagEnum.passiveSpell_enable_strategy_3)
        {
            bool isAttack = false;
            if (IsHeroInDeployed(hero, ref isAttack) == true && isAttack == false)
            {
                define = true;
            }
        }
        else if (passiveType == TagEnum.passiveSpell_enable_strategy_7)
        {
            bool isAttack = false;
            if (IsHeroInDeployed(hero, ref isAttack) == true)
            {
                define = true;
            }

        }
        return define;
    }


    /// <summary>
    /// Scans deploy buildings and stops at the first that reports the hero; isAttack is whatever
    /// the buildings called so far left it as.
    /// </summary>
    public bool IsHeroInDeployed(TagEnum name, ref bool isAttack)
    {
        foreach (EntityController item in Main.GetInstance().tagQuery.Get(TagEnum.generalDeployBuilding))
        {
            if (item.IsHeroInDeployed(name, ref isAttack))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the hero has the spell at level above 0; the IsSpellLock flag is not read.
    /// </summary>
    public bool IsSpellUnLock(TagEnum _hero, TagEnum _spell)
    {
        bool isLock = true;
        if (heros.ContainsKey(_hero) == true && heros[_hero].Spells.ContainsKey(_spell) == true)
        {
            if (heros[_hero].Spells[_spell].Level > 0)
            {
                isLock = false;
            }
        }
        return !isLock;
    }
    public int GetHeroSpellLevel(TagEnum _hero, TagEnum _spell)
    {
        int level = 0;
        if (heros.ContainsKey(_hero) == true && heros[_hero].Spells.ContainsKey(_spell) == true)
        {
            level = heros[_hero].Spells[_spell].Level;
        }
        return level;
    }

    /// <summary>
    /// Exposes the list itself, so LoadObject's check elsewhere sees changes made through
    /// StartGeneralCooldown.
    /// </summary>
    public List<TagEnum> StartCooldown { get { return m_startCooldown; } set { m_startCooldown = value; } }
}
