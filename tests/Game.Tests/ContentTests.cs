using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class ContentTests : BootTest
{
    const string HOTFIX = "xlua.hotfix(CS.DESCrypCode, 'Encode', function(str, key) return 'lua:' .. str .. key end)";

    // The pre-login reply names the Lua version and the resource host; the hotfix script of that version
    // is fetched from there and run, the hook it sets replaces the game's own method, and the start goes on.
    [Fact]
    public void PreLoginRunsTheHotfixScriptOfTheServersLuaVersion()
    {
        string res = null;
        using (LocalServer host = new LocalServer((path, body) =>
            path.Contains("/v1/clientTool/getParams") ? Reply(200, "{\"LUA_VERSION\":\"7\",\"hint\":\"false\",\"cdkUI\":\"True\",\"url_app_ios\":\"app\",\"res_http\":\"" + res + "\"}")
            : path == "/res//7/Lua/hotfix.lua" ? HOTFIX
            : null))
        {
            res = host.Url + "/res";
            Main main = StartedMain(null);
            NewServer(main, "http://unused");
            Assert.Equal("xxxx", DESCrypCode.Encode("a", "b"));

            Call(main, "PreLoad", "{\"data\":\"" + host.Url + "\"}", true);
            RunUntil(() => host.Paths.Count >= 3);

            // After the script the start goes on to its connection check.
            Assert.Equal(new List<string> { "/callalio/v1/clientTool/getParams", "/res//7/Lua/hotfix.lua", "/" }, host.Paths.ConvertAll(p => p.Split('?')[0]));
            Assert.Equal(7, GlobalVars.version);
            Assert.True(GlobalVars.cdkUI);
            Assert.Equal("lua:ab", DESCrypCode.Encode("a", "b"));
        }
    }

    // A Lua version without a script, or a script that fails, leaves the methods as they are and the start goes on.
    [Fact]
    public void MissingOrFailingHotfixScriptLetsTheStartGoOn()
    {
        using (LocalServer host = new LocalServer((path, body) => path.EndsWith("/9/Lua/hotfix.lua") ? "xlua.hotfix(CS.DESCrypCode, 'NoSuchMethod', function() end)" : null))
        {
            StartedMain(host.Url);
            int done = 0;
            GlobalVars.version = 8;
            LuaManager.Instance.CheckLua("8", () => done++);
            GlobalVars.version = 9;
            LuaManager.Instance.CheckLua("9", () => done++);

            Assert.Equal(2, done);
            Assert.Equal("xxxx", DESCrypCode.Encode("a", "b"));
        }
    }

    // The bundle index as the resource host serves it (gzipped binary XML) for this device's build target,
    // texture compression and quality, holding one bundle of the given path and length.
    static byte[] BundleIndex(string rootAttributes, string bundlePath, int length)
    {
        string xml = string.Format(
            "<AssetBundles branch=\"Dev\" {0}><{1}><{2}><{3}><AssetBundle><CompressedChecksum>c</CompressedChecksum>" +
            "<DecompressedChecksum>d</DecompressedChecksum><Name>UI/hud</Name><Path>{4}</Path><FileLength>{5}</FileLength>" +
            "<Assets><Asset>UI/hud/hud_win</Asset></Assets></AssetBundle></{3}></{2}></{1}></AssetBundles>",
            rootAttributes, Application.platform.ToBuildTargetString(), ScalabilityMgr.GetDeviceCompression(), ScalabilityMgr.GetAssetQuality(), bundlePath, length);
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.LoadXml(xml);
        BXmlDocument built = new BXmlDocument();
        built.Load(doc);
        MemoryStream file = new MemoryStream();
        built.Save(file);
        return Gzip(file.ToArray());
    }

    // Until the player is asked to accept the download size, the bundles are complete, or the failure has reached
    // the main thread.
    static void UpdateBundles(Action<AssetBundleDownloader.Error> onFailure)
    {
        bool failed = false;
        AssetBundleDownloader.Initialize();
        AssetBundleDownloader.LoadFromCacheOrDownload(() => { }, (error, e) => { onFailure(error); failed = true; });
        RunUntil(() => AssetBundleDownloader.tipTotalDownloadSize || AssetBundleDownloader.Status == AssetBundleDownloader.State.Complete || failed);
    }

    // The bundle index names the bundles; after the player accepts the download size the missing ones are
    // fetched and kept, and at the next start the kept bundles are not fetched again.
    [Fact]
    public void DownloadedBundlesAreKeptForTheNextStart()
    {
        byte[] index = null;
        using (LocalServer host = new LocalServer((path, body) =>
            path.Contains("/AssetBundles_") ? index
            : path.EndsWith("/ui/hud-1-hud.unity3d") ? (object)"HUD01"
            : null))
        {
            Main main = StartedMain(host.Url);
            index = BundleIndex("", "ui/hud-1-hud.unity3d", 5);
            UpdateBundles(e => { });
            Assert.True(AssetBundleDownloader.tipTotalDownloadSize);
            Assert.Equal(1, AssetBundleDownloader.Overall);

            Call(main, "OnBundleUpdateConfirmed");
            RunUntil(() => AssetBundleDownloader.Status == AssetBundleDownloader.State.Complete);
            string bundle = AssetBundleDownloader.LOCAL_ASSET_BUNDLE_WITH_QUALITY_PATH + "ui" + Path.DirectorySeparatorChar + "hud-1-hud.unity3d";
            Assert.Equal("HUD01", File.ReadAllText(bundle));

            AssetBundleDownloader.tipTotalDownloadSize = false;
            AssetBundleDownloader.Status = AssetBundleDownloader.State.Idle;
            UpdateBundles(e => { });
            Assert.Equal(AssetBundleDownloader.State.Complete, AssetBundleDownloader.Status);
            Assert.Single(host.Paths, p => p.EndsWith("/ui/hud-1-hud.unity3d"));
        }
    }

    // An index marked as being updated holds the start back; a bundle the host can't give fails the update and
    // is not counted as downloaded.
    [Fact]
    public void BundleUpdateFailsOnAnIndexBeingUpdatedOrAMissingBundle()
    {
        byte[] index = null;
        using (LocalServer host = new LocalServer((path, body) => path.Contains("/AssetBundles_") ? index : null))
        {
            Main main = StartedMain(host.Url);
            List<AssetBundleDownloader.Error> errors = new List<AssetBundleDownloader.Error>();
            index = BundleIndex("updatingBundles=\"True\"", "ui/hud-1-hud.unity3d", 5);
            UpdateBundles(errors.Add);
            Assert.Equal(new List<AssetBundleDownloader.Error> { AssetBundleDownloader.Error.ASSET_BUNDLES_ARE_UNAVAILABLE }, errors);

            errors.Clear();
            index = BundleIndex("", "ui/hud-1-hud.unity3d", 5);
            UpdateBundles(errors.Add);
            Call(main, "OnBundleUpdateConfirmed");
            RunUntil(() => errors.Count > 0);
            Assert.Equal(AssetBundleDownloader.State.Error, AssetBundleDownloader.Status);
            Assert.Equal(new List<AssetBundleDownloader.Error> { AssetBundleDownloader.Error.FAILED_TO_DOWNLOAD_ASSET_BUNDLE }, errors);
            Assert.Empty(AssetBundleCache.GetCachedAssetBundleRecords());
        }
    }

    // A download worker stopped right after its first download is queued, before its thread has run (as a
    // failing download stops the pool), still ends and lets its queue go.
    [Fact]
    public void ADownloadWorkerStoppedBeforeItsThreadRunsStillEnds()
    {
        ThreadPoolThread worker = new ThreadPoolThread();
        try
        {
            worker.Enqueue(() => { });
            worker.Terminate();
            Assert.True(RunUntil(() => GetField(worker, "thread") == null));
        }
        finally
        {
            worker.Terminate();
        }
    }

    // The language kept in the player's profile is chosen at the start: its loading-screen strings come
    // from the game's resources before the configuration, then its string table from the resource host gives the
    // configuration's messages their text.
    [Fact]
    public void ProfileLanguageLoadsItsStringsFromResourcesAndTheResourceHost()
    {
        string csv = "3\n100,\"Bonjour\"\n101,\"Deux\\nlignes, \\\"entre guillemets\\\"\"\n102,100\nabc,\"?\"\n103,\"#100# !\"\n";
        string pre = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Loc", "pre-fr-fr.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(pre));
        File.WriteAllText(pre, "asset_config_downloader_Downloading,\"Chargement, patience\"\n");
        using (LocalServer host = new LocalServer((path, body) => path == "/res//0/Loc/fr-fr.csv.gz" ? Gzip(Encoding.UTF8.GetBytes(csv)) : null))
        {
            Main main = StartedMain(host.Url);
            IOUtil.WriteValueToLocalProfile("language", "fr-fr");
            Call(main, "SetLanguage");
            Assert.Equal("fr-fr", LocMgr.instance.Language);
            Assert.Equal("Chargement, patience", main.miscMessagesMgr.GetWithLoc("asset_config_downloader_Downloading"));

            System.Collections.IEnumerator init = (System.Collections.IEnumerator)typeof(Main).GetMethod("InitLocalization", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, new object[] { null, false });
            while (init.MoveNext())
            {
            }

            Assert.True(main.initLocComplete);
            Assert.Equal(3, LocMgr.instance.GetLocVersion());
            Assert.Equal("Bonjour", LocMgr.instance.Get(100));
            Assert.Equal("Deux\nlignes, \"entre guillemets\"", LocMgr.instance.Get(101));
            Assert.Equal("Bonjour", LocMgr.instance.Get(102));
            Assert.Equal("Bonjour !", LocMgr.instance.Get(103));
            LoadConfig("<miscMessages><message id=\"asset_config_downloader_Downloading\" textID=\"103\"/></miscMessages>");
            Assert.Equal("Bonjour !", main.miscMessagesMgr.GetWithLoc("asset_config_downloader_Downloading"));
        }
    }

    // A row whose text is a bare id takes the text of that earlier row, however short the id;
    // a quoted empty text stays empty.
    [Fact]
    public void StringTableRowsReferToEarlierRowsByAnyId()
    {
        StartedMain(null);
        File.WriteAllText(IOUtil.GetLocalFilePath("fr-fr.csv", LocMgr.LOCALIZATION_GAME_LOCATION), "3\n5,\"Cinq\"\n6,5\n7,\"\"\n");
        LocMgr.instance.SetLanguage("fr-fr");

        Assert.True(LocMgr.instance.Load(false));

        Assert.Equal(new[] { "Cinq", "Cinq", "" }, new[] { LocMgr.instance.Get(5), LocMgr.instance.Get(6), LocMgr.instance.Get(7) });
    }

    // A prefab image whose prefab is in no bundle and not in Resources gives no sprite, and is
    // not remembered as loaded, so the next request for it tries again.
    [Fact]
    public void PrefabImageThatFailsToLoadGivesNoSpriteEachTime()
    {
        StartedMain(null);
        LoadConfig("<images><image id=\"banner\" type=\"static_prefab\" collection=\"fx\" collectionId=\"banner\"/></images>");

        Assert.Null(GameObjectFactory.CreateNewSprite("banner"));
        Assert.Null(GameObjectFactory.CreateNewSprite("banner"));
    }
}
