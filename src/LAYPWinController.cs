using XLua;
using System.Collections.Generic;
using UnityEngine;

[Hotfix]
public class LAYPWinController : MonoBehaviour
{
    private const float ANIMATION_INTERVAL = 10f;
    [HideInInspector]
    public bool IsAchievementPingEnabled;
    private bool isQuestPingEnabled;
    private int m_unseenClanChatMessageCount;
    private double previousAchievementPingFireTime;
    private double previousQuestPingFireTime;
    [SerializeField]
    private GameObject achievementsButton;
    [SerializeField]
    private GameObject chatButton;
    [SerializeField]
    private UILabel chatNotifLabel;
    [SerializeField]
    private GameObject chatNotifSprite;
    [SerializeField]
    private GameObject questButton;
    [SerializeField]
    private ParticleSystem achievementPingParticleSystem;
    [SerializeField]
    private ParticleSystem questCyclePingParticleSystem;
    [SerializeField]
    private ParticleSystem questPingParticleSystem;
    [SerializeField]
    private GameObject questEntry;
    private UIPanel questEntryPanel;
    private UISprite questBtnLabelBg;
    private UILabel questBtnLabel;
    private UILabel questBtnNum;
    private UILabel questClaim;
    private UISprite questClaimBg;

    public void CancelInitializing()
    {
        IsInitializing = false;
    }

    public void InitUnseenClanMessageCount()
    {
        m_unseenClanChatMessageCount = 0;
    }

    public void HideAndResetUnseenClanChatNotifcation()
    {
        m_unseenClanChatMessageCount = 0;
        chatNotifSprite.SetActive(false);
        chatNotifLabel.gameObject.SetActive(false);
    }

    public void IncrementUnseenClanMessageCount()
    {
        m_unseenClanChatMessageCount++;
        chatNotifSprite.SetActive(true);
        chatNotifLabel.gameObject.SetActive(true);
        chatNotifLabel.text = m_unseenClanChatMessageCount.ToString();
    }

    public void Init()
    {
        questBtnLabelBg = questEntry.transform.FindChild("QuestBg").GetComponent<UISprite>();
        questBtnLabel = questEntry.transform.FindChild("QuestTitle").GetComponent<UILabel>();
        questBtnNum = questEntry.transform.FindChild("QuestNeedNum").GetComponent<UILabel>();
        questClaimBg = questEntry.transform.FindChild("QuestBgClaim").GetComponent<UISprite>();
        questClaim = questClaimBg.transform.FindChild("QuestClaim").GetComponent<UILabel>();
        questEntryPanel = questEntry.GetComponent<UIPanel>();
        questEntryPanel.alpha = 0f;
        IsInitializing = true;
        Main.GetInstance().StartCoroutine(InitInternal());
    }

    public void InitEventButton()
    {
        UpdateUI();
    }

    private System.Collections.IEnumerator InitInternal()
    {
        while (QuestMgr.instance == null)
        {
            yield return null;
        }
        UIEventListener.Get(achievementsButton.gameObject).onClick += delegate (GameObject param0)
        {
            DBG.AddEventHistory("layp_achieve_click");
            WinMgr.GetInstance().ToggleAchievementWin();
        };
        UIEventListener.Get(questButton.gameObject).onClick += delegate (GameObject param0)
        {
            DBG.AddEventHistory("layp_quest_click");
            WinMgr.GetInstance().ToggleQuestWin();
        };
        UIEventListener.Get(chatButton.gameObject).onClick += delegate (GameObject param0)
        {
            DBG.AddEventHistory("layp_chat_click");
            WinMgr.GetInstance().ShowChatWin(true);
        };
        UIEventListener.Get(questEntry).onClick += delegate (GameObject param0)
        {
            DBG.AddEventHistory("layp_quest_click");
            WinMgr.GetInstance().ToggleQuestWin();
        };
        IsInitialized = true;
        UpdateUI();

    }

    private void Update()
    {
        if (IsInitialized)
        {
            double unwarpedTime = Main.getUnwarpedTime();
            if (IsQuestPingEnabled && unwarpedTime - previousQuestPingFireTime >= 5.0)
            {
                questCyclePingParticleSystem.Play();
                AudioMgr.Play(TagEnum.quest_claimable);
                previousQuestPingFireTime = unwarpedTime;
            }
            if (IsAchievementPingEnabled && unwarpedTime - previousAchievementPingFireTime >= 5.0)
            {
                achievementPingParticleSystem.Play();
                AudioMgr.Play(TagEnum.achievement_claimable);
                previousAchievementPingFireTime = unwarpedTime;
            }
        }
    }

    private void ShowQuestEntry(int idx, bool bo)
    {
        if (idx > 2 || idx<0)
        {
            return;
        }
        questBtnLabel.text = QuestMgr.instance.GetCurrentQuests()[idx].config.GetDisplayName();
        questBtnNum.text = "( " + NumericFormatter.ToDelimitedString(QuestMgr.instance.GetCurrentQuests()[idx].GetCurrentAmount() >= QuestMgr.instance.GetCurrentQuests()[idx].GetTotalAmount() ? QuestMgr.instance.GetCurrentQuests()[idx].GetTotalAmount() : QuestMgr.instance.GetCurrentQuests()[idx].GetCurrentAmount()) + " / " + NumericFormatter.ToDelimitedString(QuestMgr.instance.GetCurrentQuests()[idx].GetTotalAmount()) + " )";
        questBtnLabelBg.alpha = bo ? 1 : 0;
        questClaimBg.alpha = bo ? 0 : 1;
        questEntry.GetComponent<BoxCollider>().center = new Vector3(370, bo ? -25 : -70, 0);
        questEntry.GetComponent<BoxCollider>().size = new Vector3(530, bo ? 100 : 170, 0);
    }

    public void UpdateUI()
    {
        if (IsInitialized)
        {
            if (QuestMgr.instance.AreQuestsActive() || !Main.GetInstance().pm.IsInFTUE())
            {
                questButton.SetActive(true);
            }
            else
            {
                if (WinMgr.GetInstance().questWin.gameObject.activeSelf)
                {
                    WinMgr.GetInstance().HideQuestWin();
                }
                questButton.SetActive(false);
            }
            if (QuestMgr.instance.CanClaimReward() || QuestMgr.instance.HasExpiredQuest())
            {
                if (!RailsMgr.Instance.IsWantingUserAttention())
                {
                    IsQuestPingEnabled = true;
                }
                else
                {
                    IsQuestPingEnabled = false;
                }
            }
            else
            {
                IsQuestPingEnabled = false;
            }
            if (Main.GetInstance().pm.GetAge() >= 4 || AchievementMgr.instance.GetNumCompleted() > 0)
            {
                achievementsButton.SetActive(true);
            }
            else
            {
                achievementsButton.SetActive(false);
            }
            if (achievementsButton.activeSelf)
            {
                IsAchievementPingEnabled = AchievementMgr.instance.AchievementReadyToBeClaimed();
            }
            if (QuestMgr.instance.AreQuestsActive() && Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) == 1)
            {
                if (questEntryPanel != null)
                {
                    if (HideQuestEntry)
                    {
                        if (questEntryPanel.alpha != 0f)
                        {
                            questEntryPanel.alpha = 0f;
                            questEntry.GetComponent<BoxCollider>().enabled = false;
                        }
                    }
                    else if (questEntryPanel.alpha != 1f)
                    {
                        questEntryPanel.alpha = 1f;
                        questEntry.GetComponent<BoxCollider>().enabled = true;
                    }
                }
                if (QuestMgr.instance.CanClaimReward())
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (QuestMgr.instance.GetCurrentQuests()[i].CanClaimReward())
                        {
                            questClaim.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("quest_claim");
                            ShowQuestEntry(i, false);
                            break;
                        }
                    }
                }
                else
                {
                    int n = Random.Range(0, 1);
                    ShowQuestEntry(n, true);
                }
            }
        }
    }

    public bool IsInitialized
    {
        get;
        private set;
    }

    public bool IsInitializing
    {
        get;
        private set;
    }

    [HideInInspector]
    public bool IsQuestPingEnabled
    {
        get
        {
            return this.isQuestPingEnabled;
        }
        set
        {
            if (!this.IsQuestPingEnabled || !value)
            {
                this.isQuestPingEnabled = value;
                if (this.isQuestPingEnabled)
                {
                    AudioMgr.Play(TagEnum.quest_claimable);
                    this.questPingParticleSystem.Play();
                    this.previousQuestPingFireTime = Main.getUnwarpedTime();
                }
            }
        }
    }

    public bool HideQuestEntry
    {
        get;
        set;
    }
}
