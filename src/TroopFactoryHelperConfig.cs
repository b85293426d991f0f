using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using ILuaExtension.Editor;
using XLua;

/// <summary>
/// Pairs one capping stat with the troop types it limits; troopTypes may be null or empty when no
/// list was loaded.
/// </summary>
public class TroopFactoryHelperConfig
{
    public TagEnum capStat;
    public List<TagEnum> troopTypes;
}
