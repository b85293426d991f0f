/*
 * Holds the runtime achievements built from their configs and indexes them by the counter tag that
 * drives them, so a change to one counter updates only the achievements that depend on it. Init
 * fills both the list and the index, and the other calls work on what it built. Saving and loading
 * are keyed by achievement title, and loading updates each restored achievement right away. The
 * summary methods scan every achievement, and AchievementReadyToBeClaimed also scans every tier.
 */
using System.Collections.Generic;

public class AchievementMgr
{
	static AchievementMgr m_instance;
    public static AchievementMgr instance { get { return m_instance; } set { m_instance = value; } }

	public List<Achievement> achievements;
	/// <summary>
	/// Maps a counter tag to the achievements it affects. A streak achievement is listed under both
	/// its temp and permanent counters, and any other achievement under its lifetime stat.
	/// </summary>
	Dictionary<TagEnum, List<Achievement>> m_achievementsByCounter;

	public AchievementMgr()
    {
    	achievements = new List<Achievement>();
	    m_achievementsByCounter = new Dictionary<TagEnum, List<Achievement>>(TagEnumComparer.Instance);
    }

	public bool AchievementReadyToBeClaimed()
	{
		foreach(Achievement achievement in achievements)
		{
			foreach(AchievementTier tier in achievement.tiers)
			{
				if(tier.CanClaimReward() == true)
				{
            		return true;
				}
        	}
        }

        return false;
	}

    public int GetNumCompleted()
    {
    	int numCompleted = 0;

		foreach(Achievement achievement in achievements)
		{
			numCompleted += achievement.GetNumTiersCompleted();
		}

    	return numCompleted;
    }

    public object GetSaveObject()
    {
    	Dictionary<string, object> saveData = new Dictionary<string, object>();

		foreach(Achievement achievement in achievements)
		{
			// Entries are keyed by title, so if two achievements share a title, only the later
			// one's data is kept.
			saveData[achievement.GetTitle()] = achievement.GetSaveData();
		}

		return saveData;
    }

    /// <summary>
    /// Counts three tiers per achievement, the same count the slot UI shows as stars, so 5
    /// achievements give 15.
    /// </summary>
    public int GetTotalAvailable()
    {
    	return achievements.Count * 3;
    }

    public void Init(List<AchievementConfig> achConfigs)
    {
        // Clearing first lets Init run again with a new config list without keeping entries from
        // the previous one.
        achievements.Clear();
        m_achievementsByCounter.Clear();

    	foreach(AchievementConfig achConfig in achConfigs)
		{
			Achievement achievement = new Achievement(achConfig);
        	achievements.Add(achievement);

            // Register achievements by counter so they can be updated
            // without having to update everything.
            if (achievement.GetIsStreak() == false)
            {
                if (!m_achievementsByCounter.ContainsKey(achievement.GetLifetimeStat()))
                {
                    m_achievementsByCounter[achievement.GetLifetimeStat()] = new List<Achievement>();
                }
                m_achievementsByCounter[achievement.GetLifetimeStat()].Add(achievement);
            }
            else
            {
                if (!m_achievementsByCounter.ContainsKey(achievement.GetTempCounter()))
                {
                    m_achievementsByCounter[achievement.GetTempCounter()] = new List<Achievement>();
                }
                m_achievementsByCounter[achievement.GetTempCounter()].Add(achievement);

                if (!m_achievementsByCounter.ContainsKey(achievement.GetPermanentCounter()))
                {
                    m_achievementsByCounter[achievement.GetPermanentCounter()] = new List<Achievement>();
                }
                m_achievementsByCounter[achievement.GetPermanentCounter()].Add(achievement);
            }
		}
    }

    public void LoadObject(object obj)
    {
    	Dictionary<string, object> saveData = obj as Dictionary<string, object>;

    	if(saveData != null)
    	{
			foreach(Achievement achievement in achievements)
			{
				if(saveData.ContainsKey(achievement.GetTitle()))
				{
    				achievement.LoadData(saveData[achievement.GetTitle()]);
                    // Each restored achievement is updated at once. Achievements whose title is
                    // missing from the save keep their fresh state.
                    achievement.Update();
        		}
        	}
        }
    }

    public void UpdateAchievementsByCounter(TagEnum counter)
    {
        if (m_achievementsByCounter.ContainsKey(counter) == true)
        {
            foreach (Achievement achievement in m_achievementsByCounter[counter])
            {
                achievement.Update();
            }
        }
    }
}
