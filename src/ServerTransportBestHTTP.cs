/*
 * Sends game server requests through BestHTTP, either right away or through three typed queues
 * (chat, game actions, sync) that Update drains one request at a time per queue. Each HTTPRequest
 * is built from a ServerTransportData object. Its completion goes to OnRequestComplete, which
 * records latency in a nine-slot ring buffer and passes successful responses to the caller's
 * callbacks. Failures go to RetryRequest, which resends after a fixed or ramping delay.
 * InitTransport must run first, because it creates the helper and the queue list that Reset and
 * the other members use. When local data mode is on, blob actions in sent bodies are also written
 * into a local user data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BestHTTP;
using BestHTTP.Authentication;
using JsonFx.Json;
using UnityEngine;

public class ServerTransportBestHTTP : IServerTransport
{
	/// <summary>
	/// Holds one queue per ServerTransportQueueType and is refilled by Reset. Lookups scan by
	/// queueType, so data is added to every queue whose type matches.
	/// </summary>
	private List<ServerTransportRequestQueue> m_queues;

	private ServerTransportHelper m_helper;

	/// <summary>
	/// Holds the milliseconds from RequestStartTime to the latest response. SendRequest also raises
	/// it to the time already waited by a resent request.
	/// </summary>
	private double m_lastResponseTimeMilliseconds;

	/// <summary>
	/// Collects newline-separated retry entries from LogError. It is emptied on a 200, on retry
	/// exhaustion and when GetErrorLog reads it.
	/// </summary>
	private string m_retryLog;

	/// <summary>
	/// Reset sets this to the current time, so GetSyncDelta starts at zero.
	/// </summary>
	private double m_lastSuccessfulSyncLocalTime;

	/// <summary>
	/// Ring buffer of the last NUM_LATENCY_POLLS response times in ms, seeded with 100 by Reset.
	/// m_latencyArrayIndex is the slot the next response overwrites.
	/// </summary>
	private List<double> m_latencyArray;

	private int m_latencyArrayIndex;

	/// <summary>
	/// Recomputed only inside GetCPUTimeBehind, so GetMedianLatency returns the value from the last
	/// such call.
	/// </summary>
	private double m_medianTimeBehind;

	/// <summary>
	/// Static and shared by all instances. GetCPUTimeBehind sets it to the game-action request with
	/// the largest TimeAlive. It keeps its old value when no queued request has a TimeAlive above
	/// zero.
	/// </summary>
	public static ServerTransportData dataNotSend;

	public void ClearAuthCache()
	{
		m_helper.authHelper.ClearCache();
	}

	public void CloseTransport()
	{
	}

	/// <summary>
	/// Builds a request whose finish callback goes to OnRequestComplete and whose request-only
	/// delegate calls RetryRequest. For session requests device_time is appended with ? or &amp;,
	/// e.g. "a/b?x=1" becomes "a/b?x=1&amp;device_time=...". Caching is disabled, so each retry
	/// reaches the server.
	/// </summary>
	private HTTPRequest CreateRequest(string url, HTTPMethods httpMethod, ServerTransportData data)
	{
		if (data.HasSessionParams)
		{
			if (url.Contains("?"))
			{
				url += string.Format("&device_time={0}", Main.getUnwarpedTime());
			}
			else
			{
				url += string.Format("?device_time={0}", Main.getUnwarpedTime());
			}
		}
		HTTPRequest request = new HTTPRequest(new Uri(url), httpMethod, delegate(HTTPRequest _request, HTTPResponse _response)
		{
			OnRequestComplete(data, _request, _response);
		}, delegate(HTTPRequest _request)
		{
			RetryRequest(_request, data);
		});
		request.ConnectTimeout = TimeSpan.FromSeconds(data.ServerConnectTimeoutTime);
		request.Timeout = TimeSpan.FromSeconds(data.RequestTimeoutTime);
		request.DisableCache = true;
		return request;
	}

	private void DebugBridgeLogServerCom(string url, string data)
	{
	}

	/// <summary>
	/// A TimeCreated of -1 or a TimeAlive of -1 marks the value as unset. Data whose QueueType
	/// matches no queue is dropped without notice. A NULL RequestType only gets its POST default
	/// later, when SendRequest runs.
	/// </summary>
	private void EnqueueRequest(ServerTransportData data)
	{
		if (data.TimeCreated == -1.0)
		{
			data.TimeCreated = Main.getUnwarpedTime();
		}
		if (data.TimeAlive == -1f)
		{
			data.TimeAlive = 0f;
		}
		if (data.RequestType == RequestType.NULL)
		{
			DBG.Log("Request type not defined: " + data.URL, DBG.LogSeverity.WARN);
		}
		foreach (ServerTransportRequestQueue queue in m_queues)
		{
			if (queue.queueType == data.QueueType)
			{
				queue.requests.Enqueue(data);
			}
		}
	}

	/// <summary>
	/// Any request with a body is compressed unless it uses digest credentials. A request with no
	/// queue type goes to GAME_ACTIONS.
	/// </summary>
	public void EnqueueRequest(ServerTransportData data, ServerCallbacks callbacks)
	{
		data.callbacks = callbacks;
		if (data.StringData != null && !data.UsesDigestCredentials)
		{
			data.ShouldCompress = true;
		}
		if (data.QueueType == ServerTransportQueueType.NULL)
		{
			data.QueueType = ServerTransportQueueType.GAME_ACTIONS;
		}
		EnqueueRequest(data);
	}

	public void EnqueueRequestAbsolute(ServerTransportData data, ServerCallbacks callbacks)
	{
		data.AbsolutePath = true;
		data.callbacks = callbacks;
		EnqueueRequest(data);
	}

	/// <summary>
	/// Finds the largest TimeAlive among GAME_ACTIONS requests. Update grows TimeAlive by
	/// Time.deltaTime, so it stops growing when Update isn't called. It also refreshes the median:
	/// with 9 samples NUM_MEDIAN_INDEX is 4, the fifth sorted value. Sorting a copy keeps the ring
	/// buffer order for later writes.
	/// </summary>
	public float GetCPUTimeBehind()
	{
		double longestTimeAlive = 0.0;
		foreach (ServerTransportRequestQueue queue in m_queues)
		{
			if (queue.queueType != ServerTransportQueueType.GAME_ACTIONS)
			{
				continue;
			}
			foreach (ServerTransportData request in queue.requests)
			{
				double timeAlive = request.TimeAlive;
				if (timeAlive > longestTimeAlive)
				{
					longestTimeAlive = timeAlive;
					dataNotSend = request;
				}
			}
		}
		List<double> sortedLatencies = new List<double>(m_latencyArray);
		sortedLatencies.Sort();
		m_medianTimeBehind = sortedLatencies[NUM_MEDIAN_INDEX];
		return (float)longestTimeAlive;
	}

	/// <summary>
	/// Clears the log after reading, so each entry is reported once.
	/// </summary>
	public string GetErrorLog()
	{
		string log = m_retryLog;
		m_retryLog = string.Empty;
		return log;
	}

	public string GetErrorType()
	{
		return "besthttp";
	}

	public int GetLastResponseTimeMilliseconds()
	{
		return (int)m_lastResponseTimeMilliseconds;
	}

	public double GetMedianLatency()
	{
		return m_medianTimeBehind;
	}

	/// <summary>
	/// Counts only the first GAME_ACTIONS queue. The in-flight request has already been dequeued,
	/// so it is not counted.
	/// </summary>
	public int GetQueueSize()
	{
		foreach (ServerTransportRequestQueue queue in m_queues)
		{
			if (queue.queueType == ServerTransportQueueType.GAME_ACTIONS)
			{
				return queue.requests.Count;
			}
		}
		return 0;
	}

	public float GetSyncDelta()
	{
		return (float)(Main.GetLocalTime() - m_lastSuccessfulSyncLocalTime);
	}

	/// <summary>
	/// Measures age from TimeCreated on the unwarped clock, so unlike GetCPUTimeBehind it keeps
	/// growing while Update is not running.
	/// </summary>
	public float GetWallTimeBehind()
	{
		double oldestAge = 0.0;
		foreach (ServerTransportRequestQueue queue in m_queues)
		{
			if (queue.queueType != ServerTransportQueueType.GAME_ACTIONS)
			{
				continue;
			}
			foreach (ServerTransportData request in queue.requests)
			{
				double age = Main.getUnwarpedTime() - request.TimeCreated;
				if (age > oldestAge)
				{
					oldestAge = age;
				}
			}
		}
		return (float)oldestAge;
	}

	/// <summary>
	/// Reset dereferences m_helper and m_queues, so both must be created before it is called.
	/// </summary>
	public bool InitTransport(ServerInitValues initValues, Action<TimeoutRequestModel> OnTimeout)
	{
		m_helper = new ServerTransportHelper(initValues, OnTimeout);
		m_queues = new List<ServerTransportRequestQueue>();
		Reset();
		return true;
	}

	/// <summary>
	/// NumRetries has already been incremented by the caller when this runs.
	/// </summary>
	private void LogError(HTTPRequest request, ServerTransportData data)
	{
		if (GlobalVars.SPLUNK_RETRY_LOGS)
		{
			string entry = "retry:  req state: " + request.State.ToString() + " attempt: " + data.NumRetries + " url: " + data.URL;
			m_retryLog = m_retryLog + entry + "\n";
		}
	}

	/// <summary>
	/// RequestStartTime is set once and never reset by retries, so the recorded latency includes
	/// retry waits. Example: a start at 10.0 s and a response at 10.25 s writes 250 into the
	/// current slot, and the index then wraps from 8 back to 0.
	/// </summary>
	private void OnRequestComplete(ServerTransportData data, HTTPRequest request, HTTPResponse response)
	{
		m_lastResponseTimeMilliseconds = (Main.getUnwarpedTime() - data.RequestStartTime) * 1000.0;
		m_latencyArray[m_latencyArrayIndex] = m_lastResponseTimeMilliseconds;
		m_latencyArrayIndex = (m_latencyArrayIndex + 1) % NUM_LATENCY_POLLS;
		if (response.StatusCode == 200)
		{
			data.Success = true;
			if (!string.IsNullOrEmpty(m_retryLog))
			{
				if (GlobalVars.SPLUNK_RETRY_LOGS)
				{
					Util.ForceSplunkLog(m_retryLog, false);
				}
				m_retryLog = string.Empty;
			}
			// Splunk logs and analytics requests stop here, before any callback is called.
			if (data.IsSplunkLog || data.IsAnalyticsRequest)
			{
				return;
			}
			if (data.QueueType == ServerTransportQueueType.SYNC)
			{
				m_lastSuccessfulSyncLocalTime = Main.GetLocalTime();
			}
			// Only a 200 clears currentRequestInFlight. A failing queued request keeps its queue
			// blocked while RetryRequest resends it directly.
			foreach (ServerTransportRequestQueue queue in m_queues)
			{
				if (queue.currentRequestInFlight == data)
				{
					queue.currentRequestInFlight = null;
				}
			}
			data.StringData = response.DataAsText;
			// When the helper returns true, handling ends here without calling the callbacks.
			if (m_helper.CheckForServerMaintenanceAndDecompressData(data))
			{
				return;
			}
			DebugBridgeLogServerCom("RESPONSE", data.StringData);
			data.callbacks.dataReturnedCallback(data);
			if (data.callbacks.serverNotificationCallback != null)
			{
				data.callbacks.serverNotificationCallback();
			}
			// Hides the indicator that RetryRequest showed.
			if (data.NumRetries > 0)
			{
				WinMgr.GetInstance().HideWifiAnimation();
			}
		}
		else if (response.StatusCode != 401 || !data.UsesDigestCredentials)
		{
			RetryRequest(request, data);
		}
		else
		{
			// The challenge sets up the digest header, and the retry sends the request signed.
			m_helper.authHelper.GenerateAuthHeaderBestHTTP(data.Username, response);
			RetryRequest(request, data);
		}
	}

	/// <summary>
	/// Dequeue throws on an empty queue. Update calls this only when the queue has items and
	/// nothing in flight.
	/// </summary>
	private void ProcessNextQueuedRequest(ServerTransportRequestQueue queue)
	{
		queue.currentRequestInFlight = queue.requests.Dequeue();
		SendRequest(queue.currentRequestInFlight);
	}

	private static int NUM_LATENCY_POLLS = 9;

	/// <summary>
	/// Integer division picks index 4 of 9, the middle value. An even count would pick the upper of
	/// the two middle values.
	/// </summary>
	private static int NUM_MEDIAN_INDEX = NUM_LATENCY_POLLS / 2;

	/// <summary>
	/// Refills the queue list from ServerTransportRequestQueue.Get and reseeds the latency samples
	/// and median at 100 ms.
	/// </summary>
	public void Reset()
	{
		m_retryLog = string.Empty;
		m_lastResponseTimeMilliseconds = 0.0;
		m_lastSuccessfulSyncLocalTime = Main.GetLocalTime();
		m_helper.Reset();
		m_queues.Clear();
		m_queues.Add(ServerTransportRequestQueue.Get(ServerTransportQueueType.CHAT));
		m_queues.Add(ServerTransportRequestQueue.Get(ServerTransportQueueType.GAME_ACTIONS));
		m_queues.Add(ServerTransportRequestQueue.Get(ServerTransportQueueType.SYNC));
		m_latencyArray = new List<double>(NUM_LATENCY_POLLS);
		for (int i = 0; i < NUM_LATENCY_POLLS; i++)
		{
			m_latencyArray.Add(100.0);
		}
		m_latencyArrayIndex = 0;
		m_medianTimeBehind = 100.0;
	}

	/// <summary>
	/// Retries while RetryForever is set or NumRetries &lt; MaxRetries. NumRetries only increments
	/// when the delayed send fires, so MaxRetries 3 allows three resends. A ramping delay starts at
	/// REQUEST_RETRY_TIME and then adds 5 s per retry, capped at 60. For example, 2 gives 2, 7, 12,
	/// … 57, 60.
	/// </summary>
	private void RetryRequest(HTTPRequest request, ServerTransportData data)
	{
		if (data.RetryForever || data.NumRetries < data.MaxRetries)
		{
			if (data.OnRetry != null)
			{
				data.OnRetry();
			}
			float currTime = GlobalVars.REQUEST_RETRY_TIME;
			if (data.RampingRetryTime)
			{
				if (data.lastRetryTime == 0f)
				{
					data.lastRetryTime += GlobalVars.REQUEST_RETRY_TIME;
				}
				else
				{
					data.lastRetryTime += 5f;
				}
				currTime = Mathf.Min(data.lastRetryTime, 60f);
			}
			// The resend bypasses the queues and reuses the same data, so TimeCreated and
			// RequestStartTime keep their first values.
			Util.WaitSeconds(Main.GetInstance().initCoroutines, currTime, delegate
			{
				data.NumRetries++;
				SendRequest(data);
				LogError(request, data);
			});
			Debug.Log("retry request:url:" + data.URL + " time:" + Time.realtimeSinceStartup);
			WinMgr.GetInstance().ShowWifiAnimation();
		}
		else
		{
			data.OnRetryFailed();
			if (GlobalVars.SPLUNK_RETRY_LOGS)
			{
				Util.ForceSplunkLog("max_retries_reached retrylog=" + m_retryLog, false);
			}
			m_retryLog = string.Empty;
		}
	}

	/// <summary>
	/// Sends without queueing. Unlike the public SendRequest, it does not reset NumRetries.
	/// </summary>
	public void SendAbsoluteRequest(ServerTransportData data, ServerCallbacks callbacks)
	{
		data.AbsolutePath = true;
		data.callbacks = callbacks;
		SendRequest(data);
	}

	/// <summary>
	/// With session params off, CreateRequest adds no device_time. IsAnalyticsRequest makes
	/// OnRequestComplete return before the callbacks.
	/// </summary>
	public void SendAnalyticsRequest(ServerTransportData data, ServerCallbacks callbacks)
	{
		data.RequestType = RequestType.GET;
		data.callbacks = callbacks;
		data.S3 = false;
		data.AbsolutePath = true;
		data.Multiform = false;
		data.IsAnalyticsRequest = true;
		data.HasSessionParams = false;
		SendRequest(data);
	}

	/// <summary>
	/// Runs for first sends, queued sends and every retry, so its defaults apply on each pass. An
	/// absolute URL is used as given; otherwise the S3 or base URL is prefixed. IsNotcie overrides
	/// all three with the notice URL.
	/// </summary>
	private void SendRequest(ServerTransportData data)
	{
		if (data.TimeCreated == -1.0)
		{
			data.TimeCreated = Main.getUnwarpedTime();
		}
		if (data.TimeAlive == -1f)
		{
			data.TimeAlive = 0f;
		}
		if (data.RequestType == RequestType.NULL)
		{
			DBG.Log("Request type not defined: " + data.URL, DBG.LogSeverity.WARN);
			data.RequestType = RequestType.POST;
		}
		if (data.StringData != null && !data.UsesDigestCredentials && !data.IsSplunkLog)
		{
			data.ShouldCompress = true;
		}
		string url;
		if (data.AbsolutePath)
		{
			url = data.URL;
		}
		else if (data.S3)
		{
			url = m_helper.s3URL + data.URL;
		}
		else
		{
			url = m_helper.baseURL + data.URL;
		}
		if (data.IsNotcie)
		{
			url = m_helper.noticeURL + data.URL;
		}
		HTTPRequest request;
		// Only a POST with a non-empty body goes through PrepareDataToSend. That call may rewrite
		// the URL and supplies the raw form-urlencoded body.
		if (data.RequestType == RequestType.POST)
		{
			if (!string.IsNullOrEmpty(data.StringData))
			{
				byte[] body;
				m_helper.PrepareDataToSend(data, url, out body, out url);
				request = CreateRequest(url, HTTPMethods.Post, data);
				request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
				request.RawData = body;
			}
			else
			{
				request = CreateRequest(url, HTTPMethods.Post, data);
			}
		}
		else
		{
			request = CreateRequest(url, HTTPMethods.Get, data);
		}
		if (data.UsesBasicCredentials)
		{
			request.Credentials = new Credentials(AuthenticationTypes.Basic, data.Username, data.Password);
		}
		if (data.UsesDigestCredentials)
		{
			m_helper.authHelper.TryFillAuthHeaderBestHTTP(data, request);
		}
		if (data.RequestStartTime == -1.0)
		{
			data.RequestStartTime = Main.getUnwarpedTime();
		}
		// On a retry this raises the last-response figure to the time already waited, so the
		// figure grows while a request keeps failing.
		double elapsedMilliseconds = (Main.getUnwarpedTime() - data.RequestStartTime) * 1000.0;
		if (elapsedMilliseconds > m_lastResponseTimeMilliseconds)
		{
			m_lastResponseTimeMilliseconds = elapsedMilliseconds;
		}
		DebugBridgeLogServerCom(url, data.StringData);
		request.Send();
		// Runs after Send, whatever the outcome of the request.
		if (Main.GetInstance().isOpenLocalData)
		{
			SaveDataToLocal(data.StringData);
		}
	}

	/// <summary>
	/// Resetting NumRetries gives a reused data object its full retry budget.
	/// </summary>
	public void SendRequest(ServerTransportData data, ServerCallbacks callbacks, bool s3 = false, bool absolutePath = false)
	{
		data.S3 = s3;
		data.Multiform = false;
		data.AbsolutePath = absolutePath;
		data.NumRetries = 0;
		data.callbacks = callbacks;
		SendRequest(data);
	}

	public void SetDataReceivedCallback(ServerCallbacks callback)
	{
		Debug.Log("Set data received callback");
	}

	/// <summary>
	/// Splunk logs get a single attempt and are never compressed. The callbacks argument is not
	/// stored.
	/// </summary>
	public void SplunkLog(ServerTransportData data, ServerCallbacks callbacks)
	{
		data.ShouldCompress = false;
		data.RequestType = RequestType.POST;
		data.AbsolutePath = true;
		data.IsSplunkLog = true;
		data.MaxRetries = 0;
		data.RetryForever = false;
		SendRequest(data);
	}

	public void SyncRequest(ServerTransportData data, ServerCallbacks callbacks)
	{
		EnqueueRequest(data, callbacks);
	}

	/// <summary>
	/// Must be called every frame. It ages queued requests and starts the next request of any idle
	/// queue, so each queue has at most one request outstanding.
	/// </summary>
	public void Update()
	{
		foreach (ServerTransportRequestQueue queue in m_queues)
		{
			foreach (ServerTransportData request in queue.requests)
			{
				request.TimeAlive += Time.deltaTime;
			}
			if (queue.requests.Count > 0 && queue.currentRequestInFlight == null)
			{
				ProcessNextQueuedRequest(queue);
			}
		}
	}

	/// <summary>
	/// Applies a "data=[...]" array of blob actions to userData.txt. Object-type blobs are stored
	/// together as one JSON string under blobs.objects, keyed by blobKey. Any other type replaces
	/// its whole entry in blobs. Delete only removes object keys.
	/// </summary>
	public static void SaveDataToLocal(string StringData)
	{
		if (string.IsNullOrEmpty(StringData) || !StringData.Contains("blobKey") || !StringData.Contains("blobType"))
		{
			return;
		}
		bool changed = false;
		// Removes every "data=" occurrence. If the result is not a JSON array, the file is left
		// untouched.
		string json = StringData.Replace("data=", string.Empty);
		object parsed = JsonReader.Deserialize(json);
		object[] actions = parsed as object[];
		if (actions != null)
		{
			string fileText = File.ReadAllText(IOUtil.GetLocalFilePath("userData.txt", "UserData"));
			Dictionary<string, object> userData = DeserializeStringData(fileText);
			Dictionary<string, object> blobs;
			// userData must contain a "data" dictionary. The blobs section is created on first
			// use.
			Dictionary<string, object> dataSection = userData["data"] as Dictionary<string, object>;
			if (!dataSection.ContainsKey("blobs"))
			{
				dataSection.Add("blobs", new Dictionary<string, object>());
			}
			blobs = dataSection["blobs"] as Dictionary<string, object>;
			List<string> blobTypes = new List<string>();
			foreach (object entry in actions)
			{
				Dictionary<string, object> blobAction = entry as Dictionary<string, object>;
				if (!blobTypes.Contains((string)blobAction["blobType"]))
				{
					blobTypes.Add((string)blobAction["blobType"]);
				}
			}
			string objectsJson = string.Empty;
			Dictionary<string, object> objects = new Dictionary<string, object>();
			if (!blobs.ContainsKey("objects"))
			{
				blobs.Add("objects", null);
			}
			// Stored objects are loaded and written back only when this batch contains an object
			// action. Other batches leave blobs.objects as stored.
			if (blobTypes.Contains("object") && blobs["objects"] != null)
			{
				objectsJson = (blobs["objects"] as string);
				object parsedObjects = JsonReader.Deserialize(objectsJson);
				objects = (parsedObjects as Dictionary<string, object>);
			}
			foreach (object entry in actions)
			{
				Dictionary<string, object> blobAction = entry as Dictionary<string, object>;
				string actionName = blobAction["action"] as string;
				string blobType = blobAction["blobType"] as string;
				string key = blobAction["blobKey"].ToString();
				if (actionName == "update" || actionName == "insert")
				{
					if (blobType == "object")
					{
						if (objects.ContainsKey(key))
						{
							objects[key] = blobAction["blobData"];
						}
						else
						{
							objects.Add(key, blobAction["blobData"]);
						}
					}
					else
					{
						if (!blobs.ContainsKey(blobType))
						{
							blobs.Add(blobType, null);
						}
						blobs[blobType] = blobAction["blobData"];
					}
				}
				else if (actionName == "delete" && objects.ContainsKey(key))
				{
					objects.Remove(key);
				}
				changed = true;
			}
			if (blobTypes.Contains("object"))
			{
				blobs["objects"] = JsonWriter.Serialize(objects);
			}
			// changed is set for every array element, so the file is rewritten whenever the array
			// is non-empty.
			if (!changed)
			{
				return;
			}
			string contents = JsonWriter.Serialize(userData);
			FileStream fileStream = new FileStream(IOUtil.GetLocalFilePath("userData.txt", "UserData"), FileMode.Create);
			StreamWriter streamWriter = new StreamWriter(fileStream);
			streamWriter.Write(contents);
			streamWriter.Flush();
			streamWriter.Close();
			fileStream.Close();
		}
	}

	/// <summary>
	/// Accepts plain JSON, or base64 text starting with "H4" that is gunzipped first. Empty input
	/// or a parse error gives null, and errors are logged. The GC threshold is raised for the parse
	/// and restored on every path.
	/// </summary>
	private static Dictionary<string, object> DeserializeStringData(string stringData)
	{
		Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);
		Dictionary<string, object> result = null;
		if (!string.IsNullOrEmpty(stringData))
		{
			try
			{
				string json;
				if (stringData.StartsWith("H4"))
				{
					byte[] bytes = Util.DecompressGZIP(Convert.FromBase64String(stringData));
					json = Encoding.UTF8.GetString(bytes);
				}
				else
				{
					json = stringData;
				}
				result = JsonReader.Deserialize<Dictionary<string, object>>(json);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
		return result;
	}
}
