/*
 * Runs the clear-debris job for one debris entity through a two-state machine, idle and clearing.
 * In the idle state, the clear action charges the configured cost, takes citizens and records a
 * start time. FixedUpdate ticks the machine only at the peaceful home, and the clearing tick calls
 * FinishClear once the clear time has passed. FinishClear grants XP, a possible gem reward and a
 * possible animal spawn, then removes the entity. Cancelling refunds half the cost, and buying
 * through with gems finishes at once. Only nextState and the start time are saved; LoadObject
 * restores them and re-enters the state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 109


/// <summary>
/// InitOnceOnCreateNew must run before any other member, because every member except Update uses
/// m_stateMachine without a null check.
/// </summary>
public class DebrisHelper : IHelper
{
    public DebrisHelper(EntityController ec)
    {
        this.ec = ec;
    }


    /// <summary>
    /// Code writes nextState and the machine's Tick moves it into currentState. Checks differ on
    /// purpose: IsBeingCleared reads nextState, while IsJobComplete and the clearing actions read
    /// currentState.
    /// </summary>
    StateMachine m_stateMachine;
    /// <summary>
    /// Value of Main.getTime() when clearing began. Elapsed time is measured against it, so it
    /// keeps counting while the machine is not ticked.
    /// </summary>
    double m_startTime;
    Overlay m_overlay;
    EntityController ec;

    static string STATE_IDLE     = "state_idle";
    static string STATE_CLEARING = "state_clearing";

    /// <summary>
    /// True only while the machine is actually in the clearing state and the player holds at least
    /// the gem cost that the entity controller reports.
    /// </summary>
    public bool CanBuyThrough() 
    {
        return m_stateMachine.currentState == STATE_CLEARING && ec.GetJobBuyThroughCost() <= ec.pm.GetTotalStat (TagEnum.GEMS);
    }

    /// <summary>
    /// Stops the citizen job and hides the bar before refunding half the discounted cost. For
    /// example, a charge of 201 refunds 100, because GetRefund uses integer division. The refund
    /// goes back in the cost's own resource type, and the entity is then updated and the player
    /// model saved.
    /// </summary>
    void CancelClear() {
        m_stateMachine.nextState = STATE_IDLE;
        Main.GetInstance().citizenManager.StopCitizenJob(ec);

        m_overlay.SetProgressBarActive (false);

        // Refund 50%
        var pair = GetRefund();
        int before = ec.pm.GetTotalStat(pair.Key);
        int maxAmount = ec.pm.GetTotalMaxStat(pair.Key);
        Analytics.Platform.SpendEvent("clear", "debris", string.Empty,pair.Key,-pair.Value,
                                                            Tag.GetStringFromTag(ec.entityId), ec.GetLevel(),-1, before,maxAmount, null);
        ec.pm.SimAdd (pair.Key, pair.Value);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(pair.Key, pair.Value, BgAnalysis.ChangeReason.CANCEL);

        Main.GetInstance().UpdateEntity(ec);
        Main.GetInstance().SavePlayerModel();
    }

    /// <summary>
    /// HasClearTech always returns true, so this depends only on free citizens and on the stored
    /// amount of the cost resource.
    /// </summary>
    bool CanClear() {
        return Main.GetInstance().citizenManager.GetNumCitizensAvailable() >= NumCitizensConsumed() &&
               ec.pm.GetTotalStat(GetCostType()) >= GetCostAmount() && HasClearTech();
    }

    public DebrisHelperConfig Config() {
        return ec.c.debrisHelperConfig;
    }

    /// <summary>
    /// One entry of crownRewardWeights is picked by Util.RandomRange, and its value is used
    /// directly as the gem amount. When TECH_CROWN_CHANCE is above zero and there are at least two
    /// entries, entry 0 is left out. With no entries, or a chosen value of zero, nothing is granted
    /// and nothing is saved.
    /// </summary>
    void CrownReward() {
        int amount = 0;
        int weightsCount = Config().crownRewardWeights.Count;
        int startingIndex = 0;
        if (Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_CROWN_CHANCE) > 0 && weightsCount > 1) {
            startingIndex = 1; // skip the chance to get nothing.
        }
        if (weightsCount > 0) {
            int idx = Util.RandomRange(startingIndex, weightsCount);
            amount = Config().crownRewardWeights[idx].Get(ref DebrisHelperConfig.amountCoefficients);
        }

        TagEnum resourceType = TagEnum.GEMS;
        if (amount > 0) {
            string txt = amount + UIMarkup.GetResourceTextIcon(resourceType);
            ec.AddBubbleText (txt);
            int before = ec.pm.GetTotalStat(resourceType);
            int maxAmount = ec.pm.GetTotalMaxStat(resourceType);
            Analytics.Platform.EarnEvent("clear","debris",string.Empty,
                                                            resourceType, amount, amount,0,
                                                            0, Tag.GetStringFromTag(ec.entityId),0,0,
                                                            1, before,maxAmount);
            ec.pm.SimAdd (resourceType, amount);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(resourceType, amount, BgAnalysis.ChangeReason.MAP_OUTPUT);
            Main.GetInstance().SavePlayerState();
        }
    }

    /// <summary>
    /// Finishes the job without charging anything, unlike DoJobBuyThrough.
    /// </summary>
    public void DoFreeBuyThrough() {
        FinishClear();
    }

    /// <summary>
    /// Charges the entity controller's gem buy-through cost and then finishes. It does not check
    /// the balance; callers check it through CanBuyThrough first.
    /// </summary>
    public void DoJobBuyThrough() {
        int before = ec.pm.GetTotalStat(TagEnum.GEMS);
        Analytics.Platform.SpendEvent("finish","expansion_item", string.Empty, TagEnum.GEMS, ec.GetJobBuyThroughCost(),
                                                             Tag.GetStringFromTag(ec.entityId),ec.GetLevel(),1, before, 0, null);
        ec.pm.SimSubtract (TagEnum.GEMS, ec.GetJobBuyThroughCost());
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, ec.GetJobBuyThroughCost(), TagEnum.time);
        FinishClear ();
    }

    /// <summary>
    /// Adds a clear icon while idle, and a finish icon plus a cancel icon while in the clearing
    /// state.
    /// </summary>
    public void FillActionIconDataList(List<ActionIconData> actionIconDataList) {
        if (m_stateMachine.currentState == STATE_IDLE) {
            ActionIconData aid = new ActionIconData ();
            aid.id = "action_clear";
            aid.title = Main.GetInstance ().miscMessagesMgr.GetWithLoc (aid.id);
            aid.cost = GetCostAmount ();
            aid.costType = GetCostType();
            aid.citizensConsumed = NumCitizensConsumed ();
            aid.icon = "clear";
            aid.action = () => { 
                if (CanClear ()) {
                    StartClear ();
                } else {
                    int missingAmount = GetCostAmount () - ec.pm.GetTotalStat (GetCostType ());
                    int numCitizensAvailable = Main.GetInstance ().citizenManager.GetNumCitizensAvailable ();
                    int citizensConsumed = NumCitizensConsumed ();
                    if (missingAmount > 0 && numCitizensAvailable < citizensConsumed) {
                        WinMgr.GetInstance ().ShowResourceBuyAndWorkerFinishPopup (citizensConsumed, missingAmount,
                            GetCostType (), string.Empty, ec.name, ec.GetLevel(), null);
                    } else if (missingAmount > 0) {
                        WinMgr.GetInstance ().ShowResourceBuyPopup (missingAmount, GetCostType (),
                            Tag.GetStringFromTag (ec.entityId), string.Empty, 0, null);
                    } else {
                        Analytics.GetEvent<DialogEvent>().View("worker_finish_popup",ec.name,ec.GetLevel());
                        WinMgr.GetInstance ().ShowWorkerFinishPopup (numCitizensAvailable, citizensConsumed, null);
                    }
                }
            };
            actionIconDataList.Add (aid);
        }

        if (m_stateMachine.currentState == STATE_CLEARING) {
            ActionIconData aid = new ActionIconData ();
            aid.id = "action_finish";
            aid.title = Main.GetInstance ().miscMessagesMgr.GetWithLoc (aid.id);
            aid.cost = ec.GetJobBuyThroughCost ();
            aid.costType = TagEnum.GEMS;
            aid.icon = "finish";
            aid.action = () => {
                if (ec.CanBuyThrough()) {
                    ec.DoBuyThrough();
                }
                else {
                    WinMgr.GetInstance().NotEnoughCrowns();
                }
            };

            ActionIconData aid2 = new ActionIconData ();
            aid2.id = "action_cancel";
            aid2.title = Main.GetInstance ().miscMessagesMgr.GetWithLoc (aid2.id);
            aid2.icon = "cancel";
            aid2.action = () => {
                string title = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("popup_cancel");
                var pair = GetRefund();
                string resourceAmount = NumericFormatter.ToDelimitedString(pair.Value);
                string resourceIcon = UIMarkup.GetResourceTextIcon(pair.Key);
                string body = string.Format ( Main.GetInstance ().miscMessagesMgr.GetWithLoc ("popup_debris_refund_half"), resourceAmount, resourceIcon);
                // The popup gets the remaining job time minus one. The guard stops a second
                // confirmation from refunding again, since CancelClear has already set nextState
                // to idle.
                WinMgr.GetInstance ().ShowYesNoPopup (title, body, true, (float)ec.GetJobTimeLeft() - 1, ()=>{
                    if(m_stateMachine.currentState == STATE_CLEARING && m_stateMachine.nextState != STATE_IDLE)
                        CancelClear ();
                });
            };

            actionIconDataList.Add (aid);
            actionIconDataList.Add (aid2);
        }
    }

    /// <summary>
    /// Effects are chosen by the tree tag and by footprint size, where a footprint of 2 or more
    /// counts as large. Rewards and the animal spawn run before the entity is removed, because the
    /// spawn copies this entity's position. RemoveFromSimulation comes before DeleteGameObject.
    /// </summary>
    void FinishClear() {
        if (ec.HasTag (TagEnum.tree)) {
            AudioMgr.Play (TagEnum.tree_debris_cleared);
            if (ec.GetFootprintSize () >= 2) {
                ParticleEffectsMgr.instance.Play (TagEnum.on_large_tree_clear, ec);
            } else {
                ParticleEffectsMgr.instance.Play (TagEnum.on_small_tree_clear, ec);
            }
        } else {
            AudioMgr.Play (TagEnum.rock_debris_cleared);
            if (ec.GetFootprintSize () >= 2) {
                ParticleEffectsMgr.instance.Play (TagEnum.on_large_rock_clear, ec);
            } else {
                ParticleEffectsMgr.instance.Play (TagEnum.on_small_rock_clear, ec);
            }
        }

        ec.pm.SimAdd (TagEnum.XP, Config().xpReward);
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.XP, Config().xpReward, BgAnalysis.GETRESON.NONE);
        if (Config().xpReward > 0) {
            string text = NumericFormatter.ToDelimitedString(Config().xpReward) + UIMarkup.xpIcon;
            ec.AddBubbleText(text);
        }

        // Crown reward.
        CrownReward();

        int chance = Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_DEBRIS_ANIMAL_CHANCE);
        // A chance of 25 means a roll from 1 to 100 succeeds on 1 through 25, so 25 of the 100
        // outcomes spawn an animal.
        if (chance > 0 && Util.RandomRangeInclusive(1, 100) <= chance) {
            EntityController huntable = GameObjectFactory.CreateEntityByConfig(GetRandomHuntable(), ec.pm);
            huntable.ForcePosition(ec.isobody.position);
            huntable.isobody.MarkPositionSafeForPersistence();
            Main.GetInstance().AddToSimulation(huntable);
            Main.GetInstance().InsertEntity(huntable);
        }

        Main.GetInstance().citizenManager.StopCitizenJob(ec);

        m_overlay.SetProgressBarActive (false);

        RailsMgr.Instance.OnFinishClear(1);

        // QUEST EVENT
        QuestMgr.AddLifetimeStat( TagEnum.clear_debris, 1 );

        Main.GetInstance().RemoveFromSimulation(ec);
        Main.GetInstance().DeleteGameObject(ec);
    }

    public void FixedUpdate() {
        if (Main.GetInstance ().IsAtPeacefulHome ()) {
            m_stateMachine.Tick ();
        }
    }

    /// <summary>
    /// Scales the configured time by the discount percentage. For example, 600 with a 20 discount
    /// gives 600 × 80 / 100 = 480.0.
    /// </summary>
    double GetClearTime() 
    {
        double discount = 100 - ec.pm.GetTotalStat (TagEnum.DEBRIS_COST_DISCOUNT);
        return (Config().clearTime*(discount))/100.0;
    }

    /// <summary>
    /// Integer arithmetic truncates the result. For example, 250 with a 20 discount gives 200, and
    /// 99 with a 50 discount gives 49.
    /// </summary>
    public int GetCostAmount() {
        int discount = 100 - ec.pm.GetTotalStat (TagEnum.DEBRIS_COST_DISCOUNT);
        return (Config().costAmount*discount)/100;
    }

    public TagEnum GetCostType() {
        return Config().costType;
    }

    public Bounds GetJobSite() {
        return ec.isobody.GetBounds ();
    }

    /// <summary>
    /// Becomes negative once the elapsed time passes the clear time, which can happen while ticks
    /// are paused away from home.
    /// </summary>
    public double GetJobTimeLeft() {
        double now = Main.getTime();

        double elapsed = now - m_startTime;
        double clearTime = GetClearTime ();
        double jobTimeLeft = clearTime-elapsed;
        return jobTimeLeft;
    }

    public string GetJobType() {
        return "CLEARING";
    }

    /// <summary>
    /// Fires after the remaining job time.
    /// </summary>
    public LocalNotification GetLocalNotification() {
        string title = string.Format (Main.GetInstance ().miscMessagesMgr.GetWithLoc ("notification_debris_body"), ec.GetDisplayName());
        string message = Main.GetInstance ().miscMessagesMgr.GetWithLoc ("notification_debris_title");
        return LocalNotificationFactory.Instance.CreateNotification(message, title, GetJobTimeLeft ());
    }

    /// <summary>
    /// Returns the configured cost without the discount that GetCostAmount applies.
    /// </summary>
    public int GetMarketCostAmount()
    {
        return Config().costAmount;
    }

    /// <summary>
    /// Builds a list in which each tag appears as many times as its weight, then picks one entry.
    /// Bears are left out unless the age is 3 or more. For example, weights deer 3 and bear 1 on a
    /// younger entity give [deer, deer, deer].
    /// </summary>
    TagEnum GetRandomHuntable() {
        List<TagEnum> availableHuntables = new List<TagEnum>();
        int index = 0;
        bool isAdult = ec.GetAge() >= 3;
        HuntableSpawnerHelperConfig huntableSpawner = Main.GetInstance().tagQuery.GetOne(TagEnum.huntableSpawner)
            .c.huntableSpawnerHelperConfig;
        foreach (FuzzedInt weight in huntableSpawner.huntableWeights) {
            if (huntableSpawner.huntableTags[index] != TagEnum.bear || isAdult) {
                for (int i = 0; i < weight.Get(ref HuntableSpawnerHelperConfig.huntableSpawnerCoefficients); i++) {
                    availableHuntables.Add(huntableSpawner.huntableTags[index]);
                }
            }
            index++;
        }
        int rand = Util.RandomRange(0, availableHuntables.Count);

        return availableHuntables[rand];
    }

    public KeyValuePair<TagEnum, int> GetRefund() {
        return new KeyValuePair<TagEnum, int>(GetCostType(), (GetCostAmount() / 2));
    }

    /// <summary>
    /// Saves nextState rather than currentState, so a clear that was started but not yet ticked
    /// still restores as clearing.
    /// </summary>
    public object GetSaveObject() {
        var modelDescription = new Dictionary<string, object>();
        modelDescription["nextState"] = m_stateMachine.nextState;
        modelDescription["m_startTime"] = m_startTime.ToString();
        return modelDescription;
    }

    bool HasClearTech() {
        return true;
    }

    /// <summary>
    /// Gives a notification only after the initial FTUE stat reaches 1 and a clear is pending or
    /// running.
    /// </summary>
    public bool HasLocalNotification() {
        if ( Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) < 1 ) {
            return false;
        }
        return IsBeingCleared();
    }

    public void InitOnceOnCreateNew() {
        m_stateMachine = new StateMachine();
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        m_overlay = ec.GetOverlayComponent ();
        m_stateMachine.register(STATE_IDLE);
        m_stateMachine.register(STATE_CLEARING, StateMachine.ON_ENTER, () => {
            m_overlay.SetProgressBarActive (true);
            m_overlay.SetProgressBarWorkers(ec);
            m_overlay.SetProgressBarIcon("clear", "isSpriteSmall");
        });
        m_stateMachine.register(STATE_CLEARING, StateMachine.ON_TICK, () => {
            if(Main.getTime() - m_startTime >= GetClearTime())
                FinishClear();
        });
    }

    public bool IsBeingCleared() {
        return m_stateMachine.nextState == STATE_CLEARING;
    }

    public bool IsJobComplete() {
        return m_stateMachine.currentState != STATE_CLEARING;
    }

    /// <summary>
    /// A saved next state of "empty" is mapped to idle. ReenterCurrentState then applies the
    /// restored state, which lets the clearing ON_ENTER show the progress bar again.
    /// </summary>
    public void LoadObject(object obj) {
        var modelDescription = obj as Dictionary<string, object>;
        m_startTime = Double.Parse((string) modelDescription["m_startTime"]);
        m_stateMachine.nextState = (string) modelDescription["nextState"];
        if (m_stateMachine.nextState == "empty") {
            m_stateMachine.nextState = STATE_IDLE;
        }
        m_stateMachine.ReenterCurrentState ();
    }

    public int NumCitizensConsumed() {
        return Config().numCitizens;
    }

    public void OnAddedToSimulation() {
        ec.display.changeState ("default", false, true);
    }

    /// <summary>
    /// Resumes the citizen job for a clear that was saved in progress, but only at the peaceful
    /// home.
    /// </summary>
    public void OnNewWorldWakeup() {
        if (Main.GetInstance ().IsAtPeacefulHome () && m_stateMachine.nextState == STATE_CLEARING) {
            Main.GetInstance ().citizenManager.ContinueCitizenJob (ec); 
        }
    }

    /// <summary>
    /// Only resets the states; it does not refund, stop citizens or hide the progress bar.
    /// </summary>
    public void Reset() {
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
    }

    /// <summary>
    /// Charges the discounted cost and records the start time. It then sets nextState, so the bar
    /// appears only on the next Tick through ON_ENTER. The player state is saved afterward.
    /// </summary>
    void StartClear() {
        int before = ec.pm.GetTotalStat( GetCostType() );
        int maxAmount = ec.pm.GetTotalMaxStat(GetCostType() );
        Analytics.Platform.SpendEvent("clear","debris",string.Empty,
                                                             GetCostType(),GetCostAmount(),
                                                             Tag.GetStringFromTag(ec.entityId),ec.GetLevel(),1, before,maxAmount, null);
        ec.pm.SimSubtract (GetCostType(), GetCostAmount());
        BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(GetCostType(), GetCostAmount(), BgAnalysis.ChangeReason.MAP_CONSUME);

        m_startTime = Main.getTime();
        m_stateMachine.nextState = STATE_CLEARING;
        Main.GetInstance().citizenManager.StartCitizenJob(ec);

        Main.GetInstance().UpdateEntity(ec);
        Main.GetInstance().SavePlayerState();
    }

    public void Update() {
        if (m_stateMachine != null && m_stateMachine.currentState == STATE_CLEARING) {
            UpdateProgressBar ();
        }
    }

    /// <summary>
    /// The slider fraction is capped at 1 by Math.Min. For example, 120 elapsed of 480 gives 0.25
    /// with 360 shown as the time left.
    /// </summary>
    void UpdateProgressBar() {

        double elapsed = Main.getTime() - m_startTime;
        double clearTime = GetClearTime ();
        m_overlay.UpdateProgressBarSlider ((float)(Math.Min (elapsed, clearTime) / clearTime));
        m_overlay.UpdateProgressBarText (UIMarkup.GetTimeString(Math.Round(clearTime -elapsed)));
    }
}
