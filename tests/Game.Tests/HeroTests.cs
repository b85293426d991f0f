using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class HeroTests : HomeTownTest
{
    // A hero of three levels (100 and 300 xp) with a free passive spell and a paid active one.
    const string Config =
        "<troops><troop name=\"general_alexander\" maxLevel=\"3\" activeSpell=\"spell_terracotta\" passiveSpell=\"spell_marker\">" +
        "<config level=\"1\" levelUpXp=\"0\"/><config level=\"2\" levelUpXp=\"100\"/><config level=\"3\" levelUpXp=\"300\"/></troop></troops>" +
        "<spells><spell name=\"spell_terracotta\"><config level=\"1\" upgradeCostKey=\"GEMS\"/></spell>" +
        "<spell name=\"spell_marker\"><config level=\"1\" upgradeCostKey=\"NONE\"/><passiveConfig type=\"passiveSpell_enable_strategy_1\"/></spell></spells>";

    const TagEnum Hero = TagEnum.general_alexander;

    HeroMgr Heroes()
    {
        GlobalVars.availableHeros = new List<TagEnum> { Hero };
        Town(Config);
        SpellMgr.instance = new SpellMgr();
        SpellMgr.instance.Init(main.pm);
        HeroMgr heroes = main.pm.GetHero();
        heroes.PrepareHeros();
        return heroes;
    }

    // A hero levels with the xp it gains until its last level, where battles report -1 and
    // further xp is not taken; stages are added on top.
    [Fact]
    public void HeroLevelsWithXpUpToItsLastLevel()
    {
        HeroMgr heroes = Heroes();
        HeroData hero = heroes.GetHerosDic()[Hero];
        Assert.Equal(1, hero.Level);

        heroes.AddHeroXp(Hero, 150);
        Assert.Equal(2, hero.Level);
        Assert.Equal(0, heroes.BattleResult(Hero, 50));
        Assert.Equal(-1, heroes.BattleResult(Hero, 100));
        Assert.Equal(3, hero.Level);
        heroes.AddHeroXp(Hero, 100);
        Assert.Equal(300, hero.Xp);

        heroes.AddHeroStage(Hero, 1);
        Assert.Equal(1, heroes.GetStage(Hero));
    }

    // The spell list follows the configuration: a spell whose first level costs nothing starts at
    // level 1, a paid one locked at 0; levelling a spell of a deployed hero updates its cast level.
    [Fact]
    public void SpellsFollowTheConfigurationAndLevelUp()
    {
        HeroMgr heroes = Heroes();
        HeroData hero = heroes.GetHerosDic()[Hero];
        hero.Spells.Clear();
        hero.Spells[TagEnum.spell_marker] = new HeroSpellData { SpellID = TagEnum.spell_marker, Level = 4 };
        hero.Spells[TagEnum.spell_factory] = new HeroSpellData { SpellID = TagEnum.spell_factory };

        heroes.CheckHeroUpgrade();

        Assert.Equal(new[] { TagEnum.spell_marker, TagEnum.spell_terracotta }, new List<TagEnum>(hero.Spells.Keys).ToArray());
        Assert.Equal(4, heroes.GetHeroSpellLevel(Hero, TagEnum.spell_marker));
        Assert.False(heroes.IsSpellUnLock(Hero, TagEnum.spell_terracotta));

        SpellMgr.instance.SetSpell(TagEnum.spell_terracotta, 1);
        heroes.LevelUpSpell(TagEnum.spell_terracotta, Hero);

        Assert.True(heroes.IsSpellUnLock(Hero, TagEnum.spell_terracotta));
        Assert.Equal(1, SpellMgr.instance.GetSpellLevel(TagEnum.spell_terracotta));
        heroes.LevelUpSpell(TagEnum.spell_terracotta, Hero);
        Assert.Equal(2, SpellMgr.instance.GetSpellLevel(TagEnum.spell_terracotta));
    }

    // A deployed general cools down for the offence length, less the part given; the respawn
    // bonus shortens it, and finishing clears it.
    [Fact]
    public void GeneralCooldownRunsItsLengthLessBonuses()
    {
        HeroMgr heroes = Heroes();
        GlobalVars.generalCooldownOffense = 600;
        GlobalVars.generalCooldownDefense = 60;

        heroes.StartGeneralCooldown(Hero, 25);

        Assert.Equal(600, heroes.GetGeneralMaxCooldown(Hero));
        Assert.InRange(Main.getUnwarpedTime() - heroes.GetGeneralCooldown(Hero), 149.0, 151.0);
        Assert.True(heroes.IsGeneralCoolDown(Hero));
        main.pm.AddNonPersistent(TagEnum.TECH_GENERAL_RESPAWN_BONUS, 80);
        Assert.False(heroes.IsGeneralCoolDown(Hero));
        main.pm.SubtractNonPersistent(TagEnum.TECH_GENERAL_RESPAWN_BONUS, 80);
        heroes.FinishGeneralCooldown(Hero);
        Assert.False(heroes.IsGeneralCoolDown(Hero));
    }

    // Heroes and cooldowns travel in the player's model blob and read back the same at the next
    // login.
    [Fact]
    public void HeroesSurviveTheModelBlob()
    {
        HeroMgr heroes = Heroes();
        heroes.SetHeroUnLock(Hero);
        heroes.AddHeroXp(Hero, 120);
        heroes.AddHeroStage(Hero, 1);
        heroes.GetHerosDic()[Hero].Spells[TagEnum.spell_marker].Level = 3;
        heroes.GetHerosDic()[Hero].equipsID.Add(7);
        GlobalVars.generalCooldownOffense = 600;
        heroes.StartGeneralCooldown(Hero, 0);
        double start = heroes.GetGeneralCooldown(Hero);

        object blob = JsonReader.Deserialize(JsonWriter.Serialize(heroes.GetSaveObject()));
        main.pm = new PlayerModel();
        HeroMgr loaded = main.pm.GetHero();
        loaded.LoadObject(blob);

        HeroData hero = loaded.GetHerosDic()[Hero];
        Assert.Equal(120, hero.Xp);
        Assert.Equal(2, hero.Stage);
        Assert.False(hero.IsHeroLock);
        Assert.Equal(3, loaded.GetHeroSpellLevel(Hero, TagEnum.spell_marker));
        Assert.Equal(new List<int> { 7 }, hero.equipsID);
        Assert.Equal(start, loaded.GetGeneralCooldown(Hero), 3);
        Assert.Equal(600, loaded.GetGeneralMaxCooldown(Hero));
    }
    // A window of the heroes screen with its part objects, widgets and parts as its prefab has them
    // (the parts that are windows of their own wait, inactive, until the code shows them).
    static T Window<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return Filled(go.AddComponent<T>());
    }

    static T Filled<T>(T win) where T : Component
    {
        foreach (System.Reflection.FieldInfo field in win.GetType().GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(win, new GameObject(field.Name));
            }
            else if (typeof(UIWidget).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(UIGrid) || field.FieldType == typeof(UIScrollView))
            {
                field.SetValue(win, new GameObject(field.Name).AddComponent(field.FieldType));
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(win) == null)
            {
                GameObject part = new GameObject(field.Name);
                part.SetActive(false);
                field.SetValue(win, part.AddComponent(field.FieldType));
            }
        }
        return win;
    }

    // The info bar the heroes screen copies for each stat, its widgets under it.
    static void InfoSlot(HerosWinController heroes)
    {
        InfoBarController slot = new GameObject("infoSlot").AddComponent<InfoBarController>();
        foreach (System.Reflection.FieldInfo field in typeof(InfoBarController).GetFields())
        {
            GameObject widget = new GameObject(field.Name);
            widget.transform.parent = slot.transform;
            field.SetValue(slot, field.FieldType == typeof(GameObject) ? (object)widget : widget.AddComponent(field.FieldType));
        }
        heroes.infoSlot = slot;
    }

    // The book window opened from the level-up window of the heroes screen showing the given hero,
    // its book slots laid out.
    static HeroMaterialUseWin BookWindow(HeroData current, out HerosWinController heroesWin)
    {
        HerosWinController.currentTab = HerosWinController.HeroTab.NONE;
        heroesWin = Window<HerosWinController>();
        InfoSlot(heroesWin);
        SetField(heroesWin, "heroSlots", new List<HeroHeadSlot>());
        heroesWin.CurrentHero = current;
        HeroLevelUpWin levelUp = Window<HeroLevelUpWin>();
        levelUp.Init(heroesWin);
        GameObject panel = new GameObject("panel");
        panel.AddComponent<UIPanel>();
        panel.AddComponent<UIScrollView>();
        levelUp.grid.transform.parent = panel.transform;
        Filled(levelUp.sliderEffect).gameObject.SetActive(true);
        HeroMaterialUseWin books = Window<HeroMaterialUseWin>();
        Filled(books.slotPrefab);
        books.Init(levelUp);
        books.UpdateUI();
        return books;
    }

    // The stage-up popup shows the new rank's DPS from the hero's level and new stage, and its
    // bar against the last level at the last stage (level 2, stage 2: 300 / 3 = 100 of 500 / 4); it
    // lists the spells the new rank unlocks (terracotta at 2), not those of the rank before.
    [Fact]
    public void StageUpPopupShowsDpsOfTheLevelAtTheNewStage()
    {
        GlobalVars.availableHeros = new List<TagEnum> { Hero };
        Town("<troops><troop name=\"general_alexander\" maxLevel=\"3\" maxStage=\"2\">" +
            "<config level=\"1\" levelUpXp=\"0\" damage=\"100\" attackSpeed=\"1\"/><config level=\"2\" levelUpXp=\"100\" damage=\"200\" attackSpeed=\"2\"/>" +
            "<config level=\"3\" levelUpXp=\"300\" damage=\"400\" attackSpeed=\"3\"/><stageConfig stage=\"1\"/><stageConfig stage=\"2\" damage=\"100\" attackSpeed=\"1\"/></troop></troops>" +
            "<spells><spell name=\"spell_marker\"><config level=\"1\" needStage=\"1\"/></spell>" +
            "<spell name=\"spell_terracotta\"><config level=\"1\" needStage=\"2\"/><config level=\"2\" needStage=\"2\"/></spell></spells>");
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        HerosWinController heroes = Window<HerosWinController>();
        InfoSlot(heroes);
        heroes.CurrentHero = new HeroData { HeroName = Hero, Xp = 100, Stage = 2 };
        heroes.CurrentHero.Spells[TagEnum.spell_marker] = new HeroSpellData { SpellID = TagEnum.spell_marker };
        heroes.CurrentHero.Spells[TagEnum.spell_terracotta] = new HeroSpellData { SpellID = TagEnum.spell_terracotta };
        HeroStageUpWin stageUp = Window<HeroStageUpWin>();
        SetField(stageUp, "parent", heroes);

        Call(stageUp, "SetAfterStageUpInfoBar");

        InfoBarController dps = stageUp.stageUpGrid.transform.GetChild(1).GetComponent<InfoBarController>();
        Assert.Equal("100", dps.titleLabel.text);
        Assert.Equal(0.8f, dps.barSlider.value, 3);
        Assert.Equal(3, stageUp.stageUpGrid.transform.childCount);
        Assert.Equal("2", stageUp.stageUpGrid.transform.GetChild(2).GetComponent<InfoBarController>().titleLabel.text);
    }

    // An experience book that would carry the hero past the level its age allows is cut to end
    // at that level, also when the xp lands exactly on a higher level's threshold (50 + 250 = 300,
    // level 3's, at age 1 where level 2 is the last: 50 xp are taken, not 250).
    [Fact]
    public void ABookStopsAtTheLevelTheAgeAllows()
    {
        GlobalVars.availableHeros = new List<TagEnum> { Hero };
        GlobalVars.availableExperenceBooks = new List<TagEnum> { TagEnum.experience_book_small };
        Town("<troops><troop name=\"general_alexander\" maxLevel=\"4\"><config level=\"1\" levelUpXp=\"0\" needAge=\"1\"/>" +
            "<config level=\"2\" levelUpXp=\"100\" needAge=\"1\"/><config level=\"3\" levelUpXp=\"300\" needAge=\"2\"/><config level=\"4\" levelUpXp=\"600\" needAge=\"2\"/></troop></troops>" +
            "<entities><entity id=\"experience_book_small\"><components><component type=\"EntityController\"><specialDealHelper>" +
            "<stat statKey=\"heroExperence\" statAmount=\"250\"/></specialDealHelper></component></components></entity></entities>");
        main.pm.attribs.attribs["AGE"] = "1";
        main.pm.SetM_stats(TagEnum.experience_book_small, 3);
        SpellMgr.instance = new SpellMgr();
        SpellMgr.instance.Init(main.pm);
        HeroMgr heroes = main.pm.GetHero();
        heroes.PrepareHeros();
        heroes.SetHeroUnLock(Hero);
        heroes.AddHeroXp(Hero, 50);
        HerosWinController heroesWin;
        HeroMaterialUseWin books = BookWindow(new HeroData { HeroName = Hero, Xp = 50, Stage = 1 }, out heroesWin);

        Assert.Equal(200, books.SetSlot(books.grid.transform.GetChild(0).GetComponent<HeroMaterialSlot>()));

        Assert.Equal(100, heroes.GetHerosDic()[Hero].Xp);
        Assert.Equal(2, heroesWin.CurrentHero.Level);
    }

    // Max pressed as the book window opens, before a book is picked, changes nothing (it used to
    // throw); the count stays at one.
    [Fact]
    public void MaxBeforeABookIsPickedChangesNothing()
    {
        GlobalVars.availableExperenceBooks = new List<TagEnum> { TagEnum.experience_book_small };
        Town("<troops><troop name=\"general_alexander\" maxLevel=\"2\"><config level=\"1\" levelUpXp=\"0\" needAge=\"1\"/><config level=\"2\" levelUpXp=\"100\" needAge=\"1\"/></troop></troops>" +
            "<entities><entity id=\"experience_book_small\"><components><component type=\"EntityController\"><specialDealHelper>" +
            "<stat statKey=\"heroExperence\" statAmount=\"50\"/></specialDealHelper></component></components></entity></entities>");
        main.pm.attribs.attribs["AGE"] = "1";
        HerosWinController heroesWin = Window<HerosWinController>();
        heroesWin.CurrentHero = new HeroData { HeroName = Hero, Stage = 1 };
        HeroLevelUpWin levelUp = Window<HeroLevelUpWin>();
        SetField(levelUp, "parent", heroesWin);
        HeroMaterialUseWin books = Window<HeroMaterialUseWin>();
        books.Init(levelUp);

        Call(books, "OnMax", new object[] { null });

        Assert.Equal(1, GetField(books, "selectNum"));
    }

    // Max picks only the books that reach the level the age allows, counted from the hero's xp:
    // after one 40 xp book, 60 xp are left to level 2's 100, so two books, not the three a count
    // from level 1's threshold gave; using them takes two of the four left and stops at 100 xp.
    [Fact]
    public void MaxCountsTheBooksFromTheHerosXp()
    {
        GlobalVars.availableHeros = new List<TagEnum> { Hero };
        GlobalVars.availableExperenceBooks = new List<TagEnum> { TagEnum.experience_book_small };
        Town("<troops><troop name=\"general_alexander\" maxLevel=\"3\"><config level=\"1\" levelUpXp=\"0\" needAge=\"1\"/>" +
            "<config level=\"2\" levelUpXp=\"100\" needAge=\"1\"/><config level=\"3\" levelUpXp=\"300\" needAge=\"2\"/></troop></troops>" +
            "<entities><entity id=\"experience_book_small\"><components><component type=\"EntityController\"><specialDealHelper>" +
            "<stat statKey=\"heroExperence\" statAmount=\"40\"/></specialDealHelper></component></components></entity></entities>");
        main.pm.attribs.attribs["AGE"] = "1";
        main.pm.SetM_stats(TagEnum.experience_book_small, 5);
        SpellMgr.instance = new SpellMgr();
        SpellMgr.instance.Init(main.pm);
        main.pm.GetHero().PrepareHeros();
        HerosWinController heroesWin;
        HeroMaterialUseWin books = BookWindow(new HeroData { HeroName = Hero, Stage = 1 }, out heroesWin);
        Assert.Equal(200, books.SetSlot(books.grid.transform.GetChild(0).GetComponent<HeroMaterialSlot>()));

        Call(books, "OnMax", new object[] { null });
        Assert.Equal(2, GetField(books, "selectNum"));
        Assert.Equal(200, Call(books, "OnUse", new object[] { null }));

        Assert.Equal(100, heroesWin.CurrentHero.Xp);
        Assert.Equal(2, main.pm.GetTotalStat(TagEnum.experience_book_small));
    }
}
