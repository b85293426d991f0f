/*
 * Runs an event camp that periodically grants a batch of ninja troops. While at the peaceful home,
 * FixedUpdate checks the cooldown and shows a guitar pick whose background signals whether a troop
 * factory has room. Collecting through CollectHireTroop spawns Config().amount troops, hides the
 * pick and restarts the cooldown from the current time. The cooldown start time is the only saved
 * state, and the overlay fetched in InitOnceOnCreateNew must exist before Select, Unselect or
 * Update run. The config keeps amount and duration in FuzzedInt fields read and written through
 * shared coefficients.
 */
using System.Collections.Generic;
using UnityEngine;

public class NinjaCampHelper : IHelper
{
    private const int FAKE_RANDOM = 123456789;
    private const uint CAMP_XOR1 = 3183094839;
    private const uint CAMP_XOR2 = 480310246;
    public static FuzzingCoefficients ninjaCoefficients;

    public NinjaCampHelper(EntityController ec)
    {
        this.ec = ec;
        // A start of 0 means the cooldown ends once the current time reaches duration.
        m_spawnStartTime = 0;
    }

    static NinjaCampHelper()
    {
        FuzzingCoefficients fuzz = new FuzzingCoefficients();
        fuzz.random = FAKE_RANDOM;
        fuzz.xor1 = CAMP_XOR1;
        fuzz.xor2 = CAMP_XOR2;
        ninjaCoefficients = fuzz;
    }

    public bool CanHarvest()
    {
        // Harvesting is offered only while the pick exists and is visible; ShouldHarvestOnTap uses
        // the same test.
        return m_guitarPick != null && m_guitarPick.gameObject.activeSelf;
    }

    public void CollectHireTroop()
    {
        string logMessage = string.Empty;
        bool spawnSuccessful = false;

        // This can return a factory with no room when none has any, so the space check below still
        // runs; it is null only when there are no factories.
        EntityController openTroopFactory = GetOpenTroopFactory(TagEnum.event_ninja);

        if (openTroopFactory != null)
        {
            if (!HasSpaceToSpawn(openTroopFactory))
            {
                // The number formatted into the message is the population the batch needs: amount
                // times the queue cost at the current ninja level.
                GlobalMessage.Add(string.Format(UIMarkup.errorColor + Main.GetInstance().miscMessagesMgr.GetWithLoc("event_troop_cap_error") + UIMarkup.endMarkup, Config().amount * TroopConfig.GetQueueCost(TagEnum.event_ninja, Main.GetInstance().pm.GetTroopLevel(TagEnum.event_ninja))));
            }
            else
            {
                for (int i = 0; i < Config().amount; i++)
                {
                    // Each troop spawns at the ninja camp entity, or at the emissary spawn point
                    // when no camp is found.
                    EntityController camp = Main.GetInstance().tagQuery.GetOne(TagEnum.event_ninja_camp);

                    if (camp == null)
                    {
                        //fallback
                        camp = Main.GetInstance().tagQuery.GetOne(TagEnum.emissary_spawn_point);
                    }

                    Util.AddTroopToSimulation(openTroopFactory, TagEnum.event_ninja, TroopCampHelper.MethodToFormation.MOVE, true, camp);
                    Main.GetInstance().UpdateEntity(openTroopFactory);
                }

                logMessage = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("wonder_received_bonus"), Config().amount, EntityConfig.Get(TagEnum.event_ninja).GetDisplayName());
                ec.AddBubbleText(logMessage);

                spawnSuccessful = true;
            }
        }

        // The pick is hidden whether or not the spawn succeeded. A failed collect starts no
        // cooldown, so the next ProcessHireTroop shows the pick again.
        if (m_guitarPick != null)
        {
            Util.DisableGameObject(m_guitarPick.gameObject);
        }

        if (spawnSuccessful)
        {
            // Recording the time starts the cooldown, and saving right away puts the new start
            // time into the saved state.
            m_spawnStartTime = Main.getTime();
            Main.GetInstance().UpdateEntity(ec);
            Main.GetInstance().SavePlayerState();
        }
    }

    public NinjaCampHelperConfig Config()
    {
        return ec.c.ninjaCampHelperConfig;
    }

    public void EnsureGuitarPick()
    {
        if (m_guitarPick == null)
        {
            m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Event_Ninja_Camp);
        }
    }

    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        // Shows the camp's ninja level stat against the entity's maximum for that level.
        int ninjaLevel = GetTroopLevel();
        TagEnum ninjaEnum = TagEnum.LEVEL_EVENT_NINJA;
        int maxNinjaLevel = ec.GetMaxLevelAmount(ninjaEnum);

        InfoBarData ninjaLevelInfoBarData = new InfoBarData
        {
            current = ninjaLevel,
            max = maxNinjaLevel,
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_troop_type"),
            title = TroopConfig.GetDisplayName(TagEnum.event_ninja, ec.GetNation(), ninjaLevel),
            spriteId = "icon_action_defender_type"
        };

        infoBarDataList.Add(ninjaLevelInfoBarData);
    }

    public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
    {
        int ninjaLevel = GetTroopLevel();
        TagEnum ninjaEnum = TagEnum.LEVEL_EVENT_NINJA;
        int newNinjaLevel = ec.GetNextLevelAmount(ninjaEnum);
        int maxNinjaLevel = ec.GetMaxLevelAmount(ninjaEnum);

        InfoBarData ninjaLevelInfoBarData = new InfoBarData
        {
            current = ninjaLevel,
            max = maxNinjaLevel,
            subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_troop_type"),
            title = TroopConfig.GetDisplayName(TagEnum.event_ninja, ec.GetNation(), ninjaLevel),
        };

        // When an upgrade adds levels, the title names the resulting level: level 3 with an
        // increment of 1 shows the level 4 name in upgrade color.
        if (newNinjaLevel > 0)
        {
            ninjaLevelInfoBarData.title = UIMarkup.upgradeColor + TroopConfig.GetDisplayName(TagEnum.event_ninja, ec.GetNation(), (ninjaLevel + newNinjaLevel)) + UIMarkup.endMarkup;
        }

        ninjaLevelInfoBarData.spriteId = "icon_action_defender_type";

        infoBarDataList.Add(ninjaLevelInfoBarData);
    }

    int GetTroopLevel()
    {
        int level = ec.GetStats().Get(TagEnum.LEVEL_EVENT_NINJA);
        return level;
    }

    /// <summary>
    /// Raises the player's ninja troop level directly, refreshes the troop display and saves; it
    /// does not go through UpgradeTroopLevel below.
    /// </summary>
    public void StartInstantLevelUp()
    {
        TagEnum troopType = TagEnum.event_ninja;
        Main.GetInstance().pm.UpgradeTroopLevel(troopType);
        Util.UpdateTroopDisplay(troopType, true);
        Main.GetInstance().SavePlayerState();
    }

    public void UpgradeTroopLevel(TagEnum troopType)
    {
        // Builds the level tag by name: the troop type's string plus "_level" must map to an
        // existing tag.
        TagEnum levelTag = Tag.GetTagFromString(Tag.GetStringFromTag(troopType) + "_level");

        Main.GetInstance().pm.SimAdd(levelTag, 1);
    }

    public void FixedUpdate()
    {
        // Spawning and pick display are handled only at the peaceful home.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            ProcessHireTroop();
        }
    }

    EntityController GetOpenTroopFactory(TagEnum troopType)
    {
        IList<EntityController> facts = Main.GetInstance().tagQuery.Get(TagEnum.troop_factory);
        EntityController fact = null;

        // Returns the first factory that can take one more troop. Otherwise fact ends as the last
        // factory visited: with factories A and B both full, B comes back.
        foreach (EntityController f in facts)
        {
            fact = f;

            if (fact.GetTroopCapacity() >= (fact.GetTroopCount() + 1))
            {
                return fact;
            }
        }

        return fact;
    }

    public object GetSaveObject()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // The start time is stored as a string; LoadObject parses it back with double.Parse.
        dict["m_spawnStartTime"] = m_spawnStartTime.ToString();
        return dict;
    }

    bool HasSpaceToSpawn(EntityController factory)
    {
        // Sums queued population across every entity with the same id as the chosen factory.
        IList<EntityController> facts = Main.GetInstance().tagQuery.Get(factory.entityId);
        int queueCost = 0;

        foreach (EntityController f in facts)
        {
            queueCost += f.GetEnqueuedTroopPopulation();
        }

        int currentTroopPop = queueCost + Main.GetInstance().troopMgr.GetTotalTroopPopulation(factory.CapStat());
        int increase = Config().amount * TroopConfig.GetQueueCost(TagEnum.event_ninja, Main.GetInstance().pm.GetTroopLevel(TagEnum.event_ninja));

        // Example: 4 queued plus 20 present plus 3 troops costing 2 each gives 30, which fits a
        // capacity of 30 but not 29.
        return currentTroopPop + increase <= Main.GetInstance().troopMgr.GetTroopCapacity(factory.CapStat());
    }

    public void InitOnceOnCreateNew()
    {
        m_overlay = ec.GetOverlayComponent();
    }

    public void LoadObject(object obj)
    {
        Dictionary<string, object> saveDict = obj as Dictionary<string, object>;

        // A missing key leaves the current start time untouched.
        if (saveDict.ContainsKey("m_spawnStartTime"))
        {
            m_spawnStartTime = double.Parse((string)saveDict["m_spawnStartTime"]);
        }
    }

    public void OnAddedToSimulation()
    {
        EnsureGuitarPick();

        // Town hall connections are rechecked both when the camp is added and when it is removed.
        if (Util.GetCurrentWorldTownHall() != null)
        {
            Util.GetCurrentWorldTownHall().CheckTownHallConnections(true);
        }

        // Away from home the pick is hidden, because ProcessHireTroop runs only at home and would
        // not manage it there.
        if (!Main.GetInstance().IsAtPeacefulHome())
        {
            if (m_guitarPick != null && m_guitarPick.gameObject.activeSelf)
            {
                Util.DisableGameObject(m_guitarPick.gameObject);
            }
        }
    }

    bool OnCooldown()
    {
        // Example: a start of 1000 and a duration of 3600 keep the camp on cooldown until time
        // 4600.
        return Main.getTime() < m_spawnStartTime + Config().duration;
    }

    public void OnRemovedFromSimulation()
    {
        if (Util.GetCurrentWorldTownHall() != null)
        {
            Util.GetCurrentWorldTownHall().CheckTownHallConnections(true);
        }
    }

    public void ProcessHireTroop()
    {
        // Nothing happens while on cooldown or before a pick has been attached.
        if (m_guitarPick != null && !OnCooldown())
        {
            bool spaceForTroop = false;

            EntityController openTroopFactory = GetOpenTroopFactory(TagEnum.event_ninja);

            if (openTroopFactory != null)
            {
                if (HasSpaceToSpawn(openTroopFactory))
                {
                    spaceForTroop = true;
                }
            }
            else
            {
                spaceForTroop = false;
            }

            // With the hide flag clear, the pick is shown and its background tells whether a full
            // batch fits. With the flag set, the pick stays hidden until space appears; that
            // clears the flag so the next call shows it.
            if (!m_hideDisabledPick)
            {
                EnsureGuitarPick();

                Util.EnableGameObject(m_guitarPick.gameObject);

                if (spaceForTroop)
                {
                    m_guitarPick.ShowEnabledBackground();
                }
                else
                {
                    m_guitarPick.ShowDisabledBackground();
                }
            }
            else if (spaceForTroop)
            {
                m_hideDisabledPick = false;
            }
            else if (m_guitarPick != null)
            {
                Util.DisableGameObject(m_guitarPick.gameObject);
            }
        }
    }

    public void Reset()
    {
        // Restarts a full cooldown from now and clears the hide flag.
        m_hideDisabledPick = false;
        m_spawnStartTime = Main.getTime();
    }

    public void Select()
    {
        // The cooldown bar is shown only while on cooldown; Unselect hides it under the same test.
        if (OnCooldown())
        {
            m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_cooldown);
            m_overlay.SetProgressBarIcon("Time_194", "isSpriteSmall");
        }
    }

    public bool ShouldHarvestOnTap()
    {
        return m_guitarPick != null && m_guitarPick.gameObject.activeSelf;
    }

    public void Unselect()
    {
        if (OnCooldown())
        {
            m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_cooldown);
        }
    }

    public void Update()
    {
        // Refreshes the bar on every call, whether or not it is visible.
        UpdateCooldownBar();
    }

    void UpdateCooldownBar()
    {
        double cd = Main.getTime() - m_spawnStartTime;
        double maxTime = Config().duration;

        // The slider fraction caps at 1: 900 elapsed of 3600 gives 0.25, and the text shows the
        // rounded 2700 remaining.
        m_overlay.UpdateProgressBarSlider((float)(Mathf.Min((float)cd, (float)maxTime) / maxTime));
        m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(Mathf.Round((float)(maxTime - cd))));
    }

    EntityController ec;
    /// <summary>
    /// Time of the last successful collect or reset; the cooldown is measured from it.
    /// </summary>
    double m_spawnStartTime;
    Overlay m_overlay;
    GuitarPickController m_guitarPick;
    /// <summary>
    /// When set, ProcessHireTroop keeps the pick hidden while no factory has space.
    /// </summary>
    bool m_hideDisabledPick;
}

public class NinjaCampHelperConfig
{
    private const int FAKE_RANDOM = 123456789;
    private const uint CAMP_XOR1 = 2433434223;
    private const uint CAMP_XOR2 = 163334749;
    public static FuzzingCoefficients ninjaCoefficients;

    public NinjaCampHelperConfig(BXmlNode config)
    {
        // Each FuzzedInt is created before its property setter runs, because the setter writes
        // through it.
        fuzzedAmount = FuzzedInt.Create(ref ninjaCoefficients);
        amount = Util.XmlInt(config, "amount");
        description = Util.XmlString(config, "description");
        fuzzedDuration = FuzzedInt.Create(ref ninjaCoefficients);
        duration = Util.XmlInt(config, "duration");
    }

    /// <summary>
    /// Runs before the first instance is built, so the coefficients are set before the constructor
    /// uses them.
    /// </summary>
    static NinjaCampHelperConfig()
    {
        FuzzingCoefficients fuzz = new FuzzingCoefficients();
        fuzz.random = FAKE_RANDOM;
        fuzz.xor1 = CAMP_XOR1;
        fuzz.xor2 = CAMP_XOR2;
        ninjaCoefficients = fuzz;
    }

    private FuzzedInt fuzzedAmount;
    /// <summary>
    /// Reads and writes go through the shared coefficients rather than a plain field.
    /// </summary>
    public int amount
    {
        get { return fuzzedAmount.Get(ref ninjaCoefficients); }
        set { fuzzedAmount.Set(ref ninjaCoefficients, value); }
    }

    private FuzzedInt fuzzedDuration;
    public int duration
    {
        get { return fuzzedDuration.Get(ref ninjaCoefficients); }
        set { fuzzedDuration.Set(ref ninjaCoefficients, value); }
    }

    public string description;
    public int descriptionID;
}
