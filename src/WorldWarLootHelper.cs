/*
 * Manages the loot stored in a world war building entity: it adds capped loot, reports whether
 * loot can be collected, and builds info-bar rows and a collect action for the UI. The collect
 * icon appears only while HasResources is true; its action asks for confirmation, rechecks that
 * the player can hold more of some resource, and only then calls CollectResources, which moves
 * each shown type through the player's SimAdd, saves, refreshes and reports the amounts to the
 * server.
 */
using System.Collections.Generic;

public class WorldWarLootHelper : IHelper
{
    /// <summary>
    /// Entity whose stored resources this helper reads and changes; ec.pm supplies the player's
    /// totals and capacity.
    /// </summary>
    private EntityController ec;
    public WorldWarLootHelper(EntityController ec)
    {
        this.ec = ec;
    }

    public void AddLoot(TagEnum key, int amount)
    {
        // Caps the stored amount at the entity maximum: with 80 stored, a max of 100 and 30 added,
        // 110 exceeds 100 so the store is set to 100.
        if(ec.GetStats().Get(key) + amount > ec.GetMaxResource(key)) {
            ec.SetResource(key, ec.GetMaxResource(key));
        } else {
            ec.AddResource(key, amount);
        }
        ec.UpdateSecondaryDisplay();
    }

    public bool CanHarvest()
    {
        bool foundSpace = false;
        foreach (TagEnum type in ec.GetResourceTypes())
        {
            if (ec.pm.CanHoldMoreResource(type))
            {
                foundSpace = true;
            }
        }

        // Collecting needs all three: the entity not upgrading, something stored, and room for at
        // least one type in the player's totals.
        return (!ec.IsUpgrading()) && HasResources() && foundSpace;
    }

    private void CollectResources()
    {
        List<int> balances = new List<int>();
        foreach (TagEnum tt in ec.GetResourceTypes())
        {
            // Oil is skipped whenever Util.ShouldShowOil is false, so it gets no balance entry.
            if (tt != TagEnum.OIL || Util.ShouldShowOil())
            {
                int startingAmount = ec.pm.GetTotalStat(tt);
                int maxAmount = ec.pm.GetTotalMaxStat(tt);
                int harvestAmount = ec.GetResourceAvailable(tt);
                // actualChangeResource below equals the value SimAdd returned: with 500 available
                // and SimAdd returning 200, extra is 300 and the actual change is 200.
                int extraResourceAmount = harvestAmount - ec.pm.SimAdd(tt, harvestAmount);
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(tt, harvestAmount, BgAnalysis.ChangeReason.COMMANDPOST);
                int actualChangeResource = harvestAmount - extraResourceAmount;
                // The entity's store for this type is set to the actual change, and that same
                // number is what the server receives in balances.
                ec.SetResource(tt, actualChangeResource);
                balances.Add(actualChangeResource);
                Analytics.Platform.EarnEvent("harvest", "building", "economy", (TagEnum)tt, extraResourceAmount, 0, 0, 0, Tag.GetStringFromTag(ec.entityId), ec.GetLevel(), 0, 1, startingAmount, maxAmount);
                // A limit message is posted only when the player was already at the cap before
                // this collection and the actual change is positive.
                if (actualChangeResource > 0 && startingAmount == maxAmount)
                {
                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_limit"), UIMarkup.GetResourceTextIcon((TagEnum)tt)));
                }
                if (tt == TagEnum.GOLD && extraResourceAmount > 0)
                {
                    Util.fireGoldParticles(ec, extraResourceAmount);
                }
                else if (tt == TagEnum.FOOD && extraResourceAmount > 0)
                {
                    Util.fireFoodParticles(ec, extraResourceAmount);
                }
                else if (tt == TagEnum.OIL && extraResourceAmount > 0)
                {
                    Util.fireOilParticles(ec, extraResourceAmount);
                }
            }
        }
        // Pads with a single zero when the count is not three, so two processed types give three
        // entries while one becomes two.
        if (balances.Count != 3)
        {
            balances.Add(0);
        }

        // The player state is saved and the entity refreshed before the server call, whose
        // callback ignores the reply.
        Main.GetInstance().SavePlayerState();
        ec.UpdateSecondaryDisplay();
        Main.GetInstance().UpdateEntity(ec);
        Main.GetInstance().GetServer().CommandPostResource(balances, (go) =>
        {
        });

    }

    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        // Rows are added only for a constructed entity, and oil only when ShouldShowOil is true.
        if (ec.IsConstructed())
        {
            foreach (TagEnum type in ec.GetResourceTypes())
            {
                if (type != TagEnum.OIL || Util.ShouldShowOil())
                {
                    InfoBarData infoBarData = new InfoBarData
                    {
                        max = 1
                    };
                    string subtitleKey = string.Format("world_war_contains_{0}", type.ToString());
                    infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc(subtitleKey);

                    // A full store is wrapped in yellow markup, so 1000 stored against a capacity
                    // of 1000 shows as a yellow "1000/1000".
                    if (ec.GetResourceAvailable(type) >= ec.GetMaxResource(type))
                    {
                        infoBarData.title = UIMarkup.yellowColor + NumericFormatter.ToDelimitedString(ec.GetResourceAvailable(type)) + "/" + NumericFormatter.ToDelimitedString(ec.GetMaxResource(type)) + UIMarkup.endMarkup;
                    }
                    else
                    {
                        infoBarData.title = NumericFormatter.ToDelimitedString(ec.GetResourceAvailable(type)) + "/" + NumericFormatter.ToDelimitedString(ec.GetMaxResource(type));
                    }
                    infoBarData.spriteId = string.Format("icon_action_{0}", type);
                    infoBarDataList.Add(infoBarData);
                }
            }
        }
    }

    public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
    {
        foreach (TagEnum type in ec.GetResourceTypes())
        {
            int currentLoot = ec.GetMaxResource(type);
            int maxLoot = ec.GetMaxLevelAmount(type);
            int nextLoot = ec.GetNextLevelAmount(type);
            // Every type is checked here with no oil visibility test; a row is added only when the
            // current capacity or the next-level amount is positive.
            if (currentLoot > 0 || nextLoot > 0)
            {
                InfoBarData infoBarData = new InfoBarData();
                string key = string.Format("world_war_contains_{0}", type.ToString());
                infoBarData.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc(key);
                infoBarData.title = NumericFormatter.ToDelimitedString(currentLoot);
                if (nextLoot > 0)
                {
                    infoBarData.changedAmount = NumericFormatter.ToDelimitedString(nextLoot);
                }
                infoBarData.max = maxLoot;
                infoBarData.current = currentLoot;
                infoBarData.spriteId = string.Format("icon_action_{0}", type);
                infoBarDataList.Add(infoBarData);
            }
        }
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        if (HasResources())
        {
            ActionIconData actionIconData = new ActionIconData
            {
                id = "action_collect_world_war",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_collect"),
                icon = "world_war_loot",
                action = () =>
                {
                    // Cancel passes null, so declining does nothing; confirming runs the space
                    // recheck below at that moment rather than when the icon was built.
                    WinMgr.GetInstance().ShowOkCancelPopup(Main.GetInstance().miscMessagesMgr.GetWithLoc("war_loot_collection_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("war_loot_collection_body"),() =>
                    {
                        bool foundSpace = false;
                        foreach (TagEnum type in ec.GetResourceTypes())
                        {
                            if (ec.pm.CanHoldMoreResource(type))
                            {
                                foundSpace = true;
                            }
                        }
                        
                        // With no room for any type, each type that still has stored loot gets a
                        // limit message and nothing is collected.
                        if(!foundSpace)
                        {
                            foreach (TagEnum type in ec.GetResourceTypes())
                            {
                                if(ec.GetResourceAvailable(type)>0)
                                    GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_limit"), UIMarkup.GetResourceTextIcon((TagEnum)type)));
                            }
                        }
                        else
                        {
                            CollectResources();
                        }
                        
                    }, null);
                }
            };

            actionIconDataList.Add(actionIconData);
        }
    }

    public bool HasResources()
    {
        // Returns at the first type with a positive stored amount; an entity with no resource
        // types gives false.
        foreach (TagEnum type in ec.GetResourceTypes())
        {
            if (ec.GetResourceAvailable(type) > 0)
            {
                return true;
            }
        }
        return false;
    }
}
