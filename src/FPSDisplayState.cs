/*
 * Shows an optional on-screen frame rate and memory readout. Update counts frames and, once more
 * than updateInterval seconds of real time have passed, turns the count into a rate and starts a
 * new window. OnGUI colours that rate and draws it, along with memory totals, in the top-right
 * corner.
 */
using UnityEngine;

public class FpsDisplayState : MonoBehaviour
{
    public bool ShowFPS;
    /// <summary>
    /// Length in real seconds of each averaging window; shorter windows make the reading react
    /// faster but jump around more.
    /// </summary>
    public float updateInterval = 0.1f;
    private float lastInterval;
    private int frames = 0;
    private float fps;

    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    void OnGUI()
    {
        if (ShowFPS)
        {
            // Above 30 the label is green, above 15 up to 30 it is yellow, and 15 or lower it is
            // red.
            if (fps > 30f) {
                GUI.color = Color.green;
            }
            else if (fps > 15f) {
                GUI.color = Color.yellow;
            }
            else {
                GUI.color = Color.red;
            }
            // Each byte total is divided by 1024 twice to give whole megabytes.
            string str = "FPS:" + fps.ToString("f0") +
                "\nTotalAllocated:" + (Profiler.GetTotalAllocatedMemory() / 1024 / 1024) +
                "MB\nTotalReserved:" + (Profiler.GetTotalReservedMemory() / 1024 / 1024) +
                "MB\nUnusedReserved:" + (Profiler.GetTotalUnusedReservedMemory() / 1024 / 1024) + "MB";
            GUI.Label(new Rect(Screen.width - 200, 0, 200, 150), str);
        }
    }

    void Update()
    {
        if (ShowFPS)
        {
            ++frames;

            float timeNow = Time.realtimeSinceStartup;
            // Frames are not counted while ShowFPS is off, but lastInterval keeps its old value,
            // so the first window after turning it back on also covers the time it was off.
            if (timeNow > lastInterval + updateInterval)
            {
                // For example, 7 frames over 0.12 s gives about 58.3, which is drawn as "58".
                fps = frames / (timeNow - lastInterval);
                frames = 0;
                lastInterval = timeNow;
            }
        }
    }
}
