/*
 * A string-keyed state machine in which every state holds on_enter, on_exit and on_tick actions.
 * Callers request a change by assigning nextState. Each Tick runs OnTick, then, if nextState
 * differs from currentState, runs the old state's exit, records prevState, switches, and runs the
 * new state's enter. Finally it runs the current state's tick. The machine starts in "empty".
 */
using System.Collections.Generic;

[System.Serializable]
public class StateMachine {
  public string profilerId;
  private Dictionary<string, Dictionary<string, System.Action>> m_states;
  public string prevState;
  public string currentState, nextState;
  public System.Action OnTick;

  /// <summary>
  /// register accepts other event keys, but Tick invokes only these three.
  /// </summary>
  public static string ON_ENTER = "on_enter", ON_EXIT = "on_exit", ON_TICK = "on_tick";

  public StateMachine() {
    profilerId = string.Empty;
    m_states = new Dictionary<string, Dictionary<string, System.Action>>();
    createState("empty");
    // Both start as "empty", so the first Tick makes no transition until nextState is assigned.
    currentState = nextState = "empty";
  }

  /// <summary>
  /// Replaces any existing handlers with no-ops; register checks for the state first, so existing
  /// states are kept.
  /// </summary>
  void createState(string stateName) {
    m_states[stateName] = new Dictionary<string, System.Action>();
    m_states[stateName][ON_ENTER] = delegate () { };
    m_states[stateName][ON_EXIT] = delegate () { };
    m_states[stateName][ON_TICK] = delegate () { };
  }

  public int NumStates() {
    return m_states.Count;
  }

  /// <summary>
  /// The next Tick sees a mismatch, runs empty's exit and nextState's enter, and sets prevState to
  /// "empty". The state is re-entered only if nextState still names it.
  /// </summary>
  public void ReenterCurrentState() {
    currentState = "empty";
  }

  // convenience register for just creating an empty state
  public void register(string stateName) {
    if (!m_states.ContainsKey(stateName)) {
      createState(stateName);
    }
  }

  /// <summary>
  /// Creates the state if needed, then replaces that event's handler, so a second call overwrites
  /// rather than chains.
  /// </summary>
  public void register(string stateName, string eventType, System.Action func) {
    register(stateName);

    m_states[stateName][eventType] = func;
  }

  public void Tick() {
    if (OnTick != null)
      OnTick();
    // Both lookups are checked before any handler runs, so a missing state throws without leaving
    // a half-finished transition.
    if (nextState != currentState) {
      if (!m_states.ContainsKey(currentState))
      {
        throw new System.Exception(string.Format("Missing state {0}. State size is {1}", currentState, m_states.Count));
      }
      if (!m_states.ContainsKey(nextState))
      {
        throw new System.Exception(string.Format("Missing state {0}.  State size is {1}", nextState, m_states.Count));
      }

      m_states[currentState][ON_EXIT]();
      prevState = currentState;
      currentState = nextState;
      m_states[currentState][ON_ENTER]();
    }
    m_states[currentState][ON_TICK]();
  }
}
