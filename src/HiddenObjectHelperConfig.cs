/*
 * Declares an empty, hotfix-enabled class with no fields or members.
 */
using UnityEngine;
[XLua.Hotfix]

public class HiddenObjectHelperConfig
{
}
