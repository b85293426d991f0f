/*
 * Holds one troop type with its count and population for a troop camp, and turns lists of these
 * into plain dictionary arrays for saving and back. Saving writes type, count and population as
 * strings; loading reads back only type and count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ----------------------------------------------
// Manages how troops are stored in a troop camp
// ----------------------------------------------

[Serializable]
public class TroopBucket
{
    public TroopBucket()
    {
        // troopData is readonly, so this constructor is the only place it is set; Count,
        // Population and Type all read or write through it.
        troopData = new TroopData();
    }

    public int Count
    {
        get
        {
            return this.troopData.Count;
        }

        set
        {
            this.troopData.Count = value;
        }
    }

    public int Population
    {
        get
        {
            return this.troopData.Population;
        }
    }

    public TagEnum Type
    {
        get
        {
            return this.troopData.Type;
        }

        set
        {
            this.troopData.Type = value;
        }
    }

    [SerializeField]
    private readonly TroopData troopData;

    /// <summary>
    /// Builds one string dictionary per bucket, in list order, in an array sized to the list; an
    /// empty list gives an empty array.
    /// </summary>
    public static object GetSaveObject(List<TroopBucket> troopBuckets)
    {
        var data = new Dictionary<string, string>[troopBuckets.Count];

        int i = 0;
        foreach (var bucket in troopBuckets)
        {
            var newTroopData = new Dictionary<string, string>();
            newTroopData["type"] = Tag.GetStringFromTag(bucket.Type);
            newTroopData["count"] = bucket.Count.ToString();
            newTroopData["population"] = bucket.Population.ToString();
            data[i++] = newTroopData;
        }

        return data;
    }

    public static void LoadObject(List<TroopBucket> troopBuckets, object array)
    {
        // Input that is not a Dictionary<string, object>[] leaves the list untouched; loaded
        // buckets are appended to whatever the list already holds.
        var dicts = array as Dictionary<string, object>[];
        if (dicts != null)
        {
            foreach (var dic in dicts)
            {
                if (dic["type"] != null)
                {
                    TroopBucket troopBucket = new TroopBucket();
                    troopBucket.Type = Tag.GetTagFromString(dic["type"] as string);
                    // The count entry must be a string holding a base-10 integer, or Int32.Parse
                    // throws; population is not read back.
                    troopBucket.Count = Int32.Parse(dic["count"] as string);

                    //add to Savaed troop bucket only when the TagEnum is valid
                    //invalid ones are caused by removed Items
                    if (troopBucket.Type != TagEnum.NULL)
                    {
                        // Only buckets whose type resolves to a real tag are kept; the rest are
                        // logged as warnings and dropped.
                        troopBuckets.Add(troopBucket);
                    }
                    else
                    {
                        DBG.Log("Player has null troop ", DBG.LogSeverity.WARN);
                    }
                }
                else
                {
                    DBG.Log("Player has null troop ", DBG.LogSeverity.WARN);
                }
            }
        }
    }
}
