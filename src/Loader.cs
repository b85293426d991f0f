using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Reads values out of a decoded server reply, where a nested object may also arrive as a JSON
/// string.
/// </summary>
public static class Loader
{
    public static Dictionary<string, object> GetDictFromData(Dictionary<string, object> data, string key)
    {
        object value;
        if (data == null || !data.TryGetValue(key, out value) || value == null)
        {
            return null;
        }
        string text = value as string;
        if (text != null)
        {
            return JsonReader.Deserialize(text) as Dictionary<string, object>;
        }
        return value as Dictionary<string, object>;
    }

    public static object GetValueFromData(Dictionary<string, object> data, string key, System.Type type)
    {
        object value;
        if (data == null || !data.TryGetValue(key, out value))
        {
            value = null;
        }
        return JsonReader.CoerceType(type, value);
    }

    /// <summary>
    /// The alliance a reply carries under key, read into a Clan2.
    /// </summary>
    public static object GetObjectFromData(Dictionary<string, object> data, string key)
    {
        Dictionary<string, object> dict = GetDictFromData(data, key);
        if (dict == null)
        {
            return null;
        }
        Clan2 alliance = new Clan2();
        alliance.LoadInfo(dict);
        return alliance;
    }
}
