/*
 * Runs stored actions one after another. Go calls the current action; with a positive minimum
 * delay, a self-restarting coroutine then advances and runs each next action after that delay,
 * otherwise each functionComplete call runs the next one. Past the last action the index wraps to
 * zero, and without repeat the sequence disables itself.
 */
using UnityEngine;
using System.Collections;

public class FunctionSequencer: MonoBehaviour
{
    private ArrayList m_actions = new ArrayList();
    private int m_currentActionIdx;

    private bool m_enabled;
    // repeat default is true
    private bool m_repeat = true;
    private float m_minTimeBetweenCalls;

    public void addFunction(System.Action action)
    {
        m_actions.Add((object) action);
    }

    public void functionComplete()
    {
        StartCoroutine("functionCompleteCoroutine");
    }

    private IEnumerator functionCompleteCoroutine()
    {
        // Advances first: with three actions, index 2 becomes 3 and wraps to 0.
        m_currentActionIdx ++;
        // Repeat logic
        if (m_currentActionIdx > m_actions.Count - 1)
        {
            m_currentActionIdx = 0;
            if (m_repeat != true)
            {
                m_enabled = false;
            }
        }

        if (m_enabled == true)
        {
            if (m_minTimeBetweenCalls > 0)
            {
                yield return new WaitForSeconds(m_minTimeBetweenCalls);
                (m_actions[m_currentActionIdx] as System.Action)();
                // Started by name, so Stop can halt the timed loop.
                StartCoroutine("functionCompleteCoroutine");
            }
            else
            {
                yield return new WaitForSeconds(0f);
                (m_actions[m_currentActionIdx] as System.Action)();
            }
        }
    }

    public void Go()
    {
        // Does nothing while running or on an empty list.
        if ((m_actions.Count > m_currentActionIdx)&&(m_enabled == false))
        {
            m_enabled = true;
            (m_actions[m_currentActionIdx] as System.Action)();
            if (m_minTimeBetweenCalls > 0)
            {
                StartCoroutine("functionCompleteCoroutine");
            }
        }
    }

    public void init()
    {

    }

    public void init(bool repeat)
    {
        m_repeat = repeat;
    }

    public void init(bool repeat, bool waitForComplete, float minTimeBetweenCalls)
    {
        m_repeat = repeat;
        m_minTimeBetweenCalls = minTimeBetweenCalls;
    }

    public void Stop()
    {
        m_enabled = false;
        StopCoroutine("functionCompleteCoroutine");
    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
