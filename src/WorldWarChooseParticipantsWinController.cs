/*
 * Lets an alliance leader choose which members join a world war, and starts the opponent search
 * once the number chosen fits the configured group sizes. Show clears the selection, fetches the
 * alliance members from the server, sorts them and preselects everyone whose preference and status
 * flags are both set. Slot controllers then change the selection through AddCombatant and
 * RemoveCombatant. UpdateUI works out two thresholds from the worldWarCombatants config list and
 * turns the instruction text and start button green or red. Init must run first, because it
 * creates the participant set, gets the manager and wires the buttons and the shared scroll grid.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class WorldWarChooseParticipantsWinController : MonoBehaviour {
    public GameObject grid;
    public GameObject playerSlot;
    public UILabel titleLabel;
    public UILabel infoTitle;
    public UILabel infoBody;
    public UISprite allianceCrest;
    public UILabel totalLabel;
    public UILabel totalTitleLabel;
    public UILabel instructionLabel;
    public GameObject startWarButton;
    public UISprite startWarBackground;
    public UILabel startWarLabel;
    public GameObject closeButton;

    WorldWarMgr m_worldWarMgr;
    /// <summary>
    /// This count is kept beside m_participants rather than read from its Count, and every method
    /// here changes the two together.
    /// </summary>
    int m_combatants;
    HashSet<int> m_participants;
    public List<ClanMember> m_allianceMembers;

    Color green = new Color(0.55f, 0.96f, 0.38f);
    Color red = new Color(0.98f, 0.37f, 0.25f);


    /// <summary>
    /// This field is static, so every instance of this window shares one grid helper and its
    /// element callback, and each Init call replaces that callback.
    /// </summary>
    static InfiniteScrollingGridHelper infScroller = new InfiniteScrollingGridHelper();


    /// <summary>
    /// The counter goes up on every call, while adding an id that is already in the set leaves the
    /// set as it is. Neither this method nor RemoveCombatant calls UpdateUI.
    /// </summary>
    public void AddCombatant(int playerID) {
        m_combatants++;
        m_participants.Add(playerID);
    }

    /// <summary>
    /// Returns the largest configured size n with n &lt;= m_combatants &lt; 2n, found where the
    /// integer division gives 1; if none matches, it returns the first entry. With sizes 5, 10, 15
    /// and 12 combatants, 12/5 is 2, 12/10 is 1 and 12/15 is 0, so the result is 10. With 3
    /// combatants nothing matches and 5 is returned.
    /// </summary>
    int GetLowerCombatantThreshold() {
        int rv = m_worldWarMgr.GetConfig().worldWarCombatants[0];
        foreach (int tmpInt in m_worldWarMgr.GetConfig().worldWarCombatants) {
            if ((m_combatants / tmpInt) == 1 && rv < tmpInt) {
                rv = tmpInt;
            }
        }
        return rv;
    }

    /// <summary>
    /// Returns the smallest configured size above m_combatants, found where the integer division
    /// gives 0; if none matches, it returns the last entry. With sizes 5, 10, 15, 12 combatants
    /// gives 15, and 20 combatants matches nothing and also gives 15.
    /// </summary>
    int GetUpperCombatantThreshold() {
        int rv = m_worldWarMgr.GetConfig().worldWarCombatants[m_worldWarMgr.GetConfig().worldWarCombatants.Count - 1];
        foreach (int tmpInt in m_worldWarMgr.GetConfig().worldWarCombatants) {
            if ((m_combatants / tmpInt) == 0 && rv > tmpInt) {
                rv = tmpInt;
            }
        }
        return rv;
    }

    public void Init() {
        m_worldWarMgr = Main.GetInstance().worldWarMgr;
        // The template slot is parented under this window and hidden, and it is only used as the
        // template passed to infScroller.Init below.
        Util.Parent(playerSlot, gameObject);
        NGUITools.SetActive(playerSlot, false);

        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_title");
        startWarLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_start_button");
        infoTitle.gameObject.SetActive(false);

        m_participants = new HashSet<int>();

        // Init buttons
        UIEventListener listener = UIEventListener.Get(startWarButton);
        listener.onClick += (go) => {
            int lowerThreshold = GetLowerCombatantThreshold();
            // This is the same test that UpdateUI uses. The war starts only when the count is a
            // positive multiple of the lower threshold, for example 10 with a threshold of 10 but
            // not 12. Otherwise the click does nothing.
            if (lowerThreshold > 0 && m_combatants > 0 && (m_combatants % lowerThreshold == 0)) {
                m_worldWarMgr.BeginSearchForOpponent(m_participants);
                WinMgr.GetInstance().worldWarHud.UpdateUI();
                WinMgr.GetInstance().HideWorldWarChooseParticipants();
                SendWarAnalytics();
            }
        };

        listener = UIEventListener.Get(closeButton);
        listener.onClick += (go) => {
            WinMgr.GetInstance().HideWorldWarChooseParticipants();
        };

        infScroller.OnGridElementActivated = (gridElementNumber, gridSlot) => {
            // Cells can be activated before the server reply fills m_allianceMembers, so until
            // then they are left as they are.
            if (m_allianceMembers != null) {
                // Set the slot based on the data
                ClanMember clanMember = m_allianceMembers[gridElementNumber];
                WorldWarChooseParticipantsSlotController slot = gridSlot.GetComponent<WorldWarChooseParticipantsSlotController>();
                slot.Init(clanMember, gridElementNumber);
            }
        };

        infScroller.Init(grid, playerSlot, 10, 165f, 50);
    }

    void OnDisable() {
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }

    void OnEnable() {
        // Registers the window as open, with the hide call as its close action. OnDisable removes
        // it again.
        WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, WinMgr.GetInstance().HideWorldWarChooseParticipants);
    }

    void PopulateAlliances() {
        int clanID = Main.GetInstance().pm.GetClanId2();
        Main.GetInstance().GetServer().GetAllianceMembers(clanID, (alliance) => {
            if (alliance != null) {
                // The reply arrives asynchronously, so if the player's clan has changed since the
                // request was sent, the reply is ignored.
                if (Main.GetInstance().pm.GetClanId2() == clanID) {
                    if (alliance.members != null) {
                        m_allianceMembers = alliance.members;
                        infScroller.totalNumberCells = m_allianceMembers.Count;
                        // Members are ordered by highest XP first, and equal XP is ordered by
                        // ascending id.
                        m_allianceMembers.Sort((a, b) => {
                                                int result = b.xp.CompareTo(a.xp);
                                                if (result == 0) {
                                                    result = a.id.id.CompareTo(b.id.id);
                                                }
                                                return result;
                                            });

                        foreach (var member in m_allianceMembers) {
                            // Members with both flags set start out selected. Show calls Reset
                            // first, so they are not counted twice.
                            if ((member.worldWarPreference && member.worldWarStatus)) {
                                m_combatants++;
                                m_participants.Add(member.id.id);
                            }
                        }
                    }
                }
            }

            // This runs even when the reply was null or ignored, so the grid and labels are always
            // redrawn from whatever data is held.
            infScroller.ResetScrollView();
            infScroller.ForceUpdateAllVisibleCells();

            UpdateUI();
        });
    }

    public void RemoveCombatant(int playerID) {
        m_combatants--;
        m_participants.Remove(playerID);
    }

    public void Reset() {
        m_combatants = 0;
        m_participants.Clear();
    }

    void SendWarAnalytics() {
        // Sends one war-start event, then one opt-in event for each selected player id.
        Analytics.GetEvent<WarEvent>().StartWar();
        foreach(var playerId in m_participants) {
            Analytics.GetEvent<WarUserEvent>().LeaderOptIn(playerId);
        }
    }

    public void Show() {
        // Reset must come before PopulateAlliances, because that method adds to the count rather
        // than setting it.
        Reset();
        PopulateAlliances();
    }

    public void UpdateUI() {
        int lowerThreshold = GetLowerCombatantThreshold();
        int upperThreshold = GetUpperCombatantThreshold();

        infoBody.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_combatants_body");
        totalLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_total"), m_combatants);
        totalTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_total_title");

        if (lowerThreshold > 0 && m_combatants > 0 && (m_combatants % lowerThreshold == 0)) {
            instructionLabel.color = green;
            instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_instruction_complete"), lowerThreshold, lowerThreshold);
        } else {
            instructionLabel.color = red;
            // With sizes 5, 10, 15, the upper threshold equals the first entry only when fewer
            // than 5 are chosen, so only the minimum is shown.
            if (upperThreshold == m_worldWarMgr.GetConfig().worldWarCombatants[0]) {
                instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_instruction_min"), lowerThreshold);
            } else {
                instructionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_instruction"), lowerThreshold, upperThreshold);
            }
        }
        allianceCrest.SetUISpriteNameUsingXmlId(Main.GetInstance().pm.GetAllianceCrestSprite());

        // Repeats the start condition so the button looks dead whenever the click handler would
        // ignore it.
        if (lowerThreshold > 0 && m_combatants > 0 && (m_combatants % lowerThreshold == 0)) {
            startWarBackground.spriteName = "ButtonGreen";
            var button = startWarButton.GetComponent<UIButton>();
            button.normalSprite = "ButtonGreen";
            button.hoverSprite = "ButtonGreen";
            button.pressedSprite = "ButtonGreen";
            totalLabel.color = new Color(0.5f, 1f, 0f);
        } else {
            startWarBackground.spriteName = "ButtonDEAD";
            var button = startWarButton.GetComponent<UIButton>();
            button.normalSprite = "ButtonDEAD";
            button.hoverSprite = "ButtonDEAD";
            button.pressedSprite = "ButtonDEAD";
            totalLabel.color = new Color(1f, 0.37f, 0.25f);
        }
    }
}
