/*
 * Profiles numbered code sections, holding one stopwatch and one start count per slot in two
 * parallel static arrays. Init must run before the other calls, because they index those arrays
 * directly. GetDebugInfo reports the totals.
 */
using UnityEngine;
using System.Diagnostics;

public class CALLALIOStopWatch : Stopwatch
{
	private static CALLALIOStopWatch[] m_stopWatches = new CALLALIOStopWatch[NUM_STOPWATCHES];
	private static int[] m_stopWatchCounter = new int[NUM_STOPWATCHES];

	public const int NUM_STOPWATCHES = 30;

	public static void Init()
	{
		for (int i = 0; i < NUM_STOPWATCHES; i++)
		{       
			m_stopWatches[i] = new CALLALIOStopWatch();
			m_stopWatchCounter[i] = 0;
		}
	}
	
	public static void ResetAll()
	{
		for (int i = 0; i < NUM_STOPWATCHES; i++)
		{       
			m_stopWatchCounter[i] = 0;
			m_stopWatches[i].Reset();
		}
	}
	
	public static void ResetOne(int stopwatchNum)
	{    
		m_stopWatches[stopwatchNum].Reset();
	}
	
	public static void StartOne(int stopwatchNum)
	{
		m_stopWatchCounter[stopwatchNum]++;
		m_stopWatches[stopwatchNum].Start();
	}
	
	public static void StopOne(int stopwatchNum)
	{
		m_stopWatches[stopwatchNum].Stop();
	}
	
	public static long ElapsedTicksOne(int stopwatchNum)
	{
		return m_stopWatches[stopwatchNum].ElapsedTicks;
	}
	
	/// <summary>
	/// Prints one line for each slot started at least once, as index : starts : total ticks : mean
	/// ticks per start, so 3 starts totalling 900 ticks give 300.
	/// </summary>
	public static string GetDebugInfo()
	{
		string outString = string.Empty;
		for (int i = 0; i < NUM_STOPWATCHES; i++)
		{
			if (m_stopWatchCounter[i] > 0)
				outString += i + " : " + string.Format("{0:n0}", m_stopWatchCounter[i]) + " : " + string.Format("{0:n0}", CALLALIOStopWatch.ElapsedTicksOne(i)) + " : " + string.Format("{0:n0}", (float)CALLALIOStopWatch.ElapsedTicksOne(i) / m_stopWatchCounter[i]) + "\n";
		}
		return outString;
	}
}
