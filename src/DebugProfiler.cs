/*
 * Measures wall-clock milliseconds between StartTimer and StopTimer through one shared static
 * start time, so nested timings overwrite each other; BeginSample and EndSample do nothing.
 */
using UnityEngine;

public class DebugProfiler
{
    static System.DateTime m_startTime;
    static System.TimeSpan m_elapsedTime;

    public static void BeginSample(string name)
    {
    }

    public static void EndSample()
    {
    }

    public static void StartTimer()
    {
        m_startTime = System.DateTime.Now;
    }

    public static float StopTimer()
    {
        m_elapsedTime = System.DateTime.Now - m_startTime;
        return (float)m_elapsedTime.TotalMilliseconds;
    }
}
