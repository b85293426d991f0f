/*
 * Shows modal messages and native alert prompts, and builds support emails from player and device
 * details. ShowNativeOkBox and ShowNativeLinkDialog store the title, message, button text and
 * click action in static fields. OnGUI draws these as an immediate-mode window while m_message is
 * non-null, and the same values also go to WinMgr's confirm popup. ShowNativeAlert records button
 * labels and callbacks, then registers handlers with NativeStuff; those handlers unregister
 * themselves and route the pressed button to the matching callback. All state is static and
 * shared, so only one alert is tracked at a time.
 */
using System;
using UnityEngine;
using System.Threading;
using XLua;

public static class NativeServices {
    static bool m_singleButton;
    static string m_alertButtonOne;
    static string m_alertButtonTwo;
    static System.Action m_okCallback;
    static System.Action m_noCallback;
	static bool m_wipeNativePrompts;
	static float m_delayBeforeGCMRegsiter;
    static System.Timers.Timer m_GCMDelayTimer;
	static string m_okText;
	static System.Action m_okClick;
	static string m_title;
	static string m_message;
	static int m_boxWidth;
	static int m_boxHeight;
	static System.Action m_closeClick;
	
	/// <summary>
	/// The box is half the screen in each dimension, so 1920x1080 gives 960x540.
	/// </summary>
	static void ComputeSize() {
		m_boxWidth = Screen.width/2;
		m_boxHeight = Screen.height/2; // initialized small to make sure we don't cause an out of memory exception for retina
	}
	
	/// <summary>
	/// All sizes come from the box, in the window's own coordinates. At 960x540 the label is
	/// 480x270 at (240, 67) and the OK button is 240x67 at (360, 406). m_message is cleared before
	/// the action is invoked, which closes the window on the next OnGUI.
	/// </summary>
	static void DoWindow (int windowId) {
		int buttonWidth = m_boxWidth/2;
		int buttonHeight = m_boxHeight/2;
		int okWidth = m_boxWidth/4;
		int okHeight = m_boxHeight/8;
		
		GUI.Label(new Rect(m_boxWidth/2 - buttonWidth/2, okHeight, buttonWidth, buttonHeight), m_message);
		
		if (GUI.Button(new Rect(m_boxWidth/2 - okWidth/2, m_boxHeight - okHeight*2, okWidth, okHeight), m_okText)) {
			m_message = null;
			m_okClick();
		}
	}

	/// <summary>
	/// GUI.Window only works inside an OnGUI call, so this must be called from a MonoBehaviour's
	/// OnGUI every frame; nothing is drawn while m_message is null.
	/// </summary>
	public static void OnGUI () {
		if (m_message != null) {
			GUI.Window(0, new Rect(Screen.width/2 - m_boxWidth/2, Screen.height/2 - m_boxHeight/2, m_boxWidth, m_boxHeight), DoWindow, m_title);
		}
	}
	
	public static void ShowNativeLinkDialog(string title, string message, string button, string url) {
		ComputeSize();

		// The same action serves both the GUI window and the WinMgr popup. It opens the link if
		// one is given, then clears the loading flags and performs a soft reset.
		System.Action clickResult = ()=>{
			if(url != null){ // hack check for null, for old pages that call this without a URL on main menu load since we can now stack modal windows
				Application.OpenURL(url);
			}
			GlobalVars.isInSoftReset = false;
			GlobalVars.isInWorldInitialization = false;
			GlobalVars.isLoadingPlayer = false;
			Main.GetInstance().SoftReset();
		};

		m_okText = button;
		m_okClick = clickResult;
		m_title = title;
		m_message = message;

		WinMgr.GetInstance().ShowConfirmPopup(title, message, clickResult, button, null);
	}
	
	public static void ShowNativeOkBox(string title, string message, string button, System.Action onClick) {
		ComputeSize();
		
		m_okText = button;
		m_okClick = onClick;
		m_title = title;
		m_message = message;

		WinMgr.GetInstance().ShowConfirmPopup(title, message, onClick, button, null);
	}

	public static void ShowNativeAlert(string title, string message, string buttonOne, System.Action okCallback, bool wipeNativePrompts = true)
	{
        // A non-null m_alertButtonOne marks an alert as showing. A second request is logged and
        // dropped rather than replacing the first alert's callbacks.
        if (m_alertButtonOne != null) {
            DBG.Log("Trying to show native alert while one is on screen", DBG.LogSeverity.ERROR);
			
            return;
        }

		m_alertButtonOne = buttonOne;
		m_okCallback = okCallback;
		m_wipeNativePrompts = wipeNativePrompts;
		m_singleButton = true;

		RegisterPromptCallbacks();
	}

	public static void ShowNativeAlert(string title, string message, string buttonOne, string buttonTwo, System.Action okCallback, System.Action noCallback, bool wipeNativePrompts = true){
        if (m_alertButtonOne != null){
            DBG.Log("Trying to show native alert while one is on screen", DBG.LogSeverity.ERROR);
            return;
        }

        m_alertButtonOne = buttonOne;
        m_alertButtonTwo = buttonTwo;
        m_okCallback = okCallback;
        m_noCallback = noCallback;
        m_wipeNativePrompts = wipeNativePrompts;
        m_singleButton = false;

        RegisterPromptCallbacks();
    }

    /// <summary>
    /// A non-empty label is matched against the stored labels; a label that equals neither runs no
    /// callback. State is cleared only when the alert was shown with wipeNativePrompts true, and
    /// until it is cleared further ShowNativeAlert calls are refused.
    /// </summary>
    static void PromptClicked(string buttonString){
        UnregisterPromptCallbacks();

        if(buttonString != null && buttonString.Length > 0){
            UnregisterPromptCallbacks();

            if (buttonString == m_alertButtonOne){
                m_okCallback();
            }else if (buttonString == m_alertButtonTwo){
                m_noCallback();
            }
        }

        if (m_wipeNativePrompts){
            WipeNativePrompts();
        }
    }
	
	/// <summary>
	/// Back is treated as the first button: m_okCallback runs, and state is wiped whatever
	/// wipeNativePrompts was.
	/// </summary>
	static void PromptBackClicked()
	{
		UnregisterPromptCallbacks();
		
		m_okCallback();
		
		WipeNativePrompts();
	}
	
	/// <summary>
	/// Cancel only drops the handlers. The stored labels stay, so new alerts are refused until
	/// WipeNativePrompts runs.
	/// </summary>
	static void PromptCancelled()
	{
		UnregisterPromptCallbacks();
	}
	
	static void RegisterPromptCallbacks(){
		NativeStuff.RegisterOnMessageBoxClick(PromptClicked);
		NativeStuff.RegisterOnMessageBoxBackClick(PromptBackClicked);
		NativeStuff.RegisterOnMessageBoxBackCancelled(PromptCancelled);
	}
	
	static void UnregisterPromptCallbacks(){
		NativeStuff.UnregisterOnMessageBoxClick();
		NativeStuff.UnregisterOnMessageBoxBackClick();
		NativeStuff.UnregisterOnMessageBoxBackCancelled();
	}
	
	/// <summary>
	/// Clearing m_alertButtonOne is what lets the next ShowNativeAlert through.
	/// </summary>
	static public void WipeNativePrompts()
	{
		m_alertButtonOne = null;
		m_alertButtonTwo = null;
		m_okCallback = null;
		m_noCallback = null;
	}

	public static void CheckForNotifications()
	{
	}

	public static void RegisterLocalNotifications()
	{
	}
	
	public static void StartTrackingNotifications()
	{

	}
	
	public static void RegisterRemoteNotifications(){
	}

	public static void RequestNotification() {
	}

    /// <summary>
    /// The subject and the no-email text come from localized templates filled with the game name,
    /// address and player id. The body ends with a support block: UTC time, build, player, category
    /// "Feedback", language, device, OS, and asset quality/compression.
    /// </summary>
    public static void InitiateFeedbackEmail() {
        var main = Main.GetInstance();
        var addr = GlobalVars.FeedbackEmail;
        var subject = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_feedbackemail_title"),GlobalVars.Gamename);
        var body = string.Format("<Please enter request here>\n\n\n -- SUPPORT INFORMATION, DO NOT DELETE BELOW THIS LINE --\ntime={0} \ngame={1} \nversion={2} \nplayerid={3} \ncategory={4} \nlanguage={5} \ndevice type={6} \nOS version={7} \nQuality={8}/{9}",
                                 DateTime.UtcNow,
                                 GlobalVars.Gamename,
                                 main.buildVersion.MasterVersionString,
                                 main.player.id.id,
                                 "Feedback",
                                 main.buildVersion.Language,
                                 SystemInfo.deviceModel,
                                 SystemInfo.operatingSystem,
                                 ScalabilityMgr.GetAssetQuality().ToString(),
                                 ScalabilityMgr.GetDeviceCompression().ToString());
        
            
        var noEmailText = string.Format(main.miscMessagesMgr.GetWithLoc("popup_feedbackemail"), addr, main.player.id.id);
        InitiateEmail(addr, subject, body, false, noEmailText);
    }

    /// <summary>
    /// Works like InitiateFeedbackEmail, but uses the CS address, the csemail templates and the
    /// category "Support Request".
    /// </summary>
    public static void InitiateCSEmail()
	{
		var main = Main.GetInstance();
		var addr = GlobalVars.CSEmail;
		var subject =  string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_csemail_title"),GlobalVars.Gamename);
		var body = string.Format("<Please enter request here>\n\n\n -- SUPPORT INFORMATION, DO NOT DELETE BELOW THIS LINE --\ntime={0} \ngame={1} \nversion={2} \nplayerid={3} \ncategory={4} \nlanguage={5} \ndevice type={6} \nOS version={7} \nQuality={8}/{9}",
			DateTime.UtcNow,
			GlobalVars.Gamename,
			main.buildVersion.MasterVersionString,
			main.player.id.id,
			"Support Request",
			main.buildVersion.Language,
			SystemInfo.deviceModel,
			SystemInfo.operatingSystem,
			ScalabilityMgr.GetAssetQuality().ToString(),
			ScalabilityMgr.GetDeviceCompression().ToString());
		
		var noEmailText = string.Format(main.miscMessagesMgr.GetWithLoc("popup_csemail"), addr, main.player.id.id);
		InitiateEmail(addr, subject, body, false, noEmailText);
	}

    public static void InitiateEmail(string addr, string subject, string body, bool isHTML, string noemail_text){
    }
}
