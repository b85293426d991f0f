/*
 * Orders activity configs by ascending priority, as used to sort the tab list.
 */
using System;
using System.Collections.Generic;

public class ActivityCompare : IComparer<ActivityConfig>
{
    public int Compare(ActivityConfig x, ActivityConfig y)
    {
        return x.priority.CompareTo(y.priority);
    }
}
