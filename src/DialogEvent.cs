/*
 * Reports dialog interactions as om_dialog calls, each setting an action plus its own fields,
 * adding the player's age and level, and sending. Open, ChangeTab and View send without ending the
 * event, so the same registered instance keeps serving the dialog. Close, Confirm and
 * GlobalMessage end it, so the next GetEvent builds a new one.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class DialogEvent : AnalyticsEvent {
    public DialogEvent() { } 
    
    protected override string CallType {  
        get {
            return "om_dialog";
        }
    }

    public void ChangeTab(string tab_name) {
        Call["action"] = "change_tab";
        Call["tab_name"] = tab_name;
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send();
    }

    public void Close() {
        Call["action"] = "close";
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send();
        Analytics.EndEvent(this);
    }

    public void Confirm() {
        Call["action"] = "confirm";
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send();
        Analytics.EndEvent(this);
    }

    /// <summary>
    /// Sends the same fields as View but also ends the event.
    /// </summary>
    public void GlobalMessage(string messageName, string objectName, int objectLevel) {
        Call["action"] = "view";
        Call["name"] = messageName;
        Call["object"] = objectName;
        Call["object_level"] = objectLevel.ToString();
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send();
        Analytics.EndEvent(this);
    }

    public void Open(string name, string tab_name="") {
        Call["action"] = "open";
        Call["name"] = name;
        // With no tab given, tab_name is sent as an empty string.
        Call["tab_name"] = tab_name; 
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send();
    }

    public void View(string messageName, string objectName, int objectLevel) {
        Call["action"] = "view";
        Call["name"] = messageName;
        Call["object"] = objectName;
        Call["object_level"] = objectLevel.ToString();
        AddStandardPlayerInfo(Main.GetInstance().pm);
        Send();
    }
}
