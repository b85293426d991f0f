/*
 * Fills and runs the post-battle results window from one BattleMgr and the global Main state. Init
 * must run first: it sets fixed localized titles, hooks the home button to ReturnHome, moves the
 * slot templates under this window and stores the BattleMgr that later calls read. Each OnEnable
 * rebuilds every section: stars, outcome text, trophies and league rewards (multiplayer only),
 * troops lost, hero experience, trade goods, bonuses and bonus trade goods, then stamps the time
 * that Update uses to count the looted gold, food and oil labels up. ReturnHome and OnDisable both
 * drop campaign trade-good loot when the map has fewer than 5 stars, and the window registers with
 * WinMgr on enable and unregisters on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// This class controls the battle results window shown after an attack:
/// outcome, trophies, league rewards, troops lost, hero experience,
/// looted trade goods, bonuses and looted resources.
/// </summary>

public class BattleResultWinController : MonoBehaviour 
{				
		public UILabel victoryLabel;		
		public GameObject tradeGoodPanel;
		public UIGrid rareItemsGrid;
		/// <summary>
		/// Template cloned by CreateTradeGoodSlot into rareItemsGrid; Init keeps it hidden under
		/// this window.
		/// </summary>
		public GameObject rareItemsSlot;
		public UILabel bonusTradeGoodTitle;
		/// <summary>
		/// One label per bonus trade good, filled by index from the bonus collectible list; extra
		/// entries beyond its length get no label.
		/// </summary>
		public UILabel[] bonusTradeGoodDesc;
		public UILabel bonusesTitle;
		public UILabel damageTitle;
		public UILabel trophiesTitle;
		public UILabel lootTitle;
		public UILabel resourcesTitle;
		public UILabel summaryTitleLabel;
		public UILabel goldLabel;
		public UILabel foodLabel;
		public UILabel oilLabel;
		public UIGrid m_gridLab;
		public UILabel trophiesLabel;
		public UILabel trophiesPlusMinusLabel;
		public UILabel damageLabel;
		public UILabel defendersKilledLabel;
		public UISprite troopFrontSprite;
		public Transform homeButton;
		public UILabel homeButtonLabel;
		public UIGrid troopsLostGrid;
		/// <summary>
		/// Template cloned once per troop type with a nonzero count into troopsLostGrid.
		/// </summary>
		public GameObject troopsLostSlot;
		public UIGrid heroGrid;
		/// <summary>
		/// Template cloned by LoadHero once per hero that earns a result row.
		/// </summary>
		public GameObject heroSlot;
		public GameObject heroPanel;
		public UIGrid starsGrid;
		public ResultVictoryStarsController resultVictoryStars;
		public GameObject bonusWin;
		public UILabel bonusHeader;
		public UILabel statsHeader;
		/// <summary>
		/// Parallel to bonusReward: row j uses bonusTitle[j] and bonusReward[j], so both arrays
		/// need the same length, and the no-bonus path indexes 0 to 2, so at least three rows are
		/// needed.
		/// </summary>
		public UILabel[] bonusTitle;
		public UILabel[] bonusReward;

		public GameObject leagueRewardWin;
		public UILabel leagueRewardTitle;
		/// <summary>
		/// Filled in order by OnEnable, one label per league reward entry; the reward count must
		/// not exceed this array's length.
		/// </summary>
		public UILabel[] leagueRewards;

		public UILabel armyUsedLabel;
		public GameObject armyPanel;

		/// <summary>
		/// Time over which Update scales the loot labels from zero to the full looted amount.
		/// </summary>
		private int REWARDS_ANIM_TIME_SECS = 2;
		/// <summary>
		/// Set at the end of OnEnable; Update measures its count-up from here.
		/// </summary>
		private double m_onEnableTimestamp;

		/// <summary>
		/// Set only by Init; OnEnable, OnDisable and ReturnHome dereference it, so Init must come
		/// before the window is first enabled.
		/// </summary>
		private BattleMgr battleMgr;

        /// <summary>
        /// Adds one trade-good slot to rareItemsGrid showing amount and the collectible's sprite;
        /// TagEnum.NONE adds nothing. If the player already holds the collectible cap, the slot
        /// shows the amount in red with a localized capacity message.
        /// </summary>
        private void CreateTradeGoodSlot(TagEnum collectible, int amount)
		{
		if (collectible != TagEnum.NONE) {
			GameObject item = NGUITools.AddChild (rareItemsGrid.gameObject, rareItemsSlot);
			item.SetActive (true);
			NGUITools.SetActive (item, true);

			// These child names must exist on the slot template; a missing one makes FindChild
			// return null and the .gameObject access throw.
			GameObject itemCountLabel = item.transform.FindChild ("ItemCountLabel").gameObject;
			GameObject itemPlusLabel = item.transform.FindChild ("ItemPlusLabel").gameObject;
			GameObject itemSprite = item.transform.FindChild ("ItemSprite").gameObject;
			GameObject capacityError = item.transform.FindChild ("capacityError").gameObject;
			GameObject capacityErrorBacking = item.transform.FindChild ("capacityErrorBacking").gameObject;

			// The cap is one total for all collectibles, compared against the count of this one
			// tag; with a cap of 10 and 10 held, the else branch runs.
			int max = Main.GetInstance().pm.GetTotalMaxStat(TagEnum.COLLECTIBLES);
			if (TradeGoodsManager.Instance.GetTradeGoodCountByTag (collectible) < max) {

				itemCountLabel.SetActive (true);
				itemSprite.SetActive (true);
				capacityError.SetActive (false);
				capacityErrorBacking.SetActive (false);

				itemCountLabel.GetComponent<UILabel> ().text = NumericFormatter.ToDelimitedString (amount);
				itemSprite.GetComponent<UISprite> ().SetUISpriteNameUsingXmlId (collectible.ToString ());
				WinMgr.MakePixelPerfectTimesPercent (itemSprite.GetComponent<UISprite> (), 0.5f);

			} else {

				itemCountLabel.SetActive (true);
				itemSprite.SetActive (true);
				capacityError.SetActive (true);
				capacityErrorBacking.SetActive (true);

				itemCountLabel.GetComponent<UILabel> ().text = NumericFormatter.ToDelimitedString (amount);
				itemSprite.GetComponent<UISprite> ().SetUISpriteNameUsingXmlId (collectible.ToString ());
				WinMgr.MakePixelPerfectTimesPercent (itemSprite.GetComponent<UISprite> (), 0.5f);
				// Red tint on the count and plus sign marks goods that cannot be stored, while the
				// sprite keeps full white.
				itemCountLabel.GetComponent<UILabel> ().color = new Color32 (235, 75, 75, 255);
				itemPlusLabel.GetComponent<UILabel> ().color = new Color32 (235, 75, 75, 255);
				itemSprite.GetComponent<UISprite> ().color = new Color32 (255, 255, 255, 255);

				string notEnoughStorageSpaceString = Main.GetInstance().miscMessagesMgr.GetWithLoc ("collectible_at_max");
				capacityError.GetComponent<UILabel> ().text = notEnoughStorageSpaceString;
			}
		}
	}

		/// <summary>
		/// True when any of the four bonus flags is set; the oil flag counts here even though
		/// OnEnable only lists the oil row when Util.ShouldShowOil allows it.
		/// </summary>
		private bool HasBonuses()
		{
				return battleMgr.GetFoodBonus () || battleMgr.GetGoldBonus () || battleMgr.GetOilBonus () || battleMgr.GetDefensiveBonus();
		}	

		/// <summary>
		/// Wires the window to a battle before it is shown; OnEnable later reads everything stored
		/// here.
		/// </summary>
		public void Init(BattleMgr stats)
		{
		homeButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_home_button");
		armyUsedLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_army_dead");
		bonusesTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_bonuses");
		damageTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_damage");
		trophiesTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_trophies");
		resourcesTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_resources");
		lootTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_summary");
		leagueRewardTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_league_reward_title");


		// The handler is added with +=, so each further Init call attaches another ReturnHome call
		// to the same button.
		UIEventListener.Get (homeButton.gameObject).onClick += (go) => {
			ReturnHome ();
		};

		// Moving the templates out of their grids keeps the DestroyChildren clears in OnEnable
		// from removing them, and hiding them keeps them off screen.
		Util.Parent (troopsLostSlot, this.gameObject);
		troopsLostSlot.SetActive (false);
		Util.Parent (rareItemsSlot, this.gameObject);
		rareItemsSlot.SetActive (false);

		this.battleMgr = stats;
	
		}

		/// <summary>
		/// In a single-player campaign with fewer than 5 stars on the map, looted trade goods are
		/// wiped from the consumption history, matching OnEnable, which shows none in that case.
		/// </summary>
		private void OnDisable () {
			if (Main.GetInstance ().IsInSinglePlayerAttack()) {
				if (Main.GetInstance ().campaignMgr.GetResourceForCampaign (battleMgr.GetMapId (), TagEnum.STARS) < 5) {
				Main.GetInstance ().pm.battleConsumptionHistory.tradeGoodsLooted.Clear ();
				}
			}
			WinMgr.GetInstance ().RemoveOpenedWindow (gameObject);
		}
	
		/// <summary>
		/// Rebuilds the whole window on each open, reading the stored BattleMgr, Main's BattleMgr,
		/// troopMgr and the player model.
		/// </summary>
		public void OnEnable() 
		{
				if (GlobalVars.isDoingCombatTest) {
							Main.GetInstance ().GetServer ().ResetBatches ();
				}
		 
				// Registers ReturnHome as the window's action, so WinMgr can close this window the
				// same way the home button does.
				WinMgr.GetInstance().AddOpenedWindowWithAction (gameObject, ReturnHome);
				gameObject.SetActive (true);
		
				// Stars are reset before being shown and animated, and the grid is repositioned in
				// between so the animation starts from the laid-out positions.
				resultVictoryStars.ResetStars ();
				resultVictoryStars.Show ();
				starsGrid.Reposition ();
				resultVictoryStars.Animate ();

				if (battleMgr.IsWorldWar ()) {
						homeButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("worldwar_battlewin_war_map");
				} else {
						homeButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_home_button");
				}

				// Drives the outcome text, analytics, trophies, league rewards and single-player
				// hero experience below; 0 means defeat.
				int victoryCount = battleMgr.GetVictoryCount ();
		
				// Read from Main's BattleMgr rather than the stored one, and used only to hide
				// trophies and league rewards.
				bool bIsWarMap = Main.GetInstance ().battleMgr.IsWorldWar ();

				// Mapping: 0 gives defeat, 1 and 2 share victory_1, 3 and 4 share victory_3, 5
				// gives victory_5; any other value leaves the label text from the previous open.
				switch (victoryCount) {

					case 0:
							victoryLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_defeat_1");
							break;
					case 1:
							victoryLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_victory_1");
							break;
					case 2:
							victoryLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_victory_1");
							break;
					case 3:
							victoryLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_victory_3");
							break;
					case 4:
							victoryLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_victory_3");
							break;
					case 5:
							victoryLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_victory_5");
							break;
				}
	

		// Trophies and league rewards exist only for multiplayer attacks; every other play state
		// takes the else branch below.
		if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Multi_Player) {
			string ratingmod = "";
			if (victoryCount > 0) {
				int victoryPoints = battleMgr.GetRatingPointsWin();

				// The bracketed tag is inline icon markup appended after the number.
				ratingmod += NumericFormatter.ToDelimitedString(victoryPoints) + "[trophylarge]";
						
				trophiesPlusMinusLabel.text = "+";
				trophiesLabel.color = new Color32 (93, 247, 93, 255);
				trophiesPlusMinusLabel.color = new Color32 (93, 247, 93, 255);

				Analytics.Platform.BattleFunnelPvpEvent("victory_screen", battleMgr.GetDefenderModel().id.id, battleMgr.IsWorldWar());
			} else {
				int defeatPoints = battleMgr.GetRatingPointsLose();
				// The loss is capped so the rating does not end below the starting-trophy floor:
				// with a rating of 120, a floor of 100 and a loss of 30, 90 is below 100, so the
				// shown loss becomes 20; Mathf.Max keeps it at 0 when the rating is already below
				// the floor.
				if (battleMgr.GetStartingRating() - defeatPoints < GlobalVars.PLAYER_STARTING_TROPHIES)
				{
					defeatPoints = Mathf.Max(0, battleMgr.GetStartingRating() - GlobalVars.PLAYER_STARTING_TROPHIES);

				}
					ratingmod += NumericFormatter.ToDelimitedString(defeatPoints)+ "[trophylarge]";
				trophiesPlusMinusLabel.text = "-";
				trophiesLabel.color = new Color32 (246, 89, 64, 255);
				trophiesPlusMinusLabel.color = new Color32 (246, 89, 64, 255);
			
				Analytics.Platform.BattleFunnelPvpEvent("defeat_screen", battleMgr.GetDefenderModel().id.id, battleMgr.IsWorldWar());
			}

				// On a war map the trophy text is still computed and analytics still sent, but all
				// three trophy labels are hidden.
				if (!bIsWarMap)
				{
					trophiesPlusMinusLabel.gameObject.SetActive(true);
					trophiesTitle.gameObject.SetActive(true);
					trophiesLabel.gameObject.SetActive(true);
					trophiesLabel.text = ratingmod; 
				}
				else
				{
					trophiesPlusMinusLabel.gameObject.SetActive(false);
					trophiesTitle.gameObject.SetActive(false);
					trophiesLabel.gameObject.SetActive(false);
				}
				// League rewards appear only for a win while in a league and off the war map.
				if (victoryCount > 0 && LeagueMgr.instance.IsInLeague() && !bIsWarMap)
				{
					leagueRewardWin.SetActive(true);

					LeagueObj league = Main.GetInstance().pm.GetLeague();
					leagueRewardTitle.text = UIMarkup.GetLeagueTextIcon(league.id, league.division, league.season) + Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_league_reward_title");

					// All reward labels are hidden first so labels used on a previous open do not
					// linger when fewer rewards come back.
					for(int i = 0; i < leagueRewards.GetLength(0); i++)
					{
						leagueRewards[i].gameObject.SetActive(false);
					}

					int count = 0;
					foreach (KeyValuePair<TagEnum,int> kp in Main.GetInstance().pm.battleConsumptionHistory.GetLeagueBattleRewards())
					{
						leagueRewards[count].gameObject.SetActive(true);
						string numberdisplay = NumericFormatter.ToDelimitedString(kp.Value);
						leagueRewards[count].text = "+" + numberdisplay + UIMarkup.GetResourceTextIcon (kp.Key);
						count++;
					}
				}
				else
				{
					leagueRewardWin.SetActive(false);
				}
			}
			else
			{
			// Non-multiplayer battles report to the PvE funnel and hide every trophy and league
			// element.
			if (victoryCount > 0)
				Analytics.Platform.BattleFunnelPveEvent ("victory_screen", string.Empty);
			else
				Analytics.Platform.BattleFunnelPveEvent ("defeat_screen", string.Empty);

				trophiesPlusMinusLabel.gameObject.SetActive (false);
				trophiesLabel.gameObject.SetActive (false);
				trophiesTitle.gameObject.SetActive (false);
				leagueRewardWin.SetActive (false);
			}
		
		//Army Lost
			int total_dead_troops= 0 ;
			// Clears slots from the previous open; the template sits outside this grid since Init.
			Util.DestroyChildren (troopsLostGrid.gameObject, true);
			
			// With the defensive bonus the dead-troop counts of Main's BattleMgr are listed;
			// otherwise troopMgr's spent troops are, and that branch prints raw counts without
			// digit grouping.
			if (battleMgr.GetDefensiveBonus()) {
					var deadTroops = Main.GetInstance ().battleMgr.GetDeadTroops ();
					foreach (KeyValuePair<TagEnum,int> kp in deadTroops) {
							
							if (kp.Value != 0) {
									GameObject createslot = NGUITools.AddChild (troopsLostGrid.gameObject, troopsLostSlot);
									createslot.SetActive (true);
									NGUITools.SetActive (createslot, true);
									
									string spriteName = Util.GetUnitSpriteName (kp.Key, Main.GetInstance().pm.GetTroopLevel (kp.Key), string.Empty);
									createslot.transform.Find ("FrontSprite").GetComponent<UISprite> ().SetUISpriteNameUsingXmlId (spriteName);
									WinMgr.MakePixelPerfectTimesPercent (createslot.transform.Find ("FrontSprite").GetComponent<UISprite> (), 1f);
									createslot.transform.Find ("LostAmount").GetComponent<UILabel> ().text = NumericFormatter.ToDelimitedString (kp.Value);
									
									// Summed only over nonzero entries; a total below 1 hides the
									// whole army panel further down.
									total_dead_troops += kp.Value;
							}
					}
					// The grid lays out its new children on its next update instead of
					// immediately.
					troopsLostGrid.repositionNow = true;
		} else {
				Dictionary<TagEnum,int> spentTroops = Main.GetInstance().troopMgr.GetSpentTroops ();
				foreach (KeyValuePair<TagEnum,int> kp in spentTroops) {
						
						if (kp.Value != 0) {
								GameObject createslot = NGUITools.AddChild (troopsLostGrid.gameObject, troopsLostSlot);
								createslot.SetActive (true);
								NGUITools.SetActive (createslot, true);
								
								string spriteName = Util.GetUnitSpriteName (kp.Key, Main.GetInstance().pm.GetTroopLevel (kp.Key), string.Empty);
								createslot.transform.Find ("FrontSprite").GetComponent<UISprite> ().SetUISpriteNameUsingXmlId (spriteName);
								WinMgr.MakePixelPerfectTimesPercent (createslot.transform.Find ("FrontSprite").GetComponent<UISprite> (), 1f);
							createslot.transform.Find ("LostAmount").GetComponent<UILabel> ().text = kp.Value.ToString();
								
								total_dead_troops += kp.Value;
						}
				}
				troopsLostGrid.repositionNow = true;
		}

		//Heroes
			Util.DestroyChildren (heroGrid.gameObject, true);
			// The template is hidden so only cloned slots are visible in the hero grid.
			NGUITools.SetActive (heroSlot, false);
			int numberHeroesInGame = Main.GetInstance().troopMgr.GetHerosIntoGame ().Count;
			NGUITools.SetActive (heroPanel, numberHeroesInGame > 0);

			foreach (TagEnum heroId in Main.GetInstance().troopMgr.GetHerosIntoGame()) {
				// In multiplayer each hero's experience comes from heroExperienceDic; a hero with
				// no entry gets no row.
				if (Main.GetInstance ().IsInMultiplayerPlayerAttack ()) {
					if (Main.GetInstance ().heroExperienceDic.ContainsKey (heroId)) {
							int experience = Main.GetInstance ().heroExperienceDic [heroId];
							LoadHero (heroId, experience);
					}
			   } else { // single player
						// Single-player experience is granted only on a 5-star result on a map not
						// already maxed, split evenly by integer division: 250 over 2 heroes gives
						// 125 each, 100 over 3 gives 33 each. The loop runs only when there is at
						// least one hero, so the divisor is never zero here.
						if (!Main.GetInstance ().battleMgr.isMaxStars && victoryCount >= 5) { // dont give hero exp if maxed stars were already achived and player replayed
							int experience = Main.GetInstance ().battleMgr.m_experience / numberHeroesInGame;
							LoadHero (heroId, experience);
						}
				}
			}
			// After load heroes, clear the experiences
			Main.GetInstance().heroExperienceDic.Clear();
			// The dictionary is cleared after all heroes are loaded, so a later open finds no
			// multiplayer entries and adds no rows from them.
			heroGrid.repositionNow = true;
			if (total_dead_troops < 1) {
				armyPanel.SetActive (false);
			} else {
				armyPanel.SetActive (true);
			}

			if (GlobalVars.STOREHOUSE_ENABLED) {
			tradeGoodPanel.SetActive (true);
			Util.DestroyChildren (rareItemsGrid.gameObject, true);

			// Looted collectible counts keyed by tag; they supply both which slots appear and each
			// slot's amount.
			Dictionary<TagEnum, int> collectibles = battleMgr.GetLootedCollectibles ();

			//In a campaign, the player has to have 5 stars on the map to get
			//the TradeGoodReward.
			if (Main.GetInstance().IsInSinglePlayerAttack())
			{
				// Campaign trade goods need all 5 stars on the map; with fewer, the dictionary is
				// emptied and no slots are built.
				if (Main.GetInstance().campaignMgr.GetResourceForCampaign(battleMgr.GetMapId(), TagEnum.STARS) < 5)
				{
			
					collectibles.Clear();
				}
			}
			
			List<CollectibleConfig> listOfCollectibles = new List<CollectibleConfig>();
			foreach(TagEnum collect in collectibles.Keys)
			{
				listOfCollectibles.Add(CollectibleConfig.Get(collect));
			}
			
			// Orders by ascending priority with null configs last: priorities 3, 1 and a null come
			// out as 1, 3, null.
			listOfCollectibles.Sort((a,b)=> 
			{
				if (a == null && b == null)

			                                      {
			                                              return 0;
			                                      }
				
			                                      else if (a == null)
			                                      {
			                                              return 1;
			                                      }
				
			                                      else if (b == null)
			                                      {
			                                              return -1;
			                                      }
				return a.GetPriority().CompareTo(b.GetPriority());

			});

			for (int i = 0; i < listOfCollectibles.Count; i++) {
				CreateTradeGoodSlot (listOfCollectibles[i].tag, collectibles[listOfCollectibles[i].tag]);
			}
			// Deferred layout, as with the other grids.
			rareItemsGrid.repositionNow = true;
			} else {
			tradeGoodPanel.SetActive (false);
			}

		// Damage uses plain ToString while the kill count gets digit grouping and a skull icon
		// tag.
		damageLabel.text = battleMgr.GetDamagePercent().ToString() + "%";
		defendersKilledLabel.text = "[redskull]" + NumericFormatter.ToDelimitedString(battleMgr.GetDefendersKilled()) + " kills";
		
		// Starts the loot count-up clock for Update.
		m_onEnableTimestamp = Main.getUnwarpedTime();
		
		// Labels start empty so Update can hide any label it never fills; oil stays empty unless
		// oil is shown and some was looted.
		goldLabel.text = string.Empty;
		foodLabel.text = string.Empty;
		oilLabel.text = string.Empty;
		
		// Rows are filled in the order food, gold, oil, defensive, and count advances only for a
		// filled row, so rows pack from index 0: gold and defensive alone land in rows 0 and 1.
		if (HasBonuses ()) {
			bonusWin.SetActive (true);

			//Reset bonus in case
			for(int j = 0; j < bonusTitle.GetLength(0); j++)
			{			
				// Every row is hidden first, so rows from a previous open stay hidden unless
				// refilled below.
				bonusTitle[j].gameObject.SetActive(false);
				bonusReward[j].gameObject.SetActive(false);
			}

			int count = 0;
			// The defender's age sets the size of the food, gold and oil bonus amounts through
			// GlobalVars.
			int age = battleMgr.GetDefenderModel().GetAge();
			if(battleMgr.GetFoodBonus() == true)
			{
				bonusTitle[count].text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_food");
				bonusReward[count].text = "+" + NumericFormatter.ToDelimitedString(GlobalVars.victoryFoodBonus(age)) + UIMarkup.foodIcon;
				bonusTitle[count].gameObject.SetActive(true);
				bonusReward[count].gameObject.SetActive(true);
				count++;
			}
			if(battleMgr.GetGoldBonus() == true)
			{
				bonusTitle[count].text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_gold");
				bonusReward[count].text = "+" + NumericFormatter.ToDelimitedString(GlobalVars.victoryGoldBonus(age)) + UIMarkup.goldIcon;
				bonusTitle[count].gameObject.SetActive(true);
				bonusReward[count].gameObject.SetActive(true);
				count++;
			}
			if(battleMgr.GetOilBonus() == true)
			{
				if(Util.ShouldShowOil()) {
					bonusTitle[count].text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_oil");
					bonusReward[count].text = "+" + NumericFormatter.ToDelimitedString(GlobalVars.victoryOilBonus(age)) + UIMarkup.oilIcon;
					bonusTitle[count].gameObject.SetActive(true);
					bonusReward[count].gameObject.SetActive(true);
					count++;
				}
			}
			if(battleMgr.GetDefensiveBonus() == true)
			{		
				bonusTitle[count].text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_defensive");
				bonusReward[count].text = "+" + Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_surviving");
				bonusTitle[count].gameObject.SetActive(true);
				bonusReward[count].gameObject.SetActive(true);
				count++;
			}
			if(battleMgr.GetDefensiveBonus() == false && 
			   battleMgr.GetGoldBonus() == true && 
			   battleMgr.GetFoodBonus() == true)
			{		
				bonusTitle[count].text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_none");
				bonusTitle[count].gameObject.SetActive(true);
				bonusReward[count].gameObject.SetActive(false);
				count++;
			}
		}
		else			
		{
			// With no bonus flags one 'none' row is shown with empty reward text; rows 1 and 2 are
			// hidden and rows past index 2 keep their earlier state.
			bonusWin.SetActive(true);
			bonusTitle[0].text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("battle_results_none");
			bonusReward[0].text = string.Empty;
			bonusTitle[0].gameObject.SetActive(true);
			bonusReward[0].gameObject.SetActive(true);
			
			bonusTitle[1].gameObject.SetActive(false);
			bonusReward[1].gameObject.SetActive(false);
			
			bonusTitle[2].gameObject.SetActive(false);
			bonusReward[2].gameObject.SetActive(false);
		}

		//Bonus TradeGoods
		List<KeyValuePair<TagEnum, int>> collectibleList = battleMgr.GetBonusCollectibleList ();
		// Fills the bonus trade-good labels; an empty list hides its title.
		SetUpBonusTradeGoodSlotList (collectibleList);

		if (Main.GetInstance().pm.GetResourceLooted(TagEnum.FOOD) > 0
		    || Main.GetInstance().pm.GetResourceLooted(TagEnum.GOLD) > 0
		    || Main.GetInstance().pm.GetResourceLooted(TagEnum.OIL) > 0)
		{
			// The counting sound plays only when some gold, food or oil was looted, matching the
			// labels Update animates.
			AudioMgr.Play(TagEnum.slot_machine_numbers);
		}

            // Save battle consumption history in case player close the game/force quite
        if (Main.GetInstance().IsInSinglePlayerAttack())
            Main.GetInstance().GetServer().UpdatePlayerCampaignBlob(Main.GetInstance().pm.id, () => { });
        }

		/// <summary>
		/// Adds a hero row and applies the experience through BattleResult, whose returned level
		/// change picks the display: above zero shows '+n', below zero shows the already-max note,
		/// zero shows neither. The hero must exist in the player's hero dictionary or the lookup
		/// throws.
		/// </summary>
		private void LoadHero(TagEnum heroId, int experience)
		{
				HeroData heroData = Main.GetInstance ().pm.GetHero ().GetHerosDic () [heroId];
				GameObject createslot = NGUITools.AddChild (heroGrid.gameObject, heroSlot);
				createslot.SetActive (true);
				NGUITools.SetActive (createslot, true);
				
				string spriteName = Util.GetUnitSpriteName (heroId, Main.GetInstance().pm.GetTroopLevel (heroId), string.Empty);
				createslot.transform.Find ("FrontSprite").GetComponent<UISprite> ().SetUISpriteNameUsingXmlId (spriteName);
				WinMgr.MakePixelPerfectTimesPercent (createslot.transform.Find ("FrontSprite").GetComponent<UISprite> (), 1f);
				
				int deltaLevel = Main.GetInstance().pm.GetHero().BattleResult(heroId, experience);
				
				createslot.transform.Find ("labLevel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc ("action_sub_level");
				createslot.transform.Find ("level").GetComponent<UILabel> ().text = heroData.Level.ToString ();
				createslot.transform.Find ("+").GetComponent<UILabel> ().text = (deltaLevel > 0) ? "+" : string.Empty;
				createslot.transform.Find ("+level").GetComponent<UILabel> ().text = (deltaLevel > 0) ? deltaLevel.ToString () : string.Empty;
				createslot.transform.Find ("maxlevel").GetComponent<UILabel> ().text = (deltaLevel < 0) ? "(" + Main.GetInstance().miscMessagesMgr.GetWithLoc ("already_maxLevel") + ")" : string.Empty;
				createslot.transform.Find ("experience").GetComponent<UILabel> ().text = experience.ToString ();
		}

		IEnumerator AnchorBonusLabes()
		{
			// Waits one frame before enabling the anchors on every bonus title and reward label.
			yield return null;

			for(int i = 0; i < bonusTitle.Length; i++)
			{
				bonusTitle[i].GetComponent<UIAnchor>().enabled = true;
			}

			for(int i = 0; i < bonusReward.Length; i++)
			{
				bonusReward[i].GetComponent<UIAnchor>().enabled = true;
			}
			
		}

	/// <summary>
	/// Leaves the results screen, used by both the home button and WinMgr. A non-null
	/// attacked-player status model marks the battle as PvP for load tracking and analytics.
	/// </summary>
	public void ReturnHome()
		{
		bool victory = battleMgr.GetVictoryCount () > 0;
		bool isPvP = ( null != battleMgr.GetPlayerBeingAttackedStatusModel() );

		Main.GetInstance ().StartTrackingLoadTime ("return_home", isPvP, false);

		if (isPvP) {
			Analytics.Platform.BattleFunnelPvpEvent (victory ? "return_home_victory" : "return_home_defeat", battleMgr.GetDefenderModel().id.id, battleMgr.IsWorldWar());
		} else {
			Analytics.Platform.BattleFunnelPveEvent (victory ? "return_home_victory" : "return_home_defeat", string.Empty );
		}

		resultVictoryStars.ResetStars();

        if (Main.GetInstance().IsInSinglePlayerAttack())
        {
            // Same under-5-stars trade-good clear as OnDisable; deactivating the window at the end
            // triggers OnDisable, which clears again and unregisters the window.
            if (Main.GetInstance().campaignMgr.GetResourceForCampaign(battleMgr.GetMapId(), TagEnum.STARS) < 5)
            {
                Main.GetInstance().pm.battleConsumptionHistory.GetTradeGoodsLooted().Clear();
            }
        }

        Main.GetInstance().GoHomeFromBattle();
		this.gameObject.SetActive(false);
		}	

		private void SetUpBonusTradeGoodSlot(TagEnum collectible, int amount)
	{
	}

		/// <summary>
		/// Shows each bonus collectible's amount or a capacity message by index; entries beyond the
		/// label array are skipped.
		/// </summary>
		private void SetUpBonusTradeGoodSlotList(List<KeyValuePair<TagEnum,int>> collectibleList)
	{
		if (collectibleList.Count > 0) {
			bonusTradeGoodTitle.gameObject.SetActive(true);
		} else {
			bonusTradeGoodTitle.gameObject.SetActive(false);
		}
		
		for (int i = 0; i < collectibleList.Count; i++) {
			if(collectibleList[i].Key != TagEnum.NONE && i < bonusTradeGoodDesc.Length){
				bonusTradeGoodDesc[i].gameObject.SetActive(true);

			int currentAmount = TradeGoodsManager.Instance.GetTradeGoodCountByTag(collectibleList[i].Key);
			int capacity = CollectibleConfig.GetCapacity(collectibleList[i].Key);
			// Capacity is per tag here and -1 means no cap: holding 10 of a tag capped at 10 shows
			// the capacity message, while a cap of -1 always shows the amount.
			if(currentAmount >= capacity && capacity != -1) {
				// can't get any more of that resource due to capacity
				string capacityError = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("collectible_capacity_reached"), UIMarkup.GetResourceTextIcon(collectibleList[i].Key));
				bonusTradeGoodDesc[i].text = capacityError;
			}
			else {
				// can get some more resources
				bonusTradeGoodDesc[i].text = "+" + NumericFormatter.ToDelimitedString(collectibleList[i].Value)+ UIMarkup.GetResourceTextIcon(collectibleList[i].Key);
			}
				bonusTradeGoodTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_results_bonus_diamond_title");
            }
			else if (i < bonusTradeGoodDesc.Length) {
				bonusTradeGoodDesc[i].gameObject.SetActive(false);
			}		
		}

		// Final visibility is set here by index alone: label i is shown exactly when i is below
		// the list count, overriding the per-entry show and hide above.
		SetBonusTradeGoodDesc (collectibleList.Count);
		}

		/// <summary>
		/// Shows the first count labels and hides the rest: count 2 with four labels shows 0 and 1
		/// and hides 2 and 3.
		/// </summary>
		private void SetBonusTradeGoodDesc(int count)
		{
				for (int count2 = 0; count2 < bonusTradeGoodDesc.Length; count2++) {
						bonusTradeGoodDesc [count2].gameObject.SetActive ((count2 < count));

				}
		}
	

		/// <summary>
		/// Counts the looted resource labels up from zero after OnEnable and keeps rewriting them
		/// while the elapsed time is below the animation time plus Pad.
		/// </summary>
		public void Update() 
		{
			double delta = (Main.getUnwarpedTime() - m_onEnableTimestamp);
			double Pad = 500;
			
			if(delta < (REWARDS_ANIM_TIME_SECS + Pad))
			{
				// Fraction of the count-up, capped at 1: after 1 unit of the 2-unit animation pct
				// is 0.5, so 4000 looted gold shows 2000; from 2 onward the full amount shows.
				float pct = Mathf.Min(1f, (float)delta/(float)REWARDS_ANIM_TIME_SECS);
				string FoodString = UIMarkup.GetResourceTextIcon(TagEnum.FOODLARGE);
				string GoldString = UIMarkup.GetResourceTextIcon(TagEnum.GOLDLARGE);
				
				Dictionary<TagEnum, int> interp_Gold_Food_Oil = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
				interp_Gold_Food_Oil[TagEnum.FOODLARGE] = Main.GetInstance().pm.GetResourceLooted(TagEnum.FOOD);
				FoodString += NumericFormatter.ToDelimitedString((int)(Main.GetInstance().pm.GetResourceLooted(TagEnum.FOOD) * pct));
				interp_Gold_Food_Oil[TagEnum.GOLDLARGE] = Main.GetInstance().pm.GetResourceLooted(TagEnum.GOLD);
				GoldString += NumericFormatter.ToDelimitedString((int)(Main.GetInstance().pm.GetResourceLooted(TagEnum.GOLD) * pct));


				goldLabel.text = GoldString;
				foodLabel.text = FoodString;

				if (Util.ShouldShowOil()) {
					if (Main.GetInstance().pm.GetResourceLooted(TagEnum.OIL) > 0)
					{
						string OilString = UIMarkup.GetResourceTextIcon(TagEnum.OILLARGE);
					
						interp_Gold_Food_Oil[TagEnum.OILLARGE] = Main.GetInstance().pm.GetResourceLooted(TagEnum.OIL);
						OilString += NumericFormatter.ToDelimitedString((int)(Main.GetInstance().pm.GetResourceLooted(TagEnum.OIL) * pct));
						oilLabel.text = OilString;
						
					}
				}			

				// Gold and food always carry an icon string once written, so only oil can stay
				// hidden; the grid is repositioned each frame so hidden labels leave no gap.
				goldLabel.gameObject.SetActive(goldLabel.text != string.Empty);
				foodLabel.gameObject.SetActive(foodLabel.text != string.Empty);	
				oilLabel.gameObject.SetActive(oilLabel.text != string.Empty);
					
				m_gridLab.Reposition();	
			}
		}
}
