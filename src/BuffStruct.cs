/*
 * Serializable BuffType and amount pair with the same fields as BuffDefinition.
 */
using System;

[Serializable]
public struct BuffStruct
{
	public BuffType type;

	public float amount;
}
