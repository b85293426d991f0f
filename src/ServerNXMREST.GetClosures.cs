/*
 * Nested response-handler classes for ServerNXMREST. Each one carries what a single server request
 * needs: usually the parent server object, a completion delegate, and sometimes extra state such
 * as a model, a replay or a list to fill. Its one handler method receives the response and checks
 * the status through the parent's GetStatus, CheckStatus, GetStatusAndGetData or
 * CheckStatusAndGetData helpers. It then parses the payload, shows a localized GlobalMessage or
 * writes a DBG log on failure, and passes a typed result to the completion delegate. The caller
 * must set the fields before the handler runs, because handlers use parent and OnComplete without
 * null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

public partial class ServerNXMREST
{
	/// <summary>
	/// Handles the device-link lookup response. It decides which popup to show: a locked notice, an
	/// already-associated notice, or a yes/no offer to switch to the existing account.
	/// </summary>
	private class GetDeviceLinkUser_c__AnonStoreyEE
	{
		/// <summary>
		/// Holds the existing account id so the popup's Yes button can log in to that account. It
		/// reads the network identity back through outer.
		/// </summary>
		private sealed class GetDeviceLinkUser_c__AnonStoreyED
		{
			/// <summary>
			/// Shared across all instances. It is created on the first confirm and reused after
			/// that.
			/// </summary>
			private static System.Action<bool> ignoreLoginResultCallback;

			internal ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE outer;

			internal int existingNetworkUserId;

			public GetDeviceLinkUser_c__AnonStoreyED()
			{
			}

			/// <summary>
			/// Sends a network login for the existing account id with the outer holder's network,
			/// id and username. Then it switches the local session with Main.LoginByID. The result
			/// of the network login is discarded.
			/// </summary>
			internal void ConfirmLinkExistingAccount()
			{
				if (GetDeviceLinkUser_c__AnonStoreyED.ignoreLoginResultCallback == null)
				{
					GetDeviceLinkUser_c__AnonStoreyED.ignoreLoginResultCallback = new Action<bool>(GetDeviceLinkUser_c__AnonStoreyED.IgnoreLoginResult);
				}
				this.outer.parent.NetworkLoginPlayer(this.existingNetworkUserId, this.outer.network, this.outer.networkId, this.outer.networkUsername, GetDeviceLinkUser_c__AnonStoreyED.ignoreLoginResultCallback, true);
				Main.GetInstance().LoginByID(this.existingNetworkUserId, true);
			}

			/// <summary>
			/// Has an empty body, so the success flag passed to it is dropped.
			/// </summary>
			private static void IgnoreLoginResult(bool success)
			{
			}
		}

		/// <summary>
		/// These static no-op delegates are created lazily and shared by every instance. Passing
		/// them to the popups makes the buttons only close the popup.
		/// </summary>
		private static Action lockedPopupCallbackA;

		private static Action lockedPopupCallbackB;

		private static Action associatedPopupCallbackA;

		private static Action associatedPopupCallbackB;

		private static Action declineCallback;

		internal ServerNXMREST parent;

		internal SocialNetwork network;

		/// <summary>
		/// networkId and networkUsername are used only if the player confirms the link. They are
		/// then forwarded to NetworkLoginPlayer.
		/// </summary>
		internal string networkId;

		internal string networkUsername;

		/// <summary>
		/// Gets true whenever the response names an existing network, whichever popup is shown. It
		/// gets false on a bad status or a missing key.
		/// </summary>
		internal Action<bool> OnComplete;

		public GetDeviceLinkUser_c__AnonStoreyEE()
		{
		}

		internal void m__202(ServerTransportData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// Any dictionary built before this call is replaced by the out value from
			// GetStatusAndGetData.
			if (this.parent.GetStatusAndGetData(data, out dictionary) == ServerNXMREST.OK)
			{
				if (dictionary.ContainsKey("existing_network"))
				{
					object lockedValue;
					object nameValue;
					object levelValue;
					object associatedValue;
					ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.GetDeviceLinkUser_c__AnonStoreyED linkScope = new ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.GetDeviceLinkUser_c__AnonStoreyED();
					linkScope.outer = this;
					string existingNetwork = (string)dictionary["existing_network"];
					// Once existing_network is present, existing_network_id is required. If it is
					// absent the lookup throws KeyNotFoundException, and if it is not a boxed int
					// the cast throws InvalidCastException.
					linkScope.existingNetworkUserId = (int)dictionary["existing_network_id"];
					string playerName = string.Empty;
					int playerLevel = 0;
					bool currentLocked = false;
					bool existingAssociated = false;
					// The optional fields keep their defaults (false, empty name, level 0, false)
					// when they are absent or null.
					if (dictionary.TryGetValue("current_locked", out lockedValue) && lockedValue != null)
					{
						currentLocked = (bool)lockedValue;
					}
					if (dictionary.TryGetValue("existing_network_player_name", out nameValue) && nameValue != null)
					{
						playerName = (string)nameValue;
					}
					if (dictionary.TryGetValue("existing_network_player_level", out levelValue) && levelValue != null)
					{
						playerLevel = (int)levelValue;
					}
					if (dictionary.TryGetValue("existing_associated", out associatedValue) && associatedValue != null)
					{
						existingAssociated = (bool)associatedValue;
					}
					// The link window is hidden before any popup opens.
					WinMgr.GetInstance().HideLinkDeviceWin();
					// current_locked takes priority over existing_associated. For example, if both
					// are true, only the locked popup appears. The yes/no offer appears only when
					// both are false.
					if (currentLocked)
					{
						if (ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.lockedPopupCallbackA == null)
						{
							ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.lockedPopupCallbackA = delegate()
							{
							};
						}
						if (ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.lockedPopupCallbackB == null)
						{
							ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.lockedPopupCallbackB = delegate()
							{
							};
						}
						WinMgr.GetInstance().ShowOkClosePopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("link_current_locked"), UIMarkup.GetSocialNetworkName(existingNetwork)), ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.lockedPopupCallbackA, Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.lockedPopupCallbackB);
					}
					else if (existingAssociated)
					{
						if (ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.associatedPopupCallbackA == null)
						{
							ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.associatedPopupCallbackA = delegate()
							{
							};
						}
						if (ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.associatedPopupCallbackB == null)
						{
							ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.associatedPopupCallbackB = delegate()
							{
							};
						}
						// The format string receives the network display name twice, as arguments
						// 0 and 1.
						WinMgr.GetInstance().ShowOkClosePopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("link_existing_associated"), UIMarkup.GetSocialNetworkName(existingNetwork), UIMarkup.GetSocialNetworkName(existingNetwork)), ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.associatedPopupCallbackA, Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.associatedPopupCallbackB);
					}
					else
					{
						if (ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.declineCallback == null)
						{
							ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.declineCallback = delegate()
							{
							};
						}
						// The body is formatted with the player name and Age.GetAgeName of the
						// level. Yes runs ConfirmLinkExistingAccount and No runs a no-op.
						WinMgr.GetInstance().ShowYesNoPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("link_account_body"), playerName, Age.GetAgeName(playerLevel)), new Action(linkScope.ConfirmLinkExistingAccount), ServerNXMREST.GetDeviceLinkUser_c__AnonStoreyEE.declineCallback);
					}
					// Runs right after the popup is shown, not after the player answers it.
					this.OnComplete(true);
				}
				else
				{
					// A successful status without existing_network still counts as failure.
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("link_error"));
					this.OnComplete(false);
				}
			}
			else
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("link_error"));
				this.OnComplete(false);
			}
		}
	}

	/// <summary>
	/// Fetches a device-link token. OnComplete gets the token string, or null on any failure.
	/// </summary>
	private class GetDeviceLinkCode_c__AnonStoreyEF
	{
		internal ServerNXMREST parent;

		internal Action<string> OnComplete;

		public GetDeviceLinkCode_c__AnonStoreyEF()
		{
		}

		internal void m__203(ServerTransportData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (this.parent.GetStatusAndGetData(data, out dictionary) == ServerNXMREST.OK)
			{
				if (dictionary.ContainsKey("token"))
				{
					this.OnComplete((string)dictionary["token"]);
				}
				else
				{
					// Both failure paths show the same message and pass null, so callers must
					// treat null as failure.
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("link_token_error"));
					this.OnComplete(null);
				}
			}
			else
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("link_token_error"));
				this.OnComplete(null);
			}
		}
	}

	/// <summary>
	/// Does not check the status. It parses StringData directly and always passes a non-null list.
	/// </summary>
	private class GetLeaderboardData_c__AnonStorey12C
	{
		internal ServerNXMREST parent;

		internal Action<List<Dictionary<string, object>>> OnComplete;

		public GetLeaderboardData_c__AnonStorey12C()
		{
		}

		internal void m__254(ServerTransportData data)
		{
			Dictionary<string, object> response = this.parent.DeserializeStringData(data.StringData);
			Dictionary<string, object>[] entries = null;
			if (response != null && response.ContainsKey("data"))
			{
				// If data is not an array of dictionaries, the "as" cast gives null and an empty
				// list is returned.
				entries = (response["data"] as Dictionary<string, object>[]);
			}
			if (entries == null)
			{
				this.OnComplete(new List<Dictionary<string, object>>());
			}
			else
			{
				// The callback gets a new list. Adding to or removing from it does not change the
				// parsed array.
				this.OnComplete(new List<Dictionary<string, object>>(entries));
			}
		}
	}

	/// <summary>
	/// Like the leaderboard handler, it checks no status. It passes a shallow copy of the data
	/// dictionary, or an empty dictionary when data is missing or has another type.
	/// </summary>
	private class GetLeagueData_c__AnonStorey12E
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> OnComplete;

		public GetLeagueData_c__AnonStorey12E()
		{
		}

		internal void m__256(ServerTransportData data)
		{
			Dictionary<string, object> response = this.parent.DeserializeStringData(data.StringData);
			Dictionary<string, object> leagueData = null;
			if (response != null && response.ContainsKey("data"))
			{
				leagueData = (response["data"] as Dictionary<string, object>);
			}
			if (leagueData == null)
			{
				this.OnComplete(new Dictionary<string, object>());
			}
			else
			{
				this.OnComplete(new Dictionary<string, object>(leagueData));
			}
		}
	}

	/// <summary>
	/// Unlike the league handler, it checks the status first and passes null on failure.
	/// </summary>
	private class GetLeagueRankingData_c__AnonStorey12D
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> OnComplete;

		public GetLeagueRankingData_c__AnonStorey12D()
		{
		}

		internal void m__255(ServerTransportData data)
		{
			if (!this.parent.CheckStatus(data, false))
			{
				this.OnComplete(null);
			}
			else
			{
				Dictionary<string, object> response = this.parent.DeserializeStringData(data.StringData);
				// After a good status, response and its data key must exist, or indexing throws. A
				// data value that is not a dictionary yields null.
				Dictionary<string, object> rankingData = response["data"] as Dictionary<string, object>;
				this.OnComplete(rankingData);
			}
		}
	}

	/// <summary>
	/// Its handler receives an already parsed response dictionary, not transport data.
	/// </summary>
	private class GetPlayerStatusData_c__AnonStoreyF8
	{
		internal ServerNXMREST parent;

		internal Action<PlayerStatusModel> OnComplete;

		internal PlayerID playerID;

		public GetPlayerStatusData_c__AnonStoreyF8()
		{
		}

		internal void m__20E(Dictionary<string, object> data)
		{
			if (!this.parent.CheckStatus(data, false))
			{
				this.OnComplete(null);
			}
			else
			{
				// data["data"] holds a JSON string that is parsed a second time with JsonFx.
				Dictionary<string, object> serializable = JsonReader.Deserialize((string)data["data"]) as Dictionary<string, object>;
				PlayerStatusModel playerStatusModel = new PlayerStatusModel();
				// playerId is set before FromSerializable fills the remaining fields.
				playerStatusModel.playerId = this.playerID;
				playerStatusModel.FromSerializable(serializable);
				this.OnComplete(playerStatusModel);
			}
		}
	}

	private class GetPlayerBlob_c__AnonStorey12F
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> OnComplete;

		public GetPlayerBlob_c__AnonStorey12F()
		{
		}

		internal void m__257(Dictionary<string, object> data)
		{
			if (!this.parent.CheckStatus(data, false))
			{
				this.OnComplete(null);
			}
			else
			{
				// The callback gets null if the decoded JSON is not an object.
				Dictionary<string, object> blob = JsonReader.Deserialize(data["data"] as string) as Dictionary<string, object>;
				this.OnComplete(blob);
			}
		}
	}

	private class GetWarPlanData_c__AnonStorey122
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> OnComplete;

		public GetWarPlanData_c__AnonStorey122()
		{
		}

		internal void m__24B(ServerTransportData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			int status = this.parent.GetStatusAndGetData(data, out dictionary);
			// A non-zero status is only logged. The dictionary from GetStatusAndGetData is still
			// passed on.
			if (status != 0)
			{
				DBG.Log("Failed to get world war plan data: status code " + status, DBG.LogSeverity.WARN);
			}
			this.OnComplete(dictionary);
		}
	}

	private class GetMessages_c__AnonStorey100
	{
		internal Action<AllNewMessages> OnComplete;

		public GetMessages_c__AnonStorey100()
		{
		}

		/// <summary>
		/// Forwards the messages unchanged.
		/// </summary>
		internal void m__217(AllNewMessages allMessages)
		{
			this.OnComplete(allMessages);
		}
	}

	private class GetWorldWar_c__AnonStorey11A
	{
		internal ServerNXMREST parent;

		internal Action<bool, bool, Dictionary<string, object>> OnComplete;

		public GetWorldWar_c__AnonStorey11A()
		{
		}

		internal void m__238(ServerTransportData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			int status = this.parent.GetStatusAndGetData(data, out dictionary);
			bool success = true;
			bool maintenance = false;
			// Statuses 0 and 2 count as success. Every other status is logged and sets success to
			// false.
			switch (status)
			{
			case 0:
			case 2:
				break;
			default:
				DBG.Log("Failed to get world war: status code " + status, DBG.LogSeverity.WARN);
				success = false;
				break;
			}
			// Independently of success, maintenance is set only when the status equals
			// WORLD_WAR_MAINTENANCE.
			if (status == ServerNXMREST.WORLD_WAR_MAINTENANCE)
			{
				maintenance = true;
			}
			// Only when the status is 0 is war_data inspected, and the key must exist. A string
			// starting with "H4" is replaced by the dictionary DeserializeStringData returns.
			// Other strings and non-strings stay as they are.
			if (status == 0)
			{
				if (dictionary["war_data"] is string)
				{
					string warData = (string)dictionary["war_data"];
					if (warData.StartsWith("H4"))
					{
						Dictionary<string, object> deserializedWarData = this.parent.DeserializeStringData((string)dictionary["war_data"]);
						dictionary["war_data"] = deserializedWarData;
					}
				}
			}
			this.OnComplete(success, maintenance, dictionary);
		}
	}

	private class GetWorldWarStatus_c__AnonStorey11B
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> OnComplete;

		public GetWorldWarStatus_c__AnonStorey11B()
		{
		}

		internal void m__239(ServerTransportData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			int status = this.parent.GetStatusAndGetData(data, out dictionary);
			// Only positive statuses are logged. The dictionary is passed on whatever the status
			// is.
			if (status > 0)
			{
				DBG.Log("World War Status Failure: status code " + status, DBG.LogSeverity.WARN);
			}
			this.OnComplete(dictionary);
		}
	}

	private class GetWorldWarHistory_c__AnonStorey11C
	{
		/// <summary>
		/// Created on first use and shared by all instances.
		/// </summary>
		private static Comparison<WorldWarHistoryData> timeComparison;

		internal ServerNXMREST parent;

		internal Action<List<WorldWarHistoryData>> OnComplete;

		public GetWorldWarHistory_c__AnonStorey11C()
		{
		}

		internal void m__23A(ServerTransportData data)
		{
			// Stays empty, and is passed as an empty list, when the status is non-zero or no wars
			// parse.
			List<WorldWarHistoryData> history = new List<WorldWarHistoryData>();
			if (this.parent.GetStatus(data) == 0)
			{
				Dictionary<string, object> response = this.parent.DeserializeStringData(data.StringData);
				// Each war is keyed by its warEndTimeMS. Two wars with the same end time make Add
				// throw ArgumentException.
				Dictionary<long, object> warsByEndTime = new Dictionary<long, object>();
				if (response != null)
				{
					object dataValue;
					response.TryGetValue("data", out dataValue);
					if (dataValue != null)
					{
						Dictionary<string, object>[] entries = dataValue as Dictionary<string, object>[];
						if (entries != null)
						{
							for (int i = 0; i < entries.Length; i++)
							{
								// Each entry must carry war_data as a dictionary that contains
								// warEndTimeMS.
								Dictionary<string, object> warData = entries[i]["war_data"] as Dictionary<string, object>;
								warsByEndTime.Add(Convert.ToInt64(warData["warEndTimeMS"]), warData);
							}
						}
					}
				}
				foreach (KeyValuePair<long, object> entry in warsByEndTime)
				{
					Dictionary<string, object> war = entry.Value as Dictionary<string, object>;
					WorldWarHistoryData worldWarHistoryData = new WorldWarHistoryData();
					// The end time is divided by 1000 with integer division, then subtracted from
					// getUnwarpedTime. For example, warEndTimeMS 1,000,999 gives 1000, and if
					// getUnwarpedTime returns 1600 the result is 600.
					worldWarHistoryData.timeSinceBattle = Main.getUnwarpedTime() - Convert.ToInt64(war["warEndTimeMS"]) / 1000L;
					int alliance1Id = Convert.ToInt32(war["alliance1Id"]);
					int winnerAllianceId = Convert.ToInt32(war["winnerAllianceId"]);
					// The player's alliance counts as alliance 1 when GetClanId2 matches
					// alliance1Id. Otherwise it is taken to be alliance 2.
					bool isAlliance1 = Main.GetInstance().pm.GetClanId2() == alliance1Id;
					bool alliance1Won = winnerAllianceId == alliance1Id;
					// "good" fields describe the player's alliance and "bad" fields describe the
					// opponent.
					string goodNameKey = (!isAlliance1) ? "alliance2Name" : "alliance1Name";
					string badNameKey = (!isAlliance1) ? "alliance1Name" : "alliance2Name";
					string goodCrestKey = (!isAlliance1) ? "alliance2Crest" : "alliance1Crest";
					string badCrestKey = (!isAlliance1) ? "alliance1Crest" : "alliance2Crest";
					// goodScoreKey is winnerScore exactly when the player's side won. For example,
					// with isAlliance1 false and alliance1Won false, the first clause is true and
					// the second false, so the result is winnerScore and badScoreKey becomes
					// loserScore.
					string goodScoreKey = ((!isAlliance1 || !alliance1Won) && (isAlliance1 || alliance1Won)) ? "loserScore" : "winnerScore";
					string badScoreKey = ((isAlliance1 || !alliance1Won) && (!isAlliance1 || alliance1Won)) ? "loserScore" : "winnerScore";
					worldWarHistoryData.goodAllianceTitle = (string)war[goodNameKey];
					if (war.ContainsKey(goodCrestKey))
					{
						worldWarHistoryData.goodAllianceCrest = Convert.ToInt32(war[goodCrestKey]);
					}
					else
					{
						// When the crest key is missing, the player's side falls back to crest 1
						// and the opponent to crest 2.
						worldWarHistoryData.goodAllianceCrest = 1;
					}
					worldWarHistoryData.badAllianceTitle = (string)war[badNameKey];
					if (war.ContainsKey(badCrestKey))
					{
						worldWarHistoryData.badAllianceCrest = Convert.ToInt32(war[badCrestKey]);
					}
					else
					{
						worldWarHistoryData.badAllianceCrest = 2;
					}
					worldWarHistoryData.goodAllianceStars = Convert.ToInt32(war[goodScoreKey]);
					worldWarHistoryData.badAllianceStars = Convert.ToInt32(war[badScoreKey]);
					// Both sides get the same member count from the single count field.
					int memberCount = Convert.ToInt32(war["count"]);
					worldWarHistoryData.goodAllianceMemberCount = memberCount;
					worldWarHistoryData.badAllianceMemberCount = memberCount;
					history.Add(worldWarHistoryData);
				}
				// Dictionary enumeration order is not defined, so the sort sets the order.
				// Ascending timeSinceBattle puts the most recent war first.
				if (history.Count > 0)
				{
					if (ServerNXMREST.GetWorldWarHistory_c__AnonStorey11C.timeComparison == null)
					{
						ServerNXMREST.GetWorldWarHistory_c__AnonStorey11C.timeComparison = new Comparison<WorldWarHistoryData>(ServerNXMREST.GetWorldWarHistory_c__AnonStorey11C.CompareByTimeSinceBattle);
					}
					history.Sort(ServerNXMREST.GetWorldWarHistory_c__AnonStorey11C.timeComparison);
				}
			}
			this.OnComplete(history);
		}

		private static int CompareByTimeSinceBattle(WorldWarHistoryData a, WorldWarHistoryData b)
		{
			return a.timeSinceBattle.CompareTo(b.timeSinceBattle);
		}
	}

	private class GetWorldWarSnapshot_c__AnonStorey126
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> OnComplete;

		public GetWorldWarSnapshot_c__AnonStorey126()
		{
		}

		internal void m__24F(ServerTransportData data)
		{
			Dictionary<string, object> snapshot = new Dictionary<string, object>();
			int status = this.parent.GetStatusAndGetData(data, out snapshot);
			// Status 0 passes the snapshot. 0x32 shows the version-mismatch message and every
			// other status shows the load error, and both of those pass null.
			if (status == 0)
			{
				this.OnComplete(snapshot);
			}
			else if (status != 0x32)
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_worldwar_load_player_data"));
				this.OnComplete(null);
			}
			else
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_worldwar_version_mismatch"));
				this.OnComplete(null);
			}
		}
	}

	private partial class NetworkLoginPlayer_c__AnonStoreyF0
	{
		/// <summary>
		/// Holds the parent server object, the social network in use and a completion delegate that
		/// takes a success flag.
		/// </summary>
		internal ServerNXMREST parent;

		internal SocialNetwork network;

		internal Action<bool> OnComplete;

		public NetworkLoginPlayer_c__AnonStoreyF0()
		{
		}
	}

	private class NetworkGetFriends_c__AnonStoreyF2
	{
		internal ServerNXMREST parent;

		internal Action<List<SocialFriend>> OnComplete;

		public NetworkGetFriends_c__AnonStoreyF2()
		{
		}

		internal void m__205(ServerTransportData data)
		{
			// A failed transport or a NOCONTENT reply is logged and passes null, before any
			// parsing.
			if (!data.Success || data.RetCode == ServerTransportData.ReturnCode.NOCONTENT)
			{
				DBG.Log("Player session not found on server??", DBG.LogSeverity.ERROR, DBG.Category.Player);
				this.OnComplete(null);
			}
			else
			{
				Dictionary<string, object> response = this.parent.DeserializeStringData(data.StringData);
				Dictionary<string, object> responseData = null;
				if (response != null)
				{
					object dataValue;
					response.TryGetValue("data", out dataValue);
					responseData = (dataValue as Dictionary<string, object>);
				}
				// Returns null when data or friendPlayers is missing. It returns an empty list
				// when friendPlayers exists but is not an array of dictionaries.
				if (responseData != null && responseData.ContainsKey("friendPlayers"))
				{
					object friendsValue;
					responseData.TryGetValue("friendPlayers", out friendsValue);
					Dictionary<string, object>[] friendEntries = friendsValue as Dictionary<string, object>[];
					List<SocialFriend> friends = new List<SocialFriend>();
					if (friendEntries != null)
					{
						for (int i = 0; i < friendEntries.Length; i++)
						{
							Dictionary<string, object> friendEntry = friendEntries[i];
							// Null entries are skipped, so the list can be shorter than the array.
							if (friendEntry != null)
							{
								friends.Add(new SocialFriend(friendEntry));
							}
						}
					}
					this.OnComplete(friends);
				}
				else
				{
					this.OnComplete(null);
				}
			}
		}
	}

	private class InsertNewAllianceRaidMap_c__AnonStoreyF6
	{
		internal ServerNXMREST parent;

		internal Action OnComplete;

		public InsertNewAllianceRaidMap_c__AnonStoreyF6()
		{
		}

		internal void m__209(ServerTransportData data)
		{
			// A failed status is only logged. OnComplete still runs, so callers cannot tell
			// success from failure.
			if (!this.parent.CheckStatus(data, false))
			{
				DBG.Log("Failed to insert alliance raid map, need ot handle this case", DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			this.OnComplete();
		}
	}

	private class HeartbeatSaveAllianceRaidMap_c__AnonStoreyF5
	{
		internal ServerNXMREST parent;

		internal Action OnComplete;

		public HeartbeatSaveAllianceRaidMap_c__AnonStoreyF5()
		{
		}

		internal void m__208(ServerTransportData data)
		{
			// Works like the insert handler: a failure is logged and the callback still runs.
			if (!this.parent.CheckStatus(data, false))
			{
				DBG.Log("Failed to update alliance raid map, need ot handle this case", DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			this.OnComplete();
		}
	}

	private class LoadAllianceRaidMapModel_c__AnonStoreyF3
	{
		internal ServerNXMREST parent;

		internal ClanRaidMapModel model;

		internal Action OnComplete;

		public LoadAllianceRaidMapModel_c__AnonStoreyF3()
		{
		}

		/// <summary>
		/// Fills the captured model in place and then always calls the parameterless OnComplete,
		/// even when the status or raid key is bad.
		/// </summary>
		internal void m__206(ServerTransportData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (this.parent.CheckStatusAndGetData(data, out dictionary, false) && dictionary.ContainsKey("raid"))
			{
				// raid must be a dictionary. A value of another type becomes null and the next
				// ContainsKey would throw.
				Dictionary<string, object> raid = dictionary["raid"] as Dictionary<string, object>;
				if (raid.ContainsKey("blob"))
				{
					this.model.blob = JsonReader.Deserialize((string)raid["blob"]);
				}
				// On success, lastPlayerActive is always reset. id and name are copied only when
				// both keys are present.
				this.model.lastPlayerActive = new PlayerID();
				if (raid.ContainsKey("lastPlayerActiveId") && raid.ContainsKey("lastPlayerActiveName"))
				{
					this.model.lastPlayerActive.id = (int)raid["lastPlayerActiveId"];
					this.model.lastPlayerActive.name = (string)raid["lastPlayerActiveName"];
				}
				if (raid.ContainsKey("lastTimeActive"))
				{
					// lastTimeActive must be a boxed double. An int or long would throw
					// InvalidCastException.
					this.model.lastTimeActive = (double)raid["lastTimeActive"];
				}
			}
			this.OnComplete();
		}
	}

	private class LoadMasterRaidMapData_c__AnonStoreyF7
	{
		internal ServerNXMREST parent;

		internal Action<object> OnComplete;

		public LoadMasterRaidMapData_c__AnonStoreyF7()
		{
		}

		internal void m__20A(ServerTransportData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (this.parent.CheckStatusAndGetData(data, out dictionary, false))
			{
				if (dictionary.ContainsKey("raid"))
				{
					Dictionary<string, object> raid = dictionary["raid"] as Dictionary<string, object>;
					if (raid.ContainsKey("blob"))
					{
						// The blob can be any decoded JSON value. The return stops the null
						// callback below from running a second time.
						object blob = JsonReader.Deserialize((string)raid["blob"]);
						this.OnComplete(blob);
						return;
					}
				}
				this.OnComplete(null);
			}
			else
			{
				this.OnComplete(null);
			}
		}
	}

	private class LoadFullAttackHistory_c__AnonStorey105
	{
		internal ServerNXMREST parent;

		/// <summary>
		/// The handler appends to this list, which may already hold entries, and always passes the
		/// same list back, even on failure.
		/// </summary>
		internal List<AttackHistoryData> attacks;

		internal Action<List<AttackHistoryData>> OnComplete;

		public LoadFullAttackHistory_c__AnonStorey105()
		{
		}

		internal void m__21C(ServerTransportData data)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (this.parent.CheckStatusAndGetData(data, out dictionary, false))
			{
				if (dictionary == null || !dictionary.ContainsKey("attacks"))
				{
					this.OnComplete(this.attacks);
				}
				else
				{
					// An attacks value that is not an array of dictionaries is ignored and the
					// list is returned unchanged.
					if (!(dictionary["attacks"] is Dictionary<string, object>[]))
					{
						this.OnComplete(this.attacks);
					}
					else
					{
						Dictionary<string, object>[] attackEntries = dictionary["attacks"] as Dictionary<string, object>[];
						for (int i = 0; i < attackEntries.Length; i++)
						{
							Dictionary<string, object> attackEntry = attackEntries[i];
							// A bad entry is logged and skipped and the rest still load. Add runs
							// only after LoadObject2 succeeds, so a failed entry is never added.
							try
							{
								AttackHistoryData attackHistoryData = new AttackHistoryData();
								attackHistoryData.LoadObject2(attackEntry);
								this.attacks.Add(attackHistoryData);
							}
							catch (Exception ex)
							{
								DBG.Log("attack_history_data_error: " + ex.Message, DBG.LogSeverity.ERROR);
							}
						}
						this.OnComplete(this.attacks);
					}
				}
			}
			else
			{
				this.OnComplete(this.attacks);
			}
		}
	}

	private class InsertAttackHistory_c__AnonStorey106
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> OnComplete;

		public InsertAttackHistory_c__AnonStorey106()
		{
		}

		/// <summary>
		/// The parameter is the transport response. It yields its data dictionary, or null on a
		/// failed status.
		/// </summary>
		internal void m__21D(ServerTransportData leagueData)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (this.parent.CheckStatusAndGetData(leagueData, out dictionary, false))
			{
				this.OnComplete(dictionary);
			}
			else
			{
				this.OnComplete(null);
			}
		}
	}

	private class InsertPlayerBlobs_c__AnonStorey131
	{
		internal Action OnComplete;

		public InsertPlayerBlobs_c__AnonStorey131()
		{
		}

		internal void m__262()
		{
			// Forwards completion without arguments.
			this.OnComplete();
		}
	}

	private class GetReplayDataBlob_c__AnonStorey107
	{
		internal ServerNXMREST parent;

		internal Action<ReplayData> OnComplete;

		internal Replay replay;

		public GetReplayDataBlob_c__AnonStorey107()
		{
		}

		internal void m__220(ServerTransportData data)
		{
			// Parsing and the callback are left entirely to parent.CreateReplayDataCallback, with
			// the captured replay.
			this.parent.CreateReplayDataCallback(this.replay, data, this.OnComplete);
		}
	}

	private class GetEventData_c__AnonStorey134
	{
		internal ServerNXMREST parent;

		internal Action<Dictionary<string, object>> callback;

		public GetEventData_c__AnonStorey134()
		{
		}

		internal void m__26B(ServerTransportData data)
		{
			Dictionary<string, object> eventData;
			// On a failed status the callback is never invoked. Callers must not wait on it.
			if (this.parent.CheckStatusAndGetData(data, out eventData, false))
			{
				this.callback(eventData);
			}
		}
	}

	private class InitChat_c__AnonStoreyFC
	{
		internal Action<List<IMessage>> OnComplete;

		public InitChat_c__AnonStoreyFC()
		{
		}

		internal void m__213(List<IMessage> messages)
		{
			// Logs, then forwards the chat messages unchanged.
			DBG.Log("OnChatSetUser", DBG.LogSeverity.INFO, DBG.Category.Server);
			this.OnComplete(messages);
		}
	}

	private class LeaveAlliance_c__AnonStorey116
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		public LeaveAlliance_c__AnonStorey116()
		{
		}

		internal void m__234(ServerTransportData data)
		{
			int status = this.parent.GetStatus(data);
			// Statuses 200 and 1002 count as success. Status 1 shows the cant_leave_alliance_leave
			// message, and every status other than 200 and 1002 ends with false.
			switch (status)
			{
			case 1:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("cant_leave_alliance_leave"));
				break;
			case 200:
			case 1002:
				this.OnComplete(true);
				return;
			}
			if (status == ServerNXMREST.OK)
			{
				DBG.Log(status + " Error status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			this.OnComplete(false);
		}
	}

	private class KickAllianceMember_c__AnonStorey119
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		public KickAllianceMember_c__AnonStorey119()
		{
		}

		internal void m__237(ServerTransportData data)
		{
			int status = this.parent.GetStatus(data);
			bool logError = false;
			// Only 200 succeeds. 1002, 1007 and 1 show a message, 1003 fails without a message,
			// and any other status is logged as an error.
			switch (status)
			{
			case 200:
				this.OnComplete(true);
				return;
			case 1002:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_not_in_alliance"));
				break;
			case 1007:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_insufficient_permissions"));
				break;
			case 1003:
				break;
			case 1:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("cant_leave_alliance_kicked"));
				break;
			default:
				logError = true;
				break;
			}
			if (logError)
			{
				DBG.Log(status + " Error status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			this.OnComplete(false);
		}
	}

	private class InviteToAlliance_c__AnonStorey112
	{
		internal ServerNXMREST parent;

		internal Action<bool> OnComplete;

		public InviteToAlliance_c__AnonStorey112()
		{
		}

		internal void m__230(ServerTransportData data)
		{
			int status = this.parent.GetStatus(data);
			bool logError = false;
			// Each known alliance error code shows its own message and returns false. Other
			// statuses fall to the default branch.
			switch (status)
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
			case 1008:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_too_many_requests"));
				break;
			case 1009:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_invite_closed"));
				break;
			case 1011:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_not_exist"));
				break;
			case 1013:
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_mailbox_full"));
				break;
			default:
				// OK is the only success. SERVICE_UNAVAILABLE shows a generic message, and any
				// remaining status is logged before false is passed.
				if (status == ServerNXMREST.OK)
				{
					this.OnComplete(true);
					return;
				}
				if (status == ServerNXMREST.SERVICE_UNAVAILABLE)
				{
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_cant_happen"));
				}
				else
				{
					logError = true;
				}
				break;
			}
			if (logError)
			{
				DBG.Log(status + " Error status_code returned from server\" data=\" in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
			}
			this.OnComplete(false);
		}
	}
}
