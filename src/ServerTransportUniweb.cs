/*
 * Sends HTTP requests to a server on background threads, while the result callbacks run inside
 * Update on the thread that calls it. Primary requests wait in m_requestsToSend until Update hands
 * them, at most m_maxRequestsInFlight at a time, to a single worker thread through
 * m_sentRequestQueue_threaded. Finished requests come back through m_openRequests_threaded under
 * m_threadLock, and Update runs their callbacks. Secondary traffic goes on a synchronized queue
 * that a second thread drains with its own HTTP.Request. InitTransport must run first, since it
 * builds the queues, locks, events and threads; Reset swaps the worker by changing
 * m_currentThreadId so the old loop exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class ServerTransportUniweb : IServerTransport
{
	/// <summary>
	/// Reused by every primary send on the worker thread, so each send resets its method, body and
	/// headers.
	/// </summary>
	private HTTP.Request primaryHttp;

	private HTTP.Request secondaryHttp;

	/// <summary>
	/// Set by Update once a primary request has waited longer than
	/// GlobalVars.ServerTimeoutTimeSeconds; while it is true Update returns at once, and only Reset
	/// clears it.
	/// </summary>
	public bool isTimedOut;

	private static int curPush;

	/// <summary>
	/// Counts Update calls that get past the early return; it tags log lines and paces analytics
	/// dispatch every 100th frame.
	/// </summary>
	private static int curFrame;

	/// <summary>
	/// Synchronized because callers enqueue on their own thread while the secondary thread
	/// dequeues.
	/// </summary>
	private readonly Queue m_secondaryCommunicationsQueue;

	private Thread m_secondaryCommunicationThread;

	/// <summary>
	/// Set to 1, so primary requests go out strictly one at a time.
	/// </summary>
	private int m_maxRequestsInFlight;

	/// <summary>
	/// Completed requests that have a callback, added by sending threads and drained by Update,
	/// both under m_threadLock.
	/// </summary>
	private List<OpenRequest> m_openRequests_threaded;

	private Thread m_processThread;

	/// <summary>
	/// Multipart requests that the worker hands back so Update can send them with
	/// SendToServerUnThreaded.
	/// </summary>
	private Queue<OpenRequest> m_requestsForMainThread_threaded;

	/// <summary>
	/// Raised by Update per dispatched request. It is lowered when Update handles a returned
	/// result, when a primary request without a callback completes, or when a multipart request is
	/// handed back.
	/// </summary>
	private int m_primaryRequestsInFlight_threaded;

	private Queue<OpenRequest> m_requestsToSend;

	private Queue<OpenRequest> m_sentRequestQueue_threaded;

	private object m_threadLock;

	/// <summary>
	/// Guards the waiting flag and the in-flight start time, which the worker writes and Update
	/// reads for the timeout check.
	/// </summary>
	private object m_timeoutLock;

	private bool m_waitingOnServerMessageThreaded;

	private ManualResetEvent m_threadWorkSignal;

	private ManualResetEvent m_secondaryCommunicationThreadWorkSignal;

	private DateTime m_openRequestInFlightStartTimeThreaded;

	private DateTime m_lastUpdate;

	private OpenRequest m_lastReq;

	/// <summary>
	/// Id of the one worker thread allowed to keep running; volatile so a worker sees the change
	/// made by Reset.
	/// </summary>
	private volatile int m_currentThreadId;

	private System.Diagnostics.Stopwatch m_sw;

	private ServerTransportHelper m_helper;

	private int m_lastResponseTimeMilliseconds;

	/// <summary>
	/// Failed attempts of the current SendToServerThreaded call, reset to 0 when it starts.
	/// </summary>
	private int m_numRetries;

	public ServerTransportUniweb()
	{
		m_secondaryCommunicationsQueue = Queue.Synchronized(new Queue());
		m_maxRequestsInFlight = 1;
	}

	/// <summary>
	/// Loops forever, sending at most one queued request per wake-up and then blocking until the
	/// event is set again. Update sets it every frame while the queue is non-empty, so a backlog is
	/// worked through over successive frames.
	/// </summary>
	private void AnalyticsWorkerThread()
	{
		while (true)
		{
			if (m_secondaryCommunicationsQueue.Count > 0)
			{
				OpenRequest openRequest = m_secondaryCommunicationsQueue.Dequeue() as OpenRequest;
				if (openRequest != null)
				{
					SendToServerThreaded(secondaryHttp, openRequest, true);
				}
			}
			m_secondaryCommunicationThreadWorkSignal.Reset();
			m_secondaryCommunicationThreadWorkSignal.WaitOne();
		}
	}

	public void ClearAuthCache()
	{
		m_helper.authHelper.ClearCache();
	}

	public void CloseTransport()
	{
		m_processThread.Abort();
	}

	public void EnqueueRequest(ServerTransportData data, ServerCallbacks confirmationCallback)
	{
		EnqueueRequest(data, confirmationCallback, false, false);
	}

	/// <summary>
	/// With credentials, ExtraData must be a string holding the auth directory, or the cast throws.
	/// Multiform requests get MULTIFORMPOST, which the worker returns to Update instead of sending.
	/// Secondary requests skip the in-flight limit entirely.
	/// </summary>
	private void EnqueueRequest(ServerTransportData data, ServerCallbacks confirmationCallback, bool multiform, bool absolute)
	{
		OpenRequest openRequest = new OpenRequest();
		openRequest.timeCreated = Main.getUnwarpedTime();
		openRequest.callback = confirmationCallback.dataReturnedCallback;
		openRequest.serverConfirmationCallback = confirmationCallback.serverNotificationCallback;
		openRequest.isAbsolute = absolute;
		if (data.UsesCredentials)
		{
			openRequest.usesCredentials = true;
			openRequest.username = data.Username;
			openRequest.password = data.Password;
			openRequest.serverAuthDir = (string)data.ExtraData;
		}
		openRequest.isSecondaryMsg = data.IsSecondaryCommunication;
		openRequest.data = data;
		if (!multiform)
		{
			openRequest.requestType = RequestType.POST;
		}
		else
		{
			openRequest.requestType = RequestType.MULTIFORMPOST;
		}
		if (!openRequest.isSecondaryMsg)
		{
			m_requestsToSend.Enqueue(openRequest);
		}
		else
		{
			m_secondaryCommunicationsQueue.Enqueue(openRequest);
		}
	}

	public void EnqueueRequestAbsolute(ServerTransportData data, ServerCallbacks confirmationCallback)
	{
		EnqueueRequestAbsolute(data, confirmationCallback, false);
	}

	private void EnqueueRequestAbsolute(ServerTransportData data, ServerCallbacks confirmationCallback, bool multiform)
	{
		EnqueueRequest(data, confirmationCallback, multiform, true);
	}

	public float GetCPUTimeBehind()
	{
		return GetWallTimeBehind();
	}

	public string GetErrorLog()
	{
		return string.Empty;
	}

	public string GetErrorType()
	{
		return string.Empty;
	}

	public int GetLastResponseTimeMilliseconds()
	{
		return m_lastResponseTimeMilliseconds;
	}

	public double GetMedianLatency()
	{
		return 0.0;
	}

	public int GetQueueSize()
	{
		return m_requestsToSend.Count;
	}

	public float GetSyncDelta()
	{
		return GetWallTimeBehind();
	}

	/// <summary>
	/// Returns the age of the oldest request still waiting in m_requestsToSend; sent requests are
	/// not counted. Example: created at 100 and 103, now 110, gives ages 10 and 7, so 10 is
	/// returned; an empty queue gives 0.
	/// </summary>
	public float GetWallTimeBehind()
	{
		double unwarpedTime = Main.getUnwarpedTime();
		double oldestAge = 0.0;
		foreach (OpenRequest request in m_requestsToSend)
		{
			double age = unwarpedTime - request.timeCreated;
			if (age > oldestAge)
			{
				oldestAge = age;
			}
		}
		return (float)oldestAge;
	}

	public bool InitTransport(ServerInitValues initValues, Action<TimeoutRequestModel> OnTimeout)
	{
		m_helper = new ServerTransportHelper(initValues, OnTimeout);
		m_openRequests_threaded = new List<OpenRequest>();
		m_requestsToSend = new Queue<OpenRequest>();
		m_sentRequestQueue_threaded = new Queue<OpenRequest>();
		m_requestsForMainThread_threaded = new Queue<OpenRequest>();
		primaryHttp = new HTTP.Request();
		secondaryHttp = new HTTP.Request();
		m_primaryRequestsInFlight_threaded = 0;
		m_threadLock = new object();
		m_timeoutLock = new object();
		m_threadWorkSignal = new ManualResetEvent(false);
		m_secondaryCommunicationThreadWorkSignal = new ManualResetEvent(false);
		m_processThread = new Thread(ThreadWorkerThreaded);
		// The id is read before Start so the worker's first id check already matches.
		m_currentThreadId = m_processThread.ManagedThreadId;
		m_processThread.Start();
		m_secondaryCommunicationThread = new Thread(AnalyticsWorkerThread);
		m_secondaryCommunicationThread.Start();
		m_lastUpdate = DateTime.Now;
		m_sw = new System.Diagnostics.Stopwatch();
		return true;
	}

	public bool IsExperiencingNetworkIssues()
	{
		return false;
	}

	/// <summary>
	/// Passes no item, because the secondary thread reads the shared queue itself.
	/// </summary>
	private void PushJobToSecondaryCommunicationThread()
	{
		m_secondaryCommunicationThreadWorkSignal.Set();
	}

	private void PushJobToWorkerThread(OpenRequest req)
	{
		m_sentRequestQueue_threaded.Enqueue(req);
		m_threadWorkSignal.Set();
		int count = m_sentRequestQueue_threaded.Count;
		// Logs an error once 10 or more requests are waiting for the worker.
		if (count >= 10)
		{
			DBG.Log(string.Format("Queueing network request with {0} requests currently waiting in the queue!", count), DBG.LogSeverity.ERROR);
		}
	}

	/// <summary>
	/// Runs on the sending thread after a response that is neither an exception nor a 401. Requests
	/// with a callback are turned into a fresh ServerTransportData and queued for Update. Primary
	/// ones without a callback free their in-flight slot here, since Update never sees them.
	/// </summary>
	private void RequestCallbackThreaded(HTTP.Request http, OpenRequest req)
	{
		if (!req.isSecondaryMsg && req.callback == null)
		{
			lock (m_timeoutLock)
			{
				m_waitingOnServerMessageThreaded = false;
			}
		}
		if (m_numRetries > 1)
		{
			DBG.Log("retryLog\" numRetriesForSuccess=\"" + m_numRetries, DBG.LogSeverity.WARN);
		}
		if (req.callback != null)
		{
			ServerTransportData serverTransportData = new ServerTransportData();
			serverTransportData.URL = req.data.URL;
			HTTP.Response response = http.response;
			if (response.Text != null)
			{
				serverTransportData.StringData = response.Text;
			}
			if (!req.isSecondaryMsg)
			{
				lock (m_timeoutLock)
				{
					m_waitingOnServerMessageThreaded = false;
				}
			}
			// Only 200 and 204 count as success; any other status, such as 500, is reported as
			// NOTFOUND with Success false.
			if (response.status == 200 || response.status == 204)
			{
				serverTransportData.ByteData = null;
				serverTransportData.Success = true;
				if (response.status == 204)
				{
					serverTransportData.RetCode = ServerTransportData.ReturnCode.NOCONTENT;
				}
				else
				{
					serverTransportData.RetCode = ServerTransportData.ReturnCode.OK;
				}
			}
			else
			{
				serverTransportData.Success = false;
				serverTransportData.RetCode = ServerTransportData.ReturnCode.NOTFOUND;
			}
			// The response replaces req.data, but the request's ExtraData is carried over so the
			// callback still receives it.
			object extraData = req.data.ExtraData;
			req.data = serverTransportData;
			req.data.ExtraData = extraData;
			lock (m_threadLock)
			{
				m_openRequests_threaded.Add(req);
			}
		}
		else if (!req.isSecondaryMsg)
		{
			lock (m_threadLock)
			{
				m_primaryRequestsInFlight_threaded--;
			}
		}
	}

	/// <summary>
	/// Clears the primary queues and counters and starts a fresh worker. The old worker is not
	/// joined; it stops at its next id check.
	/// </summary>
	public void Reset()
	{
		m_openRequests_threaded.Clear();
		m_requestsToSend.Clear();
		m_sentRequestQueue_threaded.Clear();
		m_requestsForMainThread_threaded.Clear();
		m_primaryRequestsInFlight_threaded = 0;
		m_lastUpdate = DateTime.Now;
		isTimedOut = false;
		m_helper.Reset();
		m_waitingOnServerMessageThreaded = false;
		// Set to -1 before the event is set, so the woken old worker sees a mismatch and exits
		// instead of taking work.
		m_currentThreadId = -1;
		m_threadWorkSignal.Set();
		m_threadWorkSignal.Close();
		m_threadWorkSignal = new ManualResetEvent(false);
		// A new HTTP.Request keeps the new worker from sharing one with an old worker that may
		// still be finishing a send.
		primaryHttp = new HTTP.Request();
		m_processThread = new Thread(ThreadWorkerThreaded);
		m_currentThreadId = m_processThread.ManagedThreadId;
		m_processThread.Start();
		m_secondaryCommunicationThreadWorkSignal.Reset();
	}

	/// <summary>
	/// Builds a GET whose URL is used as given, with no base prepended.
	/// </summary>
	public void SendAbsoluteRequest(ServerTransportData data, ServerCallbacks callbacks)
	{
		OpenRequest openRequest = new OpenRequest();
		openRequest.timeCreated = Main.getUnwarpedTime();
		openRequest.requestType = RequestType.GET;
		openRequest.callback = callbacks.dataReturnedCallback;
		openRequest.serverConfirmationCallback = callbacks.serverNotificationCallback;
		openRequest.data = data;
		openRequest.isAbsolute = true;
		if (data.UsesCredentials)
		{
			openRequest.usesCredentials = true;
			openRequest.username = data.Username;
			openRequest.password = data.Password;
			openRequest.serverAuthDir = (string)data.ExtraData;
		}
		openRequest.isSecondaryMsg = data.IsSecondaryCommunication;
		if (!openRequest.isSecondaryMsg)
		{
			m_requestsToSend.Enqueue(openRequest);
		}
		else
		{
			m_secondaryCommunicationsQueue.Enqueue(openRequest);
		}
	}

	/// <summary>
	/// Has no timeCreated or confirmation callback and always goes to the secondary thread.
	/// </summary>
	public void SendAnalyticsRequest(ServerTransportData data, ServerCallbacks callback)
	{
		OpenRequest openRequest = new OpenRequest();
		openRequest.requestType = RequestType.GET;
		openRequest.data = data;
		openRequest.callback = callback.dataReturnedCallback;
		openRequest.isSecondaryMsg = true;
		m_secondaryCommunicationsQueue.Enqueue(openRequest);
	}

	public void SendRequest(ServerTransportData data, ServerCallbacks callback, bool s3 = false, bool absolute = false)
	{
		OpenRequest openRequest = new OpenRequest();
		openRequest.timeCreated = Main.getUnwarpedTime();
		openRequest.requestType = RequestType.GET;
		openRequest.callback = callback.dataReturnedCallback;
		openRequest.serverConfirmationCallback = callback.serverNotificationCallback;
		openRequest.data = data;
		// s3 makes the worker prepend s3URL instead of baseURL.
		openRequest.s3 = s3;
		openRequest.isSecondaryMsg = data.IsSecondaryCommunication;
		if (!openRequest.isSecondaryMsg)
		{
			m_requestsToSend.Enqueue(openRequest);
		}
		else
		{
			m_secondaryCommunicationsQueue.Enqueue(openRequest);
		}
	}

	/// <summary>
	/// Blocks the calling thread for each attempt, making at most six in all, because m_numRetries
	/// rises per failure and the loop stops at 6. Example: five exceptions followed by a 200 leave
	/// m_numRetries at 5, so the callback runs and a retry warning is logged.
	/// </summary>
	private void SendToServerThreaded(HTTP.Request http, OpenRequest request, bool analytics)
	{
		if (!request.isSecondaryMsg)
		{
			lock (m_timeoutLock)
			{
				// This start time and flag feed the timeout check in Update.
				m_openRequestInFlightStartTimeThreaded = DateTime.Now;
				m_waitingOnServerMessageThreaded = true;
			}
		}
		bool retry = false;
		m_numRetries = 0;
		string retryLog = string.Empty;
		do
		{
			try
			{
				string builtUrl = ((!request.isAbsolute) ? ((!request.s3) ? (m_helper.baseURL + request.data.URL) : (m_helper.s3URL + request.data.URL)) : request.data.URL);
				// Multipart requests are not sent here: they are queued for Update and their
				// in-flight slot is freed. The continue jumps to the loop condition, where retry
				// being false ends the loop.
				if (request.requestType == RequestType.MULTIFORMPOST)
				{
					lock (m_threadLock)
					{
						m_requestsForMainThread_threaded.Enqueue(request);
						m_primaryRequestsInFlight_threaded--;
					}
					retry = false;
					continue;
				}
				string url = builtUrl;
				// URLs containing "omniata" are sent exactly as given, ignoring the built URL.
				if (request.data.URL.Contains("omniata"))
				{
					url = request.data.URL;
				}
				// An explicit HTTPVerb wins; otherwise POST requests use POST and everything else
				// uses GET.
				bool hasVerb = !string.IsNullOrEmpty(request.data.HTTPVerb);
				string verb = "GET";
				if (hasVerb)
				{
					verb = request.data.HTTPVerb;
				}
				if (request.requestType == RequestType.POST)
				{
					if (!hasVerb)
					{
						verb = "POST";
					}
					if (request.data.StringData != null)
					{
						// The helper builds the body bytes and may rewrite url through its out
						// parameter.
						m_helper.PrepareDataToSend(request.data, url, out var bdata, out url);
						http.method = "POST";
						http.uri = new Uri(url);
						http.Bytes = bdata;
						http.headers.Set("Content-Type", "application/x-www-form-urlencoded");
					}
					else
					{
						http.method = verb;
						http.uri = new Uri(url);
						http.Bytes = null;
						// Removes a Content-Type left on the shared request by an earlier
						// body-carrying POST.
						http.headers.Pop("Content-Type");
					}
				}
				else
				{
					http.method = verb;
					http.uri = new Uri(url);
					http.Bytes = null;
					http.headers.Pop("Content-Type");
				}
				request.uri = http.uri;
				m_sw.Reset();
				m_sw.Start();
				// Cleared on every attempt so one request's credentials never carry over to the
				// next. A 401 below calls GenerateAuthHeader and retries through here.
				http.headers.Pop("Authorization");
				if (request.usesCredentials)
				{
					m_helper.authHelper.TryFillAuthHeader(request.username, request.password, request.serverAuthDir, verb, http);
				}
				http.SendThreadSafe();
				// Waits for completion by polling every 25 ms.
				while (!http.isDone)
				{
					Thread.Sleep(25);
				}
				// A primary result from a worker replaced by Reset is dropped without a callback;
				// analytics sends skip this check.
				if (!analytics && Thread.CurrentThread.ManagedThreadId != m_currentThreadId)
				{
					UnityEngine.Debug.Log("********** Cancelling Thread " + Thread.CurrentThread.ManagedThreadId);
					return;
				}
				m_lastResponseTimeMilliseconds = (int)m_sw.ElapsedMilliseconds;
				if (http.exception != null)
				{
					// The log call is deferred to MainThreadQueue rather than made on this thread.
					MainThreadQueue.Enqueue(delegate
					{
						DBG.Log("Uniweb Exception: " + http.exception.Message, DBG.LogSeverity.ERROR, DBG.Category.Server);
					});
					retry = true;
					m_numRetries++;
					retryLog = retryLog + "uniweb_exception: " + http.exception.Message + ", ";
					continue;
				}
				// A 401 counts as a failed attempt and triggers another pass.
				if (http.response.status == 401)
				{
					UnityEngine.Debug.Log("attempting to authenticate for user " + request.username);
					m_helper.authHelper.GenerateAuthHeader(request.username, http.response);
					retryLog += "http_unauth_code, ";
					retry = true;
					m_numRetries++;
				}
				else
				{
					RequestCallbackThreaded(http, request);
					retry = false;
				}
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogError(ex.Message);
				retryLog = retryLog + "loop_exception: " + ex.Message + ", ";
				retry = true;
				m_numRetries++;
			}
		}
		while (retry && m_numRetries < 6);
		// Reached with retry still true only after all six attempts failed.
		if (retry && m_numRetries > 1)
		{
			MainThreadQueue.Enqueue(delegate
			{
				Util.ShowNetworkErrorPopup("SendToServerThreaded", retryLog);
			});
		}
	}

	/// <summary>
	/// Sends a multipart request from Update as a WWWForm, with "data" holding the string data and
	/// "bdata" the bytes, blocking until done. It makes up to 10 attempts, retrying only on
	/// exceptions; no callback is run, and other request types do nothing.
	/// </summary>
	private void SendToServerUnThreaded(OpenRequest request)
	{
		bool retry = false;
		int attempts = 0;
		do
		{
			try
			{
				if (request.requestType == RequestType.MULTIFORMPOST)
				{
					WWWForm form = new WWWForm();
					form.AddField("data", request.data.StringData);
					form.AddBinaryData("bdata", request.data.ByteData);
					WWW www = new WWW(((!request.s3) ? m_helper.baseURL : m_helper.s3URL) + request.data.URL, form);
					while (!www.isDone)
					{
						Thread.Sleep(5);
					}
					DBG.Log("multiform resp: " + www.text);
				}
				retry = false;
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogError(ex.Message);
				retry = true;
				attempts++;
			}
		}
		while (retry && attempts < 10);
	}

	public void SetDataReceivedCallback(ServerCallbacks callback)
	{
	}

	/// <summary>
	/// An absolute POST sent on the secondary thread; ExtraData is always cast to string, so any
	/// other type throws.
	/// </summary>
	public void SplunkLog(ServerTransportData data, ServerCallbacks callback)
	{
		OpenRequest openRequest = new OpenRequest();
		openRequest.requestType = RequestType.POST;
		openRequest.data = data;
		openRequest.isAbsolute = true;
		openRequest.usesCredentials = data.UsesCredentials;
		openRequest.username = data.Username;
		openRequest.password = data.Password;
		openRequest.serverAuthDir = (string)data.ExtraData;
		openRequest.callback = callback.dataReturnedCallback;
		openRequest.isSecondaryMsg = true;
		m_secondaryCommunicationsQueue.Enqueue(openRequest);
	}

	public void SyncRequest(ServerTransportData data, ServerCallbacks callback)
	{
		EnqueueRequest(data, callback);
	}

	/// <summary>
	/// Exits when the server is in maintenance or when Reset has given m_currentThreadId to another
	/// thread. The event is reset only while the queue is empty, so the WaitOne below blocks until
	/// PushJobToWorkerThread sets it.
	/// </summary>
	private void ThreadWorkerThreaded()
	{
		while (true)
		{
			if (m_helper.serverMaintenance)
			{
				break;
			}
			if (Thread.CurrentThread.ManagedThreadId != m_currentThreadId)
			{
				UnityEngine.Debug.Log("********** Killed Thread " + Thread.CurrentThread.ManagedThreadId);
				break;
			}
			OpenRequest openRequest = null;
			lock (m_threadLock)
			{
				if (m_sentRequestQueue_threaded.Count > 0)
				{
					openRequest = m_sentRequestQueue_threaded.Dequeue();
				}
				else
				{
					m_threadWorkSignal.Reset();
				}
			}
			if (openRequest != null && !GlobalVars.inPersistenceError)
			{
				if (openRequest.data.HasSessionParams)
				{
					// The device time is appended at send time, not when the request was queued.
					openRequest.data.URL += string.Format("&device_time={0}", Main.getUnwarpedTime());
				}
				SendToServerThreaded(primaryHttp, openRequest, false);
			}
			else
			{
				lock (m_threadLock)
				{
					if (m_sentRequestQueue_threaded.Count == 0)
					{
						m_threadWorkSignal.Reset();
					}
				}
			}
			// Checked again after a send so that a worker replaced during a slow send exits before
			// waiting.
			if (Thread.CurrentThread.ManagedThreadId != m_currentThreadId)
			{
				UnityEngine.Debug.Log("********** Killed Thread " + Thread.CurrentThread.ManagedThreadId);
				break;
			}
			m_threadWorkSignal.WaitOne();
		}
	}

	/// <summary>
	/// Must be called regularly on one thread: it checks for a timeout, runs the callbacks of
	/// returned requests, and dispatches queued work.
	/// </summary>
	public void Update()
	{
		if (isTimedOut || m_helper.serverMaintenance)
		{
			return;
		}
		curFrame++;
		bool timedOut = false;
		int secondsWaiting = 0;
		lock (m_timeoutLock)
		{
			DateTime now = DateTime.Now;
			if (m_waitingOnServerMessageThreaded)
			{
				// Example: in flight for 40 s with the last Update 2 s ago gives 38, so a long gap
				// between Update calls is not counted as waiting.
				int seconds = now.Subtract(m_lastUpdate).Seconds;
				secondsWaiting = now.Subtract(m_openRequestInFlightStartTimeThreaded).Seconds - seconds;
				if (secondsWaiting > GlobalVars.ServerTimeoutTimeSeconds)
				{
					timedOut = true;
				}
			}
			m_lastUpdate = now;
		}
		if (timedOut)
		{
			isTimedOut = true;
			// m_lastReq is the last primary request Update dispatched, and uri is set on it when
			// it is sent.
			m_helper.OnTimeout(TimeoutRequestModel.Get(m_lastReq.uri.AbsolutePath, secondsWaiting, m_requestsToSend.Count));
		}
		lock (m_threadLock)
		{
			foreach (OpenRequest returnedRequest in m_openRequests_threaded)
			{
				// The log shows at most the first 1024 characters of the response.
				int length = Math.Min(returnedRequest.data.StringData.Length, 1024);
				DBG.Log(string.Format("[frame {0}] Request return ({1}): {2}", curFrame, returnedRequest.data.URL, returnedRequest.data.StringData.Substring(0, length)), DBG.LogSeverity.INFO, DBG.Category.Server);
				// Callbacks run only when the helper returns false, but the primary slot below is
				// released either way.
				if (!m_helper.CheckForServerMaintenanceAndDecompressData(returnedRequest.data))
				{
					returnedRequest.callback(returnedRequest.data);
					if (returnedRequest.serverConfirmationCallback != null)
					{
						returnedRequest.serverConfirmationCallback();
					}
				}
				if (!returnedRequest.isSecondaryMsg)
				{
					m_primaryRequestsInFlight_threaded--;
				}
			}
			m_openRequests_threaded.Clear();
			if (m_secondaryCommunicationsQueue.Count > 0)
			{
				PushJobToSecondaryCommunicationThread();
			}
			else if (curFrame % 100 == 0)
			{
				Analytics.Platform.DispatchAnalyticsEvents(-1);
			}
			// Nothing is dispatched while GlobalVars.inPersistenceError is set. Handed-back
			// multipart requests are sent first, and they take no slot because theirs was already
			// released.
			while ((m_requestsToSend.Count > 0 || m_requestsForMainThread_threaded.Count > 0) && m_primaryRequestsInFlight_threaded < m_maxRequestsInFlight && !GlobalVars.inPersistenceError)
			{
				if (m_requestsForMainThread_threaded.Count > 0)
				{
					OpenRequest request = m_requestsForMainThread_threaded.Dequeue();
					SendToServerUnThreaded(request);
					continue;
				}
				OpenRequest openRequest = m_requestsToSend.Dequeue();
				// In the editor, URLs containing none of these substrings are dropped with a log
				// message and never get a callback.
				if (Application.isEditor && !openRequest.data.URL.Contains("api") && !openRequest.data.URL.Contains("chat") && !openRequest.data.URL.Contains("v1") && !openRequest.data.URL.Contains("v3") && !openRequest.data.URL.Contains("amazon"))
				{
					DBG.Log("Skipping bad server call:" + openRequest.data.URL, DBG.LogSeverity.INFO, DBG.Category.System);
					continue;
				}
				PushJobToWorkerThread(openRequest);
				m_lastReq = openRequest;
				m_primaryRequestsInFlight_threaded++;
			}
		}
	}

	/// <summary>
	/// One request with its callbacks and send options; data is replaced by the response in
	/// RequestCallbackThreaded.
	/// </summary>
	private class OpenRequest
	{
		public DataTransferCallback callback;

		public ServerTransportData data;

		public bool isAbsolute;

		public bool isSecondaryMsg;

		public string password;

		public RequestType requestType;

		public bool s3;

		public string serverAuthDir;

		public Action serverConfirmationCallback;

		/// <summary>
		/// Set from Main.getUnwarpedTime and read by GetWallTimeBehind; it stays 0 for requests
		/// built without it.
		/// </summary>
		public double timeCreated;

		/// <summary>
		/// Set on every send attempt and read by Update when reporting a timeout.
		/// </summary>
		public Uri uri;

		public string username;

		public bool usesCredentials;
	}
}
