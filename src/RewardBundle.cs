/*
 * Gathers Reward objects into one list, either from an array or from a RewardBundleDefinition
 * through CreateFromDefintion and MergeWithBundleDefinition, and redeems them all in one call.
 * Redeem sets Redeemed once it has run, so calling it again gives nothing a second time.
 */
using System.Collections.Generic;
using System.Linq;
using PS.Games.RA.Game.RewardSystem;

/// <summary>
/// Rewards given together; redeeming gives each of them once.
/// </summary>
public class RewardBundle
{
    private readonly List<Reward> rewards;

    public RewardBundle(Reward[] rewards)
    {
        // A null array gives an empty bundle. The list is a separate copy, so later changes to the
        // array do not reach the bundle.
        this.rewards = new List<Reward>(rewards ?? new Reward[0]);
    }

    public IReadOnlyList<Reward> Rewards => rewards;

    public bool Redeemed { get; private set; }

    public static RewardBundle CreateFromDefintion(RewardBundleDefinition definition)
    {
        var bundle = new RewardBundle(new Reward[0]);
        bundle.MergeWithBundleDefinition(definition);
        return bundle;
    }

    public void MergeWithBundleDefinition(RewardBundleDefinition definition)
    {
        if (definition == null)
        {
            return;
        }

        // Merging only appends. Each definition entry becomes a new Reward, so merging the same
        // definition twice doubles its rewards.
        rewards.AddRange(definition.Rewards.Select(d => new Reward(d)));
    }

    public void Redeem()
    {
        if (Redeemed)
        {
            return;
        }

        foreach (var reward in rewards)
        {
            reward.Redeem();
        }

        Redeemed = true;
    }
}
