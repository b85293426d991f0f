/*
 * A first-in, first-out queue of pending requests for one queue type, with the request currently
 * in flight; Get returns an empty one.
 */
using System.Collections.Generic;

public class ServerTransportRequestQueue
{
    public ServerTransportQueueType queueType;
    public Queue<ServerTransportData> requests;
    public ServerTransportData currentRequestInFlight = null;

    public static ServerTransportRequestQueue Get(ServerTransportQueueType queueType)
    {
        return new ServerTransportRequestQueue() { queueType = queueType, requests = new Queue<ServerTransportData>() };
    }
}
