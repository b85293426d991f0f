/*
 * Runs one placed boost entity: it adds the boost's effects to the player's non-persistent stats,
 * counts attack and defense uses, tracks how long a timed boost lasts, and removes itself when a
 * limit is reached. Limits and effects come from the entity's BoostHelperConfig, and event grants
 * add extra uses and duration on top. GetDuration and GetBoostAmount scale config values by the
 * player's blessing tech stats. FixedUpdate polls the remaining time each tick and calls Destroy
 * at zero, and state survives saves through GetSaveObject and LoadObject.
 */
using System.Collections.Generic;

public class BoostHelper : IHelper
{
    private const int FAKE_RANDOM = 123456789;
    private const uint BOOSTCOUNT_XOR1 = 2863940575u;
    private const uint BOOSTCOUNT_XOR2 = 3150242789u;
    /// <summary>
    /// Shared by all BoostHelper instances for the event-use and event-duration fields; set by the
    /// static constructor.
    /// </summary>
    public static FuzzingCoefficients boostInventoryCoefficients;

    EntityController ec;
    double m_startTime;
    int m_defenseUses;
    int m_attackUses;
    Overlay m_overlay;
    bool m_inSimulation;

    // event
    private FuzzedInt m_eventMaxUses;
    private FuzzedLong m_eventMaxDuration;
    /// <summary>
    /// True once event stats were applied; GetDuration then drops the blessing-duration tech bonus,
    /// because AddEventStats has already folded it into the event duration and SetEventStats leaves
    /// it out.
    /// </summary>
    private bool m_fromEvent;

    static bool m_message_sent;

    public BoostHelper(EntityController ec)
    {
        this.ec = ec;
        m_startTime = 0;
        m_inSimulation = false;
        m_eventMaxUses = FuzzedInt.Create(ref boostInventoryCoefficients, 0);
        m_eventMaxDuration = FuzzedLong.Create(ref boostInventoryCoefficients, 0L);
        m_fromEvent = false;
    }

    static BoostHelper()
    {
        FuzzingCoefficients tmp = new FuzzingCoefficients();
        tmp.random = FAKE_RANDOM;
        tmp.xor1 = BOOSTCOUNT_XOR1;
        tmp.xor2 = BOOSTCOUNT_XOR2;
        boostInventoryCoefficients = tmp;

        m_message_sent = false;
    }

    public void AddEventStats(int uses, double duration)
    {
        // Adds to the event extras rather than replacing them. Only the first call adds the
        // blessing-duration tech percent of the config duration, since GetDuration ignores that
        // stat once m_fromEvent is set. Example: config duration 60, tech 20 and duration 30 store
        // 30 + 12 = 42; later calls add their duration unchanged. The cast to long drops any
        // fraction.
        if (!m_fromEvent)
        {
            PlayerModel pm = ec.pm;
            int t = pm.GetTotalStat(TagEnum.TECH_BLESSING_DURATION);

            duration += Config().duration * t / 100.0d;
            m_fromEvent = true;
        }

        m_eventMaxUses.Add(ref boostInventoryCoefficients, uses);
        m_eventMaxDuration.Add(ref boostInventoryCoefficients, (long)duration);
    }

    public void ApplyPlayerBoost()
    {
        // Adds each effect's scaled amount to a non-persistent stat keyed by the effect type,
        // except boost_attack_resources, which goes to STEALING_BONUS; RemovePlayerBoost uses the
        // same mapping to take the amounts back off.
        foreach (BoostEffectConfig effect in Config().effects)
        {
            if (effect.type == TagEnum.boost_attack_resources)
                ec.pm.AddNonPersistent(TagEnum.STEALING_BONUS, GetBoostAmount(effect.type));
            else
                ec.pm.AddNonPersistent(effect.type, GetBoostAmount(effect.type));
        }
    }

    public BoostHelperConfig Config()
    {
        return ec.c.boostHelperConfig;
    }

    public void Destroy()
    {
        // Order: player stats are reversed first (for player_boost entities), then the entity
        // leaves the simulation, the purchase flags for these three boost kinds are cleared, and
        // the game object is deleted only outside replays.
        RemovePlayerBoost();
        Main.GetInstance().RemoveFromSimulation(ec);

        if (ec.entityId == TagEnum.boost_unit_training_time)
            Main.GetInstance().SetBuyGoodsState("purchased_crowns_moon", 0);
        if (ec.entityId == TagEnum.boost_blacksmith)
            Main.GetInstance().SetBuyGoodsState("purchased_boost_blacksmith", 0);
        if (ec.entityId == TagEnum.boost_library)
            Main.GetInstance().SetBuyGoodsState("purchased_boost_library", 0);

        if (!Main.GetInstance().IsInReplay())
            Main.GetInstance().DeleteGameObject(ec);
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
    }

    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        // A bar for defense uses and one for attack uses appear only when their limit is positive,
        // a full bar appears for a timed boost, then one bar is added per effect marked
        // shouldShow.
        if (GetMaxDefenseUses() > 0)
        {
            InfoBarData infoBarData = new InfoBarData
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_defense_uses"),
                title = "" + m_defenseUses + " / " + GetMaxDefenseUses(),
                max = GetMaxDefenseUses(),
                current = m_defenseUses,
                spriteId = "icon_action_defense_uses"
            };
            infoBarDataList.Add(infoBarData);
        }
        if (GetMaxAttackUses() > 0)
        {
            InfoBarData infoBarData = new InfoBarData
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_attack_uses"),
                title = "" + m_attackUses + " / " + GetMaxAttackUses(),
                max = GetMaxAttackUses(),
                current = m_attackUses,
                spriteId = "icon_action_defense_uses"
            };
            infoBarDataList.Add(infoBarData);
        }
        if (GetDuration() > 0.0D)
        {
            InfoBarData infoBarData = new InfoBarData
            {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_duration"),
                title = UIMarkup.GetTimeString(GetDuration()),
                max = 1f,
                current = 1f,
                spriteId = "icon_action_duration"
            };
            infoBarDataList.Add(infoBarData);
        }
        foreach (BoostEffectConfig entry in Config().effects)
        {
            if (entry.shouldShow)
            {
                InfoBarData infoBarData = new InfoBarData
                {
                    subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc(entry.effectTitle)
                };

                // GetBoostIsPercent finds the effect by type, so with two effects of the same type
                // the first one's isPercent is used.
                string str = GetBoostIsPercent(entry.type) ? "%" : string.Empty;

                // Forest defenders with tank defenders show one less than the amount; turkey spawn
                // rate fills the localized description with min and max; turkey max shows the
                // amount without a plus sign; every other effect shows a plus, the amount and a
                // percent sign when isPercent is set.
                if (entry.type == TagEnum.boost_forest_defenders && Util.HasTankDefenders(ec.pm))
                    infoBarData.title = "+" + (GetBoostAmount(entry.type) - 1).ToString();
                else if (entry.type == TagEnum.event_boost_turkey_spawn_rate)
                    infoBarData.title = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(entry.effectDesc), entry.min, entry.max);
                else if (entry.type == TagEnum.event_boost_turkey_max)
                    infoBarData.title = GetBoostAmount(entry.type).ToString() + str;
                else
                    infoBarData.title = "+" + GetBoostAmount(entry.type).ToString() + str;

                infoBarData.spriteId = entry.effectSpriteID;
                infoBarData.max = 1f;
                infoBarData.current = 0f;
                infoBarDataList.Add(infoBarData);
            }
        }
    }

    public void FixedUpdate()
    {
        // Boosts with a duration of 0 or less never expire here; timed ones refresh the bar and
        // are destroyed once start time plus duration has passed.
        if (GetDuration() > 0.0D)
        {
            UpdateProgressBar();
            double remainingTime = m_startTime + GetDuration() - Main.getTime();
            if (remainingTime <= 0.0D)
            {
                Destroy();
            }
        }
    }

    public int GetBoostAmount(TagEnum type)
    {
        BoostEffectConfig effect = Config().GetEffect(type);

        if (effect == null)
        {
            return 0;
        }

        // The config amount is scaled by the player's blessing-amount tech percent with integer
        // math, so results truncate: amount 10 with tech 50 gives 10 * 150 / 100 = 15, and amount
        // 3 with tech 50 gives 450 / 100 = 4.
        int techBlessingAmount = ec.pm.GetTotalStat(TagEnum.TECH_BLESSING_AMOUNT);

        // When the global flag is on, a tech stat beyond the threshold in either sign makes the
        // boost worth 0.
        if (GlobalVars.TechBlessingAmountPersistenceError && (System.Math.Abs(ec.pm.GetTotalStat(TagEnum.TECH_BLESSING_AMOUNT)) > GlobalVars.TechBlessingAmountPersistenceErrorThreshold))
        {
            return 0;
        }

        if (ec.HasTag(TagEnum.ignore_blessing_library_tech))
            techBlessingAmount = 0;

        // The same guard is applied to the scaled amount, after the ignore tag has zeroed the tech
        // bonus.
        if (GlobalVars.BlessingAmountPersistenceError && (System.Math.Abs(effect.amount * (100 + techBlessingAmount) / 100) > GlobalVars.BlessingAmountPersistenceErrorThreshold))
        {
            return 0;
        }

        return effect.amount * (100 + techBlessingAmount) / 100;
    }

    public bool GetBoostIsPercent(TagEnum key)
    {
        // Precondition: key must match an effect in Config().effects, since GetEffect returns null
        // otherwise; the first effect with that type is used.
        return Config().GetEffect(key).isPercent;
    }

    public double GetBoostTimeRemaining()
    {
        // Goes negative after expiry, and for an untimed boost it is just start time minus now.
        return m_startTime + GetDuration() - Main.getTime();
    }

    public TagEnum GetBoostType()
    {
        // Returns the type only when exactly one effect is configured; zero or several effects
        // give TagEnum.NULL.
        if (Config().effects.Count == 1)
        {
            foreach (BoostEffectConfig effect in Config().effects)
            {
                return effect.type;
            }
        }
        return TagEnum.NULL;
    }

    double GetDuration()
    {
        // The ignore tag returns the bare config duration times 60, with no event extra and no
        // tech bonus.
        if (ec.HasTag(TagEnum.ignore_blessing_library_tech))
        {
            return Config().duration * 60.0f;
        }
        PlayerModel pm = ec.pm;
        int t = pm.GetTotalStat(TagEnum.TECH_BLESSING_DURATION);

        if (m_fromEvent)
        {
            t = 0;
        }

        if (ec.entityId == TagEnum.boost_unit_training_time)
        {
            t = 0;
        }

        // Config plus event duration, floored at 0, times 60, then raised by the tech percent; t
        // is 0 for event boosts and unit-training boosts. Example: duration 30, no event and tech
        // 20 give 30 * 60 * 120 / 100 = 2160.
        return System.Math.Max(0.0d, Config().duration + m_eventMaxDuration.Get(ref boostInventoryCoefficients)) * 60.0f * (100 + t) / 100.0d;
    }

    int GetMaxAttackUses()
    {
        // A limit of 0 or less is returned unchanged, so event uses only extend a positive limit;
        // attack and defense share the same event extra.
        return Config().maxAttackUses <= 0 ? Config().maxAttackUses : (Config().maxAttackUses + m_eventMaxUses.Get(ref boostInventoryCoefficients));
    }

    int GetMaxDefenseUses()
    {
        return Config().maxDefenseUses <= 0 ? Config().maxDefenseUses : (Config().maxDefenseUses + m_eventMaxUses.Get(ref boostInventoryCoefficients));
    }

    public float GetRange()
    {
        return Config().range;
    }

    public object GetSaveObject()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // Every value is stored as a string, which LoadObject parses back; the event duration goes
        // under the key duration.
        dictionary["m_startTime"] = m_startTime.ToString();
        dictionary["m_defenseUses"] = m_defenseUses.ToString();
        dictionary["m_attackUses"] = m_attackUses.ToString();
        dictionary["m_eventMaxUses"] = m_eventMaxUses.Get(ref boostInventoryCoefficients).ToString();
        dictionary["duration"] = m_eventMaxDuration.Get(ref boostInventoryCoefficients).ToString();
        dictionary["m_fromEvent"] = m_fromEvent.ToString();

        return (dictionary);
    }

    void HideBuffEffect()
    {
        List<EntityController> entityControllerList = new List<EntityController>();
        // Ends road buff mode on every entity carrying any of the boost tags, with no range check,
        // so it also clears entities ShowBuffEffect did not start; an entity returned for two tags
        // is visited twice.
        foreach (TagEnum boostTag in Config().boostTags)
        {
            entityControllerList.AddRange(Main.GetInstance().tagQuery.Get(boostTag));
        }
        foreach (EntityController entityController in entityControllerList)
            entityController.EndRoadBuffMode();
    }

    public void InitOnceOnCreateNew()
    {
        // Must run before anything touches m_overlay: OnAddedToSimulation, Select, Unselect and
        // UpdateProgressBar all use it.
        m_overlay = ec.GetOverlayComponent();
    }

    public void LoadObject(object obj)
    {
        Dictionary<string, object> deserializedGameData = obj as Dictionary<string, object>;
        // m_startTime is required and throws if absent; the other keys are optional and keep the
        // current value when missing.
        m_startTime = double.Parse((string)deserializedGameData["m_startTime"]);

        if (deserializedGameData.ContainsKey("m_defenseUses"))
            m_defenseUses = int.Parse((string)deserializedGameData["m_defenseUses"]);
        if (deserializedGameData.ContainsKey("m_attackUses"))
            m_attackUses = int.Parse((string)deserializedGameData["m_attackUses"]);

        if (deserializedGameData.ContainsKey("m_eventMaxUses"))
            m_eventMaxUses.Set(ref boostInventoryCoefficients, int.Parse((string)deserializedGameData["m_eventMaxUses"]));
        if (deserializedGameData.ContainsKey("m_eventMaxDuration"))
            m_eventMaxDuration.Set(ref boostInventoryCoefficients, long.Parse((string)deserializedGameData["m_eventMaxDuration"]));
        // Read after m_eventMaxDuration, so when both keys exist the value saved under duration
        // wins.
        if (deserializedGameData.ContainsKey("duration"))
            m_eventMaxDuration.Set(ref boostInventoryCoefficients, long.Parse((string)deserializedGameData["duration"]));
        if (deserializedGameData.ContainsKey("m_fromEvent"))
            m_fromEvent = bool.Parse((string)deserializedGameData["m_fromEvent"]);
    }

    public void OnAddedToSimulation()
    {
        m_inSimulation = true;
        if (ec.IsSelected() && (GetDuration() > 0.0D))
        {
            UpdateProgressBar();
            m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_default);
            m_overlay.SetProgressBarWorkers(ec);
            m_overlay.SetProgressBarIcon("Time_194", "isSpriteSmall");
        }

        // Estate, purchased crowns moon and starter house keep their current display state.
        if (ec.entityId != TagEnum.estate && ec.entityId != TagEnum.purchased_crowns_moon && ec.entityId != TagEnum.starter_house)
        {
            ec.display.changeState("default");
        }
    }

    public void OnMoveComplete(bool saveEntity)
    {
        if (saveEntity)
        {
            Main.GetInstance().UpdateEntity(ec);
        }
    }

    public void RemoveBlessingOverMaximumUses()
    {
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            // Acts only at peaceful home; the attack limit is checked only when the defense limit
            // is not reached, and either case reverses stats, deletes the object and removes it
            // from the simulation.
            if ((GetMaxDefenseUses() > 0) && (m_defenseUses >= GetMaxDefenseUses()))
            {
                RemovePlayerBoost();
                Main.GetInstance().DeleteGameObject(ec);
                Main.GetInstance().RemoveFromSimulation(ec);
            }
            else
                if ((GetMaxAttackUses() > 0) && (m_attackUses >= GetMaxAttackUses()))
            {
                RemovePlayerBoost();
                Main.GetInstance().DeleteGameObject(ec);
                Main.GetInstance().RemoveFromSimulation(ec);
            }
        }
    }

    public void RemovePlayerBoost()
    {
        if (ec.GetTagComponent().HasTag(TagEnum.player_boost))
        {
            foreach (BoostEffectConfig effect in Config().effects)
            {
                if (effect.type == TagEnum.boost_attack_resources)
                    ec.pm.SubtractNonPersistent(TagEnum.STEALING_BONUS, GetBoostAmount(effect.type));
                else
                    ec.pm.SubtractNonPersistent(effect.type, GetBoostAmount(effect.type));
            }
        }
    }

    public void Reset()
    {
        m_inSimulation = false;
        // Starts the timer at the current time and clears counters and event extras, so the boost
        // begins with its full configured duration.
        m_startTime = Main.getTime();
        m_defenseUses = 0;
        m_attackUses = 0;

        m_eventMaxUses.Set(ref boostInventoryCoefficients, 0);
        m_eventMaxDuration.Set(ref boostInventoryCoefficients, 0);
        m_fromEvent = false;
    }

    public void Select()
    {
        // The progress bar needs m_inSimulation, which OnAddedToSimulation sets and Reset clears,
        // and is skipped in map editor mode.
        if (m_inSimulation && !GlobalVars.inMapEditorMode && GetDuration() > 0)
        {
            UpdateProgressBar();
            m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_default);
            m_overlay.SetProgressBarWorkers(ec);
            m_overlay.SetProgressBarIcon("Time_194", "isSpriteSmall");
        }

        if (ec.GetTagComponent().HasTag(TagEnum.boost) ||
            ec.GetTagComponent().HasTag(TagEnum.player_boost))
            ShowBuffEffect();
    }

    public void SetEventStats(int uses, double duration)
    {
        // Replaces the event extras, treating the inputs as totals: the config part is subtracted
        // so GetMax*Uses and GetDuration can add it back. Uses drop by the attack limit when that
        // is positive, else by the defense limit. Example: uses 5 with maxAttackUses 3 store 2, a
        // limit of 5; duration 90 with config 60 stores 30, giving (60 + 30) * 60. A duration at
        // or below the config value stores 0, and no tech bonus is added.
        m_fromEvent = true;
        if ((Config().maxAttackUses > 0) && (uses > 0))
        {
            uses = uses - Config().maxAttackUses;
        }
        else if ((Config().maxDefenseUses > 0) && (uses > 0))
        {
            uses = uses - Config().maxDefenseUses;
        }

        if (duration > Config().duration)
        {
            duration = duration - Config().duration;
        }
        else
        {
            duration = 0;
        }

        m_eventMaxUses.Set(ref boostInventoryCoefficients, uses);
        m_eventMaxDuration.Set(ref boostInventoryCoefficients, (long)duration);
    }

    void ShowBuffEffect()
    {
        List<EntityController> entityControllerList = new List<EntityController>();
        foreach (TagEnum boostTag in Config().boostTags)
        {
            entityControllerList.AddRange(Main.GetInstance().tagQuery.Get(boostTag));
        }
        foreach (EntityController entityController in entityControllerList)
        {
            // Only entities within GetRange of this boost start road buff mode, each resuming from
            // its own current playback position.
            if (Util.AttackerRangeCheck(ec, entityController, GetRange()))
            {
                float setTime = entityController.GetRoadBuffModePlaybackPosition();
                entityController.StartRoadBuffMode(setTime);
            }
        }
    }

    public void TryToApplyBoost()
    {
        // Stats are added only for entities tagged player_boost, matching the check in
        // RemovePlayerBoost.
        if (ec.GetTagComponent().HasTag(TagEnum.player_boost))
        {
            ApplyPlayerBoost();
        }
    }

    public void Unselect()
    {
        m_overlay.SetProgressBarActive(false);
        if (ec.GetTagComponent().HasTag(TagEnum.boost)  ||
            ec.GetTagComponent().HasTag(TagEnum.player_boost))
            HideBuffEffect();
    }

    public void UpdateAttackUses()
    {
        // Counts a use only at peaceful home; reaching a positive limit removes the boost
        // entirely, otherwise UpdateEntity saves the new count.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            m_attackUses++;
            if ((GetMaxAttackUses() > 0) && (m_attackUses >= GetMaxAttackUses()))
            {
                RemovePlayerBoost();
                Main.GetInstance().DeleteGameObject(ec);
                Main.GetInstance().RemoveFromSimulation(ec);
            }
            else
            {
                Main.GetInstance().UpdateEntity(ec);
            }
        }
    }

    public void UpdateDefenseUses()
    {
        // Counts only while attacking a real person, never in replays; at a positive limit it
        // reverses stats and deletes the object, otherwise it saves the count.
        if (Main.GetInstance().IsAttackingRealPerson() && !Main.GetInstance().IsInReplay())
        {
            m_defenseUses++;
            if ((GetMaxDefenseUses() > 0) && (m_defenseUses >= GetMaxDefenseUses()))
            {
                RemovePlayerBoost();
                Main.GetInstance().DeleteGameObject(ec);
            }
            else
            {
                Main.GetInstance().UpdateEntity(ec);
            }
        }
    }

    void UpdateProgressBar()
    {
        double remainingTime = m_startTime + GetDuration() - Main.getTime();

        m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(remainingTime));
        // The slider shows the remaining fraction: 600 left of 2400 gives 0.25. Each caller checks
        // GetDuration() > 0 first, so the divisor is nonzero.
        m_overlay.UpdateProgressBarSlider((float)(remainingTime / GetDuration()));
    }

}
