/*
 * Drives one book-shaped slot in the library research tree: it tracks which of up to four
 * consecutive tech levels the slot has reached and paints the slot to match. It also starts normal
 * or gem-paid instant research and shows the gem price to finish research already running. The
 * library window calls Init once and SetLibrary to attach the library entity, then calls UpdateUI
 * to refresh. UpdateUI moves m_tech and level forward past every tech the library has already
 * researched. It then picks a display state through SetButtonState, which stores it in
 * buttonState. Clicks on the research button lead to BeginResearch and then to either
 * AttemptResearchTech or ConfirmInstant followed by AttemptInstant; the finish button buys through
 * the research already running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One instance per tree slot, bound to a tech through its GameObject name. m_tech moves through
/// the slot's levels, while m_levelZeroTech stays on the base tech so that branch colouring follows
/// the base prerequisites.
/// </summary>
public class LibraryLeafController : MonoBehaviour
{
    /// <summary>
    /// Display states passed to SetButtonState and stored in buttonState. The methods compare
    /// against the literal numbers rather than these names, so the values must not change.
    /// </summary>
    public const int           RESEARCHED        = 0;
    public const int           ACTIVE            = 1;
    public const int           LEVEL_LOCKED      = 2;
    public const int           LOCKED            = 3;
    public const int           RESEARCHING       = 4;
    public const int           RESEARCH_LOCKED   = 5;

    /// <summary>
    /// The tech this slot currently offers. UpdateUI replaces it with the "_02", "_03" and "_04"
    /// ids as lower levels are found researched.
    /// </summary>
    private TechConfig         m_tech;
    /// <summary>
    /// The base tech read from the game config. Only Init and OnSoftReset set it, and
    /// UpdateBranchSprites reads its requirements.
    /// </summary>
    private TechConfig         m_levelZeroTech;
    private LibraryTreeWinController m_libraryWin;
    private EntityController   m_library;
    public UIMultistateImageButton image;
    /// <summary>
    /// Last state applied by SetButtonState. FixedUpdate and BeginResearch read it to decide
    /// whether to act.
    /// </summary>
    public int                 buttonState;
    public UISprite            iconSprite;
    public UISprite            backgroundSprite;
    public GameObject[]        branchSprites;
    public UILabel             titleLabel;
    public UILabel             levelLabel;
    public UILabel             reqLabel;
    public UILabel             descriptionLabel;
    public UILabel             costLabel;
    private UILabel            infoLabel;
    /// <summary>
    /// Ids of the four levels of this slot, filled by PopulateInfoPanel and read by SetInfoPanels
    /// to build the info text.
    /// </summary>
    private string             techLevelOneString = string.Empty;
    private string             techLevelTwoString = string.Empty;
    private string             techLevelThreeString = string.Empty;
    private string             techLevelFourString = string.Empty;
    public int                 level;
    public GameObject          infoButton;
    public GameObject          infoPanel;
    public GameObject          researchButton;
    public GameObject          finishButton;
    public GameObject[]        levelSprites;
    public GameObject          upgradingWin;
    private UILabel            crownCost;
    /// <summary>
    /// True while the info panel is open after a toggle. Init resets it, and ToggleInfoWindow flips
    /// it.
    /// </summary>
    private bool               infoShown;
    /// <summary>
    /// Guards the one-time setup in Init so that click handlers are not combined onto the buttons a
    /// second time.
    /// </summary>
    private bool               m_inited;
    /// <summary>
    /// Colour used for branches whose prerequisite has been researched. Init copies it from the
    /// first branch sprite before any greying happens.
    /// </summary>
    private Color32            branchColor = new Color32(0, 0, 0, 0);

    /// <summary>
    /// Runs when the player confirms the instant-research popup. Prices are recomputed from the
    /// current stats instead of reusing the popup's numbers. If the player has enough gems, it
    /// charges any owned resources plus gems for the shortfall and time, then completes the
    /// research at once.
    /// </summary>
    public void AttemptInstant()
    {

        // The tech time, scaled by 60, is what gets priced in gems; BeginResearch and
        // ConfirmInstant use the same scaling, so the prices they show match this charge.
        double displayTime = m_tech.GetTime() *60;
        TagEnum displayResourceType = m_tech.GetCost().Key;
        int displayResourceCost = m_tech.GetCost().Value;

        // Shortfall of the cost resource. It is positive when the player owns less than the cost
        // and zero or negative when the player owns enough.
        int resourceToSubtract = displayResourceCost - m_library.pm.GetTotalStat(displayResourceType);
        int conversion = BuyoutCalculator.ConvertResourcesToGems(resourceToSubtract, displayResourceType);
        int timeConversion = BuyoutCalculator.ConvertTimeToGems(displayTime, true);
        int totalCost = conversion + timeConversion;
        int totalGems = m_library.pm.GetTotalStat(TagEnum.GEMS);

        // All gems are taken in one step after the resource deduction. If the player cannot afford
        // the full gem total, nothing is deducted and the not-enough popup appears instead.
        if ( totalCost <= totalGems )
        {
            // Owned resources taken. When nothing is missing the whole cost is removed; otherwise
            // cost minus shortfall, which equals everything owned. Example: cost 1000, owned 600
            // gives a shortfall of 400 paid in gems and 600 removed. With 1500 owned the shortfall
            // is -500, so 1000 is removed.
            int resourcesToRemove = resourceToSubtract <= 0 ? displayResourceCost : displayResourceCost - resourceToSubtract;

            int temp = m_library.pm.GetTotalStat( displayResourceType );

            // Skipped when the player owns none of the resource, so no zero-amount spend event or
            // subtraction is recorded.
            if ( resourcesToRemove > 0 )
            {

                int maxResources = m_library.pm.GetTotalMaxStat( displayResourceType );

                Analytics.Platform.SpendEvent("instant", "tech_track", string.Empty, displayResourceType, resourcesToRemove, m_tech.id , 0, 1, temp, maxResources, null);
                m_library.pm.SimSubtract(displayResourceType, resourcesToRemove);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(displayResourceType, resourcesToRemove, BgAnalysis.ChangeReason.LIBRARY_TECHNOLOGY);
            }

            // Gem balance read before the gem deduction, logged as the balance before spending.
            temp = m_library.pm.GetTotalStat(TagEnum.GEMS);

            Analytics.Platform.SpendEvent("instant", "tech_track", string.Empty, TagEnum.GEMS, totalCost, m_tech.id, 0, 1, temp, 0, null);
            m_library.pm.SimSubtract(TagEnum.GEMS, totalCost);
            // The gem spend is recorded in two parts, one for the resource conversion and one for
            // the time conversion. Together they add up to totalCost.
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, conversion, displayResourceType);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, timeConversion, TagEnum.time);

            // The charge has already been made at this point. The parent window is refreshed
            // afterwards so that every leaf picks up the new research state.
            m_library.InstantResearch(m_tech);
            GlobalMessage.Add(m_tech.GetFormattedDescriptionText());
            m_libraryWin.UpdateUI();
        }
        else
        {
            WinMgr.GetInstance().NotEnoughCrowns();
        }
    }

    /// <summary>
    /// Normal research path from the purchase popup. It refuses with a message, in this order, when
    /// the library is already researching, cannot start this tech, or is upgrading. Otherwise, if
    /// the tech is not yet researched and the player can pay, research starts.
    /// </summary>
    public void AttemptResearchTech()
    {
        if (m_library.GetTechBeingResearched() != null)
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_already_researching"));
        }
        else if (!m_library.CanStartLibraryResearch(m_tech))
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_must_upgrade"));
        }
        else if (m_library.IsUpgrading())
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_finish_upgrading"));
        }
        else if ((m_library != null) 
                 && (!m_library.HasResearchedTech(m_tech)))
        {
            // When resources are short, CheckPurchaseRequirements opens a buy popup and returns
            // false. That popup's callback is ResearchTech, so research starts later from there
            // instead of here.
            if (CheckPurchaseRequirements())
            {
                m_library.StartLibraryResearch(m_tech);
                m_libraryWin.UpdateUI();
            }
        }
    }

    /// <summary>
    /// Handler for the research button. It builds the popup strings for both paying options and
    /// shows the purchase popup only while the slot is in the ACTIVE state.
    /// </summary>
    public void BeginResearch()
    {
        double insttime  = m_tech.GetTime() * 60;
        // The instant price shown here subtracts the resource held in Main's player model, which
        // is the same model used by CheckPurchaseRequirements and the cost label in UpdateUI.
        int resourceCost = m_tech.GetCost().Value - Main.GetInstance().pm.GetTotalStat(m_tech.GetCost().Key);
        int resourceConv = BuyoutCalculator.ConvertResourcesToGems(resourceCost, m_tech.GetCost().Key);
        int timeConv = BuyoutCalculator.ConvertTimeToGems(insttime, true);
        int conversion = resourceConv + timeConv;
        string instString = "[time]" + Main.GetInstance().miscMessagesMgr.GetWithLoc("upgrade_instant_label");
        string instantCostString = NumericFormatter.ToDelimitedString(conversion) + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
        string instantTimeString = "[time]" + UIMarkup.GetTimeString(insttime);
        string resourceCostString = NumericFormatter.ToDelimitedString(m_tech.GetCost().Value) + UIMarkup.GetResourceTextIcon(m_tech.GetCost().Key);
        // In every other state the click does nothing, even though the strings above have already
        // been built.
        if (buttonState == 1)
        {
            string title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_research"), m_tech.GetDisplayName());
            string body = m_tech.GetFormattedDescriptionText();
            DBG.AddEventHistory("library_leaf_click: " + m_tech.GetDisplayName());
            // Two callbacks are passed: AttemptResearchTech pays the resource cost normally, and
            // ConfirmInstant leads to the gem-priced instant path.
            WinMgr.GetInstance().ShowPurchasePopup(title, body, new Action(this.AttemptResearchTech), resourceCostString, new Action(this.ConfirmInstant), instantCostString, instantTimeString, instString);
        }
    }

    /// <summary>
    /// Returns true when the player can pay the tech cost, or always in god mode. When short, it
    /// offers to buy exactly the missing amount and returns false. Example: cost 500, owned 300
    /// offers 200.
    /// </summary>
    private bool CheckPurchaseRequirements()
    {
        Main mainInstance = Main.GetInstance();
        if (!Main.godMode)
        {
            int resource = mainInstance.pm.GetTotalStat(m_tech.GetCost().Key);
            if (resource < m_tech.GetCost().Value)
            {
                WinMgr.GetInstance().ShowResourceBuyPopup(m_tech.GetCost().Value - resource, m_tech.GetCost().Key, "tech_track", m_tech.id, 0, new Action(this.ResearchTech));
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// First step of instant research. It prices the shortfall and time in gems, checks that the
    /// full cost could fit in storage, and then asks for a yes/no confirmation that calls
    /// AttemptInstant.
    /// </summary>
    private void ConfirmInstant()
    {

        double displayTime = m_tech.GetTime() * 60;
        TagEnum displayResourceType = m_tech.GetCost().Key;
        int displayResourceCost = m_tech.GetCost().Value;


        // Same shortfall formula as in AttemptInstant, read from the library's player model.
        int resourcesToSubtract = displayResourceCost - m_library.pm.GetTotalStat(displayResourceType);
        int resourceConversion = BuyoutCalculator.ConvertResourcesToGems(resourcesToSubtract, displayResourceType);
        int timeConversion = BuyoutCalculator.ConvertTimeToGems(displayTime, true);

        int totalCost = resourceConversion + timeConversion;


        // StorageCheck adds the owned amount back to this shortfall, so the amount it tests equals
        // the full tech cost. Example: cost 1000, owned 600, shortfall 400 gives 600 + 400 = 1000
        // compared with the storage maximum.
        if (StorageCheck(resourcesToSubtract, displayResourceType))
        {
            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_title");
            string body = string.Empty;
            // A total under one gem shows the "free" body text instead of a price.
            if (totalCost < 1)
            {
                body = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body_free");
            }
            else
            {
                body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_finish_instant_body"), NumericFormatter.ToDelimitedString(totalCost), UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
            }
            WinMgr.GetInstance().ShowYesNoPopup(title, body,false,0f, new Action(this.AttemptInstant));
        }
    }

    /// <summary>
    /// Refreshes the finish button's gem price every physics step while this slot's research is
    /// running, because the price shrinks as time runs out.
    /// </summary>
    private void FixedUpdate()
    {
        if (buttonState == 4)
        {
            this.SetFinish();
        }
    }

    /// <summary>
    /// Attaches the slot to its window and does one-time setup: it reads the tech from the config,
    /// builds the info text, styles the finish button, and adds click handlers. Later calls only
    /// close the info-panel flag.
    /// </summary>
    public void Init( LibraryTreeWinController win )
    {
        this.infoShown = false;
        if (!m_inited)
        {
            m_inited = true;
            this.level = 0;
            m_libraryWin = win;
            this.infoShown = false;
            // The GameObject's name must be a key in the techs config, because the indexer is used
            // here with no fallback.
            this.m_tech = Main.gameConfig.techs[base.name];
            this.m_levelZeroTech = this.m_tech;
            base.gameObject.SetActive(true);
            // Captured before UpdateBranchSprites ever greys a branch, so this is the original
            // colour. It requires at least one entry in branchSprites.
            branchColor = (Color32)branchSprites[0].GetComponent<UISprite>().color;
            this.PopulateInfoPanel();
            // Cached here because SetFinish writes the gem price into this label, and SetFinish
            // runs only after Init.
            this.crownCost = finishButton.transform.FindChild("Label").GetComponent<UILabel>();
            finishButton.transform.FindChild("Frame").GetComponent<UISprite>().spriteName = "ButtonAqua";
            finishButton.transform.FindChild("LabelT").GetComponent<UILabel>().text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_finish_now");
            finishButton.GetComponent<UIButton>().tweenTarget = finishButton.transform.FindChild("Frame").gameObject;
            finishButton.GetComponent<UIButton>().pressedSprite = "ButtonAquaDOWN";
            finishButton.GetComponent<UIButton>().normalSprite = "ButtonAqua";
            // The UIButton component is switched off, but clicks still reach the UIEventListener
            // handler added below.
            researchButton.GetComponent<UIButton>().enabled = false;
            UIEventListener listener = UIEventListener.Get(this.researchButton);
            // Delegate.Combine keeps any handler that was already on the listener and appends this
            // one.
            listener.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go) {

				DBG.AddEventHistory("market_win_close_click");

				this.BeginResearch();
            }));
            UIEventListener infoListener = UIEventListener.Get(this.infoButton);
            infoListener.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(infoListener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go) {

				DBG.AddEventHistory("market_win_close_click");

                this.ToggleInfoWindow();
            }));
            UIEventListener finishListener = UIEventListener.Get(this.finishButton);
            // The finish button buys through the library's current research. The library, not this
            // slot, decides whether the player can afford it.
            finishListener.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(finishListener.onClick, new UIEventListener.VoidDelegate(delegate(GameObject go) {

				DBG.AddEventHistory("library_tree_finish_click");

				if (this.m_library.CanBuyThrough())
                {
                    this.m_library.DoBuyThrough();
                }
                else
                {
                    WinMgr.GetInstance().NotEnoughCrowns();
                }
            }));
        }
    }

    /// <summary>
    /// True once UpdateUI has moved past all four levels, where level becomes 4.
    /// </summary>
    public bool IsCompleted()
    {
        return (level > 3);
    }

    /// <summary>
    /// True only when the library's current research has this slot's current tech id. Another level
    /// of the same slot does not count.
    /// </summary>
    public bool IsResearching()
    {
        return ((m_library.GetTechBeingResearched() != null) && m_library.GetTechBeingResearched().id == m_tech.id);
    }

    /// <summary>
    /// Puts the slot back on its base tech at level 0. The labels, info text and state are not
    /// repainted here, so UpdateUI still has to run afterwards.
    /// </summary>
    public void OnSoftReset()
    {
        level = 0;
        this.m_tech = Main.gameConfig.techs[base.name];
        this.m_levelZeroTech = this.m_tech;
    }

    /// <summary>
    /// Works out the four level ids from the current id and then rebuilds the info text. An id
    /// ending in 2, 3 or 4 is taken to carry a three-character suffix such as "_03", which is
    /// stripped to get the base; any other id is itself the base.
    /// </summary>
    public void PopulateInfoPanel()
    {
        if (m_tech.id.Substring(m_tech.id.Length - 1) == "2")
        {
            // Example: "x_03" minus its last three characters gives "x", so the levels become "x",
            // "x_02", "x_03" and "x_04".
            string simplifiedId = m_tech.id.Remove(m_tech.id.Length - 3);
            techLevelOneString = simplifiedId;
            techLevelTwoString = m_tech.id;
            techLevelThreeString = simplifiedId + "_03";
            techLevelFourString = simplifiedId + "_04";
        }
        else if (m_tech.id.Substring(m_tech.id.Length - 1) == "3")
        {
            string simplifiedId = m_tech.id.Remove(m_tech.id.Length - 3);
            techLevelOneString = simplifiedId;
            techLevelTwoString = simplifiedId + "_02";
            techLevelThreeString = m_tech.id;
            techLevelFourString = simplifiedId + "_04";
        }
        else if (m_tech.id.Substring(m_tech.id.Length - 1) == "4")
        {
            string simplifiedId = m_tech.id.Remove(m_tech.id.Length - 3);
            techLevelOneString = simplifiedId;
            techLevelTwoString = simplifiedId + "_02";
            techLevelThreeString = simplifiedId + "_03";
            techLevelFourString = m_tech.id;
        }
        else
        {
            techLevelOneString = m_tech.id;
            techLevelTwoString = m_tech.id + "_02";
            techLevelThreeString = m_tech.id + "_03";
            techLevelFourString = m_tech.id + "_04";
        }
        this.SetInfoPanels();
    }

    /// <summary>
    /// Starts research without any checks. It is used as the callback after the player buys missing
    /// resources.
    /// </summary>
    public void ResearchTech()
    {
        m_library.StartLibraryResearch(m_tech);
        m_libraryWin.UpdateUI();
    }

    /// <summary>
    /// Applies one of the six display states by setting colours, sprites, button visibility and
    /// requirement text, then records the state and recolours the branches. Each state overwrites
    /// the visible properties itself, so the result does not depend on the state set before.
    /// </summary>
    public void SetButtonState(int state)
    {
        // Looked up again on every call. The child named "UpgradingWin" must exist, or the
        // .gameObject access throws.
        upgradingWin = (transform.FindChild("UpgradingWin")).gameObject;
        researchButton.transform.GetComponent<UIButton>().tweenTarget = researchButton.transform.FindChild("Frame").gameObject;
        // LOCKED: the slot is greyed out and shows which prerequisite techs are required.
        if (state == 3)
        {
            titleLabel.color = new Color(1f, 1f, 1f, 0.5f);
            levelLabel.color = new Color32(0xff, 0xfc, 0xd5, 0x7f);
            descriptionLabel.color = new Color(1f, 1f, 1f, 0.5f);
            reqLabel.color = new Color32(0xff, 0xfc, 0xd5, 0x7f);
            levelLabel.effectColor = new Color32(40, 40, 40, 0x80);
            descriptionLabel.effectColor = new Color32(40, 40, 40, 0x80);
            titleLabel.effectColor = new Color32(40, 40, 40, 0x80);
            backgroundSprite.color = new Color(1f, 1f, 1f, 1f);
            infoPanel.SetActive(false);
            infoButton.transform.Find("InfoButtonSprite").GetComponent<UISprite>().color = new Color32(180, 180, 180, 0xe1);
            infoButton.transform.GetComponent<UIButton>().pressed = new Color32(180, 180, 180, 0xe1);
            infoButton.transform.GetComponent<UIButton>().defaultColor = new Color32(180, 180, 180, 0xe1);
            upgradingWin.SetActive(false);
            iconSprite.color = new Color(1f, 1f, 1f, 0.25f);
            backgroundSprite.spriteName = "libraryDeadBook";
            // The error colour markup is placed in front of the existing cost text, which UpdateUI
            // rebuilds after it picks a state.
            this.costLabel.text = UIMarkup.errorColor + this.costLabel.text;
            researchButton.SetActive(false);
            finishButton.SetActive(false);
            string textToAdd = string.Empty;
            // Every "TECH" requirement is listed. The first gets the "requires" prefix and the
            // others are joined with the localized "or", so a single requirement reads as one
            // prefix plus one name.
            foreach (KeyValuePair<string, string> kvp in m_tech.requirements)
            {
                if (kvp.Key == "TECH")
                {
                    if (textToAdd == string.Empty)
                    {
                        textToAdd = textToAdd + Main.GetInstance().miscMessagesMgr.GetWithLoc("library_requires") + TechConfig.Get(kvp.Value).GetDisplayName();
                    }
                    else
                    {
                        textToAdd = textToAdd + Main.GetInstance().miscMessagesMgr.GetWithLoc("info_or") + TechConfig.Get(kvp.Value).GetDisplayName();
                    }
                }
            }
            this.reqLabel.text = textToAdd;
            this.reqLabel.gameObject.SetActive(true);
            buttonState = 3;
        }
        // ACTIVE: full colours and a green research button.
        if (state == 1)
        {
            titleLabel.color = new Color(1f, 1f, 1f, 1f);
            levelLabel.color = new Color32(0xff, 0xfc, 0xd5, 0xff);
            descriptionLabel.color = new Color32(0xda, 0xb8, 0x85, 0xff);
            reqLabel.color = new Color32(0xff, 0xfc, 0xd5, 0xff);
            backgroundSprite.color = new Color(1f, 1f, 1f, 1f);
            this.iconSprite.color = new Color(1f, 1f, 1f, 1f);
            // The first character of the tech id picks the book colour and text shadow. Ids
            // starting with any other letter keep whatever sprite and shadow they had before.
            if (this.m_tech.id[0] == 'e')
            {
                backgroundSprite.spriteName = "libraryYellowBook";
                levelLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
                descriptionLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
                titleLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
            }
            else if (this.m_tech.id[0] == 'd')
            {
                backgroundSprite.spriteName = "libraryBlueBook";
                levelLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
                descriptionLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
                titleLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
            }
            else if (this.m_tech.id[0] == 'm')
            {
                backgroundSprite.spriteName = "libraryRedBook";
                levelLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
                descriptionLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
                titleLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
            }
            infoPanel.SetActive(false);
            infoButton.transform.Find("InfoButtonSprite").GetComponent<UISprite>().color = new Color32(240, 200, 120, 0xe1);
            infoButton.transform.GetComponent<UIButton>().pressed = new Color32(240, 200, 120, 0xe1);
            infoButton.transform.GetComponent<UIButton>().defaultColor = new Color32(240, 200, 120, 0xe1);
            upgradingWin.SetActive(false);
            researchButton.transform.FindChild("Frame").GetComponent<UISprite>().spriteName = "ButtonGreen";
            researchButton.transform.GetComponent<UIButton>().normalSprite = "ButtonGreen";
            researchButton.transform.GetComponent<UIButton>().pressedSprite = "ButtonGreenDOWN";
            researchButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color32(0xff, 0xff, 0xff, 0xff);
            this.costLabel.text = this.costLabel.text;
            // The research button is hidden while the library is researching any tech, not only
            // this one.
            researchButton.SetActive(!m_library.IsResearching());
            finishButton.SetActive(false);
            this.reqLabel.gameObject.SetActive(false);
            buttonState = 1;
        }
        // RESEARCHING: the upgrading overlay and finish button appear, and SetFinish fills in the
        // current gem price before the button is shown.
        if (state == 4)
        {
            titleLabel.color = new Color(1f, 1f, 1f, 1f);
            levelLabel.color = new Color32(0xff, 0xfc, 0xd5, 0xff);
            descriptionLabel.color = new Color32(0xda, 0xb8, 0x85, 0xff);
            reqLabel.color = new Color32(0xff, 0xfc, 0xd5, 0xff);
            backgroundSprite.color = new Color(1f, 1f, 1f, 1f);
            iconSprite.color = new Color(1f, 1f, 1f, 1f);
            infoPanel.SetActive(false);
            infoButton.transform.Find("InfoButtonSprite").GetComponent<UISprite>().color = new Color32(240, 200, 120, 0xe1);
            infoButton.transform.GetComponent<UIButton>().pressed = new Color32(240, 200, 120, 0xe1);
            infoButton.transform.GetComponent<UIButton>().defaultColor = new Color32(240, 200, 120, 0xe1);
            upgradingWin.SetActive(true);
            if (this.m_tech.id[0] == 'e')
            {
                backgroundSprite.spriteName = "libraryYellowBook";
                levelLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
                descriptionLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
                titleLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
            }
            else if (this.m_tech.id[0] == 'd')
            {
                backgroundSprite.spriteName = "libraryBlueBook";
                levelLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
                descriptionLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
                titleLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
            }
            else if (this.m_tech.id[0] == 'm')
            {
                backgroundSprite.spriteName = "libraryRedBook";
                levelLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
                descriptionLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
                titleLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
            }
            researchButton.SetActive(false);
            this.reqLabel.gameObject.SetActive(false);
            this.SetFinish();
            finishButton.SetActive(true);
            buttonState = 4;
        }
        // RESEARCHED: every level is done, so no button is shown and the description is replaced
        // with the completed text.
        if (state == 0)
        {
            titleLabel.color = new Color(1f, 1f, 1f, 1f);
            levelLabel.color = new Color32(0xff, 0xfc, 0xd5, 0xff);
            descriptionLabel.color = new Color32(0xda, 0xb8, 0x85, 0xff);
            reqLabel.color = new Color32(0xff, 0xfc, 0xd5, 0xff);
            backgroundSprite.color = new Color(1f, 1f, 1f, 1f);
            iconSprite.color = new Color(1f, 1f, 1f, 1f);
            infoPanel.SetActive(false);
            infoButton.transform.Find("InfoButtonSprite").GetComponent<UISprite>().color = new Color32(240, 200, 120, 0xe1);
            infoButton.transform.GetComponent<UIButton>().pressed = new Color32(240, 200, 120, 0xe1);
            infoButton.transform.GetComponent<UIButton>().defaultColor = new Color32(240, 200, 120, 0xe1);
            upgradingWin.SetActive(false);
            if (this.m_tech.id[0] == 'e')
            {
                backgroundSprite.spriteName = "libraryYellowBook";
                levelLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
                descriptionLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
                titleLabel.effectColor = new Color32(0x3e, 0x26, 20, 0x80);
            }
            else if (this.m_tech.id[0] == 'd')
            {
                backgroundSprite.spriteName = "libraryBlueBook";
                levelLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
                descriptionLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
                titleLabel.effectColor = new Color32(0, 0x1a, 0x38, 0x80);
            }
            else if (this.m_tech.id[0] == 'm')
            {
                backgroundSprite.spriteName = "libraryRedBook";
                levelLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
                descriptionLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
                titleLabel.effectColor = new Color32(0x38, 0, 0, 0x80);
            }
            researchButton.SetActive(false);
            this.reqLabel.gameObject.SetActive(false);
            finishButton.SetActive(false);
            this.descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_slot_completed");
            buttonState = 0;
        }
        // RESEARCH_LOCKED: greyed out like LOCKED but with no requirement label, and it uses the
        // same completed description text as RESEARCHED.
        if (state == 5)
        {
            titleLabel.color = new Color(1f, 1f, 1f, 0.5f);
            levelLabel.color = new Color32(0xff, 0xfc, 0xd5, 0x7f);
            descriptionLabel.color = new Color32(0xda, 0xb8, 0x85, 0x7f);
            reqLabel.color = new Color32(0xff, 0xfc, 0xd5, 0x7f);
            levelLabel.effectColor = new Color32(40, 40, 40, 0x80);
            descriptionLabel.effectColor = new Color32(40, 40, 40, 0x80);
            titleLabel.effectColor = new Color32(40, 40, 40, 0x80);
            backgroundSprite.color = new Color(1f, 1f, 1f, 1f);
            iconSprite.color = new Color(1f, 1f, 1f, 0.25f);
            infoPanel.SetActive(false);
            infoButton.transform.Find("InfoButtonSprite").GetComponent<UISprite>().color = new Color32(180, 180, 180, 0xe1);
            infoButton.transform.GetComponent<UIButton>().pressed = new Color32(180, 180, 180, 0xe1);
            infoButton.transform.GetComponent<UIButton>().defaultColor = new Color32(180, 180, 180, 0xe1);
            upgradingWin.SetActive(false);
            backgroundSprite.spriteName = "libraryDeadBook";
            researchButton.SetActive(false);
            finishButton.SetActive(false);
            this.reqLabel.gameObject.SetActive(false);
            this.descriptionLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("library_slot_completed");
            buttonState = 5;
        }
        // LEVEL_LOCKED: greyed out, with a label giving the library level required.
        if (state == 2)
        {
            titleLabel.color = new Color(1f, 1f, 1f, 0.5f);
            levelLabel.color = new Color32(0xff, 0xfc, 0xd5, 0x7f);
            descriptionLabel.color = new Color32(0xda, 0xb8, 0x85, 0x7f);
            reqLabel.color = new Color32(0xff, 0xfc, 0xd5, 0x7f);
            levelLabel.effectColor = new Color32(40, 40, 40, 0x80);
            descriptionLabel.effectColor = new Color32(40, 40, 40, 0x80);
            titleLabel.effectColor = new Color32(40, 40, 40, 0x80);
            infoPanel.SetActive(false);
            infoButton.transform.Find("InfoButtonSprite").GetComponent<UISprite>().color = new Color32(180, 180, 180, 0xe1);
            infoButton.transform.GetComponent<UIButton>().pressed = new Color32(180, 180, 180, 0xe1);
            infoButton.transform.GetComponent<UIButton>().defaultColor = new Color32(180, 180, 180, 0xe1);
            upgradingWin.SetActive(false);
            iconSprite.color = new Color(1f, 1f, 1f, 0.25f);
            backgroundSprite.spriteName = "libraryDeadBook";
            researchButton.SetActive(false);
            finishButton.SetActive(false);
            // When several "LEVEL" requirements exist, the last one read sets the label. When
            // there are none, the label keeps its previous text.
            foreach (KeyValuePair<string, string> kvp in m_tech.requirements)
            {
                if (kvp.Key == "LEVEL")
                {
                    this.reqLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_requires_level"), kvp.Value);
                }
            }
            this.reqLabel.gameObject.SetActive(true);
            buttonState = 2;
        }
        // Runs after every state change, so branch colours always follow the latest research
        // results.
        this.UpdateBranchSprites();
    }

    /// <summary>
    /// Shows the gem price to finish the library's remaining research time, or the localized "free"
    /// text when that price is under one gem.
    /// </summary>
    public void SetFinish()
    {
        int conversion = BuyoutCalculator.ConvertTimeToGems(m_library.GetResearchTimeLeft(), true);
        string costText = NumericFormatter.ToDelimitedString(conversion) + UIMarkup.GetResourceTextIcon(TagEnum.GEMS);
        if (conversion < 1)
        {
            costText = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_free");
        }
        this.crownCost.text = costText;
    }

    /// <summary>
    /// Builds the info panel body from the four level ids: each level's heading followed by its
    /// description, with a newline between levels. It assumes TechConfig.Get finds all four ids.
    /// </summary>
    public void SetInfoPanels()
    {
        TechConfig techLevelOne = TechConfig.Get(techLevelOneString);
        TechConfig techLevelTwo = TechConfig.Get(techLevelTwoString);
        TechConfig techLevelThree = TechConfig.Get(techLevelThreeString);
        TechConfig techLevelFour = TechConfig.Get(techLevelFourString);
        infoLabel = base.gameObject.transform.Find("InfoPanel/BodyLabel").GetComponent<UILabel>();
        string[] textToSet = new string[] { Main.GetInstance().miscMessagesMgr.GetWithLoc("library_slot_level_1"), techLevelOne.GetFormattedDescriptionText(), "\n", Main.GetInstance().miscMessagesMgr.GetWithLoc("library_slot_level_2"), techLevelTwo.GetFormattedDescriptionText(), "\n", Main.GetInstance().miscMessagesMgr.GetWithLoc("library_slot_level_3"), techLevelThree.GetFormattedDescriptionText(), "\n", Main.GetInstance().miscMessagesMgr.GetWithLoc("library_slot_level_4"), techLevelFour.GetFormattedDescriptionText() };
        this.infoLabel.text = string.Concat(textToSet);
    }

    /// <summary>
    /// Shows the first `level` of the four level pips. Example: level 2 turns on pips 0 and 1 and
    /// turns off 2 and 3. Values outside 0 to 4 leave the pips unchanged.
    /// </summary>
    public void SetLevel()
    {
        if (level == 0)
        {
            levelSprites[0].SetActive(false);
            levelSprites[1].SetActive(false);
            levelSprites[2].SetActive(false);
            levelSprites[3].SetActive(false);
        }
        if (level == 1)
        {
            levelSprites[0].SetActive(true);
            levelSprites[1].SetActive(false);
            levelSprites[2].SetActive(false);
            levelSprites[3].SetActive(false);
        }
        if (level == 2)
        {
            levelSprites[0].SetActive(true);
            levelSprites[1].SetActive(true);
            levelSprites[2].SetActive(false);
            levelSprites[3].SetActive(false);
        }
        if (level == 3)
        {
            levelSprites[0].SetActive(true);
            levelSprites[1].SetActive(true);
            levelSprites[2].SetActive(true);
            levelSprites[3].SetActive(false);
        }
        if (level == 4)
        {
            levelSprites[0].SetActive(true);
            levelSprites[1].SetActive(true);
            levelSprites[2].SetActive(true);
            levelSprites[3].SetActive(true);
        }
    }

    /// <summary>
    /// Sets the library entity that almost every other method reads from. It must be set before
    /// UpdateUI or any click can run.
    /// </summary>
    public void SetLibrary(EntityController lib)
    {
        this.m_library = lib;
    }

	/// <summary>
	/// Returns true if the resource's storage maximum can hold the owned amount plus needAmount.
	/// Otherwise it logs a dialog event and posts a message that names the resource and suggests a
	/// building to upgrade.
	/// </summary>
	private bool StorageCheck( int needAmount , TagEnum resourceKey )
	{
		int res = m_library.pm.GetTotalStat( resourceKey );
		if ( m_library.pm.GetMaxResourceQuantity( resourceKey ) >= res + needAmount )
		{
			return true;
		}
		else
		{
			Analytics.GetEvent<DialogEvent>(null).GlobalMessage("resource_cant_hold", m_tech.id, 1);
			string errorString = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_cant_hold"), UIMarkup.GetResourceTextIcon(resourceKey))+"\n";
			// Gold advice depends on the first market entity: buy one if none exists, speed it up
			// if it is upgrading, otherwise upgrade it. Food points to the mill, and every other
			// resource points to the refinery.
			if ( resourceKey == TagEnum.GOLD )
			{
				IList<EntityController> menu = Main.GetInstance().tagQuery.Get(TagEnum.market);
				if ( menu.Count < 1 )
				{
					errorString += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_buy_market");
				}
				else if ( menu[0].IsUpgrading() )
				{
					errorString += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_speedup_market");
				}
				else
				{
					errorString += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_market");
				}
			}
			else if ( resourceKey == TagEnum.FOOD )
			{
				errorString += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_mill");
			}
			else
			{
				errorString += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_refinery");
			}
			
			GlobalMessage.Add(errorString);
			return false;
		}
	}
	
    /// <summary>
    /// Flips the info panel and the infoShown flag together, so the next click does the opposite.
    /// </summary>
    public void ToggleInfoWindow()
    {
        if (this.infoShown)
        {
            this.infoPanel.SetActive(false);
            this.infoShown = false;
        }
        else
        {
            this.infoPanel.SetActive(true);
            this.infoShown = true;
        }
    }

    /// <summary>
    /// Colours one branch sprite per "TECH" requirement of the base tech, in requirement order. A
    /// branch keeps the captured colour if that prerequisite is researched and turns grey if not.
    /// </summary>
    public void UpdateBranchSprites()
    {
        int knownChildren = 0;
        foreach (KeyValuePair<string, string> requirement in this.m_levelZeroTech.requirements)
        {
            if (requirement.Key == "TECH")
            {
                TechConfig config = Main.gameConfig.techs[requirement.Value];
                // A requirement with no matching branch sprite is logged as an error and skipped,
                // so a config with too many requirements cannot index past the array.
                if (knownChildren < this.branchSprites.Length)
                {
                    if (m_library.HasResearchedTech(config))
                    {
                        this.branchSprites[knownChildren].GetComponent<UISprite>().color = this.branchColor;
                    }
                    else
                    {
                        this.branchSprites[knownChildren].GetComponent<UISprite>().color = new Color32(130, 130, 130, 0xff);
                    }
                    knownChildren++;
                }
                else
                {
                    DBG.Log("LIBRARY ERROR: " + this.m_levelZeroTech.id + " tried to set out of index branch sprite with req " + requirement.Key, DBG.LogSeverity.ERROR);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the whole slot. While the current level's tech is researched, it moves m_tech to
    /// the next level id and calls itself again. It then picks the display state and rebuilds the
    /// cost label.
    /// </summary>
    public void UpdateUI()
    {
        bool levelReqMet = false;
        // True when the first library entity's level meets any one "LEVEL" requirement of the
        // current tech. This is worked out again on each recursive call because m_tech changes
        // between calls.
        foreach (KeyValuePair<string, string> kvp in m_tech.requirements)
        {
            if (kvp.Key == "LEVEL")
            {
                EntityController community = Main.GetInstance().tagQuery.Get(TagEnum.library)[0];
                if ((community.GetLevel() >= int.Parse(kvp.Value)) && !levelReqMet)
                {
                    levelReqMet = true;
                }
            }
        }
        iconSprite.SetUISpriteNameUsingXmlId(m_tech.GetName(), false);
        this.titleLabel.text = m_tech.GetDisplayName();
        // At level 4 the level title is blanked. Below that it shows level + 1, so the base tech
        // reads as level 1.
        if (level >= 4)
        {
            this.levelLabel.text = string.Empty;
        }
        else
        {
            this.levelLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_info_bar_title"), level + 1);
        }
        this.descriptionLabel.text = m_tech.GetFormattedDescriptionText();
        // Each branch below returns right after its recursive call, so the state selection further
        // down runs only in the deepest call.
        if (m_library.HasResearchedTech(m_tech))
        {
            // Example: the base "x" is researched, so the slot moves to "x_02" at level 1. If that
            // is researched too, the next call strips "_02" and moves to "x_03".
            if (level == 0)
            {
                string firstUpgrade = m_tech.id + "_02";
                this.m_tech = TechConfig.Get(firstUpgrade);
                level++;
                this.UpdateUI();
                return;
            }
            else if (level == 1)
            {
                string secondUpgrade = m_tech.id.Remove(m_tech.id.Length - 3) + "_03";
                this.m_tech = TechConfig.Get(secondUpgrade);
                level++;
                this.UpdateUI();
                return;
            }
            else if (level == 2)
            {
                string thirdUpgrade = m_tech.id.Remove(m_tech.id.Length - 3) + "_04";
                this.m_tech = TechConfig.Get(thirdUpgrade);
                level++;
                this.UpdateUI();
                return;
            }
            else if (level == 3)
            {
                level++;
                this.UpdateUI();
                return;
            }
            else if (level == 4)
            {
                level = 4;
            }
            this.SetLevel();
            // Priority order: completed, then can start, then library level not reached, then
            // locked.
            if (level > 3)
            {
                this.SetButtonState(0);
            }
            else if (m_library.CanStartLibraryResearch(m_tech))
            {
                this.SetButtonState(1);
            }
            else if (!levelReqMet)
            {
                this.SetButtonState(2);
            }
            else
            {
                this.SetButtonState(3);
            }
            // When the library is researching this exact tech, this check runs after the state
            // above and overrides it with RESEARCHING.
            LibraryTech lTech = m_library.GetTechBeingResearched();
            if ((lTech != null) 
                && (lTech.id == m_tech.id))
            {
                this.SetButtonState(4);
            }
        }
        else
        {
            if (level > 3)
            {
                this.SetButtonState(0);
            }
            else if (m_library.CanStartLibraryResearch(m_tech))
            {
                this.SetButtonState(1);
            }
            else if (!levelReqMet)
            {
                this.SetButtonState(2);
            }
            else
            {
                this.SetButtonState(3);
            }
            LibraryTech lTech = m_library.GetTechBeingResearched();
            if ((lTech != null) 
                && (lTech.id == m_tech.id))
            {
                this.SetButtonState(4);
            }
            this.SetLevel();
        }
        string costText = string.Empty;
        // The cost is shown in the error colour when the player holds less than the current tech's
        // cost. It is rebuilt last so that it replaces the cost text set by SetButtonState.
        if (Main.GetInstance().pm.GetTotalStat(m_tech.GetCost().Key) < m_tech.GetCost().Value)
        {
            costText = costText + UIMarkup.errorColor;
        }
        else
        {
            costText = costText + UIMarkup.baseColor;
        }
        costText = costText + NumericFormatter.ToDelimitedString(m_tech.GetCost().Value) + UIMarkup.GetResourceTextIcon(m_tech.GetCost().Key);
        this.costLabel.text = costText;
    }
}
