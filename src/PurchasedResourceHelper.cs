/*
 * Grants what an entity's config offers: a resource amount, and optionally a building and spells.
 * GiveResource may first reprice the offer in gems, either for fill offers or for entities whose
 * id contains "_variable_amount". It then charges non-cash costs, sends analytics, adds the
 * resource and its "_purchased" counter, spawns the building, adds the spells and saves. When the
 * cost is cash and the iPhone IAP switch is off, bSkip holds back the actual resource, building
 * and spell grants and their messages. The "_purchased" counters and the gem counters are still
 * added. SetBuyRemaining writes variableAmount and GiveResource reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using BgAnalysis;

public class PurchasedResourceHelper : IHelper
{
    private EntityController ec;

    private FuzzedInt variableAmount;
    



    public PurchasedResourceHelper(EntityController ec)
    {
        this.ec = ec;
        // The FuzzedInt is tied to the static purchasedResourceCoefficient and starts at 0; every
        // Get and Set passes that same field by ref.
        variableAmount = FuzzedInt.Create(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, 0);
    }

    // note: may return tag.null
    public TagEnum GetBuildingType()
    {
        return ec.c.purchasedResourceHelperConfig.building;
    }

    public List<TagEnum> GetSpellsType()
    {
        return ec.c.purchasedResourceHelperConfig.spells;
    }

    public int GetCostAmount()
    {
        return ec.c.purchasedResourceHelperConfig.costAmount;
    }

    public TagEnum GetCostType()
    {
        return ec.c.purchasedResourceHelperConfig.costType;
    }

    public int GetResourceAmount()
    {
        return ec.c.purchasedResourceHelperConfig.amount;
    }

    public TagEnum GetResourceKey()
    {
        return ec.c.purchasedResourceHelperConfig.resourceKey;
    }

    public int GetStoreId()
    {
        return ec.c.purchasedResourceHelperConfig.GetStoreId();
    }

    public void GiveResource()
    {
        bool bSkip = false;

        PurchasedResourceHelperConfig config = ec.c.purchasedResourceHelperConfig;

        // With a cash cost and the switch off, only tracking and analytics happen below.
        if (config.costType == TagEnum.CASH && !PackageConfig.instance.iphoneIAPSwitch)
        {
            bSkip = true;
        }

        if (config.fillResource)
        {
            // Fill offers sell a share of the free capacity, truncated to an int. For example, max
            // 10000, current 4000 and fillPercent 0.5 give 3000, which BuyoutCalculator then
            // converts to a gem cost.
            config.amount = (int)((Main.GetInstance().pm.GetMaxResourceQuantity(config.resourceKey) - Main.GetInstance().pm.GetTotalStat(config.resourceKey)) * config.fillPercent);
            config.costType = TagEnum.GEMS;
            config.costAmount = BuyoutCalculator.ConvertResourcesToGems(config.amount, config.resourceKey);
        }

        // This runs after the fill branch, so a variable-amount entity's stored amount overrides
        // any fill amount.
        if (Tag.GetStringFromTag(ec.entityId).Contains("_variable_amount"))
        {
            config.costType = TagEnum.GEMS;
            config.amount = variableAmount.Get(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient);
            config.costAmount = BuyoutCalculator.ConvertResourcesToGems(config.amount, config.resourceKey);
        }


        // For the earn event, a non-cash purchase reports the amount as quantity, while a cash
        // purchase reports quantity 0 and puts the amount in the gemsSpent slot.
        int quantity = config.amount;
        int gemsSpent = 0;
        if (config.costType != TagEnum.CASH)
        {
            // Balances are read before the subtraction so the spend event reports the balance from
            // before the purchase.
            int currAmount = ec.pm.GetTotalStat(config.costType);
            int currMax = ec.pm.GetTotalMaxStat(config.costType);

            Analytics.Platform.SpendEvent("buy", "resource", string.Empty, config.costType, config.costAmount, Tag.GetStringFromTag(config.resourceKey), 0, config.amount, currAmount, currMax, null);
            if (config.costType == TagEnum.GEMS)
            {
                // Gem spends are also added to the paid resource total for this resource.
                Main.GetInstance().IncrementPaidResourceTotal(config.resourceKey, config.costAmount, config.amount);
            }
            ec.pm.SimSubtract(config.costType, config.costAmount);

            BackgroundAnalysis.StatisticsResourcesSub(config.costType, config.costAmount, ChangeReason.Mall);


        }
        else
        {
            quantity = 0;
            gemsSpent = config.amount;
        }

        // These are read before any SimAdd, so the earn event sees the balance from before the
        // grant.
        int currResourceAmount = ec.pm.GetTotalStat(config.resourceKey);
        int currResourceMax = ec.pm.GetTotalMaxStat(config.resourceKey);
        Analytics.Platform.EarnEvent("buy", "purchase", string.Empty, 
            config.resourceKey, quantity, 0, 0, 0,
            this.ec.name, 0, gemsSpent, 0, currResourceAmount, currResourceMax);



        if (!bSkip)
        {
            ec.pm.SimAdd(config.resourceKey, config.amount);
            BackgroundAnalysis.StatisticsResourcesAdd(config.resourceKey, config.amount, ChangeReason.Mall);
        }
        // The "_purchased" counter grows even when bSkip holds back the real grant.
        ec.pm.SimAdd(Tag.GetTagFromString(config.resourceKey.ToString() + "_purchased"), config.amount);
        BackgroundAnalysis.StatisticsResourcesAdd(Tag.GetTagFromString(config.resourceKey.ToString() + "_purchased"), config.amount, GETRESON.NONE);
        // Buying gems also adds the amount to PAID_GEMS and the config's paidCrownAmount to
        // PAID_JP_GEMS.
        if (config.resourceKey == TagEnum.GEMS)
        {
            ec.pm.SimAdd(TagEnum.PAID_GEMS, config.amount);
            BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.PAID_GEMS, config.amount, GETRESON.NONE);

            ec.pm.SimAdd(TagEnum.PAID_JP_GEMS, config.paidCrownAmount);
            BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.PAID_JP_GEMS, config.paidCrownAmount, GETRESON.NONE);
        }

        if (!bSkip && config.amount > 0)
        {
            EntityConfig resourceConfig = EntityConfig.Get(config.resourceKey);
            // Resources tagged HAS_RESOURCE_ICON are named in the message through their bag gift
            // name; others use a text icon.
            if (resourceConfig != null && resourceConfig.tagConfig.tags.Contains((ushort)TagEnum.HAS_RESOURCE_ICON))
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_purchased"), NumericFormatter.ToDelimitedString(config.amount), resourceConfig.bagGiftHelperConfig.getName()));
            }
            else
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_purchased"), NumericFormatter.ToDelimitedString(config.amount), UIMarkup.GetResourceTextIcon(config.resourceKey)));
            }
        }
        if (config.building != TagEnum.NULL && !bSkip)
        {
            Vector3 result;
            // This local ec hides the field and holds the new building; this.ec.pm supplies the
            // player manager. The building is placed at a free spot found from the camera's iso
            // position.
            EntityController ec = GameObjectFactory.CreateEntityByConfig(config.building, this.ec.pm);
            Util.FindCanPlaceSpot(ec, out result, Util.GetCameraIsoPosition());
            ec.ForcePosition(result);
            Main.GetInstance().InsertEntity(ec);
            ec.OnCompletePurchase(false, 0, true, 0, false);
            DBG.Log("Spawn: " + config.building, DBG.LogSeverity.WARN);
            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_building"), ec.GetDisplayName()));
        }
        if (config.spells.Count != 0 && !bSkip)
        {
            // Each listed spell is added to the inventory, followed by one message named after the
            // selling entity.
            foreach (TagEnum spell in config.spells)
            {
                SpellMgr.instance.AddToSpellInventory(spell);
            }
            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("purchasedresource_spell_arrive"), this.ec.GetDisplayName()));
        }


        // Saving waits until the world has finished populating.
        if (GlobalVars.isWorldFinishedPopulating)
        {
            Main.GetInstance().SavePlayerState();
        }
    }

    public bool IsFillResource()
    {
        return ec.c.purchasedResourceHelperConfig.fillResource;
    }

    public void SetBuyRemaining(int amount)
    {
        // Only variable-amount entities keep the value; for other entities the call does nothing.
        if (Tag.GetStringFromTag(ec.entityId).Contains("_variable_amount"))
        {
            variableAmount.Set(ref PurchasedResourceHelperConfig.purchasedResourceCoefficient, amount);
        }
    }
}
