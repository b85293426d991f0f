/*
 * Keeps named lists of parameterless callbacks and runs them on Dispatch. It also remembers one
 * callback per owner object, so RemoveListener can find the callback by its owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class EventMgr
{
    private Dictionary<string, List<Action>> m_events;
    private Dictionary<object, Action> m_callbacksByObj;

    public EventMgr ()
    {
        m_events = new Dictionary<string, List<Action>> ();
        m_callbacksByObj = new Dictionary<object, Action> ();
    }

    public void AddListener (string eventName, object obj, Action callback)
    {
        if (!m_events.ContainsKey (eventName)) {
            m_events[eventName] = new List<Action> ();
        }

        // Keyed by the object alone, so adding the same object again, even for another event,
        // replaces the callback remembered for it.
        m_callbacksByObj[obj] = callback;
        m_events[eventName].Add (callback);
    }

    public void Dispatch (string eventName)
    {
        if (m_events.ContainsKey (eventName)) {
            // Iterates over a copy, so callbacks may add or remove listeners while the event runs.
            foreach (Action cb in m_events[eventName].ToArray ()) {
                cb ();
            }
        }
    }

    public void RemoveListener (string eventName, object obj)
    {
        Action cb = m_callbacksByObj[obj];
        m_callbacksByObj.Remove (obj);
        m_events[eventName].Remove (cb);
    }
}
