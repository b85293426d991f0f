/// <summary>
/// The header every chat message carries (sender, room, time, type), and the factories for the
/// messages the local player sends.
/// </summary>
public class CoreMessage
{
    /// <summary>
    /// The factories below create only STANDARD, TROOP_REQUEST and SPEED_UP_REQUEST headers;
    /// Clan2Mgr builds a JOIN_REQUEST header to name the message it deletes.
    /// </summary>
    public enum Type
    {
        STANDARD,
        TROOP_REQUEST,
        SPEED_UP_REQUEST,
        JOIN_REQUEST,
        JOIN_MESSAGE,
        LEFT_MESSAGE,
        KICKED_MESSAGE,
        PROMOTE_MESSAGE,
        DEMOTE_MESSAGE,
        JOIN_ACCEPTED,
        FULFILLMENT
    }

    /// <summary>
    /// The language the chat user is registered with (ServerNXMREST.InitChat).
    /// </summary>
    const string LANGUAGE = "ENGLISH";

    public string id;
    public int messangerId;
    public int roomId;
    /// <summary>
    /// Seconds, as a double; Clan2Mgr.RemoveMessageFromInbox turns a millisecond time into this by
    /// dividing by 1000.
    /// </summary>
    public double time;
    public Type type;
    public string language;

    /// <summary>
    /// Sender id followed by time, as CTChat.DictionaryToIMessage builds ids of received messages.
    /// </summary>
    public static string GenerateNewMessageId(PlayerModel pm, double time)
    {
        // The two parts are joined with no separator: player id 42 and time 1.5 give "421.5".
        return pm.GetPlayerID().id.ToString() + time.ToString();
    }

    public static StandardMessage CreateStandardMessage(PlayerModel pm, double time, string text)
    {
        return new StandardMessage
        {
            message = Create(pm, time, Type.STANDARD),
            messageString = text,
            messangerName = pm.GetPlayerID().name,
            userID = pm.GetPlayerID().id
        };
    }

    public static TroopRequestMessage CreateTroopRequestMessage(PlayerModel pm, double time, int capacity)
    {
        return new TroopRequestMessage
        {
            message = Create(pm, time, Type.TROOP_REQUEST),
            messageString = Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_troop_request_message"),
            messangerName = pm.GetPlayerID().name,
            capacity = capacity,
            userID = pm.GetPlayerID().id
        };
    }

    /// <summary>
    /// Uses the troop request's text key as well; the entity's uniqueId ties the request to that
    /// entity.
    /// </summary>
    public static SpeedUpRequestMessage CreateSpeedUpRequestMessage(PlayerModel pm, double time, EntityController ec, int capacity)
    {
        return new SpeedUpRequestMessage
        {
            message = Create(pm, time, Type.SPEED_UP_REQUEST),
            messageString = Main.GetInstance().miscMessagesMgr.GetWithLoc("chat_troop_request_message"),
            messangerName = pm.GetPlayerID().name,
            uniqueEntityId = ec.uniqueId,
            capacity = capacity,
            userID = pm.GetPlayerID().id
        };
    }

    /// <summary>
    /// Every factory builds its header here, so the id comes from sender and time, the room from
    /// the player's alliance id, and the language is always LANGUAGE.
    /// </summary>
    static CoreMessage Create(PlayerModel pm, double time, Type type)
    {
        return new CoreMessage
        {
            id = GenerateNewMessageId(pm, time),
            messangerId = pm.GetPlayerID().id,
            roomId = pm.GetClanId2(),
            time = time,
            type = type,
            language = LANGUAGE
        };
    }
}
