/*
 * Turns a raw server reply into ServerReturnData, keeping the raw string, the JSON root, a status
 * code and the "data" dictionary. Fields stay null, and the status stays SERVER_ERROR, when the
 * reply is not a JSON object.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class ServerUtil
{
    public static ServerReturnData StringToReturnData(string serverReturnString)
    {
        ServerReturnData data;
        data.RawString = serverReturnString;
        data.jsonRoot = null;
        data.dataRoot = null;
        // Every field is set before parsing, so any failure still returns a complete value.
        data.StatusCode = ServerReturnCode.SERVER_ERROR;

        Dictionary<string, object> root = null;
        try
        {
            root = JsonReader.Deserialize<object>(serverReturnString) as Dictionary<string, object>;
        }
        catch (System.Exception)
        {
            root = null;
        }

        if (root != null)
        {
            data.jsonRoot = root;

            object status_code_obj;
            root.TryGetValue("status_code", out status_code_obj);
            if (status_code_obj != null)
            {
                int status_code = -1;
                if (status_code_obj is int)
                {
                    status_code = (int)status_code_obj;
                }
                else
                {
                    // A non-string, non-int value gives null here, so TryParse fails and the
                    // status becomes 0.
                    int.TryParse(status_code_obj as string, out status_code);
                }

                data.StatusCode = (ServerReturnCode)status_code;
            }

            object actual_data_obj;
            root.TryGetValue("data", out actual_data_obj);
            if (actual_data_obj != null)
            {
                // A "data" value that is not a JSON object leaves dataRoot null.
                data.dataRoot = actual_data_obj as Dictionary<string, object>;
            }
        }

        return data;
    }
}
