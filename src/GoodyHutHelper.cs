/*
 * Runs a map object that the player sends citizens to open or explore, paying out rewards from its
 * config's rampingRewards one exploration at a time. A string-keyed state machine moves it through
 * idle, collecting, cooldown, decoration and cleaning-up. UI clicks call StartCollect, and ticks
 * from FixedUpdate or a gem buy-through call FinishCollect, which then picks the next state from
 * how many explorations remain. m_numExplorations selects the current reward, and m_startTime
 * anchors both the collecting timer and the cooldown timer. InitOnceOnCreateNew must run before
 * any handler that touches m_overlay, and only nextState, m_startTime and m_numExplorations are
 * saved and restored.
 */
using System;
using System.Collections.Generic;
using BgAnalysis;
using UnityEngine;

public class GoodyHutHelper : IHelper
{
	private EntityController ec;

	/// <summary>
	/// Current hit points; Reset sets it to Config().maxHealth and only UpdateHealth changes it
	/// afterwards.
	/// </summary>
	private int m_health;

	/// <summary>
	/// Count of finished explorations, and also the index of the current entry in
	/// Config().rampingRewards; Reset zeroes it, FinishCollect increments it, and it is saved as a
	/// string.
	/// </summary>
	private int m_numExplorations;

	private StateMachine m_stateMachine;

	/// <summary>
	/// These values go into saves through nextState and LoadObject reads them back unchanged, so
	/// renaming one leaves older saves holding a state string that no handler is registered for.
	/// </summary>
	public const string STATE_IDLE = "state_idle";

	public const string STATE_COLLECTING = "state_collecting";

	public const string STATE_COOLDOWN = "state_cooldown";

	public const string STATE_CLEANING_UP = "cleaning_up";

	public const string STATE_DECORATION = "decoration";

	/// <summary>
	/// Game time from Main.getTime() when collecting started or was cancelled; both the collect
	/// timer and the 60-second cooldown measure elapsed time from this one value.
	/// </summary>
	private double m_startTime;

	/// <summary>
	/// Set by Select and cleared by Unselect; Update refreshes the cooldown progress bar only while
	/// this is true.
	/// </summary>
	private bool m_selected;

	private StatsHelper2 m_stats;

	private Overlay m_overlay;

	/// <summary>
	/// Latches the first drop to zero health so KilledInCombat runs only once; Reset clears it.
	/// </summary>
	private bool m_dead;

	/// <summary>
	/// Both states start idle here, but no state handlers exist until InitOnceOnCreateNew registers
	/// them.
	/// </summary>
	public GoodyHutHelper(EntityController ec)
	{
		this.ec = ec;
		m_stats = ec.m_stats;
		m_stateMachine = new StateMachine();
		m_stateMachine.currentState = (m_stateMachine.nextState = "state_idle");
	}

	public bool CanBeAttacked()
	{
		return ec.HasTag(TagEnum.attackable);
	}

	public bool CanBeSelected()
	{
		return true;
	}

	public bool CanBuyThrough()
	{
		// Reads currentState, not nextState. A cost equal to the gem total passes: cost 20 with 20
		// gems allows the buy-through.
		return m_stateMachine.currentState == STATE_COLLECTING && !(ec.GetJobBuyThroughCost() > ec.pm.GetTotalStat(TagEnum.GEMS));
	}

	public void CancelExplore()
	{
		// Tests nextState, so it does nothing unless collecting is the pending state. Both states
		// are forced to idle directly, m_startTime is restamped, the citizens are released and the
		// progress bar is hidden.
		if (m_stateMachine.nextState == STATE_COLLECTING)
		{
			m_stateMachine.currentState = (m_stateMachine.nextState = STATE_IDLE);
			m_startTime = Main.getTime();
			Main.GetInstance().citizenManager.StopCitizenJob(ec);
			m_overlay.SetProgressBarActive(false);
			Main.GetInstance().UpdateEntity(ec);
		}
	}

	public bool CanCollect()
	{
		TagEnum rewardType = GetRewardType();
		bool hasStorage = true;
		// Mystery huts and non-resource rewards skip the storage check. Otherwise, with max 1000,
		// total 995 and SHIPMENT_RANDOMNESS 10, 1000 < 1005, so collecting is refused.
		if (!Config().isMystery && (rewardType == TagEnum.FOOD || rewardType == TagEnum.GOLD || rewardType == TagEnum.OIL))
		{
			if (ec.pm.GetTotalMaxStat(GetRewardType()) < ec.pm.GetTotalStat(GetRewardType()) + GlobalVars.SHIPMENT_RANDOMNESS)
			{
				hasStorage = false;
			}
		}
		// Enough free citizens, a high enough age and room for the reward must all hold at once.
		return Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed() && ec.GetAge() >= Config().ageRequirement && hasStorage;
	}

	public GoodyHutHelperConfig Config()
	{
		return ec.c.goodyHutHelperConfig;
	}

	public void DoFreeBuyThrough()
	{
		FinishCollect();
	}

	public void DoJobBuyThrough()
	{
		// The gem total is read before the subtraction so the spend event reports the balance
		// before the purchase.
		int gemsBefore = ec.pm.GetTotalStat(TagEnum.GEMS);
		Analytics.Platform.SpendEvent("finish", "expansion_item", string.Empty, TagEnum.GEMS, ec.GetJobBuyThroughCost(), Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 1, gemsBefore, 0, null);
		ec.pm.SimSubtract(TagEnum.GEMS, ec.GetJobBuyThroughCost());
		GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(ec.GetJobBuyThroughCost());
		BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, ec.GetJobBuyThroughCost(), TagEnum.time);
		// The reward is paid only after the gems are deducted and logged.
		FinishCollect();
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		string icon = "collectcoin";
		// A resource icon is chosen only for idle and cooldown; any other reward type keeps the
		// default coin icon.
		if (m_stateMachine.nextState == STATE_IDLE || m_stateMachine.nextState == STATE_COOLDOWN)
		{
			if (Config().isMystery)
			{
				icon = "event_mystery_present";
			}
			else if (GetRewardType() == TagEnum.GOLD)
			{
				icon = "collectcoin";
			}
			else if (GetRewardType() == TagEnum.FOOD)
			{
				icon = "collectfood";
			}
			else if (GetRewardType() == TagEnum.OIL)
			{
				icon = "collectoil";
			}
			else if (GetRewardType() == TagEnum.GEMS)
			{
				icon = "collectcrowns";
			}
			else if (GetRewardType() == TagEnum.COLLECTIBLE)
			{
				icon = "collectcollectible";
			}
		}
		// One object serves the idle, cooldown and finish branches; because nextState holds one
		// value, at most one of them fills and adds it.
		ActionIconData actionIcon = new ActionIconData();
		if (m_stateMachine.nextState == STATE_IDLE)
		{
			actionIcon.id = ec.GetTagComponent().HasTag(TagEnum.ruins) ? "action_explore" : "action_open";
			actionIcon.title = Main.GetInstance().miscMessagesMgr.GetWithLoc(actionIcon.id);
			actionIcon.citizensConsumed = NumCitizensConsumed();
			actionIcon.icon = icon;
			actionIcon.action = OnOpenClicked;
			actionIconDataList.Add(actionIcon);
		}
		if (m_stateMachine.nextState == STATE_COOLDOWN)
		{
			actionIcon.id = ec.GetTagComponent().HasTag(TagEnum.ruins) ? "action_explore" : "action_open";
			actionIcon.title = Main.GetInstance().miscMessagesMgr.GetWithLoc(actionIcon.id);
			actionIcon.icon = icon;
			// During cooldown the same open button appears, but tapping it only shows a refusal
			// message.
			actionIcon.action = ShowCantDoThat;
			actionIconDataList.Add(actionIcon);
		}
		// Finish is offered only with more than 10 seconds left, while cancel is offered for the
		// whole collecting state.
		if (m_stateMachine.nextState == STATE_COLLECTING && GetJobTimeLeft() > 10.0)
		{
			actionIcon.id = "action_finish";
			actionIcon.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish");
			actionIcon.cost = ec.GetJobBuyThroughCost();
			actionIcon.costType = TagEnum.GEMS;
			actionIcon.icon = "finish";
			actionIcon.action = OnFinishClicked;
			actionIconDataList.Add(actionIcon);
		}
		if (m_stateMachine.nextState == STATE_COLLECTING)
		{
			actionIconDataList.Add(new ActionIconData
			{
				id = "action_cancel",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel"),
				icon = "cancel",
				action = OnCancelClicked
			});
		}
		if (m_stateMachine.nextState == STATE_DECORATION)
		{
			actionIconDataList.Add(new ActionIconData
			{
				id = "action_sell",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sell"),
				icon = (Config().sellResource == TagEnum.FOOD) ? "collectfood" : "collectcoin",
				action = OnSellClicked
			});
		}
	}

	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		// The exploration counter appears only for huts that allow more than one exploration.
		if (GetExplorations() > 1)
		{
			if (m_numExplorations < GetExplorations())
			{
				infoBarDataList.Add(new InfoBarData
				{
					current = m_numExplorations,
					max = GetExplorations(),
					subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_explorations"),
					title = m_numExplorations + " / " + GetExplorations(),
					spriteId = "icon_action_" + GetRewardType().ToString()
				});
			}
			else
			{
				infoBarDataList.Add(new InfoBarData
				{
					current = m_numExplorations,
					max = GetExplorations(),
					subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_exploration_finished") + "!",
					title = m_numExplorations + " / " + GetExplorations()
				});
			}
		}
		// Once explorations are used up, only the sell price is shown, and only if it is positive.
		// The return keeps the reward lookups below from running after the last exploration.
		if (m_numExplorations >= GetExplorations())
		{
			if (Config().sellPrice > 0)
			{
				string sellLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_hut_sell_label");
				infoBarDataList.Add(new InfoBarData
				{
					subtitle = sellLabel,
					title = NumericFormatter.ToDelimitedString(Config().sellPrice),
					spriteId = "icon_action_" + Config().sellResource.ToString()
				});
			}
			return;
		}
		TagEnum rewardType = GetRewardType();
		int rewardAmount = GetRewardAmount();
		float collectTime = GetCollectTime();
		string rewardLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_hut_reward_label");
		string rewardText = rewardAmount.ToString();
		if (rewardType == TagEnum.COLLECTIBLE)
		{
			rewardText = rewardText + " " + Main.GetInstance().miscMessagesMgr.GetWithLoc("hud_inventory_title_label");
		}
		else
		{
			rewardText += UIMarkup.GetResourceTextIcon(rewardType);
		}
		InfoBarData rewardBar = new InfoBarData
		{
			subtitle = rewardLabel,
			title = rewardText
		};
		Debug.LogWarning(rewardType);
		// Only gold, food, gems and collectibles get a sprite; any other reward type adds the bar
		// without one.
		switch (rewardType)
		{
		case TagEnum.GOLD:
			rewardBar.spriteId = "icon_action_reward_coin";
			break;
		case TagEnum.FOOD:
			rewardBar.spriteId = "icon_action_reward_food";
			break;
		case TagEnum.GEMS:
			rewardBar.spriteId = "icon_action_reward_gems";
			break;
		case TagEnum.COLLECTIBLE:
			rewardBar.spriteId = "icon_action_chest";
			break;
		}
		infoBarDataList.Add(rewardBar);
		string timeLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_hut_time_label");
		infoBarDataList.Add(new InfoBarData
		{
			subtitle = timeLabel,
			title = UIMarkup.GetTimeString(collectTime),
			spriteId = "icon_action_time_bonus"
		});
	}

	public void FinishCollect()
	{
		// Mystery huts take the special payout, then share the tail below that counts the
		// exploration and picks the next state.
		if (Config().isMystery)
		{
			FinishCollectSpecial();
		}
		else
		{
			TagEnum rewardType = GetRewardType();
			int rewardAmount = GetRewardAmount();
			if (rewardType == TagEnum.GOLD || rewardType == TagEnum.FOOD || rewardType == TagEnum.OIL)
			{
				// The amount is drawn from a band around the configured value, e.g. 1000 with
				// SHIPMENT_RANDOMNESS 10 gives a value from 900 to 1100.
				rewardAmount = Util.RandomRange((int)((float)rewardAmount * (100f - GlobalVars.SHIPMENT_RANDOMNESS) / 100f), (int)((float)rewardAmount * (100f + GlobalVars.SHIPMENT_RANDOMNESS) / 100f));
				if (rewardType == TagEnum.FOOD || rewardType == TagEnum.GOLD)
				{
					// The lifetime stat records the randomized amount, before any oil-spill bonus.
					QuestMgr.AddLifetimeStat(TagEnum.event_foodGold_stolen, rewardAmount);
				}
			}
			int bonus = 0;
			// The oil-spill bonus is added after randomizing, so it is not scaled: 900 drawn plus
			// a bonus of 50 gives 950.
			if (ec.HasTag(TagEnum.OilSpill))
			{
				bonus += ec.pm.GetTotalStat(TagEnum.OIL_SPILL_BONUS);
			}
			rewardAmount += bonus;
			if (rewardType == TagEnum.COLLECTIBLE)
			{
				// For COLLECTIBLE the amount counts separate random items, each given and counted
				// one at a time.
				for (int i = 0; i < rewardAmount; i++)
				{
					BackgroundAnalysis.recordItemSource = ChangeReason.MAP_OUTPUT;
					Collectible.GiveRandomCollectible(true, ec);
					QuestMgr.AddLifetimeStat(TagEnum.trade_good_collected, 1);
				}
			}
			else if (rewardType == TagEnum.collectible_type1 || rewardType == TagEnum.collectible_type2 || rewardType == TagEnum.collectible_type3 || rewardType == TagEnum.collectible_type4 || rewardType == TagEnum.collectible_type5 || rewardType == TagEnum.collectible_type6 || rewardType == TagEnum.collectible_type7 || rewardType == TagEnum.collectible_type8 || rewardType == TagEnum.collectible_type9)
			{
				BackgroundAnalysis.recordItemSource = ChangeReason.MAP_OUTPUT;
				Collectible.GiveCollectible(rewardType, ec, true, true, rewardAmount);
			}
			else
			{
				switch (rewardType)
				{
				case TagEnum.GOLD:
					Util.fireGoldParticles(ec, rewardAmount);
					break;
				case TagEnum.FOOD:
					Util.fireFruitParticles(ec, rewardAmount);
					break;
				case TagEnum.OIL:
					Util.fireOilParticles(ec, rewardAmount);
					break;
				case TagEnum.GEMS:
					ParticleEffectsMgr.instance.Play(TagEnum.crown_burst, ec);
					Util.PlayParticleResourceAudio(TagEnum.crown_burst, -1);
					break;
				}
				ec.AddBubbleText(NumericFormatter.ToDelimitedString(rewardAmount) + UIMarkup.GetResourceTextIcon(rewardType));
				int total = ec.pm.GetTotalStat(rewardType);
				int maxTotal = ec.pm.GetTotalMaxStat(rewardType);
				Analytics.Platform.EarnEvent("gather", "expansion_item", string.Empty, rewardType, rewardAmount, rewardAmount, 0, 0, Tag.GetStringFromTag(ec.entityId), 0, 0, 1, total, maxTotal);
				if (rewardType == TagEnum.FOOD || rewardType == TagEnum.GOLD || rewardType == TagEnum.OIL)
				{
					PlayerModel pm = ec.pm;
					// Compares the total before adding plus the amount against capacity and only
					// shows a warning; the full amount is still passed to SimAdd.
					if (pm.GetTotalStat(rewardType) + rewardAmount >= pm.GetTotalMaxStat(rewardType))
					{
						Util.ResourceCapacityErrorMessage(rewardType);
					}
				}
				Debug.Log("rewardType = " + rewardType + "  rewardAmount = " + rewardAmount);
				ec.pm.SimAdd(rewardType, rewardAmount);
				BackgroundAnalysis.StatisticsResourcesAdd(rewardType, rewardAmount, ChangeReason.MAP_OUTPUT);
			}
			// Any non-default bonus collectible is added on each non-mystery exploration, one item
			// per loop pass, bonusAmount times.
			if (Config().bonusCollectible != default(TagEnum))
			{
				for (int j = 0; j < Config().bonusAmount; j++)
				{
					BackgroundAnalysis.recordItemSource = ChangeReason.MAP_OUTPUT;
					Collectible.GiveCollectible(Config().bonusCollectible, ec, false, true, 1);
				}
			}
			// Releases the citizens; the mystery path does the same at the end of
			// FinishCollectSpecial.
			Main.GetInstance().citizenManager.StopCitizenJob(ec);
			if (rewardType == TagEnum.GOLD && !ec.HasTag(TagEnum.shipment))
			{
				QuestMgr.AddLifetimeStat(TagEnum.explore_gold, rewardAmount);
			}
		}
		AudioMgr.Play(TagEnum.item_explored);
		m_overlay.SetProgressBarActive(false);
		// Incremented only after the payout, so the lookups above used the current entry and the
		// next exploration reads the next one.
		m_numExplorations++;
		if (ec.GetTagComponent().HasTag(TagEnum.ruins))
		{
			QuestMgr.AddLifetimeStat(TagEnum.explore_ruins, 1);
		}
		// With maxExplorations 3, the first two completions return to idle and the third moves to
		// cleanup or decoration, also firing OnFinishClear and clear_ruins because the count is
		// above 1.
		if (m_numExplorations < GetExplorations())
		{
			m_stateMachine.nextState = STATE_IDLE;
		}
		else
		{
			if (GetExplorations() > 1)
			{
				RailsMgr.Instance.OnFinishClear(1);
				QuestMgr.AddLifetimeStat(TagEnum.clear_ruins, 1);
			}
			m_stateMachine.nextState = Config().cleanUp ? STATE_CLEANING_UP : STATE_DECORATION;
		}
		// The new state and exploration count are saved immediately.
		Main.GetInstance().UpdateEntity(ec);
		Main.GetInstance().SavePlayerState();
	}

	public void FinishCollectSpecial()
	{
		// Works on a copy so that removing rewards that can't be granted leaves the config
		// untouched.
		List<RampingReward> rewards = new List<RampingReward>(Config().rampingRewards);
		int attempts = 0;
		bool rewarded = false;
		// Removals shrink Count while attempts grows: with 4 rewards, if the first two draws are
		// removed, attempts is 2 and Count is 2, so the loop stops. An empty list grants nothing
		// and falls through to the warning.
		while (attempts < rewards.Count)
		{
			// The integer overload excludes the upper bound, so the index is always valid for the
			// current list.
			int index = UnityEngine.Random.Range(0, rewards.Count);
			attempts++;
			TagEnum type = rewards[index].type;
			int amount = rewards[index].amount;
			if (type == TagEnum.COLLECTIBLE)
			{
				for (int i = 0; i < amount; i++)
				{
					BackgroundAnalysis.recordItemSource = ChangeReason.MAP_OUTPUT;
					Collectible.GiveRandomCollectible(true, ec);
					QuestMgr.AddLifetimeStat(TagEnum.trade_good_collected, 1);
				}
				rewarded = true;
				break;
			}
			if (type == TagEnum.collectible_type1 || type == TagEnum.collectible_type2 || type == TagEnum.collectible_type3 || type == TagEnum.collectible_type4 || type == TagEnum.collectible_type5 || type == TagEnum.collectible_type6 || type == TagEnum.collectible_type7 || type == TagEnum.collectible_type8 || type == TagEnum.collectible_type9)
			{
				BackgroundAnalysis.recordItemSource = ChangeReason.MAP_OUTPUT;
				Collectible.GiveCollectible(type, ec, true, true, amount);
				rewarded = true;
				break;
			}
			if (type == TagEnum.GOLD || type == TagEnum.FOOD || type == TagEnum.OIL || type == TagEnum.GEMS)
			{
				// Gems are paid exactly; only gold, food and oil get the random band.
				if (type != TagEnum.GEMS)
				{
					amount = Util.RandomRange((int)((float)amount * (100f - GlobalVars.SHIPMENT_RANDOMNESS) / 100f), (int)((float)amount * (100f + GlobalVars.SHIPMENT_RANDOMNESS) / 100f));
				}
				if (type == TagEnum.GOLD)
				{
					Util.fireGoldParticles(ec, amount);
				}
				else if (type == TagEnum.FOOD)
				{
					Util.fireFruitParticles(ec, amount);
				}
				else if (type == TagEnum.OIL)
				{
					Util.fireOilParticles(ec, amount);
				}
				else if (type == TagEnum.GEMS)
				{
					ParticleEffectsMgr.instance.Play(TagEnum.crown_burst, ec);
					Util.PlayParticleResourceAudio(TagEnum.crown_burst, -1);
				}
				ec.AddBubbleText(NumericFormatter.ToDelimitedString(amount) + UIMarkup.GetResourceTextIcon(type));
				int total = ec.pm.GetTotalStat(type);
				int maxTotal = ec.pm.GetTotalMaxStat(type);
				Analytics.Platform.EarnEvent("gather", "mystery_present", string.Empty, type, amount, amount, 0, 0, Tag.GetStringFromTag(ec.entityId), 0, 0, 1, total, maxTotal);
				if (type == TagEnum.FOOD || type == TagEnum.GOLD || type == TagEnum.OIL)
				{
					PlayerModel pm = ec.pm;
					if (pm.GetTotalStat(type) + amount >= pm.GetTotalMaxStat(type))
					{
						Util.ResourceCapacityErrorMessage(type);
					}
				}
				Debug.Log("type = " + type + " amount = " + amount);
				ec.pm.SimAdd(type, amount);
				BackgroundAnalysis.StatisticsResourcesAdd(type, amount, ChangeReason.MAP_OUTPUT);
				rewarded = true;
				break;
			}
			// Spells are granted only if a spell factory exists; otherwise the entry is dropped
			// and another is drawn.
			if (SpellConfig.Get(type) != null)
			{
				if (Main.GetInstance().tagQuery.GetOne(TagEnum.spell_factory) != null)
				{
					for (int j = 0; j < amount; j++)
					{
						SpellMgr.instance.AddToSpellInventory(type);
					}
					Analytics.Platform.EarnEvent("gather", "mystery_present", string.Empty, type, amount, amount, 0, 0, Tag.GetStringFromTag(ec.entityId), 0, 0, 1, 0, 0);
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("event_present_spell"), NumericFormatter.ToDelimitedString(amount) + " " + SpellConfig.Get(type).GetDisplayName()));
					rewarded = true;
					break;
				}
				rewards.RemoveAt(index);
			}
			else if (Main.gameConfig.troops.ContainsKey(type))
			{
				EntityController mercenaryCamp = Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp);
				if (mercenaryCamp != null)
				{
					// One recipe delivery is started for the troop, whatever the configured
					// amount.
					RecipeConfig recipe = mercenaryCamp.GetMercenaryRecipe(type);
					mercenaryCamp.StartRecipeDelivery(recipe.name, true);
					Analytics.Platform.EarnEvent("gather", "mystery_present", string.Empty, type, amount, amount, 0, 0, Tag.GetStringFromTag(ec.entityId), 0, 0, 1, 0, 0);
					rewarded = true;
					break;
				}
				rewards.RemoveAt(index);
			}
			else if (Tag.GetStringFromTag(type).Contains("boost"))
			{
				if (Main.GetInstance().tagQuery.GetOne(TagEnum.temple) != null && Main.GetInstance().tagQuery.GetOne(type) == null)
				{
					EntityController boost = GameObjectFactory.CreateEntityByConfig(type, ec.pm);
					// Event boosts carry the reward amount through SetEventStats; other boosts
					// ignore it.
					if (Tag.GetStringFromTag(type).Contains("event"))
					{
						boost.SetEventStats(0, amount);
					}
					boost.gameObject.SetActive(true);
					// The new boost is placed at the hut's position and marked safe for
					// persistence before it joins the simulation.
					boost.ForcePosition(ec.isobody.position);
					boost.display.FullFrontal();
					boost.isobody.MarkPositionSafeForPersistence();
					Main.GetInstance().AddToSimulation(boost);
					Main.GetInstance().InsertEntity(boost);
					Analytics.Platform.EarnEvent("gather", "mystery_present", string.Empty, type, amount, amount, 0, 0, Tag.GetStringFromTag(ec.entityId), 0, 0, 1, 0, 0);
					GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trade_received"), boost.GetDisplayName()));
					rewarded = true;
					break;
				}
				rewards.RemoveAt(index);
			}
		}
		// Failing to grant anything only logs a warning; FinishCollect still counts the
		// exploration.
		if (!rewarded)
		{
			DBG.Log("Hit max attempts in giving appropriate mystery reward.", DBG.LogSeverity.WARN);
		}
		Main.GetInstance().citizenManager.StopCitizenJob(ec);
	}

	public void FixedUpdate()
	{
		// Timers advance only at peaceful home. Because elapsed time is measured from m_startTime,
		// a tick on return sees the full time that passed.
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			m_stateMachine.Tick();
		}
	}

	public float GetCollectTime()
	{
		// Bounds-checked, unlike the reward lookups: past the last entry it returns 0.
		if (m_numExplorations < Config().rampingRewards.Count)
		{
			return Config().rampingRewards[m_numExplorations].time;
		}
		return 0f;
	}

	public float GetCooldownTime()
	{
		return 60f;
	}

	public double GetCooldownTimeLeft()
	{
		// Goes negative once the 60 seconds have passed.
		return GetCooldownTime() - (Main.getTime() - m_startTime);
	}

	public int GetExplorations()
	{
		return Config().maxExplorations;
	}

	public int GetHealth()
	{
		return m_health;
	}

	public Bounds GetJobSite()
	{
		return ec.isobody.GetBounds();
	}

	public double GetJobTimeLeft()
	{
		// Goes negative once the collect time has passed; OnTickCollecting finishes the job from
		// that point.
		return GetCollectTime() - (Main.getTime() - m_startTime);
	}

	public string GetJobType()
	{
		return "GATHERING";
	}

	public int GetMaxHealth()
	{
		return Config().maxHealth;
	}

	public int GetRewardAmount()
	{
		// Indexes without a bounds check, so m_numExplorations must still be below the number of
		// reward entries.
		return Config().rampingRewards[m_numExplorations].amount;
	}

	public TagEnum GetRewardType()
	{
		return Config().rampingRewards[m_numExplorations].type;
	}

	public object GetSaveObject()
	{
		// Values are stored as strings, and currentState is not stored at all.
		Dictionary<string, object> saveObject = new Dictionary<string, object>();
		saveObject["nextState"] = m_stateMachine.nextState;
		saveObject["m_startTime"] = m_startTime.ToString();
		saveObject["m_numExplorations"] = m_numExplorations.ToString();
		return saveObject;
	}

	public void InitOnceOnCreateNew()
	{
		// m_overlay is set only here, so CancelExplore, FinishCollect and the progress-bar code
		// need this call to have run first.
		m_overlay = ec.GetOverlayComponent();
		m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, OnEnterIdle);
		m_stateMachine.register(STATE_COLLECTING, StateMachine.ON_ENTER, OnEnterCollecting);
		m_stateMachine.register(STATE_COLLECTING, StateMachine.ON_TICK, OnTickCollecting);
		m_stateMachine.register(STATE_COOLDOWN, StateMachine.ON_ENTER, OnEnterCooldown);
		m_stateMachine.register(STATE_COOLDOWN, StateMachine.ON_TICK, OnTickCooldown);
		m_stateMachine.register(STATE_CLEANING_UP, StateMachine.ON_ENTER, OnEnterCleaningUp);
		m_stateMachine.register(STATE_DECORATION, StateMachine.ON_ENTER, OnEnterDecoration);
	}

	public bool IsDead()
	{
		return m_dead;
	}

	public bool IsJobComplete()
	{
		// Every state other than collecting counts as complete, idle included.
		return m_stateMachine.currentState != STATE_COLLECTING;
	}

	private void KilledInCombat()
	{
		Main.GetInstance().battleMgr.RecordDeath(ec);
		// Same string as STATE_CLEANING_UP, so the cleanup handler applies.
		m_stateMachine.nextState = "cleaning_up";
		ec.display.changeState("destroyed");
		if (!Main.GetInstance().IsInReplay())
		{
			Main.GetInstance().UpdateEntity(ec);
		}
		// For collectible rewards the attacker loots one random battle collectible per unit of the
		// current reward amount.
		if (GetRewardType() == TagEnum.COLLECTIBLE)
		{
			int num = GetRewardAmount();
			TagEnum those = TagEnum.NULL;
			for (int i = 0; i < num; i++)
			{
				those = Collectible.GetRandomCollectibleForBattle();
				Main.GetInstance().battleMgr.GetAttackerModel().OnResourceLooted(those, 1, false);
				Main.GetInstance().battleMgr.OnCollectibleLooted(those);
				string resourceTextIcon = UIMarkup.GetResourceTextIcon(those);
				ec.AddBubbleText(resourceTextIcon);
			}
		}
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveObject = obj as Dictionary<string, object>;
		// Expects all three keys to be present; malformed numbers make Parse throw.
		m_stateMachine.nextState = (string)saveObject["nextState"];
		m_startTime = double.Parse((string)saveObject["m_startTime"]);
		m_numExplorations = int.Parse((string)saveObject["m_numExplorations"]);
		// A saved "empty" state is treated as idle.
		if (m_stateMachine.nextState == "empty")
		{
			m_stateMachine.nextState = STATE_IDLE;
		}
		m_stateMachine.ReenterCurrentState();
	}

	public int NumCitizensConsumed()
	{
		return Config().numCitizens;
	}

	public void OnAddedToSimulation()
	{
		// Away from peaceful home the hut is hidden instead of shown in its default look.
		if (!Main.GetInstance().IsAtPeacefulHome())
		{
			ec.display.Hide();
		}
		else
		{
			ec.display.changeState("default");
		}
	}

	public void OnMoveComplete(bool saveEntity)
	{
		if (Tag.HasTag(ec, TagEnum.moveable) && saveEntity)
		{
			Main.GetInstance().UpdateEntity(ec);
		}
		// Citizens assigned to this job head to its new position after the move.
		List<EntityController> citizens = Main.GetInstance().citizenManager.GetCitizensOnJob(ec);
		if (citizens.Count > 0)
		{
			foreach (EntityController citizen in citizens)
			{
				citizen.RushToMovedJobTarget();
			}
		}
	}

	public void OnMoveStart()
	{
		List<EntityController> citizens = Main.GetInstance().citizenManager.GetCitizensOnJob(ec);
		if (citizens.Count > 0)
		{
			foreach (EntityController citizen in citizens)
			{
				citizen.WaitWhileJobTargetMoving();
			}
		}
	}

	public void OnNewWorldWakeup()
	{
		// Resumes the citizen job after waking only if collecting is still pending.
		if (Main.GetInstance().IsAtPeacefulHome() && m_stateMachine.nextState == STATE_COLLECTING)
		{
			Main.GetInstance().citizenManager.ContinueCitizenJob(ec);
		}
	}

	public void Reset()
	{
		m_stateMachine.currentState = (m_stateMachine.nextState = STATE_IDLE);
		m_numExplorations = 0;
		// Explorations are zeroed first so the stats come from the first reward entry.
		m_stats.Set(GetRewardType(), GetRewardAmount());
		m_health = Config().maxHealth;
		m_dead = false;
	}

	public void Select()
	{
		// Only cooldown shows a bar on selection; collecting already keeps its bar visible.
		switch (m_stateMachine.currentState)
		{
		case STATE_COOLDOWN:
			m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
			break;
		}
		m_selected = true;
	}

	public void SellRuins()
	{
		// Pays sellPrice of sellResource. Deleting and saving are skipped in replay, while the
		// fade-out still runs and its callback removes the hut from the simulation.
		AudioMgr.Play(TagEnum.goody_sold);
		TagEnum sellResource = Config().sellResource;
		int total = ec.pm.GetTotalStat(sellResource);
		int maxTotal = ec.pm.GetTotalMaxStat(sellResource);
		Analytics.Platform.EarnEvent("sell", "expansion_item", string.Empty, sellResource, Config().sellPrice, Config().sellPrice, 0, 0, Tag.GetStringFromTag(ec.entityId), 0, 0, 1, total, maxTotal);
		ec.pm.SimAdd(sellResource, Config().sellPrice);
		BackgroundAnalysis.StatisticsResourcesAdd(sellResource, Config().sellPrice, ChangeReason.MAP_OUTPUT);
		ec.AddBubbleText(NumericFormatter.ToDelimitedString(Config().sellPrice) + UIMarkup.GetResourceTextIcon(sellResource));
		if (!Main.GetInstance().IsInReplay())
		{
			Main.GetInstance().DeleteGameObject(ec);
			Main.GetInstance().SavePlayerState();
		}
		ec.display.FadeOut(OnFadeOutComplete);
		ParticleEffectsMgr.instance.PlayResourceStolen(sellResource, Config().sellPrice, ec);
		Main.GetInstance().GameInput.DoUnselect(false);
	}

	public void StartCollect()
	{
		// The start time recorded here drives GetJobTimeLeft, OnTickCollecting and
		// UpdateProgressBar.
		Main.GetInstance().citizenManager.StartCitizenJob(ec);
		m_startTime = Main.getTime();
		m_stateMachine.nextState = STATE_COLLECTING;
		Main.GetInstance().UpdateEntity(ec);
	}

	public void Unselect()
	{
		switch (m_stateMachine.currentState)
		{
		case STATE_COOLDOWN:
			m_overlay.SetProgressBarActive(false);
			break;
		}
		m_selected = false;
	}

	public void Update()
	{
		if (Main.GetInstance().IsAtPeacefulHome() && m_stateMachine != null)
		{
			// The collecting bar always updates; the cooldown bar updates only while selected.
			if (m_stateMachine.currentState == STATE_COLLECTING)
			{
				UpdateProgressBar();
			}
			else if (m_selected && m_stateMachine.currentState == STATE_COOLDOWN)
			{
				UpdateProgressBar();
			}
		}
	}

	public void UpdateHealth(float delta)
	{
		// The cast truncates toward zero, so a delta of -2.7 removes 2 hit points.
		m_health += (int)delta;
		DebugTextDisplay.FireBubbleText(NumericFormatter.ToDelimitedString(delta), ec);
		if (m_health <= 0 && !m_dead)
		{
			// KilledInCombat runs before m_dead is set, and later hits at zero or below skip it.
			KilledInCombat();
			m_dead = true;
		}
	}

	private void UpdateProgressBar()
	{
		double elapsed = Main.getTime() - m_startTime;
		// Picks the duration by nextState, so any state other than collecting uses the 60-second
		// cooldown.
		double duration = (m_stateMachine.nextState == STATE_COLLECTING) ? (double)GetCollectTime() : (double)GetCooldownTime();
		// A zero duration, as with no collect time left in the config, skips the update.
		if (duration > 0.0)
		{
			m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(Math.Round(duration - elapsed)));
			// With duration 120 and 30 seconds elapsed, the text shows 90 seconds and the slider
			// sits at 0.25, capped at 1 once time runs out.
			m_overlay.UpdateProgressBarSlider((float)(Math.Min(elapsed, duration) / duration));
		}
	}

	private void OnOpenClicked()
	{
		Debug.Log("Sure Click Get small resources");
		// When collecting is refused, the message follows this order: age, then free citizens,
		// then storage room.
		if (CanCollect())
		{
			StartCollect();
		}
		else if (ec.GetAge() < Config().ageRequirement)
		{
			GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_age"), Age.GetAgeName(Config().ageRequirement)));
		}
		else if (Main.GetInstance().citizenManager.GetNumCitizensAvailable() < NumCitizensConsumed())
		{
			Analytics.GetEvent<DialogEvent>(null).View("worker_finish_popup", ec.name, ec.GetLevel());
			WinMgr.GetInstance().ShowWorkerFinishPopup(Main.GetInstance().citizenManager.GetNumCitizensAvailable(), NumCitizensConsumed(), null);
		}
		else if (GetRewardType() == TagEnum.FOOD || GetRewardType() == TagEnum.GOLD || GetRewardType() == TagEnum.OIL)
		{
			// Repeats CanCollect's storage test; if no condition applies, nothing is shown.
			if (ec.pm.GetTotalMaxStat(GetRewardType()) < ec.pm.GetTotalStat(GetRewardType()) + GlobalVars.SHIPMENT_RANDOMNESS)
			{
				GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_open_shipment"), UIMarkup.GetResourceTextIcon(GetRewardType())));
			}
		}
	}

	private static void ShowCantDoThat()
	{
		GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_do_that"));
	}

	private void OnFinishClicked()
	{
		if (ec.CanBuyThrough())
		{
			ec.DoBuyThrough();
			Main.GetInstance().GameInput.DoUnselect(false);
		}
		else
		{
			WinMgr.GetInstance().NotEnoughCrowns();
		}
	}

	private void OnCancelClicked()
	{
		Debug.Log("Cancel Click start");
		string title;
		string body;
		if (ec.GetTagComponent().HasTag(TagEnum.ruins))
		{
			title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
			body = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_explore_cancel_body");
		}
		else
		{
			title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
			body = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_open_cancel_ship");
		}
		// The title is the same for both kinds of hut, and only the body differs. Confirming calls
		// CancelExplore.
		WinMgr.GetInstance().ShowYesNoPopup(title, body, true, (float)ec.GetJobTimeLeft() - 1f, CancelExplore);
		Debug.Log("Cancel click end");
	}

	private void OnSellClicked()
	{
		string title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ruins_sell"), ec.GetDisplayName());
		string body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ruins_sell_body"), NumericFormatter.ToDelimitedString(Config().sellPrice), UIMarkup.GetResourceTextIcon(Config().sellResource));
		// Selling happens only after the player confirms.
		WinMgr.GetInstance().ShowYesNoPopup(title, body, SellRuins);
	}

	private void OnEnterIdle()
	{
		ec.display.changeState("default");
	}

	private void OnEnterCollecting()
	{
		// Shows the bar with its workers and an icon matching the mystery flag or the reward type.
		m_overlay.SetProgressBarActive(true);
		m_overlay.SetProgressBarWorkers(ec);
		if (Config().isMystery)
		{
			m_overlay.SetProgressBarIcon("event_mystery_present", "isSpriteSmall");
		}
		else if (GetRewardType() == TagEnum.FOOD)
		{
			m_overlay.SetProgressBarIcon("collectfood", "isSpriteSmall");
		}
		else if (GetRewardType() == TagEnum.GOLD)
		{
			m_overlay.SetProgressBarIcon("collectcoin", "isSpriteSmall");
		}
		else if (GetRewardType() == TagEnum.OIL)
		{
			m_overlay.SetProgressBarIcon("collectoil", "isSpriteSmall");
		}
		else if (GetRewardType() == TagEnum.GEMS)
		{
			m_overlay.SetProgressBarIcon("gathercrowns", "isSpriteSmall");
		}
		else if (GetRewardType() == TagEnum.COLLECTIBLE)
		{
			m_overlay.SetProgressBarIcon("gathercollectible", "isSpriteSmall");
		}
	}

	private void OnTickCollecting()
	{
		// Fires once elapsed time reaches the collect time; a collect time of 0 finishes on the
		// first tick.
		if (Main.getTime() - m_startTime >= (double)GetCollectTime())
		{
			FinishCollect();
		}
	}

	private void OnEnterCooldown()
	{
		ec.display.changeState("cooldown");
	}

	private void OnTickCooldown()
	{
		// After 60 seconds the bar is hidden and the hut returns to idle.
		if (Main.getTime() - m_startTime >= (double)GetCooldownTime())
		{
			m_overlay.SetProgressBarActive(false);
			m_stateMachine.nextState = STATE_IDLE;
		}
	}

	private void OnEnterCleaningUp()
	{
		// In replay the entity is not deleted, but it is still removed from the simulation.
		if (!Main.GetInstance().IsInReplay())
		{
			Main.GetInstance().DeleteGameObject(ec);
		}
		Main.GetInstance().RemoveFromSimulation(ec);
	}

	private void OnEnterDecoration()
	{
		// Decoration reuses the cooldown display state.
		ec.display.changeState("cooldown");
	}

	private void OnFadeOutComplete()
	{
		// Runs after SellRuins' fade-out finishes, so the hut leaves the simulation only once it
		// has faded.
		Main.GetInstance().RemoveFromSimulation(ec);
	}
}
