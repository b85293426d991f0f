// Stand-in for the Adjust SDK (com.adjust.sdk.Adjust, AdjustEvent): attribution tracking is a phone service, so events are only logged and no ids exist here.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public string eventToken { get; private set; }

        public double? revenue { get; private set; }

        public string currency { get; private set; }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("Adjust event " + adjustEvent.eventToken + (adjustEvent.revenue.HasValue ? " revenue " + adjustEvent.revenue + " " + adjustEvent.currency : string.Empty));
        }

        public static string getAdid()
        {
            return null;
        }

        /// <summary>
        /// No advertising id exists here: the callback gets null.
        /// </summary>
        public static void getGoogleAdId(Action<string> onDeviceIdsRead)
        {
            if (onDeviceIdsRead != null)
            {
                onDeviceIdsRead(null);
            }
        }
    }
}
