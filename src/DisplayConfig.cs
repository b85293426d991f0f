/*
 * Holds the parsed Display settings for an entity and picks level-dependent assets from them. The
 * constructor reads attributes, the shadow and vehicleDust level lists, and the asset nodes, also
 * indexing those assets by state. GetShadow and GetVehicleDust then choose, for a given level, the
 * entry with the highest level not above it.
 */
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
    /// Reads the Display component node: its flags as attributes, its "asset" children (also
    /// grouped by state), and "shadow" and "vehicleDust" children that name an asset per level.
    /// </summary>
    public DisplayConfig(BXmlNode node)
    {
        hasShadow = Util.XmlBool(node, "hasShadow", false);
        shadowAsset = Util.XmlString(node, "shadowAsset", string.Empty);
        homeShadowAsset = Util.XmlString(node, "homeShadowAsset", string.Empty);
        sixteenDirections = Util.XmlBool(node, "sixteenDirections", false);
        sixteenDirectionsLevel = Util.XmlInt(node, "sixteenDirectionsLevel", 0);
        hasGeneralGlow = Util.XmlBool(node, "hasGeneralGlow", false);
        glowType = Util.XmlString(node, "glowType", string.Empty);
        // These two flags get true as their fallback, unlike every other flag here.
        northSouthAssets = Util.XmlBool(node, "northSouthAssets", true);
        eastWestAssets = Util.XmlBool(node, "eastWestAssets", true);
        hasVehicleDust = Util.XmlBool(node, "hasVehicleDust", false);
        vehicleDust = Util.XmlString(node, "vehicleDust", string.Empty);
        shadowAssets = new List<KeyValuePair<int, string>>();
        foreach (BXmlNode child in node.FindChildren("shadow"))
        {
            // A shadow child without a level counts as level 1.
            shadowAssets.Add(new KeyValuePair<int, string>(Util.XmlInt(child, "level", 1), Util.XmlString(child, "asset", string.Empty)));
        }
        vehicleDustAssets = new List<KeyValuePair<int, string>>();
        foreach (BXmlNode child in node.FindChildren("vehicleDust"))
        {
            vehicleDustAssets.Add(new KeyValuePair<int, string>(Util.XmlInt(child, "level", 1), Util.XmlString(child, "asset", string.Empty)));
        }
        assets = DisplayAssetConfig.GetManyByXml(node.FindChildren("asset"));
        // Assets keep their file order inside each state list. Assets with no state attribute are
        // grouped under the empty-string key.
        states = new Dictionary<string, List<DisplayAssetConfig>>();
        foreach (DisplayAssetConfig asset in assets)
        {
            if (!states.ContainsKey(asset.state))
            {
                states[asset.state] = new List<DisplayAssetConfig>();
            }
            states[asset.state].Add(asset);
        }
    }

    /// <summary>
    /// A fixed shadowAsset takes precedence over the per-level list. Otherwise levels below 1 are
    /// raised to 1 first. With entries at levels 1, 3 and 5 and a requested level of 4, entry 3 is
    /// picked. If nothing matches, the empty shadowAsset value is returned and an error is logged.
    /// </summary>
    public string GetShadow(int level)
    {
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
                // When two entries share a level, the first one is kept, because the check is
                // strictly greater.
                if (kvp.Key > highestLevel && kvp.Key <= level)
                {
                    shadow = kvp.Value;
                    highestLevel = kvp.Key;
                }
            }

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
    /// Uses the same highest-level-not-above rule as GetShadow, but without clamping the level and
    /// without a fixed fallback. No match, such as a request for level 0, returns an empty string.
    /// The vehicleDust attribute is not consulted here.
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
