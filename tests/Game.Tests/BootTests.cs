using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The start path before the login, shared by the boot, session, account and content tests: Main after Awake
// with the scene's stand-ins, and frames of 0.1 s.
public abstract class BootTest : GameTest
{
    // Main after Awake, with what StartInit and the scene would have given it (build version, data version,
    // messages, coroutine host, main-thread queue, window manager with its loading windows and popups, debug object), the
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
        SetField(main, "dataVersion", DataVersion.GetInstance());
        DataVersion.GetInstance().Init();
        main.miscMessagesMgr = new MiscMessageMgr();
        main.initCoroutines = new GameObject("InitCoroutines").AddComponent<InitCoroutines>();
        MainThreadQueue.Initialize();
        GlobalVars.localStatisticser = new LocalStatistics();
        GlobalVars.localStatisticser.Init(null);
        GlobalVars.SparseMemoryMode = true;
        new GameObject("LtDebugObject").AddComponent<LtDebugObject>();
        WinMgr winMgr = new GameObject("WinMgr").AddComponent<WinMgr>();
        SetField(winMgr, "m_loadingWin", new GameObject("LoadingWin").AddComponent<LoadingWinController>());
        LoadingGlobeWinController globe = new GameObject("loading_globe_win").AddComponent<LoadingGlobeWinController>();
        globe.versionLabel = new GameObject("version").AddComponent<UILabel>();
        SetField(winMgr, "m_loadingGlobeWin", globe);
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        SetField(winMgr, "m_confirmWin", NewPopup(root, "OkConfirmWin"));
        SetField(winMgr, "m_okCloseWin", NewPopup(root, "OkCloseWin"));
        SetField(winMgr, "m_banWin", NewPopup(root, "BanWin"));
        GameObject message = new GameObject("GlobalMessageLabel");
        new GameObject("label").AddComponent<UILabel>().transform.parent = message.transform;
        SetField(winMgr, "m_globalMessageWin", message);
        if (url != null)
        {
            NewServer(main, url);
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
        SetField(popup, "bodyLabel", new GameObject("body").AddComponent<UILabel>());
        return popup;
    }

    // Loading-screen strings (Resources Loc/pre-<lang>) that answer each key with itself, as the messages
    // shown before the configuration arrives.
    protected static void PreConfigStrings(params string[] keys)
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Loc", "pre-test.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, string.Join("\n", Array.ConvertAll(keys, k => k + ",\"" + k + "\"")));
        PreConfigLocMgr.instance.Load("test");
    }

    protected static PopupWinController Popup(string field)
    {
        return (PopupWinController)GetField(WinMgr.GetInstance(), field);
    }

    // Frames of 0.1 s (retry and message timers run in game time) until done.
    protected static bool RunUntil(Func<bool> done)
    {
        return GameTest.RunUntil(done, 0.1f);
    }

    protected static void Login(Main main)
    {
        Call(main, "SingleLogin");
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

    // The login goes out with the device's ids, and its reply starts the player's session: the player id,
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
            Assert.Equal(42, GetField(main, "userId"));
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

    // After the login, an alliance member's chat starts once the player is at home in a populated world:
    // the game joins the alliance's chat channel.
    [Fact]
    public void LoginStartsAnAllianceMembersChat()
    {
        byte[] config = ConfigGz();
        using (LocalServer host = new LocalServer((path, body) =>
            path.Contains("/v1/login/login") ? Reply(200, LOGIN_DATA)
            : path.EndsWith("/FilesHash.xml") ? "<root/>"
            : path.EndsWith("/configs/Dev/5.bxml.gz") ? (object)config
            : path.Contains("/chat/") ? "[]"
            : null))
        {
            Main main = StartedMain(host.Url);
            Login(main);
            RunUntil(() => host.Paths.Exists(p => p.Contains("leaderboard/leaguelevel")));
            main.pm.SetClanId2(7);
            SetField(main, "m_isPlayerLoaded", true);
            SetField(main, "initSimulationComplete", true);
            main.SetCurrentPlayState(Main.GamePlayState.Home);
            GlobalVars.isWorldFinishedPopulating = true;

            Assert.True(RunUntil(() => host.Paths.Exists(p => p.Contains("/chat/get?"))));
        }
    }

    // The server turns a login away with a code: an outdated app is sent to the store, a banned player is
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
            Assert.Equal("Back at noon", ((UILabel)GetField(okClose, "bodyLabel")).text);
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
            UILabel body = (UILabel)GetField(ban, "bodyLabel");

            Login(main);
            RunUntil(() => ban.gameObject.activeSelf);
            Assert.Equal("error_player_banned_tittle", ban.titleLabel.text);
            Assert.Equal("ban_reason_suspicious_activity", body.text);
            ban.gameObject.SetActive(false);

            Login(main);
            RunUntil(() => ban.gameObject.activeSelf);
            Assert.StartsWith("ban_reason_suspicious_activity\n", body.text);
            Assert.NotEqual("ban_reason_suspicious_activity\n", body.text);
            int frame = Time.frameCount;
            RunUntil(() => Time.frameCount == frame + 20);
            Assert.Equal(2, host.Paths.FindAll(p => p.Contains("/v1/login/login")).Count);
            Assert.DoesNotContain(host.Paths, p => p.Contains("FilesHash.xml"));
            Assert.NotEqual(42, GetField(main, "userId"));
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

    // The data version file the first start writes is read back at the next start, so a start with the
    // same build keeps its major version and does not wipe the cached configs, languages and bundles again.
    [Fact]
    public void DataVersionWrittenAtTheFirstStartIsReadBack()
    {
        Main main = StartedMain(null);
        SetField(typeof(DataVersion), "m_instance", null);
        DataVersion.GetInstance().Init();
        Assert.Equal(main.buildVersion.VersionMajor, DataVersion.GetInstance().VersionMajor);
        Assert.Equal(main.buildVersion.VersionMinor, DataVersion.GetInstance().VersionMinor);
    }

    // A version file that names a branch this build does not know still leaves the build its default version
    // numbers, so the data version the first start writes from them is read.
    [Fact]
    public void UnknownBranchInTheVersionFileKeepsTheDefaultVersionNumbers()
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "version.xml");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "<ROOT branch=\"Nightly\" BuildMajor=\"7\"/>");
        Main main = StartedMain(null);
        Assert.Equal("v0.0.350", main.buildVersion.GetVersion());
        Assert.Equal(350, DataVersion.GetInstance().VersionMajor);
    }

    // A returning player's login builds on the model the server saved for them (here while a battle on
    // their base may still run, so the login stops at the wait notice): a login asks for no forced age.
    [Fact]
    public void ReturningPlayersLoginLoadsTheirSavedModel()
    {
        using (LocalServer host = new LocalServer((path, body) => Reply(200, "{}")))
        {
            Main main = StartedMain(host.Url);
            Connect(main, host, 42);
            PreConfigStrings("popup_battle_maybe_under_attack_title");
            PopupWinController confirm = Popup("m_confirmWin");
            main.player = new Player();
            main.worldWarMgr = new WorldWarMgr();
            EquipmentSystem.EquipmentManger.CreateInstance();
            SetField(main, "initAssetsComplete", true);
            SetField(main, "stuffNeedsHomeReady", true);
            main.initLocComplete = true;
            GlobalVars.isUnderAttack = true;
            Dictionary<string, object> blobs = new Dictionary<string, object>
            {
                { "Model", "{\"stats\":{\"GEMS\":1234},\"attribs\":{\"AGE\":\"4\",\"clanId\":\"7\"}}" },
                { "PSM", "{\"attacker_name\":\"\",\"attacker_id\":0,\"last_time_played\":0,\"shield_end_time\":0}" },
            };
            System.Collections.IEnumerator load = (System.Collections.IEnumerator)Call(main, "LoadPlayer", 42, false, new Dictionary<string, object> { { "blobs", blobs } });
            while (load.MoveNext())
            {
            }

            Assert.Equal(4, main.pm.GetAge());
            Assert.Equal(1234, main.pm.GetTotalStat(TagEnum.GEMS));
            Assert.True(confirm.gameObject.activeSelf);
            Assert.Equal("popup_battle_maybe_under_attack_title", confirm.titleLabel.text);
        }
    }
}

// A restart that changes the language or the configuration (ResetForChanges) sets the home systems up
// again, so the player load that waits on them goes on.
public class SoftResetTests : TownTest
{
    // A town with the loading window and the coroutine host that ResetForChanges uses, the frame loop
    // left to the test.
    void ReadyForReset()
    {
        Town("");
        main.enabled = false;
        SetField(Windows(), "m_loadingWin", new GameObject("LoadingWin").AddComponent<LoadingWinController>());
        main.initCoroutines = new GameObject("InitCoroutines").AddComponent<InitCoroutines>();
        Mute(typeof(CTWEventMgr), "Reset");
    }

    [Fact]
    public void ResetForChangesSetsTheHomeSystemsUpAgain()
    {
        ReadyForReset();
        main.uiCamera = new GameObject("UICamera");
        main.uiCamera.AddComponent<Camera>();
        main.initConfigsComplete = true;
        main.initLocComplete = true;
        SetField(main, "initAssetsComplete", true);

        main.ResetForChanges();

        Assert.True(RunUntil(() => (bool)GetField(main, "stuffNeedsHomeReady")));
    }

    // A second restart for changes while the first one's set-up still waits for the configuration replaces
    // that set-up, so the home systems are set up once, not once for each restart.
    [Fact]
    public void ASecondResetForChangesReplacesTheSetUpStillWaiting()
    {
        ReadyForReset();
        main.initConfigsComplete = false;

        main.ResetForChanges();
        main.ResetForChanges();

        Assert.Single((System.Collections.IList)GetField(main.initCoroutines, "m_Coroutines"));
    }
}
