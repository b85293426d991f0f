/*
 * Declares the attack callback delegate, an empty AttackWay type and the attack mode enum.
 */
using UnityEngine;

public delegate void AttackCallback(AttackWay way, bool overview);
public class AttackWay{ }

public class AutoMaticAttack : MonoBehaviour {

    public enum AttackMode {
        RESOURCES_FIRST = 0,
        WIN_FIRST = 1,
        FEAKATTACK = 2,
    }
}
