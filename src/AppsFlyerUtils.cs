using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports purchases to the AppsFlyer attribution SDK, which is a phone service: here the events
/// are only logged.
/// </summary>
public class AppsFlyerUtils
{
    private static AppsFlyerUtils s_instance;

    public static AppsFlyerUtils Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AppsFlyerUtils();
            }
            return s_instance;
        }
    }

    public void TrackPurchaseEvent(string eventToken)
    {
        Debug.Log("AppsFlyer purchase event " + eventToken);
    }

    /// <summary>
    /// The purchase event with each network user id reported under its name.
    /// </summary>
    public void TrackPurchaseEventOptimizations(string eventToken, Dictionary<string, string> networkUserIds)
    {
        Debug.Log("AppsFlyer purchase event " + eventToken + " with " + networkUserIds.Count + " network user ids");
    }
}
