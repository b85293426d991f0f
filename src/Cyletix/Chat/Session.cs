/*
 * Sends chat requests to a REST server and turns each reply into a typed result for the caller's
 * callback. NetRequest packs the request type, path, body, callback and reference data into a
 * GenericRequestState. It hands that state to the server object, together with the stored
 * credentials and handleResponse as the completion handler. handleResponse parses the JSON with
 * JsonFx and picks a branch by the stored request type; a 401 status, an empty poll or a parse
 * error each take their own path. setUser should run before requests that need credentials, and
 * setting stop halts any later sending. NumericFormatter adds thousands-separated number
 * formatting in the localization culture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyletix.Chat
{
    public class Session
    {
        /// <summary>
        /// The value stored with each request picks the branch of handleResponse that parses its
        /// reply, and so the type the callback receives.
        /// </summary>
        public enum RequestType
        {
            createChannel,
            getLanguages,
            createUser,
            createUserIfNotExists,
            sendMessage,
            bumpMessage,
            deleteMessage,
            poll,
            getUserChannels,
            getMessages,
            getAllMessages,
            joinChannel,
            findChannel,
            leaveChannel,
            findUsers,
            inviteToChannel,
            getUserInfo,
            getInvites,
            addFulfillment,
            getFulfillments,
            getFulfillmentUpdates,
        }

        /// <summary>
        /// Returned by getBaseUrl and passed as the base URL of every request sent through
        /// NetRequest.
        /// </summary>
        public string serverHostname;
        public string appId;

        /// <summary>
        /// Set by setUser or by a successful createUser reply, and read at send time, so a change
        /// affects only requests issued afterwards.
        /// </summary>
        private string userId;
        private string username;
        private string password;

        private string realm;
        private string nonce;
        private string qop;
        private string cnonce;
        private DateTime cnonceDate;
        private int nc;

        //when the app is quitting & destroyed, all pending network requests should stop
        private bool stopEverything;
        /// <summary>
        /// Every request leaves through this object's SendChatRequest, which later calls
        /// handleResponse with the reply.
        /// </summary>
        private ServerNXMREST m_server;	// access underlying REST server

        /// <summary>
        /// stopEverything starts false, so requests go out until the stop property is set.
        /// </summary>
        public Session(string serverUrl, string appId, ServerNXMREST server)
        {
            serverHostname = serverUrl;
            this.appId = appId;
            m_server = server;
            stopEverything = false;
        }


        /// <summary>
        /// A message counts as unseen only when all three checks pass: strictly newer than the last
        /// seen time, not sent by the local player, and chat window closed. For example, with last
        /// seen time T, a message at T+1 from another player raises the count by one, while one at
        /// exactly T, or one arriving with chat open, adds nothing.
        /// </summary>
        private void FlagNewMessages(IMessage message)
        {
            if (message.GetMessage().time > Main.GetInstance().pm.GetLastMessageSeenTime() &&
                message.GetMessage().messangerId != Main.GetInstance().player.id.id &&
                !WinMgr.GetInstance().IsChatOpen())
            {
                WinMgr.GetInstance().IncrementUnseenClanMessageCount();
            }
        }

        #region getters

        // login
        public string getBaseUrl()
        {
            return serverHostname;
        }

        public string getPassword()
        {
            return password;
        }
        #endregion

        public string getUserId()
        {
            return userId;
        }

        /// <summary>
        /// Runs once per completed request and answers its callback with a parsed value, or with
        /// null or false on failure; a 401 reply is the one case that gets no answer.
        /// </summary>
        private void handleResponse(ChatServerData serverData)
        {
            GenericRequestState request = serverData.state;
            try
            {
                // Parsed before success is checked, so a 401 status inside a dictionary reply is
                // caught on both successful and failed replies.
                object data = JsonFx.Json.JsonReader.Deserialize(serverData.data);
                // The type must match exactly, so replies whose top level is an array skip the
                // status check and go straight to the branches.
                if (data != null && data.GetType().Equals(typeof(Dictionary<string, object>)))
                {
                    Dictionary<string, object> dict = (Dictionary<string, object>)data;
                    object code = null;
                    if (dict.TryGetValue("status_code", out code))
                    {
                        // The unboxing cast needs status_code stored as an int; any other boxed
                        // type throws and ends in the catch block.
                        if ((int)code == 401)
                        {
                            // The popup text joins a localized error, a localized label and the
                            // player id, so the player can quote the id.
                            string msg = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_oos") + "\n" +
                                Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
                            // Confirming the popup calls SoftReset; the last argument passes null
                            // for the remaining parameter.
                            WinMgr.GetInstance().ShowConfirmPopup(
                                Main.GetInstance().miscMessagesMgr.GetWithLoc("error_oos_title"),
                                msg,
                                Main.GetInstance().SoftReset,
                                Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"),
                                null);

                            Analytics.GetEvent<ErrorEvent>(null).Error("oos", string.Empty, string.Empty);

                            // Returning here means the caller's callback is never called for this
                            // request, and the global flag records the persistence error.
                            GlobalVars.inPersistenceError = true;
                            return;
                        }
                    }
                }
                
                //call the respective return functions
                if (request.getRequestType() == RequestType.createChannel)
                {
                    if (serverData.success)
                    {
                        // The reply must hold channel_id and channel_name; a missing key throws,
                        // and the catch then answers null.
                        Dictionary<string, object> resp = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        string channelId = resp["channel_id"].ToString();
                        string channelName = resp["channel_name"].ToString();
                        CTChat.Channel chan = new CTChat.Channel(channelId, channelName);
                        request.getCallback()(chan);
                    }
                    else
                    {
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.getLanguages)
                {
                    if (serverData.success)
                    {
                        // Each entry of the JSON array becomes a language string through ToString.
                        List<object> respList = (List<object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        List<string> languages = new List<string>();
                        foreach (object d in respList)
                        {
                            languages.Add(d.ToString());
                        }
                        request.getCallback()(languages);
                    }
                    else
                    {
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.createUser)
                {
                    if (serverData.success)
                    {
                        Dictionary<string, object> resp = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        // userId is stored before the callback runs, so any request the callback
                        // sends already carries the new id.
                        userId = resp["user_id"].ToString();
                        request.getCallback()(userId);
                    }
                    else
                    {
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.createUserIfNotExists)
                {
                    if (serverData.success)
                    {
                        // This branch and getMessages read the array as object[] while others cast
                        // to List<object>, so each relies on the exact type JsonFx produces for
                        // that reply.
                        object[] respList = (object[])JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        List<IMessage> messages = new List<IMessage>();

                        // The unseen counter is reset before the loop, so the count reflects only
                        // the messages in this reply.
                        WinMgr.GetInstance().laypWin.InitUnseenClanMessageCount();

                        foreach (Dictionary<string, object> d in respList)
                        {
                            IMessage message = CTChat.DictionaryToIMessage(d);
                            messages.Add(message);
                            FlagNewMessages(message);
                        }

                        request.getCallback()(messages);
                    }
                    else
                    {
                        Debug.Log("create user, join channel, get all messages failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.sendMessage)
                {
                    // The sendMessage, bumpMessage, deleteMessage and inviteToChannel branches
                    // carry no reply data and map success straight to true or false.
                    if (serverData.success)
                    {
                        request.getCallback()(true);
                    }
                    else
                    {
                        request.getCallback()(false);
                    }
                }
                else if (request.getRequestType() == RequestType.bumpMessage)
                {
                    if (serverData.success)
                    {
                        request.getCallback()(true);
                    }
                    else
                    {
                        request.getCallback()(false);
                    }
                }
                else if (request.getRequestType() == RequestType.deleteMessage)
                {
                    if (serverData.success)
                    {
                        request.getCallback()(true);
                    }
                    else
                    {
                        request.getCallback()(false);
                    }
                }
                else if (request.getRequestType() == RequestType.poll)
                {
                    if (serverData.success)
                    {
                        // The reply maps keys to counts; each value goes through int.Parse of its
                        // text, so a non-numeric value throws into the catch.
                        Dictionary<string, object> hashMap = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        Dictionary<string, int> parsedHashMap = new Dictionary<string, int>();
                        foreach (string key in hashMap.Keys)
                        {
                            parsedHashMap.Add(key, int.Parse(hashMap[key].ToString()));
                        }
                        // An empty map means the poll ended with no changes, so the same request
                        // is sent again with the same callback, reference data and body, and the
                        // caller hears nothing until a non-empty reply or a failure. The retry
                        // number is not passed and falls back to 0, and the resend obeys the stop
                        // flag, which ends the loop.
                        if (hashMap.Count == 0)
                        {
                            //if poll timesout because of no changes, poll again!
                            NetRequest(request.getRequestType(), request.getMethod(), request.getRestPath(), request.getCallback(), request.getReferenceData(), request.getData());
                        }
                        else
                        {
                            request.getCallback()(parsedHashMap);
                        }
                    }
                    else
                    {
                        Debug.Log("poll failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.getUserChannels)
                {
                    if (serverData.success)
                    {
                        List<object> respList = (List<object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        List<CTChat.Channel> channels = new List<CTChat.Channel>();
                        foreach (object o in respList)
                        {

                            Dictionary<string, object> d = (Dictionary<string, object>)o;
                            channels.Add(new CTChat.Channel(d));
                        }
                        request.getCallback()(channels);
                    }
                    else
                    {
                        Debug.Log("get channels failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.getMessages)
                {
                    if (serverData.success)
                    {
                        DBG.Log("Get Messages returned: " + serverData.data, DBG.LogSeverity.INFO, DBG.Category.Server);
                        Dictionary<string, object> response = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        // The messages key must be present, or the indexer throws; a null or empty
                        // array is accepted and gives an empty list.
                        object[] messagesArr = (object[])response["messages"];
                        List<IMessage> messages = new List<IMessage>();
                        
                        // The counters are reset only when messages arrived, so an empty reply
                        // leaves the earlier unseen counts as they were.
                        if (messagesArr != null && messagesArr.Length > 0)
                        {
                            // Casting through object reinterprets the array; this succeeds only
                            // when the runtime array already has Dictionary<string, object>
                            // elements, and otherwise throws into the catch.
                            Dictionary<string, object>[] respList = (Dictionary<string, object>[])(object)messagesArr;
                            
                            WinMgr.GetInstance().laypWin.InitUnseenClanMessageCount();
                            // The world war HUD keeps its own unseen count, which is reset only
                            // while that HUD exists.
                            if (WinMgr.GetInstance().m_worldWarHud != null)
                            {
                                WinMgr.GetInstance().m_worldWarHud.InitUnseenClanMessageCount();
                            }

                            foreach (Dictionary<string, object> d in respList)
                            {
                                IMessage message = CTChat.DictionaryToIMessage(d);
                                messages.Add(message);
                                FlagNewMessages(message);
                            }
                        }

                        // All three fulfillment keys must exist in the reply, though their values
                        // may be null; they travel with the messages in one AllNewMessages object.
                        object[] fulfillments = (object[])response["myFulfillments"];
                        object[] upFulfillments = (object[])response["fulfillmentUpdates"];
                        object[] delFulfillments = (object[])response["fulfillmentDeletions"];
                        AllNewMessages func = new AllNewMessages(messages, fulfillments, upFulfillments, delFulfillments);

                        request.getCallback()(func);
                    }
                    else
                    {
                        Debug.Log("get messages failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.getAllMessages)
                {
                    if (serverData.success)
                    {
                        // Unlike createUserIfNotExists and getMessages, this branch converts
                        // messages without touching the unseen counters.
                        List<object> respList = (List<object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        List<IMessage> messages = new List<IMessage>();
                        foreach (object o in respList)
                        {
                            Dictionary<string, object> d = (Dictionary<string, object>)o;
                            messages.Add(CTChat.DictionaryToIMessage(d));
                        }
                        request.getCallback()(messages);
                    }
                    else
                    {
                        Debug.Log("get all messages failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.joinChannel)
                {
                    if (serverData.success)
                    {
                        // The reply body is ignored; the callback gets back the channel passed as
                        // reference data, which must be a CTChat.Channel or the cast throws.
                        CTChat.Channel chan = (CTChat.Channel)request.getReferenceData();
                        request.getCallback()(chan);
                    }
                    else
                    {
                        Debug.Log("join channel failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.findChannel)
                {
                    if (serverData.success)
                    {
                        // Each element is a one-entry object whose key is the channel id and whose
                        // value is the name. The key loop keeps the last key, so {"42":"General"}
                        // becomes Channel("42", "General"). An empty object leaves id null, and
                        // the lookup then throws into the catch.
                        List<object> respList = (List<object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        List<CTChat.Channel> channels = new List<CTChat.Channel>();
                        foreach (object o in respList)
                        {
                            Dictionary<string, object> d = (Dictionary<string, object>)o;
                            string id = null;
                            foreach (string key in d.Keys)
                            {
                                id = key;
                            }
                            string name = d[id].ToString();
                            channels.Add(new CTChat.Channel(id, name));
                        }
                        request.getCallback()(channels);
                    }
                    else
                    {
                        Debug.Log("finding channels failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.leaveChannel)
                {
                    if (serverData.success)
                    {
                        // As with joinChannel, the reference data channel, not the reply, goes
                        // back to the caller.
                        CTChat.Channel chan = (CTChat.Channel)request.getReferenceData();
                        request.getCallback()(chan);
                    }
                    else
                    {
                        Debug.Log("leaving channel failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.findUsers)
                {
                    if (serverData.success)
                    {
                        // Same one-entry id-to-name layout as findChannel, producing users instead
                        // of channels.
                        List<object> respList = (List<object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        List<CTChat.User> users = new List<CTChat.User>();
                        foreach (object o in respList)
                        {
                            Dictionary<string, object> d = (Dictionary<string, object>)o;
                            string id = null;
                            foreach (string key in d.Keys)
                            {
                                id = key;
                            }
                            string name = d[id].ToString();
                            users.Add(new CTChat.User(id, name));
                        }
                        request.getCallback()(users);
                    }
                    else
                    {
                        Debug.Log("finding users failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.inviteToChannel)
                {
                    if (serverData.success)
                    {
                        request.getCallback()(true);
                    }
                    else
                    {
                        request.getCallback()(false);
                    }
                }
                else if (request.getRequestType() == RequestType.getUserInfo)
                {
                    if (serverData.success)
                    {
                        // The whole reply object is handed to the CTChat.User constructor.
                        Dictionary<string, object> dict = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        CTChat.User user = new CTChat.User(dict);
                        request.getCallback()(user);
                    }
                    else
                    {
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.getInvites)
                {
                    if (serverData.success)
                    {
                        // The raw invite text is logged before parsing, and each array element
                        // must be an object for the Invite constructor.
                        string jsonString = serverData.data;
                        Debug.Log("invite list server response string " + jsonString);
                        List<object> respList = (List<object>)JsonFx.Json.JsonReader.Deserialize(jsonString);
                        List<CTChat.Invite> invites = new List<CTChat.Invite>();
                        foreach (object o in respList)
                        {
                            CTChat.Invite invite = new CTChat.Invite((Dictionary<string, object>)o);
                            invites.Add(invite);
                        }
                        request.getCallback()(invites);
                    }
                    else
                    {
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.addFulfillment)
                {
                    if (serverData.success)
                    {
                        // The parsed reply dictionary goes to the callback unchanged.
                        Dictionary<string, object> resp = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        request.getCallback()(resp);
                    }
                    else
                    {
                        Debug.Log("get fulfillments failed");
                        request.getCallback()(null);
                    }
                }
                else if (request.getRequestType() == RequestType.getFulfillments)
                {
                    if (serverData.success)
                    {
                        // The parsed list goes to the callback without conversion.
                        List<object> resp = (List<object>)JsonFx.Json.JsonReader.Deserialize(serverData.data);
                        request.getCallback()(resp);
                    }
                    else
                    {
                        Debug.Log("get fulfillments failed");
                        request.getCallback()(null);
                    }
                }
            }
            catch (Exception e)
            {
                // The raw reply text is appended to the log so the unreadable body can be
                // inspected.
                Debug.LogError(e.Source + "\t" + e.StackTrace + "\t" + e.Message + serverData.data);
                // A reply that cannot be read answers the caller as a failed request does; an
                // exception thrown by the callback itself is not answered a second time.
                if (Array.Find(new System.Diagnostics.StackTrace(e).GetFrames(), frame => frame.GetMethod() == request.getCallback().Method) == null)
                {
                    RequestType type = request.getRequestType();
                    // This matches the failure values of the success path: the four request types
                    // that answer with a bool get false, and all others get null.
                    request.getCallback()(type == RequestType.sendMessage || type == RequestType.bumpMessage || type == RequestType.deleteMessage || type == RequestType.inviteToChannel ? (object)false : null);
                }
            }
        }

        private void handleTimeout(object state, bool timedOut)
        {
        }

        /// <summary>
        /// Credentials are read when the request is made, and the retry number defaults to 0. Once
        /// stop is set, this returns before anything is sent and the callback is never called.
        /// </summary>
        internal void NetRequest(RequestType type, String method, String restPath, Action<object> callback, object referenceData, string data= null, int retryNumber=0)
        {
            if (stopEverything)
            {
                Debug.Log("application quit, stopping all net requests");
                return;
            }

            // The state keeps every argument, so handleResponse can choose its branch and the poll
            // branch can send the same request again.
            GenericRequestState state = new GenericRequestState(type, method, restPath, callback, retryNumber, referenceData, data);

            m_server.SendChatRequest(getBaseUrl(), state, getUserId(), getPassword(), handleResponse);
        }

        /// <summary>
        /// The numeric id is stored as decimal text, so 1234 becomes "1234" in later requests.
        /// </summary>
        public void setUser(long user_id, string password)
        {
            this.userId = user_id.ToString();
            this.password = password;
        }

        public void Update()
        {

        }

        /// <summary>
        /// Write-only property: true blocks every later NetRequest. handleResponse does not check
        /// the flag, so replies to requests already sent still reach their callbacks.
        /// </summary>
        public bool stop
        {
            set
            {
                stopEverything = value;
            }
        }
    }
}

/// <summary>
/// Extension methods that format with "N0", which gives group separators and no decimals, in the
/// culture held by LocMgr.instance. For example, 1234567 becomes "1,234,567" in a culture that
/// groups with commas, and the double 1234.6 is rounded to "1,235".
/// </summary>
public static class NumericFormatter
{
    public static string ToDelimitedString(this double i)
    {
        return i.ToString("N0", LocMgr.instance.cultureInfo);
    }

    public static string ToDelimitedString(this int i)
    {
        return i.ToString("N0", LocMgr.instance.cultureInfo);
    }

    public static string ToDelimitedString(this float i)
    {
        return i.ToString("N0", LocMgr.instance.cultureInfo);
    }

    // returns the original string if 'destructive' calls are made, i.e. parsing a decimal value
    public static string ToDelimitedString(this string s)
    {
        int i;
        // int.TryParse also fails for whole numbers outside the int range, such as "3000000000",
        // so those come back unchanged with a warning too.
        if (int.TryParse(s, out i))
        {
            return i.ToString("N0", LocMgr.instance.cultureInfo);
        }
        else
        {
            DBG.Log("Cannot convert non-numeric string to delmited string", DBG.LogSeverity.WARN);
            return s;
        }
    }
}
