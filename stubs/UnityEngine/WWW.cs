// Stand-in for the Unity engine's WWW and WWWForm: real HTTP (and file://) through .NET's own WebRequest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        private readonly List<Part> m_Files = new List<Part>();
        private readonly string m_Boundary = "----Boundary" + Guid.NewGuid().ToString("N");

        private sealed class Part
        {
            public string Field, FileName, MimeType;
            public byte[] Data;
        }

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Files.Add(new Part { Field = fieldName, Data = contents ?? new byte[0], FileName = fileName ?? "file.dat", MimeType = mimeType ?? "application/octet-stream" });
        }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }

        /// <summary>url-encoded fields, or multipart/form-data once binary data was added.</summary>
        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_Files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_Boundary + "\"";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (m_Files.Count == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (KeyValuePair<string, string> f in m_Fields)
                    {
                        if (sb.Length > 0) sb.Append('&');
                        sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                MemoryStream ms = new MemoryStream();
                foreach (KeyValuePair<string, string> f in m_Fields)
                {
                    Write(ms, "--" + m_Boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                }
                foreach (Part p in m_Files)
                {
                    Write(ms, "--" + m_Boundary + "\r\nContent-disposition: form-data; name=\"" + p.Field + "\"; filename=\"" + p.FileName + "\"\r\nContent-Type: " + p.MimeType + "\r\n\r\n");
                    ms.Write(p.Data, 0, p.Data.Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }

    /// <summary>Starts its request on a worker thread at once; a coroutine yielding it resumes once isDone.</summary>
    public class WWW : IEnumerator, IDisposable
    {
        private readonly string m_Url;
        private volatile bool m_Done;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private AssetBundle m_AssetBundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            ThreadPool.QueueUserWorkItem(_ => Fetch(postData, headers));
        }

        private void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                WebRequest req = WebRequest.Create(m_Url);
                HttpWebRequest http = req as HttpWebRequest;
                if (postData != null) req.Method = "POST";
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (http != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) http.ContentType = h.Value;
                        else if (http != null && h.Key.Equals("User-Agent", StringComparison.OrdinalIgnoreCase)) http.UserAgent = h.Value;
                        else req.Headers[h.Key] = h.Value;
                    }
                }
                if (postData != null)
                {
                    if (http != null && http.ContentType == null) http.ContentType = "application/x-www-form-urlencoded";
                    req.ContentLength = postData.Length;
                    using (Stream s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
                }
                WebResponse resp;
                try
                {
                    resp = req.GetResponse();
                }
                catch (WebException e)
                {
                    if (e.Response == null) throw;
                    resp = e.Response;
                    HttpWebResponse hr = (HttpWebResponse)resp;
                    m_Error = (int)hr.StatusCode + " " + hr.StatusDescription;
                }
                using (resp)
                {
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = resp.GetResponseStream()) s.CopyTo(ms);
                    m_Bytes = ms.ToArray();
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            finally
            {
                m_Done = true;
            }
        }

        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF') : ""; } }
        public AssetBundle assetBundle
        {
            get { return m_AssetBundle ?? (m_AssetBundle = m_Done && m_Error == null ? AssetBundle.CreateFromMemoryImmediate(m_Bytes) : null); }
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where disposing a WWW aborts a download
        /// still in progress and frees its data; here the worker thread runs to the end either way.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !m_Done; }
        void IEnumerator.Reset() { }
    }
}
