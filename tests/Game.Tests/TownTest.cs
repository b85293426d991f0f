// The player at home, as the login leaves the town (TownTest), and the setups of the other groups on it.
// - AtHome(playerId, sections) is InitPlayer's part: Main with the configuration (every analytics event
//   filtered out by the configuration's own filters, so none is sent; a worldWar section given
//   replaces the default one), the misc messages, the local statistics, the player with its model and
//   status, the tag query, and the game server signed in as the player at host, a LocalServer that
//   answers with Answer(path, body) (by default {"status_code":200,"data":{}}).
// - Town(entities, sections) is the town of the town jobs, set up as the start path does:
//   InitCore's part (input, RailsMgr, messages), Main.CreateOtherGameSystems itself, the player 7,
//   SharedInitOtherGameSystems' part (world grid, troops, spells, quests). The configuration carries the
//   test's entities plus particle effects and camera zoom. Scene objects and prefabs no scene holds here
//   are built plainly: WinMgr with the UI prefab factory (progress bars, guitar picks, selected-info
//   window), the HUD and closed market/library/research windows (their public widgets filled), the
//   action window, the no-troop-zone overlay, LtDebugObject. Main.updateHud is muted through its
//   hotfix hook. Entities come from GameObjectFactory.CreateEntityByConfig with saved data, as
//   PreparePlayerWorld loads them (Place); time moves through Main's time offset (Wait).
// - HomeTest.Home (shop, activity, quest, achievement, tutorial, mail), HomeTownTest.Town and
//   SocialTest.NewPlayer are the lighter setups those groups use, each on AtHome.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

public abstract class TownTest : GameTest
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    // Every analytics event type the game sends, each filtered out by the configuration.
    static readonly string NoAnalytics = "<analytics>" + string.Join("", Array.ConvertAll(new[]
    {
        "alliance", "alliance_user", "battle_defense_stats", "battle_funnel_pvp", "battle_load", "battle_pvp", "building",
        "dialog", "econ_earn", "econ_spend", "error", "event", "experiment", "funnel_ftue", "funnel_load", "funnel_payment",
        "league", "load", "memory_error", "notification_click", "quest", "revenue", "server", "shield", "uid", "user",
        "user_network", "war", "war_user",
    }, type => "<filter event=\"om_" + type + "\"/>")) + "</analytics>";

    // The effects the town jobs and a battle's troops play (the particle prefabs come with the configuration's names).
    static readonly string[] Effects =
    {
        "ageUp", "animalTap", "buildingFinish", "buildingTap", "citizenTap", "crown_burst", "fireworks", "forest_clear",
        "gold_mine", "moveComplete", "fruit_particle", "food_damage", "gold_damage", "oil_damage", "on_large_rock_clear", "on_small_rock_clear",
        "on_large_tree_clear", "on_small_tree_clear", "troop_target",
    };

    protected Main main;
    protected PlayerModel pm;
    protected LocalServer host;
    protected Func<string, string, object> Answer = (path, body) => "{\"status_code\":200,\"data\":{}}";

    protected Main AtHome(int playerId, string sections)
    {
        main = NewMain();
        XmlDocument config = ConfigXml(NoAnalytics + sections);
        XmlNodeList worldWar = config.DocumentElement.SelectNodes("worldWar");
        if (worldWar.Count > 1)
        {
            config.DocumentElement.RemoveChild(worldWar[0]);
        }
        LoadConfig(config);
        main.miscMessagesMgr = new MiscMessageMgr();
        GlobalVars.localStatisticser = new LocalStatistics();
        GlobalVars.localStatisticser.Init(null);
        main.player = new Player();
        main.player.id = new PlayerID { id = playerId };
        main.pm = pm = new PlayerModel();
        main.psm = new PlayerStatusModel();
        main.player.SetPlayerStatusModel(main.psm);
        main.tagQuery = new TagQuery();
        host = Serve((path, body) => Answer(path, body));
        Connect(main, host, playerId);
        return main;
    }

    // The window manager of the scene (made once) with its global message label.
    protected static WinMgr Windows()
    {
        WinMgr winMgr = WinMgr.GetInstance() ?? new GameObject("WinMgr").AddComponent<WinMgr>();
        if (GetField(winMgr, "m_globalMessageWin") == null)
        {
            GameObject messages = new GameObject("GlobalMessageLabel");
            new GameObject("Label").AddComponent<UILabel>().transform.parent = messages.transform;
            SetField(winMgr, "m_globalMessageWin", messages);
        }
        return winMgr;
    }

    // A gold storage holding up to 1000 gold: at home the player's gold lives in such storages.
    protected static readonly string GoldStorage = Entity("gold_storage", "building path_blocker storage gold_store", "2x2",
        "<upgradeHelper><upgrade level=\"0\"/><upgrade level=\"1\"><nonPersistentItemDeltas><delta name=\"MAX_GOLD\" amount=\"1000\"/></nonPersistentItemDeltas></upgrade></upgradeHelper>" +
        "<resourceContainerHelper><list><stat type=\"GOLD\"/></list></resourceContainerHelper>");

    // Places the gold storage out of the way and fills it with the gold given.
    protected void Gold(int amount)
    {
        Place(TagEnum.gold_storage, -10, -10);
        pm.SimAdd(TagEnum.GOLD, amount);
    }

    protected static string Entity(string id, string tags, string box, string helpers)
    {
        string tagList = string.Empty;
        foreach (string tag in (id + " " + tags).Split(' '))
        {
            tagList += "<tag value=\"" + tag + "\"/>";
        }
        string[] xy = box.Split('x');
        return "<entity id=\"" + id + "\"><components><component type=\"Tag\"><tags>" + tagList + "</tags></component>" +
            "<component type=\"IsoBody\" x=\"" + xy[0] + "\" y=\"" + xy[1] + "\" z=\"1\"/><component type=\"Display\"/>" +
            "<component type=\"EntityController\">" + helpers + "</component></components></entity>";
    }

    // One upgrade level: <upgrade level=".." time="minutes" numCitizens=".."> with its cost and the deltas given.
    protected static string Level(int level, float minutes, int citizens, string cost, string deltas = "")
    {
        string costXml = cost.Length == 0 ? string.Empty : "<persistentCostDeltas>" + Deltas(cost) + "</persistentCostDeltas>";
        return "<upgrade level=\"" + level + "\" time=\"" + minutes.ToString(System.Globalization.CultureInfo.InvariantCulture) +
            "\" numCitizens=\"" + citizens + "\">" + costXml + deltas + "</upgrade>";
    }

    // "GOLD 100 MAX_FOOD 50" -> <delta name="GOLD" amount="100"/><delta name="MAX_FOOD" amount="50"/>
    protected static string Deltas(string pairs)
    {
        string xml = string.Empty;
        string[] parts = pairs.Split(' ');
        for (int i = 0; i + 1 < parts.Length; i += 2)
        {
            xml += "<delta name=\"" + parts[i] + "\" amount=\"" + parts[i + 1] + "\"/>";
        }
        return xml;
    }

    protected void Town(string entities, string sections = "")
    {
        string effects = string.Empty;
        foreach (string e in Effects)
        {
            effects += "<effect name=\"" + e + "\"><particle path=\"" + e + "\" sizeMax=\"100\"/></effect>";
        }
        // The camera's zoom from the configuration: 384 world units over the 768-pixel-high screen.
        string camera = "<var attrib=\"CAMERA_SOFT_CLOSE_ZOOM\" value=\"384\"/><var attrib=\"CAMERA_DEFAULT_ZOOM\" value=\"384\"/><var attrib=\"CAMERA_HARD_CLOSE_ZOOM\" value=\"100\"/><var attrib=\"CAMERA_HARD_FAR_ZOOM\" value=\"1000\"/>";
        sections = sections.Contains("<globalVars>") ? sections.Replace("<globalVars>", "<globalVars>" + camera) : sections + "<globalVars>" + camera + "</globalVars>";
        // The move arrows a selected building shows.
        string images = "<images><image id=\"multidropArrowUp\" type=\"static_image\" collection=\"ui\" collectionId=\"arrow_up\"/>" +
            "<image id=\"multidropArrowDown\" type=\"static_image\" collection=\"ui\" collectionId=\"arrow_down\"/></images>";
        AtHome(7, "<entities>" + entities + "</entities><particleEffects>" + effects + "</particleEffects>" + images + sections);
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        SetField(LocMgr.instance, "loaded", true);

        // InitCore's part
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        GameInputArbitrator input = new GameInputArbitrator();
        SetField(main, "m_inputArbitrator", input);
        input.Init();
        // The scene's no-troop-zone overlay
        main.noTroopsZoneManager = new GameObject("NoTroopZoneRender");
        main.noTroopsZoneManager.SetActive(false);
        GameObject zoneMesh = new GameObject("zones");
        zoneMesh.AddComponent<MeshFilter>();
        zoneMesh.AddComponent<MeshRenderer>();
        main.noTroopsZoneManager.AddComponent<NoTroopsZoneManager>().displayObject = zoneMesh;
        main.noTroopsZoneManager.SetActive(true);
        main.gameObject.AddComponent<RailsMgr>();
        Call(main, "CreateOtherGameSystems");
        Dictionary<ParticleVariationConfig, GameObject> particles = (Dictionary<ParticleVariationConfig, GameObject>)GetField(ParticleEffectsMgr.instance, "m_prefabs");
        foreach (ParticleConfig effect in Main.gameConfig.particles.Values)
        {
            GameObject particle = new GameObject(effect.particleName.ToString());
            particle.AddComponent<ParticleSystem>();
            particle.SetActive(false);
            particles[effect.variations[0]] = particle;
        }
        // SharedInitOtherGameSystems' part
        main.battleMgr.Init();
        SpellMgr.instance.Init(pm);
        main.m_world.Init(60, 60);
        Util.SetWorld(main.m_world);
        main.troopMgr.Init();
        AchievementMgr.instance.Init(Main.gameConfig.achievements);
        QuestMgr.instance.Init(Main.gameConfig.quests);
        main.battleMgr.Reset();
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        GlobalVars.isWorldFinishedPopulating = true;

        WinMgr winMgr = new GameObject("WinMgr").AddComponent<WinMgr>();
        MarketWinController market;
        UIPrefabFactory prefabs = new GameObject("UIPrefabs").AddComponent<UIPrefabFactory>();
        foreach (FieldInfo field in typeof(UIPrefabFactory).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(prefabs, field.Name.StartsWith("progressBar") ? ProgressBarPrefab() :
                    field.Name == "selectedInfoWin" ? ScreenPrefab<SelectedInfoWinController>(field.Name) : IconPrefab(field.Name));
            }
        }
        SetField(winMgr, "m_uiPrefabs", prefabs);
        // The message labels, as the UI asset manager caches its prefabs.
        Dictionary<string, GameObject> windows = (Dictionary<string, GameObject>)GetField(typeof(UIAssetMgr), "prefabs");
        foreach (string label in new[] { "AgeUpLabel", "GlobalMessageLabel" })
        {
            GameObject window = new GameObject(label);
            window.AddComponent<UILabel>();
            window.SetActive(false);
            windows[label] = window;
        }
        HudWinController hud = new GameObject("HudWin").AddComponent<HudWinController>();
        Widgets(hud);
        SetField(winMgr, "m_hudWin", hud);
        // The windows these jobs look at, closed.
        SetField(market = ScreenPrefab<MarketWinController>("MarketWin").GetComponent<MarketWinController>(), "m_isInitialized", true);
        SetField(winMgr, "m_marketWin", market);
        SetField(winMgr, "m_libraryWin", ScreenPrefab<LibraryTreeWinController>("LibraryTreeWin").GetComponent<LibraryTreeWinController>());
        SetField(winMgr, "m_researchWin", ScreenPrefab<ResearchWinController>("ResearchWin").GetComponent<ResearchWinController>());
        ActionWinController actions = new GameObject("ActionWin").AddComponent<ActionWinController>();
        actions.titleLabel = new GameObject("title").AddComponent<UILabel>();
        actions.titleLabelBacking = new GameObject("backing");
        SetField(actions, "titleTween", actions.titleLabel.gameObject.AddComponent<TweenAlpha>());
        SetField(actions, "titleBackingTween", actions.titleLabelBacking.AddComponent<TweenAlpha>());
        SetField(actions, "hud", new GameObject("hud").AddComponent<TweenPosition>());
        FieldInfo children = typeof(ActionWinController).GetField("m_currentChildren", Any);
        children.SetValue(actions, Activator.CreateInstance(children.FieldType));
        SetField(actions, "m_instance", actions);
        actions.gameObject.SetActive(false);
        Mute(typeof(Main), "updateHud");
    }

    static GameObject ProgressBarPrefab()
    {
        GameObject bar = new GameObject("progressBar");
        bar.AddComponent<ProgressBarController>();
        bar.AddComponent<UIPanel>();
        bar.AddComponent<UISlider>();
        new GameObject("Foreground").AddComponent<UISprite>().transform.parent = bar.transform;
        new GameObject("Label").AddComponent<UILabel>().transform.parent = bar.transform;
        bar.SetActive(false);
        return bar;
    }

    // The screen's plain widgets (objects, labels, sprites, tweens), as its prefab would hold them.
    protected static void Widgets(MonoBehaviour screen)
    {
        foreach (FieldInfo field in screen.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (field.GetValue(screen) as UnityEngine.Object != null)
            {
                continue;
            }
            if (type == typeof(GameObject))
            {
                field.SetValue(screen, new GameObject(field.Name));
            }
            else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && (type.Name.StartsWith("UI") || type.Name.StartsWith("Tween")))
            {
                field.SetValue(screen, new GameObject(field.Name).AddComponent(type));
            }
        }
    }

    protected static GameObject ScreenPrefab<T>(string name) where T : MonoBehaviour
    {
        GameObject screen = new GameObject(name);
        screen.SetActive(false);
        Widgets(screen.AddComponent<T>());
        return screen;
    }

    // A guitar pick or other marker: an object with an IconSprite child.
    static GameObject IconPrefab(string name)
    {
        GameObject icon = new GameObject(name);
        new GameObject("IconSprite").AddComponent<UISprite>().transform.parent = icon.transform;
        icon.SetActive(false);
        return icon;
    }

    // A saved entity as the game loads it from the objects blob (CreateEntityByConfig with its saved
    // data), then added to the simulation as InitializeNewWorld does.
    protected EntityController Place(TagEnum id, float x, float y, int level = 1)
    {
        Dictionary<string, object> body = new Dictionary<string, object>
        {
            { "positionX", x }, { "positionY", y }, { "positionZ", 0f },
        };
        Dictionary<string, object> upgrade = new Dictionary<string, object>
        {
            { "level", level.ToString() }, { "nextState", UpgradeHelper.STATE_IDLE }, { "m_startTime", "0" },
        };
        Dictionary<string, object> saved = new Dictionary<string, object>
        {
            { "components", new[]
                {
                    new Dictionary<string, object> { { "componentType", "IsoBody" }, { "data", body } },
                    new Dictionary<string, object> { { "componentType", "EntityController" }, { "data", new Dictionary<string, object> { { "upgradeHelper", upgrade } } } },
                }
            },
        };
        EntityController ec = GameObjectFactory.CreateEntityByConfig(id, pm, saved);
        ec.OnPreAddedToSimulation();
        main.AddToSimulation(ec);
        main.ProcessAddToSimulationQueueNow();
        return ec;
    }

    // Moves the game clock on by the given seconds.
    protected void Wait(double seconds)
    {
        main.SetTimeOffset((double)GetField(typeof(Main), "timeOffset") + seconds);
    }
}

// The player 1 at home at the given age, as the shop, activity, quest, achievement, tutorial and mail tests
// need it: Main's frames off, the strings loaded with none known (a misc message reads as its id), RailsMgr,
// the citizens, the (empty) achievement and quest managers, the UI root and the window manager with a LAYP
// window that is not initialised (its UpdateUI then does nothing). Server is the local game server.
public abstract class HomeTest : TownTest
{
    protected LocalServer Server
    {
        get { return host; }
    }

    protected Main Home(string sections = "", int age = 3)
    {
        AtHome(1, sections);
        main.enabled = false;
        main.pm.attribs.attribs["AGE"] = age.ToString();
        SetField(LocMgr.instance, "loaded", true);
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        main.gameObject.AddComponent<RailsMgr>();
        main.citizenManager = main.gameObject.AddComponent<CitizenManager>();
        AchievementMgr.instance = new AchievementMgr();
        QuestMgr.instance = new QuestMgr();
        TimedQuestMgr.instance = new TimedQuestMgr();
        main.uiRoot = new GameObject("UIRoot");
        SetField(Windows(), "m_laypWin", new GameObject("LAYPWin").AddComponent<LAYPWinController>());
        return main;
    }

    // Where a cash purchase goes: the SDK stand-in, and the crown-purchase window it refreshes, closed.
    protected static SDK Billing()
    {
        SetField(WinMgr.GetInstance(), "m_purchaseCrownWin", new GameObject("CrownPurchaseWin").AddComponent<CrownPurchaseWinController>());
        WinMgr.GetInstance().purchaseCrownWin.gameObject.SetActive(false);
        return SDK.Instance;
    }
}

// The player 42 at home for the layout, nation name, trade, hero, equipment and bag tests: a fresh player
// model, the 60x60 world grid, rails and citizens; the strings are the pre-config table's (Messages).
public abstract class HomeTownTest : TownTest
{
    protected const string House =
        "<entity id=\"house\"><components><component type=\"Tag\"><tags><tag value=\"building\"/><tag value=\"moveable\"/>" +
        "<tag value=\"path_blocker\"/></tags></component><component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/>" +
        "<component type=\"Display\"/></components></entity>";

    protected Main Town(string sections = "")
    {
        AtHome(42, sections);
        main.pm.PlayerModelReset();
        main.m_world = new World();
        main.m_world.Init(60, 60);
        Util.SetWorld(main.m_world);
        main.gameObject.AddComponent<RailsMgr>();
        main.citizenManager = main.gameObject.AddComponent<CitizenManager>();
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        return main;
    }

    // The game server the town saves to; its batch holds the saves.
    protected ServerNXMREST Server()
    {
        return main.GetServer();
    }

    // An entity of the configuration placed at pos and added to the simulation as the game does.
    protected EntityController Place(TagEnum id, Vector3 pos)
    {
        EntityController ec = GameObjectFactory.CreateEntityByConfig(id, main.pm);
        ec.ForcePosition(pos);
        main.AddToSimulation(ec);
        main.ProcessAddToSimulationQueueNow();
        return ec;
    }

    // The window manager with the chat, equipment and global message windows its prefabs would give.
    protected new WinMgr Windows()
    {
        WinMgr winMgr = TownTest.Windows();
        SetField(winMgr, "m_chatWin", new GameObject("ChatWin").AddComponent<ChatWinController>());
        GameObject equipmentWin = new GameObject("EquipmentWin");
        equipmentWin.SetActive(false);
        SetField(winMgr, "m_equmentWin", equipmentWin);
        return winMgr;
    }

    // The game's messages for the keys given (key, text, key, text ...), as the pre-config table
    // of the language en-us holds them before the full localisation is loaded.
    protected void Messages(params string[] pairs)
    {
        System.Text.StringBuilder csv = new System.Text.StringBuilder();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            csv.Append(pairs[i]).Append(",\"").Append(pairs[i + 1]).Append("\"\n");
        }
        Resource("Loc/pre-en-us.csv", csv.ToString());
        LocMgr.instance.SetLanguage("en-us");
        PreConfigLocMgr.instance.Load("en-us");
    }

    // A text resource the game loads with Resources.Load, written beside the tests for one test.
    protected static void Resource(string name, string text)
    {
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }
}

// The player 4711 "Me" for the alliance, chat, world war and league tests, in alliance clanId (-1:
// in none), with a loaded localisation of the given "id,\"text\"" lines (a misc message without a string
// shows its id) and the world war manager.
public abstract class SocialTest : TownTest
{
    protected const int MyId = 4711;

    protected Main NewPlayer(int clanId = -1, string sections = "", string strings = "")
    {
        AtHome(MyId, sections);
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        string file = IOUtil.GetLocalFilePath("en-us.csv", LocMgr.LOCALIZATION_GAME_LOCATION);
        File.WriteAllText(file, "id,text\n" + strings);
        LocMgr.instance.SetLanguage("en-us");
        Assert.True(LocMgr.instance.Load(false));
        File.Delete(file);
        main.player.id.name = "Me";
        main.pm.id = main.player.id;
        main.pm.attribs.attribs[PlayerModel.ATTRIB_ALLIANCE_ID] = clanId.ToString();
        main.worldWarMgr = new WorldWarMgr();
        return main;
    }

    // The window manager with the alliance window's unseen-message counter, as the HUD has it.
    protected static WinMgr NewWinMgr()
    {
        WinMgr winMgr = new GameObject("WinMgr").AddComponent<WinMgr>();
        LAYPWinController layp = new GameObject("LAYPWin").AddComponent<LAYPWinController>();
        SetField(layp, "chatNotifSprite", new GameObject("chatNotif"));
        SetField(layp, "chatNotifLabel", new GameObject("chatNotifLabel").AddComponent<UILabel>());
        SetField(winMgr, "m_laypWin", layp);
        return winMgr;
    }
}
