/*
 * Runs a map resource node through a cycle of ready, gathering and regenerating states, using a
 * StateMachine whose enter and tick handlers are registered in InitOnceOnCreateNew. Starting a
 * gather assigns citizens and records m_startTime. FixedUpdate ticks the machine, and the tick
 * handlers compare time elapsed since the start against the gather or regen duration; blessing and
 * nearby wonder boosts shorten both durations. Finishing a gather builds the reward from the
 * per-age config plus tech, blessing and wonder percentages, credits it, frees the citizens,
 * saves, and moves to regenerating. Gems can skip either timed phase, and the next state and start
 * time round-trip through GetSaveObject and LoadObject.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GatherableHelper : IHelper
{
	/// <summary>
	/// These strings go into the saved nextState and are compared again in LoadObject, so renaming
	/// one stops existing saves from matching their state.
	/// </summary>
	public const string STATE_READY = "state_ready";
	public const string STATE_GATHERING = "state_gathering";
	public const string STATE_REGENERATING = "state_regenerating";

	private EntityController ec;
	private StateMachine m_stateMachine;
	/// <summary>
	/// Game time when the current gathering or regenerating phase began. Every elapsed and
	/// remaining time is Main.getTime minus this value.
	/// </summary>
	private double m_startTime;
	/// <summary>
	/// Set and cleared by the simulation add and remove callbacks. FixedUpdate ticks the state
	/// machine only while it is true.
	/// </summary>
	private bool m_inSimulation;
	private Overlay m_overlay;
	/// <summary>
	/// Live road buff effect, or null when none is playing. Each road buff method uses null as its
	/// "not playing" test.
	/// </summary>
	private GameObject m_roadBuffParticle;

	public GatherableHelper(EntityController ec)
	{
		this.ec = ec;
		m_stateMachine = new StateMachine();
	}

	public bool CanBeSelected()
	{
		return true;
	}

	/// <summary>
	/// Buy-through applies only to the two timed phases. A ready node returns false whatever the
	/// gem balance; otherwise the balance must cover the whole job cost.
	/// </summary>
	public bool CanBuyThrough()
	{
		if (m_stateMachine.currentState != STATE_GATHERING && m_stateMachine.currentState != STATE_REGENERATING)
			return false;
		return (ec.GetJobBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS));
	}

	public void CancelGather()
	{
		// Cancelling pays nothing. It returns the node to ready, hides the bar and frees the
		// citizens. In any other state the call does nothing.
		if (m_stateMachine.currentState == STATE_GATHERING)
		{
			m_stateMachine.nextState = STATE_READY;
			m_overlay.SetProgressBarActive(false);
			Main main = Main.GetInstance();
			main.citizenManager.StopCitizenJob(ec);
			main.UpdateEntity(ec);
		}
	}

	private bool CanGather()
	{
		Main main = Main.GetInstance();
		int numCitizensAvailable = main.citizenManager.GetNumCitizensAvailable();
		int numCitizensRequired = NumCitizensConsumed();

		// Example: 2 free citizens and 3 required gives false, which makes the gather button show
		// the worker popup instead.
		return (numCitizensAvailable >= numCitizensRequired);
	}

	private bool CanShowProgress()
	{
		return (m_stateMachine.currentState == STATE_REGENERATING);
	}

	public GatherableHelperConfig Config()
	{
		return ec.c.gatherableHelperConfig;
	}

	public void DoFreeBuyThrough()
	{
		// IsGathering reads nextState, so a gather requested but not yet ticked is finished as a
		// gather rather than treated as regeneration.
		if (IsGathering())
		{
			FinishGather();
		}
		else
		{
			FinishRegenerate();
		}
	}

	public void DoJobBuyThrough()
	{
		int gems = ec.pm.GetTotalStat(TagEnum.GEMS);
		Analytics.Platform.SpendEvent(
			"finish", "gatherable", string.Empty, TagEnum.GEMS, ec.GetJobBuyThroughCost(),
			Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 1,
			gems, 0, null);
		// The spend event above is sent with the gem balance from before this subtraction.
		ec.pm.SimSubtract(TagEnum.GEMS, ec.GetJobBuyThroughCost());	
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, ec.GetJobBuyThroughCost(), TagEnum.time);

		if (IsGathering())
		{
			FinishGather();
		}
		else
		{
			FinishRegenerate();
		}
		GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(ec.GetJobBuyThroughCost());
	}

	public void EndRoadBuffMode()
	{

		// Stops and clears the effect and its children, then drops the reference so
		// StartRoadBuffMode will spawn a fresh one.
		if (m_roadBuffParticle != null) {

			ParticleSystem p = m_roadBuffParticle.GetComponent<ParticleSystem>();	
			p.Stop(true);	
			p.Clear(true);
			m_roadBuffParticle = null;
		}
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		// Buttons follow currentState. Ready gives one gather or mine button. Gathering and
		// regenerating give a paid finish button. Gathering also adds cancel.
		if (m_stateMachine.currentState == STATE_READY)
		{
			ActionIconData gatherAction = new ActionIconData
			{
				id = (m_resourceKey == TagEnum.FOOD ? "action_gather" : "action_mine"),
				title = (m_resourceKey == TagEnum.FOOD ? Main.GetInstance().miscMessagesMgr.GetWithLoc("action_gather") : Main.GetInstance().miscMessagesMgr.GetWithLoc("action_mine")),
				citizensConsumed = NumCitizensConsumed(),
				icon = (m_resourceKey == TagEnum.FOOD ? "gather" : "metalore"),
				action = () =>
				{
					// The citizen check runs when the button is pressed, not when the list is
					// built, so it sees current counts. When short, the popup shows available
					// against needed.
					if (CanGather())
					{
						StartGather();
					}
					else
					{
						Analytics.GetEvent<DialogEvent>(null).View("worker_finish_popup", ec.name, ec.GetLevel());
						WinMgr.GetInstance().ShowWorkerFinishPopup(Main.GetInstance().citizenManager.GetNumCitizensAvailable(), NumCitizensConsumed(), null);
					}
				}
			};

			// Diamond mines keep the mine id and title and change only the icon.
			if (ec.entityId == TagEnum.event_diamond_mine || ec.entityId == TagEnum.tech_diamond_mine) {
				gatherAction.icon = "diamond_icon";		
			}

			actionIconDataList.Add(gatherAction);
		}

		if (m_stateMachine.currentState == STATE_GATHERING || m_stateMachine.currentState == STATE_REGENERATING)
		{
			ActionIconData finishAction = new ActionIconData();
			// The label follows nextState. During regeneration the finish is shown as ripen or
			// prospect; otherwise it is the generic finish.
			if (m_stateMachine.nextState == STATE_REGENERATING) {
				finishAction.id = (m_resourceKey == TagEnum.FOOD ? "action_ripen" : "action_prospect");
				finishAction.title = (m_resourceKey == TagEnum.FOOD ? Main.GetInstance().miscMessagesMgr.GetWithLoc("action_ripen") : Main.GetInstance().miscMessagesMgr.GetWithLoc("action_prospect"));
				finishAction.icon = (m_resourceKey == TagEnum.FOOD ? "finish_cooldown_food" : "finish_cooldown_gold");
			} else {
				finishAction.id = "action_finish";
				finishAction.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish");
				finishAction.icon = "finish";
			}
			finishAction.cost = ec.GetJobBuyThroughCost();
			finishAction.costType = TagEnum.GEMS;
			// Goes through the entity's CanBuyThrough and DoBuyThrough rather than calling this
			// helper's methods directly.
			finishAction.action = () => { if (ec.CanBuyThrough()) ec.DoBuyThrough(); else WinMgr.GetInstance().NotEnoughCrowns(); };
			actionIconDataList.Add(finishAction);
		}

		if (m_stateMachine.currentState == STATE_GATHERING)
		{
			ActionIconData cancelAction = new ActionIconData
			{
				id = "action_cancel",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel"),
				icon = "cancel",
				action = () => 
				{
					string buttonText = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
					string message = (m_resourceKey == TagEnum.FOOD) ? String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_gather_gather"), ec.GetDisplayName()) : String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_gather_mine"), ec.GetDisplayName());
					// The popup gets the job time left minus one second. The confirm callback
					// checks IsGathering again because the gather may finish while the popup is
					// open.
					WinMgr.GetInstance().ShowYesNoPopup(buttonText, message, true, (float)ec.GetJobTimeLeft() - 1f, () => { if (IsGathering()) CancelGather(); });
				}
			};
			actionIconDataList.Add(cancelAction);
		}
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		// Rows are added in order: base reward; up to three bonus rows for non-gem resources, each
		// only when its percent is positive; gather time; then one row per trade good drop.
		float gatherTime = GetGatherTime();
		string subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("gatherable_reward_label");
		string title = NumericFormatter.ToDelimitedString(m_amount);
		InfoBarData infoBarData = new InfoBarData
		{
			subtitle = subtitle, title = "~" + title
		};

		if (m_resourceKey == TagEnum.GOLD)
		{
			infoBarData.spriteId = "icon_action_reward_coin";
		}
		else if (m_resourceKey == TagEnum.FOOD)
		{
			infoBarData.spriteId = "icon_action_reward_food";
		}
		else if (m_resourceKey == TagEnum.GEMS)
		{
			infoBarData.spriteId = "icon_action_reward_gems";
		}
		infoBarDataList.Add(infoBarData);

		// Gem nodes get no bonus rows at all.
		if (m_resourceKey != TagEnum.GEMS)
		{
			// tech bonus
			int techBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
			techBonus += (ec.GetTagComponent().HasTag(TagEnum.fruit_tree) ? ec.pm.GetTotalStat(TagEnum.TECH_FRUIT_TREE_BONUS) : 0);
			techBonus += (ec.GetTagComponent().HasTag(TagEnum.mine) ? ec.pm.GetTotalStat(TagEnum.TECH_GOLD_MINE_BONUS) : 0);
			if (techBonus > 0)
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("tech_bonus");
				// Bonus rows show absolute amounts from integer percents. For example, amount 1000
				// at 15 percent shows +150; small products truncate toward zero.
				title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString((m_amount * techBonus) / 100) + UIMarkup.endMarkup;
				InfoBarData infoBarDataTech = new InfoBarData
				{
					subtitle = subtitle,
					title = title,
					spriteId = "icon_action_tech_bonus"
				};
				infoBarDataList.Add(infoBarDataTech);
			}

			// blessing bonus
			int blessingBonus = 0;
			if (ec.UsesBlessingBonus())
				blessingBonus = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
			if (blessingBonus > 0)
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("blessing_bonus");
				title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString((m_amount * blessingBonus) / 100) + UIMarkup.endMarkup;
				InfoBarData infoBarDataBlessing = new InfoBarData
				{
					subtitle = subtitle,
					title = title
				};
				if (m_resourceKey == TagEnum.FOOD)
				{
					infoBarDataBlessing.spriteId = "icon_action_reward_food";
				}
				else if (m_resourceKey == TagEnum.GOLD)
				{
					infoBarDataBlessing.spriteId = "icon_action_reward_coin";
				}

				infoBarDataList.Add(infoBarDataBlessing);
			}

			// wonder bonus
			int wonderBonus = 0;
			// Same scan as GetBoostAmount. Each boost building whose range reaches this node adds
			// its gather amount percent, provided this entity uses wonder bonuses.
			IEnumerator<EntityController> boostIter = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator();
			try
			{
				while (boostIter.MoveNext())
				{
					EntityController boostBuilding = boostIter.Current;
					if (Util.AttackerRangeCheck(ec, boostBuilding, boostBuilding.GetRange()) && ec.UsesWonderBonus())
					{
						wonderBonus += boostBuilding.GetBoostAmount(TagEnum.boost_gather_amount, TagEnum.NULL);
					}
				}
			}
			finally
			{
				IDisposable disposable = boostIter as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			if (wonderBonus > 0)
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_bonus");
				title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString((m_amount * wonderBonus) / 100) + UIMarkup.endMarkup;
				InfoBarData infoBarDataWonder = new InfoBarData
				{
					subtitle = subtitle,
					title = title,
					spriteId = "icon_action_wonder_bonus"
				};
				infoBarDataList.Add(infoBarDataWonder);
			}
		}

		subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("gatherable_time_label");
		InfoBarData timeBonusInfoBar = new InfoBarData
		{
			subtitle = subtitle,
			title = UIMarkup.GetTimeString(gatherTime),
			spriteId = "icon_action_time_bonus"
		};
		infoBarDataList.Add(timeBonusInfoBar);

		// Entries equal to TagEnum.NULL get no row but still count in tradeGoodDrop.Length used
		// below.
		TagEnum[] tradeGoodDrop = Collectible.GetTradeGoodKey(ec);
		for (int i = 0; i < tradeGoodDrop.Length; i++)
		{
			if(tradeGoodDrop[i] == TagEnum.NULL)
				continue;
			int luckyMarbles = Collectible.GetLuckyMarbles(ec.entityId);
			int totalMarbles = Collectible.GetTotalMarbles(ec.entityId);
			string collectibleBonus = string.Empty;
			if (EntityConfig.Get(ec.entityId).tagConfig.tags.Contains((ushort)TagEnum.gatherable))
			{
				collectibleBonus = Main.GetInstance().miscMessagesMgr.GetWithLoc("gather_reward");
			}
			else
			{
				collectibleBonus = Main.GetInstance().miscMessagesMgr.GetWithLoc("explore_reward");
			}

			InfoBarData collectibleInfoBar = new InfoBarData
			{
				subtitle = collectibleBonus,
			};
			// Starts from the marble loot maximum for the player's age, then adds the tech value
			// that matches this entity id.
			int collectMax = TradeGoodDropConfig.Get(ec.entityId).GetMarbleLootEntry(Main.GetInstance().pm.GetAge()).maxAmount;

			if (ec.entityId == TagEnum.event_diamond_mine)
			{
				collectMax += ec.pm.GetTotalStat(TagEnum.TECH_DIAMONDMINE_BONUS_VALUE);
			}
			if (ec.entityId == TagEnum.fruit_tree)
			{
				collectMax += ec.pm.GetTotalStat(TagEnum.TECH_WOOD_BONUS_VALUE);
			}
			if (ec.entityId == TagEnum.GoldMine)
			{
				collectMax += ec.pm.GetTotalStat(TagEnum.TECH_METAL_BONUS_VALUE);
			}

			if (ec.entityId == TagEnum.event_diamond_mine || ec.entityId == TagEnum.tech_diamond_mine){
				// Diamond mines show a range. For example, collectMax 5 with 3 drop entries shows
				// "1~3".
				collectibleInfoBar.title = "1~" + (collectMax - (tradeGoodDrop.Length - 1)).ToString();
			}
			else {
				collectibleInfoBar.title = collectMax.ToString();
			}
			collectibleInfoBar.spriteId = "icon_action_" + Tag.GetStringFromTag(tradeGoodDrop[i]);
			infoBarDataList.Add(collectibleInfoBar);
		}
	}

	private void FinishGather()
	{
		// Does nothing unless currently gathering, which is why ForceToBeReady can call it in any
		// state.
		if (m_stateMachine.currentState == STATE_GATHERING)
		{
			TagEnum resourceKey = m_resourceKey;

			int baseAmount = GetBaseAmount();
			int techAmount = GetTechAmount(baseAmount);
			int boostAmount = GetBoostAmount(baseAmount);
			// Example: base 1000 after variance, tech 10 percent, blessing 20 plus wonder 5
			// percent gives 1000 + 100 + 250 = 1350.
			int reward = baseAmount + techAmount + boostAmount;
			PlayerModel pm = ec.pm;
			int tagQuantity = pm.GetTotalStat(m_resourceKey) + reward;
			int totalMax = pm.GetTotalMaxStat(m_resourceKey);
			// Only shows the capacity message; the reward is still added below.
			if (tagQuantity >= totalMax)
			{
				Util.ResourceCapacityErrorMessage(m_resourceKey);
			}

			Main main = Main.GetInstance();

			if (resourceKey == TagEnum.GOLD)
			{
				Util.fireGoldParticles(ec, reward);
				QuestMgr.AddLifetimeStat(TagEnum.explore_gold, reward);
				AudioMgr.Play(TagEnum.item_explored);
			}
			else
			{
				Util.fireFruitParticles(ec, reward);
			}
			int resourceBefore = ec.pm.GetTotalStat(resourceKey);

			int resourceAfter = ec.pm.GetTotalStat(resourceKey);

            if (Singleton<BufferHelpManger>.Instance.isNeed(ec.entityId, BufferType.production)) {

				string bufferStr = Singleton<BufferHelpManger>.Instance.GetBufferPercentStr(ec.entityId, BufferType.production);
				// The production buffer changes the reward after the particles and quest stat have
				// used the unadjusted value. The analytics, the credited amount and the bubble use
				// the adjusted value.
				reward = Singleton<BufferHelpManger>.Instance.GetBufferValue(reward, ec.entityId, BufferType.production);

				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buff_production_success") + bufferStr);
			}

			Analytics.Platform.EarnEvent(
				"gather", "gatherable", string.Empty, resourceKey, reward, baseAmount, techAmount, boostAmount,
				Tag.GetStringFromTag(ec.entityId), ec.pm.GetAge(), 0, 1, resourceBefore, resourceAfter);

			main.pm.SimAdd(resourceKey, reward);	
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(resourceKey, reward, BgAnalysis.ChangeReason.MAP_OUTPUT);
			string bubbleText = string.Empty;
			if (HasBonus())
			{
				bubbleText += UIMarkup.bonusColor;
			}
			bubbleText = bubbleText + NumericFormatter.ToDelimitedString(reward) + UIMarkup.endMarkup + UIMarkup.GetResourceTextIcon(resourceKey);

			// The collectible roll happens only on a completed gather. A positive value means
			// something dropped, and only then is a second earn event sent.
			KeyValuePair<TagEnum, int> collectible = Collectible.CollectibleRoll(ec, false, false);
			ec.AddBubbleText(bubbleText);

			if (collectible.Value > 0)
			{
				int tagBefore = ec.pm.GetTotalStat(collectible.Key);
				int tagAfter = ec.pm.GetTotalMaxStat(TagEnum.COLLECTIBLE);
				Analytics.Platform.EarnEvent(
					"gather", "gatherable", string.Empty, collectible.Key, collectible.Value, collectible.Value, 0, 0,
					Tag.GetStringFromTag(ec.entityId), ec.pm.GetAge(), 0, 1, tagBefore, tagAfter);
			}

			// Citizens are freed and the player state saved before the switch to regenerating.
			main.citizenManager.StopCitizenJob(ec);
			main.SavePlayerState();	
			RailsMgr.Instance.OnFinishGather(reward);

			m_stateMachine.nextState = STATE_REGENERATING;
			// Regeneration is timed from when the gather was due. Example: start 100, now 170,
			// gather 60 gives overshoot 10, so the new start is 160. An early finish by
			// buy-through clamps to 0, so the start becomes now.
			double overshoot = Main.getTime() - m_startTime - GetGatherTime();
			if (overshoot < 0)
			{
				overshoot = 0;
			}
			m_startTime = Main.getTime() - overshoot;
			// Only a selected node shows the cooldown bar; Select and Unselect toggle it later.
			if (ec.IsSelected())
			{
				m_overlay.ChangeProgressBars(TagEnum.progress_bar_cooldown);
			}
			else
			{
				m_overlay.SetProgressBarActive(false);
			}

			main.UpdateEntity(ec);
		}
	}

	private void FinishRegenerate()
	{
		// No state check. The buy-through paths call this only when IsGathering is false, and the
		// regenerating tick handler calls it when time is up.
		m_stateMachine.nextState = STATE_READY;
		m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
		Main main = Main.GetInstance();
		main.SavePlayerState();
		main.UpdateEntity(ec);
	}

	public void FixedUpdate()
	{
		// Phases measure elapsed time from m_startTime, so time spent away still counts, and an
		// expired phase finishes on the first tick back.
		if (m_inSimulation && Main.GetInstance().IsAtPeacefulHome())
		{
			m_stateMachine.Tick();
		}
	}

	public void ForceToBeReady()
	{
		// A gather in progress pays out first. Reset then forces ready whatever the state, so no
		// regeneration follows.
		FinishGather();
		Reset();
		UpdateDisplay();
		m_overlay.SetProgressBarActive(false);
	}

	private int GetBaseAmount()
	{
		// Each call rolls new variance, so two calls with the same m_amount can return different
		// values.
		return Util.AddRewardVariance(m_amount);
	}

	private int GetBoostAmount(int baseAmount)
	{
		// Example: base 200, blessing 10 percent, wonder 15 percent. The quest stat gets 20, and
		// the method returns 200 * 25 / 100 = 50.
		int bonusPercent = 0;
		if (ec.UsesBlessingBonus())
		{
			bonusPercent = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		}
		if (bonusPercent > 0)
		{
			// The lifetime quest stat counts only the blessing part, because wonder percents are
			// added after this point.
			QuestMgr.AddLifetimeStat(TagEnum.hunter_gather_boost_collected, baseAmount * bonusPercent / 100);
		}
		IEnumerator<EntityController> boostIter = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator();
		try
		{
			while (boostIter.MoveNext())
			{
				EntityController boostBuilding = boostIter.Current;
				if (Util.AttackerRangeCheck(ec, boostBuilding, boostBuilding.GetRange()) && ec.UsesWonderBonus()) {
					bonusPercent += boostBuilding.GetBoostAmount(TagEnum.boost_gather_amount, TagEnum.NULL);
				}
			}
		}
		finally
		{
			boostIter.Dispose();
		}
		return (baseAmount * bonusPercent) / 100;
	}

	public int GetCostAmount()
	{
		return 0;
	}

	private float GetGatherTime()
	{
		// Example: gather 60 with blessing 20 and wonder 10 percent gives 60 * 70 / 100 = 42, then
		// the floor below applies.
		float gatherTime = m_gatherTime;
		int reductionPercent = 0;

		if (ec.UsesBlessingBonus())
		{
			reductionPercent = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		}

		IEnumerator<EntityController> boostIter = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator();
		try
		{
			while (boostIter.MoveNext())
			{
				EntityController boostBuilding = boostIter.Current;
				if (Util.AttackerRangeCheck(ec, boostBuilding, boostBuilding.GetRange()) && ec.UsesWonderBonus())
				{
					reductionPercent += boostBuilding.GetBoostAmount(TagEnum.boost_gather_collect_time, TagEnum.NULL);
				}
			}
		}
		finally
		{
			boostIter.Dispose();
		}
		gatherTime = (float)(gatherTime * (100 - reductionPercent) / 100f);
		// A reduction above 100 percent would make the time negative; the floor keeps it at least
		// GlobalVars.FtueFruitGatherTime.
		return Mathf.Max(GlobalVars.FtueFruitGatherTime, gatherTime);
	}

	public Bounds GetJobSite()
	{
		return ec.isobody.GetBounds();
	}

	public double GetJobTimeLeft()
	{
		// Positive while the phase runs and negative once it is overdue, since nothing clamps it.
		return GetJobTimeTotal() - (Main.getTime() - m_startTime);
	}

	public double GetJobTimeTotal()
	{
		// Any state other than gathering, ready included, reports the regen time.
		if (m_stateMachine.currentState == STATE_GATHERING)
		{
			return GetGatherTime();
		}
		return GetRegenTime();
	}

	public string GetJobType()
	{
		return "GATHERING";
	}

	private double GetRegenTime()
	{
		// Same wonder scan but with the regen time key; the blessing does not shorten
		// regeneration.
		double regenTime = m_regenTime;
		int reductionPercent = 0;
		IEnumerator<EntityController> boostIter = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator();
		try
		{
			while (boostIter.MoveNext())
			{
				EntityController boostBuilding = boostIter.Current;
				if (Util.AttackerRangeCheck(ec, boostBuilding, boostBuilding.GetRange()) && ec.UsesWonderBonus())
				{
					reductionPercent += boostBuilding.GetBoostAmount(TagEnum.boost_gather_regen_time, TagEnum.NULL);
				}
			}
		}
		finally
		{
			boostIter.Dispose();
		}
		float remainingPercent = (float)(100 - reductionPercent);
		regenTime = regenTime * (double)(remainingPercent / 100f);
		// Floored at GlobalVars.FtueGoldMineGatherTime and passed through float on the way back to
		// double.
		return Mathf.Max(GlobalVars.FtueGoldMineGatherTime, (float)regenTime);
	}

	private double GetRegenTimeLeft()
	{
		return GetRegenTime() - (Main.getTime() - m_startTime);
	}

	public int GetRewardAmount()
	{
		// Estimates the reward with all percents summed into one multiplier before a single
		// truncation. Example: variance result 1000 at 135 percent gives 1350. FinishGather
		// truncates each bonus separately and rolls its own variance, so the two can differ.
		int tech = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);

		int blessed = 0;
		if (ec.UsesBlessingBonus())
			blessed = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		
		int techFruitTree = (ec.GetTagComponent().HasTag(TagEnum.fruit_tree) ? ec.pm.GetTotalStat(TagEnum.TECH_FRUIT_TREE_BONUS) : 0);
		int techGoldMine = (ec.GetTagComponent().HasTag(TagEnum.mine) ? ec.pm.GetTotalStat(TagEnum.TECH_GOLD_MINE_BONUS) : 0);
		IEnumerator<EntityController> boostIter = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator();
		try
		{
			while (boostIter.MoveNext())
			{
				EntityController boostBuilding = boostIter.Current;
				if (Util.AttackerRangeCheck(ec, boostBuilding, boostBuilding.GetRange()) && ec.UsesWonderBonus())
				{
					blessed += boostBuilding.GetBoostAmount(TagEnum.boost_gather_amount, TagEnum.NULL);
				}
			}
		}
		finally
		{
			boostIter.Dispose();
		}
		int totalPercent = 100 + tech + blessed + techFruitTree + techGoldMine;

		int result = (Util.AddRewardVariance(m_amount) * totalPercent) / 100;
		return result;
	}

	public float GetRoadBuffModePlaybackPosition()
	{
		// Returns 0 when no effect is playing; otherwise the sparkles child's time, in the same
		// seconds StartRoadBuffMode writes to each emitter.
		if (m_roadBuffParticle != null)
		{
			return m_roadBuffParticle.transform.FindChild("sparkles").GetComponent<ParticleSystem>().time;
		}
		return 0f;
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> state = new Dictionary<string, object>();
		// Only the next state and the start time are saved; durations and rewards are read from
		// the per-age config again on use.
		state["nextState"] = m_stateMachine.nextState;
		// The start time is stored as text and read back with double.Parse. Both use the invariant
		// culture; LoadObject also reads the comma that older saves wrote under comma cultures.
		state["m_startTime"] = m_startTime.ToString("R", CultureInfo.InvariantCulture);
		return state;
	}

	private int GetTechAmount(int baseAmount)
	{
		// Tech percents only. The fruit tree and mine bonuses count only when the entity carries
		// those tags.
		int gatherBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
		int fruitTreeBonus = (ec.GetTagComponent().HasTag(TagEnum.fruit_tree) ? ec.pm.GetTotalStat(TagEnum.TECH_FRUIT_TREE_BONUS) : 0);
		int goldMineBonus = (ec.GetTagComponent().HasTag(TagEnum.mine) ? ec.pm.GetTotalStat(TagEnum.TECH_GOLD_MINE_BONUS) : 0);
		int totalPercent = gatherBonus + fruitTreeBonus + goldMineBonus;
		return (baseAmount * totalPercent) / 100;
	}

	private bool HasBonus()
	{
		// Wonder boosts are not counted here, so a reward raised only by a wonder gets no bonus
		// color in its bubble.
		int gatherBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
		int blessingBonus = 0;
		if (ec.UsesBlessingBonus())
			blessingBonus = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		int fruitTreeBonus = (ec.GetTagComponent().HasTag(TagEnum.fruit_tree) ? ec.pm.GetTotalStat(TagEnum.TECH_FRUIT_TREE_BONUS) : 0);
		int goldMineBonus = (ec.GetTagComponent().HasTag(TagEnum.mine) ? ec.pm.GetTotalStat(TagEnum.TECH_GOLD_MINE_BONUS) : 0);
		return (gatherBonus + blessingBonus + fruitTreeBonus + goldMineBonus) > 0;
	}

	public bool HasMarketData()
	{
		return true;
	}

	public void InitOnceOnCreateNew()
	{
		// Must run before any state change, because the handlers and m_overlay are set only here
		// and most methods use m_overlay.
		m_overlay = ec.GetOverlayComponent();
		m_stateMachine.register(STATE_READY, StateMachine.ON_ENTER, () =>
			{
				UpdateDisplay();
			});
		m_stateMachine.register(STATE_GATHERING, StateMachine.ON_ENTER, () =>
			{
				m_overlay.SetProgressBarActive(true);
				m_overlay.SetProgressBarWorkers(ec);
				string iconId = string.Empty;
				if (ec.entityId == TagEnum.GoldMine) iconId = "metalore";
				else if (ec.entityId == TagEnum.event_diamond_mine || ec.entityId == TagEnum.tech_diamond_mine) iconId = "diamond_icon";
				else iconId = (m_resourceKey == TagEnum.FOOD ? "gather" : "mine");
				m_overlay.SetProgressBarIcon(iconId, "isSpriteSmall");
			});
		m_stateMachine.register(STATE_GATHERING, StateMachine.ON_TICK, () =>
			{
				// Gather time is computed again on every tick, so boosts added or removed during a
				// gather move its finish point.
				if (Main.getTime() - m_startTime >= GetGatherTime())
				{
					FinishGather();
				}
			});
		m_stateMachine.register(STATE_REGENERATING, StateMachine.ON_ENTER, () =>
			{
				UpdateDisplay();
			});
		m_stateMachine.register(STATE_REGENERATING, StateMachine.ON_TICK, () =>
			{
				if (Main.getTime() - m_startTime >= GetRegenTime())
				{
					FinishRegenerate();
				}
			});
	}

	private bool IsGathering()
	{
		// Reads nextState, so it is true as soon as StartGather requests the gather.
		return m_stateMachine.nextState == STATE_GATHERING;
	}

	public bool IsJobComplete()
	{
		// True both when ready and while regenerating.
		return m_stateMachine.currentState != STATE_GATHERING;
	}

	public void LoadObject(object saveObject)
	{
		Dictionary<string, object> state = saveObject as Dictionary<string, object>;
		m_stateMachine.nextState = (string)state["nextState"];
		// Accepts comma decimals from older saves. For example, "1234,5" becomes "1234.5" and
		// parses as 1234.5.
		m_startTime = double.Parse(((string)state["m_startTime"]).Replace(',', '.'), CultureInfo.InvariantCulture);
		// A saved "empty" state is loaded as ready.
		if (m_stateMachine.nextState == "empty")
		{
			m_stateMachine.nextState = STATE_READY;
		}

		// Runs the enter handler again so the display and progress bar match the restored state.
		m_stateMachine.ReenterCurrentState();
	}

	public int m_amount
	{
		get
		{
			// The index is age minus one, so age 1 reads element 0, and the age must lie between 1
			// and the array length. The other per-age accessors index the same way.
			return Config().configsByAge[ec.GetAge()-1].amount;
		}
	}

	public float m_gatherTime
	{
		get
		{
			return Config().configsByAge[ec.GetAge()-1].gatherTime;
		}
	}

	public int m_numCitizens
	{
		get
		{
			return Config().configsByAge[ec.GetAge()-1].numCitizens;
		}
	}

	public double m_regenTime
	{
		get
		{
			return Config().configsByAge[ec.GetAge()-1].regenTime;
		}
	}

	public TagEnum m_resourceKey
	{
		get
		{
			return Config().configsByAge[ec.GetAge()-1].resourceKey;
		}
	}

	public int NumCitizensConsumed()
	{
		return m_numCitizens;
	}

	public void OnAddedToSimulation()
	{
		m_inSimulation = true;
		UpdateDisplay();
	}

	public void OnMoveComplete(bool saveEntity)
	{
		// The entity is saved only when the caller asks for it; citizens on this job are then sent
		// to the new position.
		if (saveEntity)
		{
			Main.GetInstance().UpdateEntity(ec);
		}
		List<EntityController> citizensOnJob = Main.GetInstance().citizenManager.GetCitizensOnJob(ec);
		if (citizensOnJob.Count > 0)
		{
			foreach (EntityController citizen in citizensOnJob)
			{
				citizen.RushToMovedJobTarget();
			}
		}
	}

	// "WaitWhileJobTargetMoving" and "RushToMovedJobTarget" are opposites

	public void OnMoveStart()
	{
		// Citizens assigned to this node are paused while it moves; OnMoveComplete releases them.
		List<EntityController> citizensOnJob = Main.GetInstance().citizenManager.GetCitizensOnJob(ec);
		if (citizensOnJob.Count > 0)
		{
			foreach (EntityController citizen in citizensOnJob)
			{
				citizen.WaitWhileJobTargetMoving();
			}
		}
	}

	public void OnNewWorldWakeup()
	{
		// After a world reload, the citizen job resumes only at home and only when a gather is
		// pending.
		if (Main.GetInstance().IsAtPeacefulHome() && m_stateMachine.nextState == STATE_GATHERING)
		{
			Main.GetInstance().citizenManager.ContinueCitizenJob(ec);
		}
	}

	public void OnRemovedFromSimulation()
	{
		m_inSimulation = false;

		// Hides the effect rather than stopping it, then drops the reference.
		if (m_roadBuffParticle != null) {
			m_roadBuffParticle.SetActive(false);
			m_roadBuffParticle = null;
		}
	}

	public void Reset()
	{
		// Sets currentState directly as well as nextState, so both read ready at once.
		m_stateMachine.currentState = (m_stateMachine.nextState = STATE_READY);
		m_roadBuffParticle = null;
	}

	public void Select()
	{
		string currentState = m_stateMachine.currentState;
		// Only regenerating shows a cooldown bar on selection; Unselect hides it again.
		if (currentState != null && currentState == STATE_REGENERATING)
		{
			m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
		}
	}

	private void StartGather()
	{
		// Callers check CanGather first. Citizens are assigned, the start time is recorded, the
		// gather is requested, and the entity is saved, in that order.
		Main main = Main.GetInstance();
		main.citizenManager.StartCitizenJob(ec);
		m_startTime = Main.getTime();
		m_stateMachine.nextState = STATE_GATHERING;
		main.UpdateEntity(ec);
	}

	public void StartRoadBuffMode(float time) {

		// Spawns only when no effect is playing, and sets every emitter's time so the effect
		// starts mid-cycle.
		if (m_roadBuffParticle == null) {
			TagEnum particleName = TagEnum.roadBuffBuilding;
			ParticleEffectsMgr.instance.Play(out m_roadBuffParticle, particleName, ec);	
			var emitters = m_roadBuffParticle.GetComponentsInChildren<ParticleSystem>();
			foreach(var p in emitters) {
				p.time = time;
			}
		}
	}

	public void Unselect()
	{
		string currentState = m_stateMachine.currentState;
		if (currentState != null && currentState == STATE_REGENERATING)
		{
			m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
		}
	}

	public void Update()
	{
		if (m_stateMachine != null) {
			// The regeneration bar counts down: 30 seconds left of 120 gives 0.25. The gathering
			// bar fills up instead.
			if (m_stateMachine.currentState == STATE_REGENERATING)
			{
				m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(GetRegenTimeLeft()));
				m_overlay.UpdateProgressBarSlider((float)(GetRegenTimeLeft() / GetRegenTime()));
			}
			else if (m_stateMachine.currentState == STATE_GATHERING)
			{
				UpdateProgressBar();
			}
		}
	}

	public void UpdateDisplay()
	{
		// Regenerating shows the default look; ready and gathering both show harvest.
		if (m_stateMachine.currentState == STATE_REGENERATING)
		{
			ec.display.changeState("default");
			return;
		}
		ec.display.changeState("harvest");
	}

	private void UpdateProgressBar()
	{
		double elapsed = Main.getTime() - m_startTime;
		double gatherTime = GetGatherTime();
		// The guard avoids division by zero. For example, 15 elapsed of 60 gives 0.25, and Min
		// keeps the slider at 1 after an overrun.
		if (gatherTime > 0.0)
		{
			m_overlay.UpdateProgressBarSlider((float)(Math.Min(elapsed, gatherTime) / gatherTime));
			m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(Math.Round(gatherTime - elapsed)));
		}
	}
}
