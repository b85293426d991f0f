using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// An alliance's copy of a raid map: the map's name, its saved state and who played it last.
/// </summary>
public class ClanRaidMapModel
{
    public int clanId;
    public string raidMap;
    public object blob;
    public PlayerID lastPlayerActive;
    public double lastTimeActive;

    public int allianceId
    {
        get { return clanId; }
    }

    /// <summary>
    /// Reads the "raid" object of a reply (at its root or under "data") for the given map; a reply
    /// without one leaves the model as it was.
    /// </summary>
    public void ParseMapData(Dictionary<string, object> data, string raidMap)
    {
        this.raidMap = raidMap;
        if (data == null)
        {
            return;
        }
        Dictionary<string, object> root = data.ContainsKey("data") ? data["data"] as Dictionary<string, object> : data;
        if (root == null || !root.ContainsKey("raid"))
        {
            return;
        }
        Dictionary<string, object> raid = root["raid"] as Dictionary<string, object>;
        if (raid.ContainsKey("blob"))
        {
            blob = JsonReader.Deserialize((string)raid["blob"]);
        }
        lastPlayerActive = new PlayerID();
        if (raid.ContainsKey("lastPlayerActiveId") && raid.ContainsKey("lastPlayerActiveName"))
        {
            lastPlayerActive.id = Convert.ToInt32(raid["lastPlayerActiveId"]);
            lastPlayerActive.name = (string)raid["lastPlayerActiveName"];
        }
        if (raid.ContainsKey("lastTimeActive"))
        {
            lastTimeActive = Convert.ToDouble(raid["lastTimeActive"]);
        }
    }
}
