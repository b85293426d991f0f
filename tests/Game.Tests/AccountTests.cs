using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class AccountTests : BootTest
{
    const string QUICK_REG = "{\"status\":1,\"content\":{\"uname\":\"u7\",\"password\":\"p7\"}}";
    const string SIGN_IN = "{\"status\":1,\"content\":{\"userid\":\"900\",\"token\":\"tk\"}}";

    // With the publisher's accounts on, the first start registers a quick account on the account server and
    // signs in with it; the game login carries the account's id and token, and the next start signs in with the
    // kept account instead of registering again.
    [Fact]
    public void FirstStartRegistersAnAccountThatTheLoginCarries()
    {
        using (LocalServer host = new LocalServer((path, body) =>
            path.StartsWith("/User/quickReg?") ? QUICK_REG
            : path.StartsWith("/User/login?") ? SIGN_IN
            : path.Contains("/v1/login/login") ? Reply(503, "{}")
            : null))
        {
            Main main = StartedMain(host.Url);

            Login(main);
            RunUntil(() => host.Paths.Exists(p => p.Contains("/v1/login/login")));
            Assert.Contains("\"joyid\":\"900\"", host.Body("/v1/login/login"));
            Assert.Contains("\"token\":\"tk\"", host.Body("/v1/login/login"));

            Login(main);
            RunUntil(() => host.Paths.FindAll(p => p.Contains("/v1/login/login")).Count == 2);
            List<string> paths = host.Paths.FindAll(p => p.Contains("/User/") || p.Contains("/login/")).ConvertAll(p => p.Split('?')[0]);
            Assert.Equal(new List<string> { "/User/quickReg", "/User/login", "/callalio/v1/login/login", "/User/login", "/callalio/v1/login/login" }, paths);
            Assert.Equal(2, host.Paths.FindAll(p => p.StartsWith("/User/login?uname=u7&password=p7")).Count);
        }
    }

    // A kept password holding characters of the query's own ('&', '+') reaches the account server whole.
    [Fact]
    public void TheSignInCarriesAKeptPasswordWhole()
    {
        using (LocalServer host = new LocalServer((path, body) =>
            path.StartsWith("/User/login?") ? SIGN_IN
            : path.Contains("/v1/login/login") ? Reply(503, "{}")
            : null))
        {
            Main main = StartedMain(host.Url);
            Singleton<AccountManager>.Instance.SaveAccountInfo("u7", "p&7+x");

            Login(main);
            RunUntil(() => host.Paths.Exists(p => p.Contains("/v1/login/login")));
            string query = host.Paths.Find(p => p.StartsWith("/User/login?"));
            Assert.StartsWith("/User/login?uname=u7&password=", query);
            Assert.Equal("p&7+x", Parameters(query.Split('?')[1])["password"]);
        }
    }

    // Changing the e-mail account's password sends the address and both passwords whole, whatever characters they hold.
    [Fact]
    public void ChangingTheEmailPasswordSendsBothPasswordsWhole()
    {
        using (LocalServer host = new LocalServer((path, body) => path.StartsWith("/user/modifyEmail?") ? "{\"status\":1}" : null))
        {
            Main main = StartedMain(host.Url);
            bool changed = false;

            main.GetServer().AccountServerChangeEmailPassword("ann+1@mail.test", "old&1", "new+2#", (success, content) => changed = success);
            RunUntil(() => changed);
            Dictionary<string, string> query = Parameters(host.Paths.Find(p => p.StartsWith("/user/modifyEmail?")).Split('?')[1]);
            Assert.Equal(new[] { "ann+1@mail.test", "old&1", "new+2#", "zh" }, new[] { query["email"], query["old_pwd"], query["new_pwd"], query["lang"] });
        }
    }

    // Signing in by e-mail checks the address first; a bound address signs in on the account server, keeps the
    // account for the next start and lists it first among the accounts used on this device.
    [Fact]
    public void EmailLoginKeepsTheAccountForTheNextStart()
    {
        using (LocalServer host = new LocalServer((path, body) =>
            path.StartsWith("/user/bindingCheck?") ? (Parameters(path.Split('?')[1])["plat_uid"] == "ann@mail.test" ? "{\"status\":1}" : "{\"status\":0}")
            : path.StartsWith("/user/platlogin?") ? QUICK_REG
            : null))
        {
            Main main = StartedMain(host.Url);
            PreConfigStrings("invalid_E-mail_address", "please_check_email");
            LoginByEmail window = new GameObject("LoginByEmail").AddComponent<LoginByEmail>();
            UILabel message = WinMgr.GetInstance().globalMessageWin.GetComponentInChildren<UILabel>();

            Call(window, "CheckEmailAccount", "ann.mail.test", "secret1");
            Assert.Equal("invalid_E-mail_address", message.text);
            Assert.DoesNotContain(host.Paths, p => p.StartsWith("/user/"));
            for (int i = 0; i < 20; i++)
            {
                EngineLoop.Step(0.25f);
            }

            Call(window, "CheckEmailAccount", "bob@mail.test", "pw1");
            RunUntil(() => message.text == "please_check_email");
            Assert.Equal("please_check_email", message.text);
            Assert.Single(host.Paths, p => p.StartsWith("/user/"));
            Call(window, "CheckEmailAccount", " ann@mail.test ", "secret1");
            RunUntil(() => PlayerPrefs.GetString("account_uname", "") == "u7");

            Assert.Equal("p7", PlayerPrefs.GetString("account_password", ""));
            Assert.Contains("plat_data={\"userID\":\"ann@mail.test\",\"Username\":\"secret1\"", Uri.UnescapeDataString(host.Paths.Find(p => p.StartsWith("/user/platlogin?"))));
            List<PlayerAccount> accounts = new GameObject("LoginByEmail2").AddComponent<LoginByEmail>().PlayerAccountList;
            PlayerAccount kept = accounts[accounts.Count - 1];
            Assert.Equal("ann@mail.test", kept.account);
            Assert.Equal("secret1", kept.password);
        }
    }

    // An address with a '+' in it is checked and signed in as typed.
    [Fact]
    public void AnEmailAddressWithAPlusSignsInAsTyped()
    {
        using (LocalServer host = new LocalServer((path, body) =>
            path.StartsWith("/user/bindingCheck?") ? (Parameters(path.Split('?')[1])["plat_uid"] == "ann+1@mail.test" ? "{\"status\":1}" : "{\"status\":0}")
            : path.StartsWith("/user/platlogin?") ? QUICK_REG
            : null))
        {
            StartedMain(host.Url);
            LoginByEmail window = new GameObject("LoginByEmail").AddComponent<LoginByEmail>();

            Call(window, "CheckEmailAccount", "ann+1@mail.test", "secret1");
            RunUntil(() => PlayerPrefs.GetString("account_uname", "") == "u7");

            Assert.Equal("u7", PlayerPrefs.GetString("account_uname", ""));
            Assert.StartsWith("{\"userID\":\"ann+1@mail.test\"", Parameters(host.Paths.Find(p => p.StartsWith("/user/platlogin?")).Split('?')[1])["plat_data"]);
        }
    }

    // The account check carries the player's id and the session as parameters of their own.
    [Fact]
    public void TheAccountCheckKeepsThePlayerIdApartFromTheSession()
    {
        LocalServer host = Serve((path, body) => "{\"status\":0}");
        Main main = StartedMain(null);
        Connect(main, host, 42);
        main.player = new Player();
        main.player.Init(42, null);

        main.GetServer().m_dataTransfer.SendCheckAccountRepeat("ann", new ServerCallbacks());
        RunUntil(() => host.Paths.Count > 0);
        string[] query = host.Paths[0].Split('?')[1].Split('&');
        Assert.Equal(new[] { "cdkey=ann", "user_id=42", "session_id=s1" }, new[] { query[0], query[1], query[2] });
    }
}
