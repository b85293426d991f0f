/*
 * Keeps integer stats per TagEnum in two sets, persistent and non-persistent. No value is stored
 * as it is: each is kept as two XOR-encoded copies, two masked keys and a checksum, spread over
 * five parallel dictionaries. Writers (Set and SetNonPersistent, and Add, Remove and Update on top
 * of them) draw two keys from a counter, encode the value and overwrite all five slots. Readers
 * decode both copies and, when the copies differ, pick one by checksum and write it back
 * re-encoded. Get sums both sets, and the save and load methods move decoded values to and from
 * string-keyed dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatsHelper
{
	/// <summary>
	/// XOR masks applied to the two keys before they are stored, one pair per set; unchecked lets
	/// the out-of-range literals wrap into int.
	/// </summary>
	private const int RAND1_NON_PERSISTENT = unchecked((int)4137989831);
	private const int RAND2_NON_PERSISTENT = unchecked((int)3249007065);
	private const int RAND1_PERSISTENT = unchecked((int)2996950261);
	private const int RAND2_PERSISTENT = unchecked((int)3787717042);

	/// <summary>
	/// The five dictionaries of each set are parallel by tag: 1 holds the masked first key, 2 the
	/// first encoded copy, 3 the masked second key, 4 the second encoded copy and 5 the checksum.
	/// </summary>
	private Dictionary<TagEnum, int> m_persistentStats1 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, int> m_persistentStats2 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, int> m_persistentStats3 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, int> m_persistentStats4 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, int> m_persistentStats5 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	
	private Dictionary<TagEnum, int> m_nonPersistentStats1 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, int> m_nonPersistentStats2 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, int> m_nonPersistentStats3 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, int> m_nonPersistentStats4 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	private Dictionary<TagEnum, int> m_nonPersistentStats5 = new Dictionary<TagEnum, int>(TagEnumComparer.Instance);
	
	/// <summary>
	/// Counter behind the keys: each encode squares it twice and advances it by 2, and the products
	/// wrap on overflow in C#'s default unchecked context.
	/// </summary>
	private int m_fakeRandom = 123456789;

    /// <summary>
    /// Amounts of zero or less are ignored; otherwise the decoded persistent value plus amount is
    /// re-encoded through Set, e.g. 10 plus 4 stores 14.
    /// </summary>
    public void Add( TagEnum statName, int amount )
    {
        if (amount <= 0)
        {
            return;
        }
		CreateIfNull(statName);
		int val = GetPersistent(statName);
		Set(statName, val + amount);
    }

    /// <summary>
    /// Unlike Add, there is no sign check here: a negative amount lowers the boost, and zero still
    /// re-encodes with fresh keys.
    /// </summary>
    public void AddNonPersistent(TagEnum statName, int amount)
    {
        // create the stat if it doesn't exist
        CreateIfNull(statName);

        int val = GetNonPersistent(statName);
        SetNonPersistent(statName, val + amount);
    }

	private void CreateIfNull(TagEnum statName)
	{
		// The two sets are checked separately, so a tag whose non-persistent entries were cleared
		// by ResetNonPersistentStats gets only that set reseeded with an encoded zero.
		if (!m_nonPersistentStats1.ContainsKey(statName))
		{
			// actual val is set to 0, the rest are random garbage
			int rand1;
			int rand2;
			int encoded1;
			int encoded2;
			int checksum;


			EncodeNonPersistentValue(0, out encoded1, out encoded2, out rand1, out rand2, out checksum);

			m_nonPersistentStats1[statName] = rand1;
			m_nonPersistentStats2[statName] = encoded1;
			m_nonPersistentStats3[statName] = rand2;
			m_nonPersistentStats4[statName] = encoded2;
			m_nonPersistentStats5[statName] = checksum;						
		}

		if (!m_persistentStats1.ContainsKey(statName))
		{
			int rand1;
			int rand2;
			int encoded1;
			int encoded2;
			int checksum;


			 EncodePersistentValue(0, out encoded1, out encoded2, out rand1, out rand2, out checksum);
	
			m_persistentStats1[statName] = rand1;
			m_persistentStats2[statName] = encoded1;
			m_persistentStats3[statName] = rand2;
			m_persistentStats4[statName] = encoded2;
			m_persistentStats5[statName] = checksum;
		}
	}

	/// <summary>
	/// Unmasks both keys, XORs them out of the two copies and returns true when the copies agree,
	/// e.g. value 5 with key k is stored as 5^k, and (5^k)^k gives 5 back. When they differ, it
	/// keeps the first copy if its recomputed checksum matches the stored one, otherwise the
	/// second, and returns false so the caller rewrites the entry.
	/// </summary>
	private bool DecodeNonPersistentValue(int read1, int read2, int rand1, int rand2, int checksum, out int val)
	{
		int realRand1 = rand1 ^ RAND1_NON_PERSISTENT;
		int realRand2 = rand2 ^ RAND2_NON_PERSISTENT;
			
		int checkVal1 = read1 ^ realRand1;
		int checkVal2 = read2 ^ realRand2;
			
		// Shifts are arithmetic, so for 300 the checksum is 300 + 1 + 0 + 0 = 301; this formula
		// must match the one in the encoders exactly.
		if (checkVal1 != checkVal2)
		{
			// we've got corrupted datas....
		    int checksumCheck = checkVal1 + (checkVal1 >> 8) + (checkVal1 >> 16) + (checkVal1 >> 24);
		   

			if (checksumCheck == checksum)
			{
				val = checkVal1;
			}
			else
			{
				 val = checkVal2;
			}
			
			return false;
		}
		else
		{
			val = checkVal1;
			return true;
		}
			
	}

	/// <summary>
	/// Same steps as DecodeNonPersistentValue except for the mask pair used on the keys; each
	/// decoder must stay in step with its matching encoder.
	/// </summary>
	private bool DecodePersistentValue(int read1, int read2, int rand1, int rand2, int checksum, out int val)
	{
		int realRand1 = rand1 ^ RAND1_PERSISTENT;
		int realRand2 = rand2 ^ RAND2_PERSISTENT;
		
		
		
		int checkVal1 = read1 ^ realRand1;
		int checkVal2 = read2 ^ realRand2;
		
		if (checkVal1 != checkVal2)
		{
			// we've got corrupted datas....
		    int checksumCheck = checkVal1 + (checkVal1 >> 8) + (checkVal1 >> 16) + (checkVal1 >> 24);
		    

			if (checksumCheck == checksum)
			{
				val = checkVal1;
			}
			else
			{
				 val = checkVal2;
			}
			
			return false;
		}
		else
		{
			val = checkVal1;
			return true;
		}
		
	}

	/// <summary>
	/// Draws two fresh keys, stores them masked, and XORs the value with each unmasked key; the
	/// checksum is taken over the plain value.
	/// </summary>
	private void EncodeNonPersistentValue(int valToEncode, out int encoded1, out int encoded2, out int rand1, out int rand2, out int checksum)
	{
		int rand1Int = m_fakeRandom * m_fakeRandom;
		m_fakeRandom++;
		int rand2Int = m_fakeRandom * m_fakeRandom;
		m_fakeRandom++;
		rand1 = rand1Int ^ RAND1_NON_PERSISTENT;
		rand2 = rand2Int ^ RAND2_NON_PERSISTENT;
		encoded1 = valToEncode ^ rand1Int;
		encoded2 = valToEncode ^ rand2Int;
		// Checksum example: 70000 gives 70000 + 273 + 1 + 0 = 70274.
		checksum = valToEncode + (valToEncode >> 8) + (valToEncode >> 16) + (valToEncode >> 24);
	}

	private void EncodePersistentValue(int valToEncode, out int encoded1, out int encoded2, out int rand1, out int rand2, out int checksum)
	{
		int rand1Int = m_fakeRandom * m_fakeRandom;
		m_fakeRandom++;
		int rand2Int = m_fakeRandom * m_fakeRandom;
		m_fakeRandom++;
		rand1 = rand1Int ^ RAND1_PERSISTENT;
		rand2 = rand2Int ^ RAND2_PERSISTENT;
		encoded1 = valToEncode ^ rand1Int;
		encoded2 = valToEncode ^ rand2Int;
		checksum = valToEncode + (valToEncode >> 8) + (valToEncode >> 16) + (valToEncode >> 24);	
	}

    /// <summary>
    /// Sum of the decoded persistent and non-persistent parts; a tag never written reads as 0 in
    /// both.
    /// </summary>
    public int Get( TagEnum statName )
    {		
		int targetPersistent = GetPersistent(statName);
		int targetNotPersistent = GetNonPersistent(statName);
        return (targetPersistent + targetNotPersistent);
    }

	// Important to be clear here, get chage doesn't want to retrieve all the non-persistent
	// boost information
    public int GetChargeRes( TagEnum chargeStatName )
    {		
		return GetPersistent(chargeStatName);
    }

    /// <summary>
    /// pair.Value is the raw entry of the first dictionary, which is the masked first key, not the
    /// decoded stat.
    /// </summary>
    public string GetDebugStatUsageInfo()
    {
        string usageString = "------ \n";

        foreach (KeyValuePair<TagEnum, int> pair in m_persistentStats1)
        {
            usageString += "persist: " + pair.Key + " : " + pair.Value + " \n";
        }

        foreach (KeyValuePair<TagEnum, int> pair in m_nonPersistentStats1)
        {
            usageString += "nonPersist: " + pair.Key + " : " + pair.Value + " \n";
        }

        usageString += "\n";

        return usageString;
    }

	/// <summary>
	/// Writes every tag of both sets, zeros included, under the two keys that IsFullObjectSave and
	/// LoadFullObject look for.
	/// </summary>
	public object GetFullSaveObject()
	{
		Dictionary<string, object> retVal = new Dictionary<string, object>();

		Dictionary<string, int> persistent = new Dictionary<string, int>();
		foreach (var key in m_persistentStats1.Keys)
		{
			persistent[key.ToString()] = GetPersistent(key);
		}

		Dictionary<string, int> nonPersistent = new Dictionary<string, int>();
		foreach (var key in m_nonPersistentStats1.Keys)
		{
			nonPersistent[key.ToString()] = GetNonPersistent(key);
		}

		retVal["m_persistentStats"] = persistent;
		retVal["m_nonPersistentStats"] = nonPersistent;

		return retVal;
	}

    /// <summary>
    /// A missing tag reads as 0 and no entry is created.
    /// </summary>
    public int GetNonPersistent(TagEnum statName)
    {
        if (!m_nonPersistentStats1.ContainsKey(statName))
        {
            return 0;
        }

		// check the 2 obfused vals are equal
		int obfusVal1 = m_nonPersistentStats1[statName];
		int rand2 = m_nonPersistentStats3[statName];

		int obfusVal2 = m_nonPersistentStats2[statName];
		int rand1 = m_nonPersistentStats4[statName];
		int checksum = 0;
		// If no checksum entry exists, 0 is used.
		m_nonPersistentStats5.TryGetValue(statName, out checksum);
		int val;
		
		// obfusVal2 and rand1 hold the two encoded copies, and obfusVal1 and rand2 hold the two
		// masked keys, which matches the decoder's parameter order.
		bool cheatingDetected = !DecodeNonPersistentValue(obfusVal2, rand1, obfusVal1, rand2, checksum, out val);

		if (cheatingDetected)
		{			
			// cheating was detected - update the value that th ememory should be, so at least they don't get the cheat
			SetNonPersistent(statName, val);
		}

        return val; 
    }

    /// <summary>
    /// A tag created through CreateIfNull sits in both sets and so counts twice.
    /// </summary>
    public int GetNumStats()
    {
        return m_persistentStats1.Count + m_nonPersistentStats1.Count;
    }

    /// <summary>
    /// A missing tag reads as 0 and no entry is created.
    /// </summary>
    public int GetPersistent(TagEnum statName)
    {
        if (!m_persistentStats1.ContainsKey(statName))
        {
            return 0;
        }

		// check the 2 obfused vals are equal
		int obfusVal1 = m_persistentStats1[statName];
		int rand2 = m_persistentStats3[statName];

		int obfusVal2 = m_persistentStats2[statName];
		int rand1 = m_persistentStats4[statName];
		int checksum = 0;
		m_persistentStats5.TryGetValue(statName, out checksum);
		int val;
		
		bool cheatingDetected = !DecodePersistentValue(obfusVal2, rand1, obfusVal1, rand2, checksum, out val);

		// The write-back draws new keys, so all five slots change even though the returned value
		// is the decoded one.
		if (cheatingDetected)
		{			
			// cheating was detected - update the value that th ememory should be, so at least they don't get the cheat
			Set(statName, val);
		}

        return val; 
    }

    /// <summary>
    /// Only persistent values are saved, and tags whose value is 0 are left out, so a later load
    /// leaves such tags untouched.
    /// </summary>
    public object GetSaveObject()
    {
        Dictionary<string, int> retVal = new Dictionary<string, int>();
        
		foreach (TagEnum tag in m_persistentStats1.Keys)
		{
			int amt = GetPersistent(tag);
			if (amt != 0)
			{
				retVal[tag.ToString()] = amt;
			}
		}
		
		return retVal;
    }

	/// <summary>
	/// A full save is recognised solely by the presence of the non-persistent key.
	/// </summary>
	private bool IsFullObjectSave(object objData)
	{
		Dictionary<string, object> dict = objData as Dictionary<string, object>;
		return dict.ContainsKey("m_nonPersistentStats");
	}

	/// <summary>
	/// Expects both inner maps as Dictionary&lt;string, object&gt; holding boxed ints, since the
	/// (int) cast unboxes only an exact int.
	/// </summary>
	private void LoadFullObject(object objData)
	{
		Dictionary<string, object> dict = objData as Dictionary<string, object>;

		Dictionary<string, object> persistent = dict["m_persistentStats"] as Dictionary<string, object>;
		foreach (var kvp in persistent)
		{
			TagEnum tag = Tag.GetTagFromString(kvp.Key);
			Set(tag, (int)kvp.Value);
		}

		Dictionary<string, object> nonPersistent = dict["m_nonPersistentStats"] as Dictionary<string, object>;
		foreach (var kvp in nonPersistent)
		{
			TagEnum tag = Tag.GetTagFromString(kvp.Key);
			SetNonPersistent(tag, (int)kvp.Value);
		}
	}

    /// <summary>
    /// A plain save is a flat map of tag name to value, written to the persistent set; keys
    /// containing MAX_ are logged and skipped here and are handled by LoadObject_MaxStats.
    /// </summary>
    public void LoadObject(object objData)
    {
		if (IsFullObjectSave(objData))
		{
			LoadFullObject(objData);
			return;
		}


		Dictionary<string, object> dictionary = objData as Dictionary<string, object>;

		foreach (KeyValuePair<string, object> kvp in dictionary)
        {
			if (kvp.Key.Contains("MAX_"))
			{
				DBG.Log("Detected max stats in player save");
			}
			else
			{
				TagEnum tagKey = Tag.GetTagFromString(kvp.Key);
	            int val = (int)(kvp.Value);
	            Set(tagKey, val);
			}

        }
    }

	/// <summary>
	/// Keys containing MAX_ lose it and are parsed, so MAX_ followed by a name sets that name's
	/// persistent stat; other keys leave tagKey as NULL, which Set ignores.
	/// </summary>
	public void LoadObject_MaxStats(object objData)
	{
		 Dictionary<string, object> dictionary = objData as Dictionary<string, object>;


		foreach (KeyValuePair<string, object> kvp in dictionary)
		{
			TagEnum tagKey = TagEnum.NULL;

			if (kvp.Key.Contains("MAX_"))
			{
				tagKey = Tag.GetTagFromString(kvp.Key.Replace("MAX_", string.Empty));
			}

		    int val = (int)(kvp.Value);
		    Set(tagKey, val);
		}

	}

    /// <summary>
    /// Zero or negative amounts are ignored; there is no lower bound, so removing 8 from 5 stores
    /// -3.
    /// </summary>
    public void Remove(TagEnum statName, int amount)
    {
        if (amount <= 0)
        {
            return;
        }


        int persistent = GetPersistent(statName);

		Set(statName, persistent - amount);
    }

    /// <summary>
    /// Only zero is skipped; a negative amount raises the boost, e.g. removing -2 from 3 stores 5.
    /// </summary>
    public void RemoveNonPersistent(TagEnum statName, int amount)
    {
        if (amount == 0)
        {
            return;
        }

        int currVal = GetNonPersistent(statName);

        SetNonPersistent(statName, currVal - amount);
    }

    /// <summary>
    /// Clears all ten dictionaries, after which every stat reads as 0.
    /// </summary>
    public void Reset()
    {
		m_persistentStats1.Clear();
		m_persistentStats2.Clear();
		m_persistentStats3.Clear();
		m_persistentStats4.Clear();
		m_persistentStats5.Clear();
		
		m_nonPersistentStats1.Clear();
		m_nonPersistentStats2.Clear();
		m_nonPersistentStats3.Clear();
		m_nonPersistentStats4.Clear();
		m_nonPersistentStats5.Clear();
    }

    /// <summary>
    /// Drops boosts only; GetNonPersistent then returns 0 until the next write reseeds the entries.
    /// </summary>
    public void ResetNonPersistentStats()
    {
		m_nonPersistentStats1.Clear();
		m_nonPersistentStats2.Clear();
		m_nonPersistentStats3.Clear();
		m_nonPersistentStats4.Clear();
		m_nonPersistentStats5.Clear();
    }

    /// <summary>
    /// TagEnum.NULL is ignored. CreateIfNull runs first so the non-persistent set also gets a zero
    /// entry; the persistent zero it may seed is overwritten at once.
    /// </summary>
    public void Set(TagEnum statName, int amount)
    {
        if (statName != TagEnum.NULL)
        {
            CreateIfNull(statName);

			int rand1;
			int rand2;
			int encoded1;
			int encoded2;
			int checksum;

			EncodePersistentValue(amount, out encoded1, out encoded2, out rand1, out rand2, out checksum);
			
			m_persistentStats1[statName] = rand1;
			m_persistentStats2[statName] = encoded1;
			m_persistentStats3[statName] = rand2;
			m_persistentStats4[statName] = encoded2;
			m_persistentStats5[statName] = checksum;			
					
        }

    }

    /// <summary>
    /// Private counterpart of Set for the non-persistent set, reached through AddNonPersistent,
    /// RemoveNonPersistent, LoadFullObject and the write-back in GetNonPersistent.
    /// </summary>
    private void SetNonPersistent(TagEnum statName, int amount)
    {
        if (statName != TagEnum.NULL)
        {
            CreateIfNull(statName);		

			int rand1;
			int rand2;
			int encoded1;
			int encoded2;
			int checksum;

			EncodeNonPersistentValue(amount, out encoded1, out encoded2, out rand1, out rand2, out checksum);
			
			m_nonPersistentStats1[statName] = rand1;
			m_nonPersistentStats2[statName] = encoded1;
			m_nonPersistentStats3[statName] = rand2;
			m_nonPersistentStats4[statName] = encoded2;
			m_nonPersistentStats5[statName] = checksum;	
        }
    }

    public void Update(TagEnum statName, int amount)
    {
        // Only the persistent part is read, and the sum is written to persistent only. For
        // example, persistent 5, boost 3 and amount 1 store 6 as persistent while the boost stays
        // 3.
        int curValue = GetPersistent(statName);
        // There is no sign check, so amount may be negative or zero, and a missing tag starts from
        // 0.
        Set(statName, curValue + amount);
    }
}
