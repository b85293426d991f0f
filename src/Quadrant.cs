using UnityEngine;
using PlayerNamespace;
using MailDataNamespace;

/// <summary>
/// Values run from zero, so One maps to 0 and not 1.
/// </summary>
public enum Quadrant {
	One,
	Two,
	Three,
	Four
}
