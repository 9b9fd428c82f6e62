/*
 * Serializable record of a special power id and its upgrade flag.
 */
using System;

[Serializable]
public struct SpecialPowerSerialization
{
	public string powerId;

	public bool isUpgraded;
}
