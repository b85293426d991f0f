/// <summary>
/// Alliance housekeeping that follows a server answer.
/// </summary>
public static class Clan2Mgr
{
    /// <summary>
    /// Deletes the answered join request, known by its time in milliseconds, from the alliance
    /// chat.
    /// </summary>
    public static void RemoveMessageFromInbox(int timeMillis)
    {
        JoinRequestMessage request = new JoinRequestMessage { message = new CoreMessage() };
        request.message.time = timeMillis / 1000.0;
        request.message.type = CoreMessage.Type.JOIN_REQUEST;
        request.message.roomId = Main.GetInstance().pm.GetClanId2();
        Main.GetInstance().GetServer().DeleteMessage(request, () => { });
    }
}
