/*
 * Delegate types for model-load callbacks and battle events, plus a data holder for one attack
 * action.
 */
using UnityEngine;

public delegate void LoadModelBack(GameObject basis);
/// <summary>
/// 战场中开始攻击兵事件
/// </summary>
/// <param name="controler">执行攻击的兵</param>
/// <param name="pos">目标地点</param>
/// <param name="action">执行的攻击动作</param>
public delegate void TroopStartAttack(DeployTroopsSlotController controler, Vector3 pos, BattleAction action);

/// <summary>
/// When a handler is invoked without actionTime, it defaults to 1.6.
/// </summary>
public delegate void TroopBloodChanged(Vector3 pos, int hurtValue, bool isExecution, float actionTime = 1.6f);

public class BattleActionData {
    public DeployTroopsSlotController controler;
    public Vector3 pos;
    public BattleAction action;
    public float duration = 0.1f;
}
