/*
 * Base class for outgoing requests that also act as their own message data. CreateMessage calls
 * the subclass's SetProtocol, SetServerInstance and SetMessageId, in that order, then wraps the
 * request in a Message. Send hands that Message to a SocketConnector. Serialize writes a 25-byte
 * header: the protocol byte, the module id, the message id and three reserved fields. Subclasses
 * may add their own fields after it.
 */
using System;

namespace SelriRex {

    public abstract class RequestStless : SendOutBehaviour, IData, IMessageData {
        
        protected RequestStless() {}

        /// <summary>
        /// Debug信息
        /// 0: nothing
        /// 1: show error
        /// 2: show warning and error
        /// 3: show all
        /// </summary>
        public byte DebugDumpLv = 3;

        /// <summary>
        /// 新版Lite逻辑新增Module ID，默认0x8000
        /// </summary>
        public static uint sModId = 0x8000;

        /// <summary>
        /// Exposed through Protocol, which Message.GetProtocol reads.
        /// </summary>
        public byte mProtocol;
        /// <summary>
        /// 新版Lite逻辑新增Module ID
        /// </summary>
        public uint mModId;
        public uint mMessageId;
        public ulong mReserved_1;
        public uint mReserved_2;
        public uint mReserved_3;


        public static Action TrySendOfflineCall;

        public byte Protocol {
            get {
                return mProtocol;
            }
        }

        /// <summary>
        /// The setters run before the Message is built, so the header fields are filled in by the
        /// time Serialize runs.
        /// </summary>
        protected override Message CreateMessage() {
            SetProtocol();
            SetServerInstance();
            SetMessageId();

            return new Message(this);
        }

        public virtual void Serialize(DataStream writer) {
            writer.WriteByte(mProtocol);

            writer.WriteUInt32(mModId);
            writer.WriteUInt32(mMessageId);
            writer.WriteUInt64(mReserved_1);
            writer.WriteUInt32(mReserved_2);
            writer.WriteUInt32(mReserved_3);
        }

        /// <summary>
        /// Empty by default, so nothing is read back unless a subclass overrides this.
        /// </summary>
        public virtual void Deserialize(DataStream reader) {
        }

        public virtual void Send(SocketConnector connector) {
            connector.SendNetMessage(CreateMessage());
        }
    }

    /// <summary>
    /// Splits message creation into steps that RequestStless.CreateMessage calls in a fixed order.
    /// </summary>
    public abstract class SendOutBehaviour {
        protected SendOutBehaviour() { }

        protected abstract void SetProtocol();
        protected abstract void SetServerInstance();
        protected abstract void SetMessageId();
        protected abstract Message CreateMessage();
    }
}
