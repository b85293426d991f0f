/*
 * Passes error and timing figures straight through from the transport. Also wraps three requests:
 * fetch a device link code, link a device user, and fetch event data. Each request builds a
 * ServerCallbacks whose data callback checks the reply status. On failure it reports null or
 * false, and on success it reports the parsed data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
    public string GetErrorType()
    {
        return m_dataTransport.GetErrorType();
    }

    public string GetErrorLog()
    {
        return m_dataTransport.GetErrorLog();
    }

    public int GetLastResponseTimeMilliseconds()
    {
        return m_dataTransport.GetLastResponseTimeMilliseconds();
    }

    public float GetCPUTimeBehind()
    {
        return m_dataTransport.GetCPUTimeBehind();
    }

    public void GetDeviceLinkCode(int playerId, Action<string> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.dataReturnedCallback = (data) =>
        {
            Dictionary<string, object> retData = DeserializeStringData(data.StringData);
            if (!CheckStatusAndGetData(data, out retData))
            {
                // Null tells the caller the request failed. On success the "code" entry is passed
                // on, or null if that entry is not a string.
                OnComplete(null);
                return;
            }
            OnComplete(retData["code"] as string);
        };
        callbacks.serverNotificationCallback = null;
        m_dataTransfer.GetDeviceLinkCode(playerId, callbacks);
    }

    public void GetDeviceLinkUser(int playerId, SocialNetwork network, string networkId, string networkUsername, string token, Action<bool> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.dataReturnedCallback = (data) =>
        {
            // Only the status check's result is reported; no reply data is read.
            OnComplete(CheckStatusAndGetData(data));
        };
        callbacks.serverNotificationCallback = null;
        m_dataTransfer.GetDeviceLinkUser(playerId, network, token, callbacks);
    }


    public void GetEventData(int playerId, System.Action<Dictionary<string, object>> callback)
    {
        ServerCallbacks callbacks = new ServerCallbacks();

        callbacks.dataReturnedCallback = delegate(ServerTransportData data) {
            Dictionary<string, object> retData = DeserializeStringData(data.StringData);

            if (CheckStatusAndGetData(data, out retData))
            {
                callback(retData);
                return;
            }
            // report that it failed
            callback(null);
        };
        callbacks.serverNotificationCallback = null;
        m_dataTransfer.GetEventData(callbacks);
    }

    /// <summary>
    /// Returns the "data" member of the parsed reply without any status check. The result is null
    /// when the reply does not parse, has no "data" key, or its "data" is not an object.
    /// </summary>
    private Dictionary<string, object> GetJsonData(ServerTransportData data)
    {
        Dictionary<string, object> json = DeserializeStringData(data.StringData);
        if (json != null && json.ContainsKey("data"))
        {
            return json["data"] as Dictionary<string, object>;
        }
        return null;
    }
}
