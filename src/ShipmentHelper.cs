/*
 * Drives the shipment purchase action of one building. It picks the current shipment from the
 * building's level stat, then checks the player's cost stat against it. It either opens a yes/no
 * popup that leads to a confirmation overlay, or offers to cover the shortfall with crowns.
 * Payment runs only inside the overlay's confirm callback. FixedUpdate separately shows a periodic
 * "trade" reminder bubble, and its timer fields are reset by InitOnceOnCreateNew and by each
 * action click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShipmentHelper : IHelper {
    EntityController ec;
    ItemPurchaser m_itemPurchaser;
        
    /// <summary>
    /// Reminder timing: a reminder is due once getTime() minus the start time exceeds the interval;
    /// the interval grows after each due period and returns to ReminderTime on a click.
    /// </summary>
    double m_reminderStartTime;
    double m_reminderInterval;

    /// <summary>
    /// Set when an affordable reminder was skipped by the random roll, so the next due check shows
    /// it for certain.
    /// </summary>
    bool m_force;

    public ShipmentHelper(EntityController ec) {
        this.ec = ec;
        m_itemPurchaser = new ItemPurchaser();
    }

    /// <summary>
    /// Tests shipments in config order and stops at the first one whose cost the player covers; an
    /// empty shipment list gives false.
    /// </summary>
    public bool CanAffordAnyRecipe() {
        foreach(Shipment shipment in Config().shipments) {
            if(RecipeComponentCheck(shipment.name)) {
                return true;
            }
        }
        return false;
    }

    public void CancelShipment() {
        m_itemPurchaser.CancelPurchase();
    }

    /// <summary>
    /// True when the current trade-good count plus amount fits the capacity; a capacity of -1
    /// passes without limit. On failure a hint is posted only from age 3 on, and false is returned
    /// either way.
    /// </summary>
    bool CapacityCheck(TagEnum key, int amount) {
        int tradeGoods = TradeGoodsManager.Instance.GetTradeGoodCountByTag(key);
        int cap = CollectibleConfig.GetCapacity(key);

        if (cap >= tradeGoods + amount || cap == -1) {
            return true;
        }

        PlayerModel pm = Main.GetInstance().pm;
        if (pm.GetAge() >= 3) {

            string msg = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_cant_hold"), UIMarkup.GetResourceTextIcon(key)) + "\n";

            IList<EntityController>list = Main.GetInstance().tagQuery.Get(TagEnum.trade_good_storage);
            // The hint suffix depends on the first storage entity only: buy one if none exists,
            // speed it up if it is upgrading, otherwise upgrade it.
            if (list.Count < 1) {
                msg += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_buy_storehouse");
            } else {
                if (list[0].IsUpgrading()) {
                    msg += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_speedup_storehouse");
                } else {
                    msg += Main.GetInstance().miscMessagesMgr.GetWithLoc("resource_upgrade_storehouse");
                }
            }
            GlobalMessage.Add(msg);
        }

        return false;
    }

    public ShipmentHelperConfig Config() {
        return ec.c.shipmentHelperConfig;
    }

    /// <summary>
    /// Opens a confirmation overlay for the shipment's reward. Nothing is paid until the player
    /// confirms: okCallback, supplied by the delivery methods, does the subtraction and saving. An
    /// unknown recipe name resolves to the NULL placeholder shipment.
    /// </summary>
    public void CreateRecipe(string recipeName, Action<TagEnum> okCallback, Action noCallback = null) {
        Shipment shipment = GetShipment(recipeName);
        TagEnum rewardKey = shipment.reward.Key;
        ConfirmationOverlay co = m_itemPurchaser.StartPurchase(rewardKey, true, false);
        co.SetConfirmationAction(delegate {
            if (m_itemPurchaser.IsPurchaseAllowed()) {
                // Only the first matching building tag gets a per-building stat;
                // purchased_shipments is counted for every confirmed purchase.
                if (ec.GetTagComponent().HasTag(TagEnum.gold_mine)) {
                    QuestMgr.AddLifetimeStat(TagEnum.trade_market, 1);
                }
                else if (ec.GetTagComponent().HasTag(TagEnum.food_storage)) {
                    QuestMgr.AddLifetimeStat(TagEnum.trade_granary, 1);
                }
                else if (ec.GetTagComponent().HasTag(TagEnum.oil_storage)) {
                    QuestMgr.AddLifetimeStat(TagEnum.trade_oilrefinery, 1);
                }
                else if (ec.GetTagComponent().HasTag(TagEnum.trade_good_storage)) {
                    QuestMgr.AddLifetimeStat(TagEnum.trade_storehouse, 1);
                }
                QuestMgr.AddLifetimeStat(TagEnum.purchased_shipments, 1);

                // okCallback runs before CompletePurchase, so the cost is taken while the purchase
                // is still open.
                okCallback(rewardKey);
                m_itemPurchaser.CompletePurchase();

                // Print global message.
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trade_received"), LocMgr.instance.Get(shipment.displayNameID)));
            }
            else {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place"));
            }
        });

        // Under rails mode with no-cancel, the cancel button is hidden, though the cancel action
        // is still registered below.
        bool rails_no_cancel = RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.NoCancel();
        co.SetCancelVisibility(!rails_no_cancel);

        co.SetCancelAction(delegate{
            if(noCallback != null) {
                noCallback();
            }
            m_itemPurchaser.CancelPurchase();
        });
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList) {
        // Adds the action only when the building is not upgrading and its level is positive.
        if (!ec.IsUpgrading() && (ec.GetLevel() != 0) && (ec.GetLevel() > 0)) {
            // recipeName and shipment are captured here, at icon build time; the popup's yes
            // handlers look the current recipe up again.
            string recipeName = GetCurrentRecipeName();
            Shipment shipment = GetShipment(recipeName);
            ActionIconData actionIconData = new ActionIconData();
            actionIconData.id = "action_shipment";
            actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_shipment");
            actionIconData.costType = shipment.cost.Key;
            actionIconData.cost = shipment.cost.Value.Get(ref Shipment.shipmentCoefficients); ;
            string icon = "buyshipmentfood";
            if(ec.GetTagComponent().HasTag(TagEnum.market)) icon = "buyshipmentcoin";
            else if(ec.GetTagComponent().HasTag(TagEnum.oil_storage)) icon = "buyshipmentoil";
            else if(ec.GetTagComponent().HasTag(TagEnum.trade_good_storage)) icon = "buyshipmenttrade";

            actionIconData.icon = icon;
            actionIconData.action = delegate () {
                DBG.AddEventHistory("shipment_action_click");
                if (RecipeComponentCheck(recipeName)) {
                    string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_shipment_title");
                    string body = string.Empty;
                    // A gem-paid shipment of random collectibles lists every collectible whose
                    // random filter is off, instead of showing an amount range.
                    if(shipment.cost.Key == TagEnum.GEMS && shipment.contents.Key == TagEnum.COLLECTIBLE) {
                        string collectibles = string.Empty;
                        foreach(CollectibleConfig collectible in Main.gameConfig.collectibles) {
                            if(!collectible.GetFilterRandom()) {
                                collectibles += UIMarkup.GetResourceTextIcon(collectible.tag);
                            }
                        }
                        body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_shipment_body_resource"),
                            NumericFormatter.ToDelimitedString(shipment.cost.Value.Get(ref Shipment.shipmentCoefficients)),
                            UIMarkup.GetResourceTextIcon(shipment.cost.Key),
                            GetRecipeDisplayName(recipeName),
                            NumericFormatter.ToDelimitedString(shipment.contents.Value.Get(ref Shipment.shipmentCoefficients)),
                            collectibles);
                    }
                    else {
                        string resourceName = string.Empty;
                        if(shipment.cost.Key == TagEnum.GEMS) {
                            resourceName = Main.GetInstance().miscMessagesMgr.GetWithLoc("crown_purchase_description");
                        }
                        else {
                            resourceName = CollectibleConfig.Get(shipment.cost.Key).GetDescription();
                        }
                        body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_shipment_body"),
                            NumericFormatter.ToDelimitedString(shipment.cost.Value.Get(ref Shipment.shipmentCoefficients)),
                            UIMarkup.GetResourceTextIcon(shipment.cost.Key),
                            GetRecipeDisplayName(recipeName),
                            resourceName,
                            NumericFormatter.ToDelimitedString(shipment.contents.Value.Get(ref Shipment.shipmentCoefficients) * (100 - GlobalVars.SHIPMENT_RANDOMNESS) / 100),
                            NumericFormatter.ToDelimitedString(shipment.contents.Value.Get(ref Shipment.shipmentCoefficients) * (100 + GlobalVars.SHIPMENT_RANDOMNESS) / 100),
                            UIMarkup.GetResourceTextIcon(shipment.contents.Key));
                    }

                    WinMgr.GetInstance().ShowYesNoPopup(title, body, StartRecipeDelivery);
                }
                else {
                    if(shipment.cost.Key == TagEnum.GEMS) {
                        WinMgr.GetInstance().NotEnoughCrowns();
                    }
                    else {
                        bool hasCapacity = true;
                        // The && short-circuits, so after the first failing tag no further
                        // CapacityCheck runs and only one warning can be posted. Today at most one
                        // tag is missing anyway.
                        foreach(KeyValuePair<TagEnum, int> missingComponent  in GetMissingComponents(recipeName)) {
                            hasCapacity = hasCapacity && CapacityCheck(missingComponent.Key, missingComponent.Value);
                        }
                        // The player lacks the cost resource but has room for it, so the crown
                        // price of just the shortfall is offered.
                        if(hasCapacity) {
                            // Crown Purchase dialog
                            string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_goods_insufficient");
                            string body = string.Format(
                                Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_goods_use_crowns_ship"),
                                UIMarkup.GetResourceTextIcon(shipment.cost.Key),
                                GetRecipeDisplayName(recipeName),
                                Collectible.GetTotalCrownValue(GetMissingComponents(recipeName)),
                                UIMarkup.GetResourceTextIcon(TagEnum.GEMS),
                                NumericFormatter.ToDelimitedString(shipment.contents.Value.Get(ref Shipment.shipmentCoefficients) * (100 - GlobalVars.SHIPMENT_RANDOMNESS) / 100),
                                NumericFormatter.ToDelimitedString(shipment.contents.Value.Get(ref Shipment.shipmentCoefficients) * (100 + GlobalVars.SHIPMENT_RANDOMNESS) / 100),
                                UIMarkup.GetResourceTextIcon(shipment.contents.Key));
                            WinMgr.GetInstance().ShowYesNoPopup(title, body, StartRecipeDeliveryThroughGoods);
                        }
                    }
                }

                // Reset threshold counter.
                m_reminderInterval = GlobalVars.ReminderTime;
                m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
            };

            actionIconDataList.Add(actionIconData);
        }
    }

    /// <summary>
    /// Reminders run only below age 6, at the peaceful home, for a built building that is not
    /// upgrading, and only once the timer is due.
    /// </summary>
    public void FixedUpdate() {
        // Shipment reminder.
        if (ec.pm.GetAge() < 6 && Main.GetInstance().IsAtPeacefulHome()) {
            if (ec.GetLevel() > 0 && !ec.IsUpgrading()) {
                if (Main.getTime() - m_reminderStartTime > m_reminderInterval) {
                    if (RecipeComponentCheck(GetCurrentRecipeName())) {
                        int roll = Util.RandomRange(0, 100);
                        // A 60 percent roll shows the bubble; a failed roll sets m_force, so an
                        // affordable post never skips two due checks in a row.
                        if (m_force || roll < 60) {
                            BubbleText.Fire(Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_trade"), ec, Color.green);
                            m_force = false;
                        }
                        else {
                            m_force = true;
                        }
                    }

                    // Advance the threshold by REMINDER_TIME for each trading post, even if it did not display a message.
                    m_reminderInterval += GlobalVars.ReminderTime;
                    m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
                }
            }
        }
    }

    /// <summary>
    /// Chooses which level stat applies from the building's tags, defaulting to market_level, then
    /// returns the first configured shipment whose band contains that level.
    /// </summary>
    string GetCurrentRecipeName() {
        TagEnum id = TagEnum.market_level;
        if (ec.GetTagComponent().HasTag(TagEnum.food_storage)) {
            id = TagEnum.mill_level; 
        }
        else if(ec.GetTagComponent().HasTag(TagEnum.oil_storage)) {
            id = TagEnum.oilrefinery_level;
        }
        else if(ec.GetTagComponent().HasTag(TagEnum.trade_good_storage)) {
            id = TagEnum.storehouse_level;
        }

        // Try to find the edge case that PlayerModel got reset to 0.
        if(Main.GetInstance().pm.GetTotalStat(id) == 0) {
            int finalLevel = 0;
            TagEnum tag = ec.entityId;
            foreach (EntityController onlyOne in Main.GetInstance().tagQuery.Get(tag)) {
                if (onlyOne.GetLevel() > finalLevel) {
                    finalLevel = onlyOne.GetLevel();
                }
            }
            // Overwrites the previous PlayerModel value, making all references up through the end of the run the correct value.
            Main.GetInstance().pm.AddNonPersistent(id, finalLevel);
        }

        foreach(Shipment shipment in Config().shipments) {
            int marketLevel = Main.GetInstance().pm.GetTotalStat(id);
            // Both bounds are inclusive, and the first matching band wins. With no match the empty
            // name is returned, which GetShipment turns into the placeholder shipment.
            if(marketLevel >= shipment.minLevel && marketLevel <= shipment.maxLevel) {
                return shipment.name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Only the cost tag is considered, so the list has at most one entry. For example, cost 500
    /// with 320 held gives one entry of 180; with 500 or more held it is empty.
    /// </summary>
    public List<KeyValuePair<TagEnum,int>> GetMissingComponents(string recipeName) {
        List<KeyValuePair<TagEnum, int>> missingComponents = new List<KeyValuePair<TagEnum, int>>();
        
        Shipment shipment = GetShipment(recipeName);
        int costMissing = shipment.cost.Value.Get(ref Shipment.shipmentCoefficients) - ec.pm.GetTotalStat(shipment.cost.Key);
        if (costMissing > 0) {
            missingComponents.Add(new KeyValuePair<TagEnum, int>(shipment.cost.Key, costMissing));
        }

        return missingComponents;
    }

    public string GetRecipeDisplayName(string recipeName) {
        Shipment shipment = GetShipment(recipeName);
        return LocMgr.instance.Get(shipment.displayNameID);
    }

    /// <summary>
    /// Linear search by name returning the first match. It never returns null: a miss yields a
    /// placeholder with empty names, zero levels, NULL tags and freshly created amounts.
    /// </summary>
    Shipment GetShipment(string recipeName) {
        foreach(Shipment shipment in Config().shipments) {
            if(shipment.name == recipeName) {
                return shipment;
            }
        }

        return new Shipment(string.Empty, string.Empty, 0, 0, 0, 
            new KeyValuePair<TagEnum, FuzzedInt>(TagEnum.NULL, FuzzedInt.Create(ref Shipment.shipmentCoefficients)), 
            new KeyValuePair<TagEnum, FuzzedInt>(TagEnum.NULL, FuzzedInt.Create(ref Shipment.shipmentCoefficients)), 
            new KeyValuePair<TagEnum, FuzzedInt>(TagEnum.NULL, FuzzedInt.Create(ref Shipment.shipmentCoefficients)));
    }

    /// <summary>
    /// Sets the initial reminder timer for a newly created building.
    /// </summary>
    public void InitOnceOnCreateNew() {
        m_reminderInterval = GlobalVars.ReminderTime;
        m_reminderStartTime = Main.getTime() + Util.RandomFloatBetween(0f, 15f);
    }

    /// <summary>
    /// Affordable when the player's stat for the cost tag is at least the cost; equal amounts pass.
    /// </summary>
    public bool RecipeComponentCheck(string recipeName) {
        Shipment shipment = GetShipment(recipeName);

        int have = ec.pm.GetTotalStat(shipment.cost.Key);
        int need = shipment.cost.Value.Get(ref Shipment.shipmentCoefficients);

        if(have < need) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The yes handler of the affordable popup. It re-resolves the recipe from the current level
    /// and pays the full cost only once the overlay is confirmed.
    /// </summary>
    public void StartRecipeDelivery() {
        string recipeName = GetCurrentRecipeName();
        Shipment shipment = GetShipment(recipeName);

        CreateRecipe(recipeName, delegate(TagEnum reward) {
            // Both amounts are read before the subtraction, so analytics records the pre-purchase
            // balance.
            int playerAmount = ec.pm.GetTotalStat(shipment.cost.Key);
            int maxAmount = ec.pm.GetTotalMaxStat(shipment.cost.Key);
            
            Analytics.Platform.SpendEvent("buy", "recipe",
                Tag.GetStringFromTag(ec.entityId), shipment.cost.Key, shipment.cost.Value.Get(ref Shipment.shipmentCoefficients),
                Tag.GetStringFromTag(reward), 0, 0,
                playerAmount, maxAmount);

            ec.pm.SimSubtract(shipment.cost.Key, shipment.cost.Value.Get(ref Shipment.shipmentCoefficients));
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(shipment.cost.Key, shipment.cost.Value.Get(ref Shipment.shipmentCoefficients), BgAnalysis.ChangeReason.EX_COLLECTIBLE);

            // Saves right after the resource change so the spent cost persists.
            Main.GetInstance().SavePlayerState();
        });
    }

    /// <summary>
    /// The yes handler of the crown popup. It converts the cost shortfall into crowns, grants the
    /// missing resources, and then runs the normal confirmed purchase.
    /// </summary>
    void StartRecipeDeliveryThroughGoods() {
        // Purchase with Crowns.
        string recipeName = GetCurrentRecipeName();
        Shipment shipment = GetShipment(recipeName);

        PlayerModel pm = ec.pm;
        List<KeyValuePair<TagEnum, int>> missingComponents = GetMissingComponents(recipeName);
        // The shortfall is recomputed here rather than reused from the popup, so it reflects the
        // player's amounts at the moment of the click.
        int cost = Collectible.GetTotalCrownValue(missingComponents); ;
        int have = pm.GetTotalStat(TagEnum.GEMS);
        if (cost > have) {
            WinMgr.GetInstance().NotEnoughCrowns();
        }
        else {
            Analytics.Platform.SpendEvent("finish", "recipe", Tag.GetStringFromTag(ec.entityId),
                TagEnum.GEMS, cost, shipment.name, ec.GetLevel() + 1, 1, have);

            // Crowns are spent and the missing amount added before the overlay opens. For example,
            // cost 500 with 320 held adds 180, and the confirm callback then subtracts the full
            // 500, leaving 0.
            pm.SimSubtract(TagEnum.GEMS, cost);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, cost, BgAnalysis.ChangeReason.EX_COLLECTIBLE);

            foreach (KeyValuePair<TagEnum, int> ingrediant in missingComponents) {
                int playerAmount = pm.GetTotalStat(ingrediant.Key);
                int maxAmount = pm.GetTotalMaxStat(ingrediant.Key);

                pm.SimAdd(ingrediant.Key, ingrediant.Value);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(ingrediant.Key, ingrediant.Value, BgAnalysis.GETRESON.NONE);

                Analytics.Platform.EarnEvent("buy", "rare", string.Empty,
                    ingrediant.Key, ingrediant.Value, ingrediant.Value, 0, 0, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 0, 1, playerAmount, maxAmount);
            }

            // The same pay-on-confirm callback as StartRecipeDelivery, now working on the
            // topped-up balance.
            CreateRecipe(recipeName, delegate(TagEnum reward) {
                int playerAmount = ec.pm.GetTotalStat(shipment.cost.Key); ;
                int maxAmount = ec.pm.GetTotalMaxStat(shipment.cost.Key);

                Analytics.Platform.SpendEvent("buy", "recipe",
                    Tag.GetStringFromTag(ec.entityId), shipment.cost.Key, shipment.cost.Value.Get(ref Shipment.shipmentCoefficients),
                    Tag.GetStringFromTag(reward), 0, 0,
                    playerAmount, maxAmount);

                ec.pm.SimSubtract(shipment.cost.Key, shipment.cost.Value.Get(ref Shipment.shipmentCoefficients));
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(shipment.cost.Key, shipment.cost.Value.Get(ref Shipment.shipmentCoefficients), BgAnalysis.ChangeReason.EX_COLLECTIBLE);

                Main.GetInstance().SavePlayerState();
            });
        }
    }
}
