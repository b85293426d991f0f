// Stands in for the UIFollowTarget of NGUI's HUD Text add-on: keeps its object over the target, holding its own depth (z).
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;

    private void LateUpdate()
    {
        if (target != null)
        {
            Vector3 pos = target.position;
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
    }
}
