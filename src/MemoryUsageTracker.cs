/*
 * Measures Mono heap use in two ways. Start(id) and End(id) bracket a region and, after a forced
 * collection, file the difference under id as a positive or negative sample. Start() and
 * Snapshot(id) record heap and kernel usage against one baseline. GetMemoryUsageInfo turns both
 * into a text report, with regions sorted by estimated total bytes. Kernel figures come from
 * MemoryMgr.GetUsedMemory and GetPageSize, which return 0 here.
 */
using System.Collections.Generic;
using UnityEngine;
using System;



public class MemoryUsageTracker
{
    public static Dictionary<string, List<int>> m_positiveMemoryRecords = new Dictionary<string, List<int>>();
    public static Dictionary<string, List<int>> m_negativeMemoryRecords = new Dictionary<string, List<int>>();
    /// <summary>
    /// Holds the start reading of each open region; End(id) requires an entry for id and removes
    /// it.
    /// </summary>
    public static Dictionary<string, UInt32> m_startMemoryUsed = new Dictionary<string, UInt32>();

    static bool m_snapshotmode = false;
    static int m_monostartingMem = 0;
    static Dictionary<string, int> m_monosnapshots = new Dictionary<string, int>();
    static int m_kernelstartingMem = 0;
    static Dictionary<string, int> m_kernelsnapshots = new Dictionary<string, int>();

    public static void End(string id)
    {
        System.GC.Collect();
        // The subtraction is unsigned, and in the default unchecked context the cast back to int
        // turns a drop into a negative number: start 1000 and end 900 give -100.
        int memoryRecord = (int)(Profiler.GetMonoUsedSize() - m_startMemoryUsed[id]);

        // Both lists are always created together, which GetMemoryUsageInfo relies on when it reads
        // the negative list for every positive key.
        if (!m_negativeMemoryRecords.ContainsKey(id))
        {
            m_negativeMemoryRecords[id] = new List<int>();
        }

        if (!m_positiveMemoryRecords.ContainsKey(id))
        {
            m_positiveMemoryRecords[id] = new List<int>();
        }

        if (memoryRecord < 0)
        {
            Debug.Log("negative memory record");
            m_negativeMemoryRecords[id].Add(memoryRecord);
        }
        else
        {
            m_positiveMemoryRecords[id].Add(memoryRecord);
        }

        m_startMemoryUsed.Remove(id);

    }

    public static string GetMemoryUsageInfo()
    {
        List<KeyValuePair<string, int>> stats = new List<KeyValuePair<string, int>>();

        foreach (var kv in m_positiveMemoryRecords)
        {
            if (kv.Value.Count == 0)
            {
                continue;
            }

            int total = 0;

            foreach (var value in kv.Value)
            {
                total += value;
            }

            // Averages only the positive samples but multiplies by all samples: positives 100 and
            // 300 with one negative give 200 * 3 = 600.
            int average = total / kv.Value.Count;

            int count = m_positiveMemoryRecords[kv.Key].Count + m_negativeMemoryRecords[kv.Key].Count;
            stats.Add(new KeyValuePair<string, int>(kv.Key, average * count));
        }

        // Sorts by estimated total, largest first.
        stats.Sort(delegate(KeyValuePair<string, int> a, KeyValuePair<string, int> b) 
        {
            if (a.Value == b.Value)
            {
                return 0;
            }
            else if (a.Value > b.Value)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        });

        string result = string.Empty;
        int totalMem = 0;
        foreach (var kv in stats)
        {
            int count = m_positiveMemoryRecords[kv.Key].Count + m_negativeMemoryRecords[kv.Key].Count;
            int bytes = kv.Value;
            totalMem += bytes;
            // Recovers the average, e.g. 600 / 3 = 200; count cannot be zero, since the key had
            // positive samples.
            int average = bytes / count;
            result += count + " " + kv.Key + " * " + average + " = " + bytes + "\n";
        }

        // Applies only after Start() has been called; nothing resets this mode.
        if (m_snapshotmode)
        {
            result += "Starting Mono: " + m_monostartingMem + "\n";
            int pageSize = MemoryMgr.GetPageSize();
            result += "Starting Kernel: " + m_kernelstartingMem * pageSize + "\n";
            foreach (var value in m_monosnapshots)
            {
                int curMem = m_monosnapshots[value.Key];
                result += "M: " + value.Key + " : " + (curMem - m_monostartingMem) + "\n";
                // Snapshot writes both dictionaries under the same key, so this lookup finds the
                // entry matching the Mono one.
                curMem = m_kernelsnapshots[value.Key];
                result += "K: " + value.Key + " : " + ((curMem - m_kernelstartingMem) * pageSize) + "\n";
            }
        }

        return result;
    }

    public static void Snapshot(string id)
    {
        System.GC.Collect();
        m_monosnapshots[id] = (int)Profiler.GetMonoUsedSize();
        m_kernelsnapshots[id] = MemoryMgr.GetUsedMemory();
    }

    public static void Start()
    {
        m_snapshotmode = true;
        System.GC.Collect();
        m_monostartingMem = (int)Profiler.GetMonoUsedSize();
        m_kernelstartingMem = MemoryMgr.GetUsedMemory();

    }
    public static void Start(string id)
    {
        // Unlike End, this forces no collection; calling it again before End overwrites the start
        // reading.
        m_startMemoryUsed[id] = Profiler.GetMonoUsedSize();
    }
}
