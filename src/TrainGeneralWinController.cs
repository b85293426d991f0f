/*
 * Drives the castle's general-training window: it builds one slot per troop type the castle
 * offers, shows the generals that are currently active in a side panel, and lets the player
 * deactivate generals or pay gems to skip training or cooldown. Init must run first to hide the
 * slot template and wire the deactivate button. SetCastle then binds a castle and creates the
 * slots from the template on its first call only. Update polls the active-general count to trigger
 * UpdateUI, and FixedUpdate refreshes every slot's progress bar. The finish and cancel paths act
 * on the slot held in selectedSlot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BgAnalysis;


public class TrainGeneralWinController : MonoBehaviour
{
    public GameObject generalGrid;
    public GameObject generalSlot;
    public GameObject dragWin;
    public GameObject sideWin;

    /// <summary>
    /// Parallel arrays indexed by a general's position in m_generals, so each must hold at least as
    /// many entries as the castle can have active generals.
    /// </summary>
    public GameObject[] activeGeneralSlot;
    public UILabel[] generalNameLabel;
    public UILabel[] generalLevelLabel;
    public UILabel[] generalDescriptionLabel;
    public UISprite[] activeGeneralSprite;

    public KeyValuePairListController generalStatListController;

    public UILabel titleLabel;
    public UILabel subTitleLabel;
    public UILabel bodyLabel;
    public UILabel deactivateLabel;
    public GameObject deactivateButton;
    public GameObject defendCheckbox;
    public GameObject defendSprite;
    public UILabel defendLabel;

    public GameObject displayTroopsWin;
    public GameObject tweenContainer;
    /// <summary>
    /// Filled in Init in component order; index 0 is used by SlideRightOn, 1 by SlideRightOff, 2 by
    /// SlideLeftOn and 3 by SlideLeftOff.
    /// </summary>
    private TweenPosition[] tweens;

    /// <summary>
    /// Starts empty so that Update, which compares its count with m_generalCount (also 0), does not
    /// call UpdateUI before SetCastle has set m_castle.
    /// </summary>
    private List<TagEnum> m_generals = new List<TagEnum>();
    private int m_generalCount;
    private List<TrainGeneralSlotController> m_slotControllers = new List<TrainGeneralSlotController>();
    public TrainGeneralSlotController selectedSlot;
    private EntityController m_castle;

    /// <summary>
    /// Set on the first SetCastle so the slot objects are created from the template once and are
    /// rebound on later calls.
    /// </summary>
    private bool m_init;
    private double m_remainingtime;

    /// <summary>
    /// Refunds the full build cost of the selected general at its current upgrade level and logs
    /// the refund. It then removes that general from the castle's production queue and saves the
    /// player state.
    /// </summary>
    private void CancelTrain()
    {
        int level = TroopConfig.GetUpgradeLevel(selectedSlot.m_general);
        TagEnum costType = TroopConfig.GetBuildCostType(selectedSlot.m_general, level);
        int costAmount = TroopConfig.GetBuildCostAmount(selectedSlot.m_general, level);

        int totalValue = m_castle.pm.GetTotalStat(costType);
        int maxStat = m_castle.pm.GetTotalMaxStat(costType);
        Analytics.Platform.EarnEvent("cancel", "train_general", string.Empty, costType, costAmount, costAmount, 0, 0, Tag.GetStringFromTag(selectedSlot.m_general), level, 0, 1, totalValue, maxStat);

        Main.GetInstance().pm.SimAdd(costType, costAmount);
        BackgroundAnalysis.StatisticsResourcesAdd(costType, costAmount, ChangeReason.CANCEL);

        m_castle.DequeueTroopProduction(selectedSlot.m_general);

        Main.GetInstance().SavePlayerState();
    }

    /// <summary>
    /// Invoked as the confirm action of the popup opened by the deactivate button; the castle is
    /// changed only when it has active generals, but the troops window, this window and the nav
    /// grid are refreshed in either case.
    /// </summary>
    private void DeactivateGenerals()
    {
        if (m_castle.GetActiveGenerals().Count > 0)
        {
            m_castle.RemoveAllTroops();
            m_castle.DeactivateGeneral();
            Main.GetInstance().UpdateEntity(m_castle);
        }

        displayTroopsWin.GetComponent<DisplayTroopsWinController>().UpdateUI();
        UpdateUI();
        WinMgr.GetInstance().UpdateNavgrid();
    }

    /// <summary>
    /// Training is checked before cooldown, so a slot that reports both is handled as a training
    /// buy-through.
    /// </summary>
    private void DoFinish()
    {
        DBG.AddEventHistory("train_general_win_finish");
        if (selectedSlot.IsTraining())
        {
            FinishTrain();
        }
        else if (selectedSlot.IsOnCooldown())
        {
            FinishCooldown();
        }

        UpdateUI();
        UpdateAllSlotsUI();
    }

    /// <summary>
    /// Cooldown scales with the respawn-bonus tech as a percentage reduction: a max cooldown of 600
    /// with a bonus of 20 gives 600 * 80 / 100 = 480. The remaining time is the stored cooldown
    /// value plus that 480, minus the current time.
    /// </summary>
    private void FinishCooldown()
    {
        double cooldown = (double)m_castle.GetGeneralMaxCooldown(selectedSlot.m_general) * (100 - m_castle.pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
        double remainingCooldownTime = ((m_castle.GetGeneralCooldown(selectedSlot.m_general) + cooldown) - Main.getTime());
        // The gem price for the remaining time is divided by a global divisor, so cooldowns cost
        // less than an equal amount of training time.
        int cost = (BuyoutCalculator.ConvertTimeToGems(remainingCooldownTime, true) / GlobalVars.GeneralCooldownCostDivisor());
        int totalValue = m_castle.pm.GetTotalStat(TagEnum.GEMS);

        // The purchase goes through only when the player holds strictly more gems than the cost;
        // an exact match falls to the not-enough-crowns message.
        if (cost < totalValue)
        {
            Analytics.Platform.SpendEvent("finish", "general_cooldown", string.Empty, TagEnum.GEMS, cost, Tag.GetStringFromTag(selectedSlot.m_general), 1, 1, totalValue, 0, null);
            m_castle.pm.SimSubtract(TagEnum.GEMS, cost);
            BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, cost, TagEnum.generalCooldown);
            m_castle.FinishGeneralCooldown(selectedSlot.m_general);
        }
        else
        {
            WinMgr.GetInstance().NotEnoughCrowns();
        }

        UpdateUI();
    }

    private void FinishTrain()
    {
        // Priced from the whole castle queue's remaining time rather than from the selected slot
        // alone; the same strict gem comparison as for cooldowns applies.
        int cost = BuyoutCalculator.ConvertTimeToGems(m_castle.GetRemainingTimeInQueue(), true);
        int totalValue = m_castle.pm.GetTotalStat(TagEnum.GEMS);
        if (cost < totalValue)
        {
            m_castle.DoTrainingBuyThrough(cost);
            Main.GetInstance().SavePlayerState();
        }
        else
        {
            WinMgr.GetInstance().NotEnoughCrowns();
        }
    }

    /// <summary>
    /// Runs on the physics tick, so the progress bars and time labels advance at a fixed rate
    /// regardless of frame rate.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateProgressBar();
    }

    /// <summary>
    /// Builds localized label/value pairs at the general's current upgrade level for the stat list:
    /// hit points, damage per second, range, favourite target and an optional bonus-target row.
    /// </summary>
    public List<KeyValuePair<string, string>> GetGeneralStats(TagEnum general)
    {
        int level = TroopConfig.GetUpgradeLevel(general);

        List<KeyValuePair<string, string>> stats = new List<KeyValuePair<string, string>>();

        // hp
        KeyValuePair<string, string> hpStat = new KeyValuePair<string, string>(
            Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints"),
            TroopConfig.GetMaxHealth(general, level).ToString()
            );
        stats.Add(hpStat);

        // dps
        float dps = TroopConfig.GetDamage(general, level) / TroopConfig.GetAttackSpeed(general, level);
        KeyValuePair<string, string> dpsStat = new KeyValuePair<string, string>(
            Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps"),
            dps.ToString()
            );
        stats.Add(dpsStat);

        // range
        KeyValuePair<string, string> rangeStat = new KeyValuePair<string, string>(
            Main.GetInstance().miscMessagesMgr.GetWithLoc("train_range"),
            TroopConfig.GetAttackRadius(general, level) >= 2f ? TroopConfig.GetAttackRadius(general, level).ToString() : Main.GetInstance().miscMessagesMgr.GetWithLoc("train_melee")
            );
        stats.Add(rangeStat);

        // target
        TagEnum target = TroopConfig.GetPreferredTarget(general, level);
        string targetValue = target != TagEnum.NONE ? Tag.GetTagDescription(target) : Main.GetInstance().miscMessagesMgr.GetWithLoc("train_any");
        KeyValuePair<string, string> targetStat = new KeyValuePair<string, string>(
            Main.GetInstance().miscMessagesMgr.GetWithLoc("train_favorite_target"),
            targetValue
            );
        stats.Add(targetStat);

        // bonus target
        TagEnum bonusTarget = TroopConfig.GetDamageBonusTarget(general, level);
        // The bonus row appears only when a bonus target exists; a modifier of 1 or more labels it
        // as good against that target, and less than 1 labels it as bad.
        if (bonusTarget != TagEnum.NONE)
        {
            string bonusTargetValue = Tag.GetTagDescription(bonusTarget);
            string statName = TroopConfig.GetDamageBonusModifier(general, level) >= 1 ? Main.GetInstance().miscMessagesMgr.GetWithLoc("train_good") : Main.GetInstance().miscMessagesMgr.GetWithLoc("train_bad");
            KeyValuePair<string, string> bonusTargetStat = new KeyValuePair<string, string>(
                statName,
                bonusTargetValue
                );
            stats.Add(bonusTargetStat);
        }

        return stats;
    }

    private int GetLevelRequirement(TagEnum general)
    {
        return UpgradeHelperConfig.GetUpgradeLevelRequirement(general);
    }

	public void Init()
	{
	    // Capacity above one general selects the plural body text.
	    if (Main.GetInstance().pm.GetTotalMaxStat(TagEnum.GENERALS) > 1)
	        bodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_body_2");
	    else
	        bodyLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_body");

        defendLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_defend");
        deactivateLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_deactivate");
        subTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("generals_capacity");
        subTitleLabel.text = string.Format("{0}: {1}/{2}", Main.GetInstance().miscMessagesMgr.GetWithLoc("generals_capacity"), 0.ToString(), 0.ToString());
        sideWin.SetActive(false);

        displayTroopsWin.GetComponent<DisplayTroopsWinController>().Init(Main.GetInstance().troopMgr);
        generalGrid.GetComponent<UIGrid>().Reposition();
        dragWin.GetComponent<UIScrollView>().ResetPosition();
        generalStatListController.Init();

        // Hide the general slot template
        NGUITools.SetActive(generalSlot, false);

        // The click only opens a confirmation popup; DeactivateGenerals runs only if the player
        // confirms.
        InputHandler deactivateButtonHandler = deactivateButton.AddComponent("InputHandler") as InputHandler;
        deactivateButtonHandler.OnClickEventCallback += delegate
        {
            DBG.AddEventHistory("train_general_win_deactivate_general");
            WinMgr.GetInstance().ShowOkCancelPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("message_deactivate_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("message_deactivate_general_confirmation"), DeactivateGenerals, null);
        };

        // Tweens are collected only when the slide setting is on; otherwise every Slide method
        // runs its callback at once.
        if (tweenContainer != null && GlobalVars.TrainNavSlide)
        {
            tweens = tweenContainer.GetComponents<TweenPosition>();
        }
	}

    public void SetCastle(EntityController castle)
    {
        m_castle = castle;
        // m_generals is taken from the castle here, and Update and UpdateUI read from it.
        m_generals = m_castle.GetActiveGenerals();
        titleLabel.text = m_castle.GetDisplayName();

        if (!m_init)
        {
            m_init = true;
            foreach (TagEnum general in m_castle.GetTroopTypes())
            {
                // Each troop type gets a clone of the hidden template as a child of the grid,
                // activated and named after its type, so the grid's child order follows
                // GetTroopTypes.
                GameObject slot = NGUITools.AddChild(generalGrid, generalSlot);
                NGUITools.SetActive(slot, true);

                TrainGeneralSlotController controller = slot.GetComponent<TrainGeneralSlotController>();
                controller.name = general.ToString();
                controller.Init(general, m_castle);

                m_slotControllers.Add(controller);
            }

            generalGrid.GetComponent<UIGrid>().Reposition();
        }
        else
        {
            // A later castle reuses the slots made for the first one, so the troop-type list is
            // assumed to match the first castle's.
            foreach (TrainGeneralSlotController controller in m_slotControllers)
            {
                controller.SetCastle(m_castle);
            }
        }

        dragWin.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Plays the fourth tween from its start and runs onFinished when it completes. When no tweens
    /// are present, the callback runs immediately, so callers can always chain on it.
    /// </summary>
    public void SlideLeftOff(Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            tweens[3].ResetToBeginning();
            tweens[3].enabled = true;
            tweens[3].SetOnFinished(delegate()
            {
                if (onFinished != null)
                    onFinished();
            });
        }
        else
        {
            if (onFinished != null)
                onFinished();
        }
    }

    /// <summary>
    /// Same pattern as SlideLeftOff, using the third tween.
    /// </summary>
    public void SlideLeftOn(Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            tweens[2].ResetToBeginning();
            tweens[2].enabled = true;
            tweens[2].SetOnFinished(delegate()
            {
                if (onFinished != null)
                    onFinished();
            });
        }
        else
        {
            if (onFinished != null)
                onFinished();
        }
    }

    /// <summary>
    /// Same pattern as SlideLeftOff, using the second tween.
    /// </summary>
    public void SlideRightOff(Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            tweens[1].ResetToBeginning();
            tweens[1].enabled = true;
            tweens[1].SetOnFinished(delegate()
            {
                if (onFinished != null)
                    onFinished();
            });
        }
        else
        {
            if (onFinished != null)
                onFinished();
        }
    }

    /// <summary>
    /// Same pattern as SlideLeftOff, using the first tween.
    /// </summary>
    public void SlideRightOn(Action onFinished = null)
    {
        if (tweens != null && tweens.Length > 0)
        {
            tweens[0].ResetToBeginning();
            tweens[0].enabled = true;
            tweens[0].SetOnFinished(delegate()
            {
                if (onFinished != null)
                    onFinished();
            });
        }
        else
        {
            if (onFinished != null)
                onFinished();
        }
    }

    /// <summary>
    /// Polls each frame and rebuilds the window only when the number of active generals differs
    /// from the last count seen.
    /// </summary>
    private void Update()
    {
        if (m_generals.Count != m_generalCount)
        {
            m_generalCount = m_generals.Count;
            UpdateUI();
        }
    }

    public void UpdateAllSlotsUI()
    {
        foreach (TrainGeneralSlotController controller in m_slotControllers)
        {
            controller.UpdateUI();
        }
    }

    /// <summary>
    /// For each slot that is cooling down or training, works out the remaining and total time and
    /// sets the bar to 1 minus remaining over total. For example, 25 seconds left of 100 gives
    /// 0.75. Every slot then refreshes its own UI.
    /// </summary>
    private void UpdateProgressBar()
    {
        foreach (TrainGeneralSlotController controller in m_slotControllers)
        {
            if (controller.IsOnCooldown() || controller.IsTraining())
            {
                m_remainingtime = 0;
                double total = 0;

                if (controller.IsOnCooldown())
                {
                    // Uses the same bonus-reduced cooldown as FinishCooldown, but here the
                    // remaining time is measured against unwarped time.
                    double cooldown = (double)m_castle.GetGeneralMaxCooldown(controller.m_general) * (100 - m_castle.pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
                    m_remainingtime = (m_castle.GetGeneralCooldown(controller.m_general) + cooldown) - Main.getUnwarpedTime();
                    total = cooldown;

                    controller.progressTimeLabel.text = UIMarkup.GetTimeString(m_remainingtime);

                    // When the player has a name, a per-general flag keyed by the general's
                    // display name is set to 1 the first time that general is seen on cooldown.
                    if (Main.GetInstance().pm.id.name != null && PlayerPrefs.GetInt(TroopConfig.GetDisplayName(controller.m_general)) == 0)
                    {
                        PlayerPrefs.SetInt(TroopConfig.GetDisplayName(controller.m_general), 1);
                    }

                    int cost = controller.GetCooldownCost();
                    // Costs below 1 show the free label in place of a crown price.
                    if (cost < 1)
                    {
                        controller.finishButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_free");
                    }
                    else
                    {
                        controller.finishButtonLabel.text = cost.ToString() + "[crown]";
                    }
                }
                else
                {
                    // Training uses the whole castle queue's remaining and total times, and the
                    // time label is cleared.
                    m_remainingtime = m_castle.GetRemainingTimeInQueue();
                    total = m_castle.GetQueueTime();
                    controller.progressTimeLabel.text = string.Empty;
                }

                controller.progressBar.value = 1.0f - (float)(m_remainingtime / total);
                controller.progressBar.gameObject.SetActive(true);
            }

            controller.UpdateUI();
        }
    }

    public void UpdateUI()
    {
        // Every active-general panel is hidden first, and then one is shown for each active
        // general in list order, so panels left over from a larger earlier list stay hidden.
        if (m_generals.Count > 0)
        {
            sideWin.SetActive(true);
            deactivateButton.SetActive(true);

            foreach (GameObject generalSlot in activeGeneralSlot)
            {
                generalSlot.SetActive(false);
            }

            int i = 0;
            foreach (TagEnum general in m_generals)
            {
                activeGeneralSlot[i].SetActive(true);
                generalNameLabel[i].text = TroopConfig.GetDisplayName(general);
                generalLevelLabel[i].text = "(" + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + TroopConfig.GetUpgradeLevel(general) + ")";
                generalDescriptionLabel[i].text = Main.GetInstance().miscMessagesMgr.GetWithLoc("train_generals_desc");

                int modelLevel = Main.GetInstance().pm.GetTroopLevel(general);
                string model = Util.GetUnitSpriteName(general, modelLevel, string.Empty);
                activeGeneralSprite[i].SetUISpriteNameUsingXmlId(model, false);

                i++;
            }
        }
        else
        {
            sideWin.SetActive(false);
        }

        // Shows active generals over capacity, read from the castle rather than from m_generals.
        subTitleLabel.text = string.Format("{0}: {1}/{2}", Main.GetInstance().miscMessagesMgr.GetWithLoc("generals_capacity"), m_castle.GetActiveGenerals().Count.ToString(), m_castle.pm.GetTotalMaxStat(TagEnum.GENERALS).ToString());

        List<TagEnum> troopTypes = m_castle.GetTroopTypes();
        int childslot = 0;
        for (int i = 0; i < troopTypes.Count; i++)
        {
            generalGrid.transform.GetChild(childslot).gameObject.GetComponent<TrainGeneralSlotController>().UpdateUI();
        }

        displayTroopsWin.GetComponent<DisplayTroopsWinController>().UpdateUI();

        // With capacity above one the oil indicator is shown; in both cases the food indicator is
        // hidden.
        if (m_castle.pm.GetTotalMaxStat(TagEnum.GENERALS) > 1)
        {
            WinMgr.GetInstance().HideTrainingCurrentFood();
            WinMgr.GetInstance().ShowTrainingCurrentOil();
        }
        else
        {
            WinMgr.GetInstance().HideTrainingCurrentFood();
            WinMgr.GetInstance().HideTrainingCurrentOil();
        }
    }
}
