using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// A game server, account server and resource host on this machine: it records each request (path and body)
// and answers what the test's handler returns (a string or bytes; null is a 404, except on the account
// server's /User/ paths, where it is a refused sign-in).
public sealed class LocalServer : IDisposable
{
    readonly HttpListener m_listener = new HttpListener();
    readonly Func<string, string, object> m_answer;
    readonly List<string> m_paths = new List<string>();
    readonly List<string> m_bodies = new List<string>();
    public readonly string Url;

    public LocalServer(Func<string, string, object> answer)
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

    public List<string> Paths
    {
        get { lock (m_paths) return new List<string>(m_paths); }
    }

    public string Body(string pathPart)
    {
        lock (m_paths)
        {
            int i = m_paths.FindLastIndex(p => p.Contains(pathPart));
            return i < 0 ? null : m_bodies[i];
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
            string path = context.Request.Url.PathAndQuery;
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            object reply;
            try
            {
                reply = m_answer(path, body);
            }
            catch (Exception)
            {
                reply = null;
            }
            if (reply == null && path.StartsWith("/User/"))
            {
                reply = "{\"status\":0}";
            }
            lock (m_paths)
            {
                m_paths.Add(path);
                m_bodies.Add(Plain(path, body));
            }
            byte[] bytes = reply as byte[] ?? Encoding.UTF8.GetBytes((string)reply ?? "");
            context.Response.StatusCode = reply == null ? 404 : 200;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    // The form body "data=..." as JSON text, inflated when the query says it is compressed (xo).
    static string Plain(string path, string body)
    {
        if (!body.StartsWith("data="))
        {
            return body;
        }
        string data = Uri.UnescapeDataString(body.Substring(5));
        if (path.Contains("?xo") || path.Contains("&xo"))
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(data)), CompressionMode.Decompress))
            {
                data = new StreamReader(zip).ReadToEnd();
            }
        }
        return data;
    }

    public void Dispose()
    {
        m_listener.Close();
    }
}

// The start path's scene stand-ins and clean-up shared by the boot, session, account and content tests.
public abstract class BootTest : GameTest, IDisposable
{
    readonly string m_savedData = Path.Combine(Path.GetTempPath(), "t1-persistent-" + Guid.NewGuid());

    protected BootTest()
    {
        CopyDir(Application.persistentDataPath, m_savedData);
    }

    public new void Dispose()
    {
        if (LuaEnv() != null)
        {
            LuaEnv().Dispose();
        }
        ClearStatic(typeof(LuaManager), "s_instance");
        ClearStatic(typeof(WinMgr), "m_instance");
        ClearStatic(typeof(LtDebugObject), "Instance");
        ClearStatic(typeof(DataVersion), "m_instance");
        ClearStatic(typeof(LocMgr), "m_instance");
        ClearStatic(typeof(PreConfigLocMgr), "m_instance");
        ClearStatic(typeof(PackageConfig), "s_instance");
        ClearStatic(typeof(LoginByEmail), "m_instance");
        CALLALIOTransferUtility.assetServer = string.Empty;
        ((Queue<KeyValuePair<string, Action>>)typeof(GlobalMessage).GetField("m_messages", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        typeof(GlobalMessage).GetField("m_isPlaying", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        AssetBundleDownloader.Status = AssetBundleDownloader.State.Idle;
        base.Dispose();
        if (m_resourceFile != null)
        {
            File.Delete(m_resourceFile);
        }
        Directory.Delete(Application.persistentDataPath, true);
        CopyDir(m_savedData, Application.persistentDataPath);
        typeof(PlayerPrefs).GetField("s_Values", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(PlayerPrefs).GetField("s_Dirty", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Directory.Delete(m_savedData, true);
    }

    static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
        foreach (string dir in Directory.GetDirectories(from))
        {
            CopyDir(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }

    protected static XLua.LuaEnv LuaEnv()
    {
        object manager = typeof(LuaManager).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return manager == null ? null : (XLua.LuaEnv)Get(manager, "m_luaEnv");
    }

    static void ClearStatic(Type type, string field)
    {
        FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        info.SetValue(null, null);
    }

    protected static object Call(object target, string method, params object[] args)
    {
        Type[] types = Array.ConvertAll(args, a => a.GetType());
        MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, types, null);
        try
        {
            return info.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    protected static object Get(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // The game server's ServerNXMREST, as Main.InitServer builds it, with its base URL on this machine.
    protected static ServerNXMREST NewServer(string url)
    {
        ServerNXMREST server = new ServerNXMREST();
        ServerInitValues values = new ServerInitValues();
        values.baseURL = url + "/";
        values.appURLPrefix = "callalio/";
        values.appVersion = "1";
        values.buildHash = "1";
        server.Init(values);
        return server;
    }

    // Main after Awake, with what StartInit and the scene would have given it (build version, data version,
    // messages, coroutine host, window manager with its loading windows and popups, debug object), the
    // configuration of Data/config.xml, and the game server, resource host and account server at the given URL.
    protected static Main StartedMain(string url)
    {
        Main main = NewMain();
        main.enabled = false;
        LoadConfig();
        main.pm = new PlayerModel();
        main.tagQuery = new TagQuery();
        main.buildVersion = new GameObject("BuildVersion").AddComponent<BuildVersion>();
        main.buildVersion.Init();
        Set(main, "dataVersion", DataVersion.GetInstance());
        DataVersion.GetInstance().Init();
        main.miscMessagesMgr = new MiscMessageMgr();
        main.initCoroutines = new GameObject("InitCoroutines").AddComponent<InitCoroutines>();
        GlobalVars.localStatisticser = new LocalStatistics();
        GlobalVars.localStatisticser.Init(null);
        GlobalVars.SparseMemoryMode = true;
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        WinMgr winMgr = new GameObject("WinMgr").AddComponent<WinMgr>();
        Set(winMgr, "m_loadingWin", new GameObject("LoadingWin").AddComponent<LoadingWinController>());
        LoadingGlobeWinController globe = new GameObject("loading_globe_win").AddComponent<LoadingGlobeWinController>();
        globe.versionLabel = new GameObject("version").AddComponent<UILabel>();
        Set(winMgr, "m_loadingGlobeWin", globe);
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        Set(winMgr, "m_confirmWin", NewPopup(root, "OkConfirmWin"));
        Set(winMgr, "m_okCloseWin", NewPopup(root, "OkCloseWin"));
        Set(winMgr, "m_banWin", NewPopup(root, "BanWin"));
        GameObject message = new GameObject("GlobalMessageLabel");
        new GameObject("label").AddComponent<UILabel>().transform.parent = message.transform;
        Set(winMgr, "m_globalMessageWin", message);
        if (url != null)
        {
            Set(main, "m_server", NewServer(url));
            CALLALIOTransferUtility.assetServer = url + "/res";
            SingletonMono<SDK>.Instance.accountServerUri = url;
        }
        return main;
    }

    static PopupWinController NewPopup(GameObject root, string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = root.transform;
        PopupWinController popup = go.AddComponent<PopupWinController>();
        popup.titleLabel = new GameObject("title").AddComponent<UILabel>();
        popup.doButtonLabel = new GameObject("do").AddComponent<UILabel>();
        popup.dontButtonLabel = new GameObject("dont").AddComponent<UILabel>();
        Set(popup, "bodyLabel", new GameObject("body").AddComponent<UILabel>());
        return popup;
    }

    // Loading-screen strings (Resources Loc/pre-<lang>) that answer each key with itself, as the messages
    // shown before the configuration arrives; the file is removed by the test's clean-up.
    protected void PreConfigStrings(params string[] keys)
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Loc", "pre-test.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, string.Join("\n", Array.ConvertAll(keys, k => k + ",\"" + k + "\"")));
        m_resourceFile = file;
        PreConfigLocMgr.instance.Load("test");
    }

    string m_resourceFile;

    protected static PopupWinController Popup(string field)
    {
        return (PopupWinController)Get(WinMgr.GetInstance(), field);
    }

    // Frames of 0.1 s until done (or about five seconds of real time), pumping the game server's queues as Main.Update does.
    protected static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 1000 && !done(); i++)
        {
            EngineLoop.Step(0.1f);
            if (Main.GetInstance() != null && Main.GetInstance().GetServer() != null)
            {
                Main.GetInstance().GetServer().Update();
            }
            Thread.Sleep(5);
        }
    }

    protected static void RunFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Step();
            Main.GetInstance().GetServer().Update();
            Thread.Sleep(5);
        }
    }

    protected static void Login(Main main)
    {
        main.GetType().GetMethod("SingleLogin", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
    }

    protected static string Reply(int status, string data)
    {
        return "{\"status_code\":" + status + ",\"data\":" + data + "}";
    }

    protected static byte[] Gzip(byte[] bytes)
    {
        return Util.CompressGZIP(bytes);
    }

    // The configuration of Data/config.xml as the resource host serves it: gzipped binary XML.
    protected static byte[] ConfigGz()
    {
        BXmlDocument built = new BXmlDocument();
        built.Load(ConfigXml());
        MemoryStream file = new MemoryStream();
        built.Save(file);
        return Gzip(file.ToArray());
    }
}

public class BootTests : BootTest
{
    const string LOGIN_DATA = "{\"userId\":42,\"config_id\":5,\"new_user\":true,\"time\":\"1500000000000\",\"api_version\":1,\"session_id\":\"s1\",\"government\":\"true\"}";

    // J01: the login goes out with the device's ids, and its reply starts the player's session: the player id,
    // the server clock, the configuration it names (downloaded and loaded), and the session the next calls carry.
    [Fact]
    public void LoginStartsTheSessionTheServerHandsOut()
    {
        byte[] config = ConfigGz();
        using (LocalServer host = new LocalServer((path, body) =>
            path.Contains("/v1/login/login") ? Reply(200, LOGIN_DATA)
            : path.EndsWith("/FilesHash.xml") ? "<root/>"
            : path.EndsWith("/configs/Dev/5.bxml.gz") ? (object)config
            : null))
        {
            Main main = StartedMain(host.Url);
            Login(main);
            RunUntil(() => host.Paths.Exists(p => p.Contains("leaderboard/leaguelevel")));

            string login = host.Paths.Find(p => p.Contains("/v1/login/login"));
            Assert.StartsWith("/callalio/v1/login/login?app_version=1&major_version=102&hash=1&userid=-1", login);
            Assert.Contains("\"unique_device_id\":\"" + PlatformInterface.Instance.GetDeviceID() + "\"", host.Body("/v1/login/login"));
            Assert.Equal(42, Get(main, "userId"));
            Assert.Equal("42", GlobalVars.localStatisticser.ID);
            Assert.True(GlobalVars.newUser);
            Assert.True(GlobalVars.government);
            Assert.Equal(1500000000000L, GlobalVars.firstConnectedLoginTime);
            Assert.Equal(5, GlobalVars.version);
            Assert.Equal(5, DataVersion.GetInstance().Version);
            Assert.True(main.initConfigsComplete);
            Assert.Contains(host.Paths, p => p.StartsWith("/callalio/v1/leaderboard/leaguelevel?session_id=s1&user_id=42&"));
        }
    }

    // J02: the server turns a login away with a code: an outdated app is sent to the store, a banned player is
    // told so (closing the notice tries the login again), another device's login and maintenance offer a retry,
    // and a server under maintenance answers any call with its end time.
    [Fact]
    public void LoginRefusalsShowTheirScreens()
    {
        Queue<string> replies = new Queue<string>(new[] { Reply(310, "{}"), Reply(403, "{}"), Reply(406, "{}"), Reply(503, "{}"), "{\"status_code\":506,\"message\":\"Back at noon\"}" });
        using (LocalServer host = new LocalServer((path, body) => path.Contains("/v1/login/login") ? replies.Dequeue() : null))
        {
            Main main = StartedMain(host.Url);
            PreConfigStrings("app_update_title", "error_player_banned_tittle", "error_player_banned_body", "error_two_devices_title", "error_maintenance_title");
            PopupWinController confirm = Popup("m_confirmWin");
            PopupWinController okClose = Popup("m_okCloseWin");
            Func<int> logins = () => host.Paths.FindAll(p => p.Contains("/v1/login/login")).Count;

            Login(main);
            RunUntil(() => confirm.gameObject.activeSelf);
            Assert.Equal("app_update_title", confirm.titleLabel.text);
            Assert.True(GlobalVars.isInRequiresAppUpdate);
            confirm.gameObject.SetActive(false);

            Login(main);
            RunUntil(() => okClose.gameObject.activeSelf);
            Assert.Equal("error_player_banned_tittle", okClose.titleLabel.text);
            Assert.False(GlobalVars.inPersistenceError);
            Call(okClose, "OnClickedDont");
            RunUntil(() => confirm.gameObject.activeSelf);
            Assert.Equal(3, logins());
            Assert.Equal("error_two_devices_title", confirm.titleLabel.text);
            Assert.True(GlobalVars.inPersistenceError);
            confirm.gameObject.SetActive(false);

            Login(main);
            RunUntil(() => confirm.gameObject.activeSelf);
            Assert.Equal("error_maintenance_title", confirm.titleLabel.text);

            Login(main);
            RunUntil(() => okClose.gameObject.activeSelf);
            Assert.Equal("error_maintenance_title", okClose.titleLabel.text);
            Assert.Equal("Back at noon", ((UILabel)Get(okClose, "bodyLabel")).text);
            Assert.Equal(5, logins());
        }
    }

    // A player the server has banned for good, or for a while, is told so and the login goes no further.
    [Fact]
    public void BannedPlayerIsStoppedAtLogin()
    {
        long banEnd = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds + 2 * 3600 * 1000;
        Queue<string> replies = new Queue<string>(new[] { Reply(200, "{\"userId\":42,\"evo\":\"moth\"}"), Reply(200, "{\"userId\":42,\"evo\":\"cocoon\",\"hbr\":" + banEnd + "}") });
        using (LocalServer host = new LocalServer((path, body) => path.Contains("/v1/login/login") ? replies.Dequeue() : null))
        {
            Main main = StartedMain(host.Url);
            PreConfigStrings("error_player_banned_tittle", "ban_reason_suspicious_activity");
            PopupWinController ban = Popup("m_banWin");
            UILabel body = (UILabel)Get(ban, "bodyLabel");

            Login(main);
            RunUntil(() => ban.gameObject.activeSelf);
            Assert.Equal("error_player_banned_tittle", ban.titleLabel.text);
            Assert.Equal("ban_reason_suspicious_activity", body.text);
            ban.gameObject.SetActive(false);

            Login(main);
            RunUntil(() => ban.gameObject.activeSelf);
            Assert.StartsWith("ban_reason_suspicious_activity\n", body.text);
            Assert.NotEqual("ban_reason_suspicious_activity\n", body.text);
            RunFrames(20);
            Assert.Equal(2, host.Paths.FindAll(p => p.Contains("/v1/login/login")).Count);
            Assert.DoesNotContain(host.Paths, p => p.Contains("FilesHash.xml"));
            Assert.NotEqual(42, Get(main, "userId"));
        }
    }

    // A login that meets a server error or no answer is sent again until the server answers.
    [Fact]
    public void LoginIsSentAgainAfterAServerError()
    {
        int logins = 0;
        using (LocalServer host = new LocalServer((path, body) => !path.Contains("/v1/login/login") ? null : ++logins < 2 ? null : Reply(503, "{}")))
        {
            Main main = StartedMain(host.Url);
            PopupWinController confirm = Popup("m_confirmWin");
            Login(main);
            RunUntil(() => confirm.gameObject.activeSelf);
            Assert.Equal(2, logins);
        }
    }
}
