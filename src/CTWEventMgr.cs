/*
 * Tracks a player's progress through a timed weekly campaign event: which event is current, which
 * map dot along its path is active, what the current map has earned, and which events' rewards
 * have been claimed. FixedUpdate drives a weekly cycle that compares only weekday and time of day.
 * In that cycle, Reset picks the event and rewinds to dot 1, StartEvent marks it active, and
 * EndEvent turns it off once its end time passes. Battle results come in through EndAttack, which
 * keeps the best star count and advances the dot when allowed. State round-trips through
 * GetSaveObject and LoadObject. Each method first forwards to its static delegate when one is set,
 * skipping its own body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class CTWEventMgr
{
	/// <summary>
	/// Index passed to CTWEventLevelConfig to find the current event; set by SetCTWEvent and
	/// restored by LoadObject.
	/// </summary>
	private int m_currentCTWEventIndex;

	/// <summary>
	/// dots, rewards and edges are cached from the current event's config by LoadCTWEvent and stay
	/// null until it runs; CanCTWEventNodeProgress and GiveCTWEventRewards read them directly.
	/// </summary>
	public List<CampaignDotConfig> dots;

	public List<CampaignEdgeConfig> edges;

	public List<DeltaConfig> rewards;

	private const int FAKE_RANDOM = 123456789;

	private const uint CTW_XOR1 = 2868073202u;

	private const uint CTW_XOR2 = 3209872177u;

	/// <summary>
	/// Shared by every instance. Every Create, Get, Set and Add on activeDot passes it by
	/// reference, and the static constructor fills it from the three constants above.
	/// </summary>
	public static FuzzingCoefficients ctwEventCoefficients;

	/// <summary>
	/// One-based position of the current dot, so 1 means campaignDots[0]. It is held as a
	/// FuzzedInt, so read it only through Get with ctwEventCoefficients.
	/// </summary>
	private FuzzedInt activeDot;

	/// <summary>
	/// Resources earned on the active dot's map, keyed by tag, where a missing key reads as 0.
	/// AdvanceCTWEvent and Reset clear it so the next dot starts empty.
	/// </summary>
	private Dictionary<TagEnum, int> m_currentMapResourcesEarned;

	/// <summary>
	/// Keyed by event ID rather than index, so a claim for one event does not block another event's
	/// reward.
	/// </summary>
	private Dictionary<TagEnum, bool> m_hasClaimedRewards;

	private DateTime m_startTime;

	private DateTime m_resetTime;

	private DateTime m_endTime;

	/// <summary>
	/// m_eventReset and m_newWeek gate FixedUpdate's weekly cycle. m_newWeek is set while the time
	/// is before the reset time, m_eventReset is set after Reset runs, and EndEvent clears both.
	/// </summary>
	private bool m_eventReset;

	private bool m_newWeek;

	private static __Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_AdvanceCTWEvent;

	private static __Gen_Hotfix_Delegate41 __Hitfix0_CanAdvanceEvent;

	private static __Gen_Hotfix_Delegate41 __Hitfix0_CanClaimReward;

	private static __Gen_Hotfix_Delegate41 __Hitfix0_CanCTWEventNodeProgress;

	private static __Gen_Hotfix_Delegate27 __Hitfix0_DebugBeatEventLevels;

	private static __Gen_Hotfix_Delegate26 __Hitfix0_DoesPlayerMeetAgeRequirement;

	private static __Gen_Hotfix_Delegate17 __Hitfix0_EndAttack;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_EndEvent;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate;

	private static __Gen_Hotfix_Delegate968 __Hitfix0_GetActiveDot;

	private static __Gen_Hotfix_Delegate25 __Hitfix0_GetAgeRequirement;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetAllResourcesForCurrentEventNode;

	private static __Gen_Hotfix_Delegate25 __Hitfix0_GetCTWEventCrownRewards;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetCTWEventName;

	private static __Gen_Hotfix_Delegate111 __Hitfix0_GetCTWNotification;

	private static __Gen_Hotfix_Delegate993 __Hitfix0_GetCurrentCTWEvent;

	private static __Gen_Hotfix_Delegate79 __Hitfix0_GetCurrentCTWEventID;

	private static __Gen_Hotfix_Delegate80 __Hitfix0_GetDotName;

	private static __Gen_Hotfix_Delegate73 __Hitfix0_GetEventDurationInMinutes;

	private static __Gen_Hotfix_Delegate870 __Hitfix0_GetEventResetTime;

	private static __Gen_Hotfix_Delegate870 __Hitfix0_GetEventStartTime;

	private static __Gen_Hotfix_Delegate25 __Hitfix0_GetLevelForCurrentEventNode;

	private static __Gen_Hotfix_Delegate73 __Hitfix0_GetRemainingEventTimeInSeconds;

	private static __Gen_Hotfix_Delegate71 __Hitfix0_GetRemainingResourcesForCurrentEventNode;

	private static __Gen_Hotfix_Delegate109 __Hitfix0_GetResourceForCurrentMap;

	private static __Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_GiveCTWEventRewards;

	private static __Gen_Hotfix_Delegate41 __Hitfix0_HasClaimedReward;

	private static __Gen_Hotfix_Delegate41 __Hitfix0_HasEventEnded;

	private static __Gen_Hotfix_Delegate93 __Hitfix0_HasResourceForCurrentMap;

	private static __Gen_Hotfix_Delegate994 __Hitfix0_IsCurrentTimeAfterDateTime;

	private static __Gen_Hotfix_Delegate994 __Hitfix0_IsCurrentTimeBeforeDateTime;

	private static __Gen_Hotfix_Delegate41 __Hitfix0_IsGreaterSpriteForCurrentEventNode;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_LoadCTWEvent;

	private static __Gen_Hotfix_Delegate17 __Hitfix0_LoadObject;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_Reset;

	private static __Gen_Hotfix_Delegate27 __Hitfix0_SetCTWEvent;

	private static __Gen_Hotfix_Delegate169 __Hitfix0_SetEventDuration;

	private static __Gen_Hotfix_Delegate995 __Hitfix0_SetEventResetTime;

	private static __Gen_Hotfix_Delegate995 __Hitfix0_SetEventStartTime;

	private static __Gen_Hotfix_Delegate17 __Hitfix0_SetResourcesForCurrentMap;

	private static __Gen_Hotfix_Delegate41 __Hitfix0_ShowKhanForCurrentEventNode;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_StartAttack;

	private static __Gen_Hotfix_Delegate95 __Hitfix0_StartEvent;

	private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateMongolInvasionMaps;

	public CTWEventMgr()
	{
		// Progress starts at dot 1. The per-map dictionary uses TagEnumComparer, while the
		// claimed-rewards dictionary uses the default comparer.
		activeDot = FuzzedInt.Create(ref ctwEventCoefficients, 1);
		m_currentMapResourcesEarned = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
		m_hasClaimedRewards = new Dictionary<TagEnum, bool>();
		if (GlobalVars.CTW_EVENTS_ENABLED)
		{
			m_eventReset = false;
			// m_newWeek starts true, so the first FixedUpdate past the reset time can call Reset
			// without first waiting for a tick before the reset time.
			m_newWeek = true;
			if (_c__Hitfix0_ctor != null)
			{
				_c__Hitfix0_ctor(this);
			}
		}
	}

	static CTWEventMgr()
	{
		FuzzingCoefficients coefficients = default(FuzzingCoefficients);
		coefficients.random = 123456789;
		coefficients.xor1 = 2868073202u;
		coefficients.xor2 = 3209872177u;
		ctwEventCoefficients = coefficients;
	}

	public void AdvanceCTWEvent()
	{
		if (__Hitfix0_AdvanceCTWEvent != null)
		{
			__Hitfix0_AdvanceCTWEvent(this);
			return;
		}
		// The event ID is read before advancing, so the mongols_defeated lifetime stat counts each
		// advanced dot of that event.
		TagEnum currentCTWEventID = GetCurrentCTWEventID();
		if (currentCTWEventID == TagEnum.mongol_invasion)
		{
			QuestMgr.AddLifetimeStat(TagEnum.mongols_defeated, 1);
		}
		activeDot.Add(ref ctwEventCoefficients, 1);
		// Clearing drops the stars earned on the finished dot, so CanAdvanceEvent stays false on
		// the new dot until it is won.
		m_currentMapResourcesEarned.Clear();
		Main.GetInstance().SavePlayerState();
	}

	public bool CanAdvanceEvent()
	{
		if (__Hitfix0_CanAdvanceEvent != null)
		{
			return __Hitfix0_CanAdvanceEvent(this);
		}
		// True only when the current map has at least one star and the active dot is not the last.
		// With 10 dots, dot 9 with 1 star advances, but dot 10 never does.
		return GetResourceForCurrentMap(TagEnum.STARS) > 0 && CanCTWEventNodeProgress();
	}

	public bool CanClaimReward()
	{
		if (__Hitfix0_CanClaimReward != null)
		{
			return __Hitfix0_CanClaimReward(this);
		}
		// A reward needs the last dot reached, more than 3 stars on it (4 or 5), and no earlier
		// claim for this event ID.
		return !HasClaimedReward() && !CanCTWEventNodeProgress() && (GetResourceForCurrentMap(TagEnum.STARS) > 3);
	}

	public bool CanCTWEventNodeProgress()
	{
		if (__Hitfix0_CanCTWEventNodeProgress != null)
		{
			return __Hitfix0_CanCTWEventNodeProgress(this);
		}
		// Compares the one-based dot with the dot count, so this is false once the active dot is
		// the last one.
		return (activeDot.Get(ref ctwEventCoefficients) < dots.Count);
	}

	public void DebugBeatEventLevels(int numberOfLevels)
	{
		if (__Hitfix0_DebugBeatEventLevels != null)
		{
			__Hitfix0_DebugBeatEventLevels(this, numberOfLevels);
			return;
		}
		// Zero or negative targets do nothing.
		if (numberOfLevels < 1)
		{
			return;
		}
		// If the target lies behind the current dot, progress rewinds to dot 1 first. For example,
		// target 5 at dot 2 runs 5-2+1 = 4 iterations, while target 3 at dot 7 resets and then
		// runs 3-1+1 = 3.
		if (numberOfLevels < activeDot.Get(ref ctwEventCoefficients))
		{
			Reset();
		}
		int levelsToBeat = numberOfLevels - activeDot.Get(ref ctwEventCoefficients) + 1;
		int stars = 5;
		Dictionary<TagEnum, int> resources = new Dictionary<TagEnum, int>(TagEnumComparer.Instance)
		{
			{
				TagEnum.STARS,
				stars
			}
		};
		for (int i = 0; i < levelsToBeat; i++)
		{
			SetResourcesForCurrentMap(resources);
			// Once the last dot is reached, the remaining iterations only log a warning.
			if (CanCTWEventNodeProgress())
			{
				AdvanceCTWEvent();
				WinMgr.GetInstance().combatSelectWin.worldMapWin.UpdateUI();
			}
			else
			{
				DBG.Log("Can't advance this event any more.", DBG.LogSeverity.WARN);
			}
		}
	}

	public bool DoesPlayerMeetAgeRequirement(PlayerModel pm)
	{
		if (__Hitfix0_DoesPlayerMeetAgeRequirement != null)
		{
			return __Hitfix0_DoesPlayerMeetAgeRequirement(this, pm);
		}
		// Players younger than the age in the current level config fail; an equal age passes.
		return pm.GetAge() >= GetAgeRequirement();
	}

	public void EndAttack(Dictionary<TagEnum, int> resources = null)
	{
		if (__Hitfix0_EndAttack != null)
		{
			__Hitfix0_EndAttack(this, resources);
			return;
		}
		// Given results replace the map's record, but the star count never drops: 4 stars earned
		// before and 2 now keeps 4. resources must contain a STARS key, since its indexer is read
		// directly.
		if (resources != null)
		{
			int earnedStars = GetResourceForCurrentMap(TagEnum.STARS);
			if (earnedStars > resources[TagEnum.STARS])
			{
				resources[TagEnum.STARS] = earnedStars;
			}
			SetResourcesForCurrentMap(resources);
		}
		// Advancing happens as soon as the map has any star and a next dot exists; the achievement
		// counter is updated after the move.
		if (CanAdvanceEvent())
		{
			AdvanceCTWEvent();
			TagEnum currentCTWEventID = GetCurrentCTWEventID();
			if (currentCTWEventID == TagEnum.mongol_invasion)
			{
				AchievementMgr.instance.UpdateAchievementsByCounter(TagEnum.mongols_defeated);
			}
		}
		else
		{
			// At the final dot (its id equals the dot count), with stars, in the mongol_invasion
			// event, the rail is started and progress rewinds to dot 1 of GlobalVars.CTW_EVENT_ID.
			int dotCount = GetCurrentCTWEvent().campaignDots.Count;
			if (GetResourceForCurrentMap(TagEnum.STARS) > 0 && GetActiveDot().id == dotCount && GetCurrentCTWEventID() == TagEnum.mongol_invasion)
			{
				RailsMgr.Instance.Go("genghis_go_home", true);
				Reset();
			}
		}
	}

	public void EndEvent()
	{
		if (__Hitfix0_EndEvent != null)
		{
			__Hitfix0_EndEvent(this);
			return;
		}
		// Clearing both flags means FixedUpdate will not Reset again until it first sees a time
		// before the reset time, which sets m_newWeek.
		GlobalVars.CTW_EVENT_ACTIVE = false;
		m_eventReset = false;
		m_newWeek = false;
		Main.GetInstance().pm.ClearUnseenBattleNotifs();
		Main.GetInstance().SavePlayerModel();
		WinMgr.GetInstance().combatSelectWin.worldMapWin.UpdateUI();
	}

	public void FixedUpdate()
	{
		if (__Hitfix0_FixedUpdate != null)
		{
			__Hitfix0_FixedUpdate(this);
		}
		else
		{
			if (!GlobalVars.CTW_EVENTS_ENABLED)
			{
				return;
			}
			// While the event is active, only the end check runs; the reset and start checks apply
			// only when it is inactive.
			if (GlobalVars.CTW_EVENT_ACTIVE)
			{
				if (HasEventEnded())
				{
					EndEvent();
				}
			}
			else
			{
				// Weekly cycle: while now is before m_resetTime, m_newWeek turns true. After the
				// reset time, Reset runs once, with m_eventReset guarding repeats. After the start
				// time, StartEvent sets the event active, which moves later ticks into the branch
				// above.
				if (IsCurrentTimeBeforeDateTime(m_resetTime) && !m_newWeek)
				{
					m_newWeek = true;
				}
				bool pastResetTime = IsCurrentTimeAfterDateTime(m_resetTime);
				if (!m_eventReset && pastResetTime && m_newWeek)
				{
					Reset();
					m_eventReset = true;
				}
				bool pastStartTime = IsCurrentTimeAfterDateTime(m_startTime);
				// Requires m_eventReset, so the event never starts before Reset has picked the
				// event and rewound to dot 1.
				if (m_eventReset && pastStartTime && m_newWeek)
				{
					StartEvent();
				}
			}
		}
	}

	public CampaignDotConfig GetActiveDot()
	{
		if (__Hitfix0_GetActiveDot != null)
		{
			return __Hitfix0_GetActiveDot(this);
		}
		// activeDot is one-based, so dot 3 reads campaignDots[2]; a value of 0 or one past the
		// list end throws.
		return GetCurrentCTWEvent().campaignDots[activeDot.Get(ref ctwEventCoefficients) - 1];
	}

	public int GetAgeRequirement()
	{
		if (__Hitfix0_GetAgeRequirement != null)
		{
			return __Hitfix0_GetAgeRequirement(this);
		}
		return CTWEventLevelConfig.GetCTWEventLevelConfig(m_currentCTWEventIndex).age;
	}

	public string GetAllResourcesForCurrentEventNode()
	{
		if (__Hitfix0_GetAllResourcesForCurrentEventNode != null)
		{
			return __Hitfix0_GetAllResourcesForCurrentEventNode(this);
		}
		// Appends a space, the amount, a space and the icon for each reward of the active dot. A
		// non-empty result therefore starts with a space, and an empty reward list gives an empty
		// string.
		string resourcesText = string.Empty;
		foreach (DeltaConfig reward in GetActiveDot().rewards)
		{
			string previous = resourcesText;
			resourcesText = previous + " " + NumericFormatter.ToDelimitedString(reward.GetAmount()) + " " + UIMarkup.GetResourceTextIcon(reward.tag);
		}
		return resourcesText;
	}

	public int GetCTWEventCrownRewards()
	{
		if (__Hitfix0_GetCTWEventCrownRewards != null)
		{
			return __Hitfix0_GetCTWEventCrownRewards(this);
		}
		// Returns the amount of the first GEMS reward in the event config, or 0 if there is none.
		foreach (DeltaConfig reward in GetCurrentCTWEvent().rewards)
		{
			if (reward.tag == TagEnum.GEMS)
			{
				return reward.GetAmount();
			}
		}
		return 0;
	}

	public string GetCTWEventName()
	{
		if (__Hitfix0_GetCTWEventName != null)
		{
			return __Hitfix0_GetCTWEventName(this);
		}
		CTWEventConfig currentCTWEvent = GetCurrentCTWEvent();
		return LocMgr.instance.Get(currentCTWEvent.displayNameId);
	}

	public LocalNotification GetCTWNotification()
	{
		if (__Hitfix0_GetCTWNotification != null)
		{
			return __Hitfix0_GetCTWNotification(this);
		}
		TagEnum currentCTWEventID = GetCurrentCTWEventID();
		// Keys use the enum name, for example notification_mongol_invasion_title.
		string titleKey = "notification_" + Convert.ToString(currentCTWEventID) + "_title";
		string bodyKey = "notification_" + Convert.ToString(currentCTWEventID) + "_body";
		// The current time is Main.getTime() seconds added to Main.epochStart, the same form used
		// wherever this class needs now. The delay passed on is the seconds until m_startTime,
		// which is negative once the start has passed.
		DateTime now = Main.epochStart.AddSeconds(Main.getTime());
		return LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc(titleKey), Main.GetInstance().miscMessagesMgr.GetWithLoc(bodyKey), (m_startTime - now).TotalSeconds);
	}

	public CTWEventConfig GetCurrentCTWEvent()
	{
		if (__Hitfix0_GetCurrentCTWEvent != null)
		{
			return __Hitfix0_GetCurrentCTWEvent(this);
		}
		return CTWEventConfig.GetCTWEventConfig(GetCurrentCTWEventID());
	}

	public TagEnum GetCurrentCTWEventID()
	{
		if (__Hitfix0_GetCurrentCTWEventID != null)
		{
			return __Hitfix0_GetCurrentCTWEventID(this);
		}
		return CTWEventLevelConfig.GetCTWEventLevelConfig(m_currentCTWEventIndex).ctwEventId;
	}

	public string GetDotName(CampaignDotConfig dot)
	{
		if (__Hitfix0_GetDotName != null)
		{
			return __Hitfix0_GetDotName(this, dot);
		}
		return LocMgr.instance.Get(dot.displayNameID);
	}

	private double GetEventDurationInMinutes()
	{
		if (__Hitfix0_GetEventDurationInMinutes != null)
		{
			return __Hitfix0_GetEventDurationInMinutes(this);
		}
		return CTWEventLevelConfig.GetCTWEventLevelConfig(GetCurrentCTWEventID()).durationInMinutes;
	}

	private DateTime GetEventResetTime()
	{
		if (__Hitfix0_GetEventResetTime != null)
		{
			return __Hitfix0_GetEventResetTime(this);
		}
		return CTWEventLevelConfig.GetCTWEventLevelConfig(GetCurrentCTWEventID()).resetTime;
	}

	private DateTime GetEventStartTime()
	{
		if (__Hitfix0_GetEventStartTime != null)
		{
			return __Hitfix0_GetEventStartTime(this);
		}
		return CTWEventLevelConfig.GetCTWEventLevelConfig(GetCurrentCTWEventID()).startTime;
	}

	public int GetLevelForCurrentEventNode()
	{
		if (__Hitfix0_GetLevelForCurrentEventNode != null)
		{
			return __Hitfix0_GetLevelForCurrentEventNode(this);
		}
		return GetActiveDot().id;
	}

	public double GetRemainingEventTimeInSeconds()
	{
		if (__Hitfix0_GetRemainingEventTimeInSeconds != null)
		{
			return __Hitfix0_GetRemainingEventTimeInSeconds(this);
		}
		// Negative after m_endTime; HasEventEnded treats 0 or below as over.
		return (m_endTime - Main.epochStart.AddSeconds(Main.getTime())).TotalSeconds;
	}

	public string GetRemainingResourcesForCurrentEventNode()
	{
		if (__Hitfix0_GetRemainingResourcesForCurrentEventNode != null)
		{
			return __Hitfix0_GetRemainingResourcesForCurrentEventNode(this);
		}
		string resourcesText = string.Empty;
		foreach (DeltaConfig reward in GetActiveDot().rewards)
		{
			// Shows the earned amount for a tag the map has a record of, otherwise the configured
			// amount; a recorded 0 shows as 0.
			int amount = ((!HasResourceForCurrentMap(reward.tag)) ? reward.GetAmount() : GetResourceForCurrentMap(reward.tag));
			string previous = resourcesText;
			resourcesText = previous + " " + NumericFormatter.ToDelimitedString(amount) + " " + UIMarkup.GetResourceTextIcon(reward.tag);
		}
		return resourcesText;
	}

	public int GetResourceForCurrentMap(TagEnum resource)
	{
		if (__Hitfix0_GetResourceForCurrentMap != null)
		{
			return __Hitfix0_GetResourceForCurrentMap(this, resource);
		}
		// Absent tags count as 0, so a fresh map reads 0 stars.
		if (m_currentMapResourcesEarned.ContainsKey(resource))
		{
			return m_currentMapResourcesEarned[resource];
		}
		return 0;
	}

	public object GetSaveObject()
	{
		if (__Hitfix0_GetSaveObject != null)
		{
			return __Hitfix0_GetSaveObject(this);
		}
		// Keys match what LoadObject reads. activeDot is stored as its plain int value, and the
		// two dictionaries are stored by reference.
		return new Dictionary<string, object>
		{
			{
				"m_currentCTWEventIndex",
				m_currentCTWEventIndex
			},
			{
				"activeDot",
				activeDot.Get(ref ctwEventCoefficients)
			},
			{
				"m_currentMapResourcesEarned",
				m_currentMapResourcesEarned
			},
			{
				"m_hasClaimedRewards",
				m_hasClaimedRewards
			},
			{
				"m_eventReset",
				m_eventReset
			},
			{
				"m_newWeek",
				m_newWeek
			}
		};
	}

	public void GiveCTWEventRewards()
	{
		if (__Hitfix0_GiveCTWEventRewards != null)
		{
			__Hitfix0_GiveCTWEventRewards(this);
			return;
		}
		TagEnum currentCTWEventID = GetCurrentCTWEventID();
		// Uses the rewards list cached by LoadCTWEvent. Each reward is added to the player model
		// and logged, and GEMS rewards also send an earn analytics event with the player's total
		// gems.
		foreach (DeltaConfig reward in rewards)
		{
			Main.GetInstance().pm.SimAdd(reward.tag, reward.GetAmount());
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(reward.tag, reward.GetAmount(), BgAnalysis.ChangeReason.PVE);
			if (reward.tag != TagEnum.GEMS)
			{
				continue;
			}
			int totalStat = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
			Analytics.Platform.EarnEvent("finish", "ctwevent", string.Empty, TagEnum.GEMS, reward.GetAmount(), reward.GetAmount(), 0, 0, currentCTWEventID.ToString(), 0, 0, 1, totalStat, 0);
		}
		// Marked claimed only after all rewards are added, then saved; from then on CanClaimReward
		// is false for this event ID.
		m_hasClaimedRewards[currentCTWEventID] = true;
		Main.GetInstance().SavePlayerState();
	}

	public bool HasClaimedReward()
	{
		if (__Hitfix0_HasClaimedReward != null)
		{
			return __Hitfix0_HasClaimedReward(this);
		}
		TagEnum currentCTWEventID = GetCurrentCTWEventID();
		if (m_hasClaimedRewards.ContainsKey(currentCTWEventID))
		{
			return m_hasClaimedRewards[currentCTWEventID];
		}
		return false;
	}

	private bool HasEventEnded()
	{
		if (__Hitfix0_HasEventEnded != null)
		{
			return __Hitfix0_HasEventEnded(this);
		}
		// Also requires the active flag, so it is false whenever the event is inactive, whatever
		// the end time.
		return GetRemainingEventTimeInSeconds() <= 0.0 && GlobalVars.CTW_EVENT_ACTIVE;
	}

	public bool HasResourceForCurrentMap(TagEnum resource)
	{
		if (__Hitfix0_HasResourceForCurrentMap != null)
		{
			return __Hitfix0_HasResourceForCurrentMap(this, resource);
		}
		return m_currentMapResourcesEarned.ContainsKey(resource);
	}

	private bool IsCurrentTimeAfterDateTime(DateTime timeToCheck)
	{
		if (__Hitfix0_IsCurrentTimeAfterDateTime != null)
		{
			return __Hitfix0_IsCurrentTimeAfterDateTime(this, timeToCheck);
		}
		DateTime now = Main.epochStart.AddSeconds(Main.getTime());
		bool isAfter = false;
		// Compares only weekday and time of day; the date is ignored. DayOfWeek runs from Sunday=0
		// to Saturday=6, so a Wednesday is after a Monday target, and on the same day the time of
		// day must be strictly later.
		if (now.DayOfWeek.CompareTo(timeToCheck.DayOfWeek) > 0)
		{
			return true;
		}
		if (now.DayOfWeek.CompareTo(timeToCheck.DayOfWeek) == 0)
		{
			if (now.TimeOfDay > timeToCheck.TimeOfDay)
			{
				isAfter = true;
			}
			return isAfter;
		}
		// The only wrap case: a Saturday target counts as passed on Sunday. Any other earlier
		// weekday returns false.
		if (now.DayOfWeek == DayOfWeek.Sunday && timeToCheck.DayOfWeek == DayOfWeek.Saturday)
		{
			isAfter = true;
		}
		return isAfter;
	}

	public bool IsCurrentTimeBeforeDateTime(DateTime timeToCheck)
	{
		if (__Hitfix0_IsCurrentTimeBeforeDateTime != null)
		{
			return __Hitfix0_IsCurrentTimeBeforeDateTime(this, timeToCheck);
		}
		DateTime now = Main.epochStart.AddSeconds(Main.getTime());
		bool isBefore = false;
		// Mirrors IsCurrentTimeAfterDateTime. An earlier weekday counts as before, the same day
		// needs a strictly earlier time of day, and Saturday counts as before a Sunday target.
		if (now.DayOfWeek.CompareTo(timeToCheck.DayOfWeek) < 0)
		{
			return true;
		}
		if (now.DayOfWeek.CompareTo(timeToCheck.DayOfWeek) == 0)
		{
			if (now.TimeOfDay < timeToCheck.TimeOfDay)
			{
				isBefore = true;
			}
			return isBefore;
		}
		if (now.DayOfWeek == DayOfWeek.Saturday && timeToCheck.DayOfWeek == DayOfWeek.Sunday)
		{
			isBefore = true;
		}
		return isBefore;
	}

	public bool IsGreaterSpriteForCurrentEventNode()
	{
		if (__Hitfix0_IsGreaterSpriteForCurrentEventNode != null)
		{
			return __Hitfix0_IsGreaterSpriteForCurrentEventNode(this);
		}
		// Dot ids of 20 and up return true.
		if (GetActiveDot().id < 20)
		{
			return false;
		}
		return true;
	}

	public void LoadCTWEvent()
	{
		if (__Hitfix0_LoadCTWEvent != null)
		{
			__Hitfix0_LoadCTWEvent(this);
			return;
		}
		// Caches the current event's dots, rewards and edges, then its start and reset times. The
		// end time is start plus duration, so a 2880-minute event ends two days after its start.
		dots = GetCurrentCTWEvent().campaignDots;
		rewards = GetCurrentCTWEvent().rewards;
		edges = GetCurrentCTWEvent().campaignEdges;
		m_startTime = GetEventStartTime();
		m_resetTime = GetEventResetTime();
		m_endTime = m_startTime.AddMinutes(GetEventDurationInMinutes());
	}

	public void LoadObject(object obj)
	{
		if (__Hitfix0_LoadObject != null)
		{
			__Hitfix0_LoadObject(this, obj);
			return;
		}
		// A save without m_currentCTWEventIndex leaves the state untouched. A save that has it
		// must also have activeDot, which is read without a check.
		Dictionary<string, object> data = obj as Dictionary<string, object>;
		if (!data.ContainsKey("m_currentCTWEventIndex"))
		{
			return;
		}
		m_currentCTWEventIndex = Convert.ToInt32(data["m_currentCTWEventIndex"]);
		activeDot.Set(ref ctwEventCoefficients, Convert.ToInt32(data["activeDot"]));
		// Nested dictionaries arrive keyed by tag name strings and are mapped back through
		// Tag.GetTagFromString. Resource values are unboxed with a direct int cast, so they must
		// be boxed ints.
		m_currentMapResourcesEarned = new Dictionary<TagEnum, int>();
		if (data.ContainsKey("m_currentMapResourcesEarned"))
		{
			Dictionary<string, object> resourcesData = data["m_currentMapResourcesEarned"] as Dictionary<string, object>;
			foreach (string key in resourcesData.Keys)
			{
				TagEnum resourceTag = Tag.GetTagFromString(key);
				m_currentMapResourcesEarned[resourceTag] = (int)resourcesData[key];
			}
		}
		m_hasClaimedRewards = new Dictionary<TagEnum, bool>();
		if (data.ContainsKey("m_hasClaimedRewards"))
		{
			Dictionary<string, object> claimedData = data["m_hasClaimedRewards"] as Dictionary<string, object>;
			foreach (string eventKey in claimedData.Keys)
			{
				TagEnum eventId = Tag.GetTagFromString(eventKey);
				bool claimed = Convert.ToBoolean(claimedData[eventKey]);
				m_hasClaimedRewards[eventId] = claimed;
			}
		}
		// Each flag keeps its current value when absent from the save.
		if (data.ContainsKey("m_eventReset"))
		{
			m_eventReset = Convert.ToBoolean(data["m_eventReset"]);
		}
		if (data.ContainsKey("m_newWeek"))
		{
			m_newWeek = Convert.ToBoolean(data["m_newWeek"]);
		}
		// Refreshes the cached dots, rewards and times for the restored index.
		LoadCTWEvent();
	}

	public void Reset()
	{
		if (__Hitfix0_Reset != null)
		{
			__Hitfix0_Reset(this);
			return;
		}
		// Picks the event from GlobalVars.CTW_EVENT_ID, which also reloads its config and times,
		// then rewinds to dot 1 with no earned resources.
		SetCTWEvent(GlobalVars.CTW_EVENT_ID);
		m_currentMapResourcesEarned.Clear();
		activeDot.Set(ref ctwEventCoefficients, 1);
		if (GetCurrentCTWEventID() == TagEnum.mongol_invasion)
		{
			UpdateMongolInvasionMaps();
		}
	}

	public void SetCTWEvent(int index)
	{
		if (__Hitfix0_SetCTWEvent != null)
		{
			__Hitfix0_SetCTWEvent(this, index);
			return;
		}
		m_currentCTWEventIndex = index;
		LoadCTWEvent();
	}

	public void SetEventDuration(double lengthInMinutes)
	{
		if (__Hitfix0_SetEventDuration != null)
		{
			__Hitfix0_SetEventDuration(this, lengthInMinutes);
		}
		else
		{
			// Measured from the current m_startTime, so set the start time first.
			m_endTime = m_startTime.AddMinutes(lengthInMinutes);
		}
	}

	public void SetEventResetTime(DateTime time)
	{
		if (__Hitfix0_SetEventResetTime != null)
		{
			__Hitfix0_SetEventResetTime(this, time);
		}
		else
		{
			m_resetTime = time;
		}
	}

	public void SetEventStartTime(DateTime time)
	{
		if (__Hitfix0_SetEventStartTime != null)
		{
			__Hitfix0_SetEventStartTime(this, time);
		}
		else
		{
			m_startTime = time;
		}
	}

	private void SetResourcesForCurrentMap(Dictionary<TagEnum, int> resources)
	{
		if (__Hitfix0_SetResourcesForCurrentMap != null)
		{
			__Hitfix0_SetResourcesForCurrentMap(this, resources);
		}
		else
		{
			// Keeps the caller's dictionary itself, not a copy, so later Clear calls in
			// AdvanceCTWEvent and Reset empty that same instance.
			m_currentMapResourcesEarned = resources;
		}
	}

	public bool ShowKhanForCurrentEventNode()
	{
		if (__Hitfix0_ShowKhanForCurrentEventNode != null)
		{
			return __Hitfix0_ShowKhanForCurrentEventNode(this);
		}
		return GetActiveDot().hasKhan;
	}

	public void StartAttack()
	{
		if (__Hitfix0_StartAttack != null)
		{
			__Hitfix0_StartAttack(this);
		}
		else
		{
			AudioMgr.Stream(TagEnum.search_for_battle_music);
			// Loads the active dot's map with predefined troops, passing the dot's ftue value.
			Main.GetInstance().StartPredefinedSingleplayMapAttack_PredefinedTroops(GetActiveDot().mapFile, true, GetActiveDot().ftue);
		}
	}

	public void StartEvent(bool useDebugTime = false)
	{
		if (__Hitfix0_StartEvent != null)
		{
			__Hitfix0_StartEvent(this, useDebugTime);
			return;
		}
		GlobalVars.CTW_EVENT_ACTIVE = true;
		// A debug start rewinds progress and starts the event now; the normal path keeps the start
		// and end times that LoadCTWEvent set.
		if (useDebugTime)
		{
			Reset();
			DateTime now = Main.epochStart.AddSeconds(Main.getTime());
			m_startTime = now;
			m_endTime = m_startTime.AddMinutes(GetEventDurationInMinutes());
		}
		// Flags an unseen battle notification, saves the player model and refreshes the world map
		// UI, the reverse of what EndEvent does.
		Main.GetInstance().pm.IncrementUnseenBattleNotifs();
		Main.GetInstance().SavePlayerModel();
		WinMgr.GetInstance().combatSelectWin.worldMapWin.UpdateUI();
	}

	private void UpdateMongolInvasionMaps()
	{
		if (__Hitfix0_UpdateMongolInvasionMaps == null)
			return;
		__Hitfix0_UpdateMongolInvasionMaps(this);
	}
}
