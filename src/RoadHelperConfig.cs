/*
 * Empty configuration type for the road helper; it declares no members.
 */
using UnityEngine;

public class RoadHelperConfig
{
}
