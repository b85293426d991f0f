using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
    public void GetAlliance(PlayerID id, System.Action<Clan2> OnComplete)
    {
        ServerCallbacks callbacks;
        FlushBatch(BatchType.NONE);
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            Dictionary<string, object> retData;
            if (CheckStatusAndGetData(data, out retData))
            {
                // Placeholder values are overwritten by LoadInfo; the player's name is only a seed
                // value.
                Clan2 retAlliance = new Clan2(id.name, -1, null, AllianceLevel.INITIATE);
                retAlliance.LoadInfo(retData);
                if (OnComplete != null)
                {
                    OnComplete(retAlliance);
                }
            }
            else
            {
                if (OnComplete != null)
                {
                    OnComplete(null);
                }
            }
        };

        m_dataTransfer.GetAlliance(id, callbacks);
    }

	/// <summary>
	/// This lookup is by alliance id rather than by player.
	/// </summary>
	public void GetAlliance(int allianceId, System.Action<Clan2> OnComplete)
	{
		ServerCallbacks callbacks;
		FlushBatch(BatchType.NONE);
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            Dictionary<string, object> retData;
            if (CheckStatusAndGetData(data, out retData))
            {
                Clan2 retAlliance = new Clan2("", -1, new List<int>(), AllianceLevel.INITIATE);
                retAlliance.LoadInfo(retData);
                if (OnComplete != null)
                {
                    OnComplete(retAlliance);
                }
            }
            else
            {
                if (OnComplete != null)
                {
                    OnComplete(null);
                }
            }
        };

        m_dataTransfer.GetAlliance(allianceId, callbacks);
	}

	// Gets the members of the alliance with the given Id.
	public void GetAllianceMembers(int allianceId, System.Action<Alliance> OnComplete)
	{
		ServerCallbacks callbacks;
		FlushBatch(BatchType.NONE);
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = new GetAllianceMembers_c__AnonStorey110 { parent = this, allianceId = allianceId, OnComplete = OnComplete }.m__22E;
#if KEPT_OUT
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            Dictionary<string, object> retData;
            if (CheckStatusAndGetData(data, out retData))
            {
                Alliance retAlliance = new Alliance(new List<int>(), allianceId,
                                                    new List<Hashtable>(), AllianceLevel.INITIATE);
                retAlliance.LoadInfo(retData);
                if (OnComplete != null)
                {
                    OnComplete(retAlliance);
                }
            }
            else
            {
                if (OnComplete != null)
                {
                    OnComplete(null);
                }
            }
        };
#endif

        // This uses the same endpoint as GetAlliance(int), but the reply is loaded into an
        // Alliance object carrying member data.
        m_dataTransfer.GetAlliance(allianceId, callbacks);
	}

	public void GetAlliancesList(GetAlliancesListTELRILIOParameters parameters, System.Action<List<Clan2>> OnComplete)
	{
		ServerCallbacks callbacks;
		FlushBatch(BatchType.NONE);
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            Dictionary<string, object> retData;
            // A null OnComplete is tolerated; the list is parsed only when a caller wants it.
            if (CheckStatusAndGetData(data, out retData))
            {
                if (OnComplete != null)
                {
                    OnComplete(LoadAlliancesFromList(retData));

                }
            }
            else
            {
                if (OnComplete != null)
                {
                    OnComplete(null);
                }
            }
        };

        m_dataTransfer.AllianceSearch(parameters, callbacks);
	}
}
