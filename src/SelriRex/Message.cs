/*
 * Wraps one IMessageData for sending or receiving. Serialize writes the wrapped data into a new
 * DataStream and yields an empty array when there is none. The byte-array Deserialize reads the
 * protocol byte, skips a fixed length for protocols 1 and 2 to reach the message id, then lets
 * ProtoManager build the data. The DataStream overload is given the id directly and dispatches any
 * result.
 */
namespace SelriRex {
    public class Message : IMessage {

        private IMessageData mData;

        public Message() {
        }

        public Message(IMessageData data) {
            mData = data;
        }

        /// <summary>
        /// Returns 0 when no data is wrapped.
        /// </summary>
        public byte GetProtocol() {
            return mData == null ? (byte)0 : mData.Protocol;
        }

        public IMessageData GetMessageData() {
            return mData;
        }

        public byte[] Serialize() {
            // 序列化
            DataStream writer = new DataStream(true);
            if(mData != null) {
                mData.Serialize(writer);
            }

            return writer.ToByteArray();
        }

        public Message Deserialize(byte[] buffer, int index, int count) {
            // 解序列化
            DataStream reader = new DataStream(buffer, index, count, true);
            byte protocol = reader.ReadByte();

            uint messageId = 0;
            // Protocol 255 carries no message id here, so messageId stays 0. Any protocol other
            // than 1 or 2 also keeps 0.
            if(protocol != 255) {
                if(protocol == 1) {
                    // The id comes after 20 bytes past the protocol byte, whereas protocol 2 skips
                    // 37.
                    reader.Seek(20, System.IO.SeekOrigin.Current);
                    messageId = reader.ReadUInt32();
                } 
                if(protocol == 2) {
                    reader.Seek(32 + 5, System.IO.SeekOrigin.Current);
                    messageId = reader.ReadUInt32();
                }
            }
              

            mData = ProtoManager.Instance.TryDeserialize(protocol, messageId, buffer, index, count);

            return this;
        }


        /// <summary>
        /// Dispatches only when ProtoManager returns data; the byte-array overload never
        /// dispatches.
        /// </summary>
        public Message Deserialize(byte protocol, uint messageId, DataStream bufferReader) {
            mData = ProtoManager.Instance.TryDeserialize(protocol, messageId, bufferReader);
            if(mData != null) {
                MessageDispatcher.Instance.Dispatch(this);
            }

            return this;
        }
    }
}
