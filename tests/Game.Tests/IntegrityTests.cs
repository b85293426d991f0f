/*
 * Exercises the game's integrity checks: fuzzed numbers stored as encoded fields with a checksum,
 * the a to e query parameters added to signed server requests, the beta-key check against a key
 * server, the server's time-cheat status, and check keys on profile integers. The signature test
 * calls the private SNCPostAuthFunc_threaded by reflection through Sign, reads the numeric
 * parameters back with Query, and rebuilds each one from MD5 sums of the body and path. The
 * network tests answer requests from a LocalServer and poll with RunUntil until the background
 * work is done. GlobalVars, the persistent data path and profile files are shared, so each test
 * sets what it reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Obfuscated numbers, the request signature, the beta-key check and the profile's check keys.
public class IntegrityTests : GameTest
{
    [Fact]
    public void FuzzedValuesComeBackAndAChangedHalfFailsTheChecksum()
    {
        // Fixed coefficients make the encoding repeatable; each fuzzed value here is created,
        // changed and read with this same fc passed by ref.
        FuzzingCoefficients fc = new FuzzingCoefficients { random = 77, xor1 = 0x1234ABCD, xor2 = 0x9876FEDC };
        FuzzedInt gold = FuzzedInt.Create(ref fc, 1500);
        gold.Add(ref fc, 250);
        gold.Remove(ref fc, 50);
        // 1500 + 250 - 50 = 1700, and the next assertion checks that val1 does not hold that plain
        // number.
        Assert.Equal(1700, gold.Get(ref fc));
        Assert.NotEqual(1700, gold.val1);

        int decoded;
        Assert.True(Util.DecodeInt(fc.xor1, fc.xor2, gold.val1, gold.val2, gold.rand1, gold.rand2, gold.checksum, out decoded));
        // Flipping one bit of val1 makes DecodeInt fail while still yielding 1700 in decoded, as
        // the assertion after it shows.
        gold.val1 ^= 0x40;
        Assert.False(Util.DecodeInt(fc.xor1, fc.xor2, gold.val1, gold.val2, gold.rand1, gold.rand2, gold.checksum, out decoded));
        Assert.Equal(1700, decoded);
        // Reading the tampered value gives the untouched copy and writes it back whole.
        Assert.Equal(1700, gold.Get(ref fc));
        Assert.True(Util.DecodeInt(fc.xor1, fc.xor2, gold.val1, gold.val2, gold.rand1, gold.rand2, gold.checksum, out decoded));

        // A negative value beyond the int range checks that both halves of the long are carried.
        FuzzedLong time = FuzzedLong.Create(ref fc, -5000000000L);
        Assert.Equal(-5000000000L, time.Get(ref fc));
        // 4294967301 is 2^32 + 5, so the upper half holds 1 and the lower half 5; after lowerVal2
        // is corrupted, Get still returns the value and the lower half decodes cleanly again.
        time.Set(ref fc, 4294967301L);
        time.lowerVal2 ^= 1;
        Assert.Equal(4294967301L, time.Get(ref fc));
        uint lower;
        Assert.True(Util.DecodeUInt(fc.xor1, fc.xor2, time.lowerVal1, time.lowerVal2, time.lowerRand1, time.lowerRand2, time.lowerChecksum, out lower));

        FuzzedStat stat = FuzzedStat.Create(ref fc, TagEnum.GEMS, 42);
        Assert.Equal(42, stat.fuzzedInt.Get(ref fc));
    }

    // The query a-e that Main.SNCPostAuthFunc_threaded appends, checked the way the server would.
    [Fact]
    public void SignatureCarriesSeedGemsAndSumsTheServerCanCheck()
    {
        Main main = NewMain();
        // The private m_md5 field is given an MD5 instance before the signing method is invoked.
        SetField(main, "m_md5", MD5.Create());
        Tag.StaticInit();
        PlayerModel pm = new PlayerModel();
        pm.SetM_stats(TagEnum.GEMS, 250);
        // Only transport data that sends auth data is signed; player id 4711 and the model's 250
        // gems feed the a and b parameters.
        ServerTransportData data = new ServerTransportData { SendsSNCServerAuthData = true, SNCAuthPlayerId = 4711, SNCAuthPlayerModel = pm };
        byte[] body = Encoding.UTF8.GetBytes("data=[{\"blobType\":\"Model\"}]");

        string url = Sign(main, "http://127.0.0.1:9/v1/users/batch?target_id=4711", data, body);
        Assert.StartsWith("http://127.0.0.1:9/v1/users/batch?target_id=4711&a=", url);
        Dictionary<string, long> q = Query(url);
        // a is the player id XORed with the salt, so XORing 4711 back recovers the salt; b is the
        // gem count XORed with the same salt.
        int salt = (int)(q["a"] ^ 4711);
        Assert.Equal(250, (int)q["b"] ^ salt);
        int bodySum = SumOfSignedBytes(MD5.Create().ComputeHash(body)) ^ salt;
        int urlSum = SumOfSignedBytes(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("/v1/users/batch"))) ^ salt;
        // d and e each carry half of two sums: d's high 16 bits with e's low 16 give the salted
        // body sum, and the other halves give the salted path sum.
        Assert.Equal(bodySum, (int)((q["d"] & 0xFFFF0000) | (q["e"] & 0xFFFF)));
        Assert.Equal(urlSum, (int)((q["e"] & 0xFFFF0000) | (q["d"] & 0xFFFF)));
        byte[] h = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(q["b"] + ":4711:" + salt));
        byte[] m = MD5.Create().ComputeHash(body);
        // Each term adds two bytes read as signed values before shifting, so the terms can carry
        // into each other; c keeps only bits 1 to 15 of the result.
        int mix = (((sbyte)h[0] + (sbyte)m[0]) << 24) + (((sbyte)h[1] + (sbyte)m[1]) << 16) + (((sbyte)h[2] + (sbyte)m[2]) << 8) + ((sbyte)h[3] + (sbyte)m[3]);
        Assert.Equal(mix & 0xFFFE, q["c"]);

        // Another host with the same path signs the same way; a URL without a query gets one.
        string other = Sign(main, "https://example.invalid/v1/users/batch", data, body);
        // With no query in the URL, the parameters start one after a '?'.
        Assert.Contains("/v1/users/batch?a=", other);
        Dictionary<string, long> q2 = Query(other);
        int salt2 = (int)(q2["a"] ^ 4711);
        Assert.Equal(SumOfSignedBytes(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("/v1/users/batch"))) ^ salt2, (int)((q2["e"] & 0xFFFF0000) | (q2["d"] & 0xFFFF)));

        // Transport data that does not send auth data leaves the URL as it was.
        ServerTransportData unsigned = new ServerTransportData();
        Assert.Equal("http://127.0.0.1:9/v1/login/login?x=1", Sign(main, "http://127.0.0.1:9/v1/login/login?x=1", unsigned, body));
    }

    // The beta-key check stays in force: a key server that refuses leaves the player out.
    [Fact]
    public void RefusedBetaKeyLeavesThePlayerOutAndDropsTheKeyFile()
    {
        Main main = NewMain();
        string keyFile = Application.persistentDataPath + "/sncbeta.key";
        File.WriteAllText(keyFile, "some-key\n");
        // Every request gets status 0 with key 1, which the check takes as a refusal.
        LocalServer server = Serve((path, body) => "{\"status_code\":0,\"data\":{\"key\":1}}");
        NewServer(main, server.Url);
        AndroidWhitelist.InitWhitelistCheck();
        // GetKey(false) starts a server request, so the checker reports waiting until the response
        // is handled.
        AndroidWhitelist.checker.GetKey(false);
        Assert.True(AndroidWhitelist.checker.IsWaitingForServer());
        Assert.True(RunUntil(() => !AndroidWhitelist.checker.IsWaitingForServer()));

        Assert.False(AndroidWhitelist.checker.CheckIfWhitelisted());
        Assert.False(File.Exists(keyFile));
        // The request path ends in two segments, the first decimal digits and the second uppercase
        // hex digits.
        Assert.Matches("^/callalio/betakey/[0-9]+/[0-9A-F]+$", server.Paths[0].Split('?')[0]);
    }

    // Time cheating found by the server (status 509) stops saving, unless a soft reset is under way.
    [Fact]
    public void ServerTimeErrorStopsSavingOutsideASoftReset()
    {
        Main main = NewMain();
        // Every request gets status 509, the server's time-cheat answer.
        LocalServer server = Serve((path, body) => "{\"status_code\":509}");
        ServerNXMREST rest = Connect(main, server, 8);
        main.player = new Player();
        main.player.Init(8, null);
        GlobalVars.isInSoftReset = true;
        rest.GetLeagueData(data => { });
        Assert.True(RunUntil(() => server.Paths.Count == 1));
        // A few engine frames let the response be handled before asserting that the error flag
        // stayed clear.
        EngineLoop.Run(3);
        Assert.False(GlobalVars.inPersistenceError);

        GlobalVars.isInSoftReset = false;
        rest.GetLeagueData(data => { });
        Assert.True(RunUntil(() => GlobalVars.inPersistenceError));
        Assert.EndsWith("/leaderboard/league", server.Paths[1].Split('?')[0]);
    }

    // Profile integers carry check keys: what is written reads back, a value edited in the file
    // reads as the default.
    [Fact]
    public void ProfileIntegersEditedInTheFileReadAsTheDefault()
    {
        string path = IOUtil.GetLocalFilePath("Profile_integrity_test.xml", "Profiles");
        // Deleting the file makes the profile start empty, so no earlier run's values are read.
        File.Delete(path);
        IOUtil.CreateOrLoadLocalProfile("integrity_test");
        IOUtil.WriteIntValueToLocalProfile2("server_a", 77, 123456);
        IOUtil.WriteIntValueToLocalProfile("coins", 9000);
        Assert.Equal(123456, IOUtil.ReadIntValueFromLocalProfile2("server_a", 77, -1));
        Assert.Equal(9000, IOUtil.ReadIntValueFromLocalProfile("coins", -1));
        IOUtil.CloseLocalProfile();

        System.Xml.XmlDocument file = new System.Xml.XmlDocument();
        file.Load(path);
        // Editing coins without its check key, and flipping one bit of server_a's k1 attribute,
        // each make the read fall back to the default -1.
        file.DocumentElement["coins"].InnerText = "9999";
        file.DocumentElement["server_a"].SetAttribute("k1", (int.Parse(file.DocumentElement["server_a"].GetAttribute("k1")) ^ 1).ToString());
        file.Save(path);
        IOUtil.CreateOrLoadLocalProfile("integrity_test");
        Assert.Equal(-1, IOUtil.ReadIntValueFromLocalProfile("coins", -1));
        Assert.Equal(-1, IOUtil.ReadIntValueFromLocalProfile2("server_a", 77, -1));
        IOUtil.CloseLocalProfile();
    }

    static string Sign(Main main, string url, ServerTransportData data, byte[] body)
    {
        MethodInfo sign = typeof(Main).GetMethod("SNCPostAuthFunc_threaded", BindingFlags.NonPublic | BindingFlags.Instance);
        return (string)sign.Invoke(main, new object[] { url, data, body });
    }

    static Dictionary<string, long> Query(string url)
    {
        Dictionary<string, long> q = new Dictionary<string, long>();
        // Text after the first '?' is split on '&'; with no '?', IndexOf gives -1 and the whole
        // URL is used.
        foreach (string pair in url.Substring(url.IndexOf('?') + 1).Split('&'))
        {
            string[] kv = pair.Split('=');
            // Only single-letter keys are kept, so target_id and x are skipped; those values must
            // parse as long.
            if (kv[0].Length == 1)
            {
                q[kv[0]] = long.Parse(kv[1]);
            }
        }
        return q;
    }

    static int SumOfSignedBytes(byte[] bytes)
    {
        int sum = 0;
        foreach (byte b in bytes)
        {
            // Bytes count as signed values from -128 to 127, so 0xFF adds -1; the signature checks
            // above use these sums.
            sum += (sbyte)b;
        }
        return sum;
    }
}
