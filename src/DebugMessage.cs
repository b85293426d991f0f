/*
 * Keeps a static queue of debug messages. Add, AddError and AddTimed each enqueue a message and
 * then call Play, which dequeues one into Show only while nothing is marked as playing. ClearAll
 * stops the tweens on the debug message window, hides it, empties the queue and resets the playing
 * flag. CheckClear calls it only when the class is idle and the queue is empty.
 */
using System.Collections.Generic;
using Holoville.HOTween;

public class DebugMessage
{
    static Queue<MessageData> m_messages = new Queue<MessageData>();
    /// <summary>
    /// While true, Play dequeues nothing, so new messages wait in the queue; ClearAll resets it to
    /// false.
    /// </summary>
    static bool m_isPlaying = false;

    public static void Add(string message)
    {
        MessageData msg = new MessageData();
        msg.msg = message;
        // Fixed defaults of 3 to show and 1 to transition, the same as AddError; only AddTimed
        // lets the caller choose both.
        msg.showTime = 3;
        msg.transitionTime = 1;
        m_messages.Enqueue(msg);
        Play();
    }

    public static void AddError(string message)
    {
		MessageData msg = new MessageData();
		msg.msg = message;
		msg.showTime = 3;
		msg.transitionTime = 1;
        msg.isError = true;
		m_messages.Enqueue(msg);
		Play();
	}

    public static void AddTimed(string message, float showTime, float transitionTime)
    {
		MessageData msg = new MessageData();
		msg.msg = message;
		msg.showTime = showTime;
		msg.transitionTime = transitionTime;
		m_messages.Enqueue(msg);
		Play();
	}

    public static void CheckClear()
    {
        if (!m_isPlaying && m_messages.Count == 0)
        {
            ClearAll();
        }
    }

    //remove the gameobject from the UI and clear the queue containing the messages!
    public static void ClearAll()
    {
        UnityEngine.GameObject messageWin = WinMgr.GetInstance().debugMessageWin;
        if (messageWin != null)
        {
            // Stops any HOTween tweens that target the window's TweenHandles component before the
            // window is deactivated.
            HOTween.Kill(messageWin.GetComponent<TweenHandles>());
            NGUITools.SetActive(messageWin, false);
        }
        m_messages.Clear();

        m_isPlaying = false;
    }

    static void Play()
    {
        // Starts at most one message per call; for example, with two queued and nothing playing,
        // one is dequeued and one remains.
        if (!m_isPlaying && m_messages.Count > 0)
        {
            Show(m_messages.Dequeue());
        }
    }

    static void Show(MessageData message)
    {
    }

    class MessageData
    {
        public string msg;
        public float showTime;
        public float transitionTime;
        public bool isError;
    }
}
