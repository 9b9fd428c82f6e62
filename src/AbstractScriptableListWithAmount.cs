/*
 * Serializable grouping of a possible-item list, an inventory, an amount and a uniqueness flag.
 */
using System;

[Serializable]
public struct AbstractScriptableListWithAmount
{
	public AbstractScriptableObjectList possibleItemList;

	public Inventory inventory;

	public int amount;

	public bool mustBeUnique;
}
