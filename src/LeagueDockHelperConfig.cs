/*
 * Declares an empty class marked for XLua hotfix, with no fields or methods.
 */
using XLua;
using UnityEngine;

[Hotfix]
public class LeagueDockHelperConfig {
}
