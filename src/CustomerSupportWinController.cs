using System;
using UnityEngine;

public class CustomerSupportWinController : MonoBehaviour
{
	public UILabel title;

	public UILabel descriptionLabel;

	public UILabel forumButtonLabel;

	public UILabel reportProblemButtonLabel;

	public UILabel latestUpdatesButtonLabel;

	public GameObject latestUpdatesButton;

	public GameObject forumsButton;

	public GameObject reportProblemButton;

	public GameObject closeButton;

	public GameObject FAQGrid;

	public GameObject FAQSlot;

	public GameObject CopyrightSlot;

	public CustomerSupportInfiniteScrollController infinitScrollController;

	public UIScrollView scrollView;

	public void Init()
	{
		this.title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("customer_support_title");
		this.forumButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("customer_support_forum_button_label");
		this.reportProblemButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("customer_support_report_issue_button_label");
		this.latestUpdatesButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("customer_support_latest_updates_button_label");
		// The player ID is format argument 0 and the master build version is argument 1 of the
		// localized sub label.
		this.descriptionLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("customer_support_sub_label"), new object[]
		{
			Main.GetInstance().pm.GetPlayerID().id.ToString(),
			Main.GetInstance().buildVersion.MasterVersionString
		});
		UIEventListener uIEventListener = UIEventListener.Get(this.latestUpdatesButton);
		// Delegate.Combine keeps any handlers already on the listener and adds this one after
		// them.
		uIEventListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
		{
			Application.OpenURL(Main.GetInstance().miscMessagesMgr.GetWithLoc("url_updates"));
		}));
		UIEventListener uIEventListener2 = UIEventListener.Get(this.forumsButton);
		uIEventListener2.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener2.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
		{
			Application.OpenURL(Main.GetInstance().miscMessagesMgr.GetWithLoc("url_forums"));
		}));
		UIEventListener uIEventListener3 = UIEventListener.Get(this.reportProblemButton);
		uIEventListener3.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener3.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
		{
			// The window is toggled through WinMgr before the native support email is started.
			WinMgr.GetInstance().ToggleCustomerSupport();
			NativeServices.InitiateCSEmail();
		}));
		UIEventListener uIEventListener4 = UIEventListener.Get(this.closeButton);
		uIEventListener4.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener4.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go)
		{
			WinMgr.GetInstance().ToggleCustomerSupport();
		}));
		for (int i = 0; i < GlobalVars.FAQCount; i++)
		{
			this.ActivateSlot(i, Main.GetInstance().miscMessagesMgr.GetWithLoc("faq_question_" + i), Main.GetInstance().miscMessagesMgr.GetWithLoc("faq_answer_" + i), false);
		}
		// Device keys take the form faq_question_android_N and faq_answer_android_N, where N runs
		// from 0 to FAQDeviceCount minus 1.
		string text = "android";
		for (int j = 0; j < GlobalVars.FAQDeviceCount; j++)
		{
			this.ActivateSlot(j, Main.GetInstance().miscMessagesMgr.GetWithLoc(string.Concat(new string[]
			{
				"faq_question_",
				text,
				"_",
				j.ToString()
			})), Main.GetInstance().miscMessagesMgr.GetWithLoc(string.Concat(new string[]
			{
				"faq_answer_",
				text,
				"_",
				j.ToString()
			})), false);
		}
		this.ActivateSlot(999, Main.GetInstance().miscMessagesMgr.GetWithLoc("faq_copyright_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("faq_copyright_notice"), true);
	}

	/// <summary>
	/// NGUITools.AddChild instantiates the chosen prefab under FAQGrid. Both prefabs need a
	/// CustomerSupportSlotController, otherwise GetComponent returns null and the Init call throws.
	/// </summary>
	private void ActivateSlot(int questionNumber, string title, string body, bool isCopyright)
	{
		GameObject gameObject;
		if (isCopyright)
		{
			gameObject = NGUITools.AddChild(this.FAQGrid, this.CopyrightSlot);
		}
		else
		{
			gameObject = NGUITools.AddChild(this.FAQGrid, this.FAQSlot);
		}
		gameObject.GetComponent<CustomerSupportSlotController>().Init(questionNumber, title, body);
		NGUITools.SetActive(gameObject, true);
	}

	public void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
	}

	public void OnEnable()
	{
		// The scroll view reset is deferred by 0.01 seconds through Invoke instead of running
		// inside OnEnable.
		base.Invoke("UpdateUI", 0.01f);
		// The action given to WinMgr deactivates this window, which fires OnDisable and removes it
		// from the opened-window list.
		WinMgr.GetInstance().AddOpenedWindowWithAction(base.gameObject, delegate
		{
			base.gameObject.SetActive(false);
		});
	}

	public void UpdateUI()
	{
		this.scrollView.ResetPosition();
	}
}
