using UnityEngine;

/// <summary>
/// The marker shown for a moment where a selected unit was sent.
/// </summary>
public class MovementArrowAnimation
{
    private const float SHOW_TIME = 1f;

    public MovementArrowAnimation(Vector3 screenPosition)
    {
        GameObject marker = Object.Instantiate(WinMgr.uiPrefabFactory.troopTarget) as GameObject;
        marker.transform.position = Camera.main.ScreenToWorldPoint(screenPosition);
        marker.SetActive(true);
        Util.WaitSeconds(SHOW_TIME, delegate()
        {
            Object.Destroy(marker);
        });
    }
}
