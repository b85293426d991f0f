/*
 * Holds mouse state: position and its movement, scroll and time deltas, plus active clicks keyed
 * by button; each MouseClick stores its button as Id, along with its start position and time.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mouse {
	public Dictionary<MouseButton, MouseClick> Clicks { get; private set; }
	public Vector2 DeltaPosition { get; set; }
	public float DeltaScroll { get; set; }
	public float DeltaTime { get; set; }
	public Vector2 Position { get; set; }

	public Mouse() {
		Clicks = new Dictionary<MouseButton, MouseClick>();
	}
}

public class MouseClick : IInput {
	public MouseButton Button { get; private set; }

	public MouseClick(MouseButton button, Vector2 position) {
		Button = button;
		Id = (int)button;
		OriginalPosition = position;
		Position = OriginalPosition;
		TimeOfOrigin = Main.getTime();
	}
}
