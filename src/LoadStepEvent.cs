/*
 * Measures the loading funnel as om_funnel_load calls. Awake records a start time, BeginLoading
 * fills session, build and device fields, and PassStep sends the milliseconds since the previous
 * step, or since Awake, under a step_N key. FinishLoading sends the total since Awake and ends the
 * event. PassStep and FinishLoading do nothing until both Awake and BeginLoading have run.
 */
using System;
using UnityEngine;
using XLua;

[Hotfix]
public class LoadStepEvent : AnalyticsEvent {
    public LoadStepEvent() {}

    /// <summary>
    /// Numbers of the named steps, between step 1 (before the login) and step 4 (the player load).
    /// </summary>
    public static class LoadingStep {
        public const int LOGIN = 2;
        public const int UPDATE = 3;
    }
    
    /// <summary>
    /// Shared by all instances and used only to build session codes.
    /// </summary>
    static System.Random random = new System.Random();
    
    protected override string CallType {  
        get {
            return "om_funnel_load";
        }
    }
    
    int startTime;
    int previousStepTime;
    bool hasTime=false;
    
    public void Awake() {
        startTime = Environment.TickCount;
        previousStepTime = startTime;
        hasTime = true; 
    }

    bool isLoading = false;
    public void BeginLoading() {
        // The session code is a random int XORed with the hash of the platform user code, written
        // in lowercase hexadecimal with at least two digits.
        Call["session_code"]=(random.Next() ^ Analytics.Platform.UserCode.GetHashCode()).ToString("x2"); 
        
        string os="Android";
        string osVersion=SystemInfo.operatingSystem; 
        
        int spaceIndex=osVersion.NthIndexOf('.', 2);
        // The version is cut at the index NthIndexOf returns for '.' and 2; when that index is
        // zero or negative the full string is kept.
        string majorVersion=spaceIndex<=0 ? osVersion : osVersion.Substring(0, spaceIndex);
        
        Call["version"]=Main.GetInstance().buildVersion.MasterVersionString; 
        Call["data_version"]=Main.GetInstance().GetDataVersion(false);
        Call["device"]=SystemInfo.deviceModel.Replace(",", "_"); 
        Call["os"]=os; 
        Call["os_version"]=osVersion;
        Call["major_version"]=majorVersion;
        Call["memory"]=ScalabilityMgr.IsLowMem() ? "Low" : "High";
        Call["cpu"]=ScalabilityMgr.IsLowCPU() ? "Low" : "High";
        Call["gpu"]=ScalabilityMgr.IsLowFillRate() ? "Low" : "High";
        Call["supported"]=ScalabilityMgr.MeetsMinspec().ToString();
        Call["wifi"]=Main.GetInstance().LAN.ToString();
        isLoading = true;
    }

    public void FinishLoading() {
        if (hasTime && isLoading) {
            Call["total"] = (Environment.TickCount - startTime).ToString();
            Send(true);
            Analytics.EndEvent(this);
        }
    }
    
    public void PassStep(int step) {
        if (hasTime && isLoading) {
            int nextStepTime = Environment.TickCount;
            // TickCount is an int count of milliseconds; unchecked subtraction still gives the
            // right gap if the counter wraps between two readings.
            int elapsed = nextStepTime - previousStepTime;
            previousStepTime = nextStepTime;

            // For example, LoadingStep.UPDATE (3) is stored under "step_3".
            string key = string.Format("step_{0}", step);
            Call[key] = elapsed.ToString();
            Send(true);
        }
    }
}
