/*
 * Keeps integer stats keyed by TagEnum in two lists, one persistent and one non-persistent, each
 * value held as a FuzzedInt that is written and read only with the coefficients of its own list.
 * Add, Remove, Set and Update find a stat by linear search and create it at zero when it is
 * absent, so a write to an unknown tag never fails. Get sums both lists. GetSaveObject writes only
 * persistent values, while GetFullSaveObject writes both. LoadObject reads either shape back and
 * tells them apart by the non-persistent key.
 */
using XLua;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
public class StatsHelper2 : IHelper {
	private const int FAKE_RANDOM = 123456789;
	private const uint NON_PERSIST_XOR1 = 1452727237U;
	private const uint NON_PERSIST_XOR2 = 4276430615U;
	private const uint PERSIST_XOR1 = 903529915U;
	private const uint PERSIST_XOR2 = 4274329673U;
	/// <summary>
	/// Every instance shares these and passes them by ref. The two sets differ only in their XOR
	/// pair, so a value stored under one set has to be read with that same set.
	/// </summary>
	public static FuzzingCoefficients nonPersistCoefficents = new FuzzingCoefficients() { random = FAKE_RANDOM, xor1 = NON_PERSIST_XOR1, xor2 = NON_PERSIST_XOR2 };
	public static FuzzingCoefficients persistCoefficents = new FuzzingCoefficients() { random = FAKE_RANDOM, xor1 = PERSIST_XOR1, xor2 = PERSIST_XOR2 };
	
	/// <summary>
	/// Each tag appears at most once per list, because every insert goes through a Create*IfNull
	/// call that searches for it first.
	/// </summary>
	private List<FuzzedStat> 	m_persistentStats = new List<FuzzedStat>();
	private List<FuzzedStat> 	m_nonPersistentStats = new List<FuzzedStat>();
	[XLua.BlackList]
	public StatsHelper2() {
	}
	[XLua.BlackList]
	public void Add(TagEnum statName, int amount) {
		FuzzedStat stat;
		bool foundStat = TryGetPersistent(statName, out stat);
		
		if (foundStat == false) {
			CreatePersistentIfNull(statName, out stat);
		}
		
		// A missing stat was created with the value 0 just before this, so the amount is applied
		// to zero.
		stat.fuzzedInt.Add(ref persistCoefficents, amount);
	}
	[XLua.BlackList]
	public void AddNonPersistent(TagEnum statName, int amount) {
		FuzzedStat stat;
		bool foundStat = TryGetNonPersistent(statName, out stat);
		
		if (foundStat == false) {
			CreateNonPersistentIfNull(statName, out stat);
		}
		
		stat.fuzzedInt.Add(ref nonPersistCoefficents, amount);
	}
	/// <summary>
	/// Repeats the search so it can be called without a prior lookup; when the tag already exists,
	/// it only returns the existing entry.
	/// </summary>
	private void CreateNonPersistentIfNull(TagEnum statName, out FuzzedStat stat) {
		if (TryGetNonPersistent(statName, out stat) == false) {
			stat = FuzzedStat.Create(ref nonPersistCoefficents, statName, 0);
			m_nonPersistentStats.Add(stat);
		}
	}
	private void CreatePersistentIfNull(TagEnum statName, out FuzzedStat stat) {
		if (TryGetPersistent(statName, out stat) == false) {
			stat = FuzzedStat.Create(ref persistCoefficents, statName, 0);
			m_persistentStats.Add(stat);
		}
	}
	[XLua.BlackList]
	public int Get(TagEnum statName) {
		// GetPersistent uses persistCoefficents
		// GetNonPersistent uses nonPersistCoefficents
		return GetPersistent(statName) + GetNonPersistent(statName);
	}
	
	[XLua.BlackList]
	public string GetDebugStatUsageInfo() {
		return "";
	}
	[XLua.BlackList]
	public object GetFullSaveObject() {
		// The inner dictionaries here are keyed by TagEnum, while GetSaveObject keys by the tag's
		// name string.
		Dictionary<string, object> saveObject = new Dictionary<string, object>();
		Dictionary<TagEnum, int> persistentStats = new Dictionary<TagEnum, int>();
		
		foreach (FuzzedStat s in m_persistentStats) {
			persistentStats[s.tag] = GetPersistent(s.tag);
		}
		
		Dictionary<TagEnum, int> nonPersistentStats = new Dictionary<TagEnum, int>();
		
		foreach (FuzzedStat s in m_nonPersistentStats) {
			nonPersistentStats[s.tag] = GetNonPersistent(s.tag);
		}
		
		saveObject["m_persistentStats"] = persistentStats;
		saveObject["m_nonPersistentStats"] = nonPersistentStats;
		
		return saveObject;
	}
	[XLua.BlackList]
	public int GetNonPersistent(TagEnum statName) {
		FuzzedStat stat;
		bool foundStat = TryGetNonPersistent(statName, out stat);
		if (foundStat) {
			return stat.fuzzedInt.Get(ref nonPersistCoefficents);
		}
		return 0;
	}
	[XLua.BlackList]
	public int GetNumStats() {
		return m_persistentStats.Count + m_nonPersistentStats.Count;
	}
	
	/// <summary>
	/// Private counterpart of GetNonPersistent; returns 0 for a tag that was never written.
	/// </summary>
	private int GetPersistent(TagEnum statName) {
		FuzzedStat stat;
		bool foundStat = TryGetPersistent(statName, out stat);
		if (foundStat) {
			return stat.fuzzedInt.Get(ref persistCoefficents);
		}
		return 0;
	}
	[XLua.BlackList]
	public object GetSaveObject() {
		// Writes only persistent stats, keyed by the enum member name that ToString gives.
		Dictionary<string, int> saveObject = new Dictionary<string, int>();
		
		foreach (FuzzedStat s in m_persistentStats) {
			saveObject[s.tag.ToString()] = GetPersistent(s.tag);
		}
		
		return saveObject;
	}
	[XLua.BlackList]
	bool IsFullObjectSave(object objData) {
		Dictionary< string, object > root = objData as Dictionary< string, object >;
		// Only the presence of this key matters, not its value.
		return root.ContainsKey("m_nonPersistentStats");
	}
	[XLua.BlackList]
	void LoadFullObject( object objData) {
		Dictionary< string, object > root = objData as Dictionary< string, object >;
		// Each inner value is unboxed with (int), so it must be a boxed int; a boxed long or
		// double makes the cast throw InvalidCastException. Persistent entries go through Set and
		// non-persistent ones through SetNonPersistent.
		Dictionary< string, object > persistentStats = root["m_persistentStats"] as Dictionary< string, object >;
		
		foreach (var kv in persistentStats) {
			TagEnum tagEnum = Tag.GetTagFromString(kv.Key);
			Set(tagEnum, (int)kv.Value);
		}
		
		Dictionary< string, object > nonPersistentStats = root["m_nonPersistentStats"] as Dictionary< string, object >;
		
		foreach (var kv in nonPersistentStats) {
			TagEnum tagEnum = Tag.GetTagFromString(kv.Key);
			SetNonPersistent(tagEnum, (int)kv.Value);
		}
	}
	[XLua.BlackList]
	public void LoadObject(object objData) {
		Dictionary< string, object > root = objData as Dictionary< string, object >;
		
		if (IsFullObjectSave(objData)) {
			LoadFullObject(objData);
		} else {
			
			foreach (var kv in root) {
				// Hack: to prevent situation where a max stat is getting saved out into a players save and then causes troubles when being handled in Main.cs: OnApplicationQuit()
				if ((kv.Key.Contains("MAX_")) == false) {
					// An unknown name resolves to TagEnum.NULL, and its value is still stored
					// under that tag.
					TagEnum tagEnum = Tag.GetTagFromString(kv.Key);
					if (tagEnum == TagEnum.TROOPS) {
						UnityEngine.Debug.Log("troops: " + (int)kv.Value);
					}
					Set(tagEnum, (int)kv.Value);
				} else {
					DBG.Log("Detected max stats in player save");
				}
			}
			
		}
		
	}
	[XLua.BlackList]
	public void LoadObject_MaxStats(object objData) {
		foreach (var kv in (objData as Dictionary< string, object >)) {
			TagEnum tagEnum = TagEnum.NULL;
			if (kv.Key.Contains("MAX_")) {
				// Replace removes every "MAX_" occurrence, so "MAX_X" is looked up as "X". A key
				// without the substring leaves tagEnum at NULL, and its value is set on the NULL
				// stat.
				tagEnum = Tag.GetTagFromString(kv.Key.Replace("MAX_", string.Empty));
				if (tagEnum == TagEnum.TROOPS) {
					UnityEngine.Debug.Log("troops: " + (int)kv.Value);
				}
			}
			
			Set(tagEnum, (int)kv.Value);
		}
	}
	[XLua.BlackList]
	public void Remove(TagEnum statName, int amount) {
		FuzzedStat stat;
		bool foundStat = TryGetPersistent(statName, out stat);
		
		if (foundStat == false) {
			CreatePersistentIfNull(statName, out stat);
		}
		
		// Mirrors Add: a missing tag is first created at 0, then the amount is removed from it.
		stat.fuzzedInt.Remove(ref persistCoefficents, amount);
	}
	[XLua.BlackList]
	public void RemoveNonPersistent(TagEnum statName, int amount) {
		FuzzedStat stat;
		bool foundStat = TryGetNonPersistent(statName, out stat);
		
		if (foundStat == false) {
			CreateNonPersistentIfNull(statName, out stat);
		}
		
		stat.fuzzedInt.Remove(ref nonPersistCoefficents, amount);
	}
	[XLua.BlackList]
	public void Reset() {
		// Clearing drops the FuzzedStat entries, so later reads return 0 and later writes recreate
		// entries at 0.
		m_persistentStats.Clear();
		m_nonPersistentStats.Clear();
	}
	[XLua.BlackList]
	public void ResetNonPersistentStats() {
		// Only non-persistent values are dropped; after this, Get returns the persistent part
		// alone.
		m_nonPersistentStats.Clear();
	}
	[XLua.BlackList]
	public void Set(TagEnum statName, int amount) {
		FuzzedStat stat;
		bool foundStat = TryGetPersistent(statName, out stat);
		
		if (foundStat == false) {
			CreatePersistentIfNull(statName, out stat);
		}
		
		// Overwrites rather than accumulates; LoadObject and LoadFullObject use it to restore
		// saved values.
		stat.fuzzedInt.Set(ref persistCoefficents, amount);
	}
	
	/// <summary>
	/// Private; only LoadFullObject restores non-persistent values through it.
	/// </summary>
	private void SetNonPersistent(TagEnum statName, int amount) {
		FuzzedStat stat;
		bool foundStat = TryGetNonPersistent(statName, out stat);
		
		if (foundStat == false) {
			CreateNonPersistentIfNull(statName, out stat);
		}
		
		stat.fuzzedInt.Set(ref nonPersistCoefficents, amount);
	}
	[XLua.BlackList]
	bool TryGetNonPersistent(TagEnum statName, out FuzzedStat stat) {
		for (int a = 0; a < m_nonPersistentStats.Count; a++) {
			if (m_nonPersistentStats[a].tag == statName) {
				stat = m_nonPersistentStats[a];
				return true;
			}
		}
		// On a miss, stat is FuzzedStat.NULL. Every caller either returns 0 or replaces it through
		// Create*IfNull.
		stat = FuzzedStat.NULL;
		return false;
	}
	[XLua.BlackList]
	bool TryGetPersistent(TagEnum statName, out FuzzedStat stat) {
		for (int a = 0; a < m_persistentStats.Count; a++) {
			if (m_persistentStats[a].tag == statName) {
				stat = m_persistentStats[a];
				return true;
			}
		}
		stat = FuzzedStat.NULL;
		return false;
	}
	[XLua.BlackList]
	public void Update(TagEnum statName, int amount) {
		FuzzedStat stat;
		bool foundStat = TryGetPersistent(statName, out stat);
		
		if (foundStat == false) {
			CreatePersistentIfNull(statName, out stat);
		}
		
		// Same effect as Add: the amount is added to the persistent value, not assigned.
		stat.fuzzedInt.Add(ref persistCoefficents, amount);
	}
}
