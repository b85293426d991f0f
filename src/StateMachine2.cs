using System;

public class StateMachine2
{
	public const int NUM_STATE_ACTIONS = 3;

	public const int ON_ENTER = 0;
	public const int ON_EXIT = 1;
	public const int ON_TICK = 2;

	/// <summary>
	/// Action slots by event: UPDATE runs once on entering a state, ONMOVECOMPLETE on every tick in it.
	/// </summary>
	public enum EVENT
	{
		UPDATE = ON_ENTER,
		ONMOVECOMPLETE = ON_TICK
	}

	public int prevState;
	public int nextState;
	public int currentState;

	private Action[,] m_states;
	private bool m_reenterCurrentState;
	private int m_numStates;

	public Action OnTick;

	/// <summary>
	/// Every slot starts as a no-op, so unregistered callbacks can always be invoked without a null
	/// check.
	/// </summary>
	public StateMachine2(int numStates)
	{
		m_numStates = numStates;		

		m_states = new Action[numStates, NUM_STATE_ACTIONS];

		for (int i = 0; i < numStates; ++i)
		{
			for (int j = 0; j < NUM_STATE_ACTIONS; ++j)
				m_states[i, j] = () => { };
		}
	}

	public void NextState(int state) { nextState = state; }
	public int NumStates() { return m_numStates; }
	public void ReenterCurrentState() { m_reenterCurrentState = true; }

	public void register(int state, int StateAction, Action func) { m_states[state, StateAction] = func; }
	

	/// <summary>
	/// Runs in this order: global OnTick, then the old state's exit, the state switch, the new
	/// state's enter, and the current state's tick in the same call. Both state fields start at 0,
	/// so state 0's OnEnter never runs unless the machine is re-entered.
	/// </summary>
	public void Tick()
	{
		if (OnTick != null)
		{
			OnTick();
		}

		// if the state machine changes current state or is reentered
		if (nextState != currentState || m_reenterCurrentState)
		{	
			// Cleared before the callbacks run, so a callback can request re-entry again for the
			// next Tick.
			m_reenterCurrentState = false;

			// OnExit
			{
				m_states[currentState, ON_EXIT]();
			}

			// change state
			{
				prevState = currentState;
				currentState = nextState;
			}

			// OnEnter
			{
				m_states[currentState, ON_ENTER]();			
			}
		}

		// tick on current state
		m_states[currentState, ON_TICK]();
	}
}
