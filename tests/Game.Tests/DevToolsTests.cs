using System.Collections.Generic;
using System.IO;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;
using Xunit;

// The combat test tool's hero levels, the world editor's map files, the terminal and the
// debug cheats.
public class DevToolsTests : GameTest
{
    // CombatTestHeroConfig.Init (the tool's "update heroes" button and OnEnable) reads the
    // hero levels from herosData.xml beside the game; unlisted items are level 1, a reload takes
    // the edited file and a missing file keeps what was read.
    [Fact]
    public void HeroTestLevelsComeFromTheHeroesFileAndReload()
    {
        Tag.StaticInit();
        string file = Application.dataPath + "/ResourcesSrc/TextAsset/HeroModel/herosData.xml";
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "<config><hero id=\"general_napoleon\" level=\"12\" stage=\"3\"><equipments><equipment id=\"spell_marker\" level=\"4\"/></equipments><spells><spell id=\"spell_terracotta\" level=\"2\"/></spells></hero><hero id=\"general_cleopatra\" level=\"5\" stage=\"1\"/></config>");
        try
        {
            CombatTestHeroConfig heroes = new CombatTestHeroConfig();
            heroes.Init();
            CombatTestHeroDeltaConfig napoleon = heroes.deltaConfigs[TagEnum.general_napoleon];
            Assert.Equal(12, napoleon.level);
            Assert.Equal(3, napoleon.stage);
            Assert.Equal(4, napoleon.GetEquipmentLevel(TagEnum.spell_marker));
            Assert.Equal(1, napoleon.GetEquipmentLevel(TagEnum.spell_terracotta));
            Assert.Equal(2, napoleon.GetSpellLevel(TagEnum.spell_terracotta));
            Assert.Equal(5, heroes.deltaConfigs[TagEnum.general_cleopatra].level);

            File.WriteAllText(file, "<config><hero id=\"general_napoleon\" level=\"20\" stage=\"4\"/></config>");
            heroes.Init();
            Assert.Equal(20, Assert.Single(heroes.deltaConfigs).Value.level);
            File.Delete(file);
            heroes.Init();
            Assert.Equal(20, heroes.deltaConfigs[TagEnum.general_napoleon].level);
        }
        finally
        {
            File.Delete(file);
        }
    }

    // WorldEditorWinController.SaveFile writes Main.GetSaveData with the hash keys a-d that
    // BattleMgr.LoadFile checks, and never writes over the starting map or without a loaded map.
    [Fact]
    public void WorldEditorSavesMapsWithHashesAndRefusesTheStartingMap()
    {
        LoadConfig();
        Main main = NewMain();
        main.pm = new PlayerModel();
        SetField(main.pm, "m_loadComplete", true);
        main.campaignMgr = new CampaignMgr();
        EquipmentSystem.EquipmentManger.CreateInstance();
        AchievementMgr.instance = new AchievementMgr();
        TimedQuestMgr.instance = new TimedQuestMgr();
        SetField(main, "m_entitiesInSimulation", new HashSet<EntityController>());
        GameObject window = new GameObject("WorldEditor");
        window.SetActive(false);
        WorldEditorWinController editor = window.AddComponent<WorldEditorWinController>();
        MethodInfo save = typeof(WorldEditorWinController).GetMethod("SaveFile", BindingFlags.NonPublic | BindingFlags.Instance);
        string dir = Path.Combine(Application.persistentDataPath, "editor");
        Directory.CreateDirectory(dir);
        string map = Path.Combine(dir, "pve1_3.txt");
        string start = Path.Combine(dir, "startingmap.txt");

        save.Invoke(editor, new object[] { map });
        Assert.False(File.Exists(map));
        SetField(editor, "fileContent", "{\"player\":{},\"entities\":[]}");
        save.Invoke(editor, new object[] { start });
        Assert.False(File.Exists(start));
        save.Invoke(editor, new object[] { map });

        Dictionary<string, object> saved = JsonReader.Deserialize<Dictionary<string, object>>(File.ReadAllText(map));
        Assert.True(saved.ContainsKey("player"));
        Assert.True(saved.ContainsKey("Knapsack"));
        Assert.Equal(32, ((string)saved["a"]).Length);
        Assert.True(Util.CheckHashForFile(saved["player"].ToString(), (string)saved["c"], (int)saved["d"]));
        Assert.False(Util.CheckHashForFile(saved["player"].ToString(), (string)saved["a"], (int)saved["b"]));
        File.Delete(map);
    }

    // WorldEditorWinController.OnEnter (the Enter button) with a map whose player is missing or
    // whose entity is malformed rebuilds nothing and keeps the player model and bag of the world
    // shown, so a later save does not write them over.
    [Fact]
    public void WorldEditorEnterWithABadMapKeepsThePlayerModelAndBag()
    {
        LoadConfig();
        Main main = NewMain();
        PlayerModel pm = new PlayerModel();
        main.pm = pm;
        EquipmentSystem.EquipmentManger.CreateInstance();
        ItemBase item = new ItemBaseText(new Dictionary<string, object> { { "defineID", "1" }, { "type", "NONE" }, { "tag", "NONE" }, { "num", "2" } });
        KnapsackGoodsDataManager.Instance.bagData.Add(item);
        GameObject window = new GameObject("WorldEditor");
        window.SetActive(false);
        WorldEditorWinController editor = window.AddComponent<WorldEditorWinController>();
        string map = Path.Combine(Application.persistentDataPath, "pve1_3.txt");
        SetField(editor, "currentFileName", map);
        foreach (string content in new[] { "{\"player\":null,\"entities\":[]}", "{\"player\":{\"stats\":{},\"attribs\":{},\"id\":1,\"name\":\"a\"},\"entities\":[{\"entityId\":5}]}" })
        {
            File.WriteAllText(map, content);
            Call(editor, "OnEnter", (GameObject)null);
            Assert.Same(pm, main.pm);
            Assert.Same(item, Assert.Single(KnapsackGoodsDataManager.Instance.bagData));
        }
    }

    // Terminal commands match their first word in any case, get the typed words, and unknown
    // ones are echoed in red; "help noverbose" lists names only.
    [Fact]
    public void TerminalRunsCommandsByNameAndListsThem()
    {
        GameObject go = new GameObject("Terminal");
        foreach (string label in new[] { "TerminalLabel", "GhostLabel", "HelpLabel" })
        {
            new GameObject(label).AddComponent<UILabel>().transform.parent = go.transform;
        }
        Terminal terminal = go.AddComponent<Terminal>();
        terminal.Init();
        List<string[]> calls = new List<string[]>();
        terminal.AddCommand("Give", "give <stat> <amount>", "adds to a stat", (t, args) => calls.Add(args));

        terminal.ExecuteCommand("GIVE gold 500");
        Assert.Equal(new[] { "GIVE", "gold", "500" }, Assert.Single(calls));
        terminal.ExecuteCommand("take gold");
        Assert.Single(calls);
        string text = go.transform.FindChild("TerminalLabel").GetComponent<UILabel>().text;
        Assert.Contains("[FFFFFF]GIVE gold 500[-]", text);
        Assert.Contains("[FF0000]take gold[-]", text);

        terminal.ExecuteCommand("help noverbose");
        text = go.transform.FindChild("TerminalLabel").GetComponent<UILabel>().text;
        Assert.Contains("give", text);
        Assert.DoesNotContain("adds to a stat", text);
        terminal.ExecuteCommand("help");
        Assert.Contains("adds to a stat", go.transform.FindChild("TerminalLabel").GetComponent<UILabel>().text);
    }

    // Time warp moves the game clock and is kept on the player model; god mode stops saving.
    [Fact]
    public void TimeWarpMovesTheGameClockAndGodModeStopsSaving()
    {
        Tag.StaticInit();
        Main main = NewMain();
        main.pm = new PlayerModel();
        main.TimeWarp(3600);
        main.TimeWarp(1800);
        Assert.InRange(Main.getTime() - Main.getUnwarpedTime(), 5399.0, 5401.0);
        Assert.Equal(5400.0, main.pm.GetTimeWarpTime());
        GlobalVars.isShipBuild = true;
        Assert.InRange(Main.getTime() - Main.getUnwarpedTime(), -1.0, 1.0);
        GlobalVars.isShipBuild = false;
        main.ResetTimeWarp();
        Assert.Equal(0.0, main.pm.GetTimeWarpTime());

        SetField(main, "m_isPlayerLoaded", true);
        SetField(main, "m_currentPlayState", Main.GamePlayState.Home);
        MethodInfo shouldPersist = typeof(Main).GetMethod("ShouldPersist", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True((bool)shouldPersist.Invoke(main, new object[] { false }));
        main.ToggleGodMode();
        Assert.True(Main.godMode);
        Assert.False((bool)shouldPersist.Invoke(main, new object[] { false }));
        main.ToggleGodMode();
        Assert.True((bool)shouldPersist.Invoke(main, new object[] { false }));
    }

    // The command hint matches the typed start of a name in any case, as running it does.
    [Fact]
    public void TerminalHintsCommandsTypedInAnyCase()
    {
        GameObject go = new GameObject("Terminal");
        foreach (string label in new[] { "TerminalLabel", "GhostLabel", "HelpLabel" })
        {
            new GameObject(label).AddComponent<UILabel>().transform.parent = go.transform;
        }
        Terminal terminal = go.AddComponent<Terminal>();
        terminal.Init();
        terminal.AddCommand("Give", "give <stat> <amount>", "adds to a stat", (t, args) => { });
        UILabel ghost = go.transform.FindChild("GhostLabel").GetComponent<UILabel>();

        foreach (string typed in new[] { "gi", "GI", "GIVE gold" })
        {
            IntegrityTests.SetField(terminal, "m_currentCommand", typed);
            terminal.Refresh();
            Assert.Equal("[449944]> give", ghost.text);
        }
    }
}

// The random level builder on a town's slots (its save and load are stubs, so the current map is used).
public class LevelBuilderTests : TownTest
{
    static RandomBuildingConfig Building(TagEnum type, int size)
    {
        return new RandomBuildingConfig { buildingType = type, size = size, minLevel = 1, maxLevel = 1, minNumber = 1, maxNumber = 1 };
    }

    static MongolLevelConfig Level(params RandomBuildingConfig[] buildings)
    {
        MongolLevelConfig level = (MongolLevelConfig)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MongolLevelConfig));
        level.level = 1;
        level.excludedVariants = string.Empty;
        level.levelBuildings = new List<RandomBuildingConfig>(buildings);
        return level;
    }

    // In a fully random layout the camp goes first, then the other 3x3 buildings, and the slots left
    // are filled with debris last, whatever the order of the level's buildings.
    [Fact]
    public void RandomLayoutFillsTheSlotsLeftWithDebrisLast()
    {
        Town(Entity("mongol_campslot_3x3", "hiddenObject", "3x3", "") + Entity("mongol_camp", "building", "3x3", "") +
            Entity("debris_3x3", "debris", "3x3", "") + Entity("library", "building", "3x3", ""));
        for (int i = 0; i < 4; i++)
        {
            Place(TagEnum.mongol_campslot_3x3, 5 * i, 0);
        }
        RandomLevelBuilder builder = new GameObject("LevelBuilderWin").AddComponent<RandomLevelBuilder>();
        MongolLevelConfig level = Level(Building(TagEnum.mongol_camp, 3), Building(TagEnum.debris_3x3, 3), Building(TagEnum.library, 3));
        System.Collections.IEnumerator lists = (System.Collections.IEnumerator)Call(builder, "InitBuildingLists", level.levelBuildings);
        while (lists.MoveNext())
        {
        }
        SetField(builder, "bProtectTownCenter", false);

        System.Collections.IEnumerator steps = (System.Collections.IEnumerator)Call(builder, "AddBuildingsAndTraps", level);
        while (steps.MoveNext())
        {
        }
        Assert.Single(main.tagQuery.GetByEntityId(TagEnum.mongol_camp));
        Assert.Single(main.tagQuery.GetByEntityId(TagEnum.library));
        Assert.Equal(2, main.tagQuery.GetByEntityId(TagEnum.debris_3x3).Count);
    }

    // Without marbles, asking for more variants than levels gives each level one variant and no more.
    [Fact]
    public void MoreVariantsThanLevelsGiveEachLevelOne()
    {
        RandomLevelBuilder builder = new GameObject("LevelBuilderWin").AddComponent<RandomLevelBuilder>();
        RandomLevelBuilderConfig config = (RandomLevelBuilderConfig)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(RandomLevelBuilderConfig));
        config.mongolLevelVariants = new List<MongolVariantConfig>();
        for (int i = 1; i <= 3; i++)
        {
            config.mongolLevelVariants.Add(new MongolVariantConfig { number = i });
        }
        List<MongolLevelConfig> levels = new List<MongolLevelConfig> { Level(), Level() };
        Dictionary<MongolLevelConfig, MongolVariantConfig> combos = new Dictionary<MongolLevelConfig, MongolVariantConfig>();
        SetField(builder, "config", config);
        SetField(builder, "m_levelConfigs", levels);
        SetField(builder, "m_selectedLevelVariantCombos", combos);
        SetField(builder, "m_numOfVariants", 3);

        Call(builder, "SelectLevelVariantCombos", levels);
        Assert.Equal(2, combos.Count);
    }

    // A variant replacing a town centre with a new one puts the new one on the camp farthest from the
    // first, even when the spot where new buildings are made is farther.
    [Fact]
    public void NewTownCentreReplacesTheFarthestCamp()
    {
        Town(Entity("mongol_camp", "building", "3x3", ""));
        EntityController first = Place(TagEnum.mongol_camp, 10, 0);
        EntityController far = Place(TagEnum.mongol_camp, 14, 0);
        RandomLevelBuilder builder = new GameObject("LevelBuilderWin").AddComponent<RandomLevelBuilder>();
        SetField(builder, "main", main);
        MongolVariantConfig variant = new MongolVariantConfig { type = TagEnum.variant_replace_buildings, oldBuildingType = TagEnum.mongol_camp, newBuildingType = TagEnum.mongol_camp };

        Call(builder, "ReplaceBuildings", new KeyValuePair<MongolLevelConfig, MongolVariantConfig>(Level(Building(TagEnum.mongol_camp, 3)), variant));
        List<EntityController> camps = main.tagQuery.Get(TagEnum.mongol_camp);
        Assert.Equal(2, camps.Count);
        Assert.Contains(first, camps);
        Assert.DoesNotContain(far, camps);
    }

    // More traps of one kind than trap areas share the areas.
    [Fact]
    public void MoreTrapsThanTrapAreasShareTheAreas()
    {
        Town(Entity("trap_area", "hiddenObject", "2x2", "") + Entity("trap_caltrops", "trap", "1x1", ""));
        Place(TagEnum.trap_area, 0, 0);
        RandomLevelBuilder builder = new GameObject("LevelBuilderWin").AddComponent<RandomLevelBuilder>();
        RandomBuildingConfig traps = Building(TagEnum.trap_caltrops, 1);
        traps.minNumber = traps.maxNumber = 2;

        Call(builder, "CreateNewTrap", traps, new List<EntityController>(main.tagQuery.Get(TagEnum.trap_area)));
        main.ProcessAddToSimulationQueueNow();
        Assert.Equal(2, main.tagQuery.Get(TagEnum.trap_caltrops).Count);
    }

    // A level with traps on a map without trap areas is reported as short of slots.
    [Fact]
    public void TrapsWithoutTrapAreasAreReportedShortOfSlots()
    {
        Town(Entity("mongol_campslot_3x3", "hiddenObject", "3x3", ""));
        Place(TagEnum.mongol_campslot_3x3, 0, 0);
        RandomLevelBuilder builder = new GameObject("LevelBuilderWin").AddComponent<RandomLevelBuilder>();

        Assert.True((bool)Call(builder, "IsLevelSlotCountGood", Level(Building(TagEnum.mongol_camp, 3))));
        Assert.False((bool)Call(builder, "IsLevelSlotCountGood", Level(Building(TagEnum.mongol_camp, 3), Building(TagEnum.trap_caltrops, 1))));
    }
}
