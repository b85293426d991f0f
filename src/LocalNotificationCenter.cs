/*
 * Turns pending game timers into device notifications. ScheduleLocalNotifications is the entry
 * point and runs ten private schedulers in a fixed order. Each scheduler either queries entities
 * by tag through Main.GetInstance().tagQuery or asks a manager for a ready-made LocalNotification.
 * It filters them by time left or fire date and hands the survivors to
 * LocalNotificationService.Instance.ScheduleNotification. Some schedulers also report finish times
 * to AddWidgetTimer. The class is a lazily created singleton with a private constructor, and each
 * method defers entirely to its static hotfix delegate when that delegate is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationCenter
{
    /// <summary>
    /// Created on the first read of Instance, without any locking.
    /// </summary>
    private static LocalNotificationCenter s_instance;

    public static LocalNotificationCenter Instance
    {
        get
        {
            if (__Hitfix0_get_Instance != null) { return __Hitfix0_get_Instance(); }
            if (s_instance == null)
            {
                s_instance = new LocalNotificationCenter();
            }
            return s_instance;
        }
    }

    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate1459 __Hitfix0_AddWidgetTimer;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ClearWidgetTimers;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitializeWidgetNotificationDictionary;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InvalidateLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RegisterWidgetTimers;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleCaravanCapLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleCitizenLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleClearingLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleCTWNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleEventSystemNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleFarmCapLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleOilWellCapLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SchedulePeaceTreatyLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleTroopFactoryLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ScheduleUpgradeLocalNotifications;
    static XLua.__Gen_Hotfix_Delegate1460 __Hitfix0_get_Instance;
    /// <summary>
    /// Private, so instances only come through Instance.
    /// </summary>
    private LocalNotificationCenter()
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    /// <summary>
    /// With no hotfix installed, this and the other widget entry points with empty bodies do
    /// nothing.
    /// </summary>
    public void AddWidgetTimer(TagEnum key, System.DateTime finishTime, string name = "", bool initialBuild = false)
    {
        if (__Hitfix0_AddWidgetTimer != null) { __Hitfix0_AddWidgetTimer(this, key, finishTime, name, initialBuild); return; }
    }

    public void ClearWidgetTimers()
    {
        if (__Hitfix0_ClearWidgetTimers != null) { __Hitfix0_ClearWidgetTimers(this); return; }
    }

    private void InitializeWidgetNotificationDictionary()
    {
        if (__Hitfix0_InitializeWidgetNotificationDictionary != null) { __Hitfix0_InitializeWidgetNotificationDictionary(this); return; }
    }

    public void InvalidateLocalNotifications()
    {
        if (__Hitfix0_InvalidateLocalNotifications != null) { __Hitfix0_InvalidateLocalNotifications(this); return; }
    }

    public void RegisterWidgetTimers()
    {
        if (__Hitfix0_RegisterWidgetTimers != null) { __Hitfix0_RegisterWidgetTimers(this); return; }
    }

    /// <summary>
    /// Schedules a single notification: the one from the caravan that will take longest to reach
    /// its gold cap, among caravans not already past it.
    /// </summary>
    private void ScheduleCaravanCapLocalNotifications()
    {
        if (__Hitfix0_ScheduleCaravanCapLocalNotifications != null) { __Hitfix0_ScheduleCaravanCapLocalNotifications(this); return; }
        double longestTimeUntilCap = 0.0;
        LocalNotification localNotification = null;
        List<EntityController> caravans = Main.GetInstance().tagQuery.Get(TagEnum.caravan);
        foreach (EntityController caravan in caravans)
        {
            // A caravan whose stored gold equals its cap still counts, because the test is <=.
            if (caravan.GetGoldAvailableInGenerator() <= caravan.GetGeneratorGoldCap())
            {
                double timeUntilCap = caravan.GetTimeUntilCap();
                // With >=, a time of 0 can win and ties go to the later caravan. For example,
                // times 100, 300 and 300 pick the third. The farm and oil-well versions use >
                // instead.
                if (timeUntilCap >= longestTimeUntilCap)
                {
                    longestTimeUntilCap = timeUntilCap;
                    localNotification = caravan.GetGoldCapNotification();
                }
            }
        }
        if (localNotification != null)
        {
            LocalNotificationService.Instance.ScheduleNotification(localNotification);
        }
    }

    /// <summary>
    /// The citizen and citizen_f lists are merged into a copy, so the query's own lists stay as
    /// they are.
    /// </summary>
    private void ScheduleCitizenLocalNotifications()
    {
        if (__Hitfix0_ScheduleCitizenLocalNotifications != null) { __Hitfix0_ScheduleCitizenLocalNotifications(this); return; }
        List<EntityController> citizens = new List<EntityController>(Main.GetInstance().tagQuery.Get(TagEnum.citizen));
        citizens.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.citizen_f));
        EntityController lastCitizen = null;
        // Keeps the citizen with the most job time left; on a tie, the first one seen stays.
        foreach (EntityController citizen in citizens)
        {
            if (lastCitizen == null || citizen.GetJobTimeLeft() > lastCitizen.GetJobTimeLeft())
            {
                lastCitizen = citizen;
            }
        }
        if (lastCitizen != null)
        {
            LocalNotification citizenLocalNotification = lastCitizen.GetCitizenLocalNotification();
            if (citizenLocalNotification != null)
            {
                // The fire date is pushed one hour past the citizen's own, so 10:00 becomes 11:00.
                citizenLocalNotification.fireDate = citizenLocalNotification.fireDate.AddMinutes(60.0);
                LocalNotificationService.Instance.ScheduleNotification(citizenLocalNotification);
            }
        }
    }

    /// <summary>
    /// Each expansion currently being cleared gets its own notification, unlike the cap schedulers,
    /// which pick only one.
    /// </summary>
    private void ScheduleClearingLocalNotifications()
    {
        if (__Hitfix0_ScheduleClearingLocalNotifications != null) { __Hitfix0_ScheduleClearingLocalNotifications(this); return; }
        List<EntityController> expansions = Main.GetInstance().tagQuery.Get(TagEnum.expansion);
        foreach (EntityController expansion in expansions)
        {
            if (expansion.IsBeingCleared())
            {
                LocalNotification clearingLocalNotification = expansion.GetClearingLocalNotification();
                // Clearings with less than 3600 left by GetJobTimeLeft are skipped.
                if (clearingLocalNotification != null && expansion.GetJobTimeLeft() >= 3600.0)
                {
                    LocalNotificationService.Instance.ScheduleNotification(clearingLocalNotification);
                }
            }
        }
    }

    private void ScheduleCTWNotifications()
    {
        if (__Hitfix0_ScheduleCTWNotifications != null) { __Hitfix0_ScheduleCTWNotifications(this); return; }
        // Skipped when CTW events are off or one is already active.
        if (GlobalVars.CTW_EVENTS_ENABLED && !GlobalVars.CTW_EVENT_ACTIVE)
        {
            CTWEventMgr cTWEventMgr = Main.GetInstance().campaignMgr.GetCTWEventMgr();
            // Also skipped when there is no CTW manager or when the player fails its age check.
            if (cTWEventMgr != null && cTWEventMgr.DoesPlayerMeetAgeRequirement(Main.GetInstance().pm))
            {
                LocalNotification cTWNotification = cTWEventMgr.GetCTWNotification();
                // The current time as a DateTime, Main.getTime() seconds after Main.epochStart;
                // only fire dates later than this are scheduled.
                System.DateTime date = Main.epochStart.AddSeconds(Main.getTime());
                if (cTWNotification != null && cTWNotification.fireDate > date)
                {
                    LocalNotificationService.Instance.ScheduleNotification(cTWNotification);
                }
            }
        }
    }

    private void ScheduleEventSystemNotifications()
    {
        if (__Hitfix0_ScheduleEventSystemNotifications != null) { __Hitfix0_ScheduleEventSystemNotifications(this); return; }
        // Runs only when the event system is on, both hashes are something other than "0", and the
        // event window is ready. Each of the four notifications below is scheduled only if its
        // fire date is later than now, with now taken from Main.getUnwarpedTime() rather than
        // Main.getTime().
        if (GlobalVars.EventSystemEnabled && GlobalVars.EventSystemHash != "0" && GlobalVars.EventDetailHash != "0" && WinMgr.GetInstance().IsEventWinReady())
        {
            LocalNotification eventStartNotification = QuestMgr.instance.GetEventStartNotification();
            if (eventStartNotification != null && eventStartNotification.fireDate > Main.epochStart.AddSeconds(Main.getUnwarpedTime()))
            {
                LocalNotificationService.Instance.ScheduleNotification(eventStartNotification);
            }
            eventStartNotification = QuestMgr.instance.GetEventProgressNotification();
            // Picks the quest for the next stage: event_main's amount plus one, clamped to 1..5.
            // So an amount of 2 gives "event_quest3" and an amount of 7 gives "event_quest5". Both
            // GetEventQuest results are used before any null check, so both quests must exist
            // whenever this branch runs.
            Quest eventQuest = QuestMgr.instance.GetEventQuest(Tag.GetTagFromString("event_quest" + Mathf.Clamp(QuestMgr.instance.GetEventQuest(TagEnum.event_main).GetCurrentAmount() + 1, 1, 5)));
            // The progress reminder also needs that quest unfinished and at least 15% done,
            // truncated to an int. A goal of 200 needs 30, and a goal of 10 needs 1.
            if (eventStartNotification != null && eventStartNotification.fireDate > Main.epochStart.AddSeconds(Main.getUnwarpedTime()) && !eventQuest.IsComplete() && eventQuest.GetCurrentAmount() >= (int)(eventQuest.GetAppropriateGoalAmount() * 0.15f))
            {
                LocalNotificationService.Instance.ScheduleNotification(eventStartNotification);
            }
            // The same variable is reused for the end and pre-reward-end notifications.
            eventStartNotification = QuestMgr.instance.GetEventEndNotification();
            if (eventStartNotification != null && eventStartNotification.fireDate > Main.epochStart.AddSeconds(Main.getUnwarpedTime()))
            {
                LocalNotificationService.Instance.ScheduleNotification(eventStartNotification);
            }
            eventStartNotification = QuestMgr.instance.GetEventPreRewardEndNotification();
            if (eventStartNotification != null && eventStartNotification.fireDate > Main.epochStart.AddSeconds(Main.getUnwarpedTime()))
            {
                LocalNotificationService.Instance.ScheduleNotification(eventStartNotification);
            }
        }
    }

    /// <summary>
    /// Same selection as the caravan version, applied to food_mine entities. Because it uses a
    /// strict &gt;, a time of 0 never wins and the first of equal times is kept.
    /// </summary>
    private void ScheduleFarmCapLocalNotifications()
    {
        if (__Hitfix0_ScheduleFarmCapLocalNotifications != null) { __Hitfix0_ScheduleFarmCapLocalNotifications(this); return; }
        double longestTimeUntilCap = 0.0;
        LocalNotification localNotification = null;
        List<EntityController> farms = Main.GetInstance().tagQuery.Get(TagEnum.food_mine);
        foreach (EntityController farm in farms)
        {
            if (farm.GetFoodAvailableInGenerator() <= farm.GetGeneratorFoodCap())
            {
                double timeUntilCap = farm.GetTimeUntilCap();
                if (timeUntilCap > longestTimeUntilCap)
                {
                    longestTimeUntilCap = timeUntilCap;
                    localNotification = farm.GetFarmCapNotification();
                }
            }
        }
        if (localNotification != null)
        {
            LocalNotificationService.Instance.ScheduleNotification(localNotification);
        }
    }

    /// <summary>
    /// No scheduler reads another's result. The upgrade, troop-factory and peace-treaty steps are
    /// the ones that also call AddWidgetTimer.
    /// </summary>
    public void ScheduleLocalNotifications()
    {
        if (__Hitfix0_ScheduleLocalNotifications != null) { __Hitfix0_ScheduleLocalNotifications(this); return; }
        ScheduleUpgradeLocalNotifications();
        ScheduleTroopFactoryLocalNotifications();
        ScheduleCitizenLocalNotifications();
        ScheduleClearingLocalNotifications();
        ScheduleFarmCapLocalNotifications();
        ScheduleOilWellCapLocalNotifications();
        ScheduleCaravanCapLocalNotifications();
        SchedulePeaceTreatyLocalNotifications();
        ScheduleCTWNotifications();
        ScheduleEventSystemNotifications();
    }

    /// <summary>
    /// Oil-well counterpart of the farm scheduler, with the same strict comparison.
    /// </summary>
    private void ScheduleOilWellCapLocalNotifications()
    {
        if (__Hitfix0_ScheduleOilWellCapLocalNotifications != null) { __Hitfix0_ScheduleOilWellCapLocalNotifications(this); return; }
        double longestTimeUntilCap = 0.0;
        LocalNotification localNotification = null;
        List<EntityController> oilWells = Main.GetInstance().tagQuery.Get(TagEnum.oil_mine);
        foreach (EntityController oilWell in oilWells)
        {
            if (oilWell.GetOilAvailableInGenerator() <= oilWell.GetGeneratorOilCap())
            {
                double timeUntilCap = oilWell.GetTimeUntilCap();
                if (timeUntilCap > longestTimeUntilCap)
                {
                    longestTimeUntilCap = timeUntilCap;
                    localNotification = oilWell.GetOilWellCapNotification();
                }
            }
        }
        if (localNotification != null)
        {
            LocalNotificationService.Instance.ScheduleNotification(localNotification);
        }
    }

    /// <summary>
    /// Skipped when the player has no status model.
    /// </summary>
    private void SchedulePeaceTreatyLocalNotifications()
    {
        if (__Hitfix0_SchedulePeaceTreatyLocalNotifications != null) { __Hitfix0_SchedulePeaceTreatyLocalNotifications(this); return; }
        PlayerStatusModel playerStatusModel = Main.GetInstance().player.GetPlayerStatusModel();
        if (playerStatusModel != null)
        {
            LocalNotification peaceTreatyLocalNotification = playerStatusModel.GetPeaceTreatyLocalNotification();
            if (peaceTreatyLocalNotification != null)
            {
                LocalNotificationService.Instance.ScheduleNotification(peaceTreatyLocalNotification);
                // The shield widget timer is set 15 minutes after the notification's fire date, so
                // 12:00 gives 12:15.
                AddWidgetTimer(TagEnum.notif_shield, peaceTreatyLocalNotification.fireDate.AddMinutes(15.0));
            }
        }
    }

    /// <summary>
    /// Registers only a widget timer, under notif_troops, for the factory whose notification fires
    /// last; factories without a notification are ignored.
    /// </summary>
    private void ScheduleTroopFactoryLocalNotifications()
    {
        if (__Hitfix0_ScheduleTroopFactoryLocalNotifications != null) { __Hitfix0_ScheduleTroopFactoryLocalNotifications(this); return; }
        LocalNotification localNotification = null;
        List<EntityController> troopFactories = Main.GetInstance().tagQuery.Get(TagEnum.troop_factory);
        if (troopFactories != null)
        {
            foreach (EntityController troopFactory in troopFactories)
            {
                LocalNotification troopFactoryLocalNotification = troopFactory.GetTroopFactoryLocalNotification();
                if (troopFactoryLocalNotification != null)
                {
                    if (localNotification == null)
                    {
                        localNotification = troopFactoryLocalNotification;
                    }
                    else if (troopFactoryLocalNotification.fireDate > localNotification.fireDate)
                    {
                        localNotification = troopFactoryLocalNotification;
                    }
                }
            }
            if (localNotification != null)
            {
                AddWidgetTimer(TagEnum.notif_troops, localNotification.fireDate);
            }
        }
    }

    /// <summary>
    /// Covers buildings, traps, alliance gates and roads. Each upgrade's finish time goes to
    /// AddWidgetTimer, with level 0 flagged as an initial build.
    /// </summary>
    private void ScheduleUpgradeLocalNotifications()
    {
        if (__Hitfix0_ScheduleUpgradeLocalNotifications != null) { __Hitfix0_ScheduleUpgradeLocalNotifications(this); return; }
        // Upgrades with less than this left by GetJobTimeLeft get no notification.
        int minSecondsLeft = 3600;
        List<EntityController> buildings = Main.GetInstance().tagQuery.Get(TagEnum.building);
        foreach (EntityController building in buildings)
        {
            LocalNotification upgradeLocalNotification = building.GetUpgradeLocalNotification();
            // For buildings, the widget timer is added for every upgrade that has a notification,
            // even one shorter than minSecondsLeft; only the notification waits on the threshold.
            if (upgradeLocalNotification != null && building.IsUpgrading())
            {
                AddWidgetTimer(building.entityId, upgradeLocalNotification.fireDate, building.GetDisplayName(), building.GetLevel() == 0);
                if (building.GetJobTimeLeft() >= minSecondsLeft)
                {
                    LocalNotificationService.Instance.ScheduleNotification(upgradeLocalNotification);
                }
            }
        }
        List<EntityController> traps = Main.GetInstance().tagQuery.Get(TagEnum.trap);
        foreach (EntityController trap in traps)
        {
            // For traps, and for gates below, the threshold gates both the widget timer and the
            // notification.
            if (trap.IsUpgrading() && trap.GetJobTimeLeft() >= minSecondsLeft)
            {
                LocalNotification trapNotification = trap.GetUpgradeLocalNotification();
                if (trapNotification != null)
                {
                    AddWidgetTimer(trap.entityId, trapNotification.fireDate, trap.GetDisplayName(), trap.GetLevel() == 0);
                    LocalNotificationService.Instance.ScheduleNotification(trapNotification);
                }
            }
        }
        List<EntityController> gates = Main.GetInstance().tagQuery.Get(TagEnum.alliance_gate);
        foreach (EntityController gate in gates)
        {
            if (gate.IsUpgrading() && gate.GetJobTimeLeft() >= minSecondsLeft)
            {
                LocalNotification gateNotification = gate.GetUpgradeLocalNotification();
                if (gateNotification != null)
                {
                    AddWidgetTimer(gate.entityId, gateNotification.fireDate, gate.GetDisplayName(), gate.GetLevel() == 0);
                    LocalNotificationService.Instance.ScheduleNotification(gateNotification);
                }
            }
        }
        IList<EntityController> roads = Main.GetInstance().tagQuery.Get(TagEnum.road);
        // The first road stands for the whole network. With no roads, or with no network upgrade,
        // the road pass is skipped and the method ends.
        if (roads.Count <= 0 || !roads[0].IsRoadNetworkUpgrading())
        {
            return;
        }
        foreach (EntityController road in roads)
        {
            if (road.GetJobTimeLeft() < minSecondsLeft)
            {
                continue;
            }
            // The notification and timer come from the road that GetUpgradingRoad returns, not
            // from the road being iterated.
            EntityController upgradingRoad = road.GetUpgradingRoad();
            if (upgradingRoad != null)
            {
                LocalNotification roadNotification = upgradingRoad.GetUpgradeLocalNotification();
                if (roadNotification != null)
                {
                    AddWidgetTimer(upgradingRoad.entityId, roadNotification.fireDate, upgradingRoad.GetDisplayName(), upgradingRoad.GetLevel() == 0);
                    LocalNotificationService.Instance.ScheduleNotification(roadNotification);
                }
            }
        }
    }
}
