/*
 * Holds one troop entry (type, nation, level, stage, count, count offset, equipment) and converts
 * it to and from a string dictionary for saving. The four integers live in FuzzedInt wrappers and
 * are reached only through the properties at the end. Those properties pass the static
 * amountCoefficients by ref on every Get and Set, so all instances share one coefficient set.
 * Constructors must create the wrappers before assigning any property. GetSaveObject and
 * LoadObject match by key names, and stage, numDiff and donorId are optional on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TroopModel
{
    /// <summary>
    /// Seed values for the shared amountCoefficients; nothing else in this class reads them.
    /// </summary>
    const int FAKE_RANDOM = 123456789;
    const uint DELTA_XOR1 = 1004815258;
    const uint DELTA_XOR2 = 2444050143;

    /* Fuzzing attribute coefficients */
    public static FuzzingCoefficients amountCoefficients = new FuzzingCoefficients
                                                                 {
                                                                     random = FAKE_RANDOM,
                                                                     xor1 = DELTA_XOR1,
                                                                     xor2 = DELTA_XOR2
                                                                 };
    /* Stuff */
    public TagEnum nation = TagEnum.DEFAULT;
    
    /* Private fuzzing variables */
    private FuzzedInt fuzzedLevel;
    private FuzzedInt fuzzedStage;

    /* Variables that need to be stored on the server */
    public TagEnum troopType;

    /* Complex Variables that need to be stored on the server */
    private FuzzedInt fuzzedNumTroops;
    /// <summary>
    /// Saved and loaded under the key numDiff, not numOffset.
    /// </summary>
    private FuzzedInt fuzzedNumOffset;
        
    /* Variables that don't need to be stored on the server */
    private List<Equipment> eqs;    // List of attack modifiers to apply on the unit
    /// <summary>
    /// Only LoadObject sets this, and only when a donorId key is present; GetSaveObject does not
    /// write it back.
    /// </summary>
    public int donorId;

    /* GM */
    public bool defender;
    
    
    #region constructors
    
    /// <summary>
    /// Starts all four values at 0 and eqs as an empty list, so Eqs is not null after this
    /// constructor.
    /// </summary>
    public TroopModel() 
    {
        fuzzedNumTroops = FuzzedInt.Create(ref amountCoefficients, 0);
        fuzzedLevel     = FuzzedInt.Create(ref amountCoefficients, 0);
        fuzzedStage     = FuzzedInt.Create(ref amountCoefficients, 0);
        fuzzedNumOffset = FuzzedInt.Create(ref amountCoefficients, 0);
        eqs             = new List<Equipment>();
    }
    
    public TroopModel(TagEnum type, int level, TagEnum nation, int numTroops, int stage, List<Equipment> eqs, int numOffset = 0)
    {
        // The wrappers are created first because the property assignments below call Set on them.
        fuzzedNumTroops = FuzzedInt.Create(ref amountCoefficients, 0);
        fuzzedLevel     = FuzzedInt.Create(ref amountCoefficients, 0);
        fuzzedStage     = FuzzedInt.Create(ref amountCoefficients, 0);
        fuzzedNumOffset = FuzzedInt.Create(ref amountCoefficients, 0);
        this.troopType = type;
        this.level     = level;
        this.nation    = nation;
        this.numTroops = numTroops;
        this.numOffset = numOffset;
        this.stage     = stage;
        // Keeps the caller's list reference rather than a copy, so later changes to that list show
        // up here; a null argument stays null.
        this.eqs       = eqs;
    }
    
    #endregion
    
    
    #region GetSaveObject / LoadObject

    /// <summary>
    /// Every value is stored as a string, with ints converted through ToString. A numTroops of 25
    /// is saved as "25", and LoadObject turns it back into 25 through Convert.ToInt32.
    /// </summary>
    public Dictionary<string, object> GetSaveObject()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
                
        data["nation"]           = Tag.GetStringFromTag( nation );
        data["level"]            = level.ToString();
        data["stage"]            = stage.ToString();
        data["troopType"]        = Tag.GetStringFromTag( troopType );
        data["numTroops"]        = numTroops.ToString();
        data["numDiff"]          = numOffset.ToString();
        
        return data;
    }
    
    public void LoadObject(Dictionary<string, object> data)
    {
        // The keys nation, level, troopType and numTroops are required; if one is missing, the
        // dictionary indexer throws KeyNotFoundException. An absent optional key leaves the
        // current value untouched.
        nation = Tag.GetTagFromString( data["nation"] as string );

        level = Convert.ToInt32(data["level"]);
        if (data.ContainsKey("stage"))
        {
            stage = Convert.ToInt32(data["stage"]);
        }

        troopType = Tag.GetTagFromString( data["troopType"] as string );
        numTroops = Convert.ToInt32(data["numTroops"]);
        
        if ( data.ContainsKey( "donorId" ))
        {
            donorId  = Convert.ToInt32(data["donorId"]);
        }

        if (data.ContainsKey("numDiff"))
        {
            numOffset = Convert.ToInt32 (data["numDiff"]);
        }
    }
    #endregion
        
    
    #region PROPERTIES
    /// <summary>
    /// Each integer is read and written only through its wrapper with the shared coefficients; no
    /// plain copy is kept in a field.
    /// </summary>
    public int level
    {
        get { return fuzzedLevel.Get(ref amountCoefficients); }
        set { fuzzedLevel.Set(ref amountCoefficients, value); }
    }
    
    public int stage
    {
        get { return fuzzedStage.Get(ref amountCoefficients);}
        set { fuzzedStage.Set(ref amountCoefficients, value);}
    }
    
    public int numOffset
    {
        get { return fuzzedNumOffset.Get(ref amountCoefficients); }
        set { fuzzedNumOffset.Set(ref amountCoefficients, value); }
    }
    
    public int numTroops
    {
        get { return fuzzedNumTroops.Get(ref amountCoefficients); }
        set { fuzzedNumTroops.Set(ref amountCoefficients, value); }
    }
    
    public List<Equipment> Eqs
    {
        get { return eqs; }
        set { eqs = value; }
    }
    #endregion
}
