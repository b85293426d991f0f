/*
 * Drives an NGUI alliance panel with two modes: a suggested-alliances list when no clan is
 * selected (id -1), and a detail view of one clan with its member list, join or leave buttons and
 * a world-war history sub-panel. UpdateUI is the entry point; it chooses the mode, clears the old
 * slots and asks the server for data, whose callbacks then fill labels and add child slots from
 * template objects. Join and leave go through cooldown and pending-request guards, and their
 * completion callbacks clear the pending state and refresh the alliance window. Init must run
 * first, because it moves the templates out of the slot containers and wires the button click
 * handlers. Each method starts by checking a static XLua delegate; when that delegate is assigned,
 * the call is forwarded to it and the body that follows is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AllianceViewController : MonoBehaviour
{
	/// <summary>
	/// allianceTrue holds the single-clan detail view and allianceFalse holds the suggested list;
	/// UpdateUI keeps exactly one of them active, and HideInfoWins uses allianceTrue.activeSelf to
	/// decide which container's slots to walk.
	/// </summary>
	public GameObject allianceTrue, allianceFalse;
	public GameObject myAllianceSlotContainer;
	/// <summary>
	/// Template for member rows; Init reparents it under this object and deactivates it, so only
	/// its clones sit inside myAllianceSlotContainer.
	/// </summary>
	public GameObject myAllianceSlot;
	
	public UILabel alliesLabel;
	public UILabel languageLabel;
	public UILabel rulesLabel;
	public UILabel minimumGloryLabel;
	public UILabel totalGloryLabel;
	
	
	public UILabel allianceNameLabel;
	public UISprite allianceCrestSprite;
	public UILabel mottoLabel;
	public UILabel descLabel;
	
	public GameObject leaveButton;
	public UISprite leaveButtonSprite;
	public UILabel leaveButtonLabel;
	
	public GameObject joinButton;
	public UISprite joinButtonSprite;
	public UILabel joinButtonLabel;
	
	public UILabel totalAlliesTitleLabel;
	public UILabel languageTitleLabel;
	public UILabel rulesTitleLabel;
	public UILabel minGloryTitleLabel;
	public UILabel totalGloryTitleLabel;
	
	public UISprite checkboxSprite;
	
	public UILabel worldWarHistoryTitleLabel;
	
	
	//suggested alliance panel
	public GameObject suggestedAlliancesSlotContainer;
	/// <summary>
	/// Template for suggested-alliance rows, cloned into suggestedAlliancesSlotContainer by
	/// AddSuggestedSlots.
	/// </summary>
	public GameObject suggestedAllianceSlot;
	
	public UILabel joinTitle;
	
	public GameObject titleFrame;
	
	public GameObject warHistoryButton;
	public UILabel warHistoryButtonLabel;
	
	public GameObject warHistoryBackButton;
	public UILabel warHistoryBackButtonLabel;
	
	public GameObject warStatusButton;
	public UILabel warStatusButtonLabel;
	
	public GameObject warHistoryContainer;
	public GameObject warHistorySlot;
	
	
	
	/// <summary>
	/// -1 means the suggested-list mode. Server callbacks compare against this value so that a
	/// reply for a clan the view has since left is dropped.
	/// </summary>
	int currentClanId = -1;
	/// <summary>
	/// Set only from a member-list reply whose info is non-null; the public join path copies it at
	/// click time.
	/// </summary>
	Clan2 currentClan;
	/// <summary>
	/// Minimum player rating for the shown clan, checked in JoinAlliance and in the
	/// button-visibility logic of UpdateUI.
	/// </summary>
	int currentClanGloryRequirement;
	/// <summary>
	/// Compared case-insensitively with "PRIVATE" to choose a request-message join over a direct
	/// join, and lower-cased into the "alliance_type_" localization key.
	/// </summary>
	string currentClanPrivacy = "PUBLIC";
	
	
	/// <summary>
	/// Time of the last accepted join or leave click, in Main.getTime units; it starts at 0, so the
	/// first click passes the 2-unit cooldown as long as the clock is already past 2.
	/// </summary>
	double m_lastButtonAction;
	
	// Flag to indicate whether request is pending
	bool m_pendingRequest = false;
	/// <summary>
	/// Time at which StartPendingRequest last ran; PendingRequestTimeCheck compares it with
	/// GlobalVars.MINOR_REQUEST_TIMEOUT_TIME to release a request that never finished.
	/// </summary>
	double m_lastPendingRequest;
	
	/// <summary>
	/// Keeps the WinMgr saving-animation calls paired, so repeated Show or Hide calls don't stack.
	/// </summary>
	bool m_showingLoadAnimation = false;
	
	/// <summary>
	/// True from the moment UpdateUI(-1) requests the suggested list until AddSuggestedSlots has
	/// added every row.
	/// </summary>
	bool m_viewRefreshing;
	    
    /// <summary>
    /// Each static delegate field pairs with the method after it; a null delegate means that method
    /// runs its own body.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor = null;
	    
    public AllianceViewController ()  {
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor(this);
        }
	}
	
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsViewRefreshing = null;
	    
    /// <summary>
    /// Lets other code know whether the suggested list is still being built one row per frame.
    /// </summary>
    public bool IsViewRefreshing () {
        if (__Hitfix0_IsViewRefreshing != null) {
            return __Hitfix0_IsViewRefreshing(this);
        }
		return m_viewRefreshing;
	}
	
    private static XLua.__Gen_Hotfix_Delegate218 __Hitfix0__OnGetAllianceListComplete = null;
	
	[System.Diagnostics.DebuggerHidden()]
	    private IEnumerator _OnGetAllianceListComplete (List<Clan2> clans) {
        if (__Hitfix0__OnGetAllianceListComplete != null) {
            return __Hitfix0__OnGetAllianceListComplete(this, clans);
        }
        return AddSuggestedSlots(clans);
	}

    /// <summary>
    /// Adds one suggested row per frame, so a long list doesn't stall a single frame. Only after
    /// the last row does it hide the loading animation and clear m_viewRefreshing. With an empty
    /// list the loop is skipped and both happen as soon as the coroutine starts.
    /// </summary>
    private IEnumerator AddSuggestedSlots (List<Clan2> clans) {
        foreach (Clan2 clan in clans) {
            GameObject listItem = NGUITools.AddChild(suggestedAlliancesSlotContainer, suggestedAllianceSlot);
            AllianceSlotController slotController = listItem.GetComponent<AllianceSlotController>();
            slotController.Init(clan);
            NGUITools.SetActive(listItem, true);

            // Yielding null resumes the loop on the next frame.
            yield return null;
        }

        HideLoadingAnimation();
        m_viewRefreshing = false;
    }

    private static XLua.__Gen_Hotfix_Delegate910 __Hitfix0_GetCurrentUserSlotController = null;
	    
    /// <summary>
    /// Scans the member rows in child order and returns the first one flagged as the current
    /// player, or null if there is none; in suggested mode the member container is empty or stale,
    /// so the result depends on the last clan shown.
    /// </summary>
    public AllianceSlotController GetCurrentUserSlotController () {
        if (__Hitfix0_GetCurrentUserSlotController != null) {
            return __Hitfix0_GetCurrentUserSlotController(this);
        }
	    // Find current user entry
		for(int i = 0; i < myAllianceSlotContainer.transform.childCount; ++i)
		{
			Transform t = myAllianceSlotContainer.transform.GetChild(i);
			if(t != null)
			{
				AllianceSlotController asc = t.GetComponent<AllianceSlotController>();
				if(asc.isCurrentPlayer)
				{
					return asc;
				}
			}
		}
		
		return null;
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideInfoWins = null;
	    
    /// <summary>
    /// Closes the info popup on every row of whichever list is visible. It relies on each child
    /// having an AllianceSlotController, which holds because Init moves the templates out of the
    /// containers.
    /// </summary>
    public void HideInfoWins ()  {
        if (__Hitfix0_HideInfoWins != null) {
            __Hitfix0_HideInfoWins(this);
            return;
        }
		if(allianceTrue.activeSelf)
		{
			for(int i = 0; i < myAllianceSlotContainer.transform.childCount; ++i)
			{
				myAllianceSlotContainer.transform.GetChild(i).gameObject.GetComponent<AllianceSlotController>().HideInfoWin();
			}
		}
		else
		{
			for(int i = 0; i < suggestedAlliancesSlotContainer.transform.childCount; ++i)
			{
				suggestedAlliancesSlotContainer.transform.GetChild(i).gameObject.GetComponent<AllianceSlotController>().HideInfoWin();
			}
		}
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ClearMySlots = null;
	    
    /// <summary>
    /// Counts down from the last child, so the remaining indices stay valid even if destroying a
    /// child detaches it from the parent right away.
    /// </summary>
    void  ClearMySlots () {
        if (__Hitfix0_ClearMySlots != null) {
            __Hitfix0_ClearMySlots(this);
            return;
        }
		for(int i = myAllianceSlotContainer.transform.childCount - 1; i >= 0; --i) {
			NGUITools.Destroy(myAllianceSlotContainer.transform.GetChild(i).gameObject);
		}
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ClearSuggestedSlots = null;
	    
    /// <summary>
    /// Same countdown teardown as ClearMySlots, applied to the suggested list before a new list is
    /// requested.
    /// </summary>
    void  ClearSuggestedSlots () {
        if (__Hitfix0_ClearSuggestedSlots != null) {
            __Hitfix0_ClearSuggestedSlots(this);
            return;
        }
		for(int i = suggestedAlliancesSlotContainer.transform.childCount - 1; i >= 0; --i) {
			NGUITools.Destroy(suggestedAlliancesSlotContainer.transform.GetChild(i).gameObject);
		}
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FinishPendingRequest = null;
	    
    /// <summary>
    /// Undoes StartPendingRequest: it clears the flag, re-enables the join button and puts the
    /// leave button sprites back to green. Every completion path calls it, whether the request
    /// succeeded or failed.
    /// </summary>
    void  FinishPendingRequest () {
        if (__Hitfix0_FinishPendingRequest != null) {
            __Hitfix0_FinishPendingRequest(this);
            return;
        }
		m_pendingRequest = false;
		SetJoinButtonAlive(true);
		
		// The sprites are swapped only when leaveButtonSprite is assigned, though the UIButton
		// itself is read from leaveButton.
		if(leaveButtonSprite != null) {
			UIButton button = leaveButton.GetComponent<UIButton>();
			
			button.normalSprite = "ButtonGreen";
			button.hoverSprite = "ButtonGreen";
			button.pressedSprite = "ButtonGreen";
        }
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_HideLoadingAnimation = null;
	    
    /// <summary>
    /// Paired with ShowLoadingAnimation through m_showingLoadAnimation, so calling it when nothing
    /// is showing does nothing.
    /// </summary>
    public void HideLoadingAnimation () {
        if (__Hitfix0_HideLoadingAnimation != null) {
            __Hitfix0_HideLoadingAnimation(this);
            return;
        }
        if (m_showingLoadAnimation)
        {
            WinMgr.GetInstance().HideSavingAnimation();
            m_showingLoadAnimation = false;
        }        
	}

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Init = null;
	    
    /// <summary>
    /// Must run before UpdateUI and before any click. The three templates are parented to this
    /// object and deactivated, so the Clear methods never destroy them and HideInfoWins never meets
    /// them. After that it sets the static button labels and assigns the click handlers, replacing
    /// any earlier onClick delegate on those objects.
    /// </summary>
    public void  Init()  {
        if (__Hitfix0_Init != null) {
            __Hitfix0_Init(this);
            return;
        }
		Util.Parent(myAllianceSlot, gameObject);
		NGUITools.SetActive(myAllianceSlot, false);

		Util.Parent(warHistorySlot, gameObject);
		NGUITools.SetActive(warHistorySlot, false);
		
		Util.Parent(suggestedAllianceSlot.gameObject, gameObject);
		NGUITools.SetActive(suggestedAllianceSlot, false);
		
		warHistoryButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_alliance_history_button");
		warHistoryBackButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_alliance_back_button");
		warStatusButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_button");
		
		worldWarHistoryTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_history_title_label");
		
		UIEventListener.Get(leaveButton).onClick = OnLeaveButtonClick;
		UIEventListener.Get(joinButton).onClick = OnJoinButtonClick;
		UIEventListener.Get(warHistoryButton).onClick = OnWarHistoryButtonClick;
		UIEventListener.Get(warHistoryBackButton).onClick = OnWarHistoryBackButtonClick;
		UIEventListener.Get(warStatusButton).onClick = OnWarStatusButtonClick;
	}


    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_JoinAlliance = null;
	    
    /// <summary>
    /// The guards run in this order: alliance gate repaired, player not already in a clan, rating
    /// at least the clan's requirement, no pending request, and the 2-unit cooldown. Each failure
    /// posts a GlobalMessage and returns. A private clan opens an input popup whose text goes to
    /// OnJoinRequestEntered. A public clan is joined directly.
    /// </summary>
    void  JoinAlliance () {
        if (__Hitfix0_JoinAlliance != null) {
            __Hitfix0_JoinAlliance(this);
            return;
        }
        // check that player has repaired alliance gate
        if (!Util.HasRepairedAllianceGate())
        {
            GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_need_repair"));
            return;
        }

		// -1 is the player manager's value for not being in a clan; a player already in one has to
		// leave first.
		if(Main.GetInstance().pm.GetClanId2() != -1)
		{

			GlobalMessage.Add(UIMarkup.errorColor+Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_you_are_in_alliance") );
			return;
		}
		
		if(Main.GetInstance().psm.rating < currentClanGloryRequirement)
		{
			GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_need_more_glory"));
			return ;
		}
		
		if(m_pendingRequest) {
			GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
			return;
		}
		// Example: with the last accepted action at 100, a click at 101.5 fails because 102 is not
		// below 101.5, while a click at 102.1 passes and moves the mark to 102.1.
		if (m_lastButtonAction + 2 < Main.getTime())
		{
			m_lastButtonAction = Main.getTime();
			if(currentClanPrivacy.Equals("PRIVATE", StringComparison.InvariantCultureIgnoreCase))
			{
				WinMgr.GetInstance().ShowInputPopup(allianceNameLabel.text, Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_request_body"), OnJoinRequestEntered);
			}
			else
			{
				// Captured now so the join callback uses the clan shown at click time, even if
				// currentClan and currentClanId are replaced by a later UpdateUI before the server
				// answers.
				Clan2 clanToJoin = currentClan;
				int clanIdToJoin = currentClanId;
				StartPendingRequest();
				// The request id is read from currentClanId at this moment; the callback then
				// records clanIdToJoin and clanToJoin as the player's alliance.
				Main.GetInstance().pm.JoinAlliance(currentClanId, "", (success) => {
						if(success) {
							// On success the player manager gets the clan object, id, name and
							// crest before the alliance window refreshes, so its UpdateUI and
							// RefreshAllianceView read the new membership.
							Main.GetInstance().pm.Alliance = clanToJoin;
							
							Main.GetInstance().pm.SetClanId2(clanIdToJoin);
							
							Main.GetInstance().pm.SetAllianceNameAndCrest(clanToJoin.clanName, clanToJoin.crest);

							Analytics.GetEvent<AllianceUserEvent>().Join(clanIdToJoin);
							QuestMgr.AddLifetimeStat(TagEnum.alliances_joined, 1);
							WinMgr.GetInstance().AllianceWin.SetBackButtonInactive();
							WinMgr.GetInstance().AllianceWin.UpdateUI();
							WinMgr.GetInstance().AllianceWin.RefreshAllianceView(clanIdToJoin, true);

							// Chat updates start only once the player manager reports a clan id
							// other than -1.
							if (Main.GetInstance().pm != null && Main.GetInstance().pm.GetClanId2() != -1) {
								Main.GetInstance().pm.StartChatUpdates();
							}

							AdjustManager.TrackEvent("ADJUST_EVENT_TOKEN");

							Debug.LogError("Join Alliance Success===========> "+Main.GetInstance().pm.id.id+"\t" + AdjustManager.GetAdId());
						}
						
						// Runs whether or not the join succeeded, so a failure still re-enables
						// the buttons.
						FinishPendingRequest();
                    });
			}
		}
		else
		{
			GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
		}
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_LeaveAlliance = null;
	    
    /// <summary>
    /// Uses the same pending and cooldown guards as JoinAlliance, but a passing click only opens a
    /// confirmation popup. The cooldown mark is set when the popup opens, and the leave request
    /// itself is sent in OnLeaveConfirmed.
    /// </summary>
    void  LeaveAlliance () {
        if (__Hitfix0_LeaveAlliance != null) {
            __Hitfix0_LeaveAlliance(this);
            return;
        }
		if(m_pendingRequest) {
			GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
			return;
		}

		if (m_lastButtonAction + 2 < Main.getTime())
		{
			m_lastButtonAction = Main.getTime();

			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_leave_confirmation_title");
			string desc = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_leave_confirmation_body");

			WinMgr.GetInstance().ShowOkCancelPopup(title, desc, OnLeaveConfirmed, null);
		}
		else
		{
			GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
		}
	}
	
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnGetAllianceListComplete = null;
	    
    /// <summary>
    /// Server callback for the suggested-list query; the rows are built over later frames by the
    /// coroutine.
    /// </summary>
    void OnGetAllianceListComplete (List<Clan2> clans) {
        if (__Hitfix0_OnGetAllianceListComplete != null) {
            __Hitfix0_OnGetAllianceListComplete(this, clans);
            return;
        }
        Main.GetInstance().StartCoroutine(_OnGetAllianceListComplete(clans));
        
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_PendingRequestTimeCheck = null;
	    
    /// <summary>
    /// Releases a pending request whose callback never arrived once MINOR_REQUEST_TIMEOUT_TIME has
    /// passed since StartPendingRequest. It is checked only when UpdateUI takes its full-refresh
    /// branch.
    /// </summary>
    void  PendingRequestTimeCheck () {
        if (__Hitfix0_PendingRequestTimeCheck != null) {
            __Hitfix0_PendingRequestTimeCheck(this);
            return;
        }
		if(m_pendingRequest && m_lastPendingRequest + GlobalVars.MINOR_REQUEST_TIMEOUT_TIME < Main.getTime())
		{
			FinishPendingRequest();
		}
	}
	
    private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_SetJoinButtonAlive = null;
	    
    /// <summary>
    /// Turns off the UIButton component when not alive and shows the ButtonDEAD sprite in every
    /// state; when alive it turns the component back on with green sprites. Nothing changes if
    /// joinButtonSprite is unassigned.
    /// </summary>
    void  SetJoinButtonAlive (bool isAlive) {
        if (__Hitfix0_SetJoinButtonAlive != null) {
            __Hitfix0_SetJoinButtonAlive(this, isAlive);
            return;
        }
		if(joinButtonSprite != null) {
			UIButton button = joinButton.GetComponent<UIButton>();
			
			button.enabled = isAlive;
			if(isAlive)
			{
				button.normalSprite = "ButtonGreen";
				button.hoverSprite = "ButtonGreen";
				button.pressedSprite = "ButtonGreen";
			}
			else
			{
				button.normalSprite = "ButtonDEAD";
				button.hoverSprite = "ButtonDEAD";
				button.pressedSprite = "ButtonDEAD";
			}
        }
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SetWarStatus = null;
	    
    /// <summary>
    /// Toggles the player's world-war participation. Without a constructed command post or a valid
    /// world-war layout it only shows an explanatory popup. Otherwise the popup's confirm action
    /// asks the server for the opposite of the current preference. The local preference, button
    /// colour, label state and checkbox change only when the server reports success.
    /// </summary>
    void  SetWarStatus () {
        if (__Hitfix0_SetWarStatus != null) {
            __Hitfix0_SetWarStatus(this);
            return;
        }
		
		EntityController ec =  Main.GetInstance().tagQuery.GetOne(TagEnum.command_post);
		// Any of the three conditions failing, including no command post being found, leads to the
		// explanation popup.
		if(ec == null || !ec.IsConstructed() || !Main.GetInstance().IsVaildWorldWarLayout()){
			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participation_missing_command_post_title");
			string body = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participation_missing_command_post_body");
			string ok = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
			
			WinMgr.GetInstance().ShowOkClosePopup(title, body, OnMissingCommandPostClosed, ok, null);
		}
		else
		{
			bool worldwarpref = Main.GetInstance().pm.GetWorldWarPreference();
			
			string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participation_title");
			string body = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participation_body");
			
			UIButton warStatus =  warStatusButton.GetComponent<UIButton>();
			// Currently opted out: confirming opts in and turns the button green with the checkbox
			// shown.
			if(!worldwarpref){
				string ok = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_button");
				string cancel =	Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_out");
				WinMgr.GetInstance().ShowGenericPopup(title, body,  () => {
					Main.GetInstance().GetServer().SetWorldWarCombatantPreference(Main.GetInstance().pm.GetClanId2(), Main.GetInstance().pm.GetPlayerID().id,
							true, (bool success) => {
							if(success)
							{
								Main.GetInstance().pm.SetWorldWarPreference(true);
								warStatus.normalSprite = "ButtonGreen";
								warStatus.hoverSprite = "ButtonGreen";
								warStatus.pressedSprite = "ButtonGreen";
								warStatusButtonLabel.SetUILableStatus(true);
								checkboxSprite.alpha = 1f;
								Analytics.GetEvent<WarUserEvent>().PlayerOptIn();
							}
                        });
				},ok, OnWarOptInCancelled ,cancel);
			}
			else
			{
				string ok = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_leave_button");
				string cancel =	Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_choose_participants_out");
				WinMgr.GetInstance().ShowGenericPopup(title, body,  () => {
						Main.GetInstance().GetServer().SetWorldWarCombatantPreference(Main.GetInstance().pm.GetClanId2(), Main.GetInstance().pm.GetPlayerID().id,
							false, (bool success) => {
							if(success)
							{
								Main.GetInstance().pm.SetWorldWarPreference(false);
								warStatus.normalSprite = "ButtonRed";
								warStatus.hoverSprite = "ButtonRed";
								warStatus.pressedSprite = "ButtonRed";
								warStatusButtonLabel.SetUILableStatus(false);
								checkboxSprite.alpha = 0f;
								Analytics.GetEvent<WarUserEvent>().PlayerOptOut();
							}
		                });
				},ok, OnWarOptOutCancelled ,cancel);
			}
		}
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ShowAllianceMembers = null;
	    
    /// <summary>
    /// Shows the member list, title and member-mode buttons and hides the war-history widgets. It
    /// is the inverse of ShowWarHistory, and UpdateUI calls it on every full refresh.
    /// </summary>
    void  ShowAllianceMembers () {
        if (__Hitfix0_ShowAllianceMembers != null) {
            __Hitfix0_ShowAllianceMembers(this);
            return;
        }
        myAllianceSlotContainer.SetActive(true);
        titleFrame.SetActive(true);
        warHistoryButton.SetActive(true);
        warHistoryContainer.SetActive(false);
        warHistoryBackButton.SetActive(false);
        worldWarHistoryTitleLabel.gameObject.SetActive(false);
        leaveButton.SetActive(true);
        warStatusButton.SetActive(true);
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ShowLoadingAnimation = null;
	    
    /// <summary>
    /// Shows the saving animation only once per pair; m_showingLoadAnimation stops a second call
    /// from stacking another.
    /// </summary>
    public void ShowLoadingAnimation () {
        if (__Hitfix0_ShowLoadingAnimation != null) {
            __Hitfix0_ShowLoadingAnimation(this);
            return;
        }
        if (!m_showingLoadAnimation)
        {
            WinMgr.GetInstance().ShowSavingAnimation();

            m_showingLoadAnimation = true;
        }        
	}
	
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ShowWarHistory = null;
	    
    /// <summary>
    /// Swaps to the history sub-panel and requests history for the player's own clan id from the
    /// player manager, not for currentClanId. The rows appear when OnWarHistoryLoaded runs.
    /// </summary>
    void  ShowWarHistory () {
        if (__Hitfix0_ShowWarHistory != null) {
            __Hitfix0_ShowWarHistory(this);
            return;
        }
        myAllianceSlotContainer.SetActive(false);
        titleFrame.SetActive(false);
        warHistoryButton.SetActive(false);
        warHistoryContainer.SetActive(true);
        warHistoryBackButton.SetActive(true);
        worldWarHistoryTitleLabel.gameObject.SetActive(true);
        leaveButton.SetActive(false);
        warStatusButton.SetActive(false);
        
        int clanID = Main.GetInstance().pm.GetClanId2();
        Main.GetInstance().GetServer().GetWorldWarHistory(clanID, OnWarHistoryLoaded);
    }

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StartPendingRequest = null;
	    
    /// <summary>
    /// Marks a request as in flight, stamps its start time for PendingRequestTimeCheck and greys
    /// out the join button. The leave button only gets dead sprites, so it can still be clicked;
    /// LeaveAlliance then rejects the click through m_pendingRequest.
    /// </summary>
    void  StartPendingRequest () {
        if (__Hitfix0_StartPendingRequest != null) {
            __Hitfix0_StartPendingRequest(this);
            return;
        }
		m_pendingRequest = true;
		m_lastPendingRequest = Main.getTime();
		SetJoinButtonAlive(false);
		
		if(leaveButtonSprite != null) {
			UIButton button = leaveButton.GetComponent<UIButton>();
			
			button.normalSprite = "ButtonDEAD";
			button.hoverSprite = "ButtonDEAD";
			button.pressedSprite = "ButtonDEAD";
        }
	}
	
    private static XLua.__Gen_Hotfix_Delegate155 __Hitfix0_UpdateUI = null;
	    
    /// <summary>
    /// If the war-history panel is open and the same clan is asked for again, only the back button
    /// is re-shown and the history stays as it is. Any other call rebuilds the view. Id -1 requests
    /// the suggested list and shows allianceFalse. Any other id blanks the detail view, hides its
    /// buttons, shows allianceTrue at once and fills it when the member-list reply arrives.
    /// </summary>
    public void UpdateUI (int clanId, bool reload = true) {
        if (__Hitfix0_UpdateUI != null) {
            __Hitfix0_UpdateUI(this, clanId, reload);
            return;
        }
        Debug.Log("currentClanId: "+ currentClanId + "\t clanid: " + clanId + "\t warHistoryContainer:" + warHistoryContainer.activeSelf);
        bool cond = (warHistoryContainer.activeSelf && currentClanId == clanId);
        if (cond) {
            warHistoryBackButton.SetActive(true);
        }
        else {
            ShowAllianceMembers();
		
            // Runs before any new request, so a stale pending flag cannot keep the join button
            // dead across refreshes.
            PendingRequestTimeCheck();
		
            // Label init 
            joinTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_title");
            leaveButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_leave_button");
            joinButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_join_button");
            totalAlliesTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_total_allies");
            languageTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_language");
            rulesTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_rules");
            minGloryTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_minimum_glory");
            totalGloryTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_total_glory");
		
            // Set before either request is sent, so the reply callbacks can compare against the
            // newest id.
            currentClanId = clanId;
            if(clanId == -1)
            {
                ClearSuggestedSlots();
			
                GetAlliancesListTELRILIOParameters parameters = new GetAlliancesListTELRILIOParameters();
                parameters.SetPrivacy(GetAlliancesListTELRILIOParameters.Privacy.PUBLIC);
                // The query is limited to public clans, to clans under
                // GlobalVars.SuggestedAllianceMemberCutoff members, and to clans whose rating
                // requirement fits the player's current rating.
                parameters.SetMaxMemberCount(GlobalVars.SuggestedAllianceMemberCutoff);
                parameters.SetRatingRequirement((int)Main.GetInstance().psm.rating);

                // Cleared again at the end of AddSuggestedSlots.
                m_viewRefreshing = true;

                ShowLoadingAnimation();

                Main.GetInstance().GetServer().GetAlliancesList(parameters, OnGetAllianceListComplete);
			
                allianceFalse.SetActive(true);
                allianceTrue.SetActive(false);
            }
            else
            {
                // Everything is hidden and blanked first, so nothing from the previously shown
                // clan stays visible while the reply is on its way.
                leaveButton.SetActive(false);
                joinButton.SetActive(false);
                warHistoryButton.SetActive(false);
                warStatusButton.SetActive(false);
                warHistoryBackButton.SetActive(false);
                ClearMySlots();
			
                allianceNameLabel.text = string.Empty;
                mottoLabel.text = string.Empty;
                descLabel.text = string.Empty;
                totalGloryLabel.text = string.Empty;
                minimumGloryLabel.text = string.Empty;
                rulesLabel.text = string.Empty;
                languageLabel.text = string.Empty;
                alliesLabel.text = string.Empty;
                Main.GetInstance().GetServer().GetAllianceMembers(clanId,  (Alliance alliance) =>
                {
                    if (alliance != null)
                    {
                        // Stale-reply guard. Example: UpdateUI(5) followed by UpdateUI(8) before
                        // clan 5 answers leaves currentClanId at 8, so the reply for 5 changes
                        // nothing.
                        if (currentClanId == clanId)
                        {
                            if(alliance.info != null)
                            {
                                currentClan = alliance.info;
                            }
						
                            // init my alliance member list
                            if(alliance.members != null)
                            {
							
                                if(currentClanId == clanId)
                                {
                                    // Clears again because another reply for the same clan may
                                    // have filled the list after the clear made when the request
                                    // was sent.
                                    ClearMySlots();
                                }
							
                                // Defaults to ALLY when the player is not among the members; the
                                // rank is passed to every row, along with the player id, so each
                                // row knows who is viewing it.
                                AllianceRank playerRank = AllianceRank.ALLY;
                                int playerID = Main.GetInstance().pm.GetPlayerID().id;
                                foreach(ClanMember p in alliance.members)
                                {
                                    if(p.id.id == playerID)
                                    {
                                        playerRank = Enums.Str2Enum<AllianceRank>(p.rank);
                                        break;
                                    }
                                }
							
                                // Rows are numbered from 1, and the number is both the GameObject
                                // name and the index given to the row.
                                int it_num = 1;
                                foreach(ClanMember p in alliance.members)
                                {
                                    GameObject listItem = NGUITools.AddChild(myAllianceSlotContainer, myAllianceSlot);
                                    listItem.name = it_num.ToString();
                                    AllianceSlotController slotController = listItem.GetComponent<AllianceSlotController>();
                                    slotController.Init(p, it_num, playerID, playerRank);
                                    NGUITools.SetActive(listItem, true);
                                    it_num++;
								
                                    // The grid is re-laid out and the scroll view reset after each
                                    // row is added, so the list stays positioned while it grows.
                                    myAllianceSlotContainer.GetComponent<UIGrid>().repositionNow = true;
                                    myAllianceSlotContainer.GetComponent<UIScrollView>().ResetPosition();
                                }
							
                                myAllianceSlotContainer.GetComponent<UIGrid>().sorting = UIGrid.Sorting.None;
                            }
						
                            currentClanGloryRequirement = alliance.info.ratingRequirement;
                            currentClanPrivacy = alliance.info.privacy;
                            // Button visibility: with the gate repaired, a player in no clan who
                            // meets the requirement sees Join. In this clan the player sees Leave,
                            // plus the war buttons when GlobalVars.worldWarEnabled is set. In
                            // another clan and meeting the requirement, all buttons are hidden and
                            // Join is disabled. In the remaining cases the buttons stay hidden
                            // from the earlier reset.
                            int playerClanId = Main.GetInstance().pm.GetClanId2();
                            if (Util.HasRepairedAllianceGate())
                            {
                                if (playerClanId == -1)
                                {
                                    if (Main.GetInstance().psm.rating >= currentClanGloryRequirement)
                                    {
                                        leaveButton.SetActive(false);
                                        joinButton.SetActive(true);
                                        warHistoryButton.SetActive(false);
                                        warStatusButton.SetActive(false);
                                        warHistoryBackButton.SetActive(false);
                                    }
                                }
                                else if (playerClanId == clanId)
                                {
                                    leaveButton.SetActive(true);
                                    joinButton.SetActive(false);
                                    warHistoryButton.SetActive(GlobalVars.worldWarEnabled);
                                    warStatusButton.SetActive(GlobalVars.worldWarEnabled);
                                    warHistoryBackButton.SetActive(false);
                                }
                                else if (Main.GetInstance().psm.rating >= currentClanGloryRequirement)
                                {
                                    leaveButton.SetActive(false);
                                    joinButton.SetActive(false);
                                    SetJoinButtonAlive(false);
                                    warHistoryButton.SetActive(false);
                                    warStatusButton.SetActive(false);
                                    warHistoryBackButton.SetActive(false);
                                }
                            }
                            else
                            {
                                leaveButton.SetActive(false);
                                joinButton.SetActive(false);
                                warHistoryButton.SetActive(false);
                                warStatusButton.SetActive(false);
                                warHistoryBackButton.SetActive(false);
                            }
		
                            //alliance view
                            alliesLabel.text = alliance.members.Count.ToString();
                            allianceNameLabel.text = Util.TotallyUnEscape(alliance.info.clanName);
                            // Replaces the inspector value of allianceCrestSprite with the sprite
                            // found at BannerPanel/CrestSprite under allianceTrue.
                            allianceCrestSprite = allianceTrue.transform.Find("BannerPanel/CrestSprite").GetComponent<UISprite>();
                            allianceCrestSprite.SetUISpriteNameUsingXmlId("alliance_crest_" + alliance.info.crest, false);
                            mottoLabel.text = Util.TotallyUnEscape(alliance.info.motto);
                            descLabel.text = Util.TotallyUnEscape(alliance.info.description);
                            totalGloryLabel.text = NumericFormatter.ToDelimitedString(alliance.info.rating);
                            minimumGloryLabel.text = NumericFormatter.ToDelimitedString(currentClanGloryRequirement);
                            rulesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_type_" + currentClanPrivacy.ToLower());
                            languageLabel.text = Util.UnicodeUnEscape(alliance.info.language);
                            // The suffix is appended only when clean is true, so the key looked up
                            // is always the "_true" form.
                            if (alliance.info.clean)
                            {
                                languageLabel.text += " - " + Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_clean_" + alliance.info.clean.ToString().ToLower());
                            }

                            // Shows the player's current world-war preference with the same
                            // colours, label state and checkbox alpha that SetWarStatus sets after
                            // a change.
                            UIButton warStatus =  warStatusButton.GetComponent<UIButton>();
                            if(Main.GetInstance().pm.GetWorldWarPreference())
                            {
                                warStatusButtonLabel.SetUILableStatus(true);
                                warStatus.normalSprite = "ButtonGreen";
                                warStatus.hoverSprite = "ButtonGreen";
                                warStatus.pressedSprite = "ButtonGreen";
                                checkboxSprite.alpha = 1f;
                            }
                            else
                            {
                                warStatusButtonLabel.SetUILableStatus(false);
                                warStatus.normalSprite = "ButtonRed";
                                warStatus.hoverSprite = "ButtonRed";
                                warStatus.pressedSprite = "ButtonRed";
                                checkboxSprite.alpha = 0f;
                            }
                        }
                    }
                });
			
                // Runs right after the request is sent, before the reply, so the blank detail view
                // is what shows until it is filled.
                allianceFalse.SetActive(false);
                allianceTrue.SetActive(true);
            }
        }
    }
	    
        private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnLeaveButtonClick = null;
	    
        /// <summary>
        /// Click handlers assigned in Init; each one only forwards to the matching action method.
        /// </summary>
        void OnLeaveButtonClick (UnityEngine.GameObject go ) {
	        if (__Hitfix0_OnLeaveButtonClick != null) {
                __Hitfix0_OnLeaveButtonClick(this, go);
                return;
            }
            LeaveAlliance();
	    }

        private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnJoinButtonClick = null;
	    
        void OnJoinButtonClick (UnityEngine.GameObject go ) {
	        if (__Hitfix0_OnJoinButtonClick != null) {
                __Hitfix0_OnJoinButtonClick(this, go);
                return;
            }
            JoinAlliance();
	    }

        private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnWarHistoryButtonClick = null;
	    
        void OnWarHistoryButtonClick (UnityEngine.GameObject go ) {
	        if (__Hitfix0_OnWarHistoryButtonClick != null) {
                __Hitfix0_OnWarHistoryButtonClick(this, go);
                return;
            }
            ShowWarHistory();
	    }

        private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnWarHistoryBackButtonClick = null;
	    
        void OnWarHistoryBackButtonClick (UnityEngine.GameObject go ) {
	        if (__Hitfix0_OnWarHistoryBackButtonClick != null) {
                __Hitfix0_OnWarHistoryBackButtonClick(this, go);
                return;
            }
            ShowAllianceMembers();
	    }

        private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnWarStatusButtonClick = null;
	    
        void OnWarStatusButtonClick (UnityEngine.GameObject go ) {
	        if (__Hitfix0_OnWarStatusButtonClick != null) {
                __Hitfix0_OnWarStatusButtonClick(this, go);
                return;
            }
		    SetWarStatus();
	    }

        private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnJoinRequestEntered = null;
	    
        /// <summary>
        /// Gets the text typed in the private-clan join popup. Special characters are escaped first
        /// and then Unicode-escaped before the request goes out. The clan id is read from
        /// currentClanId when the text is submitted, not when the join button was clicked.
        /// </summary>
        void OnJoinRequestEntered (System.String body ) {
	        if (__Hitfix0_OnJoinRequestEntered != null) {
                __Hitfix0_OnJoinRequestEntered(this, body);
                return;
            }
			// Escape special characters
			body = Util.EscapeStringValue(body);
			body = Util.UnicodeEscape(body);
			StartPendingRequest();
			Main.GetInstance().pm.JoinAlliance(currentClanId, body, OnJoinRequestSent);
	    }

        private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnLeaveConfirmed = null;
	    
        /// <summary>
        /// Confirm action of the leave popup; the pending state set here is cleared in
        /// OnLeaveAllianceComplete.
        /// </summary>
        void OnLeaveConfirmed () {
	        if (__Hitfix0_OnLeaveConfirmed != null) {
                __Hitfix0_OnLeaveConfirmed(this);
                return;
            }
			StartPendingRequest();
			Main.GetInstance().pm.LeaveAlliance(OnLeaveAllianceComplete);
	    }

        private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnMissingCommandPostClosed = null;
	    
        /// <summary>
        /// No-op callbacks handed to the popups, so closing or cancelling a popup does nothing
        /// unless a delegate is assigned.
        /// </summary>
        static void OnMissingCommandPostClosed () {
	        if (__Hitfix0_OnMissingCommandPostClosed != null) {
                __Hitfix0_OnMissingCommandPostClosed();
                return;
            }
	    }

        private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnWarOptInCancelled = null;
	    
        static void OnWarOptInCancelled () {
	        if (__Hitfix0_OnWarOptInCancelled != null) {
                __Hitfix0_OnWarOptInCancelled();
                return;
            }
	    }

        private static XLua.__Gen_Hotfix_Delegate18 __Hitfix0_OnWarOptOutCancelled = null;
	    
        static void OnWarOptOutCancelled () {
	        if (__Hitfix0_OnWarOptOutCancelled != null) {
                __Hitfix0_OnWarOptOutCancelled();
                return;
            }
	    }

        private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_OnWarHistoryLoaded = null;
	    
        /// <summary>
        /// Destroys the old history rows, then adds one row per entry, named from 1 in list order,
        /// and re-lays out the grid and scroll view once after the loop. An empty list leaves the
        /// container empty.
        /// </summary>
        void OnWarHistoryLoaded (System.Collections.Generic.List<WorldWarHistoryData> worldWarHistory ) {
	        if (__Hitfix0_OnWarHistoryLoaded != null) {
                __Hitfix0_OnWarHistoryLoaded(this, worldWarHistory);
                return;
            }
            Util.DestroyChildren(warHistoryContainer, true);
            
            int index = 1;
            foreach (WorldWarHistoryData history in worldWarHistory)
            {
                GameObject warHistoryItem = NGUITools.AddChild(warHistoryContainer, warHistorySlot);
                warHistoryItem.name = index.ToString();
                AllianceWarHistorySlotController warHistorySlotController = warHistoryItem.GetComponent<AllianceWarHistorySlotController>();
                warHistorySlotController.Init(history);
                NGUITools.SetActive(warHistoryItem, true);

                index++;
            }
            
            warHistoryContainer.GetComponent<UIGrid>().repositionNow = true;
            warHistoryContainer.GetComponent<UIScrollView>().ResetPosition();
	    }

        private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_OnJoinRequestSent = null;
	    
        /// <summary>
        /// Clears the pending state whatever the result, then reloads world-war data from the
        /// server unless the world-war config is in debug mode.
        /// </summary>
        void OnJoinRequestSent (System.Boolean success ) {
	        if (__Hitfix0_OnJoinRequestSent != null) {
                __Hitfix0_OnJoinRequestSent(this, success);
                return;
            }
						FinishPendingRequest();
						
						if(!Main.GetInstance().worldWarMgr.GetConfig().debugMode)
						{
							Main.GetInstance().worldWarMgr.ServerLoadData();
						}
	    }

        private static XLua.__Gen_Hotfix_Delegate95 __Hitfix0_OnLeaveAllianceComplete = null;
	    
        /// <summary>
        /// On success it refreshes the alliance window, switches this view back to the suggested
        /// list with UpdateUI(-1) and tells the world-war manager the player left. On failure it
        /// only clears the pending state.
        /// </summary>
        void OnLeaveAllianceComplete (System.Boolean bo ) {
	        if (__Hitfix0_OnLeaveAllianceComplete != null) {
                __Hitfix0_OnLeaveAllianceComplete(this, bo);
                return;
            }
					if(bo) {
                        WinMgr.GetInstance().AllianceWin.UpdateUI();
                        UpdateUI(-1);
                        FinishPendingRequest();

                        Main.GetInstance().worldWarMgr.LeaveAlliance();
                    }
					else
					{
						FinishPendingRequest();
					}
	    }
	}
