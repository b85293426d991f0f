/*
 * Turns a goody camp into recruitable mercenaries. The config class reads the citizen cost,
 * negotiation time and reward deltas from XML. The helper drives a StateMachine from idle to
 * collecting to cleaning up. OnAddedToSimulation spawns the reward troops around the camp, and
 * FixedUpdate keeps them neutral and idle. StartCollect starts a citizen job and records the start
 * time. The collecting tick finishes once the negotiation time passes or a gem buy-through is
 * flagged. FinishCollect then moves the troops into the first mercenary camp and removes the goody
 * camp. InitOnceOnCreateNew must run first, because it sets the overlay and registers the state
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// configuration specifically for goody camps
public class GoodyCampHelperConfig
{
    /// <summary>
    /// Class-wide coefficients, assigned in the static constructor, used by every fuzzedCitizens
    /// read and write.
    /// </summary>
    static public FuzzingCoefficients goodyCampCoefficients;
    const int FAKE_RANDOM = 123456789; // 0x75BCD15
    const UInt32 XOR1 = 0x24D7DAC2;
    const UInt32 XOR2 = 0xFBD3EFA1;

    FuzzedInt fuzzedCitizens;

    /// <summary>
    /// Reads and writes decode and encode through fuzzedCitizens with the shared coefficients. The
    /// value is never held as a plain int.
    /// </summary>
    public int numCitizens
    {
        get { return fuzzedCitizens.Get(ref goodyCampCoefficients); }
        set { fuzzedCitizens.Set(ref goodyCampCoefficients, value); }
    }

    public float negotiateTime;
    public List<DeltaConfig> rewards;

    static GoodyCampHelperConfig()
    {
        goodyCampCoefficients =
            new FuzzingCoefficients() { random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2 };
    }

    public GoodyCampHelperConfig(BXmlNode config)
    {
        fuzzedCitizens = FuzzedInt.Create(ref goodyCampCoefficients, Util.XmlInt(config, "numCitizens", 0));
        negotiateTime = Util.XmlFloat(config, "negotiateTime", 0f);
        // Expects a "rewards" child. Each "delta" element in it becomes one reward, and
        // OnAddedToSimulation spawns troops from them.
        rewards = DeltaConfig.GetManyByXml(config.FindChild("rewards").FindChildren("delta"));
    }
}

public class GoodyCampHelper : IHelper
{
    /// <summary>
    /// These state strings are what GetSaveObject stores and what LoadObject compares against.
    /// </summary>
    public const string STATE_IDLE = "state_idle";
    public const string STATE_COLLECTING = "state_collecting";
    public const string STATE_CLEANING_UP = "cleaning_up";

    StateMachine m_stateMachine;
    double m_startTime;
    List<EntityController> m_myTroops;
    /// <summary>
    /// Set by DoJobBuyThrough. The collecting tick reads it to finish early and clears it in the
    /// same step.
    /// </summary>
    bool m_buyThroughFlag = false;

    EntityController ec;
    Overlay m_overlay;

    public GoodyCampHelper(EntityController ec)
    {
        this.ec = ec;
        m_stateMachine = new StateMachine();
        m_stateMachine.profilerId = this.GetType().ToString();
        // Setting both current and next state starts the machine in idle with no pending change.
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
    }

    /// <summary>
    /// Allowed only while the current state is collecting and the player's total gems cover the
    /// job's buy-through cost.
    /// </summary>
    public bool CanBuyThrough()
    {
        return (m_stateMachine.currentState == STATE_COLLECTING)
            && (ec.GetJobBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS));
    }

    /// <summary>
    /// Acts only while a collection is pending or running. The start time is reset to now, so
    /// GetCooldownTimeLeft counts from the cancel. Also used as the confirm callback of the cancel
    /// popup.
    /// </summary>
    public void CancelExplore()
    {
        if (m_stateMachine.nextState == STATE_COLLECTING)
        {
            m_stateMachine.nextState = STATE_IDLE;
            m_startTime = Main.getTime();

            Main.GetInstance().citizenManager.StopCitizenJob(ec);
            m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_hire);
            Main.GetInstance().UpdateEntity(ec);
        }
    }

    /// <summary>
    /// Population counts current mercenaries plus the rewards of merc camps still collecting, and
    /// the cap comes from the first mercenary camp. Example: 10 present, 4 pending, reward 6, cap
    /// 20 gives 20 ≤ 20, so it is allowed. The Count &gt; 0 test comes before
    /// mercenaryCamps[0].GetLevel(), so short-circuiting keeps the index valid.
    /// </summary>
    public bool CanCollect()
    {
        IList<EntityController> mercenaryCamps =
            Main.GetInstance().tagQuery.Get(TagEnum.mercenary_camp);
        IList<EntityController> mercCamps = Main.GetInstance().tagQuery.Get(TagEnum.merc_camp);
        int currentPopulation = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation();
        int maxPopulation = 0;

        foreach (EntityController mercCamp in mercCamps)
        {
            if (mercCamp.IsCollecting())
            {
                currentPopulation += mercCamp.GetRewardAmount();
            }
        }

        if (mercenaryCamps.Count > 0)
        {
            maxPopulation = mercenaryCamps[0].GetMercenaryCap();
        }

        return (Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed())
            && (mercenaryCamps.Count > 0) && (currentPopulation + GetRewardAmount() <= maxPopulation)
            && (mercenaryCamps[0].GetLevel() > 0);
    }

    public GoodyCampHelperConfig Config()
    {
        return ec.c.goodyCampHelperConfig;
    }

    /// <summary>
    /// Records the spend using the gem total from before the subtraction, then deducts the cost. It
    /// only raises the flag; the collection completes on the next collecting tick.
    /// </summary>
    public void DoJobBuyThrough()
    {
        int gemsBefore = ec.pm.GetTotalStat(TagEnum.GEMS);
        Analytics.Platform.SpendEvent(
            "finish",
            "expansion_item",
            string.Empty,
            TagEnum.GEMS,
            ec.GetJobBuyThroughCost(),
            Tag.GetStringFromTag(ec.entityId),
            ec.GetLevel(),
            1,
            gemsBefore,
            0,
            null
        );
        ec.pm.SimSubtract(TagEnum.GEMS, ec.GetJobBuyThroughCost());
        m_buyThroughFlag = true;
        GlobalVars.localStatisticser.StatisticsCostAboutGemsToTime(ec.GetJobBuyThroughCost());
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(
            TagEnum.GEMS,
            ec.GetJobBuyThroughCost(),
            TagEnum.time
        );
    }

    /// <summary>
    /// Chooses icons by the pending state, not the current one. The idle and collecting blocks
    /// never both run, so reusing newData adds only one entry per call.
    /// </summary>
    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
    {
        ActionIconData newData = new ActionIconData();

        if (m_stateMachine.nextState == STATE_IDLE)
        {
            newData.id = "action_recruit";
            newData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_recruit");
            newData.citizensConsumed = NumCitizensConsumed();
            newData.icon = "recruit";
            newData.action = delegate {
                // Rechecks at click time, because population or citizens may have changed since
                // the icons were built.
                if (CanCollect())
                {
                    StartCollect();
                } else {
                    IList<EntityController> mercenaryCamps =
                        Main.GetInstance().tagQuery.Get(TagEnum.mercenary_camp);
                    IList<EntityController> mercCamps =
                        Main.GetInstance().tagQuery.Get(TagEnum.merc_camp);
                    int currentPopulation = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation();
                    int maxPopulation = 0;

                    foreach (EntityController mercCamp in mercCamps)
                    {
                        if (mercCamp.IsCollecting())
                        {
                            currentPopulation += mercCamp.GetRewardAmount();
                        }
                    }

                    if (mercenaryCamps.Count > 0)
                    {
                        maxPopulation = mercenaryCamps[0].GetMercenaryCap();
                    }

                    // Reports only the first failing condition, in this order: no camp, unfinished
                    // camp, no room, too few citizens.
                    if (mercenaryCamps.Count < 1)
                    {
                        // need a mercenary camp!
                        GlobalMessage.Add(
                            Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_mercs_build")
                        );
                    } else if (mercenaryCamps[0].GetLevel() < 1)
                    {
                        // need to finish mercenary camp!
                        GlobalMessage.Add(
                            Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_mercs_finished")
                        );
                    } else if (currentPopulation + GetRewardAmount() > maxPopulation)
                    {
                        // need space!
                        GlobalMessage.Add(
                            UIMarkup.errorColor +
                            Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_mercs_no_room")
                        );
                    } else if (Main.GetInstance().citizenManager.GetNumCitizensAvailable()
                                < NumCitizensConsumed())
                    {
                        // Reached only when the camp checks all pass and citizens are the sole
                        // shortfall.
                        Analytics.GetEvent<DialogEvent>().View(
                            "worker_finish_popup",
                            this.ec.name,
                            this.ec.GetLevel()
                        );
                        WinMgr.GetInstance().ShowWorkerFinishPopup(
                            Main.GetInstance().citizenManager.GetNumCitizensAvailable(),
                            NumCitizensConsumed());
                    }
                }
            };
            actionIconDataList.Add(newData);
        }

        if (m_stateMachine.nextState == STATE_COLLECTING)
        {
            newData.id = "action_finish";
            newData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish");
            newData.cost = ec.GetJobBuyThroughCost();
            newData.costType = TagEnum.GEMS;
            newData.icon = "finish";
            newData.action = delegate {
                // Checks affordability on the entity itself. If the player can't afford it, shows
                // the not-enough message.
                if (ec.CanBuyThrough())
                {
                    ec.DoBuyThrough();
                    Main.GetInstance().GameInput.DoUnselect();
                } else {
                    WinMgr.GetInstance().NotEnoughCrowns();
                }
            };
            actionIconDataList.Add(newData);
        }

        if (m_stateMachine.nextState == STATE_COLLECTING)
        {
            var cancel = new ActionIconData()
            {
                id = "action_cancel",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel"),
                icon = "cancel",
                action = delegate {
                    string titleText = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
                    string bodyText = Main.GetInstance().miscMessagesMgr.GetWithLoc(
                        "popup_mercs_recruit"
                    );
                    // Passes the remaining job time minus one second. CancelExplore runs on
                    // confirmation.
                    WinMgr.GetInstance().ShowYesNoPopup(
                        titleText,
                        bodyText,
                        true,
                        (float)ec.GetJobTimeLeft() - 1,
                        CancelExplore
                    );
                }
            };
            actionIconDataList.Add(cancel);
        }
    }

    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        foreach (DeltaConfig reward in Config().rewards)
        {
            string mercenaryName = TroopConfig.GetDisplayName(reward.tag, ec.GetNation());
            // Rounds up to whole army blocks. Example: an amount of 7 with a block size of 5 shows
            // 2.
            int unitCount =
                (int)Mathf.Ceil((float)reward.GetAmount() / (float)GlobalVars.MercArmyBlockSize);

            InfoBarData barData = new InfoBarData()
            {
                max = 1,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_recruit"),
                title = string.Format(
                    Main.GetInstance().miscMessagesMgr.GetWithLoc("action_mercs_army"),
                    unitCount,
                    mercenaryName
                ),
                spriteId = "icon_action_" + reward.tag
            };

            infoBarDataList.Add(barData);
        }
    }

    /// <summary>
    /// Indexes mercenaryCamps[0] directly and relies on a camp existing, which CanCollect checked
    /// when the job started. Each troop gets the friendly colour, joins the camp and takes it as
    /// home before the goody camp entity is deleted.
    /// </summary>
    public void FinishCollect()
    {
        Main.GetInstance().citizenManager.StopCitizenJob(ec);

        IList<EntityController> mercenaryCamps =
            Main.GetInstance().tagQuery.Get(TagEnum.mercenary_camp);
        EntityController mercCamp = mercenaryCamps[0];

        foreach (EntityController troop in m_myTroops)
        {
            troop.SetEntityColor(GlobalVars.GoodGuyColor);
            mercCamp.AddTroop(troop.entityId);
            mercCamp.AddTroopToCamp(troop);
            troop.SetTroopHome(mercCamp);
        }

        Main.GetInstance().UpdateEntity(mercCamp);
        Main.GetInstance().DeleteGameObject(ec);

        GlobalMessage.Add(
            String.Format(
                Main.GetInstance().miscMessagesMgr.GetWithLoc("goody_mercs_joined"),
                ec.GetDisplayName()
            )
        );

        Main.GetInstance().troopMgr.InvalidateRetrainMercenaries();
        QuestMgr.AddLifetimeStat(TagEnum.trade_mercenary_count, 1);
        QuestMgr.AddLifetimeStat(TagEnum.negotiate, 1);
    }

    /// <summary>
    /// Runs only at a peaceful home. Until cleanup, the spawned troops are forced back to the
    /// neutral colour and idle every tick.
    /// </summary>
    public void FixedUpdate()
    {
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            m_stateMachine.Tick();

            // Keep the troop colors safe
            if (m_stateMachine.nextState != STATE_CLEANING_UP)
            {
                foreach (EntityController troop in m_myTroops)
                {
                    var entity = troop;
                    if (entity.GetEntityColor() != GlobalVars.NeutralColor)
                    {
                        entity.SetEntityColor(GlobalVars.NeutralColor);
                    }

                    if (entity.display.GetLastAction() != TagEnum.idle)
                    {
                        entity.ChangeDisplayState(TagEnum.idle);
                    }
                }
            }
        }
    }

    public float GetCollectTime()
    {
        return Config().negotiateTime;
    }

    public float GetCooldownTime()
    {
        return 60f;
    }

    /// <summary>
    /// Fixed 60-second cooldown minus the time since m_startTime. Example: 15 s elapsed leaves 45.
    /// The result goes negative once the cooldown is over.
    /// </summary>
    public double GetCooldownTimeLeft()
    {
        return (double)GetCooldownTime() - (Main.getTime() - m_startTime);
    }

    public Bounds GetJobSite()
    {
        return ec.isobody.GetBounds();
    }

    /// <summary>
    /// Example: negotiateTime 30 with 12 s elapsed leaves 18. The value goes below zero after the
    /// deadline.
    /// </summary>
    public double GetJobTimeLeft()
    {
        return (double)GetCollectTime() - (Main.getTime() - m_startTime);
    }

    public string GetJobType()
    {
        return "TALKING";
    }

    /// <summary>
    /// Uses only the first reward's tag, or NULL if there are no rewards. ShowMercInfo displays
    /// that type.
    /// </summary>
    TagEnum GetMercType()
    {
        if (Config().rewards.Count > 0)
        {
            return Config().rewards[0].tag;
        }

        return TagEnum.NULL;
    }

    /// <summary>
    /// Sums each reward's per-unit mercenary cost at its current upgrade level times its amount.
    /// Example: cost 2 × 3 plus cost 5 × 1 gives 11.
    /// </summary>
    public int GetRewardAmount()
    {
        int population = 0;
        foreach (DeltaConfig config in Config().rewards)
        {
            population += TroopConfig.GetMercenaryCost(
                config.tag,
                TroopConfig.GetUpgradeLevel(config.tag)
            ) * config.GetAmount();
        }

        return population;
    }

    /// <summary>
    /// Only the pending state and start time are saved, the time as a string. LoadObject parses
    /// them back.
    /// </summary>
    public object GetSaveObject()
    {
        Dictionary<string, object> retVal = new Dictionary<string, object>();
        retVal["nextState"] = m_stateMachine.nextState;
        retVal["m_startTime"] = m_startTime.ToString();
        return retVal;
    }

    public void InitOnceOnCreateNew()
    {
        m_overlay = ec.GetOverlayComponent();

        m_stateMachine.register(STATE_IDLE);
        // Entering collecting shows the hire progress bar and its worker display.
        m_stateMachine.register(STATE_COLLECTING, StateMachine.ON_ENTER, () => {
            m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_hire);
            m_overlay.SetProgressBarWorkers(ec);
        });
        m_stateMachine.register(STATE_COLLECTING, StateMachine.ON_TICK, () => {
            // Finishes when the elapsed time reaches negotiateTime or a buy-through was flagged.
            // The flag is cleared so it cannot end a later collection.
            if (Main.getTime() - m_startTime >= GetCollectTime() ||
                m_buyThroughFlag == true)
            {
                if (m_buyThroughFlag == true)
                    m_buyThroughFlag = false;

                FinishCollect();
                m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_hire);
                m_stateMachine.nextState = STATE_CLEANING_UP;
            }
        });
        // Entering cleanup fades the camp out, and it is removed from the simulation only when the
        // fade callback fires.
        m_stateMachine.register(STATE_CLEANING_UP, StateMachine.ON_ENTER, () => {
            ec.display.FadeOut(() => {
                Main.GetInstance().RemoveFromSimulation(ec);
            });
        });
    }

    /// <summary>
    /// Uses nextState, so it returns true right after StartCollect, before the machine has ticked.
    /// </summary>
    public bool IsCollecting()
    {
        return m_stateMachine.nextState == STATE_COLLECTING;
    }

    /// <summary>
    /// Uses currentState, so it returns false only once the machine has actually entered
    /// collecting.
    /// </summary>
    public bool IsJobComplete()
    {
        return m_stateMachine.currentState != STATE_COLLECTING;
    }

    /// <summary>
    /// Expects the dictionary from GetSaveObject; a saved "empty" state is mapped to idle before
    /// the state is re-entered.
    /// </summary>
    public void LoadObject(object obj)
    {
        Dictionary<string, object> data = obj as Dictionary<string, object>;
        m_stateMachine.nextState = (string)data["nextState"];
        m_startTime = Double.Parse((string)data["m_startTime"]);

        if (m_stateMachine.nextState == "empty")
        {
            m_stateMachine.nextState = STATE_IDLE;
        }

        m_stateMachine.ReenterCurrentState();
    }

    public int NumCitizensConsumed()
    {
        return Config().numCitizens;
    }

    public void OnAddedToSimulation()
    {
        // The list is recreated on every add. Troops are spawned only at a peaceful home;
        // elsewhere it stays empty.
        m_myTroops = new List<EntityController>();

        if (Main.GetInstance().IsAtPeacefulHome())
        {
            foreach (DeltaConfig reward in Config().rewards)
            {
                TagEnum tag = reward.tag;
                var bounds = ec.isobody.GetBaseBounds();

                // Spawns one troop per unit of the reward amount, each at a random point inside
                // the camp's base bounds.
                for (int i = 0; i < reward.GetAmount(); i++)
                {
                    EntityController mercTroop =
                        GameObjectFactory.CreateEntityByConfig(tag, ec.pm);

                    Vector3 initialPos = Util.GetRandomInBounds(bounds);
                    mercTroop.ForcePosition(initialPos);

                    m_myTroops.Add(mercTroop);
                    Main.GetInstance().AddToSimulation(mercTroop);
                }
            }

            ec.display.changeState("default");
        }
    }

    /// <summary>
    /// After a world wake-up, a collection already in progress resumes its citizen job.
    /// </summary>
    public void OnNewWorldWakeup()
    {
        if (m_stateMachine.nextState == STATE_COLLECTING)
        {
            Main.GetInstance().citizenManager.ContinueCitizenJob(ec);
        }
    }

    /// <summary>
    /// Returns to idle at once without ending the citizen job. The overlay is checked for null
    /// because Reset may run before it exists.
    /// </summary>
    public void Reset()
    {
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;

        if (ec.GetOverlayComponent() != null)
        {
            ec.GetOverlayComponent().SetProgressBarActive(false, TagEnum.progress_bar_hire);
        }
    }

    public void ShowMercInfo()
    {
        WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(GetMercType()), 0, TagEnum.NULL);
    }

    /// <summary>
    /// Records the start time before switching state, because the collecting tick and the progress
    /// bar measure elapsed time from it.
    /// </summary>
    public void StartCollect()
    {
        Main.GetInstance().citizenManager.StartCitizenJob(ec);
        m_startTime = Main.getTime();
        m_stateMachine.nextState = STATE_COLLECTING;
        Main.GetInstance().troopMgr.InvalidateRetrainMercenaries();
        Main.GetInstance().UpdateEntity(ec);
    }

    public void Update()
    {
        // Runs only while collecting is the current state. Between StartCollect and the next tick,
        // the bar is not updated.
        if (m_stateMachine != null && m_stateMachine.currentState == STATE_COLLECTING)
        {
            UpdateProgressBar();
        }
    }

    void UpdateProgressBar()
    {
        // Despite its name, this holds the elapsed time.
        double timeLeft = Main.getTime() - m_startTime;
        double maxTime =
            (m_stateMachine.nextState == STATE_COLLECTING)
                ? GetCollectTime()
                : GetCooldownTime();

        // The text shows the remaining seconds, rounded, and the slider shows the elapsed fraction
        // capped at 1. Example: max 30 with 12 s elapsed gives "18" and 0.4. A zero maximum skips
        // the update and avoids dividing by zero.
        if (maxTime > 0)
        {
            m_overlay.UpdateProgressBarText(
                UIMarkup.GetTimeString(Math.Round(maxTime - timeLeft))
            );
            m_overlay.UpdateProgressBarSlider((float)(Math.Min(timeLeft, maxTime) / maxTime));
        }
    }
}
