/*
 * Saves a whole alliance raid map after flushing any queued batch. When the reply arrives, the
 * data goes to the raid-map handler for that alliance, and then OnComplete runs.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
	public void FullSaveAllianceRaidMapModel(ClanRaidMapModel model, System.Action OnComplete)
	{
		ServerCallbacks callbacks;

		FlushBatch(BatchType.NONE);
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            // The status result is not used, so the handler and OnComplete run even when the save
            // failed. OnComplete must not be null.
            CheckStatusAndGetData(data);
            HandleClanRaidMapReceiveInfoCallbacks(data, model.allianceId);
            OnComplete();
        };


        m_dataTransfer.SaveAllianceRaidMap(model, callbacks);
	}
}
