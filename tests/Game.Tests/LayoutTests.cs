using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;
using Xunit;

// A town at home for the tests of jobs J14-J19: Main with a fresh player model, tag query, 60x60
// world grid and rails, built from the configuration sections given.
public abstract class TownTest : GameTest, IDisposable
{
    static readonly Type[] s_singletons =
    {
        typeof(LocMgr), typeof(PreConfigLocMgr), typeof(ForbiddenKey.KeysControl), typeof(ForbiddenKey.CheckWords),
        typeof(KnapsackGoodsDataManager), typeof(KnapsackAPI), typeof(TradeGoodsManager), typeof(TollMgr),
        typeof(EquipmentSystem.EquipmentManger), typeof(SpellMgr)
    };
    readonly List<string> m_resources = new List<string>();
    protected const string House =
        "<entity id=\"house\"><components><component type=\"Tag\"><tags><tag value=\"building\"/><tag value=\"moveable\"/>" +
        "<tag value=\"path_blocker\"/></tags></component><component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/>" +
        "<component type=\"Display\"/></components></entity>";

    protected Main main;

    protected TownTest()
    {
        ResetTown();
    }

    public new void Dispose()
    {
        ResetTown();
        foreach (string path in m_resources)
        {
            File.Delete(path);
        }
        base.Dispose();
    }

    // The singletons and caches these jobs fill, back to their first state.
    static void ResetTown()
    {
        foreach (Type type in s_singletons)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                if (field.FieldType == type && !field.IsInitOnly)
                {
                    field.SetValue(null, null);
                }
            }
        }
        EntityController.countByType = null;
        ((System.Collections.IDictionary)typeof(GameObjectFactory).GetField("m_availableEntityPool", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        typeof(GlobalMessage).GetField("m_isPlaying", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        ((Queue<KeyValuePair<string, Action>>)typeof(GlobalMessage).GetField("m_messages", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        typeof(GlobalMessage).GetField("m_isPlaying", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        CellsControl.RefreshBagData = null;
        EquipmentSystem.EquipmentConfig.displayConfig = null;
    }

    protected Main Town(string sections = "")
    {
        main = NewMain();
        LoadConfig(sections);
        GlobalVars.localStatisticser = new LocalStatistics();
        main.pm = new PlayerModel();
        main.pm.PlayerModelReset();
        main.player = new Player();
        main.player.id = new PlayerID();
        main.tagQuery = new TagQuery();
        main.miscMessagesMgr = new MiscMessageMgr();
        main.m_world = new World();
        main.m_world.Init(60, 60);
        Util.SetWorld(main.m_world);
        main.gameObject.AddComponent<RailsMgr>();
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        return main;
    }

    // An entity of the configuration placed at pos and added to the simulation as the game does.
    protected EntityController Place(TagEnum id, Vector3 pos)
    {
        EntityController ec = GameObjectFactory.CreateEntityByConfig(id, main.pm);
        ec.ForcePosition(pos);
        main.AddToSimulation(ec);
        main.ProcessAddToSimulationQueueNow();
        return ec;
    }

    protected static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // A text resource the game loads with Resources.Load, written beside the tests for one test.
    protected void Resource(string name, string text)
    {
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", name);
        m_resources.Add(path);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }
}

public class LayoutTests : TownTest
{
    // J14: switching the active base layout puts each building on its spot of that layout; one
    // that would overlap a building already placed there, or has no spot, is refused.
    [Fact]
    public void SwitchingLayoutPlacesBuildingsAndRefusesOverlapsAgainstTheGrid()
    {
        GlobalVars.numLayouts = 2;
        Town("<entities>" + House + "</entities>");
        EntityController a = Place(TagEnum.house, new Vector3(0, 0, 0));
        EntityController b = Place(TagEnum.house, new Vector3(6, 6, 0));
        EntityController c = Place(TagEnum.house, new Vector3(-6, 6, 0));
        c.isobody.SetInvalidLayouts();
        Assert.True(c.IsLayoutValid(0));
        Assert.False(c.IsLayoutValid(1));

        main.pm.SetActiveBaseLayout(1);
        a.ForcePosition(new Vector3(2, 2, 0));
        b.ForcePosition(new Vector3(3, 3, 0));
        main.pm.SetActiveBaseLayout(0);
        Assert.Equal(new Vector3(6, 6, 0), b.isobody.position);

        main.pm.SetActiveBaseLayout(1);
        main.m_world.Reset();
        Assert.True(a.UpdateActiveLayout());
        main.m_world.AddObjectBuilding(a);
        Assert.False(b.UpdateActiveLayout());
        Assert.Equal(new Vector3(3, 3, 0), b.isobody.position);
        Assert.False(c.UpdateActiveLayout());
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
        a.isobody.MarkPositionSafeForPersistence();
        main.pm.SetActiveBaseLayout(0);

        string blob = JsonWriter.Serialize(Util.GameObjectToDictionary(a));
        Dictionary<string, object> data = (Dictionary<string, object>)JsonReader.Deserialize(blob);
        EntityController b = GameObjectFactory.CreateEntityByConfig(Tag.GetTagFromString((string)data["entityId"]), main.pm, data);

        Assert.Equal(TagEnum.house, b.entityId);
        Assert.Equal(new Vector3(4, 5, 0), b.isobody.position);
        main.pm.SetActiveBaseLayout(1);
        Assert.Equal(new Vector3(-3, 2, 0), b.isobody.position);
    }
}
