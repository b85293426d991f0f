/*
 * Converts chat payloads between the dictionary form received from the server and typed objects,
 * and exposes a static entry point to the chat service. The nested User, Channel, Message, Invite
 * and Fulfillment classes read required keys from a Dictionary<string, object> in their
 * constructors. DictionaryToIMessage and IMessageToStringData map between dictionaries, IMessage
 * subclasses and a "data=" JSON body. The static request methods forward to the single
 * Manager.Instance, so Init must run before them. Update and IsInit work without an instance, and
 * OnApplicationQuit stops the session and clears the instance.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using System.Collections.Generic;
using Cyletix.Chat.Private;

namespace Cyletix.Chat
{
	/// <summary>
	/// Holds the payload types as nested classes together with static helpers; it keeps no state of
	/// its own, since all service state lives in Manager.Instance.
	/// </summary>
	public class CTChat
	{

		/// <summary>
		/// Message's dictionary constructor parses the "messageType" text against these names, so
		/// the value must be one of these three spellings (for example SPEEDUP_REQUEST, without a
		/// second underscore) or a number as text; an unknown name throws. DictionaryToIMessage
		/// parses against CoreMessage.Type instead.
		/// </summary>
		public enum MessageType
		{
			STANDARD,
			/// <summary>
			/// Messages of this type get TroopFulfillment entries in Message.fulfillments.
			/// </summary>
			TROOP_REQUEST,
			/// <summary>
			/// Messages of this type get SpeedupFulfillment entries in Message.fulfillments.
			/// </summary>
			SPEEDUP_REQUEST
		}

		/// <summary>
		/// Read-only sender profile: fields are set once by an internal constructor and exposed
		/// only through getters.
		/// </summary>
		public class User
		{
			private string _id;
			private string _language;
			private string _name;

			public string id
			{
				get {
					return this._id;
				}
			}

			public string language
			{
				get {
					return this._language;
				}
			}

			public string name
			{
				get {
					return this._name;
				}
			}

			/// <summary>
			/// Requires the userId, username and language keys. A missing key throws
			/// KeyNotFoundException, and a null value throws NullReferenceException at ToString.
			/// </summary>
			internal User (Dictionary<string, object> values)
			{
				this._id = values["userId"].ToString();
				this._name = values["username"].ToString();
				this._language = values["language"].ToString();
			}

			/// <summary>
			/// Leaves language null.
			/// </summary>
			internal User (string id, string name)
			{
				this._id = id;
				this._name = name;
			}			

			/// <summary>
			/// String concatenation writes a null field as empty text. For example, id "7" and name
			/// "Ann" with no language give {"userId":"7","userName":"Ann","language":""}.
			/// </summary>
			public override string ToString ()
			{
				return "{\"userId\":\"" + _id + "\",\"userName\":\"" + _name + "\",\"language\":\"" + _language + "\"}";
			}
		}

		/// <summary>
		/// Identifies a chat room by id and display name.
		/// </summary>
		public class Channel
		{
			private string _id;
			private string _name;

			public string id
			{
				get {
					return this._id;
				}
			}

			public string name
			{
				get {
					return this._name;
				}
			}

			/// <summary>
			/// Requires the channelId and channelName keys; each stored object is converted with
			/// ToString, so a numeric id becomes its decimal text.
			/// </summary>
			internal Channel (Dictionary<string, object> values)
			{
				this._id = values["channelId"].ToString();
				this._name = values["channelName"].ToString();
			}

			internal Channel (string id, string name)
			{
				this._id = id;
				this._name = name;
			}			

			/// <summary>
			/// For example, id "12" and name "Alliance" give
			/// {"channelId":"12","channelName":"Alliance"}.
			/// </summary>
			public override string ToString ()
			{
				return "{\"channelId\":\"" + _id + "\",\"channelName\":\"" + _name + "\"}";
			}
		}

		/// <summary>
		/// Typed chat line parsed from a server dictionary; unlike User, it stores the sender id as
		/// a long.
		/// </summary>
		public class Message
		{

			private string _channelId;
			/// <summary>
			/// Null for STANDARD messages and for any Message built with the public constructor.
			/// Request messages from the dictionary constructor always get a list, possibly empty.
			/// </summary>
			private List<CTChat.Fulfillment> _fulfillments;
			private string _language;
			private string _message;
			private CTChat.MessageType _messageType;
			private double _time;
			private long _userId;
			private string _username;

			public string channelId
			{
				get {
					return this._channelId;
				}
			}

			public List<CTChat.Fulfillment> fulfillments
			{
				get {
					return this._fulfillments;
				}
			}

			public string language
			{
				get {
					return this._language;
				}
			}

			public string message
			{
				get {
					return this._message;
				}
			}

			public CTChat.MessageType messageType
			{
				get {
					return this._messageType;
				}
			}

			public double time
			{
				get {
					return this._time;
				}
			}

			public long userId
			{
				get {
					return this._userId;
				}
			}

			public string username
			{
				get {
					return this._username;
				}
			}

			/// <summary>
			/// Requires the message, messageType, time, user, username, language and channelId
			/// keys. A missing key throws KeyNotFoundException, and non-numeric time or user text
			/// throws FormatException from the parse calls.
			/// </summary>
			internal Message (Dictionary<string, object> values)
			{
				this._message = values["message"].ToString();
				// Enum.Parse returns a boxed enum; unboxing it to int and casting back yields the
				// MessageType. Either a member name or its number as text is accepted.
				this._messageType = (CTChat.MessageType)((int)Enum.Parse(typeof(CTChat.MessageType), values["messageType"].ToString()));
				this._time = double.Parse(values["time"].ToString());
				// The sender id comes from the "user" key, not "userId" as in Fulfillment.
				this._userId = long.Parse(values["user"].ToString());
				this._username = values["username"].ToString();
				this._language = values["language"].ToString();
				this._channelId = values["channelId"].ToString();
				// Only request types get a fulfillment list; STANDARD leaves it null, so readers
				// must check for null before iterating.
				if (this._messageType != CTChat.MessageType.STANDARD)
				{
					this._fulfillments = new List<Fulfillment>();
					// Without the key, the list stays empty rather than null.
					if (values.ContainsKey("fulfillments"))
					{
						// The value must already be an array of Dictionary<string, object>; any
						// other collection type throws InvalidCastException here.
						Dictionary<string, object>[] fulfillmentsDicts = (Dictionary<string, object>[])values["fulfillments"];
						foreach(Dictionary<string, object> fulfDict in fulfillmentsDicts)
						{
							// Each entry becomes the subclass matching the message type. For
							// example, a SPEEDUP_REQUEST with two entries yields two
							// SpeedupFulfillment objects, each reading entityId.
							if (this._messageType == MessageType.SPEEDUP_REQUEST)
							{
								Fulfillment f = new SpeedupFulfillment(fulfDict);
								this._fulfillments.Add(f);
							}
							else if (this._messageType == MessageType.TROOP_REQUEST)
							{
								Fulfillment f = new TroopFulfillment(fulfDict);
								this._fulfillments.Add(f);
							}
						}
					}

				}

			}

            /// <summary>
            /// Builds a message locally with no fulfillment list, so fulfillments stays null for
            /// every type.
            /// </summary>
            public Message(string message, MessageType messageType, double time, long userId, string username, string language, string channelId)
			{
				this._message = message;
				this._messageType = messageType;
				this._time = time;
				this._userId = userId;
				this._username = username;
				this._language = language;
				this._channelId = channelId;

			}

			/// <summary>
			/// Query-string style text. For example, text "hi", STANDARD, time 10 and user 5 give
			/// message=hi&amp;messageType=STANDARD&amp;time=10&amp;userId=5&amp;username=...
			/// followed by the remaining fields.
			/// </summary>
			public override string ToString ()
			{
				return "message=" + _message + "&messageType=" + _messageType.ToString() + "&time=" + _time + "&userId=" + _userId + "&username=" + _username + "&language=" + _language + "&channelId=" + _channelId;
			}
		}

		/// <summary>
		/// Channel invitation read from a server dictionary; its fields have no getters and are
		/// read back only through ToString.
		/// </summary>
		public class Invite
		{
			private string _channelId;
			private string _channelName;
			private string _senderId;
			private string _senderName;

			/// <summary>
			/// Requires the senderId, senderName, channelId and channelName keys; a missing key
			/// throws KeyNotFoundException.
			/// </summary>
			internal Invite (Dictionary<string, object> values)
			{
				this._senderId = values["senderId"].ToString();
				this._senderName = values["senderName"].ToString();
				this._channelId = values["channelId"].ToString();
				this._channelName = values["channelName"].ToString();
			}

			public override string ToString ()
			{
				return "{\"senderId\":\"" + _senderId + "\",\"senderName\":\"" + _senderName + "\",\"channelId\":\"" + _channelId + "\",\"channelName\":\"" + _channelName + "\"}";
			}

		}

		/// <summary>
		/// Base for one contribution to a request message. The protected constructor reads the
		/// fields shared by both subclasses before the subclass constructor reads its own.
		/// </summary>
		public abstract class Fulfillment
		{
			private bool _processed;
			private double _time;
			private long _userId;
			private string _username;

			public bool processed
			{
				get {
					return this._processed;
				}
			}

			public double time
			{
				get {
					return this._time;
				}
			}

			public long userId
			{
				get {
					return this._userId;
				}
			}

			public string username
			{
				get {
					return this._username;
				}
			}

			/// <summary>
			/// Requires userId, username, time and processed. bool.Parse accepts True or False in
			/// any letter case and throws FormatException on other text such as "1".
			/// </summary>
			protected Fulfillment (Dictionary<string, object> values)
			{
				this._userId = long.Parse(values["userId"].ToString());
				this._username = values["username"].ToString();
				this._time = double.Parse(values["time"].ToString());
				this._processed = bool.Parse(values["processed"].ToString());
			}
		}

		/// <summary>
		/// Troop contribution. The base constructor runs first, so the dictionary must hold the
		/// base keys as well as nation, level, type and number.
		/// </summary>
		public class TroopFulfillment : Fulfillment
		{
			private int _level;
			private string _nation;
			private int _number;
			private string _type;

			public int level
			{
				get {
					return this._level;
				}
			}

			public string nation
			{
				get {
					return this._nation;
				}
			}

			public int number
			{
				get {
					return this._number;
				}
			}

			public string type
			{
				get {
					return this._type;
				}
			}

			internal TroopFulfillment (Dictionary<string, object> values) : base (values)
			{
				this._nation = values["nation"].ToString();
				// level and number must be integer text within int range, or int.Parse throws.
				this._level = int.Parse(values["level"].ToString());
				this._type = values["type"].ToString();
				this._number = int.Parse(values["number"].ToString());
			}
		}

		/// <summary>
		/// Speedup contribution that records only the target entity id besides the base fields.
		/// </summary>
		public class SpeedupFulfillment : Fulfillment
		{
			private long _entityId;

			public long entityId
			{
				get {
					return this._entityId;
				}
			}

			internal SpeedupFulfillment (Dictionary<string, object> values) : base (values)
			{
				// entityId must be integer text within long range.
				this._entityId = long.Parse(values["entityId"].ToString());
			}
		}

        /// <summary>
        /// Converts a dictionary into a IMessage
        /// </summary>
        /// <param name="values"> Key,value pair for a new message</param>
        /// <returns>Returns a new IMessage</returns>
        public static IMessage DictionaryToIMessage(Dictionary<string, object> values)
        {
            // Fields shared by every type are filled first, and a missing key throws
            // KeyNotFoundException. channelId must parse as Int32 here, although Message keeps it
            // as text. messageType is parsed against CoreMessage.Type, whose speed-up member is
            // SPEED_UP_REQUEST.
            CoreMessage message = new CoreMessage()
            {
                messangerId = (int)long.Parse(values["user"].ToString()),
                time = double.Parse(values["time"].ToString()),
                roomId = Int32.Parse(values["channelId"].ToString()),
                type = (CoreMessage.Type)(int)Enum.Parse(typeof(CoreMessage.Type), values["messageType"].ToString()),
                language = values["language"].ToString()
            };
            // The id concatenates the sender id and time text. For example, user 42 at time 1500.5
            // gives "421500.5", so two messages from one user with the same time share an id.
            message.id = message.messangerId.ToString() + message.time.ToString();
            // Each case picks the IMessage class and how messageString is produced. Unknown types,
            // and promote or demote texts without a rank, return null, so callers must handle
            // null.
            switch(message.type)
            {
                case CoreMessage.Type.STANDARD:
                    {
                        // STANDARD keeps the server text. userID is converted from the raw "user"
                        // value with Convert.ToInt32 rather than taken from the parsed
                        // messangerId.
                        return new StandardMessage()
                        {
                            message = message,
                            messageString = values["message"].ToString(),
                            messangerName = values["username"].ToString(),
                            userID = Convert.ToInt32( values["user"])
                        };
                    }
                case CoreMessage.Type.TROOP_REQUEST:
                    {
                        // The text comes from localization rather than the "message" key;
                        // "capacity" is required and must be integer text.
                        return new TroopRequestMessage()
                        {
                            message = message,
                            messageString = Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_troop_request_message"),
                            messangerName = values["username"].ToString(),
                            capacity = Int32.Parse(values["capacity"].ToString()),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                case CoreMessage.Type.SPEED_UP_REQUEST:
                    {
                        // Requires "entity" and "capacity" as integer text; the text is the
                        // localized chat_troop_request_message string.
                        return new SpeedUpRequestMessage()
                        {
                            message = message,
                            messageString = Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_troop_request_message"),
                            messangerName = values["username"].ToString(),
                            uniqueEntityId = Int32.Parse(values["entity"].ToString()),
                            capacity = Int32.Parse(values["capacity"].ToString()),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                case CoreMessage.Type.JOIN_REQUEST:
                    {
                        // Join requests keep the server text in their own JoinRequestMessage
                        // class.
                        return new JoinRequestMessage()
                        {
                            message = message,
                            messageString = values["message"].ToString(),
                            messangerName = values["username"].ToString(),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                case CoreMessage.Type.JOIN_MESSAGE:
                    {
                        // This and the following system types reuse StandardMessage with localized
                        // text; here the "message" key is not read.
                        return new StandardMessage()
                        {
                            message = message,
                            messageString = Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_joined"),
                            messangerName = values["username"].ToString(),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                case CoreMessage.Type.LEFT_MESSAGE:
                    {
                        // Same shape as JOIN_MESSAGE, using the chat_left string.
                        return new StandardMessage()
                        {
                            message = message,
                            messageString = Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_left"),
                            messangerName = values["username"].ToString(),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                case CoreMessage.Type.KICKED_MESSAGE:
                    {
                        // The server text fills argument {0} of the localized chat_kicked format.
                        return new StandardMessage()
                        {
                            message = message,
                            messageString = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_kicked"), values["message"].ToString()),
                            messangerName = values["username"].ToString(),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                case CoreMessage.Type.PROMOTE_MESSAGE:
                    {
                        // The server text is split on underscores, and only the first two parts
                        // are used. For example, "Ann_Officer" formats chat_promote with "Ann" and
                        // the localized text for alliance_rank_officer.
                        string message1 = values["message"].ToString();
                        string[] messageSplit = message1.Split('_');
                        // Without an underscore there is no rank to look up, so a warning is
                        // logged and null is returned.
                        if (messageSplit.Length < 2)
                        {
                            DBG.Log("Converting promote message that does not have a rank", DBG.LogSeverity.WARN, DBG.Category.Server);
                            return null;
                        }
                        string test = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + messageSplit[1].ToLower());
                        return new StandardMessage()
                        {
                            message = message,
                            messageString = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_promote"), messageSplit[0].ToString(), test),
                            messangerName = values["username"].ToString(),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                case CoreMessage.Type.DEMOTE_MESSAGE:
                    {
                        // Same parsing as PROMOTE_MESSAGE, but formatted with chat_demote.
                        string message1 = values["message"].ToString();
                        string[] messageSplit = message1.Split('_');
                        if (messageSplit.Length < 2)
                        {
                            DBG.Log("Converting demote message that does not have a rank", DBG.LogSeverity.WARN, DBG.Category.Server);
                            return null;
                        }
                        string test = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rank_" + messageSplit[1].ToLower());
                        return new StandardMessage()
                        {
                            message = message,
                            messageString = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_demote"), messageSplit[0].ToString(), test),
                            messangerName = values["username"].ToString(),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                case CoreMessage.Type.JOIN_ACCEPTED:
                    {
                        // The server text fills argument {0} of the localized chat_accept_request
                        // format.
                        return new StandardMessage()
                        {
                            message = message,
                            messageString = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_accept_request"), values["message"].ToString()),
                            messangerName = values["username"].ToString(),
                            userID = Convert.ToInt32(values["user"])
                        };
                    }
                // Types without a case above are logged as server warnings and yield null.
                default:
                    DBG.Log("Converting message that does not have an acceptable type", DBG.LogSeverity.WARN, DBG.Category.Server); 
                    return null;                 
            }
        }



        /// <summary>
        /// Takes in a IMessage and returns its string data
        /// </summary>
        /// <param name="message">An IMessage</param>
        /// <returns>A string description of the format of the message</returns>
        public static string IMessageToStringData(IMessage message)
        {
           
            // The CoreMessage supplies type, time, sender id, language and room; the concrete
            // class supplies text, name and the request numbers.
            CoreMessage coreMessage = message.GetMessage();
            string messageString = String.Empty;
            string messangerName = String.Empty;
            // capacity and entityId stay 0 unless the message is a troop or speed-up request; both
            // are written to the body either way.
            int capacity = 0;
            int entityId = 0;
            // Each listed type copies the message text and sender name from its class.
            switch (coreMessage.type)
            {
                 case CoreMessage.Type.STANDARD:
                    {
                        // Each cast must match the class DictionaryToIMessage builds for that
                        // type; a different class throws InvalidCastException.
                        StandardMessage m = (StandardMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        break;
                    }
                case CoreMessage.Type.TROOP_REQUEST:
                    {
                        TroopRequestMessage m = (TroopRequestMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        capacity = m.capacity;
                        break;
                    }
                case CoreMessage.Type.SPEED_UP_REQUEST:
                    {
                        SpeedUpRequestMessage m = (SpeedUpRequestMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        capacity = m.capacity;
                        entityId = m.uniqueEntityId;
                        break;
                    }
                case CoreMessage.Type.JOIN_REQUEST:
                    {
                        JoinRequestMessage m = (JoinRequestMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        break;
                    }
                case CoreMessage.Type.JOIN_MESSAGE:
                    {
                        StandardMessage m = (StandardMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        break;
                    }
                case CoreMessage.Type.LEFT_MESSAGE:
                    {
                        StandardMessage m = (StandardMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        break;
                    }
                case CoreMessage.Type.KICKED_MESSAGE:
                    {
                        StandardMessage m = (StandardMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        break;
                    }
                case CoreMessage.Type.DEMOTE_MESSAGE:
                    {
                        StandardMessage m = (StandardMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        break;
                    }
                case CoreMessage.Type.PROMOTE_MESSAGE:
                    {
                        StandardMessage m = (StandardMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        break;
                    }
                case CoreMessage.Type.JOIN_ACCEPTED:
                    {
                        StandardMessage m = (StandardMessage)message;
                        messageString = m.messageString;
                        messangerName = m.messangerName;
                        break;
                    }
                   
            }
            // Types without a case keep empty text and name. The body names the sender "userId"
            // and takes channelId from the numeric roomId.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["message"] = messageString;
            dic["messageType"] = coreMessage.type.ToString();
            dic["time"] = coreMessage.time.ToString();
            dic["userId"] = coreMessage.messangerId;
            dic["username"] = messangerName;
            dic["language"] = coreMessage.language;
            dic["channelId"] = coreMessage.roomId;
            dic["capacity"] = capacity;
            dic["entity"] = entityId;
            // Produces "data=" followed by a JSON object with the nine keys above;
            // Manager.SendMessage posts this string as the request body.
            String data = "data="+JsonWriter.Serialize(dic);
            return data;
        }

        /// <summary>
        /// Called by the user on any update. When the programmer wants to update the list
        /// of new messages.
        /// </summary>
		public static void Update()
		{
			// Does nothing before Init sets Manager.Instance or after OnApplicationQuit clears it.
			// Otherwise, Manager forwards to its Session's Update when a session exists.
			if (Manager.Instance != null)
			{
				Manager.Instance.Update();
			}
		}


        /// <summary>
        /// Returns true is the Manager instance is not null 
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsInit()
        {
            // True from Init until OnApplicationQuit.
            return Manager.Instance != null;
        }

        /// <summary>
        /// Called when the application quits
        /// </summary>
		public static void OnApplicationQuit()
		{
			// tell the managers to stop everything
			if (Manager.Instance != null)
			{
				// StopEverything sets the session's stop flag. Clearing the instance afterwards
				// makes Update a no-op and IsInit false, while the request methods would then
				// throw NullReferenceException until Init runs again.
				Manager.Instance.StopEverything();
				Manager.Instance = null;
			}
		}

        /// <summary>
        /// Bump a message with the same time forward in order
        /// </summary>
        /// <param name="channelId">The channel which holds the message that needs bumping</param>
        /// <param name="messageType">The message type for the message that need bumping</param>
        /// <param name="oldTime">The time that the message that is going to be bumped held previously</param>
        /// <param name="newTime">The time that the message is going to be bumped to</param>
        /// <param name="maxCapaty">The maximum number of messages before a deletion need to occour</param>
        /// <param name="callback">The callback for when the bumping as occured, returns a bool for success</param>
        public static void BumpMessage(string channelId, string messageType, string oldTime, string newTime,int maxCapaty, Action<bool> callback)
        {
            // Requires Init first. Manager posts the values as a "data=" JSON body to /chat/bump,
            // passing channelId as reference data; maxCapaty goes through unchanged.
            Manager.Instance.BumpMessage(channelId, messageType, oldTime, newTime, maxCapaty, callback);
        }
		
        /// <summary>
        /// Delete a message from a channel
        /// </summary>
        /// <param name="channelId">The channel which holds the message</param>
        /// <param name="messageType">The type of message</param>
        /// <param name="time">The time that the message has</param>
        /// <param name="callback">The callback for when the deletion as occured, returns a bool for success</param>
        public static void DeleteMessage(string channelId, string messageType, string time, Action<bool> callback)
        {
            // Manager posts channelId, messageType and time as form fields to /chat/delete; time
            // must be the exact text that identifies the message.
            Manager.Instance.DeleteMessage(channelId, messageType, time, callback);
        }

		public static void AddFulfillment( string requesterId, string requesterTime, string channelId, string messageType, string amount, string fulfillment, Action<Dictionary<string, object>> callback)
		{
            // Manager posts form fields to /chat/fulfillment. Its ActionShim casts the session's
            // result to a dictionary before the callback runs, which throws InvalidCastException
            // if the result has another type.
            Manager.Instance.AddFulfillment(requesterId, requesterTime, channelId, messageType, amount, fulfillment, callback);
		}

        /// <summary>
        /// Initialize the chat service
        /// </summary>
        /// <param name="app_id">A obfuscated version of the app id</param>
        /// <param name="url">The url of the chat server domain name</param>
        /// <param name="server">nxmrest: which server domain name this is for</param>
        public static void Init(string app_id, string url, ServerNXMREST server)
		{
            // Each call builds a new Manager, replacing any earlier instance. Manager.Init then
            // reads the device id and creates the Session that every request method depends on.
            Manager.Instance = new Manager();
            Manager.Instance.Init(app_id,url,server);
		}

        /// <summary>
        /// Creates a new user and get new uhc messages
        /// </summary>
        /// <param name="userId">New userId</param>
        /// <param name="username">New username</param>
        /// <param name="password"> New password</param>
        /// <param name="channelId">The alliance channel you are part of</param>
        /// <param name="language">The user language for filtering</param>
        /// <param name="callback">Function to handle the new messages</param>
        public static void SetUser(long userId, string username, string password, string channelId, string language, Action<List<IMessage>> callback)
		{
            // Manager stores userId and password on the session before posting.
            // LtDebugObject.Instance.UseNewChatURL then chooses between a JSON body to /chat/get
            // and a form body with escaped username and password to /chat/users.
            Manager.Instance.SetUser(userId, username, password, channelId, language, callback);
		}

        /// <summary>
        /// Send a message
        /// </summary>
        /// <param name="message">A IMessage</param>
        /// <param name="callback">Function to handle the successful posting of the message</param>
        public static void SendMessage(IMessage message, Action<bool> callback)
        {
            // The message is serialized with IMessageToStringData and posted to /chat/send or
            // /chat/channels, chosen by the same flag.
            Manager.Instance.SendMessage(message, callback);
        }

        /// <summary>
        /// Gets new messages for a channel
        /// </summary>
        /// <param name="channelId">The channel which holds the message</param>
        /// <param name="callback">Function to handle the new messages</param>
		public static void GetMessages(string channelId, Action<AllNewMessages> callback)
		{
            // Issues a GET to /chat/update or /chat/channels, sending the channel id as both form
            // data and reference data.
            Manager.Instance.getMessages(channelId, callback);
		}
	}
}
