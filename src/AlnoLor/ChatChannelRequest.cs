/*
 * Builds one channel chat line and sends it over the game socket. The overrides set protocol 1,
 * the shared module id and the channel-chat message id. Serialize then writes the header, the
 * channel byte, the type byte and the message body.
 */
using LTConst.MessageID;
using SelriRex;

namespace AlnoLor
{
    /// <summary>
    /// A channel chat line: channel and message type bytes, then the ChatMsg.
    /// </summary>
    public class ChatChannelRequest : RequestStless
    {
        private readonly byte mChannel;
        private readonly byte mType;
        private readonly ChatMsg mMsg;

        public ChatChannelRequest(byte channel, byte type, ChatMsg msg)
        {
            mChannel = channel;
            mType = type;
            mMsg = msg;
        }

        /// <summary>
        /// Dropped with a log line while the connector is not connected.
        /// </summary>
        public void Send()
        {
            SocketConnector connector = LTGame.NetworkManager.Connector;
            // With no connector, or one that is not connected, nothing is sent and the request is
            // dropped after the log line.
            if (connector == null || !connector.IsConnected())
            {
                UnityEngine.Debug.Log("net>>offline, channel chat not sent");
                return;
            }
            Send(connector);
        }

        protected override void SetProtocol()
        {
            mProtocol = 1;
        }

        protected override void SetServerInstance()
        {
            // Takes the module id held by the base class, so every request of this kind goes to
            // the same server module.
            mModId = sModId;
        }

        protected override void SetMessageId()
        {
            mMessageId = (uint)MsgIDDef.eMsgID_C2Lo_ChannelChat;
        }

        public override void Serialize(DataStream writer)
        {
            // The base header goes first, then the channel, the type and the message, in the order
            // the server reads them.
            base.Serialize(writer);
            writer.WriteByte(mChannel);
            writer.WriteByte(mType);
            mMsg.Serialize(writer);
        }
    }
}
