/*
 * Defines layout kinds and a struct that pairs positioned entities with those still waiting to be
 * placed.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;
using ProtoBuf;

public enum LayoutType
{
	failRandom,
	random,
	settled
}

public struct MapEditorData
{
	public List<EntityPosition> entityPositions;
	public List<int> entitiesToBePlaced;
	public int layoutIndex;
	public bool isWorldWar;
}
