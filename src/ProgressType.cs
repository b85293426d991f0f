/*
 * Progress kinds; none is 0, which is also the enum's default value.
 */
using UnityEngine;

public enum ProgressType {
	none,
	technology,
	Forge,
	Upgrade,
}
