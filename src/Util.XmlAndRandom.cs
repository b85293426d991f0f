using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using ForbiddenKey;

public static partial class Util
{
    /// <summary>
    /// The general random source; InitPRNG seeds it from the clock and SetGlobalRandomSeed reseeds it.
    /// </summary>
    private static System.Random s_random = new System.Random();

    /// <summary>
    /// The battle random source, seeded from the battle's startingRandomSeed, so that a battle and its
    /// replay draw the same numbers in the same order.
    /// </summary>
    private static System.Random s_battleRandom = new System.Random(0);

    private static Dictionary<string, System.Diagnostics.Stopwatch> s_stopWatches = new Dictionary<string, System.Diagnostics.Stopwatch>();

    /// <summary>
    /// Spreads a reward by SHIPMENT_RANDOMNESS percent around the amount, as shipments do.
    /// </summary>
    public static int AddRewardVariance(int amount)
    {
        return RandomRange((int)((float)amount * (100f - GlobalVars.SHIPMENT_RANDOMNESS) / 100f), (int)((float)amount * (100f + GlobalVars.SHIPMENT_RANDOMNESS) / 100f));
    }

    /// <summary>
    /// Snaps the value to the nearest multiple of step.
    /// </summary>
    public static float Clamp(float value, float step)
    {
        return Mathf.Round(value / step) * step;
    }

    public static Vector3 ClampV3(Vector3 v3, float step)
    {
        return new Vector3(Clamp(v3.x, step), Clamp(v3.y, step), Clamp(v3.z, step));
    }

    public static void ClearStringBuilder(StringBuilder sb)
    {
        sb.Length = 0;
    }

    /// <summary>
    /// Writes the layout DecompressFileLZMA reads: 5 property bytes, the 8-byte little-endian
    /// uncompressed size, then the LZMA stream.
    /// </summary>
    public static void CompressFileLZMA(string inFile, string outFile)
    {
        byte[] raw = File.ReadAllBytes(inFile);
        byte[] properties;
        using (MemoryStream packed = new MemoryStream())
        {
            using (SharpCompress.Compressors.LZMA.LzmaStream lzma = new SharpCompress.Compressors.LZMA.LzmaStream(SharpCompress.Compressors.LZMA.LzmaEncoderProperties.Default, false, packed))
            {
                properties = lzma.Properties;
                lzma.Write(raw, 0, raw.Length);
            }
            using (FileStream output = new FileStream(outFile, FileMode.Create))
            {
                output.Write(properties, 0, 5);
                long size = raw.LongLength;
                for (int i = 0; i < 8; i++)
                {
                    output.WriteByte((byte)(size >> (8 * i)));
                }
                byte[] body = packed.ToArray();
                output.Write(body, 0, body.Length);
            }
        }
    }

    /// <summary>
    /// The counterpart of DecompressGZIP.
    /// </summary>
    public static byte[] CompressGZIP(byte[] inBytes)
    {
        MemoryStream ms = new MemoryStream();
        ICSharpCode.SharpZipLib.GZip.GZipOutputStream outStream = new ICSharpCode.SharpZipLib.GZip.GZipOutputStream(ms);
        outStream.IsStreamOwner = false;
        outStream.Write(inBytes, 0, inBytes.Length);
        outStream.Close();
        byte[] outBytes = ms.ToArray();
        ms.Close();
        return outBytes;
    }

    /// <summary>
    /// Keys become their names and values stay boxed as they are, the form the loaders read back.
    /// </summary>
    public static Dictionary<string, object> Convert2FastSerializableDictionary<TKey, TValue>(this Dictionary<TKey, TValue> dict)
    {
        if (dict == null)
        {
            return null;
        }
        Dictionary<string, object> ret = new Dictionary<string, object>();
        foreach (KeyValuePair<TKey, TValue> kv in dict)
        {
            ret[kv.Key.ToString()] = kv.Value;
        }
        return ret;
    }

    public static Dictionary<string, object> Convert2FastSerializableDictionaryInt(Dictionary<TagEnum, int> dict)
    {
        return Convert2FastSerializableDictionary(dict);
    }

    public static Dictionary<string, object> Convert2FastSerializableDictionaryObject(Dictionary<TagEnum, object> dict)
    {
        return Convert2FastSerializableDictionary(dict);
    }

    /// <summary>
    /// A string array of the names, which the loaders read back with Tag.GetTagFromString.
    /// </summary>
    public static string[] Convert2FastSerializableList<T>(this List<T> list)
    {
        if (list == null)
        {
            return null;
        }
        string[] ret = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            ret[i] = list[i].ToString();
        }
        return ret;
    }

    public static List<KeyValuePair<TagEnum, int>> ConvertListTagFuzzedInt2ListTagInt(List<KeyValuePair<TagEnum, FuzzedInt>> list, ref FuzzingCoefficients fc)
    {
        List<KeyValuePair<TagEnum, int>> ret = new List<KeyValuePair<TagEnum, int>>();
        foreach (KeyValuePair<TagEnum, FuzzedInt> kv in list)
        {
            ret.Add(new KeyValuePair<TagEnum, int>(kv.Key, kv.Value.Get(ref fc)));
        }
        return ret;
    }

    /// <summary>
    /// True when the text still has the md5 and checksum that GetHashForFile gave it.
    /// </summary>
    public static bool CheckHashForFile(string content, string md5, int checksum)
    {
        string md5Now;
        int checksumNow;
        GetHashForFile(content, out md5Now, out checksumNow);
        return checksumNow == checksum && string.Equals(md5Now, md5, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A countdown as hh:mm:ss; with showDays, whole days come first as "N" + the day unit.
    /// </summary>
    public static string FormatTime(double seconds, bool showDays = false)
    {
        long total = (long)Math.Max(0.0, seconds);
        long days = showDays ? total / 86400 : 0;
        total -= days * 86400;
        string clock = string.Format("{0:D2}:{1:D2}:{2:D2}", total / 3600, (total % 3600) / 60, total % 60);
        if (days > 0)
        {
            return days + Main.GetInstance().miscMessagesMgr.GetWithLoc("time_day") + " " + clock;
        }
        return clock;
    }

    /// <summary>
    /// A plain message with one button that closes it; the label defaults to the localized OK.
    /// </summary>
    public static void GenericPopup(string title, string body, Action okCallback = null, string okLabel = null)
    {
        WinMgr.GetInstance().ShowOkClosePopup(title, body, okCallback, okLabel ?? Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null);
    }

    public static string GetChargeDescription(string channel, string chargeId)
    {
        EntityConfig config = GetChargeEntity(channel, chargeId);
        return config != null ? config.GetDescription(null) : string.Empty;
    }

    /// <summary>
    /// Cash prices are in RMB, the game's cash currency (BUY_TYPE.RMB).
    /// </summary>
    public static string GetChargeFormat(string price)
    {
        return "¥" + price;
    }

    /// <summary>
    /// The price in hundredths of the product with this charge id, or -1 when no entity sells it.
    /// </summary>
    public static int GetChargePrice(string channel, string chargeId)
    {
        EntityConfig config = GetChargeEntity(channel, chargeId);
        return config != null ? config.GetProductPrice(channel, chargeId) : -1;
    }

    private static EntityConfig GetChargeEntity(string channel, string chargeId)
    {
        foreach (EntityConfig config in Main.gameConfig.entities.Values)
        {
            if (config.GetProductPrice(channel, chargeId) != -1)
            {
                return config;
            }
        }
        return null;
    }

    /// <summary>
    /// "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
    /// </summary>
    public static Color GetColorByHex(string hex)
    {
        hex = hex.TrimStart('#');
        uint value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        if (hex.Length <= 6)
        {
            value = (value << 8) | 0xFF;
        }
        return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
    }

    public static string GettChargeDisplayName(string channel, string chargeId)
    {
        EntityConfig config = GetChargeEntity(channel, chargeId);
        return config != null ? config.GetDisplayName(null) : chargeId;
    }

    /// <summary>
    /// The player's current amount of the currency as JSON number text; the game has no torches.
    /// </summary>
    public static string GetFormatedCurrentWholeServerGenericValue(CurrencyType type)
    {
        PlayerModel pm = Main.GetInstance().pm;
        int amount = 0;
        if (pm != null)
        {
            if (type == CurrencyType.Gems)
            {
                amount = pm.GetTotalStat(TagEnum.GEMS);
            }
            else if (type == CurrencyType.Coins)
            {
                amount = pm.GetTotalStat(TagEnum.GOLD);
            }
        }
        return amount.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The md5 (lower-case hex) of the text's UTF-8 bytes, and the sum of those bytes as checksum.
    /// </summary>
    public static void GetHashForFile(string content, out string md5, out int checksum)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(content);
        using (MD5 hasher = MD5.Create())
        {
            md5 = ToHex(hasher.ComputeHash(bytes));
        }
        checksum = 0;
        for (int i = 0; i < bytes.Length; i++)
        {
            checksum += bytes[i];
        }
    }

    public static string GetLineBreak()
    {
        return "\n";
    }

    public static void InitPRNG()
    {
        s_random = new System.Random(Environment.TickCount);
    }

    public static bool IsMobileDevice()
    {
        return IsReallyMobileDevice();
    }

    public static bool IsReallyMobileDevice()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool Is_SD_Device()
    {
        return ScalabilityMgr.GetAssetQuality() == AssetQuality.SD;
    }

    /// <summary>
    /// From a mapped asset bundle (path plus extension) first, else from the built-in Resources.
    /// </summary>
    public static T LoadResource<T>(string path, string extension, bool cacheBundle = false) where T : UnityEngine.Object
    {
        T asset = AssetBundleLoader.Load<T>(path + extension, cacheBundle);
        if (asset == null)
        {
            asset = Resources.Load(path, typeof(T)) as T;
        }
        return asset;
    }

    /// <summary>
    /// Reads a map or profile file by its Resources path without extension; null when there is none.
    /// </summary>
    public static string loadFromFile(string fileName)
    {
        TextAsset asset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
        return asset != null ? asset.text : null;
    }

    public static void Log(string message)
    {
        DBG.Log(message);
    }

    public static void OnLowMemoryNotification()
    {
        FlushAllPools();
        Main.GCForLowMemory();
    }

    /// <summary>
    /// Sends the queued logs at once, since the app may not live to the next batch.
    /// </summary>
    public static void OnUnhandledException(string message)
    {
        DBG.ProcessSplunkBatch(true);
    }

    public static void OpenQQChat()
    {
        Application.OpenURL("mqqwpa://im/chat?chat_type=wpa&uin=" + GlobalVars.ServicerQQ);
    }

    public static bool ProfanityCheck(string text)
    {
        return CheckWords.instance.CheckIsUncontainForbiddenKeys(text, FbdKey.chat);
    }

    public static string ProfanityFilter(string text)
    {
        return CheckWords.instance.ProcessForbiddenKeys(text, FbdKey.chat, ProcessType.translateStar);
    }

    public static float RandomFloatBetween(float min, float max)
    {
        return min + (float)s_random.NextDouble() * (max - min);
    }

    public static float RandomFloatBetweenForBattle(float min, float max)
    {
        return min + (float)s_battleRandom.NextDouble() * (max - min);
    }

    /// <summary>
    /// From min up to but not including max; min when max is not above min.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        return max <= min ? min : s_random.Next(min, max);
    }

    public static int RandomRangeForBattle(int min, int max)
    {
        return max <= min ? min : s_battleRandom.Next(min, max);
    }

    public static int RandomRangeInclusive(int min, int max)
    {
        return RandomRange(min, max + 1);
    }

    public static int RandomRangeInclusiveForBattle(int min, int max)
    {
        return RandomRangeForBattle(min, max + 1);
    }

    /// <summary>
    /// A point within one tile of the given one, from the battle random source.
    /// </summary>
    public static Vector3 RandomSpotCloseToForBattle(Vector3 position)
    {
        return new Vector3(RandomFloatBetweenForBattle(position.x - 1f, position.x + 1f), RandomFloatBetweenForBattle(position.y - 1f, position.y + 1f), position.z);
    }

    public static void RaisePopup_PermaBan(string banKey, Action onDismiss = null)
    {
        MiscMessageMgr messages = Main.GetInstance().miscMessagesMgr;
        WinMgr.GetInstance().ShowBanPopup(messages.GetWithLoc("error_player_banned_tittle"), messages.GetWithLoc(banKey), onDismiss, messages.GetWithLoc("popup_ok"), onDismiss);
    }

    /// <summary>
    /// The body names the reason and the time left until the ban ends (banEndMillis, epoch ms).
    /// </summary>
    public static void RaisePopup_TempBan(string banKey, double banEndMillis, Action onDismiss = null)
    {
        MiscMessageMgr messages = Main.GetInstance().miscMessagesMgr;
        double secondsLeft = Math.Max(0.0, banEndMillis / 1000.0 - Main.getTime());
        string body = messages.GetWithLoc(banKey) + "\n" + UIMarkup.GetTimeString(secondsLeft);
        WinMgr.GetInstance().ShowBanPopup(messages.GetWithLoc("error_player_banned_tittle"), body, onDismiss, messages.GetWithLoc("popup_ok"), onDismiss);
    }

    public static byte[] ReadAllBytesFromStream(Stream stream)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            byte[] buffer = new byte[4096];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, read);
            }
            return ms.ToArray();
        }
    }

    /// <summary>
    /// Nothing keeps debug references in this build, so there is nothing to drop.
    /// </summary>
    public static void ResetDebugReferenceTracker()
    {
    }

    public static void ResourceCapacityErrorMessage(TagEnum resourceKey)
    {
        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_capacity_reached"), UIMarkup.GetResourceTextIcon(resourceKey)));
    }

    /// <summary>
    /// Writes a file that loadFromFile reads back under the same name.
    /// </summary>
    public static void saveToFile(string data, string fileName)
    {
        string path = Path.Combine(Path.Combine(Application.dataPath, "Resources"), fileName + ".txt");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, data, new UTF8Encoding(false));
    }

    public static void SetGlobalRandomSeed(int seed)
    {
        s_random = new System.Random(seed);
    }

    public static void SetGlobalRandomSeedForBattle(int seed)
    {
        s_battleRandom = new System.Random(seed);
    }

    public static void ShowNetworkErrorPopup(string errorType, string errorLog)
    {
        DBG.Log("Network error " + errorType + ": " + errorLog, DBG.LogSeverity.WARN, DBG.Category.Server);
        MiscMessageMgr messages = Main.GetInstance().miscMessagesMgr;
        WinMgr.GetInstance().ShowConfirmPopup(messages.GetWithLoc("error_connection_title"), messages.GetWithLoc("error_connection_body"), Main.GetInstance().SoftReset, messages.GetWithLoc("action_try_again"), null);
    }

    public static void ShuffleList<T>(ref List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = RandomRange(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    /// <summary>
    /// Uploads the batched log lines to the log server when logging to it is on, or when forced.
    /// </summary>
    public static void SplunkLog(List<SplunkData> batch, bool forceSend)
    {
        if (!GlobalVars.WriteToSplunk && !forceSend)
        {
            return;
        }
        Main main = Main.GetInstance();
        if (main == null || main.GetServer() == null)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        foreach (SplunkData data in batch)
        {
            sb.Append(data.log).Append('\n');
        }
        main.GetServer().SplunkLog(sb.ToString(), delegate { }, delegate(string error)
        {
            Debug.LogWarning("Splunk upload failed: " + error);
        });
    }

    /// <summary>
    /// mode 0 starts the named watch, 1 logs its time and stops it; any other mode logs the time of
    /// the mark since startup.
    /// </summary>
    public static void StopWatchLog(string name, int mode = -1)
    {
        if (mode != 0 && mode != 1)
        {
            DBG.Log(string.Format("StopWatch {0} at {1:F3} s", name, Time.realtimeSinceStartup));
            return;
        }
        System.Diagnostics.Stopwatch watch;
        if (!s_stopWatches.TryGetValue(name, out watch))
        {
            watch = new System.Diagnostics.Stopwatch();
            s_stopWatches[name] = watch;
        }
        if (mode == 0)
        {
            watch.Reset();
            watch.Start();
            return;
        }
        watch.Stop();
        DBG.Log(string.Format("StopWatch {0}: {1} ms", name, watch.ElapsedMilliseconds));
    }

    /// <summary>
    /// Every character but ASCII letters and digits becomes \uXXXX; TotallyUnEscape reverses it.
    /// </summary>
    public static string TotallyEscape(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        StringBuilder sb = new StringBuilder(text.Length * 2);
        foreach (char c in text)
        {
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
            {
                sb.Append(c);
            }
            else
            {
                sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Undoes TotallyEscape, UnicodeEscape and the \" \\ \/ escapes of EscapeStringValue in one pass.
    /// </summary>
    public static string TotallyUnEscape(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf('\\') < 0)
        {
            return text;
        }
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\\' && i + 1 < text.Length)
            {
                char next = text[i + 1];
                int code;
                if (next == 'u' && i + 5 < text.Length && int.TryParse(text.Substring(i + 2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                {
                    sb.Append((char)code);
                    i += 5;
                    continue;
                }
                if (next == '\\' || next == '"' || next == '/')
                {
                    sb.Append(next);
                    i++;
                    continue;
                }
            }
            sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Characters outside ASCII become \uXXXX, so the text survives transports that only carry ASCII.
    /// </summary>
    public static string UnicodeEscape(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        StringBuilder sb = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            if (c > 127)
            {
                sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    public static string UnicodeUnEscape(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf("\\u", StringComparison.Ordinal) < 0)
        {
            return text;
        }
        return System.Text.RegularExpressions.Regex.Replace(text, @"\\u([0-9a-fA-F]{4})", delegate(System.Text.RegularExpressions.Match m)
        {
            return ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToString();
        });
    }

    /// <summary>
    /// True when the file at filePath has the md5 or sha1 that FilesHash.xml lists for fileName; false
    /// when the file or its entry is missing, so the caller fetches it again.
    /// </summary>
    public static bool VerifyFile(string fileName, string filePath, string hashType)
    {
        Main.FileHash hash;
        if (Main.fileHashConfig == null || !Main.fileHashConfig.TryGetValue(fileName, out hash) || !File.Exists(filePath))
        {
            return false;
        }
        bool sha1 = string.Equals(hashType, "sha1", StringComparison.OrdinalIgnoreCase);
        string expected = sha1 ? hash.sha1String : hash.md5String;
        if (string.IsNullOrEmpty(expected))
        {
            return false;
        }
        byte[] bytes = File.ReadAllBytes(filePath);
        using (HashAlgorithm hasher = sha1 ? (HashAlgorithm)SHA1.Create() : MD5.Create())
        {
            return string.Equals(ToHex(hasher.ComputeHash(bytes)), expected.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }

    private static string ToHex(byte[] bytes)
    {
        StringBuilder sb = new StringBuilder(bytes.Length * 2);
        foreach (byte b in bytes)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }

    public static void WaitForNextFrame(Action action)
    {
        Main.GetInstance().StartCoroutine(NextFrameRoutine(action));
    }

    private static IEnumerator NextFrameRoutine(Action action)
    {
        yield return null;
        action();
    }

    /// <summary>
    /// Waits in real time, untouched by Time.timeScale.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }

    public static void WaitSeconds(float seconds, Action action)
    {
        WaitSeconds(Main.GetInstance(), seconds, action);
    }

    /// <summary>
    /// Runs the action after the delay on the owner's coroutines, so it is dropped if the owner goes.
    /// </summary>
    public static void WaitSeconds(MonoBehaviour owner, float seconds, Action action)
    {
        owner.StartCoroutine(WaitSecondsRoutine(seconds, action));
    }

    private static IEnumerator WaitSecondsRoutine(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    /// <summary>
    /// Counts the delay in the game's fixed ticks (Main.FIXED_UPDATE_TIME), so battles and their
    /// replays fire it on the same tick.
    /// </summary>
    public static void WaitSecondsDeterministic(float seconds, Action action)
    {
        int ticks = Mathf.CeilToInt(seconds / Main.FIXED_UPDATE_TIME - 0.001f);
        Main.GetInstance().StartCoroutine(WaitTicksRoutine(ticks, action));
    }

    private static IEnumerator WaitTicksRoutine(int ticks, Action action)
    {
        for (int i = 0; i < ticks; i++)
        {
            yield return new WaitForFixedUpdate();
        }
        action();
    }

    /// <summary>
    /// The list children's tags, each read with XmlStatEnum from its "type" attribute.
    /// </summary>
    public static List<TagEnum> Xml2StatList(BXmlNode list)
    {
        List<TagEnum> ret = new List<TagEnum>();
        foreach (BXmlNode child in list.Children)
        {
            TagEnum tag = XmlStatEnum(child, "type", TagEnum.NULL);
            if (tag != TagEnum.NULL)
            {
                ret.Add(tag);
            }
        }
        return ret;
    }

    /// <summary>
    /// The attribute's text, or null when the node or the attribute is missing.
    /// </summary>
    private static string XmlAttrib(BXmlNode node, string name)
    {
        BXmlAttribute attribute = node.FindAttribute(name);
        return attribute.IsValid ? attribute.Value : null;
    }

    /// <summary>
    /// "true"/"false" in any case, or a number (non-zero is true); else the default.
    /// </summary>
    public static bool XmlBool(BXmlNode node, string name, bool defaultValue = false)
    {
        string value = XmlAttrib(node, name);
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }
        bool result;
        if (bool.TryParse(value.Trim(), out result))
        {
            return result;
        }
        int number;
        if (int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
        {
            return number != 0;
        }
        return defaultValue;
    }

    /// <summary>
    /// A date taken as UTC, as the server's epoch dates are; DateTime.MinValue when missing or bad.
    /// </summary>
    public static DateTime XmlDateTime(BXmlNode node, string name)
    {
        string value = XmlAttrib(node, name);
        DateTime result;
        if (!string.IsNullOrEmpty(value) && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
        {
            return result;
        }
        return DateTime.MinValue;
    }

    public static double XmlDouble(BXmlNode node, string name, double defaultValue = 0.0)
    {
        string value = XmlAttrib(node, name);
        double result;
        if (!string.IsNullOrEmpty(value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            return result;
        }
        return defaultValue;
    }

    public static float XmlFloat(BXmlNode node, string name, float defaultValue = 0f)
    {
        string value = XmlAttrib(node, name);
        float result;
        if (!string.IsNullOrEmpty(value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
        {
            return result;
        }
        return defaultValue;
    }

    public static int XmlInt(BXmlNode node, string name, int defaultValue = 0)
    {
        string value = XmlAttrib(node, name);
        int result;
        if (!string.IsNullOrEmpty(value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        {
            return result;
        }
        return defaultValue;
    }

    public static TagEnum XmlStatEnum(BXmlNode node, string name, TagEnum defaultValue = TagEnum.NULL)
    {
        return XmlTagEnum(node, name, defaultValue);
    }

    /// <summary>
    /// The attribute's text as is, or the default when the attribute is missing.
    /// </summary>
    public static string XmlString(BXmlNode node, string name, string defaultValue = "")
    {
        string value = XmlAttrib(node, name);
        return value ?? defaultValue;
    }

    /// <summary>
    /// The tag named by the attribute, edited first: trimmed and with "MAX_" taken out, so a max
    /// delta such as MAX_TROOPS reads as the stat it caps (DeltaConfig sets isMax from the raw name).
    /// A missing, empty or unknown name gives the default; unknown names are kept in Tag.missingTags.
    /// </summary>
    public static TagEnum XmlTagEnum(BXmlNode node, string name, TagEnum defaultValue = TagEnum.NULL)
    {
        string value = XmlAttrib(node, name);
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }
        value = value.Trim().Replace("MAX_", string.Empty);
        if (value.Length == 0)
        {
            return defaultValue;
        }
        TagEnum tag = Tag.GetTagFromString(value);
        if (tag == TagEnum.NULL && value != "NULL")
        {
            if (!Tag.missingTags.Contains(value))
            {
                Tag.missingTags.Add(value);
            }
            return defaultValue;
        }
        return tag;
    }

    /// <summary>
    /// Comma-separated tag names, each looked up as written.
    /// </summary>
    public static List<TagEnum> XmlTagEnumList(BXmlNode node, string name)
    {
        List<TagEnum> ret = new List<TagEnum>();
        string value = XmlAttrib(node, name);
        if (string.IsNullOrEmpty(value))
        {
            return ret;
        }
        foreach (string item in value.Split(','))
        {
            string tagName = item.Trim();
            if (tagName.Length > 0)
            {
                ret.Add(Tag.GetTagFromString(tagName));
            }
        }
        return ret;
    }

    /// <summary>
    /// Comma-separated "from|to" pairs of tag names; a repeated key keeps its first value.
    /// </summary>
    public static Dictionary<TagEnum, TagEnum> XmlTagEnumDic(BXmlNode node, string name)
    {
        Dictionary<TagEnum, TagEnum> ret = new Dictionary<TagEnum, TagEnum>();
        string value = XmlAttrib(node, name);
        if (string.IsNullOrEmpty(value))
        {
            return ret;
        }
        foreach (string item in value.Split(','))
        {
            string[] pair = item.Split('|');
            if (pair.Length != 2)
            {
                continue;
            }
            TagEnum key = Tag.GetTagFromString(pair[0].Trim());
            if (!ret.ContainsKey(key))
            {
                ret.Add(key, Tag.GetTagFromString(pair[1].Trim()));
            }
        }
        return ret;
    }

    /// <summary>
    /// The tag named by the attribute exactly as written (no MAX_ edit); NULL when it is missing.
    /// </summary>
    public static TagEnum XmlTagEnumNoEdit(BXmlNode node, string name)
    {
        string value = XmlAttrib(node, name);
        if (string.IsNullOrEmpty(value))
        {
            return TagEnum.NULL;
        }
        return Tag.GetTagFromString(value);
    }

    /// <summary>
    /// Packs the folder, with its subfolders, into a zip file.
    /// </summary>
    public static void ZipFile(string folder, string zipPath)
    {
        new ICSharpCode.SharpZipLib.Zip.FastZip().CreateZip(zipPath, folder, true, null);
    }

    /// <summary>
    /// Unpacks the entries matching fileFilter (all when null); returns the error text, or an empty
    /// string when it succeeded.
    /// </summary>
    public static string unZipFile(string zipPath, string destPath, string fileFilter)
    {
        try
        {
            new ICSharpCode.SharpZipLib.Zip.FastZip().ExtractZip(zipPath, destPath, fileFilter);
            return string.Empty;
        }
        catch (Exception e)
        {
            return e.Message;
        }
    }
}
