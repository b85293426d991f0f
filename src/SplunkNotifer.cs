using System;
using UnityEngine;

/// <summary>
/// Where forced log lines go: the Splunk collector and the index, source type and source they
/// are filed under. The host is a setting and points at this machine.
/// </summary>
public class SplunkNotifer
{
    private static SplunkNotifer s_instance;

    public string host = "http://localhost:8088";
    public string indexName = string.Empty;
    public string sourcetype = string.Empty;
    public string source = Application.productName;

    public static SplunkNotifer instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new SplunkNotifer();
            }
            return s_instance;
        }
    }

    public DateTime GetCurrentTime()
    {
        return DateTime.UtcNow;
    }
}
