/*
 * Serializable item slot record: unlock flag, equipped item id and equipable id.
 */
using System;

[Serializable]
public struct ItemSlotSerialization
{
	public bool isUnlocked;

	public string equippedItemId;

	public string equipableId;
}
