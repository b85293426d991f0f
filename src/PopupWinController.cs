/*
 * Drives a modal popup with a "do" button, optional "don't" and close buttons, and an optional
 * text input. Every Popup or PopupInput overload first clears the stored callbacks and modes with
 * Reset, then fills the labels, stores the callbacks, shows the window through WinMgr and blocks
 * input around it. Start attaches click handlers that hide the window and then run the stored
 * callbacks. Update runs an optional per-frame callback and closes the window once the auto-close
 * time has passed. SetCloseButtonActive must be called before the window is enabled, because
 * OnEnable reads that request once.
 */
using UnityEngine;

public class PopupWinController : MonoBehaviour
{
	public GameObject doButton;
	public GameObject dontButton;
	public GameObject closeButton;
	public UILabel doButtonLabel;
	public UILabel dontButtonLabel;
	public UILabel titleLabel;
	[SerializeField]
	private UILabel bodyLabel;
	public UILabel purchaseTimeLabel;
	public UILabel instantTimeLabel;
	public UIInput inputArea;
	/// <summary>
	/// One-shot request from SetCloseButtonActive: OnEnable shows the close button if it is set,
	/// hides it otherwise, and then clears it, so each request affects only the next enabling.
	/// </summary>
	bool m_setCloseActive = false;

	public void SetPopupBodyLabel(string str)
	{
		bodyLabel.text = str;
	}

	public void CloseAll()
	{
		// Reset after hiding clears every stored callback, so closing this way runs neither the do
		// nor the don't callback.
		WinMgr.GetInstance().SetActiveAnimated(gameObject, false);
		Reset();
	}

	public void DoAndHide()
	{
		m_onUpdate = null;
		NGUITools.SetActive(gameObject, false);
		if (m_doCallback != null)
			m_doCallback();
	}

	private void OnDisable()
	{
		// Pairs with AddOpenedWindow in OnEnable so WinMgr's list of open windows follows this
		// object's active state.
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}
	
	private void OnEnable()
	{
		// Even when this branch deactivates the object, the rest of OnEnable still runs and
		// registers the window.
		if (Main.GetInstance().isOpenLocalData)
		{
			gameObject.SetActive(false);
		}
		WinMgr.GetInstance().AddOpenedWindow(gameObject);
		if (closeButton != null)
		{
			if (m_setCloseActive)
			{
				closeButton.SetActive(true);
				m_setCloseActive = false;
			}
			else
			{
				closeButton.SetActive(false);
				m_setCloseActive = false;
			}
		}
	}

	public void Popup(string title, string body, System.Action doCallback, string doLabel, System.Action dontCallback, string dontLabel)
	{
		// Forwards with auto-close off, so Update never times this popup out.
		Popup(title, body, false, 0, doCallback, doLabel, dontCallback, dontLabel);
	}

	public void Popup(string title, System.Action<PopupWinController> onUpdate, System.Action doCallback, string doLabel, System.Action dontCallback, string dontLabel)
	{
		// This overload sets no body text and requires doButtonLabel and titleLabel to be
		// assigned.
		Reset();

		doButtonLabel.text = doLabel;

		titleLabel.text = title;
		if (dontButtonLabel != null)
			dontButtonLabel.text = dontLabel;

		m_doCallback = doCallback;
		m_dontCallback = dontCallback;
		m_onUpdate = onUpdate;

		WinMgr.GetInstance().SetActiveAnimated(gameObject, true);
		WinMgr.BlockInput(gameObject);
	}

	public void Popup(string title, string body, System.Action<PopupWinController> onUpdate, System.Action doCallback, string doLabel, string dontLabel)
	{
		// The body is set before forwarding because Reset clears only callbacks and flags, not
		// labels; the don't callback is null, so that button only hides the window.
		SetPopupBodyLabel(body);
		Popup(title, onUpdate, doCallback, doLabel, null, dontLabel);
	}

	public void Popup(string title, string body, System.Action purchaseCallback, string purchaseLabel, System.Action instantCallback, string instantLabel, string researchTime, string instantTime)
	{
		if (purchaseTimeLabel != null)
			purchaseTimeLabel.text = researchTime;
		if (instantTimeLabel != null)
			instantTimeLabel.text = instantTime;

		// The instant callback is stored as the don't callback, so the second button triggers the
		// instant action.
		Popup(title, body, false, 0, purchaseCallback, purchaseLabel, instantCallback, instantLabel);
	}

	/// <summary>
	/// Auto-close state: the open time comes from Main.getUnwarpedTime and Update compares elapsed
	/// seconds with m_secondsToAutoClose.
	/// </summary>
	bool m_autoClose = false;
	double m_timeOpen;
	float m_secondsToAutoClose;


	public void Popup(string title, string body, bool autoClose, float secondsToAutoClose, System.Action doCallback, string doLabel, System.Action dontCallback, string dontLabel)
	{
		Reset();

		titleLabel.text = title;
		SetPopupBodyLabel(body);
		m_onUpdate = null;
		if (doButtonLabel != null)
			doButtonLabel.text = doLabel;
		if (dontButtonLabel != null)
			dontButtonLabel.text = dontLabel;

		m_doCallback = doCallback;
		m_dontCallback = dontCallback;
		WinMgr.GetInstance().SetActiveAnimated(gameObject, true);

		m_autoClose = autoClose;
		m_secondsToAutoClose = secondsToAutoClose;

		// Example: opened at time 10.0 with secondsToAutoClose 3, the first Update at time 13.0 or
		// later closes the window.
		m_timeOpen = Main.getUnwarpedTime();
		WinMgr.BlockInput(gameObject);
	}

	public void Start()
	{
		if (dontButton != null)
		{
			// A handler is added only when the button has none yet, so a button that already
			// carries an InputHandler gets no callback from this controller.
			if ( dontButton.GetComponent<InputHandler>() == null)
			{
				InputHandler ih = dontButton.AddComponent( "InputHandler" ) as InputHandler;
				ih.OnClickEventCallback += OnClickedDont;
			}
		}
		if (doButton != null )
		{
			if(doButton.GetComponent<InputHandler>() == null )
			{
				InputHandler ih = doButton.AddComponent( "InputHandler" ) as InputHandler;
				ih.OnClickEventCallback += OnClickedDo;
			}
		}
		if( closeButton != null )
		{

			if( closeButton.GetComponent<InputHandler>() == null )
			{
				InputHandler ih = closeButton.AddComponent( "InputHandler" ) as InputHandler;
				ih.OnClickEventCallback += OnClick_close;
			}
		}
	}

	System.Action m_doCallback;
	/// <summary>
	/// Set only by PopupInput; it receives the entered text, or the body text when there is no
	/// input area.
	/// </summary>
	System.Action<string> m_doWithReturnCallback;
	System.Action m_dontCallback;
	System.Action<PopupWinController> m_onUpdate;

	public void PopupInput(string title, string body, System.Action<string> doCallback, string doLabel, System.Action dontCallback, string dontLabel, bool manualClose)
	{
		Reset();

		// In manual-close mode the do button keeps the window open, while the don't and close
		// buttons do nothing.
		m_manualClose = manualClose;
		if(manualClose  && closeButton != null)
		{
			closeButton.SetActive(false); // hide close button
		}

		titleLabel.text = title;
		SetPopupBodyLabel(body);
		doButtonLabel.text = doLabel;
		if (dontButtonLabel != null)
			dontButtonLabel.text = dontLabel;

		m_doWithReturnCallback = doCallback;
		m_dontCallback = dontCallback;
		WinMgr.GetInstance().SetActiveAnimated(gameObject, true);

		WinMgr.BlockInput(gameObject);
	}

	/// <summary>
	/// Labels, input text and the close-button request survive Reset.
	/// </summary>
	public void Reset()
	{
		m_autoClose = false;
		m_dontCallback = null;
		m_doCallback = null;
		m_doWithReturnCallback = null;
		m_onUpdate = null;
		m_manualClose = false;
	}

	bool m_manualClose = false;

	void OnClickedDont()
	{
		DBG.AddEventHistory("popwin_"+titleLabel.text+"_dont_click");
		if (!m_manualClose)
		{
			if (inputArea != null)
			{
				// Clearing the input means the next popup starts with an empty field.
				inputArea.value = string.Empty;
			}
			m_onUpdate = null;
			NGUITools.SetActive(gameObject, false);
			if (m_dontCallback != null)
				m_dontCallback();
		}
		
	}

	void OnClickedDo()
	{
		string inputText = bodyLabel.text;
		if (inputArea != null)
		{
			inputText = inputArea.value;
			inputArea.value = string.Empty;
		}
		DBG.AddEventHistory("popwin_"+titleLabel.text+"_do_click");
		m_onUpdate = null;
		// In manual-close mode the caller must close the window itself, for example with CloseAll.
		if (!m_manualClose)
			NGUITools.SetActive(gameObject, false);
		if (m_doCallback != null)
			m_doCallback();

		// Runs after the plain do callback; after Reset, an overload normally stores only one of
		// the two.
		if (m_doWithReturnCallback != null)
			m_doWithReturnCallback(inputText);
	}

	public void SetCloseButtonActive(bool active)
	{
		m_setCloseActive = active;
	}
	
	void OnClick_close()
	{
		if (m_manualClose)  // do not close if manual is true
		{
			return;
		}
		CloseAll();
	}

	// Update is called once per frame
	public void Update ()
	{
		if(m_onUpdate != null)
			m_onUpdate(this);
		if(m_autoClose)
		{
			double secondsPassed = Main.getUnwarpedTime() - m_timeOpen;

			if(secondsPassed >= m_secondsToAutoClose)
			{
				// Cleared first so later frames do not call CloseAll again.
				m_autoClose = false;

				CloseAll();
			}
		}
	}
}
