/*
 * Sends one om_error call with the error type, source, detail and device information immediately,
 * then ends the event.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class ErrorEvent : AnalyticsEvent {
    public ErrorEvent() { } 
    
    protected override string CallType {  
        get {
            return "om_error";
        }
    }

    public void Error(string type, string source="", string detail="") {
        // The OS name is fixed to "Android"; only the version comes from the device.
        string os="Android";
        string osVersion=SystemInfo.operatingSystem; 
        
        Call["error_type"]=type; 
        Call["error_source"]=source; 
        Call["error_detail"]=detail; 
        // Commas in the device model become underscores, so "a,b" is sent as "a_b".
        Call["device"]=SystemInfo.deviceModel.Replace(",", "_"); 
        Call["os"]=os; 
        Call["os_version"]=osVersion;
        
        Send(true); 
        Analytics.EndEvent(this);
    }
}
