/*
 * Turns a server reply string into a JSON dictionary. Base64-encoded GZIP payloads are
 * decompressed into UTF-8 text first. The native library's GC threshold is raised to the "super"
 * level while this runs and set back to the normal level afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
    private Dictionary<string, object> DeserializeStringData(string stringData)
    {
        // The raised threshold is restored on every exit path: a successful parse, empty input, or
        // an exception.
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);
        try
        {
            if (!string.IsNullOrEmpty(stringData))
            {
                string dataToDeserialize;
                // Base64 text of GZIP data begins with "H4" because the GZIP header bytes are
                // fixed. Any other string is parsed as plain JSON.
                if (stringData.StartsWith("H4"))
                {
                    // The JSON string is compressed, uncompress it before deserializing.
                    byte[] uncompressedByteArray = Util.DecompressGZIP(System.Convert.FromBase64String(stringData));

                    dataToDeserialize = Encoding.UTF8.GetString(uncompressedByteArray);
                }
                else
                {
                    // It's a regular type JSON string no further work is necessary.
                    dataToDeserialize = stringData;
                }
                Dictionary<string, object> result = JsonReader.Deserialize<Dictionary<string, object>>(dataToDeserialize);
                Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
                return result;
            }
        }
        catch (Exception ex)
        {
            // Bad base64, bad GZIP data or bad JSON is logged and gives null. Null or empty input
            // also gives null, but without a log entry.
            Debug.LogException(ex);
        }
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
        return null;
    }
}
