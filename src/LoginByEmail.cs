/*
 * Drives an email account panel: it localizes and wires the login, registration, account-switch
 * and logout views and validates typed credentials. It sends those credentials to the game server,
 * or to the account-server calls when PackageConfig.instance.openSDK is set, and keeps a local
 * history of email accounts, capped by ACCOUNT_COUNT, in a JSON file under the persistent data
 * path. Init fills the state-to-panel map and attaches click handlers, and SwitchStep records a
 * LoginState and lets ShowUI enable only the panel mapped to it. Successful logins and
 * registrations go through SavePlayerAccount, which rewrites the history file and then calls
 * ReadPlayerHistoryAccount to rebuild PlayerAccountList and fire m_CallBack. CloseUI clears the
 * input fields and, unless told only to clear, hides the login window.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System;

/// <summary>
/// Unity calls Awake, OnEnable and OnDisable. Until Init runs, no button has a click handler and
/// ShowUI toggles no mapped panel, because the panel map is still empty.
/// </summary>
public class LoginByEmail : MonoBehaviour
{
    private float m_deltaTs;
    private string AppPersistentDataPath;
    /// <summary>
    /// Folder path ending in a slash, built in Awake; account.txt inside it holds the history JSON
    /// that is both read and written here.
    /// </summary>
    private string src_file_name;
    /// <summary>
    /// Maximum number of history entries kept. When a new address is saved while five are already
    /// stored, the entry under key "5", the oldest, is dropped.
    /// </summary>
    const int ACCOUNT_COUNT = 5;
    public GameObject m_bg;
    public GameObject m_blackBg;
    public GameObject m_switch_close;
    public UIGrid m_grid;
    public GameObject m_login_switch;

    public UILabel mail_lab;
    public UILabel new_game_lab;
    public UILabel m_forgetLab;

    public GameObject m_mailBtn;
    public UILabel login_title;
    public GameObject m_popView;
    public GameObject inputMailPopView;
    public UIInput inputMail_value_pop;
    public UIInput inputMail_password_pop;
    public UILabel account_name;
    public UILabel login_sure_Lab;
    public UILabel password_name;
    public GameObject btn_findPassWordMail;
    public GameObject btn_registerMail;
    public UILabel login_labTip;
    public UILabel lab_register;
    public UILabel m_timeTip;
    public GameObject btn_inputMail_pop;
    public GameObject btn_facebook;

    public GameObject registerPassWord;
    public UIInput inputRegister_account;
    public UIInput inputRegister_password;
    public UIInput inputRegister_password_again;
    public GameObject btn_registerPassWord;
    public UILabel m_mailRegister;
    public UILabel register_title;

    public UILabel register_account_name;
    public UILabel register_password_name;
    public UILabel register_passwordAgain_name;
    public UILabel register_sure_Lab;

    public GameObject inputMailSwitchPopView;
    public UIInput inputMail_switch_pop;
    public UIInput inputMail_switchpassword_pop;
    public UILabel account_switch_name;
    public UILabel switchlogin_sure_Lab;
    public UILabel password_switch_name;

    public UILabel title_switch;
    public UILabel lab_restart;
    public GameObject btn_restartGame;
    public GameObject btn_switchinputMail_pop;


    int m_ts = 10;
    public GameObject logoutMail;
    public GameObject btn_sureLgout;
    public GameObject btn_cancel;
    public UILabel m_logoutTip;
    public UILabel m_logoutTitle;
    public UILabel m_logoutsure;
    public UILabel m_logoutcancel;
    public GameObject btn_close;
    private List<PlayerAccount> m_playerList = new List<PlayerAccount>();
    /// <summary>
    /// userAccountData, dataCollect and userhistoryData are scratch state for SavePlayerAccount. It
    /// clears all three at the start of each call, so their contents only mean something during
    /// that call.
    /// </summary>
    Dictionary<string, object> userAccountData = new Dictionary<string, object>();
    Dictionary<int, object> dataCollect = new Dictionary<int, object>();
    Dictionary<string, object> userhistoryData = new Dictionary<string, object>();
    /// <summary>
    /// Filled by Init; ShowUI activates the value whose key equals currentState and deactivates the
    /// rest.
    /// </summary>
    Dictionary<LoginState, GameObject> uiGameobject = new Dictionary<LoginState, GameObject>();
    /// <summary>
    /// Decoded history rebuilt by ReadPlayerHistoryAccount, oldest first and most recent last;
    /// exposed as PlayerAccountList.
    /// </summary>
    List<PlayerAccount> m_listAccount = new List<PlayerAccount>();

    /// <summary>
    /// Last state passed to SwitchStep; ShowUI, ChangeInputPopValue and the close-button handler
    /// branch on it.
    /// </summary>
    LoginState currentState = LoginState.None;
    string m_strFind;
    bool isShowTime = false;

    /// <summary>
    /// Property names used for each history entry in the JSON file, both when writing and when
    /// reading back.
    /// </summary>
    readonly string m_account = "account";
    readonly string m_password = "password";
    public Action<string> m_changeInputValueEvents;
    /// <summary>
    /// Invoked at the end of every ReadPlayerHistoryAccount, including the one in Awake, so a
    /// listener can refresh after the history changes.
    /// </summary>
    public Calll_Back_Void m_CallBack;
    /// <summary>
    /// One-shot action set by SetCallBack; the close button runs it once and then sets it back to
    /// null.
    /// </summary>
    public System.Action m_cancelBack;

    /// <summary>
    /// Set by the first Awake only, since later instances never replace it; GetInstance returns
    /// null before any Awake has run.
    /// </summary>
    public static LoginByEmail m_instance;
    public static LoginByEmail GetInstance()
    {
        return m_instance;
    }

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }

        // The history path is fixed here, so the read below and every later save use the same
        // folder.
        AppPersistentDataPath = Application.persistentDataPath;
        src_file_name = AppPersistentDataPath + @"/" + "PalyerAccount/";
        // Loads any saved history right away; m_CallBack fires too if it is already set.
        ReadPlayerHistoryAccount();
    }

    void OnEnable()
    {
        m_ts = 0;
        // Every enable starts in the SwitchLogin view, which hides both backgrounds and btn_close
        // and shows m_switch_close.
        SwitchStep(LoginState.SwitchLogin);
        // Registers with the window manager an action that clears the fields and hides the login
        // window.
        WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, () => {
            CloseUI(false);
        });

    }

    void OnDisable()
    {
        // None matches no mapped panel, so every panel is turned off before the fields are
        // cleared.
        SwitchStep(LoginState.None);
        // Passing true only clears the input fields; the login window is not hidden from here.
        CloseUI(true);
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }



    /// <summary>
    /// Sets every label from localized message keys, then rebuilds the state-to-panel map,
    /// whitelists colliders and attaches click handlers. Handlers are assigned with =, so a second
    /// call replaces them rather than stacking them.
    /// </summary>
    public void Init()
    {
        mail_lab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_login");
        new_game_lab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("new_progress");
        m_logoutTip.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("you_must_login_again");
        m_logoutTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("log_out");
        m_logoutsure.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("yes");
        m_logoutcancel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("no");
        m_forgetLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("forget_your_password");
        login_title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("mail_login");
        account_name.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("email_address");
        password_name.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("input_password");
        login_sure_Lab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("login");
        login_labTip.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("please_register_a_Email");
        m_strFind = Main.GetInstance().miscMessagesMgr.GetWithLoc("forget_your_password");
        lab_register.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("register_with_email");

        register_title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("register_with_email");
        register_account_name.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("email_address");
        register_password_name.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("input_password");
        register_passwordAgain_name.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("password_confirm");
        register_sure_Lab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("register_login");

        title_switch.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("user_switch");
        account_switch_name.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("email_address");
        password_switch_name.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("input_password");
        switchlogin_sure_Lab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("login");
        lab_restart.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("new_progress");

        // Clear before Add: Dictionary.Add throws when a key is already present, which a second
        // Init would otherwise hit.
        uiGameobject.Clear();
        uiGameobject.Add(LoginState.RegisterPassWord, registerPassWord);
        uiGameobject.Add(LoginState.InputMailPopView, inputMailPopView);
        uiGameobject.Add(LoginState.LogoutMail, logoutMail);
        uiGameobject.Add(LoginState.InputMailSwitchPopView, inputMailSwitchPopView);
        // Only these five states own a panel; every other LoginState leaves them all hidden in
        // ShowUI.
        uiGameobject.Add(LoginState.SwitchLogin, m_login_switch);

        RegisterWhiteList();
        Listener();

        // Orders grid children by parsing their names as integers, so "2" sorts before "10".
        // int.Parse throws for any child whose name is not a whole number.
        m_grid.onCustomSort = delegate (Transform left, Transform right)
        {
            int leftNum = int.Parse(left.name);
            int rightNum = int.Parse(right.name);
            return leftNum.CompareTo(rightNum);
        };
    }
    /// <summary>
    /// Stores an action for the close button to run once and hides m_switch_close; ShowUI turns
    /// m_switch_close back on whenever the state becomes SwitchLogin.
    /// </summary>
    public void SetCallBack(System.Action callBack)
    {
        m_cancelBack = callBack;
        m_switch_close.SetActive(false);
    }

    /// <summary>
    /// Passes each listed collider to InputFilter.Whitelist so these buttons and fields are on the
    /// InputFilter whitelist.
    /// </summary>
    void RegisterWhiteList()
    {
        InputFilter.Whitelist(m_switch_close.collider);
        InputFilter.Whitelist(m_mailBtn.collider);
        InputFilter.Whitelist(btn_facebook.collider);
        InputFilter.Whitelist(inputRegister_account.collider);
        InputFilter.Whitelist(inputRegister_password.collider);
        InputFilter.Whitelist(inputRegister_password_again.collider);
        InputFilter.Whitelist(inputMail_value_pop.collider);
        InputFilter.Whitelist(inputMail_password_pop.collider);
        InputFilter.Whitelist(inputRegister_password.collider);
        InputFilter.Whitelist(btn_findPassWordMail.collider);
        InputFilter.Whitelist(btn_registerMail.collider);
        InputFilter.Whitelist(btn_registerPassWord.collider);
        InputFilter.Whitelist(btn_inputMail_pop.collider);
        InputFilter.Whitelist(btn_registerPassWord.collider);
        InputFilter.Whitelist(btn_close.collider);
        InputFilter.Whitelist(btn_cancel.collider);
        InputFilter.Whitelist(btn_sureLgout.collider);
    }
    void Listener()
    {
        //mail restart
        UIEventListener.Get(btn_restartGame).onClick = (go) =>
        {
            // Starting a new progress asks yes/no first, and only the yes action logs out.
            WinMgr.GetInstance().ShowYesNoPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("new_progress") ,Main.GetInstance().miscMessagesMgr.GetWithLoc("start_another_progress"), false, 0, () => {
                Main.GetInstance().GetServer().LogoutAccount((code) =>
                {
                    // With the SDK enabled, the stored account info is cleared and the SDK logged
                    // out whatever code the server returned. Without it only code 200 resets, and
                    // any other code is just logged.
                    if (PackageConfig.instance.openSDK)
                    {
                        Singleton<AccountManager>.Instance.ClearAccountInfo();
                        SingletonMono<SDK>.Instance.logout();
                        CloseUI(false);
                        Main.GetInstance().SoftReset();
                        Main.GetInstance().pm.SetStoreTab("treasure");
                    }
                    else if (code == 200)
                    {
                        CloseUI(false);
                        Main.GetInstance().SoftReset();
                        Main.GetInstance().pm.SetStoreTab("treasure");
                    }
                    else
                    {
                        Debug.LogError("error=" + code);
                    }
                });
            });

        };
        //switch mail
        UIEventListener.Get(btn_switchinputMail_pop).onClick = (go) =>
        {
            // The switch view and the first-login view share one validation and login path,
            // differing only in which pair of fields is read.
            CheckEmailAccount(inputMail_switch_pop.value, inputMail_switchpassword_pop.value);
        };


        //email login
        UIEventListener.Get(btn_inputMail_pop).onClick = (go) =>
        {
            CheckEmailAccount(inputMail_value_pop.value,inputMail_password_pop.value);
        };
        //apply Facebook
        UIEventListener.Get(btn_facebook).onClick = (go) =>
        {
            SingletonMono<SDK>.Instance.facebookLogin();
        };
        //Login by Email
        UIEventListener.Get(m_mailBtn).onClick = (go) =>
        {
            // An account already bound opens the switch view, otherwise the first-login view.
            SwitchStep(Main.GetInstance().IsBoundAccount ? LoginState.InputMailSwitchPopView : LoginState.InputMailPopView);
                      
        };
        //Find MailPassWord
        UIEventListener.Get(btn_findPassWordMail).onClick = (go) =>
        {
            // Sends the address typed in the login view; the callback ignores the returned code
            // and shows the same confirmation popup in every case.
            Main.GetInstance().GetServer().FindEmailPassWord(inputMail_value_pop.value, (code) =>
            {
                WinMgr.GetInstance().ShowConfirmPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("function_in_the_maintenance"), string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("please_contact_our_service"), GlobalVars.ServicerQQ), null, Main.GetInstance().miscMessagesMgr.GetWithLoc("show_me"));
            });
        };
        //register Email
        UIEventListener.Get(btn_registerMail).onClick = (go) =>
        {
            SwitchStep(LoginState.RegisterPassWord);
        };

        //register Email Account
        UIEventListener.Get(btn_registerPassWord).onClick = (go) =>
        {
            RegisterAccount();
        };
        //logout account
        UIEventListener.Get(btn_sureLgout).onClick = (go) =>
        {
            // Soft-resets only on code 200; other codes are logged and the window stays open.
            Main.GetInstance().GetServer().LogoutAccount((code) =>
            {
                if (code == 200)
                {
                    Main.GetInstance().SoftReset();
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("login_successful"));
                }
                else
                {
                    Debug.LogError("errror=" + code);
                }
            });


        };

        // Clears the fields and hides the login window.
        UIEventListener.Get(btn_cancel).onClick = (go) =>
        {
            CloseUI(false);
        };



        // Tapping either address field hides the email history pop list.
        UIEventListener.Get(inputMail_value_pop.gameObject).onClick = (go) =>
        {
            EmailPopList.GetInstance().HidePopView();
        };
        UIEventListener.Get(inputMail_switch_pop.gameObject).onClick = (go) =>
        {
            EmailPopList.GetInstance().HidePopView();
        };

        //back to login in view
        UIEventListener.Get(btn_close).onClick = go =>
        {
            // With a callback from SetCallBack, close the window, run the callback, then drop it
            // so a later close takes the normal path.
            if (m_cancelBack != null)
            {
                CloseUI(false);
                m_cancelBack();
                m_cancelBack = null;
            }
            else
            {
                // From any view other than registration, the close button hides the whole login
                // window and the pop list. From registration it goes back to the login view and
                // only clears the fields.
                if (currentState != LoginState.RegisterPassWord)
                {
                    CloseUI(false);
                    if (EmailPopList.GetInstance() != null)
                    {
                        EmailPopList.GetInstance().HidePopView();
                    }
                }
                else
                {
                    SwitchStep(LoginState.InputMailPopView);
                    CloseUI(true);
                }
            }


        };

        // m_switch_close, shown only in SwitchLogin, closes the window the same way.
        UIEventListener.Get(m_switch_close).onClick = go =>
        {
            CloseUI(false);
        };
    }

    /// <summary>
    /// Writes a value picked from the history list into the address field of whichever input view
    /// is current. In any other state nothing is written, but the pop list is still hidden.
    /// </summary>
    public void ChangeInputPopValue(string val)
    {
        if (currentState == LoginState.InputMailPopView)
        {
            inputMail_value_pop.value = val;

        }
        else if (currentState == LoginState.InputMailSwitchPopView)
        {
            inputMail_switch_pop.value = val;

        }
        EmailPopList.GetInstance().HidePopView();

    }



    void Update()
    {
    }

    private void CheckEmailAccount(string account, string password)
    {
        account = account.Trim();
        password = password.Trim();

        if (account == string.Empty || password == string.Empty)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("no_information"));
            return;
        }

        if (!CheckIsMailFormatEx(account))
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("invalid_E-mail_address"));
            return;
        }
        if (!IsNatural_Number(password))
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("invalid_code_entry"));
            return;
        }
        // In SDK mode the address is first checked with AccountServerBlindCheck. A true result
        // leads to the login call, while a false one shows the check-email message without trying
        // to log in.
        if (PackageConfig.instance.openSDK)
        {
            Main.GetInstance().GetServer().AccountServerBlindCheck(AccountType.email.ToString(), account, (blindCheckResult, blindCheckData) =>
            {
                if (blindCheckResult)
                {
                    Main.GetInstance().GetServer().AccountServerLogin(account, AccountType.email.ToString(), password, (result, data) =>
                    {
                        if (result)
                        {
                            // The account manager keeps the uname and password returned by the
                            // server, while the local history keeps the typed address and
                            // password.
                            Singleton<AccountManager>.Instance.SaveAccountInfo(data["uname"].ToString(), data["password"].ToString());
                            SavePlayerAccount(account, password);
                            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("login_successful"));
                            // SoftReset runs before IsBoundAccount is set; then the login window
                            // is hidden and the store tab set.
                            Main.GetInstance().SoftReset();
                            Main.GetInstance().IsBoundAccount = true;
                            WinMgr.GetInstance().HideLoginWin();
                            Main.GetInstance().pm.SetStoreTab("treasure");
                        }
                        else
                        {
                            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("password_error"));
                        }
                    });
                }
                else
                {
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("please_check_email"));
                }
            });

        }
        else
        {
            // Without the SDK the server answers with an integer code. 200 is success, 1 and 3
            // show the password message, 2 the check-email message and 4 the banned-user message;
            // any other code shows nothing.
            Main.GetInstance().GetServer().LoginByEmail(account, password, (data) =>
            {
                if (data == 200)
                {
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("login_successful"));
                    Main.GetInstance().SoftReset();
                    SavePlayerAccount(account, password);
                    Main.GetInstance().IsBoundAccount = true;
                    WinMgr.GetInstance().HideLoginWin();
                }
                else if (data == 1)
                {
                    Debug.Log("data is empty!!!");
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("password_error"));
                }
                else if (data == 2)
                {
                    Debug.Log("account not exitst!!!!");
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("please_check_email"));
                }
                else if (data == 3)
                {
                    Debug.Log("password error!!!!");
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("password_error"));
                }
                else if (data == 4)
                {
                    Debug.Log("User has been banned !");
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("invalid_persion"));
                }
            });
        }
    }

    /// <summary>
    /// Writes the trimmed values back into the fields, so the user sees the trimmed text and every
    /// later check and call uses it.
    /// </summary>
    void RegisterAccount()
    {
        inputRegister_account.value = inputRegister_account.value.Trim();
        inputRegister_password.value = inputRegister_password.value.Trim();
        inputRegister_password_again.value = inputRegister_password_again.value.Trim();


        // Checks run in order and stop at the first failure: no empty field, a valid address,
        // matching password entries, then a letters-and-digits password.
        if (inputRegister_password.value == string.Empty || inputRegister_password_again.value == string.Empty || inputRegister_account.value == string.Empty)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("no_information"));

            Debug.LogError("password not emety !");

            return;

        }
        if (!CheckIsMailFormatEx(inputRegister_account.value))
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("invalid_E-mail_address"));
            Debug.LogError("invalid_E-mail_address");
            return;
        }
        if (inputRegister_password.value != inputRegister_password_again.value)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("passwords_cannot_match"));

            Debug.Log("两次输入密码不一致！");
            return;
        }
        if (!IsNatural_Number(inputRegister_password.value))
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("invalid_code_entry"));
            return;
        }

        //Login ServerLogic
        if (PackageConfig.instance.openSDK)
        {
            // A true check result means the address is already known, so registration stops. Only
            // a false result goes on to bind the email to the current account-manager identity and
            // token.
            Main.GetInstance().GetServer().AccountServerBlindCheck(AccountType.email.ToString(), inputRegister_account.value, (checkResult, checkData) =>
            {
                if (checkResult)
                {
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("email_has_been_registered"));
                }
                else
                {
                    Main.GetInstance().GetServer().AccountServerBlindAccount(Singleton<AccountManager>.Instance.PritetroID, Singleton<AccountManager>.Instance.Token, AccountType.email.ToString(), inputRegister_account.value, inputRegister_password.value, (blindResult, blindData) =>
                    {
                        if (blindResult)
                        {
                            SavePlayerAccount(inputRegister_account.value, inputRegister_password.value);
                            Main.GetInstance().IsBoundAccount = true;
                            // Runs after SavePlayerAccount, so this platUid-based text replaces
                            // the address-based text that SavePlayerAccount set.
                            Main.GetInstance().CurrentAccount = Main.GetInstance().miscMessagesMgr.GetWithLoc("email_account") + blindData["platUid"].ToString();
                            WinMgr.GetInstance().HideLoginWin();
                            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("login_successful"));
                        }
                        else
                        {
                            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("email_has_been_registered"));
                        }

                    });
                }
            });

        }
        else
        {
            // Code 200 saves the history and marks the account bound, 1 shows the invalid-entry
            // message, and 2 and 3 show the already-registered message; other codes show nothing.
            Main.GetInstance().GetServer().RegisterAccount(inputRegister_account.value, inputRegister_password.value,
                   (data) =>
                   {

                       if (data == 200)
                       {
                           SavePlayerAccount(inputRegister_account.value, inputRegister_password.value);
                           Main.GetInstance().IsBoundAccount = true;
                           WinMgr.GetInstance().HideLoginWin();
                           GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("login_successful"));
                       }
                       else if (data == 1)
                       {
                           GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("invalid_code_entry"));
                       }
                       else if (data == 2)
                       {
                           Debug.Log("account alrady use");
                           GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("email_has_been_registered"));
                       }
                       else if (data == 3)
                       {
                           Debug.Log("account alrady bound");
                           GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("email_has_been_registered"));
                       }
                   });
        }
    }

    /// <summary>
    /// View changes go through here so currentState and the visible panels stay in step.
    /// </summary>
    void SwitchStep(LoginState _state)
    {

        currentState = _state;
        ShowUI();
    }
    /// <summary>
    /// Derives visibility from currentState. Both backgrounds are hidden only in SwitchLogin,
    /// m_switch_close is shown only there, one mapped panel is active, m_popView is on for the two
    /// input views, and btn_close is off in LogoutMail and SwitchLogin. The restart button follows
    /// IsBoundAccount and the Facebook button follows PackageConfig.instance.openFaceBook.
    /// </summary>
    void ShowUI()
    {
        m_bg.SetActive(currentState != LoginState.SwitchLogin);
        btn_restartGame.SetActive(Main.GetInstance().IsBoundAccount);
        m_switch_close.SetActive(currentState == LoginState.SwitchLogin);
        m_blackBg.SetActive(currentState != LoginState.SwitchLogin);
        foreach (KeyValuePair<LoginState, GameObject> uiPair in uiGameobject)
        {
            uiPair.Value.SetActive(uiPair.Key == currentState);
        }

        if (m_popView != null)
        {
            m_popView.SetActive(currentState == LoginState.InputMailPopView || currentState == LoginState.InputMailSwitchPopView);
        }


        if (null != btn_close)
        {
            btn_close.SetActive(currentState != LoginState.LogoutMail && currentState != LoginState.SwitchLogin);
        }

        if (currentState != LoginState.InputMailPopView || currentState != LoginState.InputMailSwitchPopView)
        {
            // When an EmailPopList instance exists, its pop view is hidden here.
            if (EmailPopList.GetInstance() != null)
            {
                EmailPopList.GetInstance().HidePopView();
            }
        }

        btn_facebook.SetActive(PackageConfig.instance.openFaceBook);
        // Repositions the grid now and flags it to reposition again, so children switched on above
        // are laid out with the numeric sort from Init.
        m_grid.Reposition();
        m_grid.repositionNow = true;
    }

    /// <summary>
    /// Empties all seven input fields that are assigned. With isClear false it also asks WinMgr to
    /// hide the login window; with true it only clears.
    /// </summary>
    void CloseUI(bool isClear = false)
    {
        if (inputMail_password_pop != null)
        {
            inputMail_password_pop.value = string.Empty;
        }

        if (inputRegister_password != null)
        {
            inputRegister_password.value = string.Empty;
        }

        if (inputRegister_account != null)
        {
            inputRegister_account.value = string.Empty;
        }

        if (inputRegister_password_again != null)
        {
            inputRegister_password_again.value = string.Empty;
        }

        if (inputMail_switch_pop != null)
        {
            inputMail_switch_pop.value = string.Empty;
        }
        if (inputMail_switchpassword_pop != null)
        {
            inputMail_switchpassword_pop.value = string.Empty;
        }
        if (inputMail_value_pop != null)
        {
            inputMail_value_pop.value = string.Empty;
        }
        if (inputMail_password_pop != null)
        {
            inputMail_password_pop.value = string.Empty;
        }

        if (!isClear)
        {
            WinMgr.GetInstance().HideLoginWin();
        }
    }

    private bool CheckIsMailFormatEx(string strValue)
    {
        return CheckIsFormat(@"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*", strValue.Trim());
    }
    private bool CheckIsFormat(string strRegex, string strValue)
    {
        // Null, empty or whitespace-only text returns false before any regex is built.
        if ((strValue != null) && (strValue.Trim() != string.Empty))
        {
            Regex rgx = new Regex(strRegex);
            if (rgx.IsMatch(strValue))
            {
                return true;
            }
            else
                return false;
        }
        else
            return false;
    }


    /// <summary>
    /// Anchored letters-and-digits test used as the password rule: "abc123" passes, while "abc-123"
    /// and an empty string fail. A null string makes Regex.IsMatch throw.
    /// </summary>
    public bool IsNatural_Number(string str)
    {
        Regex rgx = new Regex(@"^[A-Za-z0-9]+$");
        return rgx.IsMatch(str);
    }

    /// <summary>
    /// Puts the account at the front of the history and writes the file. Entries are keyed "1" to
    /// "N" with "1" newest. A stored entry for the same encoded address is removed; otherwise, with
    /// ACCOUNT_COUNT entries already stored, key "5" is dropped. The rest are renumbered from 2
    /// upward in dictionary enumeration order, and the new entry takes 1. Example: keys 1–5 plus a
    /// new address leaves four kept entries at 2–5 and the new one at 1.
    /// </summary>
    private void SavePlayerAccount(string account, string password)
    {
        // Account and password are stored in EncodingUTF8.Encode form and compared in that form
        // when looking for an existing entry.
        string unicodeString0 = EncodingUTF8.Encode(account);
        string unicodeString1 = EncodingUTF8.Encode(password);
        // Clears the shared scratch dictionaries so nothing from an earlier call leaks into the
        // file written below.
        dataCollect.Clear();
        userhistoryData.Clear();
        userAccountData.Clear();

        if (!Directory.Exists(src_file_name))
        {
            Directory.CreateDirectory(src_file_name);
        }

        // First save: the history is just the new entry under 1, and userAccountData starts empty,
        // so both top-level keys are added further down.
        if (!File.Exists(src_file_name + "account.txt"))
        {
            Dictionary<string, object> userObj0 = new Dictionary<string, object>();
            userObj0.Add(m_account, unicodeString0);
            userObj0.Add(m_password, unicodeString1);
            dataCollect.Add(1, userObj0);
        }
        else
        {
            Dictionary<int, object> dataArray = new Dictionary<int, object>();
            string json = File.ReadAllText(src_file_name + "account.txt");
            userAccountData = JsonReader.Deserialize(json) as Dictionary<string, object>;
            // The file must already hold a Main.MAIL_HISTORY object; indexing a missing key throws
            // KeyNotFoundException.
            userhistoryData = userAccountData[Main.MAIL_HISTORY] as Dictionary<string, object>;
            string accountKey = string.Empty;
            foreach (string key in userhistoryData.Keys)
            {

                string userAccount = (userhistoryData[key] as Dictionary<string, object>)[m_account].ToString();


                if (userAccount == unicodeString0)
                {
                    accountKey = key;
                    break;

                }
            }

            // Removing a matched entry keeps one record per address; the count limit is only
            // checked for addresses not yet stored.
            if (accountKey != string.Empty)
            {
                userhistoryData.Remove(accountKey);
            }
            else
            {
                int count = userhistoryData.Count;
                if (count >= ACCOUNT_COUNT)
                {
                    // Key "5" is the oldest slot once five entries are stored, because this method
                    // puts each saved entry at "1".
                    userhistoryData.Remove(ACCOUNT_COUNT.ToString());
                }
            }

            // Starts at 1 and increments before each Add, so kept entries get 2, 3, … and slot 1
            // is left for the new entry.
            int index = 1;
            foreach (object o in userhistoryData.Values)
            {
                index += 1;
                dataArray.Add(index, o);
            }

            Dictionary<string, object> userObj1 = new Dictionary<string, object>();
            userObj1.Add(m_account, unicodeString0);
            userObj1.Add(m_password, unicodeString1);
            dataArray.Add(1, userObj1);
            // Copies into dataCollect in ascending key order; dataArray[i] exists for each i
            // because its keys run from 1 to Count without gaps.
            for (int i = 1; i < dataArray.Count + 1; i++)
            {
                dataCollect.Add(i, dataArray[i]);
            }

            dataArray.Clear();

        }


        // Main.MAIL_CURRENT holds the most recently saved address, overwriting any earlier one.
        if (userAccountData.ContainsKey(Main.MAIL_CURRENT))
        {
            userAccountData[Main.MAIL_CURRENT] = EncodingUTF8.Encode(account);

        }
        else
        {
            userAccountData.Add(Main.MAIL_CURRENT, EncodingUTF8.Encode(account));
        }

        if (userAccountData.ContainsKey(Main.MAIL_HISTORY))
        {
            userAccountData[Main.MAIL_HISTORY] = dataCollect;
        }
        else
        {
            userAccountData.Add(Main.MAIL_HISTORY, dataCollect);
        }
        // Overwrites account.txt, then rereads it so PlayerAccountList and m_CallBack reflect the
        // new history.
        string str = JsonWriter.Serialize(userAccountData);
        File.WriteAllText(src_file_name + "account.txt", str);
        ReadPlayerHistoryAccount();
        // The display name joins the localized email label with the plain, unencoded address.
        Main.GetInstance().CurrentAccount = Main.GetInstance().miscMessagesMgr.GetWithLoc("email_account") + account;
    }

    /// <summary>
    /// Rebuilds m_listAccount from account.txt, or leaves it empty when the file is missing, and
    /// fires m_CallBack in both cases. The locals shadow the fields of the same name, so
    /// SavePlayerAccount's scratch state is untouched.
    /// </summary>
    public void ReadPlayerHistoryAccount()
    {
        m_listAccount.Clear();
        Dictionary<string, object> userAccountData = new Dictionary<string, object>();
        Dictionary<string, object> userhistoryData = new Dictionary<string, object>();
        string fileName = src_file_name + "account.txt";

        if (File.Exists(fileName))
        {
            string json = File.ReadAllText(fileName);
            userAccountData = JsonReader.Deserialize(json) as Dictionary<string, object>;
            userhistoryData = userAccountData[Main.MAIL_HISTORY] as Dictionary<string, object>;
            // Walks keys from Count down to "1", so with keys 1–3 the list is filled 3, 2, 1 and
            // the newest account ends up last. A gap in the numbering throws on the missing key.
            for (int i = userhistoryData.Count; i > 0; i--)
            {
                Dictionary<string, object> userData = userhistoryData[i.ToString()] as Dictionary<string, object>;
                PlayerAccount playerAccount = new PlayerAccount();
                // Decodes both values back from their stored EncodingUTF8 form.
                playerAccount.account = EncodingUTF8.Decode(userData[m_account].ToString());
                playerAccount.password = EncodingUTF8.Decode(userData[m_password].ToString());
                m_listAccount.Add(playerAccount);

            }
        }
        if (m_CallBack != null) m_CallBack();
    }




    /// <summary>
    /// Returns the live list, not a copy; it is cleared and refilled on every read of the history
    /// file.
    /// </summary>
    public List<PlayerAccount> PlayerAccountList
    {
        get
        {
            return m_listAccount;
        }
    }
    /// <summary>
    /// States for SwitchStep. Only those with an entry in uiGameobject show a panel, and None hides
    /// them all.
    /// </summary>
    enum LoginState
    {
        None = 0,
        InputMail = 1,
        InputMailPopView = 2,
        InputMailSwitchPopView = 3,
        LogoutMail = 4,
        LoginPassWord = 5,
        RegisterPassWord = 6,
        FindMailPassWord = 7,
        ChangePassWordMail = 8,
        SureLoginMail = 9,
        SwitchLogin = 10

    }
}
