using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using Cyletix.Chat;

    namespace Cyletix.Chat.Private
    {
        internal class Manager
        {
            private static Manager _instance;

            private string _deviceId;

        private Session _currentSession;

        public Manager() { }


        /// <summary>
        /// Add a fulfillment to a troop/speedup request that is stored in a message. The message needs
        /// to have the requesterId and use the requesterTime in order to successfully queue the 
        /// fulfilment.
        /// </summary>
        /// <param name="requesterId">The user who requested a troop or speedup</param>
        /// <param name="requesterTime">The time of the message where the troop/speedup request was made</param>
        /// <param name="channelId">The chatId of the message</param>
        /// <param name="messageType">The type of message, STANDARD, TROOP_REQUEST, or SPEED_UP_REQUEST</param>
        /// <param name="amount">The number of speedup or troops that is being given from the user, can be 0 if no speedup or troops</param>
        /// <param name="fulfillment">The type of speedup being applied as a fulfillment</param>
        /// <param name="callback">Returns a successful check</param>
        internal void AddFulfillment(String requesterId, String requesterTime, String channelId, String messageType, String amount, String fulfillment, Action<Dictionary<string,object>> callback)
        {
            // The shim casts the untyped server result to the caller's type, so a mismatched
            // result throws InvalidCastException in the callback.
            Manager.ActionShim<Dictionary<string, object>> actionObj = new Manager.ActionShim<Dictionary<string, object>>(callback);
            // Values are sent unescaped, so an '&' in any of them splits the form field.
            string data = "requesterId=" + requesterId + "&requesterTime=" + requesterTime + "&channelId=" + channelId + "&messageType=" + messageType + "&amount=" + amount + "&fulfillment=" + fulfillment;
            this._currentSession.NetRequest(Session.RequestType.addFulfillment, "POST", "/chat/fulfillment", new Action<object>(actionObj.Callback), null, data, 0);
        }

        /// <summary>
        /// Change the time stamp on a message with the chat server. This is the callback provided by the
        /// method BumpMessage in the CTChat class
        /// </summary>
        /// <param name="channelId">The chatId of the message</param>
        /// <param name="messageType">The type of message, STANDARD, TROOP_REQUEST, or SPEED_UP_REQUEST</param>
        /// <param name="oldTime">The time of the message that that the user wants to bum_</param>
        /// <param name="newTime"> The new time of the message, which gives it its new position in the list </param>
        /// <param name="maxCapaty">The maximum capacity a user can have in their inbox, if full auto delete with occour</param>
        /// <param name="callback">A callback for when the bump is complete, returns a bool for success</param>
        internal void BumpMessage(string channelId, string messageType, string oldTime, string newTime, int maxCapaty, Action<bool> callback)
        {
            Manager.ActionShim<bool> actionObj = new Manager.ActionShim<bool>(callback);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["messageType"] = messageType;
            dic["oldTime"] = oldTime;
            dic["newTime"] = newTime;
            // The key is spelled "maxCapaty" and must match what the server reads.
            dic["maxCapaty"] = maxCapaty;
            dic["channelId"] = channelId;
            String data = "data=" + JsonWriter.Serialize(dic);
            // This goes out as a deleteMessage request type against the bump path, so results are
            // handled like a delete.
            this._currentSession.NetRequest(Session.RequestType.deleteMessage, "POST", "/chat/bump", new Action<object>(actionObj.Callback), channelId, data, 0); ;
        }

        /// <summary>
        /// Deletes a message with the chat server, this is the callback given by CTChat's DeleteMessage
        /// method.
        /// </summary>
        /// <param name="channelId">The chatId of the message</param>
        /// <param name="messageType">The type of message, STANDARD, TROOP_REQUEST, or SPEED_UP_REQUEST</param>
        /// <param name="time">The time of the message to be deleted</param>
        /// <param name="callback">A callback for when the bump is complete, returns a bool for success</param>
        internal void DeleteMessage(string channelId, string messageType, string time, Action<bool> callback)
        {
            Manager.ActionShim<bool> actionObj = new Manager.ActionShim<bool>(callback);
            // The message is identified by channel, type and time together.
            string data = "channelId=" + channelId + "&messageType=" + messageType + "&time=" + time;
            this._currentSession.NetRequest(Session.RequestType.deleteMessage, "POST", "/chat/delete", new Action<object>(actionObj.Callback), null, data, 0); ;
        }


        internal void GetContent(string key, Action<String,ArrayList> callback)
        {
            
        }

      

        /// <summary>
        /// Handles Callback for a GetMessages call from Manager instance
        /// </summary>
        /// <param name="callback">Callback function for the given query</param>
        internal void getMessages (string channelId, Action<AllNewMessages> callback)
        {
            Manager.ActionShim<AllNewMessages> actionObj = new Manager.ActionShim<AllNewMessages>(callback);
            string data = "channelId=" + channelId;
            // The debug flag chooses between the two server path layouts, for fetching and for
            // sending alike.
            if(LtDebugObject.Instance.UseNewChatURL)
            {
                this._currentSession.NetRequest(Session.RequestType.getMessages, "GET", "/chat/update", new Action<object>(actionObj.Callback), channelId, data, 0);
            }
            else
            {
                this._currentSession.NetRequest(Session.RequestType.getMessages, "GET", "/chat/channels", new Action<object>(actionObj.Callback), channelId, data, 0);
            }
        }


        /// <summary>
        /// Called by the CTChat instance at the start of the application to set up a session.
        /// </summary>
        /// <param name="app_id">A obfuscated version of the app id</param>
        /// <param name="serverUrl">The domain name of the chat server</param>
        internal void Init(string app_id, string serverUrl, ServerNXMREST server)
        {
            // The device id is fetched only once per manager.
            if (_deviceId == null)
            {
                _deviceId = PlatformInterface.Instance.GetDeviceID();
            }

            // Init must run before any other request, since each one uses this session.
            this._currentSession = new Session(serverUrl, app_id, server);
        }


        /// <summary>
        /// Sends a message to a channel
        /// </summary>
        /// <param name="message">The IMessage that will be sent to the server.</param>
        /// <param name="callback">Callback function which tells whether or not the operation was successful.</param>
		internal void SendMessage(IMessage message, Action<bool> callback)
        {
            Manager.ActionShim<bool> actionObj = new Manager.ActionShim<bool>(callback);
            string data = CTChat.IMessageToStringData(message);
            if (LtDebugObject.Instance.UseNewChatURL)
            {
                this._currentSession.NetRequest(Session.RequestType.sendMessage, "POST", "/chat/send", new Action<object>(actionObj.Callback), null, data, 0);
            }
            else
            {
                this._currentSession.NetRequest(Session.RequestType.sendMessage, "POST", "/chat/channels", new Action<object>(actionObj.Callback), null, data, 0);
            }
        }



        /// <summary>
        /// New user is created and/or user information is updated.
        /// </summary>
        /// <param name="userId">The user who should receive the messages</param>
        /// <param name="username">The name of the user </param>
        /// <param name="password">The password for the user</param>
        /// <param name="channelId">The current channel the user is connected too</param>
        /// <param name="language">The language of the user</param>
        /// <param name="callback">Returns a list of new uhc messages</param>
        internal void SetUser(long userId, string username, string password, string channelId, string language, Action<List<IMessage>> callback)
        {
            Manager.ActionShim<List<IMessage>> actionObj = new Manager.ActionShim<List<IMessage>>(callback);
            // The session gets the credentials before the request is issued.
            this._currentSession.setUser(userId, password);

            // The old path takes plain form fields, the new one a JSON "data" field; both carry
            // the same five values.
            string data = "userId=" + userId + "&username=" + Uri.EscapeDataString(username ?? "") + "&password=" + Uri.EscapeDataString(password ?? "") + "&channelId=" + channelId + "&language=" + language;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("userId", userId);
            dic.Add("username", username);
            dic.Add("password", password);
            dic.Add("channelId", channelId);
            dic.Add("language", language);
            String data2 = "data="+JsonWriter.Serialize(dic);
            if (LtDebugObject.Instance.UseNewChatURL)
            {
                this._currentSession.NetRequest(Session.RequestType.createUserIfNotExists, "POST", "/chat/get", new Action<object>(actionObj.Callback), null, data2, 0);
            }
            else
            {
                this._currentSession.NetRequest(Session.RequestType.createUserIfNotExists,"POST","/chat/users", new Action<object>(actionObj.Callback), null,data, 0);
            }
        }

        internal void StopEverything()
        {
            // Setting stop only flags the session; it does not clear it.
            if(this._currentSession != null)
                this._currentSession.stop = true;
			
            
        }

        public void Update()
        {
            if (this._currentSession != null)
            {
                this._currentSession.Update();
            }
        }

        #region Properties 


        internal Session currentSession
        {
            get { return this._currentSession; }
            set { this._currentSession = value; }
        }

        internal string deviceId
        {
            get { return this._deviceId; }
            set { this._deviceId = value; }
        }

        internal static Manager Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }
        #endregion

        /// <summary>
        /// Adapts a typed callback to the untyped Action of object that the session accepts.
        /// </summary>
        private class ActionShim<T>
        {
            private Action<T> m_action;

            public ActionShim(Action<T> action)
            { this.m_action = action; }

            public void Callback(object obj)
            { this.m_action((T)obj); }
        }
    }
}
