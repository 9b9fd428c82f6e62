/*
 * Five loot levels numbered 1 to 5, so the default value 0 has no name.
 */
using System;

[Serializable]
public enum MapLootNiveu
{
	LOWEST = 1,
	LOW,
	NORMAL,
	GOOD,
	EXTRAORDINARY
}
