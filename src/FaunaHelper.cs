/*
 * Runs an animal entity through a string-keyed state machine covering thinking, grazing, moving,
 * being hunted, running off to hide, and death. InitOnceOnCreateNew registers every state handler,
 * Reset sets the next state to thinking, and FixedUpdate ticks the machine each physics step.
 * After the tick, FixedUpdate moves the animal along its waypoints, but only in the moving,
 * run_for_hills and hunted chase states. Paths come from the target selector's search callback,
 * which adds noise to the path, smooths it and loads it into the waypointer. Several states share
 * m_timeWorking as a timer and m_speedBoost as a phase flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FaunaHelper : IHelper
{
	private const string STATE_THINKING = "state_thinking";

	private const string STATE_MOVING = "state_moving";

	private const string STATE_GRAZING = "state_grazing";

	private const string STATE_DEAD = "state_dead";

	private const string STATE_HUNTED_START = "state_hunted_start";

	private const string STATE_HUNTED_CHASE = "state_hunted_chase";

	private const string STATE_RUN_FOR_HILLS = "run_for_hills";

	private const string STATE_HIDE_IN_HILLS = "hide_in_hills";

	private const string ANIMATION_GRAZE = "work";

	private const string ANIMATION_RUN = "run";

	private const string ANIMATION_WALK = "walk";

	private const string ANIMATION_DIE = "die";

	private const float MAX_GRAZE_TIME = 11f;

	private const float MIN_GRAZE_TIME = 1f;

	private const float HUNT_TIME = 2f;

	private const float SPEED_BOOST = 3f;

	private const float FLEE_SPEED = 2.75f;

	private const int MAX_PATHING_ATTEMPTS = 5;

	private const string DEPRECATED_STATE_WORKING = "state_working";

	private const string DEPRECATED_STATE_IDLE = "state_idle";

	private readonly EntityController ec;

	private readonly WaypointHelper m_waypointer;

	private FaunaTargetSelector m_targetSelector;

	private bool m_isSelected;

	[SerializeField]
	private float m_speed;

	private bool m_speedBoost;

	[SerializeField]
	private StateMachine m_stateMachine;

	[SerializeField]
	private Vector3 m_targetLoc;

	private float m_timeWorking;

	private float m_grazeTime;

	public FaunaHelper(EntityController entityController)
	{
		ec = entityController;
		m_waypointer = new WaypointHelper(entityController);
	}

	public void DoBuyThrough()
	{
		OnKilled();
	}

	/// <summary>
	/// Waypoints are cleared before the search so the new path replaces the old one instead of
	/// being added after it.
	/// </summary>
	private void FindPath(Vector3 location)
	{
		m_waypointer.ClearWaypoints();
		m_targetSelector.Search(ec.isobody.position, location, delegate(EntityController target, List<Vector3> path)
		{
			path = Util.AddNoiseToPath(path);
			path = Util.SmoothWaypoints(path);
			m_waypointer.AddAllWaypointsForPath(path);
		}, true);
	}

	public void FixedUpdate()
	{
		// An animal at an invalid position is moved to a random point in the expansion area and
		// marked safe for persistence. The state machine is not ticked on that step.
		if (!ec.IsPositionValid())
		{
			Vector3 position = Util.GetRandomPointInExpansionArea();
			ec.ForcePosition(position);
			ec.isobody.MarkPositionSafeForPersistence();
			DBG.Log("Animal out of bounds, moving to safe location", DBG.LogSeverity.SEVERE);
			return;
		}
		m_stateMachine.Tick();
		// Movement runs in three cases: moving and not selected, run_for_hills and not selected,
		// or hunted chase whether selected or not. Selecting a wandering animal stops it, but a
		// chased one keeps running.
		if (!(m_stateMachine.currentState == "state_moving") || m_isSelected)
		{
			if (!(m_stateMachine.currentState == "run_for_hills") || m_isSelected)
			{
				if (!(m_stateMachine.currentState == "state_hunted_chase"))
				{
					return;
				}
			}
		}
		float speed = m_speed;
		// With the boost on, the chase uses the fixed flee speed and goes back to hunted start
		// when its path ends. Any other boosted state triples the body speed, so a speed of 1
		// becomes 3.
		if (m_speedBoost)
		{
			if (m_stateMachine.currentState == "state_hunted_chase")
			{
				speed = 2.75f;
				m_waypointer.Update(ec, speed);
				if (m_waypointer.IsFinalDestinationReached())
				{
					m_stateMachine.nextState = "state_hunted_start";
				}
			}
			else
			{
				speed *= 3f;
				m_waypointer.Update(ec, speed);
			}
			ec.ChangeDisplayState(TagEnum.run);
		}
		else
		{
			ec.ChangeDisplayState(TagEnum.walk);
			m_waypointer.Update(ec, speed);
		}
	}

	public void Flee()
	{
		m_stateMachine.nextState = "state_hunted_chase";
	}

	public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
	{
		return m_targetSelector.GetFloodSearchGridCost(node, isDiagonal);
	}

	/// <summary>
	/// This must run before Reset or FixedUpdate, since it creates the target selector and the
	/// state machine they use.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		m_targetSelector = new FaunaTargetSelector(ec);
		m_stateMachine = new StateMachine();
		m_stateMachine.register("state_thinking", StateMachine.ON_TICK, OnThinkingTick);
		m_stateMachine.register("state_grazing", StateMachine.ON_ENTER, delegate
		{
			m_timeWorking = 0f;
			ec.ChangeDisplayState(TagEnum.graze);
		});
		m_stateMachine.register("state_grazing", StateMachine.ON_TICK, OnGrazingTick);
		m_stateMachine.register("state_moving", StateMachine.ON_TICK, OnMovingTick);
		m_stateMachine.register("state_dead", StateMachine.ON_ENTER, delegate
		{
			ec.ChangeDisplayState(TagEnum.die);
		});
		m_stateMachine.register("state_hunted_start", StateMachine.ON_ENTER, delegate
		{
			ec.ChangeDisplayState(TagEnum.graze);
		});
		m_stateMachine.register("state_hunted_chase", StateMachine.ON_ENTER, delegate
		{
			// On entering the chase, the animal picks a destination, paths to it and starts
			// boosted with the timer at zero.
			Util.TryToGetDestination(out m_targetLoc);
			FindPath(m_targetLoc);
			m_speedBoost = true;
			m_timeWorking = 0f;
		});
		m_stateMachine.register("state_hunted_chase", StateMachine.ON_TICK, delegate
		{
			// The chase has two phases. After 2 seconds, or once the path ends, the boost is
			// cleared and the timer is reset, so the animal walks at normal speed. When that test
			// passes again with the boost off, the state returns to hunted start.
			m_timeWorking += Time.fixedDeltaTime;
			if (!(m_timeWorking > 2f) && !m_waypointer.IsFinalDestinationReached())
			{
				return;
			}
			if (!m_speedBoost)
			{
				m_stateMachine.nextState = "state_hunted_start";
				return;
			}
			m_speedBoost = false;
			m_timeWorking = 0f;
		});
		m_stateMachine.register("run_for_hills", StateMachine.ON_ENTER, delegate
		{
			Vector3 randomPointInExpansionArea = Util.GetRandomPointInExpansionArea();
			FindPath(randomPointInExpansionArea);
			m_speedBoost = true;
		});
		m_stateMachine.register("run_for_hills", StateMachine.ON_TICK, delegate
		{
			if (m_waypointer.IsFinalDestinationReached())
			{
				m_stateMachine.nextState = "hide_in_hills";
			}
		});
		// Hiding hides the display and takes the entity out of the simulation. OnAddedToSimulation
		// shows the display again.
		m_stateMachine.register("hide_in_hills", StateMachine.ON_ENTER, delegate
		{
			m_speedBoost = false;
			ec.display.Hide();
			Main.GetInstance().RemoveFromSimulation(ec);
		});
	}

	public bool IsDead()
	{
		return m_stateMachine.currentState == "state_dead";
	}

	public bool IsFleeing()
	{
		return m_stateMachine.currentState == "state_hunted_chase";
	}

	public void OnAddedToSimulation()
	{
		ec.display.Show();
	}

	private void OnGrazingTick()
	{
		m_timeWorking += Time.fixedDeltaTime;
		// The animal leaves grazing only after m_grazeTime has passed and a destination is found.
		// An entity with both FTUE deer tags re-enters grazing instead, which resets its timer and
		// keeps it in place.
		if (m_timeWorking >= m_grazeTime && Util.TryToGetDestination(out m_targetLoc))
		{
			if (ec.GetTagComponent().HasTag(TagEnum.FTUE_deer1) && ec.GetTagComponent().HasTag(TagEnum.FTUE_deer))
			{
				m_stateMachine.ReenterCurrentState();
				return;
			}
			FindPath(m_targetLoc);
			m_stateMachine.nextState = "state_moving";
			m_timeWorking = 0f;
		}
	}

	public void OnKilled()
	{
		m_stateMachine.nextState = "state_dead";
	}

	private void OnMovingTick()
	{
		if (m_waypointer.IsFinalDestinationReached())
		{
			m_stateMachine.nextState = "state_grazing";
		}
	}

	public void OnTerrainTap(Vector3 isoPoint)
	{
	}

	private void OnThinkingTick()
	{
		// Thinking resolves in one tick. The animal grazes only when at the peaceful home and not
		// in replay, and hides in every other case.
		m_stateMachine.nextState = ((!Main.GetInstance().IsAtPeacefulHome() || Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Replay) ? "hide_in_hills" : "state_grazing");
	}

	public void Reset()
	{
		// The graze duration is rolled from 1 to 11 seconds here only, so each graze by the same
		// animal lasts the same time until the next Reset.
		m_grazeTime = Util.RandomFloatBetween(1f, 11f);
		m_timeWorking = 0f;
		m_isSelected = false;
		m_speedBoost = false;
		m_speed = ec.isobody.speed;
		m_stateMachine.nextState = "state_thinking";
	}

	public void Select()
	{
		m_isSelected = true;
		// The graze display is shown on select unless the animal is chasing, dead or running for
		// the hills.
		if (!(m_stateMachine.currentState == "state_hunted_chase") && !(m_stateMachine.currentState == "state_dead") && !(m_stateMachine.currentState == "run_for_hills"))
		{
			ec.ChangeDisplayState(TagEnum.graze);
		}
	}

	public void StartHunt()
	{
		m_stateMachine.nextState = "state_hunted_start";
	}

	public void Unselect()
	{
		m_isSelected = false;
	}
}
