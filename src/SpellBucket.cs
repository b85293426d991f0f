/*
 * Stores a tag and count pair for a spell type and converts lists of these pairs to and from a
 * save form. GetSaveObject writes each bucket as a string dictionary with "spellType" and "count"
 * keys, and LoadObject reads such rows back into buckets.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SpellBucket
{

  public TagEnum spellType;
  public int count;
  
  public SpellBucket (TagEnum spellType, int count)
  {
  this.spellType = spellType;
  this.count = count;
}
	public static object GetSaveObject (List<SpellBucket> spellBuckets)
 {
Dictionary<string, string>[] spellBucketArray = new Dictionary<string, string>[spellBuckets.Count];
		int index = 0;
		foreach (SpellBucket spellBucket in spellBuckets) {
			Dictionary<string, string> dataDictionary = new Dictionary<string, string> ();
			dataDictionary ["spellType"] = Tag.GetStringFromTag (spellBucket.spellType);
			dataDictionary ["count"] = spellBucket.count.ToString ();
			// index follows the loop, so the array length matches spellBuckets.Count exactly.
			spellBucketArray [index++] = dataDictionary;
		}
		return spellBucketArray;
}//END METHOD
	
	public static void LoadObject(List<SpellBucket> spellBuckets, object array)
	{
// Any other object type makes the cast yield null, and the list is left unchanged.
Dictionary<string, object>[] rows = array as Dictionary<string, object>[];
		if (rows != null) {
			foreach (Dictionary<string, object> row in rows) {
				SpellBucket sb = new SpellBucket (Tag.GetTagFromString (row ["spellType"] as string), 
                            int.Parse (row ["count"] as string));
				// New buckets are appended, so entries already in spellBuckets stay.
				spellBuckets.Add (sb);
			}
		}
	}
}//END CLS SPELL BUCKET
