// Stands in for NGUI's UIAnchor: places its object at a point of the container's widget rect (or the screen, without a container), moved by the relative and pixel offsets.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public GameObject container;
    /// <summary>Offset in parts of the container's size from its centre.</summary>
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;
    public bool runOnlyOnce = true;

    private void Update()
    {
        Transform parent = transform.parent;
        Vector3 centre;
        Vector2 size;
        if (container != null && parent != null)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(parent, container.transform, false);
            centre = b.center;
            size = b.size;
        }
        else
        {
            centre = Vector3.zero;
            size = new Vector2(Screen.width, Screen.height);
        }
        Vector3 pos = transform.localPosition;
        pos.x = centre.x + relativeOffset.x * size.x + pixelOffset.x;
        pos.y = centre.y + relativeOffset.y * size.y + pixelOffset.y;
        transform.localPosition = pos;
        if (runOnlyOnce)
        {
            enabled = false;
        }
    }
}
