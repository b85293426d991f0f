using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;
using Xunit;

// A town at home for the tests of jobs J14-J19: Main with a fresh player model, tag query, 60x60
// world grid and rails, built from the configuration sections given.
public abstract class HomeTownTest : GameTest, IDisposable
{
    static readonly Type[] s_singletons =
    {
        typeof(LocMgr), typeof(PreConfigLocMgr), typeof(ForbiddenKey.KeysControl), typeof(ForbiddenKey.CheckWords),
        typeof(KnapsackGoodsDataManager), typeof(KnapsackAPI), typeof(TradeGoodsManager), typeof(TollMgr),
        typeof(EquipmentSystem.EquipmentManger), typeof(SpellMgr)
    };
    readonly List<string> m_resources = new List<string>();
    System.Net.HttpListener m_listener;
    protected const string House =
        "<entity id=\"house\"><components><component type=\"Tag\"><tags><tag value=\"building\"/><tag value=\"moveable\"/>" +
        "<tag value=\"path_blocker\"/></tags></component><component type=\"IsoBody\" x=\"2\" y=\"2\" z=\"1\"/>" +
        "<component type=\"Display\"/></components></entity>";

    protected Main main;

    protected HomeTownTest()
    {
        ResetTown();
    }

    public new void Dispose()
    {
        ResetTown();
        if (m_listener != null)
        {
            m_listener.Close();
        }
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
        typeof(Main).GetField("timeOffset", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0.0);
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
        main.player.id.id = 42;
        main.tagQuery = new TagQuery();
        main.miscMessagesMgr = new MiscMessageMgr();
        main.m_world = new World();
        main.m_world.Init(60, 60);
        Util.SetWorld(main.m_world);
        main.gameObject.AddComponent<RailsMgr>();
        main.citizenManager = main.gameObject.AddComponent<CitizenManager>();
        main.SetCurrentPlayState(Main.GamePlayState.Home);
        return main;
    }

    // The game server of the town: ServerNXMREST, as Main.InitServer builds it, pointed at a
    // listener on this machine that accepts every call. Returns the server, whose batch holds the
    // saves.
    protected ServerNXMREST Server()
    {
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = "http://127.0.0.1:" + port + "/";
        m_listener = new System.Net.HttpListener();
        m_listener.Prefixes.Add(url);
        m_listener.Start();
        System.Net.HttpListener listener = m_listener;
        new System.Threading.Thread(() =>
        {
            try
            {
                while (true)
                {
                    System.Net.HttpListenerContext context = listener.GetContext();
                    byte[] reply = System.Text.Encoding.UTF8.GetBytes("{\"status\":0}");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }) { IsBackground = true }.Start();
        ServerNXMREST server = new ServerNXMREST();
        server.Init(new ServerInitValues { apiVersion = 2, baseURL = url, chatURL = url, noticeURL = url, wwURL = url, s3URL = url, appURLPrefix = "game/", appVersion = "1", configVersion = "2" });
        typeof(Main).GetField("m_server", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, server);
        return server;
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

    // The window manager with the chat and the global message windows its prefabs would give.
    protected WinMgr Windows()
    {
        WinMgr winMgr = new GameObject("WinMgr").AddComponent<WinMgr>();
        typeof(WinMgr).GetField("m_chatWin", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(winMgr, new GameObject("ChatWin").AddComponent<ChatWinController>());
        GameObject globalMessageWin = new GameObject("GlobalMessageWin");
        Child<UILabel>(globalMessageWin, "label");
        typeof(WinMgr).GetField("m_globalMessageWin", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(winMgr, globalMessageWin);
        GameObject equipmentWin = new GameObject("EquipmentWin");
        equipmentWin.SetActive(false);
        typeof(WinMgr).GetField("m_equmentWin", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(winMgr, equipmentWin);
        return winMgr;
    }

    // The global messages shown and queued, in order.
    protected static List<string> GlobalMessages()
    {
        List<string> shown = new List<string> { WinMgr.GetInstance().globalMessageWin.GetComponentInChildren<UILabel>().text };
        foreach (KeyValuePair<string, Action> message in (Queue<KeyValuePair<string, Action>>)typeof(GlobalMessage).GetField("m_messages", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
        {
            shown.Add(message.Key);
        }
        return shown;
    }

    // The game's messages for the keys given (key, text, key, text ...), as the pre-config table
    // of the language en-us holds them before the full localisation is loaded.
    protected void Messages(params string[] pairs)
    {
        System.Text.StringBuilder csv = new System.Text.StringBuilder();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            csv.Append(pairs[i]).Append(",\"").Append(pairs[i + 1]).Append("\"\n");
        }
        Resource("Loc/pre-en-us.csv", csv.ToString());
        LocMgr.instance.SetLanguage("en-us");
        PreConfigLocMgr.instance.Load("en-us");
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

public class LayoutTests : HomeTownTest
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

    // The editor's snapshot of a session (kept when the app sleeps) holds the positions of the
    // layout being edited and leaves the war-layout switch as it found it.
    [Fact]
    public void EditorSnapshotHoldsTheEditedLayoutAndKeepsTheLayoutSwitch()
    {
        GlobalVars.numWorldWarLayouts = 2;
        Town("<entities>" + House + "</entities>");
        Windows();
        EntityController a = Place(TagEnum.house, new Vector3(4, 5, 0));
        GlobalVars.useWorldWarLayout = true;
        main.pm.SetActiveBaseLayout(1);
        a.ForcePosition(new Vector3(-3, 2, 0));
        GlobalVars.useWorldWarLayout = false;
        MapEditorWinController editor = new GameObject("MapEditorWin").AddComponent<MapEditorWinController>();
        typeof(MapEditorWinController).GetField("m_listOfMoveableTags", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, new HashSet<TagEnum> { TagEnum.building });
        typeof(MapEditorWinController).GetField("m_objectsLeftToPlace", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, new HashSet<EntityController>());
        editor.m_isWorldWarTab = true;

        MapEditorData save = editor.GetSaveObject();

        Assert.True(save.isWorldWar);
        EntityPosition position = Assert.Single(save.entityPositions);
        Assert.Equal(a.uniqueId, position.uniqueId);
        Assert.Equal(new Vector3(-3, 2, 0), new Vector3(position.x, position.y, position.z));
        Assert.False(GlobalVars.useWorldWarLayout);
        Assert.Equal(new Vector3(4, 5, 0), a.isobody.position);
    }
}
