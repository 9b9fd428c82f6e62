/*
 * Serializable pair that links an AchievementData to any Unity ScriptableObject.
 */
using System;
using UnityEngine;

[Serializable]
public struct AchievementUnlockMapping
{
	public AchievementData achievement;

	public ScriptableObject Object;
}
