/*
 * Declares a request transport: setup with a timeout handler, sending or queueing
 * ServerTransportData with ServerCallbacks for replies, and polled figures for queue size, latency
 * and lag.
 */
using System;

public interface IServerTransport 
{
	bool InitTransport(ServerInitValues initValues, Action<TimeoutRequestModel> OnTimeout);
	
	/// <summary>
	/// s3 and absolute both default to false, so a plain call uses neither option.
	/// </summary>
	void SendRequest(ServerTransportData data, ServerCallbacks callback, bool s3 = false, bool absolute = false);
	
	void SendAbsoluteRequest(ServerTransportData data, ServerCallbacks callback);

	void SendAnalyticsRequest(ServerTransportData data, ServerCallbacks callback);
	
	void SetDataReceivedCallback(ServerCallbacks callback);
	
	void CloseTransport();
	
	int GetQueueSize();

	int GetLastResponseTimeMilliseconds();

	double GetMedianLatency();
	
	string GetErrorType();
	
	string GetErrorLog();
	
	void Update();

	void Reset();
	
	void ClearAuthCache();
	
	void SyncRequest(ServerTransportData data, ServerCallbacks callback);
	
	void EnqueueRequest(ServerTransportData data, ServerCallbacks confirmationCallback);

	void EnqueueRequestAbsolute(ServerTransportData data, ServerCallbacks confirmationCallback);

	float GetSyncDelta ();

	float GetCPUTimeBehind ();

	float GetWallTimeBehind ();

	void SplunkLog(ServerTransportData data, ServerCallbacks callback);
}
