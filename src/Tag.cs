/*
 * Holds an entity's tags as ushort values of TagEnum. The list starts as the one in the entity's
 * config and switches to a private copy on the first change, which leaves the config list
 * untouched. Static helpers map between names and TagEnum values through a lookup that StaticInit
 * must build before GetTagFromString is called. The Tag registers itself with Main's tagQuery when
 * added to the simulation and unregisters when removed.
 */
using XLua;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public class Tag {
	public List<ushort>	tags;
	private List<ushort> m_modifiedTags;
	public EntityController ec;
	
	public static List<string> missingTags = new List<string>();
	
	public Tag(EntityController ec) {
		this.ec = ec;
		// Holds the config's own list, not a copy; OnBeforeChangeTag copies it before any change.
		tags = ec.c.tagConfig.tags ?? new List<ushort>();
	}
	[XLua.BlackList]
	public void AddTag(TagEnum tagValue) {
		OnBeforeChangeTag();
		// Adding a tag that is already present changes nothing, so each value appears once.
		if (tags.Contains((ushort)tagValue) == false) {
			tags.Add((ushort)tagValue);
		}
	}
	
	[XLua.BlackList]
	public TagConfig Config() {
		return ec.c.tagConfig;
	}
	[XLua.BlackList]
	public EntityController GetEntity() {
		return ec;
	}
	[XLua.BlackList]
	public static string GetStringFromTag(TagEnum tag) {
		return System.Enum.GetName(typeof(TagEnum), tag);
	}
	[XLua.BlackList]
	public static string GetTagDescription(TagEnum tag) {
		if(Main.gameConfig.tagDescriptions.ContainsKey(tag)) {
			return Main.gameConfig.tagDescriptions[tag].GetText();
		}
		return string.Empty;
	}
	[XLua.BlackList]
	public static string GetTagUnit(TagEnum tag) {
		if(Main.gameConfig.tagDescriptions.ContainsKey(tag)) {
			return Main.gameConfig.tagDescriptions[tag].GetTagUnit();
		}
		return string.Empty;
	}
	[XLua.BlackList]
	static Dictionary< string, TagEnum > m_stringToTagLookups;
	
	[XLua.BlackList]
	public static TagEnum GetTagFromString(string strtag) {
		if(strtag == "event_merc_iron_elephantsiege")
			Debug.LogError("打印下信息，游戏挂了: event_merc_iron_elephantsiege");
		
		TagEnum value = TagEnum.NULL;
		// An unknown name, or a name that differs only in case, logs an error and gives
		// TagEnum.NULL instead of throwing.
		if (m_stringToTagLookups.TryGetValue(strtag, out value)) {
			return value;
		}
		DBG.Log("Missing tag lookup: " + strtag, DBG.LogSeverity.ERROR);
		return TagEnum.NULL;
	}
	[XLua.BlackList]
	public bool HasTag(TagEnum tag) {
		return tags.Contains((ushort)tag);
	}
	[XLua.BlackList]
	public static bool HasTag(EntityController go, TagEnum tag) {
		Tag tc = go.GetTagComponent();
		if (tc == null) {
			return false;
		}
		return tc.HasTag( tag );
	}
	[XLua.BlackList]
	public bool HasTagByString(string tag) {
		return this.HasTag(GetTagFromString(tag));
	}
	[XLua.BlackList]
	public static bool IsTagDefined(string tag) {
		if (System.Enum.IsDefined(typeof(TagEnum), tag) == false) {
			Debug.LogWarning("Trying to use a nonexistant enum value: " + tag);
			return false;
		}
		return true;
	}
	
	[XLua.BlackList]
	public void OnAddedToSimulation() {
		Main.GetInstance().tagQuery.AddTag(this);
	}
	[XLua.BlackList]
	void OnBeforeChangeTag() {
		// The copy is made once per Reset cycle, and later changes reuse it. Reset nulls it and
		// points tags back at the config list.
		if (m_modifiedTags == null) {
			m_modifiedTags = new List<ushort>(tags);
		}
		
		tags = m_modifiedTags;
	}
	[XLua.BlackList]
	public void OnRemovedFromSimulation() {
		Main.GetInstance().tagQuery.RemoveTag(this);
	}
	[XLua.BlackList]
	public void RemoveTag(TagEnum tagValue) {
		if (tags.Contains((ushort)tagValue) == false) {
			// Unlike AddTag, removing an absent tag throws, and it throws before any copy is made.
			throw new System.Exception("Missing tag: " + tagValue);
		}
		
		OnBeforeChangeTag();
		tags.Remove((ushort)tagValue);
	}
	[XLua.BlackList]
	public void Reset() {
		m_modifiedTags = null;
		tags = Config().tags ?? new List<ushort>();
	}
	[XLua.BlackList]
	public static void StaticInit() {
		m_stringToTagLookups = new Dictionary< string, TagEnum >();
		// Maps every member by name, the ones added after none included. A repeated name makes
		// Add throw.
		int count = System.Enum.GetValues(typeof(TagEnum)).Length;
		for (TagEnum tag = TagEnum.NULL; (int)tag < count; tag = tag + 1) {
			m_stringToTagLookups.Add(tag.ToString(), tag);
		}
	}
	[XLua.BlackList]
	public override string ToString() {
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		bool isFirst = true;
		
		for (int i = 0; i < this.tags.Count; ++i ) {
			var tag = (TagEnum)this.tags[i];
			string tagStr = GetStringFromTag(tag);
			// Joins names with ", ", so two tags give "first, second" with no trailing separator.
			if (isFirst) {
				builder.Append(tagStr);
				isFirst = false;
			} else {
				builder.Append(string.Format(", {0}", tagStr));
			}
		}
		
		return builder.ToString();
	}
}

[XLua.BlackList]
internal class TagEnumComparer : IEqualityComparer<TagEnum> {

	public static readonly TagEnumComparer Instance = new TagEnumComparer();

	/// <summary>
	/// Compares and hashes by the underlying value, so it can serve as the comparer for a
	/// Dictionary keyed by TagEnum.
	/// </summary>
	public bool Equals(TagEnum x, TagEnum y) {
		return x == y;
	}
	
	public int GetHashCode(TagEnum obj) {
		return (int)obj;
	}
}
