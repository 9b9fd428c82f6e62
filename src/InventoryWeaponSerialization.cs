/*
 * Serializable inventory weapon record: ids, mod specs, level, repaired flag and tier.
 */
using System;

[Serializable]
public struct InventoryWeaponSerialization
{
	public string weaponId;

	public string characterId;

	public InventoryWeaponModSpec[] modSpecs;

	public int weaponLevel;

	public bool isRepaired;

	public int tier;
}
