using System;
using System.Collections;
using UnityEngine;

public static partial class Util
{
    /// <summary>
    /// Pings the game server's base address and calls back on the main thread with the reply body
    /// and true when it answered, or with the error and false. The reply's "data" may carry the
    /// login host (Main.PreLoad).
    /// </summary>
    public static void HasInternetConnection(Action<string, bool> callback, bool startUp)
    {
        ServerNXMREST server = Main.GetInstance().GetServer();
        if (server == null || string.IsNullOrEmpty(server.GetBaseURL()))
        {
            callback("game server not set up", false);
            return;
        }
        Main.GetInstance().StartCoroutine(PingRoutine(server.GetBaseURL(), callback));
    }

    private static int s_pingGeneration;

    /// <summary>
    /// Drops the connection checks still waiting for their answer; their callbacks never run.
    /// </summary>
    public static void StopInternetConnectionCheck()
    {
        s_pingGeneration++;
    }

    /// <summary>
    /// Whether the device reaches the servers over plain HTTP addresses (iOS on IPv6-only networks
    /// can't); reported with the connection checks.
    /// </summary>
    public static class IOSiPv6
    {
        public static bool isHttpableIp = Application.platform != RuntimePlatform.IPhonePlayer;
    }

    /// <summary>
    /// The URL of an image in the folder of the device's asset quality (SD or HD), the way the
    /// bundles lie on the resource host.
    /// </summary>
    public static string GetAssetQualityUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return url;
        }
        int slash = url.LastIndexOf('/') + 1;
        return url.Substring(0, slash) + ScalabilityMgr.GetAssetQuality().ToString() + "/" + url.Substring(slash);
    }

    /// <summary>
    /// Starts the game over from the connection check, as after a lost session.
    /// </summary>
    public static void RestartApp(bool clearWindows, bool logReason, string reason)
    {
        if (logReason)
        {
            DBG.Log("Restarting: " + reason, DBG.LogSeverity.WARN, DBG.Category.Server);
        }
        if (clearWindows)
        {
            WinMgr.GetInstance().CloseUIs();
        }
        Main.GetInstance().SoftReset();
    }

    /// <summary>
    /// The SDK keys of the build, as the purchase tracking reads them. The ad and attribution SDKs
    /// are not part of this build, so no keys are set.
    /// </summary>
    public class ServerConfig
    {
        private readonly IAPSettings m_iapSettings = new IAPSettings();

        public IAPSettings GetIAPSettings()
        {
            return m_iapSettings;
        }
    }

    public class IAPSettings
    {
        public string adjustIAPToken = string.Empty;
        public string appsflyerIAPToken = string.Empty;
    }

    private static readonly ServerConfig s_serverConfig = new ServerConfig();

    public static ServerConfig GetServerConfig()
    {
        return s_serverConfig;
    }

    private static IEnumerator PingRoutine(string url, Action<string, bool> callback)
    {
        int generation = s_pingGeneration;
        WWW ping = new WWW(url);
        yield return ping;
        if (generation != s_pingGeneration)
        {
            yield break;
        }
        if (string.IsNullOrEmpty(ping.error))
        {
            callback(ping.text, true);
        }
        else
        {
            DBG.Log("Connection check of " + url + " failed: " + ping.error, DBG.LogSeverity.WARN, DBG.Category.Server);
            callback(ping.error, false);
        }
    }
}
