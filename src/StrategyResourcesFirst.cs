/*
 * An attack strategy type implementing IAttackMode, with only an empty constructor.
 */
using UnityEngine;

public class StrategyResourcesFirst : IAttackMode {

    public StrategyResourcesFirst() {
    }
}
