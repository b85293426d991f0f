// A town at the player's peaceful home for the town jobs (J08-J13), set up as the start path does: InitCore's
// part (input, RailsMgr, messages), Main.CreateOtherGameSystems itself, InitPlayer's part (player, model,
// status), SharedInitOtherGameSystems' part (world grid, troops, spells, quests), and the server layer
// (ServerNXMREST over a transport that records each request). The configuration carries the test's entities
// plus analytics filters (the game's own filter silences analytics), particle effects and camera zoom.
// Scene objects and prefabs no scene holds here are built plainly: WinMgr with the UI prefab factory
// (progress bars, guitar picks, selected-info window), the HUD and closed market/library/research windows
// (their public widgets filled), the action window, the no-troop-zone overlay, LtDebugObject. Main.updateHud
// is silenced through its hotfix hook. Entities come from GameObjectFactory.CreateEntityByConfig with saved
// data, as PreparePlayerWorld loads them; time moves through Main's time offset (Wait).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game server's side of the wire: records each request the server layer sends and never answers.
public class RecordingTransport : IServerTransport
{
    public readonly List<string> urls = new List<string>();

    public bool InitTransport(ServerInitValues initValues, Action<TimeoutRequestModel> OnTimeout) { return true; }
    public void SendRequest(ServerTransportData data, ServerCallbacks callback, bool s3 = false, bool absolute = false) { urls.Add(data.URL); }
    public void SendAbsoluteRequest(ServerTransportData data, ServerCallbacks callback) { urls.Add(data.URL); }
    public void SendAnalyticsRequest(ServerTransportData data, ServerCallbacks callback) { urls.Add(data.URL); }
    public void SetDataReceivedCallback(ServerCallbacks callback) { }
    public void CloseTransport() { }
    public int GetQueueSize() { return 0; }
    public int GetLastResponseTimeMilliseconds() { return 0; }
    public double GetMedianLatency() { return 0; }
    public string GetErrorType() { return string.Empty; }
    public string GetErrorLog() { return string.Empty; }
    public void Update() { }
    public void Reset() { }
    public void ClearAuthCache() { }
    public void SyncRequest(ServerTransportData data, ServerCallbacks callback) { urls.Add(data.URL); }
    public void EnqueueRequest(ServerTransportData data, ServerCallbacks confirmationCallback) { urls.Add(data.URL); }
    public void EnqueueRequestAbsolute(ServerTransportData data, ServerCallbacks confirmationCallback) { urls.Add(data.URL); }
    public float GetSyncDelta() { return 0f; }
    public float GetCPUTimeBehind() { return 0f; }
    public float GetWallTimeBehind() { return 0f; }
    public void SplunkLog(ServerTransportData data, ServerCallbacks callback) { }
}

public abstract class TownTest : GameTest, IDisposable
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    static readonly string[] Events =
    {
        "om_alliance", "om_alliance_user", "om_building", "om_dialog", "om_econ_earn", "om_econ_spend", "om_error", "om_event",
        "om_experiment", "om_funnel_ftue", "om_funnel_load", "om_funnel_payment", "om_league", "om_load", "om_notification_click",
        "om_quest", "om_revenue", "om_server", "om_shield", "om_uid", "om_user", "om_user_network", "om_war", "om_war_user",
    };

    // The effects the town jobs play (the particle prefabs come with the configuration's names).
    static readonly string[] Effects =
    {
        "ageUp", "animalTap", "buildingFinish", "buildingTap", "citizenTap", "crown_burst", "fireworks", "forest_clear",
        "gold_mine", "moveComplete", "fruit_particle", "food_damage", "gold_damage", "oil_damage", "on_large_rock_clear", "on_small_rock_clear",
        "on_large_tree_clear", "on_small_tree_clear",
    };

    readonly List<FieldInfo> m_muted = new List<FieldInfo>();

    protected Main main;
    protected PlayerModel pm;
    protected RecordingTransport server;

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
        ClearFactory();
        main = NewMain();
        string filters = string.Empty;
        foreach (string e in Events)
        {
            filters += "<filter event=\"" + e + "\"/>";
        }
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
        LoadConfig("<entities>" + entities + "</entities><analytics>" + filters + "</analytics><particleEffects>" + effects + "</particleEffects>" + images + sections);
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        GlobalVars.localStatisticser = new LocalStatistics();
        GlobalVars.localStatisticser.Init(null);
        typeof(LocMgr).GetField("loaded", Any).SetValue(LocMgr.instance, true);

        // InitCore's part
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        main.miscMessagesMgr = new MiscMessageMgr();
        GameInputArbitrator input = new GameInputArbitrator();
        Set(main, "m_inputArbitrator", input);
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
        typeof(Main).GetMethod("CreateOtherGameSystems", Any).Invoke(main, null);
        Dictionary<ParticleVariationConfig, GameObject> particles = Get<Dictionary<ParticleVariationConfig, GameObject>>(ParticleEffectsMgr.instance, "m_prefabs");
        foreach (ParticleConfig effect in Main.gameConfig.particles.Values)
        {
            GameObject particle = new GameObject(effect.particleName.ToString());
            particle.AddComponent<ParticleSystem>();
            particle.SetActive(false);
            particles[effect.variations[0]] = particle;
        }
        // InitPlayer's part
        main.player = new Player();
        main.player.id = new PlayerID();
        main.player.id.id = 7;
        main.pm = pm = new PlayerModel();
        main.psm = new PlayerStatusModel();
        main.player.SetPlayerStatusModel(main.psm);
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
        // InitServer's part, over a transport that records what is sent
        ServerNXMREST rest = new ServerNXMREST();
        ServerDataTransferNXMREST transfer = new ServerDataTransferNXMREST();
        server = new RecordingTransport();
        transfer.InitDataTransfer(server, new ServerInitValues());
        Set(rest, "m_dataTransfer", transfer);
        Set(main, "m_server", rest);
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
        Set(winMgr, "m_uiPrefabs", prefabs);
        // The message labels, as the UI asset manager caches its prefabs.
        Dictionary<string, GameObject> windows = (Dictionary<string, GameObject>)typeof(UIAssetMgr).GetField("prefabs", Any).GetValue(null);
        foreach (string label in new[] { "AgeUpLabel", "GlobalMessageLabel" })
        {
            GameObject window = new GameObject(label);
            window.AddComponent<UILabel>();
            window.SetActive(false);
            windows[label] = window;
        }
        HudWinController hud = new GameObject("HudWin").AddComponent<HudWinController>();
        Widgets(hud);
        Set(winMgr, "m_hudWin", hud);
        // The windows these jobs look at, closed.
        Set(market = ScreenPrefab<MarketWinController>("MarketWin").GetComponent<MarketWinController>(), "m_isInitialized", true);
        Set(winMgr, "m_marketWin", market);
        Set(winMgr, "m_libraryWin", ScreenPrefab<LibraryTreeWinController>("LibraryTreeWin").GetComponent<LibraryTreeWinController>());
        Set(winMgr, "m_researchWin", ScreenPrefab<ResearchWinController>("ResearchWin").GetComponent<ResearchWinController>());
        ActionWinController actions = new GameObject("ActionWin").AddComponent<ActionWinController>();
        actions.titleLabel = new GameObject("title").AddComponent<UILabel>();
        actions.titleLabelBacking = new GameObject("backing");
        Set(actions, "titleTween", actions.titleLabel.gameObject.AddComponent<TweenAlpha>());
        Set(actions, "titleBackingTween", actions.titleLabelBacking.AddComponent<TweenAlpha>());
        Set(actions, "hud", new GameObject("hud").AddComponent<TweenPosition>());
        FieldInfo children = typeof(ActionWinController).GetField("m_currentChildren", Any);
        children.SetValue(actions, Activator.CreateInstance(children.FieldType));
        Set(actions, "m_instance", actions);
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
    static void Widgets(MonoBehaviour screen)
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

    static GameObject ScreenPrefab<T>(string name) where T : MonoBehaviour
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
        main.SetTimeOffset((double)typeof(Main).GetField("timeOffset", Any).GetValue(null) + seconds);
    }

    // Silences a method through its hotfix hook, as a patch would (for UI that no scene holds here).
    protected void Mute(Type type, string method)
    {
        FieldInfo field = type.GetField("__Hitfix0_" + method, Any);
        MethodInfo invoke = field.FieldType.GetMethod("Invoke");
        ParameterExpression[] parameters = Array.ConvertAll(invoke.GetParameters(), p => Expression.Parameter(p.ParameterType));
        Expression body = invoke.ReturnType == typeof(void) ? (Expression)Expression.Empty() : Expression.Default(invoke.ReturnType);
        field.SetValue(null, Expression.Lambda(field.FieldType, body, parameters).Compile());
        m_muted.Add(field);
    }

    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, Any).SetValue(target, value);
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, Any).GetValue(target);
    }

    static void ClearFactory()
    {
        foreach (FieldInfo field in typeof(GameObjectFactory).GetFields(Any))
        {
            if (!field.IsLiteral && !field.IsInitOnly)
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        typeof(GameObjectFactory).TypeInitializer.Invoke(null, null);
    }

    void IDisposable.Dispose()
    {
        if (main != null && main.GameInput != null)
        {
            main.GameInput.DisableInput();
        }
        Dispose();
        foreach (FieldInfo field in m_muted)
        {
            field.SetValue(null, null);
        }
        typeof(Main).GetField("timeOffset", Any).SetValue(null, 0.0);
        typeof(LocMgr).GetField("m_instance", Any).SetValue(null, null);
        typeof(ActionWinController).GetField("m_instance", Any).SetValue(null, null);
        typeof(WinMgr).GetField("m_instance", Any).SetValue(null, null);
        ParticleEffectsMgr.instance = null;
        LtDebugObject.Instance = null;
        SpellMgr.instance = null;
        AchievementMgr.instance = null;
        TimedQuestMgr.instance = null;
        QuestMgr.instance = null;
        Util.SetWorld(null);
        GameInputArbitrator.currentlySelectedObject = null;
        ClearFactory();
        ((Dictionary<string, GameObject>)typeof(UIAssetMgr).GetField("prefabs", Any).GetValue(null)).Clear();
        typeof(GlobalMessage).GetField("m_isPlaying", Any).SetValue(null, false);
        ((Queue<KeyValuePair<string, Action>>)typeof(GlobalMessage).GetField("m_messages", Any).GetValue(null)).Clear();
    }
}
