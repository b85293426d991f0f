/*
 * Runs a huntable animal entity through idle, hunting, harvesting and cleaning-up states held by a
 * string-keyed state machine, with its members marked for calls from Lua. StartHunt sends citizens
 * and starts the hunt timer, HasCitizenAttackFinishedHunt wears down health, and Die switches a
 * running hunt to a harvest timer. FinishHunt pays the reward, logs stats and moves to cleanup,
 * where the body fades and is deleted. A gem buy-through jumps straight to FinishHunt. Reward,
 * timings and citizen counts come from a per-age config, and m_startTime is the one timer that
 * each state restarts.
 */
using System;
using System.Collections.Generic;

using BgAnalysis;

using UnityEngine;

using XLua;

[LuaCallCSharp]
public class HuntableHelper : IHelper
{
	/// <summary>
	/// Seconds the body stays after cleanup begins before fading; removal waits a further FADE_TIME
	/// + 1 seconds.
	/// </summary>
	private const float FADE_TIME = 2f;
	/// <summary>
	/// Starting health before the per-age maximum is applied, and also the divisor that turns the
	/// boost percentage into a factor in GetTotalHarvestTime.
	/// </summary>
	private const float MAX_HEALTH = 100f;

	/// <summary>
	/// State names are compared with == as string content and written into saves by GetSaveObject,
	/// so changing any value stops saved animals from loading into that state.
	/// </summary>
	private static string STATE_IDLE = "state_idle";
	private static string STATE_HUNTING = "state_hunting";
	private static string STATE_HARVESTING = "state_harvesting";
	private static string STATE_CLEANING_UP = "cleaning_up";

	private EntityController ec;
	private StateMachine m_stateMachine;
	/// <summary>
	/// Game time when the current phase began. StartHunt sets it for hunting, Die for harvesting
	/// and the cleanup enter handler for the fade countdown.
	/// </summary>
	private double m_startTime;
	private bool m_inSimulation;

	/// <summary>
	/// Compared with NumCitizensConsumed in EveryoneReadyToAttack; StartHunt resets it to zero.
	/// </summary>
	public int numCitizensReadyToAttack;
	private int m_numCitizensAttacked;
	private float m_health;

	private Overlay m_overlay;

	/// <summary>
	/// Guards the cleanup tick so the fade and the delayed delete are scheduled once; Reset clears
	/// it.
	/// </summary>
	private bool m_dieing;

	[LuaCallCSharp]
	public HuntableHelper(EntityController ec)
	{
		m_health = MAX_HEALTH;
		this.ec = ec;

		// Starts in idle with all state handlers registered, so every other member can read
		// m_stateMachine.
		InitStateMachine();
	}

	[LuaCallCSharp]
	public bool CanBeSelected()
	{
		// Reads nextState rather than currentState, so the animal stops being selectable as soon
		// as FinishHunt requests cleanup, before the next tick.
		return m_stateMachine.nextState != STATE_CLEANING_UP;
	}

	[LuaCallCSharp]
	public bool CanBuyThrough()
	{
		// Buy-through is offered only while a hunt or harvest is running; it needs gems at least
		// equal to the job cost.
		if (m_stateMachine.nextState == STATE_HUNTING || m_stateMachine.nextState == STATE_HARVESTING)
		{
			return (ec.GetJobBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS));
		}

		return false;
	}

	[LuaCallCSharp]
	public bool CanHunt()
	{
		// A hunt needs as many free citizens as the current age's config consumes, for example 3
		// available against 2 needed passes.
		return Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed();
	}

	[LuaCallCSharp]
	public HuntableHelperConfig Config()
	{
		return ec.c.huntableHelperConfig;
	}

	[LuaCallCSharp]
	public void Die()
	{
		// The IsDead guard makes repeat calls harmless, including the call from the cleanup enter
		// handler.
		if (!ec.IsDead())
		{
			AudioMgr.Play(ec.entityId, AudioClipAction.Die);
			m_health = 0;
			UpdateHealthBar(0);
			ec.OnDeath();
			ec.ChangeDisplayState(TagEnum.die, TagEnum.n);
			// A kill during a hunt restarts m_startTime so the harvest countdown measures from the
			// moment of death; in other states the state is left as it is.
			if (m_stateMachine.nextState == STATE_HUNTING)
			{
				m_startTime = Main.getTime();
				m_stateMachine.nextState = STATE_HARVESTING;
			}
		}
	}

	[LuaCallCSharp]
	public void DoFreeBuyThrough()
	{
		// Grants the reward with no gem charge and no state guard.
		FinishHunt();
		ParticleEffectsMgr.instance.Play(TagEnum.ageUp, ec);
	}

	[LuaCallCSharp]
	public void DoJobBuyThrough()
	{
		// The cleanup check stops a second charge once the hunt has already finished.
		if (m_stateMachine.nextState != STATE_CLEANING_UP)
		{
			// Balance is read before the charge so the spend event records the pre-purchase gem
			// count.
			int gems = ec.pm.GetTotalStat(TagEnum.GEMS);

			Analytics.Platform.SpendEvent(
				"finish",
				"huntable",
				string.Empty,
				TagEnum.GEMS,
				ec.GetJobBuyThroughCost(),
				Tag.GetStringFromTag(ec.entityId),
				ec.GetLevel(),
				1,
				gems,
				0);

			ec.pm.SimSubtract(TagEnum.GEMS, ec.GetJobBuyThroughCost());

			BackgroundAnalysis.StatisticsResourcesSub(
				TagEnum.GEMS,
				ec.GetJobBuyThroughCost(),
				TagEnum.time);

			FinishHunt();
			ParticleEffectsMgr.instance.Play(TagEnum.ageUp, ec);
			GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(ec.GetJobBuyThroughCost());
		}
	}

	[LuaCallCSharp]
	public bool EveryoneReadyToAttack()
	{
		return numCitizensReadyToAttack >= NumCitizensConsumed();
	}

	[LuaCallCSharp]
	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		// The idle branch and the hunting/harvesting branch are exclusive, so the list gets at
		// most one entry from this method.
		if (m_stateMachine.nextState == STATE_IDLE)
		{
			ActionIconData actionIconData = new ActionIconData
			{
				id = "action_hunt",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_hunt"),
				citizensConsumed = NumCitizensConsumed(),
			};

			// Icon follows the per-age resource: food, gems, or coin for anything else.
			if (m_resourceKey == TagEnum.FOOD)
			{
				actionIconData.icon = "huntfood";
			}
			else if (m_resourceKey == TagEnum.GEMS)
			{
				actionIconData.icon = "huntcrown";
			}
			else
			{
				actionIconData.icon = "huntcoin";
			}

			actionIconData.action = delegate()
			{
				// Goes through the entity rather than this helper; when too few citizens are free,
				// the popup is shown with the available and required counts.
				if (ec.CanHunt())
				{
					ec.StartHunt();
					Main.GetInstance().GameInput.DoUnselect();
				}
				else
				{
					var dialogEvent = Analytics.GetEvent<DialogEvent>();
					dialogEvent.View(
						"worker_finish_popup",
						ec.name,
						ec.GetLevel());

					WinMgr.GetInstance().ShowWorkerFinishPopup(
						Main.GetInstance().citizenManager.GetNumCitizensAvailable(),
						NumCitizensConsumed());
				}
			};

			actionIconDataList.Add(actionIconData);
		}

		if (m_stateMachine.nextState == STATE_HUNTING || m_stateMachine.nextState == STATE_HARVESTING)
		{
			ActionIconData actionIconData = new ActionIconData
			{
				id = "action_finish",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish"),
				icon = "finish",
				cost = ec.GetJobBuyThroughCost(),
				costType = TagEnum.GEMS,
				action = delegate()
				{
					// Affordability is rechecked when tapped because the gem balance may have
					// changed since the list was built.
					if (ec.CanBuyThrough())
					{
						ec.DoBuyThrough();
					}
					else
					{
						WinMgr.GetInstance().NotEnoughCrowns();
					}
				},
			};

			actionIconDataList.Add(actionIconData);
		}
	}

	[LuaCallCSharp]
	public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
	{
		// Adds rows in this order: reward, optional tech and blessing bonus rows for non-gem
		// rewards, hunt time, then one row per trade good.
		float huntTime = GetTotalHuntTime();

		string subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("huntable_reward_label");
		string title = NumericFormatter.ToDelimitedString(m_rewardAmount);

		InfoBarData rewardInfo = new InfoBarData
		{
			subtitle = subtitle,
		};

		// Only stags show the base reward exactly; other animals get a "~" prefix because the paid
		// amount passes through reward variance.
		if (ec.HasTag(TagEnum.stag))
		{
			rewardInfo.title = title;
		}
		else
		{
			rewardInfo.title = "~" + title;
		}

		if (m_resourceKey == TagEnum.GOLD)
		{
			rewardInfo.spriteId = "icon_action_reward_coin";
		}
		else if (m_resourceKey == TagEnum.FOOD)
		{
			rewardInfo.spriteId = "icon_action_reward_food";
		}
		else if (m_resourceKey == TagEnum.GEMS)
		{
			rewardInfo.spriteId = "icon_action_reward_gems";
		}

		infoBarDataList.Add(rewardInfo);

		if (m_resourceKey != TagEnum.GEMS)
		{
			int blessingBonus = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
			int techBonus =
				ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS) +
				ec.pm.GetTotalStat(TagEnum.HUNTING_BONUS);

			if (techBonus > 0)
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("tech_bonus");
				// Bonus shown is a truncated percentage of the base, for example reward 200 with a
				// 15 percent tech bonus shows "+30".
				title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString(m_rewardAmount * techBonus / 100) + UIMarkup.endMarkup;

				InfoBarData techBonusInfo = new InfoBarData
				{
					subtitle = subtitle,
					title = title,
					spriteId = "icon_action_tech_bonus",
				};

				infoBarDataList.Add(techBonusInfo);
			}

			if (blessingBonus > 0)
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("blessing_bonus");
				title = UIMarkup.bonusColor + "+" + NumericFormatter.ToDelimitedString(m_rewardAmount * blessingBonus / 100) + UIMarkup.endMarkup;

				InfoBarData blessingBonusInfo = new InfoBarData
				{
					subtitle = subtitle,
					title = title,
				};

				// The blessing row gets an icon only for food or gold; other resources leave
				// spriteId unset.
				if (m_resourceKey == TagEnum.FOOD)
				{
					blessingBonusInfo.spriteId = "icon_action_reward_food";
				}
				else if (m_resourceKey == TagEnum.GOLD)
				{
					blessingBonusInfo.spriteId = "icon_action_reward_coin";
				}

				infoBarDataList.Add(blessingBonusInfo);
			}
		}

		string timeLabel = Main.GetInstance().miscMessagesMgr.GetWithLoc("huntable_time_label");

		InfoBarData timeInfo = new InfoBarData
		{
			subtitle = timeLabel,
			title = UIMarkup.GetTimeString(huntTime),
			spriteId = "icon_action_time_bonus"
		};

		infoBarDataList.Add(timeInfo);

		TagEnum[] tradeGoodKeys = Collectible.GetTradeGoodKey(ec);

		for (int i = 0; i < tradeGoodKeys.Length; i++)
		{
			// ERROR entries mark slots with no trade good and are skipped.
			if (tradeGoodKeys[i] != TagEnum.ERROR)
			{
				int luckyMarbles = Collectible.GetLuckyMarbles(ec.entityId);

				int totalMarbles = Collectible.GetTotalMarbles(ec.entityId);

				InfoBarData tradeGoodInfo = new InfoBarData
				{
					subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("hunt_reward"),
				};

				int bonusFur = 0;
				int bonusLeather = 0;
				int bonusDiamond = 0;

				if (tradeGoodKeys[i] == TagEnum.collectible_type6)
				{
					bonusFur = ec.pm.GetTotalStat(TagEnum.TECH_FUR_BONUS_VALUE);
				}

				if (tradeGoodKeys[i] == TagEnum.collectible_type5)
				{
					bonusLeather = ec.pm.GetTotalStat(TagEnum.TECH_LEATHER_BONUS_VALUE);
				}

				if (ec.entityId == TagEnum.event_diamond_mine)
				{
					bonusDiamond = ec.pm.GetTotalStat(TagEnum.TECH_DIAMONDMINE_BONUS_VALUE);
				}
				// Shows the maximum marble loot for the player's age plus the fur bonus for type6
				// goods or the leather bonus for type5 goods.
				tradeGoodInfo.title = (
					TradeGoodDropConfig.Get(ec.entityId).GetMarbleLootEntry(Main.GetInstance().pm.GetAge()).maxAmount +
					bonusFur + bonusLeather
					).ToString();
				tradeGoodInfo.spriteId = "icon_action_" + Tag.GetStringFromTag(tradeGoodKeys[i]);

				infoBarDataList.Add(tradeGoodInfo);
			}
		}
	}

	[LuaCallCSharp]
	public void FinishHunt()
	{
		// Hides the harvest bar first because FinishHunt can be reached from hunting, harvesting
		// or a buy-through.
		m_overlay.SetProgressBarActive(false);

		int baseAmount = GetBaseAmount();
		int techAmount = GetTechAmount(baseAmount);
		int boostAmount = GetBoostAmount(baseAmount);

		// Sums the base with truncated percentage bonuses, for example base 200, tech 20 and boost
		// 10 gives 200 + 40 + 20 = 260; gems take no bonus and no variance.
		int rewardAmount = baseAmount + techAmount + boostAmount;
		string rewardText = string.Empty;
		// The bonus colour tag is opened only when some bonus stat is positive, while the end
		// markup is always appended.
		if (HasBonus())
		{
			rewardText += UIMarkup.bonusColor;
		}
		rewardText += NumericFormatter.ToDelimitedString(rewardAmount) + UIMarkup.endMarkup + UIMarkup.GetResourceTextIcon(m_resourceKey);

		if (m_resourceKey == TagEnum.GOLD)
		{
			Util.fireGoldParticles(ec, rewardAmount);
		}
		else if (m_resourceKey == TagEnum.FOOD)
		{
			Util.fireFoodParticles(ec, rewardAmount);
		}

		m_health = 0;
		ec.UpdateHealth(0);
		int oldAmount = ec.pm.GetTotalStat(m_resourceKey);
		int maxAmount = ec.pm.GetTotalMaxStat(m_resourceKey);

		// The capacity warning fires when the new total would meet or exceed the cap; gems never
		// trigger it, and the reward is still added in full below.
		if (rewardAmount + oldAmount >= maxAmount && m_resourceKey != TagEnum.GEMS)
		{
			Util.ResourceCapacityErrorMessage(m_resourceKey);
		}

		Analytics.Platform.EarnEvent(
			"hunt",
			"animal",
			TagEnum.economy.ToString(),
			m_resourceKey,
			rewardAmount,
			baseAmount,
			techAmount,
			boostAmount,
			Tag.GetStringFromTag(ec.entityId),
			ec.pm.GetAge(),
			0,
			1,
			oldAmount,
			maxAmount);

		// The earn event above logs oldAmount read before this add.
		ec.pm.SimAdd(m_resourceKey, rewardAmount);

		BackgroundAnalysis.StatisticsResourcesAdd(
			m_resourceKey,
			rewardAmount,
			ChangeReason.MAP_OUTPUT);

		if (m_resourceKey == TagEnum.GEMS)
		{
			ParticleEffectsMgr.instance.Play(TagEnum.crown_burst, ec);
			Util.PlayParticleResourceAudio(TagEnum.crown_burst, -1);
		}

		Main.GetInstance().citizenManager.StopCitizenJob(ec);

		// Collectible roll happens after the main reward; its analytics event is sent only when
		// the roll yields a positive amount.
		var dice = Collectible.CollectibleRoll(ec, false, true);

		ec.AddBubbleText(rewardText);

		if (dice.Value > 0)
		{
			int totalEarned = ec.pm.GetTotalStat(dice.Key);
			int totalMax = ec.pm.GetTotalMaxStat(TagEnum.COLLECTIBLE);
			Analytics.Platform.EarnEvent(
				"hunt",
				"animal",
				TagEnum.economy.ToString(),
				dice.Key,
				dice.Value,
				dice.Value,
				0,
				0,
				Tag.GetStringFromTag(ec.entityId),
				ec.pm.GetAge(),
				0,
				1,
				totalEarned,
				totalMax);
		}

		// the following is to stop Unity from crashing when the user buys-through the hunt, but not on public sim, but maybe on debug sim (from cheats)
		if (Main.GetInstance().GameInput.isSelected(ec))
		{
			Main.GetInstance().GameInput.DoUnselect(false);
		}

		// Setting cleanup here makes the next tick run the fade and delete sequence, and it makes
		// CanBeSelected and IsJobComplete change at once.
		m_stateMachine.nextState = STATE_CLEANING_UP;
		Main.GetInstance().UpdateEntity(ec);

		RailsMgr.Instance.OnFinishHunt(1);

		// Quest lifetime stats count only after the initial FTUE flag is set. Any non-food
		// resource, gems included, is counted as hunt_gold.
		if (ec.pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0)
		{
			if (m_resourceKey == TagEnum.FOOD)
			{
				QuestMgr.AddLifetimeStat(TagEnum.hunt_food, rewardAmount);
			}
			else
			{
				QuestMgr.AddLifetimeStat(TagEnum.hunt_gold, rewardAmount);
			}

			QuestMgr.AddLifetimeStat(TagEnum.kill_animal, 1);
			QuestMgr.AddLifetimeStat(TagEnum.event_kill_animal, 1);

			// The first matching tag wins in the order deer, boar, rabbit, fox, bear, stag, so
			// each kill adds to at most one species stat.
			if (ec.GetTagComponent().HasTag(TagEnum.deer))
			{
				QuestMgr.AddLifetimeStat(TagEnum.kill_deer, 1);
			}
			else if (ec.GetTagComponent().HasTag(TagEnum.boar))
			{
				QuestMgr.AddLifetimeStat(TagEnum.kill_boar, 1);
			}
			else if (ec.GetTagComponent().HasTag(TagEnum.rabbit))
			{
				QuestMgr.AddLifetimeStat(TagEnum.kill_rabbit, 1);
			}
			else if (ec.GetTagComponent().HasTag(TagEnum.fox))
			{
				QuestMgr.AddLifetimeStat(TagEnum.kill_fox, 1);
			}
			else if (ec.GetTagComponent().HasTag(TagEnum.bear))
			{
				QuestMgr.AddLifetimeStat(TagEnum.kill_bear, 1);
			}
			else if (ec.GetTagComponent().HasTag(TagEnum.stag))
			{
				QuestMgr.AddLifetimeStat(TagEnum.kill_stag, 1);
			}
		}

		if (ec.GetTagComponent().HasTag(TagEnum.stag))
		{
			var huntableSpawners = Main.GetInstance().tagQuery.Get(TagEnum.huntableSpawner);
			// Only the first spawner found gets the stag timer; with none, the miss is logged and
			// the hunt still completes.
			if (huntableSpawners.Count < 1)
			{
				DBG.Log("Trying to set Stag time, but Huntable Spawner not found", DBG.LogSeverity.SEVERE);
			}
			else
			{
				huntableSpawners[0].SetStagTime();
			}
		}

		// Saves after all state and resource changes so a reload sees the finished hunt.
		Main.GetInstance().SavePlayerState();
	}

	[LuaCallCSharp]
	public void FixedUpdate()
	{
		// The state machine advances only here, and only at the home view after
		// OnAddedToSimulation, so hunt and harvest timers do not finish anywhere else.
		if (Main.GetInstance().IsAtPeacefulHome() && m_inSimulation)
		{
			m_stateMachine.Tick();
		}
	}

	private int GetBaseAmount()
	{
		if (m_resourceKey == TagEnum.GEMS)
		{
			return m_rewardAmount;
		}
		// Gems pay the exact configured amount; other resources get Util.AddRewardVariance
		// applied.
		return Util.AddRewardVariance(m_rewardAmount);
	}

	private int GetBoostAmount(int baseAmount)
	{
		if (m_resourceKey == TagEnum.GEMS)
		{
			return 0;
		}

		int boostBonus = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		if (boostBonus > 0)
		{
			// The same truncated boost amount that is returned is also credited to the
			// boost-collected quest stat.
			QuestMgr.AddLifetimeStat(TagEnum.hunter_gather_boost_collected, baseAmount * boostBonus / 100);
		}

		return baseAmount * boostBonus / 100;
	}

	[LuaCallCSharp]
	public double GetHarvestTimeLeft()
	{
		double harvestTime = Main.getTime() - m_startTime;
		double totalHarvestTime = GetTotalHarvestTime();

		// A non-positive total harvest time reports zero time left.
		if (totalHarvestTime <= 0)
		{
			return 0;
		}

		return totalHarvestTime - harvestTime;
	}

	[LuaCallCSharp]
	public float GetHealth()
	{
		return m_health;
	}

	[LuaCallCSharp]
	public Bounds GetJobSite()
	{
		Bounds result = ec.isobody.GetBounds();

		return result;
	}

	[LuaCallCSharp]
	public double GetJobTimeLeft()
	{
		// Measured from m_startTime, so it stays accurate only while hunting; other states reuse
		// that timer.
		return GetTotalHuntTime() - (Main.getTime() - m_startTime);
	}

	[LuaCallCSharp]
	public string GetJobType()
	{
		if (m_stateMachine.nextState == STATE_HARVESTING)
		{
			return "HARVESTING";
		}

		return "HUNTING";
	}

	[LuaCallCSharp]
	public float GetMaxHealth()
	{
		return m_maxHealth;
	}

	[LuaCallCSharp]
	public int GetRewardAmount()
	{
		// Estimates the reward with all bonuses applied to one variance roll, for example 110
		// percent total bonus on a rolled 200 gives 220. FinishHunt rolls variance again, so the
		// paid amount can differ.
		if (m_resourceKey == TagEnum.GEMS)
		{
			return m_rewardAmount;
		}
		int boostBonus = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		int huntingTechBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
		int huntingBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_BONUS);

		int totalBonus = 100 + boostBonus + huntingTechBonus + huntingBonus;
		return Util.AddRewardVariance(m_rewardAmount) * totalBonus / 100;
	}

	[LuaCallCSharp]
	public object GetSaveObject()
	{
		Dictionary<string, object> saveData = new Dictionary<string, object>();

		saveData["nextState"] = m_stateMachine.nextState;
		// Round-trip "R" format in the invariant culture lets LoadObject parse back the exact
		// double.
		saveData["m_startTime"] = m_startTime.ToString("R", System.Globalization.CultureInfo.InvariantCulture);

		return saveData;
	}

	private int GetTechAmount(int baseAmount)
	{
		if (m_resourceKey == TagEnum.GEMS)
		{
			return 0;
		}

		int huntingTech = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
		int huntingTechBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_BONUS);
		int techBonus = huntingTech + huntingTechBonus;

		// Tech percentage is the sum of two stats and is truncated, for example base 33 with 10
		// percent gives 3.
		return baseAmount * techBonus / 100;
	}

	private float GetTotalHarvestTime()
	{
		// While RailsMgr is enabled, harvesting takes a fixed 3 seconds regardless of config or
		// boosts.
		if (RailsMgr.Instance.IsEnabled())
		{
			return 3.0f;
		}

		float totalHarvestTime = m_totalHarvestTime;

		int boostBonus = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		// Boost shortens harvesting by its percentage, for example 60 seconds with a 25 percent
		// boost gives 60 * 75 / 100 = 45.
		totalHarvestTime = (totalHarvestTime * (100 - boostBonus) / MAX_HEALTH);

		// extend the FTUE deers' harvest time (only in FTUEHelper)
		return Mathf.Max(GlobalVars.FtueAnimalsHunterTime, totalHarvestTime);
	}

	[LuaCallCSharp]
	public float GetTotalHuntTime()
	{
		if (RailsMgr.Instance.IsEnabled())
		{
			return GlobalVars.FTUEHuntTime;
		}

		return m_totalHuntTime;
	}

	bool HasBonus()
	{
		if (m_resourceKey == TagEnum.GEMS)
		{
			return false;
		}
		int boostBonus = ec.pm.GetTotalStat(TagEnum.boost_hunting_gathering);
		int huntingTechBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_AND_GATHERING_BONUS);
		int huntingBonus = ec.pm.GetTotalStat(TagEnum.HUNTING_BONUS);

		// Any positive boost, tech or hunting stat counts as a bonus; used only for colouring the
		// reward text.
		return (boostBonus + huntingTechBonus + huntingBonus) > 0;
	}

	[LuaCallCSharp]
	public bool HasCitizenAttackFinishedHunt(int damage)
	{
		bool hasCitizenAttackFinishedHunt = false;

		// A dead animal reports the hunt finished without taking damage, and a fleeing animal
		// takes no damage and returns false.
		if (!ec.IsDead())
		{
			if (!ec.IsFleeing())
			{

				m_numCitizensAttacked++;
				// Health goes down by damage and is clamped at zero, for example 100 takes hits of
				// 40, 40, 40 to 60, 20, then 0, with only the last hit returning true.
				m_health -= damage;
				if (m_health <= 0)
				{
					m_health = 0;
					hasCitizenAttackFinishedHunt = true;
				}
				else
				{
					AudioMgr.Play(ec.entityId, AudioClipAction.Hurt);
				}

				UpdateHealthBar(0);
			}
			return hasCitizenAttackFinishedHunt;
		}
		else
		{
			return true;
		}
	}

	[LuaCallCSharp]
	public void InitOnceOnCreateNew()
	{
		// Must run before harvesting or FinishHunt, which both use m_overlay.
		m_overlay = ec.GetOverlayComponent();
	}

	private void InitStateMachine()
	{
		m_stateMachine = new StateMachine();
		// Both current and next state are set so the first tick sees no pending change and runs no
		// enter handler for idle.
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
		m_stateMachine.register(STATE_IDLE);

		m_stateMachine.register(
			STATE_HUNTING,
			StateMachine.ON_ENTER,
			delegate()
			{
			});

		m_stateMachine.register(
			STATE_HUNTING,
			StateMachine.ON_TICK,
			delegate()
			{
				// Hunt time running out finishes the hunt directly, skipping harvest, if citizens
				// have not killed the animal.
				if ((Main.getTime() - m_startTime) >= GetTotalHuntTime())
				{
					FinishHunt();
				}
			});

		m_stateMachine.register(
			STATE_HARVESTING,
			StateMachine.ON_ENTER,
			delegate()
			{
				// Re-applies the dead pose and progress bar on entry, which also restores them
				// after LoadObject re-enters a saved harvesting state.
				ec.ChangeDisplayState(TagEnum.die, TagEnum.n);
				m_overlay.SetProgressBarActive(true);
				m_overlay.SetProgressBarWorkers(ec);

				if (m_resourceKey == TagEnum.FOOD)
				{
					m_overlay.SetProgressBarIcon("huntfood", "isSpriteSmall");
				}
				else if (m_resourceKey == TagEnum.GEMS)
				{
					m_overlay.SetProgressBarIcon("huntcrown", "isSpriteSmall");
				}
				else
				{
					m_overlay.SetProgressBarIcon("huntcoin", "isSpriteSmall");
				}
				Main.GetInstance().UpdateEntity(ec);
			});

		m_stateMachine.register(
			STATE_HARVESTING,
			StateMachine.ON_TICK,
			delegate()
			{
				if ((Main.getTime() - m_startTime) >= GetTotalHarvestTime())
				{
					FinishHunt();
				}
			});

		m_stateMachine.register(
			STATE_CLEANING_UP,
			StateMachine.ON_ENTER,
			delegate()
			{
				// Makes sure the death pose and Die side effects happen when cleanup is reached
				// without a kill, such as a timeout or buy-through.
				if (ec.display.GetState() != "die")
				{
					Die();
				}
				// Restarts the shared timer so the FADE_TIME wait counts from entering cleanup.
				m_startTime = Main.getTime();
			});

		m_stateMachine.register(
			STATE_CLEANING_UP,
			StateMachine.ON_TICK,
			delegate()
			{
				if ((Main.getTime() - m_startTime) >= FADE_TIME && !m_dieing)
				{
					m_dieing = true;
					ec.display.HideShadow();
					ec.display.FadeOut(
						delegate()
						{
						});
					// Deletes one second after the fade duration, giving the fade time to complete
					// before the object is removed.
					Util.WaitSeconds(
						FADE_TIME + 1,
						delegate()
						{
							Main.GetInstance().RemoveFromSimulation(ec);
							Main.GetInstance().DeleteGameObject(ec);
						});
				}
			});
	}

	[LuaCallCSharp]
	public bool IsJobComplete()
	{
		// True for idle as well as cleanup, so an animal that was never hunted also counts as
		// complete.
		return (
			m_stateMachine.nextState != STATE_HUNTING &&
			m_stateMachine.nextState != STATE_HARVESTING);
	}

	[LuaCallCSharp]
	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveData = obj as Dictionary<string, object>;

		// The saved start time is a string in the invariant culture (older saves may carry a
		// decimal comma), so it is parsed back to a double; a missing key or non-dictionary input
		// throws.
		m_stateMachine.nextState = (string)saveData["nextState"];
		m_startTime = double.Parse(((string)saveData["m_startTime"]).Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

		// A saved "empty" state is mapped to idle.
		if (m_stateMachine.nextState == "empty")
		{
			m_stateMachine.nextState = STATE_IDLE;
		}

		// Runs the enter handler for the restored state, so a loaded harvest rebuilds its overlay.
		m_stateMachine.ReenterCurrentState();
	}

	[LuaCallCSharp]
	public int NumCitizensConsumed()
	{
		return m_numCitizensConsumed;
	}

	[LuaCallCSharp]
	public void OnAddedToSimulation()
	{
		// Uses the per-age max health, not the MAX_HEALTH constant set in the constructor.
		m_health = GetMaxHealth();
		m_numCitizensAttacked = 0;
		m_inSimulation = true;

		UpdateDisplay();
	}

	[LuaCallCSharp]
	public void OnEnterJobState()
	{
		// Checks currentState, so the three-particle burst plays only once the harvest state has
		// actually been entered; any non-gold resource, gems included, uses food particles.
		if (m_stateMachine.currentState == STATE_HARVESTING &&
			Main.GetInstance().IsAtPeacefulHome())
		{
			if (m_resourceKey == TagEnum.GOLD)
			{
				Util.fireGoldParticles(ec, 3);
			}
			else
			{
				Util.fireFoodParticles(ec, 3);
			}
		}
	}

	[LuaCallCSharp]
	public void OnNewWorldWakeup()
	{
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			// A saved hunt resumes its citizen job; idle animals are moved to a random point in
			// the expansion area, except FTUE deer, which are placed at the origin.
			if (m_stateMachine.nextState == STATE_HUNTING)
			{
				Main.GetInstance().citizenManager.ContinueCitizenJob(ec);
			}
			else if (m_stateMachine.nextState == STATE_IDLE)
			{
				if (!Tag.HasTag(ec, TagEnum.FTUE_deer1) && !Tag.HasTag(ec, TagEnum.FTUE_deer))
				{
					ec.ForcePosition(Util.GetRandomPointInExpansionArea());
				}
				else
				{
					ec.ForcePosition(Vector3.zero);
				}
			}
		}
	}

	[LuaCallCSharp]
	public void OnRemovedFromSimulation()
	{
	}

	[LuaCallCSharp]
	public void Reset()
	{
		m_dieing = false;

		// Sets both states directly so no enter handler runs for the reset.
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
	}

	[LuaCallCSharp]
	public void StartHunt()
	{
		// Clears the ready count so EveryoneReadyToAttack waits for the new party.
		numCitizensReadyToAttack = 0;

		Main.GetInstance().citizenManager.StartCitizenJob(ec);

		m_startTime = Main.getTime();
		m_stateMachine.nextState = STATE_HUNTING;

		// Health is restored to the per-age maximum before the entity is refreshed so the bar
		// shows full.
		m_health = GetMaxHealth(); ;
		ec.UpdateHealth(0);
		Main.GetInstance().UpdateEntity(ec);
	}

	[LuaCallCSharp]
	public void Update()
	{
		if (m_stateMachine != null)
		{
			// Per-frame display follows currentState: the harvest bar during harvesting, the
			// health bar during hunting, nothing otherwise.
			if (m_stateMachine.currentState == STATE_HARVESTING)
			{
				UpdateProgressBar();
			}
			else if (m_stateMachine.currentState == STATE_HUNTING)
			{
				UpdateHealthBar(0);
			}
		}
	}

	[LuaCallCSharp]
	public void UpdateDisplay()
	{
	}

	void UpdateHealthBar(float delta)
	{
		ec.UpdateHealth(delta);
	}

	void UpdateProgressBar()
	{
		double harvestTime = Main.getTime() - m_startTime;
		double totalHarvestTime = GetTotalHarvestTime();

		if (totalHarvestTime > 0)
		{
			// Slider fraction is clamped at 1, for example 30 seconds into a 45 second harvest
			// gives about 0.67.
			m_overlay.UpdateProgressBarSlider((float)(Math.Min(harvestTime, totalHarvestTime)/totalHarvestTime));
			m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(GetHarvestTimeLeft()));
		}
	}

	[LuaCallCSharp]
	public int m_maxHealth
	{
		get
		{
			// Every per-age property indexes configsByAge with the 1-based entity age, so age 1
			// reads entry 0 and an age outside the table throws.
			return Config().configsByAge[ec.GetAge() - 1].maxHealth;
		}
	}

	[LuaCallCSharp]
	public int m_numCitizensConsumed
	{
		get
		{
			return Config().configsByAge[ec.GetAge() - 1].numCitizensConsumed;
		}
	}

	[LuaCallCSharp]
	public TagEnum m_resourceKey
	{
		get
		{
			return Config().configsByAge[ec.GetAge() - 1].resourceKey;
		}
	}

	[LuaCallCSharp]
	public int m_rewardAmount
	{
		get
		{
			return Config().configsByAge[ec.GetAge() - 1].rewardAmount;
		}
	}

	[LuaCallCSharp]
	public float m_totalHarvestTime
	{
		get
		{
			return Config().configsByAge[ec.GetAge() - 1].totalHarvestTime;
		}
	}

	[LuaCallCSharp]
	public float m_totalHuntTime
	{
		get
		{
			return Config().configsByAge[ec.GetAge() - 1].totalHuntTime;
		}
	}
}
