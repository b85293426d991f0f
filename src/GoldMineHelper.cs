/*
 * Runs one mine entity through idle, collecting, cooldown and cleanup states, with a StateMachine
 * that is ticked only while the entity is in the simulation at the peaceful home. A player action
 * built in FillActionIconDataList calls StartCollect, which assigns citizens, stamps m_startTime
 * and requests the collecting state. The collecting tick then calls FinishCollect once
 * GetCollectTime seconds have passed, or a gem buy-through calls it early. FinishCollect pays the
 * ramping reward indexed by m_numUses and increments that counter, then returns to idle or, after
 * the last use, fades out and deletes the entity. InitOnceOnCreateNew must run first, because it
 * caches the overlay and display and registers every state callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class GoldMineHelper : IHelper
{
	/// <summary>
	/// These names are written into saves by GetSaveObject and read back by LoadObject, so changing
	/// a value makes existing saved states unrecognised.
	/// </summary>
	public const string STATE_IDLE = "state_idle";
	public const string STATE_COLLECTING = "state_collecting";
	public const string STATE_COOLDOWN = "state_cooldown";
	public const string STATE_CLEANING_UP = "cleaning_up";

	/// <summary>
	/// Action, cancel and progress paths test nextState, while Update, Select, Unselect,
	/// CanBuyThrough and IsJobComplete test currentState.
	/// </summary>
	StateMachine m_stateMachine;
	/// <summary>
	/// Set from Main.getTime() in StartCollect; both collect and cooldown elapsed times are
	/// measured from it, so progress survives pauses in ticking.
	/// </summary>
	double m_startTime;
	/// <summary>
	/// Set by OnAddedToSimulation; gates FixedUpdate ticks and picks which level rule UpdateDisplay
	/// applies.
	/// </summary>
	bool m_inSimulation;
	/// <summary>
	/// Tracks Select/Unselect so the cooldown bar refreshes only while selected and the exhausted
	/// mine can drop selection.
	/// </summary>
	bool m_selected;
	/// <summary>
	/// Count of finished collections; it indexes Config().rampingRewards, and LoadObject clamps it
	/// below maxUses.
	/// </summary>
	int m_numUses = 0;
	EntityController ec;
	Overlay m_overlay;
	Display m_display;

	/// <summary>
	/// m_overlay and m_display stay null here until InitOnceOnCreateNew runs.
	/// </summary>
	public GoldMineHelper(EntityController ec)
	{
		this.ec = ec;
		m_stateMachine = new StateMachine();
	}

	public bool CanBeSelected()
	{
		return true;
	}

	public bool CanBuyThrough()
	{
		// Buy-through needs an active collection and a gem total at least equal to the current job
		// cost.
		return m_stateMachine.currentState == GoldMineHelper.STATE_COLLECTING && ec.GetJobBuyThroughCost () <= ec.pm.GetTotalStat (TagEnum.GEMS);
	}

	public void CancelMine()
	{
		// Only a pending collection can be cancelled; it returns to idle, frees citizens and pays
		// nothing, so m_numUses is unchanged.
		if(m_stateMachine.nextState == GoldMineHelper.STATE_COLLECTING){
			m_stateMachine.nextState = GoldMineHelper.STATE_IDLE;
			Main.GetInstance().citizenManager.StopCitizenJob(ec);
			m_overlay.SetProgressBarActive(false);
			Main.GetInstance().UpdateEntity(ec);
		}
	}

	public bool CanCollect()
	{
		// For example, numCitizens 2 with 1 citizen available gives false.
		return Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed();
	}

	public GoldMineHelperConfig Config ()
	{
		return ec.c.goldMineHelperConfig;
	}

	public void DoFreeBuyThrough()
	{
		// Completes the collection at once without charging gems.
		ParticleEffectsMgr.instance.Play (TagEnum.ageUp, ec);
		FinishCollect ();
	}

	public void DoJobBuyThrough()
	{
		ParticleEffectsMgr.instance.Play (TagEnum.ageUp, ec);
		
		// The balance is read before SimSubtract so analytics records the pre-spend amount.
		int before = ec.pm.GetTotalStat(TagEnum.GEMS);
		Analytics.Platform.SpendEvent ("finish", "expansion_item", "", TagEnum.GEMS, ec.GetJobBuyThroughCost (), Tag.GetStringFromTag (ec.entityId), ec.GetLevel (), 1, before, 0, null);
		
		ec.pm.SimSubtract (TagEnum.GEMS, ec.GetJobBuyThroughCost ());
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, ec.GetJobBuyThroughCost(), TagEnum.time);
		FinishCollect ();
		GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(ec.GetJobBuyThroughCost());
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		// This one instance is shared by the idle, collecting and cooldown branches; they compare
		// nextState with distinct names, so at most one fills and adds it.
		ActionIconData actionIconData = new ActionIconData();

		if (m_stateMachine.nextState == STATE_IDLE)
		{
			actionIconData.id = "action_mine";
			actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_mine");
			actionIconData.citizensConsumed = NumCitizensConsumed();
			actionIconData.icon = "mine";
			actionIconData.action = () =>
			{
				// When citizens are short, the action shows the worker popup with available and
				// required counts instead of starting.
				if (CanCollect())
				{
					StartCollect();
				}
				else if (Main.GetInstance().citizenManager.GetNumCitizensAvailable() < NumCitizensConsumed())
				{
					Analytics.GetEvent<DialogEvent>(null).View("worker_finish_popup", this.ec.name, this.ec.GetLevel());
					WinMgr.GetInstance().ShowWorkerFinishPopup(Main.GetInstance().citizenManager.GetNumCitizensAvailable(), NumCitizensConsumed(), null);
				}
			};
			actionIconDataList.Add(actionIconData);
		}

		if(m_stateMachine.nextState == STATE_COLLECTING)
		{
			actionIconData.id = "action_finish";
			actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish");
			actionIconData.cost = ec.GetJobBuyThroughCost();
			actionIconData.costType = TagEnum.GEMS;
			actionIconData.icon = "finish";
			actionIconData.action = () =>
			{
				// Goes through the entity's own buy-through check and action; with too few gems it
				// shows the not-enough popup.
				if (ec.CanBuyThrough())
				{
					ec.DoBuyThrough();
					Main.GetInstance().GameInput.DoUnselect(false);
				}
				else
				{
					WinMgr.GetInstance().NotEnoughCrowns();
				}
			};
			actionIconDataList.Add(actionIconData);
		}

		// Cancelling is offered only while RailsMgr reports itself disabled and a collection is
		// pending.
		if (RailsMgr.Instance.IsEnabled() == false && m_stateMachine.nextState == STATE_COLLECTING)
		{
			ActionIconData cancelActionIconData = new ActionIconData
			{
				id = "action_cancel",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel"),
				icon = "cancel",
				action = () =>
				{
					string btn1Text = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
					string message = string.Format (Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_gather_mine"), ec.GetDisplayName());
					// CancelMine runs only if the popup is confirmed; the remaining job time minus
					// one is passed as the float argument.
					WinMgr.GetInstance().ShowYesNoPopup(btn1Text, message, true, (float)ec.GetJobTimeLeft() - 1, CancelMine);
				}
			};

			actionIconDataList.Add(cancelActionIconData);
		}

		if (m_stateMachine.nextState == STATE_COOLDOWN)
		{
			actionIconData.id = "action_mine";
			actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_mine");
			actionIconData.icon = "collectcoin";
			actionIconData.action = () =>
			{
				// During cooldown the button only posts a global message.
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_do_that"));
			};
			actionIconDataList.Add(actionIconData);
		}
	}

	/// <summary>
	/// The first row shows uses against max; the remaining rows appear only while uses remain,
	/// because they index rampingRewards with m_numUses.
	/// </summary>
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		InfoBarData infoBarData;

		// level
		infoBarData = new InfoBarData()
		{
			current = m_numUses,
			max = GetMaxUses(),
			subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_mining_trips"),
			title = m_numUses + " / " + GetMaxUses(),
			spriteId = "icon_action_" + GetRewardType().ToString(),
		};
		infoBarDataList.Add(infoBarData);

		if (m_numUses < GetMaxUses())
		{
			// reward
			float collectTime = GetCollectTime();
			TagEnum rewardType = GetRewardType();
			// The shown amount is the table value before AddRewardVariance, hence the "~" prefix.
			int rewardAmount = Config().rampingRewards[m_numUses].amount;
			string rewardAmountStr = NumericFormatter.ToDelimitedString(rewardAmount);
			string rewardTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("gold_mine_reward_label");
			infoBarData = new InfoBarData()
			{
				subtitle = rewardTxt,
				title = "~" + rewardAmountStr,
			};
			switch (rewardType)
			{
				case TagEnum.GOLD:
					infoBarData.spriteId = "icon_action_reward_coin";
					break;
				case TagEnum.FOOD:
					infoBarData.spriteId = "icon_action_reward_food";
					break;
				case TagEnum.GEMS:
					infoBarData.spriteId = "icon_action_reward_gems";
					break;
			}
			infoBarDataList.Add(infoBarData);

			// tech bonus
			if (rewardType != TagEnum.GEMS)
			{
				// Percent bonus applied with integer division: amount 200 and bonus 15 show +30.
				int techBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS) + ec.pm.GetTotalStat(TagEnum.TECH_GOLD_MINE_BONUS);
				if (techBonus > 0)
				{
					string techBonusTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("tech_bonus");
					string techBonusAmount = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString(rewardAmount * techBonus / 100) + UIMarkup.endMarkup;
					infoBarData = new InfoBarData()
					{
						subtitle = techBonusTxt,
						title = techBonusAmount,
						spriteId = "icon_action_tech_bonus",
					};
					infoBarDataList.Add(infoBarData);
				}
			}

			// hut boost
			if (rewardType != TagEnum.GEMS)
			{
				// Same percentage arithmetic as the tech row, using the hut boost stat.
				int hutBoost = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
				if (hutBoost > 0)
				{
					string hutBoostTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("blessing_bonus");
					string hutBoostAmount = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString(rewardAmount * hutBoost / 100) + UIMarkup.endMarkup;
					infoBarData = new InfoBarData()
					{
						subtitle = hutBoostTxt,
						title = hutBoostAmount,
						spriteId = "icon_action_reward_coin",
					};
					infoBarDataList.Add(infoBarData);
				}
			}

			// wonder boost
			if (rewardType != TagEnum.GEMS)
			{
				int wonderBoost = 0;
				// Sums boost_gather_amount from every boost entity whose range check with this
				// entity passes.
				foreach (var item in Main.GetInstance().tagQuery.Get(TagEnum.boost))
				{
					if (Util.AttackerRangeCheck(ec, item, item.GetRange()))
					{
						wonderBoost += item.GetBoostAmount(TagEnum.boost_gather_amount);
					}
				}
				if(wonderBoost > 0)
				{
					string wonderBoostTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_bonus");
					string wonderBoostAmount = UIMarkup.bonusColor + "+" + (rewardAmount * wonderBoost / 100).ToString() + UIMarkup.endMarkup;
					infoBarData = new InfoBarData()
					{
						subtitle = wonderBoostTxt,
						title = wonderBoostAmount,
						spriteId = "icon_action_wonder_bonus",
					};
					infoBarDataList.Add(infoBarData);
				}
			}

			// time
			string timeTxt = Main.GetInstance().miscMessagesMgr.GetWithLoc("gold_mine_time_label");
			// Shows GetCollectTime, so boost reductions and the 10-second floor are already
			// included.
			infoBarData = new InfoBarData()
			{
				subtitle = timeTxt,
				title = UIMarkup.GetTimeString(collectTime),
				spriteId = "icon_action_time_bonus",
			};
			infoBarDataList.Add(infoBarData);

			// marbles
			var keys = Collectible.GetTradeGoodKey(ec);
			// Adds one row with empty texts for each trade-good key that is not NULL.
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] != TagEnum.NULL)
				{
					int countMarbles = Collectible.GetLuckyMarbles(TagEnum.GoldMine);
					int countMaxMarbles = Collectible.GetTotalMarbles(TagEnum.GoldMine);
					infoBarData = new InfoBarData()
					{
						subtitle = "",
						title = "",
					};
					infoBarDataList.Add(infoBarData);
				}
			}
		}
	}

	public void FinishCollect()
	{
		// Type and base amount read the table entry at the current m_numUses, so they must come
		// before the increment further down.
		var goldRewardType = GetRewardType();
		// Tech and boost shares are percentages of the varied base: base 200, tech 10 and boost 25
		// give 20 + 50, total 270.
		int goldAmount = GetBaseAmount();
		int goldTechAmount = GetTechAmount(goldAmount);
		int goldBoostAmount = GetBoostAmount(goldAmount);
		int goldTotalAmount = goldAmount + goldTechAmount + goldBoostAmount;

		// Reward types other than these three fire no particles.
		switch (goldRewardType)
		{
			case TagEnum.GOLD:
				Util.fireGoldParticles(ec, goldTotalAmount);
				break;
			case TagEnum.FOOD:
				Util.fireFoodParticles(ec, goldTotalAmount);
				break;
			case TagEnum.OIL:
				Util.fireOilParticles(ec, (int)goldTotalAmount);
				break;
		}

		// Captured before SimAdd so the earn event gets pre-credit values.
		int before = ec.pm.GetTotalStat(goldRewardType);
		int beforeMax = ec.pm.GetTotalMaxStat(goldRewardType);
		Analytics.Platform.EarnEvent ("gather", "expansion_item", "", goldRewardType, goldTotalAmount, goldAmount, goldTechAmount, goldBoostAmount, Tag.GetStringFromTag (ec.entityId), 0, 0, 1, before, beforeMax);
		
		ec.pm.SimAdd(goldRewardType, goldTotalAmount);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(goldRewardType, goldTotalAmount, BgAnalysis.ChangeReason.MAP_OUTPUT);
		
		string bubbleText = "";
		if (HasBonus())
		{
			bubbleText += UIMarkup.bonusColor;
		}

		bubbleText += NumericFormatter.ToDelimitedString(goldTotalAmount) + UIMarkup.endMarkup + UIMarkup.GetResourceTextIcon(goldRewardType);
		ec.AddBubbleText(bubbleText);

		Main.GetInstance().citizenManager.StopCitizenJob(ec);
		
		var collectiblePair = Collectible.CollectibleRoll(ec, false, false);
		// Analytics is sent only when the roll returns a positive amount.
		if (collectiblePair.Value > 0)
		{
			int collectibleBefore = ec.pm.GetTotalStat(collectiblePair.Key);
			int collectibleBeforeMax = ec.pm.GetTotalMaxStat(TagEnum.COLLECTIBLE);
			
			Analytics.Platform.EarnEvent ("gather", "expansion_item", "", collectiblePair.Key, collectiblePair.Value, collectiblePair.Value, 0, 0, Tag.GetStringFromTag (ec.entityId), 0, 0, 1, collectibleBefore, collectibleBeforeMax);
		}

		RailsMgr.Instance.OnFinishGather(goldTotalAmount);
		if (goldRewardType == TagEnum.GOLD)
		{
			QuestMgr.AddLifetimeStat(TagEnum.explore_gold, goldTotalAmount);
		}

		m_overlay.SetProgressBarActive(false);
		// With maxUses 3, the third finish raises m_numUses to 3 and moves to cleanup instead of
		// idle.
		m_numUses++;
		if (m_numUses < GetMaxUses())
		{
			m_stateMachine.nextState = STATE_IDLE;
		}
		else
		{
			RailsMgr.Instance.OnFinishClear(1);
			// Entering cleanup fades the entity out and then deletes it.
			m_stateMachine.nextState = STATE_CLEANING_UP;
			if (m_selected)
			{
				Main.GetInstance().GameInput.DoUnselect(false);
			}
		}

		// Entity data is updated and the player state saved after every collection.
		Main.GetInstance().UpdateEntity(ec);
		Main.GetInstance().SavePlayerState();
	}

	public void FixedUpdate()
	{
		// Times are absolute, so a collection that ran out while ticking was off finishes on the
		// first tick back.
		if (Main.GetInstance().IsAtPeacefulHome() && m_inSimulation)
		{
			m_stateMachine.Tick();
		}
	}

	int GetBaseAmount()
	{
		return Util.AddRewardVariance(Config().rampingRewards[m_numUses].amount);
	}

	/// <summary>
	/// Hut percent plus in-range wonder percent; base 200, hut 10 and wonder 15 return 50, while
	/// the quest stat gets only the hut share, 20.
	/// </summary>
	int GetBoostAmount(int baseAmount)
	{
		int hutBoost = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		if (hutBoost > 0)
		{
			QuestMgr.AddLifetimeStat(TagEnum.hunter_gather_boost_collected, baseAmount * hutBoost / 100);
		}
		
		foreach (var item in Main.GetInstance().tagQuery.Get(TagEnum.boost))
		{
			if (Util.AttackerRangeCheck(ec, item, item.GetRange()))
			{
				hutBoost += item.GetBoostAmount(TagEnum.boost_gather_amount);
			}
		}

		return baseAmount * hutBoost / 100;
	}

	public float GetCollectTime()
	{
		// An index outside the table falls back to 10 seconds.
		if (m_numUses < 0 || m_numUses >= Config().rampingRewards.Count)
		{
			return 10;
		}

		float amount = Config().rampingRewards[m_numUses].time;

		int hutBoost = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);

		foreach (var item in Main.GetInstance().tagQuery.Get(TagEnum.boost))
		{
			if (Util.AttackerRangeCheck(ec, item, item.GetRange()))
			{
				hutBoost += item.GetBoostAmount(TagEnum.boost_gather_collect_time);
			}
		}

		// Boosts cut time by percent: 300 with hut 20 and wonder 10 gives 300 * 70 / 100 = 210;
		// totals of 100 or more fall to the 10-second floor.
		amount = amount * (100 - hutBoost) / 100.0f;

		return Math.Max(10, amount);
	}

	public float GetCooldownTime()
	{
		return 60;
	}

	public double GetCooldownTimeLeft()
	{
		// Goes negative once the cooldown has passed.
		return GetCooldownTime() - (Main.getTime() - m_startTime);
	}

	public Bounds GetJobSite()
	{
		return ec.isobody.GetBounds();
	}

	public double GetJobTimeLeft()
	{
		// Uses the current collect time, so a boost change mid-job moves the remaining time.
		return GetCollectTime() - (Main.getTime() - m_startTime);
	}

	public string GetJobType(){
		return "CLEARING";
	}

	public int GetMaxUses()
	{
		return Config().maxUses;
	}
		
	/// <summary>
	/// Applies one combined multiplier: varied base 200 with tech 10, hut 5 and mine 5 gives 200 *
	/// 120 / 100 = 240.
	/// </summary>
	public int GetRewardAmount()
	{
		int techAmount = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
		int hutBoost = ec.pm.GetTotalStat (TagEnum.boost_hunting_gathering);

		int mineTechBonus = ec.GetTagComponent().HasTag(TagEnum.mine) ? ec.pm.GetTotalStat(TagEnum.TECH_GOLD_MINE_BONUS) : 0;
		foreach(EntityController item in Main.GetInstance().tagQuery.Get(TagEnum.boost))
		{
			if(Util.AttackerRangeCheck(ec, item, item.GetRange()))
			{
				hutBoost += item.GetBoostAmount(TagEnum.boost_gather_amount);
			}
		}

		var totalMultiplier = 100 +  techAmount + hutBoost + mineTechBonus;
		var amount = Util.AddRewardVariance(Config().rampingRewards[m_numUses].amount) * totalMultiplier / 100;

		return amount;
	}

	public TagEnum GetRewardType()
	{
		return Config().rampingRewards[m_numUses].type;
	}

	public System.Object GetSaveObject()
	{
		var saveObject = new Dictionary<string, System.Object> ();
		// Saves nextState, not currentState; numbers are stored as strings and parsed back in
		// LoadObject.
		saveObject ["nextState"] = m_stateMachine.nextState;
		saveObject ["m_startTime"] = m_startTime.ToString();
		saveObject ["m_numUses"] = m_numUses.ToString();

		return saveObject;
	}

	int GetTechAmount(int baseAmount)
	{
		int techAmount = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
		int mineTechBonus = ec.GetTagComponent().HasTag(TagEnum.mine) ? ec.pm.GetTotalStat(TagEnum.TECH_GOLD_MINE_BONUS) : 0;

		// The mine bonus counts only when the entity carries the mine tag; base 200 with 10 + 5
		// gives 30.
		int allBonus = techAmount + mineTechBonus;
		return baseAmount * allBonus / 100;
	}

	bool HasBonus()
	{
		int techAmount = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
		int hutBoost = ec.pm.GetTotalStat (TagEnum.boost_hunting_gathering);

		int mineTechBonus = ec.GetTagComponent().HasTag(TagEnum.mine) ? ec.pm.GetTotalStat(TagEnum.TECH_GOLD_MINE_BONUS) : 0;

		// Wonder boosts are not counted here; the result only chooses the bonus colour for the
		// bubble text.
		var totalMultiplier = techAmount + hutBoost + mineTechBonus;

		return totalMultiplier > 0;
	}

	public void InitOnceOnCreateNew ()
	{
		m_overlay = ec.GetOverlayComponent();
		m_display = ec.display;

		// The idle, cooldown and cleanup entry callbacks all refresh the display first.
		m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, () =>
		{
			UpdateDisplay();
		});
		m_stateMachine.register(STATE_COLLECTING, StateMachine.ON_ENTER, () =>
		{
			UpdateDisplay();
			m_overlay.SetProgressBarActive(true);
			m_overlay.SetProgressBarWorkers(ec);
			m_overlay.SetProgressBarIcon("collectcoin", "isSpriteSmall");
		});
		m_stateMachine.register(STATE_COLLECTING, StateMachine.ON_TICK, () =>
		{
			// Compares against the current collect time on each tick, so boosts gained mid-job
			// take effect.
			if (Main.getTime() - m_startTime >= GetCollectTime())
			{
				FinishCollect();
			}
		});
		m_stateMachine.register(STATE_COOLDOWN, StateMachine.ON_ENTER, () =>
		{
			UpdateDisplay();
		});
		m_stateMachine.register(STATE_COOLDOWN, StateMachine.ON_TICK, () =>
		{
			// After 60 seconds from m_startTime the bar is hidden and idle is requested.
			if (Main.getTime() - m_startTime >= GetCooldownTime())
			{
				m_overlay.SetProgressBarActive(false);
				m_stateMachine.nextState = GoldMineHelper.STATE_IDLE;
			}
		});
		m_stateMachine.register(STATE_CLEANING_UP, StateMachine.ON_ENTER, () =>
		{
			UpdateDisplay();
			// Deletion and removal from the simulation wait for the fade to finish.
			ec.display.FadeOut(() =>
			{
				Main.GetInstance().DeleteGameObject(this.ec);
				Main.GetInstance().RemoveFromSimulation(this.ec);
			});
		});
	}

	public bool IsJobComplete()
	{
		// Any current state other than collecting counts as complete.
		return m_stateMachine.currentState != GoldMineHelper.STATE_COLLECTING;
	}

	public void LoadObject (System.Object obj)
	{
		// Expects the string dictionary written by GetSaveObject; a missing key or an unparsable
		// value throws.
		var saveObject = obj as Dictionary <string, System.Object >;
		m_stateMachine.nextState = (string) saveObject ["nextState"];
		m_startTime = double.Parse ((string)saveObject ["m_startTime"]);
		m_numUses = int.Parse((string)saveObject ["m_numUses"]);
		// Keeps the reward index in range: maxUses 5 with a saved 5 loads as 4.
		if (m_numUses >= Config().maxUses)
		{
			m_numUses = Config().maxUses - 1;
		}
		// A saved state of "empty" is treated as idle.
		if (m_stateMachine.nextState == "empty")
		{
			m_stateMachine.nextState = GoldMineHelper.STATE_IDLE;
		}

		m_stateMachine.ReenterCurrentState();
	}

	public int NumCitizensConsumed()
	{
		return Config().numCitizens;
	}

	public void OnAddedToSimulation()
	{
		// After this, FixedUpdate starts ticking and UpdateDisplay uses the use-count level rule.
		m_inSimulation = true;
		UpdateDisplay();
	}

	public void OnMoveComplete(bool saveEntity)
	{
		if (saveEntity)
		{
			Main.GetInstance().UpdateEntity(ec);
		}
	}

	public void OnNewWorldWakeup()
	{
		// On wakeup at home, a pending collection takes its citizens back to work.
		if (Main.GetInstance().IsAtPeacefulHome() && m_stateMachine.nextState == GoldMineHelper.STATE_COLLECTING)
		{
			Main.GetInstance().citizenManager.ContinueCitizenJob(ec);
		}
	}

	public void Reset()
	{
		// Sets both state fields and the counter directly; m_startTime and the overlay are left as
		// they are.
		m_stateMachine.currentState = m_stateMachine.nextState = GoldMineHelper.STATE_IDLE;
		m_numUses = 0;
	}

	public void Select()
	{
		switch(m_stateMachine.currentState)
		{
		case STATE_COOLDOWN:
			// The cooldown bar shows only while selected; Unselect hides it again.
			m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
			break;
		}
		m_selected = true;
	}

	public void StartCollect()
	{
		// Citizen availability is not checked here; the idle action checks CanCollect first.
		Main.GetInstance().citizenManager.StartCitizenJob(ec);

		m_startTime = Main.getTime();

		m_stateMachine.nextState = GoldMineHelper.STATE_COLLECTING;

		Main.GetInstance().UpdateEntity(ec);
	}

	public void Unselect()
	{
		switch(m_stateMachine.currentState)
		{
		case STATE_COOLDOWN:
			m_overlay.SetProgressBarActive(false);
			break;
		}
		m_selected = false;
	}

	public void Update ()
	{
		if (m_stateMachine != null)
		{
			if (m_stateMachine.currentState == STATE_COLLECTING)
			{
				UpdateProgressBar ();
			}
			else if (m_selected && m_stateMachine.currentState == STATE_COOLDOWN)
			{
				UpdateProgressBar ();
			}
		}
	}

	public void UpdateDisplay()
	{
		// check for active harvesting state
		string secondaryState = "";
		// Harvesting shows while a collection is either active or pending.
		if (m_stateMachine.currentState == GoldMineHelper.STATE_COLLECTING || m_stateMachine.nextState == GoldMineHelper.STATE_COLLECTING)
		{
			secondaryState = "harvesting";
		}
		if (m_display.HasSecondaryState(secondaryState))
		{
			// turn on first available state
			m_display.ChangeSecondaryState(secondaryState);
			
			//play particles
			ParticleEffectsMgr.instance.Play(TagEnum.gold_mine, ec);
		}
		else
		{
			// turn off all secondary state
			m_display.RemoveCurrentState("secondary");
		}
		
		// check for level
		string state = "";
		int level = 1;
		// Outside the simulation the level is the first threshold above zero; inside, level1until
		// 2, level2until 4 and m_numUses 3 give level 2.
		if (!m_inSimulation)
		{
			if (Config().level1until > 0)
			{
				level = 1;
			}
			else if (Config().level2until > 0)
			{
				level = 2;
			}
			else
			{
				level = 3;
			}
		}
		else
		{
			if (m_numUses >= Config().level1until)
			{
				level = 2;
			}
			if (m_numUses >= Config().level2until)
			{
				level = 3;
			}
		}
		
		state = "level_" + level.ToString();
		m_display.changeState(state, false, true);
	}

	void UpdateProgressBar()
	{
		// Elapsed time is compared with the collect time when one is pending, otherwise with the
		// 60-second cooldown.
		double time = Main.getTime() - m_startTime;
		double collectTime;
		if(m_stateMachine.nextState == STATE_COLLECTING)
		{
			collectTime = GetCollectTime();
		}
		else
		{
			collectTime = GetCooldownTime();
		}
		if (collectTime > 0)
		{
			m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(Math.Round(collectTime - time)));
			// With 120 seconds total and 30 elapsed, the text shows 90 and the slider 0.25; Min
			// stops the slider at 1.
			m_overlay.UpdateProgressBarSlider((float)(Math.Min(time, collectTime) / collectTime));
		}
	}
}
