// Harness shared by the tests. The engine stand-in is static, so xunit runs the tests one at a time.
// A test class derives from GameTest: each test starts and ends on a fresh engine (EngineLoop.Reset)
// with the log callbacks, Main.gameConfig, Main.GetInstance(), GlobalVars and every Singleton<T> /
// SingletonMono<T> cleared. A test that sets another static (LocMgr.instance ...) puts it back itself.
// - LoadConfig("<section>...</section>") reads Data/config.xml, the least that GameConfig.Initialize
//   takes (the worldWar entries), plus the sections given, as Main.InitConfigs does: binary XML,
//   Tag.StaticInit (InitCore's), GlobalVars.Init on globalVars, Initialize into Main.gameConfig. The
//   XML has no <?xml?> line: BXmlDocument.Load(XmlDocument) takes the first child as the root.
// - NewMain() adds the Main component to a GameObject "Main" as the player does. Awake sets
//   Main.GetInstance(), then stops at the scene object BuildVersion that is not there (the exception is
//   logged, and Main's Update logs more each frame). Set the public fields a test needs on it:
//   pm = new PlayerModel(), tagQuery = new TagQuery(), m_world = new World(). DBG.Log needs a Main.
//   Main's Awake registers DBG's log callback, so a test that captures the log registers after it.
// - Data("x") is the path of Data/x (files in Data/ are copied beside the tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static List<FieldInfo> s_singletons;

    protected GameTest()
    {
        Reset();
    }

    public void Dispose()
    {
        Reset();
    }

    protected static string Data(string name)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
    }

    protected static XmlDocument ConfigXml(string sections = "")
    {
        XmlDocument xml = new XmlDocument();
        xml.Load(Data("config.xml"));
        XmlDocument extra = new XmlDocument();
        extra.LoadXml("<config>" + sections + "</config>");
        foreach (XmlNode node in extra.DocumentElement.ChildNodes)
        {
            xml.DocumentElement.AppendChild(xml.ImportNode(node, true));
        }
        return xml;
    }

    protected static GameConfig LoadConfig(string sections = "")
    {
        return LoadConfig(ConfigXml(sections));
    }

    protected static GameConfig LoadConfig(XmlDocument xml)
    {
        BXmlDocument built = new BXmlDocument();
        built.Load(xml);
        MemoryStream file = new MemoryStream();
        built.Save(file);
        file.Position = 0;
        BXmlDocument doc = new BXmlDocument();
        Assert.True(doc.Load(file));
        Tag.StaticInit();
        Main.gameConfig = new GameConfig();
        GlobalVars.Init(doc.Root.FindChild("globalVars"));
        GameConfig.Initialize(Main.gameConfig, doc);
        return Main.gameConfig;
    }

    protected static Main NewMain()
    {
        return new GameObject("Main").AddComponent<Main>();
    }

    static void Reset()
    {
        EngineLoop.Reset();
        Application.RegisterLogCallback(null);
        Application.RegisterLogCallbackThreaded(null);
        Main.gameConfig = null;
        typeof(Main).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ResetStatics(typeof(GlobalVars));
        foreach (FieldInfo field in Singletons())
        {
            field.SetValue(null, null);
        }
    }

    // Every static field back to its default, then the type's initialiser run again.
    static void ResetStatics(Type type)
    {
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
        {
            if (!field.IsLiteral && !field.IsInitOnly)
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        type.TypeInitializer.Invoke(null, null);
    }

    static List<FieldInfo> Singletons()
    {
        if (s_singletons == null)
        {
            s_singletons = new List<FieldInfo>();
            foreach (Type type in typeof(Main).Assembly.GetTypes())
            {
                Type baseType = type.BaseType;
                if (!type.IsGenericTypeDefinition && baseType != null && baseType.IsGenericType
                    && (baseType.GetGenericTypeDefinition() == typeof(Singleton<>) || baseType.GetGenericTypeDefinition() == typeof(SingletonMono<>)))
                {
                    s_singletons.Add(baseType.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static));
                }
            }
        }
        return s_singletons;
    }
}
