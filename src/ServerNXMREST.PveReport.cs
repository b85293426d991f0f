/*
 * Reports the player's PVE state map to the server without flushing the batch, and ignores the
 * reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
    public void ReportPlayerPVEState(Dictionary<string, int> pveMap)
    {
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.serverNotificationCallback = null;
        // The reply is ignored; only sending the map matters here.
        callbacks.dataReturnedCallback = (data) =>
        {
        };

        m_dataTransfer.ReportPlayerPVEState(pveMap, callbacks);
    }
}
