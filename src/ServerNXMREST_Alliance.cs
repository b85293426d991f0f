/*
 * Handles server replies and login fallbacks for alliance, friend-list, notification, world-war
 * and batch-save requests, as part of ServerNXMREST. Each top-level method first checks its own
 * static XLua hotfix delegate field; when that field is set, the delegate runs instead of the
 * default body, and instance methods pass this along with the data. The nested sealed classes hold
 * a parent ServerNXMREST and an OnComplete callback, so a request's reply handler can parse the
 * ServerTransportData status and report a flag or a parsed model back to the caller. Both
 * batch-flush handlers read and set GlobalVars.inPersistenceError, so an out-of-sync popup appears
 * only while that flag is clear.
 */
using System.Collections.Generic;
using System;
using System.Collections;

public partial class ServerNXMREST
{
	/// <summary>
	/// Hooks that take only the transport data; each one is read by exactly one static handler
	/// below, and a null field means that handler runs its default body.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate0 azz, ban, bay, bbi, bbj, bbk, bbl, bbm, bbn, bbo, bbp, bbq, bbr, bbs, bbt;
	/// <summary>
	/// Hooks that take the instance and the transport data; each one replaces the default body of
	/// one instance handler below when set.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate17 baa, baq, baw, bax, baz, bbb;
	/// <summary>
	/// Parameterless hooks; each one is read by exactly one parameterless handler below.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate18 bab, bac, bad, bae, baf, bah, bai, baj, bak, bal, bam, bao, bap, bar, bas, bat, bau, bav, bba, bbc, bbd, bbe, bbf, bbg, bbh, bbu, bbv, bbw;

	/// <summary>
	/// Without its hook this handler does nothing, and the reply data is ignored.
	/// </summary>
	private static void bby(ServerTransportData data)
	{
		if (azz != null)
		{
			azz.Invoke(data);
		}
	}

	/// <summary>
	/// Logs the approval only when CheckStatus returns true; a false result ends the method with no
	/// further step here.
	/// </summary>
	private void bbz(ServerTransportData data)
	{
		if (baa != null)
		{
			baa.Invoke(this, data);
		}
		else if (CheckStatus(data, false))
		{
			DBG.Log("Notifications approved!");
		}
	}

	/// <summary>
	/// By default opens the email login window with bds as its action, and bds soft-resets the game
	/// unless its own hook is set.
	/// </summary>
	private static void bca()
	{
		if (bab != null)
		{
			bab.Invoke();
		}
		else
		{
			WinMgr.GetInstance().ShowLoginByEmailWin(new Action(bds));
		}
	}

	/// <summary>
	/// Same pattern as bca, but passes bdt as the window's action.
	/// </summary>
	private static void bcb()
	{
		if (bac != null)
		{
			bac.Invoke();
		}
		else
		{
			WinMgr.GetInstance().ShowLoginByEmailWin(new Action(bdt));
		}
	}

	/// <summary>
	/// Same pattern as bca, but passes bdu as the window's action.
	/// </summary>
	private static void bcc()
	{
		if (bad != null)
		{
			bad.Invoke();
		}
		else
		{
			WinMgr.GetInstance().ShowLoginByEmailWin(new Action(bdu));
		}
	}

	/// <summary>
	/// bcd through bck, like the other parameterless handlers without an else branch, do nothing
	/// unless their hook is set.
	/// </summary>
	private static void bcd()
	{
		if (bae != null)
		{
			bae.Invoke();
		}
	}

	private static void bce()
	{
		if (baf != null)
		{
			baf.Invoke();
		}
	}

	private static void bcf()
	{
		if (bah != null)
		{
			bah.Invoke();
		}
	}

	private static void bcg()
	{
		if (bai != null)
		{
			bai.Invoke();
		}
	}

	private static void bch()
	{
		if (baj != null)
		{
			baj.Invoke();
		}
	}

	private static void bci()
	{
		if (bak != null)
		{
			bak.Invoke();
		}
	}

	private static void bcj()
	{
		if (bal != null)
		{
			bal.Invoke();
		}
	}

	private static void bck()
	{
		if (bam != null)
		{
			bam.Invoke();
		}
	}

	private static void bcl(ServerTransportData data)
	{
		if (ban != null)
		{
			ban.Invoke(data);
		}
	}

	/// <summary>
	/// Without its hook, this handler soft-resets the game through Main.
	/// </summary>
	private static void bcm()
	{
		if (bao != null)
		{
			bao.Invoke();
		}
		else
		{
			Main.GetInstance().SoftReset();
		}
	}

	private static void bcn()
	{
		if (bap != null)
		{
			bap.Invoke();
		}
	}

	/// <summary>
	/// Only the failure case is acted on: it logs an error under the Server category, and success
	/// does nothing.
	/// </summary>
	private void bco(ServerTransportData data)
	{
		if (baq != null)
		{
			baq.Invoke(this, data);
		}
		else if (!CheckStatus(data, false))
		{
			DBG.Log("Failed to update master raid map, need ot handle this case", DBG.LogSeverity.ERROR, DBG.Category.Server);
		}
	}

	private static void bcp()
	{
		if (bar != null)
		{
			bar.Invoke();
		}
	}

	private static void bcq()
	{
		if (bas != null)
		{
			bas.Invoke();
		}
	}

	private static void bcr()
	{
		if (bat != null)
		{
			bat.Invoke();
		}
	}

	private static void bcs()
	{
		if (bau != null)
		{
			bau.Invoke();
		}
	}

	private static void bct()
	{
		if (bav != null)
		{
			bav.Invoke();
		}
	}

	private void bcu(ServerTransportData data)
	{
		if (baw != null)
		{
			baw.Invoke(this, data);
		}
		else if (CheckStatus(data, false))
		{
			DBG.Log("Notificatoin sent!");
		}
	}

	/// <summary>
	/// Parses the reply string and compares status_code with OK. Any other value shows the
	/// localized friend-list error and also writes to the Unity error log.
	/// </summary>
	private void bcv(ServerTransportData data)
	{
		if (bax != null)
		{
			bax.Invoke(this, data);
		}
		else
		{
			Dictionary<string, object> reply = DeserializeStringData(data.StringData);
			object statusValue;
			// If status_code is absent, statusValue stays null and Convert.ToInt32 yields 0.
			reply.TryGetValue("status_code", out statusValue);
			int statusCode = -1;
			statusCode = Convert.ToInt32(statusValue);
			if (statusCode == OK)
			{
				Dictionary<string, object>[] friends = null;
				// A reply without "data", or whose "data" is not an array of dictionaries, leaves
				// friends null. That null is then passed on to GetSimpleFriendList.
				if (reply != null && reply.ContainsKey("data"))
				{
					friends = reply["data"] as Dictionary<string, object>[];
				}
				// The friend chat window's list is reset from GetSimpleFriendList's result whether
				// friends was filled or not.
				WinMgr.GetInstance().friendChatWin.ResetFriendList(GetSimpleFriendList(friends));
			}
			else
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_get_friend_list"));
				UnityEngine.Debug.LogError((object)"error_get_friend_list!!!!!");
			}
		}
	}

	/// <summary>
	/// Without its hook, this handler writes a fixed line to the Unity log and ignores the data.
	/// </summary>
	private static void bcw(ServerTransportData data)
	{
		if (bay != null)
		{
			bay.Invoke(data);
		}
		else
		{
			UnityEngine.Debug.Log((object)"SendItemBuySuccess");
		}
	}

	/// <summary>
	/// Here the hook path returns early instead of using an else branch. Status 200 is the only
	/// value logged as a success.
	/// </summary>
	private void bcx(ServerTransportData data)
	{
		if (baz != null)
		{
			baz.Invoke(this, data);
			return;
		}
		int statusCode = GetStatus(data);
		if (statusCode == 200)
		{
			UnityEngine.Debug.Log((object)"leave game");
		}
		else
		{
			UnityEngine.Debug.Log((object)"leave game fail");
		}
	}

	private static void bcy()
	{
		if (bba != null)
		{
			bba.Invoke();
		}
	}

	/// <summary>
	/// Same failure-only logging as bco, driven by its own hook bbb.
	/// </summary>
	private void bcz(ServerTransportData data)
	{
		if (bbb != null)
		{
			bbb.Invoke(this, data);
		}
		else if (!CheckStatus(data, false))
		{
			DBG.Log("Failed to update master raid map, need ot handle this case", DBG.LogSeverity.ERROR, DBG.Category.Server);
		}
	}

	private static void bda()
	{
		if (bbc != null)
		{
			bbc.Invoke();
		}
	}

	private static void bdb()
	{
		if (bbd != null)
		{
			bbd.Invoke();
		}
	}

	private static void bdc()
	{
		if (bbe != null)
		{
			bbe.Invoke();
		}
	}

	private static void bdd()
	{
		if (bbf != null)
		{
			bbf.Invoke();
		}
	}

	private static void bde()
	{
		if (bbg != null)
		{
			bbg.Invoke();
		}
	}

	private static void bdf()
	{
		if (bbh != null)
		{
			bbh.Invoke();
		}
	}

	/// <summary>
	/// The world-war handlers bdg through bdp each log the raw reply string under a fixed label
	/// when their hook is unset. bdq and bdr have no default.
	/// </summary>
	private static void bdg(ServerTransportData data)
	{
		if (bbi != null)
		{
			bbi.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR ALLIANCE COMPLETED WARS LIST: " + data.StringData);
		}
	}

	private static void bdh(ServerTransportData data)
	{
		if (bbj != null)
		{
			bbj.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR ATTACK REPORT: " + data.StringData);
		}
	}

	private static void bdi(ServerTransportData data)
	{
		if (bbk != null)
		{
			bbk.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR COMPLETE: " + data.StringData);
		}
	}

	private static void bdj(ServerTransportData data)
	{
		if (bbl != null)
		{
			bbl.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR UPDATE Maintenance Mode: " + data.StringData);
		}
	}

	private static void bdk(ServerTransportData data)
	{
		if (bbm != null)
		{
			bbm.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR SNAPSHOT: " + data.StringData);
		}
	}

	private static void bdl(ServerTransportData data)
	{
		if (bbn != null)
		{
			bbn.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR RESULT: " + data.StringData);
		}
	}

	private static void bdm(ServerTransportData data)
	{
		if (bbo != null)
		{
			bbo.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR START WAR: " + data.StringData);
		}
	}

	private static void bdn(ServerTransportData data)
	{
		if (bbp != null)
		{
			bbp.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR REQUEST MESSAGE: " + data.StringData);
		}
	}

	private static void bdo(ServerTransportData data)
	{
		if (bbq != null)
		{
			bbq.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR UPDATE: " + data.StringData);
		}
	}

	private static void bdp(ServerTransportData data)
	{
		if (bbr != null)
		{
			bbr.Invoke(data);
		}
		else
		{
			DBG.Log("WORLD WAR DATA REQUEST: " + data.StringData);
		}
	}

	private static void bdq(ServerTransportData data)
	{
		if (bbs != null)
		{
			bbs.Invoke(data);
		}
	}

	private static void bdr(ServerTransportData data)
	{
		if (bbt != null)
		{
			bbt.Invoke(data);
		}
	}

	/// <summary>
	/// Action handed to the login window by bca; by default it soft-resets the game.
	/// </summary>
	private static void bds()
	{
		if (bbu != null)
		{
			bbu.Invoke();
		}
		else
		{
			Main.GetInstance().SoftReset();
		}
	}

	/// <summary>
	/// Action handed to the login window by bcb; by default it soft-resets the game.
	/// </summary>
	private static void bdt()
	{
		if (bbv != null)
		{
			bbv.Invoke();
		}
		else
		{
			Main.GetInstance().SoftReset();
		}
	}

	/// <summary>
	/// Action handed to the login window by bcc; by default it soft-resets the game.
	/// </summary>
	private static void bdu()
	{
		if (bbw != null)
		{
			bbw.Invoke();
		}
		else
		{
			Main.GetInstance().SoftReset();
		}
	}

	/// <summary>
	/// Captured state for accepting an alliance request: the owning instance is used for status
	/// parsing, and OnComplete receives the result flag.
	/// </summary>
	private sealed class AcceptAllianceRequest_c__AnonStorey114
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		/// <summary>
		/// Maps each known status to a localized message and reports false. The exception is 200,
		/// which formats join_success with the reply's name and reports true. A status missing from
		/// the switch only logs an error with the request URL before reporting false. Example: 1003
		/// adds alliance_member_cap, skips the log and calls OnComplete(false).
		/// </summary>
		internal void m__232(ServerTransportData data)
		{
			// The new dictionary is replaced, because GetStatusAndGetData assigns reply through
			// its out parameter.
			Dictionary<string, object> reply = new Dictionary<string, object>();
			int statusCode = parent.GetStatusAndGetData(data, out reply);
			bool unknownStatus = false;
			switch (statusCode)
			{
			case 1002:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_already_in_alliance"));
				break;
			case 1003:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_member_cap"));
				break;
			case 1007:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_insufficient_permissions"));
				break;
			case 1011:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_not_exist"));
				break;
			case 1012:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_request_invalid"));
				break;
			case 200:
				// On success the reply must hold a name entry, or the indexer throws before
				// OnComplete(true) runs.
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("join_success"), reply["name"]));
				OnComplete.Invoke(true);
				return;
			case 401:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_cant_happen"));
				break;
			default:
				unknownStatus = true;
				break;
			}
			if (unknownStatus)
			{
				DBG.Log(statusCode + " Error status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			OnComplete.Invoke(false);
		}
	}

	private sealed class AddAllianceMember_c__AnonStorey111
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		/// <summary>
		/// Both OK and 201 count as success and return at once. SERVICE_UNAVAILABLE shows
		/// alliance_cant_happen without the error log, and any other code outside the switch is
		/// logged. Every path except success ends with OnComplete(false).
		/// </summary>
		internal void m__22F(ServerTransportData data)
		{
			int statusCode = parent.GetStatus(data);
			bool unknownStatus = false;
			switch (statusCode)
			{
			case 1002:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_already_in_alliance"));
				break;
			case 1003:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_member_cap"));
				break;
			case 1008:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_too_many_requests"));
				break;
			case 1009:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_closed"));
				break;
			case 1010:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_need_more_glory"));
				break;
			case 1011:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_not_exist"));
				break;
			default:
				if (statusCode == OK || statusCode == 201)
				{
					OnComplete.Invoke(true);
					return;
				}
				if (statusCode == SERVICE_UNAVAILABLE)
				{
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_cant_happen"));
				}
				else
				{
					unknownStatus = true;
				}
				break;
			}
			if (unknownStatus)
			{
				DBG.Log(statusCode + " Error status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			OnComplete.Invoke(false);
		}
	}

	private sealed class BumpMessage_c__AnonStoreyFF
	{
		internal Action<bool> OnComplete;

		/// <summary>
		/// Forwards the success flag unchanged to the captured callback.
		/// </summary>
		internal void m__216(bool success)
		{
			OnComplete.Invoke(success);
		}
	}

	private sealed class CancelWorldWarSearch_c__AnonStorey11E
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		/// <summary>
		/// Here success means a GetStatus result of exactly 0; every other value, including 200,
		/// reports false.
		/// </summary>
		internal void m__247(ServerTransportData data)
		{
			if (parent.GetStatus(data) == 0)
			{
				OnComplete.Invoke(true);
			}
			else
			{
				OnComplete.Invoke(false);
			}
		}
	}

	private sealed class CheckBetaKey_c__AnonStorey137
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		/// <summary>
		/// All parsing is left to CallbackBetaKeyCheck, which receives the captured OnComplete.
		/// </summary>
		internal void m__26E(ServerTransportData data)
		{
			parent.CallbackBetaKeyCheck(data, OnComplete);
		}
	}

	private sealed class DeleteAllianceInvite_c__AnonStorey113
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		/// <summary>
		/// Reports CheckStatus's result directly as the success flag.
		/// </summary>
		internal void m__231(ServerTransportData data)
		{
			OnComplete.Invoke(parent.CheckStatus(data, false));
		}
	}

	private sealed class DeleteMessage_c__AnonStorey101
	{
		internal Action OnComplete;

		/// <summary>
		/// Drops the success flag and always calls OnComplete, so the caller learns only that the
		/// operation finished.
		/// </summary>
		internal void m__218(bool success)
		{
			OnComplete.Invoke();
		}
	}

	private sealed class DeletePlayerBlobs_c__AnonStorey132
	{
		internal Action OnComplete;

		internal void m__263()
		{
			OnComplete.Invoke();
		}
	}

	private sealed class DemoteAllianceMember_c__AnonStorey118
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		/// <summary>
		/// 200 is checked before the switch and is the only success. In this handler 1002 shows
		/// alliance_not_in_alliance, whereas the accept and add handlers show
		/// alliance_already_in_alliance for it.
		/// </summary>
		internal void m__236(ServerTransportData data)
		{
			int statusCode = parent.GetStatus(data);
			bool unknownStatus = false;
			if (statusCode == 200)
			{
				OnComplete.Invoke(true);
				return;
			}
			switch (statusCode)
			{
			case 1002:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_not_in_alliance"));
				break;
			case 1007:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_insufficient_permissions"));
				break;
			default:
				unknownStatus = true;
				break;
			}
			if (unknownStatus)
			{
				DBG.Log(statusCode + " Error status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			OnComplete.Invoke(false);
		}
	}

	private sealed class DonateToWarPlan_c__AnonStorey121
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		/// <summary>
		/// As with the world-war search cancel, only a GetStatus result of 0 counts as success.
		/// </summary>
		internal void m__24A(ServerTransportData data)
		{
			if (parent.GetStatus(data) == 0)
			{
				OnComplete.Invoke(true);
			}
			else
			{
				OnComplete.Invoke(false);
			}
		}
	}

	private sealed class EntitySpeedUpFulfillmentSave_c__AnonStorey104
	{
		internal Action<Dictionary<string, object>> OnComplete;

		/// <summary>
		/// Passes the request status dictionary through unchanged.
		/// </summary>
		internal void m__21B(Dictionary<string, object> requestStatus)
		{
			OnComplete.Invoke(requestStatus);
		}
	}

	private sealed class FindPeopleToAttack_c__AnonStoreyFB
	{
		internal ServerNXMREST parent;

		internal Action<List<PlayerStatusModel>> OnComplete;

		/// <summary>
		/// Parsing of the attack-target list is left to FindPeopleToAttackCallback.
		/// </summary>
		internal void m__212(ServerTransportData data)
		{
			parent.FindPeopleToAttackCallback(data, OnComplete);
		}
	}

	private sealed class GetRobotUseList_c__AnonStorey150
	{
		internal ServerNXMREST parent;

		internal Action<List<Dictionary<string, object>>> OnComplete;

		/// <summary>
		/// Parsing is left to GetRobotsUseListCallback, with the captured callback passed along.
		/// </summary>
		internal void m__213(ServerTransportData data)
		{
			parent.GetRobotsUseListCallback(data, OnComplete);
		}
	}

	private sealed class GetLeagueRatingMax_AnonStorey151
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> OnComplete;

		/// <summary>
		/// Parsing is left to GetLeagueRatingMaxCallback, with the captured callback passed along.
		/// </summary>
		internal void m__151(ServerTransportData data)
		{
			parent.GetLeagueRatingMaxCallback(data, OnComplete);
		}
	}

	/// <summary>
	/// State shared by one flush: batchTime identifies the batch in the success logs of both reply
	/// handlers below, which reach it through f__ref_297.
	/// </summary>
	private sealed class FlushBatch_c__AnonStorey129
	{
		internal ServerNXMREST parent;

		internal double batchTime;
	}

	private sealed class FlushBatch_c__AnonStorey12A
	{
		internal FlushBatch_c__AnonStorey129 f__ref_297;

		internal ServerNXMREST parent;

		internal List<Action> holdCallbacks;

		/// <summary>
		/// On success, every held callback runs in list order. On failure, and only while
		/// GlobalVars.inPersistenceError is clear and the status is not -2, it shows a popup that
		/// offers SoftReset, sends an analytics event and forces a remote log. Setting the flag
		/// suppresses the popup for later failures. The list is cleared on every path, so a second
		/// reply through this handler finds it empty.
		/// </summary>
		internal void m__252(ServerTransportData data)
		{
			if (parent.CheckStatus(data, false))
			{
				DBG.Log("Batch with id: " + f__ref_297.batchTime + " returned successfully", DBG.LogSeverity.INFO, DBG.Category.Server);
				foreach (Action callback in holdCallbacks)
				{
					callback.Invoke();
				}
			}
			else if (!GlobalVars.inPersistenceError && parent.GetStatus(data) != -2)
			{
				string message = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_oos") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
				WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_oos_title"), message, new Action(Main.GetInstance().SoftReset), Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
				// The analytics event carries the numeric status as text.
				Analytics.GetEvent<ErrorEvent>(null).Error("oos", parent.GetStatus(data).ToString(), string.Empty);
				GlobalVars.inPersistenceError = true;
				// A logging exception is caught and reported locally, so execution still reaches
				// holdCallbacks.Clear below.
				try
				{
					Util.ForceSplunkLog("OOS error\" message=" + message + "\"", false);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogException(ex);
				}
			}
			holdCallbacks.Clear();
		}
	}

	private sealed class FlushBatch_c__AnonStorey12B
	{
		internal FlushBatch_c__AnonStorey129 f__ref_297;

		internal ServerNXMREST parent;

		internal List<Action<Dictionary<string, object>>> holdCallbacks;

		/// <summary>
		/// On success the reply is keyed by callback index as a string: callback i receives the "i"
		/// entry when it exists and passes CheckReturnHash. Example: with three held callbacks and
		/// a reply holding only "0" and "2", callbacks 0 and 2 run, and index 1 raises the popup
		/// with "1" in its analytics event. Later indexes still run after a popup, because the flag
		/// only suppresses further popups.
		/// </summary>
		internal void m__253(ServerTransportData data)
		{
			Dictionary<string, object> reply;
			if (parent.CheckStatusAndGetData(data, out reply, false))
			{
				DBG.Log("Batch with id: " + f__ref_297.batchTime + " returned successfully", DBG.LogSeverity.INFO, DBG.Category.Server);
				for (int i = 0; i < holdCallbacks.Count; i++)
				{
					object entry;
					if (reply.TryGetValue(i.ToString(), out entry) && parent.CheckReturnHash(entry))
					{
						// If an entry passes CheckReturnHash but is not a dictionary, the as-cast
						// makes entryData null and the callback receives null.
						Dictionary<string, object> entryData = entry as Dictionary<string, object>;
						holdCallbacks[i].Invoke(entryData);
					}
					else if (!GlobalVars.inPersistenceError)
					{
						string message = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_oos_index") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
						WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_oos_title"), message, new Action(Main.GetInstance().SoftReset), Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
						Analytics.GetEvent<ErrorEvent>(null).Error("oos", i.ToString(), string.Empty);
						GlobalVars.inPersistenceError = true;
						try
						{
							Util.ForceSplunkLog("OOS error\" message=" + message + "\"", false);
						}
						catch (Exception ex)
						{
							UnityEngine.Debug.LogException(ex);
						}
					}
				}
			}
			else if (!GlobalVars.inPersistenceError && parent.GetStatus(data) != -2)
			{
				string message = Main.GetInstance().miscMessagesMgr.GetWithLoc("error_oos") + "\n" + Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pid;
				WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_oos_title"), message, new Action(Main.GetInstance().SoftReset), Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
				Analytics.GetEvent<ErrorEvent>(null).Error("oos", string.Empty, string.Empty);
				GlobalVars.inPersistenceError = true;
				try
				{
					Util.ForceSplunkLog("OOS error\" message=" + message + "\"", false);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogException(ex);
				}
			}
			holdCallbacks.Clear();
		}
	}

	private sealed class FullSaveAllianceRaidMapModel_c__AnonStoreyF4
	{
		internal ServerNXMREST parent;

		internal Action OnComplete;

		internal void m__207(ServerTransportData data)
		{
			// OnComplete runs whether or not the save succeeded; a failure is only logged.
			if (!parent.CheckStatus(data, false))
			{
				DBG.Log("Failed to save alliance raid map, need ot handle this case", DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			OnComplete.Invoke();
		}
	}

	private sealed class GetAlliance_c__AnonStorey10E
	{
		internal ServerNXMREST parent;

		internal Action<Clan2> OnComplete;

		/// <summary>
		/// Builds a Clan2 through LoadData from the reply's alliance entry, and any failed status
		/// yields null. The alliance key is read without a presence check, so a successful reply
		/// must contain it.
		/// </summary>
		internal void m__22C(ServerTransportData data)
		{
			Dictionary<string, object> reply = new Dictionary<string, object>();
			if (parent.CheckStatusAndGetData(data, out reply, false))
			{
				Dictionary<string, object> allianceData = reply["alliance"] as Dictionary<string, object>;
				Clan2 clan = new Clan2();
				clan.LoadData(allianceData);
				OnComplete.Invoke(clan);
			}
			else
			{
				OnComplete.Invoke(null);
			}
		}
	}

	private sealed class GetAlliance_c__AnonStorey10F
	{
		internal ServerNXMREST parent;

		internal Action<Clan2> OnComplete;

		/// <summary>
		/// Requires an alliance key and fills the Clan2 fields by direct casts instead of LoadData.
		/// Each listed field must be present with exactly the cast's boxed type, or the lookup or
		/// cast throws before OnComplete runs.
		/// </summary>
		internal void m__22D(ServerTransportData data)
		{
			Dictionary<string, object> reply = new Dictionary<string, object>();
			if (parent.CheckStatusAndGetData(data, out reply, false) && reply.ContainsKey("alliance"))
			{
				Dictionary<string, object> allianceData = reply["alliance"] as Dictionary<string, object>;
				Clan2 clan = new Clan2();
				clan.clanId = (int)allianceData["id"];
				clan.ownerId = (int)allianceData["ownerId"];
				clan.clanName = (string)allianceData["name"];
				clan.crest = (int)allianceData["crest"];
				clan.motto = (string)allianceData["motto"];
				clan.privacy = (string)allianceData["privacy"];
				clan.ratingRequirement = (int)allianceData["ratingRequirement"];
				clan.language = (string)allianceData["language"];
				clan.clean = (bool)allianceData["clean"];
				OnComplete.Invoke(clan);
			}
			else
			{
				OnComplete.Invoke(null);
			}
		}
	}

	private sealed class GetAllianceMembers_c__AnonStorey110
	{
		internal ServerNXMREST parent;

		internal int allianceId;

		internal Action<Alliance> OnComplete;

		/// <summary>
		/// Loads the clan, overrides its id with the captured allianceId, then builds one
		/// ClanMember per memberData entry and returns them together as an Alliance. A failed
		/// status yields null.
		/// </summary>
		internal void m__22E(ServerTransportData data)
		{
			Dictionary<string, object> reply = new Dictionary<string, object>();
			if (parent.CheckStatusAndGetData(data, out reply, false))
			{
				Dictionary<string, object> allianceData = reply["alliance"] as Dictionary<string, object>;
				List<ClanMember> members = new List<ClanMember>();
				Clan2 clan = new Clan2();
				clan.LoadData(allianceData);
				clan.clanId = allianceId;
				IEnumerator memberEntries = (allianceData["memberData"] as IEnumerable).GetEnumerator();
				while (memberEntries.MoveNext())
				{
					Dictionary<string, object> memberData = memberEntries.Current as Dictionary<string, object>;
					ClanMember clanMember = new ClanMember();
					clanMember.id = new PlayerID();
					clanMember.id.name = (string)memberData["name"];
					clanMember.id.id = (int)memberData["userId"];
					clanMember.age = Convert.ToInt32(memberData["age"]);
					int xpInLevel = (int)memberData["xp"];
					clanMember.level = (int)memberData["level"];
					// Total xp is the GetLevelXpReqs entry at the member's level plus the reply's
					// xp. Example: level 5 with an entry of 1200 and a reply xp of 300 gives 1500.
					clanMember.xp = GlobalVars.GetLevelXpReqs()[clanMember.level] + xpInLevel;
					clanMember.rating = (int)memberData["rating"];
					clanMember.assistGiven = (int)memberData["assistGiven"];
					clanMember.assistReceived = (int)memberData["assistReceived"];
					// The rank is upper-cased, so comparisons elsewhere see one casing whatever
					// the server sends.
					clanMember.rank = ((string)memberData["rank"]).ToUpper();
					// Each member gets a fresh Clan2 carrying only the captured id and the
					// alliance owner.
					clanMember.clan = new Clan2();
					clanMember.clan.clanId = allianceId;
					clanMember.clan.ownerId = (int)allianceData["ownerId"];
					if (memberData.ContainsKey("warPreference"))
					{
						clanMember.worldWarPreference = Convert.ToBoolean(memberData["warPreference"]);
					}
					if (memberData.ContainsKey("warStatus"))
					{
						clanMember.worldWarStatus = Convert.ToBoolean(memberData["warStatus"]);
					}
					if (memberData.ContainsKey("warEndTime"))
					{
						// The end value is divided by 1000 before it is compared with
						// Main.getTime(). Example: 90000 becomes 90, so a time of 60 is still
						// before the end and forces worldWarPreference to false, overriding any
						// warPreference read above.
						long warEndTime = Convert.ToInt64(memberData["warEndTime"]) / 1000;
						if (Main.getTime() < warEndTime)
						{
							clanMember.worldWarPreference = false;
						}
					}
					// league, division, season and nation are optional, and each keeps the
					// ClanMember default when absent.
					if (memberData.ContainsKey("league"))
					{
						clanMember.league = Convert.ToInt32(memberData["league"]);
					}
					if (memberData.ContainsKey("division"))
					{
						clanMember.division = Convert.ToInt32(memberData["division"]);
					}
					if (memberData.ContainsKey("season"))
					{
						clanMember.season = Convert.ToInt32(memberData["season"]);
					}
					if (memberData.ContainsKey("nation"))
					{
						clanMember.nation = Tag.GetTagFromString((string)memberData["nation"]);
					}
					members.Add(clanMember);
				}
				OnComplete.Invoke(new Alliance(clan, members));
			}
			else
			{
				OnComplete.Invoke(null);
			}
		}
	}

	private sealed class GetAlliancesList_c__AnonStorey10B
	{
		internal ServerNXMREST parent;

		internal Action<List<Clan2>> OnComplete;

		/// <summary>
		/// A successful reply whose alliances value is missing as an array, or is of another type,
		/// yields an empty list rather than null. Only a failed status yields null.
		/// </summary>
		internal void m__229(ServerTransportData data)
		{
			Dictionary<string, object> reply = new Dictionary<string, object>();
			if (parent.CheckStatusAndGetData(data, out reply, false))
			{
				List<Clan2> clans = new List<Clan2>();
				Dictionary<string, object>[] alliances = reply["alliances"] as Dictionary<string, object>[];
				if (alliances != null)
				{
					foreach (Dictionary<string, object> allianceData in alliances)
					{
						Clan2 clan = new Clan2();
						clan.LoadData(allianceData);
						clans.Add(clan);
					}
				}
				OnComplete.Invoke(clans);
			}
			else
			{
				OnComplete.Invoke(null);
			}
		}
	}
}
