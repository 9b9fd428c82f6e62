/*
 * Serializable buff with a base amount and a per-level amount.
 */
using System;

[Serializable]
public struct ScalableBuffDefinition
{
	public BuffType type;

	public float BaseAmount;

	public float PerLevelAmount;
}
