/*
 * Holds one hero's test setup read from XML: level, stage and per-equipment and per-spell levels.
 * Every number is stored as a FuzzedInt created and read back with the single static
 * heroCoefficient that the static constructor builds, so callers go through level, stage and the
 * Get methods rather than the raw fields. GetManyByXml maps each node of a list through GetByXml,
 * which parses the attributes and the equipments and spells child lists.
 */
using System;
using System.Collections.Generic;

using BBoolean = System.Boolean;
using BDict = System.Collections.Generic.IDictionary<string, string>;
using BXmlNodeList = System.Xml.XmlNodeList;

public class CombatTestHeroDeltaConfig
{
    /// <summary>
    /// Equipment and spell levels keyed by id; ids absent here read as level 1.
    /// </summary>
    public Dictionary<TagEnum, FuzzedInt> equipments;
    public Dictionary<TagEnum, FuzzedInt> spells;

    public TagEnum heroId;
    public FuzzedInt heroLevel;
    public FuzzedInt heroStage;

    /// <summary>
    /// XLua hotfix hooks; a set hook is called in place of the matching member's C# body and its
    /// result returned.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate1511 __Hitfix0_GetManyByXml;
    private static XLua.__Gen_Hotfix_Delegate1512 __Hitfix0_GetByXml;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_level;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_level;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_stage;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_stage;
    private static XLua.__Gen_Hotfix_Delegate109 __Hitfix0_GetEquipmentLevel;
    private static XLua.__Gen_Hotfix_Delegate109 __Hitfix0_GetSpellLevel;

    /// <summary>
    /// Both accessors pass heroCoefficient by ref to heroLevel, the same coefficients GetByXml used
    /// to create it.
    /// </summary>
    public int level
    {
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:52]
        set{if (__Hitfix0_set_level != null) { __Hitfix0_set_level(this,value);return; } 
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:52]
{ heroLevel.Set(ref heroCoefficient, value); }}
        get{if (__Hitfix0_get_level != null) { return __Hitfix0_get_level(this); 
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:52]
} return heroLevel.Get(ref heroCoefficient); }
    }

    public int stage
    {
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:52]
        set{if (__Hitfix0_set_stage != null) { __Hitfix0_set_stage(this,value);return; } 
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:52]
{ heroStage.Set(ref heroCoefficient, value); }}
        get{if (__Hitfix0_get_stage != null) { return __Hitfix0_get_stage(this); 
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:52]
} return heroStage.Get(ref heroCoefficient); }
    }

    /// <summary>
    /// Shared by every instance and set once by the static constructor; every FuzzedInt in this
    /// class is created and read with it.
    /// </summary>
    public static FuzzingCoefficients heroCoefficient;

    public const int FAKE_RANDOM = 123456789;
    public const uint DELTA_XOR1 = 0x5345C3AB;
    public const uint DELTA_XOR2 = 0x41A4ECAF;

    /// <summary>
    /// A static constructor runs before any static member is used or any instance is made, so
    /// heroCoefficient is set before GetByXml or a property touches it.
    /// </summary>
    static CombatTestHeroDeltaConfig()
    {
        FuzzingCoefficients fuzz = new FuzzingCoefficients();
        fuzz.random = FAKE_RANDOM;
        fuzz.xor1 = DELTA_XOR1;
        fuzz.xor2 = DELTA_XOR2;
        heroCoefficient = fuzz;
    }

    public CombatTestHeroDeltaConfig()
    {
        equipments = new Dictionary<TagEnum, FuzzedInt>();
        spells = new Dictionary<TagEnum, FuzzedInt>();
        // Hotfix: [Start] 自动增加构造函数赋值[2015-12-26 18:55:54]
        if (_c__Hitfix0_ctor != null) _c__Hitfix0_ctor(this);
        // Hotfix: [End] 自动增加构造函数赋值[2015-12-26 18:55:54]
    }

    public static List<CombatTestHeroDeltaConfig> GetManyByXml(BXmlNodeList nodeList)
    {
        // Hotfix: [Start] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:53]
        if (__Hitfix0_GetManyByXml != null){ return __Hitfix0_GetManyByXml(nodeList); }
        // Hotfix: [End] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:53]

        List<CombatTestHeroDeltaConfig> configs = new List<CombatTestHeroDeltaConfig>();
        // Keeps node order; an empty list gives an empty result.
        foreach (System.Xml.XmlNode node in nodeList)
        {
            configs.Add(GetByXml(node));
        }
        return configs;
    }

    private static CombatTestHeroDeltaConfig GetByXml(System.Xml.XmlNode node)
    {
        // Hotfix: [Start] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:53]
        if (__Hitfix0_GetByXml != null){ return __Hitfix0_GetByXml(node); }
        // Hotfix: [End] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:53]

        CombatTestHeroDeltaConfig config = new CombatTestHeroDeltaConfig();
        // A missing id, level or stage attribute makes the indexer return null and .Value throw; a
        // non-numeric level or stage makes int.Parse throw.
        config.heroId = Tag.GetTagFromString(node.Attributes["id"].Value);
        config.heroLevel = FuzzedInt.Create(ref heroCoefficient, int.Parse(node.Attributes["level"].Value));
        config.heroStage = FuzzedInt.Create(ref heroCoefficient, int.Parse(node.Attributes["stage"].Value));

        // The path is relative to the hero node; a hero with no equipments element just keeps an
        // empty dictionary.
        foreach (System.Xml.XmlNode n in node.SelectNodes("equipments/equipment"))
        {
            TagEnum t = Tag.GetTagFromString(n.Attributes["id"].Value);
            FuzzedInt i = FuzzedInt.Create(ref heroCoefficient, int.Parse(n.Attributes["level"].Value));
            // Add throws on a repeated equipment id within one hero.
            config.equipments.Add(t, i);
        }

        foreach (System.Xml.XmlNode n in node.SelectNodes("spells/spell"))
        {
            TagEnum t = Tag.GetTagFromString(n.Attributes["id"].Value);
            FuzzedInt i = FuzzedInt.Create(ref heroCoefficient, int.Parse(n.Attributes["level"].Value));
            // Same rules as equipments: a repeated spell id throws.
            config.spells.Add(t, i);
        }

        return config;
    }

    public int GetEquipmentLevel(TagEnum id)
    {
        // Hotfix: [Start] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:52]
        if (__Hitfix0_GetEquipmentLevel != null){ return __Hitfix0_GetEquipmentLevel(this,id); }
        // Hotfix: [End] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:52]

        // Use 1 as default level for all unspecified equipments.
        if (equipments.ContainsKey(id))
        {
            return equipments[id].Get(ref heroCoefficient);
        }
        else
        {
            return 1;
        }
    }

    public int GetSpellLevel(TagEnum id)
    {
        // Hotfix: [Start] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:53]
        if (__Hitfix0_GetSpellLevel != null){ return __Hitfix0_GetSpellLevel(this,id); }
        // Hotfix: [End] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:53]

        // Use 1 as default level for all unspecified spells.
        if (spells.ContainsKey(id))
        {
            return spells[id].Get(ref heroCoefficient);
        }
        else
        {
            return 1;
        }
    }
}
