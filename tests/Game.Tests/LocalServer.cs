using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// The game server, account server and resource host on this machine (http://127.0.0.1:<free port>):
// it records each request in the order it comes and answers, each on a thread of its own, what the
// handler returns for its path (with query) and plain body: a string or bytes (HTTP 200), an int (that
// HTTP status, with no body), or null (a 404, except on the account server's /User/ paths, where it is
// a refused sign-in). A handler may block to hold its reply back.
public sealed class LocalServer : IDisposable
{
    public sealed class Request
    {
        public string Path;
        public string Body;
    }

    readonly HttpListener m_listener = new HttpListener();
    readonly Func<string, string, object> m_answer;
    readonly List<Request> m_requests = new List<Request>();
    public readonly string Url;

    public LocalServer(Func<string, string, object> answer)
    {
        m_answer = answer;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port;
        m_listener.Prefixes.Add(Url + "/");
        m_listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public List<Request> Requests
    {
        get { lock (m_requests) return new List<Request>(m_requests); }
    }

    public List<string> Paths
    {
        get { return Requests.ConvertAll(r => r.Path); }
    }

    // The plain body of the last request whose path holds pathPart.
    public string Body(string pathPart)
    {
        Request last = Requests.FindLast(r => r.Path.Contains(pathPart));
        return last == null ? null : last.Body;
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = m_listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            Request request = new Request { Path = context.Request.Url.PathAndQuery };
            try
            {
                request.Body = Plain(request.Path, new StreamReader(context.Request.InputStream).ReadToEnd());
            }
            catch (Exception)
            {
                request.Body = string.Empty;
            }
            lock (m_requests)
            {
                m_requests.Add(request);
            }
            ThreadPool.QueueUserWorkItem(delegate { Answer(context, request); });
        }
    }

    void Answer(HttpListenerContext context, Request request)
    {
        object reply;
        try
        {
            reply = m_answer(request.Path, request.Body);
        }
        catch (Exception)
        {
            reply = null;
        }
        if (reply == null && request.Path.StartsWith("/User/"))
        {
            reply = "{\"status\":0}";
        }
        try
        {
            byte[] bytes = reply as byte[] ?? Encoding.UTF8.GetBytes(reply as string ?? "");
            context.Response.StatusCode = reply == null ? 404 : reply is int ? (int)reply : 200;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
            // The test ended and closed the listener meanwhile.
        }
    }

    // A form body "data=<json>" gives the JSON, unpacked when the query says it is compressed (xo: the
    // escaped Base64 of the gzipped "data=<json>"); any other body is kept as it came.
    static string Plain(string path, string body)
    {
        if (!body.StartsWith("data="))
        {
            return body;
        }
        string data = body.Substring(5);
        if (path.Contains("?xo") || path.Contains("&xo"))
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(Uri.UnescapeDataString(data))), CompressionMode.Decompress))
            {
                data = new StreamReader(zip).ReadToEnd().Substring(5);
            }
        }
        return data;
    }

    public void Dispose()
    {
        m_listener.Close();
    }
}
