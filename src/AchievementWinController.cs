/*
 * Shows the achievements window as a drag-scrolled list of achievement slots. Init runs _Init on
 * Main's coroutine runner, which waits for AchievementMgr, fills localized labels, hides the
 * template slot, calls MyInit, shows the Google social option and then marks the window
 * initialized. OnEnable registers the window with WinMgr and refreshes it if initialization has
 * finished. OnDisable unregisters it and rewinds the scroll view. The base-class overrides supply
 * the achievement list and slot prefab, and hand each slot's setup, update, reset and flip to its
 * AchievementSlotController.
 */
using XLua;
using UnityEngine;
using System.Collections.Generic;


[Hotfix]
public class AchievementWinController : BaseDragMove<Achievement>
{
	public GameObject achievementSlotContainer;
	public GameObject achievementSlot;
	public UILabel titleLabel;
	public UILabel completedTitleLabel;
	public UILabel completedLabel;
	public UILabel socialLabel;
	public GameObject socialButton;
	public UILabel socialButtonLabel;
	public GameObject gamecenterObj,googleObj;

	public GameObject bottomSocial;
	
	private List<AchievementSlotController> m_slotControllers = new List<AchievementSlotController>();
	
	private bool m_isInitialized = false;
	private bool m_isInitializing = false;
	
	System.Collections.IEnumerator _Init()
	{
		// Polls once per frame until the manager exists, because the list data and slot setup read
		// AchievementMgr.instance.achievements.
		while(AchievementMgr.instance == null)
			yield return 0;
		
		var scrollView = this.scrollView;
		scrollView.ResetPosition();
		this.titleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("achievement_title_label");
		this.completedTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("achievement_completed_title_label");
		
		// The template slot is only a prefab source, handed out by InitPrefab, so it stays hidden
		// itself.
		NGUITools.SetActive(this.achievementSlot, false);
		
		MyInit();
		UIEventListener.Get(this.socialButton).onClick += delegate(GameObject go) {
        };
		
		this.socialLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("achievement_social_label_android");
		this.socialButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("achievement_social_button_label_android");
		
		googleObj.SetActive(true);
		gamecenterObj.SetActive(false);
		// This is set only as the last step, so an OnEnable that arrives before then skips the
		// refresh.
		m_isInitialized = true;
	}
	
	public System.Collections.IEnumerator _UpdateUI()
	{
		// Waits one frame before Refresh, after which the laypWin window is updated too.
		yield return 0;
		Refresh();
		
		WinMgr.GetInstance().laypWin.UpdateUI();
	}
	
	public void CancelInitializing()
	{
		m_isInitializing = false;
	}
	
	public void Init()
	{
		this.m_isInitializing = true;
		// The coroutine runs on Main's component and not on this one, so it keeps running even if
		// this window's GameObject is deactivated mid-wait.
		Main.GetInstance().StartCoroutine((System.Collections.IEnumerator)_Init());
	}
	
	public bool IsInitialized()
	{
		return this.m_isInitialized;
	}
	
	public bool IsInitializing()
	{
		return this.m_isInitializing;
	}
	
	void OnDisable()
	{
		WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
		
		WinMgr.GetInstance().laypWin.UpdateUI();
		
		scrollView.ResetPosition();
		
		// The transform and the panel clip offset are both zeroed so that a reopened list starts
		// from its origin.
		this.scrollView.transform.localPosition = Vector3.zero;
		this.scrollView.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		
	}
	
	void OnEnable()
	{
		WinMgr.GetInstance().AddOpenedWindow(this.gameObject);
		
		if(this.m_isInitialized)
			UpdateUI();

		this.bottomSocial.SetActive(false);
	    
	}
	
	private void UpdateUI()
	{
		StartCoroutine((System.Collections.IEnumerator)_UpdateUI());
	}
	
	public override void InitDetail(GameObject obj, int realIndex)
	{
		// realIndex indexes the same achievements list that InitData hands to the base class.
		obj.GetComponent<AchievementSlotController>().init(AchievementMgr.instance.achievements[realIndex]);
	}

	public override void UpdateUI(GameObject obj, int realIndex)
	{
		obj.GetComponent<AchievementSlotController>().UpdateUI();
	}

	public override void Reset(GameObject obj)
	{
		obj.GetComponent<AchievementSlotController>().Reset();
	}

	public override void InitData(ref List<Achievement> itemList)
	{
		itemList = AchievementMgr.instance.achievements;
	}

	public override string UpdateName(GameObject obj)
	{
		return obj.GetComponent<AchievementSlotController>().Achievement.GetConfig().name.ToString();
	}

	public override void InitPrefab(ref GameObject _slotPrefab)
	{
		_slotPrefab = achievementSlot;
	}

	public override void FlipCard(GameObject obj)
	{
		obj.GetComponent<AchievementSlotController>().FlipCard();
	}

	public override void CreateFinishCallback()
	{
    }
}
