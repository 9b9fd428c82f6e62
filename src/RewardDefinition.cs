/*
 * Serializable reward: an AbstractRewardType with its RewardArguments.
 */
using System;

[Serializable]
public struct RewardDefinition
{
	public AbstractRewardType RewardType;

	public RewardArguments Arguments;
}
