/*
 * Types write and read themselves through a DataStream; message data adds a byte Protocol.
 */
namespace SelriRex
{
    public interface IData
    {
        void Serialize(DataStream writer);

        void Deserialize(DataStream reader);
    }

    public interface IMessageData : IData
    {
        byte Protocol { get; }
    }

    public delegate void MessageHandler(Message msg);
}
