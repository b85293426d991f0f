/*
 * Sends a donation to a war plan on behalf of the current player's alliance. In world-war debug
 * mode it reports success at once and contacts no server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using Cyletix.NTS.Event;
using Ionic.Zlib;

public partial class ServerNXMREST : MonoBehaviour
{
	// Puts donation request up to the server on behalf of the user.
	public void DonateToWarPlan(TagEnum warPlanID, Action<bool> OnComplete)
	{
		// In debug mode the method reports success straight away and sends no request.
		if (Main.GetInstance().worldWarMgr.GetConfig().debugMode)
		{
			OnComplete(true);
		}
		else
		{
			ServerCallbacks callbacks;
            callbacks.serverNotificationCallback = null;

            callbacks.dataReturnedCallback = delegate(ServerTransportData data)
            {
                if (CheckStatusAndGetData(data))
                {
                    OnComplete(true);
                }
                else
                {
                    OnComplete(false);
                }
            };

			Dictionary<string, object> postDataData = new Dictionary<string, object>();
			// The donor and alliance come from Main's current player model, not from the
			// arguments. The war plan tag is sent as its string form.
			postDataData.Add("user_id", Main.GetInstance().pm.GetPlayerID().id);
			postDataData.Add("alliance_id", Main.GetInstance().pm.GetClanId2());
			postDataData.Add("war_plan_id", Tag.GetStringFromTag(warPlanID));
			
			m_dataTransfer.DonateToWarPlan(postDataData, callbacks);
		}
	}
}
