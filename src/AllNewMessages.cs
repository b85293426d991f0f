/*
 * Holds a batch of messages plus three object arrays. The constructor swaps any null argument for
 * an empty list or array, so HasContent and other readers can check counts without null checks.
 */
using System.Collections.Generic;

public class AllNewMessages
{
    public List<IMessage> messages;
    public object[] myFulfillments;
    public object[] fulfillmentUpdates;
    public object[] fulfillmentDeletions;

	public AllNewMessages(List<IMessage> messages, object[] myFulfillments, object[] fulfillmentUpdates, object[] fulfillmentDeletions)
    {
        this.messages = (messages == null) ? new List<IMessage>() : messages;
        this.myFulfillments = (myFulfillments == null) ? new object[0] : myFulfillments;
        this.fulfillmentUpdates = (fulfillmentUpdates == null) ? new object[0] : fulfillmentUpdates;
        this.fulfillmentDeletions = (fulfillmentDeletions == null) ? new object[0] : fulfillmentDeletions;
    }

    /// <summary>
    /// Whether this contains content.
    /// </summary>
    public bool HasContent()
    {
		// True if any of the four collections has at least one element; all four empty gives
		// false.
		return messages.Count > 0 || myFulfillments.Length > 0 || fulfillmentUpdates.Length > 0 || fulfillmentDeletions.Length > 0;
    }
}
