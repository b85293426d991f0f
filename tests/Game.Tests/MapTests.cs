using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Look around and handle the town map (tap, select, move).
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

    // The pinch the camera is handed when the fingers (at the given places last frame) spread by
    // the given factor about the screen's corner.
    static float Pinch(float spread, params Vector2[] from)
    {
        Dictionary<int, Finger> fingers = (Dictionary<int, Finger>)GetField(FingerObserver.Instance, "m_fingers");
        for (int i = 0; i < from.Length; i++)
        {
            Finger finger = new Finger();
            finger.Id = i;
            finger.Position = from[i] * spread;
            finger.DeltaPosition = finger.Position - from[i];
            fingers[i] = finger;
        }
        float pinch = float.NaN;
        GestureObserver.GestureEventHandler read = gesture => pinch = gesture.DeltaPinch;
        GestureObserver.Pinched += read;
        GestureObserver.Instance.ObserveGestures(1f / 30f, true, false);
        GestureObserver.Pinched -= read;
        fingers.Clear();
        return pinch;
    }

    // Fingers spreading by a tenth zoom in by a tenth, two of them or three; fingers at rest leave
    // the zoom as it is.
    [Fact]
    public void ThreeFingersPinchTheMapAsMuchAsTwo()
    {
        Map();

        Assert.Equal(0.9f, Pinch(1.1f, new Vector2(100f, 100f), new Vector2(300f, 100f)), 3);
        Assert.Equal(0.9f, Pinch(1.1f, new Vector2(100f, 100f), new Vector2(300f, 100f), new Vector2(200f, 300f)), 3);
        Assert.Equal(1f, Pinch(1f, new Vector2(100f, 100f), new Vector2(300f, 100f), new Vector2(200f, 300f)), 3);
    }

    // What the end of a world's loading touches at home, as the scene holds it: the market's purchaser,
    // the HUD's action and LAYP windows, its resource labels in their containers, the player details
    // and the anchored crowns window, and the loading window.
    void HomeScene()
    {
        WinMgr winMgr = WinMgr.GetInstance();
        SetField(winMgr, "m_laypWin", new GameObject("LAYPWin").AddComponent<LAYPWinController>());
        SetField(winMgr, "m_loadingWin", new GameObject("LoadingWin").AddComponent<LoadingWinController>());
        SetField(GetField(winMgr, "m_marketWin"), "m_itemPurchaser", new ItemPurchaser());
        HudWinController hud = winMgr.hudWin;
        hud.actionWin = (ActionWinController)GetField(typeof(ActionWinController), "m_instance");
        hud.laypWin = (LAYPWinController)GetField(winMgr, "m_laypWin");
        foreach (UILabel amount in new[] { hud.curGoldAmount, hud.curFoodAmount, hud.curOilAmount })
        {
            amount.transform.parent = new GameObject(amount.name + "Container").transform;
        }
        hud.playerDetails = new GameObject("playerDetails").AddComponent<DetailsWinController>();
        hud.crownsWin.AddComponent<UIAnchor>();
    }

    // A new player's town is the starting map (a text resource): its player model and buildings
    // are loaded, the buildings join the world with fresh ids, the world is marked populated (so the
    // game saves again), the new player's blobs and town go to the server, and then the new player's
    // set-up (gems, the tutorial) runs.
    [Fact]
    public void TheStartingMapBecomesTheNewPlayersTown()
    {
        Town(GoldStorage + Entity("tilesetter", "tilesetter", "1x1", ""), "<nations><nation id=\"ROME\"/></nations>");
        main.enabled = false;
        HomeScene();
        // As the login (LoadPlayer) and PrepareNewPlayer leave the game: the player loaded, its model's
        // id, the engine's version read, the equipment manager up, a new player.
        SetField(main, "m_isPlayerLoaded", true);
        pm.id = main.player.id;
        main.buildVersion.Init();
        EquipmentSystem.EquipmentManger.CreateInstance();
        main.newPlayer = true;
        string storage = "{\"entityId\":\"gold_storage\",\"components\":[{\"componentType\":\"IsoBody\",\"data\":{\"positionX\":4,\"positionY\":4,\"positionZ\":0}}," +
            "{\"componentType\":\"EntityController\",\"data\":{\"uniqueId\":900,\"upgradeHelper\":{\"level\":\"1\",\"nextState\":\"idle\",\"m_startTime\":\"0\"}}}]}";
        string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "startingmap.txt");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        System.IO.File.WriteAllText(path, "{\"player\":{\"stats\":{},\"attribs\":{\"nation\":\"ROME\"}},\"achievements\":{},\"QuestMgr\":{},\"campaign\":{},\"entities\":[" + storage + "]}");
        AssetBundleDownloader.Status = AssetBundleDownloader.State.Complete;
        bool setUp = false;
        main.LoadEntireGameStateByFile("startingmap", true, () => setUp = true);

        Assert.True(RunUntil(() => setUp));
        Assert.True(GlobalVars.isWorldFinishedPopulating);
        Assert.False(main.newPlayer);
        EntityController loaded = Assert.Single(main.tagQuery.GetByEntityId(TagEnum.gold_storage));
        Assert.NotEqual(900, loaded.uniqueId);
        Assert.True(Covered(4f, 4f));

        // The next batch the game flushes carries the new player's blobs and town.
        main.GetServer().FlushBatch(ServerNXMREST.BatchType.NONE);
        Assert.True(RunUntil(() => host.Body("/users/batch") != null));
        HashSet<string> inserted = new HashSet<string>();
        foreach (Dictionary<string, object> blob in JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(host.Body("/users/batch")))
        {
            if ((string)blob["action"] == "insert")
            {
                inserted.Add((string)blob["blobType"] == "object" ? (string)JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>((string)blob["blobData"])["entityId"] : (string)blob["blobType"]);
            }
        }
        Assert.Superset(new HashSet<string> { "Model", "Knapsack", "Achieve", "Campaign", "Leaderbd", "Quest", "gold_storage" }, inserted);
    }

    // A returning player whose saved model names no nation (DEFAULT) logs in with the usual
    // nations: the login builds the world from the saved blobs and the town is reached.
    [Fact]
    public void ALoginOfAPlayerWithoutANationReachesTheWorld()
    {
        Town(GoldStorage + Entity("tilesetter", "tilesetter", "1x1", ""), "<nations><nation id=\"ROME\"/></nations>");
        main.enabled = false;
        HomeScene();
        EquipmentSystem.EquipmentManger.CreateInstance();
        main.worldWarMgr = new WorldWarMgr();
        SetField(main, "initAssetsComplete", true);
        SetField(main, "stuffNeedsHomeReady", true);
        main.initLocComplete = true;
        AssetBundleDownloader.Status = AssetBundleDownloader.State.Complete;
        string storage = "{\"entityId\":\"gold_storage\",\"components\":[{\"componentType\":\"IsoBody\",\"data\":{\"positionX\":4,\"positionY\":4,\"positionZ\":0}}," +
            "{\"componentType\":\"EntityController\",\"data\":{\"uniqueId\":900,\"upgradeHelper\":{\"level\":\"1\",\"nextState\":\"idle\",\"m_startTime\":\"0\"}}}]}";
        Dictionary<string, object> blobs = new Dictionary<string, object>
        {
            { "Model", "{\"stats\":{},\"attribs\":{\"nation\":\"\"}}" },
            { "PSM", "{\"attacker_name\":\"\",\"attacker_id\":0,\"last_time_played\":0,\"shield_end_time\":0}" },
            { "objects", JsonFx.Json.JsonWriter.Serialize(new Dictionary<string, object> { { "900", storage } }) },
        };
        System.Collections.IEnumerator load = (System.Collections.IEnumerator)Call(main, "LoadPlayer", 7, false, new Dictionary<string, object> { { "blobs", blobs } });
        while (load.MoveNext())
        {
        }

        Assert.Equal(TagEnum.DEFAULT, pm.GetNation());
        Assert.True(RunUntil(() => GlobalVars.isWorldFinishedPopulating && !GlobalVars.isInWorldInitialization));
        Assert.True(Covered(4f, 4f));
    }

    // The building info window as its prefab holds it: its widgets, the stat panel's scroll view and
    // the troop slot template (with its sprite and amount label).
    static InfoWinController InfoWin()
    {
        InfoWinController infoWin = new GameObject("InfoWin").AddComponent<InfoWinController>();
        foreach (System.Reflection.FieldInfo field in typeof(InfoWinController).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(infoWin, new GameObject(field.Name));
            }
            else if (typeof(UIWidget).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(UIGrid) || field.FieldType == typeof(UIScrollView))
            {
                field.SetValue(infoWin, new GameObject(field.Name).AddComponent(field.FieldType));
            }
        }
        GameObject statPanel = new GameObject("StatPanel");
        statPanel.AddComponent<UIScrollView>();
        statPanel.transform.parent = infoWin.statTopPanel.transform;
        infoWin.troopSlot.AddComponent<InfoWinTroopController>().infoButton = new GameObject("infoButton");
        new GameObject("FrontSprite").AddComponent<UISprite>().transform.parent = infoWin.troopSlot.transform;
        new GameObject("AmountLabel").AddComponent<UILabel>().transform.parent = infoWin.troopSlot.transform;
        return infoWin;
    }

    // The info window of a selected building: a building drawn through 2D Toolkit (an image entry with a
    // tk sprite name and no NGUI sprite name) shows that converted tk sprite as its icon.
    [Fact]
    public void TheInfoWindowShowsATkDrawnBuildingByItsTkSprite()
    {
        Town(Entity("library", "building path_blocker selectable", "3x3", "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 1, 0, "") + "</upgradeHelper>"),
            "<uiimages><image id=\"library\" tkSpriteName=\"library_tk\"/></uiimages>");
        EntityController library = Place(TagEnum.library, 0f, 0f);
        SpriteConversionMgr.StaticInit();
        GameObject converted = new GameObject("tkUISprite_library_tk");
        converted.AddComponent<tkUISprite>().spriteName = "library_tk";
        ((Dictionary<string, GameObject>)GetField(typeof(SpriteConversionMgr), "m_ConvertedSprites"))["library_tk"] = converted;
        InfoWinController infoWin = InfoWin();

        infoWin.SetGameObject(library);

        Assert.True(infoWin.iconSprite.UsesTK);
        Assert.Equal("library_tk", infoWin.iconSprite.spriteName);
    }

    // The info window of the war academy lists the tactics in stock, one slot each with its count.
    [Fact]
    public void TheWarAcademysInfoWindowListsTheTacticsInStock()
    {
        Town(Entity("war_academy", "building path_blocker selectable war_academy", "3x3", "<upgradeHelper>" + Level(0, 0, 0, "") + Level(1, 1, 0, "") + "</upgradeHelper>"),
            "<uiimages><image id=\"war_academy\" spriteName=\"war_academy\"/></uiimages>");
        EntityController academy = Place(TagEnum.war_academy, 0f, 0f);
        SpellMgr.instance.SetSpell(TagEnum.betrayal, 3);
        InfoWinController infoWin = InfoWin();

        infoWin.SetGameObject(academy);

        Assert.True(infoWin.troopsWin.activeSelf);
        Transform slot = Assert.Single(infoWin.troopsGrid.transform.Cast<Transform>());
        Assert.Equal("3", slot.Find("AmountLabel").GetComponent<UILabel>().text);
    }
}
