/// <summary>
/// One alliance chat message: its shared header, and the chat slot that shows it.
/// </summary>
public interface IMessage
{
    CoreMessage GetMessage();

    void ReleaseSlotController();
}
