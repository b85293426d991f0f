// Support shared by the alliance, chat, world war and league tests (J25-J30): a player in a Main
// with a loaded configuration and localisation, the game's server object logged in to a local
// game server, and the statics these tests touch put back afterwards.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public abstract class SocialTest : GameTest, IDisposable
{
    protected const int MyId = 4711;

    /// <summary>
    /// Main with the local player 4711 "Me", who is in alliance clanId (-1: in none), over the
    /// configuration with the given sections (a worldWar section replaces the default one), and
    /// a loaded localisation of the given "id,\"text\"" lines (a misc message without a string
    /// shows its id).
    /// </summary>
    protected static Main NewPlayer(int clanId = -1, string sections = "", string strings = "")
    {
        Main main = NewMain();
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        main.miscMessagesMgr = new MiscMessageMgr();
        System.Xml.XmlDocument config = ConfigXml(sections);
        System.Xml.XmlNodeList worldWar = config.DocumentElement.SelectNodes("worldWar");
        if (worldWar.Count > 1)
        {
            config.DocumentElement.RemoveChild(worldWar[0]);
        }
        LoadConfig(config);
        string file = IOUtil.GetLocalFilePath("en-us.csv", LocMgr.LOCALIZATION_GAME_LOCATION);
        File.WriteAllText(file, "id,text\n" + strings);
        LocMgr.instance.SetLanguage("en-us");
        Assert.True(LocMgr.instance.Load(false));
        File.Delete(file);
        main.player = new Player();
        main.player.id = new PlayerID { id = MyId, name = "Me" };
        main.pm = new PlayerModel();
        main.pm.id = main.player.id;
        main.pm.attribs.attribs[PlayerModel.ATTRIB_ALLIANCE_ID] = clanId.ToString();
        main.psm = new PlayerStatusModel();
        main.worldWarMgr = new WorldWarMgr();
        return main;
    }

    /// <summary>
    /// The window manager with the alliance window's unseen-message counter, as the HUD has it.
    /// </summary>
    protected static WinMgr NewWinMgr()
    {
        WinMgr winMgr = new GameObject("WinMgr").AddComponent<WinMgr>();
        LAYPWinController layp = new GameObject("LAYPWin").AddComponent<LAYPWinController>();
        SetField(layp, "chatNotifSprite", new GameObject("chatNotif"));
        SetField(layp, "chatNotifLabel", new GameObject("chatNotifLabel").AddComponent<UILabel>());
        SetField(winMgr, "m_laypWin", layp);
        return winMgr;
    }

    protected static void SetField(object target, string name, object value)
    {
        Type type = target as Type ?? target.GetType();
        FieldInfo field = null;
        for (; field == null && type != null; type = type.BaseType)
        {
            field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }
        field.SetValue(target is Type ? null : target, value);
    }

    protected static object GetField(object target, string name)
    {
        Type type = target as Type ?? target.GetType();
        FieldInfo field = null;
        for (; field == null && type != null; type = type.BaseType)
        {
            field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }
        return field.GetValue(target is Type ? null : target);
    }

    public new void Dispose()
    {
        Cyletix.Chat.CTChat.OnApplicationQuit();
        SetField(typeof(WinMgr), "m_instance", null);
        SetField(typeof(LocMgr), "m_instance", null);
        SetField(typeof(LeagueMgr), "m_instance", null);
        LtDebugObject.Instance = null;
        AchievementMgr.instance = null;
        QuestMgr.instance = null;
        SetField(typeof(Analytics), "Events", new Dictionary<ulong, AnalyticsEvent>());
        if (LTGame.NetworkManager.Connector != null)
        {
            LTGame.NetworkManager.Connector.Disconnect();
            typeof(LTGame.NetworkManager).GetProperty("Connector").SetValue(null, null);
        }
        SetField(typeof(GlobalMessage), "m_messages", new Queue<KeyValuePair<string, Action>>());
        SetField(typeof(GlobalMessage), "m_isPlaying", false);
        base.Dispose();
    }

    /// <summary>
    /// The messages waiting to be shown to the player.
    /// </summary>
    protected static List<string> GlobalMessages()
    {
        List<string> texts = new List<string>();
        foreach (KeyValuePair<string, Action> message in (Queue<KeyValuePair<string, Action>>)GetField(typeof(GlobalMessage), "m_messages"))
        {
            texts.Add(message.Key);
        }
        return texts;
    }
}

/// <summary>
/// A game server on 127.0.0.1 for the tests: each request is recorded and answered with the text
/// the test's function gives (HTTP 200), on a thread of its own. A null answer holds the reply
/// back until Release.
/// </summary>
sealed class LocalGameServer : IDisposable
{
    public sealed class Request
    {
        public string Path;
        public string Body;
    }

    const string LoginReply = "{\"status_code\":200,\"data\":{\"session_id\":\"s1\",\"userId\":4711,\"api_version\":1}}";

    readonly HttpListener m_listener = new HttpListener();
    readonly Func<Request, string> m_answer;
    readonly ManualResetEvent m_release = new ManualResetEvent(false);
    readonly List<Request> m_requests = new List<Request>();
    ServerNXMREST m_rest;
    public readonly string Url;

    public LocalGameServer(Func<Request, string> answer)
    {
        m_answer = answer;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        m_listener.Prefixes.Add(Url);
        m_listener.Start();
        Thread thread = new Thread(Serve);
        thread.IsBackground = true;
        thread.Start();
    }

    public List<Request> Requests
    {
        get
        {
            lock (m_requests)
            {
                return new List<Request>(m_requests);
            }
        }
    }

    void Serve()
    {
        while (m_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = m_listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
        }
    }

    void Answer(HttpListenerContext context)
    {
        Request request = new Request { Path = WebUtility.UrlDecode(context.Request.Url.PathAndQuery) };
        using (StreamReader reader = new StreamReader(context.Request.InputStream))
        {
            request.Body = WebUtility.UrlDecode(reader.ReadToEnd());
        }
        string answer = request.Path.Contains("login/login") ? LoginReply : m_answer(request);
        if (answer == null)
        {
            m_release.WaitOne(5000);
            answer = m_answer(request) ?? string.Empty;
        }
        lock (m_requests)
        {
            m_requests.Add(request);
        }
        try
        {
            byte[] reply = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = 200;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Lets the replies held back go (their answer function is asked again).
    /// </summary>
    public void Release()
    {
        m_release.Set();
    }

    /// <summary>
    /// The game's server object pointed at this server, with the values Main.InitServer gives it,
    /// set on main and logged in as the player; Requests start after the login.
    /// </summary>
    public ServerNXMREST Connect(Main main)
    {
        ServerNXMREST rest = new ServerNXMREST();
        ServerInitValues values = new ServerInitValues();
        values.apiVersion = 2;
        values.baseURL = Url;
        values.chatURL = Url;
        values.noticeURL = Url;
        values.appURLPrefix = "callalio/";
        values.wwURL = Url + "snc/v1/worldwar/hitme";
        values.appVersion = "1";
        values.configVersion = "2";
        values.buildHash = "1";
        rest.Init(values);
        typeof(Main).GetField("m_server", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, rest);
        m_rest = rest;
        bool loggedIn = false;
        rest.SingleLogin(main.player.id.id, "device", 1, 0, string.Empty, 0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "ENGLISH", 0, string.Empty,
            (status, data) => loggedIn = status == 200);
        Assert.True(StepUntil(() => loggedIn));
        lock (m_requests)
        {
            m_requests.Clear();
        }
        return rest;
    }

    /// <summary>
    /// Runs frames, and the server object's queues as Main.Update does, until done is true, for at
    /// most five seconds.
    /// </summary>
    public bool StepUntil(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 5000)
        {
            EngineLoop.Step();
            m_rest.Update();
            Thread.Sleep(1);
        }
        return done();
    }

    public void Dispose()
    {
        m_release.Set();
        m_listener.Close();
    }
}
