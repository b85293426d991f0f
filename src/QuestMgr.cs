using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*! \class QuestMgr
 *  \brief Responsible for giving the player Quests and tracking their progress
 *  
 *  QuestMgr.cs is the top-level quest manager class. It provides the interface to the quest system
 *  for the rest of the application. It is a Singleton.
 */
public class QuestMgr
{
	/// <summary>
	/// At most three quests are held at once; TryGettingMoreQuests stops adding regular quests at
	/// this count and fills only the remaining slots with timed quests.
	/// </summary>
	public const int MAX_CURRENT_QUESTS = 3;
	
	public bool hasStarted = false; 

	private List<TagEnum> m_completedQuests = new List<TagEnum>();
	private List<TagEnum> m_seenQuestsNames = new List<TagEnum>();
	private List<Quest> m_currentQuests = new List<Quest>();
	private const int UPDATE_TICK_TIME = 1;
	
	// This dictionary keeps track of all the time stat delta quest related stats and how many questlines are using them
	private Dictionary<TagEnum, int> m_lifeTimeStatDeltaCountersByStatId = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	// This dictionary keeps track of the at stat value when the quest is started, and needs to be restored when the player dismisses that quest
	private Dictionary<TagEnum, int> m_lifeTimeStatDeltaFromValuesByQuestName = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	
	private static QuestMgr m_instance;
	
	// This queue is used to filter out duplicate Updates.
	private List<QuestProg> m_progressQueue = new List<QuestProg>();

	// Coming of the Masses event
	public TagEnum m_lastQuestCompleted;
	private List<Quest> m_eventQuests = new List<Quest>();
	private List<FuzzedInt> m_eventQuestRewardsReceived = new List<FuzzedInt>();
	public bool shouldResetEvent = false;
	public bool isClaimingEventReward = false;
	public static bool debugUItesting = false;
	private EntityController eventRewardBeingClaimed = null;
	private ConfirmationOverlay eventRewardOverlay = null;

	private bool m_updateStarted = false;
	private double m_lastUpdate = 0.0;
	// special case for when QuestMgr.LoadData catches an exception and gets into this error state
	private bool m_loadExceptionFlag = false;
	
	//used as an error strategy to prevent quest spam during a blob persist error
	private bool m_tooManyQuestsErrorShown = false;
	
	public static QuestMgr instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new QuestMgr ();
			return m_instance;
		}
		set { m_instance = value; }
	}
	
	public static void AddLifetimeStat (TagEnum stat, int amount)
	{
		if (!Main.GetInstance ().IsInReplay ())
		{
			Main.GetInstance ().pm.UpdateLifetimeQuestStat (stat, amount);
			instance.UpdateCurrentQuests ();
			AchievementMgr.instance.UpdateAchievementsByCounter (stat);
			Main.GetInstance ().SavePlayerModel ();
		}
	}

	public static void SetLifetimeStat (TagEnum stat, int amount)
	{
		Main.GetInstance ().pm.SetLifetimeQuestStat (stat, amount);
		instance.UpdateCurrentQuests ();
		AchievementMgr.instance.UpdateAchievementsByCounter (stat);
		Main.GetInstance ().SavePlayerModel ();
	}

	/// <summary>
	/// For PvP. 
	/// </summary>
	public static void AddLifetimeStat_Defender(TagEnum stat, int amount)
	{
		if (!(Main.GetInstance().IsInReplay() || Main.GetInstance().battleMgr.IsWorldWar()))
		{
			PlayerModel defenderModel = Main.GetInstance().battleMgr.GetDefenderModel();
			if (defenderModel != null)
			{
				defenderModel.UpdateLifetimeQuestStat(stat, amount);
				Main.GetInstance().SavePlayerModelImmediate_Defender();
			}
		}
	}
	
	/*! \brief Initialization the QuestMgr
	 *  
	 *  Initializes the QuestMgr. This method will reset and initialize the QuestMgr to its
	 *  beginning stage. Once this method has been called, it is ready to calculate quests.
	 */
	public void Init(Dictionary<TagEnum, QuestConfig> configs)
	{
		// Every table is rebuilt from scratch, so calling Init again never doubles the lifetime
		// stat delta offsets.
		m_completedQuests.Clear();
		m_seenQuestsNames.Clear();
		m_currentQuests.Clear();
		m_progressQueue.Clear();
		m_lifeTimeStatDeltaCountersByStatId.Clear();
		m_lifeTimeStatDeltaFromValuesByQuestName.Clear();
		// Quest instances built here exist only to compute the stat delta offsets and are
		// discarded; none are added to the current quests.
		foreach (QuestConfig questConfig in configs.Values)
		{
			Quest newQuest = new Quest();
			newQuest.Init(questConfig);
			if (newQuest.GetQuestType() == "lifetime_stat_delta")
			{
				AddLifetimeStatDeltaData(newQuest);
			}
		}
		
		StartUpdates ();
	}
	
	/*! \brief Add lifetime stat quest data to keep track when a specific quest will be completed over the course
	 * of a quest line even if that quest to be completed is not the first one in the list 
	 */
	public void AddLifetimeStatDeltaData(Quest quest)
	{
		// The first quest that uses a stat starts that stat's running total at zero.
		if (!m_lifeTimeStatDeltaCountersByStatId.ContainsKey(quest.GetLifetimeStatId()))
		{
			m_lifeTimeStatDeltaCountersByStatId[quest.GetLifetimeStatId()] = 0;
		}
		
		//Keeping the current value of the stat count by the specific quest
		m_lifeTimeStatDeltaFromValuesByQuestName[quest.config.name] = m_lifeTimeStatDeltaCountersByStatId[quest.GetLifetimeStatId()];
		
		//Adding the quest config amount until when this quest will be completed
		m_lifeTimeStatDeltaCountersByStatId[quest.GetLifetimeStatId()] = m_lifeTimeStatDeltaCountersByStatId[quest.GetLifetimeStatId()] + quest.config.amount;
	}

	/*! \brief Gets the stat value at which the specified lifetime stat delta quest starts counting.
	 *  
	 *  \param questName The name of the quest.
	 *  \return The starting stat value.
	 */
	public int GetLifetimeStatDeltaFromValue(TagEnum questName)
	{
		// This throws KeyNotFoundException for a quest that was not a lifetime_stat_delta config
		// when Init ran.
		return m_lifeTimeStatDeltaFromValuesByQuestName[questName];
	}

	/*! \brief Resets the QuestMgr to its initial state
	 *  
	 *  Resets the QuestMgr to its initial state.
	 */
	public void Reset ()
	{
		m_completedQuests.Clear ();
		m_seenQuestsNames.Clear ();
		m_currentQuests.Clear ();

		shouldResetEvent = false;
		isClaimingEventReward = false;
	}
	
	/*! \brief Loads the saved data for the QuestMgr
	 *  
	 *  Loads the saved data for the QuestMgr.
	 *  
	 *  \param objData The data to load.
	 */
	public void LoadData(object objData)
	{
		try
		{
			// Current, seen and completed lists are cleared first, so loading replaces state
			// instead of merging into it.
			Reset();

			Dictionary<string, object> obj = objData as Dictionary<string, object>;
			if (obj != null)
			{
				if (obj.ContainsKey("easyTimedQuests") && obj["easyTimedQuests"] is Dictionary<string, object>)
				{
					foreach(KeyValuePair<string, object> kvp in obj["easyTimedQuests"] as Dictionary<string, object>) {
						TagEnum timedQuestName = Tag.GetTagFromString(kvp.Key);
						TimedQuestMgr.instance.LoadEasyData(timedQuestName, (double)kvp.Value);
					}
				}

				if (obj.ContainsKey("mediumTimedQuests") && obj["mediumTimedQuests"] is Dictionary<string, object>)
				{
					foreach(KeyValuePair<string, object> kvp in obj["mediumTimedQuests"] as Dictionary<string, object>) {
						TagEnum timedQuestName = Tag.GetTagFromString(kvp.Key);
						TimedQuestMgr.instance.LoadMediumData(timedQuestName, (double)kvp.Value);
					}
				}

				if (obj.ContainsKey("hardTimedQuests") && obj["hardTimedQuests"] is Dictionary<string, object>)
				{
					foreach(KeyValuePair<string, object> kvp in obj["hardTimedQuests"] as Dictionary<string, object>) {
						TagEnum timedQuestName = Tag.GetTagFromString(kvp.Key);
						TimedQuestMgr.instance.LoadHardData(timedQuestName, (double)kvp.Value);
					}
				}

				if (obj.ContainsKey("tqCompletedPoints") && obj["tqCompletedPoints"] is int)
				{
					TimedQuestMgr.instance.SetCompletedPoints((int) obj["tqCompletedPoints"]);
				}

				// Entries whose name matches neither a regular nor a timed quest config are
				// dropped. The GetCurrentQuest check drops duplicate names, so a quest is loaded
				// only once.
				if (obj.ContainsKey("currentQuests") && obj["currentQuests"] is Dictionary<string,object>[])
				{
					foreach (Dictionary<string, object> currentQuest in obj["currentQuests"] as Dictionary<string,object>[])
					{
						TagEnum currentQuestName = Tag.GetTagFromString ((string)currentQuest ["name"]);
						if (currentQuestName != TagEnum.NULL)
						{
							if (IsQuestValid(currentQuestName))
							{
								if (GetCurrentQuest(currentQuestName) == null)
								{
									Quest questInstance = CreateQuestByConfig(currentQuestName);
									questInstance.LoadData(currentQuest);
									m_currentQuests.Add(questInstance);
								}
							}
							else if (TimedQuestMgr.instance.IsTimedQuestValid(currentQuestName))
							{
								if (GetCurrentQuest(currentQuestName) == null)
								{
									Quest timedQuestInstance = TimedQuestMgr.instance.CreateTimedQuestByConfig(currentQuestName);
									timedQuestInstance.LoadData(currentQuest);
									m_currentQuests.Add(timedQuestInstance);
								}
							}
						}
						else
						{
							DBG.Log ("Quest persisted with empty name", DBG.LogSeverity.ERROR);
						}
					}
				}

				// Event lists are cleared only when an event block is present. Without that block,
				// any event state already in memory is kept.
				if (obj.ContainsKey("eventQuests") && obj["eventQuests"] is Dictionary<string,object>)
				{
					m_eventQuests.Clear();
					m_eventQuestRewardsReceived.Clear();
					Dictionary<string, object> eventData = obj["eventQuests"] as Dictionary<string,object>;

					if (eventData.ContainsKey("eventAgeHash"))
					{
						GlobalVars.EventDetailHash = (string) eventData["eventAgeHash"];
					}

					if (eventData.ContainsKey("eventRewardsClaimed") && eventData["eventRewardsClaimed"] is int[])
					{
						foreach (int questReward in eventData["eventRewardsClaimed"] as int[])
						{
						   // Claimed flags are loaded in tier order, so index i holds the flag for
						   // event_quest(i+1).
						   m_eventQuestRewardsReceived.Add(FuzzedInt.Create(ref QuestConfig.questCoefficients, questReward));
						}
					}

					if (eventData.ContainsKey("eventData"))
					{
					   foreach (object eventQuest in eventData["eventData"] as object[])
					   {
						   Quest eventQuestInstance = new Quest();
						   eventQuestInstance.LoadData(eventQuest);
						   m_eventQuests.Add(eventQuestInstance);
					   }
					}
				}
				
				if (obj.ContainsKey("completedQuests") && obj["completedQuests"] is string[])
				{
					// Saved "completedQuests" holds every seen quest. A quest that is currently
					// active is marked seen but not completed, so it does not count as finished
					// for prerequisites.
					foreach (string completedQuestName in obj["completedQuests"] as string[])
					{
						TagEnum completedQuestTagName = Tag.GetTagFromString(completedQuestName);
						if (completedQuestTagName != TagEnum.NULL)
						{
							m_seenQuestsNames.Add (completedQuestTagName);
							if (!IsQuestActive (completedQuestTagName))
							{
								m_completedQuests.Add (completedQuestTagName);
							}
						}
					}
				}
				
				if (obj.ContainsKey("hasStarted"))
				{
					hasStarted = (bool)obj["hasStarted"];
				}

				// Order matters here: free slots are filled before progress is recomputed, and the
				// progress queue is cleared afterwards.
				TryGettingMoreQuests ();
				UpdateCurrentQuests ();
				ProcessUpdateQueue ();
				WinMgr.GetInstance().laypWin.UpdateUI();
			}
		}
		catch (System.Exception e)
		{
			// The retry repeats the whole load with number conversions that accept either int or
			// double. The flag makes the next GetSaveData ask TimedQuestMgr to repair its values
			// before they are written.
			LoadDataFix(objData);
			m_loadExceptionFlag = true;
			// because of how this whole thing is architected, we can't bypass calling this.  instead, this boolean will be picked up by GetSaveData on the next persist, forcing it to save
			// the values being fixed up by TimedQuestMgr.  this way, this block will never run again on this device.
			Main.GetInstance().DebugSavePlayerState();
			DBG.Log (e.ToString (), DBG.LogSeverity.SEVERE);
		}
	}

	private void LoadDataFix(object objData)
	{
		Reset();

		Dictionary<string, object> obj = objData as Dictionary<string, object>;
		if (obj != null)
		{
			if (obj.ContainsKey("easyTimedQuests") && obj["easyTimedQuests"] is Dictionary<string, object>)
			{
				foreach(KeyValuePair<string, object> kvp in obj["easyTimedQuests"] as Dictionary<string, object>) {
					TagEnum timedQuestName = Tag.GetTagFromString(kvp.Key);
					TimedQuestMgr.instance.LoadEasyData(timedQuestName, System.Convert.ToDouble(kvp.Value));
				}
			}

			if (obj.ContainsKey("mediumTimedQuests") && obj["mediumTimedQuests"] is Dictionary<string, object>)
			{
				foreach(KeyValuePair<string, object> kvp in obj["mediumTimedQuests"] as Dictionary<string, object>) {
					TagEnum timedQuestName = Tag.GetTagFromString(kvp.Key);
					TimedQuestMgr.instance.LoadMediumData(timedQuestName, System.Convert.ToDouble(kvp.Value));
				}
			}

			if (obj.ContainsKey("hardTimedQuests") && obj["hardTimedQuests"] is Dictionary<string, object>)
			{
				foreach(KeyValuePair<string, object> kvp in obj["hardTimedQuests"] as Dictionary<string, object>) {
					TagEnum timedQuestName = Tag.GetTagFromString(kvp.Key);
					TimedQuestMgr.instance.LoadHardData(timedQuestName, System.Convert.ToDouble(kvp.Value));
				}
			}

			if (obj.ContainsKey("tqCompletedPoints") && obj["tqCompletedPoints"] is int)
			{
				TimedQuestMgr.instance.SetCompletedPoints((int) obj["tqCompletedPoints"]);
			}

			if (obj.ContainsKey("currentQuests") && obj["currentQuests"] is Dictionary<string,object>[])
			{
				foreach (Dictionary<string, object> currentQuest in obj["currentQuests"] as Dictionary<string,object>[])
				{
					TagEnum currentQuestName = Tag.GetTagFromString ((string)currentQuest ["name"]);
					if (currentQuestName != TagEnum.NULL)
					{
						if (IsQuestValid(currentQuestName))
						{
							if (GetCurrentQuest(currentQuestName) == null)
							{
								Quest questInstance = CreateQuestByConfig(currentQuestName);
								questInstance.LoadData(currentQuest);
								m_currentQuests.Add(questInstance);
							}
						}
						else if (TimedQuestMgr.instance.IsTimedQuestValid(currentQuestName))
						{
							if (GetCurrentQuest(currentQuestName) == null)
							{
								Quest timedQuestInstance = TimedQuestMgr.instance.CreateTimedQuestByConfig(currentQuestName);
								timedQuestInstance.LoadData(currentQuest);
								m_currentQuests.Add(timedQuestInstance);
							}
						}
					}
					else
					{
						DBG.Log ("Quest persisted with empty name", DBG.LogSeverity.ERROR);
					}
				}
			}

			if (obj.ContainsKey("eventQuests") && obj["eventQuests"] is Dictionary<string,object>)
			{
				m_eventQuests.Clear();
				m_eventQuestRewardsReceived.Clear();
				Dictionary<string, object> eventData = obj["eventQuests"] as Dictionary<string,object>;

				if (eventData.ContainsKey("eventAgeHash"))
				{
					GlobalVars.EventDetailHash = (string) eventData["eventAgeHash"];
				}

				if (eventData.ContainsKey("eventRewardsClaimed") && eventData["eventRewardsClaimed"] is int[])
				{
					foreach (int questReward in eventData["eventRewardsClaimed"] as int[])
					{
						m_eventQuestRewardsReceived.Add(FuzzedInt.Create(ref QuestConfig.questCoefficients, questReward));
					}
				}

				if (eventData.ContainsKey("eventData"))
				{
					foreach (object eventQuest in eventData["eventData"] as object[])
					{
						Quest eventQuestInstance = new Quest();
						eventQuestInstance.LoadData(eventQuest);
						m_eventQuests.Add(eventQuestInstance);
					}
				}
			}
			
			if (obj.ContainsKey("completedQuests") && obj["completedQuests"] is string[])
			{
				foreach (string completedQuestName in obj["completedQuests"] as string[])
				{
					TagEnum completedQuestTagName = Tag.GetTagFromString(completedQuestName);
					if (completedQuestTagName != TagEnum.NULL)
					{
						m_seenQuestsNames.Add (completedQuestTagName);
						if (!IsQuestActive (completedQuestTagName))
						{
							m_completedQuests.Add (completedQuestTagName);
						}
					}
				}
			}
			
			if (obj.ContainsKey("hasStarted"))
			{
				hasStarted = (bool)obj["hasStarted"];
			}

			TryGettingMoreQuests ();
			UpdateCurrentQuests ();
			ProcessUpdateQueue ();
			WinMgr.GetInstance().laypWin.UpdateUI();
		}
	}

	/*! \brief Gets the save data for the QuestMgr.
	 *  
	 *  Gets the save data for the QuestMgr that should be persisted.
	 *  
	 *  \return The serializable save data.
	 */
	public object GetSaveData ()
	{
		Dictionary<string, object> returnObject = new Dictionary<string, object> ();
		
		List<object> currentQuests = new List<object> ();
		foreach (Quest quest in m_currentQuests)
		{
			currentQuests.Add (quest.GetSaveData ());
		}
		
		// Save Event
		if (m_eventQuests.Count > 0)
		{
			Dictionary<string, object> saveData = new Dictionary<string, object>();
			List<object> eventQuests = new List<object>();

			//subquests
			for (int i = 0; i < m_eventQuests.Count - 1; i++)
			{
				object saveResult = m_eventQuests[i].GetSaveData();
				if (!(saveResult as Dictionary<string, object>).ContainsKey("name"))
				{
					(saveResult as Dictionary<string, object>)["name"] = "event_quest" + (i+1).ToString();
				}
				eventQuests.Add(saveResult);
			}

			//mainquest
			object saveResult2 = m_eventQuests[m_eventQuests.Count - 1].GetSaveData();

			if (!(saveResult2 as Dictionary<string, object>).ContainsKey("name"))
			{
				(saveResult2 as Dictionary<string, object>)["name"] = "event_main";
			}
			eventQuests.Add(saveResult2);

			saveData["eventData"] = eventQuests;
			saveData["eventAgeHash"] = GlobalVars.EventDetailHash;

			List<int> eventRewardsClaimed = new List<int>();
			foreach(FuzzedInt eventQuestReward in m_eventQuestRewardsReceived)
			{
				eventRewardsClaimed.Add(eventQuestReward.Get(ref QuestConfig.questCoefficients));
			}
			saveData["eventRewardsClaimed"] = eventRewardsClaimed;
			returnObject["eventQuests"] = saveData;
		}

		// This runs once after a failed load. The repair happens before the timed quest data below
		// is serialised, so the fixed values are the ones saved.
		if (m_loadExceptionFlag)
		{
			m_loadExceptionFlag = false;
			TimedQuestMgr.instance.TryToFixDoublesCastedToInts();
		}
		
		returnObject["currentQuests"] = currentQuests;
		returnObject["hasStarted"] = hasStarted;
		// Seen names are written under "completedQuests". On load they rebuild both the seen list
		// and the completed list.
		returnObject["completedQuests"] = m_seenQuestsNames.Convert2FastSerializableList();
		returnObject["easyTimedQuests"] = TimedQuestMgr.instance.GetEasySaveData().Convert2FastSerializableDictionary();
		returnObject["mediumTimedQuests"] = TimedQuestMgr.instance.GetMediumSaveData().Convert2FastSerializableDictionary();
		returnObject["hardTimedQuests"] = TimedQuestMgr.instance.GetHardSaveData().Convert2FastSerializableDictionary();
		returnObject["tqCompletedPoints"] = TimedQuestMgr.instance.GetCompletedPoints();
		return returnObject;
	}

	/*! \brief Gets the specified quest of the current event.
	 *  
	 *  Gets the event quest with the given name, if there is one.
	 *  
	 *  \return The event quest, or null.
	 */
	public Quest GetEventQuest(TagEnum questName)
	{
		//they're divided between current and here because it's hard to serialize/deserialize with some missing(in save)
		if (m_eventQuests.Count > 0)
		{
			foreach (Quest eventQuest in m_eventQuests)
			{
					if (eventQuest.config != null)
					{
						if (eventQuest.config.name == questName)
						{
							return eventQuest;
						}
					}
			}
		}

		return null;
	}

	public LocalNotification GetEventStartNotification()
	{
		// All event notifications expect the event_main quest to exist and to have a config;
		// otherwise the call throws.
		return LocalNotificationFactory.Instance.CreateNotification(
			Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_event_start_title"),
			string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_event_start_body"), GetEventQuest(TagEnum.event_main).config.GetDisplayName()),
			Main.gameConfig.eventConfig.startDate);
	}

	public LocalNotification GetEventEndNotification()
	{
		return LocalNotificationFactory.Instance.CreateNotification(
			Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_event_end_title"),
			string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_event_end_body"), GetEventQuest(TagEnum.event_main).config.GetDisplayName()),
			Main.gameConfig.eventConfig.endDate.AddDays(-1));
	}

	public LocalNotification GetEventPreRewardEndNotification()
	{
		return LocalNotificationFactory.Instance.CreateNotification(
			Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_event_reward_title"),
			string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_event_reward_body"), GetEventQuest(TagEnum.event_main).config.GetDisplayName()),
			Main.gameConfig.eventConfig.rewardDate.AddDays(-1));
	}

	public LocalNotification GetEventProgressNotification()
	{
		// fires one day from now
		return LocalNotificationFactory.Instance.CreateNotification(
			Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_event_progress_title"),
			string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_event_progress_body"), GetEventQuest(TagEnum.event_main).GetCurrentAmount() + 1, GetEventQuest(TagEnum.event_main).config.GetDisplayName()),
			Main.epochStart.AddSeconds(Main.getUnwarpedTime() + 86400d));
	}

	/*! \brief Gets whether the player has claimed the specified reward
	 *  
	 *  \param i Index of reward to check
	 *  \return Whether the player has claimed the specified reward.
	 */
	public bool HasClaimedEvent(int i)
	{
		// A tier counts as claimed when its stored counter is above zero. Claiming adds 1, so a
		// double claim still reads as claimed.
		return m_eventQuestRewardsReceived[i].Get(ref QuestConfig.questCoefficients) > 0;
	}

	/*! \brief Gets whether the player has claimed all avaialble event rewards
	 *  
	 *  \return Whether the player has claimed all avaialble event rewards
	 */
	public bool AllEventRewardsClaimed()
	{
		bool areClaimed = true;

		if (GetEventQuest(TagEnum.event_main) == null)
		{
			return false;
		}

		if (m_eventQuestRewardsReceived.Count < 1)
		{
			return false;
		}

		// The tier count comes from the main quest's goal amount. It must not exceed the number of
		// stored claim flags, or the indexing throws.
		for (int i = 0; i < GetEventQuest(TagEnum.event_main).GetAppropriateGoalAmount(); i++)
		{
			areClaimed &= m_eventQuestRewardsReceived[i].Get(ref QuestConfig.questCoefficients) > 0;
		}

		return areClaimed;
	}

	/*! \brief Gets whether the player has unclaimed rewards available for the event
	 *  
	 *  \return Whether the player has unclaimed rewards available for the event.
	 */
	public bool CanClaimEventReward()
	{
		if (GetEventQuest(TagEnum.event_main) == null)
		{
			return false;
		}

		if (m_eventQuestRewardsReceived.Count < 1)
		{
			return false;
		}

		for (int i = 0; i < GetEventQuest(TagEnum.event_main).GetAppropriateGoalAmount(); i++)
		{
			// Tier i is checked against m_eventQuests[i], so the sub-quests have to sit in tier
			// order ahead of the main quest.
			if (m_eventQuests[i].IsComplete() && !HasClaimedEvent(i))
			{
				return true;
			}
		}

		return false;
	}
	
	/*! \brief Determines whether this instance can claim a reward.
	 *  
	 *  Determines whether this instance can claim a reward.
	 *  
	 *  \return true if this instance can claim a reward; otherwise, false.
	 */
	public bool CanClaimReward()
	{
		foreach (Quest quest in m_currentQuests)
		{
			if (quest.CanClaimReward ())
			{
				return true;
			}
		}
			
		return false;

	}
	
	/*! \brief Determines if a current quest has expired..
	 *  
	 *  Determines if a current quest has expired.
	 *  
	 *  \return True if there is an expired quest; otherwise, false.
	 */
	public bool HasExpiredQuest ()
	{
		foreach(Quest quest in m_currentQuests)
		{
			if(quest.IsTimedQuest() && quest.GetTimeRemaining() <= 0 && !quest.WasCompletedInTime())
			{
				return true;
			}
		}
		
		return false;
	}
	
	private int Hash (List<TagEnum> tags)
	{
		int hash = 0;
		foreach (TagEnum tag in tags)
		{
			hash += tag.GetHashCode ();
		}
		
		return hash;
	}
	
	/*! \brief Process all entries currently in the update queue.
	 *  
	 *  Processes all entries in the update queue.
	 */
	public void ProcessUpdateQueue ()
	{
		// Clearing the queue is the whole of processing here; the queue is never drained item by
		// item.
		m_progressQueue.Clear ();
	}
	
	/*! \brief Determines whether any quests are active..
	 *  
	 *  Determines whether any quests are active.
	 *  
	 *  \return True if the quests are active; otherwise, false.
	 */
	public bool AreQuestsActive ()
	{
		return m_currentQuests.Count > 0;
	}
	
	/*! \brief Determines whether another quest is available to be started.
	 *  
	 *  Determines whether another quest is available to be started.
	 *  
	 *  \return True if there is a quest available; otherwise, false.
	 */
	public bool HasNextQuest ()
	{
		// This always reports that a quest is available.
		return true;
	}
	
	private void TryGettingMoreQuests ()
	{
		// Keep track of the quest categories the player has now
		List<TagEnum> currentCategories = new List<TagEnum> ();
		// A category already held blocks any new regular quest of that category. This keeps at
		// most one regular quest per category.
		foreach (Quest quest in m_currentQuests)
		{
			currentCategories.Add (quest.GetCategory ());
		}

		// Get normal quests
		if (!GlobalVars.timedQuestsOnly)
		{
			foreach (QuestConfig questConfig in Main.gameConfig.quests.Values)
			{
				// No new quests
				if (m_currentQuests.Count >= MAX_CURRENT_QUESTS)
				{
					break;
				}
				
				// Get the category of the quest
				TagEnum category = questConfig.category;
				
				// This quest hasn't been seen before and we need a quest from that category and the quest prereqs are met
				if (!HasQuestBeenSeen (questConfig.name)
				    && IsCategoryNeeded (currentCategories, category) 
				    && IsQuestAvailable (questConfig))
				{
   					Quest questInstance = new Quest();
   					questInstance.Init(questConfig);
                    questInstance.PopulateStartingAmounts();
					m_currentQuests.Add (questInstance);
					// The quest is marked seen as soon as it starts. If it is dismissed, it is
					// never offered again.
					m_seenQuestsNames.Add (questInstance.config.name);

					// Add this to the list of current categories
					currentCategories.Add (category);
					Analytics.GetEvent<QuestEvent> ().Started (questInstance);
				}
			}
		}
 		
		// Get timed quests last - we're going to fill whatever space we have against non-timed quests with timed quests
		if (!Main.GetInstance ().pm.IsInFTUE ())
		{
			// Timed quests fill whatever slots remain, up to MAX_CURRENT_QUESTS. A null result
			// means no timed quest is available and ends the filling. Players in the FTUE get no
			// timed quests.
			for(int i = m_currentQuests.Count; i < MAX_CURRENT_QUESTS; ++i) {
				Quest timedQuest = TimedQuestMgr.instance.FindNewTimedQuest();
				if (timedQuest == null)
					break;
				m_currentQuests.Add (timedQuest);
				currentCategories.Add (timedQuest.GetCategory ());
				Analytics.GetEvent<QuestEvent> ().Started (timedQuest);
			}
		}
		
		UpdateCurrentQuests ();
	}
	
	private bool HasQuestBeenSeen (TagEnum questName)
	{
		if (m_seenQuestsNames.IndexOf (questName) == -1)
		{
			return false;
		}
		
		return true;
	}

	private bool DoesQuestRequireTroopSpace (QuestConfig questConfig)
	{
		return questConfig.requiresTroopSpace;
	}

	/*! \brief Determines whether the specified quest is available.
	 *  
	 *  Determines whether the specified quest is available.
	 *  
	 *  \param questConfig The configuration of the quest we want to check.
	 *  \return true if the quest is available to be started; otherwise, false.
	 */
	public bool IsQuestAvailable (QuestConfig questConfig)
	{
		return (ArePrereqsCompleted (questConfig) && IsTroopSpaceAvailableIfNecessary (questConfig));
	}

	/*! \brief Determines whether the specified quest exists in the quest configuration.
	 *  
	 *  \param questName The name of the quest to check.
	 *  \return true if the quest is configured; otherwise, false.
	 */
	public bool IsQuestValid (TagEnum questName)
	{
		return Main.gameConfig.quests.ContainsKey (questName);
	}
	
	bool ArePrereqsCompleted (QuestConfig questConfig)
	{
		foreach (QuestPrereqConfig prereq in questConfig.prereqs)
		{
			if (prereq.type == "quest")
			{
				if (!IsQuestCompleted (Tag.GetTagFromString (prereq.value)))
				{
					return false;
				}
			}
			else if(prereq.value == "lifetimeStat")
			{
				if(Main.GetInstance().pm.GetLifetimeQuestStat(Tag.GetTagFromString (prereq.value)) < System.Int32.Parse (prereq.value))
				{
					return false;
				}
			}
		}
		
		// An age of 0 or 1 puts no age limit on a quest.
		if (questConfig.age != 0 && questConfig.age > 1 && Main.GetInstance ().pm.GetAge () < questConfig.age)
		{
			return false;
		}
		
		return true;
	}

	private bool IsTroopSpaceAvailableIfNecessary (QuestConfig questConfig)
	{
		// No regular quest is offered while the player is at age 1.
		if (Main.GetInstance().pm.GetAge() == 1) 
		{ 
			return false; 
		}

		if (DoesQuestRequireTroopSpace (questConfig) && Main.GetInstance ().troopMgr.IsAtTroopCapacityNoWarning (TagEnum.TROOPS))
		{
			return false;
		}

		return true;
	}

	private bool IsCategoryNeeded (List<TagEnum> currentCategories, TagEnum category)
	{
		return !currentCategories.Contains (category);
	}
	
	private bool IsQuestCompleted (TagEnum questName)
	{
		// This reads the singleton's list, not this object's own list.
		return instance.m_completedQuests.Contains (questName);
	}
	
	private bool IsQuestActive (TagEnum questName)
	{
		foreach (Quest quest in m_currentQuests)
		{
			if (quest.config.name == questName)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/*! \brief Dismisses the current quests.
	 *  
	 *  Dismisses all of the current quests.
	 */
	public void DismissCurrentQuests ()
	{
		List<Quest> deleteQuests = new List<Quest> ();

		// The quests are copied first because DismissQuest removes from m_currentQuests and
		// refills it, and that would break a direct foreach.
		foreach (Quest q in m_currentQuests)
		{
			deleteQuests.Add (q);
		}

		foreach (Quest q in deleteQuests)
		{
			DismissQuest (q.config.name);
		}
	}
	
	/*! \brief Dismisses the quest.
	 *  
	 *  Dismisses the requested quest.
	 *  
	 *  \param questName The name of the quest to dismiss.
	 */
	public void DismissQuest (TagEnum questName)
	{
		// Begin state for analytics
		DBG.AddEventHistory ("quest_dismiss:"+questName.ToString());

		// This throws when the quest is not current; callers must pass the name of an active
		// quest.
		Quest quest = GetCurrentQuest (questName);

		// For stat delta quests, the reset point is moved past the quest's total so the next quest
		// line counts from there.
		if(quest.GetQuestType() == "lifetime_stat_delta")
		{
			Main.GetInstance().pm.UpdateLifetimeQuestResetPoint(quest.GetLifetimeStatId(), quest.GetTotalAmount());
		}
		
		m_currentQuests.Remove (quest);
		
		// A failed timed quest is reported to TimedQuestMgr. It is not added to the completed
		// list.
		if (quest.IsTimedQuest ())
		{
			TimedQuestMgr.instance.FailedTimedQuest ();
		}
	

		// State for analytics tracking
		Analytics.GetEvent<QuestEvent> ().Failed (quest);

		m_lastQuestCompleted = questName;
		TryGettingMoreQuests ();
		Main.GetInstance().SavePlayerState();
	}

	/*! \brief Claims the reward for the specified quest.
	 *  
	 *  Claims the requested quest.
	 *  
	 *  \param questName The name of the quest to claim.
	 */
	public void ClaimReward (TagEnum questName)
	{
		DBG.AddEventHistory ("quest_claim:"+questName.ToString());

		Quest completedQuest = GetCurrentQuest (questName);

		if(completedQuest.GetQuestType() == "lifetime_stat_delta")
		{
			Main.GetInstance().pm.UpdateLifetimeQuestResetPoint(completedQuest.GetLifetimeStatId(), completedQuest.GetTotalAmount());
		}

		string fullMsg = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_reward");
		bool hasAppended = false;
		foreach (DeltaConfig reward in completedQuest.config.rewards)
		{
			if (IsRewardResource(reward))
			{
				int resourceTotalNow = Main.GetInstance().pm.GetTotalStat(reward.tag);
				int resourceMaxNow = Main.GetInstance().pm.GetTotalMaxStat(reward.tag);
				Analytics.Platform.EarnEvent(
					"complete",
					"progression",
					questName.ToString(),
					reward.tag,
					reward.GetAmount(),
					reward.GetAmount(),
					0,
					0,
					"quest",
					0,
					0,
					1,
					resourceTotalNow,
					resourceMaxNow);
			}


			// Every reward is added to the player model, including XP. XP is left out only from
			// the message text.
			Main.GetInstance().pm.SimAdd(reward.tag, reward.GetAmount());
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(reward.tag, reward.GetAmount(), BgAnalysis.GETRESON.SY_MISSION);

			if (reward.tag == TagEnum.GEMS)
			{
				Main m = Main.GetInstance();
				// The gem modifier is raised now and lowered by the same amount 1.25 seconds later
				// by the coroutine, so the change is temporary.
				m.gemModifier += reward.GetAmount();
				Main.GetInstance().StartCoroutine(GemAdjustmentCoroutine(reward.GetAmount()));
			}
			
			if (reward.tag != TagEnum.XP)
			{
				if (hasAppended)
				{
					fullMsg = fullMsg + " ";

				}
				
				fullMsg = fullMsg + NumericFormatter.ToDelimitedString(reward.GetAmount()) + UIMarkup.GetResourceTextIcon(reward.tag);
				hasAppended = true;
			}
		}
		
		GlobalMessage.Add(fullMsg);
		
		m_currentQuests.Remove (completedQuest);
		
		// Only regular quests count as completed for prerequisites. A timed quest completion goes
		// to TimedQuestMgr instead.
		if (!completedQuest.IsTimedQuest ())
		{
			m_completedQuests.Add (questName);
		}
		else
		{
			TimedQuestMgr.instance.CompletedTimedQuest ();
		}
		
		Analytics.GetEvent<QuestEvent> ().Completed (completedQuest);
		m_lastQuestCompleted = questName;
		TryGettingMoreQuests ();
		Main.GetInstance().SavePlayerState();
	}

	public bool IsRewardResource(DeltaConfig reward)
	{
		return reward.tag == TagEnum.GOLD || reward.tag == TagEnum.FOOD || reward.tag == TagEnum.OIL || reward.tag == TagEnum.GEMS;
	}

	IEnumerator GemAdjustmentCoroutine(int amount)
	{
		yield return new WaitForSeconds(1.25f);
		
		Main m = Main.GetInstance();
		m.gemModifier -= amount;
	}
	
	/*! \brief Gets the specified current quest.
	 *  
	 *  Gets the requested current quest.
	 *  
	 *  \param questName The name of the quest to get.
	 *  \return The quest.
	 */
	public Quest GetCurrentQuest (TagEnum questName)
	{
		// If more than one current quest shares a name, the last match is returned.
		Quest returnQuest = null;
		foreach(Quest quest in m_currentQuests)
		{
			if (quest.config.name == questName)
			{
				returnQuest = quest;
			}
		}
		
		return returnQuest;
	}
	

	/*! \brief Gets the list of current quests.
	 *  
	 *  Gets the list of current quests.
	 *  
	 *  \return The quests.
	 */
	public List<Quest> GetCurrentQuests ()
	{
		return m_currentQuests;
	}
	
	public void StartUpdates ()
	{
		m_updateStarted = true;
	}
	
	public void StopUpdates ()
	{
		m_updateStarted = false;
	}
	
	/*! \brief Performs the per-frame Update logic for the manager.
	 *  
	 *  Performs the per-frame Update logic for the manager. This needs to be called
	 *  once per frame in order to cycle through all of the quests and have them
	 *  check there current progress.
	 */
	public void Update ()
	{
		if (m_updateStarted && GlobalVars.isWorldFinishedPopulating && Main.GetInstance ().IsAtPeacefulHome ())
		{
			double currentTime = Main.getTime ();
			// Quest progress is recalculated at most once a second, and only while at home with
			// the world fully populated.
			if (m_lastUpdate + UPDATE_TICK_TIME < currentTime)
			{
				m_lastUpdate = currentTime;
				UpdateCurrentQuests();
			}
		}
	}

	public void UpdateCurrentQuests()
	{
		foreach (Quest quest in m_currentQuests)
		{
			quest.Update ();
		}

		// More than four current quests is taken as a sign of corrupt save data. It is logged only
		// once per session.
		if (m_currentQuests.Count > 4 && !m_tooManyQuestsErrorShown)
		{
			m_tooManyQuestsErrorShown = true;
			DBG.Log("Possible blob corruption detected. Quest Count: " + m_currentQuests.Count, DBG.LogSeverity.SEVERE);
		}

		// Coming of the Masses Update/Fill Quest
		if (GlobalVars.EventSystemEnabled && GlobalVars.EventSystemHash != "0")
		{
			Debug.LogError(">>>>>>>>>>>EventSystemHash: " + GlobalVars.EventSystemHash);
			try
			{
				if (WinMgr.GetInstance().IsEventWinReady() && WinMgr.GetInstance().eventWin.gameObject.activeSelf)
				{
					WinMgr.GetInstance().eventWin.UpdateTimeLabel();
			
					if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) >= Main.gameConfig.eventConfig.endDate && !WinMgr.GetInstance().eventWin.hasPassedEndDate)
					{
						WinMgr.GetInstance().eventWin.UpdateQuestUI();
						WinMgr.GetInstance().eventWin.hasPassedEndDate = true;
					}
				}

				// Before the event starts, starting amounts keep being reset, so progress counts
				// only from startDate.
				if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) < Main.gameConfig.eventConfig.startDate)
				{
					foreach (Quest quest in m_eventQuests)
					{
						quest.PopulateStartingAmounts();
					}
				}
				else if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) >= Main.gameConfig.eventConfig.startDate && Main.epochStart.AddSeconds(Main.getUnwarpedTime()) <= Main.gameConfig.eventConfig.endDate)
				{
					if (WinMgr.GetInstance().IsEventWinReady() && WinMgr.GetInstance().eventWin.gameObject.activeSelf && !WinMgr.GetInstance().eventWin.progressTab.gameObject.activeSelf)
					{
						WinMgr.GetInstance().eventWin.UpdateSplashUI();
						WinMgr.GetInstance().eventWin.progressTab.SetActive(true);
						WinMgr.GetInstance().eventWin.progressBackground.SetActive(true);
					}

					// This relies on the main quest being last and needs at least two event
					// quests, because Count - 2 is read below. Updates stop once the main quest is
					// complete.
					if (!m_eventQuests[m_eventQuests.Count - 1].IsComplete())
					{
						for (int i = 0; i < m_eventQuests.Count; i++)
						{
							m_eventQuests[i].Update();

							if (m_eventQuests[i].IsComplete() && i < m_eventQuests.Count - 1)
							{
								// Each completed sub-quest raises the event tier stat to its
								// 1-based index. The highest completed index seen last wins.
								Main.GetInstance().pm.SetLifetimeQuestStat(TagEnum.event_main, i + 1);
							}
						}

						Main.GetInstance().pm.SetEventAmount(m_eventQuests[m_eventQuests.Count - 2].GetCurrentAmount());

						// Saving and the analytics event fire only when the tier goes up, since
						// EventTierUpdate records the last tier handled.
						if (GlobalVars.isWorldFinishedPopulating && GlobalVars.EventTierUpdate < Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.event_main))
						{
							WinMgr.GetInstance().laypWin.UpdateUI();
							Main.GetInstance().SavePlayerState();
							GlobalVars.EventTierUpdate = Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.event_main);
							if (GlobalVars.EventTierUpdate > 0)
							{
								Analytics.GetEvent<EventEvent>().RewardEarned(GlobalVars.EventTierUpdate);
							}
						}
					}
				}

				if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) >= Main.gameConfig.eventConfig.rewardDate)
				{
					// After the reward date the hash is set to "0", so this event block is skipped
					// on later ticks.
					GlobalVars.EventSystemHash = "0";
					if (WinMgr.GetInstance().IsEventWinReady() && !(RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.RailId == "event_system"))
					{
						//Hide the event window so the rail event panel can be shown
						WinMgr.GetInstance().HideEventWin();
					}
				}
			}
			catch
			{
			}
		}
		//There is some case where the main event window should be hidden
		else if (WinMgr.GetInstance().IsEventWinReady() && RailsMgr.Instance.RailId == null)
		{
			Debug.LogError(">>>>>>>>>>>HideEventWin: ");
			WinMgr.GetInstance().HideEventWin();
		}
	}
	
	/*! \brief Creates a quest by it's configuration.
	 *  
	 *  Creates a quest by using it's configuration.
	 *  
	 *  \param questName The name of the quest to perform the logic for.
	 *  \return 
	 */
	public Quest CreateQuestByConfig (TagEnum questName)
	{
		Quest quest = new Quest ();
		quest.Init (QuestConfig.GetStandard (questName));
		return quest;
	}

    public void ForceStartQuest(TagEnum questName)
    {
        // Start fills free slots before the forced quest is added.
        Start();

		Quest quest = CreateQuestByConfig(questName);
        quest.PopulateStartingAmounts();

        // blow away and current quests - this is not reversible because we don't save which ones we blew away
        if (m_currentQuests.Count > 0)
        {
            // Only the first current quest and the first seen name are removed, so the quest list
            // stays within its size limit. The removed quest is lost.
            m_currentQuests.RemoveAt(0);
        }

        if (m_seenQuestsNames.Count > 0)
        {
            m_seenQuestsNames.RemoveAt(0);
        }

        // Add the forced quest
        m_currentQuests.Add(quest);
        m_seenQuestsNames.Add(quest.config.name);
		Analytics.GetEvent<QuestEvent> ().Started (quest);
    }

	// This is used by the diplomat script so I can test things in game		
	public void ForceStartTimedQuest (TagEnum questName)
	{
		Start ();
		
		Quest quest = TimedQuestMgr.instance.FindNewTimedQuestByName_DEBUG(questName);
		
		// blow away and current quests - this is not reversible because we don't save which ones we blew away
		if (m_currentQuests.Count > 0)
		{
			m_currentQuests.RemoveAt(0);
		}
		
		if (m_seenQuestsNames.Count > 0)
		{
			m_seenQuestsNames.RemoveAt(0);
		}
		
		// Add the forced quest
		m_currentQuests.Add(quest);
		m_seenQuestsNames.Add(quest.config.name);
		Analytics.GetEvent<QuestEvent> ().Started (quest);
		Main.GetInstance().SavePlayerState();
	}

	/*! \brief Logic to start the quests on the first run.
	 *  
	 *  Special logic to start the quests on the first run of the QuestMgr.
	 */
	public void Start ()
	{
		// This will attempt to find a quest that matches the heroV2 prereq if we just got to A2
		TryGettingMoreQuests ();
		
		hasStarted = true;

        //Update Lay indicator for TrophyButton
        WinMgr.GetInstance().laypWin.UpdateUI();
	}
	
	public static void TestFillEvent()
	{
	}

	public const string EVENT_FPS_DATA_COLLECT_ENTER = "fps_data_collect_enter";

	/// <summary>
	/// No quest counts named events; they go to the event history that DBG keeps.
	/// </summary>
	public void TriggerNamedEvent(string eventName)
	{
		DBG.AddEventHistory(eventName);
	}
	
	public static void FillEvent(Dictionary<string, object> data)
	{
		Main.gameConfig.eventConfig = EventConfig.GetByServer(data);
		Main.gameConfig.eventQuests = QuestConfig.GetManyByServer(data);
		
		// A reset rebuilds every event quest and gives each tier a claim flag of zero. Without a
		// reset, the existing quests are re-initialised by name, and there must already be one per
		// config.
		if (QuestMgr.instance.shouldResetEvent)
		{
			Main.GetInstance().pm.SetLifetimeQuestStat(TagEnum.event_main, 0);
			QuestMgr.instance.m_eventQuests.Clear();
			QuestMgr.instance.m_eventQuestRewardsReceived.Clear();
			
			foreach(KeyValuePair<TagEnum, QuestConfig> config in Main.gameConfig.eventQuests)
			{
				Quest currentQuestLine = new Quest();
				currentQuestLine.Init(config.Value);
				currentQuestLine.PopulateStartingAmounts();
				QuestMgr.instance.m_eventQuests.Add(currentQuestLine);

				QuestMgr.instance.m_eventQuestRewardsReceived.Add(FuzzedInt.Create(ref QuestConfig.questCoefficients, 0));
			}
			if (WinMgr.GetInstance().IsEventWinReady())
			{
				WinMgr.GetInstance().eventWin.ReInit();
			}
			QuestMgr.instance.shouldResetEvent = false;
		}
		else
		{
			// The last slot always gets event_main, and slot i gets event_quest(i+1).
			QuestMgr.instance.m_eventQuests[QuestMgr.instance.m_eventQuests.Count - 1].Init(Main.gameConfig.eventQuests[TagEnum.event_main]);

			for (int i = 0; i < QuestMgr.instance.m_eventQuests.Count - 1; i++)
			{
				int curNum = i + 1;
				QuestMgr.instance.m_eventQuests[i].Init(Main.gameConfig.eventQuests[Tag.GetTagFromString("event_quest" + curNum.ToString())]);
			}
		}

		WinMgr.GetInstance().laypWin.InitEventButton();
	}
	
	public ConfirmationOverlay StartEventBuildingReward(TagEnum itemName, out EntityController ec, FuzzedLong duration)
	{
		GlobalVars.isPurchasingBuilding = true;

		EntityController newEntityController = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);

		Vector3 pos;

		// The reward's duration is applied before placement, and the entity goes into move mode so
		// the player can position it.
		newEntityController.SetDuration(duration.Get(ref QuestConfig.questCoefficients));
		Util.FindCanPlaceSpot(newEntityController, out pos, Util.GetCameraIsoPosition());

		newEntityController.gameObject.SetActive(true);
		newEntityController.ForcePosition(pos);

		newEntityController.display.SetMoveMode(true);
		newEntityController.UpdateDisplay();
		GameInputArbitrator GameInput = Main.GetInstance().GameInput;
		newEntityController.StartPurchaseMode();

		// Activate the move input.
		GameInput.LockSelection(newEntityController);
	
		Util.CenterCameraOnIsoPosition(newEntityController.isobody.position, () => {
		});
		CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;

		ConfirmationOverlay eventBuildingRewardOverlay = newEntityController.gameObject.AddComponent<SimpleConfirmationOverlay>();
		eventBuildingRewardOverlay.Init();

		// Close all actions windows.
		ActionWinController.GetInstance().HideActionWin();

		if (newEntityController != null)
		{
			newEntityController.display.FullFrontal();
		}

		ec = newEntityController;
		return eventBuildingRewardOverlay;
	}

	public ConfirmationOverlay StartEventBlessingReward(TagEnum itemName, out EntityController ec, FuzzedInt uses, FuzzedLong duration)
	{
		// Only one blessing of a type may exist; if one is already present, null is returned and
		// ec is null.
		if (Main.GetInstance().tagQuery.GetOne(itemName) == null)
		{
			EntityController newEntityController = GameObjectFactory.CreateEntityByConfig(itemName, Main.GetInstance().pm);

			Vector3 pos;

			newEntityController.SetEventStats(uses.Get(ref QuestConfig.questCoefficients), duration.Get(ref QuestConfig.questCoefficients));

			Util.FindCanPlaceSpot(newEntityController, out pos, Util.GetCameraIsoPosition());

			newEntityController.gameObject.SetActive(true);
			newEntityController.ForcePosition(pos);

			newEntityController.display.SetMoveMode(true);
			newEntityController.UpdateDisplay();
			GameInputArbitrator GameInput = Main.GetInstance().GameInput;
			newEntityController.StartPurchaseMode();

			// Activate the move input.
			GameInput.LockSelection(newEntityController);
		
			Util.CenterCameraOnIsoPosition(newEntityController.isobody.position, () => {
			});
			CameraHelper.OrthographicSize = GlobalVars.CAMERA_DEFAULT_ZOOM;

			ConfirmationOverlay eventBuildingRewardOverlay = newEntityController.gameObject.AddComponent<SimpleConfirmationOverlay>();
			eventBuildingRewardOverlay.Init();

			// Close all actions windows.
			ActionWinController.GetInstance().HideActionWin();

			if (newEntityController != null)
			{
				newEntityController.display.FullFrontal();
			}

			ec = newEntityController;
			return eventBuildingRewardOverlay;
		}
		else
		{
			ec = null;
			return null;
		}
	}

	public void ClaimEventReward(int questIdx)
	{
		isClaimingEventReward = true;
		DBG.AddEventHistory("event_quest_claim: " + "event_quest" + questIdx.ToString());
		// questIdx is 1-based, and the claim flag used is at questIdx - 1. rewards[0] is the
		// reward itself and rewards[1] is the duration, so every event reward config needs at
		// least two entries.
		Quest eventQuest = GetEventQuest(Tag.GetTagFromString("event_quest" + questIdx.ToString()));

		string fullMsg = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_reward");
		DeltaConfig reward = eventQuest.config.rewards[0];
		FuzzedLong eventBuildingDuration = FuzzedLong.Create(ref QuestConfig.questCoefficients, eventQuest.config.rewards[1].GetAmount());

		eventRewardBeingClaimed = null;
		eventRewardOverlay = null;
		switch(eventQuest.config.eventRewardType)
		{
			case(QuestConfig.EventRewardType.Troops):
				EntityController factoryEntity = GetOpenTroopFactory(reward.tag);

				if (factoryEntity != null)
				{
					IList<EntityController> factoryQueues = Main.GetInstance().tagQuery.Get(factoryEntity.entityId);
					int queuedTroopPopulation = 0;

					foreach(EntityController batch in factoryQueues)
					{
						queuedTroopPopulation += batch.GetEnqueuedTroopPopulation();
					}

					int currentTroopPopulationForFactory = queuedTroopPopulation + Main.GetInstance().troopMgr.GetTotalTroopPopulation(factoryEntity.CapStat());
					// The capacity needed is count times queue cost. For example, 10 troops at
					// cost 2 need 20 free population, counting troops already queued in the
					// factory's batches.
					if (currentTroopPopulationForFactory + reward.GetAmount() * TroopConfig.GetQueueCost(reward.tag, Main.GetInstance().pm.GetTroopLevel(reward.tag)) > Main.GetInstance().troopMgr.GetTroopCapacity(factoryEntity.CapStat()))
					{
						WinMgr.GetInstance().ShowOkClosePopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("trainspell_no_room"),
						                                      string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("event_troop_cap_error"), reward.GetAmount() * TroopConfig.GetQueueCost(reward.tag, Main.GetInstance().pm.GetTroopLevel(reward.tag)), factoryEntity.GetDisplayName()), null,
						                                      Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null);
					}
					else
					{
						// The claim flag is set only after the capacity check passes, so a refused
						// claim can be tried again.
						instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);
						for (int i = 0; i < reward.GetAmount(); i++)
						{
							Util.AddTroopToSimulation(factoryEntity, reward.tag, TroopCampHelper.MethodToFormation.MOVE, true);
							Main.GetInstance().UpdateEntity(factoryEntity);
						}
						fullMsg = fullMsg + NumericFormatter.ToDelimitedString(reward.GetAmount()) + " " + EntityConfig.Get (reward.tag).GetDisplayName();
						GlobalMessage.Add(fullMsg);

						//Analytics
						Analytics.GetEvent<EarnEvent>().EventReward(
							"troops",
							GlobalVars.EventTierUpdate,
							TagEnum.event_reward,
							0,
							0,
							0,
							reward.tag,
							reward.GetAmount());

						Analytics.GetEvent<EventEvent>().RewardClaimed(GlobalVars.EventTierUpdate, reward.tag);

						Main.GetInstance().SavePlayerState();
					}
				}

				// Every immediate reward type clears the claim flag, whether or not the claim
				// succeeded.
				isClaimingEventReward = false;
			break;
			case(QuestConfig.EventRewardType.Mercs):
				EntityController mercsCamp = Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp);

				if(mercsCamp == null)
				{
					WinMgr.GetInstance().ShowOkClosePopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("trainspell_no_room"),
					                                      Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_mercs_build"), null,
					                                      Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null);
				}
				else
				{
					int maxMercTroops = mercsCamp.GetMercenaryCap();

					if (Main.GetInstance().troopMgr.GetTotalMercenaryPopulation() + reward.GetAmount() <= maxMercTroops)
					{
						instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);
						EntityController mercsCampController = Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp);
						RecipeConfig mercenaryRecipe = mercsCampController.GetMercenaryRecipe(reward.tag);
						mercsCampController.StartRecipeDelivery(mercenaryRecipe.name, true);
						
						fullMsg = fullMsg + NumericFormatter.ToDelimitedString(reward.GetAmount()) + " " + EntityConfig.Get (reward.tag).GetDisplayName();
						GlobalMessage.Add(fullMsg);

						//Analytics
						Analytics.GetEvent<EarnEvent>().EventReward(
							"mercs",
							GlobalVars.EventTierUpdate,
							TagEnum.event_reward,
							0,
							0,
							0,
							reward.tag,
							reward.GetAmount());

						Analytics.GetEvent<EventEvent>().RewardClaimed(GlobalVars.EventTierUpdate, reward.tag);

						Main.GetInstance().SavePlayerState();
					}
					else
					{
						WinMgr.GetInstance().ShowOkClosePopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("trainspell_no_room"),
						                                      Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_mercs_no_room"),
						                                      null, Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null);
					}
				}

				isClaimingEventReward = false;
			break;
			case(QuestConfig.EventRewardType.General):
				// General rewards are granted without any check, and they need a fort to exist.
				instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);
				EntityController fortController = Main.GetInstance().tagQuery.GetOne(TagEnum.fort);
				Util.AddTroopToSimulation(fortController, reward.tag, TroopCampHelper.MethodToFormation.MOVE, true);

				fortController.FinishGeneralCooldown(reward.tag);//Activate the goody general
				Main.GetInstance().UpdateEntity(fortController);//save it to the server

				if(Util.IsGeneral(reward.tag)){
					for(int i = 0; i< fortController.GetActiveGenerals().Count; i++){
						fortController.CreateGarrisonedDefender();
					}
				}
				
				fullMsg = fullMsg + NumericFormatter.ToDelimitedString (reward.GetAmount()) + " " + EntityConfig.Get (reward.tag).GetDisplayName();
				GlobalMessage.Add(fullMsg);

				//Analytics
				Analytics.GetEvent<EarnEvent>().EventReward(
					"general",
					GlobalVars.EventTierUpdate,
					TagEnum.event_reward,
					0,
					0,
					0,
					reward.tag,
					reward.GetAmount());

				Analytics.GetEvent<EventEvent>().RewardClaimed(GlobalVars.EventTierUpdate, reward.tag);

				Main.GetInstance().SavePlayerState();

				isClaimingEventReward = false;
				break;
			case(QuestConfig.EventRewardType.Resource):
				// A resource reward is refused outright rather than partly granted when it would
				// go over storage capacity.
				if (Main.GetInstance().pm.GetTotalStat(reward.tag) + reward.GetAmount() <= (Main.GetInstance().pm.GetMaxResourceQuantity(reward.tag)))
				{
					instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);
					Main.GetInstance().pm.SimAdd(reward.tag, reward.GetAmount());//simulated.. saved with player state save
					BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(reward.tag, reward.GetAmount(), BgAnalysis.GETRESON.SY_MISSION);
					if (reward.tag == TagEnum.GEMS)
					{
						Main m = Main.GetInstance();
						m.gemModifier += reward.GetAmount();
						Main.GetInstance().StartCoroutine(GemAdjustmentCoroutine(reward.GetAmount()));
					}
					
					if (IsRewardResource(reward))
					{
						fullMsg = fullMsg + NumericFormatter.ToDelimitedString(reward.GetAmount()) + UIMarkup.GetResourceTextIcon(reward.tag);
					}
					
					GlobalMessage.Add(fullMsg);

					//Analytics
					int resourceTotalNow = Main.GetInstance().pm.GetTotalStat(reward.tag);
					int resourceMaxNow = Main.GetInstance().pm.GetTotalMaxStat(reward.tag);

					Analytics.GetEvent<EarnEvent>().EventReward(
						"resource",
						GlobalVars.EventTierUpdate,
						reward.tag,
						reward.GetAmount(), 
						resourceTotalNow, 
						resourceMaxNow, 
						TagEnum.NULL,
						0);

					Analytics.GetEvent<EventEvent>().RewardClaimed(GlobalVars.EventTierUpdate, reward.tag);

					Main.GetInstance().SavePlayerState();
				}
				else
				{
					WinMgr.GetInstance().ShowOkClosePopup(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_capacity_reached"), UIMarkup.GetResourceTextIcon(reward.tag)),
					                                      string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("event_resource_cap_error"), UIMarkup.GetResourceTextIcon(reward.tag)),
					                                      null, Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null);
				}

				isClaimingEventReward = false;
				break;
			case(QuestConfig.EventRewardType.Building):
				WinMgr.GetInstance().HideEventWin();
				// Building and blessing rewards are recorded only when placement is confirmed.
				// Until then, isClaimingEventReward stays true, and a cancel clears it without
				// recording anything.
				eventRewardOverlay = StartEventBuildingReward(reward.tag, out eventRewardBeingClaimed, eventBuildingDuration);
				if (eventRewardOverlay != null)
				{
					eventRewardOverlay.SetConfirmationAction(() => {
						if(!Util.BuildingPlacementAllowed(eventRewardBeingClaimed))
						{
							GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place"));
						}
						else
						{
							instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);
							eventRewardBeingClaimed.OnCompletePurchase();
							eventRewardBeingClaimed.DoFreeBuyThrough();
							// This levels up from level 1 up to the player's age minus 4. An age
							// of 5 or lower gives no level-ups, and age 7 gives two.
							for (int levelUps = Main.GetInstance().pm.GetAge() - 4, level = 1; level < levelUps; level++)
							{
								eventRewardBeingClaimed.LevelUp();
							}
							Main.GetInstance().InsertEntity(eventRewardBeingClaimed);
							Main.GetInstance().GameInput.UnlockSelection();
							Main.GetInstance().GameInput.DoUnselect();
							ActionWinController.GetInstance().SetOnMove(false);
							eventRewardOverlay.Destroy();
							UnityEngine.Object.Destroy(eventRewardOverlay);

							fullMsg = fullMsg + NumericFormatter.ToDelimitedString(reward.GetAmount()) + " " + EntityConfig.Get(reward.tag).GetDisplayName();
							GlobalMessage.Add(fullMsg);

							//Analytics
							Analytics.GetEvent<EarnEvent>().EventReward(
								"building",
								GlobalVars.EventTierUpdate,
								TagEnum.event_reward,
								0,
								0,
								0,
								reward.tag,
								reward.GetAmount());

							Analytics.GetEvent<EventEvent>().RewardClaimed(GlobalVars.EventTierUpdate, reward.tag);

							Main.GetInstance().SavePlayerState();

							eventRewardBeingClaimed = null;
							eventRewardOverlay = null;
							isClaimingEventReward = false;
							GlobalVars.isPurchasingBuilding = false;
						}
					});

					bool noCancelForRails = RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.NoCancel();
					eventRewardOverlay.SetCancelVisibility(!noCancelForRails);
					eventRewardOverlay.SetCancelAction(() => {
						Display display = eventRewardBeingClaimed.display;
						if(display != null)
						{
							display.EndFullFrontal();
						}

						GameObjectFactory.AddToEntityPool(eventRewardBeingClaimed.entityId, eventRewardBeingClaimed);
						Main.GetInstance().GameInput.UnlockSelection();
						Main.GetInstance().GameInput.DoUnselect();
						ActionWinController.GetInstance().SetOnMove(false);
						eventRewardOverlay.Destroy();
						UnityEngine.Object.Destroy(eventRewardOverlay);

						eventRewardBeingClaimed = null;
						eventRewardOverlay = null;
						isClaimingEventReward = false;
						GlobalVars.isPurchasingBuilding = false;
					});
				}
				break;
			case(QuestConfig.EventRewardType.Blessing):
				if(Main.GetInstance().tagQuery.GetOne(reward.tag) != null)
				{
					WinMgr.GetInstance().ShowOkClosePopup(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("event_claim_error"), UIMarkup.GetResourceTextIcon(reward.tag)),
					                                      string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("blessing_already_active"), UIMarkup.GetResourceTextIcon(reward.tag)), null, Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok"), null);
				}
				else
				{
					WinMgr.GetInstance().HideEventWin();
					eventRewardOverlay = StartEventBlessingReward(reward.tag, out eventRewardBeingClaimed, reward.amount, eventBuildingDuration);
					if (eventRewardOverlay != null)
					{
						eventRewardOverlay.SetConfirmationAction(() => {
							if(!Util.BuildingPlacementAllowed(eventRewardBeingClaimed))
							{
								GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place"));
							}
							else
							{
								instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);
								eventRewardBeingClaimed.OnCompletePurchase();
								eventRewardBeingClaimed.DoFreeBuyThrough();
								Main.GetInstance().InsertEntity(eventRewardBeingClaimed);
								Main.GetInstance().GameInput.UnlockSelection();
								Main.GetInstance().GameInput.DoUnselect();
								ActionWinController.GetInstance().SetOnMove(false);
								eventRewardOverlay.Destroy();
								UnityEngine.Object.Destroy(eventRewardOverlay);

								fullMsg = fullMsg + NumericFormatter.ToDelimitedString(reward.GetAmount()) + " " + EntityConfig.Get(reward.tag).GetDisplayName();
								GlobalMessage.Add(fullMsg);

								//Analytics
								Analytics.GetEvent<EarnEvent>().EventReward(
									"blessing",
									GlobalVars.EventTierUpdate,
									TagEnum.event_reward,
									0,
									0,
									0,
									reward.tag,
									reward.GetAmount());

								Analytics.GetEvent<EventEvent>().RewardClaimed(GlobalVars.EventTierUpdate, reward.tag);

								Main.GetInstance().SavePlayerState();

								eventRewardBeingClaimed = null;
								eventRewardOverlay = null;
								isClaimingEventReward = false;
							}
						});
						
						bool noCancelForRails = RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.NoCancel();
						eventRewardOverlay.SetCancelVisibility(!noCancelForRails);
						eventRewardOverlay.SetCancelAction(() => {
							Display display = eventRewardBeingClaimed.display;
							if(display != null)
							{
								display.EndFullFrontal();
							}

							GameObjectFactory.AddToEntityPool(eventRewardBeingClaimed.entityId, eventRewardBeingClaimed);
							Main.GetInstance().GameInput.UnlockSelection();
							Main.GetInstance().GameInput.DoUnselect();
							ActionWinController.GetInstance().SetOnMove(false);
							eventRewardOverlay.Destroy();
							UnityEngine.Object.Destroy(eventRewardOverlay);

							eventRewardBeingClaimed = null;
							eventRewardOverlay = null;
							isClaimingEventReward = false;
						});
					}
					else if (eventRewardBeingClaimed != null)
					{
						instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);
						Main.GetInstance().SavePlayerState();
						isClaimingEventReward = false;
					}
				}
			break;
			case(QuestConfig.EventRewardType.Spells):
				instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);
				for(int i = 0; i < reward.GetAmount(); i++)
				{
					SpellMgr.instance.AddToSpellInventory(reward.tag);
				}
				fullMsg = fullMsg + NumericFormatter.ToDelimitedString(reward.GetAmount()) + " " + SpellConfig.Get(reward.tag).GetDisplayName();
				GlobalMessage.Add(fullMsg);

				//Analytics
				Analytics.GetEvent<EarnEvent>().EventReward(
					"spells",
					GlobalVars.EventTierUpdate,
					TagEnum.event_reward,
					0,
					0,
					0,
					reward.tag,
					reward.GetAmount());

				Analytics.GetEvent<EventEvent>().RewardClaimed(GlobalVars.EventTierUpdate, reward.tag);

				Main.GetInstance().SavePlayerState();

				isClaimingEventReward = false;
				break;
			case(QuestConfig.EventRewardType.Shipments):
				WinMgr.GetInstance().HideEventWin();
				// Shipments are recorded as claimed before they are dropped. The coroutine later
				// saves and clears the claiming flag.
				instance.m_eventQuestRewardsReceived[questIdx - 1].Add(ref QuestConfig.questCoefficients, 1);

				Main.GetInstance().StartCoroutine(DropEventShipmentRewards(reward));

				fullMsg = fullMsg + NumericFormatter.ToDelimitedString(reward.GetAmount()) + " " + EntityConfig.Get(reward.tag).GetDisplayName();
				GlobalMessage.Add(fullMsg);
				break;
		}
	}
	
	IEnumerator DropEventShipmentRewards(DeltaConfig reward)
	{
		List<EntityController> rewards = new List<EntityController>();

		for(int i = 0; i < reward.GetAmount(); i++)
		{
			EntityController gift = GameObjectFactory.CreateEntityByConfig(reward.tag, Main.GetInstance().pm);
			Vector3 pos = Vector3.zero;
			// A gift that gets no special spot is placed near the camera instead.
			if (!Util.FindCanPlaceSpotSpecial(gift, out pos))
			{
				Util.FindCanPlaceSpot(gift, out pos, Util.GetCameraIsoPosition());
			}
			Main.GetInstance().AddToSimulation(gift);
			gift.ForcePosition(pos);
			rewards.Add(gift);
			yield return new WaitForFixedUpdate();
		}

		//Save the position in a safe place that won't get the entity blob destroyed
		foreach(EntityController reward_ec in rewards)
		{
			// Positions are marked safe before insertion so the saved entity data keeps where each
			// gift was placed.
			reward_ec.isobody.MarkPositionSafeForPersistence();
			Main.GetInstance().InsertEntity(reward_ec);
		}

		Main.GetInstance().SavePlayerState();

		isClaimingEventReward = false;
	}
	
	public void CancelEventRewardClaim()
	{
		if (eventRewardBeingClaimed != null && eventRewardOverlay != null)
		{
			Display display = eventRewardBeingClaimed.display;
			if(display != null)
			{
				display.EndFullFrontal();
			}

			GameObjectFactory.AddToEntityPool(eventRewardBeingClaimed.entityId, eventRewardBeingClaimed);

			Main.GetInstance().GameInput.UnlockSelection();
			Main.GetInstance().GameInput.DoUnselect();
			ActionWinController.GetInstance().SetOnMove(false);
			eventRewardOverlay.Destroy();
			UnityEngine.Object.Destroy(eventRewardOverlay);

			eventRewardBeingClaimed = null;
			eventRewardOverlay = null;
		}

		// Input and action-window state is always reset, even when no placement was pending.
		isClaimingEventReward = false;
		Main.GetInstance().GameInput.UnlockSelection();
		Main.GetInstance().GameInput.DoUnselect();
		ActionWinController.GetInstance().SetOnMove(false);
	}
	
	private EntityController GetOpenTroopFactory (TagEnum troopType)
	{
		IList<EntityController> troopFactories = Main.GetInstance ().tagQuery.Get (TagEnum.troop_factory);
		EntityController troopFactory = null;
		foreach (EntityController tfEc in troopFactories)
		{
			troopFactory = tfEc;
			// The first factory with room for one more troop is chosen. If none has room, the last
			// factory found is returned, and null is returned when there are no factories.
			if (troopFactory.GetTroopCapacity () >= troopFactory.GetTroopCount () + 1)
			{
				return troopFactory;
			}
		}
		
		return troopFactory;
	}
}
