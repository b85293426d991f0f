using UnityEngine;

/// <summary>
/// The circle under a selected unit. It goes with the component, and when the unit leaves the
/// simulation.
/// </summary>
public class SelectedUnitCircle : MonoBehaviour
{
    public GameObject circle;

    public void OnRemovedFromSimulation()
    {
        Destroy(this);
    }

    private void OnDestroy()
    {
        if (circle != null)
        {
            Destroy(circle);
        }
    }
}
