// Stand-in for BestHTTP's HTTPRequest: sends the request through .NET's HttpWebRequest on a worker thread and delivers its callback on the engine's main thread.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using BestHTTP.Authentication;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        TimedOut,
    }

    public class HTTPRequest
    {
        private readonly Uri m_uri;
        private readonly HTTPMethods m_method;
        private readonly OnRequestFinishedDelegate m_callback;
        private readonly Action<HTTPRequest> m_onFailed;
        private readonly List<KeyValuePair<string, string>> m_headers = new List<KeyValuePair<string, string>>();

        public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        public TimeSpan Timeout = TimeSpan.FromSeconds(60);
        public bool DisableCache;
        public byte[] RawData;
        public Credentials Credentials;

        /// <summary>
        /// onFailed runs when no response came (connection error or time-out); without it the callback gets a null response.
        /// </summary>
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback, Action<HTTPRequest> onFailed)
        {
            m_uri = uri;
            m_method = methodType;
            m_callback = callback;
            m_onFailed = onFailed;
            State = HTTPRequestStates.Initial;
        }

        public HTTPRequestStates State { get; private set; }

        public void AddHeader(string name, string value)
        {
            m_headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void SetHeader(string name, string value)
        {
            m_headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            AddHeader(name, value);
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            HTTPDispatcher dispatcher = HTTPDispatcher.Ensure();
            ThreadPool.QueueUserWorkItem(delegate { Run(dispatcher); });
            return this;
        }

        private void Run(HTTPDispatcher dispatcher)
        {
            HTTPResponse response = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_uri);
                request.Method = m_method.ToString().ToUpperInvariant();
                // Here the smaller limit bounds the whole wait for a response, 20 s with the
                // defaults. In BestHTTP, ConnectTimeout covers only connecting, and Timeout runs
                // after the connection is made.
                request.Timeout = (int)Math.Min(Math.Min(ConnectTimeout.TotalMilliseconds, Timeout.TotalMilliseconds), int.MaxValue);
                request.ReadWriteTimeout = (int)Math.Min(Timeout.TotalMilliseconds, int.MaxValue);
                if (DisableCache)
                {
                    request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                }
                if (Credentials != null)
                {
                    if (Credentials.Type == AuthenticationTypes.Basic)
                    {
                        request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Credentials.UserName + ":" + Credentials.Password));
                    }
                    else
                    {
                        request.Credentials = new NetworkCredential(Credentials.UserName, Credentials.Password);
                    }
                }
                foreach (KeyValuePair<string, string> header in m_headers)
                {
                    WebCall.SetHeader(request, header.Key, header.Value);
                }
                if (RawData == null && m_method == HTTPMethods.Post)
                {
                    request.ContentLength = 0;
                }
                using (HttpWebResponse webResponse = WebCall.Send(request, RawData))
                {
                    response = new HTTPResponse(webResponse);
                }
                State = HTTPRequestStates.Finished;
            }
            catch (WebException e)
            {
                // A connection time-out and a request time-out both give TimedOut here. BestHTTP
                // reports the first as ConnectionTimedOut.
                State = e.Status == WebExceptionStatus.Timeout ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
                Debug.LogWarning("HTTPRequest " + m_uri + ": " + e.Message);
            }
            catch (Exception e)
            {
                State = HTTPRequestStates.Error;
                Debug.LogWarning("HTTPRequest " + m_uri + ": " + e.Message);
            }
            dispatcher.Post(delegate
            {
                if (response == null && m_onFailed != null)
                {
                    m_onFailed(this);
                }
                else if (m_callback != null)
                {
                    m_callback(this, response);
                }
            });
        }
    }

    public class HTTPResponse
    {
        private readonly byte[] m_data;
        private readonly WebHeaderCollection m_headers;

        internal HTTPResponse(HttpWebResponse response)
        {
            StatusCode = (int)response.StatusCode;
            m_headers = response.Headers;
            m_data = WebCall.ReadBody(response);
        }

        public int StatusCode { get; private set; }

        public string DataAsText
        {
            get { return Encoding.UTF8.GetString(m_data); }
        }

        public string GetFirstHeaderValue(string name)
        {
            string[] values = m_headers.GetValues(name);
            return values != null && values.Length > 0 ? values[0] : null;
        }
    }

    /// <summary>
    /// Runs the finished requests' callbacks from the engine's frame loop; the callbacks of requests
    /// sent under a dispatcher that has been destroyed since (the engine was reset) are dropped.
    /// </summary>
    internal class HTTPDispatcher : MonoBehaviour
    {
        private readonly Queue<Action> m_pending = new Queue<Action>();
        private static HTTPDispatcher s_instance;

        internal static HTTPDispatcher Ensure()
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("HTTPDispatcher");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_instance = go.AddComponent<HTTPDispatcher>();
            }
            return s_instance;
        }

        internal void Post(Action action)
        {
            lock (m_pending)
            {
                m_pending.Enqueue(action);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (m_pending)
                {
                    if (m_pending.Count == 0)
                    {
                        return;
                    }
                    action = m_pending.Dequeue();
                }
                action();
            }
        }
    }
}

namespace BestHTTP.Authentication
{
    public class Credentials
    {
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            Type = type;
            UserName = userName;
            Password = password;
        }

        public AuthenticationTypes Type { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }
    }
}
