/*
 * Serializable pairing of a BuffType with a float amount.
 */
using System;

[Serializable]
public struct BuffDefinition
{
	public BuffType type;

	public float amount;
}
