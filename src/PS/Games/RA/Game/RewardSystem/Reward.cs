using UnityEngine;

namespace PS.Games.RA.Game.RewardSystem
{
    /// <summary>
    /// One reward of a bundle: its type and arguments, and what it actually gave once redeemed.
    /// </summary>
    public class Reward
    {
        public Reward(RewardDefinition definition)
        {
            Definition = definition;
        }

        public RewardDefinition Definition { get; }

        public AbstractRewardType RewardType => Definition.RewardType;

        public RewardArguments Arguments => Definition.Arguments;

        public bool Redeemed { get; private set; }

        /// <summary>
        /// What the reward type gave; before redeeming, the arguments it was defined with.
        /// </summary>
        public RewardArguments ProvidedArguments { get; private set; }

        public Sprite Icon => RewardType == null ? null : RewardType.GetRewardIcon(Redeemed ? ProvidedArguments : Arguments);

        public void Redeem()
        {
            if (Redeemed)
            {
                return;
            }

            ProvidedArguments = RewardType == null ? Arguments : RewardType.ProvideReward(Arguments);
            Redeemed = true;
        }
    }
}
