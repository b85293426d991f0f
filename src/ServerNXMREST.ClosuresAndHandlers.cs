/*
 * Holds the small callback objects that a REST client class hands to its transport so each server
 * reply can be turned into a result for the caller. Before a request is sent, its object is filled
 * with what the reply needs: usually a parent client plus a completion delegate, sometimes an id,
 * a model or a request state. When a ServerTransportData arrives, the handler reads the status
 * through the parent's GetStatus, CheckStatus or GetStatusAndGetData helpers, or parses the JSON
 * body itself. It may show a localized message or popup and log unexpected codes. It then calls
 * the captured delegate with a success flag, parsed data, an id or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JsonFx.Json;
using Cyletix.Chat;

public partial class ServerNXMREST
{
    private sealed partial class NetworkLoginPlayer_c__AnonStoreyF0
    {
        /// <summary>
        /// Keeps the id of the account already linked to the network so the popup buttons built in
        /// OnLoginResponse can use it later. Its instance methods are passed to the popups as their
        /// button actions. existingNetworkUserId is set before any popup is shown, and
        /// LoginToExistingAccount and LoginToLockedAccount read it only when the player presses a
        /// button.
        /// </summary>
        private sealed class NetworkLoginPlayer_c__AnonStoreyF1
        {
            private static System.Action<bool> cachedReplaceCallback;

            internal ServerNXMREST.NetworkLoginPlayer_c__AnonStoreyF0 outer;

            /// <summary>
            /// Set from "existing_network_id" in the login reply. The same value is passed to
            /// LoginByID and to the account sync window.
            /// </summary>
            internal int existingNetworkUserId;

            private static Action<bool> resultCallback;
            public NetworkLoginPlayer_c__AnonStoreyF1()
            {
            }

            /// <summary>
            /// Runs as the "yes" action of the associated-account prompt and switches the session
            /// to the captured account id.
            /// </summary>
            internal void LoginToExistingAccount()
            {
                Main.GetInstance().LoginByID(this.existingNetworkUserId, true);
            }

            /// <summary>
            /// Runs when the player declines the associated-account prompt and redraws the settings
            /// window. The other refresh methods below do the same for the ok, close, decline and
            /// replace-decline buttons, so each button gets its own delegate.
            /// </summary>
            internal void RefreshSettings()
            {
                WinMgr.GetInstance().UpdateSettingsWin();
            }

            internal void RefreshSettingsOnOk()
            {
                WinMgr.GetInstance().UpdateSettingsWin();
            }

            internal void RefreshSettingsOnClose()
            {
                WinMgr.GetInstance().UpdateSettingsWin();
            }

            /// <summary>
            /// Runs as the "yes" action of the prompt shown when only the existing account is
            /// locked, using the same captured id as LoginToExistingAccount.
            /// </summary>
            internal void LoginToLockedAccount()
            {
                Main.GetInstance().LoginByID(this.existingNetworkUserId, true);
            }

            internal void RefreshSettingsOnDecline()
            {
                WinMgr.GetInstance().UpdateSettingsWin();
            }

            internal void PrepareReplaceCallback()
            {
                if (cachedReplaceCallback == null)
                {
                    cachedReplaceCallback = new System.Action<bool>((bool success) =>
                        {
                        });
                }
            }

            internal void RefreshSettingsOnReplaceDecline()
            {
                WinMgr.GetInstance().UpdateSettingsWin();
            }
        }

        /// <summary>
        /// Handles the reply to a network login. When the status check passes and the reply
        /// contains "existing_network", the network is already tied to another player, and either a
        /// popup or the account sync window is chosen from the reply's flags. OnComplete(true) is
        /// called right after that choice is queued, without waiting for the player's answer. A
        /// failed status check only reports false.
        /// </summary>
        internal void OnLoginResponse(ServerTransportData data)
        {
            Dictionary<string, object> userData = new Dictionary<string, object>();
            // The out argument replaces userData, so the empty dictionary created above is never
            // read.
            if (this.parent.CheckStatusAndGetData(data, out userData, false))
            {
                if (userData.ContainsKey("existing_network"))
                {
                    // A new scope object is made for each reply, so popups from two replies keep
                    // separate ids.
                    NetworkLoginPlayer_c__AnonStoreyF0.NetworkLoginPlayer_c__AnonStoreyF1 loginScope = new NetworkLoginPlayer_c__AnonStoreyF0.NetworkLoginPlayer_c__AnonStoreyF1();
                    loginScope.outer = this;
                    string existingNetwork = (string)userData["existing_network"];
                    // The cast needs a boxed int. A missing key throws KeyNotFoundException before
                    // any popup is shown.
                    loginScope.existingNetworkUserId = (int)userData["existing_network_id"];
                    // The recovery path reads optional player details to build its prompts. The
                    // other path only offers to replace the link.
                    if (network.IsUsedForRecovery())
                    {
                        string playerName = string.Empty;
                        int playerLevel = 0;
                        int playerRating = 0;

                        string allianceName = string.Empty;
                        bool currentLocked = false;
                        bool existingLocked = false;
                        bool currentAssociated = false;
                        object value;
                        // Each optional field is read with TryGetValue plus a null check, so an
                        // absent or null entry keeps the default set above: empty name, level 0,
                        // rating 0 and false flags.
                        if (userData.TryGetValue("current_locked", out value) && value != null)
                        {
                            currentLocked = (bool)value;
                        }
                        if (userData.TryGetValue("existing_locked", out value) && value != null)
                        {
                            existingLocked = (bool)value;
                        }
                        if (userData.TryGetValue("current_associated", out value) && value != null)
                        {
                            currentAssociated = (bool)value;
                        }
                        if (userData.TryGetValue("existing_network_player_name", out value) && value != null)
                        {
                            playerName = (string)value;
                            // The name is unescaped before it is put into popup text or passed to
                            // the sync window.
                            playerName = Util.TotallyUnEscape(playerName);
                        }
                        if (userData.TryGetValue("existing_network_player_level", out value) && value != null)
                        {
                            playerLevel = (int)value;
                        }
                        if (userData.TryGetValue("existing_network_player_rating", out value) && value != null)
                        {
                            playerRating = (int)value;
                        }
                        if (userData.TryGetValue("existing_network_player_alliance_name", out value) && value != null)
                        {
                            allianceName = (string)value;
                        }
                        
                        // Branch order decides the outcome. If current_associated is true, the
                        // login prompt appears even when both accounts are locked. With it false,
                        // both-locked gives an ok-only popup, existing-only-locked gives a login
                        // prompt, and any other case (for example both false) opens the sync
                        // window.
                        if (currentAssociated)
                        {
                            // Format arguments fill the body as {0} network name, {1} player name,
                            // {2} the age name derived from the player level.
                            WinMgr.GetInstance().ShowYesNoPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_body"), new object[]
						    {
						        existingNetwork,
						        playerName,
						        Age.GetAgeName(playerLevel)
						    }), new System.Action(loginScope.LoginToExistingAccount), new System.Action(loginScope.RefreshSettings));
                        }
                        else
                        {
                            if (currentLocked && existingLocked)
                            {
                                // This popup only informs the player; both of its buttons just
                                // refresh settings. The network name is passed twice to fill the
                                // two placeholders of the both-locked text.
                                WinMgr.GetInstance().ShowOkClosePopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_both_locked"), new object[]
							    {
							        existingNetwork,
							        existingNetwork
							    }), new System.Action(loginScope.RefreshSettingsOnOk), Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), new System.Action(loginScope.RefreshSettingsOnClose));
                            }
                            else
                            {
                                if (existingLocked)
                                {
                                    WinMgr.GetInstance().ShowYesNoPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_body"), new object[]
								    {
								        existingNetwork,
								        playerName,
								        Age.GetAgeName(playerLevel)
								    }), new System.Action(loginScope.LoginToLockedAccount), new System.Action(loginScope.RefreshSettingsOnDecline));
                                }
                                else
                                {
                                    // The window is shown before DisplayGameFiles fills it with
                                    // the captured id, name, alliance, level and rating.
                                    WinMgr.GetInstance().ShowAccountSyncWin();
                                    WinMgr.GetInstance().accountSyncWin.DisplayGameFiles(loginScope.existingNetworkUserId, playerName, allianceName, playerLevel, playerRating);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside recovery the player is asked whether to replace the link. "Yes"
                        // runs PrepareReplaceCallback and "no" refreshes settings.
                        WinMgr.GetInstance().ShowYesNoPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_body_replace"), new object[]
					    {
					        existingNetwork,
					        existingNetwork
					    }), new System.Action(loginScope.PrepareReplaceCallback), new System.Action(loginScope.RefreshSettingsOnReplaceDecline));
                    }
                }


                // Reached whether or not "existing_network" was present, so true means only that
                // the status check passed.
                this.OnComplete(true);
            }
            else
            {
                this.OnComplete(false);
            }
        }
    }
    /// <summary>
    /// Keeps the timed-out request model so its url can be reported once the connectivity check
    /// answers.
    /// </summary>
    private sealed class OnTimeout_c__AnonStoreyEA
    {
        internal TimeoutRequestModel trm;

        public OnTimeout_c__AnonStoreyEA()
        {
        }

        /// <summary>
        /// Both branches show the same retry popup, whose confirm action runs SoftReset, and both
        /// set GlobalVars.inPersistenceError. They differ only in the analytics and remote-log
        /// text: yesNo true is reported as a timeout "with internet", false as "without internet".
        /// The str argument is not read.
        /// </summary>
        internal void OnConnectionChecked(string str, bool yesNo)
        {
            if (yesNo)
            {
                // The popup body is the error text, a newline, the player-id label and then the
                // player id.
                WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"), new StringBuilder().Append(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body")).Append("\n").Append(Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id")).Append(Main.GetInstance().pid).ToString(), new System.Action(Main.GetInstance().SoftReset), Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
                GlobalVars.inPersistenceError = true;
                Analytics.GetEvent<ErrorEvent>(null).Error("network_connection_error", this.trm.url, "Server call timeout with internet");
                // The remote log call is wrapped so an exception only goes to the Unity console
                // and cannot undo the popup and flag already set above.
                try
                {
                    Util.ForceSplunkLog("Server Maintenance\" lastcall=" + this.trm.url, false);
                }
                catch (System.Exception exception)
                {
                    UnityEngine.Debug.LogException(exception);
                }
            }
            else
            {
                WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_title"), new StringBuilder().Append(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_connection_body")).Append("\n").Append(Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id")).Append(Main.GetInstance().pid).ToString(), new System.Action(Main.GetInstance().SoftReset), Main.GetInstance().miscMessagesMgr.GetWithLoc("action_try_again"), null);
                GlobalVars.inPersistenceError = true;
                Analytics.GetEvent<ErrorEvent>(null).Error("network_connection_error", this.trm.url, "Server call timeout without internet");
                try
                {
                    Util.ForceSplunkLog("Network connection error\" lastcall=" + this.trm.url, false);
                }
                catch (System.Exception exception2)
                {
                    UnityEngine.Debug.LogException(exception2);
                }
            }
        }
    }
    /// <summary>
    /// Carries the parent client and a completion flag callback for an alliance promotion request.
    /// </summary>
    private sealed class PromoteAllianceMember_c__AnonStorey117
    {
        internal Action<bool> OnComplete;
        internal ServerNXMREST parent;
        public PromoteAllianceMember_c__AnonStorey117()
        {

        }

        /// <summary>
        /// Only status 200 completes with true and returns early. 1002 and 1007 show a localized
        /// reason, any other code is logged as an error, and every non-200 path ends in
        /// OnComplete(false). For example, 1007 shows the permissions message and reports false
        /// with no log line.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            int status_code = this.parent.GetStatus(data);
            bool hit = false;
            switch (status_code)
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

                default:
                    hit = true;
                    break;
            }
            if (hit)
            {
                // The log line joins the code, a fixed message and the request url; for example,
                // code 503 gives "503 Error status_code returned from server…" followed by the
                // url.
                DBG.Log(string.Concat(new object[]
                    {
                        status_code,
                        " Error status_code returned from server\" data=\" in checkstatus call ",
                        data.URL
                    }), DBG.LogSeverity.ERROR, DBG.Category.Server);
            }
            this.OnComplete(false);
        }
    }
    private sealed class RejectAllianceRequest_c__AnonStorey115
    {
        internal ServerNXMREST parent;
        internal Action<bool> OnComplete;
        public RejectAllianceRequest_c__AnonStorey115()
        {

        }

        /// <summary>
        /// Status 200 formats "refuse_success" with user_data["name"] and reports true. 401, 1007
        /// and 1012 each show their own message, any other code is logged, and all non-200 paths
        /// report false.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            System.Collections.Generic.Dictionary<string, object> user_data = new System.Collections.Generic.Dictionary<string, object>();
            int status_code = this.parent.GetStatusAndGetData(data, out user_data);
            bool hit = false;
            switch (status_code)
            {
                case 200:
                    // A 200 reply without a "name" entry throws here before OnComplete(true) runs.
                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("refuse_success"), user_data["name"]));
                    this.OnComplete(true);
                    return;

                case 401:
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_cant_happen"));
                    break;

                case 1007:
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_insufficient_permissions"));
                    break;

                case 1012:
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_request_invalid"));
                    break;

                default:
                    hit = true;
                    break;
            }
            if (hit)
            {
                DBG.Log(string.Concat(new object[]
                    {
                        status_code,
                        " Error status_code returned from server\" data=\" in checkstatus call ",
                        data.URL
                    }), DBG.LogSeverity.ERROR, DBG.Category.Server);
            }
            this.OnComplete(false);
        }
    }
    private sealed class RequestEventRewardConfirmation_c__AnonStorey135
    {
        internal Action<bool> callback;

        internal ServerNXMREST parent;
        public RequestEventRewardConfirmation_c__AnonStorey135()
        {

        }

        /// <summary>
        /// The callback runs only when CheckStatusAndGetData succeeds and "rewardVerified" is
        /// present; it then receives the parsed flag.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            bool success = false;
            Dictionary<string, object> userData;
            if (this.parent.CheckStatusAndGetData(data, out userData, false) && userData.ContainsKey("rewardVerified"))
            {
                // The entry must be a string, otherwise the cast throws InvalidCastException.
                // Boolean.Parse accepts "true" or "false" in any letter case and throws
                // FormatException for other text.
                success = Boolean.Parse((string)userData["rewardVerified"]);
                this.callback(success);
            }

        }
    }
    private sealed class SaveMessage_c__AnonStoreyFE
    {
        internal Action<bool> OnComplete;
        public SaveMessage_c__AnonStoreyFE()
        {

        }

        /// <summary>
        /// Passes the save result straight through to the stored completion delegate.
        /// </summary>
        internal void OnSaved(bool success)
        {
            this.OnComplete(success);
        }
    }
    private sealed class SaveNewAlliance_c__AnonStorey10C
    {
        internal Action<int> OnComplete;
        internal Clan2 alliance;
        internal ServerNXMREST parent;
        public SaveNewAlliance_c__AnonStorey10C()
        {

        }

        /// <summary>
        /// On success the server-assigned "id" inside "alliance" is written into the captured Clan2
        /// before it is passed on, so the caller's object and the callback agree. Failure reports
        /// -1 and leaves the alliance unchanged.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            Dictionary<string, object> user_data = new System.Collections.Generic.Dictionary<string, object>();
            if (this.parent.CheckStatusAndGetData(data, out user_data, false))
            {
                // The as cast gives null when "alliance" is not a dictionary, and the next line
                // then throws NullReferenceException.
                Dictionary<string, object> newAlliance = user_data["alliance"] as System.Collections.Generic.Dictionary<string, object>;
                this.alliance.clanId = (int)newAlliance["id"];
                this.OnComplete(this.alliance.clanId);
            }
            else
            {
                OnComplete(-1);
            }
        }
    }
    private sealed class SaveReplay_c__AnonStorey108
    {
        internal ServerNXMREST parent;
        internal Action<string> OnComplete;
        public SaveReplay_c__AnonStorey108()
        {

        }

        /// <summary>
        /// Reports the "replayUrl" string, or null both when the status check fails and when the
        /// key is missing, so the caller cannot tell those two cases apart.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            Dictionary<string, object> user_data = new System.Collections.Generic.Dictionary<string, object>();
            if (this.parent.CheckStatusAndGetData(data, out user_data, false))
            {
                if (user_data.ContainsKey("replayUrl"))
                    this.OnComplete((string)user_data["replayUrl"]);
                else
                    this.OnComplete(null);
            }
            else
            {
                this.OnComplete(null);
            }
        }
    }
    private sealed class SendAnalyticsRequest_c__AnonStorey136
    {
        internal Action<string> onFailure;
        internal Action<string> onSuccess;
        public SendAnalyticsRequest_c__AnonStorey136()
        {
        }

        /// <summary>
        /// Success passes the raw body text to onSuccess. Failure builds "code: body", for example
        /// RetCode 404 with body "x" gives "404: x".
        /// </summary>
        internal void OnResponse(ServerTransportData transportData)
        {
            if (transportData.Success)
            {
                this.onSuccess(transportData.StringData);
            }
            else
            {
                this.onFailure(transportData.RetCode.ToString() + ": " + transportData.StringData);
            }

        }
    }
    private sealed class SendChatRequest_c__AnonStoreyFD
    {
        internal ServerNXMREST parent;
        internal Action<ChatServerData> handleResponse;
        internal Cyletix.Chat.GenericRequestState state;

        public SendChatRequest_c__AnonStoreyFD()
        {
        }

        /// <summary>
        /// Forwards the reply to the parent's chat callback along with the request state and
        /// handler captured when the request was made.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            this.parent.ChatMessageCallback(data, this.state, this.handleResponse);
        }
    }
    private sealed class SetWorldWarCombatantPreference_c__AnonStorey123
    {
        internal Action<bool> OnComplete;
        internal ServerNXMREST parent;
        public SetWorldWarCombatantPreference_c__AnonStorey123()
        {

        }

        /// <summary>
        /// 200 reports true. 1002 shows the not-in-alliance message, 1 shows the cannot-leave
        /// message for the war preference, other codes are logged, and every non-200 path reports
        /// false.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            int status_code = this.parent.GetStatus(data);
            bool hit = false;
            switch (status_code)
            {
                case 200:
                    this.OnComplete(true);
                    return;

                case 1002:
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_not_in_alliance"));
                    break;

                case 1:
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("cant_leave_alliance_warPreference"));
                    break;

                default:
                    hit = true;
                    break;
            }
            if (hit)
            {
                DBG.Log(string.Concat(new object[]
                    {
                        status_code,
                        " Error status_code returned from server\" data=\" in checkstatus call ",
                        data.URL
                    }), DBG.LogSeverity.ERROR, DBG.Category.Server);
            }
            this.OnComplete(false);
        }
    }
    private sealed class SetWorldWarStatus_c__AnonStorey124
    {
        internal Action<bool> OnComplete;
        internal ServerNXMREST parent;
        public SetWorldWarStatus_c__AnonStorey124()
        {

        }

        /// <summary>
        /// Same pattern as the preference handler, but only 1002 has its own message; every other
        /// non-200 code is logged before false is reported.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            int status_code = this.parent.GetStatus(data);
            bool hit = false;
            switch (status_code)
            {
                case 200:
                    this.OnComplete(true);
                    return;

                case 1002:
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_not_in_alliance"));
                    break;

                default:
                    hit = true;
                    break;
            }
            if (hit)
            {
                DBG.Log(string.Concat(new object[]
                    {
                        status_code,
                        " Error status_code returned from server\" data=\" in checkstatus call ",
                        data.URL
                    }), DBG.LogSeverity.ERROR, DBG.Category.Server);
            }
            this.OnComplete(false);
        }
    }
    private sealed class PreloadCallBackHandle
    {
        internal System.Action<System.Collections.Generic.Dictionary<string, object>> callback;

        internal System.Action<System.Collections.Generic.Dictionary<string, object>> failCallback;

        internal ServerNXMREST parent;

        public PreloadCallBackHandle()
        {
        }
        
        /// <summary>
        /// Splits on the status from GetStatusAndGetData. OK hands the data to callback, and any
        /// other status hands whatever the out parameter holds to failCallback, so both delegates
        /// must be set.
        /// </summary>
        internal void Handle(ServerTransportData data)
        {
            Dictionary<string, object> hashtable;
            int status_code = this.parent.GetStatusAndGetData(data, out hashtable);

            if (status_code == OK)
            {
                this.callback(hashtable);
                return;
            }
            this.failCallback(hashtable);
        }
    }
    private sealed class SingleLogin_c__AnonStoreyEB
    {
        internal ServerNXMREST parent;
        internal Action<int, System.Collections.Generic.Dictionary<string, object>> callback;
        public SingleLogin_c__AnonStoreyEB()
        {

        }

        /// <summary>
        /// Handles the single-login reply. It optionally swaps in a local file, times parsing, and
        /// maps status codes to popups or log lines. The callback is always called once: with the
        /// data on OK, and with null data otherwise.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            // When local data is enabled, the network reply is replaced by the contents of
            // userData.txt under UserData and marked successful, so the parsing below runs on that
            // file. File.ReadAllText throws if the file is missing.
            if (Main.GetInstance().isOpenLocalData)
            {
                string fileName = IOUtil.GetLocalFilePath("userData.txt", "UserData");
                string strResult = File.ReadAllText(fileName);
                data = new ServerTransportData();
                data.StringData = strResult;
                data.Success = true;
            }
            // Ends the WaitForLoginResponse profiler sample before the reply handling is timed
            // under SingleLoginResponse.
            PrintProfiler.EndSample("WaitForLoginResponse");
            using (new PrintProfileScope("SingleLoginResponse"))
            {
                System.Collections.Generic.Dictionary<string, object> userData;
                int status_code;
                // The scope is disposed in finally, so the ParseJson sample closes even if parsing
                // throws.
                PrintProfileScope pps = new PrintProfileScope("ParseJson");
                try
                {
                    status_code = this.parent.GetStatusAndGetData(data, out userData);
                }
                finally
                {
                    pps.Dispose();
                }
                UnityEngine.Debug.Log((string)("login code:" + status_code));
                bool showError = false;
                // 402, 306, 309 and 500 set showError. 403 is silent, 406, 407 and 310 write INFO
                // logs, and 501 sets the loading tooltip and logs SEVERE. OK sits in default
                // because it is not one of the case labels. For example, 406 logs and then reaches
                // callback(406, null) with no popup.
                switch (status_code)
                {
                    case 402:
                    case 306:
                    case 309:
                    case 500:
                        showError = true;
                        break;
                    case 403:
                        break;
                    case 406:
                        DBG.Log("Other device logged in to this account", DBG.LogSeverity.INFO, DBG.Category.Server);
                        break;
                    case 407:
                        DBG.Log("Player\'s device is unauthorized", DBG.LogSeverity.INFO, DBG.Category.Server);
                        break;
                    case 310:
                        DBG.Log("App out of date", DBG.LogSeverity.INFO, DBG.Category.Server);
                        break;
                    case 501:
                        WinMgr.GetInstance().loadingWin.SetTooltip("Login failed. Please try again (501 Server exception).");
                        DBG.Log(status_code + " Error, possibly invalid BuildMajor version or language setting " + data.URL, DBG.LogSeverity.SEVERE);
                        break;
                    default:
                        if (status_code == OK)
                        {
                            // The server version is recorded from the login data before the
                            // caller's callback sees it.
                            parent.m_dataTransfer.QueryServerVersionCallback(userData);
                            this.callback(status_code, userData);
                            return;
                        }
                        break;
                }
                if (showError)
                {
                    Util.ShowNetworkErrorPopup("SingleLogin", Main.GetInstance().GetServer().GetErrorLog());
                    DBG.Log(status_code + " Error status_code returned from server" + "\" data=\"" + " in checkstatus call " + data.URL, DBG.LogSeverity.ERROR, DBG.Category.Server);
                }
                // Every status other than OK ends here with null data, including the ones that
                // showed a popup.
                this.callback(status_code, null);
            }
        }
    }
    private sealed class SplunkLog_c__AnonStorey133
    {
        internal Action<string> onFailure;

        internal Action onSuccess;
        public SplunkLog_c__AnonStorey133()
        {
        }

        /// <summary>
        /// onSuccess takes no arguments. onFailure gets the transport return code and body joined
        /// as "code: body".
        /// </summary>
        internal void OnResponse(ServerTransportData transportData)
        {
            if (transportData.Success)
            {
                this.onSuccess();
            }
            else
            {
                this.onFailure(transportData.RetCode.ToString() + ": " + transportData.StringData);
            }
        }
    }
    private sealed class StartWorldWarSearch_c__AnonStorey11D
    {
        internal Action<bool> OnComplete;

        internal ServerNXMREST parent;
        public StartWorldWarSearch_c__AnonStorey11D()
        {

        }

        /// <summary>
        /// Success here is status 0, not OK. Status 1 shows the opted-out message and any other
        /// code shows the generic search failure. For example, status 7 shows
        /// "world_war_search_failed" and reports false.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            int status_code = this.parent.GetStatus(data);
            if (status_code == 0)
            {
                this.OnComplete(true);
                return;
            }
            if (status_code != 1)
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_search_failed"));
            }
            else
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_search_failed_user_opted_out"));
            }
            this.OnComplete(false);
        }
    }
    private sealed class SyncPlayer_c__AnonStoreyEC
    {
        internal ServerNXMREST parent;
        internal Action<System.Collections.Generic.Dictionary<string, object>> callback;
        public SyncPlayer_c__AnonStoreyEC()
        {

        }

        /// <summary>
        /// The callback runs only when the status check passes; on failure it is not called at all.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            System.Collections.Generic.Dictionary<string, object> userData;
            if (this.parent.CheckStatusAndGetData(data, out userData, false))
            {
                this.callback(userData);
            }
        }
    }
    private sealed class TroopRequestFulfillmentSave_c__AnonStorey103
    {
        internal Action<Dictionary<string, object>> OnComplete;
        public TroopRequestFulfillmentSave_c__AnonStorey103()
        {

        }
        /// <summary>
        /// Passes the request status dictionary unchanged to the stored completion delegate.
        /// </summary>
        internal void OnRequestStatus(System.Collections.Generic.Dictionary<string, object> requestStatus)
        {
            this.OnComplete(requestStatus);
        }
    }
    private sealed class TroopRequestFulfillmentSave2_c__AnonStorey102
    {
        internal ServerNXMREST parent;
        internal Action<System.Collections.Generic.Dictionary<string, object>> OnComplete;
        public TroopRequestFulfillmentSave2_c__AnonStorey102()
        {

        }

        /// <summary>
        /// Passes the parsed data on OK and null for any other status, so callers test for null to
        /// detect failure.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            Dictionary<string, object> saveData;
            int status_code = this.parent.GetStatusAndGetData(data, out saveData);
            if (status_code == OK)
            {
                this.OnComplete(saveData);
            }
            else
            {
                this.OnComplete(null);
            }
        }
    }
    private sealed class TryToStartAttack_c__AnonStoreyF9
    {
        internal Action<bool> OnComplete;

        internal ServerNXMREST parent;
        public TryToStartAttack_c__AnonStoreyF9()
        {

        }
        /// <summary>
        /// CheckStatus is called with ignoreError set to true, and its result decides the flag
        /// passed on.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            bool ignoreError = true;
            if (this.parent.CheckStatus(data, ignoreError))
            {
                this.OnComplete(true);
            }
            else
            {
                this.OnComplete(false);
            }
        }
    }
    private sealed class UnlockPeopleForAttack_c__AnonStoreyFA
    {
        internal Action OnComplete;
        public UnlockPeopleForAttack_c__AnonStoreyFA()
        {

        }

        /// <summary>
        /// The completion runs for every reply, whatever its status or content.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            this.OnComplete();
        }
    }
    private sealed class UpdateAlliance_c__AnonStorey10D
    {
        internal Action<int> OnComplete;
        internal Clan2 alliance;
        internal ServerNXMREST parent;
        public UpdateAlliance_c__AnonStorey10D()
        {

        }

        /// <summary>
        /// On success every listed field of the captured Clan2 is overwritten from "alliance": id,
        /// owner, name, crest, motto, description, privacy, rating requirement, language and clean.
        /// Then the id is reported; failure reports -1.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            Dictionary<string, object> user_data = new System.Collections.Generic.Dictionary<string, object>();
            if (this.parent.CheckStatusAndGetData(data, out user_data, false))
            {
                Dictionary<string, object> newAlliance = user_data["alliance"] as System.Collections.Generic.Dictionary<string, object>;
                // Each key must be present with exactly the cast type, or an exception stops the
                // update. Fields assigned before that point stay changed, and OnComplete is not
                // called.
                this.alliance.clanId = (int)newAlliance["id"];
                this.alliance.ownerId = (int)newAlliance["ownerId"];
                this.alliance.clanName = (string)newAlliance["name"];
                this.alliance.crest = (int)newAlliance["crest"];
                this.alliance.motto = (string)newAlliance["motto"];
                this.alliance.description = (string)newAlliance["desc"];
                this.alliance.privacy = (string)newAlliance["privacy"];
                this.alliance.ratingRequirement = (int)newAlliance["ratingRequirement"];
                this.alliance.language = (string)newAlliance["language"];
                this.alliance.clean = (bool)newAlliance["clean"];
                OnComplete((int)this.alliance.clanId);

            }
            else
            {
                this.OnComplete(-1);
            }
        }
    }
    private sealed class UpdatePlayerBlobs_c__AnonStorey130
    {
        internal System.Action OnComplete;
        public UpdatePlayerBlobs_c__AnonStorey130()
        {

        }

        internal void OnBlobsUpdated()
        {
            this.OnComplete();
        }
    }
    private sealed class VerifyReceipt_c__AnonStorey109
    {
        internal ServerNXMREST parent;
        internal string receiptData;
        internal Action<bool> OnComplete;
        public VerifyReceipt_c__AnonStorey109()
        {

        }

        /// <summary>
        /// Hands the reply to the parent's receipt check together with the receipt text captured
        /// when the request was sent.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            parent.VerifyReceiptCallback(data, this.receiptData, this.OnComplete);
        }
    }
    /// <summary>
    /// Waits for three separate completions that share one counter.
    /// </summary>
    private sealed class WipePlayer_c__AnonStorey10A
    {
        internal int callbackCount;
        internal Action OnComplete;
        public WipePlayer_c__AnonStorey10A()
        {

        }

        /// <summary>
        /// Each of the three methods checks the counter before incrementing it, so OnComplete fires
        /// on the third call in any order: counts go 0→1, 1→2, then the third call sees 2, fires
        /// and moves to 3. The success flag passed here is not read.
        /// </summary>
        internal void OnSwitchedToBarbarian(bool success)
        {
            if (this.callbackCount >= 2)
            {
                this.OnComplete();
            }
            this.callbackCount++;
        }

        internal void OnPlayerWiped()
        {
            if (this.callbackCount >= 2)
            {
                this.OnComplete();
            }
            this.callbackCount++;
        }

        internal void OnBlobsUpdated()
        {
            if (this.callbackCount >= 2)
            {
                this.OnComplete();
            }
            this.callbackCount++;
        }
    }
    private sealed class WorldWarDonateTroop_c__AnonStorey128
    {
        internal Action<bool> OnComplete;
        internal ServerNXMREST parent;
        public WorldWarDonateTroop_c__AnonStorey128()
        {

        }

        /// <summary>
        /// Logs the raw body and treats only status 0 as success. Any other code is logged as a
        /// warning and reported as false.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            DBG.Log("WORLD WAR DONATE TROOP: " + data.StringData);
            int status_code = this.parent.GetStatus(data);
            if (status_code != 0)
            {
                DBG.Log("Failed to donate troop in world war: status code " + status_code.ToString(), DBG.LogSeverity.WARN);
            }
            this.OnComplete(status_code == 0);
        }
    }
    private sealed class WorldWarDoSwap_c__AnonStorey11F
    {
        internal Action<bool> OnComplete;
        internal ServerNXMREST parent;
        public WorldWarDoSwap_c__AnonStorey11F()
        {

        }

        /// <summary>
        /// Reports true only for status 0.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            if (this.parent.GetStatus(data) == 0)
            {
                OnComplete(true);
            }
            else
            {
                OnComplete(false);
            }
        }
    }
    private sealed class WorldWarReportAttack_c__AnonStorey120
    {
        internal ServerNXMREST parent;
        internal Action<bool> OnComplete;
        public WorldWarReportAttack_c__AnonStorey120()
        {

        }

        /// <summary>
        /// Same rule as the swap handler: status 0 gives true, anything else gives false.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            if (this.parent.GetStatus(data) == 0)
            {
                OnComplete(true);
            }
            else
            {
                OnComplete(false);
            }
        }
    }
    private sealed class WorldWarRequestAttackLock_c__AnonStorey125
    {
        internal Action<bool> OnComplete;

        internal PlayerID playerID;

        internal ServerNXMREST parent;

        public WorldWarRequestAttackLock_c__AnonStorey125()
        {

        }

        /// <summary>
        /// 50 shows the version-mismatch message. 46 shows the already-under-attack message with
        /// the target's unescaped name. Any other non-zero code shows the load-data message and
        /// logs a warning. The result is status == 0, so 50 and 46 also report false.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            int status_code = this.parent.GetStatus(data);
            switch (status_code)
            {
                case 50:
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_worldwar_version_mismatch"));
                    break;
                case 46:
                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_already_under_attack")
                    , Util.UnicodeUnEscape(this.playerID.name)));
                    break;
                default:
                    if (status_code != 0)
                    {
                        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_worldwar_load_player_data"));
                        DBG.Log("Failed to request attack lock: status code " + status_code.ToString(), DBG.LogSeverity.WARN);
                    }
                    break;
            }
            this.OnComplete(status_code == 0);
        }
    }
    private sealed class WorldWarUpdateRequestMessage_c__AnonStorey127
    {
        internal Action<bool> OnComplete;
        internal ServerNXMREST parent;
        public WorldWarUpdateRequestMessage_c__AnonStorey127()
        {

        }

        internal void OnResponse(ServerTransportData data)
        {
            DBG.Log("WORLD WAR REQUEST MESSAGE: " + data.StringData);
            int status_code = this.parent.GetStatus(data);
            if (status_code != 0)
            {
                DBG.Log("Failed to set donate troop message in world war: status code " + status_code.ToString(), DBG.LogSeverity.WARN);
            }
            this.OnComplete(status_code == 0);
        }
    }

    private class DatalessServerReturn
    {
        public System.Action Callback { get; set; }
        /// <summary>
        /// Calls Callback only when it has been set; the body of the reply is ignored.
        /// </summary>
        public void DataReceived(ServerTransportData data)
        {
            if (Callback != null)
            {
                Callback();
            }
        }
    }

    private sealed class DatalessCompletionHandler
    {
        internal Action OnComplelete;
        public DatalessCompletionHandler()
        {

        }

        /// <summary>
        /// Unlike DatalessServerReturn, there is no null check, so OnComplelete must be set before
        /// the reply arrives.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            this.OnComplelete();
        }
    }

    private sealed class NestedDataHandler
    {
        internal ServerNXMREST parent;
        internal Action<System.Collections.Generic.Dictionary<string, object>> OnComplete;
        public NestedDataHandler()
        {
        }

        /// <summary>
        /// After the status check, the body is parsed and its "data" entry must be a string of
        /// JSON, which is parsed a second time. For example, a body whose "data" is the text
        /// {"a":1} delivers a dictionary holding a=1. If the check fails, nothing is called.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            if (this.parent.CheckStatus(data, false))
            {
                Dictionary<string, object> hashtable = JsonReader.Deserialize<Dictionary<string, object>>(data.StringData);
                this.OnComplete(JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>((string)hashtable["data"]));
            }
        }
    }

    private sealed class AttackFinishLog
    {
        public AttackFinishLog()
        {
        }

        /// <summary>
        /// Writes the three fields into one console line, so they must be set before this method
        /// runs.
        /// </summary>
        internal void LogAttackFinish()
        {
            UnityEngine.Debug.Log((string.Format("action finish,attackId:{0} defenerId:{1} tiem:{2}", this.attackerId, this.defenderId, this.time)));
        }
        internal int attackerId;
        internal int defenderId;
        internal string time;
    }

    private sealed class StatusDataHandler
    {
        internal ServerNXMREST parent;
        internal Action<System.Collections.Generic.Dictionary<string, object>> OnComplete;
        public StatusDataHandler()
        {
        }

        /// <summary>
        /// On OK the whole body, not just a "data" entry, is parsed again and passed on. For any
        /// other status OnComplete is not called.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            int status_code;
            
            status_code = this.parent.GetStatus(data);
            if (status_code == OK)
            {
                Dictionary<string, object> dataDic = JsonReader.Deserialize<Dictionary<string, object>>(data.StringData);
                this.OnComplete(dataDic);
            }
        }
    }

    private sealed class OkDataHandler
    {
        internal ServerNXMREST parent;
        internal Action<System.Collections.Generic.Dictionary<string, object>> OnComplete;
        public OkDataHandler()
        {
        }

        /// <summary>
        /// Same behaviour as StatusDataHandler: on OK the full body is parsed and passed on,
        /// otherwise no callback.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            int status_code = this.parent.GetStatus(data);
            if (status_code == OK)
            {
                Dictionary<string, object> dataDic = JsonReader.Deserialize<Dictionary<string, object>>(data.StringData);
                this.OnComplete(dataDic);
                return;
            }
        }
    }

    private sealed class ResultDataHandler
    {
        internal ServerNXMREST parent;
        internal Action<System.Collections.Generic.Dictionary<string, object>> OnComplete;
        public ResultDataHandler()
        {
        }

        /// <summary>
        /// Same behaviour as StatusDataHandler and OkDataHandler.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            int status_code;
            
            status_code = this.parent.GetStatus(data);
            if (status_code == OK)
            {
				Dictionary<string, object> dataDic = JsonReader.Deserialize<Dictionary<string, object>>(data.StringData);
                this.OnComplete(dataDic);
            }
        }
    }

    private sealed class SuccessFlagHandler
    {
        internal ServerNXMREST parent;
        internal Action<bool> OnComplete;
        public SuccessFlagHandler()
        {
        }

		/// <summary>
		/// Reduces the reply to a flag: true for OK and false for any other status.
		/// </summary>
		internal void OnResponse(ServerTransportData data)
		{
			int status_code = this.parent.GetStatus (data);
			if (status_code == OK) {
				this.OnComplete( true);
				return;
			}

			this.OnComplete(false);
		}
    }

    private sealed class FriendListHandler
    {
        internal ServerNXMREST parent;
        internal Action<bool> OnComplete;
        public FriendListHandler()
        {
        }

        /// <summary>
        /// Reads "status_code" from the parsed body itself instead of using GetStatus.
        /// Convert.ToInt32 turns a missing key (null) into 0. On OK the friend list is rebuilt;
        /// otherwise an error message is shown. In both cases OnComplete(true) runs, so the caller
        /// learns only that handling finished.
        /// </summary>
        internal void OnResponse(ServerTransportData data)
        {
            Dictionary<string, object> fullcache = this.parent.DeserializeStringData(data.StringData);
            object safeHex = null;
            fullcache.TryGetValue("status_code", out safeHex);
            int retcode = -1;
            retcode = System.Convert.ToInt32(safeHex);
            if (retcode == OK)
            {
                System.Collections.Generic.Dictionary<string, object>[] friendsData = null;

                if (fullcache != null && fullcache.ContainsKey("data"))
                {
                    // The as cast gives null unless "data" is a dictionary array, and that null is
                    // what GetSimpleFriendList then receives.
                    friendsData = fullcache["data"] as System.Collections.Generic.Dictionary<string, object>[];
                }
                WinMgr.GetInstance().friendChatWin.ResetTempFriendList(this.parent.GetSimpleFriendList(friendsData));
            }
            else
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc( "error_get_friend_list" ) );
                UnityEngine.Debug.LogError("error_get_friend_list!!!!!");
            }

            this.OnComplete(true);
        }
    }

    private sealed partial class PendingRequestScope
    {
        /// <summary>
        /// Carries the parent client and a completion flag callback.
        /// </summary>
        public PendingRequestScope()
        {
        }

        internal ServerNXMREST parent;
        internal Action<bool> OnComplete;
    }
}
