/*
 * Declares an empty hotfix-tagged class with no members.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class WorldWarPlanHelperConfig
{
}
