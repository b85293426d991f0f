namespace LTConst.MessageID
{
    /// <summary>
    /// Socket command ids (C2Lo: client to logic server, Lo2C: logic server to client), in the
    /// 0xA06xx family of the chat commands.
    /// </summary>
    public enum MsgIDDef : uint
    {
        eMsgID_C2Lo_HeartBeat = 0xA0601,
        eMsgID_C2Lo_GameBeginReq = 0xA0602,
        eMsgID_Lo2C_UserExit = 0xA0603,
        eMsgID_C2Lo_ChannelChat = 0xA0604,
    }
}
