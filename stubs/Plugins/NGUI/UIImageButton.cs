// Stands in for NGUI's UIImageButton: enabling or disabling it turns its collider on or off.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c != null ? c.enabled : enabled;
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null)
            {
                c.enabled = value;
            }
        }
    }
}
