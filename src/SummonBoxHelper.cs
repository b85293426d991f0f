/*
 * Removes its entity from the game. The helper starts in the cleaning-up state. On the first
 * state-machine tick at peaceful home, the cleaning-up handler deletes the entity's game object
 * and takes it out of the simulation. Only the next state is saved. A loaded "empty" value is
 * turned back into cleaning-up, and entering idle shows the default display.
 */
using System.Collections.Generic;
using UnityEngine;

public class SummonBoxHelper : IHelper
{
    public const string STATE_IDLE = "state_idle";
    public const string STATE_CLEANING_UP = "cleaning_up";
    private EntityController ec;
    private StateMachine m_stateMachine;
    public SummonBoxHelper(EntityController ec)
    {
        this.ec = ec;
        m_stateMachine = new StateMachine();
        // Starting in cleaning-up means a new box is removed on its first tick unless a loaded
        // state says otherwise.
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_CLEANING_UP;
    }

    public object GetSaveObject()
    {
        var obj = new Dictionary<string, object>();
        obj["nextState"] = m_stateMachine.nextState;
        return obj;
    }

    public void LoadObject(object obj)
    {
        var dic = obj as Dictionary<string, object>;
        // The saved value must be a dictionary with a "nextState" string; otherwise this line
        // throws.
        m_stateMachine.nextState = (string)dic["nextState"];
        // A saved "empty" state is treated as cleaning-up.
        if (m_stateMachine.nextState == "empty")
        {
            m_stateMachine.nextState = STATE_CLEANING_UP;
        }
        m_stateMachine.ReenterCurrentState();
    }

    public void Reset()
    {
        m_stateMachine.currentState = m_stateMachine.nextState = STATE_CLEANING_UP;
    }

    public bool CanBeSelected()
    {
        return true;
    }

    public void FixedUpdate()
    {
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            m_stateMachine.Tick();
        }
    }

    /// <summary>
    /// Sets up the state machine
    /// </summary>
    public void InitOnceOnCreateNew()
    {
        m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, () =>
        {
            ec.display.changeState("default");
        });

        m_stateMachine.register(STATE_CLEANING_UP, StateMachine.ON_TICK, () =>
        {
            // The game object is deleted first, then the entity is removed from the simulation.
            Main.GetInstance().DeleteGameObject(ec);
            Main.GetInstance().RemoveFromSimulation(ec);
        });
    }
}
