/*
 * Sends an alliance demotion request after flushing any queued batch. On success, it refreshes the
 * player's alliance info and lets that refresh report the result.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
	// Performs a talk to the server to demote the alliance member with the given id.
	public void DemoteAllianceMember(int allianceId, int promoteeId, Action<bool> OnComplete)
	{
		ServerCallbacks callbacks;

		// This sends any pending batch of blob actions before the direct request goes out.
		FlushBatch(BatchType.NONE);
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            if (CheckStatusAndGetData(data))
            {
                // OnComplete is passed on to the refresh, so on success the caller's result comes
                // from that refresh, not from this reply.
                RefreshPlayerModelAllianceInfo(OnComplete);
            }
            else
            {
                OnComplete(false);
            }
        };


        m_dataTransfer.DemoteAllianceMember(allianceId, promoteeId, callbacks);
	}
}
