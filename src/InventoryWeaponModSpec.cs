/*
 * Serializable weapon mod record: a bonus flag, a factory id and mod inputs.
 */
using System;

[Serializable]
public struct InventoryWeaponModSpec
{
	public bool isBonusMod;

	public string modFactoryId;

	public WeaponModInput[] modInputs;
}
