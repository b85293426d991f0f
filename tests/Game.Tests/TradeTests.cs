using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TradeTests : HomeTownTest
{
    const string Goods =
        "<collectibles><collectible id=\"collectible_type1\" collectType=\"type_collectible\"/>" +
        "<collectible id=\"collectible_type2\" capacity=\"5\"/></collectibles>";

    // A trading post whose one recipe swaps 2 goods for 5 crowns.
    const string Market =
        "<entities><entity id=\"market\"><components><component type=\"Tag\"><tags><tag value=\"building\"/></tags></component>" +
        "<component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/><component type=\"Display\"/><component type=\"EntityController\"><tradeHelper>" +
        "<recipe name=\"goods_crowns\"><levelCosts/><inputs><input name=\"collectible_type1\" amount=\"2\"/></inputs>" +
        "<outputs><output name=\"GEMS\" type=\"RESOURCE\" amount=\"5\"/></outputs></recipe></tradeHelper></component></components></entity></entities>" +
        "<analytics><filter event=\"om_econ_earn\"/><filter event=\"om_econ_spend\"/></analytics>";

    // A trading-post recipe is refused while its goods are short, naming what is missing;
    // with the goods in the bag it takes them and gives its output.
    [Fact]
    public void RecipeTakesItsGoodsAndGivesItsOutput()
    {
        Town(Goods + Market);
        Server();
        EntityController market = Place(TagEnum.market, Vector3.zero);
        main.pm.SimAdd(TagEnum.collectible_type1, 1);

        Assert.False(market.CanCreateRecipe("goods_crowns"));
        Assert.Equal(new List<KeyValuePair<TagEnum, int>> { new KeyValuePair<TagEnum, int>(TagEnum.collectible_type1, 1) },
            market.GetMissingComponents("goods_crowns"));

        main.pm.SimAdd(TagEnum.collectible_type1, 2);
        Assert.True(market.CanCreateRecipe("goods_crowns"));
        market.StartRecipeDelivery("goods_crowns");

        Assert.Equal(5, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal(1, main.pm.GetTotalStat(TagEnum.collectible_type1));
        Assert.Equal(1, TradeGoodsManager.Instance.GetTradeGoodCountByTag(TagEnum.collectible_type1));
    }

    // Trade goods put in storage stay within their cap: a material within the COLLECTIBLES cap
    // (4 before there is a town hall), any other good within its own capacity.
    [Fact]
    public void TradeGoodsKeepWithinTheirCaps()
    {
        Town(Goods);
        TradeGoodsManager goods = TradeGoodsManager.Instance;

        goods.InitTradeGoods(TagEnum.collectible_type1, 3);
        goods.InitTradeGoods(TagEnum.collectible_type1, 3);
        goods.InitTradeGoods(TagEnum.collectible_type2, 4);
        goods.InitTradeGoods(TagEnum.collectible_type2, 4);

        Assert.Equal(4, goods.GetTradeGoodCountByTag(TagEnum.collectible_type1));
        Assert.Equal(5, goods.GetTradeGoodCountByTag(TagEnum.collectible_type2));
        Assert.Equal(2, KnapsackAPI.Instance.GetBagGoods(TagEnum.bagMaterial).Count);
        Assert.True(goods.IsReachMaxCap(TagEnum.collectible_type1, 5));
        Assert.False(goods.IsReachMaxCap(TagEnum.collectible_type2, 5));
    }

    // Road tolls build up on each road at its hourly rate, scaled by the toll bonus, up to the
    // network's cap; collecting a share leaves the rest waiting on the roads.
    [Fact]
    public void RoadTollsBuildUpToTheCapAndCollectAShare()
    {
        Town("<entities><entity id=\"road\"><components><component type=\"Tag\"><tags><tag value=\"road\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"1\" y=\"1\" z=\"1\"/><component type=\"Display\"/></components></entity></entities>");
        foreach (Vector3 pos in new[] { new Vector3(0.5f, 0.5f, 0), new Vector3(1.5f, 0.5f, 0) })
        {
            EntityController road = Place(TagEnum.road, pos);
            road.m_maxStats.AddNonPersistent(TagEnum.GOLD_RATE, 360);
            road.m_maxStats.AddNonPersistent(TagEnum.TOLL_GOLD, 100);
        }
        TollMgr tolls = TollMgr.instance;
        long now = (long)Main.getTime();
        main.pm.AddTollCollectTime(now - 400);
        main.pm.AddTollCollectTime(now - 1000);

        Assert.Equal(200, tolls.GetAllMaxTollGold());
        Assert.Equal(140, tolls.GetResourceAvailable());
        main.pm.AddNonPersistent(TagEnum.TOLL_BONUS, 50);
        Assert.Equal(210, tolls.GetResourceAvailable());
        Assert.Equal(300, tolls.GetAllMaxTollGold());

        Assert.Equal(105, tolls.CollectToll(0.5f));
        Assert.Equal(105, tolls.GetResourceAvailable());
        main.TimeWarp(10000);
        Assert.Equal(300, tolls.GetResourceAvailable());
    }

    // A recipe paid in crowns counts the player's crowns, as its cost and missing list do.
    [Fact]
    public void RecipePaidInCrownsCountsThePlayersCrowns()
    {
        Town(Goods + Market.Replace("goods_crowns", "crowns_goods").Replace("<input name=\"collectible_type1\" amount=\"2\"/>", "<input name=\"GEMS\" amount=\"5\"/>")
            .Replace("<output name=\"GEMS\" type=\"RESOURCE\" amount=\"5\"/>", "<output name=\"collectible_type1\" type=\"RESOURCE\" amount=\"2\"/>"));
        Server();
        EntityController market = Place(TagEnum.market, Vector3.zero);
        main.pm.SimAdd(TagEnum.GEMS, 4);

        Assert.False(market.CanCreateRecipe("crowns_goods"));
        Assert.Equal(new List<KeyValuePair<TagEnum, int>> { new KeyValuePair<TagEnum, int>(TagEnum.GEMS, 1) }, market.GetMissingComponents("crowns_goods"));
        main.pm.SimAdd(TagEnum.GEMS, 1);
        Assert.True(market.CanCreateRecipe("crowns_goods"));
        market.StartRecipeDelivery("crowns_goods");

        Assert.Equal(0, main.pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal(2, TradeGoodsManager.Instance.GetTradeGoodCountByTag(TagEnum.collectible_type1));
    }

    // A storehouse shows how full the trade-good storage is: the stored goods over the COLLECTIBLES
    // capacity of each kind of good; 40% full is half full, as for the resource storages.
    [Fact]
    public void StorehouseShowsItsFillLevel()
    {
        Town(Goods + "<entities><entity id=\"storehouse\"><components><component type=\"Tag\"><tags><tag value=\"building\"/></tags></component>" +
            "<component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/><component type=\"Display\"><asset state=\"level_0_low\" layer=\"secondary\"/>" +
            "<asset state=\"level_0_half\" layer=\"secondary\"/><asset state=\"level_0_full\" layer=\"secondary\"/></component>" +
            "<component type=\"EntityController\"><tradeGoodContainerHelper/></component></components></entity></entities>");
        EntityController storehouse = Place(TagEnum.storehouse, Vector3.zero);
        main.pm.AddNonPersistent(TagEnum.COLLECTIBLES, 5 - main.pm.GetTotalStat(TagEnum.COLLECTIBLES));

        TradeGoodsManager.Instance.InitTradeGoods(TagEnum.collectible_type2, 3);
        storehouse.UpdateSecondaryDisplay();
        Assert.Equal("level_0_low", GetField(storehouse.display, "m_secondaryState"));
        TradeGoodsManager.Instance.InitTradeGoods(TagEnum.collectible_type2, 1);
        storehouse.UpdateSecondaryDisplay();
        Assert.Equal("level_0_half", GetField(storehouse.display, "m_secondaryState"));
    }

    // A trade row of the world editor sets the good's stock to the count typed; after a 0 has
    // emptied it, the next count typed is the new stock.
    [Fact]
    public void WorldEditorTradeRowSetsTheTypedStock()
    {
        Town(Goods);
        TradeGoodsManager goods = TradeGoodsManager.Instance;
        goods.InitTradeGoods(TagEnum.collectible_type2, 3);
        WorldEditorWinController.TradeGoodsUnit row = new WorldEditorWinController.TradeGoodsUnit
        {
            tradeKind = TagEnum.collectible_type2,
            tradeInput = new GameObject("TradeCount").AddComponent<UIInput>()
        };
        row.Refresh();

        row.tradeInput.value = "0";
        row.setTrade();
        Assert.Equal(0, goods.GetTradeGoodCountByTag(TagEnum.collectible_type2));
        row.tradeInput.value = "3";
        row.setTrade();
        Assert.Equal(3, goods.GetTradeGoodCountByTag(TagEnum.collectible_type2));
    }

    // Closing the world editor's trade window commits every row; a row left empty keeps its
    // stock and the rows after it are still committed.
    [Fact]
    public void ClosingTheTradeWindowCommitsTheRowsAfterAnEmptyOne()
    {
        Town(Goods);
        TradeGoodsManager goods = TradeGoodsManager.Instance;
        goods.InitTradeGoods(TagEnum.collectible_type1, 2);
        GameObject window = new GameObject("WorldEditor");
        window.SetActive(false);
        WorldEditorWinController editor = window.AddComponent<WorldEditorWinController>();
        editor.tradeWin = new GameObject("TradeWin");
        List<WorldEditorWinController.TradeGoodsUnit> rows = new List<WorldEditorWinController.TradeGoodsUnit>();
        foreach (TagEnum kind in new[] { TagEnum.collectible_type1, TagEnum.collectible_type2 })
        {
            WorldEditorWinController.TradeGoodsUnit row = new WorldEditorWinController.TradeGoodsUnit
            {
                tradeKind = kind,
                tradeInput = new GameObject("TradeCount").AddComponent<UIInput>()
            };
            row.Refresh();
            rows.Add(row);
        }
        SetField(editor, "tradeGoods", rows);
        rows[0].tradeInput.value = "";
        rows[1].tradeInput.value = "4";

        Call(editor, "ToggleTrade", (GameObject)null);

        Assert.Equal(2, goods.GetTradeGoodCountByTag(TagEnum.collectible_type1));
        Assert.Equal(4, goods.GetTradeGoodCountByTag(TagEnum.collectible_type2));
    }
}
