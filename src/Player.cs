/*
 * Holds the client-side state of the logged-in player and applies the server's login and periodic
 * sync replies to the rest of the game. Init runs first, from the login response. It resets
 * identity, payment and evolution fields, stores the profile id locally, loads the sound and music
 * flags, and copies the optional login keys. After StartPlayerStatusModelHeartbeat, a coroutine
 * calls ServiceHeartbeat at a fixed interval; that call stamps the status model and sends Sync,
 * and the server's reply reaches PlayerSyncCallback, which spreads each optional key across
 * alliances, leagues, mail, gifts, events, purchases and ban notices. Mail lives in one list
 * shared by AddPlayerMail, DeleteMail and GetMail, with an unseen counter that ResetMailCount
 * clears.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Cyletix.Chat;
using JsonFx.Json;
using BgAnalysis;
using Random = System.Random;


/// <summary>
/// Not a MonoBehaviour: coroutines start on the Main instance, and Init fetches the server from
/// Main, so Main must exist before Init or the heartbeat runs.
/// </summary>
public class Player
{
    public static int WORLD_DATA_SAVE_VERSION = 1;

    /// <summary>
    /// Name that Init gives m_id before any other name is known.
    /// </summary>
    public static string DEFAULT_PLAYER_NAME = "default";

    /// <summary>
    /// A single space, which IsValidPlayerName accepts because that check only rejects null and the
    /// empty string.
    /// </summary>
    public static string NO_PLAYER_NAME = " ";

    public static string ROOMTYPE_GAME = "GameRoom";
    public static string SERVICE_ROOM_NAME = "service-room$";

    public enum MessageType
    {
        TextMsg,
    }
    
    public enum PlayerBlobType {
        Achievement,
        Leaderboard,
        Campaign,
        Quest,
        Model,
        Spell,
        SpeedUp,
        PlayerStatusModel,
        AttackHistoryRedeeem,
        AttackHistoryRevenge,
        Hero,
		Knapsack
    }

    // infrastructure stuff
    private PlayerID m_id;

    private Clan2 m_clan;

    /// <summary>
    /// Server handle taken from Main in Init; Sync and SaveLastProfileId both use it, so neither
    /// can run before it is assigned.
    /// </summary>
    private ServerNXMREST m_server;
    /// <summary>
    /// Assigned from outside through SetPlayerStatusModel; while it is null or has no valid player
    /// id, the heartbeat skips syncing and only logs.
    /// </summary>
    private PlayerStatusModel m_playerStatusModel;

    /// <summary>
    /// Cached copy of the sound and music flags kept in the local profile root; the setters write
    /// to disk before they update this cache.
    /// </summary>
    private struct ProfileSettings
    {
        public bool MusicEnabled;
        public bool SoundEnabled;
    }

    /// <summary>
    /// Filled by FillSettings during Init, so it reads false for both flags until Init has run.
    /// </summary>
    private Player.ProfileSettings m_settings;

    /// <summary>
    /// Filled by Init from the login data; each field keeps its default when its key is absent, and
    /// a failed parse leaves false or 0.
    /// </summary>
    private String m_creationDateString;
    private bool m_payer;
    private int m_payTier;
    private double m_payAmt;
    private String m_lastPayDate;
    /// <summary>
    /// Starts as "egg" in Init and is replaced by each sync's "evo" value in dealPlayerEvo; after a
    /// temporary ban it holds the "hbr" value as text instead.
    /// </summary>
    private string m_evoStatus;

    /// <summary>
    /// Each entry is a deserialized mail JSON object with at least the "id" and "time" keys that
    /// AddPlayerMail reads; GetMail hands out this same list object.
    /// </summary>
    private List<Dictionary<string, object>> m_mail;

    /// <summary>
    /// Number of mails whose time is later than the player model's last-seen mail time; Init and
    /// ResetMailCount set it back to zero.
    /// </summary>
    public int unseenMailCount = 0;

    /// <summary>
    /// Set when any newly counted mail has cardType CASH; it stays true until ResetMailCount clears
    /// it.
    /// </summary>
    public bool containImportMail = false;

    private void FillSettings()
    {
        // Both reads pass true as the fallback argument to the profile reader.
        m_settings.MusicEnabled = IOUtil.ReadBoolFromLocalProfileRoot("music", true);
        m_settings.SoundEnabled = IOUtil.ReadBoolFromLocalProfileRoot("sound", true);
    }

    /// <summary>
    /// Called from login response
    /// </summary>
    public void Init(int id, Dictionary<string, object> data)
    {
        // Identity, server handle and mail list are all rebuilt here, so a second Init discards
        // the mail and unseen count from an earlier login.
        m_id = new PlayerID();
        m_server = Main.GetInstance().GetServer();
        m_mail = new List<Dictionary<string, object>>();
        unseenMailCount = 0;
        // Must follow the m_server assignment above, because SaveLastProfileId asks m_server for
        // its server name.
        SaveLastProfileId(id);

        FillSettings();

        m_id.name = DEFAULT_PLAYER_NAME;
        m_id.id = id;

        DBG.Log("Initing player as profile " + id, DBG.LogSeverity.INFO, DBG.Category.Player);

        m_id.id = id;
        // These defaults stay in place when the login data is null or lacks the matching key.
        m_creationDateString = "unknown";
        m_payer = false;
        m_payTier = 0;
        m_payAmt = 0;
        m_lastPayDate = "unknown";
        m_evoStatus = "egg";

        if (data != null)
        {
            // Each value is cast to string before parsing, so a value of another type throws
            // InvalidCastException instead of being skipped.
            if (data.ContainsKey("p"))
            {
                // Boolean.TryParse accepts "true" or "false" in any letter case; any other text
                // leaves m_payer false.
                Boolean.TryParse((string)data["p"], out m_payer);
                DBG.Log("Setting user as purchaser with value: " + m_payer);
            }

            if (data.ContainsKey("created"))
            {
                m_creationDateString = (string)data["created"];
                DBG.Log("Setting user createdate with value: " + m_creationDateString);
            }

            if (data.ContainsKey("tier"))
            {
                int.TryParse((string)data["tier"], out m_payTier);
                DBG.Log("Setting user tier with value: " + m_payTier);
            }

            if (data.ContainsKey("pamt"))
            {
                double.TryParse((string)data["pamt"], out m_payAmt);
                DBG.Log("Setting user pamt with value: " + m_payAmt);
            }

            if (data.ContainsKey("lastp"))
            {
                m_lastPayDate = (string)data["lastp"];
                DBG.Log("Setting user last payment with value: " + m_lastPayDate);
            }

            // This only ever sets the flag; a false or missing value leaves an earlier true in
            // GlobalVars.isUnderAttack untouched.
            if (data.ContainsKey("pendingattack") && (bool)data["pendingattack"])
            {
                GlobalVars.isUnderAttack = true;
            }
        }

        // Runs even when data is null; the callback only records analytics and log events.
        PlayerLoginCallback(data);
    }

    public static bool IsValidPlayerName(string playerName)
    {
        // Only null and the empty string are rejected; whitespace-only names such as
        // NO_PLAYER_NAME pass.
        return !string.IsNullOrEmpty(playerName);
    }

    public void AddPlayerMail(string[] mail, string[] deletedMail)
    {
        // Tracks whether the list changed, so the attack-history inbox is marked for refresh only
        // when a mail was added or removed.
        bool dirty = false;
        if (mail != null)
        {
            // Read once before the loop. A mail counts as unseen only when its time is strictly
            // greater, so a mail stamped exactly at the last-seen time stays seen.
            var lastMailSeenTime = Main.GetInstance().pm.GetLastMailSeenTime();
       
            foreach (var mailJson in mail)
            {
                // Added without checking for an existing id, so a repeated mail is stored twice
                // and, if it is newer than the last-seen time, counted twice.
                Dictionary<string, object> mailDic = (Dictionary<string, object>)JsonReader.Deserialize(mailJson);
                m_mail.Add(mailDic);

                // Increment if mail is new
                var mailTime = double.Parse((string)mailDic["time"]);
                if (mailTime > lastMailSeenTime)
                {
                    // Enum.Parse here is case-sensitive and throws when cardType names no TagEnum
                    // member; it is only reached for unseen mail, so older mail is never
                    // type-checked.
                    TagEnum cardType = (TagEnum)Enum.Parse(typeof(TagEnum), (string)mailDic["cardType"]);

                    //import mail trigger
                    if (cardType == TagEnum.CASH)
                    {
                        containImportMail = true;
                    }

                    unseenMailCount++;
                }
                dirty = true;
            }
        }

        if (deletedMail != null)
        {
            // Each deleted entry is its own JSON object, and its "id" is compared against every
            // stored mail so that all matches are removed.
            foreach (var deletedItem in deletedMail)
            {
                Dictionary<string, object> deleteMailDic = (Dictionary<string, object>)JsonReader.Deserialize(deletedItem);
                string deleteId = (string)deleteMailDic["id"];

                for (int i = 0; i < m_mail.Count; i++)
                {
                    var mailDic = m_mail[i];
                    string id = (string)mailDic["id"];
                    if (id == deleteId)
                    {
                        // The i-- steps back, so the element that shifts into slot i after
                        // RemoveAt is checked on the next pass; for ids [a, a, b], deleting a
                        // removes both copies and keeps b.
                        m_mail.RemoveAt(i--);
                        dirty = true;
                    }
                }
            }
        }
        // The window is touched only when it has been initialised. UpdateUI runs only while the
        // inbox tab is active in the hierarchy; otherwise only the dirty flag is set.
        if (dirty && WinMgr.GetInstance().IsAttackHistoryWinInit())
        {
            WinMgr.GetInstance().attackHistoryWin.SetInboxDirty();				
            if (WinMgr.GetInstance().attackHistoryWin.inboxTabBack.gameObject.activeInHierarchy)
            {
                WinMgr.GetInstance().attackHistoryWin.UpdateUI();
            }
        }
    }

    public void DeleteMail(string id)
    {
        // Removes mail locally with the same step-back loop as AddPlayerMail, but does not change
        // unseenMailCount or mark the inbox dirty; id must be non-null, since Equals is called on
        // it.
        for (int i = 0; i < m_mail.Count; i++)
        {
            var mailDic = m_mail[i];
            if (id.Equals((string)mailDic["id"]))
            {
                m_mail.RemoveAt(i--);
            }
        }
    }

    public List<Dictionary<string, object>> GetMail()
    {
        return m_mail;
    }

    /// <summary>
    /// Marks all current mail as seen by moving the player model's last-seen time to now and saving
    /// the model, so later AddPlayerMail calls only count mail newer than this moment.
    /// </summary>
    public void ResetMailCount()
    {
        unseenMailCount = 0;
        containImportMail = false;
        Main.GetInstance().pm.SetLastMailSeenTime(Main.getTime());
        Main.GetInstance().SavePlayerModel();
    }

    private void PlayerLoginCallback(Dictionary<string,object> retdata)
    {
        Analytics.GetEvent<ExperimentEvent>().Complete();
        DBG.Log("Player logged in", DBG.LogSeverity.INFO);
        DBG.AddEventHistory("playerlogin");
    }

    private void PlayerLogoutCallback(ServerTransportData data)
    {
    }

    public void SetPlayerStatusModel(PlayerStatusModel psm) {
        m_playerStatusModel = psm;
    }

    public PlayerStatusModel GetPlayerStatusModel() {
        return m_playerStatusModel;
    }

    /// <summary>
    /// Each call starts a separate coroutine on Main, so two calls give two interleaved heartbeat
    /// loops, each syncing on its own schedule.
    /// </summary>
    public void StartPlayerStatusModelHeartbeat(PlayerStatusModel playerStatusModel) {
        Main.GetInstance().StatisticsEnterRate("5");
        DBG.Log("tick:" + DateTime.Now.ToString() + " Step8_9 StartHeart ", DBG.LogSeverity.WARN);
        Main.GetInstance().StartCoroutine(coroutineHeartbeat());
    }

    /// <summary>
    /// Loops for as long as the coroutine lives: one ServiceHeartbeat, then a wait of
    /// Main.ACTIVE_HEARTBEAT_TIME seconds through Util.WaitForRealSeconds. An exception from
    /// ServiceHeartbeat leaves the iterator and ends the loop.
    /// </summary>
    public System.Collections.IEnumerator coroutineHeartbeat() {
        while (true) {
            try {
                ServiceHeartbeat();
            } catch (Exception) {
                throw;
            }
            yield return Main.GetInstance().StartCoroutine(Util.WaitForRealSeconds((float)Main.ACTIVE_HEARTBEAT_TIME));
        }
    }

    public void ServiceHeartbeat() {
        Main main = Main.GetInstance();
        // Sync only runs with a status model that carries a player id other than -1 and while no
        // persistence error is flagged; otherwise only a diagnostic line is logged. CheckForAFK
        // runs in both cases.
        if (m_playerStatusModel != null && m_playerStatusModel.playerId != null && m_playerStatusModel.playerId.id != -1 && !GlobalVars.inPersistenceError) {
            // Stamped before Sync and the status update, so both carry the current unwarped time.
            m_playerStatusModel.lastTimePlayed = Main.getUnwarpedTime();
            Sync((int) m_playerStatusModel.playerId.id);
            PlayerStatusQuery.Update(m_playerStatusModel);
        }
        else {
            UnityEngine.Debug.Log($"SYNCTEST this.m_playerStatusModel ={this.m_playerStatusModel}"
                      + $"   this.m_playerStatusModel.playerId = {this.m_playerStatusModel?.playerId}"
                      + $" this.m_playerStatusModel.playerId.id={this.m_playerStatusModel?.playerId?.id} ");
        }

        main.CheckForAFK();
    }

    /// <summary>
    /// Send time of the latest Sync. It is a single field, so if two syncs overlap, the delay
    /// measured for the first reply uses the second one's send time.
    /// </summary>
    private double syncSendTime;
    public void Sync(int playerId)
    {
        syncSendTime = Main.getTime();
        // The reply goes to syncCallback, which records the round trip before handing the data to
        // PlayerSyncCallback.
        m_server.SyncPlayer(playerId, this.syncCallback, null);
    }

    private void syncCallback(Dictionary<string, object> data)
    {
        // Send and receive times go to GameDelayManager before the sync data is applied, so the
        // measured delay does not include processing time.
        Singleton<GameDelayManager>.Instance.SetSyncProtocolTime(syncSendTime, Main.getTime());
        PlayerSyncCallback(data);
    }

    /// <summary>
    /// Each flag keeps its ban notice from repeating on every sync. The popup callbacks clear the
    /// temporary and permanent flags, but the warning flag stays set for the life of this object.
    /// </summary>
    private bool m_received_ban_warning = false;
    private bool m_received_ban_temporary = false;
    private bool m_received_ban_permanent = false;
    /// <summary>
    /// Reacts to the server's "evo" value: "worm" posts one local system mail, "cocoon" together
    /// with an "hbr" value raises a temporary-ban popup, and "moth" raises a permanent-ban popup.
    /// Because the checks form an else-if chain, one sync shows at most one notice, and data must
    /// be non-null for ContainsKey.
    /// </summary>
    private void dealPlayerEvo(Dictionary<string, object> data) {
        if (!data.ContainsKey("evo"))
            return;
        m_evoStatus = (string)data["evo"];
        if (!m_received_ban_warning && m_evoStatus.Equals("worm")) {
            m_received_ban_warning = true;
            long timeStamp = (long)Main.getTime();
            // Builds a system mail with id "worm" and the current time as its timestamp, then
            // feeds it through AddPlayerMail in the same way as mail from the server.
            var jsonstr = "" + "{" + "\"id\":\"worm\"," + "\"fromUser\":\"" + 0 + "\"," + "\"buttonText\":\"" + "no user name" +
                          "\"," + "\"type\":\"" + MailType.SYSTEM.ToString() + "\"," + "\"subject\":\"" +
                          Main.GetInstance().miscMessagesMgr.GetWithLoc("ban_warning_title") + "\"," + "\"message\":\"" +
                          Main.GetInstance().miscMessagesMgr.GetWithLoc("ban_warning_body") + "\"," + "\"time\":\"" +
                          timeStamp + "\"," + "\"isHaveReward\":\"" + 0 + "\"," + "\"url\":\"" + "none" + "\"," +
                          "\"sprite\":\"" + "" + "\"" + "}";

            string[] mail = new string[] {
                jsonstr
            };
            AddPlayerMail(mail, null);
        } else if (!m_received_ban_temporary && m_evoStatus.Equals("cocoon") && data.ContainsKey("hbr")) {
            m_received_ban_temporary = true;
            // m_evoStatus is overwritten with the hbr text, which is then parsed as the ban's eta;
            // a non-numeric hbr throws in double.Parse.
            m_evoStatus = data["hbr"].ToString();
            double eta = double.Parse(m_evoStatus);
            string message = "ban_reason_suspicious_activity";
            // Clearing the flag when the popup closes lets a later sync show it again if the
            // status is still cocoon.
            Util.RaisePopup_TempBan(message,eta,()=>{
                m_received_ban_temporary = false;
            });
        } else if (!m_received_ban_permanent && m_evoStatus.Equals("moth")) {
            m_received_ban_permanent = true;
            string message = "ban_reason_suspicious_activity";
            Util.RaisePopup_PermaBan(message, () => {
                m_received_ban_permanent = false;
            });
        }
    }

    public void PlayerSyncCallback(Dictionary<string, object> data)
    {
        // Holds the "pendingattack" flag; it is acted on at the very end, together with softReset,
        // after every other key has been applied.
        bool forceLogin = false;

        // buyState is cleared on every sync, even when the reply has no activity key, and is
        // refilled only from activity.
        GlobalVars.buyState.Clear();
        if (data != null && data.ContainsKey("activity"))
        {
            var activity = (Dictionary<string, object>)data["activity"];
            if (activity != null)
            {
                foreach (var pair in activity)
                {
                    DBG.Log("服务器登录下发礼包状态" + pair.Key + Convert.ToString(pair.Value), DBG.LogSeverity.WARN);
                    // Each value is unboxed straight to int, so a number of another boxed type in
                    // activity throws.
                    Main.GetInstance().SetBuyGoodsState(pair.Key, (int)pair.Value);
                }
            }

            // Open shop windows are refreshed only when activity was present, so they show the new
            // buy states.
            if (WinMgr.GetInstance().IsMarketOpen())
            {
                WinMgr.GetInstance().marketWin.RefreshSlots();
            }

            if (WinMgr.GetInstance().IsBlackMarketOpen())
            {
                BlackMarketWinController.GetInstance().RefreshAllItems();
            }
        }

        // From here on data is used without null checks, so this method expects a non-null reply.
        dealPlayerEvo(data);
        
        // Account-recovery prompts appear only at the peaceful home screen, once the world has
        // finished populating and while no reset or wake-up is in progress, so they do not appear
        // during those phases.
        if (data.ContainsKey("existing_networks") && Main.GetInstance().IsAtPeacefulHome() && GlobalVars.isWorldFinishedPopulating && !GlobalVars.isResetting && !GlobalVars.isWakingUp)
        {
            var networks = (Dictionary<string, object>)data["existing_networks"];

            foreach (var key in networks.Keys)
            {
                // Keys must name SocialNetwork members exactly; an unknown name throws in
                // Enum.Parse and stops the rest of the sync.
                var network = (SocialNetwork)Enum.Parse(typeof(SocialNetwork), key);

				if (network.IsUsedForRecovery())
                {

					var networkBundle = (Dictionary<string, object>)networks[key];

					// existing_network_id is required and cast to int; the other fields are
					// optional and keep the defaults above when they are missing or null.
					int existingNetworkUserId = (int) networkBundle["existing_network_id"];

					string existingNetworkPlayerName = string.Empty;
					int existingNetworkPlayerLevel = 0;
					int existingNetworkPlayerRating = 0;
					string existingNetworkPlayerAllianceName = string.Empty;
					bool existingNetworkPlayerLocked = false;
					bool existingNetworkIsLinked = false;
					bool currentNetworkIsLinked = false;
		            object currentLocked;
		            if (networkBundle.TryGetValue("current_locked", out currentLocked)) {
			            if (currentLocked != null) {
				            currentNetworkIsLinked = (bool) currentLocked;
			            }
		            }
		            object existingLocked;
		            if (networkBundle.TryGetValue("existing_locked", out existingLocked)) {
			            if (existingLocked != null) {
				            existingNetworkPlayerLocked = (bool) existingLocked;
			            }
		            }
		            object currentAssociated;
		            if (networkBundle.TryGetValue("current_associated", out currentAssociated)) {
			            if (currentAssociated != null) {
				            // The current_associated value is what sets existingNetworkIsLinked,
				            // and that flag selects the first branch below.
				            existingNetworkIsLinked = (bool) currentAssociated;
			            }
		            }
		            object existingName;
		            if (networkBundle.TryGetValue("existing_network_player_name", out existingName)) {
			            if (existingName != null) {
				            existingNetworkPlayerName = (string) existingName;
				            existingNetworkPlayerName = Util.TotallyUnEscape(existingNetworkPlayerName);
			            }
		            }
		            object existingLevel;
		            if (networkBundle.TryGetValue("existing_network_player_level", out existingLevel)) {
			            if (existingLevel != null) {
				            existingNetworkPlayerLevel = (int) existingLevel;
			            }
		            }
		            object existingRating;
		            if (networkBundle.TryGetValue("existing_network_player_rating", out existingRating)) {
			            if (existingRating != null) {
				            existingNetworkPlayerRating = (int) existingRating;
			            }
		            }
		            object existingAllianceName;
		            if (networkBundle.TryGetValue("existing_network_player_alliance_name", out existingAllianceName)) {
			            if (existingAllianceName != null) {
				            existingNetworkPlayerAllianceName = (string) existingAllianceName;
			            }
		            }
		            
                    // The order of the branches decides the prompt: a linked other account offers
                    // to switch; both accounts locked shows an OK-only notice; only the other
                    // account locked offers to switch; otherwise the account sync window lists the
                    // other save. For example, current_locked and existing_locked both true with
                    // current_associated false gives the OK-only notice.
                    if (existingNetworkIsLinked) {
						// Another account linked, so allow user to sign in using that account
						WinMgr.GetInstance().ShowYesNoPopup(
							Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"),
							string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_body"),
								UIMarkup.GetSocialNetworkName(key),
								existingNetworkPlayerName,
								Age.GetAgeName(existingNetworkPlayerLevel)),
							() =>
							{
								// Accepting logs in as the other account's id; declining refreshes
								// the settings window.
								Main.GetInstance().LoginByID(existingNetworkUserId, true);
							},
							() =>
							{
                                WinMgr.GetInstance().UpdateSettingsWin();
							});
					} else if (currentNetworkIsLinked && existingNetworkPlayerLocked) {
                        WinMgr.GetInstance().ShowOkClosePopup(
                            Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"),
                            string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_both_locked"),
                                UIMarkup.GetSocialNetworkName(key), UIMarkup.GetSocialNetworkName(key)),
                            () =>
                            {
                                WinMgr.GetInstance().UpdateSettingsWin();
                            },
                            Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"),
                            () =>
                            {
                                WinMgr.GetInstance().UpdateSettingsWin();
                            });
					} else if (existingNetworkPlayerLocked) {
                        // Another account linked, so allow user to sign in using that account
                        WinMgr.GetInstance().ShowYesNoPopup(
                            Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_title"),
                            string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("existing_account_body"),
                                UIMarkup.GetSocialNetworkName(key),
                                existingNetworkPlayerName,
                                Age.GetAgeName(existingNetworkPlayerLevel)),
                            () =>
                            {
                                Main.GetInstance().LoginByID(existingNetworkUserId, true);
                            },
                            () =>
                            {
                                WinMgr.GetInstance().UpdateSettingsWin();
                            });
					} else {
						WinMgr.GetInstance().ShowAccountSyncWin();
						WinMgr.GetInstance().accountSyncWin.DisplayGameFiles(existingNetworkUserId, existingNetworkPlayerName, existingNetworkPlayerAllianceName, existingNetworkPlayerLevel, existingNetworkPlayerRating);
					}
				}
            }
        }

        if (data.ContainsKey("connected_networks") && Main.GetInstance().IsAtPeacefulHome())
        {
            var networks = (Dictionary<string, object>)data["connected_networks"];

            foreach (var key in networks.Keys)
            {
                // Keys here are parsed with Enum.Parse too, so an unknown network name throws even
                // though only NXTOY is considered.
                var network = (SocialNetwork)Enum.Parse(typeof(SocialNetwork), key);

                if (network != SocialNetwork.NXTOY)
                    continue;

                bool connected = (bool) networks[key];
            }
        }

        if (data.ContainsKey("pendingattack"))
        {
            forceLogin = (bool) data["pendingattack"];
        }

        if (data.ContainsKey("rating")) {
            // The rating is applied only when a status model has been set; otherwise the value is
            // dropped.
            int rating = (int) data["rating"];
            if (m_playerStatusModel != null) {
                m_playerStatusModel.rating = rating;
            }
        }
        
        // These defaults mean no alliance. If the reply lacks allianceId, allianceId stays -1 and
        // the membership check below treats the player as having left.
        int allianceId = -1;
        string allianceName = String.Empty;
        int allianceCrest = 0;

        if (data.ContainsKey("allianceId"))
        {
            PlayerModel pm = Main.GetInstance().pm;

            allianceId = (int)data["allianceId"];

            if (data.ContainsKey("alliance"))
            {
                // LoadAlliance must run before pm.Alliance is read, because that object supplies
                // the name and crest used here and in the join popup below.
                pm.LoadAlliance(data["alliance"]);
                allianceName = pm.Alliance.clanName;
                allianceCrest = pm.Alliance.crest;
                // Name and crest are pushed to the player model only when logged in and not
                // watching a replay.
                if (Main.GetInstance().IsLoggedIn() && !Main.GetInstance().IsInReplay())
                {
                    pm.SetAllianceNameAndCrest(allianceName, allianceCrest);
                }
            }

            if (data.ContainsKey("allianceRank"))
            {
                // allianceRank arrives as a boxed int and is cast to AllianceRank without a range
                // check.
                AllianceRank rank = (AllianceRank)(int)data["allianceRank"];
                pm.SetAllianceRank(rank);
            }

            if (data.ContainsKey("warPreference"))
            {
                // Convert.ToBoolean accepts a bool, a number (non-zero is true) or "True"/"False"
                // text.
                bool preference = Convert.ToBoolean(data["warPreference"]);
                pm.SetWorldWarPreference(preference);
            }
        }

        // League handling is skipped entirely while LeagueDebug is on.
        if (!GlobalVars.LeagueDebug)
        {
            int oldLeagueId = -1, oldLeagueDivision = -1, season = -1;
            if (data.ContainsKey("leagueSeasonEnd"))
            {
                LeagueMgr.instance.leagueResetTime = (long) Convert.ToDouble(data["leagueSeasonEnd"]);
            }
            if (data.ContainsKey("leagueId") && data.ContainsKey("leagueDivision") && data.ContainsKey("leagueSeason"))
            {
                oldLeagueId = (int) data["leagueId"];
                oldLeagueDivision = (int) data["leagueDivision"];
                season = (int) data["leagueSeason"];
                LeagueMgr.instance.SetCurrentSeason(season);
            }
            // Work happens only when the reply differs from the stored old league: a -1 id resets
            // it and any other id joins. For example, stored 3/2 with a reply of 3/2 does nothing,
            // while a reply lacking any of the three keys gives -1/-1 and calls ResetLeagueOld.
            if (Main.GetInstance().pm.GetLeague().oldId != oldLeagueId || Main.GetInstance().pm.GetLeague().oldDivision != oldLeagueDivision)
            {
                if (oldLeagueId < 0)
                {
                    LeagueMgr.instance.ResetLeagueOld();
                }
                else
                {
                    LeagueMgr.instance.JoinLeagueOld(oldLeagueId, oldLeagueDivision, season, false);
                }
            }
            if (data.ContainsKey("league"))
            {
                LeagueMgr.instance.LoadData(data["league"]);
            }
            // When leagueIdDivision is absent the new league is reset, so the player stays in it
            // only while every sync carries the key.
            if (data.ContainsKey("leagueIdDivision"))
            {
                LeagueMgr.instance.ParseLeagueIdDivision((string)data["leagueIdDivision"], false);
            }
            else
            {
                LeagueMgr.instance.ResetLeagueNew();
            }
            Analytics.GetEvent<LeagueEvent>().Update();
        }

        // A membership change is found by comparing the model's clan id with allianceId, and only
        // while logged in. -1 means the player left or was removed; any other value means joining
        // or creating.
        if (Main.GetInstance().IsLoggedIn() && Main.GetInstance().pm.GetClanId2() != allianceId)
        {
            if (allianceId == -1)
            {
                Util.GenericPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_kicked_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_kicked"));

                Main.GetInstance().pm.SetClanId2(-1);

                // Chat is stopped and restarted only if it was initialised, so the clan chat
                // channel follows the cleared alliance.
                if (CTChat.IsInit())
                {
                    Main.GetInstance().pm.EndChatUpdates();
                    WinMgr.GetInstance().HideAndResetUnseenClanChatNotifcation();
                    Main.GetInstance().RestartChat();
                }

                Main.GetInstance().pm.SetAllianceNameAndCrest(string.Empty, 0);

                if (WinMgr.GetInstance().AllianceWin.gameObject.activeSelf)
                {
                    WinMgr.GetInstance().AllianceWin.UpdateUI();
                }

                if (WinMgr.GetInstance().AllianceWin.IsAllianceViewActive())
                {
                    WinMgr.GetInstance().AllianceWin.RefreshAllianceView(-1, true);
                }

                Main.GetInstance().worldWarMgr.LeaveAlliance();
            }
            else
            {
                Main.GetInstance().pm.SetClanId2(allianceId);
                Main.GetInstance().pm.SetAllianceNameAndCrest(allianceName, allianceCrest);

                // GlobalVars.createdAlliance picks the created or joined text; it is reset to 0
                // below so that a later change reads as joined.
                string resultMessage = GlobalVars.createdAlliance != 0 ? string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_created"), allianceName) : string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_joined"), allianceName);

                Util.GenericPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_kicked_title"), resultMessage);
                QuestMgr.AddLifetimeStat(TagEnum.alliances_joined, 1);

                if (WinMgr.GetInstance().AllianceWin.gameObject.activeSelf)
                {
                    WinMgr.GetInstance().AllianceWin.UpdateUI();
                }

                if (WinMgr.GetInstance().AllianceWin.IsAllianceViewActive())
                {
                    WinMgr.GetInstance().AllianceWin.RefreshAllianceView(allianceId, true);
                }

                GlobalVars.createdAlliance = 0;

                // World-war data is reloaded from the server for the new alliance unless world war
                // runs in debug mode.
                if (!Main.GetInstance().worldWarMgr.GetConfig().debugMode)
                {
                    Main.GetInstance().worldWarMgr.ServerLoadData(null);
                }
            }
        }

        // Attack histories and command post stats are applied only at the peaceful home.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            object attacks = null;
            data.TryGetValue("attacks", out attacks);
            // The type check drops an attacks value of any other type without error.
            if (attacks != null && attacks is Dictionary<string, object>[])
            {
                Dictionary<string, object>[] histories = attacks as Dictionary<string, object>[];
                foreach (Dictionary<string, object> history in histories)
                {
                    AttackHistoryData attackHistoryData = new AttackHistoryData();
                    attackHistoryData.LoadObject2(history);

                    // Only attacks on this player outside world war raise the unseen defense
                    // count, and the model is saved after each one.
                    if (attackHistoryData.attackee.id == Main.GetInstance().pm.id.id && !attackHistoryData.isWorldWar)
                    {
                        Main.GetInstance().pm.IncrementUnseenDefenseHistories();

                        Main.GetInstance().SavePlayerModel();
                    }

                    // This check does not depend on the attackee test above, so it applies to
                    // every listed history.
                    if (attackHistoryData.starsWon < 1)
                    {
                        QuestMgr.AddLifetimeStat(TagEnum.win_multiplayer_defense, 1);
                    }
                    if (!attackHistoryData.seen)
                    {
                        //since we are at peaceful home, this should only be player attack history
                        DBG.Log(Util.CreateReplayLog(attackHistoryData), DBG.LogSeverity.WARN);
                    }
                }
            }

            // Any exception while loading command post stats is caught and logged, so a bad
            // commandres value does not stop the rest of the sync.
            if (GlobalVars.worldWarEnabled && Main.GetInstance().IsAtPeacefulHome() && data.ContainsKey("commandres"))
            {
                // Deserialize command post
                try
                {
                    EntityController commandPost = Main.GetInstance().tagQuery.GetOne(TagEnum.command_post);

                    if (commandPost != null) // should always be true when present
                    {
                        var stats = data["commandres"] as Dictionary<string, object>;
                        commandPost.LoadStatsHelper(stats);
                        Main.GetInstance().UpdateEntity(commandPost);
                    }
                }
                catch (Exception e)
                {
                    DBG.Log("Unable to deserialized command post in player sync : " + e.ToString(),
                        DBG.LogSeverity.ERROR);
                }
            }
        }
 
        object mail = null;
        // A mailbox value must be a dictionary. A mail or deletedMail entry that is absent or is
        // not a string array becomes null, and AddPlayerMail skips it.
        data.TryGetValue("mailbox", out mail);
        if (mail != null)
        {
            Dictionary<string,object> mailDic = mail as Dictionary<string, object>;
            string[] mailArray = null;
            if (mailDic.ContainsKey("mail"))
            {
               mailArray = mailDic["mail"] as string[];
            }
           
            string[] deletedMailArray = null;
            if (mailDic.ContainsKey("deletedMail"))
            {
                deletedMailArray = mailDic["deletedMail"] as string[];
            }
            
            AddPlayerMail(mailArray, deletedMailArray);
        }

        object forceUpdate = null;
        // Any non-null forceUpdate value, even false, marks the client as needing an update.
        data.TryGetValue("forceUpdate", out forceUpdate);
        if (forceUpdate != null)
        {
            Main.GetInstance().SetNeedsUpdate();
        }
        
        // Keep track of the latest crown balance the server reports
        object stats2 = null;
        // serverCrowns goes through Convert.ToInt32, so any numeric type works; serverDeals
        // becomes null unless it is an int array. EnsurePurchases runs only when at least one deal
        // is listed.
        data.TryGetValue("crownsAndStarter", out stats2);
        if (stats2 != null && stats2 is Dictionary<string, object>)
        {
            Dictionary<string, object> stats = stats2 as Dictionary<string, object>;
            
            var crown = Convert.ToInt32(stats["serverCrowns"]);
                
            int[] specialDeals = stats["serverDeals"] as int[];

            Main.GetInstance().pm.SetServerStats(crown, specialDeals);

            if (specialDeals != null && specialDeals.Length > 0)
            {
                Main.GetInstance().EnsurePurchases();
            }
        }
        
        // Runs on every sync, whether or not crownsAndStarter was present.
        SpecialDealMgr.instance.ResetWaitingForSync();

        // verify the user didn't reverse their clock time
        object curTime = null;
        // time must be a boxed long in milliseconds. A gap larger than TIME_BEHIND_FOR_ERROR
        // seconds in either direction schedules a soft reset at the end; with a value of 300, a
        // clock 6 minutes off gives 360000 ms, which exceeds 300000 ms.
        data.TryGetValue("time", out curTime);
        bool softReset = false;
        if (curTime != null)
        {
            long serverTime = (long)curTime;
            double delta = Main.GetUnwarpedTimeMilliseconds() - serverTime;
            if (Math.Abs(delta) > (GlobalVars.TIME_BEHIND_FOR_ERROR * 1000f))
            {
                softReset = true;
            }
        }

        // if we have anything in the gift response, handle it here.
        object giftResponse = null;
        data.TryGetValue("gifts", out giftResponse);
        if (giftResponse != null && giftResponse is Dictionary<string, object>[])
        {
            Dictionary<string, object>[] gifts = giftResponse as Dictionary<string, object>[];
            foreach (Dictionary<string, object> wrap in gifts)
            {
                // Each entry wraps its payload under "gift"; item and quantity are required and
                // cast directly.
                Dictionary<string, object> giftData = (Dictionary<string, object>)wrap["gift"];
                string giftType = (string)giftData["item"];
                int giftQuantity = (int)giftData["quantity"];

                switch (giftType)
                {
                    // CROWNS gifts are reported to analytics as GEMS and added to the GIFTED_GEMS
                    // stat, and then the model is saved.
                    case "CROWNS":
                        Analytics.Platform.GiftEvent(TagEnum.GEMS, giftQuantity, Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS));
                        Main.GetInstance().pm.SimAdd(TagEnum.GIFTED_GEMS, giftQuantity);
                        BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GIFTED_GEMS, giftQuantity, GETRESON.NONE);
                        Main.GetInstance().SavePlayerModel();
                        break;
                    case "SPECIALDEALS":
                        // The position in specialDealsList is the deal id, and a non-zero end time
                        // marks that deal as gifted.
                        int[] endTimes = giftData["specialDealsList"] as int[];
                        for (int dealId = 0; dealId < endTimes.Length; ++dealId)
                        {
                            if (endTimes[dealId] != 0)
                            {
                                Analytics.Platform.SpecialDealGiftEvent(dealId);
                            }
                        }
                        break;
                    default:
                        break;
                }

                // The popup shows for every gift, including item types the switch ignores, using
                // the raw item name and the quantity.
                string popupText = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_gift_received");
                Util.GenericPopup(
                    Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_gift_received_title"),
                    string.Format(popupText, NumericFormatter.ToDelimitedString(giftQuantity), giftType));
            }
        }

        // Handle server perk
        object purchases = null;
        data.TryGetValue("purchases", out purchases);
        if (purchases != null && purchases is int[])
        {
            // Only the first element is read as the crown amount, and a message appears only when
            // it is positive; for example, [0] is logged but shows nothing.
            int[] crowns = (int[])purchases;
            if (crowns.Length > 0)
            {
                Main main = Main.GetInstance();
                int amount = crowns[0];
                DBG.Log("PURCHASES RETURNED! crowns = " + amount);
                if (amount > 0)
                {
                    GlobalMessage.Add(string.Format(main.miscMessagesMgr.GetWithLoc("purchasedresource_purchased"), NumericFormatter.ToDelimitedString(amount.ToString()), UIMarkup.GetResourceTextIcon(TagEnum.GEMS)));
                }
            }
        }

        object matchmakingUnavailable = null;
        data.TryGetValue("mmd", out matchmakingUnavailable);
        // Both availability flags are overwritten only when the reply carries a bool, so a missing
        // key keeps the last known value.
        if (matchmakingUnavailable != null && matchmakingUnavailable is bool)
        {
            GlobalVars.matchmakingUnavailable = (bool)matchmakingUnavailable;
        }

        object purchasingUnavailable = null;
        data.TryGetValue("prchd", out purchasingUnavailable);
        if (purchasingUnavailable != null && purchasingUnavailable is bool)
        {
            GlobalVars.purchasingUnavailable = (bool)purchasingUnavailable;
        }

        // Event data is applied only while the event system is enabled and UI debug testing is
        // off.
        if (!QuestMgr.debugUItesting && GlobalVars.EventSystemEnabled)
        {
            // Handle server event data
            object eventData;
            data.TryGetValue("event", out eventData);
            if (eventData != null)
            {
                Dictionary<string, object> eventDic = eventData as Dictionary<string, object>;
                object dataHash;
                object ageHash;
                if (eventDic.TryGetValue("dataHash", out dataHash) && eventDic.TryGetValue("ageHash", out ageHash))
                {
                    // Both hashes must be present and non-empty; otherwise the event payload is
                    // ignored.
                    if (!string.IsNullOrEmpty((string)dataHash) && !string.IsNullOrEmpty((string)ageHash))
                    {
                        // Work happens only when a hash differs from the stored one. FillEvent
                        // then runs, and EventTierUpdate is set to the lifetime event_main quest
                        // stat.
                        if (GlobalVars.EventSystemHash != (string)dataHash || GlobalVars.EventDetailHash != (string)ageHash)
                        {
                            GlobalVars.EventSystemHash = (string)dataHash;
                            if (GlobalVars.EventDetailHash != (string)ageHash)
                            {
                                //Only auto reset pools if the age hash changes. Otherwise assume it was a per user change.
                                QuestMgr.instance.shouldResetEvent = true;
                                GlobalVars.EventDetailHash = (string)ageHash;
                                GlobalVars.EventTierUpdate = 0;
                            }
                            QuestMgr.FillEvent(eventDic);
                            GlobalVars.EventTierUpdate = Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.event_main);
                        }
                    }
                }
            }
        }

        object systemMessageResponse;
        data.TryGetValue("system_messages", out systemMessageResponse);
        if (systemMessageResponse != null && systemMessageResponse is Dictionary<string, object>[])
        {
            Dictionary<string, object>[] messages = (Dictionary<string, object>[])systemMessageResponse;
            if (messages != null)
            {
                string systemMessageString = string.Empty;
                // displayTime is milliseconds since the Unix epoch, shown as a local short date.
                // Each message becomes "date - text" plus a blank line, and all messages share one
                // popup.
                DateTime epoc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                foreach (Dictionary<string, object> message in messages)
                {
                    object time;
                    if (message.TryGetValue("displayTime", out time))
                    {
                        long t = (long)time;
                        systemMessageString += epoc.AddMilliseconds(t).ToLocalTime().ToShortDateString() + " - ";
                    }
                    object strObj;
                    if (message.TryGetValue("message", out strObj))
                    {
                        string str = (string)strObj;
                        systemMessageString += str + "\n\n";
                    }
                }

                DBG.Log("Messages = " + systemMessageString, DBG.LogSeverity.INFO, DBG.Category.Server);
                Util.GenericPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("system_message_title"), systemMessageString);
            }
        }

        // A pending attack sets the under-attack flag; otherwise Main.forceLogin is cleared.
        if (forceLogin)
        {
            //shield
            GlobalVars.isUnderAttack = true;
        }
        else
        {
            Main.GetInstance().forceLogin = false;
        }

        // SoftReset is the last step, after all other keys of this reply have been applied.
        if (softReset)
        {
            // player is forced to restart and login for another attempt
            Main.GetInstance().SoftReset();
        }
    }

    /// <summary>
    /// Writes the id as last_profile into the profile named "default", then creates or loads a
    /// profile named by the id and stores the shader max value under the server name and id. The
    /// order matters, because each write goes to the profile loaded just before it.
    /// </summary>
    private void SaveLastProfileId(int foundid)
    {
        //save this at a special location.
        IOUtil.CreateOrLoadLocalProfile("default");
        IOUtil.WriteValueToLocalProfile("last_profile", foundid.ToString());

        //now lets ignore the default profile and create a profile directory for this specific player
        IOUtil.CreateOrLoadLocalProfile(foundid.ToString());
        var version = Main.GetInstance().GetShaderMaxValue();
        IOUtil.WriteIntValueToLocalProfile2(m_server.GetServerName(), version, foundid);
    }

    public string CreationDate
    {
        get 
        {
            return m_creationDateString;
        }
    }

    /// <summary>
    /// The setter replaces the whole PlayerID. Init replaces it as well, so a value set before Init
    /// is lost.
    /// </summary>
    public PlayerID id
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public bool IsPayer
    {
        get {
            return m_payer;
        }
    }

    public int PayTier
    {
        get
        {
            return m_payTier;
        }
    }

    public double PayAmount
    {
        get {
            return m_payAmt;
        }
    }

    public string LastPaymentDate
    {
        get
        {
            return m_lastPayDate;
        }
    }

    public string EvoStatus
    {
        get
        {
            return m_evoStatus;
        }
    }

    public bool IsSoundEnabled()
    {
        return m_settings.SoundEnabled;
    }

    public bool IsMusicEnabled()
    {
        return m_settings.MusicEnabled;
    }

    /// <summary>
    /// Writes to the local profile root first, then updates the cached flag that IsSoundEnabled
    /// reads.
    /// </summary>
    public void SetSoundEnabled(bool onoff)
    {
        IOUtil.WriteBoolToLocalProfileRoot("sound", onoff);
        m_settings.SoundEnabled = onoff;
    }

    /// <summary>
    /// Same write-through order as SetSoundEnabled, for the music flag read by IsMusicEnabled.
    /// </summary>
    public void SetMusicEnabled(bool onoff)
    {
        IOUtil.WriteBoolToLocalProfileRoot("music", onoff);
        m_settings.MusicEnabled = onoff;
    }    
}
