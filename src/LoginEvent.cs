/*
 * Builds and sends one om_load analytics event describing the device, build and player at load
 * time. The constructor defaults load_type to hard_reset, and LoginType can replace it. Login then
 * fills every other field, sends and ends the event, so LoginType only takes effect if it is
 * called before Login.
 */
using System;



public class LoginEvent : AnalyticsEvent
{
    public LoginEvent(): base()
    {
        Call["load_type"] = "hard_reset";
    }

    public void Login()
    {
        string os = "Android";
        string version = UnityEngine.SystemInfo.operatingSystem;
        int index = version.NthIndexOf('.', 2);
        // Keeps the text before the returned index, and an index of 0 or less keeps the whole
        // string; for example, an index of 3 in "1.2.3" gives "1.2".
        string major_version = (index > 0) ? version.Substring(0, index) : version;

        Call["available_citizens"] = Main.GetInstance().citizenManager.GetNumCitizensAvailable().ToString();
        Call["version"] = Main.GetInstance().buildVersion.MasterVersionString;
        // Commas in the model name become underscores, so "A,B" is sent as "A_B".
        Call["device"] = UnityEngine.SystemInfo.deviceModel.Replace(",", "_");
        Call["os"] = os;
        Call["os_version"] = version;
        Call["major_version"] = major_version;
        Call["data_version"] = Main.GetInstance().GetDataVersion(false);
        Call["memory"] = ScalabilityMgr.IsLowMem() ? "Low" : "High";
        Call["cpu"] = ScalabilityMgr.IsLowCPU() ? "Low" : "High";
        Call["gpu"] = ScalabilityMgr.IsLowFillRate() ? "Low" : "High";
        Call["supported"] = ScalabilityMgr.MeetsMinspec().ToString();

        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send(false);

        Analytics.EndEvent(this);
    }

    public void LoginType(string type)
    {
        Call["load_type"] = type;
    }

    protected override string CallType
    {
        get { return "om_load"; }
    }
}
