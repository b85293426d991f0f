/*
 * Prepares outgoing request bodies and inspects raw replies. PrepareDataToSend encodes the string
 * payload as UTF-8 and lets postAuthFunc rewrite the URL. It may then replace the body with a
 * gzip, base64, URL-escaped "data=" form field and add an "xo" flag to the query.
 * CheckForServerMaintenanceAndDecompressData parses a JSON reply. A status of 506 sets
 * serverMaintenance and shows the maintenance screen. A reply with an "xo" key has its base64 gzip
 * "data" field expanded inline. Both methods raise the library GC threshold while they work and
 * restore it before returning.
 */
#define USE_SPLUNK_LOGGING

using UnityEngine;
using System.Collections.Generic;
using System;

using JsonFx.Json;
 

public class ServerTransportHelper
{
    public System.Action<TimeoutRequestModel> OnTimeout;

    public string baseURL;
    public string s3URL;
    public string noticeURL;
    public bool serverMaintenance = false;
    public PostAuthFunc postAuthFunc;
    public HTTPAuthHelper authHelper;

    public ServerTransportHelper(ServerInitValues initValues, System.Action<TimeoutRequestModel> OnTimeout)
    {
        this.OnTimeout = OnTimeout;

        // Only baseURL is combined with the app prefix; the S3 and notice URLs are copied as
        // given.
        baseURL = initValues.baseURL + initValues.appURLPrefix;
        s3URL = initValues.s3URL;
        noticeURL = initValues.noticeURL;
        authHelper = new HTTPAuthHelper();       
        postAuthFunc = initValues.auth_func;
    }

    /// <summary>
    /// Returns true only for a 506 maintenance reply; empty, non-JSON or unparsable replies return
    /// false. StringData must not be null. As a side effect, a compressed reply's StringData is
    /// rewritten as plain JSON.
    /// </summary>
    public bool CheckForServerMaintenanceAndDecompressData(ServerTransportData data)
    {
        if (data.StringData.Length > 0)
        {
            // A reply that does not start with '{' returns before the GC threshold is raised, so
            // nothing needs restoring.
            if (data.StringData[0] != '{') // all data we expect back is json formated and should start with a {
            {
                return false;
            }
        
            Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);

            try
            {
                object deserializedData = JsonReader.Deserialize(data.StringData);

                Dictionary<string, object> root = null;
                if (deserializedData != null && deserializedData is Dictionary<string, object>)
                {
                    root = deserializedData as Dictionary<string, object>;
                }

                if (root != null)
                {
                    object status_code;
                    root.TryGetValue("status_code", out status_code);
                    if (status_code != null)
                    {               
                        int temp = -1;
                        // The status may arrive as an int or as a numeric string; a string that
                        // fails to parse leaves temp at 0.
                        if (status_code is int)
                        {
                            temp = (int)status_code;
                        }
                        else
                        {
                            Int32.TryParse((string)status_code, out temp);
                        }

                        //maintenance
                        if (temp == 506)
                        {
                            serverMaintenance = true;
                            string maintenance_message = null;
                            if (root != null)
                            {
                                bool shouldUseFallback = false;
                                object time;
                                root.TryGetValue("time", out time);
                                if (time != null)
                                {
                                    DateTime maintenanceEndTime;
                                    // The time is taken as UTC, converted to local short time and
                                    // inserted into the localized message template; a missing or
                                    // unparsable time falls back to the reply's "message", which
                                    // may leave the text null.
                                    if (DateTime.TryParse(time.ToString(), out maintenanceEndTime))
                                    {
                                        maintenance_message = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("server_maintenance_message"), DateTime.SpecifyKind(maintenanceEndTime, DateTimeKind.Utc).ToLocalTime().ToShortTimeString());
                                    }
                                    else
                                    {
                                        shouldUseFallback = true;
                                    }
                                }
                                else
                                {
                                    shouldUseFallback = true;
                                }
                            
                                if (shouldUseFallback)
                                {
                                    object message;
                                    root.TryGetValue("message", out message);
                                    maintenance_message = message == null ? null : message.ToString();
                                }
                            }
                            
                            Main.GetInstance().ShowServerMaintenanceScreen(maintenance_message);
                            Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
                            // The maintenance path restores the GC threshold itself and returns
                            // before any decompression.
                            return true;
                        }
                    }

                    //compressed info
                    if (root.ContainsKey("xo"))
                    {
                        DBG.Log("FOUND INCOMING COMPRESSED DATA");
                        object compressedData;
                        root.TryGetValue("data", out compressedData);

                        if (compressedData != null)
                        {
                            // UNZIP PAYLOAD
                            byte[] base64Payload = Convert.FromBase64String((string)compressedData);

                            DBG.Log("Decoded to " + base64Payload.Length + " bytes");

                            byte[] uncompressedPayload = Util.DecompressGZIP(base64Payload);

                            DBG.Log("Decompressed to " + uncompressedPayload.Length + " bytes");

                            Dictionary<string, object> payloadRoot = JsonReader.Deserialize(System.Text.Encoding.UTF8.GetString(uncompressedPayload)) as Dictionary<string, object>;
                            root["data"] = payloadRoot;

                            data.StringData = JsonWriter.Serialize(root);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse or decode error is logged and force-sent to Splunk; StringData is then
                // left as it was, and the method returns false.
                DBG.Log("Exception: " + ex.Message, DBG.LogSeverity.ERROR);
                Util.ForceSplunkLog(ex.Message, false);
            }

            Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
        }

        return false;
    }

    /// <summary>
    /// urlToSend starts as sourceUrl, and dataToSend starts as the plain UTF-8 body; either may be
    /// replaced below.
    /// </summary>
    public void PrepareDataToSend(ServerTransportData data, string sourceUrl, out byte[] dataToSend, out string urlToSend)
    {        
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);
        urlToSend = sourceUrl;

        byte[] uncompressedBytes = System.Text.Encoding.UTF8.GetBytes(data.StringData);

        // postAuthFunc sees the uncompressed bytes, and its return value becomes the URL.
        if (postAuthFunc != null)
        {
            urlToSend = postAuthFunc(sourceUrl, data, uncompressedBytes);
        }

        dataToSend = uncompressedBytes;

        if (data.ShouldCompress)
        {
            int dataSize = uncompressedBytes.Length;

            int minPostDataCompressionSize = GlobalVars.Network_MinPOSTDataCompressionSize;
            int maxPostDataCompressionSize = GlobalVars.Network_MaxPOSTDataCompressionSize;

            bool shouldCompress = true;

            // On a low-CPU device, compression either uses its own size bounds or is skipped,
            // depending on Network_CompressOnLowCPU.
            if (ScalabilityMgr.IsLowCPU())
            {
                if (GlobalVars.Network_CompressOnLowCPU)
                {
                    minPostDataCompressionSize = GlobalVars.Network_LowCPUMinPOSTDataCompressionSize;
                    maxPostDataCompressionSize = GlobalVars.Network_LowCPUMaxPOSTDataCompressionSize;
                }
                else
                {
                    shouldCompress = false;
                }
            }

            string compressedBytesString = null;

            // Both bounds are exclusive: with a minimum of 1000, a 1000-byte body goes
            // uncompressed and a 1001-byte body is compressed.
            if (shouldCompress && dataSize > minPostDataCompressionSize && dataSize < maxPostDataCompressionSize)
            {
                // The compressed body becomes a form-style "data=" field holding URL-escaped
                // base64 of the gzip bytes.
                compressedBytesString = WWW.EscapeURL(System.Convert.ToBase64String(Util.CompressGZIP(uncompressedBytes)));
                compressedBytesString = "data=" + compressedBytesString;
                byte[] compressedBytes = System.Text.Encoding.UTF8.GetBytes(compressedBytesString);
                dataToSend = compressedBytes;

                // "/save" becomes "/save?xo", while "/save?id=3" becomes "/save?id=3&xo".
                urlToSend += (!urlToSend.Contains("?")) ? "?xo" : "&xo";
            }
        }
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
    }

    public void Reset()
    {
        // Clears the flag set by the 506 maintenance path.
        serverMaintenance = false;
    }
}
