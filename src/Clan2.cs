using System;
using System.Collections.Generic;

/// <summary>
/// An alliance as the server describes it. LoadData reads the server's alliance object, and
/// GetSaveData gives the fields a create or update sends.
/// </summary>
public class Clan2
{
    public int clanId = -1;
    public int ownerId;
    public string clanName = string.Empty;
    public int crest;
    public string motto = string.Empty;
    public string description = string.Empty;
    public string privacy = string.Empty;
    public int ratingRequirement;
    public string language = string.Empty;
    public bool clean;
    public int rating;
    public int memberCount;
    public List<int> memberIds;
    public AllianceLevel level;

    public Clan2()
    {
    }

    public Clan2(string name, int id, List<int> memberIds, AllianceLevel level)
    {
        clanName = name;
        clanId = id;
        this.memberIds = memberIds;
        this.level = level;
    }

    public int allianceId
    {
        get { return clanId; }
    }

    /// <summary>
    /// Reads a reply that holds the alliance object under "alliance", or is that object itself.
    /// </summary>
    public void LoadInfo(Dictionary<string, object> data)
    {
        Dictionary<string, object> alliance = data.ContainsKey("alliance") ? data["alliance"] as Dictionary<string, object> : data;
        if (alliance != null)
        {
            LoadData(alliance);
        }
    }

    /// <summary>
    /// Keys the object lacks keep their current values.
    /// </summary>
    public void LoadData(Dictionary<string, object> data)
    {
        if (data.ContainsKey("id")) clanId = Convert.ToInt32(data["id"]);
        if (data.ContainsKey("ownerId")) ownerId = Convert.ToInt32(data["ownerId"]);
        if (data.ContainsKey("name")) clanName = (string)data["name"];
        if (data.ContainsKey("crest")) crest = Convert.ToInt32(data["crest"]);
        if (data.ContainsKey("motto")) motto = (string)data["motto"];
        if (data.ContainsKey("desc")) description = (string)data["desc"];
        if (data.ContainsKey("privacy")) privacy = (string)data["privacy"];
        if (data.ContainsKey("ratingRequirement")) ratingRequirement = Convert.ToInt32(data["ratingRequirement"]);
        if (data.ContainsKey("language")) language = (string)data["language"];
        if (data.ContainsKey("clean")) clean = Convert.ToBoolean(data["clean"]);
        if (data.ContainsKey("rating")) rating = Convert.ToInt32(data["rating"]);
        if (data.ContainsKey("memberCount")) memberCount = Convert.ToInt32(data["memberCount"]);
    }

    public object GetSaveData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["name"] = clanName;
        data["crest"] = crest;
        data["motto"] = motto;
        data["desc"] = description;
        data["privacy"] = privacy;
        data["ratingRequirement"] = ratingRequirement;
        data["language"] = language;
        data["clean"] = clean;
        return data;
    }

    /// <summary>
    /// Creates this alliance on the server; OnComplete gets the new alliance id, or -1.
    /// </summary>
    public void Save(Action<int> OnComplete)
    {
        Main.GetInstance().GetServer().SaveNewAlliance(Main.GetInstance().pm.GetLeaveAllianceState(), this, OnComplete);
    }
}
