using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

/// <summary>
/// A struct, so copies share the same tag list.
/// </summary>
public struct QuestProg
{
	//list of tags involved
	public List<TagEnum> tags;
	
	//accumulated value involved
	public int val;
}

public enum LocateState {
	Locate,
	Normal,
}
