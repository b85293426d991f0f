using System;
using UnityEngine;
using Xunit;

// J08: look around and handle the town map (tap, select, move).
public class MapTests : TownTest
{
    GameInputArbitrator input;

    void Map()
    {
        Town(Entity("library", "building path_blocker moveable selectable", "3x3", "<buildingHelper><maxHealth value=\"100\"/></buildingHelper><upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 1, 0, "") + "</upgradeHelper>") +
            Entity("barracks", "building path_blocker moveable selectable", "3x3", "<buildingHelper><maxHealth value=\"100\"/></buildingHelper><upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 1, 0, "") + "</upgradeHelper>"));
        input = main.GameInput;
    }

    // What a finger at the entity's place on screen picks, as the home tap does.
    EntityController Pick(Vector3 isoPos)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(IsoTransform.iso2Screen(isoPos));
        return new InputHandlerHelper().pickObject(screen, input.SelectedObject);
    }

    [Fact]
    public void TappingABuildingSelectsItAndTappingAnotherSwitches()
    {
        Map();
        EntityController library = Place(TagEnum.library, 0f, 0f);
        EntityController barracks = Place(TagEnum.barracks, 6f, 0f);

        Assert.Same(library, Pick(new Vector3(1f, 1f, 0f)));
        Assert.Null(Pick(new Vector3(3.5f, 4.5f, 0f)));
        input.OnHomeObjectTap(Pick(library.isobody.position));
        Assert.Same(library, input.SelectedObject);
        Assert.True(library.IsSelected());

        input.OnHomeObjectTap(Pick(barracks.isobody.position));
        Assert.Same(barracks, input.SelectedObject);
        Assert.False(library.IsSelected());

        input.DoUnselect();
        Assert.Null(input.SelectedObject);
    }

    bool Covered(float x, float y)
    {
        World world = main.m_world;
        return world.HasCode(world.GamePosToWorldPosX(new Vector3(x, y, 0f)), world.GamePosToWorldPosY(new Vector3(x, y, 0f)), World.GridCode.Building);
    }

    // Dragging a selected building: a free spot is taken when the finger lifts (the grid follows),
    // a spot on another building is refused and the building goes back.
    [Fact]
    public void MovingABuildingCommitsOnAFreeSpotAndSnapsBackFromATakenOne()
    {
        Map();
        EntityController library = Place(TagEnum.library, 0f, 0f);
        Place(TagEnum.barracks, 6f, 0f);
        input.OnHomeObjectTap(library);

        input.DoMove(new Vector3(0f, 8f, 0f));
        Assert.True(input.GetMoveHappened());
        input.DoUnselect();
        Assert.Equal(new Vector3(0f, 8f, 0f), library.isobody.position);
        Assert.True(Covered(0f, 8f));
        Assert.False(Covered(0f, 0f));

        input.OnHomeObjectTap(library);
        input.DoMove(new Vector3(5f, 0f, 0f));
        input.DoUnselect();
        Assert.Equal(new Vector3(0f, 8f, 0f), library.isobody.position);
        Assert.True(Covered(0f, 8f));
    }

    // J01: a new player's town is the starting map (a text resource): its buildings join the world
    // with fresh ids, and then the new player's set-up (gems, the tutorial) runs.
    [Fact]
    public void TheStartingMapBecomesTheNewPlayersTown()
    {
        Town(GoldStorage + Entity("tilesetter", "tilesetter", "1x1", ""), "<nations><nation id=\"ROME\"/></nations>");
        main.enabled = false;
        pm.SetNation(TagEnum.ROME);
        SetField(WinMgr.GetInstance(), "m_laypWin", new GameObject("LAYPWin").AddComponent<LAYPWinController>());
        string storage = "{\"entityId\":\"gold_storage\",\"components\":[{\"componentType\":\"IsoBody\",\"data\":{\"positionX\":4,\"positionY\":4,\"positionZ\":0}}," +
            "{\"componentType\":\"EntityController\",\"data\":{\"uniqueId\":900,\"upgradeHelper\":{\"level\":\"1\",\"nextState\":\"idle\",\"m_startTime\":\"0\"}}}]}";
        string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "startingmap.txt");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        System.IO.File.WriteAllText(path, "{\"achievements\":{},\"QuestMgr\":{},\"campaign\":{},\"entities\":[" + storage + "]}");
        AssetBundleDownloader.State bundles = AssetBundleDownloader.Status;
        AssetBundleDownloader.Status = AssetBundleDownloader.State.Complete;
        try
        {
            bool setUp = false;
            main.LoadEntireGameStateByFile("startingmap", true, () => setUp = true);

            Assert.True(RunUntil(() => setUp));
            Assert.True(GlobalVars.isWorldFinishedPopulating);
            EntityController loaded = Assert.Single(main.tagQuery.GetByEntityId(TagEnum.gold_storage));
            Assert.NotEqual(900, loaded.uniqueId);
            Assert.True(Covered(4f, 4f));
        }
        finally
        {
            AssetBundleDownloader.Status = bundles;
        }
    }
}
