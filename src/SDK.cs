/*
 * Connects the game to a native online SDK: requests for login, pay, share, quit, logout, account
 * switch and player info go out through OnlineSDKManager.instance.onlineSDK. Every result comes
 * back as a JSON string to SDKInitCallback, which reads its integer "code" and calls the matching
 * private Deal_Code_ handler from a table built by reflection in Awake, or Deal_Code_Default.
 * Login and share each keep one pending callback, which the result handlers call once and then
 * clear. SDKInit changes only in the init result handlers, and while it is false, login and pay go
 * straight to their failure handlers instead of calling the SDK.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;
using AssemblyCSharp;

public class SDK : SingletonMono<SDK> {
    /// <summary>
    /// Fallback values that getAppID and getChannelID pass to getConfig for the lt_appid and
    /// lt_channelid keys.
    /// </summary>
    private const string APP_ID = "YOUR_APP_ID";
    private const string CHANNEL_ID = "YOUR_CHANNEL_ID";
    private const string APP_NAME = "王国战争";

    private const string FACEBOOK_SHARE_ACTION = "SHARE";
    private const string NO_PARTY_NAME = "无帮派";
    private const string FACEBOOK_WEB_URL = "https://www.facebook.com/sample.studio/";
    public const string USER_TYPE_UNKNOWN = "Unknown";
    public const string USER_TYPE_ADULT = "Adult";
    public const string USER_TYPE_UNDERAGE = "Under_Age";

    /// <summary>
    /// Shared signature of every Deal_Code_ result handler: it receives the raw JSON result string
    /// unchanged.
    /// </summary>
    private delegate void androidcallback(string json);

    /// <summary>
    /// Joined with each LtsdkListener field name to find a handler, so a field named
    /// ACTION_PAY_FAIL binds to Deal_Code_ACTION_PAY_FAIL; if a name does not match, that code has
    /// no entry and its results fall to Deal_Code_Default.
    /// </summary>
    private const string Func_Prefix = "Deal_Code_";

    public float SIZE_FOR_EDITOR = 0.8f;
    public string START_WITH_NAME = string.Empty;
    public ChannelChargeType chargeType;

    [HideInInspector]
    public string accountServerUri = "http://accounts.sample-host.example";
    /// <summary>
    /// Result code to handler, filled in InitAndroidCallbackMap and read by SDKInitCallback.
    /// </summary>
    private Dictionary<int, androidcallback> androidCallbackMap = new Dictionary<int, androidcallback>();
    private string userType = SDK.USER_TYPE_UNKNOWN;
    private bool SDKInit;
    /// <summary>
    /// Pending login and share callbacks; null means nothing is outstanding, and a new request
    /// replaces any earlier one without calling it.
    /// </summary>
    private Action<string, string> facebookLoginCallback;
    private Action<bool> facebookShareCallback;

    [ContextMenu("ssss")]
    public void dasda()
    {
        // Erases all PlayerPrefs, and is reachable from the component's context menu in the
        // editor.
        PlayerPrefs.DeleteAll();
    }

    public void openFacebookURL() {
        Application.OpenURL(FACEBOOK_WEB_URL);
    }

    public void facebookLogin() {
        facebookLogin(OnFacebookLoginResult);
    }

    /// <summary>
    /// The first share config whose key, as a string, equals questID is used; when none matches,
    /// the error is logged and the callback is neither stored nor ever called.
    /// </summary>
    public void facebookShare(string questID, Action<bool> callback) {
        var dict = new Dictionary<string, object>();
        ShareQuestConfig cfg = null;
        for (int i = 0; i < Main.gameConfig.shareQuestConfig.Count; i++) {
            if (questID == Main.gameConfig.shareQuestConfig[i].key.ToString()) {
                cfg = Main.gameConfig.shareQuestConfig[i];
                break;
            }
        }
        if (cfg == null) {
            Debug.LogError("Cant Find The Quest By questID: " + questID);
            return;
        }
        // Stored before the request is sent, so the EXT success, fail and cancel handlers can
        // complete it.
        facebookShareCallback = callback;
        dict.Add("ContentTitle", cfg.GetContentTitle());
        dict.Add("ContentDescription", cfg.GetContentDescription());
        dict.Add("ContentUrl", cfg.GetContentUrl());
        dict.Add("ImageUrl", cfg.GetImageUrl());
        // The four fields go out as one JSON object with the SHARE action, and the outcome returns
        // through the Deal_Code_ACTION_EXT_ handlers.
        extension(FACEBOOK_SHARE_ACTION, JsonWriter.Serialize(dict));
    }

    private void facebookLogin(Action<string, string> callback) {
        // PauseTimeForReset stays at 300 while a login is outstanding; the wrapper sets it back to
        // 60 only when a login result handler runs it.
        GlobalVars.PauseTimeForReset = 300;
        facebookLoginCallback = (s1, s2) => { 
            callback(s1, s2);
            GlobalVars.PauseTimeForReset = 60;
        } ;
        if (SDKInit) {
            login();
        } else {
            // Without init, the failure handler runs at once, so the callback gets two empty
            // strings and the value returns to 60 immediately.
            Deal_Code_ACTION_LOGIN_FAIL("SDK Init failed");
        }
    }

    /// <summary>
    /// Empty uid or name, which the cancel and fail handlers pass, means failure. Otherwise the
    /// account server is asked whether this uid is bound: if bound, the game switches to that
    /// account; if not, and the current account is already bound, the login is refused; if not, the
    /// current account is bound to it.
    /// </summary>
    private static void OnFacebookLoginResult(string uid, string name) {
        if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(name)) {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("facebook_login_fail"));
            return;
        }
        string accountType = AccountType.facebook.ToString();
        Main.GetInstance().GetServer().AccountServerBlindCheck(accountType, uid, (isBound, checkData) => {
            if (isBound) {
                SwitchToFacebookAccount(uid, name);
            } else if (Main.GetInstance().IsBoundAccount) {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("switch_account_login_fail_not_blind"));
            } else {
                BindFacebookAccount(uid, name);
            }
        });
    }

    /// <summary>
    /// Logs into the account server with the Facebook uid; the saved credentials, soft reset and
    /// bound flag apply only when the player accepts the popup, so declining keeps the current
    /// session.
    /// </summary>
    private static void SwitchToFacebookAccount(string uid, string name) {
        Main.GetInstance().GetServer().AccountServerLogin(uid, AccountType.facebook.ToString(), name, (success, data) => {
            if (!success) {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("switch_account_login_fail"));
                return;
            }
            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("switch_account_title");
            string body = Main.GetInstance().miscMessagesMgr.GetWithLoc("switch_account_body");
            WinMgr.GetInstance().ShowYesNoPopup(title, body, () => {
                // The response must hold uname and password keys; their values are saved as the
                // account for later logins.
                AccountManager.Instance.SaveAccountInfo(data["uname"].ToString(), data["password"].ToString());
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("login_successful"));
                Main.GetInstance().SoftReset();
                Main.GetInstance().IsBoundAccount = true;
                WinMgr.GetInstance().HideLoginWin();
            });
        });
    }

    /// <summary>
    /// Binds the current account, given by PritetroID and Token, to the Facebook uid; the displayed
    /// account name becomes the localized facebook_account prefix followed by the returned platUid.
    /// </summary>
    private static void BindFacebookAccount(string uid, string name) {
        AccountManager account = AccountManager.Instance;
        Main.GetInstance().GetServer().AccountServerBlindAccount(account.PritetroID, account.Token, AccountType.facebook.ToString(), uid, name, (success, data) => {
            if (!success) {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("account_blind_fail"));
                return;
            }
            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_blind_title");
            string body = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_blind_body");
            WinMgr.GetInstance().ShowYesNoPopup(title, body, () => {
                Main.GetInstance().IsBoundAccount = true;
                Main.GetInstance().CurrentAccount = Main.GetInstance().miscMessagesMgr.GetWithLoc("facebook_account") + data["platUid"].ToString();
                WinMgr.GetInstance().HideLoginWin();
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("login_successful"));
            });
        });
    }

    /// <summary>
    /// Cancel and fail both report false to the share callback, so a caller cannot tell them apart;
    /// each handler clears the callback after one call.
    /// </summary>
    private void Deal_Code_ACTION_EXT_CANCEL(string result) {
        if (facebookShareCallback != null) {
            facebookShareCallback(false);
            facebookShareCallback = null;
        }
        SDKLog(string.Format("SDK facebook share canceled : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_EXT_FAIL(string result) {
        if (facebookShareCallback != null) {
            facebookShareCallback(false);
            facebookShareCallback = null;
        }
        SDKLog(string.Format("SDK facebook share failed : {0}.", result), LogType.Error);
    }

    private void Deal_Code_ACTION_EXT_SUCCESS(string result) {
        if (facebookShareCallback != null) {
            facebookShareCallback(true);
            facebookShareCallback = null;
        }
        SDKLog(string.Format("SDK facebook share success : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_INIT_FAIL(string result) {
        // A failed init clears the flag, so later login and pay requests short-circuit into their
        // failure handlers.
        SDKInit = false;
        SDKLog(string.Format("SDK init failed : {0}.", result), LogType.Error);
    }

    private void Deal_Code_ACTION_INIT_SUCCESS(string result) {
        SDKInit = true;
        SDKLog(string.Format("SDK init success : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_QUIT_CANCEL(string result) {
        SDKLog(string.Format("SDK quit canceled : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_QUIT_CUSTOM(string result) {
        SDKLog(string.Format("SDK quit need custom : {0}.", result), LogType.Log);
        // The SDK asked the game to show its own exit confirmation instead of a native one.
        WinMgr.GetInstance().customExitPrompt();
    }

    private void Deal_Code_ACTION_QUIT_FAIL(string result) {
        SDKLog(string.Format("SDK quit failed : {0}.", result), LogType.Error);
    }

    private void Deal_Code_ACTION_QUIT_SUCCESS(string result) {
        SDKLog(string.Format("SDK quit success : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_LOGIN_CANCEL(string result) {
        if (facebookLoginCallback != null) {
            // Two empty strings are the failure signal that OnFacebookLoginResult checks for.
            facebookLoginCallback(string.Empty, string.Empty);
            facebookLoginCallback = null;
        }
        SDKLog(string.Format("SDK login canceled : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_LOGIN_FAIL(string result) {
        if (facebookLoginCallback != null) {
            facebookLoginCallback(string.Empty, string.Empty);
            facebookLoginCallback = null;
        }
        SDKLog(string.Format("SDK login failed : {0}.", result), LogType.Error);
    }

    private void Deal_Code_ACTION_LOGIN_SUCCESS(string result) {
        if (facebookLoginCallback != null) {
            // Expects a result shaped like {"data":{"content":{"uid":...,"uname":...}}}; a missing
            // key throws here before the callback is called or cleared.
            var dictstr = JsonReader.Deserialize(result) as Dictionary<string, object>;
            var dict = dictstr["data"] as Dictionary<string, object>;
            var dict2 = dict["content"] as Dictionary<string, object>;
            facebookLoginCallback(dict2["uid"].ToString(), dict2["uname"].ToString());
            facebookLoginCallback = null;
        }
        SDKLog(string.Format("SDK login success : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_PLATFORMACCOUNTSWITCH_CANCEL(string result) {
        SDKLog(string.Format("SDK platform account switch canceled : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_PLATFORMACCOUNTSWITCH_FAIL(string result) {
        SDKLog(string.Format("SDK platform account switch failed : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_PLATFORMACCOUNTSWITCH_SUCCESS(string result) {
        SDKLog(string.Format("SDK platform account switch success : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_LOGOUT_FAIL(string result) {
        SDKLog(string.Format("SDK logout failed : {0}.", result), LogType.Error);
    }

    private void Deal_Code_ACTION_LOGOUT_SUCCESS(string result) {
        SDKLog(string.Format("SDK logout success : {0}.", result), LogType.Log);
    }

    /// <summary>
    /// Cancel is handled like failure for the player: the pay_fail message, purchase state reset
    /// with false, and a VIP info refresh.
    /// </summary>
    private void Deal_Code_ACTION_PAY_CANCEL(string result) {
        SDKLog(string.Format("SDK pay cancel : {0}.", result), LogType.Log);
        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("pay_fail"));
        if (Main.GetInstance().m_purchaseMgr != null) {
            Main.GetInstance().m_purchaseMgr.ResetPurchaseState(false);
        }
        
        AccountManager.Instance.RefreshVipLevelInfo();
    }

    /// <summary>
    /// Integer price of the latest pay request, set in pay.
    /// </summary>
    private int moneyCount = 0;
    private void Deal_Code_ACTION_PAY_FAIL(string result) {
        SDKLog(string.Format("SDK pay failed : {0}.", result), LogType.Error);
        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("pay_fail"));
        if (Main.GetInstance().m_purchaseMgr != null) {
            Main.GetInstance().m_purchaseMgr.ResetPurchaseState(false);
        }
        // On top of the cancel steps, failure also sends a tracking event and logs the player id
        // with the ad id.
        AdjustManager.TrackEvent("y6py2x");
        Debug.LogError("Action Pay Fail===========>" + Main.GetInstance().pm.id.id + "\t" + AdjustManager.GetAdId());
        AccountManager.Instance.RefreshVipLevelInfo();
    }

    private void Deal_Code_ACTION_PAY_NOW(string result) {
        SDKLog(string.Format("SDK paying : {0}.", result), LogType.Log);
    }

    private void Deal_Code_ACTION_PAY_SUCCESS(string result) {
        SDKLog(string.Format("SDK pay success : {0}.", result), LogType.Log);
        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("buy_success_by_charge"));
        if (Main.GetInstance().m_purchaseMgr != null){
            // Success resets purchase state with true, unlike cancel and fail.
            Main.GetInstance().m_purchaseMgr.ResetPurchaseState(true);
        }
        Debug.LogError("Action Pay Success===========>" + Main.GetInstance().pm.id.id + "\t" + AdjustManager.GetAdId());
        AccountManager.Instance.RefreshVipLevelInfo();
    }

    /// <summary>
    /// Forwards a named action with its JSON argument; share is the only caller in this class.
    /// </summary>
    private void extension(string action, string json) {
        OnlineSDKManager.instance.onlineSDK.extension(action, json);
    }

    public void quit() {
        OnlineSDKManager.instance.onlineSDK.quit();
    }

    private void login() {
        OnlineSDKManager.instance.onlineSDK.login();
    }

    public void logout() {
        OnlineSDKManager.instance.onlineSDK.logout();
    }

    /// <summary>
    /// Sends the SDK the current player's identity: the SDK user id, the app id, role name and id,
    /// alliance and server type; it also tags crash reports with the player id. It reads Main's
    /// player data, so that data must be loaded first.
    /// </summary>
    public void setCommon() {
        GameInfo gameinfo = new GameInfo();
        gameinfo.LtJoyId = AccountManager.Instance.PritetroID;
        gameinfo.LtAppId = getAppID();
        gameinfo.AppName = APP_NAME;
        gameinfo.RoleName = Util.TotallyUnEscape(Main.GetInstance().pm.id.name);
        gameinfo.RoleId = Main.GetInstance().pm.id.id.ToString();
        // 没有帮派名字时传"无帮派"
        if (string.IsNullOrEmpty(Main.GetInstance().pm.GetAllianceName())) {
            gameinfo.RolePartyName = NO_PARTY_NAME;
        } else {
            gameinfo.RolePartyName = Main.GetInstance().pm.GetAllianceName();
        }
        // The party id is always sent, even when the alliance name is empty and the placeholder
        // name is used.
        gameinfo.RolePartyId = Main.GetInstance().pm.GetClanId2().ToString();
        // Alias and id both carry the server type's enum name.
        gameinfo.LtInstantAlias = PackageConfig.instance.serverType.ToString();
        gameinfo.LtInstantId = PackageConfig.instance.serverType.ToString();
        OnlineSDKManager.instance.onlineSDK.setCommon(gameinfo);
        BuglyAgent.SetUserId(Main.GetInstance().pm.id.id.ToString());
    }

    /// <summary>
    /// Builds the same player fields as setCommon plus product data for payPoint; if init has not
    /// succeeded, no request is sent and the full failure path runs, including its message and
    /// tracking event.
    /// </summary>
    public void pay(string payPoint) {
        if (!SDKInit) {
            Deal_Code_ACTION_PAY_FAIL("SDK Init failed!");
            return;
        }
        GameInfo gameInfo = new GameInfo();
        gameInfo.LtJoyId = AccountManager.Instance.PritetroID;
        gameInfo.LtAppId = getAppID();
        gameInfo.AppName = APP_NAME;
        gameInfo.RoleName = Util.TotallyUnEscape(Main.GetInstance().pm.id.name);
        gameInfo.RoleId = Main.GetInstance().pm.id.id.ToString();
        // 没有帮派名字时传"无帮派"
        if (string.IsNullOrEmpty(Main.GetInstance().pm.GetAllianceName())) {
            gameInfo.RolePartyName = NO_PARTY_NAME;
        } else {
            gameInfo.RolePartyName = Main.GetInstance().pm.GetAllianceName();
        }
        gameInfo.RolePartyId = Main.GetInstance().pm.GetClanId2().ToString();
        gameInfo.LtInstantAlias = PackageConfig.instance.serverType.ToString();
        gameInfo.LtInstantId = PackageConfig.instance.serverType.ToString();
        gameInfo.ProductId = ChargeConfig.GetChargeConfigPaid(payPoint);
        gameInfo.ProductName = Util.GettChargeDisplayName(chargeType.ToString(), payPoint).ToString();
        gameInfo.ProductDescript = Util.GetChargeDescription(chargeType.ToString(), payPoint).ToString();
        // The price is looked up twice: as a string for the SDK and as an integer kept in
        // moneyCount.
        gameInfo.MoneyAmount = Util.GetChargePrice(chargeType.ToString(), payPoint).ToString();
        moneyCount = Util.GetChargePrice(chargeType.ToString(), payPoint);
        // Joins product id, pay point and amount with dashes, e.g. product id p1, pay point
        // gold_100 and amount 99 give "p1-gold_100-99".
        gameInfo.LtReserve = string.Format("{0}-{1}-{2}", ChargeConfig.GetChargeConfigPaid(payPoint), payPoint, gameInfo.MoneyAmount); // 支付的扩展参数
        gameInfo.AppExt1 = string.Empty; // 作为回调时校验的额外字段
        gameInfo.AppExt2 = string.Empty; // 作为回调时校验的额外字段
        OnlineSDKManager.instance.onlineSDK.pay(gameInfo);
        AdjustManager.TrackEvent("tibll6");
        Debug.LogError("Action Click Buy Button===============>" + Main.GetInstance().pm.id.id + "\t" + AdjustManager.GetAdId());
    }

    public void switchAccount() {
        OnlineSDKManager.instance.onlineSDK.switchAccount();
    }

    /// <summary>
    /// Reads a value from the SDK's configuration, with defval passed as the fallback.
    /// </summary>
    private string getConfig(string name, string defval = "") {
        return OnlineSDKManager.instance.onlineSDK.getConfig(name, defval);
    }

    #region public invoke 
    public string getUuid() {
        return AdjustManager.GetAdId();
    }

    public string getAppID() {
        return getConfig("lt_appid", APP_ID);
    }

    public string getChannelID() {
        return getConfig("lt_channelid", CHANNEL_ID);
    }

    public string getUserType() {
        return userType;
    }
    #endregion

    /// <summary>
    /// Maps user_type 1 to Adult and 2 to Under_Age; any other number or a missing key gives
    /// Unknown. Convert.ToInt32 accepts numeric strings too, so "2" also gives Under_Age, but a
    /// non-numeric string throws.
    /// </summary>
    private void SetUserType(Dictionary<string, object> dic) {
        if (dic.ContainsKey("user_type")) {
            int type = Convert.ToInt32(dic["user_type"]);

            if (type == 1) {
                userType = USER_TYPE_ADULT;
            } else if (type == 2) {
                userType = USER_TYPE_UNDERAGE;
            } else {
                userType = USER_TYPE_UNKNOWN;
            }
        } else {
            userType = USER_TYPE_UNKNOWN;
        }
    }

    /// <summary>
    /// Entry point for every SDK result, not only init. A result that does not parse to an object,
    /// or has no code, gets code -1, which goes to Deal_Code_Default unless some listener field
    /// maps -1.
    /// </summary>
    public void SDKInitCallback(string result) {
        Debug.LogError(result);
        var dict = JsonReader.Deserialize(result) as Dictionary<string, object>;

        int code = dict != null && dict.ContainsKey("code") ? Convert.ToInt32(dict["code"]) : -1;

        if (androidCallbackMap.ContainsKey(code)) {
            androidCallbackMap[code](result);
        } else {
            Deal_Code_Default(result);
        }
    }

    private void Deal_Code_Default(string result) {
        SDKLog(string.Format("Error code with : {0}", result), LogType.Error);
    }

    /// <summary>
    /// Order matters: state is reset, then the SDK components are attached, then the dispatch table
    /// is built.
    /// </summary>
    public void Awake()
    {
        Init();
        InitSDKDLL();
        InitAndroidCallbackMap();
    }

    private void Init()
    {
        SDKInit = false;
        userType = USER_TYPE_UNKNOWN;
        facebookLoginCallback = null;
        facebookShareCallback = null;
    }

    private void InitSDKDLL()
    {
        // Both components go on this GameObject, and the manager holds the SDK object; every
        // outbound call here goes through OnlineSDKManager.instance.
        OnlineSDK onlineSDK = this.gameObject.AddComponent<OnlineSDK>() as OnlineSDK;
        OnlineSDKManager onlineSDKMgr = this.gameObject.AddComponent<OnlineSDKManager>() as OnlineSDKManager;
        onlineSDKMgr.onlineSDK = onlineSDK;
    }

    private void InitAndroidCallbackMap() {
        // Cleared first so that running it again does not throw on duplicate keys in Add.
        androidCallbackMap.Clear();

        LtsdkListener listener = new LtsdkListener();
        // Each public field of LtsdkListener names one action and holds its integer code; fields
        // with no matching handler are skipped, and two fields with the same code would make Add
        // throw.
        FieldInfo[] fs = listener.GetType().GetFields();

        for (int i = 0; i < fs.Length; i++) {
            // Only private or otherwise non-public instance methods are found, so a handler must
            // stay non-public and take one string to fit androidcallback.
            MethodInfo mi = typeof(SDK).GetMethod(Func_Prefix + fs[i].Name, BindingFlags.Instance | BindingFlags.NonPublic);

            if (mi != null) {
                androidCallbackMap.Add((int)fs[i].GetValue(this), (androidcallback)Delegate.CreateDelegate(typeof(androidcallback), this, mi));
            }
        }
    }

    /// <summary>
    /// Output appears only in debug builds; the direct Debug.LogError calls elsewhere in this class
    /// log in every build.
    /// </summary>
    public void SDKLog(string message, LogType type) {
        if (Debug.isDebugBuild) {
            if (type == LogType.Error) {
                Debug.LogError("[SDK ERROR] " + message);
            } else {
                Debug.Log("[SDK LOG] " + message);
            }
        }
    }

    void Start ()
    {
        // Turns on the crash reporter's debug mode and exception handler when the component
        // starts.
        BuglyAgent.ConfigDebugMode(true);
        BuglyAgent.EnableExceptionHandler();

        // The ARAB_IOS server type uses its own account server host; every other type keeps the
        // default.
        if (PackageConfig.instance.serverType == PackageConfig.ServerLinkUrl.ARAB_IOS){
            accountServerUri = "http://accounts-me.sample-host.example";
        }

        // Installs the help desk SDK after the crash reporter is set up.
        HelpShiftManager.Install();
        Debug.LogError("Init Help Shift");
    }
}
