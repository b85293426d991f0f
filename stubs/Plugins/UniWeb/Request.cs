// Stand-in for UniWeb's HTTP.Request, HTTP.Response and headers: SendThreadSafe makes the request through .NET's HttpWebRequest and returns when it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace HTTP
{
    public class Headers
    {
        private readonly List<KeyValuePair<string, string>> m_items = new List<KeyValuePair<string, string>>();

        public void Set(string name, string value)
        {
            Pop(name);
            m_items.Add(new KeyValuePair<string, string>(name, value));
        }

        public string Get(string name)
        {
            foreach (KeyValuePair<string, string> item in m_items)
            {
                if (string.Equals(item.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the header and gives back its value (null when it was not set).
        /// </summary>
        public string Pop(string name)
        {
            string value = Get(name);
            m_items.RemoveAll(item => string.Equals(item.Key, name, StringComparison.OrdinalIgnoreCase));
            return value;
        }

        internal void Add(string name, string value)
        {
            m_items.Add(new KeyValuePair<string, string>(name, value));
        }

        internal IEnumerable<KeyValuePair<string, string>> Items
        {
            get { return m_items; }
        }
    }

    public class Request
    {
        public string method = "GET";
        public Uri uri;
        public byte[] Bytes;
        public Headers headers = new Headers();
        public Response response;
        public Exception exception;
        public bool isDone;

        public Request()
        {
        }

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = new Uri(uri);
        }

        /// <summary>
        /// Sends on the calling thread and returns when done: response holds any HTTP answer (error statuses too), exception a failure with no answer.
        /// </summary>
        public void SendThreadSafe()
        {
            isDone = false;
            response = null;
            exception = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = method;
                foreach (KeyValuePair<string, string> header in headers.Items)
                {
                    WebCall.SetHeader(request, header.Key, header.Value);
                }
                using (HttpWebResponse webResponse = WebCall.Send(request, Bytes))
                {
                    response = new Response(webResponse);
                }
            }
            catch (Exception e)
            {
                exception = e;
            }
            isDone = true;
        }
    }

    public class Response
    {
        public int status;
        public string message;
        public byte[] Bytes;
        public Headers headers = new Headers();

        internal Response(HttpWebResponse response)
        {
            status = (int)response.StatusCode;
            message = response.StatusDescription;
            foreach (string name in response.Headers.AllKeys)
            {
                headers.Add(name, response.Headers[name]);
            }
            Bytes = WebCall.ReadBody(response);
        }

        public string Text
        {
            get { return Bytes == null ? null : Encoding.UTF8.GetString(Bytes); }
            set { Bytes = value == null ? null : Encoding.UTF8.GetBytes(value); }
        }
    }
}

namespace HTTP.Server
{
    /// <summary>
    /// Base of the handlers that answer a request by filling request.response.
    /// </summary>
    public abstract class HttpRequestHandler
    {
        public virtual void GET(HTTP.Request request)
        {
        }
    }
}
