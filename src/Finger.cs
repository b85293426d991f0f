/*
 * Wraps a Unity Touch as an input, recording its start position and time with zero movement so
 * far, in the Placed state.
 */
using UnityEngine;

public class Finger : IInput
{
	public Finger(Touch touch)
	{
		OriginalPosition = touch.position;

		this.DeltaPosition = UnityEngine.Vector2.zero;
		this.DeltaTime = 0;
		
		Position = touch.position;
		Id = touch.fingerId;
		TimeOfOrigin = Main.getTime();
		State = FingerState.Placed;
	}

	public Finger()
	{
	}

	public FingerState State;
}
