/*
 * Drives one tier button of the event window. Init sets the goal sprite and wires a click that
 * selects this tier in the EventWinController. UpdateUI redraws the button by comparing the main
 * event quest's current amount with the button index and checking whether the event end date has
 * passed. The button sprite name combines the button's position in ewc.tierButtons with a done,
 * live or dead suffix.
 */
using UnityEngine;

using XLua;

[Hotfix]
public class EventTierButton : MonoBehaviour
{
    public UISprite goalItemSprite;
    public UISprite buttonSprite;
    public GameObject goalCheckmark;
    public GameObject goalSelected;
    public GameObject goalMotion;
    public UILabel countLabel;
    public UISprite goalCarat;

    private TweenScale buttonTween;

    private int buttonIdx;
    private EventWinController ewc;

    public EventTierButton()
    {
        if (_c__Hitfix0_ctor != null)
            _c__Hitfix0_ctor.Invoke(this);
    }

    public void Init(string spriteName, EventWinController eventWin, int index)
    {
        if (__Hitfix0_Init != null) 
        {
            __Hitfix0_Init.Invoke(this, spriteName, eventWin, index);
            return;
        }
        // The goal sprite starts at alpha 0.6.
        goalItemSprite.SetUISpriteNameUsingXmlId(spriteName, false);
        WinMgr.MakePixelPerfectTimesPercent(goalItemSprite, 1.4f);
        this.goalItemSprite.alpha = 0.6f;
        this.buttonTween = this.GetComponent<TweenScale>();
        this.buttonIdx = index;
        this.ewc = eventWin;
        UIEventListener uiEventListener = UIEventListener.Get(this.gameObject);
        // A click stores this index as the controller's selected quest and asks the controller to
        // refresh. UpdateUI then marks whichever button matches ewc.questIdx.
        uiEventListener.onClick += go => {
            this.ewc.questIdx = this.buttonIdx;
            this.ewc.UpdateQuestUI();
        };
    }

    public void UpdateUI()
    {
        if (__Hitfix0_UpdateUI != null) 
        {
            __Hitfix0_UpdateUI.Invoke(this);
            return;
        }
        // The markers and count text are cleared on every call, so only the branch below decides
        // what shows.
        goalSelected.SetActive(false);
        goalCarat.gameObject.SetActive(false);
        goalCheckmark.SetActive(false);
        this.countLabel.text = string.Empty;
        int currentAmount = QuestMgr.instance.GetEventQuest(TagEnum.event_main).GetCurrentAmount();
        // Tiers below the current amount are complete: with amount 2, buttons 0 and 1 take this
        // branch, button 2 is current and later buttons are future.
        if (currentAmount > this.buttonIdx)
        {
            if (this.countLabel.gameObject.activeSelf)
            {
                this.countLabel.gameObject.SetActive(false);
            }

            if (!this.goalCheckmark.activeSelf)
            {
                // Completed tiers get a green tint and play the scale tween forward.
                this.goalItemSprite.color = new Color(0.36f, 0.97f, 0.36f, 0.75f);
                this.buttonTween.enabled = true;
                this.buttonTween.Play(true);
            }
            if (this.countLabel.gameObject.activeSelf)
            {
                this.countLabel.gameObject.SetActive(false);
            }
            // A claimed tier shows the checkmark, plays the tween in reverse and hides the motion,
            // then takes the dead sprite after the event ends and done before. An unclaimed
            // completed tier shows done regardless of the date.
            if (QuestMgr.instance.HasClaimedEvent(this.buttonIdx))
            {
                this.goalCheckmark.SetActive(true);
                this.buttonTween.enabled = true;
                this.buttonTween.Play(false);
                this.goalMotion.SetActive(false);
                // The current time is the epoch start plus Main.getUnwarpedTime seconds, compared
                // with the configured event end date.
                if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) >= Main.gameConfig.eventConfig.endDate)
                {
                    this.goalItemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
                    // Index 0 uses 1, the last index in tierButtons uses 3 and any other index
                    // uses 2, so three buttons map to 1, 2 and 3. A single button counts as first.
                    if (this.buttonIdx == 0)
                    {
                        this.buttonSprite.spriteName = "event_button_1_dead";
                    }
                    else if (this.buttonIdx == this.ewc.tierButtons.Count - 1)
                    {
                        this.buttonSprite.spriteName = "event_button_3_dead";
                    }
                    else
                    {
                        this.buttonSprite.spriteName = "event_button_2_dead";
                    }
                }
                else if (this.buttonIdx == 0)
                {
                    this.buttonSprite.spriteName = "event_button_1_done";
                }
                else if (this.buttonIdx == this.ewc.tierButtons.Count - 1)
                {
                    this.buttonSprite.spriteName = "event_button_3_done";
                }
                else
                {
                    this.buttonSprite.spriteName = "event_button_2_done";
                }
            }
            else if (this.buttonIdx == 0)
            {
                this.buttonSprite.spriteName = "event_button_1_done";
            }
            else if (this.buttonIdx == this.ewc.tierButtons.Count - 1)
            {
                this.buttonSprite.spriteName = "event_button_3_done";
            }
            else
            {
                this.buttonSprite.spriteName = "event_button_2_done";
            }
        }
        else if (currentAmount == this.buttonIdx)
        {
            // The current tier reads its own quest, named from the one-based index, so index 0
            // reads "event_quest1", and shows current over goal.
            Quest eventQuest = QuestMgr.instance.GetEventQuest(Tag.GetTagFromString("event_quest" + (this.buttonIdx + 1).ToString()));
            this.countLabel.text = eventQuest.GetCurrentAmount().ToDelimitedString() + "/" + eventQuest.GetAppropriateGoalAmount().ToDelimitedString();
            this.countLabel.gameObject.SetActive(true);
            // Motion is switched on and the tint reset to white only when motion was off.
            if (!goalMotion.activeSelf)
            {
                this.goalMotion.SetActive(true);
                this.goalItemSprite.color = Color.white;
            }
            // After the event ends, the current tier is greyed, loses its motion and count, and
            // takes the dead sprite; before that it uses live.
            if (Main.epochStart.AddSeconds(Main.getUnwarpedTime()) >= Main.gameConfig.eventConfig.endDate)
            {
                this.goalItemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
                this.goalMotion.SetActive(false);
                this.countLabel.gameObject.SetActive(false);
                if (this.buttonIdx == 0)
                {
                    this.buttonSprite.spriteName = "event_button_1_dead";
                }
                else if (this.buttonIdx == this.ewc.tierButtons.Count - 1)
                {
                    this.buttonSprite.spriteName = "event_button_3_dead";
                }
                else
                {
                    this.buttonSprite.spriteName = "event_button_2_dead";
                }
            }
            else if (this.buttonIdx == 0)
            {
                this.buttonSprite.spriteName = "event_button_1_live";
            }
            else if (this.buttonIdx == this.ewc.tierButtons.Count - 1)
            {
                this.buttonSprite.spriteName = "event_button_3_live";
            }
            else
            {
                this.buttonSprite.spriteName = "event_button_2_live";
            }
        }
        else
        {
            // Future tiers are always greyed with the dead sprite and keep the empty count text
            // set above.
            this.goalItemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
            this.goalMotion.SetActive(false);
            if (this.buttonIdx == 0)
            {
                this.buttonSprite.spriteName = "event_button_1_dead";
            }
            else if (this.buttonIdx == this.ewc.tierButtons.Count - 1)
            {
                this.buttonSprite.spriteName = "event_button_3_dead";
            }
            else
            {
                this.buttonSprite.spriteName = "event_button_2_dead";
            }
        }
        // The selected tier, in whatever state, gets the selection marker and carat after its
        // state styling.
        if (this.buttonIdx == this.ewc.questIdx)
        {
            this.goalSelected.SetActive(true);
            this.goalCarat.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hotfix delegates; when one is set, the matching method forwards to it, while the constructor
    /// only calls it.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate52 __Hitfix0_Init;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI;
}
