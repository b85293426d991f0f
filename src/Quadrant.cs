/*
 * Four quadrants, One through Four, with underlying values 0 to 3.
 */
using UnityEngine;

public enum Quadrant {
	One,
	Two,
	Three,
	Four
}
