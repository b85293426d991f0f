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

		// The JSON is built by concatenating strings, with the name escaped by Util.EscapeStringValue
		// (which PlayerModel undoes with TotallyUnEscape), so quotes or backslashes keep it valid.
		object[] results_test = { "{\"name\":\"", Util.EscapeStringValue(model.fulfillerName), "\",\"entity\":\"",  model.entity, "\"}"};
		string fulfillBody;
		fulfillBody = String.Concat(results_test);
		
		// The literal "1" is passed unchanged as an argument to AddFulfillment.
		Cyletix.Chat.CTChat.AddFulfillment(model.requesterId.ToString(), model.requesterTime.ToString(), pm.GetClanId2().ToString(), CoreMessage.Type.SPEED_UP_REQUEST.ToString(), "1", fulfillBody, fulfillCallback);
	}

	public void EntitySpeedUpFulfillmentUpdate(EntitySpeedUpFulfillmentModel model, System.Action OnComplete)
	{

	}
}
