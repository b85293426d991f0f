/*
 * Runs the clearing of one expansion entity through three states: idle, clearing, and finished
 * clearing. StartClear charges the ramping cost, records the amount paid and the start time, fixes
 * the clear index, and requests the clearing state. Each tick of that state compares elapsed game
 * time with GetRampingTime; tagged forests then finish at once, and others wait in
 * finished-clearing until harvested. FinishClear spawns the tier's objects inside the entity's
 * base bounds, grants rewards and discount refunds, increments the purchased counter and removes
 * the entity. Cost and duration ramp with purchased expansions plus expansions being cleared that
 * started no later than this one.
 */
using static Analytics;
using BgAnalysis;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpansionHelper : IHelper
{
	/// <summary>
	/// Same literal values that the static constructor writes into both coefficient sets.
	/// </summary>
	private const int FAKE_RANDOM = 123456789;

	private const uint XOR1 = 3957531047u;

	private const uint XOR2 = 1105523249u;

	/// <summary>
	/// Shared by every instance and passed by ref to each Get and Set of m_paid.
	/// </summary>
	private static FuzzingCoefficients paidCoefficients;

	/// <summary>
	/// Shared by every instance for both the start time and m_currentExpansions.
	/// </summary>
	private static FuzzingCoefficients currentCoefficients;

	private EntityController ec;

	/// <summary>
	/// State names are compared with string ==, which in C# compares values, so saved strings
	/// restored in LoadObject match these.
	/// </summary>
	public static string STATE_IDLE;

	public static string STATE_CLEARING;

	public static string STATE_FINISHED_CLEARING;

	private StateMachine m_stateMachine;

	/// <summary>
	/// Start of the running clear in Main.getTime() units; the property setter casts to long, so
	/// 12.7 is stored as 12. A value of 0 makes the ramping loops compare other clears against the
	/// current time instead.
	/// </summary>
	private FuzzedLong fuzzedStartTime;

	/// <summary>
	/// Amount charged when the clear started, used by GetRefund; zeroed on cancel.
	/// </summary>
	private FuzzedInt m_paid;

	/// <summary>
	/// Clear index fixed when a timed clear starts; 0 makes GetRampingTime recompute the index
	/// live.
	/// </summary>
	private FuzzedInt m_currentExpansions;

	private Overlay m_overlay;

	private GuitarPickController m_guitarPick;

	private double m_startTime
	{
		get
		{
			return (double)fuzzedStartTime.Get(ref currentCoefficients);
		}
		set
		{
			fuzzedStartTime.Set(ref currentCoefficients, (long)value);
		}
	}

	/// <summary>
	/// The state machine has no states and m_overlay is null until InitOnceOnCreateNew runs.
	/// </summary>
	public ExpansionHelper(EntityController ec)
	{
		fuzzedStartTime = FuzzedLong.Create(ref currentCoefficients, 0L);
		this.ec = ec;
		m_stateMachine = new StateMachine();
		m_stateMachine.profilerId = base.GetType().ToString();
		m_paid = FuzzedInt.Create(ref paidCoefficients, 0);
		m_currentExpansions = FuzzedInt.Create(ref currentCoefficients, 0);
	}

	static ExpansionHelper()
	{
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 3957531047u;
		fuzzingCoefficients.xor2 = 1105523249u;
		paidCoefficients = fuzzingCoefficients;
		FuzzingCoefficients fuzzingCoefficients2 = default(FuzzingCoefficients);
		fuzzingCoefficients2.random = 123456789;
		fuzzingCoefficients2.xor1 = 3957531047u;
		fuzzingCoefficients2.xor2 = 1105523249u;
		currentCoefficients = fuzzingCoefficients2;
		STATE_IDLE = "state_idle";
		STATE_CLEARING = "state_clearing";
		STATE_FINISHED_CLEARING = "state_finished_clearing";
	}

	/// <summary>
	/// Gems equal to the cost are enough; outside the clearing state this is always false.
	/// </summary>
	public bool CanBuyThrough()
	{
		return m_stateMachine.currentState == STATE_CLEARING && ec.GetJobBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS);
	}

	/// <summary>
	/// GetRefund reads m_paid and the time left, so every refund call must come before m_startTime
	/// and m_paid are zeroed below; the spend event logs the refund as a negative amount.
	/// </summary>
	private void CancelClear()
	{
		int heldAmount = ec.pm.GetTotalStat(GetRefund().Key);
		int maxAmount = ec.pm.GetTotalMaxStat(GetRefund().Key);
		Platform.SpendEvent("clear", "expansion_item", string.Empty, GetRefund().Key, -GetRefund().Value, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), -1, heldAmount, maxAmount, null);
		ec.pm.SimAdd(GetRefund().Key, GetRefund().Value);
		BackgroundAnalysis.StatisticsResourcesAdd(GetRefund().Key, GetRefund().Value, ChangeReason.CANCEL);
		m_startTime = 0.0;
		m_paid.Set(ref paidCoefficients, 0);
		m_stateMachine.nextState = STATE_IDLE;
		m_overlay.SetProgressBarActive(false);
		Main.GetInstance().citizenManager.StopCitizenJob(ec);
		ec.CancelCurrentSpeedUpRequest();
		ec.ResetTends();
		Main.GetInstance().UpdateEntity(ec);
		Main.GetInstance().SavePlayerState();
	}

	/// <summary>
	/// Clears in progress count against the age limit: with limit 5 and 3 purchased, one running
	/// clear gives 4 &lt; 5 and passes, two give 5 &lt; 5 and fail. ageLimits is indexed by age -
	/// 1, so age 1 reads entry 0.
	/// </summary>
	public bool CanClear()
	{
		return Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed() && ec.pm.GetTotalStat(GetRampingCostType()) >= GetRampingCostAmount() && ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED) + GetNumExpansionsBeingCleared() < Main.gameConfig.expansions.ageLimits[ec.pm.GetAge() - 1].Get(ref ExpansionsConfig.ageLimitCoefficients);
	}

	public bool CanHarvest()
	{
		if (!Main.GetInstance().IsAtPeacefulHome())
		{
			return false;
		}
		return m_stateMachine.currentState == STATE_FINISHED_CLEARING;
	}

	/// <summary>
	/// Finishes without charging anything; the citizen job is stopped before the entity is removed.
	/// </summary>
	public void DoFreeBuyThrough()
	{
		Main.GetInstance().citizenManager.StopCitizenJob(ec);
		FinishClear();
	}

	public void DoJobBuyThrough()
	{
		// Gems held are captured before the subtraction, so the spend event logs the balance
		// before spending.
		int gemsHeld = ec.pm.GetTotalStat(TagEnum.GEMS);
		Platform.SpendEvent("finish", "expansion_item", string.Empty, TagEnum.GEMS, ec.GetJobBuyThroughCost(), Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 1, gemsHeld, 0, null);
		ec.pm.SimSubtract(TagEnum.GEMS, ec.GetJobBuyThroughCost());
		Main.GetInstance().citizenManager.StopCitizenJob(ec);
		FinishClear();
		GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(ec.GetJobBuyThroughCost());
		BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, ec.GetJobBuyThroughCost(), TagEnum.time);
	}

	/// <summary>
	/// Creates the pick lazily on first use and keeps it for later enables and disables.
	/// </summary>
	private void EnsureGuitarPick()
	{
		if (m_guitarPick == null)
		{
			m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Expansion);
		}
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		// Actions appear when rails are off, when rails have no current step, or when that step
		// allows expansion actions. Idle offers clear; clearing offers finish, plus cancel when
		// rails are off.
		if (!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.CurrentStep() == null || RailsMgr.Instance.CurrentStep().config.tags.Contains(TagEnum.allow_expansion_actions))
		{
			if (m_stateMachine.currentState == STATE_IDLE)
			{
				ActionIconData clearIcon = new ActionIconData
				{
					id = "action_clear",
					title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_clear"),
					cost = GetRampingCostAmount(),
					costType = GetRampingCostType(),
					citizensConsumed = NumCitizensConsumed(),
					icon = "clear",
					action = delegate
					{
						WinMgr.GetInstance().ShowClearExpansionWin(ec);
					}
				};
				actionIconDataList.Add(clearIcon);
			}
			if (m_stateMachine.currentState == STATE_CLEARING)
			{
				ActionIconData finishIcon = new ActionIconData
				{
					id = "action_finish",
					title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish"),
					cost = ec.GetJobBuyThroughCost(),
					costType = TagEnum.GEMS,
					icon = "finish",
					action = delegate
					{
						// Goes through the entity's own buy-through check and action, not directly
						// through this helper's methods.
						if (ec.CanBuyThrough())
						{
							ec.DoBuyThrough();
						}
						else
						{
							WinMgr.GetInstance().NotEnoughCrowns();
						}
					}
				};
				actionIconDataList.Add(finishIcon);
				if (!RailsMgr.Instance.IsEnabled())
				{
					ActionIconData cancelIcon = new ActionIconData
					{
						id = "action_cancel",
						title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel"),
						icon = "cancel",
						action = delegate
						{
							string messageKey = "popup_expansion_refund_half";
							// Elapsed is the full duration minus the time left: with 600 s total
							// and 580 s left, 20 s have passed, and the full-refund text is shown
							// if that is under the buffer.
							double elapsed = GetRampingTime(0) - GetJobTimeLeft();
							if (elapsed < GlobalVars.FREE_CANCEL_BUFFER)
							{
								messageKey = "popup_expansion_refund_full";
							}
							string popupTitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
							string popupBody = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(messageKey), NumericFormatter.ToDelimitedString(GetRefund().Value), UIMarkup.GetResourceTextIcon(GetRefund().Key));
							// The popup times out one second before the clear ends. The confirm
							// callback checks the state again because the clear may have finished
							// while the popup was open.
							WinMgr.GetInstance().ShowYesNoPopup(popupTitle, popupBody, true, (float)ec.GetJobTimeLeft() - 1f, delegate
							{
								if (m_stateMachine.currentState == STATE_CLEARING)
								{
									CancelClear();
								}
							});
						}
					};
					actionIconDataList.Add(cancelIcon);
				}
			}
		}
	}

	/// <summary>
	/// Spawning and the discount both use GetTier, which reads the purchased count, so they run
	/// before the counter is incremented; the entity is deleted only after its bounds have been
	/// used.
	/// </summary>
	public void FinishClear()
	{
		AudioMgr.Play(TagEnum.forest_cleared);
		ParticleEffectsMgr.instance.Play(TagEnum.forest_clear, ec);
		m_overlay.SetProgressBarActive(false);
		SpawnObjects(ec.isobody.GetBaseBounds());
		ec.CancelCurrentSpeedUpRequest();
		int discountPercent = ec.pm.GetTotalStat(TagEnum.EXPANSION_COST_DISCOUNT);
		if (discountPercent > 0)
		{
			// Discount is a whole percent of the tier's base cost with integer division: base 1000
			// and 15 percent refund 150, and base 999 at 15 percent gives 149.
			int discountRefund = ExpansionsConfig.GetRampingCost(GetTier()).amount.Get(ref ExpansionCost.amountCoefficients) * discountPercent / 100;
			GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("expansion_refund"), discountRefund, UIMarkup.GetResourceTextIcon(GetRampingCostType())));
			ec.pm.SimAdd(GetRampingCostType(), discountRefund);
			BackgroundAnalysis.StatisticsResourcesAdd(GetRampingCostType(), discountRefund, ChangeReason.MAP_OUTPUT);
		}
		ec.pm.SimAdd(TagEnum.EXPANSIONS_PURCHASED, 1);
		BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.EXPANSIONS_PURCHASED, 1, GETRESON.NONE);
		RailsMgr.Instance.OnFinishClear(1);
		// The lifetime quest stat is counted only after the initial first-time flow has been
		// marked finished.
		if (ec.pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0)
		{
			QuestMgr.AddLifetimeStat(TagEnum.clear_forest, 1);
		}
		if (m_guitarPick != null)
		{
			Util.DisableGameObject(m_guitarPick.gameObject);
		}
		Main.GetInstance().DeleteGameObject(ec);
		Main.GetInstance().RemoveFromSimulation(ec);
		Main.GetInstance().SavePlayerState();
		// Runs after this entity is removed, so the remaining expansions redraw without their
		// outer layer.
		foreach (EntityController expansion in Main.GetInstance().tagQuery.Get(TagEnum.expansion))
		{
			expansion.HideOuterLayer();
		}
	}

	/// <summary>
	/// Away from the peaceful home the machine does not tick, but game time keeps running, so the
	/// next tick at home finishes any clear that is overdue.
	/// </summary>
	public void FixedUpdate()
	{
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			m_stateMachine.Tick();
		}
	}

	/// <summary>
	/// Age is one-based: age 1 reads ageLimits[0].
	/// </summary>
	public int GetAgeLimit(int age)
	{
		return Main.gameConfig.expansions.ageLimits[age - 1].Get(ref ExpansionsConfig.ageLimitCoefficients);
	}

	public Bounds GetJobSite()
	{
		return ec.isobody.GetBounds();
	}

	public double GetJobStartTime()
	{
		return m_startTime;
	}

	/// <summary>
	/// Becomes negative once overdue: 600 s total, started at 1000, now 1700 gives -100.
	/// </summary>
	public double GetJobTimeLeft()
	{
		double elapsed = Main.getTime() - m_startTime;
		return GetRampingTime() - elapsed;
	}

	public string GetJobType()
	{
		return "CLEARING";
	}

	public LocalNotification GetLocalNotification()
	{
		return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_expansion_title"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_expansion_body"), ec.GetDisplayName()), GetJobTimeLeft());
	}

	public double GetNextClearTime()
	{
		// Counts the next clear as purchased plus all in-progress clears plus one; ramping entries
		// are one-based here, so entry clearNumber-1 is used, falling back to the max time past the table.
		// Config times are minutes, returned as seconds.
		int clearNumber = ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED) + GetNumExpansionsBeingCleared();
		clearNumber++;
		double minutes;
		if (ExpansionsConfig.GetNumRampingCosts() >= clearNumber)
		{
			minutes = ExpansionsConfig.GetRampingCost(clearNumber - 1).time;
		}
		else
		{
			minutes = GetRampingTimeMax();
		}
		return minutes * 60.0;
	}

	/// <summary>
	/// Counts every expansion in clearing or finished-clearing, including this one when it
	/// qualifies.
	/// </summary>
	public int GetNumExpansionsBeingCleared()
	{
		int count = 0;
		foreach (EntityController expansion in Main.GetInstance().tagQuery.Get(TagEnum.expansion))
		{
			if (expansion.IsBeingCleared())
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Index is purchased plus clears that started no later than this one, or no later than now if
	/// this one has not started: 4 purchased and two earlier clears read entry 6. The result then
	/// passes through the buffer manager for this entity id.
	/// </summary>
	public int GetRampingCostAmount()
	{
		int costIndex = ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED);
		int startedClears = 0;
		foreach (EntityController expansion in Main.GetInstance().tagQuery.Get(TagEnum.expansion))
		{
			if (expansion.IsBeingCleared() && expansion.GetJobStartTime() <= ((m_startTime != 0.0) ? m_startTime : Main.getTime()))
			{
				startedClears++;
			}
		}
		costIndex += startedClears;
		int amount;
		// Unlike the time lookup, cost uses index costIndex directly and falls back to the max cost once
		// costIndex reaches the table size.
		if (ExpansionsConfig.GetNumRampingCosts() > costIndex)
		{
			amount = ExpansionsConfig.GetRampingCost(costIndex).amount.Get(ref ExpansionCost.amountCoefficients);
		}
		else
		{
			amount = GetRampingCostMaxAmount();
		}
		return Singleton<BufferHelpManger>.Instance.GetBufferValue(amount, ec.entityId, BufferType.resource);
	}

	private int GetRampingCostMaxAmount()
	{
		return ExpansionsConfig.GetMaxRampingCost().amount.Get(ref ExpansionCost.amountCoefficients);
	}

	private TagEnum GetRampingCostMaxType()
	{
		return ExpansionsConfig.GetMaxRampingCost().resource;
	}

	public TagEnum GetRampingCostType()
	{
		// Uses the purchased count as the index, the tier the amount is read from, without a bounds
		// check, unlike the amount and time lookups.
		int purchased = ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED);
		return ExpansionsConfig.GetRampingCost(purchased).resource;
	}

	/// <summary>
	/// rampingOffset shifts the computed clear number before the table lookup; callers in this
	/// class pass 0.
	/// </summary>
	public double GetRampingTime(int rampingOffset = 0)
	{
		double minutes;
		int clearNumber;
		// A stored index of 0 reads the same as no stored index, so such a clear keeps recomputing
		// the index live.
		if (m_currentExpansions.Get(ref currentCoefficients) == 0)
		{
			clearNumber = ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED);
			int startedClears = 0;
			foreach (EntityController expansion in Main.GetInstance().tagQuery.Get(TagEnum.expansion))
			{
				if (expansion.IsBeingCleared() && expansion.GetJobStartTime() <= ((m_startTime != 0.0) ? m_startTime : Main.getTime()))
				{
					startedClears++;
				}
			}
			clearNumber += startedClears;
		}
		else
		{
			clearNumber = m_currentExpansions.Get(ref currentCoefficients);
		}
		clearNumber += rampingOffset;
		// One-based: with 3 table entries, clearNumber of 3 reads entry 2 and clearNumber of 4 uses the max
		// time. Result is in seconds.
		if (ExpansionsConfig.GetNumRampingCosts() >= clearNumber)
		{
			minutes = ExpansionsConfig.GetRampingCost(clearNumber - 1).time;
		}
		else
		{
			minutes = GetRampingTimeMax();
		}
		return minutes * 60.0;
	}

	private double GetRampingTimeMax()
	{
		return ExpansionsConfig.GetMaxRampingCost().time;
	}

	/// <summary>
	/// Integer halving: 501 paid refunds 250, unless elapsed time is under the free-cancel buffer,
	/// in which case all 501 is refunded. The resource type comes from the current purchased count.
	/// </summary>
	public KeyValuePair<TagEnum, int> GetRefund()
	{
		int divisor = 2;
		double elapsed = GetRampingTime() - GetJobTimeLeft();
		if (elapsed < GlobalVars.FREE_CANCEL_BUFFER)
		{
			divisor = 1;
		}
		return new KeyValuePair<TagEnum, int>(GetRampingCostType(), m_paid.Get(ref paidCoefficients) / divisor);
	}

	/// <summary>
	/// Every value is stored as a string, and the requested next state is saved rather than the
	/// current one.
	/// </summary>
	public object GetSaveObject()
	{
		Dictionary<string, object> saveData = new Dictionary<string, object>();
		saveData["nextState"] = m_stateMachine.nextState;
		saveData["m_startTime"] = m_startTime.ToString();
		saveData["m_paid"] = m_paid.Get(ref paidCoefficients).ToString();
		saveData["m_currentExpansions"] = m_currentExpansions.Get(ref currentCoefficients).ToString();
		return saveData;
	}

	/// <summary>
	/// Returns the purchased count capped at 38: 0 gives 0, 5 gives 5, and 50 gives 38.
	/// </summary>
	private int GetTier()
	{
		int result = 0;
		int purchased = ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED);
		switch (purchased)
		{
		case 0:
			result = 0;
			break;
		case 1:
			result = 1;
			break;
		default:
			result = ((purchased < 38) ? purchased : 38);
			break;
		}
		return result;
	}

	/// <summary>
	/// Notifications are offered only after the initial first-time flow is finished and while a
	/// clear is requested.
	/// </summary>
	public bool HasLocalNotification()
	{
		if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) < 1)
		{
			return false;
		}
		return m_stateMachine.nextState == STATE_CLEARING;
	}

	/// <summary>
	/// Must run before any state change, CancelClear or FinishClear, since they use m_overlay and
	/// the registered handlers.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		m_overlay = ec.GetOverlayComponent();
		m_stateMachine.register(STATE_IDLE);
		m_stateMachine.register(STATE_CLEARING, StateMachine.ON_ENTER, delegate
		{
			m_overlay.SetProgressBarActive(true);
			m_overlay.SetProgressBarWorkers(ec);
			m_overlay.SetProgressBarIcon("clear", "isSpriteSmall");
		});
		m_stateMachine.register(STATE_CLEARING, StateMachine.ON_TICK, delegate
		{
			if (Main.getTime() - m_startTime >= GetRampingTime())
			{
				// Entities tagged ftue_forest skip the harvest wait and are removed right away.
				if (ec.GetTagComponent().HasTag(TagEnum.ftue_forest))
				{
					FinishClear();
					Main.GetInstance().citizenManager.StopCitizenJob(ec);
				}
				else
				{
					m_stateMachine.nextState = STATE_FINISHED_CLEARING;
					Main.GetInstance().citizenManager.StopCitizenJob(ec);
					Main.GetInstance().UpdateEntity(ec);
				}
			}
		});
		m_stateMachine.register(STATE_CLEARING, StateMachine.ON_EXIT, delegate
		{
			m_overlay.SetProgressBarActive(false);
		});
		m_stateMachine.register(STATE_FINISHED_CLEARING, StateMachine.ON_ENTER, delegate
		{
			// The pick is shown only if the state is entered at the peaceful home.
			if (Main.GetInstance().IsAtPeacefulHome())
			{
				EnsureGuitarPick();
				Util.EnableGameObject(m_guitarPick.gameObject);
			}
		});
	}

	public bool IsBeingCleared()
	{
		// Uses nextState, so it reflects the most recently requested state; a missing machine
		// counts as not clearing.
		if (m_stateMachine == null || (!(m_stateMachine.nextState == STATE_CLEARING) && !(m_stateMachine.nextState == STATE_FINISHED_CLEARING)))
		{
			return false;
		}
		return true;
	}

	public bool IsJobComplete()
	{
		// Also true in the idle state, not only after a finish.
		return m_stateMachine.currentState != STATE_CLEARING;
	}

	/// <summary>
	/// Returns true for an empty list; any bounds overlap with an already placed entity rejects the
	/// spot.
	/// </summary>
	private bool IsValidPosition(EntityController go, List<EntityController> positionedObjects)
	{
		foreach (EntityController positionedObject in positionedObjects)
		{
			Bounds bounds = positionedObject.GetBounds();
			if (bounds.Intersects(go.GetBounds()))
			{
				return false;
			}
		}
		return true;
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveData = obj as Dictionary<string, object>;
		// The saved value "empty" is mapped to idle before the state is entered again.
		m_stateMachine.nextState = (string)saveData["nextState"];
		if (m_stateMachine.nextState == "empty")
		{
			m_stateMachine.nextState = STATE_IDLE;
		}
		m_stateMachine.ReenterCurrentState();
		m_startTime = double.Parse((string)saveData["m_startTime"]);
		// Saves without m_paid restore 0, so cancelling such a clear refunds nothing; a missing
		// m_currentExpansions leaves the current value unchanged.
		if (saveData.ContainsKey("m_paid"))
		{
			m_paid.Set(ref paidCoefficients, int.Parse((string)saveData["m_paid"]));
		}
		else
		{
			m_paid.Set(ref paidCoefficients, 0);
		}
		if (saveData.ContainsKey("m_currentExpansions"))
		{
			m_currentExpansions.Set(ref currentCoefficients, Convert.ToInt32(saveData["m_currentExpansions"]));
		}
	}

	public int NumCitizensConsumed()
	{
		return Main.gameConfig.expansions.citizenCost;
	}

	public void OnAddedToSimulation()
	{
	}

	public void OnNewWorldWakeup()
	{
		// The citizen job resumes only if the clear is still running at home and not yet overdue.
		if (Main.GetInstance().IsAtPeacefulHome() && m_stateMachine.nextState == STATE_CLEARING && Main.getTime() - m_startTime < GetRampingTime())
		{
			Main.GetInstance().citizenManager.ContinueCitizenJob(ec);
		}
	}

	/// <summary>
	/// Sets both states directly and clears the stored index, so the next timing lookup computes it
	/// live.
	/// </summary>
	public void Reset()
	{
		m_stateMachine.currentState = (m_stateMachine.nextState = STATE_IDLE);
		m_currentExpansions.Set(ref currentCoefficients, 0);
		if (m_guitarPick != null)
		{
			Util.DisableGameObject(m_guitarPick.gameObject);
		}
	}

	public bool ShouldHarvestOnTap()
	{
		if (!Main.GetInstance().IsAtPeacefulHome())
		{
			return false;
		}
		return m_stateMachine.currentState == STATE_FINISHED_CLEARING;
	}

	/// <summary>
	/// Places each spawned entity by random tries, then by a grid scan for non-hunters, then at the
	/// last random spot even if it overlaps; placed entities block later ones.
	/// </summary>
	public void SpawnObjects(Bounds spawnBounds)
	{
		int tier = GetTier();
		List<EntityController> spawned = new List<EntityController>();
		List<EntityController> placed = new List<EntityController>();
		ExpansionClearConfig expansionClear = Main.gameConfig.expansions.GetExpansionClear(tier);
		foreach (TagEnum objectType in expansionClear.objectsSpawned)
		{
			EntityController entity = GameObjectFactory.CreateEntityByConfig(objectType, ec.pm);
			// Only the first diamond mine spawned before its first-time stat is set gets readied
			// and harvested; the stat and a save then prevent this from happening again.
			if (entity.entityId == TagEnum.event_diamond_mine && Main.GetInstance().pm.GetTotalStat(TagEnum.ftue_diamondMine_stat) < 1)
			{
				entity.ReadyFTUE();
				entity.DoHarvest();
				Main.GetInstance().pm.SimAdd(TagEnum.ftue_diamondMine_stat, 1);
				Main.GetInstance().SavePlayerState();
			}
			spawned.Add(entity);
		}
		// Non-hunters sort before hunters, and within each group larger footprints come first, so
		// large static objects get free space before the rest.
		spawned.Sort(delegate(EntityController ec1, EntityController ec2)
		{
			if (ec1.CanHunt() && !ec2.CanHunt())
			{
				return 1;
			}
			return (!ec1.CanHunt() && ec2.CanHunt()) ? (-1) : (ec1.GetFootprintSize() <= ec2.GetFootprintSize() ? 1 : (-1));
		});
		foreach (EntityController entity in spawned)
		{
			bool isPlaced = false;
			int attempts = 0;
			Vector3 position;
			do
			{
				// attempts runs from 1 to 11 before the loop exits, so up to 11 random spots are
				// tried.
				position = Util.ClampV3(Util.GetRandomInBounds(spawnBounds), 1f);
				entity.ForcePosition(position);
				attempts++;
				isPlaced = IsValidPosition(entity, placed);
				if (isPlaced)
				{
					placed.Add(entity);
				}
			}
			while (!isPlaced && attempts <= 10);
			if (!isPlaced && !entity.CanHunt())
			{
				// Scans whole-number grid points across the bounds at z 0; hunters skip this scan.
				int gridX = (int)spawnBounds.min.x;
				// The scan stops at the first free grid spot.
				while (!isPlaced && gridX < (int)spawnBounds.max.x)
				{
					int gridY = (int)spawnBounds.min.y;
					while (gridY < (int)spawnBounds.max.y)
					{
						entity.ForcePosition(new Vector3(gridX, gridY, 0f));
						isPlaced = IsValidPosition(entity, placed);
						if (isPlaced)
						{
							placed.Add(entity);
							break;
						}
						gridY++;
					}
					gridX++;
				}
			}
			// Falls back to the last random position, which may overlap an earlier entity.
			if (!isPlaced)
			{
				entity.ForcePosition(position);
				placed.Add(entity);
			}
			entity.UpdateDisplay();
			Main.GetInstance().AddToSimulation(entity);
			entity.isobody.MarkPositionSafeForPersistence();
			Main.GetInstance().InsertEntity(entity);
		}
		foreach (DeltaConfig reward in expansionClear.rewards)
		{
			ec.pm.SimAdd(reward.tag, reward.GetAmount());
			BackgroundAnalysis.StatisticsResourcesAdd(reward.tag, reward.GetAmount(), ChangeReason.MAP_OUTPUT);
			// Only XP rewards show floating text; every reward is added and logged.
			if (reward.tag == TagEnum.XP)
			{
				BubbleText.Fire(reward.GetAmount() + UIMarkup.xpIcon, ec);
			}
		}
	}

	/// <summary>
	/// Charges and saves first in both paths. The cost is read before m_startTime is set, so other
	/// clears are compared with the current time. The instant path records no paid amount or start
	/// time.
	/// </summary>
	public void StartClear(bool instantOverride = false)
	{
		int rampingCostAmount = GetRampingCostAmount();
		int heldAmount = ec.pm.GetTotalStat(GetRampingCostType());
		int maxAmount = ec.pm.GetTotalMaxStat(GetRampingCostType());
		Platform.SpendEvent("clear", "expansion_item", string.Empty, GetRampingCostType(), rampingCostAmount, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 1, heldAmount, maxAmount, null);
		ec.pm.SimSubtract(GetRampingCostType(), rampingCostAmount);
		BackgroundAnalysis.StatisticsResourcesSub(GetRampingCostType(), rampingCostAmount, ChangeReason.CLEAR_FOREST);
		Main.GetInstance().SavePlayerState();
		if (!instantOverride)
		{
			m_paid.Set(ref paidCoefficients, rampingCostAmount);
			m_startTime = Main.getTime();
			m_stateMachine.nextState = STATE_CLEARING;
			// The fixed clear index is purchased plus clears started at or before this start time,
			// which GetRampingTime then reuses.
			m_currentExpansions.Set(ref currentCoefficients, ec.pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED));
			int startedClears = 0;
			foreach (EntityController expansion in Main.GetInstance().tagQuery.Get(TagEnum.expansion))
			{
				if (expansion.IsBeingCleared() && expansion.GetJobStartTime() <= ((m_startTime != 0.0) ? m_startTime : Main.getTime()))
				{
					startedClears++;
				}
			}
			m_currentExpansions.Add(ref currentCoefficients, startedClears);
			Main.GetInstance().citizenManager.StartCitizenJob(ec);
			Main.GetInstance().UpdateEntity(ec);
		}
		else
		{
			AudioMgr.Play(TagEnum.buy_through);
			FinishClear();
		}
	}

	public void StartInstantClear()
	{
		StartClear(true);
	}

	public void Update()
	{
		if (m_stateMachine != null && m_stateMachine.currentState == STATE_CLEARING)
		{
			UpdateProgressBar();
		}
	}

	/// <summary>
	/// Moves the start time by delta: a positive value leaves more time remaining and a negative
	/// one less, with the fraction truncated by the setter.
	/// </summary>
	public void UpdateJobTime(double delta)
	{
		m_startTime += delta;
	}

	private void UpdateProgressBar()
	{
		// The overlay gets elapsed and total seconds each frame while clearing.
		double elapsed = Main.getTime() - m_startTime;
		double rampingTime = GetRampingTime();
		m_overlay.RefreshUnderFive(elapsed, rampingTime);
	}

	/// <summary>
	/// Groups a resource type, amount and time for one cost entry.
	/// </summary>
	private struct Costs
	{
		public TagEnum type;

		public int amount;

		public double time;

		public Costs(TagEnum type, int amount, double time)
		{
			this.type = type;
			this.amount = amount;
			this.time = time;
		}
	}
}
