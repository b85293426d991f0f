/*
 * Keeps three pools of timed quests (easy, medium, hard). Each maps a quest tag to a time value:
 * -1.001 when it has not run, otherwise the value from SetStartTimeAndGetEndTime. A points counter
 * picks the pool, with 6 or more meaning hard, 3 or more medium, and less easy. Completing a quest
 * adds a point, and failing removes one with a floor of 0. Init rebuilds the pools from configs in
 * shuffled order. The Load and Get*SaveData methods give persistence direct access to the live
 * dictionaries. The static instance is only what callers assign.
 */
using System;
using System.Collections.Generic;

public class TimedQuestMgr
{
	private static int m_mediumThreshhold = 3;
	private static int m_hardThreshhold = 6;
	
	private Dictionary<TagEnum, double> m_easyTimedQuests = new Dictionary<TagEnum, double>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, double> m_mediumTimedQuests = new Dictionary<TagEnum, double>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, double> m_hardTimedQuests = new Dictionary<TagEnum, double>(TagEnumComparer.Instance);
	private int m_timedQuestCompletedPoints = 0;

	private static TimedQuestMgr m_instance = null;

	public void CompletedTimedQuest()
	{
		m_timedQuestCompletedPoints++;
		
		QuestMgr.AddLifetimeStat( TagEnum.timed_quests_completed, 1 );
	}
	
	public Quest CreateTimedQuestByConfig( TagEnum questName )
	{
		return new Quest() { config = QuestConfig.GetTimed( questName ) };
	}
	
	public void FailedTimedQuest()
	{
		m_timedQuestCompletedPoints--;
		if ( m_timedQuestCompletedPoints < 0 )
		{
			m_timedQuestCompletedPoints = 0;
		}
	}
	
	/// <summary>
	/// Returns the first entry, in dictionary enumeration order, that is still in
	/// gameConfig.timedQuests and is not the last completed quest. Its stored value must also be
	/// negative or already reached, and QuestMgr must report it available. Returns NULL when no
	/// entry qualifies.
	/// </summary>
	public TagEnum FindAvailableTimedQuest( Dictionary<TagEnum, double> timedQuests )
	{
		foreach( var kvp in timedQuests )
		{
			if( Main.gameConfig.timedQuests.ContainsKey( kvp.Key ) && kvp.Key != QuestMgr.instance.m_lastQuestCompleted )
			{
				// The stored value is when the quest may come back. For example, with 1000.5
				// stored, time 999 skips it and time 1001 allows it.
				if( ( kvp.Value < 0 || kvp.Value <= Main.getTime() )  )
				{
					if( kvp.Key != TagEnum.NULL && QuestMgr.instance.IsQuestAvailable( QuestConfig.GetTimed( kvp.Key ) ) )
					{
						return kvp.Key;
					}
				}
			}
		}
		
		return TagEnum.NULL;
	}
	
	/// <summary>
	/// Only the pool chosen by the points is searched. For example, 4 points searches medium only,
	/// and if nothing there qualifies the result is null with no fallback to easy.
	/// </summary>
	public Quest FindNewTimedQuest()
	{
		Quest newQuest = null;
		TagEnum questName;
		
		if ( m_timedQuestCompletedPoints >= m_hardThreshhold )
		{
			questName = FindAvailableTimedQuest( m_hardTimedQuests );
			
			if( questName != TagEnum.NULL )
			{
				newQuest = CreateTimedQuestByConfig( questName );
				// Storing the returned time holds this quest back in FindAvailableTimedQuest until
				// that time passes.
				m_hardTimedQuests[ questName ] = newQuest.SetStartTimeAndGetEndTime();
				newQuest.ResetMedalStartCount();
			}
		}
		else if ( m_timedQuestCompletedPoints >= m_mediumThreshhold )
		{
			questName = FindAvailableTimedQuest( m_mediumTimedQuests );
			
			if( questName != TagEnum.NULL )
			{
				newQuest = CreateTimedQuestByConfig( questName );
				m_mediumTimedQuests[ questName ] = newQuest.SetStartTimeAndGetEndTime();
				newQuest.ResetMedalStartCount();
			}
		}
		else
		{
			questName = FindAvailableTimedQuest( m_easyTimedQuests );
			
			if( questName != TagEnum.NULL )
			{
				newQuest = CreateTimedQuestByConfig( questName );
				m_easyTimedQuests[ questName ] = newQuest.SetStartTimeAndGetEndTime();
				newQuest.ResetMedalStartCount();
			}
		}
		if ( newQuest != null )
		{
			newQuest.PopulateStartingAmounts();
			// The first timed quest ever found sets the lifetime stat to 1 and starts the
			// "timed_quest" rails sequence, so this happens only once.
			if ( Main.GetInstance().pm.GetLifetimeQuestStat(TagEnum.ftue_first_timed_quest) == 0 )
			{
				QuestMgr.SetLifetimeStat(TagEnum.ftue_first_timed_quest, 1);
				RailsMgr.Instance.Go( "timed_quest", true );
			}
		}
		
		return newQuest;
	}
	
	/// <summary>
	/// Skips the point thresholds and availability checks and files the quest by its config
	/// difficulty. Any difficulty other than easy or medium is stored in the hard pool.
	/// </summary>
	public Quest FindNewTimedQuestByName_DEBUG( TagEnum name )
	{
		Quest newQuest = null;
		TagEnum questName = name;
		
		if( questName != TagEnum.NULL )
		{
			newQuest = CreateTimedQuestByConfig( questName );
		}
		else
		{
			DBG.Log( "Quest name was null.", DBG.LogSeverity.ERROR );
			return null;
		}
		
		if ( newQuest.config.difficulty == TagEnum.easy_quest)
		{
			m_easyTimedQuests[ questName ] = newQuest.SetStartTimeAndGetEndTime();
			newQuest.ResetMedalStartCount();
		}
		else if ( newQuest.config.difficulty == TagEnum.medium_quest)
		{
			m_mediumTimedQuests[ questName ] = newQuest.SetStartTimeAndGetEndTime();
			newQuest.ResetMedalStartCount();
		}
		else
		{
			m_hardTimedQuests[ questName ] = newQuest.SetStartTimeAndGetEndTime();
			newQuest.ResetMedalStartCount();
		}
		
		newQuest.PopulateStartingAmounts();
		return newQuest;
	}

	/// <summary>
	/// For each positive value within 0.01 of its rounded integer, adds 0.05 so the value is no
	/// longer whole. Example: 1200.0 becomes 1200.05; 1200.25 is left as it is.
	/// </summary>
	private void FixDoubleCast( Dictionary<TagEnum, double> dic )
	{
		// Keys are gathered first and changed afterwards, because writing to the dictionary during
		// enumeration invalidates the enumerator.
		List<TagEnum> notFixed = new List<TagEnum>();
		foreach( KeyValuePair<TagEnum, double> kvp in dic )
		{
			if( kvp.Value > 0 )
			{
				// Convert.ToInt32 rounds to the nearest integer and throws OverflowException above
				// int range. Values of 0 or less, including the -1.001 marker, are skipped by the
				// check above.
				double intValue = Convert.ToDouble( Convert.ToInt32( kvp.Value ) );
				double diff = intValue - kvp.Value;
				if( Math.Abs( diff ) < 0.01f )
				{
					notFixed.Add( kvp.Key );
				}
			}
		}
		
		foreach( TagEnum nf in notFixed )
		{
			dic[ nf ] += 0.05f;
		}
	}

	public int GetCompletedPoints()
	{
		return m_timedQuestCompletedPoints;
	}

	public Dictionary<TagEnum, double> GetEasySaveData()
	{
		return m_easyTimedQuests;
	}
	
	public Dictionary<TagEnum, double> GetHardSaveData()
	{
		return m_hardTimedQuests;
	}
	
	public Dictionary<TagEnum, double> GetMediumSaveData()
	{
		return m_mediumTimedQuests;
	}

	/// <summary>
	/// Checks easy, then medium, then hard, and returns the first stored value found, or -1.001
	/// when the quest is in no pool.
	/// </summary>
	public double GetStartTime( TagEnum questName )
	{
		if( m_easyTimedQuests.ContainsKey( questName ) )
		{
			return m_easyTimedQuests[ questName ];
		}
		else if( m_mediumTimedQuests.ContainsKey( questName ) )
		{
			return m_mediumTimedQuests[ questName ];
		}
		else if( m_hardTimedQuests.ContainsKey( questName ) )
		{
			return m_hardTimedQuests[ questName ];
		}
		
		return -1.001;
	}
	
	/// <summary>
	/// The pools are cleared before RandomizeQuestList runs, so its carry-over lookup finds nothing
	/// here and every entry starts at -1.001.
	/// </summary>
	public void Init( Dictionary<TagEnum, QuestConfig> configs )
	{
		m_easyTimedQuests.Clear();
		m_mediumTimedQuests.Clear();
		m_hardTimedQuests.Clear();
		m_timedQuestCompletedPoints = 0;
		
		List <TagEnum> tempEasy = new List<TagEnum>();
		List <TagEnum> tempMedium = new List<TagEnum>();
		List <TagEnum> tempHard = new List<TagEnum>();
		
		foreach( QuestConfig config in configs.Values )
		{
			Quest q = new Quest();
			q.Init( config );
			// Quests of type lifetime_stat_delta are also registered with QuestMgr, whatever their
			// difficulty.
			if ( q.GetQuestType() == "lifetime_stat_delta" )
			{
				QuestMgr.instance.AddLifetimeStatDeltaData( q );
			}

			// A quest with any other difficulty is left out of all three pools.
			switch ( q.GetQuestDifficulty() )
			{
				case TagEnum.easy_quest:
					tempEasy.Add(q.config.name);
					break;
				case TagEnum.medium_quest:
					tempMedium.Add(q.config.name);
					break;
				case TagEnum.hard_quest:
					tempHard.Add(q.config.name);
					break;
			}
		}
		
		m_easyTimedQuests = RandomizeQuestList( tempEasy, TagEnum.easy_quest );
		m_mediumTimedQuests = RandomizeQuestList( tempMedium, TagEnum.medium_quest );
		m_hardTimedQuests = RandomizeQuestList( tempHard, TagEnum.hard_quest );
	}

	public bool IsTimedQuestValid( TagEnum questName )
	{
		return Main.gameConfig.timedQuests.ContainsKey( questName );
	}

	/// <summary>
	/// Adds or overwrites the value, so saved keys that Init did not produce are kept too.
	/// </summary>
	public void LoadEasyData( TagEnum questName, double timeStamp )
	{
		if( m_easyTimedQuests.ContainsKey( questName ) )
		{
			m_easyTimedQuests[ questName ] = timeStamp;
		}
		else
		{
			m_easyTimedQuests.Add( questName, timeStamp );
		}
	}
	
	public void LoadHardData( TagEnum questName, double timeStamp )
	{
		if( m_hardTimedQuests.ContainsKey( questName ) )
		{
			m_hardTimedQuests[ questName ] = timeStamp;
		}
		else
		{
			m_hardTimedQuests.Add( questName, timeStamp );
		}
	}
	
	public void LoadMediumData( TagEnum questName, double timeStamp )
	{
		if( m_mediumTimedQuests.ContainsKey( questName ) )
		{
			m_mediumTimedQuests[ questName ] = timeStamp;
		}
		else
		{
			m_mediumTimedQuests.Add( questName, timeStamp );
		}
	}
	
	/// <summary>
	/// Empties the caller's list by removing one randomly chosen item per round. The insertion
	/// order that results is what FindAvailableTimedQuest scans. A quest already in the matching
	/// pool keeps its value, and others get -1.001. The new dictionary uses the default comparer
	/// rather than TagEnumComparer.
	/// </summary>
	private Dictionary<TagEnum, double> RandomizeQuestList( List <TagEnum> questList, TagEnum diff )
	{
		Dictionary<TagEnum, double> r = new Dictionary<TagEnum, double>();
		while( questList.Count > 0 )
		{
			int index = Util.RandomRange( 0, questList.Count );
			double endTime = -1.001;
			
			switch( diff )
			{
			case TagEnum.easy_quest:
				if( m_easyTimedQuests.ContainsKey( questList[ index ] ) )
				{
					endTime =  m_easyTimedQuests[ questList[ index ] ];
				}
				break;
			case TagEnum.medium_quest:
				if( m_mediumTimedQuests.ContainsKey( questList[ index ] ) )
				{
					endTime = m_mediumTimedQuests[ questList[ index ] ];
				}
				break;
			case TagEnum.hard_quest:
				if( m_hardTimedQuests.ContainsKey( questList[ index ] ) )
				{
					endTime = m_hardTimedQuests[ questList[ index ] ];
				}
				break;
			}
			
			r[ questList[ index ] ] = endTime;
			questList.RemoveAt( index );
		}
		
		return r;
	}
	
	public void Reset()
	{
		m_easyTimedQuests.Clear();
		m_mediumTimedQuests.Clear();
		m_hardTimedQuests.Clear();
		m_timedQuestCompletedPoints = 0;
	}
	
	public void SetCompletedPoints( int completedPoints )
	{
		m_timedQuestCompletedPoints = completedPoints;
	}
	
	public void TryToFixDoublesCastedToInts()
	{
		FixDoubleCast( m_easyTimedQuests );
		FixDoubleCast( m_mediumTimedQuests );
		FixDoubleCast( m_hardTimedQuests );
	}
	
	/// <summary>
	/// Not created on demand; it stays null until something assigns it.
	/// </summary>
	public static TimedQuestMgr instance
	{
		get
		{
			return m_instance;
		}
		set
		{
			m_instance = value;
		}
	}
}
