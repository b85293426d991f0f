/*
 * Throttles low-memory notifications and tracks how often garbage collection runs.
 * LowMemoryNotification counts every notification. It runs cleanup, resets that counter and
 * reports an analytics memory event only once more than GlobalVars.MINS_BETWEEN_MEM_WARNINGS
 * minutes have passed since the last cleanup. The native memory queries are fixed-value stubs.
 * Outside the editor, FixedUpdate reads the generation-0 collection count on each call and logs an
 * error when too many collections fall within a 101-call window.
 */
using UnityEngine;

using System;

public class MemoryMgr : MonoBehaviour
{
    #region LOW MEMORY NOTIFICATION
    public static int lowMemoryNotificationCounter = 0;
    public static int lowMemoryCleanupCounter = 0;
    /// <summary>
    /// This is set at class load, so a notification within the interval after startup is only
    /// counted; e.g. with a 5-minute interval, a warning 3 minutes in does not trigger cleanup.
    /// </summary>
    static DateTime m_lastMemWarning = DateTime.Now;

    public void LowMemoryNotification(string message)
    {
        DateTime now = DateTime.Now;

        TimeSpan timeSinceLastWarning = now-m_lastMemWarning;

        // Recorded on every notification, whether or not cleanup runs.
        GlobalVars.lastLowMemWarningTime = Main.getUnwarpedTime();

        ++lowMemoryNotificationCounter;
        if (timeSinceLastWarning.TotalMinutes > GlobalVars.MINS_BETWEEN_MEM_WARNINGS)
        {
            GlobalVars.lastLowMemoryCleanupTime = Main.getUnwarpedTime();
            lowMemoryNotificationCounter = 0;
            ++lowMemoryCleanupCounter;
            DBG.Log("LOW MEMORY NOTIFICATION " + lowMemoryNotificationCounter,DBG.LogSeverity.WARN, DBG.Category.System );
            Util.WaitSeconds(1, () => 
                {
                    Util.OnLowMemoryNotification();
                } );

            // Updated only when cleanup runs, so the interval is measured from the last cleanup,
            // not from the last notification.
            m_lastMemWarning = now;

            if (CanGetSystemMemTotals())
            {
                int totalMem = GetTotalMemory();
                int freeMem = GetFreeMemory();

                // Commas in the device model become underscores, e.g. "A,B" becomes "A_B".
                Analytics.Platform.MemoryEvent(SystemInfo.deviceModel.Replace(",", "_"), totalMem, freeMem);
            }
        }      
    }
    #endregion

    #region Actual Memory Manager Class
    #region NATIVE VARIABLES

    static private bool CanGetSystemMemTotals()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    #endregion
    #region NATIVE METHODS

#pragma warning disable 0414
    //This is just to prevent an unused field warning.
    static int m_curGC = 0;
    static int m_totalGC = 0;
    /// <summary>
    /// -1 means no collection count has been read yet.
    /// </summary>
    static int m_lastGCGeneration = -1;
    static int m_frameCount = 0;
#pragma warning restore 0414

    /// <summary>
    /// These return fixed values: zero for page size, used memory and total memory, and
    /// int.MaxValue for free memory and free disk.
    /// </summary>
    static public int GetPageSize() { return 0; }

    static public int GetUsedMemory() { return 0; }

    static public int GetFreeMemory() { return int.MaxValue; }

    static public int GetTotalMemory() { return 0; }

    static public int GetFreeDiskMB() { return int.MaxValue; }

    static public void StaticInit() { }

    static public void NativeDebugShowMemStats() { }

    static public void NativeDebugSetMemoryDeltaPoint() { }

    static public void PauseMemStats() { }

    static public void ResumeMemStats() { }

    static public string GetCallstack()
    {
        return UnityEngine.StackTraceUtility.ExtractStackTrace();
    }


    #endregion

    #region Garbage Collection

    static int GC_DENSITY_TO_WARN_ON = 4;        // Number of times that GC is called within 100 frames before we warn about it

    public static void FixedUpdate()
    {
        if (!Application.isEditor)
        {
            ++m_frameCount;

            // The window closes after 101 calls; more than GC_DENSITY_TO_WARN_ON collections in it
            // (5 or more with the value 4) logs an error.
            if ( m_frameCount > 100 )
            {
                m_frameCount = 0;

                if (m_curGC > GC_DENSITY_TO_WARN_ON)
                {
                    DBG.Log("HIGH GC DENSITY DETECTED", DBG.LogSeverity.ERROR, DBG.Category.System);
                }

                m_curGC = 0;
            }


            int curGCGeneration = System.GC.CollectionCount(0);

            // A change is counted once per call however far the count moved, and the first reading
            // counts as one collection without being logged.
            if (curGCGeneration != m_lastGCGeneration)
            {
                if (m_lastGCGeneration != -1)
                {
                    DBG.Log("GC detected", DBG.LogSeverity.INFO, DBG.Category.System);
                }

                ++m_totalGC;
                ++m_curGC;
                m_lastGCGeneration = curGCGeneration;
            }
        }
    }
    #endregion

    #endregion
}
