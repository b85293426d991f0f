/*
 * Sells a random collectible for the cost type and amount in the entity's config. GiveCollectible
 * reads the player's current and maximum amount of the cost resource, subtracts the cost and
 * records it for background analysis. It then marks the item source as the mall, gives a random
 * collectible, and sends a spend event with the collectible's rarity and the balances read before
 * the charge.
 */
using BgAnalysis;

public class PurchasedCollectibleHelper : IHelper
{
    private EntityController ec;







    public PurchasedCollectibleHelper(EntityController ec)
    {
        this.ec = ec;
    }

    public int GetCostAmount()
    {
        return ec.c.purchasedCollectibleHelperConfig.costAmount;
    }

    public TagEnum GetCostType()
    {
        return ec.c.purchasedCollectibleHelperConfig.costType;
    }

    public void GiveCollectible()
    {
        // These values are read before the subtraction, so the spend event reports the balance
        // from before the purchase.
        int currAmount = ec.pm.GetTotalStat(ec.c.purchasedCollectibleHelperConfig.costType);
        int currMax = ec.pm.GetTotalMaxStat(ec.c.purchasedCollectibleHelperConfig.costType);

        ec.pm.SimSubtract(ec.c.purchasedCollectibleHelperConfig.costType, ec.c.purchasedCollectibleHelperConfig.costAmount);

        BackgroundAnalysis.StatisticsResourcesSub(ec.c.purchasedCollectibleHelperConfig.costType, ec.c.purchasedCollectibleHelperConfig.costAmount, ChangeReason.BUY_METERIAL);

        // The source is set before the grant, so it is already in place when the collectible is
        // given.
        BackgroundAnalysis.recordItemSource = ChangeReason.Mall;
        TagEnum rarityTag = Collectible.GiveRandomCollectible(true, null);

        Analytics.Platform.SpendEvent("buy", "rare", Tag.GetStringFromTag(rarityTag), ec.c.purchasedCollectibleHelperConfig.costType, ec.c.purchasedCollectibleHelperConfig.costAmount, "store", 0, 1, currAmount, currMax, null);
    }
}
