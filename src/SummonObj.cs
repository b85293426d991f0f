/*
 * Persists the summon cooldown: its start time and state names. The record is saved as a
 * dictionary and loaded back. Loading also copies each value it finds into GlobalVars, where the
 * summon helper reads it. Reset returns the record to idle with a start time of zero.
 */
using System;
using System.Collections.Generic;

public class SummonObj
{
    public double m_startTime;
    public string nextState;
    public string currentState;
    public SummonObj()
    {
    }

    public void LoadObject(object obj)
    {
        Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
        // Missing keys leave both the field and its global copy unchanged.
        if (dictionary.ContainsKey("m_startTime"))
        {
            // Convert.ToInt32 rounds a fractional stored time to a whole number before it is
            // widened back to double; for example, 1200.6 becomes 1201.
            m_startTime = Convert.ToInt32(dictionary["m_startTime"]);
            GlobalVars.summonCoolTime = m_startTime;
        }
        if (dictionary.ContainsKey("nextState"))
        {
            nextState = Convert.ToString(dictionary["nextState"]);
            GlobalVars.summonNextState = nextState;
        }
        if (dictionary.ContainsKey("currentState"))
        {
            currentState = Convert.ToString(dictionary["currentState"]);
            GlobalVars.summonCurrentState = currentState;
        }
    }

    public object GetSaveObject()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary["m_startTime"] = m_startTime;
        dictionary["nextState"] = nextState;
        dictionary["currentState"] =currentState;
        return dictionary;
    }

    public void Reset()
    {
        m_startTime = 0;
        // Matches SummonAnimalsHelper.STATE_IDLE, so a reset record reads as idle.
        nextState = "state_idle";
        currentState = "state_idle";
    }
}
