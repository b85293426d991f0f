using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Watches for finger events.
/// </summary>
public class FingerObserver : IInputObserver<Finger>, IEnumerable<Finger>
{
	/// <summary>
	/// Each event starts with an empty handler, so raising it never hits a null delegate even with
	/// no subscribers.
	/// </summary>
	public static event FingerEventHandler FingerActive = finger => { };
	public static event FingerEventHandler FingerLifted = finger => { };
	public static event FingerEventHandler FingerPlaced = finger => { };
	public static event FingerEventHandler FingerTapped = finger => { };

	/// <summary>
	/// Gets the number of fingers being observed.
	/// </summary>
	public int Count { get { return m_fingers.Count; } }

	/// <summary>
	/// Gets the inputs being observed.
	/// </summary>
	public IEnumerable<IInput> Inputs
	{
		get
		{
			foreach (Finger finger in m_fingers.Values)
			{
				yield return finger;
			}
		}
	}

	/// <summary>
	/// Gets the finger observer.
	/// </summary>
	public static FingerObserver Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new FingerObserver();
			}

			return s_instance;
		}
	}

	private readonly Dictionary<int, Finger> m_fingers = new Dictionary<int, Finger>();
	private FingerObserver() { }
	private bool m_waitForRelease;
	private static FingerObserver s_instance;

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public IEnumerator<Finger> GetEnumerator()
	{
		return m_fingers.Values.GetEnumerator();
	}

	/// <summary>
	/// Observes fingers.
	/// </summary>
	/// <param name="deltaTime">Time since last observation.</param>
	public void Observe(float deltaTime)
	{
		for (int index = 0; index < Input.touchCount; ++index)
		{
			Finger finger;
			var touch = Input.GetTouch(index);

			// if the finger is not in the dict or it's the first finger
			if (m_fingers.Count == 0)
			{
				// With nothing tracked, this touch is the first finger; if it starts on the HUD
				// layer, the rest of this frame is skipped and ShouldObserve blocks until every
				// finger is up.
				finger = new Finger(touch);
				if (finger.IsOnLayer(UICamera.mainCamera, LayerMask.NameToLayer("HUD")))
				{
					m_waitForRelease = true;
					return;
				}
			}
			else if (!m_fingers.TryGetValue(touch.fingerId, out finger))
			{
				finger = new Finger(touch);
			}
			else
			{
				// otherwise update it
				finger.DeltaTime = deltaTime;
				// Must run before Position is overwritten, since it subtracts the previous
				// position.
				finger.DeltaPosition = touch.position - finger.Position;
				finger.Position = touch.position;
			}

			switch (touch.phase)
			{
				case TouchPhase.Moved:
					finger.State = FingerState.Moved;
					break;

				case TouchPhase.Stationary:
					finger.State = FingerState.Stationary;
					break;

				case TouchPhase.Canceled:
				case TouchPhase.Ended:
					finger.State = FingerState.Lifted;
					break;
			}

			if (!m_fingers.ContainsKey(finger.Id))
			{
				// it was just placed
				FingerPlaced(finger);

				// Added only after FingerPlaced fires; a touch that ends in its first frame fires
				// both Placed and Lifted.
				m_fingers[finger.Id] = finger;
			}

			if (finger.State == FingerState.Moved || finger.State == FingerState.Stationary)
			{
				FingerActive(finger);
			}

			if (finger.State == FingerState.Lifted)
			{
				// it was just lifted
				FingerLifted(finger);

				m_fingers.Remove(finger.Id);
			}

			// Runs after a lifted finger is removed, so tap handlers see it already untracked.
			if (touch.tapCount > 0)
			{
				// it was just tapped
				FingerTapped(finger);
			}
		}
	}

	/// <summary>
	/// Determines whether its okay to observe fingers or not.
	/// </summary>
	/// <param name="deltaTime">Time since last tick().</param>
	/// <returns><c>true</c> if ok to observe; otherwise, <c>false</c>.</returns>
	public bool ShouldObserve(float deltaTime)
	{
		if (Input.touchCount > 0 && m_waitForRelease)
		{
			return false;
		}

		// Drops fingers that vanished without Ended or Canceled, but only when more are tracked
		// than touches exist.
		if (m_fingers.Count > Input.touchCount)
		{
			var hash = new HashSet<int>();
			for (int index = 0; index < Input.touchCount; ++index)
			{
				hash.Add(Input.GetTouch(index).fingerId);
			}

			// Keys are copied because removing from the dictionary while enumerating it throws.
			var dictKeys = new HashSet<int>(m_fingers.Keys);
			foreach (int key in dictKeys)
			{
				if (!hash.Contains(key))
				{
					// it's been lifted
					FingerLifted(m_fingers[key]);

					// remove it from the dict
					m_fingers.Remove(key);
				}
			}
		}

		if (Input.touchCount == 0)
		{
			m_waitForRelease = false;
			return false;
		}

		return true;
	}

	#region Delegates
	/// <summary>
	/// Delegate for when fingers are placed, moved, stationary or lifted.
	/// </summary>
	public delegate void FingerEventHandler(Finger finger);
	#endregion
}
