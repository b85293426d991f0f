/*
 * Runs the combat-select window: it waits for the player and campaign managers, wires its buttons,
 * and shows either the current campaign or the world map depending on town age. An opponent search
 * goes through FindNextMatch, which checks age, an active treaty and the combat-move cost, then
 * either asks the server for a batch of candidates or reuses the cached m_possibleMatches. It
 * hands that list to _FindNextMatch, which picks one at random and starts the attack. GlobalVars
 * flags such as inFindingNextMatch and noOpponentFound are shared across these calls and block a
 * second search while one runs. m_excludedPlayers is created in _Init, so Init must finish before
 * any search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using XLua;
[Hotfix]
public class CombatSelectWinController : MonoBehaviour
{
	/// <summary>
	/// Gem price of attacking your own base; it is shown in attackSelfCostLabel and checked against
	/// GEMS before the attack starts.
	/// </summary>
	public const int attackSelfCost = 10;
	EntityController ec;
	public GameObject closeButton;
	public GameObject attackSelfButton;
	public UILabel attackSelfCostLabel;
	public GameObject singlePlayerWin;
	public WorldMapWinController worldMapWin;
	public GameObject gotoWorldMapButton;
	public GameObject campaignsContainer;
	public GameObject campaignAdvanceWin;
	public CampaignAdvanceWinController campaignAdvanceWinCntrlr;
	public UILabel campaignRewardLabel;
	CampaignMgr m_campaignMgr;
	/// <summary>
	/// Set false at the start of each search in FindNextMatch and true once _FindNextMatch starts
	/// an attack, so a second call in the same search does nothing.
	/// </summary>
	bool m_matchFound;
	/// <summary>
	/// Ids already offered during the current search session; they are passed to FindPeopleToAttack
	/// so the server skips them, and are cleared only when a new session begins.
	/// </summary>
	List<int> m_excludedPlayers;
	/// <summary>
	/// Opponent offered last; its server-side attack lock is released before the next one is
	/// picked.
	/// </summary>
	PlayerStatusModel m_lastPlayer;
	bool m_isInitialized;
	bool m_isInitializing;
	/// <summary>
	/// Cached candidate batch from the server; each pick removes one, and the server is queried
	/// again only once the batch is empty.
	/// </summary>
	List<PlayerStatusModel> m_possibleMatches;

	/// <summary>
	/// A null list means the server query gave no result and an empty list means nobody was found;
	/// the two cases pick different error messages in the else branch.
	/// </summary>
	void _FindNextMatch(List<PlayerStatusModel> list , bool first = false)
	{

		if(list != null && list.Count > 0 && !m_matchFound){
			PlayerModel pm = Main.GetInstance().pm;
			int currentCombatMoves = pm.GetTotalStat(GlobalVars.nextMatchCostKey);
			int currentCombatMovesCap = pm.GetTotalMaxStat(GlobalVars.nextMatchCostKey);
			// The cost is charged before picking, so the stats read just above are the values
			// before the charge, and those are what SpendEvent reports.
			pm.OnFindNextMatch(pm.GetNextMatchCost());
			if(m_lastPlayer != null){
				Main.GetInstance().GetServer().UnlockPeopleForAttack( new List<int>{ m_lastPlayer.playerId.id }, 
					()=>{
					}
				);
			}
			// Picks a random index into the list and removes that entry from the shared cache;
			// with 3 candidates, this press uses one and the next press draws from the 2 left.
			int idx = Util.RandomRange(0, list.Count);
			m_lastPlayer = list[idx];
			list.Remove(m_lastPlayer);
			m_excludedPlayers.Add(m_lastPlayer.playerId.id);
			GlobalVars.jalrerexPlayer = m_lastPlayer.isBot;
			GlobalVars.jalrerexPlayerID = m_lastPlayer.playerId.id;

			Analytics.Platform.BattleFunnelPveEvent("match_found",m_lastPlayer.playerId.id.ToString());
			DBG.AddEventHistory("match_found: "+m_lastPlayer.playerId.id.ToString());

			Main.GetInstance().StartPlayerAttack(m_lastPlayer.playerId, m_lastPlayer.rating_delta, m_lastPlayer, false, m_lastPlayer.loss_rating_delta, string.Empty);
			m_matchFound = true;
			string sub_action_str = first ? "find_first_match" : "find_next_match";
			AudioMgr.Stream(TagEnum.search_for_battle_music) ;
			Analytics.Platform.SpendEvent(
				sub_action_str,
				"battle",
				m_lastPlayer.playerId.id.ToString(),
				GlobalVars.nextMatchCostKey,
				pm.GetNextMatchCost(),
				string.Empty,
				0,
				1,
				currentCombatMoves,
				currentCombatMovesCap);
		}
		else if(!m_matchFound){
			// Reached with a null or empty list: the search ends, only a non-null list sends the
			// no-opponent analytics event, and the player is returned home.
			GlobalVars.inFindingNextMatch = false;
			GlobalVars.noOpponentFound = true;
			if(list != null){
				Analytics.Platform.BattleFunnelPvpEvent("no_opponent_found", -1, false);
			}

			WinMgr.GetInstance().PrepareUIForDefaultPlay();

			string message;
			if(list != null){
				message = UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("combat_no_opponent") + UIMarkup.endMarkup;
			}else{
				message = UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("error_matchmaking_down_body") + UIMarkup.endMarkup;
			}

			// The message is posted 2 seconds later, and only after the return home, so it isn't
			// lost in the scene change.
			System.Action addMessage = () => {
				Util.WaitSeconds(2.0f, () => { GlobalMessage.Add(message); } );
			} ;

			if(Main.GetInstance().IsAtPeacefulHome())
				addMessage();
			else
				Main.GetInstance().GoHomeFromBattle(addMessage);

			// Re-enters the world that FindNextMatch left with LeaveWorld before the query.
			WinMgr.GetInstance().loadinGlobeWin.EnterWorld(
				()=>{
				}
			);
		}
	}

	IEnumerator _Init()
	{

		// Polls once per frame until both managers exist, because everything below reads from
		// them.
		while(Main.GetInstance().pm == null || Main.GetInstance().campaignMgr == null)
			yield return 0;

		m_campaignMgr = Main.GetInstance().campaignMgr;
		campaignRewardLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_complete_reward");

		// The world map's find-match button goes through FindNextMatchButtonCallback, so it gets
		// the same matchmaking-down and already-searching checks.
		UIEventListener.Get(worldMapWin.findNewMatchNode.selectButton).onClick += (go) => {
			FindNextMatchButtonCallback();
		};

		WinMgr.ModalInitHelper(gameObject, closeButton, OnClose);

		if(attackSelfCostLabel != null)
			attackSelfCostLabel.text = NumericFormatter.ToDelimitedString(attackSelfCost) + UIMarkup.gemsIcon;

		if(attackSelfButton != null)
		{
			UIEventListener.Get(attackSelfButton).onClick += (go) =>
			{
				DBG.AddEventHistory("attack_self_click");
				// Below attackSelfCost gems only a not-enough message is shown; otherwise the gems
				// are deducted, both windows are hidden and an attack starts against the player's
				// own id and status model.
				if( Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS) < attackSelfCost )
				{
					object[] args = { UIMarkup.errorColor, UIMarkup.endMarkup, UIMarkup.GetResourceTextIcon(TagEnum.GEMS), UIMarkup.errorColor, UIMarkup.endMarkup };
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_not_enough"), args));  
				}
				else
				{
					Main.GetInstance().pm.SimSubtract( TagEnum.GEMS, attackSelfCost );
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, attackSelfCost);
					singlePlayerWin.SetActive(false);
					WinMgr.GetInstance().SetActiveAnimated(gameObject, false);

					UnityEngine.Debug.LogError("_Init_c__Iterator6E");
					Main.GetInstance().StartPlayerAttack(Main.GetInstance().player.id, null, Main.GetInstance().psm, false, 0, string.Empty);
				} 
			};
		}

		m_excludedPlayers = new List<int>();

		// Initializes the world map only if it has neither finished nor started initializing, so
		// it is not wired twice.
		if(worldMapWin != null && !worldMapWin.IsInitialized() && !worldMapWin.IsInitializing())
			worldMapWin.Init();

		if(gotoWorldMapButton != null)
			UIEventListener.Get(gotoWorldMapButton).onClick += (go) =>
			{
				if(worldMapWin != null)
					worldMapWin.gameObject.SetActive(true);
			};

		// Set last, so IsInitialized reports true only after every listener above is attached.
		m_isInitialized = true;
	}
		
	void Awake()
	{
		m_possibleMatches = new List<PlayerStatusModel>();
	}

	/// <summary>
	/// Clears this window's initializing flag and passes the cancel on to the world map.
	/// </summary>
	public void CancelInitializing()
	{
		m_isInitializing = false;
		if(worldMapWin != null)
		{
			worldMapWin.CancelInitializing();
		}
	}

	void ClearTreaty()
	{
		PlayerStatusModel psm = Main.GetInstance().player.GetPlayerStatusModel();

		// Bonus is the shield minutes left divided by the stat, clamped to 1 through
		// peaceTreatyCancelBonusMax; for example 90 minutes with a stat of 30 gives 3, and 10
		// minutes gives 0, which is raised to 1.
		if(Main.GetInstance().pm.GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_BONUS_EARNED) > 0)
		{
			int remaining_minu = (int)((psm.shieldEndTime - Main.getTime())/60d);
			int bonus = remaining_minu / Main.GetInstance().pm.GetTotalStat(TagEnum.PEACE_TREATY_CANCEL_BONUS_EARNED);	//根据剩余时间，决定获得的奖励。
			UnityEngine.Debug.Log("this is my bonus: " + bonus);
			int max = GlobalVars.peaceTreatyCancelBonusMax;
			if(bonus > max)
				bonus = max;
			if(bonus < 1)
				bonus = 1;

			Main.GetInstance().pm.SimAdd(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS, bonus);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.PEACE_TREATY_CANCEL_ATTACK_BONUS, bonus, BgAnalysis.GETRESON.NONE);
		}
		// Ends the shield now, saves it and updates the HUD, then starts the search again; that
		// FindNextMatch call begins a fresh session because every treaty path clears
		// inFindingNextMatch first.
		psm.shieldEndTime = Main.getTime();
		psm.shieldHidden = false;
		PlayerStatusQuery.Update(psm);
		Analytics.Platform.ShieldEvent("off", "attack");
		WinMgr.GetInstance().hudWin.SetShieldEndTime(psm.shieldEndTime);
		FindNextMatch();
	}

	void DebugBridgeLogMatches(List<PlayerStatusModel> matches)
	{
	}

	/// <summary>
	/// Matches child GameObject names against the enum name; returns null when no child matches.
	/// </summary>
	public CampaignWinController FindCurrentCampaignWinController( TagEnum currentCampaign )
	{
		for(int i = 0; i < campaignsContainer.transform.childCount; ++i)
		{
			GameObject campaignGo = campaignsContainer.transform.GetChild(i).gameObject;
			if(campaignGo.name == currentCampaign.ToString())
			{
				return campaignGo.GetComponent<CampaignWinController>();
			}
		}

		return null;
	}

	/// <summary>
	/// With first set, attack blessings are stored once before any checks.
	/// </summary>
	public void FindNextMatch( bool first = false)
	{
		if(m_possibleMatches == null)
			m_possibleMatches = new List<PlayerStatusModel>();
		if(first)
		{
			Main.GetInstance().pm.StoreAttackBlessings();
		}
		GlobalVars.noOpponentFound = false;
		// When no search is running, exclusions, cached candidates and the last opponent are
		// reset; FindNextMatchButtonCallback sets the flag beforehand, so it skips this reset.
		if(!GlobalVars.inFindingNextMatch)
		{
			m_excludedPlayers.Clear();
			m_possibleMatches.Clear();
			m_lastPlayer = null;
		}
		GlobalVars.inFindingNextMatch = true;
		PlayerModel pm = Main.GetInstance().pm;
		if( pm.GetAge() < (int)TownState.Age3 )
		{
			string message = UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("combat_age_required") + UIMarkup.endMarkup;
			GlobalMessage.Add(message);  
			GlobalVars.inFindingNextMatch = false;
		}
		else
		{
			// If the player has an active treaty, ask them if they want to turn it off to look for matches.
			PlayerStatusModel psm = Main.GetInstance().player.GetPlayerStatusModel();
			// A visible treaty asks the player first and only the Yes path runs ClearTreaty; a
			// hidden treaty is cleared without asking. Both paths end this call with the search
			// flag cleared.
			if(psm.shieldEndTime - Main.getTime() > 0)
			{
				if(!psm.shieldHidden)
				{
					string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_treaty_title");
					string message = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_treaty_cancel");
					WinMgr.GetInstance().ShowYesNoPopup(title, message, ClearTreaty);
				}
				else
				{
					GlobalVars.inFindingNextMatch = false;
					ClearTreaty();
					return;
				}
				GlobalVars.inFindingNextMatch = false;
				return;
			}
			int currentCombatMoves = pm.GetTotalStat(GlobalVars.nextMatchCostKey);
			// Asks the player to buy only the shortfall, so 2 moves against a cost of 5 asks for
			// 3, and a successful purchase calls FindNextMatch again.
			if( currentCombatMoves < pm.GetNextMatchCost() )
			{
				WinMgr.GetInstance().ShowResourceBuyPopup( pm.GetNextMatchCost() - currentCombatMoves, 
					GlobalVars.nextMatchCostKey, "battle", "find_match", 0,
					delegate() { FindNextMatch(); } );
				GlobalVars.inFindingNextMatch = false;
				return;
			}
			WinMgr.GetInstance().loadinGlobeWin.LeaveWorld(
				()=>{
				}
			);

			singlePlayerWin.SetActive(false);
			WinMgr.GetInstance().SetActiveAnimated(gameObject, false);
			Main.GetInstance().SetMainCameraRender(true);
			m_matchFound = false;
			// Queries the server only when the cache is empty; the reply is dropped while a reset
			// or an idle or AFK state is flagged, so no attack starts then.
			if(m_possibleMatches == null || m_possibleMatches.Count <= 0)
			{
				DebugBridgeLogMatches(m_possibleMatches);
				m_lastPlayer = null;
				PlayerStatusQuery.FindPeopleToAttack(m_excludedPlayers, GlobalVars.matchmakingLowerStep, GlobalVars.matchmakingUpperStep, 
					(playerStatusModels)=>{
						if(!GlobalVars.isResetting && !GlobalVars.isPossiblyIdle && !GlobalVars.isPossiblyAFK)
						{
							m_possibleMatches = playerStatusModels;
							_FindNextMatch(m_possibleMatches, first);
						}
				} 
				);

			}
			else
			{
				_FindNextMatch(m_possibleMatches, first);
			}
		}
	}

	/// <summary>
	/// When matchmaking is down, only a popup is shown; otherwise a press while a search is already
	/// running does nothing.
	/// </summary>
	public void FindNextMatchButtonCallback()
	{
		if(GlobalVars.matchmakingUnavailable)
		{
			WinMgr.GetInstance().ShowOkClosePopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("error_matchmaking_down_title"),
				Main.GetInstance().miscMessagesMgr.GetWithLoc("error_matchmaking_down_body"), () => { }, Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"));
		}
		else if(!GlobalVars.inFindingNextMatch)
		{
			GlobalVars.inFindingNextMatch = true;
			Main.GetInstance().StartTrackingLoadTime("find_opponent", true, false);
			Analytics.Platform.BattleFunnelPvpEvent("find_opponent", -1, false);
			FindNextMatch(true);
			DBG.AddEventHistory("find next match click");
		}
	}

	/// <summary>
	/// Hides the window and both sub-windows and turns main camera rendering back on.
	/// </summary>
	public void Hide()
	{
		Main.GetInstance().SetMainCameraRender(true);
		singlePlayerWin.SetActive(false);
		worldMapWin.gameObject.SetActive(false);
		WinMgr.GetInstance().SetActiveAnimated(gameObject, false);
	}

	/// <summary>
	/// The coroutine runs on Main, so it does not depend on this window's GameObject being active.
	/// </summary>
	public void Init()
	{
		m_isInitializing = true;
		Main.GetInstance().StartCoroutine(_Init());
	}

	public bool IsInitialized()
	{
		return m_isInitialized;
	}

	public bool IsInitializing()
	{
		return m_isInitializing;
	}

	void OnClose()
	{
		Main.GetInstance().ShowMainCameraRender();
		worldMapWin.CloseDetailWins();
	}

	/// <summary>
	/// Keeps WinMgr's list of open windows in step with this window's active state; OnEnable adds
	/// it.
	/// </summary>
	void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}

	public void OnEnable()
	{
		WinMgr.GetInstance().AddOpenedWindow(gameObject);
	}

	/// <summary>
	/// Leaves only the child whose name equals currentCampaign active and hides all the others.
	/// </summary>
	void SetCurrentCampaignVisible( string currentCampaign )
	{
		for(int i = 0; i < campaignsContainer.transform.childCount; ++i)
		{
			GameObject campaignGo = campaignsContainer.transform.GetChild(i).gameObject;
			if(campaignGo.name == currentCampaign)
				campaignGo.SetActive(true);
			else
				campaignGo.SetActive(false);
		}
	}

	public void Show()
	{
		// Ignored while a search or an attack start is in progress. Below Age3 the campaign view
		// is filled in after the open animation; from Age3 the world map is shown with its scroll
		// reset.
		if(!GlobalVars.inFindingNextMatch && !GlobalVars.inStartPlayerAttack)
		{
			WinMgr.GetInstance().CloseUIs();
			Main.GetInstance().GameInput.OnOpenWindow();
			singlePlayerWin.SetActive(false);
			worldMapWin.gameObject.SetActive(false);
			PlayerModel pm = Main.GetInstance().pm;
			pm.ClearUnseenBattleNotifs();
			Main.GetInstance().SavePlayerModel();

			worldMapWin.gameObject.GetComponent<BaseDragMove<CampaignConfig>>().Refresh();

			if(pm.GetAge() < (int)TownState.Age3)
			{
				System.Action toShowWorldMap = () => { 
					singlePlayerWin.SetActive(true);
					UpdateUI(false);
				} ;

				WinMgr.GetInstance().SetActiveAnimated(WinMgr.GetInstance().combatSelectWin.gameObject, true, toShowWorldMap);
			}
			else
			{
				System.Action toShowWorldMap = () => { 
					singlePlayerWin.gameObject.SetActive(true);
					worldMapWin.gameObject.SetActive(true);
					worldMapWin.scrollView.ResetPosition();
				} ;
				WinMgr.GetInstance().SetActiveAnimated(WinMgr.GetInstance().combatSelectWin.gameObject, true, toShowWorldMap);
			}

			Main.GetInstance().SetMainCameraRender(false);
		}
	}

	/// <summary>
	/// Releases the server locks on every cached candidate not yet picked, then empties the cache
	/// so the next search queries the server again.
	/// </summary>
	public void UnlockRemainingPlayers()
	{
		if(m_possibleMatches != null && m_possibleMatches.Count > 0)
		{
			List<int> idArr = new List<int>();
			foreach(PlayerStatusModel psm in m_possibleMatches)
			{
				idArr.Add(psm.playerId.id);
			}
			Main.GetInstance().GetServer().UnlockPeopleForAttack( idArr,
				()=>{
				}
			);
			m_possibleMatches.Clear();
		}
	}

	void UpdateFindMatchUI()
	{
		PlayerModel pm = Main.GetInstance().pm;
		// Below Age3 it returns early; otherwise it builds the cost text, coloured as an error
		// when moves fall short, followed by the resource icon.
		if(pm.GetAge() < (int)TownState.Age3)
		{
			return;
		}

		int currentCombatMoves = pm.GetTotalStat(GlobalVars.nextMatchCostKey);
		string combatMovesCost = string.Empty;

		if(currentCombatMoves < pm.GetNextMatchCost())
		{
			combatMovesCost += UIMarkup.errorColor + NumericFormatter.ToDelimitedString(pm.GetNextMatchCost()) + UIMarkup.endMarkup;
		}
		else
		{
			combatMovesCost += NumericFormatter.ToDelimitedString(pm.GetNextMatchCost());
		}
		combatMovesCost += UIMarkup.GetResourceTextIcon(GlobalVars.nextMatchCostKey);
	}

	/// <summary>
	/// The current campaign is still updated when it reports not initialized, after an error is
	/// logged. The go-to-world-map button shows only from Age3, and the world map is refreshed only
	/// when showAttackWin is true.
	/// </summary>
	public void UpdateUI( bool showAttackWin = true )
	{
		CampaignWinController curCampaign = FindCurrentCampaignWinController( m_campaignMgr.GetCurrentCampaign() );
		if(curCampaign != null)
		{
			if(!curCampaign.IsInitialized())
			{
				DBG.Log("CampaignWinController has not been initialized!", DBG.LogSeverity.ERROR);
			}
			SetCurrentCampaignVisible( m_campaignMgr.GetCurrentCampaign().ToString() );
			curCampaign.UpdateUI(showAttackWin, false);
		}

		bool inAttackWinAge = ( Main.GetInstance().pm.GetAge() >= (int)(TownState.Age3) );
		if( gotoWorldMapButton != null )
		{
			gotoWorldMapButton.SetActive( inAttackWinAge );
		}

		if(showAttackWin)
		{	
			worldMapWin.UpdateUI();
		}
	}
}
