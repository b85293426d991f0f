/*
 * Declares an empty class; it has no fields or methods.
 */
using UnityEngine;

public class TerraCottaArmyMarkerHelperConfig
{
}
