/*
 * Runs an entity through a state machine. On entering idle it fades in and then moves to moving;
 * moving ends in working once the final waypoint is reached; entering finished removes the entity.
 * InitOnceOnCreateNew must run before FixedUpdate or Reset, because it creates the state machine.
 * FixedUpdate moves the waypointer only while the state is moving. SetWaypointDestination supplies
 * a straight two-point path from the current position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EmissaryGuardHelper : object, IHelper
{
    public EmissaryGuardHelper(EntityController ec) : base()
    {
        this.m_waypointer = new WaypointHelper(ec);
        this.ec = ec;
        return;
    }

    public static string STATE_IDLE = "state_idle";

    public static string STATE_MOVING = "state_moving";

    public static string STATE_WORKING = "state_working";

    public static string STATE_FINISHED = "state_finished";

    public void DestroyMe()
    {
        RailsMgr.Instance.OnReplaced(this.ec.entityId, 1);
        Main.GetInstance().RemoveFromSimulation(this.ec);
        return;
    }

    /// <summary>
    /// The machine is ticked first, and the walk update then uses whatever state results from that
    /// tick.
    /// </summary>
    public void FixedUpdate()
    {
        this.m_stateMachine.Tick();
        if (this.m_stateMachine.currentState == EmissaryGuardHelper.STATE_MOVING)
        {
            this.m_waypointer.Update(this.ec, this.ec.isobody.speed);
            this.ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
        }

        return;
    }

    public void InitOnceOnCreateNew()
    {
        this.m_stateMachine = new StateMachine();
        this.m_stateMachine.register(EmissaryGuardHelper.STATE_IDLE, StateMachine.ON_ENTER, new Action(this.OnIdleEnter));
        this.m_stateMachine.register(EmissaryGuardHelper.STATE_MOVING, StateMachine.ON_ENTER, new Action(this.OnMovingEnter));
        this.m_stateMachine.register(EmissaryGuardHelper.STATE_MOVING, StateMachine.ON_TICK, new Action(this.OnMovingTick));
        this.m_stateMachine.register(EmissaryGuardHelper.STATE_WORKING, StateMachine.ON_ENTER, new Action(this.OnWorkingEnter));
        this.m_stateMachine.register(EmissaryGuardHelper.STATE_FINISHED, StateMachine.ON_ENTER, new Action(this.OnFinishedEnter));
        return;
    }

    public void Reset()
    {
        // Setting both current and next state to idle clears any pending transition. Re-entering
        // idle replays the fade-in, which then leads back into moving.
        this.m_stateMachine.currentState = (this.m_stateMachine.nextState = EmissaryGuardHelper.STATE_IDLE);
        this.m_stateMachine.ReenterCurrentState();
        return;
    }

    /// <summary>
    /// The path is just the current position and the destination, with no points in between.
    /// </summary>
    public void SetWaypointDestination(Vector3 destination)
    {
        List<Vector3> waypoints = new List<Vector3>
        {
            this.ec.isobody.position,
            destination
        };
        this.m_waypointer.AddAllWaypointsForPath(waypoints);
        return;
    }

    private void OnIdleEnter()
    {
        this.ec.display.FadeIn(delegate()
        {
            this.m_stateMachine.nextState = EmissaryGuardHelper.STATE_MOVING;
        }, 1f);
        return;
    }

    private void OnMovingEnter()
    {
        this.ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
        return;
    }

    private void OnMovingTick()
    {
        if (this.m_waypointer.IsFinalDestinationReached())
        {
            this.m_stateMachine.nextState = EmissaryGuardHelper.STATE_WORKING;
        }

        return;
    }

    private void OnWorkingEnter()
    {
        this.ec.ChangeDisplayState(TagEnum.idle, TagEnum.n);
        return;
    }

    /// <summary>
    /// Notifies RailsMgr and removes the entity from the simulation before saving the player state.
    /// </summary>
    private void OnFinishedEnter()
    {
        this.DestroyMe();
        Main.GetInstance().SavePlayerState();
        return;
    }

    private EntityController ec;

    private WaypointHelper m_waypointer;

    private StateMachine m_stateMachine;

    private Vector3 m_targetLoc;
}
