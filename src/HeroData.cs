/*
 * Holds one hero's progress: stage, lock state and experience in FuzzedInt fields sharing the
 * static troopDataCoefficients, plus equipment ids, equipment spells and a table of HeroSpellData
 * keyed by TagEnum. GetSaveObject flattens this into a string-keyed dictionary, with numbers as
 * strings and spells saved through GetSpellData, and LoadObject rebuilds the fields from such a
 * dictionary. Level is not stored but computed from HeroName and Xp on each read.
 */
using System.IO;
using System.Collections.Generic;

public class HeroData
{
	private const int FAKE_RANDOM = 123456789;
	
	private const uint DELTA_XOR1 = 2883933076u;
	private const uint DELTA_XOR2 = 2444092485u;

	public Dictionary<TagEnum, HeroSpellData> Spells
	{
		get
		{
			return this.spells;
		}
		set
		{
			this.spells = value;
		}
	}

	/// <summary>
	/// The fuzzed values start at 0, so a new hero reads as Stage 0, Xp 0 and locked.
	/// </summary>
	public HeroData()
	{
		this.equipsID = new List<int>();
        this.spells = new Dictionary<TagEnum, HeroSpellData>();
        this.equipmentSpells = new Dictionary<TagEnum, int>();
        this.fuzzedStage = FuzzedInt.Create(ref HeroData.troopDataCoefficients, 0);
        this.fuzzedIsLock = FuzzedInt.Create(ref HeroData.troopDataCoefficients, 0);
        this.fuzzedXp = FuzzedInt.Create(ref HeroData.troopDataCoefficients, 0);
	}
	
	static HeroData()
	{
		FuzzingCoefficients fuzzingCoefficients = default(FuzzingCoefficients);
		fuzzingCoefficients.random = 123456789;
		fuzzingCoefficients.xor1 = 2883933076u;
		fuzzingCoefficients.xor2 = 2444092485u;
		HeroData.troopDataCoefficients = fuzzingCoefficients;
	}

    public object GetSaveObject()
    {
        Dictionary<string, object> saveData = new Dictionary<string, object>();
        saveData["spells"] = this.GetSpellData();
        saveData["equipID"] = this.equipsID;
        saveData["level"] = this.Level.ToString();
        saveData["stage"] = this.Stage.ToString();
        saveData["isLock"] = this.IsLock.ToString();
        saveData["xp"] = this.Xp.ToString();
        return saveData;
    }

	public void LoadObject(object obj)
	{
		Dictionary<string, object> saveData = obj as Dictionary<string, object>;
		if (saveData != null)
		{
			// A missing equipID key leaves the list empty, and a value that is not an int array
			// also leaves it empty rather than throwing.
			int[] equipIds = (!saveData.ContainsKey("equipID")) ? null : (saveData["equipID"] as int[]);
			this.equipsID = new List<int>();
			if (equipIds != null)
			{
				for (int i = 0; i < equipIds.Length; i++)
				{
					this.equipsID.Add(equipIds[i]);
				}
			}
			// Unlike equipID, the spells, level, stage, isLock and xp keys are read without a
			// check: a missing key throws KeyNotFoundException, a spells value that is not a
			// dictionary fails at the loop, and a non-string number reaches int.Parse as null and
			// throws.
			Dictionary<string, object> savedSpells = saveData["spells"] as Dictionary<string, object>;
			Dictionary<TagEnum, HeroSpellData> loadedSpells = new Dictionary<TagEnum, HeroSpellData>();
			foreach (string spellKey in savedSpells.Keys)
			{
				TagEnum spellTag = Tag.GetTagFromString(spellKey);
				HeroSpellData heroSpellData = new HeroSpellData();
				heroSpellData.LoadObject(savedSpells[spellKey]);
				// Add throws if two saved keys map to the same tag; spells is replaced only after
				// every entry loads, though equipsID has already been replaced by then.
				loadedSpells.Add(spellTag, heroSpellData);
			}
			this.spells = loadedSpells;
			this.level = int.Parse(saveData["level"] as string);
			this.Stage = int.Parse(saveData["stage"] as string);
			this.IsLock = int.Parse(saveData["isLock"] as string);
			this.Xp = int.Parse(saveData["xp"] as string);
        }
	}

	private Dictionary<string, object> GetSpellData()
	{
		Dictionary<string, object> spellData = new Dictionary<string, object>();
		foreach (TagEnum key in this.spells.Keys)
		{
			// Keys are written with TagEnum.ToString, and each value is the spell's own save
			// object, which LoadObject hands back to HeroSpellData.LoadObject.
			spellData.Add(key.ToString(), this.spells[key].GetSaveObject());
		}
		return spellData;
	}

	public int Level
	{
		get
		{
			return TroopConfig.GetLevel(this.HeroName, this.Xp);
		}
	}

	public int Stage
	{
		get
		{
			return this.fuzzedStage.Get(ref troopDataCoefficients);
		}
		set 
		{
			this.fuzzedStage.Set(ref troopDataCoefficients, value);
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

	public int Xp
	{
		get
		{
			return this.fuzzedXp.Get(ref troopDataCoefficients);
		}
		set
		{
			this.fuzzedXp.Set(ref troopDataCoefficients, value);
		}
	}
	
	public TagEnum HeroName
	{
		get
		{
			return this.heroName;
		}
		set
		{
			this.heroName = value;
		}
	}
	
	/// <summary>
	/// IsLock 0 means locked, so setting IsHeroLock to false stores 1 and reading it then returns
	/// false, while setting true stores 0.
	/// </summary>
	public bool IsHeroLock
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

	public Dictionary<TagEnum, int> EquipmentSpells
	{
		get
		{
			return this.equipmentSpells;
		}
		set
		{
			this.equipmentSpells = value;
		}
	}

	/// <summary>
	/// Shared by every HeroData and passed by ref to each Get and Set of the fuzzed fields.
	/// </summary>
	public static FuzzingCoefficients troopDataCoefficients;

	public List<int> equipsID;

	private Dictionary<TagEnum, HeroSpellData> spells;

	private Dictionary<TagEnum, int> equipmentSpells;

	private int level;

	private FuzzedInt fuzzedStage;

	private FuzzedInt fuzzedIsLock;

	private FuzzedInt fuzzedXp;

	public bool isInDeploy;

	private TagEnum heroName;
}
