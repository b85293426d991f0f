/*
 * Holds the save version, posts bulk storage queries as a coroutine, and converts strings to and
 * from Base64.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using JsonFx.Json;
using UnityEngine;
using XLua;

public class SaveDataUtil {
	public const int internalNEW_DEV_SAVE_VERSION = 90;
	/// <summary>
	/// Starts at 90 and can be changed at runtime through NEW_DEV_SAVE_VERSION, which
	/// GetSaveVersion reads.
	/// </summary>
	public static int m_saveVersion = internalNEW_DEV_SAVE_VERSION;
	public static int NEW_DEV_SAVE_VERSION {
		get {
            return m_saveVersion;
		}
        set {
            m_saveVersion = value;
        }
	}

	public const int METADATA_VERSION = 3;

	public static System.Collections.IEnumerator _BulkQuery(List<string> queries, System.Action<Dictionary<string, object>> OnComplete, System.Action OnFailure)
	{
		WWWForm form = new WWWForm();
		form.AddField("action", "bulkQuery");
		form.AddField("value", JsonWriter.Serialize(queries));
		var url = "https://storage-host.example/storage.php";
		var httpRequest = new WWW(url, form);
		yield return httpRequest;
		// A failed request goes to OnFailure where one is given; otherwise it completes as below.
		if (!string.IsNullOrEmpty(httpRequest.error) && OnFailure != null)
		{
			OnFailure();
			yield break;
		}
		// A failed request with no OnFailure also lands here. An empty or "[]" reply yields an
		// empty dictionary, and a reply that is not a JSON object arrives as null from the
		// as-cast.
		if (httpRequest.text != "[]" && !string.IsNullOrEmpty(httpRequest.text))
		{
			OnComplete(JsonReader.Deserialize(httpRequest.text) as Dictionary<string, object>);
		}else
		{
			OnComplete(new Dictionary<string, object>());
		}
	}
	
	public static void BulkQuery(List<string> queries, System.Action<Dictionary<string, object>> OnComplete)
	{
		// Tries twice: the first attempt's failure handler starts a second attempt with no failure
		// handler, so a second failure still reaches OnComplete.
		Main.GetInstance().StartCoroutine(_BulkQuery(queries, OnComplete, ()=>{Main.GetInstance().StartCoroutine(_BulkQuery(queries, OnComplete, null));}));
	}

	public static string EncodeTo64(string toEncode)
	{
		// ASCII encoding turns any non-ASCII character into '?'.
		byte[] toEncodeAsBytes = System.Text.Encoding.ASCII.GetBytes(toEncode);
		string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
		return returnValue;
	}
	
	public static string DecodeFrom64(string encodedData)
	{
		byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
		string returnValue =
		System.Text.Encoding.ASCII.GetString(encodedDataAsBytes);
		return returnValue;
	}
	
	public static string GetSaveVersion()
    {
        // With version 90 this gives "90", or "90_mobile" on a mobile device.
        var str = NEW_DEV_SAVE_VERSION.ToString();
        if (Util.IsMobileDevice())
        {
            str += "_mobile";
        }
        return str;
    }
}
