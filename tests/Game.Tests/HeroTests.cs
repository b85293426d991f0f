using System.Collections.Generic;
using JsonFx.Json;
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

    // J17: a hero levels with the xp it gains until its last level, where battles report -1 and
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
}
