/*
 * Drives the world-war HUD from the state that WorldWarMgr reports. UpdateUI compares that state
 * with m_cachedWorldState. When they differ, it runs one Prepare method, which shows and hides
 * panels and buttons for the new state. On every call it then runs the matching Update method,
 * which refreshes labels from the manager. FixedUpdate ticks the countdown labels and the
 * finish-training button, but only once UpdateUI has prepared the layout for the current state.
 * Init must run before UpdateUI: it fetches m_worldWarMgr and wires every button handler. Several
 * methods compute the same finish-training gem total, summed over troop and spell factories that
 * are not upgrading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldWarHudController : MonoBehaviour
{
	public GameObject closeButton;
	public UILabel homeLabel;
	public UILabel reportLabel;
	public UISprite smokeWin;

	public GameObject chatContainer;
	public GameObject chatButton;
	public UILabel chatNotifLabel;
	public GameObject chatNotifSprite;
	/// <summary>
	/// Count shown on the chat badge. IncrementUnseenClanMessageCount raises it, and
	/// HideAndResetUnseenClanChatNotifcation and InitUnseenClanMessageCount set it back to zero.
	/// </summary>
	private int m_unseenClanChatMessageCount;

	public GameObject notInAlliancePanel;
	public UILabel reqLabel;
	public GameObject alliancesButton;
   	public UILabel alliancesLabel;

	public GameObject noWarPanel;
	public UILabel noWarTitle;
	public UILabel noWarLeaderInstructions;
	public GameObject searchButton;
	public UILabel searchLabel;

	public GameObject cancelSearchButton;
	public UILabel cancelSearchLabel;
	public GameObject searchingPanel;
	public UILabel searchingInstructions;
	public WorldWarCombatantListController combatantsList;

	public GameObject planningDayPanel;

	public GameObject playerInfoContainer;
	public UILabel playerName;
	public UILabel worldWarTotalReward;
    public UILabel myAttacksLabel;
	public UILabel continentsLabel;

	public GameObject rewardContainer;
	public UILabel warLootTitle;
	public UILabel worldWarCoinReward;
	public UILabel worldWarFoodReward;
	public UILabel worldWarOilReward;

	public GameObject allianceInfoContainer;

	public GameObject scoreboardWin;
	public UISprite scoreboardGoodGuys;
	public UISprite scoreboardBadGuys;

	public GameObject goodAllianceButton;
	public UILabel goodAllianceTitle;
	public UISprite goodAllianceSprite;
    public UILabel goodStars;
    public GameObject goodStarSprite;
	public UISlider goodProgress;
    public UILabel goodAttackCount;
    public UILabel goodAttackCountTitle;
	public GameObject goodPlanButton;

	public GameObject badAllianceButton;
    public UILabel badAllianceTitle;
    public UISprite badAllianceSprite;
    public UILabel badStars;
    public GameObject badStarSprite;
    public UISlider badProgress;
    public UILabel badAttackCount;
    public UILabel badAttackCountTitle;
	public GameObject badPlanButton;

	public GameObject postWarButton;
	public UILabel postWarButtonLabel;

	public GameObject trainButton;
	public GameObject retrainButton;
	public GameObject finishTrainingButton;
	public UILabel finishTrainingLabel;

    public UILabel timeRemainingLabel;
    public UILabel timeRemainingTitle;
    public UILabel descriptionLabel;
	public UILabel editBaseLabel;

	public GameObject attackWin;
	public GameObject swapWin;

	public GameObject warReportButton;
	public GameObject editButton;

	public GameObject allianceListButton;

    public GameObject infoButton;

	public GameObject debugDistributeLoot;
	public GameObject debugNextStateButton;

	/// <summary>
	/// Assigned near the end of Init and null before that. FixedUpdate checks it for null, but
	/// UpdateUI and the click handlers dereference it without a check.
	/// </summary>
	WorldWarMgr m_worldWarMgr;
	/// <summary>
	/// State whose Prepare method last ran. Init sets it to (WorldWarState)(-1), so the first
	/// UpdateUI runs a Prepare method unless the manager itself reports that value.
	/// </summary>
	WorldWarState m_cachedWorldState;

	/// <summary>
	/// While true, UpdateBattleDay and UpdateResultsDay open the war report on every UpdateUI.
	/// ShowReportsScreen sets it; HideReportsScreen, Init and every state change clear it.
	/// </summary>
	bool m_showReportWin;

    public WorldWarHudController ()
    {

    }

	/// <summary>
	/// Adds the buy-through cost of every troop and spell factory that is not upgrading, and
	/// reports whether anything costs gems. For example, factory costs of 0, 0 and 40 give 40 and
	/// true; all zeros give false. Upgrading factories are left out of the total.
	/// </summary>
	private bool CanFinish()
	{
		var trainingFacs = Main.GetInstance().tagQuery.Get( TagEnum.troop_factory);
		var spellFacs = Main.GetInstance().tagQuery.Get( TagEnum.spell_factory );
		int total = 0;
		foreach(EntityController fac in trainingFacs)
		{
			if (!fac.IsUpgrading())
			{
				total += fac.GetJobBuyThroughCost();
			}
		}

		foreach(EntityController fac in spellFacs)
		{
			if (!fac.IsUpgrading())
			{
				total += fac.GetJobBuyThroughCost();
			}
		}
		return total > 0;
	}

	/// <summary>
	/// Returns false when all four retrain collections are empty, so the retrain button has nothing
	/// to offer.
	/// </summary>
	private bool CanRetrain()
	{
		if( Main.GetInstance().troopMgr.GetRetrainArmy().Count <= 0 &&
			Main.GetInstance().troopMgr.GetRetrainMercenaries().Count <= 0 &&
			Main.GetInstance().troopMgr.GetRetrainGenerals().Count <= 0 &&
			Main.GetInstance().troopMgr.GetRetrainSpells().Count <= 0 )
		{
			return false;
		}

        // A retrain army that includes event_ninja cannot be retrained without at least one
        // event_ninja_camp, even if other troops are listed.
        if ((Main.GetInstance().troopMgr.GetRetrainArmy().ContainsKey(TagEnum.event_ninja)) &&
		    (Main.GetInstance().tagQuery.Get(TagEnum.event_ninja_camp).Count < 1))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Shows a yes/no prompt quoting the current gem total to finish all training. The total is
	/// computed again when the player confirms, so the gem check uses the costs at that moment
	/// rather than the ones shown in the prompt.
	/// </summary>
	private void FinishTraining()
	{
		var troopFactories = Main.GetInstance().tagQuery.Get( TagEnum.troop_factory );
		var spellFactories = Main.GetInstance().tagQuery.Get( TagEnum.spell_factory );

		int totalGemCost = 0;
		foreach(EntityController troopFactory in troopFactories)
		{
			if ( !troopFactory.IsUpgrading() )
			{
				totalGemCost += troopFactory.GetJobBuyThroughCost();
			}
		}

		foreach(EntityController spellFactory in spellFactories)
		{
			if ( !spellFactory.IsUpgrading() )
			{
				totalGemCost += spellFactory.GetJobBuyThroughCost();
			}
		}

		string fullMessage = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish_all_training_title");
		string subMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish_all_training_body"), NumericFormatter.ToDelimitedString(totalGemCost), UIMarkup.GetResourceTextIcon( TagEnum.GEMS ));
		// This delegate runs only if the player accepts the popup.
		WinMgr.GetInstance().ShowYesNoPopup(fullMessage, subMessage, false, 0f, delegate()
			{
				int totalGemTotal = 0;
				foreach (EntityController troopFactory in troopFactories)
				{
					if (!troopFactory.IsUpgrading())
					{
						totalGemTotal += troopFactory.GetJobBuyThroughCost();
					}
				}
				foreach (EntityController spellFactory in spellFactories)
				{
					if (!spellFactory.IsUpgrading())
					{
						totalGemTotal += spellFactory.GetJobBuyThroughCost();
					}
				}
				// When gems fall short, it shows the not-enough popup and returns before any
				// factory is bought through, so nothing is half finished.
				if( totalGemTotal > Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS) )
				{
					WinMgr.GetInstance().NotEnoughCrowns();
					return;
				}
				foreach (EntityController troopFactory in troopFactories)
				{
					// The cost > 0 test skips idle factories, so DoBuyThrough is called only on
					// factories that have a job to finish.
					if (!troopFactory.IsUpgrading() && troopFactory.GetJobBuyThroughCost() > 0)
					{
						troopFactory.GetTroopFactoryHelper().DoBuyThrough("troops_finish_army");
					}
				}
				foreach (EntityController spellFactory in spellFactories)
				{
					if (!spellFactory.IsUpgrading() && spellFactory.GetJobBuyThroughCost() > 0)
					{
						spellFactory.GetSpellFactoryHelper().DoBuyThrough("troops_finish_army");
					}
				}
				// GatherTroops runs after the buy-throughs only when the donate-troops window is
				// open.
				if ( WinMgr.GetInstance().IsWorldWarDonateTroopsWinActive() )
				{
					Main.GetInstance().troopMgr.GatherTroops();
				}
			});
	}

	/// <summary>
	/// Updates run only while the HUD is active, after Init has set the manager, and once UpdateUI
	/// has prepared this state's layout. Without the cached-state test, labels could be written
	/// into the previous state's panels during a transition.
	/// </summary>
	public void FixedUpdate()
	{
		if ( gameObject.activeSelf && m_worldWarMgr != null && m_cachedWorldState == m_worldWarMgr.GetState() )
		{
			if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
			{
				// Seconds until the war starts. A negative value means the start time has passed
				// but the state has not yet changed, so "please wait" is shown instead. For
				// example, a start of 1000 with a current time of 1010 gives -10 and the wait
				// text.
				double selectDuration = m_worldWarMgr.GetStartTime() - Main.getUnwarpedTime();
				string calculatingTime = Main.GetInstance().miscMessagesMgr.GetWithLoc( "settings_please_wait" );
				string time = (selectDuration >= 0) ? UIMarkup.GetTimeString(selectDuration) : calculatingTime;
				timeRemainingLabel.text = time;

				UpdateFinishButton();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
			{
				// Battle day has two deadlines. Before GetWarRealEndTime the countdown targets
				// that time. After it, the title changes and the countdown targets GetWarEndTime,
				// falling back to the wait text once that time also passes.
				double gracePeriodDuration = m_worldWarMgr.GetWarRealEndTime() - Main.getUnwarpedTime();
				if ( gracePeriodDuration < 0)
				{
					// post grace period
					timeRemainingTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_end_wait_result");
					double remainingDuration = m_worldWarMgr.GetWarEndTime() - Main.getUnwarpedTime();
					string time = (remainingDuration >= 0) ? UIMarkup.GetTimeString(remainingDuration) : Main.GetInstance().miscMessagesMgr.GetWithLoc( "settings_please_wait" );
					timeRemainingLabel.text = time;
				}
				else
				{
					// during grace period
					string calculatingTime = Main.GetInstance().miscMessagesMgr.GetWithLoc( "settings_please_wait" );
					string time = (gracePeriodDuration >= 0) ? UIMarkup.GetTimeString(gracePeriodDuration) : calculatingTime;
					timeRemainingLabel.text = time;

					// The finish button is refreshed only during planning day and before the real
					// end time; after that, the button keeps whatever state it last had.
					UpdateFinishButton();
				}
			}
		}
	}

	/// <summary>
	/// Clears the counter and hides both the badge sprite and its label, unlike
	/// InitUnseenClanMessageCount, which leaves the badge visible.
	/// </summary>
	public void HideAndResetUnseenClanChatNotifcation()
	{
		m_unseenClanChatMessageCount = 0;
		chatNotifSprite.SetActive(false);
		chatNotifLabel.gameObject.SetActive(false);
	}

	void HideCombatantsList()
	{
		combatantsList.ClosePanel();
	}

	/// <summary>
	/// Reaches into swapWin's WorldWarSwapWinController, so swapWin must carry that component with
	/// myDonatedTroops assigned.
	/// </summary>
	public void HideMyDonatedTroopsWin()
	{
		swapWin.GetComponent<WorldWarSwapWinController>().myDonatedTroops.gameObject.SetActive(false);
	}

	public void HideReportsScreen()
	{
		m_showReportWin = false;
	}

	public void HideSwapWin()
	{
        if (swapWin != null)
        {
            swapWin.SetActive(false);
        }
	}

	/// <summary>
	/// Resets only the counter; the badge keeps its current visibility and text until the next
	/// increment or hide.
	/// </summary>
	public void InitUnseenClanMessageCount()
	{
		m_unseenClanChatMessageCount = 0;
	}

	/// <summary>
	/// Each call shows the badge with the new total. Three calls after a reset display "3".
	/// </summary>
	public void IncrementUnseenClanMessageCount()
	{
		m_unseenClanChatMessageCount++;
		chatNotifSprite.SetActive(true);
		chatNotifLabel.gameObject.SetActive(true);
		chatNotifLabel.text = m_unseenClanChatMessageCount.ToString();
	}

	/// <summary>
	/// Sets the fixed localized labels, resets the cached state and report flag, and attaches every
	/// button handler. Handlers are added with +=, so each further call to Init adds another copy
	/// of each one.
	/// </summary>
	public void Init()
	{
        timeRemainingTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_ends_in");
		searchLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_new_war");
		cancelSearchLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel");
		searchingInstructions.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("loading_snake_searching");
		postWarButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_button");
		editBaseLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_hud_edit_base");
		homeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_home");
		reportLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_post_screen_reports_title");
		warLootTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_war_loot");
		m_cachedWorldState = (WorldWarState)(-1);

		m_showReportWin = false;

		// Most handlers are gated by RailsMgr.ShouldAllowWorldWarAction, so clicks are ignored
		// whenever it returns false.
		UIEventListener.Get(closeButton).onClick += delegate(GameObject go)
		{
			if (RailsMgr.Instance.ShouldAllowWorldWarAction())
			{
				WinMgr.GetInstance().HideWorldWar();
				WinMgr.GetInstance().HideChatWin();
				WinMgr.GetInstance().hudWin.UpdateWorldWarNotifPanel();
			}
		};

		// With no alliance gate nothing happens. With a constructed gate, the alliance manager
		// opens. With an unbuilt gate, the world-war view closes and the camera moves to the gate.
		UIEventListener.Get(alliancesButton).onClick += delegate(GameObject go) {
			if (RailsMgr.Instance.ShouldAllowWorldWarAction())
			{
				EntityController gate = Main.GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);
				if (gate != null)
				{
					if (gate.IsConstructed())
					{
						WinMgr.GetInstance().HideWorldWar ();

						WinMgr.GetInstance ().ShowAllianceManagerWin ();
					}
					else
					{
						WinMgr.GetInstance().HideWorldWar ();
						Util.CenterCameraOnIsoPosition(gate.isobody.position, delegate () { });
					}
				}
			}
		};

		// Ignored while a search request is pending. The first search made outside any rail starts
		// the member-select tutorial rail, then records and saves the stat so the tutorial runs
		// only once.
		UIEventListener.Get(searchButton).onClick += delegate(GameObject go)
		{
			if ( !m_worldWarMgr.IsSearchInFlight() )
			{
				if (RailsMgr.Instance.RailId == null)
				{
					if (Main.GetInstance ().pm.GetTotalStat (TagEnum.STAT_FTUE_WORLD_WAR_MEMBER_SELECT) < 1)
					{
						RailsMgr.Instance.Go ("world_war_member_select", true);
						Main.GetInstance ().pm.SimAdd (TagEnum.STAT_FTUE_WORLD_WAR_MEMBER_SELECT, 1);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_WORLD_WAR_MEMBER_SELECT, 1, BgAnalysis.GETRESON.NONE);
						Main.GetInstance ().SavePlayerModel ();
					}
				}
				WinMgr.GetInstance().ShowWorldWarChooseParticipants();
				descriptionLabel.gameObject.SetActive(false);
			}
		};

		// Ignored while a cancel request is pending. UpdateSearchingForWar runs right away so the
		// cancel button sprite reflects the manager's cancel-in-flight flag before the next
		// UpdateUI.
		UIEventListener.Get(cancelSearchButton).onClick += delegate(GameObject go)
		{
			if ( !m_worldWarMgr.IsCancelInFlight() )
			{
				m_worldWarMgr.CancelSearchForOpponent();
				UpdateSearchingForWar();
			}
		};

		// During planning day, opening chat also closes the donate-troops window and the
		// donated-troops panel so they do not overlap the chat.
		UIEventListener.Get(chatButton).onClick += delegate(GameObject a) {
			if (RailsMgr.Instance.ShouldAllowWorldWarAction())
			{
                WinMgr.GetInstance().ShowChatWin(false);
                if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
                {
                    if (WinMgr.GetInstance().IsWorldWarDonateTroopsWinActive())
                    {
                        WinMgr.GetInstance().HideWorldWarDonateTroopsWin();
                    }
			        HideMyDonatedTroopsWin();
                }
            }
		};
		// The post screen is hidden first so the report is not opened on top of it.
		UIEventListener.Get(warReportButton).onClick += delegate(GameObject go)
		{
			if ( WinMgr.GetInstance().IsWorldWarPostScreenActive() )
			{
				WinMgr.GetInstance().HideWorldWarPostScreen();
			}
			WinMgr.GetInstance().ShowWorldWarReport();
		};

		// Opens the war report on the alliance tab; the bad alliance button below opens it on the
		// enemies tab.
		UIEventListener.Get(goodAllianceButton).onClick += delegate(GameObject go)
		{
			if ( RailsMgr.Instance.ShouldAllowWorldWarAction() )
			{
				if ( WinMgr.GetInstance().IsWorldWarPostScreenActive() )
				{
					WinMgr.GetInstance().HideWorldWarPostScreen();
				}
				WinMgr.GetInstance().ShowWorldWarReport();
				WinMgr.GetInstance().worldWarReport.SetAllianceActive();
			}
		};

		UIEventListener.Get(badAllianceButton).onClick += delegate(GameObject go)
		{
			if ( RailsMgr.Instance.ShouldAllowWorldWarAction() )
			{
				if ( WinMgr.GetInstance().IsWorldWarPostScreenActive() )
				{
					WinMgr.GetInstance().HideWorldWarPostScreen();
				}
				WinMgr.GetInstance().ShowWorldWarReport();
				WinMgr.GetInstance().worldWarReport.SetEnemiesActive();
			}
		};

		    UIEventListener.Get(infoButton).onClick += delegate(GameObject go)
        {
            if ( RailsMgr.Instance.ShouldAllowWorldWarAction() )
            {
				WinMgr.GetInstance().HideChatWin();
				WinMgr.GetInstance().HideWorldWarChooseParticipants();
                WinMgr.GetInstance().ShowWorldWarInfo();
            }
        };

        // The combatant list opens only in SEARCHING, the one state whose Prepare method populates
        // it.
        UIEventListener.Get(allianceListButton).onClick += delegate(GameObject go)
        {
            if ( RailsMgr.Instance.ShouldAllowWorldWarAction() && m_worldWarMgr.GetState() == WorldWarState.SEARCHING )
            {
                ShowCombatantsList();
            }
        };

		// Plan buttons skip the rails check and read the manager through Main instead of the
		// cached m_worldWarMgr field.
		UIEventListener.Get(goodPlanButton).onClick += delegate(GameObject go)
		{
			WinMgr.GetInstance().ShowWorldWarPlans(Main.GetInstance().worldWarMgr.GetGoodPlanManager());
		};

		UIEventListener.Get(badPlanButton).onClick += delegate(GameObject go)
		{
			WinMgr.GetInstance().ShowWorldWarPlans(Main.GetInstance().worldWarMgr.GetBadPlanManager());
		};

		UIEventListener.Get(postWarButton).onClick += delegate(GameObject go)
		{
			WinMgr.GetInstance().HideChatWin();
			WinMgr.GetInstance().ShowWorldWarPostScreen();
		};

		UIEventListener.Get(editButton).onClick += delegate(GameObject go)
		{
			if ( RailsMgr.Instance.ShouldAllowWorldWarAction() )
			{
				WinMgr.GetInstance().HideWorldWar();
				WinMgr.GetInstance().mapEditorWin.StartMapEditorMode(true, true);
			}
		};
		UIEventListener.Get(trainButton).onClick += delegate(GameObject go) {
			if (RailsMgr.Instance.ShouldAllowWorldWarAction())
			{
				WinMgr.GetInstance().HideChatWin();
				EntityController barracks = Main.GetInstance().tagQuery.GetOne(TagEnum.barracks);
				WinMgr.GetInstance().ShowTrainTroops(barracks, true);
			}
		};
		UIEventListener.Get(retrainButton).onClick += delegate(GameObject go) {
			if (RailsMgr.Instance.ShouldAllowWorldWarAction())
			{
				WinMgr.GetInstance().HideChatWin();
				WinMgr.GetInstance().ShowRetrainArmyWin();
			}
		};

		UIEventListener.Get(finishTrainingButton).onClick += delegate(GameObject go)
		{
			if (RailsMgr.Instance.ShouldAllowWorldWarAction())
			{
				FinishTraining();
			}
		};

		// The handlers above read m_worldWarMgr when clicked, not when added, so assigning it
		// after wiring them still works.
		m_worldWarMgr = Main.GetInstance().worldWarMgr;

        attackWin.GetComponent<WorldWarAttackWinController>().Init();
        swapWin.GetComponent<WorldWarSwapWinController>().Init();

        debugNextStateButton.SetActive(false);
    }

	/// <summary>
	/// Switches to the battle-day layout: scoreboard, alliance info, chat and the train button are
	/// shown, and the other state panels are hidden. Retrain and finish-training buttons are left
	/// to UpdateRetrainButton and FixedUpdate.
	/// </summary>
	private void PrepareBattleDay()
	{
		notInAlliancePanel.SetActive(false);
		noWarPanel.SetActive(false);
		searchingPanel.SetActive(false);
		planningDayPanel.SetActive(false);
        swapWin.SetActive(false);

		smokeWin.gameObject.SetActive(false);
		playerInfoContainer.SetActive(true);
		allianceInfoContainer.SetActive(true);
		scoreboardWin.SetActive(true);

		warReportButton.SetActive (true);
		editButton.SetActive(false);

		descriptionLabel.gameObject.SetActive(true);

		debugDistributeLoot.SetActive (false);

		postWarButton.SetActive (false);
		trainButton.SetActive (true);

		chatContainer.SetActive(true);

		allianceListButton.SetActive (false);

		combatantsList.gameObject.SetActive(false);
        // The donate-troops windows are closed here, as well as when chat opens.
        if (WinMgr.GetInstance().IsWorldWarDonateTroopsWinActive())
        {
            WinMgr.GetInstance().HideWorldWarDonateTroopsWin();
        }
		HideMyDonatedTroopsWin();

		// Plan buttons follow GlobalVars.worldWarPlansEnabled in planning and battle days and are
		// always hidden in results.
		goodPlanButton.SetActive(GlobalVars.worldWarPlansEnabled);
		badPlanButton.SetActive(GlobalVars.worldWarPlansEnabled);

		timeRemainingTitle.gameObject.SetActive(true);
		timeRemainingLabel.gameObject.SetActive(true);

		// The description starts from the grace-period text or the battle title; UpdateBattleDay
		// only ever switches it to the grace text.
		if (m_worldWarMgr.InGracePeriod())
		{
			descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_battle_grace_period");

		}
		else
		{
			descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_battle_title");
		}

		timeRemainingTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_ends_in");
	}

	/// <summary>
	/// Layout for a player with no alliance. Only the requirement panel and its button remain, with
	/// training controls and chat hidden.
	/// </summary>
	private void PrepareNotInAlliance()
	{
		notInAlliancePanel.SetActive(true);
		noWarPanel.SetActive(false);
		searchingPanel.SetActive(false);
		planningDayPanel.SetActive(false);
		attackWin.SetActive(false);
		swapWin.SetActive(false);

		warReportButton.SetActive (false);

		smokeWin.gameObject.SetActive(true);
		playerInfoContainer.SetActive(false);
		allianceInfoContainer.SetActive(false);
		scoreboardWin.SetActive(false);

		editButton.SetActive(false);

		descriptionLabel.text = string.Empty;

		chatContainer.SetActive(false);

		allianceListButton.SetActive (false);

		combatantsList.gameObject.SetActive (false);

		postWarButton.SetActive (false);
		trainButton.SetActive (false);
		retrainButton.SetActive (false);
		finishTrainingButton.SetActive(false);

		// Uses the same gate test as UpdateNotInAlliance, so the texts are right on the first
		// frame. The button label here matches what the alliances button does for a built or
		// unbuilt gate.
		EntityController gate = Main.GetInstance ().tagQuery.GetOne (TagEnum.alliance_gate);
		if (gate != null && gate.IsConstructed ()) 
		{
            reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_req");
            alliancesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_alliances_tab");
		} 
		else 
		{
			reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_req_no_gate");
			alliancesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("show_me");
		}
	}

	/// <summary>
	/// Layout for an alliance with no war. The search button's visibility and instructions are set
	/// afterwards by UpdateNoWar on each UpdateUI.
	/// </summary>
	private void PrepareNoWar()
	{
		notInAlliancePanel.SetActive(false);
		noWarPanel.SetActive(true);
		searchingPanel.SetActive(false);
		planningDayPanel.SetActive(false);
		attackWin.SetActive(false);
		swapWin.SetActive(false);

		warReportButton.SetActive (false);

		smokeWin.gameObject.SetActive(true);

		descriptionLabel.gameObject.SetActive(false);
		playerInfoContainer.SetActive(false);
		allianceInfoContainer.SetActive(false);
		scoreboardWin.SetActive(false);
		editButton.SetActive(false);

		chatContainer.SetActive(false);

		allianceListButton.SetActive (false);

		combatantsList.gameObject.SetActive (false);

		debugDistributeLoot.SetActive (false);

		postWarButton.SetActive (false);
		trainButton.SetActive (false);
		retrainButton.SetActive (false);
		finishTrainingButton.SetActive(false);

		timeRemainingTitle.gameObject.SetActive(false);
		timeRemainingLabel.gameObject.SetActive(false);

        descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_no_war_desc");
    }

	/// <summary>
	/// Planning-day layout. Unlike battle day, the alliance info container stays hidden while the
	/// scoreboard shows. The edit-base button is visible only in this state.
	/// </summary>
	private void PreparePlanningDay()
	{
		notInAlliancePanel.SetActive(false);
		noWarPanel.SetActive(false);
		searchingPanel.SetActive(false);
		planningDayPanel.SetActive(true);

		smokeWin.gameObject.SetActive(false);

		descriptionLabel.gameObject.SetActive(true);
		playerInfoContainer.SetActive(true);
		allianceInfoContainer.SetActive(false);
		scoreboardWin.SetActive(true);

		warReportButton.SetActive (true);
		editButton.SetActive(true);

		chatContainer.SetActive(true);

		allianceListButton.SetActive (false);

		combatantsList.gameObject.SetActive(false);

		debugDistributeLoot.SetActive (false);

		postWarButton.SetActive (false);
		trainButton.SetActive (true);

		goodPlanButton.SetActive(GlobalVars.worldWarPlansEnabled);
		badPlanButton.SetActive(GlobalVars.worldWarPlansEnabled);

		timeRemainingTitle.gameObject.SetActive(true);
		timeRemainingLabel.gameObject.SetActive(true);

        descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_planning_title");
	    // FixedUpdate counts this title's label down to GetStartTime.
	    timeRemainingTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_begins_in");
    }

	/// <summary>
	/// Results layout. The debug loot button appears only when the war config's debugMode is on.
	/// The post screen opens unless the train or retrain window is active, so it does not cover
	/// them.
	/// </summary>
	private void PrepareResultsDay()
	{
		notInAlliancePanel.SetActive(false);
		noWarPanel.SetActive(false);
		searchingPanel.SetActive(false);
		planningDayPanel.SetActive(false);

		smokeWin.gameObject.SetActive(false);

		descriptionLabel.gameObject.SetActive(true);
		playerInfoContainer.SetActive(true);
		allianceInfoContainer.SetActive(true);
		scoreboardWin.SetActive(true);

		warReportButton.SetActive (true);

		editButton.SetActive(false);

		debugDistributeLoot.SetActive (m_worldWarMgr.GetConfig().debugMode);

		postWarButton.SetActive (true);
		trainButton.SetActive (false);
		retrainButton.SetActive (false);
		finishTrainingButton.SetActive(false);

		chatContainer.SetActive(true);

		allianceListButton.SetActive (false);

		combatantsList.gameObject.SetActive(false);
		goodPlanButton.SetActive(false);
		badPlanButton.SetActive(false);

        descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_results_title");

		timeRemainingTitle.gameObject.SetActive(false);
		timeRemainingLabel.gameObject.SetActive(false);

		if (!WinMgr.GetInstance().IsTrainNavWinActive() && !WinMgr.GetInstance().IsRetrainArmyWinActive())
		{
			WinMgr.GetInstance().ShowWorldWarPostScreen();
		}
	}

	/// <summary>
	/// Searching layout. The cancel button's visibility is left to UpdateSearchingForWar, which
	/// checks the player's rank.
	/// </summary>
	private void PrepareSearchingForWar()
	{
		notInAlliancePanel.SetActive(false);
		noWarPanel.SetActive(false);
		searchingPanel.SetActive(true);
		planningDayPanel.SetActive(false);

		descriptionLabel.gameObject.SetActive(false);
		smokeWin.gameObject.SetActive(true);
		playerInfoContainer.SetActive(false);
		allianceInfoContainer.SetActive(false);
		scoreboardWin.SetActive(false);
		warReportButton.SetActive (false);

		editButton.SetActive(false);

		chatContainer.SetActive(false);

		allianceListButton.SetActive (true);

		combatantsList.gameObject.SetActive(false);

		debugDistributeLoot.SetActive (false);

		postWarButton.SetActive (false);
		trainButton.SetActive (false);
		retrainButton.SetActive (false);
		finishTrainingButton.SetActive(false);

		attackWin.SetActive (false);
		swapWin.SetActive (false);

        // Populate the member list
		combatantsList.Init();
		combatantsList.Reset();
		combatantsList.PopulateAlliance();
	}

    /// <summary>
    /// Activates the list object if needed, then asks it to show its panel.
    /// </summary>
    void ShowCombatantsList()
    {
        if (!combatantsList.gameObject.activeSelf)
        {
            combatantsList.gameObject.SetActive(true);
        }

        combatantsList.ShowPanel();
    }

	public void ShowReportsScreen()
	{
		m_showReportWin = true;
	}

	/// <summary>
	/// Fills names and crests for both sides. A null alliance only logs a warning and leaves that
	/// side's previous text and crest in place.
	/// </summary>
	private void UpdateAllianceInfo()
	{
		if ( m_worldWarMgr.GetGoodAlliance() != null )
		{
			goodAllianceTitle.text = m_worldWarMgr.GetGoodAlliance().info.clanName;
			goodAllianceSprite.SetUISpriteNameUsingXmlId("alliance_crest_" + m_worldWarMgr.GetGoodAlliance().info.crest);
			scoreboardGoodGuys.SetUISpriteNameUsingXmlId("alliance_crest_" + m_worldWarMgr.GetGoodAlliance().info.crest);
		}
		else
		{
			DBG.Log("World War HUD Update Alliance Info: good alliance is null", DBG.LogSeverity.WARN);
		}

		if ( m_worldWarMgr.GetBadAlliance() != null )
		{
			badAllianceTitle.text = m_worldWarMgr.GetBadAlliance().info.clanName;
			badAllianceSprite.SetUISpriteNameUsingXmlId("alliance_crest_" + m_worldWarMgr.GetBadAlliance().info.crest);
			scoreboardBadGuys.SetUISpriteNameUsingXmlId("alliance_crest_" + m_worldWarMgr.GetBadAlliance().info.crest);
		}
		else
		{
			DBG.Log("World War HUD Update Alliance Info: bad alliance is null", DBG.LogSeverity.WARN);
		}

		// During planning day, stars, attack counts and progress are cleared because no battle has
		// happened yet.
		if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
		{
			goodStarSprite.SetActive(false);
			badStarSprite.SetActive(false);
			goodStars.text = string.Empty;
			badStars.text = string.Empty;
            goodAttackCount.gameObject.SetActive(false);
            goodAttackCount.text = string.Empty;
            badAttackCount.gameObject.SetActive(false);
            badAttackCount.text = string.Empty;
            goodAttackCountTitle.text = string.Empty;
            badAttackCountTitle.text = string.Empty;
            goodProgress.value = 0;
            badProgress.value = 0;
		}
		else
        {
			goodStarSprite.SetActive(true);
			badStarSprite.SetActive(true);

            // get number of stars for each team
			goodStars.text  = m_worldWarMgr.GetGoodStars().ToString();
			badStars.text = m_worldWarMgr.GetBadStars().ToString();

            goodAttackCount.gameObject.SetActive(true);
            // Shown as "used/total", for example "7/20". Both sides use the same GetTotalAttacks
            // value.
            goodAttackCount.text = m_worldWarMgr.GetAttacksUsed(true) + "/" + m_worldWarMgr.GetTotalAttacks();
            badAttackCount.gameObject.SetActive(true);
            badAttackCount.text = m_worldWarMgr.GetAttacksUsed(false) + "/" + m_worldWarMgr.GetTotalAttacks();

			// Progress is stars won out of the maximum possible. For example, 12 stars with 10
			// nodes and a MAX_VICTORY_STARS of 3 gives 12/30 = 0.4. A node count of 0 makes the
			// float division give NaN or infinity rather than throw.
			goodProgress.value = (float)m_worldWarMgr.GetGoodStars() / (float)(m_worldWarMgr.GetGoodNodeCount() * GlobalVars.MAX_VICTORY_STARS);
			badProgress.value = (float)m_worldWarMgr.GetBadStars() / (float)(m_worldWarMgr.GetBadNodeCount() * GlobalVars.MAX_VICTORY_STARS);

            goodAttackCountTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_hud_attacks");
            badAttackCountTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_hud_attacks");
		}

	}

	public void UpdateAttackWin(WorldWarDotController selectedDotController)
	{
		attackWin.GetComponent<WorldWarAttackWinController>().UpdateAttackWin(selectedDotController);
	}

	/// <summary>
	/// Runs on every UpdateUI during battle day. It keeps reopening the report while
	/// m_showReportWin is set.
	/// </summary>
	void UpdateBattleDay()
	{
		UpdateRetrainButton();
		UpdatePlayerInfo();
		UpdateAllianceInfo();

		if ( m_showReportWin )
		{
			WinMgr.GetInstance().ShowWorldWarReport();
		}

		if (m_worldWarMgr.InGracePeriod())
		{
			descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_battle_grace_period");
		}
	}

	/// <summary>
	/// The finish button appears only when something can be bought through and the retrain button
	/// is hidden, so the two never show together. Its label is the gem total with a gem icon, for
	/// example 1500 formatted with delimiters. FixedUpdate calls this each tick during planning and
	/// before the real end time.
	/// </summary>
	public void UpdateFinishButton()
	{
		if (CanFinish() && !retrainButton.activeSelf)
		{
			finishTrainingButton.SetActive(true);
			var trainingFacs = Main.GetInstance().tagQuery.Get( TagEnum.troop_factory);
			var spellFacs = Main.GetInstance().tagQuery.Get( TagEnum.spell_factory );
			int total = 0;
			foreach(EntityController fac in trainingFacs)
			{
				if (!fac.IsUpgrading())
				{
					total += fac.GetJobBuyThroughCost();
				}
			}

			foreach(EntityController fac in spellFacs)
			{
				if (!fac.IsUpgrading())
				{
					total += fac.GetJobBuyThroughCost();
				}
			}

            finishTrainingLabel.text = NumericFormatter.ToDelimitedString(total) + UIMarkup.gemsIcon;
		}
		else
		{
			finishTrainingButton.SetActive(false);
		}
	}

    /// <summary>
    /// Repeats the gate check from PrepareNotInAlliance so the texts follow the gate being built
    /// while the panel is open.
    /// </summary>
    private void UpdateNotInAlliance()
    {
        EntityController gate = Main.GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);
        if (gate != null && gate.IsConstructed())
        {
            reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_req");
            alliancesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_alliances_tab");
        }
        else
        {
            reqLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_req_no_gate");
            alliancesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("show_me");
        }
    }

	/// <summary>
	/// Co-leaders and above see the search button only if a command post exists. Other ranks get
	/// instructions instead of a button. The post screen is also closed.
	/// </summary>
	private void UpdateNoWar()
	{
        if (Main.GetInstance().pm.AllianceRankAtLeast(AllianceRank.COLEADER))
        {
            if(Main.GetInstance().tagQuery.Get(TagEnum.command_post).Count > 0)
            {
                noWarLeaderInstructions.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_no_war_desc");
                searchButton.SetActive(true);
            }
            else
            {
                noWarLeaderInstructions.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_no_war_build_command_post");
                searchButton.SetActive(false);
            }
        }
        else
        {
            noWarLeaderInstructions.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_not_leader_instructions");
            searchButton.SetActive(false);
        }

		// The grey sprite is only visual; the search click handler itself checks IsSearchInFlight.
		UIButton ub = searchButton.GetComponent<UIButton>();
		if ( ub != null )
		{
			if ( !m_worldWarMgr.IsSearchInFlight() )
			{
				ub.normalSprite = "ButtonGreen";
				ub.hoverSprite = "ButtonGreen";
				ub.pressedSprite = "ButtonGreen";
			}
			else
			{
				ub.normalSprite = "ButtonDEAD";
				ub.hoverSprite = "ButtonDEAD";
				ub.pressedSprite = "ButtonDEAD";
			}
		}

		WinMgr.GetInstance().HideWorldWarPostScreen();
	}

	void UpdatePlanningDay() 
	{
		UpdateRetrainButton();
		UpdatePlayerInfo();
		UpdateAllianceInfo();
	}

	/// <summary>
	/// Name, total reward and continents labels are emptied on every call. myAttacksLabel and
	/// rewardContainer are then set for the state.
	/// </summary>
	void UpdatePlayerInfo()
	{
		playerName.text = string.Empty;
		worldWarTotalReward.text = string.Empty;
		continentsLabel.text = string.Empty;

		if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
		{
            if (m_worldWarMgr.IsObserver())
            {
                myAttacksLabel.gameObject.SetActive(true);
                myAttacksLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_observer");
            }
            else
            {
                myAttacksLabel.gameObject.SetActive(false);
            }
			rewardContainer.gameObject.SetActive(false);
		}
		else if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
		{
			if (!m_worldWarMgr.IsObserver())
			{
				if (!m_worldWarMgr.InGracePeriod())
				{
					myAttacksLabel.gameObject.SetActive(true);
					// Remaining attacks are the configured count minus attacks made, for example 2
					// - 1 = 1. The label is hidden before the real end time.
					myAttacksLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_attacks")
																, m_worldWarMgr.GetConfig().PlayerAttackCount - m_worldWarMgr.GetAttackCount());
				}
				else
				{
					myAttacksLabel.gameObject.SetActive(false);
				}
				rewardContainer.gameObject.SetActive(true);

				bool wonLoot = false;
				// Each loot value is decoded with WorldWarMgr.worldWarCoefficients. Any positive
				// amount marks loot as won. Only FOOD, GOLD and OIL have labels, and a resource
				// missing from the loot keeps its label's previous text.
				foreach ( KeyValuePair<TagEnum,FuzzedInt> entry in m_worldWarMgr.GetLoot() )
				{
					if(entry.Value.Get(ref WorldWarMgr.worldWarCoefficients) > 0)
					{
						wonLoot = true;
					}
					if (entry.Key == TagEnum.FOOD)
					{
						worldWarFoodReward.text = NumericFormatter.ToDelimitedString(WorldWarMgr.GetFullWarLootValue(entry.Value.Get(ref WorldWarMgr.worldWarCoefficients), 1));
					}
					else if (entry.Key == TagEnum.GOLD)
					{
						worldWarCoinReward.text = NumericFormatter.ToDelimitedString(WorldWarMgr.GetFullWarLootValue(entry.Value.Get(ref WorldWarMgr.worldWarCoefficients), 1));
					}
					else if (entry.Key == TagEnum.OIL)
					{
                        if (Util.ShouldShowOil())
                        {
                            worldWarOilReward.gameObject.SetActive(true);
                            worldWarOilReward.text = NumericFormatter.ToDelimitedString(WorldWarMgr.GetFullWarLootValue(entry.Value.Get(ref WorldWarMgr.worldWarCoefficients), 1));
                        }
                        else
                        {
                            worldWarOilReward.gameObject.SetActive(false);
                        }
					}
				}
				// The victory-loot tutorial rail runs once, after the player has attacked and won
				// loot, outside other rails and not in debug mode. The stat is recorded and saved
				// so it does not repeat.
				if (wonLoot && (m_worldWarMgr.GetAttackCount() > 0) && RailsMgr.Instance.RailId == null)
				{
					if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_WORLD_WAR_VICTORY_LOOT) < 1 && !Main.gameConfig.worldWarConfig.debugMode)
					{
                        RailsMgr.Instance.Go("world_war_victory_loot", true);
						Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_WORLD_WAR_VICTORY_LOOT, 1);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_WORLD_WAR_VICTORY_LOOT, 1, BgAnalysis.GETRESON.NONE);
						Main.GetInstance().SavePlayerModel();
					}
				}
			}
			else
			{
				myAttacksLabel.gameObject.SetActive(true);
				myAttacksLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_observer");
				rewardContainer.gameObject.SetActive(false);
			}
		}
		else if (m_worldWarMgr.GetState() == WorldWarState.RESULTS)
		{
			myAttacksLabel.gameObject.SetActive(false);
			rewardContainer.gameObject.SetActive(false);
			continentsLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// If the HUD is inactive and no report is open, the post screen is shown. If both the report
	/// and the post screen are open, the post screen is hidden so the report stays in front. A set
	/// report flag closes the post screen and opens the report.
	/// </summary>
	void UpdateResultsDay()
	{
		UpdatePlayerInfo();
		UpdateAllianceInfo();

		if (!gameObject.activeSelf && !WinMgr.GetInstance().IsWorldWarReportScreenActive())
		{
			WinMgr.GetInstance().ShowWorldWarPostScreen();
		}
		else if (WinMgr.GetInstance().IsWorldWarReportScreenActive() && WinMgr.GetInstance().IsWorldWarPostScreenActive())
		{
			WinMgr.GetInstance().HideWorldWarPostScreen();
		}

		if (WinMgr.GetInstance().IsWorldWarPostScreenActive())
		{
			WinMgr.GetInstance().worldWarPostScreen.UpdateUI();
		}

		if ( m_showReportWin )
		{
			WinMgr.GetInstance().HideWorldWarPostScreen();
			WinMgr.GetInstance().ShowWorldWarReport();
		}
	}

	/// <summary>
	/// The retrain button shows only when the global switch allows it and CanRetrain finds a usable
	/// saved army.
	/// </summary>
	public void UpdateRetrainButton()
	{
		if (GlobalVars.EnableRetrainWin && CanRetrain())
		{
			retrainButton.SetActive(true);
		}
		else
		{
			retrainButton.SetActive(false);
		}
	}

	/// <summary>
	/// Only co-leaders and above see the cancel button. Its sprite turns grey while a cancel
	/// request is pending.
	/// </summary>
	private void UpdateSearchingForWar()
	{
		cancelSearchButton.SetActive(Main.GetInstance().pm.AllianceRankAtLeast(AllianceRank.COLEADER) );

		WinMgr.GetInstance().HideWorldWarPostScreen();

		UIButton ub = cancelSearchButton.GetComponent<UIButton>();
		if ( ub != null )
		{
			if ( !m_worldWarMgr.IsCancelInFlight() )
			{
				ub.normalSprite = "ButtonGreen";
				ub.hoverSprite = "ButtonGreen";
				ub.pressedSprite = "ButtonGreen";
			}
			else
			{
				ub.normalSprite = "ButtonDEAD";
				ub.hoverSprite = "ButtonDEAD";
				ub.pressedSprite = "ButtonDEAD";
			}
		}
	}

	public void UpdateSwapWin(WorldWarDotController selectedDotController)
	{
		swapWin.GetComponent<WorldWarSwapWinController>().UpdateSwapWin(selectedDotController);
	}

	/// <summary>
	/// The first pass runs a Prepare method only when the state differs from the cached one,
	/// closing the info window and clearing the report flag. The cached state is updated even for a
	/// state with no Prepare branch. The second pass refreshes labels for the current state on
	/// every call.
	/// </summary>
	public void UpdateUI()
	{
		if (m_cachedWorldState != m_worldWarMgr.GetState())
		{
			if(WinMgr.GetInstance().IsWorldWarInfoActive())
			{
			    WinMgr.GetInstance().HideWorldWarInfo();
			}
			if (m_worldWarMgr.GetState() == WorldWarState.NONE)
			{
				PrepareNotInAlliance();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.IDLE)
			{
				PrepareNoWar();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.SEARCHING)
			{
				PrepareSearchingForWar();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
			{
				PreparePlanningDay();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
			{
				PrepareBattleDay();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.RESULTS)
			{
				PrepareResultsDay();
			}
			m_cachedWorldState = m_worldWarMgr.GetState();
			m_showReportWin = false;
		}

		if (m_worldWarMgr.GetState() == WorldWarState.NONE)
		{
			UpdateNotInAlliance();
		}
		else if (m_worldWarMgr.GetState() == WorldWarState.IDLE)
		{
			UpdateNoWar();
		}
		else if (m_worldWarMgr.GetState() == WorldWarState.SEARCHING)
		{
			UpdateSearchingForWar();
		}
		else if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
		{
			UpdatePlanningDay();
		}
		else if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
		{
			UpdateBattleDay();
		}
		else if (m_worldWarMgr.GetState() == WorldWarState.RESULTS)
		{
			UpdateResultsDay();
		}

	}
}
