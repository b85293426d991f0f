namespace SelriRex {
    /// <summary>
    /// Turns incoming frames into message data by protocol and message id. The client declares no
    /// incoming message types, so every frame is reported and dropped.
    /// </summary>
    public class ProtoManager {
        private static ProtoManager mInstance;

        public static ProtoManager Instance {
            get {
                if (mInstance == null) {
                    mInstance = new ProtoManager();
                }
                return mInstance;
            }
        }

        public IMessageData TryDeserialize(byte protocol, uint messageId, byte[] buffer, int index, int count) {
            return TryDeserialize(protocol, messageId, new DataStream(buffer, index, count, true));
        }

        public IMessageData TryDeserialize(byte protocol, uint messageId, DataStream reader) {
            UnityEngine.Debug.Log(string.Format("net>>no message type for protocol {0}, id 0x{1:X} ({2} bytes)", protocol, messageId, reader.Length));
            return null;
        }
    }
}
