/*
 * Static logging hub for the game. Log builds a line from a severity prefix, the message and a
 * frame stamp. It then either queues a throttled Splunk record (non-INFO, non-Temp messages on the
 * main thread) or writes to the Unity console and file logger. In both cases LogInternal sends the
 * line to the error display, file logger and server logger, chosen per category and severity.
 * StaticInit must run before any logging, because it allocates the settings table, severity
 * prefixes and deferred queues; Update and FixedUpdate advance the counters behind the frame
 * stamp. Unity errors come back in through LogCallback, and ProcessSplunkBatch flushes the queued
 * Splunk records.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;

public class DBG
{
    /// <summary>
    /// Each value is a row index into m_LogSettings; NumCategories is the row count (12), not a
    /// usable category.
    /// </summary>
    public enum Category
    {
        Main,
        Server,
        Temp,
        Pathing,
        Player,
        World,
        System,
        Deferred,
        Localization,
        IAP,
        Omniata,
        WW,
        NumCategories
    }

    public enum DebugUtilPref
    {
        NORMAL,
        SHOW_ALL,
        SHOW_NONE
    }

    /// <summary>
    /// Each value indexes a column of m_LogSettings and an entry of m_SeverityStrings;
    /// NumSeverities (4) is the count and the loop bound, not a real severity.
    /// </summary>
    public enum LogSeverity
    {
        INFO,
        WARN,
        ERROR,
        SEVERE,
        NumSeverities
    }

    /// <summary>
    /// In LogInternal, Output opens the display gate, File enables the file logger and Server
    /// enables the server logger; the three are independent.
    /// </summary>
    public struct DebugLogSettings
    {
        public bool ShouldLogToFile;
        public bool ShouldLogToOutput;
        public bool ShouldLogToServer;
    }

    private static Queue<string> m_eventHistory = new Queue<string>();
    private static bool m_logEventHistoryToDebugBridge;
    public static bool ShouldLogEventHistoryToDebugBridge
    {
        get
        {
            return m_logEventHistoryToDebugBridge;
        }
        set
        {
            m_logEventHistoryToDebugBridge = value;
        }
    }

    /// <summary>
    /// Becomes true once EnableDebugBridge is called; nothing shown resets it.
    /// </summary>
    public static bool ShouldLogToDebugBridge
    {
        get
        {
            return m_logToDebugBridge;
        }
    }

    /// <summary>
    /// The event text is prefixed with local time in the form "ET:&lt;time&gt; EV:&lt;text&gt;" and
    /// handed to IOUtil.WriteHistroy.
    /// </summary>
    public static void AddEventHistory(string str)
    {
        IOUtil.WriteHistroy(string.Format("ET:{0} EV:{1}", DateTime.Now.ToString(), str));
    }

    private static DebugLogSettings m_DefaultSetting;

    /// <summary>
    /// Per-severity queues replayed by DumpDeferredMessages; StaticInit creates lists for INFO,
    /// WARN and ERROR only, so SEVERE has no entry.
    /// </summary>
    private static Dictionary<LogSeverity, List<string>> m_deferredMessages;
    private static LoggerFunction m_ErrorDisplay;

    private static LoggerFunction m_FileLogger;

    /// <summary>
    /// Combined into m_frameStamp; after 3 fixed updates and 5 updates the stamp reads "
    /// [F:3,U:5]".
    /// </summary>
    private static int m_fixedUpdateNum;
    private static string m_frameStamp;
    private static bool m_logToDebugBridge;

    /// <summary>
    /// Indexed [category, severity]. StaticInit fills every cell with m_DefaultSetting and
    /// AddLogSetting overrides a row.
    /// </summary>
    private static DebugLogSettings[,] m_LogSettings;

    private static LoggerFunction m_ServerLogger;
    private static LoggerFunction m_SevereDisplay;
    private static DebugLogSettings m_SevereSetting;

    /// <summary>
    /// SHOW_ALL forces the display gate open in LogInternal and SHOW_NONE blocks the error display;
    /// DumpDeferredMessages overrides all three temporarily.
    /// </summary>
    private static DebugUtilPref m_shouldShowError = DebugUtilPref.NORMAL;

    private static DebugUtilPref m_shouldShowInfo = DebugUtilPref.NORMAL;

    private static DebugUtilPref m_shouldShowWarn = DebugUtilPref.NORMAL;

    private static string[] m_SeverityStrings;

    /// <summary>
    /// Filled by Log and emptied only by ProcessSplunkBatch after a send call returns.
    /// </summary>
    private static List<SplunkData> m_splunkBatch = new List<SplunkData>();
    private static DebugLogSettings m_ShowDeferredSetting;
    private static int m_updateNum;
    /// <summary>
    /// Shared by every CreateSplunkLog call and cleared at the start of each one.
    /// </summary>
    private static StringBuilder splunkSB = new StringBuilder();

    /// <summary>
    /// Writes one whole row of m_LogSettings, so StaticInit must have run first. INFO and WARN take
    /// their own arguments, while ERROR and SEVERE both take Errorsettings. The SEVERE cell is not
    /// read by LogInternal, which uses m_SevereSetting for that severity.
    /// </summary>
    public static void AddLogSetting(DBG.Category category, DebugLogSettings Infosettings, DebugLogSettings Warnsettings, DebugLogSettings Errorsettings)
    {
        DebugLogSettings debugLogSettings = Infosettings;
        for (LogSeverity logSeverity = LogSeverity.INFO; logSeverity < LogSeverity.NumSeverities; logSeverity += 1)
        {
            switch (logSeverity)
            {
                case LogSeverity.INFO:
                    debugLogSettings = Infosettings;
                    break;
                case LogSeverity.WARN:
                    debugLogSettings = Warnsettings;
                    break;
                case LogSeverity.ERROR:
                case LogSeverity.SEVERE:
                    debugLogSettings = Errorsettings;
                    // debugLogSettings is a struct copy, so forcing output on in the editor leaves
                    // the caller's Errorsettings unchanged.
                    if (UnityEngine.Application.isEditor)
                    {
                        debugLogSettings.ShouldLogToOutput = true;
                    }
                    break;
            }
            m_LogSettings[(int)category, (int)logSeverity] = debugLogSettings;
        }
    }

    /// <summary>
    /// On failure this logs an ERROR naming the caller; frame 0 is Assert itself, so frame 1 is the
    /// caller, guarded by the FrameCount check.
    /// </summary>
    public static void Assert(bool condition, string info = "")
    {
        if (!condition)
        {
            string text = string.Empty;
            StackTrace stackTrace = new StackTrace(true);
            if (stackTrace.FrameCount >= 2)
            {
                text = " at " + stackTrace.GetFrame(1).ToString();
            }
            Log("Assert fail: " + info + text + ".\n", LogSeverity.ERROR);
        }
    }

    public static void Break()
    {
        UnityEngine.Debug.Break();
    }

    /// <summary>
    /// Builds one record of space-separated key="value" fields: player fields if Main has a pid,
    /// then data version, device, memory, platform, severity and category, then the message. The
    /// message is split on "&amp;*&amp;" and ".txt", and part 0 becomes messageInfomation. For
    /// ERROR, part 1 becomes the stack trace, e.g. "boom&amp;*&amp;at X" gives message "boom" and
    /// stack "at X". With no delimiter, a fresh trace is taken instead.
    /// </summary>
    public static SplunkData CreateSplunkLog(string message, LogSeverity severity, Category cat)
    {
        // Length is zeroed first, so setting Capacity to 0 is allowed and trims the buffer kept
        // from the last record.
        splunkSB.Length = 0;
        splunkSB.Capacity = 0;

        string[] msginfo = message.Split(new string[] { "&*&", ".txt" }, System.StringSplitOptions.None);


        if (Main.GetInstance() != null && Main.GetInstance().pid != null)
        {
            splunkSB.Append("playerId=\"");
            splunkSB.Append(Main.GetInstance().pid);
            splunkSB.Append("\" ");

            splunkSB.Append("playerName=\"");
            // "empty" is written when Main has a pid but no player object.
            splunkSB.Append(Main.GetInstance().player == null ? "empty" : Main.GetInstance().player.id.name);
            splunkSB.Append("\" ");

            if (Main.GetInstance().pm != null)
            {
                splunkSB.Append("nation=\"");
                splunkSB.Append(Main.GetInstance().pm.GetNation().ToString());
                splunkSB.Append("\" ");
            }
        }

        splunkSB.Append("dataVer=\"");
        splunkSB.Append(SaveDataUtil.NEW_DEV_SAVE_VERSION);
        splunkSB.Append("\" ");

        splunkSB.Append("deviceName=\"");
        splunkSB.Append(SystemInfo.deviceName.ToString());
        splunkSB.Append("\" ");

        splunkSB.Append("deviceModel=\"");
        splunkSB.Append(SystemInfo.deviceModel.ToString());
        splunkSB.Append("\" ");

        splunkSB.Append("systemMemory:");
        // Zero-padded to ten digits, so 4096 becomes 0000004096; this field uses a colon rather
        // than ="...".
        splunkSB.Append(SystemInfo.systemMemorySize.ToString("0000000000"));
        splunkSB.Append(" ");

        splunkSB.Append("platform=\"");
        splunkSB.Append(Application.platform.ToString());
        splunkSB.Append("\" ");

        splunkSB.Append("severity=\"");
        splunkSB.Append(severity.ToString());
        splunkSB.Append("\" ");

        splunkSB.Append("cat=\"");
        splunkSB.Append(cat.ToString());
        splunkSB.Append("\" ");

        splunkSB.Append("\n");

        splunkSB.Append("messageInfomation=\"");
        splunkSB.Append(msginfo[0]);
        splunkSB.Append("\" \n");


        if (severity == LogSeverity.ERROR)
        {
            splunkSB.Append("stacktrace=\"\n");

            // msginfo has one element only when neither delimiter occurs in the message.
            string stack = msginfo.Length == 1 ? new System.Diagnostics.StackTrace(true).ToString() : msginfo[1];

            splunkSB.Append(stack);
            splunkSB.Append("\" ");
        }

        // Log calls this only after checking that Main.GetInstance() and its pid are non-null.
        SplunkData data = new SplunkData
        {
            log = splunkSB.ToString(),
            timestamp = DateTime.Now,
            playerId = Main.GetInstance().pid
        };


        return data;
    }

    /// <summary>
    /// Sets all three preferences to SHOW_ALL so LogInternal's display gate opens. It then replays
    /// the INFO, WARN and ERROR queues under Category.Deferred, which selects
    /// m_ShowDeferredSetting, and replaces each with an empty list before restoring the saved
    /// preferences. The loop stops at ERROR, so SEVERE is never replayed.
    /// </summary>
    public static void DumpDeferredMessages()
    {
        DebugUtilPref oldInfoPref = m_shouldShowInfo;
        DebugUtilPref oldWarnPref = m_shouldShowWarn;
        DebugUtilPref oldErrPref = m_shouldShowError;
        m_shouldShowInfo = DebugUtilPref.SHOW_ALL;
        m_shouldShowWarn = DebugUtilPref.SHOW_ALL;
        m_shouldShowError = DebugUtilPref.SHOW_ALL;
        for (LogSeverity logSeverity = LogSeverity.INFO; logSeverity <= LogSeverity.ERROR; logSeverity += 1)
        {
            if (m_deferredMessages.ContainsKey(logSeverity))
            {
                foreach (string item in m_deferredMessages[logSeverity])
                {
                    LogPreFormatted(item, logSeverity, Category.Deferred);
                }
                m_deferredMessages[logSeverity] = new List<string>();
            }
        }
        m_shouldShowInfo = oldInfoPref;
        m_shouldShowWarn = oldWarnPref;
        m_shouldShowError = oldErrPref;
    }

    public static void EnableDebugBridge(DebugBridgeManager bridge)
    {
        // Only sets the flag behind ShouldLogToDebugBridge.
        m_logToDebugBridge = true;
    }

    /// <summary>
    /// Both FixedUpdate and Update rebuild the stamp from both counters, so it always shows the
    /// latest pair.
    /// </summary>
    public static void FixedUpdate()
    {
        m_fixedUpdateNum++;
        m_frameStamp = string.Format(" [F:{0},U:{1}]", m_fixedUpdateNum, m_updateNum);
    }

    public static bool HasDeferredErrors()
    {
        // Needs StaticInit to have created the queues; before that m_deferredMessages is null.
        return m_deferredMessages[LogSeverity.ERROR].Count > 0;
    }

    public static bool HasDeferredMessages()
    {
        // Counts only INFO and WARN; ERROR is covered by HasDeferredErrors.
        int num = m_deferredMessages[LogSeverity.INFO].Count + m_deferredMessages[LogSeverity.WARN].Count;
        return num > 0;
    }

    public static void Log(string message)
    {
        Log(message, LogSeverity.INFO);
    }

    public static void Log(string message, LogSeverity severity)
    {
        Log(message, severity, Category.Main);
    }

    /// <summary>
    /// Maps a hash of message plus call stack to the realtimeSinceStartup of its last occurrence;
    /// cleared by OnSoftReset.
    /// </summary>
    private static Dictionary<string, float> m_logHappenTime = new Dictionary<string, float>();

    public static void Log(string message, LogSeverity severity, Category cat)
    {
        // Nothing at all is logged until Main exists with a pid other than null or "-1", and null
        // messages are dropped.
        if (Main.GetInstance() == null || Main.GetInstance().pid == null || Main.GetInstance().pid == "-1" || message == null)
        {
            return;
        }

        // Clears the threaded Unity callback while this method writes its own output;
        // RegisterCallback at the end restores it.
        UnRegisterCallback();

        // A WARN "x" at F:3,U:5 becomes "(W) x [F:3,U:5]".
        string logString = string.Format("{0}{1}{2}", m_SeverityStrings[(int)severity], message, m_frameStamp);

        // Only non-INFO messages outside Temp, raised on the thread named Main.MAIN_THREAD_NAME,
        // are considered for Splunk; all others take the console/file branch.
        if (severity != LogSeverity.INFO
        && cat != Category.Temp
        && Thread.CurrentThread.Name == Main.MAIN_THREAD_NAME)
        {
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(true);

            MD5 md5 = new MD5CryptoServiceProvider();
            // Hashing message and stack together lets the same text from different call sites be
            // throttled separately; the hash bytes are only used as an opaque key.
            byte[] fromData = Encoding.Unicode.GetBytes(message + stackTrace.ToString());
            byte[] targetData = md5.ComputeHash(fromData);
            string moduleKey = Encoding.Default.GetString(targetData);

            // The first occurrence is always queued. A repeat is queued only if more than 1 second
            // has passed since the previous occurrence, and the time is refreshed either way. So a
            // message repeating every 0.5 s after its first report is never queued again.
            if(!m_logHappenTime.ContainsKey(moduleKey))
            {
                m_logHappenTime.Add(moduleKey, Time.realtimeSinceStartup);
                m_splunkBatch.Add(CreateSplunkLog(message, severity, cat));
            }
            else
            {
                if(Time.realtimeSinceStartup - m_logHappenTime[moduleKey] > 1)
                {
                    m_splunkBatch.Add(CreateSplunkLog(message, severity, cat));
                }
                m_logHappenTime[moduleKey] = Time.realtimeSinceStartup;
            }
        }
        else
        {
            // INFO reaches the Unity console only when printInfomationLog is on; other severities
            // in this branch go only to the file logger.
            if (severity == LogSeverity.INFO && PackageConfig.instance.printInfomationLog)
            {
                UnityEngine.Debug.Log(message);
            }
            if (m_FileLogger != null)
            {
                m_FileLogger(logString);
            }
        }

        // Both branches end in settings-based routing, with the Unity callback restored
        // afterwards.
        LogInternal(cat, logString, severity);
        RegisterCallback();
    }

    /// <summary>
    /// Bypasses routing and settings: writes the message with local time straight to the Unity
    /// error console, only when printInfomationLog is on.
    /// </summary>
    public static void LogError(string message)
    {
        if (!PackageConfig.instance.printInfomationLog)
        {
            return;
        }
        string t = string.Format("[{0}][时间:{1}]", message, System.DateTime.Now);
        UnityEngine.Debug.LogError(t);
    }

    /// <summary>
    /// Unity log hook. Only errors and exceptions are forwarded, joined to their stack by
    /// "&amp;*&amp;" so CreateSplunkLog can split them apart, and logged as ERROR under
    /// Category.Main.
    /// </summary>
    public static void LogCallback(string logString, string stackTrace, LogType logtype)
    {
        if (logtype == LogType.Exception || logtype == LogType.Error)
        {
            string send = logString + "&*&" + stackTrace;
            Log(send, LogSeverity.ERROR);
        }
    }

    public static void LogDebugBridgeOnly(string message, LogSeverity sev)
    {
    }

    /// <summary>
    /// Settings are chosen in this order: SEVERE always uses m_SevereSetting, Deferred uses
    /// m_ShowDeferredSetting, and anything else reads the table. ERROR always opens the display
    /// gate, but the display action is taken only for ERROR. It calls m_ErrorDisplay unless the
    /// error preference is SHOW_NONE or the build is a ship build.
    /// </summary>
    public static void LogInternal(Category category, string output, LogSeverity severity)
    {
        DebugLogSettings settings;
        if (severity == LogSeverity.SEVERE)
        {
            settings = m_SevereSetting;
        }
        else if (category == Category.Deferred)
        {
            settings = m_ShowDeferredSetting;
        }
        else
        {
            settings = m_LogSettings[(int)category, (int)severity];
        }

        if (settings.ShouldLogToOutput
        || severity == LogSeverity.ERROR
        || (severity == LogSeverity.INFO && m_shouldShowInfo == DebugUtilPref.SHOW_ALL
        || (severity == LogSeverity.WARN && m_shouldShowWarn == DebugUtilPref.SHOW_ALL)
        || (severity == LogSeverity.ERROR && m_shouldShowError == DebugUtilPref.SHOW_ALL)))
        {
            switch (severity)
            {
                case LogSeverity.INFO:
                    break;

                case LogSeverity.WARN:
                    break;

                case LogSeverity.ERROR:
                    if (m_shouldShowError != DebugUtilPref.SHOW_NONE)
                    {
                        if (m_ErrorDisplay != null && !GlobalVars.isShipBuild)
                        {
                            m_ErrorDisplay(output);
                        }
                    }
                    break;

                case LogSeverity.SEVERE:
                    break;
            }
        }

        // File and server output depend only on the settings, not on the display gate above.
        if (settings.ShouldLogToFile && m_FileLogger != null)
        {
            m_FileLogger(output);
        }

        if (settings.ShouldLogToServer && m_ServerLogger != null)
        {
            m_ServerLogger(output);
        }
    }

    /// <summary>
    /// For already formatted text: skips Log's readiness guard, prefixing and Splunk path, but
    /// still suspends the Unity callback.
    /// </summary>
    private static void LogPreFormatted(string message, LogSeverity severity, Category category)
    {
        UnRegisterCallback();
        LogInternal(category, message, severity);
        RegisterCallback();
    }

    public static void LogToFile(string message)
    {
        if (m_FileLogger != null)
        {
            // Here the frame stamp comes before the message, whereas Log appends it after.
            m_FileLogger(string.Format("{0}{1}", m_frameStamp, message));
        }
    }

    public static void NativeBreakpoint(string msg)
    {
    }

    /// <summary>
    /// Sends the whole batch through Util.SplunkLog, then clears it. If the send throws, Clear is
    /// skipped and the records stay for the next call, while the finally block still disposes the
    /// profile scope.
    /// </summary>
    public static void ProcessSplunkBatch(bool forceSend = false)
    {
        PrintProfileScope printProfileScope = new PrintProfileScope("ProcessSplunkBatch");
        try
        {
            if (m_splunkBatch.Count > 0)
            {
                Util.SplunkLog(m_splunkBatch, forceSend);
                m_splunkBatch.Clear();
            }
        }
        finally
        {
            printProfileScope.Dispose();
        }
    }

    public static void RegisterCallback()
    {
        // Only the thread named Main.MAIN_THREAD_NAME registers LogCallback, on both the threaded
        // and the main-thread Unity hooks.
        if (Thread.CurrentThread.Name == Main.MAIN_THREAD_NAME)
        {
            Application.RegisterLogCallbackThreaded(LogCallback);
            Application.RegisterLogCallback(LogCallback);
        }
    }

    /// <summary>
    /// Flushes pending records and forgets throttle times, so repeats after a reset are reported
    /// again.
    /// </summary>
    public static void OnSoftReset()
    {
        ProcessSplunkBatch(false);
        m_logHappenTime.Clear();
    }

    public static void SetErrorDisplay(LoggerFunction function)
    {
        m_ErrorDisplay = function;
    }

    public static void SetFileLogger(LoggerFunction function)
    {
        m_FileLogger = function;
    }

    public static void SetServerLogger(LoggerFunction function)
    {
        m_ServerLogger = function;
    }

    public static void SetSevereDisplay(LoggerFunction function)
    {
        m_SevereDisplay = function;
    }

    /// <summary>
    /// Matches the enum names exactly and case-sensitively; any other string leaves the preference
    /// unchanged.
    /// </summary>
    public static void SetShowError(string show)
    {
        if (show.Equals(DebugUtilPref.NORMAL.ToString()))
        {
            m_shouldShowError = DebugUtilPref.NORMAL;
        }
        if (show.Equals(DebugUtilPref.SHOW_ALL.ToString()))
        {
            m_shouldShowError = DebugUtilPref.SHOW_ALL;
        }
        if (show.Equals(DebugUtilPref.SHOW_NONE.ToString()))
        {
            m_shouldShowError = DebugUtilPref.SHOW_NONE;
        }
    }

    public static void SetShowInfo(string show)
    {
        if (show.Equals(DebugUtilPref.NORMAL.ToString()))
        {
            m_shouldShowInfo = DebugUtilPref.NORMAL;
        }
        if (show.Equals(DebugUtilPref.SHOW_ALL.ToString()))
        {
            m_shouldShowInfo = DebugUtilPref.SHOW_ALL;
        }
        if (show.Equals(DebugUtilPref.SHOW_NONE.ToString()))
        {
            m_shouldShowInfo = DebugUtilPref.SHOW_NONE;
        }
    }

    public static void SetShowWarn(string show)
    {
        if (show.Equals(DebugUtilPref.NORMAL.ToString()))
        {
            m_shouldShowWarn = DebugUtilPref.NORMAL;
        }
        if (show.Equals(DebugUtilPref.SHOW_ALL.ToString()))
        {
            m_shouldShowWarn = DebugUtilPref.SHOW_ALL;
        }
        if (show.Equals(DebugUtilPref.SHOW_NONE.ToString()))
        {
            m_shouldShowWarn = DebugUtilPref.SHOW_NONE;
        }
    }

    /// <summary>
    /// Defaults: table cells log to file only, deferred replays to output only, and SEVERE to file,
    /// output and server.
    /// </summary>
    public static void StaticInit()
    {
        m_DefaultSetting.ShouldLogToFile = true;
        m_DefaultSetting.ShouldLogToOutput = false;
        m_DefaultSetting.ShouldLogToServer = false;
        m_ShowDeferredSetting.ShouldLogToFile = false;
        m_ShowDeferredSetting.ShouldLogToOutput = true;
        m_ShowDeferredSetting.ShouldLogToServer = false;
        m_SevereSetting.ShouldLogToFile = true;
        m_SevereSetting.ShouldLogToOutput = true;
        m_SevereSetting.ShouldLogToServer = true;
        // The sizes 12 and 4 match NumCategories and NumSeverities; adding an enum value without
        // updating them leads to out-of-range indexing.
        m_LogSettings = new DebugLogSettings[12, 4];
        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                m_LogSettings[i, j] = m_DefaultSetting;
            }
        }
        // Order must follow LogSeverity, since entries are looked up by casting the severity to
        // int.
        m_SeverityStrings = new string[]
        {
            "(I) ",
            "(W) ",
            "(E) ",
            "(S) "
        };
        m_deferredMessages = new Dictionary<LogSeverity, List<string>>();
        m_deferredMessages[LogSeverity.INFO] = new List<string>();
        m_deferredMessages[LogSeverity.WARN] = new List<string>();
        m_deferredMessages[LogSeverity.ERROR] = new List<string>();
        m_updateNum = 0;
        m_fixedUpdateNum = 0;
    }

    public static void UnRegisterCallback()
    {
        // Only the threaded hook is cleared; the main-thread registration made by RegisterCallback
        // stays in place.
        if (Thread.CurrentThread.Name == Main.MAIN_THREAD_NAME)
        {
            Application.RegisterLogCallbackThreaded(null);
        }
    }

    /// <summary>
    /// Called once per update step; see FixedUpdate for how the stamp is built.
    /// </summary>
    public static void Update()
    {
        m_updateNum++;
        m_frameStamp = string.Format(" [F:{0},U:{1}]", m_fixedUpdateNum, m_updateNum);
    }
}
