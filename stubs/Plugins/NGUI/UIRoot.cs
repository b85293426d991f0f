// Stands in for NGUI's UIRoot: the top of the UI, whose manual height sets how many UI units a screen pixel is.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    /// <summary>Height of the screen in UI units; 0 keeps one unit a pixel.</summary>
    public int manualHeight;

    public float pixelSizeAdjustment
    {
        get { return manualHeight > 0 && Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; }
    }
}
