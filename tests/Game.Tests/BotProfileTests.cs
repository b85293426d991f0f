using System.Collections.Generic;
using System.IO;
using System.Xml;
using Solnoren;
using UnityEngine;
using Xunit;

public class BotProfileTests
{
    const int OPEN = 262656;

    // The bot profile list that robot generation reads.
    [Fact]
    public void ReadsEveryProfileAndCountsTheBots()
    {
        var doc = new XmlDocument();
        doc.Load(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "bots.xml"));
        var config = new ChickenConfig(doc);
        Assert.Equal(8, config.FileCount);
        Assert.Equal(300, config.GetRawData()["b"].oilTotal);
        Assert.Equal(2f, config.GetRawData()["a"].foodMax);
        Assert.False(config.GetRawData()["b"].randomName);
    }

    // A bot's name is a family name then a given name from the list of its nation; filling one
    // nation leaves the others as they were.
    [Fact]
    public void NamesJoinAFamilyNameAndAGivenNameOfTheNation()
    {
        var china = new XmlDocument();
        china.LoadXml("<node><n1 First=\"Wei\" Last=\"Li\"/><n1 First=\"Fang\" Last=\"Wang\"/></node>");
        var japan = new XmlDocument();
        japan.LoadXml("<node><n1 First=\"Ren\" Last=\"Sato\"/></node>");
        var names = new NameCreateMachine();
        names.Init(NameNation.CHINA, china);
        names.Init(NameNation.JAPAN, japan);

        Assert.Equal("SatoRen", names.GetName(NameNation.JAPAN));
        var seen = new HashSet<string>();
        for (int i = 0; i < 200; i++)
        {
            seen.Add(names.GetName(NameNation.CHINA));
        }
        Assert.Equal(new HashSet<string> { "LiWei", "LiFang", "WangWei", "WangFang" }, seen);
    }

    // PathCreateMachine finds the tiles reachable from a start, and SimpleAstart's shortest route
    // between two of them goes round the walls.
    [Fact]
    public void ReachableAreaAndShortestRouteRoundAWall()
    {
        // 6 x 4, indexed [x, y]: a wall at x = 2 open only at y = 3, and a full wall at x = 4
        // cutting off x = 5.
        int[,] map = new int[6, 4];
        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                map[x, y] = (x == 4 || (x == 2 && y < 3)) ? 0 : OPEN;
            }
        }
        var machine = new PathCreateMachine(6, 4, map);
        int reached = 0;
        int[,] area = machine.GetPathArray(0, 0, ref reached);
        Assert.Equal(13, reached);
        Assert.Equal(PathCreateMachine.EMPTY, area[3, 0]);
        Assert.Equal(PathCreateMachine.WALL, area[5, 0]);
        Assert.Equal(24 - 13, machine.GetSubLength(area));

        List<Vector2> route = new SimpleAstart().GetSimpleMap(area, 6, 4, new Vector2(0, 0), new Vector2(3, 0));
        Assert.Equal(10, route.Count);
        Assert.Equal(new Vector2(0, 0), route[0]);
        Assert.Equal(new Vector2(3, 0), route[9]);
        AssertWalk(route, area);
        Assert.Contains(new Vector2(2, 3), route);
        Assert.Empty(new SimpleAstart().GetSimpleMap(area, 6, 4, new Vector2(0, 0), new Vector2(5, 0)));
    }

    // GetPath pairs random reachable tiles into at most five routes and stops once the routes
    // hold roadCount points; RandomEmptyPoint picks up to five distinct open tiles.
    [Fact]
    public void RoadsStayOnTheReachableAreaAndStopAtTheRequestedLength()
    {
        int[,] map = new int[8, 8];
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                map[x, y] = (x == 3 && y != 7) || (y == 4 && x > 4) ? 0 : OPEN;
            }
        }
        var machine = new PathCreateMachine(8, 8, map);
        int reached = 0;
        int[,] area = machine.GetPathArray(0, 0, ref reached);

        List<List<Vector2>> roads = machine.GetPath(area, 1000);
        Assert.Equal(5, roads.Count);
        foreach (List<Vector2> road in roads)
        {
            Assert.NotEmpty(road);
            AssertWalk(road, area);
        }
        Assert.Single(machine.GetPath(area, 1));

        List<Vector2> points = machine.RandomEmptyPoint(map, 8, 8);
        Assert.Equal(5, points.Count);
        Assert.Equal(5, new HashSet<Vector2>(points).Count);
        Assert.All(points, p => Assert.Equal(OPEN, map[(int)p.x, (int)p.y]));
        map = new int[8, 8];
        map[6, 6] = OPEN;
        Assert.Equal(new List<Vector2> { new Vector2(6, 6) }, machine.RandomEmptyPoint(map, 8, 8));
    }

    // Each step of a route goes to a side neighbour on the reachable area.
    static void AssertWalk(List<Vector2> route, int[,] area)
    {
        for (int i = 0; i < route.Count; i++)
        {
            Assert.Equal(PathCreateMachine.EMPTY, area[(int)route[i].x, (int)route[i].y]);
            if (i > 0)
            {
                Assert.Equal(1f, Mathf.Abs(route[i].x - route[i - 1].x) + Mathf.Abs(route[i].y - route[i - 1].y));
            }
        }
    }
}
