/*
 * Runs the two-tab event window: a splash tab with the event title, summary, flavor text and a
 * downloaded banner image, and a progress tab that shows one tier of the event quest chain at a
 * time. Init fills the labels, builds the tier buttons and recommendation slots, and attaches the
 * click handlers; ReInit rebuilds the buttons and slots and clears the seen and image-loaded
 * flags. UpdateUI refreshes the countdown, then calls UpdateProgress and UpdateSplash, and the
 * order of those two calls decides which tab ends up showing. Which tab is open is tracked only by
 * which back-tab sprite is active. questIdx is the zero-based tier on display and is shared by
 * UpdateProgress, UpdateQuestUI and the reward handlers; quest tags and reward claims use it plus
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventWinController : MonoBehaviour
{
	public GameObject splashWindow;

	public GameObject splashTab;

	public UISprite splashBackTab;

	public UILabel splashTabLabel;

	public GameObject progressTab;

	public UISprite progressBackTab;

	public UILabel progressTabLabel;

	public GameObject progressBackground;

	public GameObject closeButton;

	public UILabel titleLabel;

	public UILabel descriptionLabel;

	public UISprite eventSprite;

	public UITexture eventImage;

	/// <summary>
	/// Set only after a download succeeds, so a failed download is tried again on the next
	/// UpdateSplash.
	/// </summary>
	private bool m_hasEventImageBeenLoaded;

	public UILabel countdownLabel;

	public UILabel timeLabel;

	public UISprite techSprite;

	public GameObject progressWindow;

	public UISlider progressBar;

	public GameObject tierGrid;

	public List<EventTierButton> tierButtons;

	public UILabel tierTitleLabel;

	public UISprite tierRewardSprite;

	public GameObject tierRewardSpriteButton;

	public UISlider tierProgressBar;

	public UILabel tierProgressLabel;

	public UILabel tierRewardCountLabel;

	public UILabel tierRewardLabel;

	public UILabel tierRewardTitle;

	public GameObject tierRewardButton;

	public GameObject tierRewardInfoButton;

	public UILabel claimRewardLabel;

	public GameObject tierComplete;

	public UILabel tierCompleteLabel;

	public UILabel tierStepLabel;

	public UILabel tierSummaryLabel;

	public UILabel expirationLabel;

	public UILabel recommendationsLabel;

	public GameObject recommendationsGrid;

	public List<RecommendationSlotController> recommendationSlots;

	public GameObject recommendationsSlot;

	public GameObject flavorTextWin;

	public UILabel flavorTextTitle;

	public UILabel flavorTextDescription;

	public GameObject flavorCloseButton;

	public GameObject flavorInfoButton;

	public UILabel flavorInfoButtonLabel;

	/// <summary>
	/// Zero-based index of the tier on the progress tab. Tier quest tags are "event_quest" plus
	/// questIdx + 1.
	/// </summary>
	public int questIdx;

	public bool hasPassedEndDate;

	/// <summary>
	/// False until UpdateUI has shown the progress tab once after the start date. It picks which of
	/// UpdateProgress and UpdateSplash runs last in UpdateUI.
	/// </summary>
	private bool m_hasSeenEvent;

	/// <summary>
	/// Hides both back-tab sprites. UpdateProgress and UpdateSplash read these sprites to tell
	/// which tab is open, so each calls this before turning its own sprite on.
	/// </summary>
	public void ClearTabs()
	{
		splashBackTab.gameObject.SetActive(false);
		progressBackTab.gameObject.SetActive(false);
	}

	public void CreateRecommendations()
	{
		// On a rebuild, the old slot objects are destroyed before new ones are added, so slots
		// never pile up.
		if (recommendationSlots != null)
		{
			for (int i = 0; i < recommendationSlots.Count; i++)
			{
				NGUITools.DestroyImmediate(recommendationSlots[i].gameObject);
				recommendationSlots[i] = null;
			}
			recommendationSlots.Clear();
		}
		else
		{
			recommendationSlots = new List<RecommendationSlotController>();
		}
		// Adds one slot per configured recommendation, in dictionary enumeration order. Each slot
		// is named after its key.
		Dictionary<string, EventConfig.SuggestedType>.Enumerator enumerator = Main.gameConfig.eventConfig.recommendations.GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<string, EventConfig.SuggestedType> current = enumerator.Current;
			GameObject gameObject = NGUITools.AddChild(recommendationsGrid, recommendationsSlot);
			gameObject.name = current.Key.ToString();
			RecommendationSlotController component = gameObject.GetComponent<RecommendationSlotController>();
			component.Init(current.Key, current.Value);
			gameObject.gameObject.SetActive(value: true);
			recommendationSlots.Add(component);
		}
		// Asks the grid to lay out the new children again.
		recommendationsGrid.GetComponent<UIGrid>().repositionNow = true;
	}

	public void Init()
	{
		Quest eventQuest = QuestMgr.instance.GetEventQuest(TagEnum.event_main);
		titleLabel.text = eventQuest.config.GetDisplayName();
		descriptionLabel.text = eventQuest.GetSummary();
		flavorTextTitle.text = eventQuest.config.GetDisplayName();
		flavorTextDescription.text = eventQuest.GetDescription();
		flavorInfoButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("read_more_label");
		countdownLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_preview_time_label");
		expirationLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_expiration_label");
		WinMgr.BlockInput(base.gameObject);
		// Indexes tierSpriteNames by button position, so the config needs at least as many sprite
		// names as there are tier buttons.
		for (int i = 0; i < tierButtons.Count; i++)
		{
			tierButtons[i].Init(Main.gameConfig.eventConfig.tierSpriteNames[i], this, i);
		}
		CreateRecommendations();
		splashTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_info_label");
		progressTabLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_progress_label");
		recommendationsLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_recommendations_label");
		claimRewardLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_claim");
		// Delegate.Combine appends to any handlers already attached. Only Init attaches these, and
		// ReInit redoes the setup without adding them again.
		UIEventListener uIEventListener = UIEventListener.Get(closeButton);
		uIEventListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener.onClick, (UIEventListener.VoidDelegate)delegate
		{
			DBG.AddEventHistory("event_close_click");
			// While the event_system rail is running, the close click is logged but the window
			// stays open.
			if (!(RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.RailId == "event_system"))
			{
				WinMgr.GetInstance().HideEventWin();
			}
		});
		UIEventListener uIEventListener2 = UIEventListener.Get(splashTab);
		uIEventListener2.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener2.onClick, (UIEventListener.VoidDelegate)delegate
		{
			DBG.AddEventHistory("event_splash_click");
			UpdateSplash();
			Analytics.GetEvent<DialogEvent>(base.gameObject).ChangeTab("splash");
		});
		UIEventListener uIEventListener3 = UIEventListener.Get(progressTab);
		uIEventListener3.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener3.onClick, (UIEventListener.VoidDelegate)delegate
		{
			DBG.AddEventHistory("event_progress_click");
			UpdateProgress();
			Analytics.GetEvent<DialogEvent>(base.gameObject).ChangeTab("progress");
		});
		UIEventListener uIEventListener4 = UIEventListener.Get(flavorInfoButton);
		uIEventListener4.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener4.onClick, (UIEventListener.VoidDelegate)delegate
		{
			flavorTextWin.SetActive(true);
		});
		UIEventListener uIEventListener5 = UIEventListener.Get(flavorCloseButton);
		uIEventListener5.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener5.onClick, (UIEventListener.VoidDelegate)delegate
		{
			flavorTextWin.SetActive(false);
		});
		UIEventListener uIEventListener6 = UIEventListener.Get(tierRewardButton);
		uIEventListener6.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener6.onClick, (UIEventListener.VoidDelegate)delegate
		{
			// Claims use the one-based tier number, while HasClaimedEvent takes the zero-based
			// questIdx.
			QuestMgr.instance.ClaimEventReward(questIdx + 1);
			tierRewardButton.SetActive(value: false);
			UpdateQuestUI();
			tierButtons[questIdx].UpdateUI();
		});
		UIEventListener uIEventListener7 = UIEventListener.Get(tierRewardSpriteButton);
		// Opens an info window for the current tier's first reward. Resource rewards do nothing
		// here, since their info button is hidden and their press scaling is off in UpdateQuestUI.
		uIEventListener7.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener7.onClick, (UIEventListener.VoidDelegate)delegate
		{
			Quest eventQuest2 = QuestMgr.instance.GetEventQuest(Tag.GetTagFromString("event_quest" + (questIdx + 1)));
			DeltaConfig deltaConfig = eventQuest2.config.rewards[0];
			if (!QuestMgr.instance.IsRewardResource(deltaConfig))
			{
				if (Main.gameConfig.troops.ContainsKey(deltaConfig.tag))
				{
					WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(deltaConfig.tag), 0);
				}
				else if (Util.GetSpellConfig(deltaConfig.tag) != null)
				{
					// Spell rewards with "summon" in the tag name open the army marker window.
					// Other spells open the spell window at level 1.
					if (Tag.GetStringFromTag(deltaConfig.tag).Contains("summon"))
					{
						WinMgr.GetInstance().ShowArmyMarkerInfoWin(deltaConfig.tag);
					}
					else
					{
						WinMgr.GetInstance().ShowSpellInfoWin(deltaConfig.tag, 1);
					}
				}
				else
				{
					// Any other reward is shown through a temporary entity built from the reward
					// amounts. After the info window has it, the entity goes back to the pool
					// under the same tag.
					EntityController entityController = GameObjectFactory.CreateEntityByConfig(deltaConfig.tag, Main.GetInstance().pm);
					// The level is the player's age less 4, at least 1, as claiming the reward
					// gives it.
					entityController.SetLevel(Mathf.Max(1, Main.GetInstance().pm.GetAge() - 4));
					// This branch reads rewards[1] as well, so such tiers need at least two reward
					// entries.
					entityController.SetEventStats(deltaConfig.GetAmount(), eventQuest2.config.rewards[1].GetAmount());
					entityController.SetDuration(eventQuest2.config.rewards[1].GetAmount());
					WinMgr.GetInstance().ShowInfoWin(entityController);
					GameObjectFactory.AddToEntityPool(eventQuest2.config.rewards[0].tag, entityController);
				}
			}
		});
		WinMgr.GetInstance().laypWin.UpdateUI();
	}

	private IEnumerator LoadDynamicImage(string url)
	{
		// Polls the request once per frame until it finishes, then reads the texture named "image"
		// from the asset bundle.
		WWW source = new WWW(url);
		while (!source.isDone)
		{
			yield return null;
		}
		if (string.IsNullOrEmpty(source.error) && source.assetBundle != null)
		{
			eventImage.mainTexture = (source.assetBundle.Load("image", typeof(Texture2D)) as Texture2D);
			// Unloading with false frees the bundle but keeps the loaded texture, which eventImage
			// still uses.
			source.assetBundle.Unload(unloadAllLoadedObjects: false);
			source.Dispose();
			m_hasEventImageBeenLoaded = true;
		}
	}

	public void OnDisable()
	{
		// OnEnable and OnDisable keep the window manager's list of open windows in step with this
		// window's active state.
		WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
	}

	public void OnEnable()
	{
		WinMgr.GetInstance().AddOpenedWindow(base.gameObject);
	}

	/// <summary>
	/// Leaves the tabs as they are. Clearing both flags makes the next UpdateUI re-download the
	/// image and run the first-view tab sequence again.
	/// </summary>
	public void ReInit()
	{
		for (int i = 0; i < tierButtons.Count; i++)
		{
			tierButtons[i].Init(Main.gameConfig.eventConfig.tierSpriteNames[i], this, i);
		}
		CreateRecommendations();
		WinMgr.GetInstance().laypWin.InitEventButton();
		m_hasSeenEvent = false;
		m_hasEventImageBeenLoaded = false;
	}

	public void UpdateProgress()
	{
		// Does nothing if the progress tab is already open.
		if (!progressBackTab.gameObject.activeSelf)
		{
			splashWindow.SetActive(value: false);
			progressWindow.SetActive(value: true);
			ClearTabs();
			progressBackTab.gameObject.SetActive(value: true);
			// Picks the first unclaimed tier among the first GetAppropriateGoalAmount tiers.
			// Example: tiers 0 and 1 claimed, goal 5: questIdx becomes 2. If all are claimed,
			// questIdx keeps its earlier value.
			for (int i = 0; i < QuestMgr.instance.GetEventQuest(TagEnum.event_main).GetAppropriateGoalAmount(); i++)
			{
				if (!QuestMgr.instance.HasClaimedEvent(i))
				{
					questIdx = i;
					break;
				}
			}
			UpdateQuestUI();
		}
	}

	public void UpdateQuestUI()
	{
		foreach (EventTierButton tierButton in tierButtons)
		{
			tierButton.UpdateUI();
		}
		// The expiration label shows only while the tier at index 4 is displayed.
		if (questIdx == 4)
		{
			expirationLabel.gameObject.SetActive(value: true);
		}
		else
		{
			expirationLabel.gameObject.SetActive(value: false);
		}
		// Caps the tier number at the goal amount. Example: goal 5 and questIdx 2 give
		// "event_quest3"; questIdx 7 still gives "event_quest5".
		Quest eventQuest = QuestMgr.instance.GetEventQuest(Tag.GetTagFromString("event_quest" + Mathf.Min(questIdx + 1, QuestMgr.instance.GetEventQuest(TagEnum.event_main).GetAppropriateGoalAmount())));
		// With no quest, it returns before touching any tier label, so the previous tier's text
		// stays on screen.
		if (eventQuest == null)
		{
			DBG.Log("populating non-existent event quest", DBG.LogSeverity.WARN);
			return;
		}
		tierTitleLabel.text = eventQuest.config.GetDisplayName();
		tierStepLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_tier_step") + " " + (questIdx + 1);
		tierSummaryLabel.text = eventQuest.config.GetDescription();
		DeltaConfig deltaConfig = eventQuest.config.rewards[0];
		tierRewardTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_reward_title");
		// Food, gold and oil show the amount with a resource icon and no name. They have no info
		// button and no press scaling.
		if (deltaConfig.tag == TagEnum.FOOD || deltaConfig.tag == TagEnum.GOLD || deltaConfig.tag == TagEnum.OIL)
		{
			tierRewardCountLabel.text = NumericFormatter.ToDelimitedString(deltaConfig.GetAmount());
			tierRewardSprite.SetUISpriteNameUsingXmlId(UIMarkup.GetResourceXmlId(deltaConfig.tag));
			tierRewardLabel.text = string.Empty;
			tierRewardCountLabel.text = tierRewardCountLabel.text + UIMarkup.GetResourceTextIcon(deltaConfig.tag);
			tierRewardInfoButton.SetActive(value: false);
			tierRewardSpriteButton.GetComponent<UIButtonScale>().enabled = false;
		}
		else
		{
			if (Tag.GetStringFromTag(deltaConfig.tag).Contains("boost"))
			{
				// For boosts, rewards[1] is a duration in minutes. Example: 30 becomes 1800
				// seconds for GetTimeString. If the amount is not positive, the count label keeps
				// its earlier text.
				int amount = eventQuest.config.rewards[1].GetAmount();
				if (eventQuest.config.rewards[1].GetAmount() > 0)
				{
					tierRewardCountLabel.text = UIMarkup.GetTimeString(amount * 60);
				}
			}
			else
			{
				tierRewardCountLabel.text = "[x]" + NumericFormatter.ToDelimitedString(deltaConfig.GetAmount());
			}
			tierRewardSpriteButton.GetComponent<UIButtonScale>().enabled = true;
			if (Util.GetSpellConfig(deltaConfig.tag) != null)
			{
				tierRewardLabel.text = SpellConfig.Get(deltaConfig.tag).GetDisplayName();
			}
			else if (Main.gameConfig.troops.ContainsKey(deltaConfig.tag))
			{
				tierRewardLabel.text = TroopConfig.GetDisplayName(deltaConfig.tag);
			}
			else
			{
				tierRewardLabel.text = EntityConfig.Get(deltaConfig.tag).GetDisplayName();
			}
			tierRewardSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(deltaConfig.tag));
			tierRewardInfoButton.SetActive(value: true);
		}
		// Troop reward sprites are drawn at 1.6 times pixel size; all other rewards are drawn at 1
		// times.
		if (Main.gameConfig.troops.ContainsKey(deltaConfig.tag))
		{
			WinMgr.MakePixelPerfectTimesPercent(tierRewardSprite, 1.6f);
		}
		else
		{
			WinMgr.MakePixelPerfectTimesPercent(tierRewardSprite, 1f);
		}
		// A complete tier always hides progress and shows the complete label. The claim button
		// appears only if the reward is still unclaimed.
		if (eventQuest.IsComplete())
		{
			if (!QuestMgr.instance.HasClaimedEvent(questIdx))
			{
				tierRewardButton.SetActive(value: true);
				tierProgressBar.gameObject.SetActive(value: false);
				tierProgressLabel.gameObject.SetActive(value: false);
				tierCompleteLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("tier_complete_label");
				tierComplete.SetActive(value: true);
			}
			else
			{
				tierRewardButton.SetActive(value: false);
				tierProgressBar.gameObject.SetActive(value: false);
				tierProgressLabel.gameObject.SetActive(value: false);
				tierCompleteLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("tier_complete_label");
				tierComplete.SetActive(value: true);
			}
			return;
		}
		// Epoch start plus the unwarped seconds gives the current time, which is compared with the
		// configured event dates.
		if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) < Main.gameConfig.eventConfig.endDate)
		{
			tierProgressLabel.text = NumericFormatter.ToDelimitedString(eventQuest.GetCurrentAmount()) + "/" + NumericFormatter.ToDelimitedString(eventQuest.GetTotalAmount());
			tierProgressBar.value = (float)eventQuest.GetCurrentAmount() / (float)eventQuest.GetTotalAmount();
			// The bar appears only for the tier whose index equals the main event quest's current
			// amount. Other unfinished tiers show the locked text, formatted with questIdx.
			if (questIdx == QuestMgr.instance.GetEventQuest(TagEnum.event_main).GetCurrentAmount())
			{
				tierRewardButton.SetActive(value: false);
				tierProgressBar.gameObject.SetActive(value: true);
				tierProgressLabel.gameObject.SetActive(value: true);
				tierComplete.SetActive(value: false);
				return;
			}
			tierRewardButton.SetActive(value: false);
			tierProgressBar.gameObject.SetActive(value: false);
			tierProgressLabel.gameObject.SetActive(value: false);
			tierCompleteLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("tier_locked_label"), questIdx);
			tierComplete.SetActive(value: true);
		}
		else
		{
			// After the end date, unfinished tiers show only the event_progress_locked message.
			tierRewardButton.SetActive(value: false);
			tierProgressBar.gameObject.SetActive(value: false);
			tierProgressLabel.gameObject.SetActive(value: false);
			tierCompleteLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_progress_locked");
			tierComplete.SetActive(value: true);
		}
	}

	public void UpdateSplash()
	{
		// Runs again even when the splash tab is already open, as long as the image has not
		// loaded, so a failed download is retried.
		if (!splashBackTab.gameObject.activeSelf || !m_hasEventImageBeenLoaded)
		{
			splashWindow.SetActive(value: true);
			progressWindow.SetActive(value: false);
			ClearTabs();
			splashBackTab.gameObject.SetActive(value: true);
			// The download starts a frame later. The flag is checked again inside the callback in
			// case the image finished loading in the meantime.
			Util.WaitForNextFrame(delegate
			{
				if (!m_hasEventImageBeenLoaded)
				{
					string assetQualityUrl = Util.GetAssetQualityUrl(Main.gameConfig.eventConfig.splashURL);
					StartCoroutine(LoadDynamicImage(assetQualityUrl));
				}
			});
			UpdateSplashUI();
		}
	}

	public void UpdateSplashUI()
	{
		Quest eventQuest = QuestMgr.instance.GetEventQuest(TagEnum.event_main);
		titleLabel.text = eventQuest.config.GetDisplayName();
		// Before the start date, the title is replaced by the configured teaser title.
		if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) < Main.gameConfig.eventConfig.startDate)
		{
			titleLabel.text = Main.gameConfig.eventConfig.teaserTitle;
		}
		descriptionLabel.text = eventQuest.GetSummary();
		flavorTextTitle.text = eventQuest.config.GetDisplayName();
		flavorTextDescription.text = eventQuest.GetDescription();
	}

	public void UpdateTimeLabel()
	{
		// Counts toward the start date before the event, toward the end date while it runs, and
		// toward the reward date after it ends. Example: two hours before the start date, the
		// label shows the preview text and 7200 seconds.
		TimeSpan timeSpan = Main.gameConfig.eventConfig.endDate - Main.epochStart.AddSeconds(Main.getUnwarpedTime());
		string withLoc = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_during_time_label");
		if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) < Main.gameConfig.eventConfig.startDate)
		{
			withLoc = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_preview_time_label");
			timeSpan = Main.gameConfig.eventConfig.startDate - Main.epochStart.AddSeconds(Main.getUnwarpedTime());
		}
		else if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) >= Main.gameConfig.eventConfig.endDate)
		{
			withLoc = Main.GetInstance().miscMessagesMgr.GetWithLoc("event_reward_time_label");
			timeSpan = Main.gameConfig.eventConfig.rewardDate - Main.epochStart.AddSeconds(Main.getUnwarpedTime());
		}
		countdownLabel.text = withLoc;
		timeLabel.text = UIMarkup.GetTimeString(timeSpan.TotalSeconds);
	}

	public void UpdateUI()
	{
		UpdateTimeLabel();
		// While the event_system rail runs, the flag is cleared on every call, so each call takes
		// the first-view path below.
		if (RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.RailId == "event_system" && m_hasSeenEvent)
		{
			m_hasSeenEvent = false;
		}
		// Before the start date, only the splash tab is shown and the progress tab and its
		// background are hidden.
		if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) < Main.gameConfig.eventConfig.startDate)
		{
			UpdateSplash();
			progressTab.SetActive(value: false);
			progressBackground.SetActive(value: false);
		}
		else
		{
			if (!progressTab.activeSelf)
			{
				progressTab.SetActive(value: true);
				progressBackground.SetActive(value: true);
			}
			// Each update switches tabs only when its own back tab is off. On the first pass,
			// progress is opened and then splash, so splash ends up showing. Later passes call
			// them in the other order, so progress ends up showing.
			if (!m_hasSeenEvent)
			{
				UpdateProgress();
				UpdateSplash();
				m_hasSeenEvent = true;
			}
			else
			{
				UpdateSplash();
				UpdateProgress();
			}
		}
		// Recommendation slots refresh on every call, whichever tab is showing.
		foreach (RecommendationSlotController recommendationSlot in recommendationSlots)
		{
			recommendationSlot.UpdateUI();
		}
	}
}
