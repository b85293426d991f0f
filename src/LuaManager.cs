using System;
using System.IO;
using UnityEngine;
using XLua;

/// <summary>
/// Keeps the game's Lua state and, before login, brings in the hotfix script of the server's Lua
/// version from the resource host and runs it.
/// </summary>
public class LuaManager
{
    /// <summary>
    /// Path of the hotfix script under the resource host's versioned folder.
    /// </summary>
    const string HOTFIX_SCRIPT = "Lua/hotfix.lua";

    private static LuaManager s_instance;

    public static LuaManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new LuaManager();
            }
            return s_instance;
        }
    }

    private LuaEnv m_luaEnv;

    /// <summary>
    /// The script is downloaded once per version and kept under persistentDataPath; a missing or
    /// failing script is logged and the start goes on with onDone.
    /// </summary>
    public void CheckLua(string version, Action onDone)
    {
        string localPath = Path.Combine(Path.Combine(Application.persistentDataPath, "Lua"), Path.Combine(version, "hotfix.lua"));
        if (!File.Exists(localPath))
        {
            Exception error = CALLALIOTransferUtility.Download(localPath, HOTFIX_SCRIPT, CALLALIOTransferUtility.Server.LT);
            if (error != null)
            {
                DBG.Log("No hotfix script for Lua version " + version + ": " + error.Message, DBG.LogSeverity.WARN);
            }
        }
        if (File.Exists(localPath))
        {
            try
            {
                if (m_luaEnv == null)
                {
                    m_luaEnv = new LuaEnv();
                }
                m_luaEnv.DoString(File.ReadAllText(localPath), "hotfix");
            }
            catch (Exception e)
            {
                DBG.Log("Hotfix script of Lua version " + version + " failed: " + e.Message, DBG.LogSeverity.ERROR);
            }
        }
        onDone();
    }
}
