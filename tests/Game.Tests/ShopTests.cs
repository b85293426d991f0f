using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopTests : HomeTest
{
    // J31: a tab lists its own category's items the player may see, buyable ones first; the
    // treasure tab also lists the resource packages.
    [Fact]
    public void TheTreasureTabListsItsItemsAndThePackagesBuyableFirst()
    {
        Home("<market>" +
            "<marketItem name=\"purchased_gems\" category=\"treasure\" purchaseType=\"resource_package\" buildingPreReq=\"TAG_NONE\"/>" +
            "<marketItem name=\"purchased_crowns_starter\" category=\"treasure\" purchaseType=\"resource_package\" buildingPreReq=\"TAG_NONE\"/>" +
            "<marketItem name=\"purchased_gold\" category=\"resource_package\" purchaseType=\"resource_package\" buildingPreReq=\"TAG_NONE\"/>" +
            "<marketItem name=\"purchased_food\" category=\"resource_package\" purchaseType=\"resource_package\" buildingPreReq=\"TAG_NONE\" maxShowAge=\"2\"/>" +
            "<marketItem name=\"granary\" category=\"economy\" purchaseType=\"upgradeable_building\" buildingPreReq=\"TAG_NONE\"/>" +
            "</market><entities><entity id=\"purchased_gems\"/><entity id=\"purchased_crowns_starter\"/><entity id=\"purchased_gold\"/><entity id=\"purchased_food\"/><entity id=\"granary\"/></entities>");
        main.pm.AddNonPersistent(TagEnum.purchased_gold, 1);
        main.pm.AddNonPersistent(TagEnum.purchased_crowns_starter, 1);
        main.pm.SetM_stats(TagEnum.STAT_STARTER_PACK_PURCHASED, 1);
        MarketWinController market = new GameObject("MarketWin").AddComponent<MarketWinController>();

        List<MarketItemConfig> items = market.GetMarketItemsList(Main.MarketTabType.treasure);

        Assert.Equal(new List<TagEnum> { TagEnum.purchased_gold, TagEnum.purchased_gems }, items.ConvertAll(i => i.tag));
    }
}
