/*
 * Serializable power slot record: equipped power id and unlock flag.
 */
using System;

[Serializable]
public struct SpecialPowerSlotSerialization
{
	public string equippedPowerId;

	public bool isUnlocked;
}
