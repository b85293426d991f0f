/*
 * While enabled, registers this object as an opened window whose action hides the leaderboard's
 * league bonus; unregisters it on disable.
 */
using UnityEngine;

public class LeagueBonusWinControllerForBack : MonoBehaviour
{

    private void OnEnable()
    {
        WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, () =>
           WinMgr.GetInstance().leaderboardWin.GetComponent<LeaderboardWinController>().HideLeagueBonus());
    }
    void OnDisable()
    {
        WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
    }

}
