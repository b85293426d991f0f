/*
 * Drives the side panel that describes one selected dot on the world war map. Init must run first:
 * it caches the manager, fills the fixed localized labels, collects the star sprites under each
 * stars container and wires the attack, scout, carousel and replay buttons. Those handlers all
 * read the selectedDotController and selectedDot fields that UpdateAttackWin sets later.
 * UpdateAttackWin shows the panel only on battle day or during results. It fills rank, name, level
 * and age-nation, tints the panel by side, fills either the own-side attack list or the enemy loot
 * estimate, and ends with the best attack block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldWarAttackWinController : MonoBehaviour {

	public GameObject 	attackButton;
	public GameObject 	scoutButton;  
	public GameObject 	replayButton;

	public GameObject	debugStarButton;
	public GameObject	debugStarSequenceButton;

	public GameObject	playerCarouselNext;
	public GameObject	playerCarouselBack;

	public UILabel 		attackButtonLabel;
	public UILabel 		scoutButtonLabel;

	public UILabel 		attackTitleLabel;
	public UILabel 		levelLabel;
	public UILabel 		ageNationLabel;
	public UILabel 		replayTitleLabel;
	public UILabel   	recommendedLabel;

	public UISprite 	backButtonSprite;
	public UISprite 	nextButtonSprite;
	public UISprite 	colorPaneSprite;
	public UISprite		rankSprite;

	public UILabel 		rankLabel;




	public UILabel 		attacksRemainingLabel;



	/// <summary>
	/// Not assigned in the inspector; Init takes it as the parent of rewardsLabel. UpdateAttackWin
	/// hides it for own-side dots and shows it for enemy dots.
	/// </summary>
	GameObject 		rewardsContainer;
	public UILabel 		rewardsLabel;
	public UILabel 		rewardsTitle;



	public GameObject   bestAttackContainer;
	public UILabel 		bestAttackTitle;
	public UILabel 		bestAttackPlayer;
	public UILabel 		bestAttackDamage;
	public UILabel 		bestAttackNoAttacks;
	GameObject 			bestAttackStarsContainer;
	GameObject 			bestAttackStarSlotsContainer;
	/// <summary>
	/// Filled by Init from the children of a starsContainer in child order, so index i is the
	/// (i+1)th star and is lit when i is below starsWon.
	/// </summary>
	List<UISprite>		bestAttackStars;


	public GameObject   goodGuyAttackContainer;
	public UILabel 		goodGuyTitle;

	public GameObject 	goodGuyAttack1;
	public UILabel 		goodGuyAttack1Title;
	public UILabel 		goodGuyAttack1Damage;
	public UILabel 		goodGuyAttack1DamageTitle;
	List<UISprite>		goodGuyAttack1Stars;

	
	public GameObject 	goodGuyAttack2;
	public UILabel 		goodGuyAttack2Title;
	public UILabel 		goodGuyAttack2Damage;
	public UILabel 		goodGuyAttack2DamageTitle;
	List<UISprite> 		goodGuyAttack2Stars;
	public UILabel 		goodGuyNoAttacks;



	
	
	/// <summary>
	/// Set by UpdateAttackWin; the button handlers wired in Init read these at click time, so they
	/// expect a selection to have been stored already.
	/// </summary>
	WorldWarMgr				m_worldWarMgr;
	WorldWarDotController	selectedDotController;
	WorldWarDotData			selectedDot;





	public WorldWarAttackWinController() {
	}

	public void Init() {
		m_worldWarMgr = Main.GetInstance().worldWarMgr;

		attackButtonLabel.text = 		Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_army_attack");
		rewardsTitle.text = 			Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_war_loot_reward");
		scoutButtonLabel.text = 		Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_scout");
		goodGuyNoAttacks.text = 		Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_no_battles");
		bestAttackNoAttacks.text = 		Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_no_battles");
		replayTitleLabel.text = 		Main.GetInstance().miscMessagesMgr.GetWithLoc("attack_history_replay_button");
		goodGuyTitle.text = 			Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_attacks_label");
		bestAttackTitle.text = 			Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_best_attack");





		// The loot block is toggled through the label's parent, so everything under that parent
		// shows and hides together.
		rewardsContainer = rewardsLabel.transform.parent.gameObject;

		recommendedLabel.gameObject.SetActive(true);
		bestAttackStars =  		new List<UISprite>();
		goodGuyAttack1Stars = 	new List<UISprite>();
		goodGuyAttack2Stars = 	new List<UISprite>();


		// Children are found by name, so the prefab must keep the starsContainer and
		// starSlotsContainer names. Slots stay as background while the stars are switched per star
		// won.
		bestAttackStarsContainer = 		bestAttackContainer.	transform.FindChild("starsContainer").		gameObject;
		bestAttackStarSlotsContainer = 	bestAttackContainer.	transform.FindChild("starSlotsContainer").	gameObject;
		if (bestAttackStarsContainer != null) {
			for (int i = 0; i < bestAttackStarsContainer.transform.childCount; i++) {
				UISprite sprite = 	bestAttackStarsContainer.transform.GetChild(i).gameObject.GetComponent<UISprite>();
				if (sprite != null) {
					bestAttackStars.Add(sprite);	
				}
			}
		}

		// Non-sprite children are skipped, so each list holds only UISprite children in hierarchy
		// order.
		GameObject starsContainer = goodGuyAttack1.transform.FindChild("starsContainer").gameObject;
		if (starsContainer != null) {
			for (int i = 0; i < starsContainer.transform.childCount; i++) {
				UISprite sprite = 	starsContainer.transform.GetChild(i).gameObject.GetComponent<UISprite>();
				if (sprite != null) {
					goodGuyAttack1Stars.Add(sprite);	
				}
			}
		}
		
		starsContainer = goodGuyAttack2.transform.FindChild("starsContainer").gameObject;
		if (starsContainer != null) {
			for (int i = 0; i < starsContainer.transform.childCount; i++) {
				UISprite sprite = 	starsContainer.transform.GetChild(i).gameObject.GetComponent<UISprite>();
				if (sprite != null) {
					goodGuyAttack2Stars.Add(sprite);	
				}
			}
		}


		

		// Handlers are appended with +=, so running Init again would add a second copy of each
		// action.
		var listener = UIEventListener.Get(attackButton);
		listener.onClick += delegate(GameObject go) {
			if (RailsMgr.Instance.ShouldAllowWorldWarAction()) {
				WinMgr.GetInstance().ShowBattlePrepWin(selectedDotController);
			}
		};
		

		listener = UIEventListener.Get(scoutButton);
		listener.onClick += delegate(GameObject go) {
			if (RailsMgr.Instance.ShouldAllowWorldWarAction()) {
				// The loading window is shown right away. The world war view is hidden and
				// scouting starts only after a two second wait.
				WinMgr.GetInstance().SetLoadingWinActive(true);
				Util.WaitSeconds(2.0f, delegate() {
					WinMgr.GetInstance().HideWorldWar();
					m_worldWarMgr.ScoutPlayer(selectedDotController);
				});
			}
		};



		listener = UIEventListener.Get(playerCarouselNext);
		listener.onClick += delegate(GameObject go) {
			// Deferred one frame and reads selectedDotController when it runs. The side is found
			// by comparing the dot's clan id with the local player's clan, so Next cycles within
			// the same alliance.
			Util.WaitForNextFrame(delegate() {
				WorldWarDotData 		dotData = 			selectedDotController.GetDot();
				WorldWarWinController	win = 				WinMgr.GetInstance().worldWarWin;


				PlayerID playerId = null;
				if (dotData.clanMember.clan.clanId == Main.GetInstance().pm.GetClanId2()) {
					playerId = 	Main.GetInstance().worldWarMgr.GetNextGoodMember(dotData.clanMember.id.id);
				} else {
					playerId = 	Main.GetInstance().worldWarMgr.GetNextBadMember(dotData.clanMember.id.id);
				}
				// The returned id is looked up again among the map's dot controllers, and the map
				// zooms to that dot.
				win.ZoomToDot(win.GetDotController(playerId.id).GetDot());
			});
		};

		listener = UIEventListener.Get(playerCarouselBack);
		listener.onClick += delegate(GameObject go) {
			Util.WaitForNextFrame(delegate() {
				WorldWarDotData 		dotData = 			selectedDotController.GetDot();
				WorldWarWinController	win = 				WinMgr.GetInstance().worldWarWin;

				PlayerID playerId = null;
				if (dotData.clanMember.clan.clanId == Main.GetInstance().pm.GetClanId2()) {
					playerId = 	Main.GetInstance().worldWarMgr.GetPreviousGoodMember(dotData.clanMember.id.id);
				} else {
					playerId = 	Main.GetInstance().worldWarMgr.GetPreviousBadMember(dotData.clanMember.id.id);
				}
				win.ZoomToDot(win.GetDotController(playerId.id).GetDot());
			});
		};		
		
		listener = UIEventListener.Get(replayButton);
		listener.onClick += delegate(GameObject go) {
			if (RailsMgr.Instance.ShouldAllowWorldWarAction()) {
				// A zero replayId means there is nothing to fetch. Otherwise the replay is
				// requested from the server, and the callback hides the world war view and starts
				// playback.
				if (selectedDot.bestAttackHistory.replayId != 0) {
					Main.GetInstance().GetServer().GetReplay(selectedDot.bestAttackHistory, delegate(Replay replay) {
						WinMgr.GetInstance().HideWorldWar();
						Main.GetInstance().StartReplay(replay, selectedDot.bestAttackHistory, null, true);
					});
				}
			}
		};
	}
	



	/// <summary>
	/// A null controller, or a state other than BATTLE_DAY or RESULTS, hides the whole panel and
	/// leaves the stored selection as it was.
	/// </summary>
	public void UpdateAttackWin(WorldWarDotController selectedDotController) {

		if (selectedDotController != null) {
			if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY || m_worldWarMgr.GetState() == WorldWarState.RESULTS) {
				gameObject.SetActive(true);
				this.selectedDotController = selectedDotController;
				selectedDot = selectedDotController.GetDot();
				
				
				// Rank is the 1-based position in the dot's side list. The first entry becomes 1,
				// and a dot missing from the list gives IndexOf -1, which becomes 0.
				int rank = 	-1;
				if (selectedDot.IsGoodGuy()) {
					rank = m_worldWarMgr.GetGoodGuys().IndexOf(selectedDot);
				} else {
					rank = m_worldWarMgr.GetBadGuys().IndexOf(selectedDot);
				}
				rank++;
				rankLabel.text = 	rank.ToString();

				if (selectedDot.IsPlayer()) {
					attackTitleLabel.text = 	(UIMarkup.playerColor +	Util.UnicodeUnEscape(selectedDot.clanMember.id.name) + 	UIMarkup.endMarkup);
				} else {
					attackTitleLabel.text = 	Util.UnicodeUnEscape(selectedDot.clanMember.id.name);
				}
				levelLabel.text = 			Main.GetInstance().pm.GetLevel(selectedDot.clanMember.xp).ToString();
				ageNationLabel.text = 		Age.GetAgeName(selectedDot.clanMember.age) + " - " + NationConfig.Get(selectedDot.clanMember.nation).GetDisplayName();








				// CanAttack is given null rather than the selection, so the attack button follows
				// a general check and not this dot.
				if (WinMgr.GetInstance().worldWarWin.CanAttack(null)) {
					attackButton.SetActive(true);
				} else {
					attackButton.SetActive(false);
				}











				
				// Own-side dots get the blue styling and the list of attacks they made. Enemy dots
				// get the red styling, loot, remaining attacks and the recommended tag.
				if (selectedDot.IsGoodGuy()) {
					goodGuyAttackContainer.	SetActive(true);
					rewardsContainer.SetActive(false);
					attacksRemainingLabel.gameObject.SetActive(false);

					if (selectedDot.IsPlayer()) {
						attackTitleLabel.	color = new Color(1.0f, 1.0f, 	1.0f);
					} else {
						attackTitleLabel.	color = new Color(0.37f, 0.65f, 1.0f);
					}

					nextButtonSprite.	spriteName = "ww_nav_blue";
					backButtonSprite.	spriteName = "ww_nav_blue";
					colorPaneSprite.	color = new Color(0.0f, 0.25f, 0.37f, 0.82f);
					rankSprite.			color = new Color(0.50f, 0.73f, 1.0f);
				
				
					UpdateGoodGuyAttacks();

					// On own-side dots the scout button reads as a visit; its click still runs the
					// same scout handler.
					scoutButtonLabel.	text = 	Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
					recommendedLabel.	text = 	string.Empty;
					recommendedLabel.gameObject.SetActive(false);
				} else {
					goodGuyAttackContainer.	SetActive(false);
					rewardsContainer.		SetActive(true);

					attackTitleLabel.	color = new Color(1.0f, 	0.50f, 0.37f);
					
					nextButtonSprite.	spriteName = "ww_nav_red";
					backButtonSprite.	spriteName = "ww_nav_red";
					colorPaneSprite.	color = new Color(0.37f,	0.00f, 0.00f, 0.82f);
					rankSprite.			color = new Color(1.0f, 	0.37f, 0.37f);

					// The count shows only when the local player is in the own alliance and the
					// grace period is over, and only on battle day. Example: 2 allowed minus 1
					// done gives 1.
					if (m_worldWarMgr.GetIndexOfGoodAllianceMember(Main.GetInstance().pm.GetPlayerID().id) > -1 && !m_worldWarMgr.InGracePeriod()) {
                        attacksRemainingLabel.gameObject.SetActive(m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY);
						attacksRemainingLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_attacks"), m_worldWarMgr.GetConfig().PlayerAttackCount - m_worldWarMgr.GetAttackCount());
					} else {
						attacksRemainingLabel.gameObject.SetActive(false);
					}

					UpdateRewards();



					scoutButtonLabel.	text = 	Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_scout");
					if (selectedDotController.IsRecommended()) {
						recommendedLabel.	text = 	Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_recommended_target");
						recommendedLabel.gameObject.SetActive(true);
					} else {
						recommendedLabel.	text = 	string.Empty;	
						recommendedLabel.gameObject.SetActive(false);
					}
				}


				// Scouting and the debug star buttons exist only on battle day; the debug buttons
				// also need debugMode in the config.
				scoutButton.SetActive(m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY);




				debugStarButton.SetActive(m_worldWarMgr.GetConfig().debugMode && m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY);

				debugStarSequenceButton.SetActive(m_worldWarMgr.GetConfig().debugMode && m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY);

				// Runs for both sides, after the side-specific blocks.
				UpdateBestAttack();
			} else {
				gameObject.SetActive(false);
			}
		} else {
			gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// A bestAttackPlayer id above zero means a best attack exists; otherwise every best-attack
	/// element and the replay button are hidden and the no-battles label shows.
	/// </summary>
	void UpdateBestAttack() {
		if (selectedDot.bestAttackPlayer.id > 0) {
			bestAttackNoAttacks.gameObject.SetActive(false);
				




			// The replay version is the second dot-separated part of gameDataVersion, or the whole
			// string if it has no dot. Example: "1.42.7" gives "42" and "42" gives "42"; a null
			// version stays empty.
			string replayVersion = string.Empty;
			if (selectedDot.bestAttackHistory.gameDataVersion != null) {
				char[] 		delimiter = 	{'.'};
				string[] 	substrings = 	selectedDot.bestAttackHistory.gameDataVersion.Split(delimiter);
				if (substrings.Length > 1) {
					replayVersion = 		substrings[1];
				} else {
					replayVersion = 		substrings[0];
				}
			}
			// ForceWorldWarReplay shows the button outright. Otherwise replays must be enabled,
			// the version must match the running data version and a replay URL must be present.
			if (GlobalVars.ForceWorldWarReplay || (GlobalVars.worldWarReplaysEnabled && 
                   (replayVersion == Main.GetInstance().GetDataVersion(true) && selectedDot.bestAttackHistory.replayUrl != null))) {
				replayButton.SetActive(true);
			} else {
				replayButton.SetActive(false);
			}

			bestAttackPlayer.				gameObject.SetActive(true);
			bestAttackDamage.				gameObject.SetActive(true);
			bestAttackStarsContainer.		SetActive(true);
			bestAttackStarSlotsContainer.	SetActive(true);

			bestAttackPlayer.text = selectedDot.bestAttackPlayer.name;
			bestAttackDamage.text = selectedDot.bestAttackDamage.ToString() + "%";

			// With three star sprites and starsWon of 2, sprites 0 and 1 show and sprite 2 hides.
			for (int i = 0; i < bestAttackStars.Count; i++) {
				if (i < selectedDot.bestAttackHistory.starsWon) {
					bestAttackStars[i].gameObject.SetActive(true);
				} else {
					bestAttackStars[i].gameObject.SetActive(false);
				}
			}
		} else {
			bestAttackNoAttacks.	gameObject.SetActive(true);
			replayButton.			SetActive(false);
			bestAttackPlayer.		gameObject.SetActive(false);
			bestAttackDamage.		gameObject.SetActive(false);
			bestAttackStarsContainer.		SetActive(false);
			bestAttackStarSlotsContainer.	SetActive(false);
		}
	}
	
	/// <summary>
	/// Only the first two entries of attacksDone get a row. Later entries still advance the counter
	/// but match no case, so they are not shown.
	/// </summary>
	void UpdateGoodGuyAttacks() { 
		if (selectedDot.attacksDone.Count > 0) {
			goodGuyNoAttacks.gameObject.SetActive(false);
			
			// Both rows are hidden first, so a dot with a single attack does not keep a stale
			// second row from an earlier selection.
			goodGuyAttack1.SetActive(false);
			goodGuyAttack2.SetActive(false);

			int counter = 0;
			foreach (AttackHistoryData attackHistoryData in selectedDot.attacksDone) {
				
				
				switch (counter) {
				case 0:
					goodGuyAttack1.SetActive(true);
					goodGuyAttack1Title.text = attackHistoryData.attackee.name;
					goodGuyAttack1Damage.text = attackHistoryData.damage.ToString()+"%";
					// The counter is zero-based, so the first row is labelled 1 and the second 2.
					goodGuyAttack1DamageTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_attack_counter"), (counter+1));

					for (int i = 0; i < goodGuyAttack1Stars.Count; i++) {
						if (i < attackHistoryData.starsWon) {
							goodGuyAttack1Stars[i].gameObject.SetActive(true);
						} else {
							goodGuyAttack1Stars[i].gameObject.SetActive(false);
						}
					}
					break;
				case 1:
					goodGuyAttack2.SetActive(true);
					goodGuyAttack2Title.text = attackHistoryData.attackee.name;
					goodGuyAttack2Damage.text = attackHistoryData.damage.ToString()+"%";
					goodGuyAttack2DamageTitle.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_attack_counter"), (counter+1));
					
					for (int i = 0; i < goodGuyAttack2Stars.Count; i++) {
						if (i < attackHistoryData.starsWon) {
							goodGuyAttack2Stars[i].gameObject.SetActive(true);
						} else {
							goodGuyAttack2Stars[i].gameObject.SetActive(false);
						}
					}
					break;
				}
				counter++;
			}
		} else {
			goodGuyNoAttacks.gameObject.SetActive(true);
			
			goodGuyAttack1.SetActive(false);
			goodGuyAttack2.SetActive(false);
		}
	}
	
	/// <summary>
	/// Scales each resource a dot holds by a coefficient from the age gap. Ages are player minus
	/// target, clamped at zero, so player age 5 against 3 gives 2, and 3 against 5 gives 0.
	/// </summary>
	void UpdateRewards() {
		int ageDifference = Main.GetInstance().pm.GetAge() - selectedDot.clanMember.age;
		float coefficient = GlobalVars.townhallDeltaCoefficient(Math.Max(0, ageDifference));
		rewardsLabel.text = 	" ";
		string rewards = 		string.Empty;

		
		int gold = WorldWarMgr.GetFullWarLootValue(selectedDot.goldAvailable, coefficient);
		rewards += 	UIMarkup.GetResourceTextIcon(TagEnum.GOLD) + 	NumericFormatter.ToDelimitedString(gold)  + "\n";
		
		int food = WorldWarMgr.GetFullWarLootValue(selectedDot.foodAvailable, coefficient);
		rewards += 	UIMarkup.GetResourceTextIcon(TagEnum.FOOD) + 	NumericFormatter.ToDelimitedString(food) +  "\n";
		
		// Oil is added only when ShouldShowOil allows it, and it uses its own age-gap coefficient.
		if (Util.ShouldShowOil())  {
			float oilCoefficient = GlobalVars.GetOilTownhallDeltaCoefficient(Math.Max(0,ageDifference));
			int oil = WorldWarMgr.GetFullWarLootValue(selectedDot.oilAvailable, oilCoefficient);
			rewards += 	UIMarkup.GetResourceTextIcon(TagEnum.OIL) + 	NumericFormatter.ToDelimitedString(oil) +  "\n";
		}
		
		// Each line ends with a newline, so gold, food and optional oil stack in one label.
		rewardsLabel.text = rewards;
	}
}
