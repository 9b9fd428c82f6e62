/*
 * Serializable map settings; in a default instance, all three enums hold the unnamed value 0.
 */
using System;
using UnityEngine;

[Serializable]
public struct MissionMapSettings
{
	public MapLootNiveu lootNiveu;

	public MapThreatLevel threatLevel;

	public MapSize size;

	public Vector2Int sizeVector;

	public int seed;

	public bool isRare;
}
