using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Build or place a new building.
public class BuildTests : TownTest
{
    void Market()
    {
        Town(GoldStorage +
            Entity("library", "building path_blocker moveable", "3x3", "<upgradeHelper>" + Level(0, 0, 0, "") +
                Level(1, 1, 0, "GOLD 100") + Level(2, 2, 0, "GOLD 300") + "</upgradeHelper>"));
        pm.AddNonPersistent(TagEnum.LEVEL_LIBRARY, 2);
        Gold(400);
    }

    [Fact]
    public void PurchasePlacesTheBuildingPaysAndStartsConstruction()
    {
        Market();
        ItemPurchaser purchaser = new ItemPurchaser();

        ConfirmationOverlay overlay = purchaser.StartPurchase(TagEnum.library, true);
        Assert.NotNull(overlay);
        Assert.Null(purchaser.CompletePurchase());
        main.ProcessAddToSimulationQueueNow();

        EntityController library = Assert.Single(main.tagQuery.GetByEntityId(TagEnum.library));
        Assert.Equal(300, pm.GetTotalStat(TagEnum.GOLD));
        Assert.Equal(0, library.GetLevel());
        Assert.True(library.IsUpgrading());
        Assert.False(Util.BuildingPlacementAllowed(GameObjectFactory.CreateEntityByConfig(TagEnum.library, pm)));
    }

    const string Expansions = "<expansions citizenCost=\"0\"><ageLimits><limit age=\"1\" amount=\"5\"/></ageLimits><rampingCosts>" +
        "<cost number=\"1\" costType=\"GOLD\" costAmount=\"100\" time=\"1\"/><cost number=\"2\" costType=\"FOOD\" costAmount=\"50\" time=\"2\"/>" +
        "</rampingCosts><spawnGroups><tier name=\"0\"><group><resource name=\"XP\" amount=\"7\"/></group></tier></spawnGroups></expansions>";

    // Land expansion: the first clear costs the first ramping tier (its amount and its resource),
    // takes its time, then the plot leaves the map and the tier's rewards are given.
    [Fact]
    public void ClearingAnExpansionPaysTheTierTakesItsTimeAndGivesTheLand()
    {
        Town(GoldStorage +
            Entity("expansion_quadrant", "expansion", "4x4", "<expansionHelper/>"), Expansions);
        Gold(400);
        EntityController plot = Place(TagEnum.expansion_quadrant, 10, 10);
        Assert.True(plot.CanClear());

        plot.StartClear();
        plot.SimTick();
        Assert.Equal(300, pm.GetTotalStat(TagEnum.GOLD));
        Wait(70);
        plot.SimTick();
        plot.SimTick();
        Assert.True(plot.CanHarvest());

        plot.DoHarvest();
        Assert.Equal(1, pm.GetTotalStat(TagEnum.EXPANSIONS_PURCHASED));
        Assert.Equal(7, pm.GetTotalStat(TagEnum.XP));
        Assert.Empty(main.tagQuery.Get(TagEnum.expansion));
    }

    // The upgrade window's instant clear of a land expansion charges the crowns it quotes: an
    // 8-minute clear is quoted with the free-under-five discount, and the same price is taken.
    [Fact]
    public void AnInstantClearChargesTheCrownsTheWindowQuotes()
    {
        Town(GoldStorage + Entity("expansion_quadrant", "expansion", "4x4", "<expansionHelper/>"),
            "<expansions citizenCost=\"0\"><ageLimits><limit age=\"1\" amount=\"5\"/><limit age=\"2\" amount=\"5\"/></ageLimits><rampingCosts>" +
            "<cost number=\"1\" costType=\"GOLD\" costAmount=\"100\" time=\"8\"/></rampingCosts><spawnGroups><tier name=\"0\"><group/></tier></spawnGroups></expansions>" +
            "<globalVars><var attrib=\"FREE_TIME\" value=\"5\"/></globalVars>");
        pm.attribs.attribs["AGE"] = "2";
        Gold(400);
        pm.SimAdd(TagEnum.GEMS, 100);
        EntityController plot = Place(TagEnum.expansion_quadrant, 10, 10);
        UpgradeWinController window = new GameObject("UpgradeWin").AddComponent<UpgradeWinController>();
        foreach (System.Reflection.FieldInfo field in typeof(UpgradeWinController).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(window, new GameObject(field.Name));
            }
            else if (typeof(UIWidget).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(UIGrid) || field.FieldType == typeof(UIScrollView))
            {
                field.SetValue(window, new GameObject(field.Name).AddComponent(field.FieldType));
            }
        }
        window.infoScrollViews = new UIScrollView[0];
        window.upgradesWin.AddComponent<UIScrollView>();
        GameObject topStats = new GameObject("TopStatPanel");
        topStats.AddComponent<UIScrollView>();
        topStats.transform.parent = window.unitStatTopPanel.transform;
        window.m_upgradeType = TagEnum.expansion;
        SetField(window, "ec", plot);

        window.UpdateUI(false);
        int quoted = int.Parse(new string(window.instantLabel.text.TakeWhile(char.IsDigit).ToArray()));
        Assert.True(window.instantButton.activeSelf);
        Call(window, "StartInstantExpansionClear");

        Assert.Equal(BuyoutCalculator.ConvertTimeToGems(180), quoted);
        Assert.Equal(100 - quoted, pm.GetTotalStat(TagEnum.GEMS));
        Assert.Equal(300, pm.GetTotalStat(TagEnum.GOLD));
    }

    // Walls go down in a row: after one piece is placed, the next pieces are offered on the free
    // sides of the last one (not where a building stands), and tapping one places it there.
    [Fact]
    public void WallPiecesAreOfferedOnTheFreeSidesOfTheLastOne()
    {
        Town(GoldStorage +
            Entity("library", "building path_blocker", "3x3", "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + "</upgradeHelper>") +
            Entity("wall", "path_blocker selectable", "1x1", "<buildingHelper><maxHealth value=\"10\"/></buildingHelper><multidropHelper/><upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "GOLD 10") + "</upgradeHelper>"));
        Gold(400);
        pm.AddNonPersistent(TagEnum.LEVEL_WALL, 1);
        ItemPurchaser purchaser = new ItemPurchaser();
        HashSet<Vector3> claimed;

        purchaser.StartPurchase(TagEnum.wall, true, true);
        Assert.Null(purchaser.CompletePurchase(out claimed));
        main.ProcessAddToSimulationQueueNow();
        EntityController first = Assert.Single(main.tagQuery.GetByEntityId(TagEnum.wall));
        Vector3 at = first.isobody.position;
        Place(TagEnum.library, at.x + 2f, at.y);

        ConfirmationOverlay next = purchaser.StartPurchase(TagEnum.wall, false, true, claimed);
        next.SetConfirmationAction(() => purchaser.CompletePurchase(out claimed));
        next.SetCancelAction(purchaser.CancelPurchase);
        List<EntityController> offered = ((ICollection<EntityController>)GetField(purchaser, "m_multidropHelpers")).Where(h => !h.display.IsHidden()).ToList();
        Assert.Equal(new[] { new Vector3(-1, 0, 0), new Vector3(0, -1, 0), new Vector3(0, 1, 0) }, offered.Select(h => h.isobody.position));

        main.GameInput.OnHomeObjectTap(offered[0]);
        main.ProcessAddToSimulationQueueNow();
        Assert.Equal(2, main.tagQuery.GetByEntityId(TagEnum.wall).Count);
        Assert.Equal(new Vector3(at.x - 1, at.y, 0), offered[0].isobody.position);
        Assert.Equal(380, pm.GetTotalStat(TagEnum.GOLD));
    }

    // A dragged row of walls is checked against the resource its pieces are charged in: the tier
    // of the next piece, not of the last one placed (the first wall costs crowns, the later ones gold).
    [Fact]
    public void ADraggedRowIsCheckedAgainstTheResourceOfItsPieces()
    {
        Town(GoldStorage + Entity("wall", "path_blocker", "1x1", "<draggablePurchaseHelper/>"),
            "<market><marketItem name=\"wall\" buildingPreReq=\"TAG_NONE\"><rampingCosts><cost costType=\"GEMS\" costAmount=\"10\"/>" +
            "<cost costType=\"GOLD\" costAmount=\"10\"/></rampingCosts></marketItem></market>");
        Gold(100);
        pm.AddNonPersistent(TagEnum.wall, 10);
        Place(TagEnum.wall, 0, 0);
        EntityController row = GameObjectFactory.CreateEntityByConfig(TagEnum.wall, pm);
        row.gameObject.SetActive(true);
        row.SetDragger(Vector3.zero);
        row.OnMoving(new Vector3(1, 0, 0));

        Assert.Null(row.CanMakeDraggablePurchase(new GameObject("overlay").AddComponent<SimpleConfirmationOverlay>()));
        main.ProcessAddToSimulationQueueNow();
        int bought = main.tagQuery.GetByEntityId(TagEnum.wall).Count - 1;
        Assert.True(bought > 0);
        Assert.Equal(100 - 10 * bought, pm.GetTotalStat(TagEnum.GOLD));
    }

    // A cleared plot's objects are placed apart: when the random spots all overlap an object already
    // placed, the first free spot of the grid scan is kept (here the random spots lie at z 10 over a
    // 2x2 area the 4x4 objects always cover, the grid's at z 0).
    [Fact]
    public void ClearedPlotObjectsKeepTheFreeSpotTheGridFinds()
    {
        Town(Entity("expansion_quadrant", "expansion", "4x4", "<expansionHelper/>") + Entity("tree", "", "4x4", "") +
            Entity("tree_stump", "", "4x4", ""), Expansions.Replace("<group>", "<group><object name=\"tree\"/><object name=\"tree_stump\"/>"));
        EntityController plot = Place(TagEnum.expansion_quadrant, 10, 10);

        ((ExpansionHelper)GetField(plot, "m_expansion")).SpawnObjects(new Bounds(new Vector3(2f, 2f, 10f), new Vector3(2f, 2f, 0f)));
        main.ProcessAddToSimulationQueueNow();

        EntityController tree = Assert.Single(main.tagQuery.GetByEntityId(TagEnum.tree));
        EntityController stump = Assert.Single(main.tagQuery.GetByEntityId(TagEnum.tree_stump));
        Assert.False(tree.GetBounds().Intersects(stump.GetBounds()));
    }

    // Walls and gates keep their own placement rules: a gate may not stand on a corner of walls
    // (only in a straight run), and no wall may be put beside a gate so that it becomes a corner.
    [Fact]
    public void AGateStaysOutOfWallCornersAndNoWallMakesOneOfIt()
    {
        string helpers = "<buildingHelper><maxHealth value=\"10\"/></buildingHelper><upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + "</upgradeHelper>";
        Town(Entity("wall", "path_blocker", "1x1", "<wallHelper/>" + helpers) + Entity("gate", "wall path_blocker", "1x1", "<gateHelper/>" + helpers));
        Place(TagEnum.wall, 1, 0);
        Place(TagEnum.wall, 0, 1);
        EntityController gate = GameObjectFactory.CreateEntityByConfig(TagEnum.gate, pm);
        gate.ForcePosition(Vector3.zero);
        Assert.False(Util.BuildingPlacementAllowed(gate));

        Place(TagEnum.wall, 4, 0);
        Place(TagEnum.wall, 6, 0);
        gate.ForcePosition(new Vector3(5, 0, 0));
        Assert.True(Util.BuildingPlacementAllowed(gate));

        Place(TagEnum.gate, 5, 0);
        EntityController wall = GameObjectFactory.CreateEntityByConfig(TagEnum.wall, pm);
        wall.ForcePosition(new Vector3(5, 1, 0));
        Assert.False(Util.BuildingPlacementAllowed(wall));
        wall.ForcePosition(new Vector3(5, 2, 0));
        Assert.True(Util.BuildingPlacementAllowed(wall));
    }

    // A group's children (a gate's road pieces) stand at their configured offsets from the owner, and
    // follow it when it moves.
    [Fact]
    public void GroupChildrenStandAtTheirOffsetsFromTheOwner()
    {
        string helpers = "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 0, 0, "") + "</upgradeHelper>";
        Town(Entity("ne_road", "road", "1x1", helpers) + Entity("gate", "wall path_blocker", "1x1",
            "<groupHelper><child id=\"ne_road\" positionX=\"1\" positionY=\"-1\" groupId=\"group1\"/></groupHelper>" + helpers));
        EntityController gate = GameObjectFactory.CreateEntityByConfig(TagEnum.gate, pm);
        gate.ForcePosition(new Vector3(5, 5, 0));
        gate.ShowGroupObjects("group1");
        EntityController road = Assert.Single(gate.GetGroupObjects());
        Assert.Equal(new Vector3(6, 4, 0), road.isobody.position);

        gate.ForcePosition(new Vector3(8, 2, 0));
        Assert.Equal(new Vector3(9, 1, 0), road.isobody.position);
    }
}
