/*
 * Equip state; unequipped is 0, so a default State reads as unequipped.
 */
using UnityEngine;

public enum State
{
	unequipped,
	equipped,
}
