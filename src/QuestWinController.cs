/*
 * Drives a three-slot quest panel built from QuestMgr's current quest list. Init runs _Init as a
 * coroutine, which waits for QuestMgr.instance, localizes button texts, wires the per-slot claim,
 * dismiss, cheat and share handlers, and then marks the window initialized. UpdateUI rebuilds each
 * slot as expired, claimable, shareable or in-progress, and hides the slots that have no quest.
 * Claim and dismiss call LockDuringAnimation, which makes CanClose false until AllowClose runs. A
 * RequestClose made in that gap is carried out by AllowClose through WinMgr.HideQuestWin. OnEnable
 * and OnDisable register and unregister the window with WinMgr.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestWinController : MonoBehaviour
{
  public UILabel title;
  /// <summary>
  /// Each per-slot array is indexed by the quest's position in QuestMgr's current list. _Init
  /// indexes slots 0 to 2 directly, and UpdateUI indexes every array up to titleLabels.Length.
  /// </summary>
  public UILabel[] titleLabels;
  public UILabel[] bodyLabels;
  /// <summary>
  /// Both summary label arrays get the same summary text.
  /// </summary>
  public UILabel[] summaryLabels;
  public UILabel[] summaryOilLabels;
  public UILabel[] failureLabels;
  public UILabel[] progressLabels;
  public UILabel[] rewardLabels;
  public UILabel[] claimLabels;
  public UILabel[] claimOilLabels;
  public UILabel[] dismissLabels;

  /// <summary>
  /// Only one claim variant per slot is ever visible. UpdateClaimButton picks it by
  /// Util.ShouldShowOil and forces the other one off.
  /// </summary>
  public GameObject[] claimButtons;
  public GameObject[] claimButtonsOil;
  public GameObject[] dismissButtons;
  /// <summary>
  /// These buttons claim a reward with no sound, lock or effect. UpdateUI only ever hides them, in
  /// the empty-slot loop.
  /// </summary>
  public GameObject[] cheatButtons;

  /// <summary>
  /// Set at the end of _Init; UpdateUI does nothing while this is false.
  /// </summary>
  private bool m_isInitialized;
  /// <summary>
  /// Set by Init and cleared only by CancelInitializing, so it stays true after initialization
  /// finishes.
  /// </summary>
  private bool m_isInitializing;
  /// <summary>
  /// Cleared by LockDuringAnimation and restored by AllowClose; CanClose returns this value.
  /// </summary>
  private bool m_allowClose = true;
  /// <summary>
  /// Records a RequestClose made while closing is blocked; AllowClose acts on it and then resets
  /// it.
  /// </summary>
  private bool m_requestedClose;
  public GameObject[] shareButtons;

  /// <summary>
  /// Handlers are attached with +=, so every run of this coroutine adds another set of handlers to
  /// the same buttons.
  /// </summary>
  private IEnumerator _Init()
  {
    // Yields once per frame until the quest manager exists, because every handler and UpdateUI
    // read QuestMgr.instance.
    while (QuestMgr.instance == null)
      yield return 0;
    title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_goals");
    claimLabels[0].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_claim");
    claimLabels[1].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_claim");
    claimLabels[2].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_claim");
    claimOilLabels[0].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_claim");
    claimOilLabels[1].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_claim");
    claimOilLabels[2].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_claim");
    dismissLabels[0].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_dismiss");
    dismissLabels[1].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_dismiss");
    dismissLabels[2].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_dismiss");
    // UpdateUI re-enables a dismiss button only for a timed quest that expired unfinished.
    dismissButtons[0].SetActive(false);
    dismissButtons[1].SetActive(false);
    dismissButtons[2].SetActive(false);
    UIEventListener.Get(claimButtons[0]).onClick += delegate(GameObject go)
    {
      this.ClaimQuest(0);
    };
    UIEventListener.Get(claimButtonsOil[0]).onClick += delegate(GameObject go)
    {
      this.ClaimQuest(0);
    };
    // The quest is dismissed only when its time is up and it was not completed in time, which is
    // the same condition UpdateUI uses to show this button. The lock is applied whenever the slot
    // holds a quest, and the effect path is sent even when the slot is empty.
    UIEventListener.Get(dismissButtons[0]).onClick += delegate(GameObject go)
    {
      if (QuestMgr.instance.GetCurrentQuests().Count > 0)
      {
        Quest quest = QuestMgr.instance.GetCurrentQuests()[0];
        if (quest.GetTimeRemaining() <= 0.0 && !quest.WasCompletedInTime())
        {
          QuestMgr.instance.DismissQuest(quest.config.name);
          AudioMgr.Play(TagEnum.ui_claim_quest);
        }
        this.LockDuringAnimation();
      }
      this.UpdateUI();
      HudWinController hudWinController = Object.FindObjectOfType<HudWinController>();
      Vector3[] effectPath = new Vector3[3];
      Vector3 position = this.dismissButtons[0].transform.position;
      // The effect ends at the gems icon, a sibling of the first HudWinController's
      // addCrownsButton. Unlike ClaimQuest, this end point is not offset by effectEndPosDelta.
      Vector3 onScreenPosition = hudWinController.addCrownsButton.transform.parent.FindChild("Icon - Gems").position;
      // The midpoint takes the button's x scaled by positionRateX and the icon's y scaled by
      // positionRateY. For example, a button at x=4 with rate 0.5 gives mid x=2.
      effectPath[1] = new Vector3(position.x * Main.GetInstance().positionRateX, onScreenPosition.y * Main.GetInstance().positionRateY, onScreenPosition.z);
      effectPath[2] = onScreenPosition;
      effectPath[0] = position;
      WinMgr.GetInstance().GetEffectObj(effectPath);
    };
    UIEventListener.Get(claimButtons[1]).onClick += delegate(GameObject go)
    {
      this.ClaimQuest(1);
    };
    UIEventListener.Get(claimButtonsOil[1]).onClick += delegate(GameObject go)
    {
      this.ClaimQuest(1);
    };
    // Same as slot 0's dismiss handler, but it needs at least two quests and uses index 1.
    UIEventListener.Get(dismissButtons[1]).onClick += delegate(GameObject go)
    {
      if (QuestMgr.instance.GetCurrentQuests().Count > 1)
      {
        Quest quest = QuestMgr.instance.GetCurrentQuests()[1];
        if (quest.GetTimeRemaining() <= 0.0 && !quest.WasCompletedInTime())
        {
          QuestMgr.instance.DismissQuest(quest.config.name);
          AudioMgr.Play(TagEnum.ui_claim_quest);
        }
        this.LockDuringAnimation();
      }
      this.UpdateUI();
      HudWinController hudWinController = Object.FindObjectOfType<HudWinController>();
      Vector3[] effectPath = new Vector3[3];
      Vector3 position = this.dismissButtons[1].transform.position;
      Vector3 onScreenPosition = hudWinController.addCrownsButton.transform.parent.FindChild("Icon - Gems").position;
      effectPath[1] = new Vector3(position.x * Main.GetInstance().positionRateX, onScreenPosition.y * Main.GetInstance().positionRateY, onScreenPosition.z);
      effectPath[2] = onScreenPosition;
      effectPath[0] = position;
      WinMgr.GetInstance().GetEffectObj(effectPath);
    };
    UIEventListener.Get(claimButtons[2]).onClick += delegate(GameObject go)
    {
      this.ClaimQuest(2);
    };
    UIEventListener.Get(claimButtonsOil[2]).onClick += delegate(GameObject go)
    {
      this.ClaimQuest(2);
    };
    // Same as slot 0's dismiss handler, but it needs at least three quests and uses index 2.
    UIEventListener.Get(dismissButtons[2]).onClick += delegate(GameObject go)
    {
      if (QuestMgr.instance.GetCurrentQuests().Count > 2)
      {
        Quest quest = QuestMgr.instance.GetCurrentQuests()[2];
        if (quest.GetTimeRemaining() <= 0.0 && !quest.WasCompletedInTime())
        {
          QuestMgr.instance.DismissQuest(quest.config.name);
          AudioMgr.Play(TagEnum.ui_claim_quest);
        }
        this.LockDuringAnimation();
      }
      this.UpdateUI();
      HudWinController hudWinController = Object.FindObjectOfType<HudWinController>();
      Vector3[] effectPath = new Vector3[3];
      Vector3 position = this.dismissButtons[2].transform.position;
      Vector3 onScreenPosition = hudWinController.addCrownsButton.transform.parent.FindChild("Icon - Gems").position;
      effectPath[1] = new Vector3(position.x * Main.GetInstance().positionRateX, onScreenPosition.y * Main.GetInstance().positionRateY, onScreenPosition.z);
      effectPath[2] = onScreenPosition;
      effectPath[0] = position;
      WinMgr.GetInstance().GetEffectObj(effectPath);
    };
    // Claims slot 0's reward straight away if a quest exists, then refreshes the panel.
    UIEventListener.Get(cheatButtons[0]).onClick += delegate(GameObject go)
    {
      if (QuestMgr.instance.GetCurrentQuests().Count > 0)
      {
        Quest quest = QuestMgr.instance.GetCurrentQuests()[0];
        QuestMgr.instance.ClaimReward(quest.config.name);
      }
      this.UpdateUI();
    };
    UIEventListener.Get(cheatButtons[1]).onClick += delegate(GameObject go)
    {
      if (QuestMgr.instance.GetCurrentQuests().Count > 1)
      {
        Quest quest = QuestMgr.instance.GetCurrentQuests()[1];
        QuestMgr.instance.ClaimReward(quest.config.name);
      }
      this.UpdateUI();
    };
    UIEventListener.Get(cheatButtons[2]).onClick += delegate(GameObject go)
    {
      if (QuestMgr.instance.GetCurrentQuests().Count > 2)
      {
        Quest quest = QuestMgr.instance.GetCurrentQuests()[2];
        QuestMgr.instance.ClaimReward(quest.config.name);
      }
      this.UpdateUI();
    };
    // Each share button passes its own slot index to ShareGameToFaceBook.
    UIEventListener.Get(shareButtons[0]).onClick += delegate(GameObject go)
    {
      this.ShareGameToFaceBook(0);
    };
    UIEventListener.Get(shareButtons[1]).onClick += delegate(GameObject go)
    {
      this.ShareGameToFaceBook(1);
    };
    UIEventListener.Get(shareButtons[2]).onClick += delegate(GameObject go)
    {
      this.ShareGameToFaceBook(2);
    };
    // The flag is set before UpdateUI is called, otherwise UpdateUI's guard would skip this first
    // refresh.
    m_isInitialized = true;
    UpdateUI();
    yield return 0;
  }

  /// <summary>
  /// The claim runs only when the slot holds a quest; it claims by config name, plays the claim
  /// sound and blocks closing. UpdateUI runs in every case.
  /// </summary>
  private void ClaimQuest(int index)
  {
    if ((QuestMgr.instance.GetCurrentQuests().Count > index))
    {
      Quest quest = QuestMgr.instance.GetCurrentQuests()[index];
      QuestMgr.instance.ClaimReward(quest.config.name);
      AudioMgr.Play(TagEnum.ui_claim_quest);
      LockDuringAnimation();
      Vector3[] seq = new Vector3[3];
      // The effect always starts at the oil variant's position, even when the regular claim button
      // was clicked.
      seq[0] = this.claimButtonsOil[index].transform.position;
      // The end point is the gems icon minus effectEndPosDelta. It must be set before seq[1],
      // which reads seq[2].
      seq[2] = Object.FindObjectOfType<HudWinController>().addCrownsButton.transform.parent.FindChild("Icon - Gems").position - Main.GetInstance().effectEndPosDelta;
      // The midpoint x comes from the start point and y from the end point. For example, start
      // x=10 with rate 0.8 gives x=8, and end y=5 with rate 1 gives y=5; z is taken from the end
      // point.
      seq[1] = new Vector3(seq[0].x * Main.GetInstance().positionRateX, seq[2].y * Main.GetInstance().positionRateY, seq[2].z);
      WinMgr.GetInstance().GetEffectObj(seq);
    }
    UpdateUI();
  }

  /// <summary>
  /// Shares the slot's quest through the SDK singleton using the quest's config name. The callback
  /// keeps the quest it captured, so it acts on that quest even if the list has changed by the time
  /// the callback fires.
  /// </summary>
  private void ShareGameToFaceBook(int index)
  {
    // A slot beyond the current quest count is ignored.
    if (QuestMgr.instance.GetCurrentQuests().Count <= index)
      return;
    Quest quest = QuestMgr.instance.GetCurrentQuests()[index];
    if (quest != null)
    {
      SingletonMono<SDK>.Instance.facebookShare(quest.config.name.ToString(), delegate (bool success) {
        if (success)
        {
          // On success the quest is marked with ShareQuest(1) and the player state is saved before
          // the panel is redrawn.
          quest.ShareQuest(1);
          Main.GetInstance().SavePlayerState();
          UpdateUI();
        }
        else
        {
          GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("share_fail"));
        }
      });
    }
  }

  /// <summary>
  /// The coroutine runs on Main, so it does not depend on this window's GameObject being active.
  /// </summary>
  public void Init()
  {
    m_isInitializing = true;
    Main.GetInstance().StartCoroutine(_Init());
  }

  public bool IsInitialized()
  {
    return m_isInitialized;
  }

  public bool IsInitializing()
  {
    return m_isInitializing;
  }

  /// <summary>
  /// AllowClose is queued through Util.WaitSeconds with a 0-second wait. Until it runs, CanClose
  /// returns false and a RequestClose is held back.
  /// </summary>
  private void LockDuringAnimation()
  {
    m_allowClose = false;
    Util.WaitSeconds(0f, delegate
    {
      this.AllowClose();
    });
  }

  /// <summary>
  /// Besides unregistering the window, this also refreshes laypWin when the window is hidden.
  /// </summary>
  private void OnDisable()
  {
    WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    WinMgr.GetInstance().laypWin.UpdateUI();
  }

  private void OnEnable()
  {
    WinMgr.GetInstance().AddOpenedWindow(this.gameObject);
  }

  public void RequestClose()
  {
    m_requestedClose = true;
  }

  /// <summary>
  /// For example, with ShouldShowOil true and state true, the oil button shows and the regular one
  /// is hidden. With state false, both are hidden.
  /// </summary>
  private void UpdateClaimButton(int index, bool state)
  {
    if (Util.ShouldShowOil())
    {
      claimButtons[index].SetActive(false);
      claimButtonsOil[index].SetActive(state);
    }
    else
    {
      claimButtonsOil[index].SetActive(false);
      claimButtons[index].SetActive(state);
    }
  }

  public void UpdateUI()
  {
    if (!m_isInitialized || !GlobalVars.isWorldFinishedPopulating)
      return;
    // laypWin is refreshed before the activeSelf check, so it updates even when this window is
    // hidden.
    WinMgr.GetInstance().laypWin.UpdateUI();
    if (!gameObject.activeSelf)
      return;
    List<Quest> quests = QuestMgr.instance.GetCurrentQuests();
    int questCount = 0;
    // When quests are inactive, the per-quest pass is skipped and questCount stays 0.
    if (QuestMgr.instance.AreQuestsActive())
    {
      for (int index = 0; index < quests.Count; ++index)
      {
        // Counts every quest, even those beyond the label slots, so questCount marks where empty slots
        // begin.
        ++questCount;
        // Quests past the last title slot are counted but not drawn. The other arrays are indexed
        // with the same index, so they need at least as many entries as titleLabels.
        if (index < titleLabels.Length)
        {
          Quest quest = quests[index];
          titleLabels[index].text = quest.config.GetDisplayName();
          bodyLabels[index].alignment = NGUIText.Alignment.Left;
          bodyLabels[index].text = quest.GetDescription() + " ";
          // Rewards are written into the body text instead, and this label is cleared.
          rewardLabels[index].text = string.Empty;
          summaryLabels[index].text = quest.GetSummary();
          summaryOilLabels[index].text = quest.GetSummary();
          // Set only for a timed quest whose time is up and that was not completed in time. It
          // takes precedence over claimable and shareable below.
          bool expiredUnfinished = false;
          // XP rewards are skipped. Timed quests get a line break before each remaining reward. An
          // amount of 3 or less is drawn as repeated icons, so 2 gives two icons; a larger amount,
          // such as 50, gives one icon followed by a gold "50".
          foreach (DeltaConfig reward in quest.config.rewards)
          {
            if (reward.tag != TagEnum.XP)
            {
              if (quest.GetCategory() == TagEnum.timed_quest)
              {
                UILabel bodyLabel = bodyLabels[index];
                bodyLabel.text = bodyLabel.text + "\n";
              }
              if (reward.GetAmount() <= 3)
              {
                for (int iconIndex = 0; iconIndex < reward.GetAmount(); ++iconIndex)
                  bodyLabels[index].text += UIMarkup.GetResourceTextIcon(reward.tag);
              }
              else
              {
                UILabel bodyLabel = bodyLabels[index];
                bodyLabel.text = bodyLabel.text + UIMarkup.GetResourceTextIcon(reward.tag) + UIMarkup.goldColor + reward.GetAmount().ToString();
              }
            }
          }
          if (quest.GetCategory() == TagEnum.timed_quest)
          {
            double timeRemaining = quest.GetTimeRemaining();
            // A quest whose time is up but was completed in time gets neither failure text nor a
            // countdown.
            if (timeRemaining <= 0.0)
            {
              if (!quest.WasCompletedInTime())
              {
                failureLabels[index].text = quest.GetFailed();
                expiredUnfinished = true;
              }
            }
            else
            {
              UILabel bodyLabel = bodyLabels[index];
              // When time remains, the localized "ends in" format text with the formatted time is
              // appended in the timed-quest blue.
              bodyLabel.text = bodyLabel.text + " " + UIMarkup.timedquestblueColor + string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("timed_quest_ends_in"), UIMarkup.GetTimeString(timeRemaining));
            }
          }
          // The branches below are checked in order: expired, claimable, shareable, then in
          // progress.
          progressLabels[index].gameObject.SetActive(true);
          if (expiredUnfinished)
          {
            shareButtons[index].gameObject.SetActive(false);
            titleLabels[index].gameObject.SetActive(true);
            UpdateClaimButton(index, false);
            dismissButtons[index].SetActive(true);
            dismissLabels[index].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_dismiss");
            // An expired quest hides its body and shows "expired" in red, with only the dismiss
            // button offered.
            bodyLabels[index].gameObject.SetActive(false);
            progressLabels[index].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_expired");
            progressLabels[index].color = new Color(0.96f, 0.35f, 0.25f, 1f);
          }
          else if (quest.CanClaimReward())
          {
            shareButtons[index].gameObject.SetActive(false);
            titleLabels[index].gameObject.SetActive(true);
            UpdateClaimButton(index, true);
            dismissButtons[index].SetActive(false);
            // A claimable quest hides its body and shows "complete" in green next to the claim
            // button.
            bodyLabels[index].gameObject.SetActive(false);
            progressLabels[index].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_complete");
            progressLabels[index].color = new Color(0.36f, 0.96f, 0.36f, 1f);
          }
          else if (quest.CanShowShareBtn())
          {
            shareButtons[index].gameObject.SetActive(true);
            UpdateClaimButton(index, false);
            dismissButtons[index].SetActive(false);
            titleLabels[index].gameObject.SetActive(true);
            bodyLabels[index].gameObject.SetActive(true);
            // Progress is capped at the total, so current 120 of total 100 reads "100 / 100".
            progressLabels[index].text = NumericFormatter.ToDelimitedString(quest.GetCurrentAmount() >= quest.GetTotalAmount() ? quest.GetTotalAmount() : quest.GetCurrentAmount()) + " / " + NumericFormatter.ToDelimitedString(quest.GetTotalAmount());
            progressLabels[index].color = new Color(1f, 0.8f, 0f, 1f);  
          }
          else
          {
            shareButtons[index].gameObject.SetActive(false);
            UpdateClaimButton(index, false);
            dismissButtons[index].SetActive(false);
            titleLabels[index].gameObject.SetActive(true);
            bodyLabels[index].gameObject.SetActive(true);
            progressLabels[index].text = NumericFormatter.ToDelimitedString(quest.GetCurrentAmount() >= quest.GetTotalAmount() ? quest.GetTotalAmount() : quest.GetCurrentAmount()) + " / " + NumericFormatter.ToDelimitedString(quest.GetTotalAmount());
            progressLabels[index].color = new Color(1f, 0.8f, 0f, 1f);
          }
        }
      }
    }
    // Slots past the last quest are hidden; the first of them shows the coming-soon text, the rest
    // are blank. With quests inactive, questCount stays 0 and all slots take this path.
    for (int index = questCount; index < titleLabels.GetLength(0); ++index)
    {
      titleLabels[index].gameObject.SetActive(false);
      if ((index == questCount))
      {
        bodyLabels[index].gameObject.SetActive(true);
        bodyLabels[index].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_coming_soon_body");
        bodyLabels[index].alignment = NGUIText.Alignment.Center;
      }
      else
      {
        bodyLabels[index].gameObject.SetActive(false);
      }
      rewardLabels[index].gameObject.SetActive(false);
      progressLabels[index].gameObject.SetActive(false);
      UpdateClaimButton(index, false);
      shareButtons[index].gameObject.SetActive(false);
      // Empty slots also hide the reward label, the progress label, claim, share and cheat
      // buttons.
      cheatButtons[index].SetActive(false);
    }
  }

  /// <summary>
  /// Reopens closing and carries out any deferred close request. The request is then cleared, so it
  /// runs only once.
  /// </summary>
  public void AllowClose()
  {
    m_allowClose = true;
    if (!m_requestedClose)
      return;
    WinMgr.GetInstance().HideQuestWin();
    m_requestedClose = false;
  }

  /// <summary>
  /// Only the flag is cleared here. A coroutine already started by Init keeps running and will
  /// still set m_isInitialized.
  /// </summary>
  public void CancelInitializing()
  {
    m_isInitializing = false;
  }

  public bool CanClose()
  {
    return m_allowClose;
  }
}
