/*
 * Manages the UI shown above one entity: a container and top anchor built on first use and
 * parented to the entity's display, plus a pooled progress bar, a guitar-pick object, a road-buff
 * indicator and a selected-info window. ec must be set through InitOnceOnCreateNew before anything
 * is attached, because building the container reads its box and display. The progress bar is taken
 * from and returned to GameObjectFactory's pool. m_activeProgressBar gates the later slider, text,
 * icon, click-event and worker updates, and m_finishFade tells a pending fade-out callback whether
 * the bar was reactivated meanwhile. The Hide/Show pairs remember earlier visibility, so they
 * restore state rather than force it on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using Holoville.HOTween;

[Hotfix]
public class Overlay : MonoBehaviour
{
	public GameObject overlayContainer;

	public GameObject overlayTopAnchor;

	public SelectedInfoWinController selectedInfoWin;

	public bool init = false;

	/// <summary>
	/// True after SetProgressBarActive(true) and false after SetProgressBarActive(false); the
	/// Update* methods do nothing while it is false.
	/// </summary>
	private bool m_activeProgressBar;

	private GameObject m_progressBar;

	/// <summary>
	/// Local position the bar prefab had when fetched, restored after the bar is reparented under
	/// the top anchor.
	/// </summary>
	private Vector3 m_originalProgressbarPos;

	private UILabel m_label;

	private UISprite m_slider;

	private ProgressBarController m_progressBarController;

	public EntityController ec;

	private GameObject m_guitarPick;

	/// <summary>
	/// Set by HideForMovement only when the bar was visible, so ShowForMovement re-enables only
	/// what it hid.
	/// </summary>
	private bool m_progressBarWasEnabled;

	private bool m_guitarPickWasEnabled;

	/// <summary>
	/// Visibility captured by HideGuitarPick and restored by ShowGuitarPick; the progress-bar pair
	/// below works the same way.
	/// </summary>
	private bool m_guitarPickVisibility;

	private bool m_progressBarVisibility;

	/// <summary>
	/// Compared in SetProgressBarActive to decide whether the held bar must be swapped for a prefab
	/// of another type.
	/// </summary>
	private TagEnum m_currentProgressBarType;

	/// <summary>
	/// Cleared when a bar is shown, so a fade-out callback still pending from an earlier hide
	/// leaves the reused bar in place instead of pooling it.
	/// </summary>
	private bool m_finishFade;

	public Overlay()
	{
		m_finishFade = true;
	}

	public void addGuitarPick(GameObject guitarPick)
	{
		m_guitarPick = guitarPick;
		addOverlayTopAnchor(guitarPick);
	}

	public void addOverlay(GameObject overlay)
	{
		Util.Parent(overlay, GetOverlayContainer());
		overlay.transform.localPosition = Vector3.zero;
	}

	public void addOverlayTopAnchor(GameObject overlay)
	{
		Util.Parent(overlay, GetOverlayTopAnchor());
		overlay.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Same as addOverlayTopAnchor but places the object 20 units below the anchor.
	/// </summary>
	public void addOverlayTopAnchorAmmo(GameObject overlay)
	{
		Util.Parent(overlay, GetOverlayTopAnchor());
		overlay.transform.localPosition = new Vector3(0f, -20f, 0f);
	}

	public void addSelectedInfoWin(GameObject overlay)
	{
		addOverlayTopAnchor(overlay);
		if (overlay != null)
		{
			selectedInfoWin = overlay.GetComponent<SelectedInfoWinController>();
		}
		else
		{
			selectedInfoWin = null;
		}
		// The window's height depends on whether a progress bar is active and on the entity's
		// tags.
		UpdateSelectedInfoWinPos();
	}

	/// <summary>
	/// Fades the held bar out; the completion callback pools it under its own type and, with
	/// m_progressBar now null, lets SetProgressBarActive fetch and show a bar of the new type. Does
	/// nothing when no bar is held.
	/// </summary>
	public void ChangeProgressBars(TagEnum type)
	{
		if (m_progressBar != null)
		{
			m_progressBarController = m_progressBar.GetComponent<ProgressBarController>();
			HOTween.Kill(m_progressBarController);
			m_progressBarController.FadeOut(delegate
			{
				GameObjectFactory.AddToProgressBarPool(m_progressBar.GetComponent<ProgressBarController>().type, m_progressBar);
				m_progressBar = null;
				SetProgressBarActive(true, type);
			});
		}
	}

	/// <summary>
	/// Needs a bar to have been created, since it writes to the controller; the click-event reset
	/// is skipped while no bar is active.
	/// </summary>
	public void ClearProgressType()
	{
		m_progressBarController.isSpriteBook = false;
		m_progressBarController.isSpriteLarge = false;
		m_progressBarController.isSpriteSpell = false;
		m_progressBarController.isSpriteSmall = false;
		UpdateProgressBarEvent(null);
	}

	/// <summary>
	/// Builds both objects at most once, keyed on overlayContainer. Only the box's z survives the
	/// zeroing, so the anchor is offset by the screen height of the entity; if isoToScreen returns
	/// y = -120, the anchor ends 120 units up.
	/// </summary>
	private void EnsureOverlayContainerAndTopAnchor()
	{
		if (!(overlayContainer != null))
		{
			overlayContainer = new GameObject("overlayContainer");
			overlayTopAnchor = new GameObject("overlayTopAnchor");
			Vector3 box = ec.isobody.box;
			box.x = 0f;
			box.y = 0f;
			Vector3 boxOnScreen = IsoTransform.getInstance().isoToScreen(box);
			overlayTopAnchor.transform.localPosition = Vector3.zero;
			overlayTopAnchor.transform.Translate(-Vector3.up * boxOnScreen.y);
			overlayContainer.transform.localPosition = Vector3.zero;
			// The container sits 50 units along negative z, and the top anchor inherits that
			// offset once nested in it.
			overlayContainer.transform.Translate(-Vector3.forward * 50f);
			Util.Parent(overlayTopAnchor, overlayContainer);
			Util.Parent(overlayContainer, ec.display.display);
		}
	}

	private GameObject GetOverlayContainer()
	{
		EnsureOverlayContainerAndTopAnchor();
		return overlayContainer;
	}

	private GameObject GetOverlayTopAnchor()
	{	
		EnsureOverlayContainerAndTopAnchor();
		return overlayTopAnchor;
	}

	/// <summary>
	/// Does nothing before the container has been built; Show behaves the same way.
	/// </summary>
	public void Hide()
	{
		if (overlayContainer != null)
		{
			overlayContainer.SetActive(false);
		}
	}

	public void HideForMovement()
	{
		if (m_progressBar != null && m_progressBar.activeSelf)
		{
			m_progressBarWasEnabled = true;
			m_progressBar.SetActive(false);
		}
		if (m_guitarPick != null && m_guitarPick.activeSelf)
		{
			m_guitarPickWasEnabled = true;
			m_guitarPick.SetActive(false);
		}
	}

	public void HideGuitarPick()
	{
		if (m_guitarPick != null)
		{
			m_guitarPickVisibility = m_guitarPick.gameObject.activeSelf;
			m_guitarPick.gameObject.SetActive(false);
		}
	}

	public void HideProgressBar()
	{
		if (m_progressBar != null)
		{
			m_progressBarVisibility = m_progressBar.gameObject.activeSelf;
			m_progressBar.gameObject.SetActive(false);
		}
	}

	public void HideSelectedInfoWin()
	{
		if (selectedInfoWin != null)
		{
			selectedInfoWin.FadeOut(delegate
			{
			});
		}
	}

	public void InitOnceOnCreateNew(EntityController ec)
	{
		this.ec = ec;
	}

	/// <summary>
	/// Destroying the container also destroys every overlay parented beneath it.
	/// </summary>
	private void OnDestroy()
	{
		if (overlayContainer != null)
		{
			UnityEngine.Object.Destroy(overlayContainer);
		}
	}

	public bool ProgressBarHasWorkers()
	{
		// The short-circuit keeps the controller from being read while no bar is active.
		return m_activeProgressBar && m_progressBarController.HasWorkers();
	}

	public void Reset()
	{
		if (m_activeProgressBar)
		{
			ResetProgressBar();
		}
		if (m_guitarPick != null)
		{
			m_guitarPick.SetActive(false);
		}
	}

	/// <summary>
	/// Kills the controller's tweens and returns the bar to the pool; m_activeProgressBar and the
	/// cached controller, slider and label are left as they are.
	/// </summary>
	public void ResetProgressBar()
	{
		m_finishFade = true;
		if (m_progressBarController != null)
		{
			HOTween.Kill(m_progressBarController);
		}
		if (m_progressBar != null)
		{
			GameObjectFactory.AddToProgressBarPool(m_progressBar.GetComponent<ProgressBarController>().type, m_progressBar);
			m_progressBar = null;
		}
	}

	public void SetProgressBarActive(bool onoff)
	{
		SetProgressBarActive(onoff, TagEnum.progress_bar_default);
	}

	/// <summary>
	/// Three cases: no bar held, so one is fetched; a bar of another type held, so it is swapped,
	/// but only when turning on; otherwise the held bar is reused. The fetched bar starts inactive
	/// and its child sprite and label are cached for the Update* methods.
	/// </summary>
	public void SetProgressBarActive(bool onoff, TagEnum type)
	{
		if (m_progressBar == null)
		{
			m_progressBar = GameObjectFactory.CreateProgressBar(type);
			if (progressBar == null)
			{
				DBG.Log("Instantiated a null progress bar of type " + Tag.GetStringFromTag(type), DBG.LogSeverity.ERROR);
				return;
			}
			m_originalProgressbarPos = m_progressBar.transform.localPosition;
			m_progressBar.SetActive(false);
			m_slider = m_progressBar.transform.FindChild("Foreground").GetComponent<UISprite>();
			m_label = m_progressBar.transform.FindChild("Label").GetComponent<UILabel>();
			m_progressBarController = m_progressBar.GetComponent<ProgressBarController>();
		}
		else if (type != m_currentProgressBarType)
		{
			// A request to turn off a bar of a different type returns with no changes.
			if (!onoff)
			{
				return;
			}
			GameObjectFactory.AddToProgressBarPool(m_progressBar.GetComponent<ProgressBarController>().type, m_progressBar);
			m_progressBar = GameObjectFactory.CreateProgressBar(type);
			m_originalProgressbarPos = m_progressBar.transform.localPosition;
			m_progressBar.SetActive(false);
			m_slider = m_progressBar.transform.FindChild("Foreground").GetComponent<UISprite>();
			m_label = m_progressBar.transform.FindChild("Label").GetComponent<UILabel>();
			m_progressBarController = m_progressBar.GetComponent<ProgressBarController>();
		}
		m_activeProgressBar = onoff;
		m_currentProgressBarType = type;
		m_progressBar.SetActive(onoff);
		if (onoff)
		{
			m_finishFade = false;
			Util.Parent(m_progressBar, GetOverlayTopAnchor());
			m_progressBar.transform.localPosition = m_originalProgressbarPos;
			// Workers are shown only while the entity is selected.
			if (ec.IsSelected())
			{
				ToggleWorkers(true);
			}
			else
			{
				ToggleWorkers(false);
			}
			HOTween.Kill(m_progressBar);
			m_progressBarController.FadeIn();
		}
		else
		{
			m_finishFade = true;
			HOTween.Kill(m_progressBarController);
			// Pooling happens only if m_finishFade is still true when the fade ends. Hiding and
			// then showing again before it ends sets it false, so the live bar is kept.
			m_progressBarController.FadeOut(delegate
			{
				if (m_finishFade)
				{
					GameObjectFactory.AddToProgressBarPool(m_progressBar.GetComponent<ProgressBarController>().type, m_progressBar);
					m_progressBar = null;
				}
			});
		}
		UpdateSelectedInfoWinPos();
	}

	/// <summary>
	/// iconType must equal one of the five names exactly; any other value leaves every flag cleared
	/// and only applies the sprite name. The overload below does the same for a tag converted to
	/// its string.
	/// </summary>
	public void SetProgressBarIcon(string iconName, string iconType)
	{
		ClearProgressType();
		if (iconType == "isSpriteBook")
		{
			m_progressBarController.isSpriteBook = true;
		}
		else if (iconType == "isSpriteSpell")
		{
			m_progressBarController.isSpriteSpell = true;
		}
		else if (iconType == "isSpriteLarge")
		{
			m_progressBarController.isSpriteLarge = true;
		}
		else if (iconType == "isSpriteMedium")
		{
			m_progressBarController.isSpriteMedium = true;
		}
		else if (iconType == "isSpriteSmall")
		{
			m_progressBarController.isSpriteSmall = true;
		}
		m_progressBarController.SetSprite(iconName);
	}

	public void SetProgressBarIcon(TagEnum iconName, string iconType)
	{
		ClearProgressType();
		if (iconType == "isSpriteBook")
		{
			m_progressBarController.isSpriteBook = true;
		}
		else if (iconType == "isSpriteSpell")
		{
			m_progressBarController.isSpriteSpell = true;
		}
		else if (iconType == "isSpriteLarge")
		{
			m_progressBarController.isSpriteLarge = true;
		}
		else if (iconType == "isSpriteMedium")
		{
			m_progressBarController.isSpriteMedium = true;
		}
		else if (iconType == "isSpriteSmall")
		{
			m_progressBarController.isSpriteSmall = true;
		}
		m_progressBarController.SetSprite(Tag.GetStringFromTag(iconName));
	}

	/// <summary>
	/// Also refreshes the selected window's level label for this entity.
	/// </summary>
	public void SetProgressBarWorkers(EntityController job)
	{
		if (m_activeProgressBar)
		{
			m_progressBarController.SetWorkers(job);
			if (selectedInfoWin != null)
			{
				selectedInfoWin.SetLevelLabel(ec);
			}
		}
	}

	/// <summary>
	/// Each true call adds a new indicator from the prefab under the top anchor; false destroys the
	/// one last stored.
	/// </summary>
	public void SetRoadBuffIndicatorActive(bool onoff)
	{
		if (onoff)
		{
			m_roadBuffIndicator = NGUITools.AddChild(GetOverlayTopAnchor(), WinMgr.uiPrefabFactory.roadBuffIndicator);
			m_roadBuffIndicator.SetActive(true);
		}
		else
		{
			NGUITools.Destroy(m_roadBuffIndicator);
		}
	}

	private GameObject m_roadBuffIndicator;
	/// <summary>
	/// Requires SetRoadBuffIndicatorActive(true) to have been called first.
	/// </summary>
	public void SetRoadBuffIndicatorText(string msg)
	{
		m_roadBuffIndicator.GetComponent<RoadBuffIndicatorController>().SetText(msg);
	}

	public void Show()
	{
		if (overlayContainer != null)
		{
			overlayContainer.SetActive(true);
		}
	}

	public void ShowForMovement()
	{
		if (m_progressBar != null && m_progressBarWasEnabled)
		{
			m_progressBarWasEnabled = false;
			m_progressBar.SetActive(true);
		}
		if (m_guitarPick != null && m_guitarPickWasEnabled)
		{
			m_guitarPickWasEnabled = false;
			m_guitarPick.SetActive(true);
		}
	}

	public void ShowGuitarPick()
	{
		if (m_guitarPick != null)
		{
			m_guitarPick.gameObject.SetActive(m_guitarPickVisibility);
		}
	}

	public void ShowProgressBar()
	{
		if (m_progressBar != null)
		{
			m_progressBar.gameObject.SetActive(m_progressBarVisibility);
		}
	}

	/// <summary>
	/// The window is instantiated from the prefab on first use and kept for later calls; the
	/// parameter ec shadows the field.
	/// </summary>
	public void ShowSelectedInfoWin(EntityController ec)
	{
		if (selectedInfoWin == null)
		{
			GameObject overlay = UnityEngine.Object.Instantiate(WinMgr.GetInstance().uiPrefabs.selectedInfoWin) as GameObject;
			addSelectedInfoWin(overlay);
		}
		selectedInfoWin.FadeIn();
		selectedInfoWin.SetEntity(ec);
	}

	public void ToggleWorkers(bool onoff)
	{
		if (m_activeProgressBar)
		{
			m_progressBarController.ToggleWorkers(onoff);
		}
	}

	/// <summary>
	/// val is a fill fraction; RefreshUnderFive passes a ratio clamped to 0..1.
	/// </summary>
	public void UpdateProgressBarSlider(float val)
	{
		if (m_activeProgressBar)
		{
			m_slider.fillAmount = val;
		}
	}

	/// <summary>
	/// A free finish shows the "timer" sprite at 178x230, otherwise "upgrade" at 176x194.
	/// </summary>
	public void UpdateProgressBarIcon(bool isFree)
	{
		if (m_activeProgressBar)
		{
			m_progressBarController.itemSprite.spriteName = ((!isFree) ? "upgrade" : "timer");
			if (isFree)
			{
				m_progressBarController.itemSprite.width = 178;
				m_progressBarController.itemSprite.height = 230;
			}
			else
			{
				m_progressBarController.itemSprite.width = 176;
				m_progressBarController.itemSprite.height = 194;
			}
		}
	}

	public void UpdateProgressBarEvent(Action clickEvent)
	{
		if (m_activeProgressBar)
		{
			m_progressBarController.ClickEvent = clickEvent;
		}
	}

	public void UpdateProgressBarText(string txt)
	{
		if (m_activeProgressBar)
		{
			m_label.text = txt;
		}
	}

	/// <summary>
	/// Chooses between a free-finish label with the finish action as click event and a countdown
	/// with no click event, then updates the fill and text. A non-positive totalTime skips
	/// everything.
	/// </summary>
	public void RefreshUnderFive(double timeRunning, double totalTime)
	{
		if (totalTime > 0.0)
		{
			double freeMinutes = GlobalVars.FREE_TIME;
			// A positive boost replaces GlobalVars.FREE_TIME rather than adding to it: boost 3
			// plus per-age 1 at age 3 gives 3 + 1*2 = 5 minutes.
			int freeMinutesBoost = Main.GetInstance().pm.GetTotalStat(TagEnum.boost_freeunderfifteen) + Main.GetInstance().pm.GetTotalStat(TagEnum.freeunderfiveperage) * (Main.GetInstance().pm.GetAge() - 1);
			if (freeMinutesBoost > 0)
			{
				freeMinutes = (double)freeMinutesBoost;
			}
			string timerText = string.Empty;
			// Rounded seconds left are compared with minutes * 60; with 600 total, 420 elapsed and
			// 5 minutes, 180 < 300 counts as free.
			bool isUnderFreeTime = Math.Round(totalTime - timeRunning) < freeMinutes * 60.0;
			if (ec.FreeUnderFive() && isUnderFreeTime)
			{
				timerText = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_free");
				UpdateProgressBarIcon(true);
				List<ActionIconData> actionIconDataList = ec.GetActionIconDataList();
				Action clickEvent = null;
				// The last entry with id "action_finish" wins; with none, clickEvent stays null
				// and clicks are cleared.
				for (int i = 0; i < actionIconDataList.Count; i++)
				{
					if (actionIconDataList[i].id == "action_finish")
					{
						clickEvent = actionIconDataList[i].action;
					}
				}
				UpdateProgressBarEvent(clickEvent);
			}
			else
			{
				timerText = UIMarkup.GetTimeString(Math.Round(totalTime - timeRunning));
				UpdateProgressBarIcon(false);
				UpdateProgressBarEvent(null);
			}
			// Math.Min clamps overruns to a full bar; 420 of 600 gives 0.7.
			UpdateProgressBarSlider((float)(Math.Min(timeRunning, totalTime) / totalTime));
			UpdateProgressBarText(timerText);
		}
	}

	/// <summary>
	/// With an active bar the window sits at 225 for non-event buildings, roads, traps, alliance
	/// gates and caravans, else 190; without one, at 150 for roads or walls in purchase mode, else
	/// 100.
	/// </summary>
	public void UpdateSelectedInfoWinPos()
	{
		if (selectedInfoWin != null)
		{
			if (m_activeProgressBar)
			{
				if ((Tag.HasTag(ec, TagEnum.building) && !ec.IsEventBuilding()) || Tag.HasTag(ec, TagEnum.road) || Tag.HasTag(ec, TagEnum.trap) || Tag.HasTag(ec, TagEnum.alliance_gate))
				{
					selectedInfoWin.transform.localPosition = new Vector3(0f, 225f, 0f);
				}
				else if (Tag.HasTag(ec, TagEnum.caravan))
				{
					selectedInfoWin.transform.localPosition = new Vector3(0f, 225f, 0f);
				}
				else
				{
					selectedInfoWin.transform.localPosition = new Vector3(0f, 190f, 0f);
				}
			}
			else if ((Tag.HasTag(ec, TagEnum.road) || Tag.HasTag(ec, TagEnum.wall)) && ec.IsPurchaseMode())
			{
				selectedInfoWin.transform.localPosition = new Vector3(0f, 150f, 0f);
			}
			else
			{
				selectedInfoWin.transform.localPosition = new Vector3(0f, 100f, 0f);
			}
		}
	}

	/// <summary>
	/// Null when no bar is held; SetProgressBarActive reads it to detect a failed fetch.
	/// </summary>
	public GameObject progressBar
	{
		get
		{
			return m_progressBar;
		}
	}
}
