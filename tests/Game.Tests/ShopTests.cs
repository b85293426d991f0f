/*
 * Tests the market. The cases cover which items a tab lists, how cash and gem purchases end, the
 * gem price of a shortfall, and how a card shows its price and judges affordability. They also
 * cover a market cell's info toggle and the earn event a package reports. Most tests build on
 * HomeTest.Home with market and entity XML of their own. The card and cell tests fill public
 * widget fields through reflection, and the last test swaps the game server for a subclass that
 * records analytics URLs instead of sending them. Purchases run through ItemPurchaser or
 * PurchaseMgr against the LocalServer that Home signs in to.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopTests : HomeTest
{
    // A tab lists its own category's items the player may see, buyable ones first; the
    // treasure tab also lists the resource packages.
    [Fact]
    public void TheTreasureTabListsItsItemsAndThePackagesBuyableFirst()
    {
        // Only two of the five items are expected. granary is in another category, and
        // purchased_food has maxShowAge 2, below the age 3 that Home sets by default. The starter
        // crowns package is dropped once STAT_STARTER_PACK_PURCHASED is 1.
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

    // A cash purchase goes to the billing service through SDK.pay; the stand-in answers
    // unpaid, so nothing is granted and the purchase state is reset for the next try.
    [Fact]
    public void AnUnpaidPurchaseGrantsNothing()
    {
        Home();
        main.m_purchaseMgr = new PurchaseMgr();
        main.m_purchaseMgr.Init(null, null);
        int id = main.m_purchaseMgr.AddPurchasableItem(new PurchaseItemInit { chargeId = "gems_small" });
        Billing();
        EngineLoop.Run(2);
        string granted = null;

        // The grant callback records the product, so granted stays null unless a grant happens.
        main.m_purchaseMgr.PurchaseItem(TagEnum.purchased_gems, id, 1, product => granted = product, cancelled => { }, TagEnum.CASH);
        // The state reads Purchasing as soon as the request is made, before the billing answer
        // arrives in the frames below.
        Assert.Equal("Purchasing", main.pm.GetCurrentPurchaseState());
        EngineLoop.Run(2);

        Assert.Null(granted);
        Assert.Equal(0, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal("None", main.pm.GetCurrentPurchaseState());
        // pay_fail is a message id: Home loads no strings, so the global message shows the id
        // itself.
        Assert.Equal("pay_fail", WinMgr.GetInstance().globalMessageWin.GetComponentInChildren<UILabel>().text);
    }

    // A gem-priced package is paid from the player's gems and granted at once, and the
    // server is told of the purchase.
    [Fact]
    public void AGemPackageIsPaidAndGranted()
    {
        Home("<entities><entity id=\"experience_book_small\"><components><component type=\"EntityController\"><purchasedResourceHelper>" +
            "<resource costType=\"GEMS\" costAmount=\"20\" resourceKey=\"heroExperence\" amount=\"100\"/></purchasedResourceHelper></component></components></entity></entities>");
        // 50 gems less the 20-gem cost leave 30. The 100 heroExperence are added in the same call,
        // before any server answer.
        main.pm.SetM_stats(TagEnum.GEMS, 50);

        new ItemPurchaser().PurchaseResourcePackage(TagEnum.experience_book_small, null, TagEnum.GEMS, null);

        Assert.Equal(30, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal(100, main.pm.GetTotalStat(TagEnum.heroExperence));
        // The server report is sent asynchronously, so the test runs the engine until an
        // itemBuySuccess request appears, then checks that it names the package.
        RunUntil(() => Server.Requests.Exists(r => r.Path.Contains("itemBuySuccess")));
        Assert.Contains(Server.Requests, r => r.Path.Contains("users/itemBuySuccess") && r.Body.Contains("experience_book_small"));
    }

    // A shortfall's gem price rises along the plateaus, interpolated and rounded up; oil has its
    // own, smaller plateaus; time has the same kind of table.
    [Fact]
    public void ShortfallsArePricedAlongThePlateaus()
    {
        // Zero costs zero. The gold table gives 1 gem for 100 and 6 for 1000, while 8 oil already
        // costs 4, so oil reaches a given price at far smaller amounts.
        Assert.Equal(0, BuyoutCalculator.ConvertResourcesToGems(0, TagEnum.GOLD));
        Assert.Equal(1, BuyoutCalculator.ConvertResourcesToGems(100, TagEnum.GOLD));
        Assert.Equal(4, BuyoutCalculator.ConvertResourcesToGems(550, TagEnum.FOOD));
        Assert.Equal(6, BuyoutCalculator.ConvertResourcesToGems(1000, TagEnum.GOLD));
        // int.MaxValue pins the price beyond the largest gold plateau to a fixed positive number;
        // 1e8 seconds does the same for time.
        Assert.Equal(309541, BuyoutCalculator.ConvertResourcesToGems(int.MaxValue, TagEnum.GOLD));
        Assert.Equal(4, BuyoutCalculator.ConvertResourcesToGems(8, TagEnum.OIL));
        Assert.Equal(6, BuyoutCalculator.ConvertResourcesToGems(15, TagEnum.OIL));

        Assert.Equal(0, BuyoutCalculator.ConvertTimeToGems(0));
        // Time: 60 seconds costs 1 gem, an hour costs 23, and 1830 seconds lands between them at
        // 12.
        Assert.Equal(1, BuyoutCalculator.ConvertTimeToGems(60));
        Assert.Equal(12, BuyoutCalculator.ConvertTimeToGems(1830));
        Assert.Equal(23, BuyoutCalculator.ConvertTimeToGems(3600));
        Assert.Equal(3588, BuyoutCalculator.ConvertTimeToGems(1e8));
    }

    // A cash package's card shows its price from the hundredths it is configured in.
    [Theory]
    [InlineData(405, "4.05")]
    [InlineData(600, "6")]
    public void ACashPackageCardShowsItsPrice(int hundredths, string price)
    {
        // costAmount is written straight from the theory's hundredths, so 405 must print as 4.05
        // and 600 as 6, with no decimals.
        Home("<market><marketItem name=\"purchased_gems\" category=\"treasure\" purchaseType=\"resource_package\" buildingPreReq=\"TAG_NONE\"/></market>" +
            "<entities><entity id=\"purchased_gems\"><components><component type=\"EntityController\"><descriptionHelper/><purchasedResourceHelper>" +
            "<resource costType=\"CASH\" costAmount=\"" + hundredths + "\" resourceKey=\"GEMS\" amount=\"100\"/></purchasedResourceHelper></component></components></entity></entities>");
        MarketSlotController card = new GameObject("MarketSlot").AddComponent<MarketSlotController>();
        // Each public GameObject field gets a new object, and each Component-typed field gets a
        // component of that type on its own object.
        foreach (System.Reflection.FieldInfo field in typeof(MarketSlotController).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(card, new GameObject(field.Name));
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(card, new GameObject(field.Name).AddComponent(field.FieldType));
            }
        }

        card.init(null, "purchased_gems", "treasure");
        card.UpdateUI();

        // The expected text also goes through Util.GetChargeFormat, so the test fixes the number
        // and leaves the currency format around it to that call.
        Assert.Equal(Util.GetChargeFormat(price), card.costLabel.text);
    }

    // The resource window's card for a missing amount (a variable-amount package) is priced in
    // crowns: 5000 food cost 15 crowns, so a player holding 100 crowns sees the price as affordable and
    // may buy it.
    [Fact]
    public void AMissingAmountCardIsJudgedByItsCrownPrice()
    {
        Home("<market><marketItem name=\"purchased_food_variable_amount\" category=\"resources\" purchaseType=\"resource_package\" buildingPreReq=\"TAG_NONE\"/></market>" +
            "<entities><entity id=\"purchased_food_variable_amount\"><components><component type=\"EntityController\"><descriptionHelper/><purchasedResourceHelper>" +
            "<resource fillResource=\"FOOD\" percent=\"1\"/></purchasedResourceHelper></component></components></entity></entities>");
        main.pm.AddNonPersistent(TagEnum.purchased_food_variable_amount, 1);
        main.pm.SimAdd(TagEnum.GEMS, 100);
        GameObject popup = new GameObject("OkCloseWin");
        popup.SetActive(false);
        SetField(Windows(), "m_okCloseWin", popup.AddComponent<PopupWinController>());
        MarketSlotController card = new GameObject("MarketSlot").AddComponent<MarketSlotController>();
        foreach (System.Reflection.FieldInfo field in typeof(MarketSlotController).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(card, new GameObject(field.Name));
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(card, new GameObject(field.Name).AddComponent(field.FieldType));
            }
        }
        card.init(null, "purchased_food_variable_amount", "resources");

        // 5000 missing food converts to 15 gems through BuyoutCalculator, the same call the first
        // assert makes directly.
        card.SetBuyRemaining(5000);
        card.UpdateUI();

        Assert.Equal(15, BuyoutCalculator.ConvertResourcesToGems(5000, TagEnum.FOOD));
        Assert.Equal("15" + UIMarkup.GetResourceTextIcon(TagEnum.GEMS), card.costLabel.text);
        // The private CheckPurchaseRequirements is called by reflection with (true, 0, false). It
        // must return true, since the 100 held cover the 15 asked.
        Assert.True((bool)Call(card, "CheckPurchaseRequirements", true, 0, false));
    }

    // A market card's info side closes when the card is hidden; shown again, one tap on its info
    // button opens the description.
    [Fact]
    public void AHiddenCardsInfoOpensAgainWithOneTap()
    {
        Home();
        GameObject go = new GameObject("MarketCell");
        // The object stays inactive while the fields are filled and is activated afterwards, so
        // the cell first becomes enabled with its widgets in place.
        go.SetActive(false);
        MarketCell cell = go.AddComponent<MarketCell>();
        foreach (System.Reflection.FieldInfo field in typeof(MarketCell).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(cell, new GameObject(field.Name));
            }
            else if (typeof(UIWidget).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(cell, new GameObject(field.Name).AddComponent(field.FieldType));
            }
        }
        go.SetActive(true);
        Call(cell, "OnInfoButtonClick");
        Assert.True(cell.descriptionLabel.gameObject.activeSelf);

        // Hiding closes the description. The single tap after reactivation must open it again,
        // which shows the hide reset the info state as well as the label.
        go.SetActive(false);
        Assert.False(cell.descriptionLabel.gameObject.activeSelf);
        go.SetActive(true);
        Call(cell, "OnInfoButtonClick");

        Assert.True(cell.descriptionLabel.gameObject.activeSelf);
    }

    // A bought package's earn event reports the resource held and its cap before the grant:
    // 40 gold held in a 1000-gold storage.
    [Fact]
    public void APackagesEarnEventReportsTheHeldResourceAndItsCap()
    {
        // The gold storage's level-1 MAX_GOLD of 1000 is the cap the event reports; the package
        // sells 100 gold for 20 gems.
        Town(GoldStorage + "<entity id=\"purchased_gold\"><components><component type=\"EntityController\"><purchasedResourceHelper>" +
            "<resource costType=\"GEMS\" costAmount=\"20\" resourceKey=\"GOLD\" amount=\"100\"/></purchasedResourceHelper></component></components></entity>");
        Gold(40);
        main.pm.SetM_stats(TagEnum.GEMS, 50);
        // AtHome's configuration filters out every event type. Removing the om_econ_earn filters
        // lets this one event reach the server.
        Main.gameConfig.analyticsFilterConfigs.RemoveAll(f => f.eventType == "om_econ_earn");
        EventCatcher catcher = new EventCatcher();
        // The catcher copies every instance field that GetFields returns for ServerNXMREST from
        // the signed-in server, so it carries that server's state into the replacement set on
        // main.
        foreach (System.Reflection.FieldInfo field in typeof(ServerNXMREST).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
        {
            field.SetValue(catcher, field.GetValue(main.GetServer()));
        }
        SetField(main, "m_server", catcher);

        new ItemPurchaser().PurchaseResourcePackage(TagEnum.purchased_gold, null, TagEnum.GEMS, null);

        Assert.Equal(140, main.pm.GetTotalStat(TagEnum.GOLD));
        string earn = Assert.Single(catcher.Urls, u => u.Contains("om_econ_earn"));
        // wallet_size is the gold held before the grant (40, not 140) and ends the URL;
        // resource_cap sits between other parameters.
        Assert.EndsWith("&wallet_size=40", earn);
        Assert.Contains("&resource_cap=1000&", earn);
    }

    /// <summary>
    /// Records each analytics URL in Urls and sends nothing, so neither callback is invoked; every
    /// other member is ServerNXMREST's own.
    /// </summary>
    class EventCatcher : ServerNXMREST
    {
        public readonly List<string> Urls = new List<string>();

        public override void SendAnalyticsRequest(string analyticsCallUrl, System.Action<string> onSuccess, System.Action<string> onFailure)
        {
            Urls.Add(analyticsCallUrl);
        }
    }
}
