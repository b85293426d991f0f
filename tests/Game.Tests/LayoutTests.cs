/*
 * Checks how base layouts keep one position per building for each layout, and how switching
 * layouts, saving to JSON and the map editor treat those positions. Each test builds a one-house
 * town, places houses, moves them while another layout is active with ForcePosition, and asserts
 * what a later SetActiveBaseLayout shows. The editor tests add MapEditorWinController by hand and
 * fill its private fields through reflection, so its private methods run without a prefab.
 */
using System.Collections.Generic;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class LayoutTests : HomeTownTest
{
    // Switching the active base layout puts each building on its spot of that layout; one
    // that would overlap a building already placed there, or has no spot, is refused.
    [Fact]
    public void SwitchingLayoutPlacesBuildingsAndRefusesOverlapsAgainstTheGrid()
    {
        // Two town layouts, indices 0 and 1, are the ones the switches below move between.
        GlobalVars.numLayouts = 2;
        Town("<entities>" + House + "</entities>");
        EntityController a = Place(TagEnum.house, new Vector3(0, 0, 0));
        EntityController b = Place(TagEnum.house, new Vector3(6, 6, 0));
        EntityController c = Place(TagEnum.house, new Vector3(-6, 6, 0));
        // c was placed while layout 0 was active and was never moved in layout 1, so only layout 0
        // gives it a spot, as the next two asserts show.
        c.isobody.SetInvalidLayouts();
        Assert.True(c.IsLayoutValid(0));
        Assert.False(c.IsLayoutValid(1));

        main.pm.SetActiveBaseLayout(1);
        a.ForcePosition(new Vector3(2, 2, 0));
        // b lands one unit from a in layout 1, close enough that the test expects the two houses
        // to overlap.
        b.ForcePosition(new Vector3(3, 3, 0));
        main.pm.SetActiveBaseLayout(0);
        // Going back to layout 0 brings b back to (6,6), so the move to (3,3) was kept for layout
        // 1 only.
        Assert.Equal(new Vector3(6, 6, 0), b.isobody.position);

        main.pm.SetActiveBaseLayout(1);
        // The grid is emptied so that the next checks see only the buildings added after this
        // line.
        main.m_world.Reset();
        Assert.True(a.UpdateActiveLayout());
        // a is put on the grid before b is checked, so b's spot at (3,3) collides with a and is
        // refused.
        main.m_world.AddObjectBuilding(a);
        Assert.False(b.UpdateActiveLayout());
        // Although it is refused, b still reports its layout-1 position.
        Assert.Equal(new Vector3(3, 3, 0), b.isobody.position);
        Assert.False(c.UpdateActiveLayout());
        // c has no spot in layout 1, so it is refused and hidden instead of being moved.
        Assert.True(c.display.IsHidden());
    }

    // Every layout of a building travels in the objects blob and comes back when the town loads.
    [Fact]
    public void LayoutsSurviveTheObjectsBlob()
    {
        GlobalVars.numLayouts = 2;
        Town("<entities>" + House + "</entities>");
        EntityController a = Place(TagEnum.house, new Vector3(4, 5, 0));
        main.pm.SetActiveBaseLayout(1);
        a.ForcePosition(new Vector3(-3, 2, 0));
        // The layout-1 position is marked so that it is written with the rest of the entity's
        // data.
        a.isobody.MarkPositionSafeForPersistence();
        // Switching back to layout 0 before serialising means the first position read on the copy
        // is the layout-0 one, (4,5).
        main.pm.SetActiveBaseLayout(0);

        string blob = JsonWriter.Serialize(Util.GameObjectToDictionary(a));
        Dictionary<string, object> data = (Dictionary<string, object>)JsonReader.Deserialize(blob);
        // The copy is rebuilt from the parsed dictionary in the same way a loaded town is, with
        // its entity id read from the blob.
        EntityController b = GameObjectFactory.CreateEntityByConfig(Tag.GetTagFromString((string)data["entityId"]), main.pm, data);

        Assert.Equal(TagEnum.house, b.entityId);
        Assert.Equal(new Vector3(4, 5, 0), b.isobody.position);
        main.pm.SetActiveBaseLayout(1);
        Assert.Equal(new Vector3(-3, 2, 0), b.isobody.position);
    }

    // The editor's snapshot of a session (kept when the app sleeps) holds the positions of the
    // layout being edited and leaves the war-layout switch as it found it.
    [Fact]
    public void EditorSnapshotHoldsTheEditedLayoutAndKeepsTheLayoutSwitch()
    {
        GlobalVars.numWorldWarLayouts = 2;
        Town("<entities>" + House + "</entities>");
        Windows();
        EntityController a = Place(TagEnum.house, new Vector3(4, 5, 0));
        // While the war flag is set, the layout switch and the move act on war layout 1. Clearing
        // the flag afterwards brings the town layout back.
        GlobalVars.useWorldWarLayout = true;
        main.pm.SetActiveBaseLayout(1);
        a.ForcePosition(new Vector3(-3, 2, 0));
        GlobalVars.useWorldWarLayout = false;
        MapEditorWinController editor = new GameObject("MapEditorWin").AddComponent<MapEditorWinController>();
        // These are the private fields the snapshot reads: the tags that can be moved, and no
        // buildings left to place.
        SetField(editor, "m_listOfMoveableTags", new HashSet<TagEnum> { TagEnum.building });
        SetField(editor, "m_objectsLeftToPlace", new HashSet<EntityController>());
        editor.m_isWorldWarTab = true;

        MapEditorData save = editor.GetSaveObject();

        Assert.True(save.isWorldWar);
        EntityPosition position = Assert.Single(save.entityPositions);
        Assert.Equal(a.uniqueId, position.uniqueId);
        Assert.Equal(new Vector3(-3, 2, 0), new Vector3(position.x, position.y, position.z));
        Assert.False(GlobalVars.useWorldWarLayout);
        // The war layout's (-3,2) went into the snapshot, and the house's town position is still
        // (4,5).
        Assert.Equal(new Vector3(4, 5, 0), a.isobody.position);
    }

    // On the war tab the editor marks every war layout that leaves a building unplaced (so it
    // can't be activated), also those past the number of town layouts.
    [Fact]
    public void WarTabMarksEveryInvalidWarLayout()
    {
        GlobalVars.numWorldWarLayouts = 2;
        Town("<entities>" + House + "</entities>");
        EntityController a = Place(TagEnum.house, new Vector3(4, 5, 0));
        a.isobody.SetInvalidLayouts();
        GlobalVars.useWorldWarLayout = true;
        main.pm.SetActiveBaseLayout(0);
        // The house gets a spot in war layout 0 only, so war layout 1 is the one expected to be
        // marked.
        a.ForcePosition(new Vector3(4, 5, 0));
        GlobalVars.useWorldWarLayout = false;
        MapEditorWinController editor = new GameObject("MapEditorWin").AddComponent<MapEditorWinController>();
        // There is one mark object per war layout, matched by index.
        List<GameObject> invalid = new List<GameObject> { new GameObject("Invalid0"), new GameObject("Invalid1") };
        SetField(editor, "m_InvalidBuildingSprites", invalid);
        SetField(editor, "m_EmptyLabels", new List<GameObject> { new GameObject("Empty0"), new GameObject("Empty1") });
        editor.m_isWorldWarTab = true;

        typeof(MapEditorWinController).GetMethod("CheckForInvalidBuildingLayouts", System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.Instance).Invoke(editor, new object[] { true });

        Assert.False(invalid[0].activeSelf);
        Assert.True(invalid[1].activeSelf);
    }

    // In copy mode a layout that leaves a building unplaced is never copied onto the active
    // layout of the tab showing; on the town tab that is the active town layout.
    [Fact]
    public void CopyingAnInvalidLayoutOntoTheActiveTownLayoutIsRefused()
    {
        GlobalVars.numLayouts = 2;
        GlobalVars.numWorldWarLayouts = 2;
        Town("<entities>" + House + "</entities>");
        WinMgr winMgr = Windows();
        // This sets the text shown for the refusal message key, so the assert can compare it with
        // the global message label.
        Messages("map_editor_layout_invalid_copy", "Not over the active layout");
        EntityController a = Place(TagEnum.house, new Vector3(4, 5, 0));
        a.isobody.SetInvalidLayouts();
        MapEditorWinController editor = new GameObject("MapEditorWin").AddComponent<MapEditorWinController>();
        // The slot template gets the named children that slot creation looks up by name.
        editor.m_layoutsGrid = new GameObject("LayoutsGrid").AddComponent<UIGrid>();
        editor.m_layoutSlot = new GameObject("LayoutSlot");
        foreach (string name in new[] { "SlotTitleLabel", "IDLabel", "ActivateLabel" })
        {
            Child<UILabel>(editor.m_layoutSlot, name);
        }
        foreach (string name in new[] { "HighlightSprite", "ActiveLabel", "InvalidBuildingSprite" })
        {
            Child<Transform>(editor.m_layoutSlot, name);
        }
        Child<UITexture>(editor.m_layoutSlot, "Thumbnail");
        editor.homeTabActive = new GameObject("HomeTabActive");
        foreach (string list in new[] { "m_TitleLabel", "m_Highlights", "m_Active", "m_InvalidBuildingSprites", "m_LayoutThumbnails", "m_EmptyLabels", "slotDataList" })
        {
            // Each private list gets a new empty instance of its own type, so slot creation can
            // add to it.
            FieldInfo field = typeof(MapEditorWinController).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(editor, System.Activator.CreateInstance(field.FieldType));
        }
        FieldInfo textures = typeof(MapEditorWinController).GetField("ThumbnailTextures", BindingFlags.NonPublic | BindingFlags.Static);
        // A single static thumbnail texture is enough for the one slot made below. It is set back
        // to null afterwards so the static field does not carry into other tests.
        textures.SetValue(null, new RenderTexture[] { new RenderTexture(256, 256, 24, RenderTextureFormat.ARGB32) });
        SetField(editor, "m_isCopyMode", true);
        // Slot 1, the layout that leaves the house unplaced, is the one selected to copy from.
        SetField(editor, "m_selectedSlotIndex", 1);
        SetField(editor, "m_activeWarSlotIndex", 1);
        // Creates slot 0, the copy target and the grid's first child.
        typeof(MapEditorWinController).GetMethod("CreateLayoutSlot", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { 0 });
        textures.SetValue(null, null);

        UICamera.Notify(editor.m_layoutsGrid.transform.GetChild(0).gameObject, "OnClick", null);

        Assert.Equal("Not over the active layout", ((GameObject)GetField(winMgr, "m_globalMessageWin")).GetComponentInChildren<UILabel>().text);
    }
}
