/*
 * Shows the end-of-war summary screen. Init caches the world war manager, fills the fixed
 * localized titles and wires the four buttons. UpdateUI then reads that manager to fill in both
 * alliances, the result, stars, per-side battle statistics, loot and the start-war button. Init
 * must run before UpdateUI, because UpdateUI uses the manager reference that Init stores. OnEnable
 * and OnDisable add the window to WinMgr's opened-window tracking and remove it, so it is tracked
 * only while active.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldWarPostScreenController : MonoBehaviour {

	public GameObject closeButton;
	public GameObject viewMapButton;
	public GameObject startWarButton;
	public GameObject reportsButton;
	public UILabel startWarLabel;
	public UILabel reportsLabel;
	public UILabel homeLabel;

	public UILabel goodGuyName;
	public UILabel badGuyName;
	public UISprite goodGuyCrest;
	public UISprite badGuyCrest;
	public UILabel resultLabel;
	public UILabel starsLabel;
	public UILabel goodStarsLabel;
	public UILabel badStarsLabel;
	public UISprite goodVictorySprite;
	public UISprite badVictorySprite;
	public UILabel battlesWonTitleLabel;
	public UILabel goodBattlesWonLabel;
	public UILabel badBattlesWonLabel;
	public UILabel attacksTitleLabel;
	public UILabel goodAttacksLabel;
	public UILabel badAttacksLabel;
	public UILabel destructionTitleLabel;
	public UILabel goodDestructionLabel;
	public UILabel badDestructionLabel;
	public UILabel warBonusTitleLabel;
	public UILabel warBonusFoodLabel;
	public UILabel warBonusGoldLabel;
	public UILabel warBonusOilLabel;

	public UILabel descriptionLabel;

	private WorldWarMgr 				m_worldWarMgr;


	/// <summary>
	/// Handlers are added with +=, so each call to Init attaches another copy of every click
	/// handler.
	/// </summary>
	public void Init()
	{
		m_worldWarMgr = Main.GetInstance().worldWarMgr;
		startWarLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_start_war_title");
		reportsLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_reports_title");
		battlesWonTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_battles_title");
		attacksTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_attacks_title");
		destructionTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_destruction_title");
		warBonusTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_war_bonus_title");
		descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_description");
		homeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_home");


		// Closing hides both the world war window and the chat window, not just this screen.
		UIEventListener.Get(closeButton).onClick += delegate(GameObject go) {
			WinMgr.GetInstance().HideWorldWar();
			WinMgr.GetInstance().HideChatWin();
		};

		// Only this screen is hidden here, unlike the close button.
		UIEventListener.Get(viewMapButton).onClick += delegate(GameObject go) {
			WinMgr.GetInstance().HideWorldWarPostScreen();
		};

		UIEventListener.Get(startWarButton).onClick += delegate(GameObject go) {
			// Clicks are ignored while a search is in flight; UpdateUI greys the button out in the
			// same case, so its look matches this check.
			if(!m_worldWarMgr.IsSearchInFlight())
			{
				WinMgr.GetInstance().ShowWorldWarChooseParticipants();
			}
		};

		UIEventListener.Get(reportsButton).onClick += delegate(GameObject go) {
			WinMgr.GetInstance().HideWorldWarPostScreen();
			WinMgr.GetInstance().ShowWorldWarReport();
		};

	}

	void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}

	void OnEnable()
	{
		// HideWorldWarPostScreen is registered as this window's action, and OnDisable removes the
		// entry again.
		WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, WinMgr.GetInstance().HideWorldWarPostScreen);
	}
	
	public void UpdateUI()
	{
		// If an alliance is missing, its name and crest keep whatever they showed before, and only
		// a warning is logged.
		if(m_worldWarMgr.GetGoodAlliance() != null)
		{
			goodGuyName.text = Util.UnicodeUnEscape(m_worldWarMgr.GetGoodAlliance().info.clanName);
			goodGuyCrest.SetUISpriteNameUsingXmlId("alliance_crest_" + m_worldWarMgr.GetGoodAlliance().info.crest);
		}
		else
			DBG.Log("World War Post Screen Update UI: good alliance is null", DBG.LogSeverity.WARN); 
		
		if(m_worldWarMgr.GetBadAlliance() != null)
		{
			badGuyName.text = Util.UnicodeUnEscape(m_worldWarMgr.GetBadAlliance().info.clanName);
			badGuyCrest.SetUISpriteNameUsingXmlId("alliance_crest_" + m_worldWarMgr.GetBadAlliance().info.crest);
		}
		else
			DBG.Log("World War Post Screen Update UI: bad alliance is null", DBG.LogSeverity.WARN); 
		
		// The result defaults to victory. A winner of -1 switches it to a grey stalemate with
		// neither victory sprite shown. Any winner other than the player's GetClanId2 value
		// switches it to a red defeat with the bad side's sprite shown.
		string resultText = "worldwar_post_screen_victory";
		resultLabel.color = new Color(0, 1, 0);
		goodVictorySprite.gameObject.SetActive(true);
		badVictorySprite.gameObject.SetActive(false);
		if(m_worldWarMgr.GetWinner() == -1)
		{
			resultText = "worldwar_post_screen_stalemate";
			resultLabel.color = new Color(0.5f, 0.5f, 0.5f);
			goodVictorySprite.gameObject.SetActive(false);
			badVictorySprite.gameObject.SetActive(false);
		}
		else if(m_worldWarMgr.GetWinner() != Main.GetInstance().pm.GetClanId2())
		{
			resultText = "worldwar_post_screen_defeat";
			resultLabel.color = new Color(1, 0, 0);
			goodVictorySprite.gameObject.SetActive(false);
			badVictorySprite.gameObject.SetActive(true);
		}
		
		resultLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(resultText);
		// For example, 12 good stars and 9 bad stars read "12 - 9".
		starsLabel.text = m_worldWarMgr.GetGoodStars().ToString() + " - " + m_worldWarMgr.GetBadStars().ToString();
		goodStarsLabel.text = m_worldWarMgr.GetGoodStars().ToString();
		badStarsLabel.text = m_worldWarMgr.GetBadStars().ToString();
		
		// The true argument fills the good side's label and false fills the bad side's, here and
		// in the two pairs below.
		goodBattlesWonLabel.text = m_worldWarMgr.GetAttacksWon(true).ToString();
		badBattlesWonLabel.text = m_worldWarMgr.GetAttacksWon(false).ToString();
		
		goodAttacksLabel.text = m_worldWarMgr.GetAttacksUsed(true).ToString();
		badAttacksLabel.text = m_worldWarMgr.GetAttacksUsed(false).ToString();
		
		// The "0.#" format keeps at most one decimal, so 57.24 shows as "57.2%" and 60 shows as
		// "60%".
		goodDestructionLabel.text = m_worldWarMgr.GetAverageDestruction(true).ToString("0.#") + "%";
		badDestructionLabel.text = m_worldWarMgr.GetAverageDestruction(false).ToString("0.#") + "%";

		// Each amount is read from its FuzzedInt using the shared worldWarCoefficients (passed by
		// ref) and cast to int. It then goes through GetResultWarLoot before digit grouping. Keys
		// other than food, gold and oil are ignored, and a resource with no entry keeps its
		// earlier text.
		foreach(KeyValuePair<TagEnum, FuzzedInt> loot in m_worldWarMgr.GetLoot())
		{
			if (loot.Key == TagEnum.FOOD)
				warBonusFoodLabel.text = NumericFormatter.ToDelimitedString(WorldWarMgr.GetResultWarLoot((int)(loot.Value.Get(ref WorldWarMgr.worldWarCoefficients))));
			else if (loot.Key == TagEnum.GOLD)
				warBonusGoldLabel.text = NumericFormatter.ToDelimitedString(WorldWarMgr.GetResultWarLoot((int)(loot.Value.Get(ref WorldWarMgr.worldWarCoefficients))));
			else if (loot.Key == TagEnum.OIL)
				warBonusOilLabel.text = NumericFormatter.ToDelimitedString(WorldWarMgr.GetResultWarLoot((int)(loot.Value.Get(ref WorldWarMgr.worldWarCoefficients))));
		}

		// Oil visibility is set after the loop, so the oil label can be hidden even when an oil
		// value was written.
		warBonusOilLabel.gameObject.SetActive(Util.ShouldShowOil());

		// Below co-leader rank the button is hidden and its sprites are left as they were.
		bool canStartNewWar = Main.GetInstance().pm.AllianceRankAtLeast(AllianceRank.COLEADER);
		startWarButton.SetActive(canStartNewWar);
		if(canStartNewWar)
		{
			//Grey out the "Start New War button if it can't be clicked.
			UIButton startWarUIButton = startWarButton.GetComponent<UIButton>();
			// Without a UIButton component the button still shows, but its sprites are not
			// swapped.
			if(startWarUIButton != null)
			{
				if(!m_worldWarMgr.IsSearchInFlight())
				{		
					// All three states are set, so hovering or pressing never shows a different
					// look than the normal state.
					startWarUIButton.normalSprite = "ButtonGreen";
					startWarUIButton.hoverSprite = "ButtonGreen";
					startWarUIButton.pressedSprite = "ButtonGreenDOWN";
				}
				else
				{
					startWarUIButton.normalSprite = "ButtonDEAD";
					startWarUIButton.hoverSprite = "ButtonDEAD";
					startWarUIButton.pressedSprite = "ButtonDEAD";
				}
			}
		}
	}

}
