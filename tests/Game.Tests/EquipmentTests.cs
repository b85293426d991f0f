using System.Collections.Generic;
using EquipmentSystem;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class EquipmentTests : HomeTownTest
{
    // A bronze sword of two levels, forged in 60 s for 10 crowns and 2 goods or at once for 7
    // crowns, once its technology is researched; its second level needs a further technology.
    const string Config =
        "<collectibles><collectible id=\"collectible_type1\"/></collectibles>" +
        "<conf_hero_equipment><equipments priority=\"1\"><equipment id=\"Equipment_weapon_BronzSword\" tag=\"weapon\">" +
        "<equipmentDataBase/><updateData><upgrade level=\"1\" resourceKey=\"GEMS\" resourceAmount=\"3\" costMaterials=\"collectible_type1\" costMaterialAmounts=\"1\" limitTechnology=\"Technology_weapon_Base2\"/>" +
        "<upgrade level=\"2\"/></updateData><evolutions><evolution advanced=\"1\" minLevel=\"1\"/></evolutions>" +
        "<forgeDesData technologyId=\"Technology_weapon_Base1\" equipmentMax=\"1\" time=\"60\" gemAmount=\"7\" resourceKey=\"GEMS\" resourceAmount=\"10\"" +
        " costMaterials=\"collectible_type1\" costMaterialAmounts=\"2\"/></equipment></equipments>" +
        "<technologys><technology id=\"Technology_weapon_Base1\" tag=\"weapon\" pos=\"0,0\" time=\"0\"/>" +
        "<technology id=\"Technology_weapon_Base2\" tag=\"weapon\" pos=\"0,1\" time=\"300\" reachIds=\"Technology_weapon_Base1\"/></technologys>" +
        "<equipmentOptions><equipmentOption id=\"all\" colors=\"0,0,0\"/><equipmentOption id=\"weapon\" colors=\"0,0,0\"/></equipmentOptions>" +
        "</conf_hero_equipment>";

    EquipmentManger Forge(string config = Config)
    {
        Town(config);
        EquipmentManger.CreateInstance();
        Windows();
        Server();
        Messages("unlock_techhnology", "research {0}", "amount_limit", "limit {0}", "already_maxLevel", "max");
        return EquipmentManger.GetInstance;
    }

    static EquipmentConfig Sword { get { return EquipmentConfig.GetSingleEquipment(TagEnum.Equipment_weapon_BronzSword); } }

    static TechnologyConfig Tech(TagEnum id)
    {
        return TechnologyConfig.GetSingleForifyData(id);
    }

    // A recipe stays locked until its technology is researched; then the forge goes ahead when
    // the goods, crowns and workers are there, and the sword is in the bag when its time is up.
    [Fact]
    public void ForgingWaitsForTheTechnologyAndGivesTheSwordWhenDone()
    {
        EquipmentManger forge = Forge();
        main.pm.SimAdd(TagEnum.GEMS, 10);
        main.pm.SimAdd(TagEnum.collectible_type1, 2);
        bool started = false;

        forge.ForgeEvents(Sword, () => started = true);
        Assert.False(started);

        forge.UpdateTechnologyState(Tech(TagEnum.Technology_weapon_Base1));
        Assert.Equal(StatusType.Reach, Tech(TagEnum.Technology_weapon_Base1).currentState);
        Assert.False(Sword.forgeDesData.isLock);
        forge.ForgeEvents(Sword, () => started = true);
        Assert.True(started);

        forge.UpdateEquipmentState(Sword);
        Assert.InRange(forge.GetResearchTimeLeft(Sword), 50.0, 60.0);
        main.TimeWarp(61);
        Assert.True(forge.GetResearchTimeLeft(Sword) <= 0);
        forge.UpdateEquipmentReach(Sword);

        Equipment sword = Assert.Single(forge.EquipmentsList);
        Assert.Equal(1, sword.level);
        Assert.Same(sword, KnapsackAPI.Instance.GetOneBagGoods(TagEnum.Equipment_weapon_BronzSword));
        Assert.Equal(ResearchState.Idle, Sword.nowState);
        started = false;
        forge.ForgeEvents(Sword, () => started = true);
        Assert.False(started);
    }

    // Forging for crowns needs the crowns and gives the sword at once.
    [Fact]
    public void ForgingForCrownsTakesTheCrownsAndGivesTheSword()
    {
        EquipmentManger forge = Forge();
        main.pm.SimAdd(TagEnum.GEMS, 6);
        forge.HandleEquipmentByGem(Sword);
        Assert.Empty(forge.EquipmentsList);

        main.pm.SimAdd(TagEnum.GEMS, 3);
        forge.HandleEquipmentByGem(Sword);

        Assert.Equal(2, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Single(forge.EquipmentsList);
    }

    // Forging short of gold offers to buy the gold missing: holding 400 of the 700 gold the
    // sword needs, in a storage of 1000, the popup asks the crowns for 300 gold.
    [Fact]
    public void ForgingShortOfGoldOffersToBuyOnlyTheGoldMissing()
    {
        EquipmentManger forge = Forge(Config.Replace("resourceKey=\"GEMS\" resourceAmount=\"10\"", "resourceKey=\"GOLD\" resourceAmount=\"700\"") + "<entities>" + GoldStorage + "</entities>");
        Place(TagEnum.gold_storage, -10, -10);
        main.pm.SimAdd(TagEnum.GOLD, 400);
        main.pm.SimAdd(TagEnum.collectible_type1, 2);
        forge.UpdateTechnologyState(Tech(TagEnum.Technology_weapon_Base1));
        PopupWinController popup = new GameObject("OkCloseWin").AddComponent<PopupWinController>();
        popup.gameObject.SetActive(false);
        Widgets(popup);
        popup.transform.parent = new GameObject("UIRoot").AddComponent<UIRoot>().transform;
        SetField(WinMgr.GetInstance(), "m_okCloseWin", popup);

        forge.ForgeEvents(Sword, () => { });

        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(BuyoutCalculator.ConvertResourcesToGems(300, TagEnum.GOLD) + UIMarkup.GetResourceTextIcon(TagEnum.GEMS), popup.doButtonLabel.text);
    }

    // An upgrade needs its technology; done, it raises the level to the last one, where upgrades
    // stop.
    [Fact]
    public void UpgradeNeedsItsTechnologyAndStopsAtTheLastLevel()
    {
        EquipmentManger forge = Forge();
        forge.AddEquipment(TagEnum.Equipment_weapon_BronzSword);
        Equipment sword = forge.EquipmentsList[0];
        main.pm.SimAdd(TagEnum.GEMS, 3);
        main.pm.SimAdd(TagEnum.collectible_type1, 1);
        Tech(TagEnum.Technology_weapon_Base2).currentState = StatusType.Reach;
        bool upgraded = false;

        forge.UpgradeEvents(sword, () => upgraded = true);
        Assert.True(upgraded);
        forge.UpdateEquipment(sword);
        Assert.Equal(2, sword.level);
        Assert.Equal(2, ((Equipment)KnapsackAPI.Instance.GetOneBagGoods(TagEnum.Equipment_weapon_BronzSword)).level);

        upgraded = false;
        forge.UpgradeEvents(sword, () => upgraded = true);
        Assert.False(upgraded);
        Assert.Contains("max", GlobalMessages());
    }

    // Finished technologies and a running forge travel in the model blob: at the next login the
    // technologies are researched again and a forge whose time ran out has given its sword.
    [Fact]
    public void ResearchAndForgeSurviveTheModelBlob()
    {
        EquipmentManger forge = Forge();
        forge.UpdateTechnologyState(Tech(TagEnum.Technology_weapon_Base1));
        forge.UpdateEquipmentState(Sword);

        object blob = JsonReader.Deserialize(JsonWriter.Serialize(forge.SaveModelObject()));
        forge.Reset();
        Assert.Equal(StatusType.Idle, Tech(TagEnum.Technology_weapon_Base1).currentState);
        main.TimeWarp(61);
        forge.LoadModeObject(blob);

        Assert.Equal(StatusType.Reach, Tech(TagEnum.Technology_weapon_Base1).currentState);
        Assert.Equal(StatusType.Idle, Tech(TagEnum.Technology_weapon_Base2).currentState);
        Assert.False(Sword.forgeDesData.isLock);
        Assert.Equal(ResearchState.Idle, Sword.nowState);
        Assert.Single(forge.EquipmentsList);
    }

    // The skill of a set (bronze and iron swords) counts once while the set is worn: putting
    // on a further item leaves it as it was, taking off a piece of the set removes it.
    [Fact]
    public void ASetSkillCountsOnceWhateverElseIsWorn()
    {
        string swords = "<equipment id=\"Equipment_weapon_IronSword\" tag=\"weapon\"><equipmentDataBase/><updateData><upgrade level=\"1\"/></updateData>" +
            "<evolutions><evolution advanced=\"1\" minLevel=\"1\"/></evolutions><forgeDesData technologyId=\"Technology_weapon_Base1\" equipmentMax=\"1\"/></equipment>";
        EquipmentManger forge = Forge(Config.Replace("</equipments>", swords + swords.Replace("IronSword", "SteelSword") + "</equipments>").Replace("</conf_hero_equipment>",
            "<equipmentGroups><equipmentGroup suitID=\"icon_equipment_suit_siege\" spellID=\"spell_marker\" category=\"2\" combinationIds=\"Equipment_weapon_BronzSword,Equipment_weapon_IronSword\"/></equipmentGroups></conf_hero_equipment>") +
            "<spells><spell name=\"spell_marker\"><config level=\"1\"><tech name=\"TECH_SOLDIER_ATTACK_BONUS\" amount=\"10\"/></config><passiveConfig type=\"passiveSpell_enable_strategy_6\"/></spell></spells>");
        forge.AddEquipment(TagEnum.Equipment_weapon_BronzSword);
        forge.AddEquipment(TagEnum.Equipment_weapon_IronSword);
        forge.AddEquipment(TagEnum.Equipment_weapon_SteelSword);
        List<int> ids = forge.EquipmentsList.ConvertAll(e => e.defineID);
        TagEnum hero = TagEnum.general_alexander;
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        try
        {
            forge.Set(hero, new List<int> { ids[0] }, ids[1], -1);
            Assert.Equal(10, main.pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS));
            forge.Set(hero, new List<int> { ids[0], ids[1] }, ids[2], -1);
            Assert.Equal(10, main.pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS));
            forge.Set(hero, new List<int> { ids[0], ids[1], ids[2] }, -1, ids[1]);
            Assert.Equal(0, main.pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS));
        }
        finally
        {
            LtDebugObject.Instance = null;
        }
    }

    // A hero's item skill of the attack trigger is checked for the attack and the always trigger,
    // as a posted hero's are: it counts once, on the model checked, not once more per check.
    [Fact]
    public void AnItemSkillCountsOnceForTheTriggerChecked()
    {
        EquipmentManger forge = Forge(Config.Replace("<evolution advanced=\"1\" minLevel=\"1\"/>", "<evolution advanced=\"1\" minLevel=\"1\" heroID=\"general_alexander\" passiveSkillTag=\"spell_marker\"/>") +
            "<spells><spell name=\"spell_marker\"><config level=\"1\"><tech name=\"TECH_SOLDIER_ATTACK_BONUS\" amount=\"10\"/></config><passiveConfig type=\"passiveSpell_enable_strategy_5\"/></spell></spells>");
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        try
        {
            forge.AddEquipment(TagEnum.Equipment_weapon_BronzSword);
            Equipment sword = forge.EquipmentsList[0];
            sword.heroID = TagEnum.general_alexander;
            int before = main.pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS);

            forge.CheckSkillIsActive(new List<int> { sword.defineID }, TagEnum.passiveSpell_enable_strategy_7, false, main.pm);
            forge.CheckSkillIsActive(new List<int> { sword.defineID }, TagEnum.passiveSpell_enable_strategy_5, false, main.pm);

            Assert.Equal(before + 10, main.pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS));
        }
        finally
        {
            LtDebugObject.Instance = null;
        }
    }

    // An item whose skill is not applied on getting it (here one of the always trigger) takes
    // nothing away when it is destroyed.
    [Fact]
    public void DestroyingAnItemTakesAwayOnlyASkillItsGettingGave()
    {
        EquipmentManger forge = Forge(Config.Replace("<evolution advanced=\"1\" minLevel=\"1\"/>", "<evolution advanced=\"1\" minLevel=\"1\" passiveSkillTag=\"spell_marker\"/>") +
            "<spells><spell name=\"spell_marker\"><config level=\"1\"><tech name=\"TECH_SOLDIER_ATTACK_BONUS\" amount=\"10\"/></config><passiveConfig type=\"passiveSpell_enable_strategy_7\"/></spell></spells>");
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        try
        {
            forge.AddEquipment(TagEnum.Equipment_weapon_BronzSword);
            Assert.Equal(0, main.pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS));

            forge.DestorySingleEquipment(forge.EquipmentsList[0]);

            Assert.Empty(forge.EquipmentsList);
            Assert.Equal(0, main.pm.GetTotalStat(TagEnum.TECH_SOLDIER_ATTACK_BONUS));
        }
        finally
        {
            LtDebugObject.Instance = null;
        }
    }

    // An upgrade whose time ran out while the game was closed is done at the next start: the
    // item is a level up and no longer upgrading, also when the next level takes longer.
    [Fact]
    public void AnUpgradeThatRanOutWhileAwayLoadsDone()
    {
        EquipmentManger forge = Forge(Config.Replace("<upgrade level=\"1\" ", "<upgrade level=\"1\" time=\"60\" ").Replace("<upgrade level=\"2\"/>", "<upgrade level=\"2\" time=\"600\"/>"));
        forge.AddEquipment(TagEnum.Equipment_weapon_BronzSword);
        Equipment sword = forge.EquipmentsList[0];
        forge.StartUpgrade(sword);
        Dictionary<string, object> saved = sword.writeData();
        main.TimeWarp(61);

        Equipment loaded = new Equipment(saved);
        Assert.Equal(2, loaded.level);
        Assert.Equal(ResearchState.Idle, loaded.nowState);
    }

    // Cancelling an upgrade gives everything back, as cancelling a forge or a research does, unless
    // no more than a minute is left; then half.
    [Fact]
    public void CancellingAnUpgradeRefundsHalfOnlyInItsLastMinute()
    {
        EquipmentManger forge = Forge(Config.Replace("<upgrade level=\"1\" ", "<upgrade level=\"1\" time=\"600\" "));
        forge.AddEquipment(TagEnum.Equipment_weapon_BronzSword);
        Equipment sword = forge.EquipmentsList[0];
        GameObject holder = new GameObject("UpgradeCard");
        holder.SetActive(false);
        EquipmentUpgradeCard card = holder.AddComponent<EquipmentUpgradeCard>();
        SetField(card, "m_equipment", sword);

        forge.StartUpgrade(sword);
        main.TimeWarp(300);
        Call(card, "CancelResourceCost");
        Assert.Equal(3, main.pm.GetTotalStat(TagEnum.GEMS));

        main.TimeWarp(250);
        Call(card, "CancelResourceCost");
        Assert.Equal(4, main.pm.GetTotalStat(TagEnum.GEMS));
    }

    // Confirming a cancel after the upgrade has run out gives nothing back: the item already has
    // its new level.
    [Fact]
    public void ConfirmingACancelAfterTheUpgradeRanOutRefundsNothing()
    {
        EquipmentManger forge = Forge(Config.Replace("<upgrade level=\"1\" ", "<upgrade level=\"1\" time=\"600\" ").Replace("<upgrade level=\"2\"/>", "<upgrade level=\"2\" resourceKey=\"GEMS\" resourceAmount=\"3\"/>"));
        forge.AddEquipment(TagEnum.Equipment_weapon_BronzSword);
        Equipment sword = forge.EquipmentsList[0];
        PopupWinController popup = new GameObject("OkCancelWin").AddComponent<PopupWinController>();
        Widgets(popup);
        SetField(popup, "bodyLabel", new GameObject("body").AddComponent<UILabel>());
        popup.transform.parent = new GameObject("UIRoot").AddComponent<UIRoot>().transform;
        SetField(WinMgr.GetInstance(), "m_okCancelWin", popup);
        GameObject holder = new GameObject("UpgradeCard");
        holder.SetActive(false);
        EquipmentUpgradeCard card = holder.AddComponent<EquipmentUpgradeCard>();
        Widgets(card);
        SetField(card, "m_equipment", sword);
        forge.StartUpgrade(sword);
        SetField(card, "m_isValid", true);

        Call(card, "QuickCancelMission", new object[] { null });
        main.TimeWarp(601);
        Call(card, "UpdateData");
        popup.DoAndHide();

        Assert.Equal(2, sword.level);
        Assert.Equal(0, main.pm.GetTotalStat(TagEnum.GEMS));
    }
}
