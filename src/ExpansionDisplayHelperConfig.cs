/*
 * Empty class marked with XLua's Hotfix attribute so that XLua can patch it.
 */
using System;
using System.Timers;
using Holoville.HOTween;
using UnityEngine;
using XLua;
using Random=UnityEngine.Random;
[Hotfix]
public class ExpansionDisplayHelperConfig {}
