/*
 * Runs one slot of the troop-training window. Init binds the slot to a troop type and a factory,
 * caches the build cost for the player's current troop level, wires the info and buy buttons, and
 * draws the slot. FixedUpdate keeps the enabled look in step with the unlock state. While the
 * resource purchase window is open, it hides that window once stock covers the cost. Taps and held
 * presses both go through TryToBuyTroop, which checks queue capacity, then unlock, then funds. It
 * then posts a message, opens a resource popup, or calls BuyTroop to spend and enqueue. SellTroop
 * undoes a purchase.
 */
using UnityEngine;



/// <summary>
/// The public widget fields are used directly by Init and UpdateUI, so each must be assigned before
/// Init runs.
/// </summary>
public class TrainTroopSlotController : MonoBehaviour
{

    // Widgets
    public UILabel costLabel;
    public UILabel reqLabel;
    public UILabel nameLabel;
    public UISprite itemSprite;
    public UISprite backSprite;
    public GameObject buyButton;
    public UISprite buyFrame;
    public GameObject infoButton;
    public UISprite infoSprite;
    /// <summary>
    /// Tints applied to infoSprite by UpdateUI, depending on m_enabled.
    /// </summary>
    public Color32 infoButtonEnableColor;
    public Color32 infoButtonDisableColor;
    public GameObject lockSprite;

    /// <summary>
    /// Taken from buyButton in Init. Update buys each time it reports a ready click, and the tap
    /// handler skips buying while it is active, so a held press and its release don't both buy.
    /// </summary>
    ButtonRepeater m_buyRepeater;

    string m_name;
    TagEnum m_type;
    TagEnum m_costType;
    /// <summary>
    /// Base cost at the level read in Init; it is not refreshed until Init runs again, and
    /// GetTroopCostAmount applies the siege discount on top.
    /// </summary>
    int m_costAmount;
    /// <summary>
    /// The slot starts disabled-invalid: m_valid stays false until Init, so UpdateUI hides
    /// everything before that.
    /// </summary>
    bool m_enabled = true;
    bool m_valid = false;
    /// <summary>
    /// Counts resource popups shown while a purchase is already active; TryToBuyTroop switches to
    /// the full purchase window once it reaches 2.
    /// </summary>
    int m_numPushes = 0;
    EntityController m_troopFactory;
    // for analysis
    private TagEnum m_lastType  = TagEnum.NULL;
    /// <summary>
    /// Can be run again on the same slot for another troop; the click closures read m_type at click
    /// time, so they follow the latest binding.
    /// </summary>
    public void Init(TagEnum troopType, EntityController troopFactory)
    {
        m_name = troopType.ToString();
        buyButton.name = m_name;

        m_type = troopType;
        m_troopFactory = troopFactory;
        m_valid = true;

        // The cost is fixed from the player's troop level at this moment.
        int level = Main.GetInstance().pm.GetTroopLevel(m_type);
        TroopLevelConfig tlc = TroopConfig.GetLevelConfig(m_type, level);
        m_costType = tlc.buildCostType;
        m_costAmount = tlc.buildCostAmount;

        string spriteName = Util.GetUnitSpriteName(m_type, level);
        itemSprite.SetUISpriteNameUsingXmlId(spriteName);

        WinMgr.MakePixelPerfectTimesPercent(itemSprite, 1.2f);

        // Adding the handler only when none exists keeps a repeated Init from stacking a second
        // click callback.
        if (infoButton.GetComponent<InputHandler>() == null)
        {
            InputHandler inputHandler = infoButton.AddComponent("InputHandler") as InputHandler;
            inputHandler.OnClickEventCallback += new InputHandler.OnClickEvent(delegate()
            {
                DBG.AddEventHistory("spell_win_info");
                WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_type), 0, TagEnum.NULL, false, 0);
            });
        }

        m_buyRepeater = buyButton.GetComponent<ButtonRepeater>();

        if (buyButton.GetComponent<InputHandler>() == null)
        {
            InputHandler inputHandler = buyButton.AddComponent("InputHandler") as InputHandler;
            inputHandler.OnClickEventCallback += new InputHandler.OnClickEvent(delegate()
            {
                // While the repeater is active, Update does the buying, so buying here too would
                // double the purchase.
                if (!m_buyRepeater.IsActive())
                {
                    TryToBuyTroop();
                }
            });
        }

        m_numPushes = 0;

        UpdateUI();
        // UpdateUI runs first because SetEnabled only redraws when the value changes, which may
        // not happen on this call.
        SetEnabled(TroopUnlocked());
    }

    /// <summary>
    /// Invalidating also disables. Making the slot valid again leaves m_enabled alone until
    /// FixedUpdate sets it from the unlock state.
    /// </summary>
    public void SetValid(bool valid)
    {
        m_valid = valid;
        if (!m_valid)
        {
            m_enabled = false;
        }
        UpdateUI();
    }

    public void SetEnabled(bool enabled)
    {
        // Redrawing only on change keeps the per-step call from FixedUpdate from repainting every
        // tick.
        if (m_enabled != enabled)
        {
            m_enabled = enabled;
            UpdateUI();
        }
    }

    public void FixedUpdate()
    {
        // turning troops on/off
        if (m_valid)
        {
            SetEnabled(TroopUnlocked());
        }

        // if resource purchase window is open, 
        // then update this slot when the resource changes
        if (GlobalVars.ResourcePurchaseActive)
        {
            // The global flag alone isn't enough; the window object must also be active before
            // this slot checks resources.
            if (WinMgr.GetInstance().resourcePurchaseWin.gameObject.activeSelf)
            {
                UpdatePurchaseWin();
            }
        }
    }
    // needed for rails to have an update loo[
    private void Update()
    {
        // Hold-to-repeat buying runs only when RailsMgr allows it. Each ready click is registered
        // first, then bought.
        if(RailsMgr.Instance.CanHoldRepeatClick())
        {    
            if (m_buyRepeater.IsClickReady() == true)
            {
                m_buyRepeater.RegisterClick();
                TryToBuyTroop();
            }
        }
    }
    /// <summary>
    /// The last seen amount is stored on the shared purchase window, so every food or oil slot
    /// skips work until the stock changes. For example, if food stays at 900, it returns. If it
    /// rises to 1000 with a cost of 950, it stores 1000 and hides the window. Other cost types skip
    /// the change check.
    /// </summary>
    private void UpdatePurchaseWin()
    {
        WinMgr wmInstance = WinMgr.GetInstance();
        Main main = Main.GetInstance();
        // only update the win when the resource amount changes
        int resourceAmount = main.pm.GetTotalStat(m_costType);
        if (m_costType == TagEnum.FOOD)
        {
            if (resourceAmount == wmInstance.resourcePurchaseWin.m_previous_amount_food)
            {
                return;
            }
            wmInstance.resourcePurchaseWin.m_previous_amount_food = resourceAmount;
        }
        else if (m_costType == TagEnum.OIL)
        {
            if (resourceAmount == wmInstance.resourcePurchaseWin.m_previous_amount_oil)
            {
                return;
            }
            wmInstance.resourcePurchaseWin.m_previous_amount_oil = resourceAmount;
        }

        // if there's enough resource hide the win
        if (wmInstance.resourcePurchaseWin.gameObject.activeSelf &&
            main.pm.GetTotalStat(m_costType) >= GetTroopCostAmount())
        {
            wmInstance.HidePurchaseResources();
        }
    }

    public void OnOpen()
    {
        UpdateUI();
    }

    public void OnDisable()
    {
        if (m_buyRepeater != null)
        {
            m_buyRepeater.OnPress(false);
        }
    }

    private bool TroopUnlocked()
    {
        return Main.GetInstance().pm.IsTroopUnlocked(m_type);
    }

    /// <summary>
    /// An invalid slot hides its widgets and skips colours and cost; the name label is set whenever
    /// a type is bound, valid or not.
    /// </summary>
    public void UpdateUI()
    {
        // Show and hide stuff
        NGUITools.SetActive(itemSprite.gameObject, m_valid);
        NGUITools.SetActive(buyButton, m_valid);
        NGUITools.SetActive(infoButton.gameObject, m_valid);
        NGUITools.SetActive(reqLabel.gameObject, m_valid);
        // The lock sprite is shown here for any valid slot, but the enabled branch below turns it
        // back off.
        NGUITools.SetActive(lockSprite, m_valid);

        if (m_type != TagEnum.NULL)
        {
            nameLabel.text = TroopConfig.GetDisplayName(m_type);
        }

        if (m_valid)
        {
            // An enabled slot shows a blue background, full-colour art and the buy button. A
            // disabled one shows a dimmed "DEAD" background, greyed art, the requirement text and
            // the lock.
            if (m_enabled)
            {
                backSprite.color = new Color32(156, 207, 249, 255);
                nameLabel.color = new Color(1f, 1f, 1f, 1f);
                infoSprite.color = infoButtonEnableColor;
                backSprite.spriteName = "buildingBackground";
                itemSprite.color = Color.white;
                reqLabel.gameObject.SetActive(false);
                buyButton.SetActive(true);
                lockSprite.SetActive(false);
            }
            else
            {
                backSprite.color = new Color32(242, 255, 195, 255);
                nameLabel.color = new Color(1f, 1f, 1f, 0.5f);
                infoSprite.color = infoButtonDisableColor;
                backSprite.spriteName = "buildingBackgroundDEAD";
                itemSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.65f);

                // Show lock sprite instead of buy button
                reqLabel.gameObject.SetActive(true);

                int bsLevelReq = Util.GetBlacksmithRequirement(m_type);

                string blacksmith_name = ResearchBuildingName();

                // These three troops and every air troop are gated by the factory level; the rest
                // are gated by the research building. TryToBuyTroop uses the same split.
                bool isSpecialBuildingTroop = 
                    (m_type == TagEnum.machinegun || m_type == TagEnum.commando || m_type == TagEnum.heavytank);
                
                bool isAir =
                    (TroopConfig.GetTroopCategory(m_type) == TagEnum.type_air);

                if (isSpecialBuildingTroop || isAir)
                {
                    int facLvlReq = Util.GetTroopFactoryRequirement(m_name, m_troopFactory);
                    string string_prefix = Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_required");
                    // The localized template receives the required level and then the factory's
                    // display name.
                    reqLabel.text = string.Format(string_prefix, facLvlReq, m_troopFactory.GetDisplayName());
                }
                else
                {
                    string string_prefix = Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_research_building");
                    reqLabel.text = string.Format(string_prefix, bsLevelReq, blacksmith_name);
                }
                buyButton.SetActive(false);
                lockSprite.SetActive(true);
            }

            // The cost text is the delimited discounted cost plus the resource icon, prefixed with
            // the error colour when stock is short. For example, a cost of 1500 against 1200 in
            // stock is shown in the error colour.
            string costLabelString = string.Empty;
            costLabelString += NumericFormatter.ToDelimitedString(GetTroopCostAmount()) + string.Empty ;
            costLabelString += UIMarkup.GetResourceTextIcon( m_costType);
            if (Main.GetInstance().pm.GetTotalStat(m_costType) < GetTroopCostAmount())
            {
                costLabel.text = UIMarkup.errorColor + costLabelString;
            }
            else
            {
                costLabel.text = costLabelString;
            }
            
        }
    }

    public string GetTroopName()
    {
        return m_name;
    }

    public TagEnum GetTroopType()
    {
        return m_type;
    }

    // The building that researches troops: the spell factory, or the war academy's name without one.
    private string ResearchBuildingName()
    {
        EntityController spell_ec = Main.GetInstance().tagQuery.GetOne(TagEnum.spell_factory);
        return spell_ec != null ? spell_ec.GetDisplayName() : Main.GetInstance().miscMessagesMgr.GetWithLoc("war_academy_postfix");
    }

    /// <summary>
    /// Also passed as the callback to the resource popup, so the purchase is retried after
    /// resources are bought. The checks run in order: queue space first, then unlock, then funds.
    /// </summary>
    public void TryToBuyTroop()
    {
        if (m_valid)
        {
            if (AtQueueMax())
            {
                // The queue cost at the troop's upgrade level is the population this troop would
                // add, shown in the cap message.
                int houseCost = TroopConfig.GetQueueCost(m_type, TroopConfig.GetUpgradeLevel(m_type));

                if (TroopConfig.IsAir(m_type))
                {
                    GlobalMessage.Add(string.Format(UIMarkup.errorColor
                                                    + Main.GetInstance().miscMessagesMgr.GetWithLoc("train_airtroop_queue_cap_error")
                                                    + UIMarkup.endMarkup
                                                    , TroopConfig.GetDisplayName(m_type), houseCost));
                }
                else
                {
                    GlobalMessage.Add(string.Format(UIMarkup.errorColor
                                                    + Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_queue_cap_error")
                                                    + UIMarkup.endMarkup
                                                    , TroopConfig.GetDisplayName(m_type), houseCost));
                }
            }
            else if (!TroopUnlocked())
            {
                bool isSpecialBuildingTroop = 
                    (m_type == TagEnum.machinegun || m_type == TagEnum.commando || m_type == TagEnum.heavytank);
                
                bool isAir =
                    (TroopConfig.GetTroopCategory(m_type) == TagEnum.type_air);
                if (isSpecialBuildingTroop || isAir)
                {
                    int facLvlReq = Util.GetTroopFactoryRequirement(m_name, m_troopFactory);
                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"),
                                facLvlReq, m_troopFactory.GetDisplayName()));
                }
                else
                {
                    int bsLevelReq = Util.GetBlacksmithRequirement(m_type);
                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("traintroop_research_building"),
                                    bsLevelReq, ResearchBuildingName()));
                }
            }
            else
            {
                Main main = Main.GetInstance();

                int usableAmount = main.pm.GetTotalStat(m_costType);

                // SIMBUILD: check if requirements have been met for building something
                if (main.pm.GetTotalStat(m_costType) < GetTroopCostAmount() && usableAmount < GetTroopCostAmount())
                {
                    // Stopping the repeater keeps a held press from reopening popups every click.
                    m_buyRepeater.OnPress(false);
                    int purchaseamount = GetTroopCostAmount() - usableAmount;
                    if (!GlobalVars.ResourcePurchaseActive)
                    {
                        WinMgr.GetInstance().ShowResourceBuyPopup(purchaseamount, m_costType
                          , "troops", m_name, TroopConfig.GetUpgradeLevel(m_type)
                          , TryToBuyTroop);
                    }
                    else
                    {
                        // While a purchase is already active, the next two short attempts reshow
                        // the popup; the third opens the full purchase window, with RefreshSlots
                        // as its callback, and resets the counter.
                        if (m_numPushes < 2)
                        {// show popup on resource purchase 4 widget for bank choice on 2nd attempt
                            WinMgr.GetInstance().ShowResourceBuyPopup(purchaseamount, m_costType
                                , "troops", m_name, TroopConfig.GetUpgradeLevel(m_type)
                                , TryToBuyTroop);
                            m_numPushes++;
                        }
                        else
                        {
                            WinMgr.GetInstance().ShowPurchaseResources(purchaseamount, m_costType
                                , WinMgr.GetInstance().trainTroopsWin.RefreshSlots);
                            m_numPushes = 0;
                        }
                    }
                }
                // SIMBUILD: if so, update the sim values and do the stuff
                else if (m_enabled)
                {
                    // Use resource
                    BuyTroop();

                    UpdateUI();
                    WinMgr.GetInstance().trainTroopsWin.UpdateQueueWin();
                    WinMgr.GetInstance().trainTroopsWin.UpdateMessageWin();
                }
            }
        }
    }

    /// <summary>
    /// Performs no queue, unlock or funds checks of its own; TryToBuyTroop does those before
    /// calling it. It spends the discounted cost, records statistics, notifies RailsMgr of one
    /// purchase, enqueues one troop in the bound factory, then refreshes the window.
    /// </summary>
    public void BuyTroop()
    {
        if (m_lastType != m_type)
        {
            DBG.AddEventHistory("buy troops: " + m_type);
            m_lastType = m_type;
        }
        
        WinMgr.GetInstance().OnTroopBuy(m_type, m_costType, GetTroopCostAmount());
        Main.GetInstance().pm.SimSubtract(m_costType, GetTroopCostAmount());

        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSubOnTroops(m_costType, GetTroopCostAmount());

        RailsMgr.Instance.OnPurchase(m_type, 1);

        m_troopFactory.EnqueueTroopProduction(m_type);
        WinMgr.GetInstance().trainTroopsWin.UpdateCapacityLabel();
        WinMgr.GetInstance().trainTroopsWin.RefreshSlots();

        // check retraining army button
        Main.GetInstance().troopMgr.InvalidateRetrainArmy();
    }

    /// <summary>
    /// Mirrors BuyTroop, but refunds the cost computed now, so a changed siege discount changes the
    /// refund. It dequeues from the same factory.
    /// </summary>
    public void SellTroop()
    {
        WinMgr.GetInstance().OnTroopSell(m_type, m_costType, GetTroopCostAmount());
        // amount of resource depositted is decided by SIMBUILD
        Main.GetInstance().pm.SimAdd(m_costType, GetTroopCostAmount());

        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAddOnTroops(m_costType, GetTroopCostAmount());

        m_troopFactory.DequeueTroopProduction(m_type);
        WinMgr.GetInstance().trainTroopsWin.UpdateCapacityLabel();
        WinMgr.GetInstance().trainTroopsWin.RefreshSlots();
    }

    private bool CanAfford()
    {
        return Main.GetInstance().pm.GetTotalStat(m_costType) >= GetTroopCostAmount();
    }

    /// <summary>
    /// Sums queued population across every factory of the bound factory's kind (air when CapStat is
    /// AIR_TROOPS, ground otherwise). It adds existing troops of that cap stat and this troop's
    /// queue cost. For example, with capacity 200, 30 queued, 160 existing and a cost of 15, the
    /// total is 205, which is over the cap; a cost of 10 gives exactly 200 and is still allowed.
    /// </summary>
    private bool AtQueueMax()
    {
        int enqueuedPopulation = 0;
        TagEnum type = m_troopFactory.CapStat();

        TagEnum troopfacType = TagEnum.NULL;
        if (type == TagEnum.AIR_TROOPS)
        {
            troopfacType = TagEnum.air_factory;
        }
        else
        {
            troopfacType = TagEnum.ground_factory;
        }

        foreach (EntityController trooper in Main.GetInstance().tagQuery.Get(troopfacType))
        {
            enqueuedPopulation += trooper.GetEnqueuedTroopPopulation();
        }

        int allPopulation = enqueuedPopulation + Main.GetInstance().troopMgr.GetTotalTroopPopulation(type);

        int troopLevel = Main.GetInstance().pm.GetTroopLevel(m_type);
        int additionalPopulation = TroopConfig.GetQueueCost(m_type, troopLevel);

        return (allPopulation + additionalPopulation) > Main.GetInstance().troopMgr.GetTroopCapacity(type);
    }

    
    public int GetTroopCostAmount()
    {
        int costAmount = m_costAmount;
        if (TroopConfig.IsSiege(m_type))
        {
            // The discount is a percentage of the base cost, and the int cast truncates. For
            // example, 999 with a 15 discount gives 849.15, which becomes 849.
            costAmount = (int)(costAmount * ((100f - Main.GetInstance().pm.GetTotalStat(TagEnum.SIEGE_COST_DISCOUNT)) / 100f));
        }
        return costAmount;
    }
}
