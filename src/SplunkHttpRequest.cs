using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

/// <summary>
/// Posts one log payload to the Splunk collector off the main thread; onComplete, when given,
/// hears whether it arrived. A failed post is dropped: logging never stops the game.
/// </summary>
public class SplunkHttpRequest
{
    public SplunkHttpRequest(Uri uri, Dictionary<string, string> headers, byte[] data, Action<bool> onComplete)
    {
        ThreadPool.QueueUserWorkItem(delegate
        {
            bool sent = false;
            try
            {
                using (WebClient client = new WebClient())
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        client.Headers[header.Key] = header.Value;
                    }
                    client.UploadData(uri, "POST", data);
                    sent = true;
                }
            }
            catch (WebException)
            {
            }
            if (onComplete != null)
            {
                onComplete(sent);
            }
        });
    }
}
