/*
 * Runs a small menu flow for linking this game account to another device, swapping three panels
 * (choice, code input, notification) inside one window. Init attaches the button handlers, and
 * each Load/Set method shows one panel. Each of these methods also records the current menu and a
 * back target, which the shared handlers read to decide what a click means. On an old device, a
 * link code is fetched from the server and reused until it expires. FixedUpdate counts its
 * remaining life down on screen.
 */
using System;
using UnityEngine;

public class LinkDeviceWinController : MonoBehaviour
{
    public GameObject activeWin;
    public GameObject notificationWin;
    public GameObject inputWin;
    public GameObject closeButton;
    public GameObject backButton;
    public GameObject activeConfirmButton;
    public GameObject activeDenyButton;
    public GameObject inputConfirmButton;
    public GameObject notificationConfirmButton;
    public UILabel activeConfirmButtonLabel;
    public UILabel activeDenyButtonLabel; 
    public UILabel inputConfirmButtonLabel;
    public UILabel notificationConfirmButtonLabel;
    public UILabel titleLabel;
    public UILabel activeBodyLabel;
    public UILabel activeDescLabel;
    public UILabel inputBodyLabel;
    public UILabel inputDescLabel;
    public UILabel inputInputLabel;
    public UILabel inputDurationLabel;
    public UILabel notificationBodyLabel;
    public Collider inputInputCollider;

    /// <summary>
    /// True when the player picked the old-account branch; it decides whether the device step leads
    /// to giving or entering a code.
    /// </summary>
    private bool m_isOldDevice;
    /// <summary>
    /// The menu the back button returns to, not always the one shown just before; None means back
    /// does nothing.
    /// </summary>
    private DeviceMenu m_lastMenu;
    private DeviceMenu m_currentMenu;

    /// <summary>
    /// Time of the last accepted input-confirm click, used for a cooldown.
    /// </summary>
    private double m_lastConfirmClick;
    /// <summary>
    /// Set when a code request starts and again when a code arrives; the code's life is counted
    /// from here.
    /// </summary>
    private double m_lastCodeGeneration;

    private string m_lastCode;

    private void FixedUpdate()
    {
        // Runs only on the give-code menu once a code has arrived; while a request is pending,
        // m_lastCode is null and the label keeps its generating text.
        if (this.gameObject.activeSelf && m_currentMenu == DeviceMenu.LoadGiveCode && m_lastCode != null)
        {
            // Remaining life, clamped at 0. For example, with a life of 300, a code received at
            // 1000 and a time of 1120, it is 180.
            double remaining = Math.Max(0.0, m_lastCodeGeneration + GlobalVars.DeviceLinkCodeLife - Main.getTime());
            if (remaining > 0.0)
            {
                inputDurationLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_duration"), UIMarkup.GetTimeString(remaining));
            }
            else
            {
                // When the time runs out, the description and countdown are cleared and the
                // expired text replaces the code.
                inputDurationLabel.text = string.Empty;
                inputDescLabel.text = string.Empty;
                inputBodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_expired_desc");
                inputInputLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_expired");
            }
        }
    }

    public bool GetDeviceAccountType()
    {
        return m_isOldDevice;
    }

    /// <summary>
    /// Handlers are appended with +=, so each call adds another copy of every handler.
    /// </summary>
    public void Init()
    {
        titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_title");

        UIEventListener.Get(closeButton).onClick += delegate (GameObject go)
        {
            WinMgr.GetInstance().HideLinkDeviceWin();
        };

        UIEventListener.Get(backButton).onClick += delegate (GameObject go)
        {
            // Back only rebuilds the account-type or device-type menu. For the device type it
            // reuses the stored branch choice.
            if (m_lastMenu == DeviceMenu.LoadAccountType)
            {
                LoadAccountType();
            }
            else if (m_lastMenu == DeviceMenu.LoadDeviceType)
            {
                LoadDeviceType(m_isOldDevice);
            }
        };

        UIEventListener.Get(activeConfirmButton).onClick += delegate (GameObject go)
        {
            // Confirm means "old account" on the first menu and "this Android device" on the
            // second.
            if (m_currentMenu == DeviceMenu.LoadAccountType)
            {
                m_isOldDevice = true;
                LoadDeviceType(m_isOldDevice);
            }
            else if (m_currentMenu == DeviceMenu.LoadDeviceType)
            {
                SetNotification();
            }
        };

        UIEventListener.Get(activeDenyButton).onClick += delegate (GameObject go)
        {
            // Deny means "new account" on the first menu. On the second it means "another device",
            // which gives a code if the account is old and asks for one if it is new.
            if (m_currentMenu == DeviceMenu.LoadAccountType)
            {
                m_isOldDevice = false;
                LoadDeviceType(m_isOldDevice);
            }
            else if (m_currentMenu == DeviceMenu.LoadDeviceType)
            {
                if (m_isOldDevice)
                {
                    SetGiveCode();
                }
                else
                {
                    SetEnterCode();
                }
            }
        };

        UIEventListener.Get(inputConfirmButton).onClick += delegate (GameObject go)
        {
            double time = Main.getTime();
            // Clicks within 2 of the last accepted one, by Main.getTime, are refused with a
            // cooldown message and do not restart the cooldown.
            if (m_lastConfirmClick + 2 < time)
            {
                m_lastConfirmClick = time;

                string inputLabel = inputInputLabel.text.Trim();
                if (!string.IsNullOrEmpty(inputLabel))
                {
                    inputLabel = Util.EscapeStringValue(inputLabel);
                }
            }
            else
            {
                GlobalMessage.Add(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cooldown"));
            }
        };

        UIEventListener.Get(notificationConfirmButton).onClick += delegate (GameObject go)
        {
            if (m_currentMenu == DeviceMenu.LoadNetworkConnect)
            {
            }
            else
            {
                // Any menu other than the network-connect one closes the whole window.
                WinMgr.GetInstance().HideLinkDeviceWin();
            }
        };
    }

    /// <summary>
    /// First step of the choice flow. It hides back because nothing precedes it.
    /// </summary>
    public void LoadAccountType()
    {
        activeWin.SetActive(true);
        inputWin.SetActive(false);
        notificationWin.SetActive(false);
        backButton.SetActive(false);

        activeConfirmButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_type_old_button");
        activeDenyButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_type_new_button");
        activeBodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_type_body");
        activeDescLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_type_desc");

        m_lastMenu = DeviceMenu.None;
        m_currentMenu = DeviceMenu.LoadAccountType;
    }

    public void LoadDeviceType(bool acct)
    {
        activeWin.SetActive(true);
        inputWin.SetActive(false);
        notificationWin.SetActive(false);
        backButton.SetActive(true);

        activeConfirmButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_device_android_button");
        activeDenyButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_device_another_button");
        activeBodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_device_body");
        activeDescLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_device_desc");

        m_lastMenu = DeviceMenu.LoadAccountType;
        m_currentMenu = DeviceMenu.LoadDeviceType;
    }

    public void LoadNetworkConnect()
    {
        activeWin.SetActive(false);
        inputWin.SetActive(false);
        notificationWin.SetActive(true);
        backButton.SetActive(false);

        notificationBodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_connect_android");
        notificationConfirmButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_noti_button_android");

        // The network-connect screen has no back target.
        m_lastMenu = DeviceMenu.None;
        m_currentMenu = DeviceMenu.LoadNetworkConnect;
    }

    /// <summary>
    /// Keeps WinMgr's list of open windows in step with this window's active state.
    /// </summary>
    private void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }

    private void OnEnable()
    {
        WinMgr.GetInstance().AddOpenedWindow(this.gameObject);
    }

    /// <summary>
    /// Hides only the panels. The back button, menu state and any cached code are kept.
    /// </summary>
    public void Reset()
    {
        activeWin.SetActive(false);
        inputWin.SetActive(false);
        notificationWin.SetActive(false);
    }

    public void SetEnterCode()
    {
        activeWin.SetActive(false);
        inputWin.SetActive(true);
        notificationWin.SetActive(false);
        backButton.SetActive(true);

        // Enables typing and confirming, which the give-code screen turns off.
        inputInputCollider.enabled = true;
        inputConfirmButton.SetActive(true);
        inputConfirmButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_button");
        inputBodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_body_new");
        inputDescLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_desc_new");
        inputInputLabel.text = string.Empty;

        m_lastMenu = DeviceMenu.LoadDeviceType;
        m_currentMenu = DeviceMenu.LoadEnterCode;

        WinMgr.GetInstance().laypWin.UpdateUI();
    }

    public void SetGiveCode()
    {
        activeWin.SetActive(false);
        inputWin.SetActive(true);
        notificationWin.SetActive(false);
        backButton.SetActive(true);

        inputInputCollider.enabled = false;
        inputConfirmButton.SetActive(false);
        inputBodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_body_old");
        inputDescLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_desc_old");

        // A new code is requested only once the last one's life has passed. Stamping the time
        // before the request means reopening this screen during the request does not send another
        // one.
        if (m_lastCodeGeneration + GlobalVars.DeviceLinkCodeLife < Main.getTime())
        {
            inputInputLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_input_generating");
            m_lastCode = null;
            m_lastCodeGeneration = Main.getTime();

            Main.GetInstance().GetServer().GetDeviceLinkCode(Main.GetInstance().player.id.id, delegate (string code)
            {
                if (code != null)
                {
                    // The countdown restarts from when the code arrives. A null code leaves the
                    // generating text and no cached code.
                    m_lastCodeGeneration = Main.getTime();
                    m_lastCode = code;
                    inputInputLabel.text = code;
                }
            });
        }
        else if (m_lastCode != null)
        {
            inputInputLabel.text = m_lastCode;
        }

        m_lastMenu = DeviceMenu.LoadDeviceType;
        m_currentMenu = DeviceMenu.LoadGiveCode;

        WinMgr.GetInstance().laypWin.UpdateUI();
    }

    public void SetNotification()
    {
        activeWin.SetActive(false);
        inputWin.SetActive(false);
        notificationWin.SetActive(true);
        backButton.SetActive(true);

        notificationConfirmButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_noti_button");
        notificationBodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("link_noti_android");

        m_lastMenu = DeviceMenu.LoadDeviceType;
        m_currentMenu = DeviceMenu.LoadNotification;
    }

    public void ShowBeginning()
    {
        // The flow opens on the network-connect screen, not the account-type choice.
        LoadNetworkConnect();
    }

    /// <summary>
    /// Screens of the flow. None marks the absence of a back target.
    /// </summary>
    private enum DeviceMenu
    {
        None,
        LoadAccountType,
        LoadDeviceType,
        LoadNetworkConnect,
        LoadEnterCode,
        LoadGiveCode,
        LoadNotification
    }
}
