namespace SelriRex {
    /// <summary>
    /// A message that goes out over the socket as bytes.
    /// </summary>
    public interface IMessage {
        byte[] Serialize();
    }
}
