/*
 * Runs a caravan entity as a string-keyed state machine. In idle it picks a random building,
 * either one reached by road from the caravan's footprint or a fallback road, market or town hall.
 * It paths there, walks, waits WORK_TIME seconds in working and then goes idle again. DropLoot
 * spawns a loot entity once and switches the caravan to flee toward the town hall, where it hides
 * in combat idle. Handlers only write nextState, and FixedUpdate ticks the machine before moving
 * along waypoints. InitOnceOnCreateNew must run before FixedUpdate or Reset, because it builds the
 * state machine, waypointer and target selector.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[Hotfix]
public class CaravanHelper : IHelper
{
    /// <summary>
    /// Seconds spent in the working state. OnWorkingTick adds fixedDeltaTime and needs to exceed
    /// this value, so a 0.02 s step takes about 250 ticks.
    /// </summary>
    [BlackList]
    public static float WORK_TIME = 5f;

    /// <summary>
    /// Fixed walking speed used only while fleeing, in place of the body's own speed.
    /// </summary>
    private const float FLEE_SPEED = 2.75f;


    /// <summary>
    /// State keys are compared with == against currentState and nextState, and are also the keys
    /// the handlers are registered under.
    /// </summary>
    public static string STATE_IDLE = "state_idle";
    public static string STATE_MOVING = "state_moving";
    public static string STATE_WORKING = "state_working";
    public static string STATE_COMBAT_IDLE = "state_combat_idle";
    public static string STATE_COMBAT_FLEE = "state_combat_flee";
    public static string STATE_UPGRADING = "state_upgrading";

    private EntityController ec;

    private WaypointHelper m_waypointer;
    private HomeUnitTargetSelector m_targetSelector;
    private StateMachine m_stateMachine;
    private EntityController m_target;
    private float m_timeWorking;
    private Vector3 m_targetLoc;
    /// <summary>
    /// Set by Select and cleared by Unselect; while set, FixedUpdate does not advance the waypoints
    /// in the moving state.
    /// </summary>
    private bool m_isSelecetd;
    /// <summary>
    /// Set by OnMoveComplete when placement at the new spot is not allowed, which stops normal
    /// walking. Select clears it.
    /// </summary>
    private bool m_isInBadLocation;
    /// <summary>
    /// Makes DropLoot act once between Resets, and makes GetAvailableBattleResources report zero
    /// gold afterwards.
    /// </summary>
    private bool m_lootDropped;

    public CaravanHelper(EntityController ec)
    {
        this.ec = ec;
    }

    /// <summary>
    /// Only idle, moving, working and flee have tick handlers; combat idle and upgrading act only
    /// on entry. nextState starts as idle so the first Tick can run OnIdleEnter.
    /// </summary>
    public void InitOnceOnCreateNew()
    {
        m_stateMachine = new StateMachine();
        m_stateMachine.nextState = STATE_IDLE;

        m_waypointer = new WaypointHelper(ec);
        m_targetSelector = new HomeUnitTargetSelector(ec);

        m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, OnIdleEnter);

        m_stateMachine.register(STATE_MOVING, StateMachine.ON_ENTER, OnMovingEnter);
        m_stateMachine.register(STATE_MOVING, StateMachine.ON_TICK, OnMovingTick);

        m_stateMachine.register(STATE_WORKING, StateMachine.ON_ENTER, OnWorkingEnter);
        m_stateMachine.register(STATE_WORKING, StateMachine.ON_TICK, OnWorkingTick);

        m_stateMachine.register(STATE_COMBAT_FLEE, StateMachine.ON_ENTER, OnCombatFleeEnter);
        m_stateMachine.register(STATE_COMBAT_FLEE, StateMachine.ON_TICK, OnCombatFleeTick);

        m_stateMachine.register(STATE_COMBAT_IDLE, StateMachine.ON_ENTER, OnCombaIdleEnter);

        m_stateMachine.register(STATE_UPGRADING, StateMachine.ON_ENTER, OnUpgradingEnter);
    }

    public bool IsUpgradable()
    {
        return false;
    }

    public void OnMoveComplete()
    {
        // When placement is allowed and the caravan was moving or working, it restarts at idle so
        // a new route is chosen from the new spot. When it is not allowed, the flag freezes
        // walking.
        m_isInBadLocation = !Util.BuildingPlacementAllowed(ec, null);
        if (!m_isInBadLocation)
        {
            if (m_stateMachine.currentState == STATE_MOVING || m_stateMachine.currentState == STATE_WORKING)
            {
                m_stateMachine.nextState = STATE_IDLE;
            }
        }
    }

    public void FixedUpdate()
    {
        // Ticking first lets a transition made this step decide whether the waypoint update below
        // runs.
        m_stateMachine.Tick();
        if (m_stateMachine.currentState == STATE_MOVING && !m_isSelecetd && !m_isInBadLocation)
        {
            m_waypointer.Update(ec, ec.isobody.speed);
            ChangeDisplayState(TagEnum.walk);
        }
        // Fleeing moves even when the caravan is selected or in a bad location.
        if (m_stateMachine.currentState == STATE_COMBAT_FLEE)
        {
            m_waypointer.Update(ec, FLEE_SPEED);
            ChangeDisplayState(TagEnum.walk);
        }
        // Queues upgrading only when it is neither current nor pending. The next check withdraws a
        // pending upgrading request if the upgrade has already stopped.
        if (ec.IsUpgrading() && m_stateMachine.currentState != STATE_UPGRADING && m_stateMachine.nextState != STATE_UPGRADING)
        {
            m_stateMachine.nextState = STATE_UPGRADING;
        }
        if (m_stateMachine.nextState == STATE_UPGRADING && !ec.IsUpgrading())
        {
            m_stateMachine.nextState = STATE_IDLE;
        }
    }

    /// <summary>
    /// Returns null if loot was already dropped or the caravan is upgrading. Otherwise it starts
    /// the flee, spawns the loot on a vacant spot next to the caravan (or on its own position),
    /// adds it to the simulation and builds it instantly. InitLoot then copies the caravan's health
    /// and gold into it.
    /// </summary>
    public EntityController DropLoot()
    {
        if (m_lootDropped)
        {
            return null;
        }

        if (ec.IsUpgrading())
        {
            return null;
        }

        m_stateMachine.nextState = STATE_COMBAT_FLEE;

        EntityController loot = GameObjectFactory.CreateEntityByConfig(TagEnum.caravan_loot, ec.pm);
        Vector3 pos;
        if (Util.FindVacantAroundForBattle(ec, out pos))
        {
            loot.isobody.position = pos;
        }
        else
        {
            loot.isobody.position = ec.isobody.position;
        }

        Main.GetInstance().AddToSimulation(loot);
        Main.GetInstance().m_world.StartObjectBuilding(loot);
        Main.GetInstance().m_world.CompleteObjectBuilding(loot);

        loot.InitLoot(ec);
        m_lootDropped = true;

        return loot;
    }

    /// <summary>
    /// Clears the old waypoints, then requests a search whose callback appends the path waypoints
    /// and gates. If the callback throws, the error is logged and whatever waypoints were already
    /// added stay in place.
    /// </summary>
    private void FindPath(Vector3 from, Vector3 to)
    {
        m_waypointer.ClearWaypoints();
        // A peaceful home uses the normal search, and everything else uses the battle search.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            m_targetSelector.Search(from, to, (result) => 
            {
                try
                {
                    m_waypointer.AddAllWaypointsForPath(result.path);
                    ec.AddGatesForPath(result.gatesOnPath);
                }
                catch (System.Exception e)
                {
                    DBG.Log(e.Message, DBG.LogSeverity.ERROR);
                }
            }, true);
        }
        else
        {
            m_targetSelector.SearchForBattle(from, to, (result) =>
            {
                try
                {
                    m_waypointer.AddAllWaypointsForPath(result.path);
                    ec.AddGatesForPath(result.gatesOnPath);
                }
                catch (System.Exception e)
                {
                    DBG.Log(e.Message, DBG.LogSeverity.ERROR);
                }
            }, true);
        }
    }

    /// <summary>
    /// Teleports the caravan onto the edge of a random road's bounds. With no roads, the pool
    /// becomes every market plus the town hall, so two markets give three candidates.
    /// </summary>
    public void OnNewWorldWakeup()
    {
        if (!ec.IsUpgrading())
        {
            List<EntityController> buildings = new List<EntityController>();
            buildings.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.road));
            if (buildings.Count < 1)
            {
                buildings.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.market));
                buildings.Add(Util.GetCurrentWorldTownHall());
            }
            EntityController randomBuilding = buildings[Util.RandomRangeForBattle(0, buildings.Count)];
            ec.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(randomBuilding.GetBounds(), false));
        }
    }

    public void Reset()
    {
        m_timeWorking = 0f;
        m_waypointer.ClearWaypoints();
        m_targetSelector.Reset();
        // Forces both current and next to idle and re-enters the state, so OnIdleEnter picks a new
        // route.
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
        m_stateMachine.ReenterCurrentState();
        // Undoes the Hide done when entering combat idle.
        ec.display.Show();
        m_lootDropped = false;
    }

    /// <summary>
    /// Reports only gold. Once loot is dropped the gold belongs to the loot entity, so this returns
    /// 0.
    /// </summary>
    public int GetAvailableBattleResources(TagEnum type)
    {
        if (type != TagEnum.GOLD)
        {
            return 0;
        }

        if (m_lootDropped)
        {
            return 0;
        }

        return ec.GetInitialBattleResourcesAvailable(TagEnum.GOLD);
    }

    public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
    {
        return m_targetSelector.GetFloodSearchGridCost(node, isDiagonal);
    }

    public void Select()
    {
        m_isSelecetd = true;
        m_isInBadLocation = false;
        ChangeDisplayState(GetIdleAnim());
    }

    public void Unselect()
    {
        m_isSelecetd = false;
    }

    public void UpdateDisplay()
    {
        ChangeDisplayState(GetIdleAnim());
    }

    private void ChangeDisplayState(TagEnum action)
    {
        ec.ChangeDisplayState(action, TagEnum.n);
    }

    private TagEnum GetIdleAnim()
    {
        if (ec.IsUpgrading())
        {
            return TagEnum.build;
        }
        return TagEnum.idle;
    }

    /// <summary>
    /// Below level 1 the caravan shows idle and re-enters idle without moving. When upgrading it
    /// defers to the upgrading state. Otherwise it targets a random building from the chosen pool
    /// and switches to moving.
    /// </summary>
    private void OnIdleEnter()
    {
        if (ec.GetLevel() < 1)
        {
            ChangeDisplayState(TagEnum.idle);
            m_stateMachine.ReenterCurrentState();
        }
        else if (ec.IsUpgrading())
        {
            m_stateMachine.nextState = STATE_UPGRADING;
        }
        else
        {
            List<EntityController> roads = Main.GetInstance().m_world.GetBuildsInEntityOfType(ec, TagEnum.road);
            List<EntityController> targets = new List<EntityController>();
            // Uses the first road in the caravan's footprint and every building connected to it by
            // road.
            if (roads.Count > 0)
            {
                HashSet<EntityController> roadBuildings;
                Util.GetBuildingsConnectedByRoad(roads[0], out roadBuildings);
                foreach (EntityController building in roadBuildings)
                {
                    targets.Add(building);
                }
            }
            else
            {
                targets.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.road));
                if (targets.Count < 1)
                {
                    targets.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.market));
                    targets.Add(Util.GetCurrentWorldTownHall());
                }
            }
            // Called once the roads list is no longer read.
            Main.GetInstance().GetWorld().ReleaseLastList();
            EntityController randomBuilding = targets[Util.RandomRangeForBattle(0, targets.Count)];
            m_target = randomBuilding;
            FindPath(Util.IsoPositionWithoutPartialOffset(ec), m_target.isobody.GetBaseCenter());
            m_stateMachine.nextState = STATE_MOVING;
        }
    }
    private void OnMovingEnter()
    {
        if (!m_isSelecetd && !m_isInBadLocation)
        {
            ChangeDisplayState(TagEnum.walk);
        }
    }
    /// <summary>
    /// Working begins within 1 unit of the target or when the path ends; with no target, only path
    /// end counts.
    /// </summary>
    private void OnMovingTick()
    {
        if (m_target != null)
        {
            //if rangeCheck to building - start working
            if (Util.RangeCheck(1f, ec.isobody.GetBaseCenter(), m_target) || m_waypointer.IsFinalDestinationReached())
            {
                m_stateMachine.nextState = STATE_WORKING;
            }
        }
        else
        {
            if (m_waypointer.IsFinalDestinationReached())
            {
                m_stateMachine.nextState = STATE_WORKING;
            }
        }
    }

    private void OnWorkingEnter()
    {
        m_timeWorking = 0f;
        ChangeDisplayState(TagEnum.idle);
    }

    /// <summary>
    /// Example: after more than 5 accumulated seconds the caravan returns to idle and picks a new
    /// destination.
    /// </summary>
    private void OnWorkingTick()
    {
        m_timeWorking += Time.fixedDeltaTime;
        if (m_timeWorking > WORK_TIME)
        {
            m_stateMachine.nextState = STATE_IDLE;
        }
    }

    private void OnCombatFleeEnter()
    {
        EntityController target = Util.GetCurrentWorldTownHall();
        m_target = target;
        FindPath(Util.IsoPositionWithoutPartialOffset(ec), m_target.isobody.GetBaseCenter());
    }

    /// <summary>
    /// Reaching the town hall is judged only by the 1-unit range check, not by path completion.
    /// </summary>
    private void OnCombatFleeTick()
    {
        if (Util.RangeCheck(1f, ec.isobody.GetBaseCenter(), m_target))
        {
            m_stateMachine.nextState = STATE_COMBAT_IDLE;
        }
    }

    private void OnCombaIdleEnter()
    {
        ChangeDisplayState(TagEnum.idle);
        // Stays hidden until Reset shows the display again.
        ec.display.Hide();
    }

    private void OnUpgradingEnter()
    {
        ChangeDisplayState(TagEnum.build);
    }
}
