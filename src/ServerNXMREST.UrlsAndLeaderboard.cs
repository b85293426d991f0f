/*
 * Returns the base and notice URLs from the init values and the count of queued batch actions.
 * Also fetches leaderboard data: the set1.DataList array is unpacked into a list, passed to
 * Leaderboard.ProcessLeaderboard, then handed to the caller.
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
    public string GetBaseURL()
    {
        return m_initValues.baseURL;
    }

    public string GetNoticeURL()
    {
        return m_initValues.noticeURL;
    }

    public int GetBatchSize()
    {
        // This is the number of blob actions waiting in the current batch, not a configured limit.
        return batchQueue.Count;
    }

	public void GetLeaderboardData(System.Action<List<Dictionary<string, object>>> OnComplete)
	{
		ServerCallbacks callbacks;
		FlushBatch(BatchType.NONE);
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            Dictionary<string, object> retData;
            if (CheckStatusAndGetData(data, out retData))
            {
                // The reply must hold a "set1" object with a "DataList" array of objects. A
                // missing key, or an element of another type, throws inside this callback.
                Dictionary<string, object> setData = retData["set1"] as Dictionary<string, object>;
                var array = setData["DataList"] as object[];

                List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

                foreach( Dictionary<string,object> item in array)
                {
                    list.Add(item);
                }
                // The list is processed before the caller sees it. On a failed status check the
                // caller gets null.
                Leaderboard.ProcessLeaderboard(list);

                OnComplete(list);
            }
            else
            {
                OnComplete(null);
            }
        };


        m_dataTransfer.GetLeaderboardData(callbacks);
	}
}
