/*
 * Loads one challenge row from a query callback and posts its name, time left and gold progress to
 * GlobalMessage. RefreshChallengeCallback reads only the first QueryData and fills every field.
 * IsValid and IsCompleteOrExpired then judge the stored values, and an empty server id means
 * nothing has been loaded yet.
 */
using UnityEngine;
using System;

public class TeamChallenge
{
    string m_serverId;

    string m_name;
    DateTime m_startTime;
    int m_durationHours;
    int m_limitGold;
    int m_currentGold;
    string m_state;

    public string ServerId
    {
        get { return m_serverId; }
    }

    public TeamChallenge()
    {
        m_serverId = string.Empty;
        m_name = string.Empty;
    }

    // probably assumes time is UTC...
    public void RefreshChallengeCallback(string tablename, string key, QueryData[] data)
    {
        QueryData queryData = data[0];
        m_serverId = queryData.Get<string>("id");
        m_name = queryData.Get<string>("name");
        m_startTime = queryData.Get<DateTime>("time_start");
        m_durationHours = queryData.Get<int>("hours");
        m_limitGold = queryData.Get<int>("limit_gold");
        m_currentGold = queryData.Get<int>("current_gold");
        m_state = queryData.Get<string>("state");

        // Time left is measured against UtcNow. A challenge starting at 10:00 and lasting 24
        // hours, read at 12:00 the next day, shows a negative span of -02:00:00.
        DateTime endTime = m_startTime.AddHours(m_durationHours);
        TimeSpan timeLeft = (endTime - DateTime.UtcNow);

        string challengeProgressStr = string.Format("Challenge goals met: ({0}/{1})", m_currentGold, m_limitGold);
        string timeLeftStr = string.Format("Time left in challenge: {0}",timeLeft.ToString());

        // Any state other than exactly "active" gets the completed/expired wording, the same test
        // IsCompleteOrExpired uses.
        if (m_state.Equals("active"))
        {
            // broadcast in the global message
            GlobalMessage.Add("In challenge: " + m_name);
            GlobalMessage.Add(timeLeftStr);
            GlobalMessage.Add(challengeProgressStr);
        }
        else
        {
            // broadcast in the global message
            // else not active
            GlobalMessage.Add("Challenge completed/expired: " + m_name);
            GlobalMessage.Add(timeLeftStr);
            GlobalMessage.Add(challengeProgressStr);
        }
    }

    public bool IsValid()
    {
        return (!string.IsNullOrEmpty(m_serverId));
    }

    public bool IsCompleteOrExpired()
    {
        if (!IsValid())
        {
            return false;
        }

        // A null state, as before any load, counts as not finished.
        if (m_state != null 
            && !m_state.Equals("active")
            )
        {
            return true;
        }

        return false;
    }
}
