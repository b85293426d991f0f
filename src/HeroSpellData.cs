/*
 * Holds one hero spell's id, level and lock state, with level and lock kept in FuzzedInt fields
 * that share the static troopDataCoefficients. GetSaveObject writes all three as strings under
 * spellID, level and isLock, and LoadObject reads them back from a string-to-object dictionary.
 */
using System.IO;
using System.Collections.Generic;

public class HeroSpellData
{
	private const int FAKE_RANDOM = 123456789;
	
	private const uint DELTA_XOR1 = 2883933076u;
	private const uint DELTA_XOR2 = 2444092485u;

	public TagEnum SpellID;

	public HeroSpellData()
	{
		this.fuzzedLevel = FuzzedInt.Create(ref HeroSpellData.troopDataCoefficients, 0);
		this.fuzzedIsLock = FuzzedInt.Create(ref HeroSpellData.troopDataCoefficients, 0);
    }
    
	static HeroSpellData()
	{
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 2883933076u;
		fuzzingCoefficients.xor2 = 2444092485u;
		HeroSpellData.troopDataCoefficients = fuzzingCoefficients;
	}

	public object GetSaveObject()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["spellID"] = Tag.GetStringFromTag(this.SpellID);
		dictionary["level"] = this.Level.ToString();
		dictionary["isLock"] = this.IsLock.ToString();
		return dictionary;
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
		if (dictionary != null)
		{
			// Input that is not a Dictionary<string, object> is ignored and the fields keep their
			// values; a missing key throws KeyNotFoundException.
			this.SpellID = Tag.GetTagFromString(dictionary["spellID"] as string);
			this.Level = int.Parse(dictionary["level"] as string);
			this.IsLock = int.Parse(dictionary["isLock"] as string);
		}
	}

	public int Level
	{
		get
		{
			return this.fuzzedLevel.Get(ref troopDataCoefficients);
		}
		set 
		{
			this.fuzzedLevel.Set(ref troopDataCoefficients, value);
		}
	}

	private int IsLock
	{
		get
		{
			return this.fuzzedIsLock.Get(ref troopDataCoefficients);
		}
		set 
		{
			this.fuzzedIsLock.Set(ref troopDataCoefficients, value);
		}
	}

	/// <summary>
	/// The encoding is inverted as in HeroData: IsLock 0 reads as locked, so setting IsSpellLock to
	/// false stores 1.
	/// </summary>
	public bool IsSpellLock
	{
		set
		{
			this.IsLock = ((!value) ? 1 : 0);
		}
		get 
		{
			return this.IsLock == 0;
		}
	}

	public static FuzzingCoefficients troopDataCoefficients;

	private FuzzedInt fuzzedLevel;

	private FuzzedInt fuzzedIsLock;
}
