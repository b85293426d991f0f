/*
 * Loads per-hero combat-test settings from an XML file into a dictionary keyed by hero id, through
 * one lazily created shared instance.
 */
using System.Collections.Generic;


public class CombatTestHeroConfig
{
    public Dictionary<TagEnum, CombatTestHeroDeltaConfig> deltaConfigs;

    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate1510 __Hitfix0_get_config;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Init;

    public CombatTestHeroConfig()
    {
        deltaConfigs = new Dictionary<TagEnum, CombatTestHeroDeltaConfig>();
        // Hotfix: [Start] 自动增加构造函数赋值[2015-12-26 18:55:54]
        if (_c__Hitfix0_ctor != null) _c__Hitfix0_ctor(this);
        // Hotfix: [End] 自动增加构造函数赋值[2015-12-26 18:55:54]
    }

    private static CombatTestHeroConfig m_config;
    /// <summary>
    /// Created on first read; Init must still be called to fill deltaConfigs.
    /// </summary>
    public static CombatTestHeroConfig config
    {
        get
        {
            // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:52]
            if (__Hitfix0_get_config != null) return __Hitfix0_get_config();
            // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:52]
            if (m_config == null)
            {
                m_config = new CombatTestHeroConfig();
            }
            return m_config;
        }
    }

    public void Init()
    {
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:52]
        if (__Hitfix0_Init != null){ __Hitfix0_Init(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:52]

        string configFile = UnityEngine.Application.dataPath + System.IO.Path.DirectorySeparatorChar + "ResourcesSrc/TextAsset/HeroModel/herosData.xml";
        // A missing file leaves whatever deltaConfigs already held untouched.
        if (!System.IO.File.Exists(configFile))
        {
            return;
        }
        System.Xml.XmlDocument xmlConfig = new System.Xml.XmlDocument();
        xmlConfig.Load(configFile);

        // Cleared only after a successful load, so an exception from Load also keeps the old
        // entries.
        deltaConfigs.Clear();
        // Each config/hero node becomes one entry.
        List<CombatTestHeroDeltaConfig> deltas = CombatTestHeroDeltaConfig.GetManyByXml(xmlConfig.SelectNodes("config/hero"));
        foreach (CombatTestHeroDeltaConfig d in deltas)
        {
            // Add throws ArgumentException on a repeated hero id, leaving the entries read before
            // it in place.
            deltaConfigs.Add(d.heroId, d);
        }
    }
}
