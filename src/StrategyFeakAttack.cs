/*
 * An attack strategy type implementing IAttackMode, with no members of its own.
 */
using UnityEngine;

public class StrategyFeakAttack : IAttackMode {
}
