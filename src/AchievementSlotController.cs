/*
 * Drives one achievement card in the UI. init binds an Achievement, fills the localized fixed
 * labels and the title, then calls UpdateUI, which redraws stars, rewards, progress and claim
 * state from the current tier. FlipCard attaches a click handler to each of the two claim buttons.
 * A click claims the current tier, redraws the card, saves player state and starts a reward effect
 * toward the gems icon. ShowClaimButton uses Util.ShouldShowOil to pick which button is visible,
 * and the two handlers differ only in their start position.
 */
using System;
using UnityEngine;

public class AchievementSlotController : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descLabel;
    public GameObject m_progressBar;

    public UILabel[] rewardLabels;
    public UISprite rewardBackSprite;
    public UILabel completeLabel;
    public UILabel rewardTitleLabel;
    public UILabel claimLabel;
    public UILabel claimOilLabel;

    public UISprite[] starSprites;

    public GameObject claimButton;
    public GameObject claimOilButton;

    // data
    Achievement m_achievement;
    /// <summary>
    /// Only init and Reset set this. The UI methods below read it without a null check, so init
    /// must run before them.
    /// </summary>
    public Achievement Achievement
    {
        get { return m_achievement; }
        private set { m_achievement = value; }
    }

    public void Reset()
    {
        Achievement = null;
    }

    public bool IsDataNull()
    {
        return m_achievement == null;
    }

    public void FlipCard()
    {
        UIEventListener.Get(claimButton).onClick += (GameObject go) =>
        {
            AudioMgr.Play(TagEnum.ui_claim_achievement);
            DBG.AddEventHistory("claim_achievement");

            // ClaimReward marks the tier claimed and pays out before the redraw and the save, so
            // the saved state already includes the claim.
            m_achievement.GetCurrentTier().ClaimReward();
            UpdateUI();
            Main.GetInstance().SavePlayerState();

            // [0] is the button and [2] is the gems icon shifted by effectEndPosDelta. [1] is
            // filled last because it takes its y and z from [2]: its x is the start x times
            // positionRateX, and its y is the end y times positionRateY. With both rates at 1, a
            // start of (2,0) and an end of (5,4) give (2,4).
            Vector3[] controlPosition = new Vector3[3];
            controlPosition[0] = claimButton.transform.position;
            controlPosition[2] = UnityEngine.Object.FindObjectOfType<HudWinController>().addCrownsButton.transform.parent.FindChild("Icon - Gems").position
                - Main.GetInstance().effectEndPosDelta;
            controlPosition[1] = new Vector3(controlPosition[0].x * Main.GetInstance().positionRateX, controlPosition[2].y * Main.GetInstance().positionRateY, controlPosition[2].z);
            WinMgr.GetInstance().GetEffectObj(controlPosition);
        };
        UIEventListener.Get(claimOilButton).onClick += (GameObject go) =>
        {
            AudioMgr.Play(TagEnum.ui_claim_achievement);
            DBG.AddEventHistory("claim_achievement");

            m_achievement.GetCurrentTier().ClaimReward();
            UpdateUI();
            Main.GetInstance().SavePlayerState();

            Vector3[] controlPosition = new Vector3[3];
            controlPosition[0] = claimOilButton.transform.position;
            controlPosition[2] = UnityEngine.Object.FindObjectOfType<HudWinController>().addCrownsButton.transform.parent.FindChild("Icon - Gems").position
                - Main.GetInstance().effectEndPosDelta;
            controlPosition[1] = new Vector3(controlPosition[0].x * Main.GetInstance().positionRateX, controlPosition[2].y * Main.GetInstance().positionRateY, controlPosition[2].z);
            WinMgr.GetInstance().GetEffectObj(controlPosition);
        };
    }

    void HideClaimButton()
    {
        claimButton.SetActive(false);
        claimOilButton.SetActive(false);
    }

    public void init(Achievement ach)
    {
        Achievement = ach;
        completeLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("achievement_completed_label");
        rewardTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("achievement_reward_label");
        claimLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("achievement_claim_label");
        claimOilLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("achievement_claim_label");

        titleLabel.text = ach.GetDisplayTitle();

        UpdateUI();
    }

    void ShowClaimButton()
    {
        if (Util.ShouldShowOil())
        {
            claimButton.SetActive(false);
            claimOilButton.SetActive(true);
        }
        else
        {
            claimButton.SetActive(true);
            claimOilButton.SetActive(false);
        }
    }

    public void UpdateProgressBar()
    {
        string progressDisplay = NumericFormatter.ToDelimitedString(Achievement.GetCurrentTier().GetCurrentAmount()) + "/" + NumericFormatter.ToDelimitedString(Achievement.GetCurrentTier().GetTotalAmount());
        m_progressBar.transform.FindChild("ProgressLabel").GetComponent<UILabel>().text = progressDisplay;
        // The cast makes this a float division. A tier at 40 of 100 shows 40/100 on the label and
        // 0.4 on the slider, and a total of zero yields NaN instead of an exception.
        m_progressBar.GetComponent<UISlider>().value = Achievement.GetCurrentTier().GetCurrentAmount() / (float)Achievement.GetCurrentTier().GetTotalAmount();
    }

    public void UpdateUI()
    {
        descLabel.text = Achievement.GetCurrentTier().GetDescription();

        int numCompleted = Achievement.GetNumTiersCompleted();
        // Shows one star per completed tier. With two tiers done, stars 0 and 1 show and star 2 is
        // hidden.
        for (int i = 0; i < 3; i++)
        {
            if (i < numCompleted)
            {
                starSprites[i].gameObject.SetActive(true);
            }
            else
            {
                starSprites[i].gameObject.SetActive(false);
            }
        }

        // The reward section stays up while a tier is unfinished or the current tier still has an
        // unclaimed reward. The card switches to the completed state only when all three tiers are
        // done and nothing is left to claim.
        if (numCompleted < 3 || Achievement.GetCurrentTier().CanClaimReward())
        {
            int index = 0;
            // Fills one label per reward in order, so rewardLabels needs at least as many entries
            // as the tier has rewards. Labels past the reward count keep their previous state.
            foreach (DeltaConfig reward in Achievement.GetCurrentTier().GetRewards())
            {
                rewardLabels[index].text = NumericFormatter.ToDelimitedString(reward.GetAmount()) + UIMarkup.GetResourceTextIcon(reward.tag);
                rewardLabels[index].gameObject.SetActive(true);
                index++;
            }

            if (Achievement.GetCurrentTier().CanClaimReward())
            {
                m_progressBar.SetActive(false);
                ShowClaimButton();
            }
            else
            {
                HideClaimButton();
                if (!m_progressBar.activeSelf)
                {
                    m_progressBar.SetActive(true);
                }
                UpdateProgressBar();
            }

            rewardBackSprite.gameObject.SetActive(true);
            rewardTitleLabel.gameObject.SetActive(true);
            completeLabel.gameObject.SetActive(false);
        }
        else
        {
            foreach (UILabel label in rewardLabels)
            {
                label.gameObject.SetActive(false);
            }

            HideClaimButton();
            m_progressBar.SetActive(false);
            completeLabel.gameObject.SetActive(true);
            rewardTitleLabel.gameObject.SetActive(false);
            rewardBackSprite.gameObject.SetActive(false);
        }
    }
}
