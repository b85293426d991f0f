using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

/*
 * This class is basically the glue between using the transport layer and the old
 * 'DataTransferMgr'.
 */

public partial class ServerNXMREST
{
    public void TryToStartAttack(PlayerID playerToAttack, Action<bool> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = new TryToStartAttack_c__AnonStoreyF9 { OnComplete = OnComplete, parent = this }.OnResponse
        };

        // The local player is sent as the attacker, together with the target.
        PlayerID me = Main.GetInstance().player.id;
        // The result is turned into the bool for OnComplete by the reply handler, not here.
        m_dataTransfer.TryToStartAttack(me, playerToAttack, callbacks);
    }
    
    public void UnlockPeopleForAttack(List<int> players, Action OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data => OnComplete()
        };

        //Any other message we send will be blocked until we get a callback, which occurs when we are logged in properly
        //However, we're allowed to unlock people when we log out, so we need to send whatever is queued up.
        FlushBatch(BatchType.NONE);

        PlayerID me = Main.GetInstance().player.id;
        m_dataTransfer.UnlockPeopleForAttack(me, players, callbacks);
    }
    
    public void Update()
    {
        m_dataTransfer.Update();
    }
    
    public void UpdateAlliance(Clan2 alliance, Action<int> OnComplete)
    {
        // Queued batched changes are sent before the alliance update so the server sees them
        // first.
        FlushBatch(BatchType.NONE);

        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = new UpdateAlliance_c__AnonStorey10D { OnComplete = OnComplete, alliance = alliance, parent = this }.OnResponse
        };

        m_dataTransfer.UpdateAlliance(alliance, callbacks);
    }
    
    public void UpdateGameObject(EntityController ec, Action OnComplete)
    {
        PlayerID playerId = ec.pm.GetPlayerID();
        // The player id is checked against the current batch before anything is queued, so entries
        // for different players do not share one CHANGE batch.
        CheckBatchPlayerId(playerId, BatchType.CHANGE);         
        
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("playerId", playerId.id);
        d.Add("action", "update");    
        
        //Annoying... newx JSON encoder does not know how to encode a dictionary object apparently, so re-encoding
        //You might think this is dumb, but actually wasteful for all we care.. we're sending a JSON string as KVP
        d.Add("blobData", JsonWriter.Serialize(Util.GameObjectToDictionary(ec)));
        // The entity's uniqueId is the blob key, so each object is stored apart from the others of
        // the same player.
        d.Add("blobKey", ec.uniqueId);
        d.Add("blobType", "object");
                                            
        AddBatchedBlobAction(d, OnComplete, BatchType.CHANGE);                
    }

    public void UpdateGameObjectsOfPlayer(PlayerID id, IEnumerable<EntityController> ecs, Action OnComplete)
    {
        // The enumerator is walked by hand so that the last entity can be told apart without
        // knowing the count up front or enumerating twice.
        using (IEnumerator<EntityController> enumerator = ecs.GetEnumerator())
        {
            // An empty sequence sends nothing, and OnComplete is never called.
            if (enumerator.MoveNext())
            {
                EntityController item = enumerator.Current;
                // With three entities, the first two are sent with empty callbacks and the third
                // carries OnComplete. Since they share one batch, OnComplete stands for the whole
                // set.
                while (enumerator.MoveNext())
                {
                    // MoveNext() returning true means that someone else is next so our item
                    // isn't the last one, thus use an empty callback.
                    UpdateGameObject(item, () => { }); 
                    item = enumerator.Current;
                }
                // item is last and MoveNext() returned false indicating that there are no more
                // items. This item has to be called with actual callback provided.
                UpdateGameObject(item, OnComplete);
            }
        }
    }
    
    public void UpdateMasterRaidMapData(string raidMapName, object raidMapData)
    {
        // Queued changes are flushed first for the same ordering reason as the other direct calls.
        FlushBatch(BatchType.NONE);

        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data => { } //We don't care right now
        };
        
        m_dataTransfer.UpdateMasterRaidMap(raidMapName, raidMapData, callbacks);
    }

    public void UpdateMessage(IMessage message, Action OnComplete)
    {        
        // Nothing is sent. The call only logs a warning, and OnComplete is never invoked.
        DBG.Log("Trying to bump speed up request in TELRILIO, will have bad consequences.", DBG.LogSeverity.WARN, DBG.Category.Server);
    }

    public void UpdatePlayerBlob(PlayerID playerID, Player.PlayerBlobType blobType, object jsonSerializableObject, Action OnComplete)
    {
        CheckBatchPlayerId(playerID, BatchType.CHANGE);         
        
        string blobAsString = JsonWriter.Serialize(jsonSerializableObject);

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("playerId", playerID.id);
        d.Add("action", "update");
        d.Add("blobData", blobAsString);
        // Player blobs are keyed by type alone, so the key is always 0 here, unlike object blobs,
        // which use the entity id.
        d.Add("blobKey", 0);
        d.Add("blobType", ServerDataTransferNXMREST.BlobTypeToServerString(blobType));
        AddBatchedBlobAction(d, OnComplete, BatchType.CHANGE);                        
    }    

    public void UpdatePlayerBlobTest(PlayerID playerID, string blobType, string jsonSerializableObject, string action, Action OnComplete)
    {
        CheckBatchPlayerId(playerID, BatchType.CHANGE);
        string blobAsString = jsonSerializableObject; 
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("playerId", playerID.id);
        d.Add("action", action);
        d.Add("blobData", blobAsString);
        d.Add("blobKey", 0);
        d.Add("blobType", blobType);
        AddBatchedBlobAction(d, OnComplete, BatchType.CHANGE);
    }

    public void UpdatePlayerBlobs(PlayerID playerID, Action OnComplete)
    {
        // All six blobs go into the same CHANGE batch. Only the last one, Quest, carries
        // OnComplete, so it fires once, after the whole set.
        UpdatePlayerBlob(playerID, Player.PlayerBlobType.Model, Main.GetInstance().pm.GetSaveData(true, false), () => { });
        UpdatePlayerBlob(playerID, Player.PlayerBlobType.Knapsack, KnapsackGoodsDataManager.Instance.GetSaveObject(false), () => { });
        UpdatePlayerBlob(playerID, Player.PlayerBlobType.Achievement, AchievementMgr.instance.GetSaveObject(), () => { });
        UpdatePlayerBlob(playerID, Player.PlayerBlobType.Campaign, Main.GetInstance().campaignMgr.GetSaveObject(), () => { });
        UpdatePlayerBlob(playerID, Player.PlayerBlobType.Leaderboard, Main.GetInstance().pm.GenerateLeaderboardData(), () => { });
        UpdatePlayerBlob(playerID, Player.PlayerBlobType.Quest, QuestMgr.instance.GetSaveData(), OnComplete);
    }
    
    public void UpdatePlayerCampaignBlob(PlayerID playerID, Action OnComplete)
    {
        // Only the campaign blob is queued, and it carries OnComplete.
        UpdatePlayerBlob(playerID, Player.PlayerBlobType.Campaign, Main.GetInstance().campaignMgr.GetSaveObject(), OnComplete);
    }
    
    public void UpdatePlayerStatusQuery(PlayerStatusModel psm, bool battleStarted = false, bool battleEnded = false)
    {
        // The status update must not share a batch with earlier queued changes, because the status
        // query is tied to unlockPeopleForAttack on the server. The earlier changes go first.
        FlushBatch(BatchType.CHANGE);  //Necessary because this query is privy to unlockPeopleForAttack 
        UpdatePlayerBlob(psm.playerId, Player.PlayerBlobType.PlayerStatusModel, psm.ToSerializable(battleStarted, battleEnded), () => { });
    }
    
    public void VerifyReceipt(string receiptData, Action<bool> OnComplete)
    {
        ServerCallbacks callbacks;  
        callbacks = new ServerCallbacks();
        // This only sets the data callback. The notification callback keeps its default.
        ServerCallbacks callbacks2 = callbacks;
        callbacks2.dataReturnedCallback = data => VerifyReceiptCallback(data, receiptData, OnComplete);
        callbacks = callbacks2;

        m_dataTransfer.VerifyReceipt(receiptData, callbacks);
    }

    private void VerifyReceiptCallback(ServerTransportData data, string origReceipt, Action<bool> onComplete)
    {
        Dictionary<string, object> parsedData;
        // Success needs both a good status and a security hash in the reply that matches the
        // receipt we sent, so a well-formed reply for some other receipt still counts as a
        // failure.
        if (CheckStatusAndGetData(data, out parsedData, false) && CheckReturnSecurityHash(parsedData, origReceipt))
        {
            DBG.Log("Receipt verification successful");
            onComplete(true);
        }
        else
        {
            DBG.Log("Receipt verification failed");
            onComplete(false);
        }
    }
    
    public void WipePlayer(PlayerID playerId, PlayerModel pm, Action OnComplete)
    {
        // Three completions are awaited: leaving the alliance (or the manual step when there is
        // none), deleting the objects and deleting the blobs. The counter is checked before it is
        // bumped, so only the completion that finds two already counted calls OnComplete, and it
        // is called once.
        int callbackCount = 0;

        // A clan id below zero means the player is in no alliance, so there is nothing to leave.
        if (pm.GetClanId2() >= 0)
        {
            LeaveAlliance(pm.GetClanId2(), playerId, ignored =>
                {
                    if (callbackCount >= 2)
                        OnComplete();
                    callbackCount++;
                }
            );
        }
        else
        {
            // If we didn't asynchronously call LeaveAlliance, 
            // we need to manually increment the callback counter.
            if (callbackCount >= 2)
                OnComplete();
            // The manual bump keeps the count at three expected completions, so the rule that the
            // third one calls OnComplete holds with or without an alliance.
            callbackCount++;
        }

        DeleteAllPlayerObjects(playerId, () => 
            {
                if (callbackCount >= 2)
                    OnComplete();
                callbackCount++;
            }
        );

        DeletePlayerBlobs(playerId, () =>
            {
                if (callbackCount >= 2)
                    OnComplete();
                callbackCount++;
            }
        );
    }

    public void WorldWarAllianceHistoryTest(long allianceId)
    {
        ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = data => 
			{ 
				// Test calls only log the raw reply, at error level so it shows up in the log.
				DBG.LogError(data.StringData);
			}
		};
        m_dataTransfer.WorldWarAllianceHistoryTest(allianceId, callbacks);
    }

    public void WorldWarAttackReportTest(int warId)
    {
        ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = data => 
			{ 
				DBG.LogError(data.StringData);
			}
		};
        m_dataTransfer.WorldWarAttackReportTest(warId, callbacks);
    }

	public void WorldWarCompleteTest(int warId, long allianceId)
	{
		ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = data => 
			{ 
				DBG.LogError(data.StringData);
			}
		};
		m_dataTransfer.WorldWarCompleteTest(warId, allianceId, callbacks);
	}

    public void WorldWarDonateTroop(int warID, string territoryID, TroopModel tm, Action<bool> OnComplete)
    {
        ServerCallbacks serverCallbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data =>
            {
                new WorldWarDonateTroop_c__AnonStorey128 { OnComplete = OnComplete, parent = this }.OnResponse(data);
            }
        };

        // The transport takes a list, so the single troop is wrapped in a one-item list.
        List<TroopModel> tms = new List<TroopModel>();
        tms.Add(tm);
        m_dataTransfer.WorldWarDonateTroops(warID, territoryID, tms, serverCallbacks);
    }

#if KEPT_OUT
    public void WorldWarDonateTroopTest(int warID, string territoryID)
    {
        ServerCallbacks serverCallbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data =>
            {
                DBG.LogError(data.StringData);
            }
        };

        List<TroopModel> tms = new List<TroopModel>();
        // This sends one generated test troop. The reply is only logged.
        tms.Add(WorldWarMgr.CreateTestTroop());
        m_dataTransfer.WorldWarDonateTroops(warID, territoryID, tms, serverCallbacks);
    }
#endif

    public void WorldWarDoSwap(string territory_1_id, int territory_1_owner_id, string territory_2_id, int territory_2_owner_id, Action<bool> OnComplete)
    {        
        // In world-war debug mode no request is made, and the swap is reported as successful at
        // once.
        if (Main.GetInstance().worldWarMgr.GetConfig().debugMode == true)
        {
            OnComplete(true);
            return;
        }

        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data =>
            {
                new WorldWarDoSwap_c__AnonStorey11F { OnComplete = OnComplete, parent = this }.OnResponse(data);
            }
        };

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        d.Add("territory_1_id", territory_1_id);
        d.Add("territory_1_owner_id", territory_1_owner_id);
        d.Add("territory_2_id", territory_2_id);
        d.Add("territory_2_owner_id", territory_2_owner_id);
        m_dataTransfer.WorldWarDoSwap(d, callbacks);
    }

	public void WorldWarMaintenanceModeTest(int mode, int enabled)
	{        
		ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = data => 
			{ 
				DBG.LogError(data.StringData);
			}
		};

	    Dictionary<string, object> d = new Dictionary<string, object>();
	    d.Add("mode_type", mode);
	    d.Add("enabled", enabled);
		m_dataTransfer.WorldWarMaintenanceModeTest(d, callbacks);
	}

	/// <summary>
	/// The caller's callback gets the raw transport data without any parsing here.
	/// </summary>
	public void WorldWarMatchmakingValuesRequest(long allianceId, DataTransferCallback callback)
	{
		ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = callback
		};
		m_dataTransfer.WorldWarMatchmakingValuesRequest(allianceId, callbacks);
	}

	public void WorldWarPlayerSnapshotRequestTest(Dictionary<string, object> allianceData)
	{
		ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = data => 
			{ 
				DBG.LogError(data.StringData);
			}
		};
		m_dataTransfer.StartWorldWarSearchTest(allianceData, callbacks);
	}

    public void WorldWarReportAttack(AttackHistoryData ahd, Action<bool> OnComplete)
    {        
        // In debug mode the report is not sent, and OnComplete gets true at once.
        if (Main.GetInstance().worldWarMgr.GetConfig().debugMode == true)
        {
            OnComplete(true);
            return;
        }

        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data =>
            {
                new WorldWarReportAttack_c__AnonStorey120 { OnComplete = OnComplete, parent = this }.OnResponse(data);
            }
        };

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        // The war id comes from the world-war manager, not from the history data.
        d.Add("attack_history_data", ahd.GetSaveObject());
        d.Add("war_id", Main.GetInstance().worldWarMgr.GetWarID());
        m_dataTransfer.WorldWarReportAttack(d, callbacks);
    }

    public void WorldWarRequestAttackLock(int warID, PlayerID playerID, Action<bool> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data =>
            {
                new WorldWarRequestAttackLock_c__AnonStorey125 { OnComplete = OnComplete, playerID = playerID, parent = this }.OnResponse(data);
            }
        };

        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
        // The lock request names our own alliance and the owner of the blobs to be attacked, so
        // the server can check the lock per war.
        d.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
        d.Add("blobs_owner_id", playerID.id);
        d.Add("war_id", Main.GetInstance().worldWarMgr.GetWarID());
        m_dataTransfer.WorldWarRequestAttackLock(d, callbacks);
    }    
    
	public void WorldWarResultTest(int warId)
	{
		ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = data => 
			{ 
				DBG.LogError(data.StringData);
			}
		};
		m_dataTransfer.WorldWarResultTest(warId, callbacks);
	}

    public void WorldWarStartWarTest(Dictionary<string, object> allianceData)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data =>
            {
                DBG.LogError(data.StringData);
            }
        };
        m_dataTransfer.StartWorldWarSearchTest(allianceData, callbacks);
    }

	public void WorldWarUpdateRequestMessage(int warID, string territoryID, string newMessage, Action<bool> OnComplete)
	{
		ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = new WorldWarUpdateRequestMessage_c__AnonStorey127 { OnComplete = OnComplete, parent = this }.OnResponse
		};
		m_dataTransfer.WorldWarUpdateRequestMessage(warID, territoryID, newMessage, Main.GetInstance().pm, callbacks);
	}

    public void WorldWarUpdateRequestMessageTest(int warID, string territoryID, string newMessage)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null, 
            dataReturnedCallback = data => 
            { 
                DBG.LogError(data.StringData);
            }
        };
        m_dataTransfer.WorldWarUpdateRequestMessage(warID, territoryID, newMessage, Main.GetInstance().pm, callbacks);
    }

	public void WorldWarUpdateTest(int warId, bool forceStateTransition)
	{
		ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = data => 
			{ 
				DBG.LogError(data.StringData);
			}
		};
		m_dataTransfer.WorldWarUpdateTest(warId, forceStateTransition, callbacks);
	}

	public void WorldWarWarDataRequestTest(long allianceId)
	{
		ServerCallbacks callbacks = new ServerCallbacks
		{
			serverNotificationCallback = null, 
			dataReturnedCallback = data => 
			{ 
				DBG.LogError(data.StringData);
			}
		};
		m_dataTransfer.WarDataRequestTest(allianceId, callbacks);
	}

    

    public void iOSRemoteNotificationPushToken(string token)
    {   
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data => { }
        };

        // The reply to the token upload is ignored.
        m_dataTransfer.iOSRemoteNotificationPushToken(token, callbacks);
    }

    //---------------------账户数据服务---------------------------
    
    void doAccountServerCallback(string data, Action<bool, Dictionary<string, object>> OnComplete)
    {
        Dictionary<string, object> retObj = JsonReader.Deserialize(data) as Dictionary<string, object>;
        // Only a status of exactly 1 counts as success. Any other number is a failure.
        bool status = (System.Convert.ToInt32(retObj["status"]) == 1);
        // OnComplete never gets null content: a failure, or a success without "content", passes an
        // empty dictionary instead.
        OnComplete(status, (status && retObj.ContainsKey("content"))?retObj["content"] as Dictionary<string, object>:new Dictionary<string, object>());
    }

    public void AccountServerQuickReg(Action<bool,Dictionary<string,object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data => doAccountServerCallback(data.StringData, OnComplete)
        };
        m_dataTransfer.AccountServerQuickReg(callbacks);
    }
    public void AccountServerAldeniaLogin(string username, string password, Action<bool, Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data => doAccountServerCallback(data.StringData, OnComplete)
        };
        m_dataTransfer.AccountServerAldeniaLogin(username, password, callbacks);
    }
    public void AccountServerBlindCheck(string platType, string platUid, Action<bool, Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data => doAccountServerCallback(data.StringData, OnComplete)
        };
        m_dataTransfer.AccountServerBlindCheck(platType, platUid, callbacks);        
    }
    public void AccountServerChangeEmailPassword(string email, string oldPassword, string newPassword, Action<bool, Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data => doAccountServerCallback(data.StringData, OnComplete)
        };
        m_dataTransfer.AccountServerChangeEmailPassword(email, oldPassword, newPassword, callbacks);        
    }

    //在登入页面切换账号
    public void AccountServerBlindAccount(string userid, string token, string platType, string platUid, string platUname, Action<bool, Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = (data) =>
            {
                // Unlike the other account calls, this passes the whole reply plus the platform
                // uid and name, so the caller has the binding details even when the status is not
                // 1.
                Dictionary<string, object> retObj = JsonReader.Deserialize(data.StringData) as Dictionary<string, object>;
                // Add throws if the reply already has a "platUid" or "platUname" key.
                retObj.Add("platUid", platUid);
                retObj.Add("platUname", platUname);
                bool status = (System.Convert.ToInt32(retObj["status"]) == 1);
                OnComplete(status,retObj);
            }
        };
        m_dataTransfer.AccountServerBlindAccount(userid, token, platType, platUid, platUname, callbacks);   
    }
    public void AccountServerLogin(string platUid, string platType, string platUname, Action<bool, Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data =>
            {
                doAccountServerCallback(data.StringData, OnComplete);
            }
        };
        m_dataTransfer.AccountServerLogin(platUid, platType, platUname, callbacks);   
    }
    //---------------------------------------------

    //apns 修改推送信息 add为true时addNotification,false 时deleteNotification
    public void iOSChangeRemoteNotification(string notificationId, string message, DateTime time, bool isAdd)
    {
        ServerCallbacks callbacks = new ServerCallbacks{
            serverNotificationCallback = null,
            dataReturnedCallback = data => { }
        };
        // isAdd picks between adding and deleting the notification. The reply is ignored.
        m_dataTransfer.iOSChangeRemoteNotification(notificationId, message, time, isAdd, callbacks);
    }

    public void doGetUserVipLevel(Action<Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = data => {
                Dictionary<string, object> retObj = JsonReader.Deserialize(data.StringData) as Dictionary<string, object>;
                Debug.LogError(data.StringData);
                // OnComplete is called only when status_code equals OK and "data" is present. Any
                // other reply calls nothing back.
                if (retObj.ContainsKey("status_code") && System.Convert.ToInt32(retObj["status_code"]) == OK && retObj.ContainsKey("data"))
                    OnComplete(retObj["data"] as Dictionary<string, object>);
            }
        };
        m_dataTransfer.doGetUserVipLevel(callbacks);
    }
}
