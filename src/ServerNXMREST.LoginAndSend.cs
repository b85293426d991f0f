using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using JsonFx.Json;
using Cyletix.Chat;
using AdJustUtils;
using Ionic.Zlib;
using static Analytics;
using SimpleJSON;

public partial class ServerNXMREST
{
    /***API functions***/
   public virtual bool IsConnected()
   {
      return true;
   }
   public virtual bool IsInLoadingScreenState()
    {
        return m_numWaitingForEssentialServerData > 0;
    }
   public virtual void KickAllianceMember(int allianceId, int promoteeId, string message, Action<bool> OnComplete)
    {
        // Pending batched actions are flushed first, so the server applies them before this direct
        // alliance call.
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        { 
            int status = GetStatus(data);
            if (status == OK)
                OnComplete(true);
            else
                OnComplete(false);
        };
        
        m_dataTransfer.KickAllianceMember(allianceId, promoteeId, message, callbacks);
    }
   public virtual void LeaveAlliance(int allianceId, PlayerID playerId, Action<bool> OnComplete)
    {
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int status = GetStatus(data);
            if (status == OK)
            {
                OnComplete(true);
            }
            else
            {
                OnComplete(false);
            }
        };
        m_dataTransfer.LeaveAlliance(playerId.id, allianceId, callbacks);
    }
   public virtual void LoadAllianceRaidMapModel(ClanRaidMapModel model, Action OnComplete)
    {
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            Dictionary<string, object> dict = DeserializeStringData(data.StringData);
            if (GetStatus(data) == OK)
            {
                //The master raid map data should not change during a live instance we we can preserve by parse map parse
                model.ParseMapData(dict, model.raidMap);
            }
            OnComplete();
        };
        m_dataTransfer.GetAllianceRaidMap(model.clanId, model.raidMap, callbacks);
    }
    public virtual void LoadFullAttackHistory(PlayerID id, Action<List<AttackHistoryData>> OnComplete)
    {
        // The list is created before the request is sent, so an empty or unparsable response still
        // produces a non-null, possibly empty list.
        List<AttackHistoryData> attacks = new List<AttackHistoryData>();
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            if (OnComplete != null)
            {
                // A malformed record throws here and stops parsing. Records parsed before it are
                // kept, and OnComplete still gets the partial list, so callers never see a
                // failure, only a shorter list.
                try
                {
                    // The payload is comma-separated records, each "key|value" with the value at
                    // index 1 and the key at index 0. The loop stops at length - 1, so the last
                    // chunk is always skipped; this assumes the body ends with a trailing comma,
                    // which leaves an empty final chunk.
                    string[] chunks = data.StringData.Split(',');
                    int length = chunks.Length;
                    int i = 0;
                    for (; i < length - 1; i ++)
                    {
                        string[] splitted = chunks[i].Split('|');
                        attacks.Add(GetAttackHistoryData(splitted[1], splitted[0]));
                    }
                }
                catch
                {
                    DBG.LogError("Something wrong when loading attack history from server!");
                }
                OnComplete(attacks);
            }
        };
        m_dataTransfer.GetFullAttackHistory(id.id, callbacks);
    }
    public virtual void LoadMasterRaidMapData(string raidMapName, Action<object> OnComplete)
    {
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            Dictionary<string, object> dict = DeserializeStringData(data.StringData);
            OnComplete(dict);
        };
        m_dataTransfer.GetMasterRaidMap(raidMapName, callbacks);
    }
    public virtual void NetworkGetFriends(int playerId, string search, bool ordered, bool social, Dictionary<string, List<string>> networkFriends, Action<List<SocialFriend>> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int status = GetStatus(data);
            if (status == OK)
            {
			    Dictionary<string, object> d = DeserializeStringData(data.StringData);
                if (OnComplete != null)
                    OnComplete(GetFriendList(d));
            }
        };
        // Essential requests bump the waiting counter before sending and decrement it through the
        // notification callback. IsInLoadingScreenState stays true until every essential call has
        // reported back.
        callbacks.serverNotificationCallback = OnEssentialDataReceived;
        m_numWaitingForEssentialServerData++;
        m_dataTransfer.NetworkGetFriends(playerId, search, ordered, social, networkFriends, callbacks);
    }
    public virtual void NetworkLoginPlayer(int playerId, SocialNetwork network, string networkId, string networkUsername, Action<bool> OnComplete, bool overwrite = false)
    {
        ServerCallbacks callbacks;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            if (OnComplete != null)
            {
                int status = GetStatus(data);
                if (status == OK)
                    OnComplete(true);
                else
                    OnComplete(false);
            }
        };
        callbacks.serverNotificationCallback = null;
        m_dataTransfer.NetworkLoginPlayer(playerId, network, networkId, networkUsername, overwrite, callbacks);
    }
    /// <summary>
    /// This pairs with each increment of m_numWaitingForEssentialServerData. A request that never
    /// notifies leaves the loading state on.
    /// </summary>
    protected void OnEssentialDataReceived()
    {
        m_numWaitingForEssentialServerData--;
    }

    virtual protected void OnTimeout(TimeoutRequestModel trm)
    {
        Util.ForceSplunkLog("OnTimeout\" type=\"ERROR\" uri=\"" +
                            trm.url + "\" elapsed=\"" +
                            trm.elapsedTime + "\" numRequests=\"" +
                            trm.numOpenRequests, false
        );

        Util.HasInternetConnection((errmsg, isOnline) =>
        {
            Util.ForceSplunkLog(
                "callback type=\"INFO,OnTimeout\" isOnline=" + isOnline + " isHttpableIp=\"" + Util.IOSiPv6.isHttpableIp + "\" " +
                (isOnline ? "" : "errorMsg=\"" + errmsg + "\""),
                false
                );
        }, false);
    }

    virtual protected void OnTimeoutOK(TimeoutRequestModel trm)
    {

    }

    virtual protected void OnTimeoutWarning(TimeoutRequestModel trm)
    {
    }

   public virtual void PromoteAllianceMember(int allianceId, int promoteeId, Action<bool> OnComplete)
    {
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int status = GetStatus(data);
            if (status == OK)
                OnComplete(true);
            else
                OnComplete(false);
        };
        m_dataTransfer.PromoteAllianceMember(allianceId, promoteeId, callbacks);
    }

   public virtual void PurgeReplays(PlayerID id, Action OnComplete)
    {
    }
   public virtual void RejectAllianceRequest(double messageTime, int allianceId, int fromUserId, Action<bool> OnComplete)
    {
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int status = GetStatus(data);
            if (status == OK)
            {
                // messageTime is in seconds with a fractional part. It is scaled to whole
                // milliseconds to match the inbox key, for example 1.2345 becomes 1234. Casting to
                // int truncates, and values above about 2.1 million seconds overflow int.
                Clan2Mgr.RemoveMessageFromInbox((int)(messageTime * 1000.0));
                OnComplete(true);
            }
            else
            {
                OnComplete(false);
            }
        };
        m_dataTransfer.RejectAllianceRequest(messageTime, allianceId, fromUserId, callbacks);
    }
   public virtual void RequestEventRewardConfirmation(int tier, Action<bool> callback)
    {
   		// what is this used for, don't remove it, it'll break Events.
        ServerCallbacks s;
        s.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int status = GetStatus(data);
            // Here success is tested against the literal 0, not OK.
            bool success = status == 0 ? true : false;
            callback(success);
        };
        s.serverNotificationCallback = null;
        m_dataTransfer.RequestEventRewardConfirmation(tier, s);
    }
   /// <summary>
   /// This drops queued batch actions and their callbacks without sending them. Callbacks for those
   /// actions are never invoked.
   /// </summary>
   public virtual void ResetBatches()
    {

        batchQueue.Clear();
        batchCallbacks.Clear();
        batchDictCallbacks.Clear();
        m_batchType = BatchType.NONE;
    }
   /// <summary>
   /// This clears the same batch state as ResetBatches and also resets the underlying transport
   /// when one exists.
   /// </summary>
   public virtual void ResetTransport()
    {

        batchQueue.Clear();
        batchCallbacks.Clear();
        batchDictCallbacks.Clear();
        m_batchType = BatchType.NONE;
        if(m_dataTransfer != null)
            m_dataTransfer.ResetTransport();
    }
   public virtual void RevengeAttackHistory(PlayerID playerID, int attackerId, int defenderId, string time)
    {
        // A revenge update is queued in the CHANGE batch rather than sent right away. It only
        // reaches the server when that batch is flushed.
        CheckBatchPlayerId(playerID, BatchType.CHANGE);
        
        Dictionary<string, object> kvp = new Dictionary<string, object>();
        kvp["attackerId"] = attackerId;
        kvp["defenderId"] = defenderId;
        kvp["time"] = time;
        
        Dictionary<string, object> entry = new Dictionary<string, object>();
        entry.Add("playerId", playerID.id);
        entry.Add("action", "update");
        entry.Add("blobData", JsonWriter.Serialize(kvp));
        entry.Add("blobKey", 0);
        entry.Add("blobType", ServerDataTransferNXMREST.BlobTypeToServerString(Player.PlayerBlobType.AttackHistoryRevenge));
        
        AddBatchedBlobAction(entry, delegate()
        { 
            UnityEngine.Debug.Log(string.Format("action finish,attackId:{0} defenerId:{1} tiem:{2}", attackerId, defenderId, time));
        }, BatchType.CHANGE);
        
    }
   public virtual void SaveMessage(IMessage message, Action<bool> OnComplete)
    {
        // Outgoing chat text is always tagged as English.
        message.GetMessage().language = "ENGLISH"; // for now hard code the sent text to be translation ready
        
        CTChat.SendMessage(message, delegate(bool success) {
            OnComplete(success);
        });
    }
   public virtual void SaveNewAlliance(bool leaveAllianceState, Clan2 alliance, Action<int> OnComplete)
    {
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int status = GetStatus(data);
            if (status == OK)
            {
                Dictionary<string, object> dict = DeserializeStringData(data.StringData);
                // The server's copy replaces the local alliance so that the callback gets the id
                // the server assigned.
                alliance = (Clan2)Loader.GetObjectFromData(dict, "data");
#if KEPT_OUT
                Main.GetInstance().GetCommon().SendPointLog(7211);
#endif
                OnComplete(alliance.allianceId);
            }
            else
            {
                // -1 signals failure in place of an alliance id.
                OnComplete(-1);
            }
        };
        m_dataTransfer.CreateAlliance(leaveAllianceState, alliance, callbacks);
    }
   public virtual void SaveReplay(Replay replay, Action<string> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks();
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            if (OnComplete != null)
            {
                int status = GetStatus(data);
                if (status == OK)
                    OnComplete(null);
                else
                    OnComplete(data.StringData);
            }
        };
        m_dataTransfer.SaveReplay(replay, callbacks);
    }
    public virtual void SaveReplayDataBlob(Replay replay, Action OnComplete)
    {
        OnComplete();
    }

    public virtual void SendAnalyticsRequest(string analyticsCallUrl, Action<string> onSuccess, Action<string> onFailure)
    {
        //Limit calls to every 24 hours.
        string date24HoursAgo = String.Format("{0:u}", DateTime.UtcNow.AddHours(-24));
        // Leave early if the last send was within the past 24 hours. The stored value must keep
        // the same "u" format, or the string comparison stops matching time order.
        if (CPlayerPrefs.GetString("PrevSendAnalyticsRequestDate") != null && String.Compare(CPlayerPrefs.GetString("PrevSendAnalyticsRequestDate"), date24HoursAgo) > 0)
            return;
        // The timestamp is written before the request is sent, so a failed request still uses up
        // the 24 hour window.
        CPlayerPrefs.SetString("PrevSendAnalyticsRequestDate", String.Format("{0:u}", DateTime.UtcNow));
        
        string url = analyticsCallUrl;
        
        ServerTransportData data = new ServerTransportData();
        data.URL = url;
        data.RequestType = RequestType.POST;
        data.doubleEncrypt = true;
        
        // The body is built by hand rather than serialized. Each currency value is inserted raw,
        // so the formatter has to return valid JSON number text.
        string eventsRequestBody =
            "{ " +
            "\"pc\": " + "\"" + AdjustManager.GetCurrency() + "\"" +
            ",\"en\": " + Util.GetFormatedCurrentWholeServerGenericValue(CurrencyType.Gems) +
            ",\"ec\": " + Util.GetFormatedCurrentWholeServerGenericValue(CurrencyType.Coins) +
            ",\"ls\": " + Util.GetFormatedCurrentWholeServerGenericValue(CurrencyType.Torches) +
            ",\"ec\": " + Util.GetFormatedCurrentWholeServerGenericValue(CurrencyType.Coins) +
            " }";
        
        data.StringData = eventsRequestBody;

        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        
        callbacks.dataReturnedCallback = delegate(ServerTransportData returnData)
        {
            int status = GetStatus(returnData);
            if (status == OK)
            {
                string responseBody = returnData.StringData;

                string returnData2 = responseBody;
                var responseDict = Json.ToObject<Dictionary<string, object>>(returnData2);

                // A missing "expires" reports 0 to onSuccess rather than failing.
                long expires;
                if (responseDict.ContainsKey("expires")) {
                    expires = Convert.ToInt64(responseDict["expires"]);
                }else{
                    expires = 0;
                }
                string adjustmentURL = null;
                string appsflyerURL = null;
                string facebookParameters = null;
                Dictionary<string, string> optmizationsDic = new Dictionary<string, string>();
                if (responseDict.ContainsKey("person_data"))
                {

                    var persionDict = (Dictionary<string, object>)responseDict["person_data"];

                    if ((persionDict!=null) && (persionDict.ContainsKey("attributes")))
                    {

                        var persionAttributesDict = (Dictionary<string, object>)persionDict["attributes"];
                        if ((persionAttributesDict!=null) &&(persionAttributesDict.ContainsKey("additional_data")))
                        {
                            var additionalDataDict = (Dictionary<string, object>)persionAttributesDict["additional_data"];
                            adjustmentURL = Convert.ToString(additionalDataDict["tracker_adjust"]);
                            appsflyerURL = Convert.ToString(additionalDataDict["tracker_appsflyer"]);
                            facebookParameters = Convert.ToString(additionalDataDict["tracker_facebook"]);
                            if (additionalDataDict.ContainsKey("network_user_id"))
                            {
                                string userId = Convert.ToString(additionalDataDict["network_user_id"]);
                                string userName = Convert.ToString(additionalDataDict["network_user_name"]);
                                // An empty network user name falls back to the local player name
                                // so that each optimization entry has a label. Index, update or
                                // add keeps only one entry per user id when several platform ids
                                // are the same.
                                if (string.IsNullOrEmpty(userName))
                                    userName = Main.GetInstance().pm.GetRawPlayerName();
                                if (optmizationsDic.ContainsKey(userId))
                                    optmizationsDic[userId] = userName;
                                else
                                    optmizationsDic.Add(userId, userName);
                            }
                            if (additionalDataDict.ContainsKey("android_network_user_id"))
                            {
                                string userId = Convert.ToString(additionalDataDict["android_network_user_id"]);
                                string userName = Convert.ToString(additionalDataDict["network_user_name"]);
                                if (string.IsNullOrEmpty(userName))
                                    userName = Main.GetInstance().pm.GetRawPlayerName();
                                if (optmizationsDic.ContainsKey(userId))
                                    optmizationsDic[userId] = userName;
                                else
                                    optmizationsDic.Add(userId, userName);
                            }
                            if (additionalDataDict.ContainsKey("ios_network_user_id"))
                            {
                                string userId = Convert.ToString(additionalDataDict["ios_network_user_id"]);
                                string userName = Convert.ToString(additionalDataDict["network_user_name"]);
                                if (string.IsNullOrEmpty(userName))
                                    userName = Main.GetInstance().pm.GetRawPlayerName();
                                if (optmizationsDic.ContainsKey(userId))
                                    optmizationsDic[userId] = userName;
                                else
                                    optmizationsDic.Add(userId, userName);
                            }
                        }
                    }
                }
                // The payments array is handed over as-is. This cast requires JsonFx to have
                // produced an array of dictionaries, not a list.
                if (responseDict != null && responseDict.ContainsKey("payments"))
                {
                    int lastTransactionId = Main.GetInstance().pm.GetLastReceiptId();
                    var paymentsArray = (Dictionary<string, object>[])responseDict["payments"];
                    Main.GetInstance().pm.SetPurchaseData(paymentsArray);
                }

                // "-1" marks a missing "num_sent" in the summary JSON passed to onSuccess.
                string numSent = "-1";
                if (responseDict != null && responseDict.ContainsKey("num_sent"))
                   numSent = (Convert.ToInt64(responseDict["num_sent"])).ToString();
                // onSuccess runs before the attribution trackers fire. An exception thrown inside
                // it skips all of the tracking below.
                onSuccess("{\"num_sent\": " + numSent + ", \"expires\": " + expires + "}");

                var fbAppId = "";
                if (Settings.GetPlayerFacebook.IsLoggedIn)
                {
                    fbAppId = Settings.GetPlayerFacebook.UserName + "_" + "YOUR_FACEBOOK_APP_ID"  + ":"+  Settings.GetPlayerFacebook.AppId;
                }

                if (!string.IsNullOrEmpty(adjustmentURL))
                {
                    AdjustUtils.Instance.TrackTransactionEvent(
                        Main.GetInstance().pm.GetPlayerID().id,
                        PlayerPrefs.GetString("AdjimoAttribution_analyticsGroupId"),
                        Util.GetServerConfig().GetIAPSettings().adjustIAPToken);
                }
                if (!string.IsNullOrEmpty(appsflyerURL))
                {

                    // When network user ids came back, the optimization variant is used so that
                    // each id is reported with its name. Otherwise the plain purchase event is
                    // sent.
                    if (optmizationsDic.Count>0)
                       AppsFlyerUtils.Instance.TrackPurchaseEventOptimizations(Util.GetServerConfig().GetIAPSettings().appsflyerIAPToken,optmizationsDic);
                    else
                       AppsFlyerUtils.Instance.TrackPurchaseEvent(Util.GetServerConfig().GetIAPSettings().appsflyerIAPToken);
                }

                if (!string.IsNullOrEmpty(facebookParameters))
                {
                    // The Facebook tracker field is itself a JSON string, so it is parsed a second
                    // time to read the amount and currency.
                    JSONNode root = JSON.Parse(facebookParameters);
                    float value = root["fb_iap_amount"].AsFloat;
                    string currency = root["fb_iap_currency"].Value;
                    if (Settings.GetPlayerFacebook!= null)
                        Settings.GetPlayerFacebook.TrackPurchaseEvent(value, currency, facebookParameters.Length);
                }
            }
            else
            {
                if (onFailure != null)
                    onFailure("");
            }
            
            
        };


        m_dataTransport.SendRequest(data, callbacks);
        return;


    }
    public virtual void SendChatRequest(string baseUrl, GenericRequestState state, string user, string pw, Action<ChatServerData> handleResponse)
    {
        ServerCallbacks cb;
        cb.serverNotificationCallback = null;

        cb.dataReturnedCallback = delegate(ServerTransportData returnData)
        {
            ChatMessageCallback(returnData, state, handleResponse);
        };
        
        string url = baseUrl + state.getRestPath();
        // GET and SEARCH carry their data in the query string, ahead of the session parameter.
        // Other methods send the data in the body and get only the session parameter in the URL.
        if ("GET" == state.getMethod() || "SEARCH" == state.getMethod())
        {
            if(state.getData() != null)
                url = url + "?" + state.getData() + "&" + GetSessionIdParam();
            else
                url = url + "?" + GetSessionIdParam();
        }else{
            url = url + "?" + GetSessionIdParam();
        }
        
        m_dataTransfer.SendChatRequest(state.getMethod(),url, state.getData(), user, pw, state.getRestPath(), cb);
    }
    public virtual void SendNotification(int playerId)
    {
        ServerCallbacks callbacks;
        callbacks.dataReturnedCallback = _ => { };
        callbacks.serverNotificationCallback = null;
        m_dataTransfer.SendNotification(playerId, Platform.GetAPIKey(), callbacks);
    }
   public virtual void SetWorldWarCombatantPreference(int allianceId, int allianceMember, bool status, Action<bool> OnComplete)
    {
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int code = GetStatus(data);
            if (code == OK)
                OnComplete(true);
            else
                OnComplete(false);
        };
        
        m_dataTransfer.SetWorldWarCombatantPreference(allianceId, allianceMember, status, callbacks);
    }
   public virtual void SetWorldWarStatus(int allianceId, int allianceMember, bool status, Action<bool> OnComplete)
    {
        FlushBatch(BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int code = GetStatus(data);
            if (code == OK)
                OnComplete(true);
            else
                OnComplete(false);
        };
        
        m_dataTransfer.SetWorldWarStatus(allianceId, allianceMember, status, callbacks);
    }
   public virtual bool ShouldDeleteBlobsForNewPlayer()
    {
        return true;
    }

    public virtual void PreLogin(Action<Dictionary<string, object>> _callback, Action<Dictionary<string, object>> _failCallback)
    {
        ServerCallbacks callbacks;
        PreloadCallBackHandle PreloadCBHandle = new PreloadCallBackHandle
        {
            callback = _callback,
            failCallback = _failCallback,
            parent = this
        };
        callbacks.dataReturnedCallback = PreloadCBHandle.Handle;
        callbacks.serverNotificationCallback = null;

        m_dataTransfer.PreLogin(callbacks);
    }
   public virtual void SingleLogin(int playerId, string uniqueDeviceId, int majorVersion, int minorVersion, string configHash, long configSeed, string s3Bucket, string assetPool, string platform, string compression, string quality, string assetHash, string language, int locVersion, string analyticsKey, Action<int, Dictionary<string, object>> callback)
    {
        ServerCallbacks callbacks;
        // The integrity check and the batch flush run before login, so queued actions go out under
        // the previous session.
        Main.GetInstance().BuildIntegrityCheck();
        FlushBatch(BatchType.NONE);
        DBG.Log("Login player " + playerId, DBG.LogSeverity.WARN);

        callbacks.dataReturnedCallback = new SingleLogin_c__AnonStoreyEB { parent = this, callback = callback }.OnResponse;
        callbacks.serverNotificationCallback = OnEssentialDataReceived;
        m_numWaitingForEssentialServerData++;

        m_dataTransfer.SingleLogin(playerId, uniqueDeviceId, majorVersion, minorVersion, configHash, configSeed, s3Bucket, assetPool, platform, compression, quality, assetHash, language, locVersion, analyticsKey, callbacks);
    }

     public virtual void SendplayerResources(Dictionary<string, object> info , Action<Dictionary<string, object>> OnComplete)
     {
         ServerCallbacks callbacks;
         callbacks.serverNotificationCallback = null;
         
         callbacks.dataReturnedCallback = delegate(ServerTransportData data)
         {
             int status = GetStatus(data);
             if (status == OK)
             {
                 Dictionary<string, object> newDataDict = JsonReader.Deserialize<Dictionary<string, object>>(data.StringData);
                 OnComplete(newDataDict);
             }else if(status == 1)
             {
             }
             
         };
         m_dataTransfer.SendBgResourcesAnalysis(info, callbacks);
     }

     public virtual void SendplayerItems(Dictionary<string, object> info, Action<Dictionary<string, object>> OnComplete)
     {
         ServerCallbacks callbacks;
         callbacks.serverNotificationCallback = null;

         callbacks.dataReturnedCallback = delegate(ServerTransportData data)
         {
             int status = GetStatus(data);
             if (status == OK)
             {
                 Dictionary<string, object> newDataDict = JsonReader.Deserialize<Dictionary<string, object>>(data.StringData);
                 OnComplete(newDataDict);
             }

         };
         m_dataTransfer.SendBgItemsAnalysis(info, callbacks);
     }

     public virtual void SendplayerAttribute(Dictionary<string, object> info, Action<Dictionary<string, object>> OnComplete)
     {
         ServerCallbacks callbacks;
         callbacks.serverNotificationCallback = null;

         callbacks.dataReturnedCallback = delegate(ServerTransportData data)
         {
             int status = GetStatus(data);
             if (status == OK)
             {
                 Dictionary<string, object> newDataDict = JsonReader.Deserialize<Dictionary<string, object>>(data.StringData);
                 OnComplete(newDataDict);
             }
             else if(status == 1)
             {
             }

         };
         m_dataTransfer.SendBgAttributeAnalysis(info, callbacks);
     }
    public virtual void SplunkLog(string message, Action onSuccess, Action<string> onFailure)
    {
        // Logs go to the separate log server when one is configured, with a slash added. Otherwise
        // they go to the base URL, which is expected to already end in a slash.
        string logServer = string.IsNullOrEmpty(m_dataTransfer.logServerString) ? m_initValues.baseURL : (m_dataTransfer.logServerString + "/");
        string url = logServer + "system/v1/clientTool/logpost?playerId={0}";
        ServerTransportData data = new ServerTransportData()
        {
         URL = string.Format(url, Main.GetInstance().pid),
         UsesCredentials = true,
         StringData = message,
         UsesBasicCredentials = true,
         ExtraData = "/services/receivers/simple",
         IsSecondaryCommunication = true
        };

        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData returnData)
        {
            // This reads status_code from the response body rather than using GetStatus.
            int status = (int)Loader.GetValueFromData(DeserializeStringData(returnData.StringData), "status_code", typeof(int));
            if (status == OK)
            {
                onSuccess();
            }
            else
            {
                if (onFailure != null)
                    onFailure("");
            }
        };
        m_dataTransport.SplunkLog(data, callbacks);
    }
public virtual void StartWorldWarSearch(List<int> participants, Action<bool> OnComplete)
{
    // In debug mode the search reports success at once and never calls the server, so no search
    // data is parsed.
    if (Main.GetInstance().worldWarMgr.GetConfig().debugMode)
    {
        OnComplete(true);
    }
    else
    {
        ServerCallbacks callbacks;
        int allianceId = Main.GetInstance().pm.GetClanId2();
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate(ServerTransportData data)
        {
            int status = GetStatus(data);
            if (status == Consts.SUCCESS)
            {
                Dictionary<string, object> dataDict = DeserializeStringData(data.StringData);
                
                Dictionary<string, object> dict = Loader.GetDictFromData(dataDict, "data");
                // A missing or empty "data" block is normalized to a fresh dictionary whose "data"
                // is null. The world war manager then always gets a "data" key.
                if (dict == null || dict.Count == 0)
                {
                    dataDict = new Dictionary<string, object>();
                    dataDict.Add("data", null);
                }
                else
                {
                    dataDict["data"] = (object)Loader.GetDictFromData(dataDict, "data");
                }
#if KEPT_OUT
                Main.GetInstance().worldWarMgr.ParseSearchAllianceData(dataDict);
#endif
                OnComplete(true);
            }
            else
            {
                OnComplete(false);
            }
        };
        Dictionary<string, object> dataDict2 = new Dictionary<string, object>();
        dataDict2.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        dataDict2.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
            // The map is chosen from the participant count, so the list must already be final when
            // this is called.
            dataDict2.Add("mapId", (int)Main.GetInstance().worldWarMgr.GetMap(participants.Count));
        dataDict2.Add("participantIds", participants);
        m_dataTransfer.StartWorldWarSearch(dataDict2, callbacks);
    }
}

    public virtual void AllianceGateTroopsNums(int num, Action<bool> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = delegate (ServerTransportData data)
        {
            int status = GetStatus(data);
            if (status == OK)
            {
                OnComplete(true);
            }
            else
            {
                OnComplete(false);
            }
        };

        m_dataTransfer.SendAllianceGateTroopsNums(num, callbacks);

    }

    public virtual void GetFriendList(Action<bool> OnComplete)
    {        
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;

        callbacks.dataReturnedCallback = delegate (ServerTransportData data)
        {
            Dictionary<string, object> dataDict = DeserializeStringData(data.StringData);

            object status_code = null;
            // A missing status_code converts to 0 through Convert.ToInt32(null).
            dataDict.TryGetValue("status_code", out status_code);
            int code = -1;
            code = Convert.ToInt32(status_code);
            if (code == OK)
            {
                Dictionary<string, object>[] users = null;
                if (dataDict != null && dataDict.ContainsKey("data"))
                {
                    users = dataDict["data"] as Dictionary<string, object>[];
                }
                WinMgr.GetInstance().friendChatWin.ResetFriendList(GetSimpleFriendList(users));
                
            }
            else
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_get_friend_list"), OnClickCloseMessageBox);
                DBG.LogError("error_get_friend_list!!!!!");
            }
            // OnComplete(true) is called even on error; the error is shown to the player instead.
            OnComplete(true);
        };
        m_dataTransfer.SendGetFriendList(callbacks);
    }



    public virtual void GetSearchFriendList(Action<bool> OnComplete, string username)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;

        callbacks.dataReturnedCallback = delegate (ServerTransportData data)
        {
            Dictionary<string, object> dataDict = DeserializeStringData(data.StringData);
            object status_code = null;
            dataDict.TryGetValue("status_code", out status_code);
            int code = -1;
            code = Convert.ToInt32(status_code);
            if (code == OK)
            {
                Dictionary<string, object>[] users = null;
                if (dataDict != null && dataDict.ContainsKey("data"))
                {
                    users = dataDict["data"] as Dictionary<string, object>[];
                }
                WinMgr.GetInstance().friendChatWin.ResetTempFriendList(GetSimpleFriendList(users));

            }
            else
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_get_friend_list"));
                UnityEngine.Debug.LogError("error_get_friend_list!!!!!");
            }
            OnComplete(true);
        };
        m_dataTransfer.SendSearchFriend(callbacks, username);
    }



    public virtual void GetRecommendFriendList(Action<bool> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;

        callbacks.dataReturnedCallback = delegate (ServerTransportData data)
        {
            Dictionary<string, object> dataDict = DeserializeStringData(data.StringData);

            object status_code = null;
            dataDict.TryGetValue("status_code", out status_code);
            int code = -1;
            code = Convert.ToInt32(status_code);
            if (code == OK)
            {
                Dictionary<string, object>[] users = null;
                if (dataDict != null && dataDict.ContainsKey("data"))
                {
                    users = dataDict["data"] as Dictionary<string, object>[];
                }
                WinMgr.GetInstance().friendChatWin.ResetTempFriendList(GetSimpleFriendList(users));

            }
            else
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_get_friend_list"));
                UnityEngine.Debug.LogError("error_get_friend_list!!!!!");
            }

            OnComplete(true);
        };
        m_dataTransfer.SendRecommendFriend(callbacks);
    }

    public virtual void SendAgreeOrRefuseRequest(Action<bool> OnComplete, long user_id, long target_id, byte handle)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;

        callbacks.dataReturnedCallback = delegate (ServerTransportData data)
        {
            Dictionary<string, object> dataDict = DeserializeStringData(data.StringData);
            object status_code = null;
            dataDict.TryGetValue("status_code", out status_code);
            int code = -1;
            code = Convert.ToInt32(status_code);
            if (code == OK)
            {
                Dictionary<string, object>[] users = null;
                if (dataDict != null && dataDict.ContainsKey("data"))
                {
                    users = dataDict["data"] as Dictionary<string, object>[];
                }
                WinMgr.GetInstance().friendChatWin.ResetFriendList(GetSimpleFriendList(users));
            }
            else
            {
            }
            // A failed response updates nothing, but it still completes with true.
            OnComplete(true);
        };
        m_dataTransfer.SendAgreeOrRefuseRequestFriend(callbacks, user_id, target_id, handle);
    }
}
