/*
 * Turns game requests into calls on m_dataTransfer, and turns each reply back into plain values
 * for the caller's callback. Most requests build a ServerCallbacks whose dataReturnedCallback
 * reads the ServerTransportData. A few parse the reply inline. The rest use the shared builders
 * IgnoreReply, Status, StatusIsOK, DataOrNull and BodyOrNull, which pass on, in turn: nothing, the
 * int status, whether it equals OK, the data object, or the whole deserialized body. Every
 * ServerCallbacks built here leaves serverNotificationCallback null. Some replies also write into
 * shared game state: the friend chat window, or the player model's alliance.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The state the other parts of ServerNXMREST share: the transfer and transport layers, the open
/// batch of blob actions, and the status codes the replies are compared against.
/// </summary>
public partial class ServerNXMREST
{
    /// <summary>
    /// NONE is the first member and so the default value, which means m_batchType reads as NONE
    /// until it is set.
    /// </summary>
    public enum BatchType
    {
        NONE,
        CHANGE,
        GET
    }

    /// <summary>
    /// These are cast to int so they compare directly with the int status the reply helpers
    /// produce; each helper below counts only an exact match with OK as success.
    /// </summary>
    public static readonly int OK = (int)ServerReturnCode.OK;
    public static readonly int SERVICE_UNAVAILABLE = (int)ServerReturnCode.SERVICE_UNAVAILABLE;
    public const int LEAGUE_ALREADY_ASSIGNED = 1014;
    public const int WORLD_WAR_MAINTENANCE = 2;
    public const int TIME_ERROR = 509;
    const int TOO_MANY_DEFEATS = 50;

    public ServerDataTransferNXMREST m_dataTransfer;
    IServerTransport m_dataTransport;
    ServerInitValues m_initValues;

    List<Dictionary<string, object>> batchQueue;
    List<Action> batchCallbacks;
    List<Action<Dictionary<string, object>>> batchDictCallbacks;
    BatchType m_batchType;
    int batchPlayerId = -1;
    bool delayBlobLoad;
    int m_numWaitingForEssentialServerData;

    /// <summary>
    /// The notice board: whether to show notices, whether the server is open (1 open, 0 closed,
    /// negative unknown, which lets the load go on) and the notices.
    /// </summary>
    public void RequestNoticeData(Action<int, int, List<SystemNoticeMsg>> OnComplete)
    {
        // The reply is parsed inline rather than through DataOrNull, because a failure must still
        // report a server code and a list.
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = delegate(ServerTransportData data)
            {
                Dictionary<string, object> json;
                List<SystemNoticeMsg> notices = new List<SystemNoticeMsg>();
                // A non-OK status or a missing data object reports notice code 0, server code -1
                // and an empty list, so OnComplete runs even on failure.
                if (GetStatusAndGetData(data, out json) != OK || json == null)
                {
                    OnComplete(0, -1, notices);
                    return;
                }
                // A missing "list" key, or a value that is not an object array, leaves the notices
                // empty instead of failing; the two codes are then read from the data as usual.
                object[] list = json.ContainsKey("list") ? json["list"] as object[] : null;
                if (list != null)
                {
                    foreach (object notice in list)
                    {
                        notices.Add(new SystemNoticeMsg((Dictionary<string, object>)notice));
                    }
                }
                OnComplete(Convert.ToInt32(json["noticeCode"]), Convert.ToInt32(json["servercode"]), notices);
            }
        };
        m_dataTransfer.SendNoticeHttp(callbacks);
    }

    public void SendStep(string deviceId, string step)
    {
        // The reply is discarded, so the caller never learns whether the step reached the server.
        m_dataTransfer.SendStepInfo(deviceId, step, IgnoreReply());
    }

    public void SyncPlayer(int playerId, Action<Dictionary<string, object>> callback, Dictionary<string, string> networks)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = new SyncPlayer_c__AnonStoreyEC { parent = this, callback = callback }.OnResponse
        };
        m_dataTransfer.SyncPlayer(playerId, callbacks, networks);
    }

    public void TroopRequestFulfillmentSave2(TroopRequestFulfillmentModel model, PlayerModel pm, Action<Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = new TroopRequestFulfillmentSave2_c__AnonStorey102 { parent = this, OnComplete = OnComplete }.OnResponse
        };
        // The donated troops' save object becomes the payload, with the donor's name added under
        // "name" before it is serialized to JSON. The request also carries the requester's id, the
        // requester's time as text, the clan id and the TROOP_REQUEST type name.
        Dictionary<string, object> fulfillment = model.troopModel.GetSaveObject();
        fulfillment["name"] = model.donaterName;
        m_dataTransfer.SendTroopRequestFulfillment(model.requesterId, model.requesterTime.ToString(), pm.GetClanId2(), CoreMessage.Type.TROOP_REQUEST.ToString(), model.troopModel.numTroops, JsonWriter.Serialize(fulfillment), callbacks);
    }

    public void GetPayType(string productId, string fromType, int type, Action<Dictionary<string, object>> OnComplete)
    {
        // OnComplete may be null here, since DataOrNull tests it before calling.
        m_dataTransfer.SendPayData(productId, fromType, type, DataOrNull(OnComplete));
    }

    public void BuyCashGifts(string purchaseName, string transionId, string productId, Main.PostCustom enterView, Action<Dictionary<string, object>> OnComplete)
    {
        m_dataTransfer.SendBuyCashGifts(purchaseName, transionId, productId, enterView, DataOrNull(OnComplete));
    }

    public void SendItemBuySuccess(string itemId)
    {
        m_dataTransfer.SendItemPayData(itemId, new ServerCallbacks { serverNotificationCallback = null, dataReturnedCallback = bcw });
    }

    public void GetGEMSFromMail(string uid, string mailID, string cardType, string[] id, int gemsCount, Action<Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = delegate(ServerTransportData data)
            {
                Dictionary<string, object> json;
                // OnComplete runs only on an OK status; on any other status it is not called at
                // all.
                if (GetStatusAndGetData(data, out json) == OK)
                {
                    OnComplete(json);
                }
            }
        };
        m_dataTransfer.GetPermissionToGetGEMS(uid, mailID, cardType, id, gemsCount, callbacks);
    }

    public void SendExchangeCodeTransfer(string code, Action<Dictionary<string, object>> OnComplete)
    {
        // BodyOrNull hands over the whole deserialized reply, not only its data object, and calls
        // OnComplete without testing it for null, so a callback is required.
        m_dataTransfer.SendExchangeCode(code, BodyOrNull(OnComplete));
    }

    public void SendChangeRating(int rating, Action<Dictionary<string, object>> OnComplete)
    {
        m_dataTransfer.SendChangeRating(rating, BodyOrNull(OnComplete));
    }

    /// <summary>
    /// OnComplete runs whatever the reply, with its body when there is one.
    /// </summary>
    public void SendLeave(string deviceId, Action<Dictionary<string, object>> OnComplete)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = delegate(ServerTransportData data)
            {
                // A null or empty body gives null without deserializing; a body that is present is
                // deserialized whatever the status.
                OnComplete(string.IsNullOrEmpty(data.StringData) ? null : DeserializeStringData(data.StringData));
            }
        };
        m_dataTransfer.SendLeaveMsg(deviceId, callbacks);
    }

    public void PlayerAgeAverageTime()
    {
        m_dataTransfer.SendPlayerAgeAverageTime(IgnoreReply());
    }

    /// <summary>
    /// A private chat partner's details, added to the friend window's private chats, or to its
    /// friend requests when isRequest.
    /// </summary>
    public void GetPlayerInformation(Action<bool> OnComplete, long userId, long targetId, bool isRequest = false)
    {
        ServerCallbacks callbacks = new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = delegate(ServerTransportData data)
            {
                Dictionary<string, object> json;
                // Success needs both an OK status and a data object. The chat window is updated
                // only then, but OnComplete runs in every case, after any update.
                bool success = GetStatusAndGetData(data, out json) == OK && json != null;
                if (success)
                {
                    FriendInfo info = new FriendInfo();
                    info.parseSimpleData(json);
                    if (isRequest)
                    {
                        WinMgr.GetInstance().friendChatWin.ResetRequestPlayerInformationList(info);
                    }
                    else
                    {
                        WinMgr.GetInstance().friendChatWin.ResetPrivateChatList(info);
                    }
                }
                OnComplete(success);
            }
        };
        m_dataTransfer.SenduidGetPlayerInformation(callbacks, userId, targetId);
    }

    /// <summary>
    /// Whether the server already holds the chat picture of this type and name.
    /// </summary>
    public void GetResourceOnServer(Action<bool> OnComplete, byte type, string filename)
    {
        // Gives true only when the status equals OK; every other code reads as false.
        m_dataTransfer.SendfilenameGetResource(StatusIsOK(OnComplete), type, filename);
    }

    public void CommandPostResource(List<int> balances, Action<bool> OnComplete)
    {
        m_dataTransfer.SendCommandPostResource(balances, StatusIsOK(OnComplete));
    }

    public void LogoutAccount(Action<int> OnComplete)
    {
        // OnComplete gets the raw status, so callers compare it with OK or the other codes
        // themselves.
        m_dataTransfer.SendLogoutAccount(Status(OnComplete));
    }

    public void LogoutAccountNoSession(Action<int> OnComplete)
    {
        m_dataTransfer.SendLogoutAccountNoSession(Status(OnComplete));
    }

    public void LoginByEmail(string account, string password, Action<int> OnComplete)
    {
        m_dataTransfer.SendLoginByEmailAccount(account, password, Status(OnComplete));
    }

    public void RegisterAccount(string account, string password, Action<int> OnComplete)
    {
        m_dataTransfer.SendRegisterAccount(account, password, Status(OnComplete));
    }

    public void FindEmailPassWord(string account, Action<int> OnComplete)
    {
        m_dataTransfer.SendFindPassWord(account, Status(OnComplete));
    }

    /// <summary>
    /// Reloads the player's alliance from the server; OnComplete tells whether it came back.
    /// </summary>
    void RefreshPlayerModelAllianceInfo(Action<bool> OnComplete)
    {
        // The player model is read once here, so the reply updates this same model even if Main's
        // pm is replaced before it arrives.
        PlayerModel pm = Main.GetInstance().pm;
        GetAlliance(pm.GetPlayerID(), delegate(Clan2 alliance)
        {
            // A null alliance leaves the player model untouched and reports false.
            if (alliance != null)
            {
                pm.Alliance = alliance;
                pm.SetAllianceNameAndCrest(alliance.clanName, alliance.crest);
            }
            OnComplete(alliance != null);
        });
    }

    bool CheckStatusAndGetData(ServerTransportData data)
    {
        Dictionary<string, object> json;
        // Keeps only the bool from the two-argument overload and drops the parsed data.
        return CheckStatusAndGetData(data, out json);
    }

    List<FriendInfo> GetSimpleFriendList(Dictionary<string, object>[] users)
    {
        List<FriendInfo> friends = new List<FriendInfo>();
        // A null array gives an empty list, never null.
        if (users != null)
        {
            foreach (Dictionary<string, object> user in users)
            {
                FriendInfo friend = new FriendInfo();
                friend.parseSimpleData(user);
                friends.Add(friend);
            }
        }
        return friends;
    }

    /// <summary>
    /// The social friends listed under data.friendPlayers of a friends reply; null when the reply
    /// has none.
    /// </summary>
    List<SocialFriend> GetFriendList(Dictionary<string, object> response)
    {
        // Null means the reply had no data object or no friendPlayers key; a list, possibly empty,
        // means the key was there. For example, friendPlayers holding [null, {...}] gives one
        // friend, and a value that is not a dictionary array gives an empty list.
        Dictionary<string, object> data = response != null && response.ContainsKey("data") ? response["data"] as Dictionary<string, object> : null;
        if (data == null || !data.ContainsKey("friendPlayers"))
        {
            return null;
        }
        List<SocialFriend> friends = new List<SocialFriend>();
        Dictionary<string, object>[] entries = data["friendPlayers"] as Dictionary<string, object>[];
        if (entries != null)
        {
            foreach (Dictionary<string, object> entry in entries)
            {
                if (entry != null)
                {
                    friends.Add(new SocialFriend(entry));
                }
            }
        }
        return friends;
    }

    List<Clan2> LoadAlliancesFromList(Dictionary<string, object> data)
    {
        List<Clan2> alliances = new List<Clan2>();
        // A null data object, a missing "alliances" key or a value of another type all give an
        // empty list; each entry becomes a new Clan2 filled by LoadData.
        Dictionary<string, object>[] entries = data != null && data.ContainsKey("alliances") ? data["alliances"] as Dictionary<string, object>[] : null;
        if (entries != null)
        {
            foreach (Dictionary<string, object> entry in entries)
            {
                Clan2 alliance = new Clan2();
                alliance.LoadData(entry);
                alliances.Add(alliance);
            }
        }
        return alliances;
    }

    /// <summary>
    /// One "replay url|attack" record of the attack history reply. The records are split at commas,
    /// so the attack's JSON comes packed as the server's other texts are: Base64 gzip, "H4...".
    /// </summary>
    AttackHistoryData GetAttackHistoryData(string ahdJson, string replayUrl)
    {
        AttackHistoryData ahd = new AttackHistoryData();
        ahd.LoadObjectWorldWar(DeserializeStringData(ahdJson), replayUrl, 0);
        return ahd;
    }

    void HandleClanRaidMapReceiveInfoCallbacks(ServerTransportData data, int allianceId)
    {
        // Only a failure is acted on, by logging the alliance id; a success needs nothing further
        // here.
        if (!data.Success)
        {
            DBG.Log("Failed to save the raid map of alliance " + allianceId, DBG.LogSeverity.ERROR, DBG.Category.Server);
        }
    }

    /// <summary>
    /// The inbox's alliance reports arrive with the player sync, so a sync after the delay brings
    /// them up to date.
    /// </summary>
    void WaitForSecondsThenUpdateInboxAllianceReport(float seconds)
    {
        Util.WaitSeconds(seconds, delegate
        {
            // The player and its id are read when the timer fires, not when it is set.
            Main.GetInstance().player.Sync(Main.GetInstance().player.id.id);
        });
    }

    /// <summary>
    /// The friend window keeps its list when the error message closes.
    /// </summary>
    void OnClickCloseMessageBox()
    {
    }

    void InvalidReplayArguments(string error)
    {
        DBG.Log("Replay data unavailable: " + error, DBG.LogSeverity.ERROR, DBG.Category.Server);
    }

    static ServerCallbacks IgnoreReply()
    {
        // A new object is built on each call, and its empty callback receives the reply and
        // discards it.
        return new ServerCallbacks { serverNotificationCallback = null, dataReturnedCallback = delegate(ServerTransportData data) { } };
    }

    ServerCallbacks Status(Action<int> OnComplete)
    {
        return new ServerCallbacks { serverNotificationCallback = null, dataReturnedCallback = data => OnComplete(GetStatus(data)) };
    }

    ServerCallbacks StatusIsOK(Action<bool> OnComplete)
    {
        return new ServerCallbacks { serverNotificationCallback = null, dataReturnedCallback = data => OnComplete(GetStatus(data) == OK) };
    }

    /// <summary>
    /// The reply's data object on OK, else null; a null OnComplete is allowed.
    /// </summary>
    ServerCallbacks DataOrNull(Action<Dictionary<string, object>> OnComplete)
    {
        return new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = delegate(ServerTransportData data)
            {
                Dictionary<string, object> json;
                // The status is read and the data parsed before the null test, so a missing
                // OnComplete only skips delivery.
                bool ok = GetStatusAndGetData(data, out json) == OK;
                if (OnComplete != null)
                {
                    OnComplete(ok ? json : null);
                }
            }
        };
    }

    /// <summary>
    /// The whole reply on OK, else null.
    /// </summary>
    ServerCallbacks BodyOrNull(Action<Dictionary<string, object>> OnComplete)
    {
        return new ServerCallbacks
        {
            serverNotificationCallback = null,
            dataReturnedCallback = delegate(ServerTransportData data)
            {
                // The body is deserialized only on OK; on any other status it is not parsed.
                OnComplete(GetStatus(data) == OK ? DeserializeStringData(data.StringData) : null);
            }
        };
    }
}
