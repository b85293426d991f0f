/*
 * Drives the in-battle HUD window: it wires its buttons once, sets up its panels for the current
 * battle mode each time it is enabled, and runs the end-battle, next-match and world-war carousel
 * flows. Init starts _Init on Main's coroutine runner; _Init waits for troopMgr, initializes the
 * child window controllers, attaches click handlers and then sets the flag that IsInitialized
 * reports. OnEnable registers the window with WinMgr, fills in the next-match cost and trophy
 * labels, calls Reset to hide every panel, and then one Prep method re-enables the panels for
 * multiplayer, single-player or visit mode. Other game code calls SignalBattleStart and the
 * setters as the battle runs. The end-battle button opens a yes/no popup, and its yes branch calls
 * DoEndBattle, which either returns home directly or finishes the battle through battleMgr.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleWinController : MonoBehaviour
{
	
	public GameObject endBattleButton;
	public UILabel endBattleLabel;
	
	public GameObject returnHomeButton;
	public UILabel returnHomeLabel;
	
	public GameObject defenderLootWin;
	public GameObject damagePercentWin;
	public GameObject deployTroopsWin;
	public GameObject attackerWin;
	public GameObject defenderWin;

	public GameObject battleResultWin;
	public GameObject batleLaunchWin;
	
	public GameObject nextMatchButton;
	public GameObject defensiveBuffs;
	public GameObject defensiveBuffSlot;
	public UILabel nextMatchCostLabel;
	
	public GameObject battleStartTimerWin;
	public GameObject speedToggleButton;
	public UILabel speedUpLabel;
	
	public GameObject battleTimeRemainingWin;
	public UILabel battleTimeRemainingLabel;
	
	public UILabel timeRemainingTitleLabel;
	public UILabel timeToBattleTitleLabel;
	public UILabel nextMatchButtonLabel;
	public UILabel defeatLabel;
	
	/// <summary>
	/// m_isInitialized becomes true only at the end of _Init; m_isInitializing is set by Init and
	/// cleared by CancelInitializing.
	/// </summary>
	bool m_isInitialized = false;
	bool m_isInitializing = false;
	
	public GameObject playerCarousel;
	public UILabel playerCarouselTitle;
	public UILabel playerCarouselCount;
	public GameObject playerCarouselNext;
	public GameObject playerCarouselBack;
	public UISprite playerCarouselNextSprite;
	public UISprite playerCarouselBackSprite;
	public UISprite playerCarouselGradientSprite;
	public UISprite rankSprite;
	public UILabel rankLabel;
	
	/// <summary>
	/// Trophy deltas from battleMgr, reloaded on every OnEnable during multiplayer attacks; the
	/// entry at GlobalVars.MAX_STAR_INDEX is shown as the conquer value.
	/// </summary>
	public int[] ratingDelts;

	public UILabel defeatValueLabel;
	public UILabel conquorValueLabel;

	public GameObject trophiesWin;

	public UILabel timerLabel;

	/// <summary>
	/// Spell point panel, shown only for players whose age is above 1 once the battle starts.
	/// </summary>
	public BattleSpellPointWinController battleSpellPointWin;


	private IEnumerator _Init() { 
		// Yields one frame at a time until troopMgr is assigned, because the deploy troops window
		// is initialized with it below.
		while (Main.GetInstance().troopMgr == null)
			yield return 0;

		var pm = Main.GetInstance().battleMgr.GetAttackerModel();
		int currentAmount = pm.GetTotalStat(GlobalVars.nextMatchCostKey);
		
		// Colours the next-match label red when the attacker holds less of the next-match resource
		// than the cost.
		if (currentAmount < pm.GetNextMatchCost()) {
			nextMatchButtonLabel.text = UIMarkup.errorColor + Main.GetInstance ().miscMessagesMgr.GetWithLoc ("battle_defeat_label");
		} else {
			nextMatchButtonLabel.text = UIMarkup.white + Main.GetInstance ().miscMessagesMgr.GetWithLoc("battle_defeat_label");
		}
		endBattleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_end_button_label");
		timeRemainingTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_time_remaining_label");
		timeToBattleTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_time_to_start_label");
		nextMatchButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_next_match_label");
		defeatLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_defeat_label");
		

		// The buff slot is a template: it is moved under this object and hidden, and ShowBuffs
		// clones it and activates each clone.
		Util.Parent(this.defensiveBuffSlot, gameObject);
		NGUITools.SetActive(this.defensiveBuffSlot, false);
		
		InputHandler infoIH = endBattleButton.AddComponent("InputHandler") as InputHandler;
		infoIH.OnClickEventCallback += delegate() {
			DBG.AddEventHistory("end_battle_click");
			EndBattleButtonCallBack();
		};
		
		// Next match goes through NextMatchButtonCallback, which ignores clicks while a search is
		// already running.
		InputHandler nextMatchIH = nextMatchButton.AddComponent("InputHandler") as InputHandler;
		nextMatchIH.OnClickEventCallback += delegate() {
			DBG.AddEventHistory("next_match_click");
			NextMatchButtonCallback();
		};
		
		// Return home uses the same confirmation path as end battle; in a replay or visit, that
		// path goes home without a popup.
		InputHandler returnIH = returnHomeButton.AddComponent("InputHandler") as InputHandler;
		returnIH.OnClickEventCallback += delegate() {
			DBG.AddEventHistory("next_match_click");
			EndBattleButtonCallBack();
		};

		deployTroopsWin.GetComponent<DeployTroopsWinController>().Init(Main.GetInstance().troopMgr);
		damagePercentWin.GetComponent<DamagePercentWinController>().Init(Main.GetInstance().battleMgr);
		attackerWin.GetComponent<AttackerWinController>().Init(Main.GetInstance().battleMgr);
		defenderWin.GetComponent<DefenderWinController>().Init(Main.GetInstance().battleMgr);

		// Replaces any inspector value with WinMgr's shared result window before initializing it
		// with battleMgr.
		battleResultWin = WinMgr.GetInstance().battleResultWin;
		battleResultWin.GetComponent<BattleResultWinController>().Init (Main.GetInstance().battleMgr);
		
		// Each click doubles Time.timeScale until it reaches MAX_SPEEDUP_SCALE, and the click
		// after that resets it to 1. With a cap of 4 the scale goes 1, 2, 4, then back to 1. If
		// speed-up is disabled, the click only posts a message.
		speedToggleButton.AddComponent<InputHandler>().OnClickAction = delegate () {
			DBG.AddEventHistory("battle_win_speed_toggle_click");
			
			if (!GlobalVars.FIGHT_SPEEDUP_ENABLED) {
				GlobalMessage.Add( Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_unsupported_speedup"));
			} else {
				if (Time.timeScale >= GlobalVars.MAX_SPEEDUP_SCALE) {
					Time.timeScale = 1.0f;
				} else Time.timeScale *= 2.0f;
				
				// The label shows the raw scale followed by "[x]", e.g. "2[x]".
				speedUpLabel.text = Time.timeScale.ToString() + "[x]";
			}
		};
		
		// Only the label is hidden; the button stays clickable and shows the unsupported message.
		if (!GlobalVars.FIGHT_SPEEDUP_ENABLED) {
			speedUpLabel.gameObject.SetActive(false);
		}

		// Next-player arrow of the world-war carousel. It works only outside a world-war
		// transition and on planning or battle day; in any other case it falls back to the
		// end-battle confirmation.
		var eventListener = UIEventListener.Get(playerCarouselNext);
		eventListener.onClick += delegate(GameObject go) {
			if (!Main.GetInstance().worldWarMgr.InTransition())
			{
				if (Main.GetInstance().worldWarMgr.GetState () == WorldWarState.PLANNING_DAY
				    || Main.GetInstance().worldWarMgr.GetState () == WorldWarState.BATTLE_DAY)
				{
					WinMgr.GetInstance().SetLoadingWinActive (true);
					// After the loading window has been shown for two seconds, picks the next
					// member on the same side as the player currently shown and starts a visit to
					// that player.
					Util.WaitSeconds (2.0f, delegate() {
						PlayerID pid = null;
						// This is the defender model, i.e. the player being visited. Its presence
						// in the good alliance list decides whether to step through the good or
						// the bad list.
						PlayerModel attackModel = Main.GetInstance().battleMgr.GetDefenderModel();
						if (Main.GetInstance().worldWarMgr.GetIndexOfGoodAllianceMember(attackModel.GetPlayerID().id) > -1)
						{
							pid = Main.GetInstance().worldWarMgr.GetNextGoodMember(attackModel.GetPlayerID().id);
						}
						else
						{
							pid = Main.GetInstance().worldWarMgr.GetNextBadMember(attackModel.GetPlayerID().id);
						}
						Main.GetInstance().StartPlayerVisit(pid, true);
					});
				} else {
					EndBattleButtonCallBack ();	
				}
			}
			else
			{
				EndBattleButtonCallBack ();
			}
		};

		// Previous-player arrow; the same checks and fallbacks as the next arrow, but it steps
		// backwards through the member list.
		var eventListener2 = UIEventListener.Get(playerCarouselBack);
		eventListener2.onClick += delegate(GameObject go) {
			if (!Main.GetInstance().worldWarMgr.InTransition())
			{
				if (Main.GetInstance().worldWarMgr.GetState () == WorldWarState.PLANNING_DAY
				    || Main.GetInstance().worldWarMgr.GetState () == WorldWarState.BATTLE_DAY)
				{
					WinMgr.GetInstance().SetLoadingWinActive (true);
					Util.WaitSeconds (2.0f, delegate() {
						PlayerID pid = null;
						PlayerModel attackModel = Main.GetInstance().battleMgr.GetDefenderModel();
						if (Main.GetInstance().worldWarMgr.GetIndexOfGoodAllianceMember(attackModel.GetPlayerID().id) > -1)
						{
							pid = Main.GetInstance().worldWarMgr.GetPreviousGoodMember(attackModel.GetPlayerID().id);
						}
						else
						{
							pid = Main.GetInstance().worldWarMgr.GetPreviousBadMember(attackModel.GetPlayerID().id);
						}
						Main.GetInstance().StartPlayerVisit(pid, true);
					});
				} else {
					EndBattleButtonCallBack ();
				}
			}
			else
			{
				EndBattleButtonCallBack ();
			}
		};
		
		// Set only after all handlers and child windows are wired, so IsInitialized reports
		// completion of the whole coroutine.
		m_isInitialized = true;
			
	}

	/// <summary>
	/// The coroutine runs on Main rather than on this component, so it keeps running if this
	/// window's object is deactivated.
	/// </summary>
	public void Init() {
		m_isInitializing = true;
		Main.GetInstance().StartCoroutine(_Init());
	}
	
	/// <summary>
	/// Clears only the flag; it does not stop _Init, which still sets the initialized flag when it
	/// finishes.
	/// </summary>
	public void CancelInitializing() {
		m_isInitializing = false;
	}
	
	public bool IsInitialized() {
		return m_isInitialized;
	}
	
	public bool IsInitializing() {
		return m_isInitializing;
	}
	
	/// <summary>
	/// Sets the global inFindingNextMatch flag that NextMatchButtonCallback checks to block
	/// repeated searches. It then starts load-time tracking, logs the funnel event with the current
	/// defender id, and asks WinMgr for a new opponent.
	/// </summary>
	private void FindNextMatch(){
		GlobalVars.inFindingNextMatch = true;
		Main.GetInstance().StartTrackingLoadTime("next_match", true, true);
		Analytics.Platform.BattleFunnelPvpEvent("next_match", Main.GetInstance().battleMgr.GetDefenderModel().id.id, false);
		WinMgr.GetInstance().FindNextMatch();
	}
	
	/// <summary>
	/// Runs when the player confirms the end-battle popup. It marks the battle end, logs a "_yes"
	/// funnel event, and then chooses between going home directly and a full battle finish.
	/// </summary>
	public void DoEndBattle() {
		Main.GetInstance ().battleMgr.MarkBattleEnd ();

		if (Main.GetInstance().battleMgr.GetBattleState () == Main.GamePlayState.Attack_Multi_Player) {
			int defenderId = Main.GetInstance().battleMgr.GetDefenderModel().id.id;
			bool shouldFinishAsWW = Main.GetInstance().battleMgr.IsWorldWar();
			// The event is "surrender_yes" while the battle is not raging and "end_battle_yes"
			// once it is.
			Analytics.Platform.BattleFunnelPvpEvent(!Main.GetInstance ().battleMgr.IsBattleRaging() ? "surrender_yes" : "end_battle_yes", defenderId, shouldFinishAsWW);
		} else if (Main.GetInstance().battleMgr.GetBattleState () == Main.GamePlayState.Attack_Single_Player) {
			Analytics.Platform.BattleFunnelPveEvent(!Main.GetInstance ().battleMgr.IsBattleRaging() ? "surrender_yes" : "end_battle_yes", string.Empty);
		}

		// No attack cost so force a fake finish battle call
		// Or room has gone away
		if (!Main.GetInstance ().battleMgr.DidPlayerStartAttack () ||
			(!Main.GetInstance ().battleMgr.IsBattleRaging () && 
				!Main.GetInstance ().battleMgr.ShouldGoToBattleVictoryScreen())) {
			// The direct path home is taken when no attack was started, or when the battle is not
			// raging and no victory screen is due. The win-back flag passed to load tracking is
			// true only when a being-attacked status model exists.
			bool shouldDoWinBackCodes = (Main.GetInstance ().battleMgr.GetPlayerBeingAttackedStatusModel () != null);
			Main.GetInstance().StartTrackingLoadTime("return_home", shouldDoWinBackCodes, false);
			// Rails are told the battle finished before GoHomeFromBattle runs.
			RailsMgr.Instance.OnFinishBattle ();
			RailsMgr.Instance.OnFinishBattleEndRail ();
			Main.GetInstance().GoHomeFromBattle();
		} else {
			// Otherwise the global completion flag is set and battleMgr finishes the battle, which
			// leads to the result flow.
			GlobalVars.isInBattleCompletion = true;
			Main.GetInstance().battleMgr.FinishBattle(true);
		}
	}
	
	/// <summary>
	/// Shared handler for end battle, return home, the carousel fallbacks and the window close
	/// action.
	/// </summary>
	private void EndBattleButtonCallBack() {
		if (Main.GetInstance ().IsInReplay () || Main.GetInstance ().IsVisiting ()) {
			Main.GetInstance ().GoHomeFromBattle ();
			return;
		}

		// The popup text is chosen in order, and each later check overrides the earlier one. The
		// default is surrender text, any victory count above 0 switches it to victory text, and a
		// battle that is not raging or a single-player attack switches it to end-battle text with
		// the local player's name formatted in.
		int vicCount = Main.GetInstance().battleMgr.GetVictoryCount();
		string resultString = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_battle_surrender");
		string resultSubtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_battle_surrender_body");
		if (vicCount > 0) {
			resultString = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_battle_victory");
			resultSubtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_battle_victory_body");
		}
		
		if (!Main.GetInstance().battleMgr.IsBattleRaging() || Main.GetInstance ().battleMgr.GetBattleState () == Main.GamePlayState.Attack_Single_Player) {
			resultString = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_battle_end_battle");
			resultSubtitle = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_battle_end_battle_body"), Util.TotallyUnEscape(Main.GetInstance().pm.GetPlayerID().name));
		}

		// Logs "surrender" or "end_battle" when the popup opens; the yes and no branches then log
		// the matching "_yes" or "_no" event.
		if (Main.GetInstance ().battleMgr.GetBattleState () == Main.GamePlayState.Attack_Multi_Player) {
			int defenderId = Main.GetInstance ().battleMgr.GetDefenderModel ().id.id;
			bool shouldFinishAsWW = Main.GetInstance ().battleMgr.IsWorldWar ();
			Analytics.Platform.BattleFunnelPvpEvent (!Main.GetInstance ().battleMgr.IsBattleRaging () ? "surrender" : "end_battle", defenderId, shouldFinishAsWW);
		} else if (Main.GetInstance ().battleMgr.GetBattleState () == Main.GamePlayState.Attack_Single_Player) {
			Analytics.Platform.BattleFunnelPveEvent (!Main.GetInstance ().battleMgr.IsBattleRaging () ? "surrender" : "end_battle", string.Empty);
		}

		WinMgr.GetInstance ().ShowYesNoPopup (resultString, resultSubtitle, 
			delegate () {
				DoEndBattle ();
			},
			delegate () {
				// The no branch only logs analytics; the battle keeps running.
				if (Main.GetInstance().battleMgr.GetBattleState () == Main.GamePlayState.Attack_Multi_Player) {
					int defenderId = Main.GetInstance().battleMgr.GetDefenderModel().id.id;
					bool shouldFinishAsWW = Main.GetInstance().battleMgr.IsWorldWar();
					Analytics.Platform.BattleFunnelPvpEvent(!Main.GetInstance ().battleMgr.IsBattleRaging() ? "surrender_no" : "end_battle_no", defenderId, shouldFinishAsWW);
				} else if (Main.GetInstance().battleMgr.GetBattleState () == Main.GamePlayState.Attack_Single_Player) {
					Analytics.Platform.BattleFunnelPveEvent(!Main.GetInstance ().battleMgr.IsBattleRaging () ? "surrender_no" : "end_battle_no", string.Empty);
				}
			});
	}
	
	/// <summary>
	/// Does nothing while a search is in progress. When the attacker is short of the cost, it
	/// offers to buy the difference and searches after the purchase callback. For example, a cost
	/// of 500 with 320 held requests 180.
	/// </summary>
	private void NextMatchButtonCallback() {
		if (!GlobalVars.inFindingNextMatch) {
			PlayerModel pm = Main.GetInstance().battleMgr.GetAttackerModel();
			int currentAmount = pm.GetTotalStat(GlobalVars.nextMatchCostKey);
			
			if (currentAmount < pm.GetNextMatchCost()) {
				WinMgr.GetInstance().ShowResourceBuyPopup(pm.GetNextMatchCost() - currentAmount,
				                                          GlobalVars.nextMatchCostKey, "battle", "find_match", 0,
				                                          delegate() {
					FindNextMatch();
				});
			} else FindNextMatch ();
		}
	}
	
	/// <summary>
	/// Removes the window from WinMgr's open-window tracking; OnEnable adds it back.
	/// </summary>
	private void OnDisable() {
		WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
	}
	
	public void OnEnable() {
		// Registered as the window's close action, so closing the window asks for confirmation
		// like the end battle button.
		Action StandardBattleWinCloseAction = delegate() {
			DBG.AddEventHistory("end_battle_click");
			EndBattleButtonCallBack();
		};
		WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, StandardBattleWinCloseAction);

		// All HUD setup is skipped until battleMgr exists and has a battle config.
		if (Main.GetInstance().battleMgr != null && Main.GetInstance().battleMgr.HasBattleConfig()) {
			speedUpLabel.text = Time.timeScale.ToString() + "[x]";
			
			PlayerModel pm = Main.GetInstance().battleMgr.GetAttackerModel();
			int currentAmount = pm.GetTotalStat(GlobalVars.nextMatchCostKey);
			
			System.Text.StringBuilder strb = new System.Text.StringBuilder();
			// The cost is shown with digit delimiters, in error colour when it cannot be paid,
			// followed by the resource's text icon.
			if (currentAmount < pm.GetNextMatchCost()) {
				strb.Append(UIMarkup.errorColor);
				strb.Append(NumericFormatter.ToDelimitedString(pm.GetNextMatchCost()));
				strb.Append(UIMarkup.endMarkup);
			} else {
				strb.Append(NumericFormatter.ToDelimitedString(pm.GetNextMatchCost()));
			}
			strb.Append(UIMarkup.GetResourceTextIcon(GlobalVars.nextMatchCostKey));
			nextMatchCostLabel.text = strb.ToString();
			
			// The end battle button starts red with the end-battle label;
			// SetEndBattleButtonGreen(true) switches it to the go-home style.
			SetEndBattleButtonGreen (false);

			if (Main.GetInstance ().pm.GetAge () > 1) {
				battleTimeRemainingWin.SetActive (true);
				battleSpellPointWin.gameObject.SetActive(true);
			}

			if (Main.GetInstance().battleMgr.GetGameState() == Main.GamePlayState.Attack_Multi_Player)
			{
				trophiesWin.SetActive( true );

				ratingDelts = Main.GetInstance().battleMgr.GetRatingDeltas();
				int lossDelta = Main.GetInstance().battleMgr.GetLossRatingDelta();
				if (this.ratingDelts != null && this.ratingDelts.Length > 0)
				{
					conquorValueLabel.text = this.ratingDelts[GlobalVars.MAX_STAR_INDEX].ToString();
                    // The loss shown never takes the rating below PLAYER_STARTING_TROPHIES. A
                    // rating already below it shows 0, and otherwise the loss is cut to the margin
                    // above it. With a floor of 100, a rating of 110 and a loss of 30 shows "-10".
                    if ( Main.GetInstance().psm.rating < GlobalVars.PLAYER_STARTING_TROPHIES)
					{
						lossDelta = 0;	
					}
					else if (Main.GetInstance().psm.rating - lossDelta  < GlobalVars.PLAYER_STARTING_TROPHIES)
					{
						lossDelta = (int)Main.GetInstance().psm.rating - GlobalVars.PLAYER_STARTING_TROPHIES;
					}
					defeatValueLabel.text = UIMarkup.errorColor + "-" + lossDelta.ToString();
				}
			}
			else
			{
				conquorValueLabel.text = "";
				defeatValueLabel.text = "";
				trophiesWin.SetActive( false );
			}
			
			// Reset hides every panel and restores the default labels before the mode-specific
			// Prep method turns the needed panels back on, so it must come first.
			Reset ();	
			
			if (Main.GetInstance().battleMgr.GetGameState() == Main.GamePlayState.Attack_Multi_Player)
			{
				PrepMultiPlayerBattle();	
			} else if (Main.GetInstance().battleMgr.GetGameState() == Main.GamePlayState.Attack_Single_Player) {
				PrepSinglePlayerBattle();
			} else if (Main.GetInstance().battleMgr.GetGameState () == Main.GamePlayState.Visit) {
				PrepVisit ();
			}
		} 
	}
	
	/// <summary>
	/// Multiplayer attack: trophies, next match, the start timer, attacker and loot panels and the
	/// end battle button are shown, plus the defender's buffs.
	/// </summary>
	public void PrepMultiPlayerBattle() {
		trophiesWin.SetActive( true );
		nextMatchButton.SetActive(true);
		battleStartTimerWin.SetActive(true);
		attackerWin.SetActive(true);
		defenderLootWin.SetActive(true);
		gameObject.transform.Find("botGradient").gameObject.SetActive(true);
		returnHomeButton.SetActive(false);
		endBattleButton.SetActive(true);
		ShowBuffs ();
	}
	
	/// <summary>
	/// Single-player attack: no trophies or next match. The end battle button is hidden when the
	/// rails manager reports NoEndBattle.
	/// </summary>
	public void PrepSinglePlayerBattle() {
		trophiesWin.SetActive( false );
		nextMatchButton.SetActive(false);
		battleStartTimerWin.SetActive(true);
		attackerWin.SetActive(true);
		defenderLootWin.SetActive(true);
		gameObject.transform.Find("botGradient").gameObject.SetActive(true);
		returnHomeButton.SetActive(false);
		endBattleButton.SetActive(!RailsMgr.Instance.NoEndBattle());
	}

	/// <summary>
	/// Visit mode: the defender panel and return home button are shown, and the attack controls are
	/// hidden. The defender panel first collects its starting info.
	/// </summary>
	public void PrepVisit() {
		defenderWin.GetComponent<DefenderWinController> ().GatherStartingInfo ();
		
		defenderWin.SetActive (true);
		defenderLootWin.SetActive (false);
		gameObject.transform.Find("botGradient").gameObject.SetActive(false);
		returnHomeButton.SetActive (true);
		
		trophiesWin.SetActive( false );
		nextMatchButton.SetActive(false);
		battleStartTimerWin.SetActive(false);
		attackerWin.SetActive(false);
		endBattleButton.SetActive(false);
		
		BattleMgr bmgr = Main.GetInstance().battleMgr;
		WorldWarMgr wmgr = Main.GetInstance().worldWarMgr;

		// In a world war the carousel appears only when the visited player is in the good or bad
		// alliance list; a good-list match is checked first.
		if (bmgr.IsWorldWar()) {
			int goodIndex = wmgr.GetIndexOfGoodAllianceMember(bmgr.GetDefenderModel().GetPlayerID().id);
			int badIndex = wmgr.GetIndexOfBadAllianceMember(bmgr.GetDefenderModel().GetPlayerID().id);
			
			bool isGood = (goodIndex > -1);
			
			if (goodIndex > -1 || badIndex > -1) {
				playerCarousel.SetActive(true);
				
				if (isGood) {
					if(bmgr.GetDefenderModel().GetPlayerID().id == Main.GetInstance 
					   ().pm.GetPlayerID().id
					)
					{
						// The local player's own name gets the player colour markup and a white
						// label; other good members use a light blue.
						playerCarouselTitle.text = UIMarkup.playerColor+ Util.UnicodeUnEscape(bmgr.GetDefenderModel().GetPlayerID().name)+UIMarkup.endMarkup;
					}
					else
					{
						playerCarouselTitle.text = Util.UnicodeUnEscape(bmgr.GetDefenderModel().GetPlayerID().name);
					}

					// Rank is the list index plus one, so index 0 shows rank 1.
					rankLabel.text = (goodIndex+1).ToString();

					if (bmgr.GetDefenderModel().GetPlayerID().id == Main.GetInstance().pm.GetPlayerID().id) {
						playerCarouselTitle.color = Color.white;
					} else { playerCarouselTitle.color = new Color(0.5f, 0.73f, 1.0f); }
					playerCarouselGradientSprite.color = new Color(0.12f, 0.5f, 1.0f, 0.5f);
					rankSprite.color = new Color(0.5f, 0.75f, 1.0f);
					playerCarouselBackSprite.spriteName = "ww_nav_blue";
					playerCarouselNextSprite.spriteName = "ww_nav_blue";
				} else {
					playerCarouselTitle.text = Util.UnicodeUnEscape(bmgr.GetDefenderModel().GetPlayerID().name);

					rankLabel.text = (badIndex+1).ToString();

					// Enemy members use the red colour set and red navigation sprites.
					playerCarouselTitle.color = new Color(1.0f, 0.37f, 0.25f);
					playerCarouselGradientSprite.color = new Color(0.75f, 0.12f, 0.12f, 0.5f);
					rankSprite.color = new Color(1.0f, 0.5f, 0.5f);
					playerCarouselBackSprite.spriteName = "ww_nav_red";
					playerCarouselNextSprite.spriteName = "ww_nav_red";
				}
			}
			else playerCarousel.SetActive(false);
			// In a world war, return home leads to the war map, so the label says so.
			returnHomeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_battlewin_war_map");
		} else returnHomeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_end_button_go_home_label");
	}
	
	
	/// <summary>
	/// Hides every panel and the carousel and reloads all labels from localized messages; Prep
	/// methods and SignalBattleStart re-enable what is needed.
	/// </summary>
	public void Reset() {
		nextMatchButton.SetActive(false);
		battleStartTimerWin.SetActive(false);
		damagePercentWin.SetActive(false);
		deployTroopsWin.SetActive(false);
		battleTimeRemainingWin.SetActive(false);
		battleSpellPointWin.gameObject.SetActive(false);
		endBattleButton.SetActive(false);
		defenderWin.SetActive(false);
		attackerWin.SetActive(false);
		returnHomeButton.SetActive(false);
		defensiveBuffs.SetActive(false);
		playerCarousel.SetActive(false);
		
		returnHomeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_end_button_go_home_label");
		endBattleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_end_button_label");
		timeRemainingTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_time_remaining_label");
		timeToBattleTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_time_to_start_label");
		nextMatchButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_next_match_label");
		defeatLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_defeat_label");
	}
	
	// STATE FUNCTIONS
	
	public void GatherStartingInfo() {
		// Both the attacker and the defender panels record their starting state.
		attackerWin.GetComponent<AttackerWinController>().GatherStartingInfo();
		defenderWin.GetComponent<DefenderWinController>().GatherStartingInfo();
	}
	
	public void UnlockRemainingPlayers() {
		WinMgr.GetInstance().UnlockRemainingPlayers();
	}
	
	/// <summary>
	/// Called when fighting begins. It unlocks the remaining players, hides the pre-battle controls
	/// and shows the damage percentage. For players whose age is above 1 it also shows the full
	/// battle duration and the current spell points.
	/// </summary>
	public void SignalBattleStart() {
		UnlockRemainingPlayers();
		nextMatchButton.SetActive(false);
		battleStartTimerWin.SetActive(false);
		damagePercentWin.SetActive(true);

		if (Main.GetInstance().pm.GetAge() > 1) {
			battleTimeRemainingWin.SetActive(true);
			battleTimeRemainingLabel.text = UIMarkup.GetTimeString(Main.GetInstance().battleMgr.GetBattleDuration());
			battleSpellPointWin.gameObject.SetActive(true);
			battleSpellPointWin.SetSpellPoint(Main.GetInstance().battleMgr.battleSpellMgr.SpellPoint);
		}

	}
	
	private void FixedUpdate() {
	}

	/// <summary>
	/// Green means the battle can be left, so the label reads war map or go home; red means ending
	/// the battle now, with the end-battle label. The background sprite and the button's normal,
	/// hover and pressed sprites are set together so every state matches.
	/// </summary>
	public void SetEndBattleButtonGreen(bool state) {
		if (state) {
			endBattleButton.transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = "ButtonGreen";
			endBattleButton.GetComponent<UIButton>().normalSprite = "ButtonGreen";
			endBattleButton.GetComponent<UIButton>().hoverSprite = "ButtonGreenDOWN";
			endBattleButton.GetComponent<UIButton>().pressedSprite = "ButtonGreenDOWN";
			if (Main.GetInstance().battleMgr.IsWorldWar ()) {
				endBattleLabel.text = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("worldwar_battlewin_war_map");
			} else {
				endBattleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_end_button_go_home_label");
			}
			endBattleLabel.SetUILableStatus(false);
		} else {
			endBattleButton.transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = "ButtonRed";
			endBattleButton.GetComponent<UIButton>().normalSprite = "ButtonRed";
			endBattleButton.GetComponent<UIButton>().hoverSprite = "ButtonRedDOWN";
			endBattleButton.GetComponent<UIButton>().pressedSprite = "ButtonRedDOWN";
			endBattleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_end_button_label");
			endBattleLabel.SetUILableStatus(true);
		}
	}
	
	/// <summary>
	/// Shows the string as given; callers format the remaining time.
	/// </summary>
	public void SetTimeRemainingText(string str) {
        battleTimeRemainingLabel.text = str;
	}

	public void SetSpellPointText(int point) {
		battleSpellPointWin.SetSpellPoint(point);
	}
	
	public void SetTimerLabelText (string str) {
		timerLabel.text = str;
	}
	
	/// <summary>
	/// Rebuilds the buff row by clearing old children and cloning the slot template once for each
	/// defense_blessing entity. Each clone uses the sprite named "buff_" plus the entity's tag
	/// string.
	/// </summary>
	public void ShowBuffs() {
		defensiveBuffs.SetActive(true);
		Util.DestroyChildren(defensiveBuffs, false);
		
		int shown = 0;
		IList<EntityController> buffs = Main.GetInstance().tagQuery.Get(TagEnum.defense_blessing);
		foreach (EntityController ec in buffs) {
			GameObject go = NGUITools.AddChild(defensiveBuffs, defensiveBuffSlot);
			string spriteName = "buff_"+Tag.GetStringFromTag(ec.entityId);
			go.GetComponent<UISprite>().SetUISpriteNameUsingXmlId(spriteName, false);
			go.SetActive(true);
			WinMgr.MakePixelPerfectTimesPercent(go.GetComponent<UISprite>(), 1f);
			shown ++;
		}
		// With at least one buff, the table is repositioned and the loot window's anchor y offset
		// is 0. With none, the row is hidden and the offset is set to 3.
		if (shown > 0) {
			defensiveBuffs.GetComponent<UITableRightAlign>().repositionNow = true;
			defenderLootWin.GetComponent<UIAnchor>().relativeOffset.y = 0.0f;
		} else {
			defensiveBuffs.SetActive(false);
			defenderLootWin.GetComponent<UIAnchor>().relativeOffset.y = 3.0f;
		}
		
	}
}
