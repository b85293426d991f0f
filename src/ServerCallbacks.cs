/*
 * The pair of callbacks passed to IServerTransport requests: one for returned data and one for
 * notifications.
 */
using System;

public struct ServerCallbacks
{
	public DataTransferCallback dataReturnedCallback;
	public Action serverNotificationCallback;
}
