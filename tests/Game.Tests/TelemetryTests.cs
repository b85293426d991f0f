using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using JsonFx.Json;
using UnityEngine;
using Xunit;

// Analytics events, Omniata's queue, DBG's Splunk batch and the local statistics.
public class TelemetryTests : GameTest
{
    // Analytics.GetEvent<T> keeps one live event per type and owner until it ends.
    [Fact]
    public void GetEventSharesOneLiveEventPerTypeAndOwner()
    {
        LoadStepEvent load = Analytics.GetEvent<LoadStepEvent>();
        Assert.Same(load, Analytics.GetEvent<LoadStepEvent>());
        Assert.NotSame(load, Analytics.GetEvent<LoadStepEvent>("battle"));
        Assert.Same(Analytics.GetEvent<LoadStepEvent>("battle"), Analytics.GetEvent<LoadStepEvent>("battle"));
        Assert.False(Analytics.IsInProgress<ErrorEvent>());

        Analytics.EndEvent(load);
        Assert.False(Analytics.IsInProgress<LoadStepEvent>());
        Assert.True(Analytics.IsInProgress<LoadStepEvent>("battle"));
        Assert.NotSame(load, Analytics.GetEvent<LoadStepEvent>());
        Analytics.EndAllEvents();
        Assert.False(Analytics.IsInProgress<LoadStepEvent>("battle"));
    }

    // Queued event URLs carry every parameter and a signature; Flush keeps them on disk and the
    // next start puts them back in the queue; a replay queues nothing.
    [Fact]
    public void QueuedEventsAreSignedAndSurviveARestart()
    {
        NewMain().buildVersion = new GameObject("BuildVersion").AddComponent<BuildVersion>();
        string saved = IOUtil.GetLocalFilePath("saved_analytics.txt", "Analytics");

        OmniataCall call = new OmniataCall("om_funnel_ftue");
        call["ftue_step"] = "tap house";
        Omniata.Instance.EnqueueCall(call);
        Omniata.Instance.Flush();
        string[] urls = JsonReader.Deserialize<string[]>(File.ReadAllText(saved));
        string url = Assert.Single(urls);
        Assert.Contains("ftue_step=tap+house", url);
        Assert.Equal(Signature(url), Parameters(url)["sig"]);

        typeof(Omniata).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Omniata.Instance.LoadAnalyticsEventsFromDisk();
        Assert.False(File.Exists(saved));
        typeof(Main).GetField("m_currentPlayState", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Main.GetInstance(), Main.GamePlayState.Replay);
        Omniata.Instance.EnqueueCall(new OmniataCall("om_battle_pve"));
        Omniata.Instance.Flush();
        Assert.Equal(new[] { url }, JsonReader.Deserialize<string[]>(File.ReadAllText(saved)));
    }

    // Warnings go to the Splunk batch once per second and place; the batch goes to the log
    // server's logpost when sent and is emptied either way.
    [Fact]
    public void SplunkBatchSendsEachWarningOnceAndEmpties()
    {
        Main main = NewMain();
        SetField(main, "userId", 8);
        LocalServer server = Serve((path, sent) => "{\"status_code\":0}");
        NewServer(main, server.Url);
        DBG.OnSoftReset();
        for (int i = 0; i < 2; i++)
        {
            DBG.Log("Disk nearly full", DBG.LogSeverity.WARN);
        }
        DBG.Log("Loading town", DBG.LogSeverity.INFO);
        DBG.Log("Not for the batch", DBG.LogSeverity.WARN, DBG.Category.Temp);
        DBG.ProcessSplunkBatch(true);
        Assert.True(RunUntil(() => server.Requests.Count == 1));
        Assert.Equal("/system/v1/clientTool/logpost", server.Paths[0].Split('?')[0]);
        string body = server.Requests[0].Body;
        Assert.Contains("messageInfomation=\"Disk nearly full\"", body);
        Assert.Contains("severity=\"WARN\"", body);
        Assert.Contains("playerId=\"8\"", body);
        Assert.Equal(body.IndexOf("Disk nearly full"), body.LastIndexOf("Disk nearly full"));
        Assert.DoesNotContain("Loading town", body);
        Assert.DoesNotContain("Not for the batch", body);

        // Without WriteToSplunk an unforced batch is dropped, not kept for later.
        DBG.Log("Low memory", DBG.LogSeverity.WARN);
        DBG.ProcessSplunkBatch(false);
        DBG.ProcessSplunkBatch(true);
        EngineLoop.Run(10);
        Assert.Single(server.Requests);
    }

    // The totals the game keeps in PlayerPrefs read back as Main.StartInit reads them.
    [Fact]
    public void LocalStatisticsCountResourcesAndReadBackAfterARestart()
    {
        LocalStatistics stats = new LocalStatistics();
        stats.ID = "8";
        stats.StatisticsGet(TagEnum.GOLD, 300);
        stats.StatisticsGet(TagEnum.XP, 50);
        stats.StatisticsCost(TagEnum.GEMS, 20);
        stats.StatisticsCostForGems(TagEnum.OIL, 15);
        stats.StatisticsCostForGems(TagEnum.GEMS, 15);
        stats.StatisticsCostAboutGemsToTime(5);
        stats.SaveData();

        LocalStatistics read = new LocalStatistics();
        read.Init(JsonReader.Deserialize(PlayerPrefs.GetString("localStatisticser")) as Dictionary<string, object>);
        Assert.Equal("8", read.ID);
        Assert.Equal(300, read.glodGet);
        Assert.Equal(20, read.gemsCost);
        Assert.Equal(15, read.gemsCostForOil);
        Assert.Equal(0, read.gemsCostForGold);
        Assert.Equal(5, read.gemsCostForTime);

        read.Clear();
        Assert.Equal(0, read.glodGet);
        Assert.Equal("8", read.ID);
    }

    // What the analytics server checks: MD5 of the sorted key+value pairs, less sig, then "omniata".
    static string Signature(string url)
    {
        SortedDictionary<string, string> p = new SortedDictionary<string, string>(Parameters(url), System.StringComparer.Ordinal);
        p.Remove("sig");
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> kv in p)
        {
            sb.Append(kv.Key + kv.Value);
        }
        sb.Append("omniata");
        StringBuilder hex = new StringBuilder();
        foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(sb.ToString())))
        {
            hex.Append(b.ToString("x2"));
        }
        return hex.ToString();
    }
}

// Analytics for a town building: the spend events of its actions.
public class TownTelemetryTests : HomeTownTest
{
    // Filling a building's uses reports the resource it paid, taken before the fill level is topped
    // up (a spend event of 10 is filtered here, any other amount would go to the rate-limited send).
    [Fact]
    public void FillingABuildingReportsTheAmountPaid()
    {
        Town("<entities><entity id=\"bunker\"><components><component type=\"Tag\"><tags><tag value=\"building\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/><component type=\"Display\"/><component type=\"EntityController\">" +
            "<upgradeHelper><upgrade/></upgradeHelper><activationHelper resourceKey=\"GEMS\"/></component></components></entity></entities>");
        foreach (AnalyticsFilterConfig filter in Main.gameConfig.analyticsFilterConfigs)
        {
            if (filter.eventType == "om_econ_spend")
            {
                filter.rules["total_amount"] = "10";
            }
        }
        CPlayerPrefs.SetString("PrevSendAnalyticsRequestDate", string.Format("{0:u}", System.DateTime.UtcNow));
        List<string> log = new List<string>();
        Application.RegisterLogCallback((text, stack, type) => log.Add(text));
        EntityController bunker = Place(TagEnum.bunker, Vector3.zero);
        bunker.SetLevel(1);
        bunker.SetResource(TagEnum.ACTIVATION_COST, 10);
        main.pm.SimAdd(TagEnum.GEMS, 25);

        bunker.GetActionIconDataList().Find(a => a.id == "action_boost").action();

        Assert.Equal(15, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal(10, bunker.GetFillLevel());
        Assert.Contains("Filtered om_econ_spend event!", log);
    }
}
