// Stand-in for the CPlayerPrefs script: string prefs kept through the engine's PlayerPrefs; a key never set reads as null.
using UnityEngine;

public static class CPlayerPrefs
{
    public static string GetString(string key)
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
