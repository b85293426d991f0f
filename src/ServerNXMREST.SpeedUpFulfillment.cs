using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
  	// Saves a speed up fulfillment request
	public void EntitySpeedUpFulfillmentSave(EntitySpeedUpFulfillmentModel model, PlayerModel pm, System.Action<Dictionary<string, object>> OnComplete)
	{
		System.Action<Dictionary<string, object>> fulfillCallback = delegate(Dictionary<string, object> result)
		{
			if(result != null)
			{
				OnComplete(result);
			}
			else
			{
				DBG.LogError("failure");
				GlobalVars.lastPersistenceErrorJsonString = "error";
				OnComplete(null);
			}
		};

		// The JSON is built by concatenating strings, with the name and entity escaped
		// so that quotes or backslashes in them keep the JSON valid.
		object[] results_test = { "{\"name\":\"", EscapeJsonString(model.fulfillerName), "\",\"entity\":\"",  EscapeJsonString(model.entity), "\"}"};
		string fulfillBody;
		fulfillBody = String.Concat(results_test);
		
		// The literal "1" is passed unchanged as an argument to AddFulfillment.
		Cyletix.Chat.CTChat.AddFulfillment(model.requesterId.ToString(), model.requesterTime.ToString(), pm.GetClanId2().ToString(), CoreMessage.Type.SPEED_UP_REQUEST.ToString(), "1", fulfillBody, fulfillCallback);
	}

	private static string EscapeJsonString(object value)
	{
		string s = value == null ? "" : value.ToString();
		System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
		foreach (char c in s)
		{
			if (c == '"' || c == '\\')
				sb.Append('\\').Append(c);
			else if (c < ' ')
				sb.Append("\\u").Append(((int)c).ToString("x4"));
			else
				sb.Append(c);
		}
		return sb.ToString();
	}

	public void EntitySpeedUpFulfillmentUpdate(EntitySpeedUpFulfillmentModel model, System.Action OnComplete)
	{

	}
}
