/*
 * Holds no data or behavior; its constructor takes nothing and does nothing.
 */
using UnityEngine;

public class DonatedTroopsMarkerHelperConfig 
{
    public DonatedTroopsMarkerHelperConfig()
    {
    }
}
