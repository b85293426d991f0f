/*
 * Drives the league bonus window, which shows either the current league's rewards or a prompt to
 * battle for a placement. Init must run first: it reparents and hides the slot template, fills the
 * fixed labels and appends click handlers for the battle, close and receive-all buttons. UpdateUI
 * stores the completion callback and reward list, then picks the in-league or out-of-league panel.
 * Only the in-league path rebuilds the reward slots, through SetSlotValues. OnEnable and OnDisable
 * add the window to WinMgr's opened-window tracking and remove it, so WinMgr can close it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class LeagueBonusWinController : MonoBehaviour {

	/// <summary>
	/// Shown when UpdateUI takes the in-league path; outLeaguePanel is shown otherwise, and each
	/// branch hides the other panel.
	/// </summary>
	public GameObject inLeaguePanel;
	public GameObject outLeaguePanel;

	public GameObject closeButton;
	public UIGrid bonusSlotContainer;
	/// <summary>
	/// Rewards last passed to UpdateUI, in the order SetSlotValues lays them out as slots.
	/// </summary>
	public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, System.Int32>> leagueRewards;
	/// <summary>
	/// Callback stored by UpdateUI; the receive-all button calls it with -1 after hiding the
	/// window, and it stays null until UpdateUI runs.
	/// </summary>
	public System.Action<System.Int32> OnComplete;
	/// <summary>
	/// Template cloned once per reward; Init parents it under this window and deactivates it, and
	/// each clone is activated after its setup.
	/// </summary>
	public GameObject bonusSlot;
	public UILabel   leagueTitle;
	public UILabel   leagueDesc;
	public UISprite  leagueSprite;
	public UILabel   selectLabel;

	// 领取所有奖励
	public GameObject receiveBonus;

	public UILabel noLeagueDesc;
	public UILabel noLeagueBattleButtonLabel;
	public UILabel noLeagueBattleButtonCostLabel;
	public GameObject noLeagueBattleButton;
	
	public void Init() {
		Util.Parent(bonusSlot.gameObject, base.gameObject);
		NGUITools.SetActive(bonusSlot, false);

        selectLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_league_select");
		// Inserts the minimum rating of division 0 of league 0, plus a trophy tag, into the
		// placement text; e.g. a minimum of 400 gives 400[trophy]. Both config entries must exist,
		// because Get and GetDivision return null when no id matches.
		noLeagueDesc.text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_not_in_league_placement"), LeagueConfig.Get(0).GetDivision(0).minRating + "[trophy]");
		noLeagueBattleButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_not_in_league_battle");

        UIEventListener listener_noLeagueBattleButton = UIEventListener.Get(noLeagueBattleButton);
        // Delegate.Combine appends to any handler already attached, so each extra call to Init
        // adds another copy of all three click handlers.
        listener_noLeagueBattleButton.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener_noLeagueBattleButton.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
        {
			DBG.AddEventHistory("league_battle");
			// Without troops the window stays open and only an error message is posted.
			if (!Main.GetInstance().troopMgr.HasTroops())
			{
				GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("global_build_troops"));
			}
			else
			{
				// Hides the window and clears the selection before the match search starts.
				WinMgr.GetInstance().HideLeagueBonusWin();
				Main.GetInstance().inputHandler.DoUnselect(false);
				WinMgr.GetInstance().FindNextMatchButtonPress();
			}
			
		}));

        UIEventListener listener_closeButton = UIEventListener.Get(closeButton);
        listener_closeButton.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener_closeButton.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go)
        {
            DBG.AddEventHistory("league_return");
            WinMgr.GetInstance().HideLeagueBonusWin();
            Main.GetInstance().inputHandler.DoUnselect(false);
        }));

        UIEventListener listener_receive = UIEventListener.Get(receiveBonus);
        listener_receive.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener_receive.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go)
        {
            {
                WinMgr.GetInstance().HideLeagueBonusWin();
                // OnComplete is null until UpdateUI has stored one; -1 is the only value this
                // handler passes.
                if (OnComplete != null)
                {
                    OnComplete(-1);
                }
            }
        }));
    }

	void OnDisable() {
		// Paired with OnEnable, so the window leaves WinMgr's opened-window tracking whenever it
		// is deactivated.
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}

	void OnEnable() {
		// This registered close action lets WinMgr hide the window through HideLeagueBonusWin.
		Action closeAction = delegate() {
			WinMgr.GetInstance().HideLeagueBonusWin();
		};
		WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, closeAction);
	}

	# region FUNCTIONAL METHODS
	public void SetSlotValues(){
		int i = 0;
		// Clears earlier slots first, so repeated calls never stack duplicates; an empty reward
		// list leaves the container empty.
		Util.DestroyChildren (bonusSlotContainer.gameObject, true);
		foreach (KeyValuePair<TagEnum, int> pair in this.leagueRewards){
			GameObject slot = Instantiate(bonusSlot) as GameObject;
			NGUITools.AddExistingChild (bonusSlotContainer.gameObject, slot);
			// Each slot gets this controller, its reward pair and its zero-based position in
			// leagueRewards.
			slot.GetComponent<BonusesSlotController>().Init(base.gameObject.GetComponent<LeagueBonusWinController>(), pair, i);
			slot.SetActive(true);
			i++;
		}
		// Reposition runs once, after all slots are added, so the grid lays them out together.
		this.bonusSlotContainer.Reposition();
		
	}
	#endregion

	#region CALLBACK METHODS
	public void UpdateUI(){
		// Keeps the current rewards out of play: the list becomes empty and the callback does
		// nothing.
		UpdateUI (delegate(int reward) { }, new List<KeyValuePair<TagEnum, int>>());	
	}

	public void UpdateUI(System.Action<System.Int32> OnComplete, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<TagEnum, System.Int32>> rewards) {

		this.OnComplete = OnComplete;
		this.leagueRewards = rewards;

		// 由于采用新的逻辑，ui上所有的奖励都已经完全确定了，
		// 在方法调用的时候只需要调整更新UI渲染即可
		if (LeagueMgr.instance.CanGetDailyBonuses () && Main.GetInstance().tagQuery.Get(TagEnum.leagueBoat).Count > 0)
        {
			// Reached only when daily bonuses are available and at least one entity tagged
			// leagueBoat exists; the league and division ids then pick the emblem sprite.
			int leagueId = Main.GetInstance().pm.GetLeague().id;
			int divisionId = Main.GetInstance().pm.GetLeague().division;

            leagueTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_league_title");
            leagueDesc.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_league_desc");


			// The sprite name joins both ids; e.g. league 3, division 1 gives League_3_1.
			leagueSprite.SetUISpriteNameUsingXmlId ("League_"+leagueId.ToString()+"_"+divisionId.ToString(), false);
			WinMgr.MakePixelPerfectTimesPercent(leagueSprite, 1.3f);
			// selectLabel is hidden in both branches.
			selectLabel.gameObject.SetActive(false);
			inLeaguePanel.SetActive(true);
			outLeaguePanel.SetActive(false);
			// Only this branch rebuilds slots; in the other branch the stored rewards are kept but
			// inLeaguePanel, which holds the slots, is hidden.
			this.SetSlotValues();
		}
		else
		{
			leagueTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_not_in_league_title");
            leagueDesc.text  = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_bonuses_not_in_league_desc");

			// Compares the player's total of the next-match cost resource with the match cost.
			// E.g. holding 500 against a cost of 1000 wraps the formatted 1000 in error-colour
			// markup, while holding 1000 or more shows it plain.
			int amount = Main.GetInstance().pm.GetTotalStat(GlobalVars.nextMatchCostKey);
			string text = string.Empty;
			if (amount < Main.GetInstance().pm.GetNextMatchCost())
			{
				string str = text;
				text = str + UIMarkup.errorColor + NumericFormatter.ToDelimitedString(Main.GetInstance().pm.GetNextMatchCost()) + UIMarkup.endMarkup;
			}
			else
			{
				text += NumericFormatter.ToDelimitedString(Main.GetInstance().pm.GetNextMatchCost());
			}
			// The resource icon is appended after the cost in both cases.
			text += UIMarkup.GetResourceTextIcon(GlobalVars.nextMatchCostKey);
			noLeagueBattleButtonCostLabel.text = text;

			// The empty emblem marks the not-in-league state and is scaled by the same 1.3 factor.
			leagueSprite.SetUISpriteNameUsingXmlId ("League_Empty", false);
			WinMgr.MakePixelPerfectTimesPercent(leagueSprite, 1.3f);
			selectLabel.gameObject.SetActive(false);
			inLeaguePanel.SetActive(false);
			outLeaguePanel.SetActive(true);
		}
	}
	#endregion
}
