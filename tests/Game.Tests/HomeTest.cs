// Base of the shop, activity, quest, achievement, tutorial and mail tests: a player at home in the
// town, as the login leaves it, with the game's server pointed at a server on this machine.
// - Home(sections, age) loads the configuration (every analytics event type filtered out by the
//   configuration's own analytics filters, so none is sent) and adds Main with a fresh player model
//   at the given age, the player, the tag query, the misc messages, the local statistics, the
//   server, RailsMgr, the citizens, the (empty) achievement and quest managers, the UI root and a
//   WinMgr with a global message label and a LAYP window that is not initialised (its UpdateUI
//   then does nothing). The strings count as loaded with none known: a misc message reads as its
//   id. Main itself is disabled, so its Update and FixedUpdate (which need the scene) don't run.
// - The server is the game's ServerNXMREST, signed in as player 1 on API v1, with ServerInitValues
//   pointing at Server, a local HttpListener that records every request and answers with
//   Answer(path, body). Requests go out at once; their replies come back on the engine's frames,
//   so Pump(done) runs frames (and the server's Update, as Main.Update does) until done().
// - Dispose puts back the statics these tests set (AchievementMgr, QuestMgr, LocMgr, the queued
//   global messages, ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public abstract class HomeTest : GameTest, IDisposable
{
    // Every analytics event type the game sends, each filtered out by the configuration.
    static readonly string NoAnalytics = "<analytics>" + string.Join("", Array.ConvertAll(new[]
    {
        "alliance", "alliance_user", "battle_defense_stats", "battle_funnel_pvp", "battle_load", "battle_pvp", "building",
        "dialog", "econ_earn", "econ_spend", "error", "event", "experiment", "funnel_ftue", "funnel_load", "funnel_payment",
        "league", "load", "memory_error", "notification_click", "quest", "revenue", "server", "shield", "uid", "user",
        "user_network", "war", "war_user",
    }, type => "<filter event=\"om_" + type + "\"/>")) + "</analytics>";

    protected Main main;
    protected LocalGameServer Server;
    protected Func<string, string, string> Answer = (path, body) => "{\"status_code\":200,\"data\":{}}";

    protected Main Home(string sections = "", int age = 3)
    {
        main = NewMain();
        LoadConfig(NoAnalytics + sections);
        main.miscMessagesMgr = new MiscMessageMgr();
        SetField(LocMgr.instance, "loaded", true);
        GlobalVars.localStatisticser = new LocalStatistics();
        GlobalVars.localStatisticser.Init(null);
        main.pm = new PlayerModel();
        main.pm.attribs.attribs["AGE"] = age.ToString();
        main.tagQuery = new TagQuery();
        main.player = new Player();
        main.player.id = new PlayerID();
        main.player.id.id = 1;
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        main.enabled = false;
        main.gameObject.AddComponent<RailsMgr>();
        main.citizenManager = main.gameObject.AddComponent<CitizenManager>();
        AchievementMgr.instance = new AchievementMgr();
        QuestMgr.instance = new QuestMgr();
        TimedQuestMgr.instance = new TimedQuestMgr();
        Server = new LocalGameServer((path, body) => Answer(path, body));
        ServerNXMREST server = new ServerNXMREST();
        ServerInitValues values = new ServerInitValues();
        values.baseURL = Server.Url + "/";
        values.noticeURL = Server.Url + "/";
        values.appURLPrefix = "callalio/";
        values.appVersion = "1";
        values.buildHash = "1";
        server.Init(values);
        // Signed in as player 1 on API v1, as SingleLogin and its reply leave the session.
        SetField(GetField(server, "m_dataTransfer"), "m_fuzzeduuid", FuzzedInt.Create(ref ServerDataTransferNXMREST.idCoefficients, 1));
        SetField(GetField(server, "m_dataTransfer"), "serverVersionString", "v1/");
        SetField(main, "m_server", server);
        main.uiRoot = new GameObject("UIRoot");
        WinMgr win = new GameObject("WinMgr").AddComponent<WinMgr>();
        SetField(win, "m_laypWin", new GameObject("LAYPWin").AddComponent<LAYPWinController>());
        GameObject messages = new GameObject("GlobalMessageLabel");
        new GameObject("Label").AddComponent<UILabel>().transform.parent = messages.transform;
        SetField(win, "m_globalMessageWin", messages);
        return main;
    }

    // Runs frames and the server's Update until done() or about two seconds have passed.
    protected void Pump(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++)
        {
            EngineLoop.Step();
            main.GetServer().Update();
            Thread.Sleep(10);
        }
    }

    protected static object GetField(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    protected static void SetField(object target, string name, object value)
    {
        Type type = target is Type ? (Type)target : target.GetType();
        FieldInfo field = null;
        for (; field == null && type != null; type = type.BaseType)
        {
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        }
        field.SetValue(target is Type ? null : target, value);
    }

    public new void Dispose()
    {
        base.Dispose();
        if (Server != null)
        {
            Server.Dispose();
        }
        AchievementMgr.instance = null;
        QuestMgr.instance = null;
        TimedQuestMgr.instance = null;
        SetField(typeof(WinMgr), "m_instance", null);
        SetField(typeof(PackageConfig), "s_instance", null);
        SetField(typeof(RailsMgr), "instance", null);
        SetField(typeof(LocMgr), "m_instance", null);
        SetField(typeof(SpecialDealMgr), "m_instance", null);
        SetField(typeof(SpecialDealMgr), "m_currentDealID", -1);
        AssemblyCSharp.OnlineSDK.PayAnswersPaid = false;
        ((Queue<KeyValuePair<string, Action>>)typeof(GlobalMessage).GetField("m_messages", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        SetField(typeof(GlobalMessage), "m_isPlaying", false);
        ((Dictionary<string, GameObject>)typeof(UIAssetMgr).GetField("prefabs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    public sealed class LocalGameServer : IDisposable
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly Func<string, string, string> m_answer;
        readonly List<string> m_requests = new List<string>();
        public readonly string Url;

        public LocalGameServer(Func<string, string, string> answer)
        {
            m_answer = answer;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            m_listener.Prefixes.Add(Url + "/");
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        // Path and query, then the body, of each request so far.
        public List<string> Requests
        {
            get
            {
                lock (m_requests)
                {
                    return new List<string>(m_requests);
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
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string path = context.Request.Url.PathAndQuery;
                lock (m_requests)
                {
                    m_requests.Add(path + " " + body);
                }
                try
                {
                    string reply = m_answer(path, body);
                    context.Response.StatusCode = reply == null ? 404 : 200;
                    byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The test ended and closed the listener meanwhile.
                }
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
