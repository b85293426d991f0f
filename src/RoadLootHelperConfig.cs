/*
 * Empty configuration type for the road loot helper, with no members.
 */
using UnityEngine;

public class RoadLootHelperConfig
{
}
