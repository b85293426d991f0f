/*
 * Routes the game's server reads and writes through one partial class. Blob reads and writes for a
 * player (model, knapsack, status, game objects) are queued as batched actions after checking the
 * batch's player id, while other requests build a ServerCallbacks and call m_dataTransfer
 * directly, often after flushing the pending batch. Most response handlers pass through
 * GetStatusAndGetData, which decodes the JSON envelope, extracts "status_code" and "data", and
 * runs HandleUniversalErrors. Init must run first, because it creates the transport and
 * data-transfer objects that nearly every other method uses and stores the init values that
 * InitChat reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Ionic.Zlib;
using Cyletix;
using Cyletix.Chat;

#pragma warning disable 0429

public partial class ServerNXMREST
{
    public void GetSinglePlayerData(Action<Dictionary<string, System.Object>> OnComplete)
    {
        // The pending batch is flushed first, so this direct transfer call is not mixed into the
        // queued blob actions.
        FlushBatch(ServerNXMREST.BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        // The completion callback only fires when CheckStatus passes; on failure OnComplete is
        // never called.
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            if (CheckStatus(data))
            {
                // The envelope's "data" field holds a JSON string rather than an object, so the
                // payload is deserialized a second time. The cast to string throws if "data" is
                // missing or is not a string.
                Dictionary<string, System.Object> retDataJson = JsonReader.Deserialize<Dictionary<string, System.Object>>(data.StringData);
                OnComplete(JsonReader.Deserialize<Dictionary<string, System.Object>>((string)retDataJson["data"]));
            }
        };
        m_dataTransfer.GetSinglePlayerData(callbacks);
    }

    public void GetLeagueData(Action<Dictionary<string, System.Object>> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            Dictionary<string, System.Object> j;
            // Status 0 delivers the payload. LEAGUE_ALREADY_ASSIGNED or Consts.SUCCESS instead
            // repeats the whole request with the same OnComplete. Any other code drops the
            // callback silently.
            int status = GetStatusAndGetData(data, out j);
            if (status == 0)
            {
                OnComplete(j);
            }
            else if (status == ServerNXMREST.LEAGUE_ALREADY_ASSIGNED || status == Consts.SUCCESS)
            {
                // Recursion here issues a fresh request and its result reaches the caller's
                // original OnComplete.
                GetLeagueData(OnComplete);
            }
        };
        
        m_dataTransfer.GetLeagueData(callbacks);
    }

    public void GetLeagueRankingData(Action<Dictionary<string, System.Object>> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            Dictionary<string, System.Object> j;
            // Same status handling as GetLeagueData: 0 delivers, the two listed codes retry the
            // same request, and other codes end without a callback.
            int status = GetStatusAndGetData(data, out j);
            if (status == 0)
            {
                OnComplete(j);
            }
            else if (status == ServerNXMREST.LEAGUE_ALREADY_ASSIGNED || status == Consts.SUCCESS)
            {
                GetLeagueRankingData(OnComplete);
            }
        };
        // Unlike GetLeagueData, this flushes the batch before sending.
        FlushBatch(ServerNXMREST.BatchType.NONE);
        m_dataTransfer.GetLeagueRankingData(callbacks);
    }

    public string GetLoadStringFromLoadItems(List<BlobDesc> items)
    {
        // Not Supported
        return string.Empty;
    }

    public double GetMedianLatency()
    {
        return m_dataTransport.GetMedianLatency();
    }

    public void GetMessage(string roomName, int id, Action<IMessage> OnComplete)
    {
        DBG.Log("Trying to bump speed up request in TELRILIO, will have bad consequences.", DBG.LogSeverity.WARN, DBG.Category.Server);
    }

    public void GetMessages(string roomName, Action<AllNewMessages> OnComplete)
    {
        Cyletix.Chat.CTChat.GetMessages(roomName, OnComplete);
    }

    public void GetMOTD(DataTransferCallback callback)
    {

    }

    /// <summary>
    /// Queues a batched GET for one blob type of the given player; the result reaches OnComplete
    /// through the batch machinery.
    /// </summary>
    public void GetPlayerBlob(PlayerID playerID, Player.PlayerBlobType blobType, Action<Dictionary<string, System.Object>> OnComplete)
    {
        // The batch's player id is checked before the action is added, so batched actions stay
        // tied to one player.
        CheckBatchPlayerId(playerID, ServerNXMREST.BatchType.GET);
        Action<Dictionary<string, System.Object>> strippedOC = (retData) =>
        {
            // delayBlobLoad is cleared before the caller's callback runs, so the callback already
            // sees the cleared flag.
            delayBlobLoad = false;
            OnComplete(retData);
        };

        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("playerId", playerID.id);
        parms.Add("blobKey", 0);
        // The enum is mapped to the server's string name for the blob type, which becomes the
        // "blobType" parameter.
        parms.Add("blobType", ServerDataTransferNXMREST.BlobTypeToServerString(blobType));
        AddBatchedBlobAction(parms, strippedOC, ServerNXMREST.BatchType.GET);
    }

    /// <summary>
    /// Builds the same request as GetPlayerBlob and also clears delayBlobLoad when the result
    /// arrives.
    /// </summary>
    public void GetKnapsackBlob(PlayerID playerID, Player.PlayerBlobType blobType, Action<Dictionary<string, System.Object>> OnComplete)
    {
        CheckBatchPlayerId(playerID, ServerNXMREST.BatchType.GET);
        Action<Dictionary<string, System.Object>> strippedOC = (retData) =>
        {
            delayBlobLoad = false;
            OnComplete(retData);
        };
        
        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("playerId", playerID.id);
        parms.Add("blobKey", 0);
        parms.Add("blobType", ServerDataTransferNXMREST.BlobTypeToServerString(blobType));
        AddBatchedBlobAction(parms, strippedOC, ServerNXMREST.BatchType.GET);
    }

    public void GetPlayerGameObjectsFromPersistence(PlayerID playerID, PlayerModel pm, Action<Dictionary<string, System.Object>> OnComplete)
    {
        Util.StopWatchLog("GetPlayerGameObjectsFromPersistence");
        // An id of 0 falls back to the id in the given PlayerModel before the batch check and the
        // request parameters use it.
        if (playerID.id == 0)
        {
            UnityEngine.Debug.Log("Tag, this is 0 coming back from battle :(");
            playerID.id = pm.id.id;
        }
        CheckBatchPlayerId(playerID, ServerNXMREST.BatchType.GET);
        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("playerId", playerID.id);
        parms.Add("blobKey", 0);	//do not load this blob when using batched requests
        // Game objects use the fixed blob type "object", the same string InsertGameObject writes
        // with.
        parms.Add("blobType", "object");
        AddBatchedBlobAction(parms, OnComplete, ServerNXMREST.BatchType.GET);
    }

    public string GetPlayerObjectKeyFromServerBlob( BlobDesc blob )
    {
        // The object key is the blob's properties serialized as JSON.
        return blob.GetBlobPropertiesJSON();
    }

    //Namespaces are not supported in current server
    public string GetPlayerObjectNamespaceFromBlob( BlobDesc blob )
    {
        return string.Empty;
    }

    public void GetPlayerStatusData(PlayerID playerID, Action<PlayerStatusModel> OnComplete)
    {
        CheckBatchPlayerId(playerID, ServerNXMREST.BatchType.GET);
        Action<Dictionary<string, System.Object>> strippedOC = (retData) =>
        {
            // A null result is passed on as null; otherwise the dictionary becomes a
            // PlayerStatusModel bound to the requested player id.
            OnComplete((retData != null) ? PlayerStatusModel.FromDictionary(retData, playerID) : null);
        };

        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        // The "requester" is always the local player, which can differ from the "playerId" being
        // read.
        parms.Add("requester", Main.GetInstance().pm.id.id);
        parms.Add("playerId", playerID.id);
        parms.Add("blobKey", 0);	//do not load this blob when using batched requests
        parms.Add("blobType", ServerDataTransferNXMREST.BlobTypeToServerString(Player.PlayerBlobType.PlayerStatusModel));
        AddBatchedBlobAction(parms, strippedOC, ServerNXMREST.BatchType.GET);
    }

    public int GetQueueSize()
    {
        return m_dataTransport.GetQueueSize();
    }

    public void GetReplay(AttackHistoryData ahd, Action<Replay> OnComplete )
    {
        // No request is made: the Replay is built from the history record's URL and ids, and
        // OnComplete runs synchronously before this method returns.
        FlushBatch(ServerNXMREST.BatchType.NONE);
        Replay rep = new Replay();
        rep.m_replayUrl = ahd.replayUrl;
        rep.data.defenderModel.id = ahd.attackee;
        rep.data.attackerModel.id = ahd.attacker;
        OnComplete( rep );
    }

    public void GetReplayDataBlob(Replay replay, Action<ReplayData> OnComplete)
    {
        FlushBatch(ServerNXMREST.BatchType.NONE);
        ServerCallbacks callbacks = new ServerCallbacks();
        // Runs when the download from m_replayUrl finishes. A text body goes on to
        // CreateReplayDataCallback; otherwise the replay is marked with an error and OnComplete is
        // not called.
        callbacks.dataReturnedCallback = (retData) =>
        {
            if (retData.StringData != null)
            {
                CreateReplayDataCallback(replay, retData, OnComplete);
            }
            else
            {
                // A null ByteData is reported as a zero-length header, and a byte body with no
                // string form as empty replay data.
                replay.error = retData.ByteData == null ? "Header Declared as Zero Length" : "Empty Replay Data";
                InvalidReplayArguments(replay.error);
            }
        };
        m_dataTransfer.DownloadFileToMemory(replay.m_replayUrl, callbacks);
    }
    
    public string GetSaveStringFromSaveItems(List<BlobDesc> items)
    {
        // Not Supported
        return string.Empty;
    }

    public string GetServerName()
    {
        // The server name is the fixed prefix with the build's branch appended directly, with no
        // separator.
        return "TELRILIO"+ Main.GetInstance().buildVersion.Branch;
    }

    string GetSessionIdParam()
    {
        // Yields a query-string fragment such as "session_id=abc" built from the current session
        // of the data-transfer object.
        return "session_id="+m_dataTransfer.SessionId;
    }

    public void GetSpeedUpFulfillments( SpeedUpRequestMessage message, double fromTime, Action<List<EntitySpeedUpFulfillmentModel>> OnComplete )
    {
        // Always answers with null rather than a list, and makes no server call.
        OnComplete( null );
    }

    /// <summary>
    /// Returns the server's status code, or -2 when the body is not valid JSON (after
    /// BadJsonResponse runs) and -3 when "status_code" is absent or null.
    /// </summary>
    int GetStatus(ServerTransportData data)
    {
        Dictionary<string, System.Object> retDataJson = DeserializeStringData(data.StringData);

        if (retDataJson == null)
        {
            BadJsonResponse(data);
            return -2;
        }
            
        System.Object retStatus = null; // dict instead of a list

        retDataJson.TryGetValue("status_code", out retStatus);

        if (retStatus == null)
        {
            DBG.Log("Bad status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
            return -3;
        }
        else
        {
            int code = -1;
            // The status may arrive as a JSON number or as a string; both forms are converted to
            // an int.
            if (retStatus is int)
            {
                code = (int)retStatus;
            }
            else
            {
                int.TryParse((string)retStatus, out code);
            }

            // Universal errors are handled before the code is returned, so the caller's own branch
            // runs after any time-error handling has started.
            HandleUniversalErrors(code);

            return code;
        }
    }

    /// <summary>
    /// Works like GetStatus, with the same -2 and -3 results, and also returns the "data" field
    /// through json. json stays null when the envelope fails, when "data" is missing, or when it is
    /// neither an object nor a JSON-object string.
    /// </summary>
    int GetStatusAndGetData(ServerTransportData data, out Dictionary<string, System.Object> json)
    {
        // json is set up front so every early return leaves it null.
        json = null;

        Dictionary<string, System.Object> retDataJson = DeserializeStringData(data.StringData);

        if (retDataJson == null)
        {
            BadJsonResponse(data);
            return -2;
        }

        System.Object retStatus = null; // dict instead of a list
        retDataJson.TryGetValue("status_code", out retStatus);
        if (retStatus == null)
        {
            DBG.Log("Bad status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
            return -3;
        }
        else
        {
            int code = -1;
            if (retStatus is int)
            {
                code = (int)retStatus;
            }
            else
            {
                int.TryParse((string)retStatus, out code);
            }

            System.Object dataObj;
            retDataJson.TryGetValue("data", out dataObj);
            if (dataObj != null)
            {
                // "data" is used directly when it is already a decoded object; a string value is
                // decoded again as JSON.
                json = dataObj as Dictionary<string, System.Object>;
                if (json == null && dataObj is string)
                {
                    DBG.Log("TEMP: processing return as json string", DBG.LogSeverity.INFO, DBG.Category.Server);
                    json = DeserializeStringData(dataObj as string);
                }
            }
            
            // Runs after json has been filled in, so the caller still receives the payload even
            // when a universal error is being handled.
            HandleUniversalErrors(code);

            return code;
        }
    }
    
    public float GetSyncDelta()
    {
        return m_dataTransport.GetSyncDelta();
    }

    public float GetWallTimeBehind()
    {
        return m_dataTransport.GetWallTimeBehind();
    }

    public void GetWarPlanData(Action<Dictionary<string, System.Object>> OnComplete)
    {
        // In debug mode OnComplete runs synchronously with an empty dictionary, and no request is
        // sent.
        if (Main.GetInstance().worldWarMgr.GetConfig().debugMode)
        {
            //For debug. Return an empty json object.
            Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
            OnComplete(data);
            return;
        }

        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            Dictionary<string, System.Object> j;
            int status = GetStatusAndGetData(data, out j);
            // Only a success status with a non-null payload reaches OnComplete; every other
            // outcome ends silently.
            if (status == Consts.SUCCESS)
            {
                if (j != null)
                {
                    OnComplete(j);
                }
            }
        };

        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        // The request is scoped by the local player's id, alliance id and alliance name, not by
        // any argument.
        parms.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        parms.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
        parms.Add("alliance_name", Main.GetInstance().pm.GetAllianceName());
        m_dataTransfer.GetWarPlanData(parms, callbacks);
    }

    public void GetWorldWar(int allianceId, Action<bool, bool, Dictionary<string, System.Object>> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            Dictionary<string, System.Object> j;
            int status = GetStatusAndGetData(data, out j);
            if (status == Consts.SUCCESS)
            {
                bool isUpdated = false;
                // The flags default to false when j is null or the keys are absent.
                if (j != null && j.ContainsKey("isUpdated"))
                {
                    // The cast throws if the value is present but is not a JSON boolean.
                    isUpdated = (bool)j["isUpdated"];
                }
                bool isCreated = false;
                if (j != null && j.ContainsKey("isCreated"))
                {
                    isCreated = (bool)j["isCreated"];
                    DBG.Log("GetWorldWar " + isCreated, DBG.LogSeverity.INFO, DBG.Category.WW);
                }
                else
                {
                    DBG.Log("GetWorldWar no data Key", DBG.LogSeverity.INFO, DBG.Category.WW);
                }
                // OnComplete also receives the raw payload j, which can be null here.
                OnComplete(isUpdated, isCreated, j);
            }
        };

        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        parms.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
        // The current data frame is sent, probably so the server can tell whether the client's
        // world-war state is stale.
        parms.Add("currentDataFrame", Main.GetInstance().worldWarMgr.GetDataFrame());
        m_dataTransfer.GetWorldWar(parms, callbacks);
    }

    public void GetWorldWarHistory(int allianceId, Action<List<WorldWarHistoryData>> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            Dictionary<string, System.Object> j;
            int status = GetStatusAndGetData(data, out j);
            if (status == Consts.SUCCESS)
            {
                if (j != null)
                {
                    // The records come as a JSON array. A missing "worldWarHistory" key or a wrong
                    // element type throws here. An empty list gives OnComplete an empty result.
                    System.Object[] historyList = (System.Object[])j["worldWarHistory"];
                    List<WorldWarHistoryData> list = new List<WorldWarHistoryData>();
                    foreach (System.Object o in historyList)
                    {
                        // Each array element must be a JSON object; it is turned into one
                        // WorldWarHistoryData, in server order.
                        WorldWarHistoryData wwhd = new WorldWarHistoryData((Dictionary<string, System.Object>)o);
                        list.Add(wwhd);
                    }
                    OnComplete(list);
                }
            }
        };

        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        parms.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
        m_dataTransfer.GetWorldWarHistory(parms, callbacks);
    }

    public void GetWorldWarSnapshot(PlayerID playerID, Action<Dictionary<string, System.Object>> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            Dictionary<string, System.Object> j;
            int status = GetStatusAndGetData(data, out j);
            if (status == Consts.SUCCESS)
            {
                if (j != null)
                {
                    OnComplete(j);
                }
            }
        };

        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        parms.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
        // blobs_owner_id is the player whose snapshot is wanted, while user_id and alliance_id
        // always come from the local player.
        parms.Add("blobs_owner_id", playerID.id);
        // The war id comes from the world-war manager, not from the caller.
        parms.Add("war_id", Main.GetInstance().worldWarMgr.GetWarID());
        m_dataTransfer.GetWorldWarSnapshot(parms, callbacks);
    }

    public void GetWorldWarStatus(int allianceId, Action<Dictionary<string, System.Object>> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            Dictionary<string, System.Object> j;
            int status = GetStatusAndGetData(data, out j);
            if (status == Consts.SUCCESS)
            {
                if (j != null)
                {
                    OnComplete(j);
                }
            }
        };

        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        parms.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
        m_dataTransfer.GetWorldWarStatus(parms, callbacks);
    }

    void HandleUniversalErrors(int errorCode)
    {
        // Only TIME_ERROR is handled; every other code passes through unchanged.
        if (errorCode == ServerNXMREST.TIME_ERROR)
        {
            // Skipped during a soft reset, so a reset that is already under way does not open a
            // second error popup.
            if (!GlobalVars.isInSoftReset)
            {
                // The persistence-error flag is set first, before the analytics event, log and
                // popup.
                GlobalVars.inPersistenceError = true;

                Analytics.GetEvent<ErrorEvent>().Error("time_cheating_error");
                // A failure while sending the remote log is only logged locally, so the popup
                // below is still scheduled.
                try
                {
                    Util.ForceSplunkLog("Time cheating detected!", false);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
                // After a one-second delay a popup is shown; either button logs out and then
                // restarts the app.
                Util.WaitSeconds(1, () =>
                {
                    TD.DisplayBinaryPopup<string, string>("Error",
                    string.Empty,
                    "Server time check failed",
                    (result1, result2) =>
                        {
                            BackendUtil.Logout(true, () =>
                            {
                                Util.RestartApp(true, true, @"ServerNXMREST::HandleUniversalErrors");
                            });
                        },
                        BlankTexts.QUIT, Consts.Get(LT.NOTICE.CLOSE), true);
                });
            }
        }
    }

    public void HeartbeatSaveAllianceRaidMap(ClanRaidMapModel model, Action OnComplete)
    {
        // Same pattern as InsertNewAllianceRaidMap, but it sends an update for the existing map;
        // OnComplete runs only when CheckStatus passes.
        FlushBatch(ServerNXMREST.BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (data) =>
        {
            if (CheckStatus(data))
            {
                OnComplete();
            }
        };
        m_dataTransfer.UpdateAllianceRaidMap(model, callbacks);
    }

    public void Init(ServerInitValues initValues)
    {
        // Order matters: the transport is created and initialized before the data-transfer object,
        // which takes the transport during its own init.
        this.m_dataTransfer = new ServerDataTransferNXMREST();
        this.m_dataTransport = new ServerTransportBestHTTP();
        // OnTimeout is registered as the transport's timeout handler.
        m_dataTransport.InitTransport(initValues, OnTimeout );
        this.m_dataTransfer.InitDataTransfer(this.m_dataTransport, initValues);
        // The init values are stored last; InitChat builds the chat URL from their baseURL, so it
        // needs Init to have run.
        m_initValues = initValues;
    }

    // Prevents COMM_BLOB_LOAD screen because of things that talk to server inside of ServerInitValues
    public ServerInitValues GetInitValues()
    {
        return m_initValues;
    }

    public void InitChat(PlayerModel pm, Action<List<IMessage>> OnComplete)
    {
        // Chat is only initialized once; later calls skip straight to clearing auth and setting
        // the user.
        if (!Cyletix.Chat.CTChat.IsInit())
        {
            if (LtDebugObject.Instance.UseNewChatURL)
            {
                // The debug flag chooses between the "snc/v1" and "chat" paths, each appended to
                // the server's base URL.
                Cyletix.Chat.CTChat.Init("Nemesis", m_initValues.baseURL + "snc/v1", this);
            }
            else
            {
                Cyletix.Chat.CTChat.Init("Nemesis", m_initValues.baseURL + "chat", this);
            }
        }

        // Chat auth is cleared before SetUser, so the user is set up without reusing the old auth.
        m_dataTransfer.ClearChatAuth();

        // The third argument is the player id plus the current time, turned into a string; the
        // language is always "ENGLISH".
        Cyletix.Chat.CTChat.SetUser(pm.id.id, pm.id.name, (pm.id.id + Main.getTime()).ToString(), pm.GetClanId2().ToString(), "ENGLISH", OnComplete);
    }
    
    public void InsertAttackHistory(PlayerID id, AttackHistoryData data, Replay replay, Action<Dictionary<string, System.Object>> OnComplete)
    {
        FlushBatch(ServerNXMREST.BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (retData) =>
        {
            Dictionary<string, System.Object> j;
            int status = GetStatusAndGetData(retData, out j);
            // Only status 0 delivers the response; other codes end without calling OnComplete.
            if (status == 0)
            {
                OnComplete(j);
            }
        };
        m_dataTransfer.ReportAttackResults(id, data, replay, callbacks);
    }

    public void InsertGameObject(EntityController ec, Action OnComplete)
    {
        if (ec.entityId == TagEnum.soldier || ec.entityId == TagEnum.rangedcav || ec.entityId == TagEnum.rangedcav)
        {
            Debug.LogError("insert entity wrong.entity:" + ec.entityId);
        }
        // The owning player comes from the entity's own PlayerModel, so objects of different
        // players go through separate batch checks.
        PlayerID pId = ec.pm.GetPlayerID();
        CheckBatchPlayerId(pId, ServerNXMREST.BatchType.CHANGE);
        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("playerId", pId.id);
        parms.Add("action", "insert");
        // The entity is turned into a dictionary and then into a JSON string, which is sent as the
        // blob data.
        parms.Add("blobData", JsonWriter.Serialize(Util.GameObjectToDictionary(ec)));
        // Each object blob is keyed by the entity's uniqueId, unlike player blobs, which use key
        // 0.
        parms.Add("blobKey", ec.uniqueId);
        parms.Add("blobType", "object");
        AddBatchedBlobAction(parms, OnComplete, ServerNXMREST.BatchType.CHANGE);
    }

    public void InsertGameObjectsOfPlayer(PlayerID id, IEnumerable<EntityController> ecs, Action OnComplete)
    {
        // A one-item lookahead lets the caller's OnComplete be attached only to the last entity;
        // earlier inserts get no-op callbacks. For three entities A, B, C, A and B are queued with
        // empty callbacks and C with OnComplete. An empty sequence queues nothing and OnComplete
        // is never called.
        using (var e = ecs.GetEnumerator())
        {
            if (e.MoveNext())
            {
                var prevElement = e.Current;
                while (e.MoveNext())
                {
                    InsertGameObject(prevElement, () => { });
                    prevElement = e.Current;
                }
                
                InsertGameObject(prevElement, OnComplete);
            }
        }
    }

    public void InsertMasterRaidMapData(string raidMapName, System.Object raidMapData)
    {
        FlushBatch(ServerNXMREST.BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (data) =>
        {
            // A successful status needs no further action, and no completion callback is given to
            // the caller.
            if (CheckStatus(data))
            {//doesn't matter if we stepped on other people's contributions; we'll get all the results at the end
                //everyone should be X-tied with us, so we won't have to worry about over-placing too much
            }
        };
        m_dataTransfer.InsertMasterRaidMap(raidMapName, raidMapData, callbacks);
    }

    public void InsertNewAllianceRaidMap(ClanRaidMapModel model, Action OnComplete)
    {
        FlushBatch(ServerNXMREST.BatchType.NONE);
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (data) =>
        {
            if (CheckStatus(data))
            {
                OnComplete();
            }
        };
        m_dataTransfer.InsertAllianceRaidMap(model, callbacks);
    }

    public void InsertPlayerBlob(PlayerID playerID, Player.PlayerBlobType blobType, System.Object jsonSerializableObject, Action OnComplete)
    {
        CheckBatchPlayerId(playerID, ServerNXMREST.BatchType.CHANGE);
        Dictionary<string, System.Object> parms = new Dictionary<string, System.Object>();
        parms.Add("playerId", playerID.id);
        parms.Add("action", "insert");
        // The object is serialized to a JSON string here, when the action is queued.
        parms.Add("blobData", JsonWriter.Serialize(jsonSerializableObject));
        parms.Add("blobKey", 0);
        parms.Add("blobType", ServerDataTransferNXMREST.BlobTypeToServerString(blobType));
        AddBatchedBlobAction(parms, OnComplete, ServerNXMREST.BatchType.CHANGE);
    }

    /// <summary>
    /// Queues six blob inserts in a fixed order; only the last, the quest blob, carries OnComplete,
    /// and the earlier ones use no-op callbacks.
    /// </summary>
    public void InsertPlayerBlobs(PlayerID playerID, Action OnComplete)
    {
        // Model Blob
        InsertPlayerBlob(playerID, Player.PlayerBlobType.Model, Main.GetInstance().pm.GetSaveData(true), () => {});
        // Knapsack Blob
        InsertPlayerBlob(playerID, Player.PlayerBlobType.Knapsack, KnapsackGoodsDataManager.Instance.GetSaveObject(), () => {});
        // Achievement Blob
        InsertPlayerBlob(playerID, Player.PlayerBlobType.Achievement, AchievementMgr.instance.GetSaveObject(), () => {});
        // Campaign Blob
        InsertPlayerBlob(playerID, Player.PlayerBlobType.Campaign, Main.GetInstance().campaignMgr.GetSaveObject(), () => {});
        // Leaderboard Blob
        InsertPlayerBlob(playerID, Player.PlayerBlobType.Leaderboard, Main.GetInstance().pm.GenerateLeaderboardData(), () => {});
        // Quest Blob
        InsertPlayerBlob(playerID, Player.PlayerBlobType.Quest, QuestMgr.instance.GetSaveData(), OnComplete);
    }

    public void InsertPlayerStatusModel(PlayerStatusModel psm)
    {
        // Status blobs are written under psm.playerId, which need not be the local player, and no
        // completion is reported.
        InsertPlayerBlob(psm.playerId, Player.PlayerBlobType.PlayerStatusModel, psm.ToSerializable(), () => {});
    }

    public void InviteToAlliance(int allianceId, int toUserId, Action<bool> OnComplete)
    {
        ServerCallbacks callbacks;
        callbacks.serverNotificationCallback = null;
        callbacks.dataReturnedCallback = (ServerTransportData data) =>
        {
            Dictionary<string, System.Object> j;
            int status = GetStatusAndGetData(data, out j);
            // Only success calls OnComplete, always with true. Any other status schedules an inbox
            // alliance-report refresh after 15 seconds, and OnComplete is not called.
            if (status == Consts.SUCCESS)
            {
                OnComplete(true);
            }
            else
            {
                WaitForSecondsThenUpdateInboxAllianceReport(15.0f);
            }
        };

        // The batch is flushed before the invite is sent.
        FlushBatch(ServerNXMREST.BatchType.NONE);
        m_dataTransfer.InviteToAlliance(allianceId, toUserId, callbacks);
    }
}
