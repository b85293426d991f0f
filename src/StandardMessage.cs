/// <summary>
/// A chat line with text; the request messages add their own state to it.
/// </summary>
public class StandardMessage : IMessage
{
    public CoreMessage message;
    public string messageString;
    public string messangerName;
    public int userID;

    protected ChatSlotController m_slotController;

    public CoreMessage GetMessage()
    {
        return message;
    }

    public void SetSlotController(ChatSlotController slotController)
    {
        m_slotController = slotController;
    }

    public void ReleaseSlotController()
    {
        m_slotController = null;
    }
}
