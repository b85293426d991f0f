/*
 * Holds one troop type and its count for TroopContainerHelper and converts them to and from a
 * string dictionary for saving. The count is kept in a FuzzedInt, not a plain int; the getter and
 * setter pass it the static coefficients that the static constructor sets once and that every
 * instance shares. Population is the type's queue cost at the player's current troop level.
 * Members defer to XLua hotfix hooks when these are assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using XLua;

[Serializable]
public class TroopData
{
    /// <summary>
    /// These constants only seed the shared coefficients; changing them changes the coefficients
    /// every count here is created, read and written with.
    /// </summary>
    const int FAKE_RANDOM = 123456789;
    const uint DELTA_XOR1 = 2883933076;
    const uint DELTA_XOR2 = 2444092485;
    public static FuzzingCoefficients troopDataCoefficients;

    FuzzedInt fuzzedCount;

	TagEnum m_type;

    private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_GetSaveObject;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoadObject;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_Count;
    private static XLua.__Gen_Hotfix_Delegate27 __Hitfix0_set_Count;
    private static XLua.__Gen_Hotfix_Delegate25 __Hitfix0_get_Population;
    private static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_get_Type;
    private static XLua.__Gen_Hotfix_Delegate89 __Hitfix0_set_Type;
	
	public int Count
    {
        get 
        {
            if (__Hitfix0_get_Count != null) { return __Hitfix0_get_Count(this); } ;
            return fuzzedCount.Get(ref troopDataCoefficients);
        }
        set
        {
            if (__Hitfix0_set_Count != null) { __Hitfix0_set_Count(this, value); return ; } ;
            fuzzedCount.Set(ref troopDataCoefficients, value);
        }
    }

	public int Population
	{
		get{
            if (__Hitfix0_get_Population != null) { return __Hitfix0_get_Population(this); } ;
            return TroopConfig.GetQueueCost(this.Type, Main.GetInstance().pm.GetTroopLevel(this.Type));
		}
	}

    public TagEnum Type
    {
        get 
        {
            if (__Hitfix0_get_Type != null) { return __Hitfix0_get_Type(this); } ;
            return m_type;
        }
        set { if (__Hitfix0_set_Type != null) { __Hitfix0_set_Type(this, value); return ; } ; m_type = value; }
    }

	public TroopData ()
	{
        // Created with 0, so a new entry starts empty until Count is set or LoadObject runs.
        fuzzedCount = FuzzedInt.Create(ref troopDataCoefficients, 0);
        if (_c__Hitfix0_ctor != null) { _c__Hitfix0_ctor(this); } ;
    }

    static TroopData()
    {
        FuzzingCoefficients coefficients = new FuzzingCoefficients();
        coefficients.random = FAKE_RANDOM;
        coefficients.xor1 = DELTA_XOR1;
        coefficients.xor2 = DELTA_XOR2;
        troopDataCoefficients = coefficients;
    }

    public object GetSaveObject()
    {
        if (__Hitfix0_GetSaveObject != null) { return __Hitfix0_GetSaveObject(this); } ;
        var saveObj = new Dictionary<string, string>();
        saveObj["type"] = Tag.GetStringFromTag(this.Type);
        saveObj["count"] = this.Count.ToString();
        return saveObj;
    }

    /// <summary>
    /// Non-dictionary input leaves the type and count unchanged. A missing key throws
    /// KeyNotFoundException, and a count that is not numeric makes Int32.Parse throw.
    /// </summary>
    public void LoadObject(object obj)
    {
        if (__Hitfix0_LoadObject != null) { __Hitfix0_LoadObject(this, obj); return ; } ;

        var asObj = obj as Dictionary<string, object>;
        if (asObj != null)
        {
            this.Type = Tag.GetTagFromString(asObj["type"] as string);
            this.Count = Int32.Parse(asObj["count"] as string);
        }
    }
	
};
