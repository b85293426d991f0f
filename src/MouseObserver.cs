/*
 * Tracks clicks from a real mouse and a second, simulated mouse behind one lazily created shared
 * instance, and presents them as one sequence. Enumeration, Inputs and Count all read both mice's
 * click dictionaries, real mouse first, then simulated. Static events are declared for button and
 * scroll notifications.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MouseObserver : IEnumerable, IEnumerable<MouseClick>, IInputObserver<MouseClick>
{
	/// <summary>
	/// Each event starts with an empty delegate, so invoking it needs no null check when nobody
	/// subscribes.
	/// </summary>
	public static event MouseObserver.MouseButtonEventHandler MouseButtonActive = delegate { };

	public static event MouseObserver.MouseButtonEventHandler MouseButtonPressed = delegate { };

	public static event MouseObserver.MouseButtonEventHandler MouseButtonReleased = delegate { };

	public static event MouseObserver.MouseEventHandler MouseScrolled = delegate { };

	private MouseObserver()
	{
		// The real mouse starts at the current cursor position, while the simulated one keeps
		// default values.
		this.Mouse = new Mouse
		{
			Position = Input.mousePosition
		};
		this.SimulatedMouse = new Mouse();
	}

	public static MouseObserver Instance
	{
		get
		{
			// Created on first access, without locking.
			if (MouseObserver.s_instance == null)
			{
				MouseObserver.s_instance = new MouseObserver();
			}
			return MouseObserver.s_instance;
		}
	}

	public bool IsSimulatingSecondMouse { get; private set; }

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public Mouse Mouse { get; private set; }

	public Mouse SimulatedMouse { get; private set; }

	public IEnumerator<MouseClick> GetEnumerator()
	{
		IEnumerable<MouseClick> mouseClicks = this.Mouse.Clicks.Values;
		IEnumerable<MouseClick> simulatedClicks = this.SimulatedMouse.Clicks.Values;
		IEnumerable<MouseClick> first = mouseClicks;
		IEnumerable<MouseClick> second = simulatedClicks;
		// Concat reads lazily, so both dictionaries are walked only as the enumerator advances.
		return first.Concat(second).GetEnumerator();
	}

	public IEnumerable<IInput> Inputs
	{
		get
		{
			// Yields the same clicks in the same order as GetEnumerator, typed as IInput.
			foreach (MouseClick clk in this.Mouse.Clicks.Values)
			{
				yield return clk;
			}
			foreach (MouseClick clk2 in this.SimulatedMouse.Clicks.Values)
			{
				yield return clk2;
			}
			yield break;
		}
	}

	public int Count
	{
		get
		{
			// Matches the enumerated item count, for example 2 real plus 1 simulated gives 3.
			return this.Mouse.Clicks.Count + this.SimulatedMouse.Clicks.Count;
		}
	}

	public void Observe(float deltaTime)
	{
	}

	private void ObserveMice(float deltaTime)
	{
	}

	public bool ShouldObserve(float deltaTime)
	{
		return false;
	}

	private bool m_waitForRelease;

	private static MouseObserver s_instance;

	public delegate void MouseButtonEventHandler(MouseClick click);

	public delegate void MouseEventHandler(Mouse mouse);
}
