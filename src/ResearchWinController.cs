/*
 * Shows an armory's research options in five tabbed categories, plus the current research with
 * finish and cancel controls and the player's resource totals. Init wires the tab, finish and
 * cancel clicks and hides the slot templates. SetArmory then clones one slot for every
 * researchable tag of every category into a single grid. UpdateUI shows only the slots of the
 * selected category, highlights its tab, and refreshes the finish panel and resources. FixedUpdate
 * and the click handlers use m_armory without a null check, so SetArmory has to run before the
 * window is shown or ticked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using XLua;
public class ResearchWinController : MonoBehaviour
{
    /// <summary>
    /// These values are compared against ResearchSlotController.GetCategory in
    /// UpdateCategoryVisibility. Any other value hides every slot, highlights no tab and leaves the
    /// idle status label unchanged.
    /// </summary>
    public const int CATEGORY_TROOPS = 0;
    public const int CATEGORY_SPELLS = 1;
    public const int CATEGORY_GENERALS = 2;
    public const int CATEGORY_FACTORY = 3;
    public const int CATEGORY_AIRCRAFT = 4;
    
    // Tabs top window
    public UILabel troopsButtonLabel;
    public UILabel spellsButtonLabel;
    public UILabel generalsButtonLabel;
    public UILabel factoryButtonLabel;
    public UILabel aircraftButtonLabel;
    public UISprite troopsIconSprite;
    public UISprite aircraftIconSprite;
    public UISprite factoryIconSprite;
    public GameObject troopsButton;
    public GameObject spellsButton;
    public GameObject generalsButton;
    public GameObject factoryButton;
    public GameObject aircraftButton;

    public UIScrollView scrollView;
    
    // Selected tab highlight prefabs
    public GameObject troopsSelectedSprite;
    public GameObject spellsSelectedSprite;
    public GameObject generalsSelectedSprite;
    public GameObject factorySelectedSprite;
    public GameObject aircraftSelectedSprite;

    public GameObject itemGrid;
    public GameObject itemSlot;
    public GameObject generalSlot;
    /// <summary>
    /// Holds one controller per cloned slot across all five categories, in the order InitSlots
    /// creates them. ClearSlots empties it together with the grid's children.
    /// </summary>
    List<ResearchSlotController> m_slotControllers = new List<ResearchSlotController>();

    public GameObject closeButton;
    
    public GameObject finishWin;
    public GameObject finishButton;
    public GameObject cancelButton;
    public UILabel finishButtonLabel;
    public UILabel researchStatusLabel;
    public UISprite researchSprite;
    public UILabel titleLabel;
    
    public UILabel goldLabel;
    public UILabel foodLabel;
    public UILabel oilLabel;
    public UILabel gemLabel;
    public GameObject oilContainer;
    public UISprite gemSprite;
    public Transform oilChild;
    public Transform foodChild;

    EntityController m_armory;
    int m_category;
    bool m_slotsInited = false;
    /// <summary>
    /// When m_useOffset is true, UpdateCategoryVisibility shifts the scroll view left by m_offset.
    /// Init sets m_offset to twice the slot collider width, and Init and OnShow both reset
    /// m_useOffset to false.
    /// </summary>
    bool m_useOffset;
    float m_offset;

    /// <summary>
    /// The unselected colours are captured from the troops tab in Init, so deselected tabs go back
    /// to that tab's starting look. The selected colours are fixed at RGBA (150, 76, 26, 211).
    /// </summary>
    Color32 tabLabelUnEnableColor;
    Color32 tabIconUnEnableColor;
    Color32 tabLabelEnableColor = new Color32(150, 76, 26, 211);
    Color32 tabIconEnableColor = new Color32(150, 76, 26, 211);
    
    public void Init()
    {
        // These two reads must come before SetSelectedSprite first recolours the troops tab;
        // otherwise the selected colour would be captured as the unselected one.
        tabIconUnEnableColor = troopsIconSprite.color;
        tabLabelUnEnableColor = troopsButtonLabel.color;
        
        // The two templates are moved under the window root rather than the grid and then hidden.
        // ClearSlots destroys only grid children, so the templates survive and AddChild can clone
        // them again.
        Util.Parent(itemSlot, gameObject);
        NGUITools.SetActive(itemSlot, false);
        
        Util.Parent(generalSlot, gameObject);
        NGUITools.SetActive(generalSlot, false);
        
        troopsButtonLabel.text      = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_troops");
        spellsButtonLabel.text      = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_spells");
        generalsButtonLabel.text    = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_generals");
        factoryButtonLabel.text     = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_factory");
        aircraftButtonLabel.text    = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_aircraft");

        // Each tab handler sets the category and redraws the whole UI. The handlers are added with
        // +=, so calling Init a second time would register them again and run UpdateUI twice per
        // click.
        UIEventListener.Get(troopsButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("research_win_troops_click");
            m_category = CATEGORY_TROOPS;
            UpdateUI();
        };
        UIEventListener.Get(spellsButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("research_win_spells_click");
            m_category = CATEGORY_SPELLS;
            UpdateUI();
        };
        UIEventListener.Get(generalsButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("research_win_generals_click");
            m_category = CATEGORY_GENERALS;
            UpdateUI();
        };
        UIEventListener.Get(factoryButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("research_win_factory_click");
            m_category = CATEGORY_FACTORY;
            UpdateUI();
        };
        UIEventListener.Get(aircraftButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("research_win_aircraft_click");
            m_category = CATEGORY_AIRCRAFT;
            UpdateUI();
        };
        
        // A successful buy-through refreshes only the slot controllers; the finish panel and
        // status label catch up on the next FixedUpdate. If the buy-through cannot be paid, a
        // crown shortage popup is shown instead.
        UIEventListener.Get(finishButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("research_win_finish");
            
            if(m_armory.CanBuyThrough())
            {
                m_armory.DoBuyThrough();
                UpdateSlots();
            }
            else
            {
                WinMgr.GetInstance().NotEnoughCrowns();
            }
        };
        UIEventListener.Get(cancelButton).onClick += delegate(GameObject go)
        {
            DBG.AddEventHistory("research_win_cancel");
        
            string title;
            string body;
            title = Main.GetInstance().miscMessagesMgr.GetWithLoc("blacksmith_cancel_title");

            string displayName = m_armory.GetItemBeingResearchedDisplayName();
            // Elapsed time is total research time minus time left. For example, a 600 second
            // research with 550 left has run for 50, and that is compared with FREE_CANCEL_BUFFER
            // to pick the half or the full body text.
            if(m_armory.GetResearchTime() - m_armory.GetResearchTimeLeft() > GlobalVars.FREE_CANCEL_BUFFER)
            {
                body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("blacksmith_cancel_body_half"), displayName);
            }
            else
            {
                body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("blacksmith_cancel_body_full"), displayName);
            }
            
            // The research is cancelled only inside the yes callback. UpdateUI then hides the
            // finish panel if the armory is no longer researching.
            WinMgr.GetInstance().ShowYesNoPopup(title, body, 
            delegate()
            {
                m_armory.CancelResearch();
                UpdateUI();
            });
        };
        
        WinMgr.ModalInitHelper(gameObject, closeButton, Main.GetInstance().ShowMainCameraRender);
        
        m_category = CATEGORY_TROOPS;
        
        // The cast throws if the template's collider is not a BoxCollider. A slot 150 units wide
        // gives an m_offset of 300.
        float xoffset = ((BoxCollider)itemSlot.collider).size.x;

        m_offset = xoffset * 2;
        m_useOffset = false;

        // Only the resource labels are filled here; no slots exist until SetArmory calls
        // InitSlots.
        UpdateResources();
    }
    
    void ClearSlots()
    {
        // The loop walks child indices from last to first, so removing a child never shifts the
        // index of a child still waiting to be destroyed.
        for(int i = itemGrid.transform.childCount-1; i >= 0; --i)
        {
            NGUITools.Destroy(itemGrid.transform.GetChild(i).gameObject);
        }
        m_slotControllers.Clear();
    }
    
    void InitSlots()
    {
        ClearSlots();
    
        // Slots of all categories share one grid. Troops, factory and aircraft clone itemSlot,
        // while spells and generals clone generalSlot. Each slot is named after its tag, and
        // UpdateCategoryVisibility filters them later.
        foreach(TagEnum troop_type in m_armory.GetTroopTypes())
        {
            GameObject slot = NGUITools.AddChild(itemGrid,itemSlot);
            slot.GetComponent<ResearchSlotController>().Init(troop_type, m_armory, CATEGORY_TROOPS);
            slot.name = troop_type.ToString();
            m_slotControllers.Add(slot.GetComponent<ResearchSlotController>());
        }
        
        foreach(TagEnum spell_type in m_armory.GetSpellTypes())
        {
            GameObject slot = NGUITools.AddChild(itemGrid,generalSlot);
            slot.GetComponent<ResearchSlotController>().Init(spell_type, m_armory, CATEGORY_SPELLS);
            slot.name = spell_type.ToString();
            m_slotControllers.Add(slot.GetComponent<ResearchSlotController>());
        }
        
        foreach(TagEnum general_type in m_armory.GetGeneralTypes())
        {
            GameObject slot = NGUITools.AddChild(itemGrid,generalSlot);
            slot.GetComponent<ResearchSlotController>().Init(general_type, m_armory, CATEGORY_GENERALS);
            slot.name = general_type.ToString();
            m_slotControllers.Add(slot.GetComponent<ResearchSlotController>());
        }
        
        foreach(TagEnum factory_type in m_armory.GetFactoryTypes())
        {
            GameObject slot = NGUITools.AddChild(itemGrid, itemSlot);
            slot.GetComponent<ResearchSlotController>().Init(factory_type, m_armory, CATEGORY_FACTORY);
            slot.name = factory_type.ToString();
            m_slotControllers.Add(slot.GetComponent<ResearchSlotController>());
        }
        
        foreach(TagEnum aircraft_type in m_armory.GetAircraftTypes())
        {
            GameObject slot = NGUITools.AddChild(itemGrid, itemSlot);
            slot.GetComponent<ResearchSlotController>().Init(aircraft_type, m_armory, CATEGORY_AIRCRAFT);
            slot.name = aircraft_type.ToString();
            m_slotControllers.Add(slot.GetComponent<ResearchSlotController>());
        }
        
        // The flag asks UIGrid to lay out the new children again on its next update rather than at
        // once.
        itemGrid.GetComponent<UIGrid>().repositionNow = true;
    }
    
    void UpdateCategoryVisibility()
    {
        foreach(ResearchSlotController controller in m_slotControllers)
        {
            controller.gameObject.SetActive((controller.GetCategory() == m_category));
        }
        
        itemGrid.GetComponent<UIGrid>().repositionNow = true;
        // The scroll view is snapped back to its start first. With the offset in use, the grid's
        // anchor is disabled so it does not pull the grid back before the view moves left by
        // m_offset.
        scrollView.ResetPosition();
        
        if(m_useOffset)
        {
            itemGrid.GetComponent<UIAnchor>().enabled = false;
            scrollView.MoveRelative(new Vector3(-m_offset, 0, 0));
        }
    }
    
    void SetSelectedSprite()
    {
        troopsSelectedSprite.SetActive(false);
        spellsSelectedSprite.SetActive(false);
        generalsSelectedSprite.SetActive(false);
        factorySelectedSprite.SetActive(false);
        aircraftSelectedSprite.SetActive(false);

        // Only the troops, aircraft and factory tabs have icon and label tinting. Spells and
        // generals change only their selected-highlight object.
        troopsIconSprite.color = tabIconUnEnableColor;
        aircraftIconSprite.color = tabIconUnEnableColor;
        factoryIconSprite.color = tabIconUnEnableColor;
        
        troopsButtonLabel.color = tabLabelUnEnableColor;
        aircraftButtonLabel.color = tabLabelUnEnableColor;
        factoryButtonLabel.color = tabLabelUnEnableColor;

        
        switch(m_category)
        {
            case CATEGORY_TROOPS:
                troopsSelectedSprite.SetActive(true);
                troopsIconSprite.color = tabIconEnableColor;
                troopsButtonLabel.color = tabLabelEnableColor;
                break;
            case CATEGORY_SPELLS:
                spellsSelectedSprite.SetActive(true);
                break;
            case CATEGORY_GENERALS:
                generalsSelectedSprite.SetActive(true);
                break;
            case CATEGORY_FACTORY:
                factorySelectedSprite.SetActive(true);
                factoryIconSprite.color = tabIconEnableColor;
                factoryButtonLabel.color = tabLabelEnableColor;
                break;
            case CATEGORY_AIRCRAFT:
                aircraftSelectedSprite.SetActive(true);
                aircraftIconSprite.color = tabIconEnableColor;
                aircraftButtonLabel.color = tabLabelEnableColor;
                break;
        }
    }
    
    void UpdateFinishWin()
    {
        // The finish panel is visible only while the armory is researching; a cost above zero
        // shows a priced button, and anything else shows the free text.
        if(m_armory.IsResearching())
        {
            finishWin.SetActive(true);
            if(m_armory.GetBuyThroughCost() > 0)
            {
                string crownString = NumericFormatter.ToDelimitedString(m_armory.GetBuyThroughCost());
                // The cost is checked against the player's GEMS total. For example, a cost of
                // 1,200 with 900 gems gets wrapped in the error-colour markup, while any cost up
                // to the gem total is shown plain.
                if(m_armory.GetBuyThroughCost() > m_armory.pm.GetTotalStat(TagEnum.GEMS))
                    crownString = UIMarkup.errorColor + NumericFormatter.ToDelimitedString(m_armory.GetBuyThroughCost()) + UIMarkup.endMarkup;
                    
                finishButtonLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_now"), crownString, UIMarkup.GetResourceTextIcon(TagEnum.GEMS));
            }
            else
            {
                finishButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_finish_free");
            }
        }
        else
        {
            finishWin.SetActive(false);
        }
    }

    public void UpdateResources()
    {
        // The totals come from Main's player model, not from the armory's pm.
        PlayerModel pm = Main.GetInstance().pm;
        goldLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GOLD));
        foodLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.FOOD));
        oilLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.OIL));
        // When oil is hidden, the gem sprite is re-anchored to the food entry to close the gap.
        // The activeSelf checks make the re-anchoring happen only when visibility actually
        // changes, though the oil label is written at the top of the method either way.
        if(!Util.ShouldShowOil())
        {
            if(oilContainer != null && oilContainer.activeSelf)
            {
                oilContainer.SetActive(false);
                gemSprite.SetAnchor(foodChild);
            }
        }
        else if(oilContainer != null)
        {
            if(!oilContainer.activeSelf)
            {
                oilContainer.SetActive(true);
                gemSprite.SetAnchor(oilChild);
            }
            oilLabel.text =  NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.OIL));
        }
        gemLabel.text = NumericFormatter.ToDelimitedString(pm.GetTotalStat(TagEnum.GEMS));
    }
    
    bool IsUniqueUnitUnlocked()
    {
        // A nation with no unique unit never counts as unlocked.
        TagEnum uniqueUnit = NationConfig.Get(m_armory.pm.GetNation()).uniqueUnit;
        if(uniqueUnit == TagEnum.undefined)
            return false;
        
        int troopLevel = m_armory.pm.GetTroopLevel(uniqueUnit);
        // The required levels are soldier 3, cavalry 1 and archer 2, with 100 for any other unit.
        // The test is exact equality, so a soldier at level 4 returns false.
        int requiredLevel = 100;
        switch(uniqueUnit)
        {
        case TagEnum.soldier: requiredLevel = 3; break;
        case TagEnum.cavalry: requiredLevel = 1; break;
        case TagEnum.archer: requiredLevel = 2; break;
        }

        return (troopLevel == requiredLevel);
    }

    void OnEnable()
    {
        // Registers the window with WinMgr while it is enabled, and OnDisable removes it again.
        WinMgr.GetInstance().AddOpenedWindow(gameObject);
    }

    void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }

    public void OnShow()
    {
        m_useOffset = false;
        // All four conditions must hold: the one-time stat is still below 1, no rails sequence is
        // running, the armory level is above 1 and the unique unit sits at its required level. The
        // rails id is "unique_unit_" plus the lower-cased nation tag. Adding 1 to the stat keeps
        // this from firing again, and the troops tab is forced so the sequence opens on the troop
        // slots.
        if(m_armory.pm.GetTotalStat(TagEnum.STAT_FTUE_UNIQUE_UNIT) < 1 && !RailsMgr.Instance.IsEnabled() && m_armory.GetLevel() > 1 && IsUniqueUnitUnlocked())
        {
            string name = "unique_unit_";
            name += Tag.GetStringFromTag(m_armory.pm.GetNation()).ToLower();
            RailsMgr.Instance.Go(name, true);
            m_armory.pm.SimAdd(TagEnum.STAT_FTUE_UNIQUE_UNIT, 1);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_UNIQUE_UNIT, 1, BgAnalysis.GETRESON.NONE);
            Main.GetInstance().UpdateEntity(m_armory);

            m_category = CATEGORY_TROOPS;
        }
        UpdateUI();
    }
    
    /// <summary>
    /// Slot visibility is set first, then tab highlight, finish panel and resource labels; each of
    /// these steps reads only m_category or m_armory.
    /// </summary>
    public void UpdateUI()
    {
        UpdateCategoryVisibility();
        SetSelectedSprite();
        UpdateFinishWin();
        UpdateResources();
    }
    
    /// <summary>
    /// Every slot is rebuilt for the new armory, but the current category is not changed here, so
    /// UpdateUI or SetCategory is still needed to show the right subset.
    /// </summary>
    public void SetArmory(EntityController armory)
    {
        m_armory = armory;
        titleLabel.text = m_armory.GetDisplayName();
        InitSlots();
    }
    
    public void SetCategory(int category)
    {
        m_category = category;
        UpdateUI();
    }
    
    /// <summary>
    /// Only existing slot controllers are refreshed; call SetArmory to rebuild the slot list.
    /// </summary>
    public void UpdateSlots()
    {
        foreach(ResearchSlotController slot in m_slotControllers)
        {
            slot.UpdateUI();
        }
    }
    
    /// <summary>
    /// Runs every physics step while the window is enabled, rewriting the status label so the time
    /// left keeps counting down.
    /// </summary>
    void FixedUpdate()
    {
        if (m_armory.IsResearching() == true)
        {
            TagEnum tagBeingResearched = m_armory.GetTroopBeingResearched();
            String troopDisplayName = string.Empty;
            String troopSprite = string.Empty;
            if (m_armory.IsTroop(tagBeingResearched) || m_armory.IsGeneral(tagBeingResearched) || m_armory.IsFactory(tagBeingResearched) || m_armory.IsAircraft(tagBeingResearched))
            {                
                int troopLevel = Main.GetInstance().pm.GetTroopLevel(tagBeingResearched);
                // An unlocked unit is shown at its next level, so level 3 shows the level 4 name
                // and sprite. A locked unit falls to the block below, which uses troopLevel as it
                // stands.
                int troopResearchLevel = Main.GetInstance().pm.IsTroopUnlocked(tagBeingResearched) ? troopLevel + 1 : 1;
                troopDisplayName = TroopConfig.GetDisplayName(tagBeingResearched, troopResearchLevel);
                troopSprite = Util.GetUnitSpriteName(tagBeingResearched, troopResearchLevel);
                if(!m_armory.pm.IsTroopUnlocked(tagBeingResearched))
                {
                    troopDisplayName = TroopConfig.GetDisplayName(tagBeingResearched, troopLevel);
                    troopSprite = Util.GetUnitSpriteName(tagBeingResearched, troopLevel);
                }
            } else if (m_armory.IsSpell(tagBeingResearched))
            {
                troopDisplayName = SpellConfig.Get(tagBeingResearched).GetDisplayName();
                troopSprite = Tag.GetStringFromTag(tagBeingResearched);
            }
            researchSprite.SetUISpriteNameUsingXmlId(troopSprite);
            WinMgr.MakePixelPerfectTimesPercent(researchSprite, 1.2f);
            researchStatusLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("research_researching"), troopDisplayName, UIMarkup.GetTimeString(m_armory.GetResearchTimeLeft()));
        }
        else
        {
            // With no research running, the prompt follows the selected tab.
            if(m_category == CATEGORY_TROOPS)
            {
                researchStatusLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_choose_troop");
            }
            else if(m_category == CATEGORY_SPELLS)
            {
                researchStatusLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_choose_tactic");
            }
            else if(m_category == CATEGORY_GENERALS)
            {
                researchStatusLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_choose_general");
            }
            else if(m_category == CATEGORY_FACTORY)
            {
                researchStatusLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_choose_factory");
            }
            else if(m_category == CATEGORY_AIRCRAFT)
            {
                researchStatusLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("research_choose_aircraft");
            }
        }
        // Called every tick, so the finish button tracks GetBuyThroughCost and the player's gems,
        // and the panel hides once research ends.
        UpdateFinishWin();
    }
}
