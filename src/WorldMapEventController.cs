/*
 * Drives one world-map panel for the current CTW event held by a CTWEventMgr. Init stores the
 * manager, fills the localized button texts, reads the age requirement and wires the click
 * handlers, each of which calls into the manager and then refreshes through UpdateUI. UpdateUI
 * reads the event name, map sprites, stars, reward text, level and khan flags from the manager,
 * then picks one of four button layouts: locked by age, claimable, already claimed, or playable.
 * m_ctwEventMgr and m_age are the state these methods share, and FixedUpdate keeps the countdown
 * label current.
 */
using System;
using UnityEngine;
using XLua;
public class WorldMapEventController : MonoBehaviour {
    public GameObject selectButton;
    public UILabel selectButtonLabel;
    public GameObject advanceButton;
    public UILabel advanceButtonLabel;
    public GameObject infoButton;
    public UILabel titleLabel;
    public UILabel ageLabel;
    public GameObject starCountWin;
    public UILabel starCountLabel;
    public GameObject claimButton;
    public UILabel claimTitleLabel;
    public UILabel claimButtonLabel;
    public GameObject crownCountWin;
    public UISprite panelBackSprite;
    public UISprite mapSprite;
    public UISprite mapBG;
    public UISprite claimBG;
    public GameObject greaterKhanSprite;
    public GameObject khanSprite;
    public UIPanel frontWindow;
    public UILabel rewardLabel;
    public UILabel levelLabel;
    public UILabel eventTimeRemainingTitleLabel;
    public UILabel eventTimeRemainingLabel;
    public UILabel crownLabel;
    public DetailsWinController dwc;
    /// <summary>
    /// Age requirement read from the manager in Init; zero or less means no requirement, which
    /// CanAccess treats as open.
    /// </summary>
    private int m_age;
    private CTWEventMgr m_ctwEventMgr;
    /// <summary>
    /// Passes when no age is required or the player's age from pm reaches it; e.g. m_age 3 with
    /// player age 2 gives false and UpdateUI greys the panel.
    /// </summary>
    [XLua.Hotfix]
    private bool CanAccess() {
        if (m_age > 0) {
            return m_age <= Main.GetInstance().pm.GetAge();
        }
        return true;
    }
    [XLua.Hotfix]
    private bool CanClaim() {
        return m_ctwEventMgr.CanClaimReward();
    }
    /// <summary>
    /// Runs every physics step, formatting the manager's remaining seconds with
    /// UIMarkup.GetTimeString.
    /// </summary>
    [XLua.Hotfix]
    public void FixedUpdate() {
        eventTimeRemainingLabel.text = UIMarkup.GetTimeString(m_ctwEventMgr.GetRemainingEventTimeInSeconds());
    }
    [XLua.Hotfix]
    private bool HasClaimed() {
        return m_ctwEventMgr.HasClaimedReward();
    }
    [XLua.Hotfix]
    public void Init(CTWEventMgr ctwEventMgr, int order) {
        m_ctwEventMgr = ctwEventMgr;
        TagEnum ctwEventName = m_ctwEventMgr.GetCurrentCTWEventID();
    
        // The GameObject name is built from the prefix "a", the order index and the event id.
        name = "a"+order+"_"+ctwEventName;
        selectButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("ctw_event_attack_button");
        advanceButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("ctw_event_advance_button");
        claimTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_map_completed");
        claimButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_map_claim");
        eventTimeRemainingTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_time_left");
        // Starts disabled; UpdateUI turns the collider on only in the playable state when
        // CanAdvanceEvent is true.
        advanceButton.GetComponent<BoxCollider>().enabled = false;
        // Must be set before the closing UpdateUI call, since CanAccess and the age label read it.
        m_age = m_ctwEventMgr.GetAgeRequirement();
    
        // Handlers are added with +=, so each Init call adds one more handler to the same buttons.
        UIEventListener.Get(selectButton).onClick += delegate (GameObject go) {
            ctwEventMgr.StartAttack();
        };
        // AdvanceCTWEvent runs only when the manager allows it, but the UI is refreshed either
        // way.
        UIEventListener.Get(advanceButton).onClick += delegate (GameObject go) {
            if (ctwEventMgr.CanAdvanceEvent()) {
                ctwEventMgr.AdvanceCTWEvent();
            }
            UpdateUI();
        };
        // claim reward button
        UIEventListener.Get(claimButton).onClick += delegate (GameObject go) {
            // The crown amount is read before GiveCTWEventRewards so the message shows what is
            // being granted.
            int crownsObtained = m_ctwEventMgr.GetCTWEventCrownRewards();
            GlobalMessage.Add(String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("crown_received"), NumericFormatter.ToDelimitedString(crownsObtained)));
            m_ctwEventMgr.GiveCTWEventRewards();
            UpdateUI();
        };
        UIEventListener.Get(infoButton).onClick += delegate (GameObject go) {
            dwc.gameObject.SetActive(true);
            // Uses the event id captured when Init ran, not the id current at click time.
            dwc.SetLabelTag(ctwEventName);
        };
        UpdateUI();
    }
    [XLua.Hotfix]
    public bool IsInitialized() {
        // True once Init, or the fallback in UpdateUI, has stored a manager.
        return !(m_ctwEventMgr == null);
    }
    [XLua.Hotfix]
    public void OnDisable() {
        dwc.gameObject.SetActive(false);
    }
    [XLua.Hotfix]
    public void OnEnable() {
        UpdateUI();
    }
    [XLua.Hotfix]
    public void SetEventTimeRemainingText(string str) {
        eventTimeRemainingLabel.text = str;
    }
    [XLua.Hotfix]
    public void Show() {
    }
    [XLua.Hotfix]
    public void UpdateUI() {
        // Fallback for UpdateUI running before Init, e.g. from OnEnable; m_age is then still 0, so
        // CanAccess passes.
        if (m_ctwEventMgr == null) {
            m_ctwEventMgr = Main.GetInstance().campaignMgr.GetCTWEventMgr();
        }
    
        string eventName = m_ctwEventMgr.GetCTWEventName();
        if (titleLabel != null) {
            titleLabel.text = eventName;
        }
        TagEnum eventId = m_ctwEventMgr.GetCurrentCTWEventID();
        mapSprite.SetUISpriteNameUsingXmlId("campaign_" + eventId);
        mapBG.SetUISpriteNameUsingXmlId("campaign_" + eventId);
        claimBG.SetUISpriteNameUsingXmlId("campaign_" + eventId);
        if (ageLabel != null && m_age > 0) {
            ageLabel.text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_age"), Age.GetAgeName(m_age));
        }
        // With 2 stars reported for the current map and MAX_VICTORY_STARS of 3, the text is "2/3".
        string starCountText = m_ctwEventMgr.GetResourceForCurrentMap(TagEnum.STARS).ToString() + "/" + GlobalVars.MAX_VICTORY_STARS.ToString();
        if (starCountLabel != null) {
            starCountLabel.text = starCountText;
        }
        selectButton.GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 1);
        rewardLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_reward_title");
        crownLabel.text = string.Empty;
        crownLabel.text = m_ctwEventMgr.GetRemainingResourcesForCurrentEventNode();
        levelLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("leaderboard_level_label") + " " + m_ctwEventMgr.GetLevelForCurrentEventNode().ToString();
        // When the khan should not be shown, both khan sprites keep whatever active state they
        // already had.
        if (m_ctwEventMgr.ShowKhanForCurrentEventNode()) {
            khanSprite.SetActive(!m_ctwEventMgr.IsGreaterSpriteForCurrentEventNode());
            greaterKhanSprite.SetActive(m_ctwEventMgr.IsGreaterSpriteForCurrentEventNode());
        }
        crownCountWin.SetActive(true);
        if (CanAccess())
        {
            frontWindow.alpha = 1;
            panelBackSprite.color = new Color32(255, 255, 255, 255);
            starCountWin.SetActive(true);
            // The claim check comes first, so a claimable event shows only the claim button even
            // if it could also be played.
            if (CanClaim())
            {
                claimButton.SetActive(true);
                selectButton.SetActive(false);
                advanceButton.SetActive(false);
            }
            else if (HasClaimed())
            {
                claimButton.SetActive(false);
                selectButton.SetActive(false);
                advanceButton.SetActive(false);
            }
            else
            {
                selectButton.SetActive(true);
                advanceButton.SetActive(false);
                claimButton.SetActive(false);
                // The advance button stays inactive in this state; only its collider follows
                // CanAdvanceEvent.
                if (m_ctwEventMgr.CanAdvanceEvent())
                {
                    advanceButton.GetComponent<BoxCollider>().enabled = true;
                }
                else
                {
                    advanceButton.GetComponent<BoxCollider>().enabled = false;
                }
            }
            ageLabel.gameObject.SetActive(false);
        }
        else {
            selectButton.SetActive(false);
            advanceButton.SetActive(false);
            claimButton.SetActive(false);
            // Locked panels are dimmed, tinted grey, lose all buttons and the star count, and show
            // the age requirement instead.
            frontWindow.alpha = 0.65f;
            panelBackSprite.color = new Color32(128, 128, 128, 255);
            starCountWin.SetActive(false);
            ageLabel.gameObject.SetActive(true);
        }
    }
}
