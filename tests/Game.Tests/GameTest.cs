// Harness shared by the tests. The engine stand-in is static, so xunit runs the tests one at a time, in
// an order of classes that changes from run to run: each test starts and ends clean (Reset).
// - A test class derives from GameTest (or from a base below). Before and after each test: a fresh
//   engine (EngineLoop.Reset: every object destroyed, no coroutine left; HTTP replies still on their
//   way are dropped), no log callbacks, the Lua environment closed, Main's and GlobalVars' statics and
//   those of the game's static registries (GameObjectFactory pools, GlobalMessage, Analytics events,
//   UIAssetMgr caches, MainThreadQueue) as at start, every Singleton<T>/SingletonMono<T> and every
//   lazily made instance (LocMgr, WinMgr, QuestMgr ... any static field of a class's own type that
//   is null at the start) cleared, the billing stand-in unpaid, hooks set by Mute removed, the
//   persistent data folder, PlayerPrefs and the test-written Resources folder emptied, and the
//   local servers a test made through Serve closed. A test sets what it needs; it puts back nothing.
// - LoadConfig("<section>...</section>") reads Data/config.xml, the least that GameConfig.Initialize
//   takes (the worldWar entries), plus the sections given, as Main.InitConfigs does: binary XML,
//   Tag.StaticInit (InitCore's), GlobalVars.Init on globalVars, Initialize into Main.gameConfig.
// - NewMain() adds the Main component to a GameObject "Main" as the player does. Awake sets
//   Main.GetInstance(), then stops at the scene object BuildVersion that is not there (the exception is
//   logged, and Main's Update logs more each frame: set main.enabled = false unless its frames are
//   wanted). Set the public fields a test needs on it: pm, tagQuery, m_world ... DBG.Log needs a Main.
//   Main's Awake registers DBG's log callback, so a test that captures the log registers after it.
// - The game server: Serve((path, body) => reply) starts a LocalServer (LocalServer.cs) on this
//   machine; NewServer(main, url) gives Main the game's ServerNXMREST as Main.InitServer builds it
//   for that host (not signed in, as before the login); Connect(main, server, playerId) does the
//   same and signs the player in as the login reply does (session s1, API v1). Replies arrive on the
//   engine's frames: RunUntil(done) runs frames and the server's queues (as Main.Update does) until
//   done() holds or ten seconds have passed, and returns done().
// - Bases: BootTest (BootTests.cs) is the start path before the login; TownTest (TownTest.cs) is the
//   player at home, with HomeTest, HomeTownTest and SocialTest as its setups for the other groups.
// - GetField/SetField read and write a field of any access (a Type for a static one), Call calls a
//   method of any access, Mute silences a method through its hotfix hook, GlobalMessages lists the
//   global messages shown and queued, Data("x") is the path of Data/x (copied beside the tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Xml;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    const BindingFlags Statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly;

    // The game's registries whose statics all go back to their first values.
    static readonly Type[] s_registries =
    {
        typeof(GlobalVars), typeof(Main), typeof(GameObjectFactory), typeof(GlobalMessage), typeof(Analytics),
        typeof(UIAssetMgr), typeof(MainThreadQueue), typeof(SpecialDealMgr),
    };
    static List<FieldInfo> s_instances;
    static readonly List<FieldInfo> s_muted = new List<FieldInfo>();
    readonly List<LocalServer> m_servers = new List<LocalServer>();

    protected GameTest()
    {
        Reset();
    }

    public void Dispose()
    {
        m_servers.ForEach(s => s.Dispose());
        Reset();
    }

    protected static string Data(string name)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
    }

    protected static XmlDocument ConfigXml(string sections = "")
    {
        XmlDocument xml = new XmlDocument();
        xml.Load(Data("config.xml"));
        XmlDocument extra = new XmlDocument();
        extra.LoadXml("<config>" + sections + "</config>");
        foreach (XmlNode node in extra.DocumentElement.ChildNodes)
        {
            xml.DocumentElement.AppendChild(xml.ImportNode(node, true));
        }
        return xml;
    }

    protected static GameConfig LoadConfig(string sections = "")
    {
        return LoadConfig(ConfigXml(sections));
    }

    protected static GameConfig LoadConfig(XmlDocument xml)
    {
        BXmlDocument built = new BXmlDocument();
        built.Load(xml);
        MemoryStream file = new MemoryStream();
        built.Save(file);
        file.Position = 0;
        BXmlDocument doc = new BXmlDocument();
        Assert.True(doc.Load(file));
        Tag.StaticInit();
        Main.gameConfig = new GameConfig();
        GlobalVars.Init(doc.Root.FindChild("globalVars"));
        GameConfig.Initialize(Main.gameConfig, doc);
        return Main.gameConfig;
    }

    protected static Main NewMain()
    {
        return new GameObject("Main").AddComponent<Main>();
    }

    // A local server answering with the handler, closed when the test ends.
    protected LocalServer Serve(Func<string, string, object> answer)
    {
        LocalServer server = new LocalServer(answer);
        m_servers.Add(server);
        return server;
    }

    // The game server object of Main.InitServer, with every host (login, chat, notices, files, world
    // war) at url, set on main.
    protected static ServerNXMREST NewServer(Main main, string url)
    {
        ServerInitValues values = main.SetBaseAndWwUrl(new ServerInitValues(), url);
        values.chatURL = values.noticeURL = values.s3URL = values.baseURL;
        values.apiVersion = 2;
        values.appURLPrefix = "callalio/";
        values.appVersion = "1";
        values.configVersion = "2";
        values.buildHash = "1";
        ServerNXMREST server = new ServerNXMREST();
        server.Init(values);
        SetField(main, "m_server", server);
        PlayerStatusQuery.SetServer(server);
        if (main.buildVersion == null)
        {
            main.buildVersion = new GameObject("BuildVersion").AddComponent<BuildVersion>();
        }
        return server;
    }

    // NewServer at the local server, signed in as the player, as the login reply leaves the session.
    protected static ServerNXMREST Connect(Main main, LocalServer server, int playerId)
    {
        ServerNXMREST rest = NewServer(main, server.Url);
        SetField(rest.m_dataTransfer, "m_fuzzeduuid", FuzzedInt.Create(ref ServerDataTransferNXMREST.idCoefficients, playerId));
        rest.m_dataTransfer.QueryServerVersionCallback(new Dictionary<string, object> { { "api_version", 1 }, { "session_id", "s1" }, { "userId", playerId } });
        return rest;
    }

    // Frames of frameTime seconds, with the game server's queue update that Main.Update makes, until
    // done() holds or ten seconds have passed.
    protected static bool RunUntil(Func<bool> done, float frameTime = 1f / 30f)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < end)
        {
            EngineLoop.Step(frameTime);
            if (Main.GetInstance() != null && Main.GetInstance().GetServer() != null)
            {
                Main.GetInstance().GetServer().Update();
            }
            Thread.Sleep(1);
        }
        return done();
    }

    // A new object of the given name under parent, carrying a T.
    protected static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // The values of a query (name=value&...), each unescaped as a form value is.
    protected static Dictionary<string, string> Parameters(string url)
    {
        Dictionary<string, string> p = new Dictionary<string, string>();
        foreach (string pair in url.Split('&'))
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            p[kv[0]] = System.Uri.UnescapeDataString(kv[1].Replace("+", " "));
        }
        return p;
    }

    // Runs act in the named culture, as on a phone set to that language, then restores the thread's.
    protected static void InCulture(string name, Action act)
    {
        System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
            act();
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    protected static object GetField(object target, string name)
    {
        return Field(target, name).GetValue(target is Type ? null : target);
    }

    protected static void SetField(object target, string name, object value)
    {
        Field(target, name).SetValue(target is Type ? null : target, value);
    }

    static FieldInfo Field(object target, string name)
    {
        FieldInfo field = null;
        for (Type type = target as Type ?? target.GetType(); field == null && type != null; type = type.BaseType)
        {
            field = type.GetField(name, Any);
        }
        return field;
    }

    protected static object Call(object target, string method, params object[] args)
    {
        MethodInfo info = Array.Find(target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public),
            m => m.Name == method && m.GetParameters().Length == args.Length);
        try
        {
            return info.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    // Silences a method through its hotfix hook, as a patch would (for UI that no scene holds here).
    protected static void Mute(Type type, string method)
    {
        FieldInfo field = type.GetField("__Hitfix0_" + method, Any);
        MethodInfo invoke = field.FieldType.GetMethod("Invoke");
        ParameterExpression[] parameters = Array.ConvertAll(invoke.GetParameters(), p => Expression.Parameter(p.ParameterType));
        Expression body = invoke.ReturnType == typeof(void) ? (Expression)Expression.Empty() : Expression.Default(invoke.ReturnType);
        field.SetValue(null, Expression.Lambda(field.FieldType, body, parameters).Compile());
        s_muted.Add(field);
    }

    // The global message on screen (when there is one), then those waiting, in order.
    protected static List<string> GlobalMessages()
    {
        List<string> messages = new List<string>();
        GameObject window = WinMgr.GetInstance() == null ? null : (GameObject)GetField(WinMgr.GetInstance(), "m_globalMessageWin");
        UILabel shown = window == null ? null : window.GetComponentInChildren<UILabel>();
        if (shown != null && !string.IsNullOrEmpty(shown.text))
        {
            messages.Add(shown.text);
        }
        foreach (KeyValuePair<string, Action> message in (Queue<KeyValuePair<string, Action>>)GetField(typeof(GlobalMessage), "m_messages"))
        {
            messages.Add(message.Key);
        }
        return messages;
    }

    static void Reset()
    {
        List<FieldInfo> instances = Instances();
        EngineLoop.Reset();
        Application.RegisterLogCallback(null);
        Application.RegisterLogCallbackThreaded(null);
        object lua = GetField(typeof(LuaManager), "s_instance");
        if (lua != null)
        {
            ((XLua.LuaEnv)GetField(lua, "m_luaEnv")).Dispose();
        }
        Cyletix.Chat.CTChat.OnApplicationQuit();
        if (LTGame.NetworkManager.Connector != null)
        {
            LTGame.NetworkManager.Connector.Disconnect();
            typeof(LTGame.NetworkManager).GetProperty("Connector").SetValue(null, null);
        }
        SetField(typeof(IOUtil), "m_LocalProfile", null);
        SetField(typeof(IOUtil), "m_LocalProfileRoot", null);
        SetField(typeof(IOUtil), "m_LocalProfilePath", null);
        NativeServices.WipeNativePrompts();
        foreach (Type type in s_registries)
        {
            foreach (FieldInfo field in type.GetFields(Statics))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null)
            {
                type.TypeInitializer.Invoke(null, null);
            }
        }
        instances.ForEach(field => field.SetValue(null, null));
        s_muted.ForEach(field => field.SetValue(null, null));
        s_muted.Clear();
        AssemblyCSharp.OnlineSDK.PayAnswersPaid = false;
        CALLALIOTransferUtility.assetServer = string.Empty;
        AssetBundleDownloader.Status = AssetBundleDownloader.State.Idle;
        AssetBundleDownloader.tipTotalDownloadSize = false;
        EntityController.countByType = null;
        CellsControl.RefreshBagData = null;
        GameInputArbitrator.currentlySelectedObject = null;
        Util.SetWorld(null);
        SetField(typeof(PlayerPrefs), "s_Values", null);
        SetField(typeof(PlayerPrefs), "s_Dirty", false);
        Empty(Application.persistentDataPath);
        Empty(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"));
    }

    static void Empty(string dir)
    {
        if (Directory.Exists(dir))
        {
            foreach (string file in Directory.GetFiles(dir))
            {
                File.Delete(file);
            }
            foreach (string sub in Directory.GetDirectories(dir))
            {
                Directory.Delete(sub, true);
            }
        }
    }

    // The singletons' instances and every static field of a class's own type that is null before the
    // first test (an instance made when first asked for).
    static List<FieldInfo> Instances()
    {
        if (s_instances == null)
        {
            s_instances = new List<FieldInfo>();
            foreach (Type type in typeof(Main).Assembly.GetTypes())
            {
                Type baseType = type.BaseType;
                if (type.IsGenericTypeDefinition)
                {
                    continue;
                }
                if (baseType != null && baseType.IsGenericType
                    && (baseType.GetGenericTypeDefinition() == typeof(Singleton<>) || baseType.GetGenericTypeDefinition() == typeof(SingletonMono<>)))
                {
                    s_instances.Add(baseType.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static));
                }
                foreach (FieldInfo field in type.GetFields(Statics))
                {
                    if (!field.IsLiteral && !field.IsInitOnly && !type.IsValueType && type.IsAssignableFrom(field.FieldType) && field.GetValue(null) == null)
                    {
                        s_instances.Add(field);
                    }
                }
            }
        }
        return s_instances;
    }
}
