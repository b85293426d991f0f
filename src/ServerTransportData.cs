/*
 * Holds everything about one server request: its URL, verb and payload as a string or bytes, its
 * retry and timeout limits, its queueing, compression and credential flags, and the results
 * Success, RetCode and ReturnKeys. Callers fill it in before sending and read it back afterward.
 */
#define USE_SPLUNK_LOGGING

using UnityEngine; 
using System.Collections.Generic;
 

public class ServerTransportData
{
    // Usage:
    //	Used for Transport operations to the network (not data interpretation between data layers)
    //	"Admin tool for server communication, serialization, info" 

    // Members: 
    //	Client-side environment used to send each step and type of communication with server and callback response


    public double TimeCreated = -1;
    public double RequestStartTime = -1;
    public float TimeAlive = -1;
    public bool Multiform = false;

    /// <summary>
    /// Retries are counted in NumRetries against this limit unless RetryForever is set.
    /// </summary>
    public int MaxRetries = GlobalVars.MINOR_REQUEST_RETRIES;
    public bool RetryForever = false;
    public float lastRetryTime = 0.0f;
    public bool RampingRetryTime = false;

    /// <summary>
    /// Defaults to an empty handler, so it can be invoked without a null check; OnRetry has no
    /// default and stays null until assigned.
    /// </summary>
    public System.Action OnRetryFailed = new System.Action(_OnRetryFailed);

    public System.Action OnRetry;

    public float ServerConnectTimeoutTime = GlobalVars.DEFAULT_SERVER_CONNECT_TIMEOUT_TIME;
    public float RequestTimeoutTime = GlobalVars.MINOR_REQUEST_TIMEOUT_TIME;
    public bool ShouldCompress = false;
    public bool doubleEncrypt = false;
    public bool AbsolutePath = false;
    public bool IsNotcie = false;
    public bool S3 = false;
    public int NumRetries = 0;
    public RequestType RequestType;

    public bool IsQueued = false;
    public ServerTransportQueueType QueueType;

    public bool IsAnalyticsRequest = false;
    public bool IsSplunkLog = false;

    public string URL;
    public string HTTPVerb;
    public bool UsesCredentials = false;
    public bool IsSecondaryCommunication = false;

    public bool SendsSNCServerAuthData = false;
    public bool HasSessionParams = true;
    public PlayerModel SNCAuthPlayerModel = null;
    public int SNCAuthPlayerId;

    public string Username;
    public string Password;
    public string StringData;
    public byte[] ByteData;

    public bool Success = false;
    /// <summary>
    /// The values equal the matching HTTP status codes.
    /// </summary>
    public enum ReturnCode : int
    {
        OK = 200,        
        NOCONTENT = 204,
        NOTFOUND = 404
    }

    /// <summary>
    /// Starts as NOTFOUND until a response assigns another code.
    /// </summary>
    public ReturnCode RetCode = ReturnCode.NOTFOUND;

    public object ExtraData;

    public bool UsesBasicCredentials = false;
    public bool UsesDigestCredentials = false;
    public Dictionary<string, object> ReturnKeys;

     public ServerCallbacks callbacks;

    private static void _OnRetryFailed()
    {
    }
};
