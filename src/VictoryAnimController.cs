/*
 * Relays the end of the victory animation to the battle manager.
 */
using UnityEngine;

public class VictoryAnimController : MonoBehaviour
{

    public void FinishAnimation()
    {
        Main.GetInstance().battleMgr.OnVictoryAnimFinishedCallback();
    }

}
