/*
 * Drives one world-map campaign panel backed by a CampaignMgr and a campaign id. Init stores both,
 * reads the age and prerequisite-campaign requirements, sets the fixed labels, closes open detail
 * windows and wires the claim and info clicks. UpdateUI reads the star tally, star goal and claim
 * flag from the manager on each refresh and layers three looks: accessible or locked, the claim
 * window when claimable, and a green completed look once claimed. Update copies the tally and goal
 * into public fields every frame. Reset clears the campaign id so Update and UpdateUI do nothing
 * until Init runs again.
 */
using System;
using UnityEngine;
using XLua;
public class WorldMapNodeController : MonoBehaviour {
    public GameObject selectButton;
    public UILabel selectButtonLabel;
    public GameObject infoButton;
    public UISprite infoSprite;
    public UILabel titleLabel;
    public UILabel ageLabel;
    public GameObject starCountWin;
    public UILabel starCountLabel;
    public GameObject claimWindow;
    public GameObject claimButton;
    public UILabel claimTitleLabel;
    public UILabel claimButtonLabel;
    public GameObject crownCountWin;
    public UISprite panelBackSprite;
    public UISprite mapSprite;
    public UISprite mapBG;
    public UISprite claimBG;
    public UIWidget frontWindow;
    public UILabel rewardLabel;
    public UILabel crownLabel;
    public UILabel buttonLabel;
    public UILabel levelLabel;
    public UISprite buttonBackSprite;
    public DetailsWinController dwc;
    public int currentStars;
    public int totalStars;
    public int order;
    /// <summary>
    /// Age requirement; zero or less means none, and only then is the prerequisite campaign
    /// checked.
    /// </summary>
    private int m_age;
    private CampaignMgr m_campaignMgr;
    private TagEnum m_campaignName;
    /// <summary>
    /// Prerequisite campaign and dot from the level config; TagEnum.NULL means no prerequisite.
    /// </summary>
    private TagEnum m_reqCampaign;
    private int m_reqDot;
    /// <summary>
    /// Clears only the campaign id; the manager and requirement fields keep their values.
    /// </summary>
    [XLua.Hotfix]
    public void Reset()
    {
        m_campaignName = TagEnum.NULL;
    }
    [XLua.Hotfix]
    public bool IsDataNull()
    {
        return m_campaignName == TagEnum.NULL;
    }
    /// <summary>
    /// The age requirement takes precedence: with m_age 0 and a prerequisite set, access depends on
    /// IsConquered(m_reqDot, m_reqCampaign); with neither, access is open.
    /// </summary>
    [XLua.Hotfix]
    private bool CanAccess() {
        if (m_age > 0) {
            return m_age <= Main.GetInstance().pm.GetAge();
        }
        else if (m_reqCampaign != TagEnum.NULL)
        {
            return m_campaignMgr.IsConquered(m_reqDot, m_reqCampaign);
        }
        return true;
    }
    /// <summary>
    /// True only when unclaimed and the tally has reached the goal, e.g. 3 of 3 unclaimed gives
    /// true, 2 of 3 gives false.
    /// </summary>
    [XLua.Hotfix]
    private bool CanClaim() {
        int stars = m_campaignMgr.GetStarTallyForCampaign(m_campaignName);
        int maxStars = m_campaignMgr.GetStarGoalForCampaign(m_campaignName);
        return !HasClaimed() && !(stars < maxStars);
    }
    [XLua.Hotfix]
    private bool HasClaimed() {
        return m_campaignMgr.HasClaimedReward(m_campaignName);
    }
    [XLua.Hotfix]
    public void Init(CampaignMgr campaignMgr, TagEnum campaignName, int orderInt) {
        m_campaignMgr = campaignMgr;
        m_campaignName = campaignName;
        order = orderInt;
    
        // Initial name uses the prefix "b"; UpdateUI renames the object with a "z_" prefix once
        // the reward is claimed.
        name = "b"+order+"_"+campaignName;
        selectButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_select");
        claimTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_map_completed");
        string crownsStr = NumericFormatter.ToDelimitedString(m_campaignMgr.GetCampaignCrownRewards(campaignName));
        // The claim label appends the crown amount, formatted by NumericFormatter, followed by the
        // "[crown]" markup.
        claimButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_map_claim") + " " + crownsStr + "[crown]";
        m_age = m_campaignMgr.GetCampaignAgeRequirement(m_campaignName);
        CampaignLevelConfig dotRequirement = m_campaignMgr.GetCampaignDotRequirement(m_campaignName);
        m_reqCampaign = dotRequirement.requiredCampaign;
        m_reqDot = dotRequirement.requiredDot;
    
        // Open detail windows of the world-map window are closed each time a panel is initialized.
        WinMgr.GetInstance().combatSelectWin.worldMapWin.CloseDetailWins();
        // claim reward button
        UIEventListener.Get(claimButton).onClick = delegate (GameObject go) {
            // The amount is read before GiveCampaignRewards so the message shows what is being
            // granted.
            int crownsObtained = m_campaignMgr.GetCampaignCrownRewards(m_campaignName);
            GlobalMessage.Add(String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("crown_received"), NumericFormatter.ToDelimitedString(crownsObtained)));
            m_campaignMgr.GiveCampaignRewards(m_campaignName);
            UpdateUI();
        };
        UIEventListener.Get(infoButton).onClick = delegate(GameObject go) {
            dwc.gameObject.SetActive(true);
            dwc.SetLabelTag(campaignName);
        };
        UpdateUI();
    }
    [XLua.Hotfix]
    public bool IsInitialized() {
        return !(m_campaignMgr == null);
    }
    [XLua.Hotfix]
    public void OnDisable() {
        // Guards against a missing or destroyed details controller when the panel is disabled.
        if (dwc != null && dwc.gameObject != null)
        {
            dwc.gameObject.SetActive(false);
        }
    }
    [XLua.Hotfix]
    public void OnEnable() {
        UpdateUI();
    }
    [XLua.Hotfix]
    public void Show() {
    }
    [XLua.Hotfix]
    public void Update() {
        if (m_campaignName == TagEnum.NULL) {
            return;
        }
        currentStars = m_campaignMgr.GetStarTallyForCampaign(m_campaignName);
        totalStars = m_campaignMgr.GetStarGoalForCampaign(m_campaignName);
    }
    [XLua.Hotfix]
    public void UpdateUI() {
        // Nothing is drawn before Init or after Reset; OnEnable can call this early.
        if (m_campaignMgr == null || m_campaignName == TagEnum.NULL) {
            return;
        }
    
        string name = m_campaignMgr.GetCampaignName(m_campaignName);
        if (titleLabel != null) {
            titleLabel.text = name;
        }
        mapSprite.SetUISpriteNameUsingXmlId("campaign_" + m_campaignName);
        mapBG.SetUISpriteNameUsingXmlId("campaign_" + m_campaignName);
        claimBG.SetUISpriteNameUsingXmlId("campaign_" + m_campaignName);
        // Label text follows CanAccess's priority: the age requirement if set, otherwise the
        // prerequisite campaign's name.
        if (ageLabel != null) {
            if (m_age > 0) {
                ageLabel.text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_age"), Age.GetAgeName(m_age));
            }
            else if (m_reqCampaign != TagEnum.NULL) {
                ageLabel.text = String.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_requires_dot"), m_campaignMgr.GetCampaignName(m_reqCampaign));
            }
        }
        int stars = m_campaignMgr.GetStarTallyForCampaign(m_campaignName);
        int maxStars = m_campaignMgr.GetStarGoalForCampaign(m_campaignName);
        string starCountText = stars + "/" + maxStars;
        if (starCountLabel != null) {
            starCountLabel.text = starCountText;
        }
        selectButton.GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 1);
        // The claim window depends only on CanClaim, independent of whether the panel is
        // accessible.
        if (CanClaim()) {
            claimWindow.SetActive(true);
        }
        else {
            claimWindow.SetActive(false);
        }
        if (CanAccess())
        {
            // Looks up the child named "SelectButton" under frontWindow and enables its collider
            // so it can be pressed.
            frontWindow.gameObject.transform.Find("SelectButton").GetComponent<BoxCollider>().enabled = true;
            selectButton.GetComponent<UIButton>().normalSprite = "ButtonGreen";
            selectButton.GetComponent<UIButton>().pressedSprite = "ButtonGreenDOWN";
            selectButton.GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 1);
            frontWindow.alpha = 1;
            panelBackSprite.color = new Color32(255, 255, 255, 255);
            crownCountWin.SetActive(true);
            starCountWin.SetActive(true);
            buttonBackSprite.gameObject.SetActive(true);
            // Label choice by tally, e.g. 0 of 3 gives "begin", 3 of 3 gives "play again", 1 of 3
            // gives "continue".
            if (stars < 1)
            {
                buttonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_map_begin");
            }
            else if (stars == maxStars)
            {
                buttonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_map_play_again");
            }
            else
            {
                buttonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_map_continue");
            }
        }
        else {
            frontWindow.gameObject.transform.Find("SelectButton").GetComponent<BoxCollider>().enabled = false;
            frontWindow.alpha = 0.5f;
            panelBackSprite.color = new Color32(128, 128, 128, 255);
            crownCountWin.SetActive(false);
            buttonBackSprite.gameObject.SetActive(false);
            starCountWin.SetActive(false);
            // A locked panel shows "play again" only when the tally already equals the goal;
            // otherwise the label is blank.
            if (stars == maxStars)
            {
                buttonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_map_play_again");
            }
            else
            {
                buttonLabel.text = string.Empty;
            }
        }
        // Runs after the access branch, so the claimed look overrides it and hides the counters
        // even on an accessible panel.
        if (HasClaimed()) {
            crownCountWin.SetActive(false);
            starCountWin.SetActive(false);
            mapSprite.color = new Color(0.33f, 0.50f, 0.26f);
            infoSprite.color = new Color(0.46f, 0.62f, 0.29f);
            levelLabel.text = UIMarkup.greenColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("library_slot_completed_title");
            levelLabel.gameObject.SetActive(true);
            gameObject.name = "z_" + order + "_" + m_campaignName;
        }
        else
        {
            // In this branch the crown counter is turned on again, including on locked panels
            // where the access branch had hidden it.
            int crownCount = m_campaignMgr.GetCampaignCrownRewards(m_campaignName);
            rewardLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("campaign_reward_title");
            crownLabel.text = crownCount.ToString();
            crownCountWin.SetActive(true);
            levelLabel.gameObject.SetActive(false);
        }
        // CanAccess is evaluated again here, so the age or prerequisite label is visible only
        // while the panel is locked.
        ageLabel.gameObject.SetActive(!CanAccess());
    }
    [XLua.Hotfix]
    public TagEnum CampaignID {
        get {
            return m_campaignName;
        }
        set {
        }
    }
}
