using System.Collections.Generic;
using JsonFx.Json;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using UnityEngine;
using Object = UnityEngine.Object;
using Cyletix.Chat;

public partial class ServerNXMREST
{
  public static int sssss = 1;

  public ServerNXMREST()
  {
    batchQueue = new List<Dictionary<string, object>>();
    batchCallbacks = new List<Action>();
    batchDictCallbacks = new List<Action<Dictionary<string, object>>>();
    m_batchType = BatchType.NONE;
  }

  public void SendAdjustRequest(string adjust_id, string googleId)
  {
    ServerCallbacks callbacks;
    callbacks.serverNotificationCallback = null;
    callbacks.dataReturnedCallback = delegate (ServerTransportData data)
    {
      Debug.Log("SendAdjustRequest + " + data.StringData);
    };
    m_dataTransfer.SendAdjustStateRequest(adjust_id, googleId, callbacks);
  }

  public void SendAdjustRequest(string adjust_id)
  {
    ServerCallbacks callbacks;
    callbacks.serverNotificationCallback = null;
    callbacks.dataReturnedCallback = delegate (ServerTransportData data)
    {
      Debug.Log("SendAdjustRequest + " + data.StringData);
    };
    m_dataTransfer.SendAdjustStateRequest(adjust_id, callbacks);
  }

  public void AcceptAllianceRequest(double messageTime, int allianceId, int fromUserId, Action<bool> OnComplete)
  {
    FlushBatch(BatchType.NONE);
    var callbacks = new ServerCallbacks();
    callbacks.serverNotificationCallback = null;
    callbacks.dataReturnedCallback = delegate (ServerTransportData data)
    {
      MainThreadQueue.Enqueue(() =>
      {
        new AcceptAllianceRequest_c__AnonStorey114 { parent = this, OnComplete = OnComplete }.m__232(data);
      });
    };
    m_dataTransfer.AcceptAllianceRequest(messageTime, allianceId, fromUserId, callbacks);
  }

  public void AddAllianceMember(int allianceId, string message, Action<bool> OnComplete)
  {
    FlushBatch(BatchType.NONE);
    var callbacks = new ServerCallbacks();
    callbacks.serverNotificationCallback = null;
    callbacks.dataReturnedCallback = delegate (ServerTransportData data)
    {
      MainThreadQueue.Enqueue(() =>
      {
        new AddAllianceMember_c__AnonStorey111 { parent = this, OnComplete = OnComplete }.m__22F(data);
      });
    };
    m_dataTransfer.JoinAlliance(false, allianceId, message, callbacks);
  }

  public void AddBatchedBlobAction(Dictionary<string, object> blob, Action OnComplete, BatchType batchType)
  {
    if (Main.godMode)
      return;
    if (batchType != m_batchType && m_batchType != BatchType.NONE)
    {
      DBG.Log("Trying to add to existing batch that is the wrong type", DBG.LogSeverity.ERROR);
      if (!GlobalVars.inPersistenceError)
      {
        var persistError = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
#if android
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"), persistError, (Action)Main.GetInstance().SoftReset, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
#else
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"), persistError, null, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_client_ok"), null);
#endif
        Analytics.GetEvent<ErrorEvent>().Error("blobsave", "saving wrong type");
        GlobalVars.inPersistenceError = true;
        try
        {
          Util.ForceSplunkLog("BlobSave error\" message=" + persistError + ": saving wrong type\"");
        }
        catch (Exception e)
        {
          Debug.LogException(e);
        }
      }
      return;
    }
    m_batchType = batchType;

    if ((int)blob["playerId"] <= 0)
    {
      DBG.Log("Sending batch with invalid player id: " + (int)blob["playerId"], DBG.LogSeverity.ERROR);
      if (!GlobalVars.inPersistenceError)
      {
        var persistError = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
#if android
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"), persistError, (Action)Main.GetInstance().SoftReset, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
#else
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"), persistError, null, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_client_ok"), null);
#endif
        Analytics.GetEvent<ErrorEvent>().Error("blobsave", "invalid player id");
        GlobalVars.inPersistenceError = true;
        try
        {
          Util.ForceSplunkLog("BlobSave error\" message=" + persistError + ": invalid player id" + "\"");
        }
        catch (Exception e)
        {
          Debug.LogException(e);
        }
      }
      return;
    }

    batchQueue.Add(blob);
    batchCallbacks.Add(OnComplete);

    var action = blob["action"].ToString();
    var blobKey = blob["blobKey"].ToString();
    var blobType = blob["blobType"].ToString();

    DBG.Log("Adding to batch action: " + action + ", key: " + blobKey + ", type: " + blobType +
      "... queue count: " + batchQueue.Count, DBG.LogSeverity.INFO, DBG.Category.Server);

    switch (action)
    {
      // for updates and deletes, remove any preceding attempts to update or delete as those should be made redundant
      case "update":
      case "delete":
        for (var i = 0; i < batchQueue.Count - 1; i++)
        {
          var data = batchQueue[i];
          var oldAction = data["action"].ToString();
          var oldKey = data["blobKey"].ToString();
          var oldType = data["blobType"].ToString();
          if (oldAction == "update" && oldKey == blobKey && oldType == blobType &&
              blobType != ServerDataTransferNXMREST.BlobTypeToServerString(Player.PlayerBlobType.AttackHistoryRedeeem) &&
              blobType != ServerDataTransferNXMREST.BlobTypeToServerString(Player.PlayerBlobType.AttackHistoryRevenge))
          {
            DBG.Log("Removing redundant batch action: " + oldAction + ", key: " + oldKey + ", type: " + oldType + ", index: " + i, DBG.LogSeverity.INFO, DBG.Category.Server);
            batchQueue.RemoveAt(i);
            i--;
          }
        }
        break;
    }
  }

  public void AddBatchedBlobAction(Dictionary<string, object> blob, Action<Dictionary<string, object>> OnComplete, BatchType batchType)
  {
    if (Main.godMode)
      return;
    if (batchType != m_batchType && m_batchType != BatchType.NONE)
    {
      DBG.Log("Trying to add to existing batch that is the wrong type", DBG.LogSeverity.ERROR);
      if (!GlobalVars.inPersistenceError)
      {
        var persistError = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
#if android
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"), persistError, (Action)Main.GetInstance().SoftReset, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
#else
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"), persistError, null, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_client_ok"), null);
#endif
        Analytics.GetEvent<ErrorEvent>().Error("blobsave", "saving wrong type");
        GlobalVars.inPersistenceError = true;
        try
        {
          Util.ForceSplunkLog("BlobSave error\" message=" + persistError + ": saving wrong type\"");
        }
        catch (Exception e)
        {
          Debug.LogException(e);
        }
      }
      return;
    }

    m_batchType = batchType;

    if ((int)blob["playerId"] <= 0)
    {
      DBG.Log("Sending batch with invalid player id: " + (int)blob["playerId"], DBG.LogSeverity.ERROR);
      if (!GlobalVars.inPersistenceError)
      {
        var persistError = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
#if android
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"), persistError, (Action)Main.GetInstance().SoftReset, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
#else
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_blobsave_title"), persistError, null, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_client_ok"), null);
#endif
        Analytics.GetEvent<ErrorEvent>().Error("blobsave", "invalid player id");
        GlobalVars.inPersistenceError = true;
        try
        {
          Util.ForceSplunkLog("BlobSave error\" message=" + persistError + ": invalid player id" + "\"");
        }
        catch (Exception e)
        {
          Debug.LogException(e);
        }
      }
      return;
    }

    blob["callbackId"] = batchQueue.Count.ToString();
    batchQueue.Add(blob);
    batchDictCallbacks.Add(OnComplete);

    var blobKey = blob["blobKey"].ToString();
    var blobType = blob["blobType"].ToString();

    DBG.Log("Adding to batch key: " + blobKey + ", type: " + blobType +
      "... queue count: " + batchQueue.Count, DBG.LogSeverity.INFO, DBG.Category.Server);

    // not removing previous blob updates since we're expecting a response
  }

  public void ApproveNotifications(int playerId)
  {
    ServerCallbacks callbacks;
    callbacks.dataReturnedCallback = delegate (ServerTransportData data)
    {
      DBG.Log("Result of ApproveNotifications call - " + data.StringData, DBG.LogSeverity.INFO);
    };
    callbacks.serverNotificationCallback = null;

    m_dataTransfer.ApproveNotifications(playerId, Analytics.Platform.GetAPIKey(), callbacks);
  }

  void BadJsonResponse(ServerTransportData data)
  {
    var logString = "Bad JSON returned from server\" data=\" in checkstatus call " + (data != null ? data.URL : "null");
    DBG.Log(logString, DBG.LogSeverity.ERROR, DBG.Category.Server);

    WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"),
    Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid,
#if android
      (Action)Main.GetInstance().SoftReset, 
#else
      null,
#endif
    Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);

    GlobalVars.inPersistenceError = true;
    Analytics.GetEvent<ErrorEvent>().Error("network_connection_error", logString, "Bad JSON returned");
    try
    {
      Util.ForceSplunkLog("Server Maintenance: Last server call: " + logString);
    }
    catch (Exception e)
    {
      Debug.LogException(e);
    }
  }

  public void BumpMessage(string channelId, string messageType, double oldTime, double newTime, int maxCapaty, Action<bool> OnComplete)
  {
    CTChat.BumpMessage(channelId, messageType, oldTime.ToString(), newTime.ToString(), maxCapaty, delegate (bool ret)
    {
      MainThreadQueue.Enqueue(() =>
      {
        OnComplete(ret);
      });
    });     
  }

  void CallbackBetaKeyCheck(ServerTransportData data, Action<bool> OnComplete)
  {
    Dictionary<string, object> json = new Dictionary<string, object>();
    if (!CheckStatusAndGetData(data, out json))
      OnComplete(false);
    else
    {
      if (!json.ContainsKey("key"))
        OnComplete(false);
      else
      {
        var key = (int)json["key"];
        if ((key & 1) == 1) // not valid first bit
          OnComplete(false);
        else
          OnComplete(true);
      }
    }
  }

  public void CancelWorldWarSearch(Action<bool> OnComplete)
  {
    if(Main.GetInstance().worldWarMgr.GetConfig().debugMode)
    {
      OnComplete(true);
      return;
    }

    ServerCallbacks callbacks;
    callbacks.serverNotificationCallback = null;
    callbacks.dataReturnedCallback = delegate (ServerTransportData data)
    {
      MainThreadQueue.Enqueue(() =>
      {
        new CancelWorldWarSearch_c__AnonStorey11E { parent = this, OnComplete = OnComplete }.m__247(data);
      });
    };

    Dictionary<string, object> args = new Dictionary<string, object>();
    args.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
    args.Add("alliance_id", Main.GetInstance().pm.GetClanId2());

    m_dataTransfer.CancelWorldWarSearch(args, callbacks);
  }

  void ChatMessageCallback(ServerTransportData data, GenericRequestState state, Action<ChatServerData> callback)
  {
    var result = new ChatServerData();
    result.data = data.StringData;
    result.success = data.Success;
    result.state = state;

    callback(result);
  }

  public void CheckBatchPlayerId(PlayerID playerID, BatchType batchType)
  {
    if (playerID.id != batchPlayerId)
    {
      FlushBatch(BatchType.NONE);
      batchPlayerId = playerID.id;
    }
    else if (m_batchType != batchType && m_batchType != BatchType.NONE)
    {
      FlushBatch(batchType);
    }
  }

  public void CheckBetaKey(int number, string hash, Action<bool> OnComplete)
  {
    var callbacks = new ServerCallbacks();
    callbacks.dataReturnedCallback = delegate (ServerTransportData data)
    {
      MainThreadQueue.Enqueue(() =>
      {
        CallbackBetaKeyCheck(data, OnComplete);
      });
    };
    callbacks.serverNotificationCallback = null;
    m_dataTransfer.CheckBetaKey(number, hash, callbacks);
  }

  bool CheckReturnHash(object obj)
  {
    if (obj == null || !(obj is Dictionary<string, object>))
    {
      DBG.Log("Rejecting return data due to no object present", DBG.LogSeverity.WARN, DBG.Category.Server);
      return false;
    }

    var dictObj = obj as Dictionary<string, object>;
    if (!dictObj.ContainsKey("data"))
    {
      DBG.Log("Rejecting return data due to no data found", DBG.LogSeverity.WARN, DBG.Category.Server);
      return false;
    }

    var dataStr = dictObj["data"] as string;
    if (dataStr == null)
    {
      var dataDict = dictObj["data"] as Dictionary<string, object>;
      if (dataDict != null)
        dataStr = JsonWriter.Serialize(dataDict);
    }

    return CheckReturnSecurityHash(dictObj, dataStr);
  }

  bool CheckReturnSecurityHash(Dictionary<string, object> data, string origReceipt)
  {
    if (!data.ContainsKey("ts") || !data.ContainsKey("a"))
    {
      DBG.Log("Rejecting return data due to no security keys present", DBG.LogSeverity.WARN, DBG.Category.Server);
      return false;
    }

    var sHash = (string)data["ts"];
    var t = (long)data["a"];
    var timestampReturned = t;

    DateTime start = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
    DateTime time = start.AddSeconds(timestampReturned / 1000);

    if (start.AddMilliseconds(Main.GetUnwarpedTimeMilliseconds()).Subtract(time).TotalMinutes > GlobalVars.ServerReturnValidationTimeoutMinutes)
    {
      DBG.Log("Rejecting return data due to ts failure", DBG.LogSeverity.WARN, DBG.Category.Server);
      return false;
    }

    String totalString = String.Format("{0}:{1}", timestampReturned.ToString(), origReceipt);
    Encoding encoding = Encoding.UTF8;
    byte[] bytes = encoding.GetBytes(totalString);
    byte[] hash_a = Main.GetInstance().m_md5.ComputeHash(bytes);
    StringBuilder sb = new StringBuilder();
    foreach (byte b in hash_a)
    {
      string hex = String.Format("{0:X0}", b);
      sb.Append(hex);
    }

    if (!sb.ToString().Equals(sHash))
    {     
      Debug.Log("Rejecting return data due to key mismatch");
      DBG.Log("Rejecting return data due to key mismatch", DBG.LogSeverity.WARN, DBG.Category.Server);
      return false;
    }
    return true;
  }

  bool CheckStatus(ServerTransportData data, bool expectError = false)
  {
    if (data == null || !data.Success || string.IsNullOrEmpty(data.StringData))
    {
      DBG.Log("No data returned from server, returning false for status", DBG.LogSeverity.WARN, DBG.Category.Server);
      return false;
    }

    object statusObj;

    var jsonStatus = DeserializeStringData(data.StringData);
    if (jsonStatus == null)
    {
      BadJsonResponse(data);
      return false;
    }
    jsonStatus.TryGetValue("status_code", out statusObj);

    if (statusObj == null)
    {
      DBG.Log("Bad status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
      return false;
    }

    var statusValueInt = -1;

    if (statusObj is int)
    { // not sure why this is needed
      statusValueInt = (int)statusObj;
    }
    else
    {
      int.TryParse((string)statusObj, out statusValueInt);
    }

    switch (statusValueInt)
    {
      case 1000:
      case 1001:
      case 1002:
      case 1003:
      case 1004:
      case 1005:
      case 1006:
      case 1007:
      case 1008:
      case 1009:
      case 1010:
      case 1011:
      case 1012:
      case 1013:
      case 300:
      case 301:
      case 302:
      case 303:
      case 304:
      case 305:
      case 306:
      case 307:
      case 308:
      case 309:
      case 400:
      case 401:
      case 402:
      case 403:
      case 404:
      case 405:
      case 100:
      case 101:
      case 102:
      case 103:
      case 104:
      case 105:
      case 500:
      case 501:
      case 502:
      case -1:
      case 1:
        if (!expectError)
          DBG.Log(statusValueInt + " Error status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
        return false;
      case 406:
#if android
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_title"), 
          Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid, (Action)Main.GetInstance().SoftReset, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
#else
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_title"),
          Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid, null, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_client_ok"), null);
#endif
        GlobalVars.inPersistenceError = true;
        Util.ForceSplunkLog("Another device logged into this account");
        return false;
      case 503:
        HandleUniversalErrors(statusValueInt);
        return false;
      default:
        return true;
    }
  }

  bool CheckStatus(Dictionary<string, object> data, bool expectError = false)
  {
    if (data == null)
    {
      BadJsonResponse(null);
      return false;
    }

    object statusObj;

    data.TryGetValue("status_code", out statusObj);

    if (statusObj == null)
    {
      DBG.Log("Bad status_code returned from server\" data=\" in checkstatus call", DBG.LogSeverity.ERROR, DBG.Category.Server);
      return false;
    }

    var statusValueInt = -1;

    if (statusObj is int)
    { // not sure why this is needed
      statusValueInt = (int)statusObj;
    }
    else
    {
      int.TryParse((string)statusObj, out statusValueInt);
    }

    switch (statusValueInt)
    {
      case 1000:
      case 1001:
      case 1002:
      case 1003:
      case 1004:
      case 1005:
      case 1006:
      case 1007:
      case 1008:
      case 1009:
      case 1010:
      case 1011:
      case 1012:
      case 1013:
      case 300:
      case 301:
      case 302:
      case 303:
      case 304:
      case 305:
      case 306:
      case 307:
      case 308:
      case 309:
      case 400:
      case 401:
      case 402:
      case 403:
      case 404:
      case 405:
      case 100:
      case 101:
      case 102:
      case 103:
      case 104:
      case 105:
      case 500:
      case 501:
      case 502:
      case -1:
      case 1:
        if (!expectError)
          DBG.Log(statusValueInt + " Error status_code returned from server\" data=\" in checkstatus call", DBG.LogSeverity.ERROR, DBG.Category.Server);
        return false;
      case 406:
#if android
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_title"), 
          Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid, (Action)Main.GetInstance().SoftReset, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
#else
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_title"),
          Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid, null, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_client_ok"), null);
#endif
        GlobalVars.inPersistenceError = true;
        Util.ForceSplunkLog("Another device logged into this account");
        return false;
      case 503:
        HandleUniversalErrors(statusValueInt);
        return false;
      case 50:
        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_worldwar_version_mismatch"));
        return false;
      default:
        return true;
    }
  }

  bool CheckStatusAndGetData(ServerTransportData data, out Dictionary<string, object> json, bool expectError = false)
  {
    if (data == null || !data.Success || string.IsNullOrEmpty(data.StringData))
    {
      DBG.Log("No data returned from server, returning false for status", DBG.LogSeverity.WARN, DBG.Category.Server);
      json = null;
      return false;
    }

    object statusObj;

    var jsonStatus = DeserializeStringData(data.StringData);
    json = null;
    if (jsonStatus == null)
    {
      BadJsonResponse(data);
      return false;
    }
    jsonStatus.TryGetValue("status_code", out statusObj);

    if (statusObj == null)
    {
      DBG.Log("Bad status_code returned from server + \" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
      return false;
    }

    var statusValueInt = -1;

    if (statusObj is int)
    { // not sure why this is needed
      statusValueInt = (int)statusObj;
    }
    else
    {
      int.TryParse((string)statusObj, out statusValueInt);
    }

    switch (statusValueInt)
    {
      case 1:
      case 300:
      case 301:
      case 302:
      case 303:
      case 304:
      case 305:
      case 306:
      case 307:
      case 308:
      case 309:
      case 500:
      case 501:
      case 502:
      case 1000:
      case 1001:
      case 1002:
      case 1003:
      case 1004:
      case 1005:
      case 1006:
      case 1007:
      case 1008:
      case 1009:
      case 1010:
      case 1011:
      case 1012:
      case 1013:
        break;
      case 503: // server maintenance mode
        HandleUniversalErrors(statusValueInt);
        return false;
      case 507: // blob not for client
        return false;
      case 508: // client too old
        return false;
      case 400:
      case 401:
      case 402:
      case 403:
      case 404:
      case 405:
        return false;

      case 406: // too many devices
#if android
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_title"),
          Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid, (Action)Main.GetInstance().SoftReset, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
#else
        WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_title"),
          Main.GetInstance().miscMessagesMgr.GetWithLoc("error_two_devices_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid, null, Main.GetInstance().miscMessagesMgr.GetWithLoc("action_client_ok"), null);
#endif
        GlobalVars.inPersistenceError = true;
        Util.ForceSplunkLog("Another device logged into this account");
        return false;
      default:
        object dataObj;

        jsonStatus.TryGetValue("data", out dataObj);

        if (dataObj == null)
        {
          DBG.Log("Bad data returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
          return false;
        }

        json = dataObj as Dictionary<string, object>;

        if (json == null && dataObj is string)
        {
          DBG.Log("TEMP: processing return as json string", DBG.LogSeverity.INFO, DBG.Category.Server);
          json = DeserializeStringData(dataObj as string);
        }

        return true;
    }

    return false;
  }

  public void ClaimAttackHistoryReward(PlayerID playerID, AttackHistoryData ahd)
  {
    CheckBatchPlayerId(playerID, BatchType.CHANGE); // specify a new batch type

    var blobData = new Dictionary<string, object>();
    blobData["attackerId"] = ahd.attacker.id;
    blobData["defenderId"] = ahd.attackee.id;
    blobData["time"] = ahd.timestamp;

    var attackHistoryBlob = new Dictionary<string, object>();
    attackHistoryBlob.Add("playerId", playerID.id);
    attackHistoryBlob.Add("action", "update");
    attackHistoryBlob.Add("blobData", JsonWriter.Serialize(blobData));
    attackHistoryBlob.Add("blobKey", 0);
    attackHistoryBlob.Add("blobType", ServerDataTransferNXMREST.BlobTypeToServerString(Player.PlayerBlobType.AttackHistoryRedeeem));
    AddBatchedBlobAction(attackHistoryBlob, delegate ()
    {
    }, BatchType.CHANGE);
  }

  public void Close()
  {
    if (m_dataTransfer != null)
      m_dataTransfer.CloseDataTransfer();

    CloseChat();
  }

  public void CloseChat()
  {
    CTChat.OnApplicationQuit();
  }

  public bool ConnectionFailed()
  {
    return false;
  }

  void CreateReplayDataCallback(Replay replay, ServerTransportData data, Action<ReplayData> OnComplete)
  {
    var replayData = replay.data;

    if (data.StringData.StartsWith("H4"))
    {
      var compressed = Convert.FromBase64String(data.StringData);

      var bytes = Util.DecompressGZIP(compressed);

      var jsonString = Encoding.UTF8.GetString(bytes);

      replayData.DeserializeJsonString(jsonString);
    }
    else
    {
      replayData.DeserializeJsonString(data.StringData);
    }

    OnComplete(replayData);
  }

  public void DeleteAllianceInvite(int allianceId, double time, Action<bool> OnComplete)
  {
    FlushBatch(BatchType.NONE);
    var callbacks = new ServerCallbacks();
    callbacks.serverNotificationCallback = null;
    callbacks.dataReturnedCallback = delegate (ServerTransportData data)
    {
      MainThreadQueue.Enqueue(() =>
      {
        new DeleteAllianceInvite_c__AnonStorey113 { parent = this, OnComplete = OnComplete }.m__231(data);
      });
    };
    m_dataTransfer.DeleteAllianceInvite(allianceId, time, callbacks);
  }

  public void DeleteAllPlayerObjects(PlayerID playerID, Action OnComplete)
  {
    CheckBatchPlayerId(playerID, BatchType.CHANGE); // specify a new batch type

    var blob = new Dictionary<string, object>();
    blob.Add("playerId", playerID.id);
    blob.Add("action", "deleteAll");
    blob.Add("blobKey", 0);
    blob.Add("blobType", "object");
    AddBatchedBlobAction(blob, OnComplete, BatchType.CHANGE);
  }
}
