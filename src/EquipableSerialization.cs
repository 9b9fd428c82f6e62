/*
 * Serializable records for an equipable (id, upgraded) and an equip slot (unlocked, id).
 */
using System;

[Serializable]
public struct EquipableSerialization
{
	public string equipableId;

	public bool isUpgraded;
}
[Serializable]
public struct EquipSlotSerialization
{
	public bool isUnlocked;

	public string equipableId;
}
