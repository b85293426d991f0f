/*
 * Wraps the Adjust SDK in static calls that report plain and revenue events and read an
 * advertising ID. Each SDK call runs only on Android or iOS players, so elsewhere tracking does
 * nothing and the ID falls back to the platform name.
 */
using UnityEngine;
using System.Collections.Generic;
using com.adjust.sdk;

public class AdjustManager
{
    private static Dictionary<string, int> purchaseRank;

    /// <summary>
    /// Tracks the event.
    /// </summary>
    /// <param name="eventToken">Event token.</param>
    public static void TrackEvent(string eventToken)
    {
        // On other platforms, such as the editor, the event is dropped without any log.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdjustEvent adjustEvent = new AdjustEvent(eventToken);
            Adjust.trackEvent(adjustEvent);
        }
    }

    /// <summary>
    /// Tracks the revenue event.
    /// </summary>
    /// <param name="eventToken">Event token.</param>
    /// <param name="amount">Amount</param>
    /// <param name="currency">Currency.</param>
    public static void SetRevenue(string eventToken, double amount, string currency)
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("################# revenue:" + amount);
            AdjustEvent adjustEvent = new AdjustEvent(eventToken);
            // The amount and currency go on this single event before it is sent, for example 0.99
            // in USD.
            adjustEvent.setRevenue(amount, currency);
            Adjust.trackEvent(adjustEvent);

            Debug.Log("################# SetRevenue Done!");
        }
    }

    public static string GetAdId()
    {
        string adId = string.Empty;
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            adId = Adjust.getAdid();
        }

        // This covers both non-mobile platforms and a null or empty ID from the SDK, so callers
        // get a platform name such as "WindowsEditor".
        if(string.IsNullOrEmpty(adId))
        {
            adId = Application.platform.ToString();
        }

        return adId;
    }

    public static string GetCurrency(string currencySign = "$")
    {
        if(currencySign == "$")  //USD
        {
            return "USD";
        }
        else
        {
            return "USD";
        }
    }
}
