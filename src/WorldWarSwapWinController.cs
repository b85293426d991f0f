/*
 * Drives the world-war side panel for whichever map dot is selected. Init runs once to set the
 * fixed labels and attach every button handler. UpdateSwapWin is then called with the selected dot
 * controller: it stores it and redraws the rank, name, level, colours and visible buttons,
 * depending on whether the dot is an ally or an enemy and whether it is the local player's own.
 * All handlers read the stored selection when they run, so a non-null selection must be set before
 * any button fires. The donation-capacity sum is computed both for display and again to gate
 * opening the donate window.
 */
using System;
using System.Text;
using UnityEngine;

public class WorldWarSwapWinController : MonoBehaviour
{
    public GameObject scoutButton;

    public GameObject donateButton;

    public GameObject requestButton;

    public GameObject editButton;

    public GameObject playerCarouselNext;

    public GameObject playerCarouselBack;

    public WorldWarMyDonatedTroopsController myDonatedTroops;

    public UILabel playerNameLabel;

    public UILabel levelLabel;

    public UILabel ageNationLabel;

    public UILabel scoutButtonLabel;

    public UILabel donateLimitLabel;

    public UILabel donateTitleLabel;

    public UILabel requestTitleLabel;

    public UILabel requestLimitLabel;

    public UILabel requestInputLabel;

    public UILabel requestMessageLabel;

    public UILabel editBaseLabel;

    public UIInput requestInput;

    public UISprite backButtonSprite;

    public UISprite nextButtonSprite;

    public UISprite colorPaneSprite;

    public UISprite rankSprite;

    public UILabel rankLabel;

    /// <summary>
    /// Assigned only in Init; UpdateSwapWin and the submit handler use it, so Init must run before
    /// either.
    /// </summary>
    private WorldWarMgr m_worldWarMgr;

    /// <summary>
    /// Set by UpdateSwapWin and may be null while the panel is hidden; the handlers and
    /// GetSelectPlayerId dereference it without a check.
    /// </summary>
    private WorldWarDotController selectedDotController;

    public int GetSelectPlayerId()
    {
        return selectedDotController.GetDot().clanMember.id.id;
    }

    /// <summary>
    /// Delegate.Combine appends to any existing onClick, so calling Init twice would make each
    /// button fire its handler twice.
    /// </summary>
    public void Init()
    {
        // Kept hidden until UpdateSwapWin decides whether this dot can receive donations.
        donateButton.SetActive(false);
        m_worldWarMgr = Main.GetInstance().worldWarMgr;
        scoutButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_scout");
        donateTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donate");
        requestTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donation_view_troops");
        editBaseLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_swap_edit_base");
        myDonatedTroops.Init();
        UIEventListener scoutListener = UIEventListener.Get(scoutButton);
        scoutListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(scoutListener.onClick, new UIEventListener.VoidDelegate(OnScoutPressed));
        UIEventListener donateListener = UIEventListener.Get(donateButton);
        donateListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(donateListener.onClick, new UIEventListener.VoidDelegate(OnDonatePressed));
        UIEventListener requestListener = UIEventListener.Get(requestButton);
        requestListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(requestListener.onClick, new UIEventListener.VoidDelegate(OnMyDonatedTroopsPressed));
        UIEventListener editListener = UIEventListener.Get(editButton);
        // Closes the world-war window before entering map editor mode.
        editListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(editListener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
        {
            WinMgr.GetInstance().HideWorldWar();
            WinMgr.GetInstance().mapEditorWin.StartMapEditorMode(true, true);
        }));
        UIEventListener nextListener = UIEventListener.Get(playerCarouselNext);
        nextListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(nextListener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
        {
            // Runs one frame later, and reads the selection at that point rather than at the
            // click.
            Util.WaitForNextFrame(delegate
            {
                WorldWarDotData dot = selectedDotController.GetDot();
                WorldWarWinController worldWarWin = WinMgr.GetInstance().worldWarWin;
                PlayerID playerID = null;
                // A dot whose clan id differs from the local clan id steps through the enemy list;
                // otherwise it steps through the friendly list, starting from the current member
                // id.
                playerID = ((dot.clanMember.clan.clanId != Main.GetInstance().pm.GetClanId2()) ? Main.GetInstance().worldWarMgr.GetNextBadMember(dot.clanMember.id.id) : Main.GetInstance().worldWarMgr.GetNextGoodMember(dot.clanMember.id.id));
                worldWarWin.ZoomToDot(worldWarWin.GetDotController(playerID.id).GetDot());
                // Closes the donated-troops panel so it is not left showing for the previous
                // player.
                myDonatedTroops.gameObject.SetActive(false);
            });
        }));
        UIEventListener backListener = UIEventListener.Get(playerCarouselBack);
        // Mirrors the next button but steps to the previous member of the same side.
        backListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(backListener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
        {
            Util.WaitForNextFrame(delegate
            {
                WorldWarDotData dot = selectedDotController.GetDot();
                WorldWarWinController worldWarWin = WinMgr.GetInstance().worldWarWin;
                PlayerID playerID = null;
                playerID = ((dot.clanMember.clan.clanId != Main.GetInstance().pm.GetClanId2()) ? Main.GetInstance().worldWarMgr.GetPreviousBadMember(dot.clanMember.id.id) : Main.GetInstance().worldWarMgr.GetPreviousGoodMember(dot.clanMember.id.id));
                worldWarWin.ZoomToDot(worldWarWin.GetDotController(playerID.id).GetDot());
                myDonatedTroops.gameObject.SetActive(false);
            });
        }));
        // On submit, the dot is captured once, so a later change of selection cannot redirect the
        // stored message.
        requestInput.onSubmit.Add(new EventDelegate(delegate
        {
            int warID = m_worldWarMgr.GetWarID();
            string territoryID = m_worldWarMgr.GetTerritoryID(selectedDotController.name);
            string newMessage = requestInputLabel.text;
            WorldWarDotData dot = selectedDotController.GetDot();
            // In debug mode the server call is skipped, so the dot's message is not updated, but
            // the confirmation below still shows.
            if (!m_worldWarMgr.GetConfig().debugMode)
            {
                Main.GetInstance().GetServer().WorldWarUpdateRequestMessage(warID, territoryID, newMessage, delegate(bool success)
                {
                    if (success)
                    {
                        // The local copy changes only after the server reports success; on failure
                        // the dot keeps its old message.
                        dot.donateMessage = newMessage;
                    }
                });
            }
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_requested_troops"));
        }));
    }

    public void UpdateSwapWin(WorldWarDotController selectedDotController)
    {
        this.selectedDotController = selectedDotController;
        // Unity's bool conversion treats a destroyed controller like null, so both cases hide the
        // panel.
        if ((bool)selectedDotController)
        {
            WorldWarDotData dot = selectedDotController.GetDot();
            base.gameObject.SetActive(true);
            int rank = -1;
            // The rank is the dot's index in its side's list plus one: index 0 shows "1". A dot
            // missing from the list gives -1 and shows "0".
            rank = ((!dot.IsGoodGuy()) ? m_worldWarMgr.GetBadGuys().IndexOf(dot) : m_worldWarMgr.GetGoodGuys().IndexOf(dot));
            rank++;
            rankLabel.text = rank.ToString();
            if (dot.IsPlayer())
            {
                playerNameLabel.text = UIMarkup.playerColor + Util.UnicodeUnEscape(dot.clanMember.id.name) + UIMarkup.endMarkup;
            }
            else
            {
                playerNameLabel.text = Util.UnicodeUnEscape(dot.clanMember.id.name);
            }
            // The level is derived from the member's xp, not stored on the dot.
            levelLabel.text = Main.GetInstance().pm.GetLevel(dot.clanMember.xp).ToString();
            StringBuilder stringBuilder = new StringBuilder();
            string ageName = Age.GetAgeName(dot.clanMember.age);
            string displayName = NationConfig.Get(dot.clanMember.nation).GetDisplayName();
            stringBuilder.Append(ageName);
            stringBuilder.Append(" - ");
            stringBuilder.Append(displayName);
            ageNationLabel.text = stringBuilder.ToString();
            if (dot.IsGoodGuy())
            {
                // The dot is the local player's own when the member id matches the local player
                // id.
                bool isOwnDot = selectedDotController.GetDot().clanMember.id.id == Main.GetInstance().pm.GetPlayerID().id;
                // Nobody can donate to themselves, and observers cannot donate at all.
                donateButton.SetActive(!isOwnDot && !m_worldWarMgr.IsObserver());
                scoutButton.SetActive(!isOwnDot);
                // The local player's name is white and other allies are blue; the own-dot case
                // below may turn it green.
                playerNameLabel.color = ((!dot.IsPlayer()) ? new Color(0.37f, 0.65f, 1f) : new Color(1f, 1f, 1f));
                nextButtonSprite.spriteName = "ww_nav_blue";
                backButtonSprite.spriteName = "ww_nav_blue";
                colorPaneSprite.color = new Color(0f, 0.25f, 0.37f, 0.82f);
                rankSprite.color = new Color(0.5f, 0.73f, 1f);
                // Requesting troops and editing the base are offered only on the player's own dot.
                requestButton.SetActive(isOwnDot);
                editButton.SetActive(isOwnDot);
                if (isOwnDot)
                {
                    requestMessageLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donation_request");
                    // With no saved message, the input shows the localized prompt and the name
                    // turns green.
                    if (string.IsNullOrEmpty(dot.donateMessage))
                    {
                        requestInputLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donation_request");
                        playerNameLabel.color = new Color(0f, 1f, 0f);
                    }
                    else
                    {
                        requestInputLabel.text = dot.donateMessage;
                    }
                }
                else
                {
                    requestMessageLabel.text = dot.donateMessage;
                    // The scout label is shared between selections, so it is set to the visit text
                    // here and reset to scout in the enemy branch.
                    scoutButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
                }
                // Used capacity is the pop value of every troop already donated plus this
                // territory's pending pop. For example, pops 5 and 3 plus 4 pending give 12.
                int usedCapacity = 0;
                foreach (TroopModel currentDonatedTroop in dot.currentDonatedTroops)
                {
                    usedCapacity += TroopConfig.GetLevelConfig(currentDonatedTroop.troopType, currentDonatedTroop.level).popValue;
                }
                int pendingPop = 0;
                // TryGetValue leaves pendingPop at 0 when the territory has no pending entry, so a
                // missing key adds nothing.
                Main.GetInstance().psm.pendingTroopDonationsByTerritoryAsPop.TryGetValue(dot.position, out pendingPop);
                usedCapacity += pendingPop;
                // The comparison is strict, so used equal to total counts as full. With 12 of 15
                // the label shows 12 and 15; with 15 of 15 it shows full.
                if (usedCapacity < dot.totalDonatedTroops)
                {
                    if (isOwnDot)
                    {
                        requestLimitLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donation_cap"), usedCapacity.ToString(), dot.totalDonatedTroops.ToString());
                    }
                    else
                    {
                        // The button sprites persist between selections, so both the open and the
                        // full branch set all three explicitly.
                        UIButton donateUIButton = donateButton.GetComponent<UIButton>();
                        donateUIButton.normalSprite = "ButtonGreen";
                        donateUIButton.hoverSprite = "ButtonGreen";
                        donateUIButton.pressedSprite = "ButtonGreen";
                        donateLimitLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donation_title"), usedCapacity.ToString(), dot.totalDonatedTroops.ToString());
                    }
                }
                else if (isOwnDot)
                {
                    requestLimitLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("donated_full");
                }
                else
                {
                    UIButton donateUIButton = donateButton.GetComponent<UIButton>();
                    donateUIButton.normalSprite = "ButtonDEAD";
                    donateUIButton.hoverSprite = "ButtonDEAD";
                    donateUIButton.pressedSprite = "ButtonDEAD";
                    donateLimitLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("donated_full");
                }
            }
            else
            {
                // Enemy dots allow only scouting. The limit label is cleared so a friendly dot's
                // text does not remain.
                donateButton.SetActive(false);
                scoutButton.SetActive(true);
                requestButton.SetActive(false);
                editButton.SetActive(false);
                donateLimitLabel.text = string.Empty;
                scoutButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_scout");
                playerNameLabel.color = new Color(1f, 0.5f, 0.37f);
                nextButtonSprite.spriteName = "ww_nav_red";
                backButtonSprite.spriteName = "ww_nav_red";
                colorPaneSprite.color = new Color(0.37f, 0f, 0f, 0.82f);
                rankSprite.color = new Color(1f, 0.37f, 0.37f);
            }
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scouting is gated by RailsMgr. It shows the loading window, then after two seconds hides the
    /// world war and scouts the dot selected at that moment, not at the press.
    /// </summary>
    private void OnScoutPressed(GameObject go)
    {
        if (RailsMgr.Instance.ShouldAllowWorldWarAction())
        {
            WinMgr.GetInstance().SetLoadingWinActive(true);
            Util.WaitSeconds(2f, delegate
            {
                WinMgr.GetInstance().HideWorldWar();
                m_worldWarMgr.ScoutPlayer(selectedDotController);
            });
        }
    }

    private void OnDonatePressed(GameObject go)
    {
        // Ignores the press while the donate window is already open.
        if (WinMgr.GetInstance().IsWorldWarDonateTroopsWinActive())
        {
            return;
        }
        // Repeats the capacity sum from UpdateSwapWin, so the gate uses the pending pop as it is
        // now rather than when the labels were drawn.
        WorldWarDotData dot = selectedDotController.GetDot();
        int usedCapacity = 0;
        foreach (TroopModel currentDonatedTroop in dot.currentDonatedTroops)
        {
            usedCapacity += TroopConfig.GetLevelConfig(currentDonatedTroop.troopType, currentDonatedTroop.level).popValue;
        }
        int pendingPop = 0;
        Main.GetInstance().psm.pendingTroopDonationsByTerritoryAsPop.TryGetValue(dot.position, out pendingPop);
        usedCapacity += pendingPop;
        if (usedCapacity < dot.totalDonatedTroops)
        {
            WinMgr.GetInstance().HideChatWin();
            // The donate window is keyed by the dot controller's GameObject name, the same name
            // the submit handler turns into a territory id.
            WinMgr.GetInstance().ShowWorldWarDonateTroopsWin(selectedDotController.name);
        }
        else
        {
            // When full, the player only gets a message naming the recipient, and no window opens.
            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_swap_donate_player_full"), Util.UnicodeUnEscape(dot.clanMember.id.name)));
        }
    }

    private void OnMyDonatedTroopsPressed(GameObject go)
    {
        WinMgr.GetInstance().HideChatWin();
        // The panel is activated before Open receives the dot. The next and back buttons
        // deactivate it again.
        myDonatedTroops.gameObject.SetActive(true);
        myDonatedTroops.Open(selectedDotController.GetDot());
    }
}
