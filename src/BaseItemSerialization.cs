/*
 * Serializable record holding an item id, an equipable id and an upgrade flag.
 */
using System;

[Serializable]
public struct BaseItemSerialization
{
	public string itemId;

	public string equipableId;

	public bool isUpgraded;
}
