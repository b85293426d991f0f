using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static FIFO of on-screen messages to the player, shown one at a time on the global message
/// label; an age-up is announced on its own label.
/// </summary>
public class GlobalMessage
{
    const float SHOW_TIME = 3f;

    static Queue<KeyValuePair<string, Action>> m_messages = new Queue<KeyValuePair<string, Action>>();
    static bool m_isPlaying = false;

    public static void Add(string message)
    {
        Add(message, null);
    }

    /// <summary>
    /// onClosed runs once the message has been shown and hidden again.
    /// </summary>
    public static void Add(string message, Action onClosed)
    {
        m_messages.Enqueue(new KeyValuePair<string, Action>(message, onClosed));
        Play();
    }

    public static void AgeUp(int age)
    {
        WinMgr winMgr = WinMgr.GetInstance();
        if (winMgr != null)
        {
            winMgr.StartCoroutine(Show(winMgr.ageUpWin, Age.GetAgeName(age), null, false));
        }
    }

    static void Play()
    {
        WinMgr winMgr = WinMgr.GetInstance();
        if (!m_isPlaying && m_messages.Count > 0 && winMgr != null)
        {
            m_isPlaying = true;
            KeyValuePair<string, Action> message = m_messages.Dequeue();
            winMgr.StartCoroutine(Show(winMgr.globalMessageWin, message.Key, message.Value, true));
        }
    }

    static IEnumerator Show(GameObject window, string text, Action onClosed, bool queued)
    {
        NGUITools.SetActive(window, true);
        UILabel label = window.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = text;
        }
        yield return new WaitForSeconds(SHOW_TIME);
        NGUITools.SetActive(window, false);
        if (onClosed != null)
        {
            onClosed();
        }
        if (queued)
        {
            m_isPlaying = false;
            Play();
        }
    }
}
