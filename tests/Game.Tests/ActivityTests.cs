using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ActivityTests : HomeTest
{
    HudWinController Hud()
    {
        HudWinController hud = new GameObject("HudWin").AddComponent<HudWinController>();
        hud.specialDealButton = new GameObject("SpecialDeal");
        hud.specialDealTimer = hud.specialDealButton.AddComponent<UILabel>();
        hud.specialDealIcon = new GameObject("SpecialDealIcon").AddComponent<UISprite>();
        hud.blackMarketBtn = new GameObject("BlackMarket");
        SetField(WinMgr.GetInstance(), "m_hudWin", hud);
        return hud;
    }

    // The HUD offers the first deal, by priority, of those that are on, fit the player's age
    // and are running now; a deal that names another passing deal as related gives way to it.
    [Fact]
    public void TheHudOffersTheFirstDealThatPasses()
    {
        Home("<conf_activity>" +
            "<acitivity id=\"5\" state=\"1\" priority=\"2\" hudIcon=\"deal_five\"/>" +
            "<acitivity id=\"6\" state=\"1\" priority=\"1\" ageReq=\"4\"/>" +
            "<acitivity id=\"7\" state=\"0\" priority=\"0\"/>" +
            "<acitivity id=\"8\" state=\"1\" priority=\"0\" haveTime=\"true\" startTime=\"2200-01-01 00:00:00\" endTime=\"2201-01-01 00:00:00\"/>" +
            "<acitivity id=\"9\" state=\"1\" priority=\"3\" haveTime=\"true\" startTime=\"2000-01-01 00:00:00\" endTime=\"2200-01-01 00:00:00\"/>" +
            "<acitivity id=\"4\" state=\"1\" priority=\"0\" relevanceID=\"9\"/>" +
            "</conf_activity>");
        HudWinController hud = Hud();

        SpecialDealMgr.instance.RefreshSpecialDeals();

        Assert.Equal(5, hud.m_specialDealID);
        Assert.True(hud.specialDealButton.activeSelf);
        Assert.True(SpecialDealMgr.instance.RefreshSpecialDealsFlag);
        Assert.Equal(new List<string> { "5", "9" }, ActivityConfig.PassCondition(Main.gameConfig.activityConfig).ConvertAll(a => a.activityId));
    }

    [Fact]
    public void WithNoDealPassingTheButtonIsHidden()
    {
        Home("<conf_activity><acitivity id=\"6\" state=\"1\" endAge=\"2\"/></conf_activity>");
        HudWinController hud = Hud();
        hud.specialDealButton.SetActive(true);

        SpecialDealMgr.instance.RefreshSpecialDeals();

        Assert.False(hud.specialDealButton.activeSelf);
        Assert.False(SpecialDealMgr.instance.RefreshSpecialDealsFlag);
    }

    // The configuration's special deals are read in their order, and a store product is
    // offered as the deal whose product id begins it.
    [Fact]
    public void TheConfigurationsSpecialDealsAreOffered()
    {
        LoadConfig("<specialDeals><specialDeal id=\"1\" productId=\"deal.starter\"/>" +
            "<specialDeal id=\"2\" productId=\"deal.war\"/></specialDeals>");

        Assert.Equal(new List<int> { 1, 2 }, Main.gameConfig.specialDeals.ConvertAll(d => d.id));
        Assert.Equal(2, SpecialDealConfig.Get("deal.war.pack").id);
    }

    // After the login, a configured special deal's buy button asks the server for the pay type
    // and goes on to the SDK, which answers unpaid; a player whose killStat is set is refused.
    [Fact]
    public void BuyingASpecialDealReachesTheSdkUnlessItIsBoughtAlready()
    {
        Home("<specialDeals><specialDeal id=\"1\" packageKey=\"purchased_crowns_moon\" productId=\"moon_12\" killStat=\"STAT_STARTER_PACK_PURCHASED\"/></specialDeals>" +
            "<conf_activity><acitivity id=\"3\" state=\"1\" packageKey=\"purchased_crowns_moon\"/></conf_activity>" +
            "<entities><entity id=\"purchased_crowns_moon\"><components><component type=\"EntityController\"><purchasedResourceHelper>" +
            "<resource costType=\"CASH\" resourceKey=\"GEMS\" amount=\"100\" chargeId=\"moon_12\"/></purchasedResourceHelper></component></components></entity></entities>");
        Answer = (path, body) => "{\"status_code\":200,\"data\":{\"type\":\"SDK\"}}";
        main.DoInitPurchasing().MoveNext();
        GameObject win = new GameObject("GiftDealWin");
        win.SetActive(false);
        ActivitySpecialDeal deal = win.AddComponent<ActivitySpecialDeal>();
        deal.buyButton = new GameObject("Buy");
        deal.titleLabel = new GameObject("Title").AddComponent<UILabel>();
        deal.slotOneInfoButton = deal.slotTwoInfoButton = deal.slotCenterInfoButton = new GameObject("Info");
        win.SetActive(true);
        SetField(deal, "m_activity", Main.gameConfig.activityConfig[0]);
        Billing();

        main.pm.SetM_stats(TagEnum.STAT_STARTER_PACK_PURCHASED, 1);
        UICamera.Notify(deal.buyButton, "OnClick", null);
        Assert.True(RunUntil(() => GetField(GetField(deal, "m_itemPurchaser"), "m_itemToPurchase") != null));
        Assert.Contains(Server.Requests, r => r.Path.Contains("pay/getPayType"));
        Assert.Equal("None", main.pm.GetCurrentPurchaseState());

        main.pm.SetM_stats(TagEnum.STAT_STARTER_PACK_PURCHASED, 0);
        UICamera.Notify(deal.buyButton, "OnClick", null);
        Assert.True(RunUntil(() => GlobalMessages().Contains("pay_fail")));
        Assert.Equal(0, main.pm.GetTotalStat(TagEnum.GEMS));
    }

    // Picking an activity in the activity window shows its own panel and hides the others; the
    // spend rebate's panel comes back when it is picked again after another tab.
    [Fact]
    public void EachActivityPickedShowsItsOwnPanel()
    {
        GameObject holder = new GameObject("ActivityWin");
        holder.SetActive(false);
        ActivityWinController win = holder.AddComponent<ActivityWinController>();
        GameObject news = new GameObject("NewsWin"), rebate = new GameObject("ConsumerRebateWin");
        SetField(win, "m_newsWin", news);
        SetField(win, "m_consumerWin", rebate);

        Call(win, "InitGameObjectVisiable", ACTIVTY_TYPE.ACTIVITY_NEWS);
        Assert.True(news.activeSelf);
        Assert.False(rebate.activeSelf);
        Call(win, "InitGameObjectVisiable", ACTIVTY_TYPE.ACTIVITY_CONSUMER);
        Assert.False(news.activeSelf);
        Assert.True(rebate.activeSelf);
    }

    // The login reply's spend rebate data: targets by kind (0 when absent) and each reward's
    // claim status by reward index.
    [Fact]
    public void SpendRebatesReadTargetsAndEachRewardsStatus()
    {
        Dictionary<string, object> data = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(
            "{\"crownConsumeNum\":\"300\",\"goldOutputNum\":12,\"lastTime\":5.5,\"reward\":{\"2\":{\"100\":\"1\",\"200\":\"0\"}}}");

        ConsumerActivity activity = new ConsumerActivity(data);

        Assert.Equal(300, activity.TargetNums(COST_TYPE.TYPE_CROWN_CONSUMER));
        Assert.Equal(12, activity.TargetNums(COST_TYPE.TYPE_GOLD_COLLECTS));
        Assert.Equal(0, activity.TargetNums(COST_TYPE.TYPE_OIL_CONSUMER));
        var statuses = (Dictionary<COST_TYPE, List<ConsumerStatus>>)typeof(ConsumerActivity)
            .GetField("consumerStatusDic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(activity);
        List<ConsumerStatus> crowns = statuses[COST_TYPE.TYPE_CROWN_CONSUMER];
        Assert.Equal(new List<int> { 100, 200 }, crowns.ConvertAll(s => s.idex));
        Assert.Equal(new List<int> { 1, 0 }, crowns.ConvertAll(s => s.status));
    }

    // The black market lists the offers that are running now and that the player may see: no
    // treaty below age 3, none past its item's last age, no starter pack once bought.
    [Fact]
    public void TheBlackMarketListsTheOffersThePlayerMayBuyNow()
    {
        const string Always = " startTime=\"2000-01-01 00:00:00\" endTime=\"2200-01-01 00:00:00\"";
        Home("<market>" +
            "<marketItem name=\"purchased_gold\" buildingPreReq=\"TAG_NONE\"/>" +
            "<marketItem name=\"purchased_food\" buildingPreReq=\"TAG_NONE\"/>" +
            "<marketItem name=\"purchased_oil\" buildingPreReq=\"TAG_NONE\" maxShowAge=\"1\"/>" +
            "<marketItem name=\"purchased_crowns_starter\" buildingPreReq=\"TAG_NONE\"/>" +
            "<marketItem name=\"treaty_store_small\" purchaseType=\"treaty\" buildingPreReq=\"TAG_NONE\"/>" +
            "</market><conf_black_market><blackMarket tagId=\"1\">" +
            "<Market id=\"1\" costtype=\"2\" count=\"10\" itemName=\"purchased_gold\"" + Always + "/>" +
            "<Market id=\"2\" costtype=\"2\" count=\"10\" itemName=\"purchased_food\" haveTime=\"true\" startTime=\"2200-01-01 00:00:00\" endTime=\"2201-01-01 00:00:00\"/>" +
            "<Market id=\"3\" costtype=\"2\" count=\"10\" itemName=\"purchased_oil\"" + Always + "/>" +
            "<Market id=\"4\" costtype=\"1\" count=\"6\" itemName=\"purchased_crowns_starter\"" + Always + "/>" +
            "</blackMarket><blackMarket tagId=\"2\">" +
            "<Market id=\"5\" costtype=\"2#4\" count=\"10#500\" itemName=\"treaty_store_small\" haveTime=\"true\"" + Always + "/>" +
            "</blackMarket></conf_black_market>", 2);
        main.pm.SetM_stats(TagEnum.STAT_STARTER_PACK_PURCHASED, 1);

        Assert.Equal(new List<int> { 1 }, BlackMarketConfig.PassCondition(Main.gameConfig.blackMarketConfigs).ConvertAll(m => (int)GetField(m, "clientId")));
        main.pm.attribs.attribs["AGE"] = "3";
        Assert.Equal(new List<int> { 1, 5 }, BlackMarketConfig.PassCondition(Main.gameConfig.blackMarketConfigs).ConvertAll(m => (int)GetField(m, "clientId")));
    }
    // The black market window as its prefab holds it, open, with a town hall whose levels unlock
    // none of the offers (so no offer card is made) and the black market given.
    BlackMarketWinController BlackMarket(string groups)
    {
        string levels = string.Empty;
        for (int level = 1; level < 10; level++)
        {
            levels += Level(level, 0, 0, string.Empty);
        }
        Home("<entities>" + Entity("town_hall", "building", "4x4", "<upgradeHelper>" + levels + "</upgradeHelper>") + "</entities>" +
            "<market><marketItem name=\"purchased_gold\" buildingPreReq=\"TAG_NONE\"/><marketItem name=\"purchased_food\" buildingPreReq=\"TAG_NONE\"/>" +
            "<marketItem name=\"purchased_oil\" buildingPreReq=\"TAG_NONE\" maxShowAge=\"3\"/></market>" +
            "<conf_black_market>" + groups + "</conf_black_market>", 3);
        GameObject window = new GameObject("BlackMarketWin");
        window.SetActive(false);
        BlackMarketWinController market = window.AddComponent<BlackMarketWinController>();
        market.blackLab = new GameObject("title").AddComponent<UILabel>();
        market.m_close = new GameObject("close");
        market.m_tab_grid = new GameObject("tabs").AddComponent<UIGrid>();
        market.m_tab_scrollview = new GameObject("tabView");
        market.m_tab_scrollview.AddComponent<UIScrollView>();
        market.m_market_grid = new GameObject("offers").AddComponent<UIGrid>();
        market.m_market_scrollview = new GameObject("offerView");
        market.m_market_scrollview.AddComponent<UIPanel>();
        market.m_market_scrollview.AddComponent<UIScrollView>();
        market.m_market_cell = new GameObject("offer");
        market.m_tab_cell = new GameObject("tab");
        TabCell tab = market.m_tab_cell.AddComponent<TabCell>();
        tab.m_tabHight = new GameObject("picked");
        tab.m_tabNormal = new GameObject("normal");
        tab.m_title = new GameObject("name").AddComponent<UILabel>();
        window.SetActive(true);
        return market;
    }

    const string Always = " startTime=\"2000-01-01 00:00:00\" endTime=\"2200-01-01 00:00:00\"";

    // The black market window builds a tab only for a group with an offer running now, and leaves
    // the configuration's groups alone: the group whose sale starts later is still there for the
    // HUD button and the next opening.
    [Fact]
    public void TheBlackMarketWindowLeavesTheConfigurationsGroupsAlone()
    {
        BlackMarketWinController market = BlackMarket("<blackMarket tagId=\"1\">" +
            "<Market id=\"1\" costtype=\"2\" count=\"10\" itemName=\"purchased_gold\"" + Always + "/>" +
            "</blackMarket><blackMarket tagId=\"2\">" +
            "<Market id=\"2\" costtype=\"2\" count=\"10\" itemName=\"purchased_food\" haveTime=\"true\" startTime=\"2200-01-01 00:00:00\" endTime=\"2201-01-01 00:00:00\"/>" +
            "</blackMarket>");

        market.Init(Main.gameConfig.blackMarketConfigs, delegate { });
        EngineLoop.Run(5);

        Assert.Equal(1, market.m_tab_grid.transform.childCount);
        Assert.Equal(2, Main.gameConfig.blackMarketConfigs.Count);
    }

    // When the offers on sale change, the window builds its tabs anew in place of the old ones,
    // also when the tab shown had no offer card (none unlocked yet at the player's age).
    [Fact]
    public void TheBlackMarketWindowRebuildsItsTabsInPlaceOfTheOldOnes()
    {
        BlackMarketWinController market = BlackMarket("<blackMarket tagId=\"1\">" +
            "<Market id=\"1\" costtype=\"2\" count=\"10\" itemName=\"purchased_gold\"" + Always + "/>" +
            "<Market id=\"3\" costtype=\"2\" count=\"10\" itemName=\"purchased_oil\"" + Always + "/>" +
            "</blackMarket>");
        market.Init(Main.gameConfig.blackMarketConfigs, delegate { });
        EngineLoop.Run(5);
        Assert.Equal(1, market.m_tab_grid.transform.childCount);

        main.pm.attribs.attribs["AGE"] = "4";
        market.Init(Main.gameConfig.blackMarketConfigs, delegate { });
        EngineLoop.Run(5);

        Assert.Equal(1, market.m_tab_grid.transform.childCount);
    }
}
