using System;
using UnityEngine;
using Object = UnityEngine.Object;

using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SettingsWinController : MonoBehaviour
{
	public UILabel title;
	public UILabel locLabel;
	public GameObject scrollPanel;
	public GameObject displayPanel;
	public GameObject button;
	public GameObject musicButton;
	public GameObject soundEffectsButton;
	public GameObject languageButton;
	public GameObject languageCloseButton;
	public GameObject googlePlayButton;
	public GameObject gameCenterWin;
	public GameObject linkDeviceButton;
	public GameObject facebookButton;
	public GameObject languageEntryButton;
	public GameObject likeButton;
	public UILabel linkDeviceButtonLabel;
	public UILabel deviceLabel;
	public UILabel googlePlayLabel;
	public UILabel gameCenterLabel;
	public UILabel musicLabel;
	public UILabel SFXLabel;
	public UILabel facebookLabel;
	public UILabel languageLabel;
	public UISprite musicSprite;
	public UISprite deviceSprite;
	public UISprite SFXSprite;
	public UILabel playerId;
	public GameObject worldPanel;
    public GameObject asiaPanel;
    public GameObject toyLogin;
    public GameObject toyLink;
	public GameObject toyPurchases;
    public UILabel toyLoginLabel;
    public UILabel toyLinkLabel;
	public UILabel toyPurchasesTitle;
    public UILabel toyPurchasesLabel;
	public UILabel AudioLabel;
	public UILabel ConnectLabel;
	public UIGrid buttonGrid;
    public UIGrid scrollGrid;
	public GameObject closeButton;
    public List<UIButton> m_locList;
    public UITweener panelAnimation;
	public bool panelShown = false;
    public GameObject m_login_not;//尚未账号绑定
    public UILabel m_tip;
    public GameObject m_login;
    public UILabel m_account;
    public UILabel m_accountTip;
    public UILabel m_version;
    public GameObject btnPickName;
    public UILabel btnPickNameTittle;
    public UISprite btnPickNameSprite;
    public UILabel coolDownTime;
    public UILabel btnHelpShiftFAQsLabel;
    public UILabel btnHelpShiftConversationLabel;

    public SettingsWinController() {}

	public void ClosePanel()
	{
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
        this.scrollPanel.SetActive(false);
		this.panelAnimation.PlayReverse();
		this.panelShown = false;
        WinMgr.GetInstance().FreeSettingWInIfClose();
	}

	bool initCalled = false;
	List<SettingsButton> m_cheatList;

	public void CreateCheats()
	{	
		m_cheatList.Add (new SettingsButton (Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_customer_service"), 
		() => {
			ClosePanel();
			WinMgr.GetInstance().ShowHelpShift();
		}));
		m_cheatList.Add (new SettingsButton (Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_credits"), 
		() => {	//Credits
			ClosePanel();
			WinMgr.GetInstance().ShowCreditsWin();
		}));
	}
	bool m_init = false;

	public enum ButtonState
	{
		ACTIVE,		//绿色
		DISCONNECT,	//红色
		DEAD		//灰色
	}

	public void HandleSocialButtonDisplay(GameObject button, bool shown)
	{
        if(shown) {
			button.transform.FindChild("Frame").GetComponent<UISprite>().spriteName = "ButtonGreen";
			button.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_connected");
			button.GetComponent<UIButton>().normalSprite = "ButtonGreen";
			button.GetComponent<UIButton>().pressedSprite = "ButtonGreenDOWN";
		}
		else
		{
			button.transform.FindChild("Frame").GetComponent<UISprite>().spriteName = "ButtonRed";
			button.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_disconnected");
			button.GetComponent<UIButton>().normalSprite = "ButtonRed";
			button.GetComponent<UIButton>().pressedSprite = "ButtonRedDOWN";
		}
	}

	public void HandleSoundButtonDisplay(GameObject button, bool shown)
	{
        if(shown)
        {
            button.transform.FindChild("checkSprite").GetComponent<TweenScale>().PlayForward();

            button.transform.FindChild("checkSprite").GetComponent<TweenAlpha>().PlayForward();
        }
        else
        {
            button.transform.FindChild("checkSprite").GetComponent<TweenScale>().PlayReverse();

            button.transform.FindChild("checkSprite").GetComponent<TweenAlpha>().PlayReverse();
        }
	}

    public void HandleToyButtonDisplay(GameObject button,ButtonState state)
    {
        if (state == ButtonState.ACTIVE)
        {
            button.transform.FindChild("Frame").GetComponent<UISprite>().spriteName = "ButtonGreen";
            button.GetComponent<UIButton>().normalSprite = "ButtonGreen";
            button.GetComponent<UIButton>().pressedSprite = "ButtonGreenDOWN";
            this.toyLoginLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_login");
            this.toyLoginLabel.SetUILableStatus(true);
        }
        else if(state == ButtonState.DEAD)
        {
            button.transform.FindChild("Frame").GetComponent<UISprite>().spriteName = "ButtonDEAD";
            button.GetComponent<UIButton>().normalSprite = "ButtonDEAD";
            button.GetComponent<UIButton>().pressedSprite = "ButtonDEAD";
                this.toyLoginLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_please_wait");

            }
        else
        {
                button.transform.FindChild("Frame").GetComponent<UISprite>().spriteName = "ButtonRed";
                button.GetComponent<UIButton>().normalSprite = "ButtonRed";
                button.GetComponent<UIButton>().pressedSprite = "ButtonRedDOWN";
                this.toyLoginLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("user_switch");
                this.toyLoginLabel.SetUILableStatus(false);
            }
    }

	public void Init()
	{
        m_cheatList = new List<SettingsButton>();
        CreateCheats();
        
        title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings");
        
        AudioLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_audio");
        ConnectLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_connect");
        
		Util.Parent(this.button.gameObject, this.gameObject);
		this.button.gameObject.SetActive(false);
        
		Util.Parent(this.languageEntryButton, this.gameObject);
		this.languageEntryButton.SetActive(false);

        buttonGrid.repositionNow = true;
        DBG.AddEventHistory("chat_toggle_click");
		if (!panelShown)
		{
			WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, new Action(this.ClosePanel));
			panelAnimation.PlayForward();
			panelShown = true;
		}
		
		if(closeButton.GetComponent<InputHandler>() == null)
		{
			InputHandler input = closeButton.AddComponent<InputHandler>();
			input.OnClickAction = () => {
				ClosePanel();
			};
		}
		
		gameCenterWin.SetActive(false);

		facebookButton.SetActive(false);
        googlePlayButton.SetActive(false);

		if (ScalabilityMgr.IsKindle ()) {
			googlePlayButton.SetActive (false);
		} 
		else 
		{
			googlePlayLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_googleplay");
			HandleSocialButtonDisplay(googlePlayButton, false);

            HandleToyButtonDisplay(toyLogin, Main.GetInstance().IsBoundAccount? ButtonState.DISCONNECT : ButtonState.ACTIVE);
		}

		facebookLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_facebook");
		HandleSocialButtonDisplay(facebookButton, false);

		//check the checkbox images for the sound/music IF they're enabled.
     
		SetAudioButtonState ();

        scrollPanel.SetActive(false);
		displayPanel.SetActive (true);
		
		languageLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_language");
		
		locLabel.text = LocMgr.instance.GetLanguageDisplayName(LocMgr.instance.Language);
		
		deviceLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_device");
		linkDeviceButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_device_button");
		
		UIEventListener musicListener = UIEventListener.Get(this.musicButton);
        musicListener.onClick += delegate(GameObject go) {
            if(!Main.GetInstance().player.IsMusicEnabled()) {
				Main.GetInstance().player.SetMusicEnabled(true);
				AudioMgr.ToggleMusic (true);
                
				HandleSoundButtonDisplay(musicButton, true);
            }
            else
           {
                Main.GetInstance().player.SetMusicEnabled(false);
                AudioMgr.ToggleMusic (false);
                
                HandleSoundButtonDisplay(musicButton, false);
            }
        };

        UIEventListener fxListener = UIEventListener.Get(this.soundEffectsButton);
        fxListener.onClick += delegate(GameObject go) {
			
            if (!Main.GetInstance().player.IsSoundEnabled()) {
                Main.GetInstance().player.SetSoundEnabled(true);
                HandleSoundButtonDisplay(soundEffectsButton, true);
            }
            else
            {
                Main.GetInstance().player.SetSoundEnabled(false);
                HandleSoundButtonDisplay(soundEffectsButton, false);
            }
        };
 
        UIEventListener languageListener = UIEventListener.Get(this.languageButton);
        languageListener.onClick += delegate(GameObject go) {
            if (!GlobalVars.UnlockLanguages) {
                GlobalMessage.Add("Currently only English is supported");
                return;
            }
            InitLanguageScrollEntries();
            scrollPanel.SetActive(true);
        };

        UIEventListener closeLanguageListener = UIEventListener.Get(this.languageCloseButton);
        closeLanguageListener.onClick += delegate(GameObject go) {
            scrollPanel.SetActive(false);
        };

        UIEventListener linkDeviceListener = UIEventListener.Get(this.linkDeviceButton);
        linkDeviceButton.SetActive(GlobalVars.cdkUI);
        linkDeviceListener.onClick += delegate(GameObject go)
        {
            ExchangeCode();
        };

        worldPanel.SetActive(true);
        asiaPanel.SetActive(true);

        UIEventListener linkToyListener = UIEventListener.Get(this.toyLogin);
        linkToyListener.onClick += delegate(GameObject go) {
            WinMgr.GetInstance().ShowLoginByEmailWin(null);
        };

        UIEventListener pickNameListener = UIEventListener.Get(this.btnPickName);
        pickNameListener.onClick += delegate(GameObject go)
        {
            WinMgr.GetInstance().ShowPickNameWin(true);
        };
        btnPickNameTittle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("pick_name_button");
        playerId.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pm.GetPlayerID().id.ToString();
		
		btnHelpShiftFAQsLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("HelpShift_FAQ");
		btnHelpShiftConversationLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("HelpShift_Conversation");
		
        Main.GetInstance().BoundAccountEvents += ChangeLogin;
        Main.GetInstance().CurrentAccountEvents += SetMailView;
        ShowLoginStatus(Main.GetInstance().IsBoundAccount);
	}
	
	public void OnClickOpenHelpShiftFAQs()
	{
        HelpShiftManager.ShowFAQs();
	}
	
	public void OnClickOpenHelpShiftConversation()
	{
        HelpShiftManager.ShowConversation();
	}

    private void SetMailView(string data)
    {
        m_account.text = data;
    }

    private void ChangeLogin(bool isshow)
    {
        ShowLoginStatus(Main.GetInstance().IsBoundAccount);
        HandleToyButtonDisplay(toyLogin, isshow ? ButtonState.DISCONNECT : ButtonState.ACTIVE);
    }

    private void ShowLoginStatus(bool isBound)
    {
        m_login.SetActive(isBound);
        m_account.text = Main.GetInstance().CurrentAccount;
        m_login_not.SetActive(!isBound);
            m_tip.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("please_register_a_Email");
            m_accountTip.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("email_account");
            m_accountTip.gameObject.SetActive(false);
    }

    private void ExchangeCode()
    {
        WinMgr.GetInstance().ShowCdKeyWin();
    }

    public void InitLanguageScrollEntries() 
	{
        if(m_init == false)
        {
            int i = 0;
			
			foreach (string lang in LocMgr.instance.Languages) {
				if (GlobalVars.isShipBuild && LocMgr.Is1337(lang)) {
					i++;
					continue;
				}

                GameObject newButton = NGUITools.AddChild(this.scrollGrid.gameObject, this.languageEntryButton);
                newButton.name = i.ToString();
                
                UILabel temp = (newButton.transform.FindChild("TitleLabel").GetComponent<UILabel>());
                temp.forceArbicShow = lang.StartsWith("ar");
                temp.forceNormalShow = !lang.StartsWith("ar");
				
				temp.text = LocMgr.instance.GetLanguageDisplayName(lang);
				
                UIEventListener textListener = UIEventListener.Get(newButton);
                textListener.onClick += delegate(GameObject go1)
                {
                    int _i = int.Parse(go1.name);
                    if (LocMgr.instance.Language != LocMgr.instance.GetLanguageById(_i))
                        LocMgr.instance.LoadNewLanguage(_i);
                    scrollPanel.SetActive(false);
                };
        
                newButton.SetActive(true);
                i++;
            }
            
            scrollGrid.repositionNow = true;
            m_init = true;
        }
	}

	public void OnEnable() {
        SetAudioButtonState ();
	}

	public void OnEnabled()
	{
	}
	
	void SetAudioButtonState()
	{
        musicLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_music");
        if(!Main.GetInstance().player.IsMusicEnabled())
		{
            HandleSoundButtonDisplay(musicButton, false);
		}
		else
		{
            HandleSoundButtonDisplay(musicButton, true);
		}

        SFXLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_sfx");
        if (!Main.GetInstance().player.IsSoundEnabled())
		{
            HandleSoundButtonDisplay(soundEffectsButton, false);
		}
		else
		{
            HandleSoundButtonDisplay(soundEffectsButton, true);
        }
	}

	public void UpdatePanel()
	{
        DBG.AddEventHistory("chat_toggle_click");
        if (!panelShown)
        {
            WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, new Action(this.ClosePanel));
            panelAnimation.PlayForward();
            panelShown = true;
        }

		if(closeButton.GetComponent<InputHandler>() == null)
        {
            InputHandler input = closeButton.AddComponent<InputHandler>();
            input.OnClickAction = () =>
            {
                ClosePanel();
            };
        }
        
		HandleSocialButtonDisplay(facebookButton, false);
		HandleSocialButtonDisplay(googlePlayButton, false);

        playerId.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("settings_win_player_id") + Main.GetInstance().pm.GetPlayerID().id.ToString();

        m_version.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("version_des"), Main.GetInstance().buildVersion.GetVersion());
	}
	
	public void UpdateUI()
	{
		if (!initCalled) {
			Init ();
			UpdatePanel ();
			initCalled = true;
		} else {
			UpdatePanel ();
		}
	}
    private Color PickNameColorDead = new Color(0.24f, 0.24f , 0.0f);
    private Color PickNameColorAlive = new Color(0.02f, 0.29f, 0.0f);

    private void Update()
    {
        bool isCountdownOver = Main.getTime() - Main.GetInstance().pm.GetLastPickNameTime() > GlobalVars.PICKNAME_COOLDOWN;
        btnPickName.collider.enabled = isCountdownOver;
        btnPickNameSprite.spriteName = isCountdownOver ? "ButtonGreenDOWN" : "ButtonDEAD";
        btnPickNameTittle.color = isCountdownOver ? PickNameColorAlive : PickNameColorDead;
        
        coolDownTime.gameObject.SetActive(!isCountdownOver);
        coolDownTime.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_time_remaining_label") + UIMarkup.GetTimeString(GlobalVars.PICKNAME_COOLDOWN - (Main.getTime() - Main.GetInstance().pm.GetLastPickNameTime()));
    }

    private void OnDisable()
    {
        Main.GetInstance().CurrentAccountEvents -= SetMailView;
        Main.GetInstance().BoundAccountEvents -= ChangeLogin;
    }

	private class SettingsButton
	{
		public UIButtonColor buttonColor;
		public Action onClick;
		public Action<UIButtonColor> setColor;
		public string text;

		public SettingsButton(string text, Action onClick)
		{
			this.text = text;
			this.onClick = onClick;
			this.setColor = null;
		}

		public SettingsButton(string text, Action onClick, Action<UIButtonColor> setColor)
		{
			this.text = text;
			this.setColor = setColor;
			this.onClick = () => {
				onClick();
				setColor(buttonColor);
			};
		}
	}
}
