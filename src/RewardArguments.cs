/*
 * Serializable reward arguments: a long amount and a ScriptableObject.
 */
using System;
using UnityEngine;

[Serializable]
public struct RewardArguments
{
	public long Amount;

	public ScriptableObject ObjectArg;
}
