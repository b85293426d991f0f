// Shared by the HTTP stand-ins (BestHTTP, UniWeb): one request through .NET's HttpWebRequest.
using System;
using System.IO;
using System.Net;

internal static class WebCall
{
    /// <summary>Headers that HttpWebRequest keeps as properties are set there, the rest in Headers.</summary>
    internal static void SetHeader(HttpWebRequest request, string name, string value)
    {
        switch (name.ToLowerInvariant())
        {
            case "content-type": request.ContentType = value; break;
            case "accept": request.Accept = value; break;
            case "user-agent": request.UserAgent = value; break;
            case "referer": request.Referer = value; break;
            case "connection": request.KeepAlive = !string.Equals(value, "close", StringComparison.OrdinalIgnoreCase); break;
            case "content-length": break;
            default: request.Headers[name] = value; break;
        }
    }

    /// <summary>Writes the body, if any, and gives back the answer, error statuses too; throws when none came.</summary>
    internal static HttpWebResponse Send(HttpWebRequest request, byte[] body)
    {
        if (body != null)
        {
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
        }
        try
        {
            return (HttpWebResponse)request.GetResponse();
        }
        catch (WebException e)
        {
            HttpWebResponse response = e.Response as HttpWebResponse;
            if (response == null)
            {
                throw;
            }
            return response;
        }
    }

    internal static byte[] ReadBody(HttpWebResponse response)
    {
        using (Stream stream = response.GetResponseStream())
        using (MemoryStream data = new MemoryStream())
        {
            stream.CopyTo(data);
            return data.ToArray();
        }
    }
}
