/*
 * Serializable tier that holds an array of AbstractCharacterBoostEffect leader buffs.
 */
using System;

[Serializable]
public struct LeaderBuffTier
{
	public AbstractCharacterBoostEffect[] availableLeaderBuffs;
}
