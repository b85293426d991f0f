using UnityEngine;

/// <summary>
/// The label over a road that shows the buff it gives.
/// </summary>
public class RoadBuffIndicatorController : MonoBehaviour
{
    public UILabel buffLabel;

    public void SetText(string msg)
    {
        buffLabel.text = msg;
    }
}
