/*
 * Builds and sends the client's HTTP requests to the game, world-war, chat and account servers.
 * Each public method fills a new ServerTransportData with a URL, verb, timeout and retry flags,
 * and usually a form body of the shape data=<JSON>. It then hands the request to the
 * IServerTransport stored by InitDataTransfer, through SendRequest, EnqueueRequest, SyncRequest or
 * their absolute variants. Most relative game URLs are prefixed with serverVersionString and end
 * with GetSessionParams, which read state written by QueryServerVersionCallback and SingleLogin,
 * so InitDataTransfer must run before any send and login before session-bound calls. Replies come
 * back only through the ServerCallbacks each caller passes in.
 */
using System;
using System.Threading;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the state one connection needs (transport, init values, version prefix, session id, user
/// id, config values) and turns each game action into a request object. Only
/// QueryServerVersionCallback reads server data back into that state; every other method only
/// writes requests.
/// </summary>
public class ServerDataTransferNXMREST
{
    /// <summary>
    /// Assigned only in InitDataTransfer, and every send in the class goes through it.
    /// CloseDataTransfer and ResetTransport check it for null first, but Update and the senders do
    /// not, so they need InitDataTransfer to have run.
    /// </summary>
    private IServerTransport m_transport;
    /// <summary>
    /// Also supplied by InitDataTransfer. wwURL is the target for the world-war messages that take
    /// a caller's dictionary, baseURL prefixes the absolute tool URLs, and appVersion and buildHash
    /// go into the login URL.
    /// </summary>
    private ServerInitValues m_initValues;
    /// <summary>
    /// Version prefix such as "v1/", built by QueryServerVersionCallback from api_version. Until
    /// then it is null, and C# string concatenation treats null as empty, so prefixed URLs start
    /// directly with the endpoint path, e.g. "users/sync?..." instead of "v1/users/sync?...".
    /// </summary>
    private string serverVersionString;

    public string logServerString;

    /// <summary>
    /// Written only when a version reply holds config_bucket; otherwise it keeps its previous
    /// value, null at first.
    /// </summary>
    private string m_configBucket;

    public string ConfigBucket
    {
        get { return m_configBucket; }
    }
    /// <summary>
    /// Parsed from text by QueryServerVersionCallback and sent by SyncPlayer as configVer; 0 until
    /// a reply sets it.
    /// </summary>
    private int m_configVersion;

    public int ConfigVersion
    {
        get { return m_configVersion; }
    }
    /// <summary>
    /// Sent by SyncPlayer as configId; stays 0 until a reply carries config_id.
    /// </summary>
    private int m_configId;

    public int ConfigId
  {
      get { return m_configId; }
  }
    /// <summary>
    /// Player id kept in m_fuzzeduuid instead of a plain int field: the getter and setter call
    /// FuzzedInt Get and Set with the shared idCoefficients passed by ref. It supplies user_id in
    /// GetSessionParams, uuid in GetDeviceStringData and user_id in VerifyReceipt.
    /// </summary>
    public int m_uuid
    {
        get { return m_fuzzeduuid.Get(ref idCoefficients); }
        set { m_fuzzeduuid.Set(ref idCoefficients, value); }
    }

    /// <summary>
    /// Comes from session_id in QueryServerVersionCallback or from the SessionId setter. It is the
    /// first value in GetSessionParams, where a null id is formatted by string.Format as an empty
    /// value, giving "session_id=&amp;user_id=...".
    /// </summary>
    private string m_sessionId;

    /// <summary>
    /// These three constants are used only to initialize idCoefficients below.
    /// </summary>
    private const int FAKE_RANDOM = 123456789;
    private const uint XOR1 = 2882967247;
    private const uint XOR2 = 0x2352D2FF;
    /// <summary>
    /// Static and public, so every instance of this class, and the m_uuid getter and setter, pass
    /// this same coefficients object to m_fuzzeduuid.
    /// </summary>
    public static FuzzingCoefficients idCoefficients = new FuzzingCoefficients()
    {
        random = FAKE_RANDOM,
        xor1 = XOR1,
        xor2 = XOR2,
    };

    /// <summary>
    /// Lets other code replace the id that QueryServerVersionCallback stored; the next
    /// GetSessionParams call uses the new value.
    /// </summary>
    public string SessionId
    {
        get { return m_sessionId; }
        set { m_sessionId = value; }
    }

    /// <summary>
    /// Login path, set by InitDataTransfer to "v1/login/login". SingleLogin uses it as the entire
    /// base of its URL, without serverVersionString.
    /// </summary>
    private string apiVersionString;

    /// <summary>
    /// Feeds the isMobile query value of the alliance and raid calls. This class never assigns it,
    /// so the value sent is the int default 0.
    /// </summary>
    private int m_isMobileDevice;

    /// <summary>
    /// Backing store for m_uuid. It is assigned only in SingleLogin, which creates it holding -1
    /// before storing the real player id.
    /// </summary>
    private FuzzedInt m_fuzzeduuid;

    /// <summary>
    /// Leaves all fields at their defaults; nothing can be sent until InitDataTransfer supplies the
    /// transport and init values.
    /// </summary>
    public ServerDataTransferNXMREST()
    {
        
    }

    /// <summary>
    /// Reports the install's tracking ids with a POST that has no body: user_id
    /// (Main.GetInstance().pm.id.id), adjust_id and gps_adid are all in the query, and the session
    /// parameters follow after an '&amp;'.
    /// </summary>
    public void SendAdjustStateRequest(string adjust_id, string google_id, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("account/adjustStat?user_id={0}&adjust_id={1}&gps_adid={2}&{3}", Main.GetInstance().pm.id.id, adjust_id, google_id, GetSessionParams());
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Same request as the overload above without the gps_adid parameter, for callers that have no
    /// second id.
    /// </summary>
    public void SendAdjustStateRequest(string adjust_id, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("account/adjustStat?user_id={0}&adjust_id={1}&{2}", Main.GetInstance().pm.id.id, adjust_id, GetSessionParams());
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Accepts a join request. The alliance is named only in the query; the body names the user and
    /// the time of the request message. The SNC auth fields attach Main.GetInstance().player.id.id
    /// and Main.GetInstance().pm, as in the other alliance-changing calls.
    /// </summary>
    public void AcceptAllianceRequest(double messageTime, int allianceId, int userId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/accept?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("userId", userId);
        data.Add("time", messageTime);

        // Form-style body used by most requests here: the literal prefix data= followed by JSON,
        // e.g. userId 7 and time 1.5 give data={"userId":7,"time":1.5}.
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);

    }

    /// <summary>
    /// Sends the caller-built search parameters with the save-data version added, so the server
    /// knows which save format to return.
    /// </summary>
    public void AllianceSearch(GetAlliancesListTELRILIOParameters parameters, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/search?isMobile={0}&{1}", m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = parameters.GetParameters();
		// Indexer assignment, so an existing data_version key from GetParameters is overwritten
		// rather than throwing. The write goes into the dictionary GetParameters returned.
		data ["data_version"] = SaveDataUtil.NEW_DEV_SAVE_VERSION;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Builds a C2S_ALLIANCE_WAR_STATUS message from scratch with the current player's id and posts
    /// it to the base server's worldwar endpoint, not to m_initValues.wwURL as GetWorldWarStatus
    /// does.
    /// </summary>
    public void AllianceWarStatusTest(string allianceName, long allianceId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = GetWorldWarBaseURL();
        // The URL is already complete and is flagged as absolute; no session parameters are
        // attached, so identity travels in the JSON body instead.
        transportData.AbsolutePath = true;

        long userId = Main.GetInstance().player.id.id;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", userId);
        data.Add("alliance_name", allianceName);
        data.Add("alliance_id", allianceId);
        data.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        data.Add("msg_subtype", "C2S_ALLIANCE_WAR_STATUS");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Registers notifications for playerId with the body from GetDeviceStringData, which carries
    /// analyticsKey as api_key along with the device description.
    /// </summary>
    public void ApproveNotifications(int playerId, string analyticsKey, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/notifications?target_id={0}&{1}", playerId, GetSessionParams());
        transportData.StringData = GetDeviceStringData(analyticsKey);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Read counterpart of BatchRequest: same query shape with target, save version, isMobile and
    /// session, but no SNC auth fields, no compression flag and the large timeout instead of the
    /// standard one. It is queued with EnqueueRequest and RetryForever set.
    /// </summary>
    public void BatchGetRequest(int playerID, object jsonSerializableObject, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/batchget?target_id={0}&m_saveVersion={1}&isMobile={2}&{3}", playerID, SaveDataUtil.NEW_DEV_SAVE_VERSION, m_isMobileDevice, GetSessionParams());
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(jsonSerializableObject);
        transportData.RequestType = RequestType.POST;
        transportData.RequestTimeoutTime = GlobalVars.LARGE_REQUEST_TIMEOUT_TIME;

        // Send the request
        transportData.RetryForever = true;

        m_transport.EnqueueRequest(transportData, callbacks);
    }

    /// <summary>
    /// Uploads the caller's serializable object for playerID. Unlike most calls here, the SNC auth
    /// data comes from the passed playerID and PlayerModel instead of from Main. It is queued with
    /// RetryForever and the standard timeout.
    /// </summary>
    public void BatchRequest(int playerID, PlayerModel pm, object jsonSerializableObject, ServerCallbacks callbacks)
    {
        // Raises the library GC threshold for the string-heavy serialization below; the last line
        // of the method sets it back to GCLIBTHRESHOLD.
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);

        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/batch?target_id={0}&m_saveVersion={1}&isMobile={2}&{3}", playerID, SaveDataUtil.NEW_DEV_SAVE_VERSION, m_isMobileDevice, GetSessionParams());
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(jsonSerializableObject);
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = playerID;
        transportData.SNCAuthPlayerModel = pm;
        transportData.RequestType = RequestType.POST;

        // Send the request
        transportData.RetryForever = true;
        transportData.RequestTimeoutTime = GlobalVars.STANDARD_REQUEST_TIMEOUT_TIME;
        // The only request in this class that sets ShouldCompress, asking the transport to
        // compress the body.
        transportData.ShouldCompress = true;

        m_transport.EnqueueRequest(transportData, callbacks);
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
        
    }

    /// <summary>
    /// Maps a Player.PlayerBlobType to a fixed short server name, e.g. Leaderboard gives "Leaderbd"
    /// and PlayerStatusModel gives "PSM". Any value not listed, including enum members added later,
    /// returns "Error" instead of throwing.
    /// </summary>
    public static string BlobTypeToServerString(Player.PlayerBlobType blobtype){
    switch(blobtype){
    case Player.PlayerBlobType.Achievement:
        return "Achieve";
    case Player.PlayerBlobType.Leaderboard:
        return "Leaderbd";
    case Player.PlayerBlobType.Campaign:
        return "Campaign";
    case Player.PlayerBlobType.Quest:
        return "Quest";
    case Player.PlayerBlobType.Model:
        return "Model";
    case Player.PlayerBlobType.Spell:
        return "Spell";
    case Player.PlayerBlobType.SpeedUp:
        return "Speedup";
    case Player.PlayerBlobType.PlayerStatusModel:
        return "PSM";
    case Player.PlayerBlobType.AttackHistoryRedeeem:
        return "AttackRedeem";
    case Player.PlayerBlobType.AttackHistoryRevenge:
        return "AttackRevenge";
    case Player.PlayerBlobType.Hero:
        return "Hero";
    case Player.PlayerBlobType.Knapsack:
        return "Knapsack";
    default:
        return "Error";
    }
    }

    /// <summary>
    /// Appends the message type and subtype to the caller's dictionary and posts it to
    /// m_initValues.wwURL. Dictionary.Add throws ArgumentException when a key already exists, so a
    /// dictionary already passed to this or another world-war sender cannot be passed again without
    /// removing msg_type and msg_subtype. The caller's dictionary is changed in place.
    /// </summary>
    public void CancelWorldWarSearch(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_CANCEL_WAR_REQUEST");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WorldWarSearchCANCEL..................................................:" + "C2S_CANCEL_WAR_REQUEST");

        // Send the request (don't immediately time-out)
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Puts both values in the path itself, e.g. 12 and "ab" give betakey/12/ab. No session
    /// parameters are added, so the call needs no login state.
    /// </summary>
    public void CheckBetaKey(int number, string hash, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("betakey/{0}/{1}", number, hash);
        transportData.RequestType = RequestType.GET;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Forwards to the shared transport's auth cache; there is no separate chat transport, so this
    /// clears the cache of the single m_transport.
    /// </summary>
    public void ClearChatAuth()
    {
        m_transport.ClearAuthCache();
    }

    /// <summary>
    /// Safe to call before InitDataTransfer, because it checks the transport for null.
    /// </summary>
    public void CloseDataTransfer()
    {
        if (m_transport != null)
            m_transport.CloseTransport();
    }

    /// <summary>
    /// Sends the whole alliance save data as the body. GetSaveData must return a
    /// Dictionary&lt;string, object&gt;; any other type fails the cast with InvalidCastException
    /// before anything is sent.
    /// </summary>
    public void CreateAlliance(bool leaveAllianceState, Clan2 alliance, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/create?isMobile={0}&{1}", m_isMobileDevice, GetSessionParams());
        var blobData = (Dictionary<string, object>)alliance.GetSaveData();
        string blobAsString =  JsonFx.Json.JsonWriter.Serialize(blobData);
        transportData.StringData = "data=" + blobAsString;
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Names the alliance in the query and the invite by its time in the body, e.g.
    /// data={"time":1234.5}.
    /// </summary>
    public void DeleteAllianceInvite(int allianceId, double time, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/invitedelete?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("time", time);
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Body holds only member_id. PromoteAllianceMember and KickAllianceMember build the same key
    /// from a parameter also called promoteeId.
    /// </summary>
    public void DemoteAllianceMember(int allianceId, int promoteeId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/demote?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["member_id"] = promoteeId;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }
    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_DONATE_TO_WAR_PLAN and the same
    /// duplicate-key rule for the caller's dictionary.
    /// </summary>
    public void DonateToWarPlan(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_DONATE_TO_WAR_PLAN");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarDONATE................................................:" + "C2S_DONATE_TO_WAR_PLAN");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Fetches any absolute URL with GET through SendAbsoluteRequest using the large timeout. No
    /// version prefix or session parameters are added, so the URL must be complete.
    /// </summary>
    public void DownloadFileToMemory(string url, ServerCallbacks callback)
    {
        ServerTransportData transportData = new ServerTransportData();

        transportData.URL = url;
        transportData.RequestType = RequestType.GET;
        transportData.AbsolutePath = true;
        transportData.RequestTimeoutTime = GlobalVars.LARGE_REQUEST_TIMEOUT_TIME;
        // Send the request
        m_transport.SendAbsoluteRequest(transportData, callback);
    }

    /// <summary>
    /// Asks the matches endpoint for candidates, with the count fixed at 4 in the query.
    /// excludedPlayers is serialized as a JSON array, and lower_step and upper_step bound the
    /// range; an empty list is sent as [].
    /// </summary>
    public void FindPeopleToAttack(PlayerID id, List<int> excludedPlayers, int lowerStep, int upperStep, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        int count = 4;
        transportData.URL = serverVersionString + string.Format("users/matches?target_id={0}&count={1}&{2}", id.id, count, GetSessionParams());
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["excluded_players"] = excludedPlayers;
        data["lower_step"] = lowerStep; // min prestige for now
        data["upper_step"] = upperStep; // max prestige for now
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;

        // Send the request
        transportData.RetryForever = true;
        transportData.RequestTimeoutTime = GlobalVars.STANDARD_REQUEST_TIMEOUT_TIME;
        m_transport.EnqueueRequest(transportData, callbacks);
    }

    //----Get Robot List
    public void GetRobotsUseList(int num, ServerCallbacks callbacks)
    {
        // The path starts with a literal v1/ instead of serverVersionString, and num goes in the
        // query as count. The POST has no body and is queued with EnqueueRequest.
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = string.Format("v1/clientTool/getBotInfo?count={0}", num);
        transportData.RequestType = RequestType.POST;
        m_transport.EnqueueRequest(transportData, callbacks);
    }

    //--------get a robot to start an attack----
    public void SendRobotAttackWithPlayer(string robotID, string playerID, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        // Starts a robot attack through the tool endpoint under m_initValues.baseURL, with the
        // robot id as playerUid and the player id as playerParameterInput. The full URL is logged
        // as a warning before it is sent with GET.
        transportData.URL = m_initValues.baseURL + string.Format("info/HttpInfo?logic=GmModifyRoleData&playerServerId=Level&playerUid={0}&playerProject=enforcement&playerParameterInput={1}&type=0", robotID, playerID);
        Debug.LogWarning("URL is " + transportData.URL);
        transportData.RequestType = RequestType.GET;
        m_transport.SendRequest(transportData, callbacks , false , true);
    }

    /// <summary>
    /// Queues a GET with the caller's uid string and the session parameters; uid is taken as text,
    /// not as an int.
    /// </summary>
    public void GetLeagueRatingMax(string useId, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("leaderboard/leagueRatingMax?uid={0}&{1}",useId, GetSessionParams());
        transportData.RequestType = RequestType.GET;
        m_transport.EnqueueRequest(transportData, callbacks);
    }

    /// <summary>
    /// Wraps the caller's map under pvedata, e.g. {"stage1":3} is sent as
    /// data={"pvedata":{"stage1":3}}. The path is a literal v1/ path, and the player id comes from
    /// Main.GetInstance().player.id.id.
    /// </summary>
    public void ReportPlayerPVEState(Dictionary<string,int> map , ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = string.Format("v1/users/updatePVE?target_id={0}&{1}",Main.GetInstance().player.id.id, GetSessionParams());
        transportData.RequestType = RequestType.POST;

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("pvedata", map);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        
        m_transport.EnqueueRequest(transportData, callbacks);
    }

    /// <summary>
    /// Overload that looks up the alliance of a player through users/alliance; the int overload
    /// below asks alliance/info for a given alliance id.
    /// </summary>
    public void GetAlliance(PlayerID playerId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/alliance?target_id={0}&{1}", playerId.id, GetSessionParams());
        transportData.RequestType = RequestType.GET;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Looks up one alliance by id with GET; the id and isMobile go in the query.
    /// </summary>
    public void GetAlliance(int allianceId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/info?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());
        transportData.RequestType = RequestType.GET;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Uses a Dictionary&lt;string, string&gt;, so the body is {"map":"&lt;raidMap&gt;"} with the
    /// raid map passed as plain text.
    /// </summary>
    public void GetAllianceRaidMap(int allianceId, string raidMap, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/raid?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("map", raidMap);
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Formats four stat totals as c, f, g and o with tid fixed at 0, e.g. 50 gems, 1000 food, 2000
    /// gold and 300 oil give c=50&amp;f=1000&amp;g=2000&amp;o=300&amp;tid=0. The string has no
    /// leading '&amp;', so a caller adds the separator.
    /// </summary>
    private string GetAuthParams(PlayerModel pm)
    {
        int gem = pm.GetTotalStat(TagEnum.GEMS);
        int food = pm.GetTotalStat(TagEnum.FOOD);
        int gold = pm.GetTotalStat(TagEnum.GOLD);
        int oil = pm.GetTotalStat(TagEnum.OIL);
        return string.Format("c={0}&f={1}&g={2}&o={3}&tid=0", gem, food, gold, oil);
    }

    /// <summary>
    /// Asks for a device link code for playerId; the body carries only the device type.
    /// </summary>
    public void GetDeviceLinkCode(int playerId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/devicelink?target_id={0}&{1}", playerId, GetSessionParams());
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The 0 is replaced on the next line, so device_type is sent as 1 here, while
        // GetDeviceLinkUser sends 0.
        int deviceType = 0;
        deviceType = 1;
        data["device_type"] = deviceType;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Redeems a link token: the network travels as its enum name text (SocialNetwork.ToString())
    /// with the token and device_type 0.
    /// </summary>
    public void GetDeviceLinkUser(int playerId, SocialNetwork network, string token, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/linktoken?target_id={0}&{1}", playerId, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["network"] = network.ToString();
        data["token"] = token;
        int deviceType = 0;
        data["device_type"] = deviceType;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Describes the device as a data=&lt;JSON&gt; body. When dict is given, its entries stay and
    /// these keys are added to or overwrite that same dictionary, which is how SingleLogin merges
    /// its login fields. On a mobile device outside mobileDebug, the platform, OS string and model
    /// come from Unity; otherwise fixed iOS values are sent.
    /// </summary>
    private string GetDeviceStringData(string analyticsKey, Dictionary<string, object> dict = null)
    {
        // Example client call to sample TELRILIO REST server
        Dictionary<string, object> data = dict != null ? dict : new Dictionary<string, object>();
        
        if(Util.IsMobileDevice() && !Main.GetInstance().mobileDebug)
        {
            // Only iPhone and Android set device_type in this branch; any other mobile platform
            // leaves it unset unless dict already held one.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                data["device_type"] = "IOS";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                data["device_type"] = "ANDROID";
            }

            data["device_version"] = SystemInfo.operatingSystem;
            data["device_model"] = SystemInfo.deviceModel;
            // notification_id and uuid are read from shared state at call time, so they reflect
            // Main and m_uuid as they are when the body is built.
            data["notification_id"] = Main.GetInstance().notificationId;
            data["data_version"] = "3";
            data["uuid"] = m_uuid;
            // This overwrites the "3" written two lines earlier, so the data_version sent is
            // NEW_DEV_SAVE_VERSION as text.
            data["data_version"] = SaveDataUtil.NEW_DEV_SAVE_VERSION.ToString();
			data["api_key"] = analyticsKey;
        }
        else
        {
            // Editor, desktop and mobileDebug path: the same keys as above with fixed iOS values,
            // so the server always receives a complete device record.
            data["device_type"] = "ios";
            data["device_version"] = "iPhone OS 7.0";
            data["device_model"] = "iPad3,1";
            data["notification_id"] = Main.GetInstance().notificationId;
            data["data_version"] = "3";
            data["uuid"] = m_uuid;
            data["data_version"] = SaveDataUtil.NEW_DEV_SAVE_VERSION.ToString();
			data["api_key"] = analyticsKey;
        }

        return "data=" + JsonFx.Json.JsonWriter.Serialize(data);
    }

    /// <summary>
    /// Player id goes into the path, event/&lt;id&gt;/data, and the session parameters follow the
    /// '?'.
    /// </summary>
    public void GetEventData(ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        var playerID = Main.GetInstance().player.id.id;
        transportData.URL = serverVersionString + string.Format("event/{0}/data?{1}", playerID, GetSessionParams());
        transportData.RequestType = RequestType.GET;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// A POST with no body; everything the server needs is in the query.
    /// </summary>
    public void GetFullAttackHistory(int playerId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/attackHistory?target_id={0}&{1}", playerId, GetSessionParams());
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// The three leaderboard readers that follow differ only in path and id key: target_id here and
    /// in GetLeagueData, user_id in GetSinglePlayerData.
    /// </summary>
    public void GetLeaderboardData(ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        var playerID = Main.GetInstance().player.id.id;
        transportData.URL = serverVersionString + string.Format("leaderboard/leaderboard?target_id={0}&{1}", playerID, GetSessionParams());
        transportData.RequestType = RequestType.GET;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void GetSinglePlayerData(ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        var playerID = Main.GetInstance().player.id.id;
        transportData.URL = serverVersionString + string.Format("leaderboard/leagueRanking?user_id={0}&{1}", playerID, GetSessionParams());
        transportData.RequestType = RequestType.GET;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void GetLeagueData(ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        var playerID = Main.GetInstance().player.id.id;
        transportData.RequestType = RequestType.GET;
        transportData.URL = serverVersionString + string.Format("leaderboard/league?target_id={0}&{1}", playerID, GetSessionParams());
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Needs no player id; the session parameters alone follow the '?'.
    /// </summary>
    public void GetLeagueRankingData(ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("leaderboard/leaguelevel?{0}", GetSessionParams());
        transportData.RequestType = RequestType.GET;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Master raid maps are addressed by name only, under raid instead of alliance/raid, and carry
    /// isMobile but no alliance id.
    /// </summary>
    public void GetMasterRaidMap(string name, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("raid?isMobile={0}&{1}", m_isMobileDevice, GetSessionParams());

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("name", name);
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Sets only the URL "motd": no verb, body, version prefix or session parameters, so the
    /// request goes out with ServerTransportData's default RequestType.
    /// </summary>
    public void GetMOTD(ServerCallbacks callback)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = "motd";

        // Send the request
        m_transport.SendRequest(transportData, callback, false, false);
    }

    /// <summary>
    /// On a mobile device outside mobileDebug, the body holds the notification message and
    /// recipient stored on Main. Elsewhere the JSON is an empty object, so the body is data={}.
    /// </summary>
    private string GetPushNotificationStringData(string analyticsKey)
    {
        // Example client call to sample TELRILIO REST server
        Dictionary<string, object> data = new Dictionary<string, object>();


        if(Util.IsMobileDevice() && !Main.GetInstance().mobileDebug)
        {
            data["message"] = Main.GetInstance().notificationMessage;
            data["recipientId"] = Main.GetInstance().notificationRecipientId;
        }

        return "data=" + JsonFx.Json.JsonWriter.Serialize(data);
    }

    /// <summary>
    /// Builds "&amp;st=&lt;Base64&gt;&amp;bh=&lt;number&gt;" from Main's integrityValue. Each byte
    /// is XORed with a running key that starts at a random byte r and rises by one per byte,
    /// wrapping from 255 to 0 because it is a byte; e.g. r = 254 masks three bytes with 254, 255
    /// and 0. bh is r XORed with a fixed constant, so XORing bh with that constant again returns r
    /// and lets the mask be undone.
    /// </summary>
    private string GetSecurityParams()
    {
        string outstring = System.String.Empty;

        // Unity's int Random.Range excludes the upper bound, so the starting key is 0 to 254.
        byte rolling_xor = (byte)UnityEngine.Random.Range(0, 255);
        byte base_xor = (byte)(rolling_xor ^ 155);

        // A new array receives the masked bytes, so Main's integrityValue itself is left
        // unchanged.
        byte[] source = new byte[Main.GetInstance().integrityValue.Length];
        for (int i = 0; i < Main.GetInstance().integrityValue.Length; i++)
        {
            source[i] = (byte)((Main.GetInstance().integrityValue[i] ^ rolling_xor));
            rolling_xor++;
        }
        string encoded = System.Convert.ToBase64String(source);
        // The result starts with '&', so it can be appended directly to an existing query, as
        // GetSessionParams and SingleLogin do.
        return outstring + string.Format("&st={0}", encoded) + string.Format("&bh={0}", base_xor.ToString());
    }

    private delegate void GetPlayerInfoFunc();

    /// <summary>
    /// Builds the query suffix that most relative game requests append after '?' or '&amp;'. It
    /// starts with session_id, user_id (m_uuid), device_guid, cc=1, channel_id and the bare flag
    /// disable_auth, and ends with GetSecurityParams. Ship builds insert masked copies of the user
    /// code (kj) and the device id (ol), with their key hints tg and dx, using the same rolling XOR
    /// as GetSecurityParams with other constants. The result never starts with '&amp;', so callers
    /// add the separator.
    /// </summary>
    private string GetSessionParams()
    {
        // Raises the GC threshold while the strings are built; the threshold is set back to
        // GCLIBTHRESHOLD just before returning.
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);

        // e.g. session "abc", user 42, user code "U1" and channel 7 give
        // session_id=abc&user_id=42&device_guid=U1&cc=1&channel_id=7. A null session id or user
        // code becomes an empty value.
        string outstring = string.Format("session_id={0}&user_id={1}&device_guid={2}&cc=1&channel_id={3}", m_sessionId, this.m_uuid, Analytics.Platform.UserCode, SingletonMono<SDK>.Instance.getChannelID());
        outstring += "&disable_auth"; // Auth is currently disabled on the client in general.
        // Add in payload handshake algorithm
        if (GlobalVars.isShipBuild) // This security will only be on for release builds, since string operations in update are expensive.
        {
            byte[] intermediate;
            byte[] source;
            // A missing user code is replaced by the bytes of "ERROR" and logged, so the kj
            // parameter is still present in ship builds.
            if (Analytics.Platform.UserCode != null)
            {
                source = System.Text.Encoding.UTF8.GetBytes(Analytics.Platform.UserCode);
            }
            else
            {
                source = System.Text.Encoding.UTF8.GetBytes("ERROR");
                DBG.Log("Missing User Code", DBG.LogSeverity.ERROR);
            }
            byte rolling_xor_base = (byte)UnityEngine.Random.Range(0, 255);
            byte base_xor = (byte)(rolling_xor_base ^ 60);
            // Trace: user code "AB" is bytes 0x41 0x42; with a starting key 0x10 they become 0x51
            // and 0x53 (the key is 0x11 for the second byte), and Base64 turns them into UVM=.
            for (int i = 0; i < source.Length; i++)
            {
                source[i] = (byte)((source[i] ^ rolling_xor_base));
                rolling_xor_base++;
            }
            string deviceUID = System.Convert.ToBase64String(source);

            outstring += string.Format("&kj={0}", deviceUID);
            // The device id gets the same fallback: "ERROR" bytes plus a logged error when it is
            // null.
            if (Main.GetInstance().GetDeviceId() != null)
            {
                intermediate = System.Text.Encoding.UTF8.GetBytes(Main.GetInstance().GetDeviceId());
            }
            else
            {
                intermediate = System.Text.Encoding.UTF8.GetBytes("ERROR");
                DBG.Log("Missing Device ID", DBG.LogSeverity.ERROR);
            }
            // A separate random key, so the user code and the device id are masked with unrelated
            // key streams; tg carries the hint for kj and dx the hint for ol.
            byte rolling_xor_sub = (byte)UnityEngine.Random.Range(0, 255);
            byte sub_xor = (byte)(rolling_xor_sub ^ 184);
            for (int i = 0; i < intermediate.Length; i++)
            {
                intermediate[i] = (byte)((intermediate[i] ^ rolling_xor_sub));
                rolling_xor_sub++;
            }

            string deviceSubUID = System.Convert.ToBase64String(intermediate);
            outstring += string.Format("&ol={0}", deviceSubUID) + string.Format("&tg={0}", base_xor.ToString()) + string.Format("&dx={0}", sub_xor.ToString());
        }

        // Added in every build after the ship-only values; it brings its own leading '&'.
        outstring += GetSecurityParams(); // Add a payload handshake
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
        return outstring;
    }

    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_GET_WAR_PLAN_DATA and the same
    /// duplicate-key rule.
    /// </summary>
    public void GetWarPlanData(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_GET_WAR_PLAN_DATA");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarGETplan................................................:" + "C2S_GET_WAR_PLAN_DATA");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Builds the snapshot request itself for warId and the blobs of blobOwnerId and posts it to
    /// GetWorldWarBaseURL, whereas GetWorldWarSnapshot sends the same subtype with the caller's
    /// dictionary to wwURL.
    /// </summary>
    public void GetWarPlayerSnapshotTest(int warId, long blobOwnerId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = GetWorldWarBaseURL();
        transportData.AbsolutePath = true;

        long userId = Main.GetInstance().player.id.id;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", userId);
        data.Add("war_id", warId);
        data.Add("blobs_owner_id", blobOwnerId);
        data.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        data.Add("msg_subtype", "C2S_PLAYER_SNAPSHOT_REQUEST");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_WAR_DATA_REQUEST and the same
    /// duplicate-key rule.
    /// </summary>
    public void GetWorldWar(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_WAR_DATA_REQUEST");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Appends the path with no separator, so the base URL from GetServer().GetBaseURL() must end
    /// with '/' for the result to read .../snc/v1/worldwar/hitme.
    /// </summary>
    private string GetWorldWarBaseURL() {
        return Main.GetInstance().GetServer().GetBaseURL() + "snc/v1/worldwar/hitme";
    }

    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_ALLIANCE_WAR_HISTORY_REQUEST and
    /// the same duplicate-key rule.
    /// </summary>
    public void GetWorldWarHistory(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_ALLIANCE_WAR_HISTORY_REQUEST");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarGetWorldWarHistory................................................:" + "C2S_ALLIANCE_WAR_HISTORY_REQUEST");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_PLAYER_SNAPSHOT_REQUEST and the
    /// same duplicate-key rule.
    /// </summary>
    public void GetWorldWarSnapshot(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_PLAYER_SNAPSHOT_REQUEST");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarGetWorldWarSnapshot................................................:" + "C2S_PLAYER_SNAPSHOT_REQUEST");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_ALLIANCE_WAR_STATUS and the same
    /// duplicate-key rule.
    /// </summary>
    public void GetWorldWarStatus(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_ALLIANCE_WAR_STATUS");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarGetWorldWarStatus................................................:" + "C2S_ALLIANCE_WAR_STATUS");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Must run before any method that sends: it stores the transport and init values and fixes the
    /// login path. It does not clear serverVersionString, the session id, the config values or
    /// m_uuid, so a second call keeps the earlier login state.
    /// </summary>
    public void InitDataTransfer( IServerTransport transport, ServerInitValues initValues )
    {
        m_transport = transport;
        m_initValues = initValues;

        apiVersionString = "v1/login/login";
    }

    /// <summary>
    /// Creates an alliance raid map. lastPlayerActiveId becomes 0 when no active player is
    /// recorded, so the server always receives a number; unlike UpdateAllianceRaidMap, the blob is
    /// included.
    /// </summary>
    public void InsertAllianceRaidMap(ClanRaidMapModel model, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/raidinsert?alliance_id={0}&isMobile={1}&{2}", model.clanId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("map", model.raidMap);
        data.Add("lastPlayerActiveId", model.lastPlayerActive == null ? 0 : model.lastPlayerActive.id);
        data.Add("lastTimeActive", model.lastTimeActive);
        data.Add("blob", model.blob);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Creates a named master raid map with its blob; UpdateMasterRaidMap sends the same body to
    /// raid/update.
    /// </summary>
    public void InsertMasterRaidMap(string name, object blob, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("raid/insert?isMobile={0}&{1}", m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("name", name);
        data.Add("blob", blob);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Invites toUserId; the alliance is in the query and the invited user in the body as
    /// target_id.
    /// </summary>
    public void InviteToAlliance(int allianceId, int toUserId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/invite?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("target_id", toUserId);
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Asks to join allianceId; the join message is sent as given in the body.
    /// </summary>
    public void JoinAlliance(bool leaveAllianceState, int allianceId, string message, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/join?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("message", message);
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    

    /// <summary>
    /// Body holds member_id and the kick message; auth fields as in the other alliance-changing
    /// calls.
    /// </summary>
    public void KickAllianceMember(int allianceId, int promoteeId, string message, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/kick?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["member_id"] = promoteeId;
        data["message"] = message;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Uses Dictionary&lt;string, int&gt;, so target_id is a JSON number; the user leaving is named
    /// in the body and the alliance in the query.
    /// </summary>
    public void LeaveAlliance(int userId, int allianceId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/leave?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());
        Dictionary<string, int> data = new Dictionary<string, int>();
        data.Add("target_id", userId);
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Optional keys are left out instead of sent empty: search only when non-empty, friends only
    /// when the map has entries, while ordered and social are always sent. E.g. search null, no
    /// friends, ordered true and social false give data={"ordered":true,"social":false}.
    /// </summary>
    public void NetworkGetFriends(int playerId, string search, bool ordered, bool social, Dictionary<string, List<string>> networkFriends, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/networkfriends?target_id={0}&{1}", playerId, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        if (!string.IsNullOrEmpty(search))
            data["search"] = search;
        data["ordered"] = ordered;
        if (networkFriends != null && networkFriends.Count > 0)
            data["friends"] = networkFriends;
        data["social"] = social;

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Links playerId to a social network account. network_username is omitted when null or empty;
    /// overwrite is always sent.
    /// </summary>
    public void NetworkLoginPlayer(int playerId, SocialNetwork network, string networkId, string networkUsername, bool overwrite, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/networklogin?target_id={0}&{1}", playerId, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["network"] = network.ToString();
        data["network_id"] = networkId;
        if (!string.IsNullOrEmpty(networkUsername))
            data["network_username"] = networkUsername;
        data["overwrite"] = overwrite;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Same body and auth fields as DemoteAllianceMember, posted to alliance/promote.
    /// </summary>
    public void PromoteAllianceMember(int allianceId, int promoteeId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/promote?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["member_id"] = promoteeId;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Applies an already-parsed login or version reply: each key present overwrites its field and
    /// absent keys leave the field unchanged. The casts assume JSON types: config_bucket and
    /// session_id are strings, config_version is text, config_id and userId are ints. A value of
    /// another type throws InvalidCastException, and the keys after it are not read. A missing
    /// session id or a user id of 0 or below is only logged.
    /// </summary>
    public void QueryServerVersionCallback(Dictionary<string,object> jsondata)
    {
        // e.g. api_version 2 gives "v2/", the prefix of most relative game paths in this class.
        if (jsondata.ContainsKey("api_version"))
            serverVersionString = "v" + jsondata["api_version"] + "/";

        if (jsondata.ContainsKey("config_bucket"))
            m_configBucket = (string)jsondata["config_bucket"];

        if (jsondata.ContainsKey("config_version"))
        {
            // TryParse writes 0 when it fails, so unparsable text sets m_configVersion to 0
            // instead of keeping the old value.
            int.TryParse((string)jsondata["config_version"], out m_configVersion);
            DBG.Log("Config version is " + m_configVersion, DBG.LogSeverity.INFO, DBG.Category.Server);
        }

        if (jsondata.ContainsKey("config_id"))
        {
            m_configId = (int)jsondata["config_id"];
            DBG.Log("Config id is " + m_configId, DBG.LogSeverity.INFO, DBG.Category.Server);
        }

        if (jsondata.ContainsKey("session_id"))
        {
            m_sessionId = (string)jsondata["session_id"];
            DBG.Log("Session id received", DBG.LogSeverity.INFO, DBG.Category.Server);
        }

        // Checked after the lookup, so a session id from an earlier reply still counts; the only
        // effect is a log entry.
        if (m_sessionId == null)
        {
            DBG.Log("Invalid session id returned from server!", DBG.LogSeverity.ERROR, DBG.Category.Server);
        }

        if (jsondata.ContainsKey("userId"))
        {
            // Stored through the m_uuid setter, so it lands in m_fuzzeduuid like the value
            // SingleLogin sets.
            m_uuid = (int)jsondata["userId"];
            DBG.Log("User id = " + m_uuid, DBG.LogSeverity.INFO, DBG.Category.Server);
        }

        // Values of 0 or below, including the -1 SingleLogin stores for playerId -1, are logged as
        // errors but kept.
        if (m_uuid <=0)
        {
            DBG.Log("Invalid user id returned from server!", DBG.LogSeverity.ERROR, DBG.Category.Server);
        }
    }

    /// <summary>
    /// Counterpart of AcceptAllianceRequest, posting the same body and auth fields to
    /// alliance/reject.
    /// </summary>
    public void RejectAllianceRequest(double messageTime, int allianceId, int userId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/reject?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("userId", userId);
        data.Add("time", messageTime);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);

    }

    /// <summary>
    /// Reports a finished attack in one nested body. attackData is JSON text of target, stars,
    /// metadata version and taunt, and metadata holds the attack history and replay JSON as text.
    /// When a replay is present, replayData repeats the replay JSON and replayCommands carries the
    /// replay commands gzipped and Base64-encoded. World-war attacks add the current war id, and
    /// the heroes from the troop manager are always added. Several fields are JSON strings, so they
    /// arrive as escaped text inside the outer JSON.
    /// </summary>
    public void ReportAttackResults(PlayerID playerId, AttackHistoryData ahd, Replay replay, ServerCallbacks callbacks)
    {
        // Raises the GC threshold for the serialization work; the last line of the method restores
        // GCLIBTHRESHOLD.
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);

        Dictionary<string, object> finalData = new Dictionary<string, object>();
        Dictionary<string, object> data = new Dictionary<string, object>();
        Dictionary<string, object> metaData = new Dictionary<string, object>();
        var replayData = new Dictionary<string, object>();
        data["target_id"] = ahd.attackee.id;
        data["stars"] = ahd.starsWon;

        metaData["ahd"] = JsonFx.Json.JsonWriter.Serialize(ahd.GetSaveObject());
        // Sent as text of the enum's integer value, not as the member name.
        data["metadata_version"] = ((int)AttackHistoryData.Version.Ver3).ToString();
        data["taunt"] = "howdy";

        string attackData = JsonFx.Json.JsonWriter.Serialize(data);

        // Without a replay, metadata.replay is the JSON of an empty dictionary, "{}", and
        // replayData and replayCommands are absent.
        if(replay != null)
        {
            replayData = (Dictionary<string, object>)replay.GetSaveObject();
            string replayjson = JsonFx.Json.JsonWriter.Serialize(replayData);
            metaData["replay"] = replayjson;
            finalData["replayData"] = replayjson;

            // Only the command data is compressed; the full replay object goes uncompressed as
            // replayData.
            string compressableReplayData = JsonFx.Json.JsonWriter.Serialize(replay.data.GetSaveObject());
            //note that we actually compress twice once here and once in the send to make sure the same algo 
            //is used to compress data in both directions..
            compressableReplayData = System.Convert.ToBase64String(Util.CompressGZIP(System.Text.Encoding.UTF8.GetBytes(compressableReplayData)));
            finalData["replayCommands"] = compressableReplayData;
        }
        else
        {
            metaData["replay"] = JsonFx.Json.JsonWriter.Serialize(replayData);
        }

        finalData["metadata"] = metaData;
        finalData["attackData"] = attackData;

        // war_id is added only for world-war attacks, from worldWarMgr at send time.
        if (ahd.isWorldWar)
        {
            finalData["war_id"] = Main.GetInstance().worldWarMgr.GetWarID();
        }
        finalData["hero_ids"] = Main.GetInstance().troopMgr.GetHerosIntoGame();
        string temp = JsonFx.Json.JsonWriter.Serialize(finalData);

        // GetSessionParams runs while the URL is assigned, after the body is complete; the large
        // timeout allows for replay-sized bodies.
        ServerTransportData trans = new ServerTransportData()
        {
            StringData = "data=" + temp,
            SendsSNCServerAuthData = true,
            SNCAuthPlayerId = Main.GetInstance().player.id.id,
            SNCAuthPlayerModel = Main.GetInstance().pm,
            URL = serverVersionString + string.Format("users/attack_result?target_id={0}&{1}", playerId.id, GetSessionParams()),
            RequestType = RequestType.POST,
            RequestTimeoutTime = GlobalVars.LARGE_REQUEST_TIMEOUT_TIME
        };

        // Send the request
        m_transport.SendRequest(trans, callbacks, false, false);
        trans.RetryForever = false;
        // The failure handler shows a connection error popup whose body ends with the player's pid
        // and whose try-again action runs SoftReset.
        trans.OnRetryFailed = delegate ()
        {
            WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"),
                Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid,
                Main.GetInstance().SoftReset,
                Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"),
                null);
        };

        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);

    }

    /// <summary>
    /// tier goes into the path after the player id, e.g. event/42/reward/3?session_id=...
    /// </summary>
    public void RequestEventRewardConfirmation(int tier, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        var playerID = Main.GetInstance().player.id.id;
        transportData.URL = serverVersionString + string.Format("event/{0}/reward/{1}?{2}", playerID, tier, GetSessionParams());
        transportData.RequestType = RequestType.GET;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Safe before InitDataTransfer, because it checks the transport for null.
    /// </summary>
    public void ResetTransport()
    {
        if (m_transport != null)
            m_transport.Reset();
    }

    /// <summary>
    /// Same body as InsertAllianceRaidMap, blob included, posted to alliance/raidsave.
    /// </summary>
    public void SaveAllianceRaidMap(ClanRaidMapModel model, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/raidsave?alliance_id={0}&isMobile={1}&{2}", model.clanId, m_isMobileDevice, GetSessionParams());
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("map", model.raidMap);
        data.Add("lastPlayerActiveId", model.lastPlayerActive == null ? 0 : model.lastPlayerActive.id);
        data.Add("lastTimeActive", model.lastTimeActive);
        data.Add("blob", model.blob);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Unlike ReportAttackResults, replayCommands is sent as plain JSON text, not gzipped or
    /// Base64-encoded. A null replay leaves finalData empty, so the body is data={}.
    /// </summary>
    public void SaveReplay(Replay replay, ServerCallbacks callbacks)
    {
        Dictionary<string, object> finalData = new Dictionary<string, object>();
        Dictionary<string, object> data = new Dictionary<string, object>();
        if(replay != null)
        {
            data = (Dictionary<string, object>)replay.GetSaveObject();
            string replayjson = JsonFx.Json.JsonWriter.Serialize(data);
            finalData["replayData"] = replayjson;

            string compressableReplayData = JsonFx.Json.JsonWriter.Serialize(replay.data.GetSaveObject());

            finalData["replayCommands"] = compressableReplayData;
        }

        string tempfinalData = JsonFx.Json.JsonWriter.Serialize(finalData);
        ServerTransportData trans = new ServerTransportData()
        {
            StringData = "data=" + tempfinalData,
            URL = serverVersionString + string.Format("replay/save?{0}", GetSessionParams()),
            RequestType = RequestType.POST,
            RequestTimeoutTime = GlobalVars.LARGE_REQUEST_TIMEOUT_TIME
        };

        // Send the request
        m_transport.SendRequest(trans, callbacks, false, false);
    }

    /// <summary>
    /// url must already hold a query string, since the user and session parameters are appended
    /// after '&amp;'. The credentials are attached for digest authentication, and restPath travels
    /// as ExtraData. Only the exact, case-sensitive verb "GET" is sent at once through
    /// SendAbsoluteRequest; any other value, including "get", becomes a POST queued with
    /// EnqueueRequestAbsolute and RetryForever. method must not be null, because Equals is called
    /// on it.
    /// </summary>
    public void SendChatRequest(string method, string url, string stringdata, string user, string pw, string restPath, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();

        // e.g. url "chat/x?room=1" and user "u1" give chat/x?room=1&user_id=u1&session_id=... with
        // the session's own user_id later in the same query.
        transportData.URL = url+string.Format("&user_id={0}&{1}", user, GetSessionParams());

        transportData.StringData = stringdata;
        transportData.UsesCredentials = true;
        transportData.Username = user;
        transportData.Password = pw;
        transportData.ExtraData = restPath;
        transportData.HTTPVerb = method;
        transportData.IsSecondaryCommunication = true;
        transportData.UsesDigestCredentials = true;
        // Marks the request for the CHAT queue type instead of GAME_ACTIONS or SYNC.
        transportData.QueueType = ServerTransportQueueType.CHAT;
        transportData.RequestTimeoutTime = GlobalVars.STANDARD_REQUEST_TIMEOUT_TIME;

        if (method.Equals("GET"))
        {
            transportData.RequestType = RequestType.GET;
            // Send the request
            m_transport.SendAbsoluteRequest(transportData, callbacks);
        }
        else
        {
            transportData.RetryForever = true;
            transportData.RequestType = RequestType.POST;
            m_transport.EnqueueRequestAbsolute(transportData, callbacks);
        }

    }

    /// <summary>
    /// Asks the server to push a notification to playerId; the body comes from
    /// GetPushNotificationStringData and is data={} off-device.
    /// </summary>
    public void SendNotification(int playerId, string analyticsKey, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/notificationspush?target_id={0}&{1}", playerId, GetSessionParams());
        transportData.StringData = GetPushNotificationStringData(analyticsKey);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Answers a troop request in allianceId. requesterTime is passed as the caller's string, and
    /// fulfillment is sent as given.
    /// </summary>
    public void SendTroopRequestFulfillment(int requesterId, string requesterTime, int allianceId, string requestType, int amount, string fulfillment, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/troopRequest?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["requesterId"] = requesterId;
        data["amount"] = amount;
        data["requestTime"] = requesterTime;
        data["requestType"] = requestType;
        data["fulfillment"] = fulfillment;

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }
  	  
    /// <summary>
    /// status goes through bool.ToString(), so the server receives "True" or "False" with a capital
    /// letter, not a JSON boolean.
    /// </summary>
    public void SetWorldWarCombatantPreference(int allianceId, int allianceMember, bool status, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/warPreference?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["member_id"] = allianceMember;
        data["war_preference"] = status.ToString();

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Same shape as SetWorldWarCombatantPreference, with war_status instead of war_preference and
    /// the same "True"/"False" text.
    /// </summary>
    public void SetWorldWarStatus(int allianceId, int allianceMember, bool status, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/warStatus?alliance_id={0}&isMobile={1}&{2}", allianceId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["member_id"] = allianceMember;
        data["war_status"] = status.ToString();

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Needs no session state: a literal v1 path, no body, the minor timeout, and queued with
    /// RetryForever.
    /// </summary>
    public void PreLogin(ServerCallbacks callback)
    {
		var url = string.Format("v1/clientTool/getParams");
		ServerTransportData transportData = new ServerTransportData();
		transportData.URL = url;
        Debug.Log("PreLogin:" + transportData.URL);
        transportData.RequestType = RequestType.POST;
        transportData.RetryForever = true;
        transportData.RequestTimeoutTime = GlobalVars.MINOR_REQUEST_TIMEOUT_TIME;
        // Send the request
        m_transport.EnqueueRequest(transportData, callback);
    }

    /// <summary>
    /// Logs in. m_fuzzeduuid is recreated holding -1 and then set to playerId, so later session
    /// parameters carry playerId as the user id. The body merges the version, config, asset,
    /// locale, device and channel fields built here with the device record from
    /// GetDeviceStringData, plus joyid and token when the package enables its SDK. The URL is
    /// apiVersionString with app version, build hash, a fixed major_version, the user id and
    /// GetSecurityParams, but no session parameters. It is queued on GAME_ACTIONS with the large
    /// timeout, ramping retry time, RetryForever and an OnRetry that updates the loading screen
    /// text.
    /// </summary>
    public void SingleLogin(int playerId, string uniqueDeviceId, int majorVersion, int minorVersion, string configHash, long configSeed, string s3Bucket, string assetPool, string platform, string compression, string quality, string assetHash, string language, int locVersion, string analyticsKey, ServerCallbacks callbacks)
    {
		// playerId as text; -1 also yields "-1".
		string uuid = ((playerId!=-1)?playerId.ToString():"-1");
		m_fuzzeduuid = FuzzedInt.Create (ref idCoefficients, -1);
		m_uuid = playerId;
        ServerTransportData transportData = new ServerTransportData();
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["major_version"] = majorVersion;
        data["minor_version"] = minorVersion;
        data["buildFlags"] = configHash;
        data["s3Stamp"] = configSeed;
        data["s3_bucket"] = s3Bucket;
        data["asset_pool"] = assetPool;
        data["platform"] = platform;
        data["compression"] = compression;
        data["quality"] = quality;
        data["asset_hash"] = assetHash;
        data["language"] = language;
        data["loc_version"] = locVersion;
        // The flag is sent in the body here, while other calls send disable_auth in the query
        // through GetSessionParams.
        data["disable_auth"] = true;
		data["device_guid"] = Analytics.Platform.UserCode;
		data["phoneModel"] = SystemInfo.deviceModel.ToString();
	    data["channleid"] = SingletonMono<SDK>.Instance.getChannelID();
		data["osversion"] = Application.platform.ToString();
		data["memory"] = SystemInfo.systemMemorySize.ToString();
		string deviceId = PlatformInterface.Instance.GetDeviceID();
        data["unique_device_id"] = deviceId;
        if (PackageConfig.instance.openSDK)
        {
            data["joyid"] = Singleton<AccountManager>.Instance.PritetroID;
            data["token"] = Singleton<AccountManager>.Instance.Token;
        }
        
        // Passing data merges the device fields into the same dictionary, so any key set both here
        // and in GetDeviceStringData takes the latter's value.
        transportData.StringData = GetDeviceStringData(analyticsKey, data);

        // Marks the request as carrying no session parameters; the URL below uses only
        // GetSecurityParams.
        transportData.HasSessionParams = false;
		transportData.URL = apiVersionString;
        // The placeholders are used out of order: {4} takes the 102 and {3} the security string,
        // which starts with '&', e.g.
        // ?app_version=1.0&major_version=102&hash=h&userid=-1&st=...&bh=...
        transportData.URL += string.Format("?app_version={0}&major_version={4}&hash={1}&userid={2}{3}", m_initValues.appVersion, m_initValues.buildHash, uuid, GetSecurityParams(), 102);
        transportData.QueueType = ServerTransportQueueType.GAME_ACTIONS;
        transportData.RequestType = RequestType.POST;
        transportData.RequestTimeoutTime = GlobalVars.LARGE_REQUEST_TIMEOUT_TIME;
        // Send the request
        transportData.RampingRetryTime = true;
        transportData.RetryForever = true;
        transportData.OnRetry = Main.SetLoadingScreenRetryText;
        m_transport.EnqueueRequest(transportData, callbacks);
    }
    
    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_START_WAR_REQUEST and the same
    /// duplicate-key rule.
    /// </summary>
    public void StartWorldWarSearch(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;
        
        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_START_WAR_REQUEST");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarStartWorldWarSearch................................................:" + "C2S_START_WAR_REQUEST");

        // Send the request (don't immediately time-out)
        m_transport.SendRequest(transportData, callbacks, false, true);
    }
    
	public void SendAllianceGateTroopsNums(int num, ServerCallbacks callbacks)
	{
		ServerTransportData transportData = new ServerTransportData();
		// The user id goes in the query and num in the body.
		transportData.URL = serverVersionString + string.Format("worldwar/getTroopNums?user_id={0}&{1}", Main.GetInstance().player.id.id, GetSessionParams());

		transportData.RequestType = RequestType.POST;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("num", num);
		transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
		m_transport.SendRequest (transportData, callbacks, false, false);
	}
	/// <summary>
	/// The friend calls that follow carry ids in the query without session parameters, and each
	/// logs its URL at error level before a GET.
	/// </summary>
	public void SendGetFriendList(ServerCallbacks callbacks)
	{
		ServerTransportData transportData = new ServerTransportData();
		transportData.URL = serverVersionString+ string.Format("friend/list?user_id={0}", Main.GetInstance().player.id.id);
		transportData.RequestType = RequestType.GET;
		Debug.LogError ("SendGetFriendList URL:" + transportData.URL);
		m_transport.SendRequest (transportData, callbacks, false, false);
	}

	public void SendSearchFriend(ServerCallbacks callbacks, string username)
	{
		ServerTransportData transportData = new ServerTransportData();
		// username is placed in the query as given.
		transportData.URL = serverVersionString+ string.Format("friend/search?username={0}", username);
		transportData.RequestType = RequestType.GET;
		Debug.LogError ("SendSearchFriend URL:" + transportData.URL);
		m_transport.SendRequest (transportData, callbacks, false, false);
	}

	public void SendRecommendFriend(ServerCallbacks callbacks)
	{
		ServerTransportData transportData = new ServerTransportData();
		transportData.URL = serverVersionString+ string.Format("friend/recommend?user_id={0}", Main.GetInstance().player.id.id);
		transportData.RequestType = RequestType.GET;
		Debug.LogError ("SendRecommendFriend URL:" + transportData.URL);
		m_transport.SendRequest (transportData, callbacks, false, false);
	}
	/// <summary>
	/// handle is a byte and is formatted as its decimal number, e.g. 1 gives handle=1.
	/// </summary>
	public void SendAgreeOrRefuseRequestFriend(ServerCallbacks callbacks, long user_id, long target_id, byte handle)
	{
		ServerTransportData transportData = new ServerTransportData();
		transportData.URL = serverVersionString+ string.Format("friend/handle?user_id={0}&target_id={1}&handle={2}", user_id, target_id,handle);
		transportData.RequestType = RequestType.GET;
		Debug.LogError ("SendAgreeOrRefuseRequestFriend URL:" + transportData.URL);
		m_transport.SendRequest (transportData, callbacks, false, false);
	}
	public void SenduidGetPlayerInformation(ServerCallbacks callbacks, long user_id, long target_id)
	{
		ServerTransportData transportData = new ServerTransportData();
		transportData.URL = serverVersionString+ string.Format("friend/playerInfo?user_id={0}&target_id={1}", user_id, target_id);
		transportData.RequestType = RequestType.GET;
		Debug.LogError ("SendAgreeOrRefuseRequestFriend URL:" + transportData.URL);
		m_transport.SendRequest (transportData, callbacks, false, false);
	}
	/// <summary>
	/// type is a byte and is formatted as its decimal number; filename goes in the query as given.
	/// </summary>
	public void SendfilenameGetResource(ServerCallbacks callbacks, byte type, string filename)
	{
		ServerTransportData transportData = new ServerTransportData();
		transportData.URL = serverVersionString+ string.Format("friend/picture?type={0}&picture_name={1}", type, filename);
		transportData.RequestType = RequestType.GET;
		Debug.LogError ("SendfilenameGetResource URL:" + transportData.URL);
		m_transport.SendRequest (transportData, callbacks, false, false);
	}

	/// <summary>
	/// nums must hold at least three values in the order gold, food, oil; fewer throws
	/// ArgumentOutOfRangeException from the list indexer, and extra entries are ignored.
	/// </summary>
	public void SendCommandPostResource(List<int> nums, ServerCallbacks callbacks)
	{
		ServerTransportData transportData = new ServerTransportData();
		transportData.URL = serverVersionString+ string.Format("command/updateRes?user_id={0}&{1}", Main.GetInstance().player.id.id, GetSessionParams());
		transportData.RequestType = RequestType.POST;
		Dictionary<string, object> data = new Dictionary<string, object>();
		//数组不能直接加到data中
		data.Add("GOLD", nums[0]);
		data.Add("FOOD", nums[1]);
		data.Add("OIL", nums[2]);
		transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
		m_transport.SendRequest(transportData, callbacks, false, false);
	}

	/// <summary>
	/// Asks which pay type applies to productId, sending the id, the source fromType and type in
	/// the body, and logs the product id twice at different levels.
	/// </summary>
	public void SendPayData(string productId, string fromType, int type, ServerCallbacks callbacks)
	{
		ServerTransportData transportData = new ServerTransportData ();
		transportData.URL = serverVersionString + string.Format ("pay/getPayType?user_id={0}&{1}", Main.GetInstance ().player.id.id, GetSessionParams ());
		transportData.RequestType = RequestType.POST;
		var paramTable = new Dictionary<string, object>(); 
		paramTable.Add ("id", productId);
		paramTable.Add ("fromType", fromType);
		paramTable.Add ("type", type);
		transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(paramTable);
		UnityEngine.Debug.Log ("Send Protocol To Get Pay Type: " + productId.ToString ());
		DBG.Log ("Send protocol get pay type: " + productId.ToString (), DBG.LogSeverity.WARN);
		m_transport.SendRequest (transportData, callbacks, false, false);
	}

    /// <summary>
    /// Reports one bought item by id; the log lines reuse the pay-type wording but print the URL
    /// and product id.
    /// </summary>
    public void SendItemPayData(string productId, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/itemBuySuccess?user_id={0}&{1}", Main.GetInstance().player.id.id, GetSessionParams());
        transportData.RequestType = RequestType.POST;
        var paramTable = new Dictionary<string, object>();
        paramTable.Add("itemId", productId);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(paramTable);
        UnityEngine.Debug.Log("Send Protocol To Get Pay Type: " + transportData.URL);
        DBG.Log("Send protocol get pay type: " + productId.ToString(), DBG.LogSeverity.WARN);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

	//member monthCard
	public void SendBuyMonthCard( string purchaseName, string transionId, string productId, ServerCallbacks callbacks, string prodectId = "")
	{
        // Sends the card type, transaction id and product id of a month-card purchase;
        // purchaseName.ToString() on a string returns the same text.
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("activity/monthCard?user_id={0}&{1}", Main.GetInstance().player.id.id, GetSessionParams());
        transportData.RequestType = RequestType.POST;
        var paramTable = new Dictionary<string, object>();
        paramTable.Add("cardType", purchaseName.ToString());
        paramTable.Add("transionId", transionId);
        paramTable.Add("productId", productId);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(paramTable);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendPlayerAgeAverageTime(ServerCallbacks callBacks)
    {
        // uid and age go in the query as text, with no session parameters and no body.
        ServerTransportData data = new ServerTransportData
        {
            URL = serverVersionString + string.Format("clientTool/upgradeAge?uid={0}&age={1}", Main.GetInstance().player.id.id.ToString(), Main.GetInstance().pm.GetAge().ToString()),
            RequestType = RequestType.POST
        };
        m_transport.SendRequest(data, callBacks, false, false);
    }



    public void SendBuyCashGifts(string purchaseName, string transionId, string productId, Main.PostCustom enterView, ServerCallbacks callbacks, string prodectId = "")
    {
        // enterView is sent as its ToString() text under buyEnter. The debug log prints the
        // player, product and transaction ids at warning level before the body is built.
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("activity/buyGifts?user_id={0}&{1}", Main.GetInstance().player.id.id, GetSessionParams());
        transportData.RequestType = RequestType.POST;
        int EditorGem = 1;//判斷是用stringtable文字還是寫死的
        // The 1 above is replaced here, so editor is sent as 0.
        EditorGem = 0;
        DBG.Log("" + Main.GetInstance().player.id.id.ToString() + "  產品ID: " + productId + "  交易號: " + transionId, DBG.LogSeverity.WARN);
        var paramTable = new Dictionary<string, object>();
        paramTable.Add("cardType", purchaseName.ToString());
        paramTable.Add("transionId", transionId);
        paramTable.Add("productId", productId);
        paramTable.Add("buyEnter", enterView.ToString());
        paramTable.Add("editor", EditorGem);
        
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(paramTable);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// id serializes as a JSON array of strings and count as text, e.g. 50 is sent as "50".
    /// </summary>
    public void GetPermissionToGetGEMS(string uid, string mailID, string cardType, string[] id, int gemsCount, ServerCallbacks callbacks)
    {
        string url = string.Format("v1/activity/getMailReward?{0}", GetSessionParams());
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = url;
        transportData.RequestType = RequestType.POST;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["uid"] = uid;
        data["mailId"] = mailID;
        data["cardType"] = cardType;
        data["id"] = id;
        data["count"] = gemsCount.ToString();
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendSingleSolnorenSeed(int uid, ServerCallbacks callbacks)
    {
        // uid replaces {0} in the literal path; there are no session parameters and no body.
        var url = "v1/clientTool/getRobotInfoByUid?userId={0}";
        var transportData = new ServerTransportData
        {
            URL = string.Format(url, uid),
            RequestType = RequestType.POST
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendSolnorenSeed(Robot robot ,ServerCallbacks callbacks)
    {
        // Robot bounds and count are all sent as strings; the path ends with '?' but adds no query
        // values.
        var url = "v1/clientTool/getRobotUids?";
        ServerTransportData transportData = new ServerTransportData
        {
            URL = url,
            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["levelMin"] = robot.levelMin.ToString();
        data["levelMax"] = robot.levelMax.ToString();
        data["rateMin"] = robot.rateMin.ToString();
        data["rateMax"] = robot.rateMax.ToString();
        data["count"] = robot.count.ToString();
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendSolnorenCondition(Robot robot, ServerCallbacks callbacks)
    {
        // Same body as SendSolnorenSeed, posted to getRobotInfo; the URL is logged at error level.
        var url = "v1/clientTool/getRobotInfo?";
        ServerTransportData transportData = new ServerTransportData
        {
            URL = url,
            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["levelMin"] = robot.levelMin.ToString();
        data["levelMax"] = robot.levelMax.ToString();
        data["rateMin"] = robot.rateMin.ToString();
        data["rateMax"] = robot.rateMax.ToString();
        data["count"] = robot.count.ToString();
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        Debug.LogError(transportData.URL);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendSolnorenBlob(Solnoren.SolnoRenTransferData _data, ServerCallbacks callbacks)
    {
        // Uploads robot data with keys as the server expects them, including the uppercase PSM and
        // KNAPSACK.
        var url = "v1/clientTool/produceRobot";
        ServerTransportData transportData = new ServerTransportData
        {
            URL = url,
            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["uid"] = _data.uid;
        data["rating"] = _data.rating;
        data["objects"] = _data.objects;
        data["model"] = _data.model;
        data["PSM"] = _data.psm;
        data["KNAPSACK"] = _data.bag;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);

    }

    public void SendLeaveMsg(string uid, ServerCallbacks callbacks)
    {
        // Sets MaxRetries to 1 and turns RetryForever off; the device id goes in the body as
        // deviceId.
        string url = "v1/clientTool/removeRole";
        ServerTransportData transportData = new ServerTransportData
        {
            URL = url,
            RequestType = RequestType.POST,
            MaxRetries = 1,
            RetryForever = false
        };
        var data = new Dictionary<string, object>();
        data["deviceId"] = uid;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendExchangeCode(string exchangecode, ServerCallbacks callbacks)
    {
        // The code and user id go in the query; there are no session parameters and no body.
        var url = "v1/cdkey/cdkey?cdkey={0}&user_id={1}";
        var transportData = new ServerTransportData
        {
            URL = string.Format(url, exchangecode, Main.GetInstance().player.id.id),

            RequestType = RequestType.POST
        };

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendChangeRating(int rate, ServerCallbacks callbacks)
    {
    }

    /// <summary>
    /// costType is the COST_TYPE enum's integer value as text, e.g. a member with value 2 is sent
    /// as "2"; item id and target number are also sent as text.
    /// </summary>
    public void SendConsumerHttp(int itemId, COST_TYPE type, int targetNum, ServerCallbacks callbacks)
    {
        string url = string.Format("v1/activity/getReward?{0}", GetSessionParams());
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = url;
        transportData.RequestType = RequestType.POST;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["item_id"] = itemId.ToString();
        data["costType"] = ((int)type).ToString();
        data["targetNum"] = targetNum.ToString();
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendActivityStatHttp(ServerCallbacks callbacks)
    {
        // Body-less POST with only the session parameters in the query.
        string url = string.Format("v1/activity/activityData?{0}", GetSessionParams());
        ServerTransportData transportData = new ServerTransportData
        {
            URL = string.Format(url, Main.GetInstance().player.id.id),
            RequestType = RequestType.POST
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendBlackMarketHttp(ServerCallbacks callbacks)
    {
        // Body-less POST with only the session parameters in the query.
        string url = string.Format("v1/activity/blackMarketList?{0}", GetSessionParams());
        ServerTransportData transportData = new ServerTransportData
        {
            URL = string.Format(url, Main.GetInstance().player.id.id),
            RequestType = RequestType.POST
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendActivityHttp(ServerCallbacks callbacks)
    {
        // Body-less POST with only the session parameters in the query.
        string url = string.Format("v1/activity/activityList?{0}", GetSessionParams());
        ServerTransportData transportData = new ServerTransportData
        {
            URL = string.Format(url, Main.GetInstance().player.id.id),
            RequestType = RequestType.POST
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendNoticeHttp(ServerCallbacks callbacks)
    {
		// The language comes from LocMgr; no session parameters are attached, so the call needs no
		// login state.
		string url = string.Format("snc/v1/notice/getNoticeBoard?language={0}",LocMgr.instance.Language);
        ServerTransportData transportData = new ServerTransportData
        {
            IsNotcie = true,
            RetryForever = true,
            URL = url,
            RequestType = RequestType.POST,
            RequestTimeoutTime = GlobalVars.STANDARD_REQUEST_TIMEOUT_TIME
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void GetSolnoRenID(ServerCallbacks callbacks)
    {
        // Body-less POST to a literal v1 path with no query values.
        var url = "v1/clientTool/getBotUid";
        var transportData = new ServerTransportData
        {
            URL = string.Format(url, Main.GetInstance().player.id.id),

            RequestType = RequestType.POST
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendFindPassWord(string account, ServerCallbacks callbacks)
    {
        // Sends the account name for password recovery and logs the whole body at info level.
        var urlstring = string.Format("v1/account/retrievePassword?{0}", GetSessionParams());
        var transportData = new ServerTransportData
        {
            URL = string.Format(urlstring, Main.GetInstance().player.id.id),

            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["name"] = account;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        UnityEngine.Debug.Log(transportData.StringData);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendVerifyAccount(string account, ServerCallbacks callbacks)
    {
        // user_id is sent as text and type is fixed at MAIL_ACC.
        var urlstring = string.Format("v1/account/verifyAccount?{0}", GetSessionParams());
        var transportData = new ServerTransportData
        {
            URL = string.Format(urlstring, account, Main.GetInstance().player.id.id),
            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["user_id"] = Main.GetInstance().player.id.id.ToString();
        data["name"] = account;
        data["type"] = "MAIL_ACC";
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendStepInfo(string deviceId , string step, ServerCallbacks callbacks)
    {
        // Absolute URL under m_initValues.baseURL, flagged as such, with MaxRetries set to 0; the
        // device id and step go in the body.
        var url = m_initValues.baseURL + "snc/v1/systemTool/deviceLoadStep";
        var transportData = new ServerTransportData
        {
            URL = url,
            RequestType = RequestType.POST,
            AbsolutePath = true
        };
        transportData.MaxRetries = 0;
        var data = new Dictionary<string, object>();
        data["deviceid"] = deviceId;
        data["step"] = step;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    public void SendBgResourcesAnalysis(Dictionary<string, object> info, ServerCallbacks callbacks)
    {
        // The three calls that follow post the caller's dictionary unchanged to v1/update paths,
        // without session parameters.
        var urlstring = "v1/update/updatePlayerResources";
        var transportData = new ServerTransportData
        {
            URL = urlstring,
            RequestType = RequestType.POST
        };
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(info);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendBgItemsAnalysis(Dictionary<string, object> info, ServerCallbacks callbacks)
    {
        var urlstring = "v1/update/updatePlayerItem";
        var transportData = new ServerTransportData
        {
            URL = urlstring,
            RequestType = RequestType.POST
        };
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(info);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendBgAttributeAnalysis(Dictionary<string, object> info, ServerCallbacks callbacks)
    {
        var urlstring = "v1/update/updatePlayerAttribute";
        var transportData = new ServerTransportData
        {
            URL = urlstring,
            RequestType = RequestType.POST
        };
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(info);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendLogoutAccount(ServerCallbacks callbacks)
    {
        // Sends the session parameters in the query and the player id as text in the body.
        var urlstring = string.Format("v1/account/deviceLogout?{0}", GetSessionParams());
        var transportData = new ServerTransportData
        {
            URL = string.Format(urlstring, Main.GetInstance().player.id.id),

            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["user_id"] = Main.GetInstance().player.id.id.ToString();
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendLogoutAccountNoSession(ServerCallbacks callbacks)
    {
        // Needs no session state: only the device id from PlatformInterface goes in the query.
        var urlstring = "v1/clientTool/unbundleDevice?deviceId={0}";
        var transportData = new ServerTransportData
        {
            URL = string.Format(urlstring, PlatformInterface.Instance.GetDeviceID()),
            RequestType = RequestType.POST
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendCheckAccountRepeat(string account, ServerCallbacks callbacks)
    {
        // Uses the same cdkey endpoint as SendExchangeCode, with the account in the cdkey slot and
        // session parameters appended.
        var urlstring = "v1/cdkey/cdkey?cdkey={0}&user_id={1}&" + GetSessionParams();
        var transportData = new ServerTransportData
        {
            URL = string.Format(urlstring, account, Main.GetInstance().player.id.id),
            RequestType = RequestType.POST
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendRegisterAccount(string account, string password, ServerCallbacks callbacks)
    {
        // Binds an email account: password goes through EncodingUTF8.Encode before it is placed
        // under pass, and type is MAIL_ACC.
        var urlstring = string.Format("v1/account/accountBound?{0}", GetSessionParams());
        var transportData = new ServerTransportData
        {
            URL = string.Format(urlstring, account, Main.GetInstance().player.id.id),
            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["user_id"] = Main.GetInstance().player.id.id.ToString();
        data["name"] = account;
        data["pass"] = EncodingUTF8.Encode(password);
        data["type"] = "MAIL_ACC";
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void SendLoginByEmailAccount(string account, string password, ServerCallbacks callbacks)
    {
        // Logs in with an email account, sending name, encoded password and this device's id.
        var urlstring = string.Format("v1/account/accountLogin?{0}", GetSessionParams());
        var transportData = new ServerTransportData
        {
            URL = string.Format(urlstring, account, Main.GetInstance().player.id.id),
            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["name"] = account;
        data["pass"] = EncodingUTF8.Encode(password);
        data["unique_device_id"] = PlatformInterface.Instance.GetDeviceID();

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

	/// <summary>
	/// Adds user_id as well as the message type, so the caller's dictionary must not already hold
	/// user_id, msg_type or msg_subtype, or Add throws. The message goes to GetWorldWarBaseURL
	/// instead of wwURL.
	/// </summary>
	public void StartWorldWarSearchTest(Dictionary<string, object> allianceData, ServerCallbacks callbacks) {
	    // Example client call to sample TELRILIO REST server
	    ServerTransportData transportData = new ServerTransportData();
	    transportData.URL = GetWorldWarBaseURL();
	    transportData.AbsolutePath = true;

            long userId = Main.GetInstance ().player.id.id;
            allianceData.Add ("user_id", userId);
	    allianceData.Add ("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
	    allianceData.Add ("msg_subtype", "C2S_START_WAR_REQUEST");

	    transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize (allianceData);
	    transportData.RequestType = RequestType.POST;

	    // Send the request (don't immediately time-out)
	    m_transport.SendRequest (transportData, callbacks, false, true);
	}

	public void SyncPlayer(int playerId, ServerCallbacks callback, Dictionary<string, string> networks = null)
    {
		ServerTransportData transportData = new ServerTransportData();
		// Config id and version come from QueryServerVersionCallback, 0 before any reply, and the
		// language from LocMgr.
		transportData.URL = serverVersionString + string.Format("users/sync?target_id={0}&{1}&configId={2}&configVer={3}&lang={4}", playerId, GetSessionParams(), ConfigId, ConfigVersion, LocMgr.instance.Language);
		Dictionary<string, object> data = new Dictionary<string, object>();

		// networks, when given, is embedded as a JSON string under network, not as a nested
		// object.
		if (networks != null)
			data["network"] = JsonFx.Json.JsonWriter.Serialize(networks);

		data["eventHash"] = GlobalVars.EventSystemHash;
		data["eventAgeHash"] = GlobalVars.EventDetailHash;
		// GameDelay: Send configured game delay to server
		if (Singleton<GameDelayManager>.Instance.GetDelayTime() > 0) {
			data ["delayTime"] = Singleton<GameDelayManager>.Instance.GetDelayTime().ToString();
		}
		transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
		transportData.RequestType = RequestType.POST;
        // Sent through SyncRequest on the SYNC queue with RetryForever and the standard timeout.
        transportData.QueueType = ServerTransportQueueType.SYNC;
        transportData.RetryForever = true;
        transportData.RequestTimeoutTime = GlobalVars.STANDARD_REQUEST_TIMEOUT_TIME;
        // Send the request
		m_transport.SyncRequest(transportData, callback);
	}

    /// <summary>
    /// The same key name carries two ids: target_id in the query is the attacker (curPlayer), and
    /// target_id in the body is the defender as a string. Queued with RetryForever.
    /// </summary>
    public void TryToStartAttack(PlayerID curPlayer, PlayerID playerToAttack, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/attack_request?target_id={0}&{1}", curPlayer.id, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("target_id", playerToAttack.id.ToString());

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        transportData.RetryForever = true;
        transportData.RequestTimeoutTime = GlobalVars.STANDARD_REQUEST_TIMEOUT_TIME;

        // Send the request
        m_transport.EnqueueRequest(transportData, callbacks);
    }

    /// <summary>
    /// Posts the caller's object with SNC auth data, queued with RetryForever and the standard
    /// timeout.
    /// </summary>
    public void UnlockPeopleForAttack(PlayerID id, object jsonSerializableObject, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("users/unlock?target_id={0}&{1}", id.id, GetSessionParams());
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(jsonSerializableObject);
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;

        // Send the request
        transportData.RetryForever = true;
        transportData.RequestTimeoutTime = GlobalVars.STANDARD_REQUEST_TIMEOUT_TIME;
        m_transport.EnqueueRequest(transportData, callbacks);
    }

    // Update is called once per frame
    public void Update()
    {
        // Forwards the per-frame tick to the transport. There is no null check here, so
        // InitDataTransfer must have run.
        m_transport.Update();
    }

    /// <summary>
    /// Same body and auth fields as CreateAlliance, with the alliance id from clanId in the query.
    /// </summary>
    public void UpdateAlliance(Clan2 alliance, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/update?alliance_id={0}&isMobile={1}&{2}", alliance.clanId, m_isMobileDevice, GetSessionParams());
        var blobData = (Dictionary<string, object>)alliance.GetSaveData();
        string blobAsString = JsonFx.Json.JsonWriter.Serialize(blobData);
        transportData.StringData = "data=" + blobAsString;
        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().player.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;
        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Same fields as SaveAllianceRaidMap except that the blob is left out.
    /// </summary>
    public void UpdateAllianceRaidMap(ClanRaidMapModel model, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("alliance/raidupdate?alliance_id={0}&isMobile={1}&{2}", model.clanId, m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("map", model.raidMap);
        data.Add("lastPlayerActiveId", model.lastPlayerActive == null ? 0 : model.lastPlayerActive.id);
        data.Add("lastTimeActive", model.lastTimeActive);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Same body as InsertMasterRaidMap, posted to raid/update.
    /// </summary>
    public void UpdateMasterRaidMap(string name, object blob, ServerCallbacks callbacks)
    {
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = serverVersionString + string.Format("raid/update?isMobile={0}&{1}", m_isMobileDevice, GetSessionParams());

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("name", name);
        data.Add("blob", blob);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    /// <summary>
    /// Posts a store receipt with m_uuid as text, queued with RetryForever and SNC auth data. If
    /// serverVersionString is still empty, the callback's dataReturnedCallback is first handed a
    /// synthetic {"status_code":400} payload.
    /// </summary>
    public void VerifyReceipt(string receiptData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        if (string.IsNullOrEmpty(serverVersionString))
        {
            transportData.StringData = "{\"status_code\":400}";
            callbacks.dataReturnedCallback(transportData);
        }
        transportData.URL = serverVersionString + string.Format("google_verify?{0}&np=1", GetSessionParams());
        Debug.Log("purse url: " + transportData.URL);

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", m_uuid.ToString());
        data.Add("receipt", receiptData);

        string tempData = JsonFx.Json.JsonWriter.Serialize(data);
        transportData.StringData = "data=" + tempData;

        transportData.RequestType = RequestType.POST;
        transportData.SendsSNCServerAuthData = true;
        transportData.SNCAuthPlayerId = Main.GetInstance().pm.id.id;
        transportData.SNCAuthPlayerModel = Main.GetInstance().pm;

        // Send the request
        transportData.RetryForever = true;
        transportData.RequestTimeoutTime = GlobalVars.STANDARD_REQUEST_TIMEOUT_TIME;
        m_transport.EnqueueRequest(transportData, callbacks);
    }

    //TELRILIO WorldWar
    public void WarDataRequestTest(long allianceId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        // Builds a C2S_WAR_DATA_REQUEST from scratch with the user and alliance ids and
        // currentDataFrame -1.
        transportData.URL = GetWorldWarBaseURL();
        transportData.AbsolutePath = true;


        long userId = Main.GetInstance().player.id.id;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", userId);
        data.Add("alliance_id", allianceId);
        data.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        data.Add("msg_subtype", "C2S_WAR_DATA_REQUEST");
        data.Add("currentDataFrame", -1);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Builds a C2S_ALLIANCE_WAR_HISTORY_REQUEST from scratch with the user and alliance ids.
    /// </summary>
    public void WorldWarAllianceHistoryTest(long allianceId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = GetWorldWarBaseURL();
        transportData.AbsolutePath = true;

        long userId = Main.GetInstance().player.id.id;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", userId);
        data.Add("alliance_id", allianceId);
        data.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        data.Add("msg_subtype", "C2S_ALLIANCE_WAR_HISTORY_REQUEST");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Sends a server-to-server attack report with fixed sample values for defender, stars, stolen
    /// resources, damage and metadata; only the attacker and the war id vary.
    /// </summary>
    public void WorldWarAttackReportTest(int warId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = GetWorldWarBaseURL();
        transportData.AbsolutePath = true;

        long userId = Main.GetInstance().player.id.id;
        long defenderId = 10299;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("server_id", 1);
        data.Add("attacker_id", userId);
        data.Add("war_id", warId);
        data.Add("defender_id", defenderId);
        data.Add("star_score", 5);
        data.Add("food_stolen", 1000);
        data.Add("gold_stolen", 2000);
        data.Add("oil_stolen", 500);
        data.Add("damage_amt_dealt", 100);
        data.Add("metadata", "BLAH");
        data.Add("msg_type", "MESSAGE_TYPE_SERVER_TO_SERVER");
        data.Add("msg_subtype", "S2S_ATTACK_REPORT");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    public void WorldWarCompleteTest(int warId, long allianceId, ServerCallbacks callbacks)
    {
        // Sends five debug messages in a fixed order: update, attack report, war data, update
        // again, result. Thread.Sleep(2000) blocks the calling thread between them, about 8
        // seconds in total, and all replies go to the same callbacks.
        WorldWarUpdateTest(warId, true, callbacks);

        Thread.Sleep(2000);

        WorldWarAttackReportTest(warId, callbacks);

        Thread.Sleep(2000);

        WarDataRequestTest(allianceId, callbacks);

        Thread.Sleep(2000);

        WorldWarUpdateTest(warId, true, callbacks);

        Thread.Sleep(2000);

        WorldWarResultTest(warId, callbacks);
    }


    /// <summary>
    /// target_id comes from the world-war HUD's swap window controller, so that window and its
    /// WorldWarSwapWinController component must exist when this is called.
    /// </summary>
    public void WorldWarDonateTroops(int warID, string territoryID, List<TroopModel> donations, ServerCallbacks callbacks)
    {

        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();

        transportData.URL = GetWorldWarBaseURL();
        transportData.AbsolutePath = true;

        long userId = Main.GetInstance().player.id.id;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", userId);
        data.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
        data.Add("warId", warID);
        data.Add("territory_id", territoryID);
        data.Add("target_id", WinMgr.GetInstance().worldWarHud.swapWin.GetComponent<WorldWarSwapWinController>().GetSelectPlayerId());

        // One slot per donation in list order, each filled by TroopModel.GetSaveObject; an empty
        // list is sent as [].
        Dictionary<string, object>[] troops = new Dictionary<string, object>[donations.Count];
        int idx = 0;
        foreach (TroopModel troop in donations)
        {
            troops[idx] = troop.GetSaveObject();
            ++idx;
        }
        data.Add("donated_troops", troops);
        data.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        data.Add("msg_subtype", "C2S_TROOP_DONATION");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarWorldWarDonateTroops................................................:" + "C2S_TROOP_DONATION");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_SWAP_TERRITORIES and the same
    /// duplicate-key rule.
    /// </summary>
    public void WorldWarDoSwap(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_SWAP_TERRITORIES");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarWorldWarDoSwap................................................:" + "C2S_SWAP_TERRITORIES");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    public void WorldWarMaintenanceModeTest(Dictionary<string, object> msgData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        // Adds server_id 0 and a server-to-server type to the caller's dictionary, so these keys
        // must not already be in it.
        msgData.Add("server_id", 0);
        msgData.Add("msg_type", "MESSAGE_TYPE_SERVER_TO_SERVER");
        msgData.Add("msg_subtype", "S2S_UPDATE_MAINTENANCE_MODE");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(msgData);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Builds a debug request for an alliance's matchmaking values from scratch and posts it to
    /// GetWorldWarBaseURL.
    /// </summary>
    public void WorldWarMatchmakingValuesRequest(long allianceId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = GetWorldWarBaseURL();
        transportData.AbsolutePath = true;


        long userId = Main.GetInstance().player.id.id;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", userId);
        data.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        data.Add("msg_subtype", "C2S_DEBUG_GET_ALLIANCE_MATCHMAKING_VALUES");
        data.Add("alliance_id", allianceId);

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarWorldWarMatchmakingValuesRequest................................................:" + "C2S_DEBUG_GET_ALLIANCE_MATCHMAKING_VALUES");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_REPORT_ATTACK and the same
    /// duplicate-key rule.
    /// </summary>
    public void WorldWarReportAttack(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_REPORT_ATTACK");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarWorldWarReportAttack................................................:" + "C2S_REPORT_ATTACK");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    /// <summary>
    /// Same wwURL flow as CancelWorldWarSearch, with subtype C2S_ATTACK_INITIATED and the same
    /// duplicate-key rule.
    /// </summary>
    public void WorldWarRequestAttackLock(Dictionary<string, object> allianceData, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        transportData.URL = m_initValues.wwURL;
        transportData.AbsolutePath = true;

        allianceData.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        allianceData.Add("msg_subtype", "C2S_ATTACK_INITIATED");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(allianceData);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarWorldWarRequestAttackLock................................................:" + "C2S_ATTACK_INITIATED");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    public void WorldWarResultTest(int warId, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();
        // A fixed absolute URL written into the code, not GetWorldWarBaseURL or wwURL, so this
        // request ignores the configured servers.
        transportData.URL = "http://203.0.113.10:8080/worldwar/v1/hitme";
        transportData.AbsolutePath = true;


        long userId = Main.GetInstance().player.id.id;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", userId);
        data.Add("war_id", warId);
        data.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        data.Add("msg_subtype", "C2S_WAR_RESULT");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    public void WorldWarUpdateRequestMessage(int warID, string territoryID, string newMessage, PlayerModel pm, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();

        transportData.URL = GetWorldWarBaseURL();
        transportData.AbsolutePath = true;

        long userId = Main.GetInstance().player.id.id;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("user_id", userId);
        data.Add("warId", warID);
        data.Add("territory_id", territoryID);
        // The message is passed through Util.TotallyEscape before serialization.
        data.Add("donation_message", Util.TotallyEscape(newMessage));
        // e.g. a maximum DONATE stat of 20 plus an extra cap of 5 gives donation_cap 25.
        data.Add("donation_cap", pm.GetTotalMaxStat(TagEnum.DONATE) + pm.GetExtraDonationCap());
        data.Add("msg_type", "MESSAGE_TYPE_CLIENT_TO_SERVER");
        data.Add("msg_subtype", "C2S_SET_DONATION_REQUEST");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        //For Debugging
        Debug.Log("WarWorldWarUpdateRequestMessage................................................:" + "C2S_SET_DONATION_REQUEST");

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    public void WorldWarUpdateTest(int warId, bool forceStateTransition, ServerCallbacks callbacks)
    {
        // Example client call to sample TELRILIO REST server
        ServerTransportData transportData = new ServerTransportData();

        transportData.URL = GetWorldWarBaseURL();
        transportData.AbsolutePath = true;

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("server_id", 1);
        data.Add("war_id", warId);
        // force_next_state is added only when true; false leaves the key out instead of sending
        // false.
        if (forceStateTransition == true)
            data.Add("force_next_state", true);
        data.Add("msg_type", "MESSAGE_TYPE_SERVER_TO_SERVER");
        data.Add("msg_subtype", "S2S_DEBUG_UPDATE_WAR");

        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        transportData.RequestType = RequestType.POST;

        // Send the request
        m_transport.SendRequest(transportData, callbacks, false, true);
    }

    public void iOSRemoteNotificationPushToken(string token, ServerCallbacks callbacks)
    {
        // Registers the push token; user_id is Main.GetInstance().pid, not m_uuid.
        var urlstring = string.Format("v1/remoteNotification/pushToken?{0}", GetSessionParams());
        var transportData = new ServerTransportData
        {
            URL = urlstring,
            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["user_id"] = Main.GetInstance().pid;
        data["user_remote_token"] = token;
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void AccountServerQuickReg(ServerCallbacks callbacks)
    {
        // The account-server calls below are GETs to SDK's accountServerUri plus a path, with no
        // version prefix or session parameters. Here the channel, app and uuid values from SDK go
        // in the query as given.
        string paramsStr = string.Format("/User/quickReg?channel_id={0}&app_id={1}&uuid={2}", SingletonMono<SDK>.Instance.getChannelID(), SingletonMono<SDK>.Instance.getAppID(), SingletonMono<SDK>.Instance.getUuid());
        ServerTransportData data = new ServerTransportData
        {
            URL = string.Format("{0}{1}", SingletonMono<SDK>.Instance.accountServerUri,paramsStr),
            RequestType = RequestType.GET
        };
        m_transport.SendRequest(data, callbacks, false, true);
    }

    public void AccountServerAldeniaLogin(string name, string password, ServerCallbacks callbacks)
    {
        string paramsStr = string.Format("/User/login?uname={0}&password={1}", WWW.EscapeURL(name), WWW.EscapeURL(password));

        ServerTransportData data = new ServerTransportData
        {
            URL = string.Format("{0}{1}", SingletonMono<SDK>.Instance.accountServerUri, paramsStr),
            RequestType = RequestType.GET
        };
        // The logged URL contains the name only, so the password stays out of the log.
        Debug.LogError("URL:" + string.Format("{0}/User/login?uname={1}", SingletonMono<SDK>.Instance.accountServerUri, name));
        m_transport.SendRequest(data, callbacks, false, true);
    }

    public void AccountServerBlindCheck(string type, string id, ServerCallbacks callbacks)
    {
        // The platform id is URL-escaped and lang is fixed at zh.
        string paramsStr = string.Format("/user/bindingCheck?plat_type={0}&plat_uid={1}&lang=zh", type, WWW.EscapeURL(id));
        ServerTransportData data = new ServerTransportData
        {
            URL = string.Format("{0}{1}", SingletonMono<SDK>.Instance.accountServerUri, paramsStr),
            RequestType = RequestType.GET
        };
        m_transport.SendRequest(data, callbacks, false, true);
    }

    public void AccountServerChangeEmailPassword(string email ,string oldPassword ,string newPassword, ServerCallbacks callbacks)
    {
        // All three values are URL-escaped, and lang is fixed at zh.
        string paramsStr = string.Format("/user/modifyEmail?email={0}&old_pwd={1}&new_pwd={2}&lang=zh", WWW.EscapeURL(email), WWW.EscapeURL(oldPassword), WWW.EscapeURL(newPassword));
        ServerTransportData data = new ServerTransportData
        {
            URL = string.Format("{0}{1}", SingletonMono<SDK>.Instance.accountServerUri, paramsStr),
            RequestType = RequestType.GET
        };
        m_transport.SendRequest(data, callbacks, false, true);
    }

    public void AccountServerBlindAccount(string userid, string token , string platType, string platUid, string platUname, ServerCallbacks callbacks)
    {
        // Platform uid and name are URL-escaped, and lang is fixed at zh.
        string paramsStr = string.Format("/user/binding?lt_userid={0}&lt_token={1}&plat_type={2}&plat_uid={3}&plat_uname={4}&lang=zh",userid, token ,platType, WWW.EscapeURL(platUid), WWW.EscapeURL(platUname));

        ServerTransportData data = new ServerTransportData
        {
            URL = string.Format("{0}{1}", SingletonMono<SDK>.Instance.accountServerUri, paramsStr),
            RequestType = RequestType.GET
        };
        m_transport.SendRequest(data, callbacks, false, true);
    }

    public void AccountServerLogin(string platUid, string platType, string platUname, ServerCallbacks callbacks)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["userID"] = platUid;
        dict["Username"] = platUname;
        dict["version"] = "1";
        // plat_data is escaped JSON, e.g. uid "123" and name "bob" give
        // {"userID":"123","Username":"bob","version":"1"} before escaping.
        string paramsStr = string.Format("/user/platlogin?plat_data={0}&app_id={1}&uuid={2}&plat_type={3}&channel_id={4}", WWW.EscapeURL(JsonFx.Json.JsonWriter.Serialize(dict)), SingletonMono<SDK>.Instance.getAppID(), SingletonMono<SDK>.Instance.getUuid(), platType, SingletonMono<SDK>.Instance.getChannelID());
        ServerTransportData data = new ServerTransportData
        {
            URL = string.Format("{0}{1}", SingletonMono<SDK>.Instance.accountServerUri, paramsStr),
            RequestType = RequestType.GET
        };
        m_transport.SendRequest(data, callbacks, false, true);
    }

    public void iOSChangeRemoteNotification(string notificationId, string message, DateTime time, bool isAdd, ServerCallbacks callbacks)
    {
        var urlstring = string.Format("v1/remoteNotification/changeNotification?{0}", GetSessionParams());
        var transportData = new ServerTransportData
        {
            URL = urlstring,
            RequestType = RequestType.POST
        };
        var data = new Dictionary<string, object>();
        data["notificationId"] = notificationId;
        data["user_id"] = Main.GetInstance().pid;
        // isAdd true sends "Add"; false sends "Cancel".
        data["notification_action"] = isAdd ? "Add" : "Cancel";
        data["notification_message"] = message;
        // 24-hour clock with seconds and no time-zone marker; the DateTime is formatted as given,
        // without conversion.
        data["notification_time"] = time.ToString("yyyy-MM-dd HH:mm:ss");
        transportData.StringData = "data=" + JsonFx.Json.JsonWriter.Serialize(data);
        m_transport.SendRequest(transportData, callbacks, false, false);
    }

    public void doGetUserVipLevel(ServerCallbacks callbacks)
    {
        // GET with only the session parameters in the query.
        var urlstring = string.Format("v1/account/getVipByUid?{0}", GetSessionParams());
        var transportData = new ServerTransportData
        {
            URL = urlstring,
            RequestType = RequestType.GET
        };
        m_transport.SendRequest(transportData, callbacks, false, false);
    }
}
