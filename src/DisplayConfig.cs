using UnityEngine;
using System.Collections.Generic;

public class DisplayConfig
{
    public bool hasShadow;
    public string shadowAsset;
    public string homeShadowAsset;
    public List<KeyValuePair<int, string>> shadowAssets;
    public bool sixteenDirections;
    public int sixteenDirectionsLevel;
    public bool hasGeneralGlow;
    public bool northSouthAssets;
    public bool eastWestAssets;

    public List<DisplayAssetConfig> assets;
    public Dictionary<string, List<DisplayAssetConfig>> states;

    public string glowType;

    public bool hasVehicleDust;
    public string vehicleDust;
    public List<KeyValuePair<int, string>> vehicleDustAssets;

    /// <summary>
    /// A fixed shadowAsset wins; otherwise the entry with the highest key not above level is used.
    /// With keys 1, 5, 10 and level 7, the key 5 asset applies.
    /// </summary>
    public string GetShadow(int level)
    {
        // Levels below 1 are treated as level 1, so the lowest entries still match.
        if (level < 1)
        {
            level = 1;
        }

        string shadow = shadowAsset;

        if (string.IsNullOrEmpty(shadowAsset))
        {
            int highestLevel = 0;
            foreach (KeyValuePair<int, string> kvp in shadowAssets)
            {
                if (kvp.Key > highestLevel && kvp.Key <= level)
                {
                    shadow = kvp.Value;
                    highestLevel = kvp.Key;
                }
            }

            // Logs but still returns the empty or null result when no entry applies.
            if (string.IsNullOrEmpty(shadow))
            {
                DBG.Log("No valid shadow found for: Level " + level,
                    DBG.LogSeverity.ERROR,
                    DBG.Category.System);
            }
        }

        return shadow;
    }

    /// <summary>
    /// Same highest-key-not-above-level rule as shadows, without clamping; below the lowest key it
    /// returns an empty string.
    /// </summary>
    public string GetVehicleDust(int level)
    {
        string dust = string.Empty;
        int highestLevel = 0;
        foreach (KeyValuePair<int, string> kvp in vehicleDustAssets)
        {
            if (kvp.Key > highestLevel && kvp.Key <= level)
            {
                dust = kvp.Value;
                highestLevel = kvp.Key;
            }
        }

        return dust;
    }
}
