/*
 * An empty class with no fields or methods.
 */
using System.Collections.Generic;
using UnityEngine;
using VectorN = System.Collections.Generic.Dictionary<string, float>;

public class TroopCampHelperConfig
{ 
}
